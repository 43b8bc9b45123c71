/*
 * Hosts the main window of a turtle-drawing editor: text from the syntax-highlighted box is parsed
 * by RecognizeCode and, if no error line comes back, executed against a Turtle that draws on
 * zelva_canvas. CreateZelva rebuilds that Turtle before every run and on reset, and it reapplies
 * the current delay, which the speed menu items derive from delayMillisecs and speed. The window
 * draws its own chrome: dragging goes through a Win32 message, resizing goes through
 * WindowResizer, and the maximize and restore controls are kept in step with WindowState. On load
 * the window fills the primary work area and starts a background connectivity check. Save and load
 * store the box text encrypted in dataFile.
 */
using BelviDex;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ThinkLib;

namespace DormeFen
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Closed from Window_Closing before the process exits, so it must be set by whoever opens
        /// this window.
        /// </summary>
        public Loading loadingWindow;

        /// <summary>
        /// Passed unchanged to OdeslatReseni together with the code text when the send menu item is
        /// used.
        /// </summary>
        public string username;

        /// <summary>
        /// When true, InternetCheck_RunWorkerCompleted returns before touching the menu or showing
        /// the offline warning.
        /// </summary>
        public bool testMode = false;

        /// <summary>
        /// Replaced by a new instance on every CreateZelva call; the handlers below read whichever
        /// instance is current.
        /// </summary>
        private Turtle zelva;

        private WindowResizer windowResizer;

        /// <summary>
        /// Used with ReleaseCapture in Menu_MouseLeftButtonDown so a press on the custom menu bar
        /// behaves like a press on a native title bar.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        public const int WM_NCLBUTTONDOWN = 0xA1;

        public const int HT_CAPTION = 0x2;

        /// <summary>
        /// Re-entry guard for MenuItem_Click_RunCode; MenuItem_Click_Reset also reads it to decide
        /// whether to raise RecognizeCode.cancel.
        /// </summary>
        private bool running = false;

        /// <summary>
        /// Checked first in InternetCheck_RunWorkerCompleted; while true, that handler returns
        /// before the online result is used.
        /// </summary>
        private bool poSoutezi = true;

        /// <summary>
        /// Base step delay in milliseconds, divided by speed to get the Turtle delay, for example
        /// 100 / 3 = 33 with integer division.
        /// </summary>
        private int delayMillisecs = 100;

        private int speed = 1;

        /// <summary>
        /// Relative path, so it resolves against the process working directory and is shared by
        /// both btnSave_Click and btnLoad_Click.
        /// </summary>
        private string dataFile = "data.psc";

        /// <summary>
        /// Runs IsOnline off the UI thread; its completion handler runs back on the UI thread,
        /// where it may touch menu items.
        /// </summary>
        BackgroundWorker internetCheck = new BackgroundWorker();
        public MainWindow()
        {
            this.InitializeComponent();

            //Set syntax highlight.            
            this.box.CurrentHighlighter = AurelienRibon.Ui.SyntaxHighlightBox.HighlighterManager.Instance.Highlighters["PS"];
            this.box.MaxLines = 2000;


            // Created after InitializeComponent so the resizer receives a window whose elements
            // already exist.
            this.windowResizer = new WindowResizer(this);

            // Builds the first Turtle and also loads the image into bond; this needs zelva_canvas
            // and bond to exist, so it must follow InitializeComponent.
            CreateZelva();


        }
        /// <summary>
        /// Create Turtle and set default settings.
        /// </summary>
        private void CreateZelva()
        {
            // Any failure while building the Turtle or loading the image is swallowed, so the
            // window still opens.
            try
            {
                this.zelva = new Turtle(this.zelva_canvas, 20.0, 200.0);
                this.zelva.Home = new Point(100.0, 350.0);
                this.zelva.WarpTo(this.zelva.Home);
                // Reapplies the chosen speed, because every rebuild creates a fresh Turtle; for
                // example speed 6 gives 100 / 6 = 16 ms.
                this.zelva.DelayMillisecs = this.delayMillisecs / this.speed;

                // The same image is shown in bond and used as the Turtle's appearance.
                ImageSource image = new BitmapImage(new Uri("Resources/turtle.png", UriKind.RelativeOrAbsolute));
                this.bond.Source = image;

                this.zelva.SetAppearance(image, 12.0, 28.0);
                this.zelva.LineBrush = Brushes.Black;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// ReleaseCapture drops WPF's mouse capture; the caption hit-test message then lets Windows
        /// run its own window-move loop while the button is held.
        /// </summary>
        private void Menu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ReleaseCapture();
            SendMessage(new WindowInteropHelper(this).Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
        }

        private void DisplayResizeCursor(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.windowResizer.displayResizeCursor(sender);
        }

        private void ResetCursor(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.windowResizer.resetCursor();
        }

        private void Resize(object sender, MouseButtonEventArgs e)
        {
            this.windowResizer.resizeWindow(sender);
        }

        private void Drag(object sender, MouseButtonEventArgs e)
        {
            this.windowResizer.dragWindow();
        }

        /// <summary>
        /// Cancels the close unless the user answers Yes. On Yes, the whole process ends through
        /// Environment.Exit, so other open windows do not keep it alive.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (MessageBox.Show("Opravdu chcete ukončit program?", this.Title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                this.loadingWindow.Close();
                System.Environment.Exit(0);
                return;
            }
            e.Cancel = true;
        }

        /// <summary>
        /// Checks the internet conection with Dns. If Sockets are Exception so return false.
        /// </summary>
        /// <returns></returns>
        private bool IsOnline()
        {
            try
            {
                // Success only means the name resolved. Any SocketException counts as offline,
                // while other exception types propagate to the BackgroundWorker.
                Dns.GetHostEntry("www.google.com");
                return true;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Queued on the dispatcher so the sizing runs after the window has a
            // PresentationSource, whose CompositionTarget converts device pixels to WPF units.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                System.Drawing.Rectangle workingArea = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;

                PresentationSource source = PresentationSource.FromVisual(this);

                System.Windows.Media.Matrix transformFromDevice = source.CompositionTarget.TransformFromDevice;

                

                this.Left = 0;
                this.Top = 0;
                // The work area's bottom-right corner in device pixels becomes the window size in
                // device-independent units; for example, 1920x1040 at 150% scaling gives
                // 1280x693.33.
                Point screen = transformFromDevice.Transform(new Point(workingArea.Right, workingArea.Bottom));
                this.Width = screen.X;
                this.Height = screen.Y;
            }));

            // Handlers are attached each time Window_Loaded runs, before the worker starts.
            internetCheck.DoWork += InternetCheck_DoWork;
            internetCheck.RunWorkerCompleted += InternetCheck_RunWorkerCompleted;
            internetCheck.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the UI thread. When neither flag returns early, e.Result holds IsOnline's bool:
        /// true enables the menu item at index 4, and false shows an offline warning.
        /// </summary>
        private void InternetCheck_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            /// If MainWindow run for competition (private) so return.
            if (this.poSoutezi)
            {
                return;
            }
            /// If MainWindow run for test so return.
            if (testMode)
            {
                return;
            }

            /// If internet is active set menuitem (send) enabled.
            if ((bool)e.Result)
            {
                ((System.Windows.Controls.MenuItem)menu.Items.GetItemAt(4)).IsEnabled = true;
            }
            else
            {
                MessageBox.Show("Nejste připojeni k internetu.\nNěkteré funkce programu budou nedostupné.", "BelviDex - Mirerix programování", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

        }

        /// <summary>
        /// Runs on a worker thread; its result is read back through e.Result in
        /// InternetCheck_RunWorkerCompleted.
        /// </summary>
        private void InternetCheck_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = this.IsOnline();
        }

        /// <summary>
        /// Button closed MainWindow.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Button minimalized MainWindow.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Min(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Menu button for run code.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click_RunCode(object sender, RoutedEventArgs e)
        {
            // A run that starts while another is flagged as running is ignored rather than queued.
            if (!this.running)
            {
                this.running = true;
                try
                {
                    /// Recognizing code and repair commands and run.
                    string line = RecognizeCode.Recognize(this.box.Text);
                    
                    // Clears the previous drawing and rebuilds the Turtle at Home, so each run
                    // starts from a clean canvas even when the code has an error.
                    this.zelva_canvas.Children.Clear();
                    CreateZelva();

                    /// If line param Recognize command are "1" -> show error line.
                    if (line.Split(':')[0] == "1")
                    {
                        MessageBox.Show("Ve vašem kódu je chyba na řádku " + line.Split(':')[1] + "!\npro nápovědu jak ovládat bonda se podívejte do dokumentace", this.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                    {
                        RecognizeCode.DoWork(this.zelva);
                    }

                    /// Zoom canvas in Grid object if bonds go out the Grid. Zoom is Automatic.
                    Point point = this.zelva.Position;
                    // Grows the canvas so the final turtle position stays visible, for example X
                    // 850 on an 800-wide canvas sets Width to 860; only the end position is
                    // checked, not the path.
                    if (point.X > this.zelva_canvas.ActualWidth)
                    {
                        this.zelva_canvas.Width = point.X + 10.0;
                    }
                    if (point.Y > this.zelva_canvas.ActualHeight)
                    {
                        this.zelva_canvas.Height = point.Y + 10.0;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Při spuštění kódu došlo k chybě.\n" + ex.Message, this.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                // Cleared after both success and a caught exception, so a failed run does not
                // block later runs.
                this.running = false;
            }
        }

        /// <summary>
        /// Button Maximize set up MainWindow to Maximize.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Max(object sender, RoutedEventArgs e)
        {
            // Toggles between Maximized and Normal, showing the restore element only while
            // maximized; restore_MouseLeftButtonDown reuses this with null arguments.
            if (WindowState == WindowState.Maximized)
            {
                restore.Visibility = Visibility.Hidden;
                WindowState = WindowState.Normal;
            }
            else
            {
                WindowState = WindowState.Maximized;
                restore.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Menu exit program.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click_Konec(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Menu button to show about MainWindow window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click_About(object sender, RoutedEventArgs e)
        {
            frmAbout frmAbout = new frmAbout();
            frmAbout.ShowDialog();
        }

        /// <summary>
        /// Menu button to reseting all parameters in MainWindow.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click_Reset(object sender, RoutedEventArgs e)
        {
            // Raises RecognizeCode.cancel only while a run is flagged; the canvas is cleared and
            // the Turtle rebuilt either way.
            if (this.running)
            {
                RecognizeCode.cancel = true;
            }
            this.zelva_canvas.Children.Clear();
            CreateZelva();
        }

        private void MenuItem_Click_Odeslat(object sender, RoutedEventArgs e)
        {
            // The dialog gets the raw box text, not the encrypted form written by btnSave_Click.
            OdeslatReseni odeslatReseni = new OdeslatReseni(this.box.Text, this.username);
            odeslatReseni.ShowDialog();
        }

        private void restore_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button_Click_Max(null, null);
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the restore element's visibility in step with the window state when the size
            // changes in ways other than Button_Click_Max.
            if (this.WindowState != WindowState.Maximized)
            {
                this.restore.Visibility = Visibility.Hidden;
                return;
            }
            this.restore.Visibility = Visibility.Visible;
        }




        /// <summary>
        /// Each speed handler checks its own item, unchecks the other three so they act as a single
        /// choice, and recomputes the delay on the current Turtle.
        /// </summary>
        private void speed_1x_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                speed_1x.IsChecked = true;
                speed_2x.IsChecked = false;
                speed_3x.IsChecked = false;
                speed_6x.IsChecked = false;

                this.speed = 1;
                this.zelva.DelayMillisecs = this.delayMillisecs / this.speed;
            }
            catch (Exception ex)
            {
                Console.WriteLine("speed1x: " + ex.StackTrace);
            }
        }

        private void speed_2x_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                speed_1x.IsChecked = false;
                speed_2x.IsChecked = true;
                speed_3x.IsChecked = false;
                speed_6x.IsChecked = false;

                this.speed = 2;
                this.zelva.DelayMillisecs = this.delayMillisecs / this.speed;
            }
            catch (Exception ex)
            {
                Console.WriteLine("speed2x: " + ex.StackTrace);
            }
        }

        private void speed_3x_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                speed_1x.IsChecked = false;
                speed_2x.IsChecked = false;
                speed_3x.IsChecked = true;
                speed_6x.IsChecked = false;

                this.speed = 3;
                this.zelva.DelayMillisecs = this.delayMillisecs / this.speed;
            }
            catch (Exception ex)
            {
                Console.WriteLine("speed3x: " + ex.StackTrace);
            }
        }

        private void speed_6x_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                speed_1x.IsChecked = false;
                speed_2x.IsChecked = false;
                speed_3x.IsChecked = false;
                speed_6x.IsChecked = true;

                this.speed = 6;
                // 100 / 6 = 16 ms by integer division, so the step time is not exactly one sixth
                // of the 1x delay.
                this.zelva.DelayMillisecs = this.delayMillisecs / this.speed;
            }
            catch (Exception ex)
            {
                Console.WriteLine("speed6x: " + ex.StackTrace);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Asks before overwriting only when the file already exists; a first save writes
            // without a prompt.
            if (File.Exists(this.dataFile) && MessageBox.Show("Opravdu chcete uložit kód?\nPozor potvrzením přepíšete aktuální uložený kód v počítači.", this.Title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }
            // The append flag is false, so any earlier contents are replaced.
            StreamWriter streamWriter = new StreamWriter(this.dataFile, false);
            streamWriter.Write(Encryption.EncryptString(this.box.Text, "ENCRYPTION_KEY_PLACEHOLDER"));
            streamWriter.Close();
            MessageBox.Show("Kód byl úspšně uložen do počítače.\nPozor tato možnost neslouží pro odeslání hotového řešení!", this.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            if (File.Exists(this.dataFile))
            {
                StreamReader streamReader = new StreamReader(this.dataFile);
                string text;
                try
                {
                    // Any decryption or read failure is treated as a damaged file; the finally
                    // block still closes the reader before the return.
                    text = Encryption.DecryptString(streamReader.ReadToEnd(), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                catch (Exception)
                {
                    MessageBox.Show("Uložený kód je poškozený a nelze ho načíst.", this.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                finally
                {
                    streamReader.Close();
                }
                // Asks for confirmation only when the loaded text differs from the box. Identical
                // text is assigned without a prompt, and answering No leaves the box unchanged.
                if (this.box.Text != text)
                {
                    if (MessageBox.Show("Opravdu chcete načíst uložený kód?\nPozor potvrzením přepíšete aktuální kód v aplikaci.", this.Title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        this.box.Text = text;
                        return;
                    }
                }
                else
                {
                    this.box.Text = text;
                    return;
                }
                return;
            }
            // Reached only when dataFile does not exist.
            MessageBox.Show("V počítači není uložena žádná kopie.", this.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
    }
}
