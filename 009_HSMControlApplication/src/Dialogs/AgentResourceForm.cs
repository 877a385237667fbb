/*
 * A modal editor for an agent resource that loads the resource's fields and, for a saved resource,
 * a read-only summary of its metadata rows. On OK it writes the fields back only when both name
 * and address are filled in.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using QueryManagerCacheAndNotification;

namespace HSMControlApplication
{
    /// <summary>
    /// Edits a resource of an agent: name, address (ftp://, sharing://, a local path, a tape drive),
    /// account and type (3 = tape). The "SupportingFormats" metadata that the tapes under a tape resource
    /// are filtered by is listed for a saved resource through the caller's query manager.
    /// OK writes the fields into the resource; the caller saves it.
    /// </summary>
    public class AgentResourceForm : Form
    {
        private readonly AgentResource _agentResource;
        private TextBox agentResourceNameTextBox;
        private TextBox addressTextBox;
        private TextBox userNameTextBox;
        private TextBox passwordTextBox;
        private NumericUpDown resourceTypeNumericUpDown;
        private Label metaDataLabel;
        private Button okButton;
        private Button cancelButton;
        private ErrorProvider errorProvider;

        public AgentResourceForm(AgentResource agentResource, QueryManager queryManager)
        {
            _agentResource = agentResource;
            InitializeComponent();
            agentResourceNameTextBox.Text = agentResource.AgentResourceName;
            addressTextBox.Text = agentResource.AgentResourceAddressInProtocol;
            userNameTextBox.Text = agentResource.AgentResourceUsername;
            passwordTextBox.Text = agentResource.AgentResourcePassword;
            // ResourceType must lie within 0..100, because NumericUpDown rejects a Value outside
            // its range.
            resourceTypeNumericUpDown.Value = agentResource.ResourceType;
            // An id of 0 marks an unsaved resource, which can have no metadata rows, so no query
            // is made. ToList runs the query before the name/value strings are built in memory,
            // e.g. "Format = LTO; Size = 4".
            if (agentResource.AgentResourceId != 0)
                metaDataLabel.Text = string.Join("; ", queryManager.GetIQueryable<AgentResourceMetaData>()
                    .Where(o => o.AgentResourceId == agentResource.AgentResourceId).ToList()
                    .Select(o => o.MetadataName + " = " + o.MetadataValue));
        }

        private void InitializeComponent()
        {
            okButton = new Button();
            cancelButton = new Button();
            errorProvider = EntityFormLayout.ErrorProvider(this);
            var table = EntityFormLayout.Fields(this, "Resource", okButton, cancelButton);
            agentResourceNameTextBox = EntityFormLayout.Row(table, "Name", new TextBox());
            addressTextBox = EntityFormLayout.Row(table, "Address", new TextBox());
            userNameTextBox = EntityFormLayout.Row(table, "User name", new TextBox());
            passwordTextBox = EntityFormLayout.Row(table, "Password", new TextBox { UseSystemPasswordChar = true });
            resourceTypeNumericUpDown = EntityFormLayout.Row(table, "Type (3 = tape)", EntityFormLayout.Number(100));
            metaDataLabel = EntityFormLayout.Row(table, "Metadata", new Label { AutoSize = true });
            okButton.Click += okButton_Click;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The non-short-circuit | runs both checks, so both empty boxes are marked at once
            // instead of only the first.
            if (!EntityFormLayout.Required(errorProvider, agentResourceNameTextBox) | !EntityFormLayout.Required(errorProvider, addressTextBox))
                return;
            _agentResource.AgentResourceName = agentResourceNameTextBox.Text;
            _agentResource.AgentResourceAddressInProtocol = addressTextBox.Text;
            _agentResource.AgentResourceUsername = userNameTextBox.Text;
            _agentResource.AgentResourcePassword = passwordTextBox.Text;
            // The box is limited to 0..100, so the cast is exact.
            _agentResource.ResourceType = (int)resourceTypeNumericUpDown.Value;
            DialogResult = DialogResult.OK;
        }
    }
}
