// Stand-in for DevExpress.XtraEditors (not served): the skinned form and user control base
// classes, here plain WinForms ones; the code uses only their Form/UserControl members.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }

    public class XtraUserControl : UserControl
    {
    }
}
