/*
 * Builds a fixed-size About dialog entirely in code. The caller sets ToolName and Version before
 * showing it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.Toolset.Forms
{
    /// <summary>
    /// Help > About: the tool's name and version.
    /// </summary>
    public class AboutBox : Form
    {
        private readonly Label lblToolName = new Label();
        private readonly Label lblVersion = new Label();

        public AboutBox()
        {
            Button btnOK = new Button { Text = TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_Ok, DialogResult = DialogResult.OK, Location = new Point(205, 90) };
            lblToolName.SetBounds(15, 15, 265, 25);
            lblToolName.Font = new Font(Font.FontFamily, 12F, FontStyle.Bold);
            lblVersion.SetBounds(15, 50, 265, 20);
            Controls.AddRange(new Control[] { lblToolName, lblVersion, btnOK });
            // One button both accepts and cancels, so Enter and Esc each close the dialog with OK.
            AcceptButton = CancelButton = btnOK;
            ClientSize = new Size(295, 125);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }

        public string ToolName
        {
            get { return lblToolName.Text; }
            // Setting the name also sets the window caption.
            set { lblToolName.Text = Text = value; }
        }

        public string Version
        {
            get { return lblVersion.Text; }
            set { lblVersion.Text = value; }
        }
    }
}
