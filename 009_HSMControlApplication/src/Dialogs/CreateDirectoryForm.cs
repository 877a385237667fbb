/*
 * A one-field dialog for a directory path, built through TextInputForm.Build, which other
 * one-field dialogs use as well. The dialog does no validation: the caller reads DirectoryName
 * after OK and must handle an empty or malformed path itself.
 */
using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>Asks for the directory to create, as a path of names such as "a/b/c".</summary>
    public class CreateDirectoryForm : Form
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so the box already exists when
        /// Build lays it out.
        /// </summary>
        private readonly TextBox directoryNameTextBox = new TextBox();

        public CreateDirectoryForm()
        {
            TextInputForm.Build(this, "Create directory", "Directory (a/b/c)", directoryNameTextBox);
        }

        public string DirectoryName
        {
            get { return directoryNameTextBox.Text; }
            set { directoryNameTextBox.Text = value; }
        }
    }

    /// <summary>The layout of the one-field dialogs: a label, the box, OK and Cancel.</summary>
    internal static class TextInputForm
    {
        /// <summary>
        /// Builds a two-column table, with labels sized to their text and the box taking the rest,
        /// plus an OK / Cancel row at the bottom. Row layout is shared with
        /// FileSystemJobForm.AddRow.
        /// </summary>
        internal static void Build(Form form, string title, string label, TextBox textBox)
        {
            form.Text = title;
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            FileSystemJobForm.AddRow(table, label, textBox);
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 34 };
            // In a right-to-left flow the first control added sits rightmost, so Cancel ends up at
            // the far right with OK to its left.
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            form.Controls.Add(table);
            form.Controls.Add(buttons);
            // Both buttons carry a DialogResult, so Enter and Escape close the dialog without any
            // click handler.
            form.AcceptButton = okButton;
            form.CancelButton = cancelButton;
            form.ClientSize = new System.Drawing.Size(360, 80);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = form.MinimizeBox = false;
        }
    }
}
