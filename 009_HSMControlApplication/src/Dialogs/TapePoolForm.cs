/*
 * Loads a tape pool's name and description into two text boxes and writes them back when OK is
 * clicked, but only after the name passes EntityFormLayout.Required.
 */
using System;
using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>Edits a tape pool's name and description. OK writes them into the pool; the caller saves it.</summary>
    public class TapePoolForm : Form
    {
        private readonly TapePool _tapePool;
        private TextBox tapePoolNameTextBox;
        private TextBox descriptionTextBox;
        private Button okButton;
        private Button cancelButton;
        private ErrorProvider errorProvider;

        public TapePoolForm(TapePool tapePool)
        {
            _tapePool = tapePool;
            InitializeComponent();
            tapePoolNameTextBox.Text = tapePool.TapePoolName;
            descriptionTextBox.Text = tapePool.TapePoolDescription;
        }

        private void InitializeComponent()
        {
            okButton = new Button();
            cancelButton = new Button();
            errorProvider = EntityFormLayout.ErrorProvider(this);
            var table = EntityFormLayout.Fields(this, "Tape pool", okButton, cancelButton);
            tapePoolNameTextBox = EntityFormLayout.Row(table, "Name", new TextBox());
            descriptionTextBox = EntityFormLayout.Row(table, "Description", new TextBox());
            okButton.Click += okButton_Click;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // A failed name check returns before anything is written and leaves DialogResult
            // unset, so the dialog stays open for another try.
            if (!EntityFormLayout.Required(errorProvider, tapePoolNameTextBox))
                return;
            _tapePool.TapePoolName = tapePoolNameTextBox.Text;
            _tapePool.TapePoolDescription = descriptionTextBox.Text;
            DialogResult = DialogResult.OK;
        }
    }
}
