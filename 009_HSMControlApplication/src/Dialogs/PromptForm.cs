/*
 * Shows a prompt's message and path. The Yes and No buttons set DialogResult themselves and the
 * form has no handler, so the caller reads the answer from DialogResult after ShowDialog.
 */
using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>
    /// Shows a prompt that a running job raised (its message and the path it concerns) and takes the
    /// user's answer: Yes or No. Closing the form answers nothing.
    /// </summary>
    public class PromptForm : Form
    {
        private Label messageLabel;
        private Label pathLabel;
        private Button yesButton;
        private Button noButton;

        public PromptForm(Prompt prompt)
        {
            InitializeComponent();
            messageLabel.Text = prompt.PromptMessage;
            pathLabel.Text = prompt.PromptPath;
        }

        private void InitializeComponent()
        {
            messageLabel = new Label { Dock = DockStyle.Top, Height = 60, Padding = new Padding(8) };
            pathLabel = new Label { Dock = DockStyle.Top, Height = 30, Padding = new Padding(8) };
            yesButton = new Button { Name = "yesButton", Text = "Yes", DialogResult = DialogResult.Yes };
            noButton = new Button { Name = "noButton", Text = "No", DialogResult = DialogResult.No };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(noButton);
            buttons.Controls.Add(yesButton);
            Controls.Add(pathLabel);
            Controls.Add(messageLabel);
            Controls.Add(buttons);
            AcceptButton = yesButton;
            Text = "Prompt";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(420, 140);
        }
    }
}
