/*
 * Builds a fixed-size About dialog in code, with a turtle picture, the product name, a maker
 * label, the running application's product version and a close button that shows only an image.
 * The close button handles Click and is also the CancelButton, so Escape closes the dialog too.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DormeFen
{
    /// <summary>
    /// O programu: the turtle, the program's name, its maker and version.
    /// </summary>
    public class frmAbout : Form
    {
        public frmAbout()
        {
            this.Text = "O programu";
            // All controls are placed at absolute points within 320×150; for example, the close
            // button at 270,105 with size 38×33 ends at 308,138, leaving 12 px at the right and
            // bottom.
            this.ClientSize = new Size(320, 150);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            // The Names allow lookup through Controls["..."], which the tests use; Zoom fits the
            // image into 64×64 and keeps its aspect ratio.
            PictureBox picTurtle = new PictureBox { Name = "picTurtle", Image = Properties.Resources.turtle, SizeMode = PictureBoxSizeMode.Zoom, Location = new Point(12, 12), Size = new Size(64, 64) };
            // The name is bold at 16 pt in the form's own font family.
            Label lblName = new Label { Text = "BelviDex", Font = new Font(this.Font.FontFamily, 16f, FontStyle.Bold), Location = new Point(90, 12), AutoSize = true };
            Label lblMaker = new Label { Text = "Mirerix programování", Location = new Point(90, 48), AutoSize = true };
            Label lblVersion = new Label { Text = "Verze " + Application.ProductVersion, Location = new Point(90, 70), AutoSize = true };
            Button btnClose = new Button { Name = "btnClose", Image = Properties.Resources.close_button, Location = new Point(270, 105), Size = new Size(38, 33) };
            btnClose.Click += new EventHandler(this.btnClose_Click);

            this.Controls.AddRange(new Control[] { picTurtle, lblName, lblMaker, lblVersion, btnClose });
            this.CancelButton = btnClose;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
