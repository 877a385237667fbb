using System.Windows.Forms;

namespace HSMService
{
    /// <summary>
    /// The server's window: it keeps the message loop that the builder's dongle check runs its
    /// checks on (BackupServiceBuilder invokes them through this form's handle).
    /// </summary>
    public class Form1 : Form
    {
        public Form1()
        {
            Text = "HSM Server";
        }
    }
}
