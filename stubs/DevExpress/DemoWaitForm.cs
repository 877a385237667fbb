// Stand-in for DevExpress.XtraWaitForm.DemoWaitForm (not served): a small modal form with a
// "please wait" text, shown while a worker runs and closed by it.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraWaitForm
{
    public class DemoWaitForm : Form
    {
        public DemoWaitForm()
        {
            Text = "Please wait";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(240, 60);
            Controls.Add(new Label { Text = "Loading...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }
    }
}
