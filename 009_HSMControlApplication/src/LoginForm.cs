/*
 * Collects a user name, masked password, server address, client address and a remember-me flag,
 * exposing each as a read/write property over the control's Text or Checked value. Labels sit in a
 * 100-pixel column and inputs fill the rest of a two-column table. OK and Cancel carry
 * DialogResult values, so a caller using ShowDialog reads the properties once the dialog closes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>
    /// Asks for the user, password, the server's data service address and the address this
    /// console receives notifications on; OK accepts, Cancel stops the start.
    /// </summary>
    public class LoginForm : Form
    {
        private readonly TextBox _userName = new TextBox { Name = "userNameTextBox" };
        /// <summary>
        /// UseSystemPasswordChar only masks the display; the Password property still returns the
        /// plain text.
        /// </summary>
        private readonly TextBox _password = new TextBox { Name = "passwordTextBox", UseSystemPasswordChar = true };
        private readonly TextBox _serverIp = new TextBox { Name = "serverIpTextBox" };
        private readonly TextBox _clientIp = new TextBox { Name = "clientIpTextBox" };
        private readonly CheckBox _rememberMe = new CheckBox { Name = "rememberMeCheckBox", Text = "Remember me", AutoSize = true };

        public LoginForm()
        {
            Text = "Login";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 190);
            var okButton = new Button { Name = "okButton", Text = "OK", DialogResult = DialogResult.OK };
            var cancelButton = new Button { Name = "cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };
            // With two columns, controls added in order fill cells left to right, so each AddRow
            // call makes exactly one row.
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow(layout, "User name", _userName);
            AddRow(layout, "Password", _password);
            AddRow(layout, "Server", _serverIp);
            AddRow(layout, "Client address", _clientIp);
            layout.Controls.Add(_rememberMe);
            // Spanning both columns gives the checkbox its own row, so it does not share one with
            // the buttons.
            layout.SetColumnSpan(_rememberMe, 2);
            // With right-to-left flow, Cancel, added first, sits at the far right and OK sits to
            // its left.
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            layout.Controls.Add(buttons);
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);
            // Enter presses OK and Escape presses Cancel, closing a ShowDialog call with that
            // button's result.
            AcceptButton = okButton;
            CancelButton = cancelButton;
            // The console never sets the client address on the form: it starts from the setting.
            _clientIp.Text = Setting.Setting.Settings.ClientAddress;
        }

        /// <summary>
        /// The label is added before the text box so they land in columns 0 and 1; swapping them
        /// shifts every later row.
        /// </summary>
        private static void AddRow(TableLayoutPanel layout, string label, TextBox textBox)
        {
            textBox.Dock = DockStyle.Fill;
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(textBox);
        }

        public string UserName { get { return _userName.Text; } set { _userName.Text = value; } }
        public string Password { get { return _password.Text; } set { _password.Text = value; } }
        public string ServerIp { get { return _serverIp.Text; } set { _serverIp.Text = value; } }
        public string ClientIp { get { return _clientIp.Text; } set { _clientIp.Text = value; } }
        public bool RememberMe { get { return _rememberMe.Checked; } set { _rememberMe.Checked = value; } }
    }
}
