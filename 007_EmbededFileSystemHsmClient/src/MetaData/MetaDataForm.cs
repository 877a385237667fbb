/*
 * Holds a backup's metadata names with their values, and the dialog that edits them. The dialog
 * shows one grid row for each entry of the list it is given, in list order, with the entry's
 * values joined one to a line. On OK, Accept splits each row's text back into values and replaces
 * that entry's value list, matching rows to entries by index. Filter gives the caller the text of
 * the path prefix box.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace EmbededFileSystemHsmClient.MetaData.MetaDataForm
{
    /// <summary>A metadata name of the backup dialog and the values entered for it.</summary>
    public class MetaDataEntry
    {
        public string MetaDataName { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// Starts empty, so a new entry shows an empty value cell. Accept assigns a new list
        /// instead of filling this one, so a reference taken to the old list keeps the old values.
        /// </summary>
        public BindingList<MetaDataEntryValue> FileSystemEntryMetadataValue { get; set; } = new BindingList<MetaDataEntryValue>();
    }

    public class MetaDataEntryValue
    {
        public string MetaDataStringValue { get; set; }
    }

    /// <summary>
    /// Asks the metadata of a backup: one row a metadata name, its values one a line, and
    /// optionally a path prefix (Filter) whose later backups reuse these values without asking.
    /// The values are written into the list handed in when the dialog is accepted.
    /// </summary>
    public class MetaDataForm : XtraForm
    {
        /// <summary>
        /// This is the caller's own list. Entries are updated in place, so the results reach the
        /// caller through it, and its length decides how many rows Accept reads.
        /// </summary>
        private readonly List<MetaDataEntry> _metaDatas;
        /// <summary>
        /// Rows can't be added or deleted, which keeps row i paired with _metaDatas[i] in Accept.
        /// </summary>
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
        private readonly TextBox _filter = new TextBox { Dock = DockStyle.Fill };

        public MetaDataForm(List<MetaDataEntry> metaDatas, ObjectContextProvider objectContextProvider)
        {
            _metaDatas = metaDatas;
            Width = 500;
            Height = 350;
            _grid.Columns.Add("Group", "Group");
            _grid.Columns.Add("Name", "Name");
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Value", HeaderText = "Values (one a line)", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, DefaultCellStyle = { WrapMode = DataGridViewTriState.True } });
            _grid.Columns[0].ReadOnly = _grid.Columns[1].ReadOnly = true;
            // An entry with the values x and y gives the cell text x, CRLF, y; an entry with no
            // values gives an empty cell.
            foreach (var metaData in metaDatas)
                _grid.Rows.Add(metaData.GroupName, metaData.MetaDataName,
                    string.Join("\r\n", metaData.FileSystemEntryMetadataValue.Select(o => o.MetaDataStringValue)));

            var bottom = new TableLayoutPanel { Dock = DockStyle.Bottom, Height = 32, ColumnCount = 4 };
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            bottom.Controls.Add(new Label { Text = "Use for paths starting with", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            bottom.Controls.Add(_filter, 1, 0);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            bottom.Controls.Add(ok, 2, 0);
            bottom.Controls.Add(cancel, 3, 0);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(_grid);
            Controls.Add(bottom);
            // Runs on every close, but only an OK result writes back, so Cancel, Escape or the
            // close box leave the entries unchanged.
            FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK)
                    Accept();
            };
        }

        /// <summary>The path prefix whose backups reuse these values; empty for none.</summary>
        public string Filter
        {
            get { return _filter.Text; }
            set { _filter.Text = value; }
        }

        private void Accept()
        {
            // Commits a cell that is still being edited; without this, text typed into the current
            // cell would be missing from its Value.
            _grid.EndEdit();
            for (var i = 0; i < _metaDatas.Count; i++)
            {
                var text = (string)_grid.Rows[i].Cells[2].Value ?? "";
                // Splits on CRLF or LF and drops empty lines, so x, two line breaks, then y gives
                // the values x and y. Values are not trimmed, and an empty cell gives an empty
                // list.
                _metaDatas[i].FileSystemEntryMetadataValue = new BindingList<MetaDataEntryValue>(
                    text.Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries)
                        .Select(o => new MetaDataEntryValue { MetaDataStringValue = o }).ToList());
            }
        }
    }
}
