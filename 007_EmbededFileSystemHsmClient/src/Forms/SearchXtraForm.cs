using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace EmbededFileSystemHsmClient
{
    /// <summary>A metadata value of a file version on tape, and what the user wants done with the file.</summary>
    public class SearchModel
    {
        public string MetaDataName { get; set; }
        public string MetaDataValue { get; set; }
        public string TapeAddress { get; set; }
        public DateTime BackupTime { get; set; }
        public DateTime AccessTime { get; set; }
        public DateTime ChangeTime { get; set; }
        public DateTime CreateTime { get; set; }
        /// <summary>The file's local address in the watched folder.</summary>
        public string StorageAddress { get; set; }
        public bool Restore { get; set; }
        public bool Flush { get; set; }
    }

    /// <summary>The search result: the user ticks Restore or Flush on the rows to act on.</summary>
    public class SearchXtraForm : XtraForm
    {
        private readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
        };
        private List<SearchModel> _items = new List<SearchModel>();

        public SearchXtraForm()
        {
            Text = "Search result";
            Width = 800;
            Height = 400;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(_grid);
            Controls.Add(buttons);
            _grid.DataBindingComplete += (s, e) =>
            {
                foreach (DataGridViewColumn column in _grid.Columns)
                    column.ReadOnly = column.DataPropertyName != "Restore" && column.DataPropertyName != "Flush";
            };
        }

        /// <summary>The rows to show; the query is run when it is set.</summary>
        public object DataSource
        {
            get { return _items; }
            set
            {
                _items = ((IEnumerable)value).Cast<SearchModel>().ToList();
                _grid.DataSource = _items;
            }
        }

        /// <summary>The rows ticked Restore or Flush.</summary>
        public IEnumerable<SearchModel> SelectedItems
        {
            get
            {
                _grid.EndEdit();
                return _items.Where(o => o.Restore || o.Flush).ToList();
            }
        }
    }
}
