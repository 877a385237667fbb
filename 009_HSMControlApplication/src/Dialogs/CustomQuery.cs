using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>Asks for the name a custom view is saved under.</summary>
    public class CustomQuery : Form
    {
        private readonly TextBox newNameTextBox = new TextBox();

        public CustomQuery()
        {
            TextInputForm.Build(this, "Custom view", "Name", newNameTextBox);
        }

        public string NewName
        {
            get { return newNameTextBox.Text; }
            set { newNameTextBox.Text = value; }
        }
    }
}
