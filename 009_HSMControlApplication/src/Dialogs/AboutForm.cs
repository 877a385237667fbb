/*
 * A fixed-size About dialog showing the product name and version from the assembly attributes;
 * Enter and Escape both close it through the OK button.
 */
using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>Names the console and its version.</summary>
    public class AboutForm : Form
    {
        private Label productLabel;
        private Button okButton;

        public AboutForm()
        {
            InitializeComponent();
            productLabel.Text = Application.ProductName + "\r\nVersion " + Application.ProductVersion;
        }

        private void InitializeComponent()
        {
            productLabel = new Label { Name = "productLabel", Dock = DockStyle.Fill, Padding = new Padding(12) };
            okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(okButton);
            Controls.Add(productLabel);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = okButton;
            Text = "About";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(320, 120);
        }
    }
}
