/*
 * Shows the tape versions of a file as rows in a read-only, full-row-select grid and returns the
 * rows the user has selected. A caller assigns RestoreModels to fill the grid, shows the form, and
 * reads SelectedRestoreModels when the Restore button closes it with DialogResult OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace EmbededFileSystemHsmClient
{
    /// <summary>A version of a file on tape.</summary>
    public class RestoreModel
    {
        public string Address { get; set; }
        public DateTime BackupTime { get; set; }
        public DateTime AccessTime { get; set; }
        public DateTime ChangeTime { get; set; }
        public DateTime CreateTime { get; set; }
    }

    /// <summary>Lists the versions of a file on tape; the user picks the one to restore.</summary>
    public class RestoreXtraForm : XtraForm
    {
        private readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
        };
        private List<RestoreModel> _restoreModels = new List<RestoreModel>();

        public RestoreXtraForm()
        {
            Text = "Restore";
            Width = 700;
            Height = 350;
            // With right-to-left flow, the first button added, Cancel, sits at the far right and
            // Restore sits to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "Restore", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            // Adding the grid before the button panel lets the panel take the bottom strip first
            // and the grid fill the rest.
            Controls.Add(_grid);
            Controls.Add(buttons);
        }

        public List<RestoreModel> RestoreModels
        {
            get { return _restoreModels; }
            set
            {
                _restoreModels = value;
                // A List raises no change events, so later edits to it appear only after it is
                // assigned again.
                _grid.DataSource = value;
            }
        }

        public IEnumerable<RestoreModel> SelectedRestoreModels
        {
            // Each selected row maps back to its bound RestoreModel, giving a new list that is
            // empty when nothing is selected.
            get { return _grid.SelectedRows.Cast<DataGridViewRow>().Select(o => (RestoreModel)o.DataBoundItem).ToList(); }
        }
    }
}
