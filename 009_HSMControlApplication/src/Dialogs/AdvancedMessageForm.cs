using System;
using System.Linq;
using System.Windows.Forms;
using GALROVEL.FileSystem;

namespace HSMControlApplication
{
    /// <summary>
    /// Lists the per-file results of a copy (a failed request's reason or a report's message): each
    /// unit's target (agent/resource/path) with a success or failure mark. A double click on a target
    /// goes to its place in the console's tab control and closes the list.
    /// </summary>
    public class AdvancedMessageForm : Form
    {
        private readonly HsmCommander _hsmCommander;
        private readonly TabControl _tabControl;
        private ListView copyUnitsListView;

        public AdvancedMessageForm(CopyDetail copyDetail, ImageList imageList, HsmCommander hsmCommander, ObjectContextProvider objectContextProvider, TabControl tabControl)
        {
            _hsmCommander = hsmCommander;
            _tabControl = tabControl;
            InitializeComponent();
            copyUnitsListView.SmallImageList = imageList;
            foreach (var unit in copyDetail.CopyUnits ?? Enumerable.Empty<CopyUnit>())
            {
                var item = copyUnitsListView.Items.Add(unit.To, unit.Successful ? "FileSystemEntry" : "failed");
                item.SubItems.Add(unit.Successful ? "copied" : "failed");
            }
        }

        private void InitializeComponent()
        {
            copyUnitsListView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            copyUnitsListView.Columns.Add("Entry", 360);
            copyUnitsListView.Columns.Add("Result", 80);
            copyUnitsListView.ItemActivate += copyUnitsListView_ItemActivate;
            Controls.Add(copyUnitsListView);
            Text = "Copy details";
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(480, 300);
        }

        private void copyUnitsListView_ItemActivate(object sender, EventArgs e)
        {
            var item = copyUnitsListView.SelectedItems.Cast<ListViewItem>().FirstOrDefault();
            if (item == null || string.IsNullOrEmpty(item.Text))
                return;
            Close();
            _hsmCommander.GotoPlace(item.Text, _tabControl);
        }
    }
}
