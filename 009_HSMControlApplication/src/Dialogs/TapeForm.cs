/*
 * Copies a tape's fields into the editors when the form is built, and back into the tape on OK
 * once the name passes EntityFormLayout.Required. The format is picked from the values of
 * FormatEnum and kept in the tape as its int. Capacity and remaining space use editors bounded by
 * long.MaxValue and are cast back to long.
 */
using System;
using System.Windows.Forms;
using BackupSolutionSharedLib;

namespace HSMControlApplication
{
    /// <summary>
    /// Edits a tape: name, barcode, capacity, remaining space, format, description and the retired and
    /// compressed flags. OK writes the fields into the tape; the caller saves it.
    /// </summary>
    public class TapeForm : Form
    {
        private readonly Tape _tape;
        private TextBox tapeNameTextBox;
        private TextBox barcodeTextBox;
        private NumericUpDown capacityNumericUpDown;
        private NumericUpDown remainingNumericUpDown;
        private ComboBox formatComboBox;
        private TextBox descriptionTextBox;
        private CheckBox retiredCheckBox;
        private CheckBox compressedCheckBox;
        private Button okButton;
        private Button cancelButton;
        private ErrorProvider errorProvider;

        public TapeForm(Tape tape)
        {
            _tape = tape;
            InitializeComponent();
            tapeNameTextBox.Text = tape.TapeName;
            barcodeTextBox.Text = tape.TapeBarcode;
            capacityNumericUpDown.Value = tape.TapeCapacity;
            remainingNumericUpDown.Value = tape.TapeRemaining;
            // If the stored int is not a FormatEnum value in the list, nothing gets selected.
            formatComboBox.SelectedItem = (FormatEnum)tape.TapeFormat;
            descriptionTextBox.Text = tape.Description;
            retiredCheckBox.Checked = tape.Retired;
            compressedCheckBox.Checked = tape.Compressed;
        }

        private void InitializeComponent()
        {
            okButton = new Button();
            cancelButton = new Button();
            errorProvider = EntityFormLayout.ErrorProvider(this);
            var table = EntityFormLayout.Fields(this, "Tape", okButton, cancelButton);
            ClientSize = new System.Drawing.Size(380, 320);
            tapeNameTextBox = EntityFormLayout.Row(table, "Name", new TextBox());
            barcodeTextBox = EntityFormLayout.Row(table, "Barcode", new TextBox());
            capacityNumericUpDown = EntityFormLayout.Row(table, "Capacity", EntityFormLayout.Number(long.MaxValue));
            remainingNumericUpDown = EntityFormLayout.Row(table, "Remaining", EntityFormLayout.Number(long.MaxValue));
            formatComboBox = EntityFormLayout.Row(table, "Format", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            formatComboBox.Items.AddRange(Array.ConvertAll((FormatEnum[])Enum.GetValues(typeof(FormatEnum)), o => (object)o));
            descriptionTextBox = EntityFormLayout.Row(table, "Description", new TextBox());
            retiredCheckBox = EntityFormLayout.Row(table, "Retired", new CheckBox());
            compressedCheckBox = EntityFormLayout.Row(table, "Compressed", new CheckBox());
            okButton.Click += okButton_Click;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // When the name check fails, the handler returns before any field is written and
            // without setting DialogResult, so the form stays open and the tape is unchanged.
            if (!EntityFormLayout.Required(errorProvider, tapeNameTextBox))
                return;
            _tape.TapeName = tapeNameTextBox.Text;
            _tape.TapeBarcode = barcodeTextBox.Text;
            _tape.TapeCapacity = (long)capacityNumericUpDown.Value;
            _tape.TapeRemaining = (long)remainingNumericUpDown.Value;
            // With no format selected, the tape keeps the format it had.
            if (formatComboBox.SelectedItem != null)
                _tape.TapeFormat = (int)(FormatEnum)formatComboBox.SelectedItem;
            _tape.Description = descriptionTextBox.Text;
            _tape.Retired = retiredCheckBox.Checked;
            _tape.Compressed = compressedCheckBox.Checked;
            DialogResult = DialogResult.OK;
        }
    }
}
