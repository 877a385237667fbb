using System.Drawing;
using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>
    /// The layout the entity dialogs share: one labelled field a row and OK / Cancel at the bottom.
    /// OK is handled by the dialog, which sets DialogResult.OK only when its required fields hold a value.
    /// </summary>
    internal static class EntityFormLayout
    {
        public static TableLayoutPanel Fields(Form form, string title, Button okButton, Button cancelButton)
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            okButton.Text = "OK";
            okButton.Name = "okButton";
            cancelButton.Text = "Cancel";
            cancelButton.Name = "cancelButton";
            cancelButton.DialogResult = DialogResult.Cancel;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            form.Controls.Add(table);
            form.Controls.Add(buttons);
            form.AcceptButton = okButton;
            form.CancelButton = cancelButton;
            form.Text = title;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.ClientSize = new Size(380, 260);
            return table;
        }

        public static T Row<T>(TableLayoutPanel table, string label, T control) where T : Control
        {
            // The label and the field go to their cells (a row holds a label and its field, or one control
            // across both): under Mono an error mark's icon joins the table, and flowing controls would move
            // on by its cell.
            var row = (table.Controls.Count + 1) / 2;
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            control.Dock = DockStyle.Fill;
            table.Controls.Add(control, 1, row);
            return control;
        }

        /// <summary>
        /// The dialog's error marks: they don't blink (no timer left on the thread that showed the
        /// dialog) and go with the dialog.
        /// </summary>
        public static ErrorProvider ErrorProvider(Form form)
        {
            var errorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
            form.FormClosed += (sender, e) => errorProvider.Dispose();
            return errorProvider;
        }

        /// <summary>Marks an empty required box; true when it holds text.</summary>
        public static bool Required(ErrorProvider errorProvider, TextBox textBox)
        {
            var empty = string.IsNullOrWhiteSpace(textBox.Text);
            errorProvider.SetError(textBox, empty ? "A value is required." : "");
            return !empty;
        }

        public static NumericUpDown Number(decimal maximum)
        {
            return new NumericUpDown { Minimum = 0, Maximum = maximum };
        }
    }
}
