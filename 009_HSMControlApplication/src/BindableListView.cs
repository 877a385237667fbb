/*
 * Shows the elements of any enumerable source as rows of a ListView and keeps those rows in step
 * with the source's collection change events. Setting DataSource rebuilds the columns from the
 * source's display infos when it offers them, rebuilds every row, and then subscribes to change
 * notifications. The change handler patches rows in place, and on any failure it falls back to a
 * full rebuild by assigning DataSource to itself. Each cell is read through a dotted property path
 * by GetDataMemberValue. A column click changes the ordering infos on the display infos, refreshes
 * the source and relabels the headers, and the Ctrl state saved by the key handlers chooses
 * single-column or multi-column ordering.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GALROVEL.Utility.Collections;

namespace HSMControlApplication
{
    public class BindableListView : ListView
    {
        #region Fields
        #region Private Fields
        /// <summary>
        /// The bound source is kept so that its change handler can be detached when the source is
        /// replaced or the control is disposed.
        /// </summary>
        private object _dataSource;
        #endregion
        #endregion

        #region Properties

        #region Public Properties
        /// <summary>
        /// Each of these three providers is optional, and when it is null its step is skipped for
        /// every row.
        /// </summary>
        public IItemColorProvider ItemColorProvider { get; set; }
        public ImageListProvider ImageProvider { get; set; }
        public IToolTipStringProvider ToolTipStringProvider { get; set; }
        #endregion

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                // Any new value, null included, detaches the change handler from the previous
                // source first, so later collection events of that source no longer reach this
                // control.
                if (_dataSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)_dataSource).CollectionChanged -= BindableListView_CollectionChanged;
                }
                // A null value leaves the control with no columns, no rows and no subscription.
                if (value == null)
                {
                    _dataSource = null;
                    Items.Clear();
                    Columns.Clear();
                    return;
                }
                // Columns are rebuilt only when the source provides display infos.
                _dataSource = value;
                if (_dataSource is IDisplayInfoProvider)
                {
                    Columns.Clear();
                    // Only visible infos get a header, added in the order DisplayInfos yields
                    // them, and each header's Tag holds its DisplayInfo for later cell and sort
                    // lookups.
                    foreach (var dp in ((IDisplayInfoProvider)_dataSource).DisplayInfos.Where(o => o.Visible))
                    {
                        // The width is counted in widths of the letter "W" in the current font;
                        // for example, if "W" measures 11 pixels and dp.Width is 8, the column is
                        // 88 pixels wide.
                        ColumnHeader ch = new ColumnHeader
                        {
                            Text = dp.DisplayColumnText,
                            Tag = dp,
                            Width = (TextRenderer.MeasureText("W", Font).Width*dp.Width)
                        };
                        // SingleOrDefault expects at most one ordered info per DataMember, and it
                        // throws if there are two.
                        var orderInfo = ((IDisplayInfoProvider)_dataSource).DisplayInfos.Where(o=>o.OrderByInfos != null).SingleOrDefault(o => dp.DataMember == o.DataMember);
                        if (orderInfo != null)
                        {
                            // The ordering direction picks which suffix is added after two spaces,
                            // and an unordered column shows its plain text.
                            if (orderInfo.OrderByInfos.AscOrDesc)
                            {
                                ch.Text = ((DisplayInfo)(ch.Tag)).DisplayColumnText + "  " + Encoding.BigEndianUnicode.GetString(new byte[] { 0x25, 0xb2 });
                            }
                            else
                            {
                                ch.Text = ((DisplayInfo)(ch.Tag)).DisplayColumnText + "  " + Encoding.BigEndianUnicode.GetString(new byte[] { 0x25, 0xbc });
                            }
                        }
                        else
                        {
                            ch.Text = ((DisplayInfo)(ch.Tag)).DisplayColumnText;
                        }
                        Columns.Add(ch);
                    }
                }
                // Rows are rebuilt even when the source offers no display infos, and in that case
                // the columns left from the previous source are reused, so their Tags must still
                // hold DisplayInfo objects.
                Items.Clear();
                foreach (var o in (IEnumerable)_dataSource)
                {
                    ListViewItem item = new ListViewItem
                    {
                        ToolTipText =
                            this.ToolTipStringProvider == null ? null : this.ToolTipStringProvider.GetToolTipString(o),
                        Tag = o
                    };
                    if (ImageProvider != null)
                    {
                        item.ImageKey = ImageProvider.GetKeyForItem(o);
                    }
                    // First() needs at least one column. The first column's value becomes the item
                    // Text, which the ListView shows in column 0, and the remaining columns become
                    // subitems in header order, with null shown as an empty string.
                    object value1 =
                        GetDataMemberValue(o,
                            ((DisplayInfo)(Columns.OfType<ColumnHeader>().First().Tag)).
                                        DataMember);
                    item.Text = value1 == null ? "" : value1.ToString();
                    foreach (var ch in Columns.OfType<ColumnHeader>().Skip(1))
                    {
                        object value2 =
                            GetDataMemberValue(o,
                                               ((DisplayInfo)(ch.Tag)).
                                                   DataMember);
                        item.SubItems.Add(value2 == null ? "" : value2.ToString());
                    }
                    Items.Add(item);
                    // The color is asked for only after the item is in Items, so the provider sees
                    // an item that already belongs to this list.
                    if (ItemColorProvider != null)
                    {
                        item.ForeColor = this.ItemColorProvider.GetItemColor(item);
                    }
                }
                // Subscribing comes last, after the rebuild, and because the setter first
                // unsubscribes from the old value, assigning the same source again still leaves a
                // single handler attached.
                if (_dataSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)_dataSource).CollectionChanged += BindableListView_CollectionChanged;
                }
            }
        }
        #endregion

        #region Methods

        #region Public Methods
        public ListViewItem GetItemByExpression(Func<ListViewItem, bool> func)
        {
            // Invoke blocks until the UI thread has run the search, so a caller on another thread
            // gets the real match back, or null when nothing matches.
            if (InvokeRequired)
            {
                return (ListViewItem)Invoke(new Func<Func<ListViewItem, bool>, ListViewItem>(GetItemByExpression), func);
            }
            return Items.OfType<ListViewItem>().FirstOrDefault(func);
        }

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            // The handler is detached before the base dispose, so events from the source that
            // outlives the control no longer reach the disposed control.
            if (_dataSource is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)_dataSource).CollectionChanged -= BindableListView_CollectionChanged;
            }
            base.Dispose(disposing);
            _dataSource = null;
        }

        /// <summary>
        /// This holds the Ctrl state from the most recent key event. OnColumnClick reads it to tell
        /// a Ctrl-click from a plain click.
        /// </summary>
        private bool control;

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            // Every header Tag is taken to be a DisplayInfo, and a click on a column that is not
            // orderable changes nothing and does not reach the base handler.
            var dp = (DisplayInfo)(Columns[e.Column].Tag);
            if (!dp.Orderable)
            {
                return;
            }
            if (control)
            {
                // With Ctrl held, an already ordered column flips its direction, and an unordered
                // column joins as a new ascending key.
                if (dp.OrderByInfos != null)
                {
                    dp.OrderByInfos.AscOrDesc = !dp.OrderByInfos.AscOrDesc;
                }
                else
                {
                    // The new key goes after the highest existing position; for example, if
                    // positions 0 and 1 are in use the new key gets 2, and with no ordered column
                    // it gets 0.
                    var di =
                        ((IDisplayInfoProvider)_dataSource).DisplayInfos.Where(o => o.OrderByInfos != null).OrderBy(o => o.OrderByInfos.Position).LastOrDefault();
                    if (di == null)
                    {
                        dp.OrderByInfos = new DisplayInfo.OrderByInfo
                        {
                            AscOrDesc = true,
                            Position = 0
                        };
                    }
                    else
                    {
                        dp.OrderByInfos = new DisplayInfo.OrderByInfo
                        {
                            AscOrDesc = true,
                            Position = di.OrderByInfos.Position + 1
                        };
                    }
                }
            }
            else
            {
                // A plain click makes the clicked column the only ordering key, always ascending,
                // and clears ordering on every other info, so repeating a plain click does not
                // flip the direction.
                foreach (var o in ((IDisplayInfoProvider)_dataSource).DisplayInfos)
                {
                    if (o.DataMember == dp.DataMember)
                    {
                        o.OrderByInfos = new DisplayInfo.OrderByInfo
                                            {
                                                AscOrDesc = true,
                                                Position = 0
                                            };
                    }
                    else
                    {
                        o.OrderByInfos = null;
                    }
                }
            }
            ((IEnhancedObservable)_dataSource).Refresh();
            // The headers are relabeled only after the source has been refreshed, and they use the
            // same suffix rule as the DataSource setter.
            foreach (ColumnHeader column in Columns.OfType<ColumnHeader>())
            {
                var orderInfo = ((IDisplayInfoProvider)_dataSource).DisplayInfos.Where(o => o.OrderByInfos != null).SingleOrDefault(o => ((DisplayInfo)(column.Tag)).DataMember == o.DataMember);
                if (orderInfo != null)
                {
                    if (orderInfo.OrderByInfos.AscOrDesc)
                    {
                        column.Text = ((DisplayInfo)(column.Tag)).DisplayColumnText + "  " + Encoding.BigEndianUnicode.GetString(new byte[] { 0x25, 0xb2 });
                    }
                    else
                    {
                        column.Text = ((DisplayInfo)(column.Tag)).DisplayColumnText + "  " + Encoding.BigEndianUnicode.GetString(new byte[] { 0x25, 0xbc });
                    }
                }
                else
                {
                    column.Text = ((DisplayInfo)(column.Tag)).DisplayColumnText;
                }
            }

            base.OnColumnClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Both key-down and key-up store e.Control, so releasing Ctrl clears the flag before
            // the next click.
            control = e.Control;
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            control = e.Control;
            base.OnKeyUp(e);
        }

        public void SelectAndScroll(ListViewItem item1)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<ListViewItem>(SelectAndScroll), item1);
                return;
            }
            int selidx = Items.IndexOf(item1);
            // Adding to SelectedIndices extends the current selection and does not replace it, and
            // EnsureVisible then scrolls that row into view.
            this.SelectedIndices.Add(selidx);
            Items[selidx].EnsureVisible();       
        }
        #endregion

        #region Private Methods

        private void BindableListView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the call on the UI thread without waiting, so the source's
                // thread goes on at once and the rows change later, in the order the events were
                // queued.
                BeginInvoke(new NotifyCollectionChangedEventHandler(BindableListView_CollectionChanged), sender, e);
                return;
            }
            try
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    // A starting index of -1 means the position is unknown and each item is
                    // appended. Otherwise the items are inserted one after another; for example, a
                    // start of 3 with two new items places them at 3 and 4.
                    int idx = e.NewStartingIndex;
                    foreach (var o in e.NewItems)
                    {
                        ListViewItem item = new ListViewItem
                        {
                            ToolTipText =
                                this.ToolTipStringProvider == null
                                    ? null
                                    : this.ToolTipStringProvider.GetToolTipString(o),
                            Tag = o
                        };
                        if (ImageProvider != null)
                        {
                            item.ImageKey = ImageProvider.GetKeyForItem(o);
                        }
                        object value =
                            GetDataMemberValue(o,
                                ((DisplayInfo)(Columns.OfType<ColumnHeader>().First().Tag)).
                                            DataMember);
                        item.Text = value == null ? "" : value.ToString();
                        foreach (var ch in Columns.OfType<ColumnHeader>().Skip(1))
                        {
                            object value1 =
                                GetDataMemberValue(o,
                                                   ((DisplayInfo)(ch.Tag)).
                                                       DataMember);
                            item.SubItems.Add(value1 == null ? "" : value1.ToString());
                        }
                        if (idx != -1)
                        {
                            this.Items.Insert(idx, item);
                            idx++;
                        }
                        else
                        {
                            this.Items.Add(item);
                        }
                        if (this.ItemColorProvider != null)
                        {
                            item.ForeColor = this.ItemColorProvider.GetItemColor(item);
                        }
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    // When the index is known, every old item is removed at that same index,
                    // because each removal shifts the next row into its place; for example,
                    // removing two items at index 5 deletes rows 5 and 6.
                    var idx = e.OldStartingIndex;
                    foreach (var o in e.OldItems)
                    {
                        if (idx != -1)
                        {
                            this.Items.RemoveAt(idx);
                        }
                        else
                        {
                            var o2 = o;
                            // With no index, rows are matched by the reference in their Tag, and
                            // every row holding that element is removed.
                            foreach (var item in Items.OfType<ListViewItem>().Where(o1 => o1.Tag == o2))
                            {
                                Items.Remove(item);
                            }
                        }
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Replace)
                {
                    // The old and new lists are paired by position, so NewItems[i] replaces
                    // OldItems[i].
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        var o = e.NewItems[i];
                        var oldItem = e.OldItems[i];
                        ListViewItem item = new ListViewItem
                        {
                            ToolTipText =
                                this.ToolTipStringProvider == null
                                    ? null
                                    : this.ToolTipStringProvider.GetToolTipString(o),
                            Tag = o
                        };
                        if (ImageProvider != null)
                        {
                            item.ImageKey = ImageProvider.GetKeyForItem(o);
                        }
                        object value =
                            GetDataMemberValue(o,
                                               ((DisplayInfo)
                                                (Columns.OfType<ColumnHeader>().First().Tag)).
                                                   DataMember);
                        item.Text = value == null ? "" : value.ToString();
                        foreach (var ch in Columns.OfType<ColumnHeader>().Skip(1))
                        {
                            object value1 = GetDataMemberValue(o, ((DisplayInfo)(ch.Tag)).DataMember);
                            item.SubItems.Add(value1 == null ? "" : value1.ToString());
                        }
                        // The new row is inserted at the old row's index before the old row is
                        // removed, so it takes that position. If no row holds the old element, the
                        // new row is dropped.
                        var toRemove = Items.OfType<ListViewItem>().FirstOrDefault(o1 => o1.Tag == oldItem);
                        if (toRemove != null)
                        {
                            var oidx = Items.IndexOf(toRemove);
                            Items.Insert(oidx, item);
                            Items.Remove(toRemove);
                            if (this.ItemColorProvider != null)
                            {
                                item.ForeColor = this.ItemColorProvider.GetItemColor(item);
                            }
                        }
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    // Reset empties the list without reading the source again, so rows come back
                    // only through later Add events or a new DataSource assignment.
                    SelectedItems.Clear();
                    Items.Clear();
                }
                else
                {
                    // Move, and any other action, lands in the catch below through this exception.
                    throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception)
            {
                // Any failure while patching rows is recovered by assigning the current source to
                // DataSource again, which rebuilds the columns and rows and resubscribes the
                // handler.
                DataSource = _dataSource;
            }
        }

        private object GetDataMemberValue(object obj, string p)
        {
            try
            {
                object val = obj;
                // The path is followed one property at a time; for example, "Owner.Name" reads
                // obj.Owner and then its Name. A null along the way is passed through and returned
                // as null.
                foreach (var s in p.Split('.'))
                {
                    if (val != null)
                    {
                        // GetProperty returns null for an unknown name, and the exception that
                        // follows is caught, so a bad path yields null, which the callers show as
                        // an empty cell.
                        val = val.GetType().GetProperty(s).GetValue(val, null);
                    }
                }
                return val;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #endregion

    }
}
