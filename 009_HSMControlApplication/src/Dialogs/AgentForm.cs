/*
 * A modal editor that reads an agent's fields into its controls and writes them back only when OK
 * passes validation. Cancel or an empty name leaves the agent unchanged.
 */
using System;
using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>
    /// Edits an agent: its name, the account its service host runs under and how many jobs it runs
    /// at once. OK writes the fields into the agent; the caller saves it.
    /// </summary>
    public class AgentForm : Form
    {
        private readonly Agent _agent;
        private TextBox agentNameTextBox;
        private TextBox hostUserNameTextBox;
        private TextBox hostPasswordTextBox;
        private NumericUpDown maximumActiveJobsNumericUpDown;
        private CheckBox onlyForMeCheckBox;
        private Button okButton;
        private Button cancelButton;
        private ErrorProvider errorProvider;

        public AgentForm(Agent agent)
        {
            _agent = agent;
            InitializeComponent();
            agentNameTextBox.Text = agent.AgentName;
            hostUserNameTextBox.Text = agent.AgentServiceHostUserName;
            hostPasswordTextBox.Text = agent.AgentServiceHostPassword;
            // The box's minimum is 1 and NumericUpDown rejects a Value out of range, so a stored 0
            // or a negative count is shown as 1.
            maximumActiveJobsNumericUpDown.Value = Math.Max(1, agent.AgentMaximumActiveJobs);
            onlyForMeCheckBox.Checked = agent.OnlyForMe;
        }

        private void InitializeComponent()
        {
            okButton = new Button();
            cancelButton = new Button();
            errorProvider = EntityFormLayout.ErrorProvider(this);
            var table = EntityFormLayout.Fields(this, "Agent", okButton, cancelButton);
            agentNameTextBox = EntityFormLayout.Row(table, "Name", new TextBox());
            hostUserNameTextBox = EntityFormLayout.Row(table, "Service user name", new TextBox());
            hostPasswordTextBox = EntityFormLayout.Row(table, "Service password", new TextBox { UseSystemPasswordChar = true });
            maximumActiveJobsNumericUpDown = EntityFormLayout.Row(table, "Maximum active jobs", EntityFormLayout.Number(1000));
            maximumActiveJobsNumericUpDown.Minimum = 1;
            onlyForMeCheckBox = EntityFormLayout.Row(table, "Only for me", new CheckBox());
            okButton.Click += okButton_Click;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // An empty or whitespace name gets an error mark, and returning here without a
            // DialogResult keeps the dialog open.
            if (!EntityFormLayout.Required(errorProvider, agentNameTextBox))
                return;
            _agent.AgentName = agentNameTextBox.Text;
            // the columns are not null: an empty box stores an empty account
            _agent.AgentServiceHostUserName = hostUserNameTextBox.Text;
            _agent.AgentServiceHostPassword = hostPasswordTextBox.Text;
            // The box is limited to 1..1000, so the cast to int cannot overflow.
            _agent.AgentMaximumActiveJobs = (int)maximumActiveJobsNumericUpDown.Value;
            _agent.OnlyForMe = onlyForMeCheckBox.Checked;
            // Setting DialogResult closes the modal dialog and tells the caller to save.
            DialogResult = DialogResult.OK;
        }
    }
}
