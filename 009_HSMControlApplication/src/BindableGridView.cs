/*
 * A DataGridView subclass shows an enumerable as rows. Each row's Tag holds its bound item, and
 * its cells are read through reflection. When the source is an IDisplayInfoProvider, the grid
 * builds an image column plus one text column per visible DisplayInfo. An INotifyCollectionChanged
 * source keeps the rows in step as the collection changes. Header clicks rewrite the OrderByInfo
 * entries on the provider's DisplayInfos, call Refresh on the source and redraw the sort glyphs.
 * Key and mouse overrides replace the built-in cell selection with Ctrl/Shift row selection and
 * raise ItemDrag while the left button is dragged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using GALROVEL.Utility.Collections;

namespace HSMControlApplication
{
    /// <summary>
    /// Row selection, column layout and row contents are driven here rather than by the base grid's
    /// own binding, so DataSource below is a new property and not the base one.
    /// </summary>
    public class BindableGridView : DataGridView
    {
        /// <summary>
        /// Ctrl and Shift state as seen by the last KeyDown or KeyUp; OnMouseMove also resets both
        /// to false after raising ItemDrag.
        /// </summary>
        private bool _control;
        private object _dataSource;
        private bool _shift;
        /// <summary>
        /// Anchor row for Shift range selection, or -1 once no row is selected; it starts at 0
        /// before any click.
        /// </summary>
        private int _prevSelect;

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // The image column has no Tag, so clicks on it return at the null check; columns
                // built by the DataSource setter carry their DisplayInfo here.
                var displayInfo = (DisplayInfo)Columns[e.ColumnIndex].Tag;

                if (displayInfo == null)
                    return;

                if (!displayInfo.Orderable)
                    return;

                // Ctrl+click adds this column as the next sort key, or flips its direction if it
                // is already a key; other keys are left alone.
                if (_control)
                {
                    if (displayInfo.OrderByInfos != null)
                    {
                        displayInfo.OrderByInfos.AscOrDesc = !displayInfo.OrderByInfos.AscOrDesc;
                    }
                    else
                    {
                        // The key with the highest Position is found so the new key goes after it;
                        // for example, existing positions 0 and 1 give the new key position 2.
                        var lastOrder = ((IDisplayInfoProvider)DataSource).DisplayInfos.Where(o => o.OrderByInfos != null).OrderBy(o => o.OrderByInfos.Position).LastOrDefault();
                        if (lastOrder == null)
                        {
                            displayInfo.OrderByInfos = new DisplayInfo.OrderByInfo()
                                                               {
                                                                   AscOrDesc = true,
                                                                   Position = 0
                                                               };
                        }
                        else
                        {
                            displayInfo.OrderByInfos = new DisplayInfo.OrderByInfo()
                                                               {
                                                                   AscOrDesc = true,
                                                                   Position = lastOrder.OrderByInfos.Position + 1
                                                               };
                        }
                    }
                }
                else
                {
                    // A plain click makes this column the only sort key, ascending at position 0,
                    // even if it was already sorted descending; DataMember is compared, so infos
                    // sharing a DataMember all become the key.
                    foreach (var displayInfo1 in ((IDisplayInfoProvider)DataSource).DisplayInfos)
                    {
                        if (displayInfo1.DataMember == displayInfo.DataMember)
                        {
                            displayInfo1.OrderByInfos = new DisplayInfo.OrderByInfo()
                                                                {
                                                                    AscOrDesc = true,
                                                                    Position = 0
                                                                };
                        }
                        else
                        {
                            displayInfo1.OrderByInfos = null;
                        }
                    }
                }

                ((IEnhancedObservable)DataSource).Refresh();

                // Glyphs are redrawn for every tagged column from the provider's current ordering,
                // so columns that lost their key show no glyph.
                foreach (var column in this.Columns.OfType<DataGridViewColumn>().Where(column => column.Tag != null))
                {
                    var item = ((IDisplayInfoProvider)DataSource).DisplayInfos
                                                                 .Where(o => o.OrderByInfos != null)
                                                                 .SingleOrDefault(o => ((DisplayInfo)column.Tag).DataMember == o.DataMember);
                    if (item != null)
                    {
                        if (item.OrderByInfos.AscOrDesc)
                        {
                            column.HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                        }
                        else
                        {
                            column.HeaderCell.SortGlyphDirection = SortOrder.Descending;
                        }
                    }
                    else
                    {
                        column.HeaderCell.SortGlyphDirection = SortOrder.None;
                    }
                }

                // Base handling runs only when every step above succeeded; an exception anywhere
                // skips it and is discarded by the empty catch.
                base.OnColumnHeaderMouseClick(e);

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Modifier flags are taken from every key event, so they track Ctrl and Shift while the
        /// grid has focus.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            _control = e.Control;
            _shift = e.Shift;

            // Return is kept from the base grid, so its default Enter handling, which moves to the
            // next row, does not run.
            if (e.KeyCode != Keys.Return)
                base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            _control = e.Control;
            _shift = e.Shift;

            base.OnKeyUp(e);
        }

        /// <summary>
        /// Presses on cells never reach the base grid, so its own selection logic is bypassed;
        /// OnMouseClick and OnMouseMove select instead. Presses on headers and other areas still go
        /// to the base.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (HitTest(e.X, e.Y).Type != DataGridViewHitTestType.Cell)
                base.OnMouseDown(e);
        }

        /// <summary>
        /// Click selection: with no modifier, only the clicked row stays selected; Ctrl toggles the
        /// row and moves the anchor; Shift selects the whole range from the anchor to the clicked
        /// row.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            try
            {
                base.OnMouseClick(e);

                var hitTestInfo = HitTest(e.X, e.Y);

                var rowIndex = hitTestInfo.RowIndex;

                if (hitTestInfo.Type != DataGridViewHitTestType.Cell)
                    return;

                if (!_control && !_shift)
                    ClearSelection();

                // With nothing selected the clicked row becomes the anchor whatever the modifiers;
                // otherwise only Ctrl moves the anchor, so a Shift range keeps its start.
                if (this.SelectedRows.Count == 0)
                {
                    Rows[rowIndex].Selected = !Rows[rowIndex].Selected;
                    _prevSelect = rowIndex;
                }
                else
                {
                    Rows[rowIndex].Selected = !Rows[rowIndex].Selected;
                    if (_control)
                        _prevSelect = rowIndex;
                }

                // If the toggle just deselected the last selected row, the anchor is dropped so a
                // later Shift click starts fresh.
                if (this.SelectedRows.Count == 0)
                    _prevSelect = -1;

                // Range example: anchor 2, Shift-click row 5 gives difference 3 and selects rows 2
                // to 5. Anchor 4 and click row 1 start from row 1 and select rows 1 to 4.
                if (_prevSelect != -1 && _prevSelect != rowIndex && _shift)
                {
                    ClearSelection();
                    var difference = Math.Abs(rowIndex - _prevSelect);
                    for (var i = 0; i <= difference; i++)
                    {
                        if (rowIndex < _prevSelect)
                        {
                            Rows[rowIndex + i].Selected = true;
                        }
                        else
                        {
                            Rows[_prevSelect + i].Selected = true;
                        }
                    }
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Users cannot add or delete rows, so every row comes from the bound source. FullRowSelect
        /// fits the row-based selection done in the mouse overrides.
        /// </summary>
        public BindableGridView()
        {
            VirtualMode = false;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToOrderColumns = false;
            AllowUserToResizeColumns = true;
            AllowUserToResizeRows = false;
            AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AlternatingRowsDefaultCellStyle.BackColor = Color.BurlyWood;
        }

        /// <summary>
        /// While the left button is held over a cell, an unselected row under the pointer is
        /// selected by the same rules as a click. Rows that are already selected keep the current
        /// selection, so a multi-row selection can be dragged.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);
                if (e.Button == MouseButtons.Left)
                {
                    var hitTestInfo = HitTest(e.X, e.Y);
                    int rowIndex = hitTestInfo.RowIndex;
                    if (hitTestInfo.Type != DataGridViewHitTestType.Cell)
                        return;
                    if (!Rows[rowIndex].Selected)
                    {
                        if (!_control && !_shift)
                            ClearSelection();

                        if (this.SelectedRows.Count == 0)
                        {
                            Rows[rowIndex].Selected = !Rows[rowIndex].Selected;
                            _prevSelect = rowIndex;
                        }
                        else
                        {
                            Rows[rowIndex].Selected = !Rows[rowIndex].Selected;
                            if (_control)
                                _prevSelect = rowIndex;
                        }

                        if (this.SelectedRows.Count == 0)
                            _prevSelect = -1;

                        if (_prevSelect != -1 && _prevSelect != rowIndex && _shift)
                        {
                            ClearSelection();
                            var difference = Math.Abs(rowIndex - _prevSelect);
                            for (var i = 0; i <= difference; i++)
                            {
                                if (rowIndex < _prevSelect)
                                {
                                    Rows[rowIndex + i].Selected = true;
                                }
                                else
                                {
                                    Rows[_prevSelect + i].Selected = true;
                                }
                            }
                        }


                    }
                    // ItemDrag is raised on every qualifying move event, whether or not the
                    // selection changed.
                    OnItemDrag(new ItemDragEventArgs(e.Button, Rows[rowIndex]));
                    // Clearing the flags makes later moves over unselected rows act as plain
                    // clicks, replacing the selection with that single row.
                    _control = false;
                    _shift = false;
                }



            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Subscribers receive the DataGridViewRow as the drag item; the bound object is that row's
        /// Tag.
        /// </summary>
        public event EventHandler<ItemDragEventArgs> ItemDrag;

        protected virtual void OnItemDrag(ItemDragEventArgs e)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate.
            var handler = ItemDrag;
            if (handler != null) handler(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            // Unhooking here stops the collection from calling back into a disposed grid.
            if (_dataSource is INotifyCollectionChanged)
                ((INotifyCollectionChanged)_dataSource).CollectionChanged -= BindableListView_CollectionChanged;
            base.Dispose(disposing);
            _dataSource = null;
        }

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                // Any new value, null included, detaches from the old collection first. Setting
                // null then empties both rows and columns.
                if (_dataSource is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)_dataSource).CollectionChanged -= BindableListView_CollectionChanged;
                if (value == null)
                {
                    _dataSource = null;
                    Rows.Clear();
                    Columns.Clear();
                    return;
                }

                // CollectionChanged subscription happens only after all rows are built.
                _dataSource = value;

                // Columns are rebuilt only for an IDisplayInfoProvider; any other source keeps the
                // existing columns. The row loop below expects column 0 to be the image column and
                // every later column to carry a DisplayInfo Tag.
                if (_dataSource is IDisplayInfoProvider)
                {
                    Columns.Clear();
                    var imgColumn = new DataGridViewImageColumn()
                                        {
                                            SortMode = DataGridViewColumnSortMode.Programmatic,
                                            Name = "image",
                                            HeaderText = "",
                                            ValueType = typeof(Image),
                                            ReadOnly = true
                                        };
                    Columns.Add(imgColumn);

                    foreach (var info in ((IDisplayInfoProvider)_dataSource).DisplayInfos.Where(o => o.Visible))
                    {
                        // DisplayInfo.Width counts characters of the width of "W"; for example,
                        // "W" measuring 11 pixels with Width 10 gives a 110-pixel column.
                        var dataGridViewColumn = new DataGridViewTextBoxColumn()
                                   {
                                       SortMode = DataGridViewColumnSortMode.Programmatic,
                                       Name = info.DisplayColumnText,
                                       HeaderText = info.DisplayColumnText,
                                       Tag = info,
                                       ValueType = typeof(string),
                                       ReadOnly = true,
                                       Width = TextRenderer.MeasureText("W", Font).Width * info.Width
                                   };
                        Columns.Add(dataGridViewColumn);

                        // Glyphs start from the provider's existing OrderByInfos, so a source that
                        // arrives already sorted shows its order.
                        if (info.OrderByInfos != null)
                        {
                            if (info.OrderByInfos.AscOrDesc)
                            {
                                dataGridViewColumn.HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                            }
                            else
                            {
                                dataGridViewColumn.HeaderCell.SortGlyphDirection = SortOrder.Descending;
                            }
                        }
                        else
                        {
                            dataGridViewColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
                        }
                    }
                }

                // Rows are rebuilt from a full enumeration of the source, and each row's Tag is
                // set right after Rows.Add. OnRowStateChanged refuses selection of a row that has
                // no Tag yet.
                Rows.Clear();
                foreach (object item2 in (IEnumerable)_dataSource)
                {
                    var rowIndex = Rows.Add();
                    var dataGridViewRow = Rows[rowIndex];
                    dataGridViewRow.Tag = item2;

                    if (ImageProvider != null)
                    {
                        dataGridViewRow.Cells[0].Value = ImageProvider.GetLargeImageForItem(item2);
                    }

                    // Skip(1) passes over the image column; a null member value is shown as an
                    // empty string.
                    foreach (var dataGridViewColumn in Columns.OfType<DataGridViewColumn>().Skip(1))
                    {
                        var memberValue = GetDataMemberValue(item2,
                            ((DisplayInfo)dataGridViewColumn.Tag).DataMember);
                        dataGridViewRow.Cells[dataGridViewColumn.Index].Value = memberValue != null
                            ? memberValue.ToString()
                            : "";
                    }

                    if (ItemColorProvider != null)
                    {
                        // The color provider runs last, so the row it receives already has its Tag
                        // and cell text set.
                        dataGridViewRow.DefaultCellStyle.ForeColor = ItemColorProvider.GetItemColor(dataGridViewRow);
                    }
                }

                if (_dataSource is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)_dataSource).CollectionChanged += BindableListView_CollectionChanged;
            }
        }

        /// <summary>
        /// Attempts to select a row with no Tag are undone. This covers the moment between creating
        /// a row and tagging it with its item.
        /// </summary>
        protected override void OnRowStateChanged(int rowIndex, DataGridViewRowStateChangedEventArgs e)
        {
            if (e.Row.Tag == null && e.StateChanged == DataGridViewElementStates.Selected)
            {
                e.Row.Selected = false;
            }
            else
            {
                base.OnRowStateChanged(rowIndex, e);
            }
        }

        /// <summary>
        /// The handler re-invokes itself synchronously on the UI thread when the change is raised
        /// from another thread, so row edits always happen on the grid's thread.
        /// </summary>
        private void BindableListView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new NotifyCollectionChangedEventHandler(BindableListView_CollectionChanged), new[] { sender, e });
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // A NewStartingIndex of -1 appends each new item at the end. Otherwise items go in
                // at consecutive positions; for example, two items at index 3 become rows 3 and 4.
                var insertIndex = e.NewStartingIndex;
                foreach (var item2 in e.NewItems)
                {
                    int rowIndex = -1;
                    if (insertIndex != -1)
                    {
                        rowIndex = insertIndex;
                        Rows.Insert(insertIndex, 1);
                        insertIndex++;
                    }
                    else
                    {
                        rowIndex = Rows.Add();
                    }

                    var dataGridViewRow = Rows[rowIndex];
                    if (ImageProvider != null)
                    {
                        dataGridViewRow.Cells[0].Value = ImageProvider.GetLargeImageForItem(item2);
                    }

                    dataGridViewRow.Tag = item2;

                    foreach (var dataGridViewColumn in Columns.OfType<DataGridViewColumn>().Skip(1))
                    {
                        var memberValue = GetDataMemberValue(item2,
                            ((DisplayInfo)dataGridViewColumn.Tag).DataMember);
                        dataGridViewRow.Cells[dataGridViewColumn.Index].Value = memberValue != null
                            ? memberValue.ToString()
                            : "";
                    }

                    if (ItemColorProvider != null)
                    {
                        dataGridViewRow.DefaultCellStyle.ForeColor = ItemColorProvider.GetItemColor(dataGridViewRow);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // RemoveAt keeps the same index because later rows shift up; OldStartingIndex 2
                // with two items removes what were rows 2 and 3. With no index, rows are matched
                // by reference to the removed item.
                var removeIndex = e.OldStartingIndex;

                foreach (var item2 in e.OldItems)
                {
                    if (removeIndex != -1)
                    {
                        Rows.RemoveAt(removeIndex);
                    }
                    else
                    {
                        var item = item2;
                        foreach (var o in Rows.OfType<DataGridViewRow>().Where(o => o.Tag == item))
                        {
                            Rows.Remove(o);
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                // Old and new items are paired by position; an old item with no matching row is
                // skipped.
                for (int i = 0; i < e.NewItems.Count; i++)
                {
                    var newItem = e.NewItems[i];
                    var oldItem = e.OldItems[i];

                    var obj2 = Rows.OfType<DataGridViewRow>().FirstOrDefault(o => o.Tag == oldItem);
                    if (obj2 != null)
                    {
                        var rowIndex = Rows.IndexOf(obj2);
                        // Inserting before removing keeps the position: with the old row at 4, the
                        // blank row takes 4, the old one moves to 5 and is removed, so the rebuilt
                        // row ends at 4.
                        Rows.Insert(rowIndex, 1);
                        Rows.Remove(obj2);
                        var dataGridViewRow = Rows[rowIndex];
                        if (ImageProvider != null)
                        {
                            dataGridViewRow.Cells[0].Value = ImageProvider.GetLargeImageForItem(newItem);
                        }

                        dataGridViewRow.Tag = newItem;

                        foreach (var dataGridViewColumn in Columns.OfType<DataGridViewColumn>().Skip(1))
                        {
                            var memberValue = GetDataMemberValue(newItem,
                                ((DisplayInfo)dataGridViewColumn.Tag).DataMember);
                            dataGridViewRow.Cells[dataGridViewColumn.Index].Value = memberValue != null
                                ? memberValue.ToString()
                                : "";
                        }

                        if (ItemColorProvider != null)
                        {
                            dataGridViewRow.DefaultCellStyle.ForeColor =
                                ItemColorProvider.GetItemColor(dataGridViewRow);
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset only clears the rows; they are not re-read from the source.
                try
                {
                    Rows.Clear();
                }
                catch (Exception exception)
                {
                    // The error chain is walked to its innermost entry, with a
                    // FaultException<ExceptionDetail> unwrapped to its ExceptionDetail. The
                    // innermost message is the one shown.
                    dynamic ex = exception;

                    string txt = "";

                    while (ex != null)
                    {
                        if (ex is FaultException<ExceptionDetail>)
                        {
                            ex = ((FaultException<ExceptionDetail>)ex).Detail;
                        }
                        if (ex.InnerException == null)
                        {
                            txt = (string)ex.Message;
                        }
                        ex = ex.InnerException;
                    }
                    MessageBox.Show(txt);
                }
            }
            else
            {
                // Move and any other action raise ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Reads a dotted property path from an object: "A.B" reads property A, then B on that
        /// result. A null part returns null, and so does a missing property or a null path, through
        /// the catch.
        /// </summary>
        private object GetDataMemberValue(object obj, string p)
        {
            try
            {
                var val = obj;
                foreach (var s in p.Split('.'))
                {
                    if (val != null)
                        val = val.GetType().GetProperty(s).GetValue(val, null);
                }

                return val;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public IItemColorProvider ItemColorProvider { get; set; }

        public ImageListProvider ImageProvider { get; set; }

        public IToolTipStringProvider ToolTipStringProvider { get; set; }

        public bool ShowItemToolTips { get; set; }

        /// <summary>
        /// Returns the first row the predicate accepts, or null. A call from another thread runs on
        /// the UI thread and blocks until it finishes.
        /// </summary>
        public DataGridViewRow GetItemByExpression(Func<DataGridViewRow, bool> func)
        {
            if (InvokeRequired)
                return (DataGridViewRow)Invoke(new Func<Func<DataGridViewRow, bool>, DataGridViewRow>(GetItemByExpression), func);
            return Rows.OfType<DataGridViewRow>().FirstOrDefault(func);
        }

        /// <summary>
        /// Returns the bound item (row Tag) under the given client point. Points outside cells, or
        /// any exception, give null.
        /// </summary>
        public object GetItemAt(int p1, int p2)
        {
            try
            {
                var hitTestInfo = HitTest(p1, p2);

                var rowIndex = hitTestInfo.RowIndex;

                if (hitTestInfo.Type != DataGridViewHitTestType.Cell)
                    return null;

                var listViewItem = Rows[rowIndex];

                return listViewItem.Tag;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
