/*
 * Shows a data source as either a grid or a Windows list view, keeping exactly one of the two
 * views alive at a time inside the middle row of the layout table. The View property picks the
 * mode: switching tears down the current view (unhooking its events) and builds the other one from
 * settings cached in this control's fields, so providers, tooltips and multiselect survive the
 * switch. Selection events from whichever view is active feed the status strip with a selected
 * count and, for FileSystemEntry data, a running selected-size total. Drag, drop and double-click
 * events from the inner view are re-raised as this control's own events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GALROVEL.FileSystem;

namespace HSMControlApplication
{
    /// <summary>
    /// List view of files and directories. Can work in two modes -- GridView and ListView(Win32)
    /// </summary>
    [DefaultBindingProperty("TotalCount")]
    public partial class ListContainer : UserControl
    {
        /// <summary>
        /// Backing values for TotalCount and SelectedCount; each setter also rewrites its status
        /// strip label.
        /// </summary>
        private int _tc;
        private int _sc;
        /// <summary>
        /// Running sum in bytes of the Size of selected FileSystemEntry items, adjusted on every
        /// selection change and reset to 0 when the view is rebuilt or nothing is left selected.
        /// </summary>
        private long _selectedSize;
        /// <summary>
        /// Current mode; Grid uses the grid view, every other value uses the list view.
        /// </summary>
        private ViewType _view;

        // Grid settings
        private BindableGridView bindableGridView;
        
        // List settings
        private BindableListView bindableListView1;
        // Settings shared by both views

        private ItemColorProvider _ItemColorProvider;

        private ImageListProvider _ImageProvider;

        private bool _ShowItemToolTips;
        private IToolTipStringProvider _ToolTipStringProvider;
        /// <summary>
        /// Held here so that a newly created view can be bound to it; setting DataSource only
        /// stores the value, and it reaches a view when CreateBlv or CreateBGv runs.
        /// </summary>
        private object _DataSource;

        /// <summary>
        /// Cached so a view created later by a mode switch gets the same selection mode.
        /// </summary>
        private bool _multiselect = true;
        public ListContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the control first, then the data source, which must implement IDisposable when
        /// it is not null.
        /// </summary>
        public void Dispose()
        {
            base.Dispose();
            if (_DataSource != null)
            {
                ((IDisposable)_DataSource).Dispose();
            }
        }

        /// <summary>
        /// Writing this updates the "Total : n" label, so external binding (see Bind) is enough to
        /// keep the count on screen.
        /// </summary>
        [Bindable(true)]
        public int TotalCount
        {
            set
            {
                _tc = value;
                statusStrip1.Items["ItemsCountLabel"].Text = "Total : " + value.ToString();
            }
            get
            {
                return _tc;
            }
        }

        public int SelectedCount
        {
            set
            {
                _sc = value;
                statusStrip1.Items["selectedCountLabel"].Text = "Selected : " + value.ToString();
            }
            get
            {
                return _sc;
            }
        }

        /// <summary>
        /// Builds the list view with empty providers, wires its events, then copies the cached
        /// shared settings onto it; the data source is attached only after the control sits in the
        /// table.
        /// </summary>
        private void CreateBlv()
        {
            bindableListView1 = new BindableListView();
            bindableListView1.DataSource = null;
            bindableListView1.Dock = DockStyle.Fill;
            bindableListView1.HideSelection = false;
            bindableListView1.ImageProvider = null;
            bindableListView1.ItemColorProvider = null;
            bindableListView1.Location = new Point(0, 22);
            bindableListView1.Margin = new Padding(0);
            bindableListView1.Name = "bindableListView1";
            bindableListView1.Size = new Size(493, 258);
            bindableListView1.TabIndex = 0;
            bindableListView1.ToolTipStringProvider = null;
            bindableListView1.UseCompatibleStateImageBehavior = false;
            bindableListView1.FullRowSelect = true;
            bindableListView1.ItemSelectionChanged += BindableListView1OnItemSelectionChanged;
            bindableListView1.MouseDoubleClick += OnMouseDoubleClick;
            bindableListView1.ItemDrag += bindableGridView_ItemDrag;
            bindableListView1.DragEnter += new DragEventHandler(bindableListView1_DragEnter);
            bindableListView1.DragDrop += new DragEventHandler(bindableListView1_DragDrop);

            // These cached values override the nulls set above, so the new view matches what was
            // configured before the mode switch.
            bindableListView1.MultiSelect = _multiselect;
            bindableListView1.ToolTipStringProvider = _ToolTipStringProvider;
            bindableListView1.ShowItemToolTips = _ShowItemToolTips;
            bindableListView1.ItemColorProvider = _ItemColorProvider;
            bindableListView1.ImageProvider = _ImageProvider;
            if (_ImageProvider != null)
            { 
                bindableListView1.LargeImageList = _ImageProvider.LargeImageList;
                bindableListView1.SmallImageList = _ImageProvider.SmallImageList;
                bindableListView1.StateImageList = _ImageProvider.StateImageList;
            }
            // Row 1 is the percent-sized row between the header (row 0) and the status strip (row
            // 2).
            tableLayoutPanel1.Controls.Add(bindableListView1, 0, 1);

            // Binding last means the items are created with providers and image lists already in
            // place.
            bindableListView1.DataSource = _DataSource;
        }

        /// <summary>
        /// Re-raises the drop on this control so subscribers to ListContainer.DragDrop see drops
        /// onto the inner view.
        /// </summary>
        void bindableListView1_DragDrop(object sender, DragEventArgs e)
        {
            base.OnDragDrop(e);         
        }
        
        void bindableListView1_DragEnter(object sender, DragEventArgs e)
        {
            base.OnDragEnter(e);
        }

        /// <summary>
        /// Counterpart of CreateBGv; unhooks exactly the handlers CreateBGv added, then removes and
        /// disposes the grid.
        /// </summary>
        private void Disposebgv()
        {
            if (bindableGridView != null)
            {
                // Removing newly constructed delegates still works because delegate equality
                // compares target and method.
                bindableGridView.RowStateChanged -= bindableGridView_SelectionChanged;
                bindableGridView.MouseDoubleClick -= OnMouseDoubleClick;
                bindableGridView.ItemDrag -= bindableGridView_ItemDrag;
                bindableGridView.DragEnter -= new DragEventHandler(bindableListView1_DragEnter);
                bindableGridView.DragDrop -= new DragEventHandler(bindableListView1_DragDrop);               
                // Removing from the table before disposing frees row 1 for the replacement view.
                tableLayoutPanel1.Controls.Remove(bindableGridView);
                bindableGridView.Dispose();
                bindableGridView = null;
            }
        }

        /// <summary>
        /// Forwards the inner view's double-click as this control's MouseDoubleClick.
        /// </summary>
        void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// Counterpart of CreateBlv; the unsubscriptions mirror the subscriptions there one for
        /// one.
        /// </summary>
        private void Disposeblv()
        {
            if (bindableListView1 != null)
            {
                bindableListView1.ItemSelectionChanged -= BindableListView1OnItemSelectionChanged;
                bindableListView1.MouseDoubleClick -= OnMouseDoubleClick;
                bindableListView1.ItemDrag -= bindableGridView_ItemDrag;
                bindableListView1.DragEnter -= new DragEventHandler(bindableListView1_DragEnter);
                bindableListView1.DragDrop -= new DragEventHandler(bindableListView1_DragDrop);

                tableLayoutPanel1.Controls.Remove(bindableListView1);
                bindableListView1.Dispose();
                bindableListView1 = null;
            }
        }
        /// <summary>
        /// Builds the grid in the same order as CreateBlv: fixed styling, event wiring, cached
        /// settings, placement, then data source.
        /// </summary>
        private void CreateBGv()
        {
            bindableGridView = new BindableGridView();
            bindableGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            // Columns are not derived from the data source; they must come from the grid itself or
            // its binding.
            bindableGridView.AutoGenerateColumns = false;
            bindableGridView.Dock = DockStyle.Fill;
            bindableGridView.ImageProvider = null;
            bindableGridView.ItemColorProvider = null;
            bindableGridView.BackColor = Color.White;
            bindableGridView.GridColor = Color.Black;
            bindableGridView.BackgroundColor = Color.White;
            bindableGridView.ForeColor = Color.Black;
            bindableGridView.Location = new Point(0, 22);
            bindableGridView.Margin = new Padding(0);
            bindableGridView.Name = "bindableGridView";
            bindableGridView.Size = new Size(493, 258);
            bindableGridView.TabIndex = 0;
            bindableGridView.ToolTipStringProvider = null;
            bindableGridView.RowHeadersVisible = false;
            bindableGridView.MouseDoubleClick += OnMouseDoubleClick;
            bindableGridView.ItemDrag += bindableGridView_ItemDrag;
            bindableGridView.DragEnter += new DragEventHandler(bindableListView1_DragEnter);
            bindableGridView.DragDrop += new DragEventHandler(bindableListView1_DragDrop);
            // RowStateChanged fires per row and per state flag, which is why the handler filters
            // on the Selected flag.
            bindableGridView.RowStateChanged += bindableGridView_SelectionChanged;

            bindableGridView.MultiSelect = _multiselect;
            bindableGridView.ToolTipStringProvider = _ToolTipStringProvider;
            bindableGridView.ShowItemToolTips = _ShowItemToolTips;
            bindableGridView.ItemColorProvider = _ItemColorProvider;
            bindableGridView.ImageProvider = _ImageProvider;
            tableLayoutPanel1.Controls.Add(bindableGridView, 0, 1);

            bindableGridView.DataSource = _DataSource;
        }
        /// <summary>
        /// Keeps the selected-size total and count in step with the grid, one row at a time.
        /// </summary>
        private void bindableGridView_SelectionChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Ignores other state changes such as Displayed or Visible so sizes are not counted
            // twice.
            if (e.StateChanged == DataGridViewElementStates.Selected)
            {
                // Size tracking happens only when the data source's type has FileSystemEntry as
                // its first generic argument; rows are expected to carry that entry in Tag.
                if (_DataSource.GetType().GetGenericArguments().First() == typeof(FileSystemEntry))
                {
                    if (e.Row.Selected)
                    {
                        // A null Size adds 0. Example: selecting rows of 2048 and 512 bytes gives
                        // 2560, shown as "2.5 KB".
                        _selectedSize += (((FileSystemEntry)e.Row.Tag).Size == null) ? 0 : ((FileSystemEntry)e.Row.Tag).Size.Value; ;
                        statusStrip1.Items["selectedSizeLabel"].Text = "Selected  Size: " + displayable(_selectedSize);
                    }
                    else
                    {
                        _selectedSize -= (((FileSystemEntry)e.Row.Tag).Size == null) ? 0 : ((FileSystemEntry)e.Row.Tag).Size.Value;
                        statusStrip1.Items["selectedSizeLabel"].Text = "Selected  Size: " + displayable(_selectedSize);
                    }

                    // When the last row is deselected the total is forced back to 0, so no
                    // leftover from earlier changes can remain.
                    if (bindableGridView.SelectedRows.Count == 0)
                    {
                        _selectedSize = 0;
                        statusStrip1.Items["selectedSizeLabel"].Text = "Selected  Size: " + displayable(_selectedSize);
                    }
                }
                // The count is read from the grid itself rather than accumulated, so it is always
                // the grid's current value.
                SelectedCount = bindableGridView.SelectedRows.Count;
            }
        }


        /// <summary>
        /// Shared by both views; routes their item drags through OnItemDrag so
        /// ListContainer.ItemDrag receives them.
        /// </summary>
        private void bindableGridView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            OnItemDrag(e);
        }
               

        /// <summary>
        /// List view equivalent of the grid handler: one event per item whose selection flips,
        /// items carrying a FileSystemEntry in Tag.
        /// </summary>
        private void BindableListView1OnItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs listViewItemSelectionChangedEventArgs)
        {
            // The type test is made on the list view's own DataSource, which CreateBlv set from
            // the cached one.
            if (bindableListView1.DataSource.GetType().GetGenericArguments().First() == typeof(FileSystemEntry))
            {
                if (listViewItemSelectionChangedEventArgs.IsSelected)
                {
                    _selectedSize += (((FileSystemEntry)listViewItemSelectionChangedEventArgs.Item.Tag).Size == null) ? 0 : ((FileSystemEntry)listViewItemSelectionChangedEventArgs.Item.Tag).Size.Value;
                    statusStrip1.Items["selectedSizeLabel"].Text = "Selected  Size: " + displayable(_selectedSize);
                }
                else
                {
                    _selectedSize -= (((FileSystemEntry)listViewItemSelectionChangedEventArgs.Item.Tag).Size == null) ? 0 : ((FileSystemEntry)listViewItemSelectionChangedEventArgs.Item.Tag).Size.Value;
                    statusStrip1.Items["selectedSizeLabel"].Text = "Selected  Size: " + displayable(_selectedSize);
                }

                // Resetting on an empty selection keeps the total at exactly 0 when nothing is
                // selected.
                if (bindableListView1.SelectedIndices.Count == 0)
                {
                    _selectedSize = 0;
                    statusStrip1.Items["selectedSizeLabel"].Text = "Selected  Size: " + displayable(_selectedSize);
                }
            }
            // Updated outside the type test, so the count is shown for any kind of data.
            SelectedCount = bindableListView1.SelectedIndices.Count;
        }

        /// <summary>
        /// Formats a byte count using 1024-based units, picking the largest unit the value strictly
        /// exceeds.
        /// </summary>
        private string displayable(long a)
        {
            // Tests use greater-than, so exactly 1024 bytes is not above 1024 and prints "1024 B";
            // 1025 prints as KB.
            if (a > Math.Pow(1024, 4))
                return (a / Math.Pow(1024, 4)).ToString() + " TB";
            if (a > Math.Pow(1024, 3))
                return (a / Math.Pow(1024, 3)).ToString() + " GB";
            if (a > Math.Pow(1024, 2))
                return (a / Math.Pow(1024, 2)).ToString() + " MB";
            // Dividing by a double keeps the fraction, e.g. 1536 gives "1.5 KB", with as many
            // digits as double.ToString produces.
            if (a > Math.Pow(1024, 1))
                return (a / Math.Pow(1024, 1)).ToString() + " KB";

            return a.ToString() + " B";
        }

        /// <summary>
        /// Binded Headercontrol, that was placed at the top of the ListContainer
        /// </summary>
        public HeaderControl HeaderControl
        {
            get { return headerControl1; }
        }

        /// <summary>
        /// Bind view
        /// </summary>
        /// <param name="property">View property name</param>
        /// <param name="history">Member child model</param>
        /// <param name="member">Child member name</param>
        void reflectingSet(string property, object history, string member)
        {
            // PropertyChanged may be raised on another thread; the call is queued to the UI thread
            // and repeated there with the same arguments.
            if (this.InvokeRequired)
            {
                // BeginInvoke does not wait, so the caller returns before the property is set.
                this.BeginInvoke(new Action<string, object, string>(reflectingSet), property, history, member);
            }
            else
            {
                // Reads the named member of the source object by reflection and writes it to the
                // named property of this control, such as TotalCount, whose setter then refreshes
                // the UI.
                this.GetType().GetProperty(property).SetValue(this, history.GetType().GetProperty(member).GetValue(history, null), null);
            }
        }
        
        /// <summary>
        /// Bind some properties of history to ListContainer property
        /// </summary>
        /// <param name="property">Property in ListContainer</param>
        /// <param name="history">Child history</param>
        /// <param name="member">Member property of child</param>
        public void Bind(string property, object history, string member)
        {
            (history as INotifyPropertyChanged).PropertyChanged += (obj, p) => { if(p.PropertyName == member) reflectingSet(property, history, member); };
        }

        /// <summary>
        /// Container view mode
        /// </summary>
        public ViewType View
        {
            // Switching mode rebuilds a view only when the target view does not yet exist; after a
            // rebuild the selection total and count are reset because the new view starts with
            // nothing selected.
            set
            {
                _view = value;
                // Selecting Grid again while the grid exists leaves everything as it is.
                if (_view == ViewType.Grid)
                {
                    if (bindableGridView == null)
                    {
                        Disposeblv();
                        CreateBGv();
                        // The old view's selection is gone with it, so the size label is cleared
                        // to "0 B" and the count to 0.
                        _selectedSize = 0;
                        statusStrip1.Items["selectedSizeLabel"].Text = "Selected  Size: " + displayable(_selectedSize);
                        SelectedCount = 0;
                        return;
                    }
                }
                else
                {
                    if (bindableListView1 == null)
                    {
                        Disposebgv();
                        CreateBlv();
                        // The ViewType value is converted to the WinForms View value with the same
                        // integer, so the non-grid members must share those numbers.
                        bindableListView1.View = (View)Enum.ToObject(typeof(View), (int)_view);
                        _selectedSize = 0;
                        statusStrip1.Items["selectedSizeLabel"].Text = "Selected  Size: " + displayable(_selectedSize);
                        SelectedCount = 0;
                        return;
                    }
                    // Moving between list modes keeps the existing list view and its selection and
                    // only changes how items are drawn.
                    bindableListView1.View = (View)Enum.ToObject(typeof(View), (int)_view);
                }
            }
            get
            {
                return _view;
            }
        }

        /// <summary>
        /// Allow to add entry
        /// </summary>
        public bool SupportAdding { get; set; }

        /// <summary>
        /// Allow to delete entry
        /// </summary>
        public bool SupportDeleting { get; set; }

        /// <summary>
        /// Allow to edit entry
        /// </summary>
        public bool SupportEditing { get; set; }

        public bool SupportExpand { get; set; }

        /// <summary>
        /// Allow to filter
        /// </summary>
        public bool SupportFiltering { get; set; }

        /// <summary>
        /// Allow to search
        /// </summary>
        public bool SupportSearching { get; set; }

        /// <summary>
        /// Allow to go uplevel
        /// </summary>
        public bool SupportUpGoing { get; set; }

        /// <summary>
        /// Is in search mode
        /// </summary>
        public bool IsInSearch { get; set; }

        /// <summary>
        /// Enable or unable multiple selection
        /// </summary>
        public bool MultiSelect
        {
            // Stored for later views and pushed to whichever view currently exists.
            set
            {
                _multiselect = value;                
                if (bindableListView1 != null)
                {
                    bindableListView1.MultiSelect = _multiselect;
                }
                if (bindableGridView != null)
                {
                    bindableGridView.MultiSelect = _multiselect;
                }
            }
        }

        /// <summary>
        /// Entries, that have been selected in current view
        /// </summary>
        public IEnumerable<object> SelectedItems
        {
            // Returns the Tag objects of the selected rows or items, evaluated lazily each time
            // the sequence is enumerated.
            get
            {
                if (_view == ViewType.Grid)
                {
                    return bindableGridView.SelectedRows.OfType<DataGridViewRow>().Select(item => item.Tag);
                }
                else
                {
                    return bindableListView1.SelectedItems.OfType<ListViewItem>().Select(item => item.Tag);
                }                
            }
        }

        /// <summary>
        /// Provide list of icons for bindable views
        /// </summary>
        public ImageListProvider ImageProvider
        {
            // Stores the provider and pushes it to the live view; the list view also needs the
            // provider's three image lists assigned directly, while the grid takes only the
            // provider.
            set
            {
                _ImageProvider = value;
                if (bindableListView1 != null)
                {
                    bindableListView1.ImageProvider = _ImageProvider;
                    bindableListView1.LargeImageList = _ImageProvider.LargeImageList;
                    bindableListView1.SmallImageList = _ImageProvider.SmallImageList;
                    bindableListView1.StateImageList = _ImageProvider.StateImageList;
                }
                if (bindableGridView != null)
                {
                    bindableGridView.ImageProvider = _ImageProvider;
                }
            }
        }

        /// <summary>
        /// Stored for later views and applied to whichever view currently exists.
        /// </summary>
        public ItemColorProvider ItemColorProvider
        {
            set
            {
                _ItemColorProvider = value;
                if (bindableListView1 != null)
                {
                    bindableListView1.ItemColorProvider = _ItemColorProvider;
                }
                if (bindableGridView != null)
                {
                    bindableGridView.ItemColorProvider = _ItemColorProvider;
                }
            }
        }

        /// <summary>
        /// Stored for later views and applied to whichever view currently exists.
        /// </summary>
        public bool ShowItemToolTips
        {
            set
            {
                _ShowItemToolTips = value;
                if (bindableListView1 != null)
                {
                    bindableListView1.ShowItemToolTips = _ShowItemToolTips;
                }
                if (bindableGridView != null)
                {
                    bindableGridView.ShowItemToolTips = _ShowItemToolTips;
                }
            }
        }
        /// <summary>
        /// Same pattern as the other shared settings: cache first, then apply to the live view.
        /// </summary>
        public IToolTipStringProvider ToolTipStringProvider
        {
            get
            {
                return _ToolTipStringProvider;
            }
            set
            {
                _ToolTipStringProvider = value;
                if (bindableListView1 != null)
                {
                    bindableListView1.ToolTipStringProvider = _ToolTipStringProvider;
                }
                if (bindableGridView != null)
                {
                    bindableGridView.ToolTipStringProvider = _ToolTipStringProvider;
                }
            }
        }

        /// <summary>
        /// Private backing delegate so the public ItemDrag event can be raised from OnItemDrag.
        /// </summary>
        private event ItemDragEventHandler _itemDrag;

        /// <summary>
        /// Drag event
        /// </summary>
        public event ItemDragEventHandler ItemDrag
        {
            add { _itemDrag += value; }
            remove { _itemDrag -= value; }
        }

        /// <summary>
        /// Raises ItemDrag with this control as sender, so subscribers see the container rather
        /// than the inner view.
        /// </summary>
        protected virtual void OnItemDrag(ItemDragEventArgs e)
        {
            // Copying to a local first means a handler removed between the check and the call does
            // not leave a null to invoke.
            ItemDragEventHandler handler = _itemDrag;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public object DataSource
        {
            get
            {
                return _DataSource;
            }
            set
            {
                _DataSource = value;
            }
        }

        /// <summary>
        /// Marks every row or item selected one by one, so the selection handlers run for each and
        /// the size total and count build up as they would for manual selection.
        /// </summary>
        public void SelectAll()
        {
            if (_view == ViewType.Grid)
            {
                foreach (DataGridViewRow row in bindableGridView.Rows.OfType<DataGridViewRow>())
                {
                    row.Selected = true;
                }
            }
            else
            {
                foreach (ListViewItem item in bindableListView1.Items.OfType<ListViewItem>())
                {
                    item.Selected = true;
                }
            }
        }

        /// <summary>
        /// Returns the data object under the point: the grid's own GetItemAt result, or the Tag of
        /// the list item found there.
        /// </summary>
        internal object GetItemAt(int p1, int p2)
        {
            if (_view == ViewType.Grid)
            {
                return bindableGridView.GetItemAt(p1, p2);
            }
            else
            {
                return bindableListView1.GetItemAt(p1, p2).Tag;
            }
        }
    }
}
