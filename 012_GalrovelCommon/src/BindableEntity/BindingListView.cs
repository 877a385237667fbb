/*
 * Presents an IList through a filtered and sorted view for data binding. Data passes through three
 * stages: the source list, then a filtered list that stays the same reference until a filter
 * predicate is set, then a view list that stays the same reference as the filtered list until sort
 * descriptions are set. IsFiltered and IsSorted test exactly this reference identity. Reads go to
 * the view, and writes are pushed into each distinct stage so the stages stay in step until the
 * next Refresh rebuilds them. A nested broker watches items that are themselves IBindingList and
 * turns their changes into ItemChanged events at the item's view index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections;

namespace Galrovel.Common.BindableEntity
{
  /// <summary>
  /// An IBindingListView implementation that adds filtering, sorting and change notification over an IList.
  /// </summary>
  partial class BindingListView : IBindingListView, System.ComponentModel.IBindingListView, IRaiseItemChangedEvents, ICancelAddNew
  {
    /// <summary>
    /// Starts unfiltered and unsorted, so all three stage fields hold the caller's list itself and
    /// edits go straight to it.
    /// </summary>
    public BindingListView(IList originalList, Type addNewType)
    {
      _sortedFilteredList = _filterdOriginalList = _originalList = originalList;
      _addNewType = addNewType;
      RecreateObjectEventBroker();
    }

    IList _originalList;
    IList _filterdOriginalList;
    IList _sortedFilteredList;
    string _filterString;
    Predicate<object> _filterPredicate;
    ListSortDescriptionCollection _sortDesc;
    /// <summary>
    /// Type created by AddNew; when null, both AllowNew and RaisesItemChangedEvents report false.
    /// </summary>
    Type _addNewType;
    /// <summary>
    /// Set by AddNew while the item it appended sits at the end of the view, waiting for EndNew or
    /// CancelNew.
    /// </summary>
    bool _isAddingNew = false;

    #region Public methods

    /// <summary>
    /// Rebuilds the filter and sort stages from the source list and raises one Reset. A pending new
    /// item is committed first because CancelNew removes the last view item, and after re-sorting
    /// that may no longer be the new item.
    /// </summary>
    public void Refresh()
    {
      if (_isAddingNew)
        EndNew(Count - 1);

      if (_filterPredicate == null)
      {
        // Clearing a filter only costs work when a filtered copy exists; the broker is rebuilt
        // because it watches the filtered list's items.
        if (_filterdOriginalList != _originalList) // means we were filtered
        {
          _filterdOriginalList = _originalList;
          RecreateObjectEventBroker();
        }
      }
      else
      {
        // Every refresh with a predicate builds a fresh list, so IsFiltered is true even when
        // every item passes.
        _filterdOriginalList = _originalList.Cast<object>().Where(it => _filterPredicate(it)).ToList();
        RecreateObjectEventBroker();
      }

      ApplySortInternal();

      OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
    }

    /// <summary>
    /// Unhooks and disposes the previous broker before watching the current filtered items, so
    /// items the filter drops stop raising ItemChanged.
    /// </summary>
    private void RecreateObjectEventBroker()
    {
      if (_objectEditBroker != null)
      {
        _objectEditBroker.ObjectChanged -= _objectEditBroker_ObjectChanged;
        _objectEditBroker.Dispose();
      }

      _objectEditBroker = new ObjectEditEventBroker(_filterdOriginalList);
      _objectEditBroker.ObjectChanged += new EventHandler<ObjectChangedEventArgs>(_objectEditBroker_ObjectChanged);
    }

    private void _objectEditBroker_ObjectChanged(object sender, ObjectChangedEventArgs e)
    {
      // The row is found in the view by reference, so an item that is Equal to another still maps
      // to its own row; items outside the view raise nothing.
      var idx = IndexOfByRef(_sortedFilteredList, e.Object);

      if (idx >= 0)
        OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, idx));
    }

    private int IndexOfByRef(IList list, object value)
    {
      for (int i = 0; i < list.Count; i++)
        if (object.ReferenceEquals(list[i], value))
          return i;

      return -1;
    }

    /// <summary>
    /// With no descriptions, the view collapses back to the filtered list reference, which makes
    /// IsSorted false.
    /// </summary>
    private void ApplySortInternal()
    {
      if (_isAddingNew)
        EndNew(Count - 1);

      if (_sortDesc == null || _sortDesc.Count == 0)
        _sortedFilteredList = _filterdOriginalList;
      else
      {
        IOrderedEnumerable<object> query = null;
        // The first description is the primary key; each later one only breaks ties. Property
        // values must be comparable by the default comparer, or ToList throws.
        foreach (ListSortDescription sd in _sortDesc)
          if (sd.SortDirection == ListSortDirection.Ascending)
            query = query == null ? _filterdOriginalList.Cast<object>().OrderBy((it) => sd.PropertyDescriptor.GetValue(it)) : query.ThenBy((it) => sd.PropertyDescriptor.GetValue(it));
          else
            query = query == null ? _filterdOriginalList.Cast<object>().OrderByDescending((it) => sd.PropertyDescriptor.GetValue(it)) : query.ThenByDescending((it) => sd.PropertyDescriptor.GetValue(it));

        // OrderBy and ThenBy are stable, so items with equal keys keep their filtered order.
        _sortedFilteredList = query.ToList();
      }
    }

    #endregion

    #region Filter

    public bool IsFiltered
    {
      get
      {
        return !object.ReferenceEquals(_originalList, _filterdOriginalList);
      }
    }

    public Predicate<object> Filter
    {
      get
      {
        return _filterPredicate;
      }
      set
      {
        _filterPredicate = value;
        Refresh();
      }
    }

    protected virtual void OnListChanged(ListChangedEventArgs e)
    {
      if (ListChanged != null)
        Utils.TryBeginInvoke(ListChanged, this, e);
    }

    #endregion

    #region Sort
    /// <summary>
    /// The equality check skips work when the same collection instance is passed again, or null
    /// twice; passing null removes sorting.
    /// </summary>
    public void ApplySort(ListSortDescriptionCollection sorts)
    {
      if (object.Equals(_sortDesc, sorts))
        return;

      _sortDesc = sorts;
      ApplySortInternal();

      // raise event
      OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
    }

    #endregion


    ObjectEditEventBroker _objectEditBroker = null;

    #region Implementation of IBindingListView

    /// <summary>
    /// The string is kept as given and turned into a predicate; assigning Filter then runs a full
    /// Refresh.
    /// </summary>
    string System.ComponentModel.IBindingListView.Filter
    {
      get
      {
        return _filterString;
      }
      set
      {
        _filterString = value;
        Filter = CreatePredicateByFilterString(value);
      }
    }

    /// <summary>
    /// Returns without raising a Reset event when nothing is filtered.
    /// </summary>
    public void RemoveFilter()
    {
      if (!IsFiltered)
        return;

      _filterPredicate = null;
      Refresh();
    }

    public ListSortDescriptionCollection SortDescriptions
    {
      get
      {
        return _sortDesc;
      }
    }

    public bool SupportsAdvancedSorting
    {
      get
      {
        return true;
      }
    }

    public bool SupportsFiltering
    {
      get
      {
        return true;
      }
    }

    #endregion

    #region Implementation of IBindingList

    /// <summary>
    /// No indexes are kept; Find scans the view linearly.
    /// </summary>
    public void AddIndex(System.ComponentModel.PropertyDescriptor property)
    {

    }

    /// <summary>
    /// Creates the item through Proxifier when it accepts the type, otherwise through the
    /// parameterless constructor that AllowNew checked. The item is then appended via Add, so it
    /// lands at the end of the view.
    /// </summary>
    public object AddNew()
    {
      if (!AllowNew)
        throw new InvalidOperationException("Collection does not support AllowNew");

      _isAddingNew = true;
      object ret = null;

      if (Proxifier.CanProxifyType(_addNewType))
        ret = Proxifier.ProxifyNew(_addNewType);
      else
        ret = Activator.CreateInstance(_addNewType);

      Add(ret);

      return ret;
    }

    public bool AllowEdit
    {
      get
      {
        return !_originalList.IsReadOnly;
      }
    }

    public bool AllowNew
    {
      get
      {
        // AddNew needs a writable source, a known type and a public parameterless constructor.
        return !_originalList.IsReadOnly && _addNewType != null && _addNewType.GetConstructor(Type.EmptyTypes) != null;
      }
    }

    public bool AllowRemove
    {
      get
      {
        return !_originalList.IsReadOnly;
      }
    }

    public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
    {
      ApplySort(new ListSortDescriptionCollection(new ListSortDescription[] { new ListSortDescription(property, direction) }));
    }

    /// <summary>
    /// Compares property values with object.Equals and returns the first matching view index, or -1
    /// when none matches.
    /// </summary>
    public int Find(PropertyDescriptor property, object key)
    {
      for (int i = 0; i < _sortedFilteredList.Count; i++)
        if (object.Equals(property.GetValue(_sortedFilteredList[i]), key))
          return i;

      return -1;
    }

    public bool IsSorted
    {
      get
      {
        return !object.ReferenceEquals(_sortedFilteredList, _filterdOriginalList);
      }
    }

    public event ListChangedEventHandler ListChanged;

    public void RemoveIndex(PropertyDescriptor property)
    {
    }

    public void RemoveSort()
    {
      ApplySort(null);
    }

    public ListSortDirection SortDirection
    {
      get
      {
        // Only the primary, first sort description is reported here and in SortProperty.
        return IsSorted ? _sortDesc[0].SortDirection : ListSortDirection.Ascending;
      }
    }

    public PropertyDescriptor SortProperty
    {
      get
      {
        if (IsSorted)
          return _sortDesc[0].PropertyDescriptor;

        return null;
      }
    }

    public bool SupportsChangeNotification
    {
      get
      {
        return true;
      }
    }

    public bool SupportsSearching
    {
      get
      {
        return true;
      }
    }

    public bool SupportsSorting
    {
      get
      {
        return true;
      }
    }
    #endregion

    #region Implementation of IList

    /// <summary>
    /// Appends to each distinct stage and returns the index from the last one, which is the view.
    /// Example: five source items with two passing the filter, unsorted: the source Add returns 5,
    /// the filtered Add returns 2, the view is the filtered list, so 2 is returned. The item stays
    /// at the end, whatever the filter or sort order, until the next Refresh.
    /// </summary>
    public int Add(object value)
    {
      int addIndex = _originalList.Add(value);

      if (IsFiltered)
        addIndex = _filterdOriginalList.Add(value);

      if (IsSorted)
        addIndex = _sortedFilteredList.Add(value);

      _objectEditBroker.Monitor(value);
      OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, addIndex));

      return addIndex;
    }

    public void Clear()
    {
      // When filtered, only the visible items are removed from the source and hidden items remain;
      // an empty view returns without raising anything.
      if (IsFiltered)
      {
        if (_filterdOriginalList.Count == 0)
          return;

        // remove the filtered items from the original items.
        foreach (object item in _filterdOriginalList)
          _originalList.Remove(item);
      }
      else
        _originalList.Clear();

      // Refresh re-applies the filter and sort to what remains and raises Reset.
      Refresh();

    }

    public bool Contains(object value)
    {
      return _sortedFilteredList.Contains(value);
    }

    public int IndexOf(object value)
    {
      return _sortedFilteredList.IndexOf(value);
    }

    /// <summary>
    /// The view is written first. When unsorted it is the filtered list, and when also unfiltered
    /// it is the source, so each later step only touches stages that are separate lists.
    /// </summary>
    public void Insert(int index, object value)
    {
      _sortedFilteredList.Insert(index, value);
      _objectEditBroker.Monitor(value);

      if (IsSorted)
        _filterdOriginalList.Insert(index, value);

      if (IsFiltered)
      {
        // The source position is found by reference from the item before it in the filtered list;
        // index 0, or a neighbour that isn't found, puts the value at the front of the source.
        if (index == 0)
          _originalList.Insert(0, value);
        else
        {
          var orgIdx = IndexOfByRef(_originalList, _filterdOriginalList[index - 1]);

          if (orgIdx == -1)
          {
            _originalList.Insert(0, value);
          }
          else
            _originalList.Insert(orgIdx, value);
        }
      }

      OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
    }

    public bool IsFixedSize
    {
      get
      {
        return _originalList.IsFixedSize;
      }
    }

    public bool IsReadOnly
    {
      get
      {
        return _originalList.IsReadOnly;
      }
    }

    public void Remove(object value)
    {
      RemoveAt(_sortedFilteredList.IndexOf(value));
    }

    public void RemoveAt(int index)
    {
      object value;

      value = _sortedFilteredList[index];

      // With separate stages, the value is removed by value from the source and from the filtered
      // list, but by index from the view. Sorted but unfiltered, the filtered list is the source,
      // so one Remove covers both. Unfiltered and unsorted, all three fields are one list, so a
      // single RemoveAt suffices.
      if (IsFiltered || IsSorted)
      {
        _originalList.Remove(value);
        _sortedFilteredList.RemoveAt(index);
        if (IsFiltered)
          _filterdOriginalList.Remove(value);
      }
      else
        _originalList.RemoveAt(index);

      _objectEditBroker.UnMonitor(value);
      OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
    }

    public object this[int index]
    {
      get
      {
        return _sortedFilteredList[index];
      }
      set
      {
        object orgValue;

        // The replaced item is found by reference in each distinct list, so every stage holds the
        // same new instance. Unsorted, the filtered list is the view itself and already holds it.
        if (!IsSorted && !IsFiltered)
        {
          orgValue = _originalList[index];
          _originalList[index] = value;
        }
        else
        {
          orgValue = _sortedFilteredList[index];
          _sortedFilteredList[index] = value;

          if (IsFiltered && IsSorted)
            _filterdOriginalList[IndexOfByRef(_filterdOriginalList, orgValue)] = value;

          var valueIndex = IndexOfByRef(_originalList, orgValue);
          if (valueIndex != -1)
            _originalList[valueIndex] = value;
        }

        // Watching moves from the replaced instance to the new one, so only the item now in the
        // list raises ItemChanged.
        _objectEditBroker.UnMonitor(orgValue);
        _objectEditBroker.Monitor(value);
        OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
      }
    }

    #endregion


    #region Implementation of ICollection

    public void CopyTo(Array array, int index)
    {
      _sortedFilteredList.CopyTo(array, index);
    }

    public int Count
    {
      get { return _sortedFilteredList.Count; }
    }

    public bool IsSynchronized
    {
      get { return false; }
    }

    public object SyncRoot
    {
      get { return _originalList.SyncRoot; }
    }

    #endregion

    #region Implementation of IEnumerable

    public IEnumerator GetEnumerator()
    {
      return _sortedFilteredList.GetEnumerator();
    }

    #endregion

    #region Implementation of ICancelAddNew

    /// <summary>
    /// Removes the last view item, which is where AddNew's Add placed the new item; the index
    /// argument is not used.
    /// </summary>
    public void CancelNew(int itemIndex)
    {
      if (!_isAddingNew) return;

      Remove(_sortedFilteredList[_sortedFilteredList.Count - 1]);
      _isAddingNew = false;
    }

    /// <summary>
    /// While an add is pending, only the last view index commits it and other indexes leave the add
    /// open; with nothing pending, it just clears the flag.
    /// </summary>
    public void EndNew(int itemIndex)
    {
      if (_isAddingNew && itemIndex != (Count - 1))
        return;

      _isAddingNew = false;
    }

    #endregion

    #region Implementation of IRaiseItemChangedEvents

    public bool RaisesItemChangedEvents
    {
      // True only when the add type implements INotifyPropertyChanging.
      get { return _addNewType != null && typeof(INotifyPropertyChanging).IsAssignableFrom(_addNewType); }
    }

    #endregion

    // this class is for monitoring the objects in the BindingList to see if any one of
    // them have been changed, if so raises ListChange on the current list with the appropriate
    // events.
    class ObjectEditEventBroker : IDisposable
    {
      /// <summary>
      /// Records each subscribed instance so Dispose can unhook them all.
      /// </summary>
      List<object> _items = new List<object>();

      /// <summary>
      /// Only items that are themselves IBindingList are watched; other items never raise
      /// ObjectChanged.
      /// </summary>
      public ObjectEditEventBroker(IList items)
      {
        foreach (IBindingList bl in items.OfType<IBindingList>())
          Monitor(bl);
      }

      public void Monitor(object obj)
      {
        var bl = obj as IBindingList;

        if (bl == null)
          return;

        _items.Add(obj);
        bl.ListChanged += new ListChangedEventHandler(obj_ListChanged);
      }

      public void UnMonitor(object obj)
      {
        var bl = obj as IBindingList;

        if (bl == null)
          return;

        // Errors from unhooking are swallowed so the entry is still dropped from _items.
        try
        {
          bl.ListChanged -= new ListChangedEventHandler(obj_ListChanged);
        }
        catch { }

        _items.RemoveAllFast((it) => object.ReferenceEquals(it, obj));
      }

      /// <summary>
      /// The sender is the changed item, and it is passed on so the view can look up its row.
      /// </summary>
      private void obj_ListChanged(object sender, ListChangedEventArgs e)
      {
        ObjectChanged.RaiseEvent(this, new ObjectChangedEventArgs(sender));
      }

      public event EventHandler<ObjectChangedEventArgs> ObjectChanged;

      /// <summary>
      /// Unmonitors from the end until _items is empty, relying on UnMonitor to drop each entry it
      /// handles.
      /// </summary>
      public void Dispose()
      {
        while (_items.Count > 0)
          UnMonitor(_items[_items.Count - 1]);
      }
    }

    class ObjectChangedEventArgs : EventArgs
    {
      public ObjectChangedEventArgs(object obj)
      {
        this.Object = obj;
      }

      public object Object { get; private set; }
    }
  }
}
