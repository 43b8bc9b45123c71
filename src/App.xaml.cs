/*
 * Starts the WPF application from a custom entry point, turning on Windows Forms visual styles
 * first and catching any exception that escapes the run.
 */
using System;
using System.Windows;

namespace DormeFen
{
    /// <summary>
    /// Interakční logika pro App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        [STAThread]
        public static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            try
            {
                App app = new App();
                app.InitializeComponent();
                app.Run();
            }
            catch (Exception ex)
            {
                // Shows the error's source, stack trace and message, then exits with code 0.
                MessageBox.Show("Došlo k chybě v programu.\n\n" + ex.Source + "\n" + ex.StackTrace + "\n" + ex.Message,
                    "BelviDex - Mirerix programování", MessageBoxButton.OK, MessageBoxImage.Hand);
                System.Environment.Exit(0);
            }
        }
    }
}
