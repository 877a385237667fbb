using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>
    /// Form that shows a message
    /// </summary>
    public partial class MessageForm : Form
    {
        public MessageForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set message, that should be shown
        /// </summary>
        /// <param name="message"></param>
        public void SetMessage(string message)
        {
            // Replaces the whole text. The box is multiline, does not wrap and scrolls both ways.
            this.textBox1.Text = message;
        }        
    }
}
