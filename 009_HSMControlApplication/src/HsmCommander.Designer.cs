using System.Drawing;
using System.Windows.Forms;

namespace HSMControlApplication
{
    partial class HsmCommander
    {
        /// <summary>
        /// The two panes (each a toolbar over a tab control) side by side under the main menu, a
        /// status strip below; the context menus the lists get, and the event wiring of the handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.barVisibilityButton = new ToolStripMenuItem();
            this.showFileSystemJobFormToolStripMenuItem = new ToolStripMenuItem();
            this.showMetaDataToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripMenuItem6 = new ToolStripMenuItem();
            this.customsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripMenuItem();
            this.addRightAddressToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.removeToolStripMenuItem = new ToolStripMenuItem();
            this.viewToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem5 = new ToolStripMenuItem();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.lefttoolStrip2 = new ToolStrip();
            this.selectionComboBox1 = new ToolStripComboBox();
            this.addButton1 = new ToolStripButton();
            this.delButton1 = new ToolStripButton();
            this.editButton1 = new ToolStripButton();
            this.searchButton1 = new ToolStripButton();
            this.toolStripButton3 = new ToolStripButton();
            this.righttoolStrip3 = new ToolStrip();
            this.selectionComboBox2 = new ToolStripComboBox();
            this.addButton2 = new ToolStripButton();
            this.delButton2 = new ToolStripButton();
            this.editButton2 = new ToolStripButton();
            this.searchButton2 = new ToolStripButton();
            this.toolStripButton2 = new ToolStripButton();
            this.tabControl1 = new TabControl();
            this.tabControl2 = new TabControl();
            this.imageList1 = new ImageList(this.components);
            this.imageList2 = new ImageList(this.components);
            this.statusStrip1 = new StatusStrip();
            this.refreshcontextMenuStrip1 = new ContextMenuStrip(this.components);
            this.refreshtoolStripMenuItem5 = new ToolStripMenuItem();
            this.runcontextMenuStrip1 = new ContextMenuStrip(this.components);
            this.runToolStripMenuItem = new ToolStripMenuItem();
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.deleteFileSystemJobToolStripMenuItem = new ToolStripMenuItem();
            this.xmlToolStripMenuItem = new ToolStripMenuItem();
            this.refreshToolStripMenuItem = new ToolStripMenuItem();
            this.answercontextMenuStrip1 = new ContextMenuStrip(this.components);
            this.answerToolStripMenuItem = new ToolStripMenuItem();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.importToolStripMenuItem = new ToolStripMenuItem();
            this.exportToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem8 = new ToolStripMenuItem();
            this.FormatcontextMenuStrip1 = new ContextMenuStrip(this.components);
            this.formatToolStripMenuItem = new ToolStripMenuItem();
            this.loadToolStripMenuItem = new ToolStripMenuItem();
            this.ejectToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.propertiesToolStripMenuItem = new ToolStripMenuItem();
            this.refreshToolStripMenuItem1 = new ToolStripMenuItem();
            this.metadatecontextMenuStrip1 = new ContextMenuStrip(this.components);
            this.metaDataToolStripMenuItem = new ToolStripMenuItem();
            this.renameToolStripMenuItem = new ToolStripMenuItem();
            this.renameToolStripMenuItem1 = new ToolStripMenuItem();
            this.syncToolStripMenuItem = new ToolStripMenuItem();
            this.syncToolStripMenuItem1 = new ToolStripMenuItem();
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.refreshToolStripMenuItem2 = new ToolStripMenuItem();
            this.goTo = new ContextMenuStrip(this.components);
            this.toolStripMenuItem2 = new ToolStripMenuItem();
            this.copycontextMenuStrip1 = new ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new ToolStripMenuItem();
            this.twoCopyToolStripMenuItem = new ToolStripMenuItem();
            this.threeCopyToolStripMenuItem = new ToolStripMenuItem();
            this.SuspendLayout();
            //
            // menuStrip1
            //
            this.fileToolStripMenuItem.Text = "File";
            this.barVisibilityButton.Text = "Show toolbars";
            this.barVisibilityButton.CheckOnClick = true;
            this.showFileSystemJobFormToolStripMenuItem.Text = "Show job form";
            this.showFileSystemJobFormToolStripMenuItem.CheckOnClick = true;
            this.showFileSystemJobFormToolStripMenuItem.CheckedChanged += new System.EventHandler(this.showFileSystemJobFormToolStripMenuItem_CheckedChanged);
            this.showMetaDataToolStripMenuItem.Text = "Show metadata form";
            this.showMetaDataToolStripMenuItem.CheckOnClick = true;
            this.showMetaDataToolStripMenuItem.CheckedChanged += new System.EventHandler(this.showMetaDataToolStripMenuItem_CheckedChanged);
            this.toolStripMenuItem6.Text = "Global metadata";
            this.toolStripMenuItem6.DoubleClickEnabled = true;
            this.toolStripMenuItem6.Click += new System.EventHandler(this.toolStripMenuItem6_DoubleClick);
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.barVisibilityButton, this.showFileSystemJobFormToolStripMenuItem, this.showMetaDataToolStripMenuItem,
                this.toolStripSeparator1, this.toolStripMenuItem6 });
            this.customsToolStripMenuItem.Text = "Customs";
            this.toolStripMenuItem1.Text = "Add left address";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            this.addRightAddressToolStripMenuItem.Text = "Add right address";
            this.addRightAddressToolStripMenuItem.Click += new System.EventHandler(this.addRightAddressToolStripMenuItem_Click);
            this.removeToolStripMenuItem.Text = "Remove";
            this.customsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.toolStripMenuItem1, this.addRightAddressToolStripMenuItem, this.toolStripSeparator3, this.removeToolStripMenuItem });
            this.viewToolStripMenuItem.Text = "View";
            this.toolStripMenuItem5.Text = "About";
            this.toolStripMenuItem5.Click += new System.EventHandler(this.toolStripMenuItem5_Click);
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.fileToolStripMenuItem, this.customsToolStripMenuItem, this.viewToolStripMenuItem, this.toolStripMenuItem5 });
            this.menuStrip1.Name = "menuStrip1";
            //
            // lefttoolStrip2
            //
            this.selectionComboBox1.Name = "selectionComboBox1";
            this.selectionComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.selectionComboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            this.addButton1.Text = "Add";
            this.addButton1.Click += new System.EventHandler(this.addButton1_Click);
            this.delButton1.Text = "Delete";
            this.delButton1.Click += new System.EventHandler(this.delButton1_Click);
            this.editButton1.Text = "Edit";
            this.editButton1.Click += new System.EventHandler(this.editButton1_Click);
            this.searchButton1.Text = "Search";
            this.searchButton1.Click += new System.EventHandler(this.toolStripButton2_Click);
            this.toolStripButton3.Text = "Close";
            this.toolStripButton3.Alignment = ToolStripItemAlignment.Right;
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            this.lefttoolStrip2.Items.AddRange(new ToolStripItem[] {
                this.selectionComboBox1, this.addButton1, this.delButton1, this.editButton1, this.searchButton1, this.toolStripButton3 });
            this.lefttoolStrip2.Name = "lefttoolStrip2";
            this.lefttoolStrip2.Dock = DockStyle.Fill;
            this.lefttoolStrip2.GripStyle = ToolStripGripStyle.Hidden;
            //
            // righttoolStrip3
            //
            this.selectionComboBox2.Name = "selectionComboBox2";
            this.selectionComboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.selectionComboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
            this.addButton2.Text = "Add";
            this.addButton2.Click += new System.EventHandler(this.addButton2_Click);
            this.delButton2.Text = "Delete";
            this.delButton2.Click += new System.EventHandler(this.delButton2_Click);
            this.editButton2.Text = "Edit";
            this.editButton2.Click += new System.EventHandler(this.editButton2_Click);
            this.searchButton2.Text = "Search";
            this.searchButton2.Click += new System.EventHandler(this.searchButton2_Click);
            this.toolStripButton2.Text = "Close";
            this.toolStripButton2.Alignment = ToolStripItemAlignment.Right;
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click_2);
            this.righttoolStrip3.Items.AddRange(new ToolStripItem[] {
                this.selectionComboBox2, this.addButton2, this.delButton2, this.editButton2, this.searchButton2, this.toolStripButton2 });
            this.righttoolStrip3.Name = "righttoolStrip3";
            this.righttoolStrip3.Dock = DockStyle.Fill;
            this.righttoolStrip3.GripStyle = ToolStripGripStyle.Hidden;
            //
            // tableLayoutPanel2: toolbars over the two tab controls; the column widths are percents
            //
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.lefttoolStrip2, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.righttoolStrip3, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.tabControl1, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.tabControl2, 1, 1);
            this.tableLayoutPanel2.MouseDown += new MouseEventHandler(this.tableLayoutPanel2_MouseDown);
            this.tableLayoutPanel2.MouseUp += new MouseEventHandler(this.tableLayoutPanel2_MouseUp);
            this.tableLayoutPanel2.MouseMove += new MouseEventHandler(this.tableLayoutPanel2_MouseMove);
            //
            // imageList1 (small), imageList2 (large)
            //
            this.imageList1.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new Size(16, 16);
            this.imageList2.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList2.ImageSize = new Size(48, 48);
            //
            // statusStrip1
            //
            this.statusStrip1.Name = "statusStrip1";
            //
            // context menus: every item is a top-level item of its menu
            //
            this.refreshtoolStripMenuItem5.Text = "Refresh";
            this.refreshtoolStripMenuItem5.Click += new System.EventHandler(this.refreshtoolStripMenuItem5_Click);
            this.refreshcontextMenuStrip1.Items.AddRange(new ToolStripItem[] { this.refreshtoolStripMenuItem5 });
            this.runToolStripMenuItem.Text = "Run";
            this.runToolStripMenuItem.Click += new System.EventHandler(this.runToolStripMenuItem_Click);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            this.deleteFileSystemJobToolStripMenuItem.Text = "Delete job";
            this.deleteFileSystemJobToolStripMenuItem.Click += new System.EventHandler(this.deleteFileSystemJobToolStripMenuItem_Click);
            this.xmlToolStripMenuItem.Text = "Xml";
            this.xmlToolStripMenuItem.Click += new System.EventHandler(this.xmlToolStripMenuItem_Click);
            this.refreshToolStripMenuItem.Text = "Refresh";
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshtoolStripMenuItem5_Click);
            this.runcontextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.runToolStripMenuItem, this.editToolStripMenuItem, this.deleteFileSystemJobToolStripMenuItem, this.xmlToolStripMenuItem, this.refreshToolStripMenuItem });
            this.answerToolStripMenuItem.Text = "Answer";
            this.answerToolStripMenuItem.Click += new System.EventHandler(this.answerToolStripMenuItem_Click);
            this.answercontextMenuStrip1.Items.AddRange(new ToolStripItem[] { this.answerToolStripMenuItem });
            this.importToolStripMenuItem.Text = "Import";
            this.importToolStripMenuItem.Click += new System.EventHandler(this.importToolStripMenuItem_Click);
            this.exportToolStripMenuItem.Text = "Export";
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            this.toolStripMenuItem8.Text = "Refresh";
            this.toolStripMenuItem8.Click += new System.EventHandler(this.toolStripMenuItem8_Click);
            this.propertiesToolStripMenuItem.Text = "Properties";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.importToolStripMenuItem, this.exportToolStripMenuItem, this.toolStripMenuItem8 });
            this.formatToolStripMenuItem.Text = "Format";
            this.formatToolStripMenuItem.Click += new System.EventHandler(this.formatToolStripMenuItem_Click);
            this.loadToolStripMenuItem.Text = "Load";
            this.loadToolStripMenuItem.Click += new System.EventHandler(this.currentToolStripMenuItem_Click);
            this.ejectToolStripMenuItem.Text = "Eject";
            this.ejectToolStripMenuItem.Click += new System.EventHandler(this.currentToolStripMenuItem_Click);
            this.refreshToolStripMenuItem1.Text = "Refresh";
            this.refreshToolStripMenuItem1.Click += new System.EventHandler(this.refreshtoolStripMenuItem5_Click);
            // Items[4] is shown by the list's Opening handler for formatted tapes only.
            this.FormatcontextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.formatToolStripMenuItem, this.loadToolStripMenuItem, this.ejectToolStripMenuItem, this.toolStripSeparator4, this.propertiesToolStripMenuItem, this.refreshToolStripMenuItem1 });
            this.propertiesToolStripMenuItem.Visible = false;
            this.metaDataToolStripMenuItem.Text = "Metadata";
            this.metaDataToolStripMenuItem.Click += new System.EventHandler(this.metaDataToolStripMenuItem_Click);
            this.renameToolStripMenuItem.Text = "Move";
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            this.renameToolStripMenuItem1.Text = "Rename";
            this.renameToolStripMenuItem1.Click += new System.EventHandler(this.renameToolStripMenuItem1_Click);
            this.syncToolStripMenuItem.Text = "Sync";
            this.syncToolStripMenuItem.Click += new System.EventHandler(this.syncToolStripMenuItem_Click);
            this.syncToolStripMenuItem1.Text = "Sync all";
            this.syncToolStripMenuItem1.Click += new System.EventHandler(this.syncToolStripMenuItem_Click);
            this.refreshToolStripMenuItem2.Text = "Refresh";
            this.refreshToolStripMenuItem2.Click += new System.EventHandler(this.refreshtoolStripMenuItem5_Click);
            this.metadatecontextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.metaDataToolStripMenuItem, this.renameToolStripMenuItem, this.renameToolStripMenuItem1, this.syncToolStripMenuItem, this.syncToolStripMenuItem1, this.toolStripSeparator6, this.refreshToolStripMenuItem2 });
            this.toolStripMenuItem2.Text = "Go to";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            this.goTo.Items.AddRange(new ToolStripItem[] { this.toolStripMenuItem2 });
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            this.twoCopyToolStripMenuItem.Text = "Two copies";
            this.twoCopyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            this.threeCopyToolStripMenuItem.Text = "Three copies";
            this.threeCopyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            this.copycontextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.copyToolStripMenuItem, this.twoCopyToolStripMenuItem, this.threeCopyToolStripMenuItem,
                new ToolStripMenuItem("Refresh", null, this.refreshtoolStripMenuItem5_Click) });
            //
            // HsmCommander
            //
            this.ClientSize = new Size(1000, 640);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.KeyPreview = true;
            this.Name = "HsmCommander";
            this.Text = "HSM Commander";
            this.FormClosing += new FormClosingEventHandler(this.HsmCommander_FormClosed);
            this.KeyDown += new KeyEventHandler(this.HsmCommander_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
