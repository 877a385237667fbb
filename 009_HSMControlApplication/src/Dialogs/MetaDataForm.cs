/*
 * Edits the metadata a copy gives its files, as a flat grid of group, name and value rows. The
 * constructor flattens the list it receives into one row per value and offers the names of all
 * FileSystemEntryMetaData records as suggestions in the name column. On OK, the click handler
 * clears that same list and rebuilds it from the rows, merging rows that share a group and a name
 * into one entry. Cancel leaves the list untouched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using QueryManagerCacheAndNotification;

namespace HSMControlApplication
{
    /// <summary>
    /// The metadata a copy gives its files: one row a value, with its group and name. The rows
    /// of the list handed in are shown; on OK the list holds the rows, grouped by group and name.
    /// The names of the metadata already defined are offered in the name column.
    /// </summary>
    public class MetaDataForm : Form
    {
        /// <summary>
        /// FileSystemEntryMetadataValue has no initializer, and the constructor enumerates it for
        /// each entry handed in, so each entry needs a list, which may be empty.
        /// </summary>
        public class MetaDataEntry
        {
            public string GroupName { get; set; }
            public string MetaDataName { get; set; }
            public BindingList<MetaDataEntryValue> FileSystemEntryMetadataValue { get; set; }
        }

        public class MetaDataEntryValue
        {
            public string MetaDataStringValue { get; set; }
        }

        /// <summary>
        /// This is the caller's list: it is cleared and refilled on OK, so the caller reads the
        /// result from it.
        /// </summary>
        private readonly List<MetaDataEntry> _items;
        /// <summary>
        /// Adding rows stays allowed, which leaves a trailing new row in the grid; the OK handler
        /// skips that row through IsNewRow.
        /// </summary>
        private readonly DataGridView metaDataGridView = new DataGridView { Dock = DockStyle.Fill };

        public MetaDataForm(List<MetaDataEntry> items, ObjectContextProvider objectContextProvider)
        {
            _items = items;
            Text = "Metadata";
            metaDataGridView.Columns.Add("GroupName", "Group");
            metaDataGridView.Columns.Add("MetaDataName", "Name");
            metaDataGridView.Columns.Add("MetaDataStringValue", "Value");
            // An entry with an empty value list produces no row, so it is gone from the list after
            // OK.
            foreach (var item in items)
                foreach (var value in item.FileSystemEntryMetadataValue)
                    metaDataGridView.Rows.Add(item.GroupName, item.MetaDataName, value.MetaDataStringValue);
            var names = new AutoCompleteStringCollection();
            // Read once while the dialog is built, from every FileSystemEntryMetaData record, so
            // names defined later are not offered until a new dialog is opened.
            names.AddRange(StateLessQueryManager.Create(objectContextProvider).GetIQueryable<FileSystemEntryMetaData>().Select(o => o.MetaDataName).ToArray());
            metaDataGridView.EditingControlShowing += (s, e) =>
            {
                var box = e.Control as TextBox;
                if (box != null)
                {
                    // The grid hands out its text box editor for cells of every column, so the
                    // mode is reset on each edit: only the name column, index 1, suggests names.
                    box.AutoCompleteMode = metaDataGridView.CurrentCell.ColumnIndex == 1 ? AutoCompleteMode.SuggestAppend : AutoCompleteMode.None;
                    box.AutoCompleteSource = AutoCompleteSource.CustomSource;
                    box.AutoCompleteCustomSource = names;
                }
            };
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 34 };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            // The button's DialogResult closes the dialog with OK, and this handler runs first, so
            // the rows are written back before the dialog closes.
            okButton.Click += okButton_Click;
            Controls.Add(metaDataGridView);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(420, 300);
        }

        /// <summary>Rows without a name are left out.</summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            // Commits a cell that is still being edited; without this, the text typed last would
            // not be in its Value.
            metaDataGridView.EndEdit();
            _items.Clear();
            // Grouping compares group and name as exact, case-sensitive strings, with a missing
            // group taken as null. Groups keep the order of their first row, and values keep row
            // order. For example, the rows (G, a, 1), (G, a, 2) and (no group, a, 3) give the
            // entry G/a with 1 and 2 and the entry null/a with 3. An empty value cell becomes an
            // empty string.
            _items.AddRange(metaDataGridView.Rows.Cast<DataGridViewRow>()
                .Where(o => !o.IsNewRow && !string.IsNullOrEmpty(o.Cells[1].Value as string))
                .GroupBy(o => new { Group = o.Cells[0].Value as string, Name = (string)o.Cells[1].Value })
                .Select(o => new MetaDataEntry
                {
                    GroupName = o.Key.Group,
                    MetaDataName = o.Key.Name,
                    FileSystemEntryMetadataValue = new BindingList<MetaDataEntryValue>(o.Select(p => new MetaDataEntryValue { MetaDataStringValue = p.Cells[2].Value as string ?? "" }).ToList()),
                }));
        }
    }
}
