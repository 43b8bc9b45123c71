using System;
using System.Windows;

namespace DormeFen
{
    /// <summary>
    /// Interakční logika pro Loading.xaml
    /// </summary>
    public partial class Loading : Window
    {
        public Loading()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The program's start (StartupUri): opens MainWindow and hides itself; MainWindow closes
        /// it before the process exits.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = new MainWindow();
            mainWindow.loadingWindow = this;
            mainWindow.username = Environment.UserName;
            mainWindow.Show();
            this.Hide();
        }
    }
}
