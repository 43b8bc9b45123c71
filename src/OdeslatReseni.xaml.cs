/*
 * Shows the user's name and code and, on the send button, posts both as the form fields username
 * and code to the URL in the application settings. It then reports success or failure in a message
 * box and closes. The values sent are fixed at construction, so edits made in the code box are not
 * sent.
 */
using System.Collections.Specialized;
using System.Net;
using System.Windows;

namespace DormeFen
{
    /// <summary>
    /// Interakční logika pro OdeslatReseni.xaml
    /// </summary>
    public partial class OdeslatReseni : Window
    {
        private string code;

        private string username;

        public OdeslatReseni(string code, string username)
        {
            this.InitializeComponent();
            this.code = code;
            this.username = username;
            this.lblUsername.Text = "Uživatel: " + username;
            this.txtCode.Text = code;
        }

        /// <summary>
        /// Sends the user's name and code to the competition's server (Settings.ServerUrl).
        /// </summary>
        private void btnOdeslat_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // UploadValues blocks the UI thread until the server answers or fails.
                using (WebClient client = new WebClient())
                {
                    client.UploadValues(Properties.Settings.Default.ServerUrl, new NameValueCollection
                    {
                        { "username", this.username },
                        { "code", this.code }
                    });
                }
                MessageBox.Show("Řešení bylo odesláno.", this.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (WebException)
            {
                MessageBox.Show("Řešení se nepodařilo odeslat.", this.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            // The window closes after either message, so a failed send needs the window opened
            // again.
            this.Close();
        }
    }
}
