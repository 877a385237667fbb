/*
 * A plain dialog that shows a short summary in a label above a read-only, scrollable text box for
 * the detail. The caller sets both properties before showing it.
 */
using System;
using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>
    /// Reports a failure: the console's summary of what failed (SimpleText) above the innermost
    /// exception's message (detail).
    /// </summary>
    public class ErrorForm : Form
    {
        private Label simpleTextLabel;
        private TextBox detailTextBox;
        private Button okButton;

        public ErrorForm()
        {
            InitializeComponent();
        }

        public string SimpleText
        {
            get { return simpleTextLabel.Text; }
            set { simpleTextLabel.Text = value; }
        }

        /// <summary>
        /// Whatever the caller puts here is shown as it is, in a multiline box, so long text such
        /// as a stack trace can be scrolled.
        /// </summary>
        public string detail
        {
            get { return detailTextBox.Text; }
            set { detailTextBox.Text = value; }
        }

        private void InitializeComponent()
        {
            simpleTextLabel = new Label { Dock = DockStyle.Top, Height = 32, Padding = new Padding(8) };
            detailTextBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both };
            okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(okButton);
            Controls.Add(detailTextBox);
            Controls.Add(simpleTextLabel);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = okButton;
            Text = "Error";
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(460, 220);
        }
    }
}
