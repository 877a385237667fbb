/*
 * A one-field modal editor for the pool name; the pool is changed only when OK finds a non-blank
 * name.
 */
using System;
using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>Edits an agent pool's name. OK writes it into the pool; the caller saves it.</summary>
    public class AgentPoolForm : Form
    {
        private readonly AgentPool _agentPool;
        private TextBox agentPoolNameTextBox;
        private Button okButton;
        private Button cancelButton;
        private ErrorProvider errorProvider;

        public AgentPoolForm(AgentPool agentPool)
        {
            _agentPool = agentPool;
            InitializeComponent();
            agentPoolNameTextBox.Text = agentPool.AgentPoolName;
        }

        private void InitializeComponent()
        {
            okButton = new Button();
            cancelButton = new Button();
            errorProvider = EntityFormLayout.ErrorProvider(this);
            var table = EntityFormLayout.Fields(this, "Agent pool", okButton, cancelButton);
            agentPoolNameTextBox = EntityFormLayout.Row(table, "Name", new TextBox());
            okButton.Click += okButton_Click;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // A blank name is marked and the dialog stays open.
            if (!EntityFormLayout.Required(errorProvider, agentPoolNameTextBox))
                return;
            _agentPool.AgentPoolName = agentPoolNameTextBox.Text;
            // Closes the dialog and signals the caller to save.
            DialogResult = DialogResult.OK;
        }
    }
}
