/*
 * Lists messages in a read-only one-column grid; AddMessage may be called from any thread,
 * marshals itself to the UI thread, and scrolls to each new row.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace EmbededFileSystemHsmClient
{
    public partial class MessageBoxXtraUserControl : DevExpress.XtraEditors.XtraUserControl
    {
        public MessageBoxXtraUserControl()
        {
            InitializeComponent();
            dataGridView1.Columns.Add("Message", "Message");
            dataGridView1.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        }

        internal void AddMessage(int type, string p1, string p2)
        {
            if (dataGridView1.InvokeRequired)
            {
                // Off the UI thread, the same call is queued there asynchronously and the caller
                // does not wait.
                dataGridView1.BeginInvoke(new Action<int, string, string>(AddMessage), new object[] { type, p1, p2 });
            }
            else
            {
                // At 1000 rows the whole grid is emptied, not trimmed, before the new row is
                // added.
                if (dataGridView1.RowCount >= 1000)
                {
                    dataGridView1.Rows.Clear();
                }
                var row = dataGridView1.Rows.Add(
                    p2);
                if (type == 1)
                {
                    dataGridView1.Rows[row].ErrorText = "error";
                }
                dataGridView1.FirstDisplayedScrollingRowIndex = row;
            }
        }
        public void REF()
        {

        }
    }
}
