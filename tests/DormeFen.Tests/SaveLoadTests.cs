/*
 * Checks that Encryption gives back code containing Czech diacritics and CRLF line breaks and that
 * another key does not give it back. Also checks that the About dialog shows its turtle and hides
 * once its close button is clicked.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;
using BelviDex;
using Xunit;

namespace DormeFen.Tests
{
    public class SaveLoadTests
    {
        /// <summary>
        /// Diacritics in the text, in a variable name and in the key exercise UTF-8 in both
        /// directions.
        /// </summary>
        private const string Code = "%délka = 50\r\nopakuj(4){\r\nposun(%délka)\r\nvpravo(90)\r\n}\r\nžluťoučký kůň";

        [Fact]
        public void Nacist_GivesBackSavedCode()
        {
            string saved = Encryption.EncryptString(Code, "klíč");
            Assert.NotEqual(Code, saved);
            Assert.Equal(Code, Encryption.DecryptString(saved, "klíč"));
        }

        [Fact]
        public void Nacist_OtherKeyDoesNotGiveCode()
        {
            string saved = Encryption.EncryptString(Code, "klíč");
            string other;
            // A wrong key may throw on the padding or return other text, and either outcome counts
            // as not giving back the code.
            try
            {
                other = Encryption.DecryptString(saved, "jiný klíč");
            }
            catch (CryptographicException)
            {
                other = null;
            }
            Assert.NotEqual(Code, other);
        }
    }

    public class AboutTests
    {
        [Fact]
        public void OProgramu_ShowsTurtle()
        {
            using (frmAbout about = new frmAbout())
            {
                // Show comes first because PerformClick raises Click only when the button can be
                // selected, which needs a visible form.
                about.Show();
                Assert.Equal("O programu", about.Text);
                Assert.NotNull(((PictureBox)about.Controls["picTurtle"]).Image);
                ((Button)about.Controls["btnClose"]).PerformClick();
                Assert.False(about.Visible);
            }
        }
    }
}
