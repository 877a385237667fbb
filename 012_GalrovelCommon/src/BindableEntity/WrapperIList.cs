/*
 * Wraps a list in a sortable, filterable binding view and records every add, remove and replace
 * made through it as dirty-tracking changes. Each change goes either to a
 * DirtyAssociationCollection, which may be shared with a parent object under one association name,
 * or to the list's own Modified flag. Dirty state combines that flag, the recorded association
 * changes and the dirtiness of the items themselves, with guard flags that stop reentrant walks
 * through item graphs that point back. Keyed BeginEdit/CancelEdit/EndEdit snapshots restore
 * contents and change records. The generic subclass adapts IList<T> and works on list indexes when
 * the view is filtered or sorted.
 */
using System.Linq;
using System.Windows.Forms;
using Galrovel.Common.Validation;

namespace Galrovel.Common.BindableEntity
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Binding calls go to _iBlv, a view built over _il, while edit snapshots, validation and dirty
    /// checks read _il directly.
    /// </summary>
    internal class WrapperIList : IBindingListView, System.Collections.IList, IDirtySupport, IValidatable, IEditableObject, System.ComponentModel.ITypedList
    {
        #region Class Members

        /// <summary>
        /// Holds only the list's own Modified flag, which is set when an item is not handled as an
        /// association; the DirtyState getter also counts association changes and dirty items.
        /// </summary>
        private DirtyState _objectState;
        /// <summary>
        /// Comes from the parent when a parent and association name are given, so that changes to
        /// this list show up on the parent's collection; otherwise it is owned by this list.
        /// </summary>
        private readonly DirtyAssociationCollection _dirtyAssociations;

        /// <summary>
        /// A per-instance GUID that serves as the key for parameterless edits and as the prefix on
        /// keys passed down to items.
        /// </summary>
        private readonly string _randomKeyForDefaultSnapshot = System.Guid.NewGuid().ToString();
        /// <summary>
        /// Holds one open snapshot per edit key; BeginEdit adds an entry, and CancelEdit or EndEdit
        /// removes it.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, SaveState> _savedStates = new System.Collections.Generic.Dictionary<string, SaveState>();

        private string _associationName;
        private readonly System.Collections.IList _il;
        private readonly System.Type _addNewType;
        private IBindingListView _iBlv;
        /// <summary>
        /// Passed with every reported change to tell the association collection whether this list
        /// owns its items.
        /// </summary>
        private readonly bool _isComposition;
        /// <summary>
        /// While it is true, reentrant DirtyState reads return NonDirty instead of walking the
        /// items again.
        /// </summary>
        private bool _circularDetectionDirtyState;
        /// <summary>
        /// While it is true, reentrant ResetState calls return at once.
        /// </summary>
        private bool _circularDetectionResetState;

        /// <summary>
        /// A snapshot taken by BeginEdit: the item references in list order, the list's own flag,
        /// and the association changes that applied to this list at that moment.
        /// </summary>
        [System.Serializable]
        private class SaveState
        {
            public System.Collections.Generic.List<object> _items;
            public DirtyAssociationCollection _dirtyDependencies;
            public DirtyState _state;
        }


        #endregion

        public WrapperIList(System.Collections.IList il, IProxyDirtySupportIntegrate parentObject, string associationName, bool isComposition, System.Type addNewType)
        {
            // It is false only when isComposition is false, a parent is given and the name is not
            // empty. For example, (false, parent, "Orders") gives !(true) || false, which is
            // false. With no parent it is always true.
            _isComposition = !(isComposition == false && parentObject != null) || associationName.IsEmpty();

            _il = il;
            _addNewType = addNewType;

            _objectState = DirtyState.NonDirty;

            // Without both a parent and a name, changes are kept in a private collection and
            // _associationName stays unset.
            if (parentObject == null || associationName.IsEmpty())
                _dirtyAssociations = new DirtyAssociationCollection();
            else
            {
                _associationName = associationName;
                _dirtyAssociations = parentObject.DirtyAssociations;
            }

            // The same method that rebuilds the view after deserialization builds it here, so both
            // paths produce the view the same way.
            CreateBindingListView(new System.Runtime.Serialization.StreamingContext());
        }

         public string AssociationName { get { return _associationName; } }

         public virtual object OriginalList { get { return _il; } }

         /// <summary>
         /// Because it is marked [OnDeserialized], a serializer that honors the attribute calls
         /// this method after deserialization, which is why _iBlv is not readonly.
         /// </summary>
         [OnDeserialized]
         private void CreateBindingListView(StreamingContext context)
        {
             _iBlv = new BindingListView(_il, _addNewType);
         }

        /// <summary>
        /// Items that Utils.ShouldProcessDirtyAssociation accepts are recorded as an Added
        /// ManyToOne change under this association name. Any other item only sets the list's own
        /// flag to Modified.
        /// </summary>
        protected void ReportItemAdded(object item)
        {
            if (Utils.ShouldProcessDirtyAssociation(item))
                _dirtyAssociations.ReportChange(_associationName, item,
                                                AssociationChange.Added, Cardinality.ManyToOne, _isComposition);
            else
                DirtyState = DirtyState.Modified;
        }

        /// <summary>
        /// Mirrors ReportItemAdded, recording a Deleted change or setting Modified.
        /// </summary>
        protected void ReportItemDeleted(object item)
        {
            if (Utils.ShouldProcessDirtyAssociation(item))
                _dirtyAssociations.ReportChange(_associationName, item,
                                                AssociationChange.Deleted, Cardinality.ManyToOne, _isComposition);
            else
                DirtyState = DirtyState.Modified;
        }


        public void Refresh()
        {
            _iBlv.Refresh();
        }

        public bool IsFiltered
        {
            get
            {
                return _iBlv.IsFiltered;
            }
        }

        /// <summary>
        /// An object-typed predicate handed straight to the view; WrapperIList&lt;T&gt; hides it
        /// with a typed version.
        /// </summary>
        public System.Predicate<object> Filter
        {
            get
            {
                return _iBlv.Filter;
            }
            set
            {
                _iBlv.Filter = value;
            }
        }

        public void RemoveFilter()
        {
            _iBlv.RemoveFilter();
        }

        public void ApplySort(System.ComponentModel.ListSortDescriptionCollection sorts)
        {
            _iBlv.ApplySort(sorts);
        }

        /// <summary>
        /// The string form of the filter goes to the view's string filter through its explicit
        /// interface.
        /// </summary>
        string System.ComponentModel.IBindingListView.Filter
        {
            get
            {
                return ((System.ComponentModel.IBindingListView)_iBlv).Filter;
            }
            set
            {
                ((System.ComponentModel.IBindingListView)_iBlv).Filter = value;
            }
        }

        public System.ComponentModel.ListSortDescriptionCollection SortDescriptions
        {
            get
            {
                return _iBlv.SortDescriptions;
            }
        }

        public bool SupportsAdvancedSorting
        {
            get
            {
                return _iBlv.SupportsAdvancedSorting;
            }
        }

        public bool SupportsFiltering
        {
            get
            {
                return _iBlv.SupportsFiltering;
            }
        }


        #region IBindingListView.IList

        /// <summary>
        /// Count, CopyTo and the indexer read the view, but enumeration reads the wrapped list.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            //iBlv will delegate GetEnumerator to the _il.GetEnumerator if filter and sort has not been applied
            return _il.GetEnumerator();
        }

        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            // Copies from the view, so its output follows the current filter and sort.
            _iBlv.CopyTo(array, index);
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get
            {
                return _iBlv.IsSynchronized;
            }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get
            {
                return _iBlv.SyncRoot;
            }
        }

        int System.Collections.ICollection.Count
        {
            get
            {
                return _iBlv.Count;
            }
        }

        #endregion

        #region IBindingListView.Collection

        /// <summary>
        /// The item is reported before the view adds it.
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            ReportItemAdded(value);

            return _iBlv.Add(value);
        }

        void System.Collections.IList.Clear()
        {
            // Reports each item the view yields before the view clears; with a filter active, that
            // is only the visible items.
            foreach (object it in _iBlv)
                ReportItemDeleted(it);

            //_iBlv.Clear() will call _il.Clear() if neither filter or sort has been set otherwise
            //it will call each items Remove() individually.
            _iBlv.Clear();
        }

        bool System.Collections.IList.Contains(object value)
        {
            return _iBlv.Contains(value);
        }

        int System.Collections.IList.IndexOf(object value)
        {
            return _iBlv.IndexOf(value);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            // The insert goes to the view at a view index, and the item is reported afterwards.
            _iBlv.Insert(index, value);

            ReportItemAdded(value);
        }

        bool System.Collections.IList.IsFixedSize
        {
            get {
                return _iBlv.IsFixedSize;
            }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get {
                return _iBlv.IsReadOnly;
            }
        }

        void System.Collections.IList.Remove(object value)
        {
            // The value is reported as deleted after the view's Remove call returns.
            _iBlv.Remove(value);

            ReportItemDeleted(value);
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            // The item must be read before removal, because afterwards the index points at the
            // next row. An index at or beyond Count skips the report and leaves range handling to
            // the view.
            if (index < _iBlv.Count)
                ReportItemDeleted(_iBlv[index]);

            _iBlv.RemoveAt(index);
        }

        object System.Collections.IList.this[int index]
        {
            get
            {
                return _iBlv[index];
            }
            set
            {
                // A replacement is reported as a delete of the old item followed by an add of the
                // new one, so association records see both sides.
                ReportItemDeleted(_iBlv[index]);
                ((System.Collections.IList)_iBlv)[index] = value;
                ReportItemAdded(value);
            }
        }

        #endregion
        
        #region IEditableObject.BindingList

        public void AddIndex(System.ComponentModel.PropertyDescriptor property)
        {
            _iBlv.AddIndex(property);
        }

        public object AddNew()
        {
            // The view creates the item of the type given as addNewType, and only then can the
            // item be reported.
            var result = _iBlv.AddNew();

            ReportItemAdded(result);
            
            return result;
        }

        public bool AllowEdit
        {
            get
            {
                return _iBlv.AllowEdit;
            }
        }

        public bool AllowNew
        {
            get
            {
                return _iBlv.AllowNew;
            }
        }

        public bool AllowRemove
        {
            get
            {
                return _iBlv.AllowRemove;
            }
        }

        public void ApplySort(System.ComponentModel.PropertyDescriptor property, System.ComponentModel.ListSortDirection direction)
        {
            _iBlv.ApplySort(property,  direction);
        }

        public int Find(System.ComponentModel.PropertyDescriptor property, object key)
        {
            return _iBlv.Find(property, key);
        }

        public bool IsSorted
        {
            get
            {
                return _iBlv.IsSorted;
            }
        }

        /// <summary>
        /// Handlers subscribe directly to the view, so the events they receive carry view indexes.
        /// </summary>
        public event System.ComponentModel.ListChangedEventHandler ListChanged
        {
            add
            {
                _iBlv.ListChanged += value;
            }
            remove
            {
                _iBlv.ListChanged -= value;
            }
        }

        public void RemoveIndex(System.ComponentModel.PropertyDescriptor property)
        {
            _iBlv.RemoveIndex(property);
        }

        public void RemoveSort()
        {
            _iBlv.RemoveSort();
        }

        public System.ComponentModel.ListSortDirection SortDirection
        {
            get
            {
                return _iBlv.SortDirection;
            }
        }

        public System.ComponentModel.PropertyDescriptor SortProperty
        {
            get
            {
                return _iBlv.SortProperty;
            }
        }

        public bool SupportsChangeNotification
        {
            get
            {
                return _iBlv.SupportsChangeNotification;
            }
        }

        public bool SupportsSearching
        {
            get
            {
                return _iBlv.SupportsSearching;
            }
        }

        public bool SupportsSorting
        {
            get
            {
                return _iBlv.SupportsSorting;
            }
        }

        /// <summary>
        /// The cancelled item is read before the view drops it, since its index no longer points
        /// at it afterwards, and is reported only if the view did drop a row.
        /// </summary>
        public void CancelNew(int itemIndex)
        {
            var count = _iBlv.Count;
            var hasItem = itemIndex >= 0 && itemIndex < count;
            var item = hasItem ? _iBlv[itemIndex] : null;

            _iBlv.CancelNew(itemIndex);

            // For example, with 5 rows and itemIndex 4, row 4 is read, the view cancels it and the
            // count drops to 4, so the item is reported. If the count stays at 5, nothing is
            // reported.
            if (hasItem && _iBlv.Count < count)
                ReportItemDeleted(item);
        }

        public void EndNew(int itemIndex)
        {
            _iBlv.EndNew(itemIndex);
        }

        public bool RaisesItemChangedEvents
        {
            get
            {
                return _iBlv.RaisesItemChangedEvents;
            }
        }

        #endregion

        #region IDirtySupport

        public DirtyState DirtyState
        {
            get
            {
                DirtyState result;
                // This is true only during the item walk below, so an item that reaches back to
                // this list sees it as clean, and the walk ends.
                if (_circularDetectionDirtyState)
                    result = DirtyState.NonDirty;
                else
                {
                    // The own flag wins first and needs no walk.
                    if (_objectState == DirtyState.Modified)
                        result = DirtyState.Modified;
                    else
                    {
                        //check _dependencies - make a new set if all assocs on abject are to be considered
                        var source = _dirtyAssociations.AssociatedObject == null
                                         ? _dirtyAssociations
                                         : _dirtyAssociations.Where(it => it.AssociationName == _associationName);
                        //is anything changed?
                        if (source.Any())
                            result = DirtyState.Modified;
                        else
                        {
                            // Only when neither the flag nor any association change marks the list
                            // dirty are the items themselves asked.
                            _circularDetectionDirtyState = true;
                            try
                            {
                                //Check direct child items if any is changed!
                                result = _il.OfType<IDirtySupport>().Any(it => it.IsDirty)
                                             ? DirtyState.Modified
                                             : DirtyState.NonDirty;
                            }
                            finally
                            {
                                // Cleared in finally so that an exception thrown by an item's
                                // IsDirty does not leave the list reading as clean forever.
                                _circularDetectionDirtyState = false;
                            }
                        }
                    }
                }
                return result;
            }
            // Only the own flag changes, so reading DirtyState back may still give Modified
            // because of association changes or dirty items.
            private set
            {
                _objectState = value;
            }
        }

        public bool IsDirty
        {
            get
            {
                return (DirtyState != DirtyState.NonDirty);
            }
        }

        public void ResetState(bool subRelations)
        {
            // Stops the recursion when an item's reset comes back to this list.
            if (_circularDetectionResetState)
                return;

            _circularDetectionResetState = true;
            try
            {
                // Clears the own flag, then the change records: all of them when the collection is
                // private to this list, only this association's when it is shared.
                DirtyState = DirtyState.NonDirty;
                if (_associationName.IsEmpty())
                    _dirtyAssociations.RemoveAllAssociationChanges();
                else
                    _dirtyAssociations.RemoveAllAssociationChanges(_associationName);

                // Resets every IDirtySupport item, passing subRelations on unchanged.
                foreach (var it in _il.OfType<IDirtySupport>())
                    it.ResetState(subRelations);
            }
            finally
            {
                _circularDetectionResetState = false;
            }
        }

        public DirtyAssociationCollection GetAssociationChanges()
        {
            // Starts from the current association changes of the same associated object.
            DirtyAssociationCollection result = new DirtyAssociationCollection(_dirtyAssociations.AssociatedObject, _dirtyAssociations);
            // Adds an AssociationChange.None entry for each dirty item, so that items changed in
            // place show up to callers even though they were neither added nor removed.
            foreach (var it in _il.OfType<IDirtySupport>())
            {
                if(it.IsDirty)
                    result.ReportChange(_associationName, it, AssociationChange.None, Cardinality.ManyToOne, _isComposition);
            }
            // Made read-only before it is returned, so callers cannot add to it.
            result.MakeReadOnly();
            return result;
        }

        #endregion

        #region IEditableObject

        public void BeginEdit()
        {
            // Parameterless edits use the instance GUID as their key, which keeps them apart from
            // keyed edits.
            BeginEdit(_randomKeyForDefaultSnapshot);
        }

        public void BeginEdit(string key)
        {
            // A repeated key keeps the first snapshot, and the call does nothing.
            if (_savedStates.ContainsKey(key))
                return;

            // Commits the last row, which may be a pending AddNew row, before the snapshot is
            // taken.
            _iBlv.EndNew(_iBlv.Count - 1);

            // Items are given the key prefixed with this list's GUID, so snapshots they open for
            // this list are distinct from ones opened for other callers with the same key.
            foreach (var it in _il.OfType<IEditableObject>())
                it.BeginEdit(_randomKeyForDefaultSnapshot + key);

            // The same selection rule as DirtyState: every change when the collection is private,
            // only this association's when it is shared.
            var source = _dirtyAssociations.AssociatedObject == null
                            ? _dirtyAssociations
                            : _dirtyAssociations.Where(it => it.AssociationName == _associationName);

            var st1 = new SaveState();
            st1._items = new System.Collections.Generic.List<object>();
            // Stores references in list order; the items' own state is kept by their own
            // BeginEdit.
            foreach (var it in _il)
                st1._items.Add(it);
            st1._state = _objectState;
            st1._dirtyDependencies = new DirtyAssociationCollection(_dirtyAssociations.AssociatedObject, source);
            _savedStates.Add(key, st1);
        }

        public void CancelEdit()
        {
            CancelEdit(_randomKeyForDefaultSnapshot);
        }

        public void CancelEdit(string key)
        {
            SaveState state;
            // An unknown key does nothing.
            if (!_savedStates.TryGetValue(key, out state))
                return;

            // Writes _il directly, bypassing the view, so the restore reports no adds or deletes.
            _il.Clear();
            foreach (var it in state._items)
                _il.Add(it);

            // Removes the current records for this list before copying the snapshot's records
            // back, so changes made during the edit are dropped.
            if (_associationName.IsEmpty())
                _dirtyAssociations.RemoveAllAssociationChanges();
            else
                _dirtyAssociations.RemoveAllAssociationChanges(_associationName);

            _dirtyAssociations.CopyFrom(state._dirtyDependencies);
            _objectState = state._state;

            // Runs after the restore, so the items cancelled are those in the snapshot; items
            // added during the edit are already out of the list.
            foreach (var it in _il.OfType<IEditableObject>())
                it.CancelEdit(_randomKeyForDefaultSnapshot + key);

            _savedStates.Remove(key);

            // The view is refreshed because _il changed beneath it.
            _iBlv.Refresh();

        }

        public void EndEdit()
        {
            EndEdit(_randomKeyForDefaultSnapshot);
        }

        public void EndEdit(string key)
        {
            // Remove returns false for an unknown key, and then nothing happens.
            if (!_savedStates.Remove(key))
                return;

            // Keeps the list as it is and only passes the commit to items under the prefixed key.
            foreach (var it in _il.OfType<IEditableObject>())
                it.EndEdit(_randomKeyForDefaultSnapshot + key);
        }

        #endregion

        #region Validation

        public Galrovel.Common.Validation.ValidationResults Validate()
        {
            var result = new Galrovel.Common.Validation.ValidationResults();
            // Merges only invalid results from items that implement IValidatable; other items are
            // skipped, and an empty list gives a new, empty result.
            foreach (var it in _il.OfType<IValidatable>())
            {
                var vr = it.Validate();
                if(vr.IsValid == false)
                    result.AddAllResults(vr);
            }
            return result;
        }

        public Galrovel.Common.Validation.ValidationResults Validate(string ruleSet)
        {
            var result = new Galrovel.Common.Validation.ValidationResults();
            foreach (var it in _il.OfType<IValidatable>())
            {
                // Same merge as Validate, limited to the named rule set.
                var vr = it.Validate(ruleSet);
                if (vr.IsValid == false)
                    result.AddAllResults(vr);
            }
            return result;
        }

        public Galrovel.Common.Validation.ValidationResults ValidateProperty(string propertyName)
        {
            var result = new Galrovel.Common.Validation.ValidationResults();
            foreach (var it in _il.OfType<IValidatable>())
            {
                // Asks each item about one property and merges the failures.
                var vr = it.ValidateProperty(propertyName);
                if (vr.IsValid == false)
                    result.AddAllResults(vr);
            }
            return result;
        }

        public Galrovel.Common.Validation.ValidationResults ValidateProperty(string propertyName, string ruleSet)
        {
            var result = new Galrovel.Common.Validation.ValidationResults();
            foreach (var it in _il.OfType<IValidatable>())
            {
                var vr = it.ValidateProperty(propertyName, ruleSet);
                if (vr.IsValid == false)
                    result.AddAllResults(vr);
            }
            return result;
        }


        #endregion

        public override string ToString()
        {
            // Reading DirtyState here can walk the items, and GetListName calls this method too.
            return "IListContainer[{0}]".F(DirtyState);
        }

        #region ITypedList

        System.ComponentModel.PropertyDescriptorCollection System.ComponentModel.ITypedList.GetItemProperties(System.ComponentModel.PropertyDescriptor[] listAccessors)
        {
            // Takes descriptors from OriginalList, which the generic subclass unwraps, so columns
            // come from the caller's list and its item type, not from the adapter.
            return ListBindingHelper.GetListItemProperties(OriginalList, listAccessors);
        }

        string System.ComponentModel.ITypedList.GetListName(System.ComponentModel.PropertyDescriptor[] listAccessors)
        {
            return ToString();
        }

        #endregion
    }

    /// <summary>
    /// Generic operations take list indexes on _iL. When the view is unfiltered and unsorted, they
    /// go through the non-generic members so that reporting happens there.
    /// </summary>
    internal class WrapperIList<T> : WrapperIList, IBindingListView<T>, System.Collections.Generic.IList<T>
    {
        /// <summary>
        /// The same object as the base's _il when the given list also implements IList; otherwise
        /// the base holds an adapter around it.
        /// </summary>
        private readonly System.Collections.Generic.IList<T> _iL;
        /// <summary>
        /// Lets an IList&lt;T&gt; that lacks non-generic IList be handed to the base wrapper and
        /// the binding view.
        /// </summary>
        private class GenericListToNonGenericWrapper : System.Collections.IList
        {
            private System.Collections.Generic.IList<T> _l;

            public GenericListToNonGenericWrapper(System.Collections.Generic.IList<T> originalList)
            {
                _l = originalList;
            }

            #region IList Members

            public int Add(object value)
            {
                // The cast throws for a value that is not a T.
                _l.Add((T)value);
                // Returns Count - 1, which is the new item's index when the list appends at the
                // end.
                return _l.Count - 1;
            }

            public void Clear()
            {
                _l.Clear();
            }

            public bool Contains(object value)
            {
                return _l.Contains((T)value);
            }

            public int IndexOf(object value)
            {
                return _l.IndexOf((T)value);
            }

            public void Insert(int index, object value)
            {
                _l.Insert(index, (T)value);
            }

            public bool IsFixedSize
            {
                get
                {
                    // Always false, whatever the wrapped list is.
                    return false;
                }
            }

            public bool IsReadOnly
            {
                get { return _l.IsReadOnly; }
            }

            public void Remove(object value)
            {
                _l.Remove((T)value);
            }

            public void RemoveAt(int index)
            {
                _l.RemoveAt(index);
            }

            public object this[int index]
            {
                get
                {
                    return _l[index];
                }
                set
                {
                    _l[index] = (T)value;
                }
            }

            #endregion


            #region ICollection Members

            public void CopyTo(System.Array array, int index)
            {
                // Copies in one call when the array is already a T[].
                T[] destList = array as T[];
                if (destList != null)
                {
                    _l.CopyTo(destList, index);
                    return;
                }
                // Otherwise copies item by item; for example, 3 items with index 2 fill slots 2, 3
                // and 4.
                for (int i = 0; i < _l.Count; i++)
                    array.SetValue(_l[i], i + index);

            }

            public int Count
            {
                get
                {
                    return _l.Count;
                }
            }

            public bool IsSynchronized
            {
                get
                {
                    // Always false; SyncRoot is a private object for each adapter.
                    return false;
                }
            }

            private object syncRoot = new object();
            public object SyncRoot
            {
                get { return syncRoot; }
            }

            #endregion


            #region IEnumerable Members

            public System.Collections.IEnumerator GetEnumerator()
            {
                // Yields the items of the generic list typed as object.
                foreach (var it in _l)
                    yield return it;
            }

            #endregion

            public System.Collections.Generic.IList<T> OriginalList
            {
                get
                {
                    return _l;
                }
            }
        }

        /// <summary>
        /// Given no parent and no name, the list keeps its own change collection and counts as a
        /// composition.
        /// </summary>
        public WrapperIList(System.Collections.Generic.IList<T> iL)
            : this(iL, null, null, true)
        {
        }

        /// <summary>
        /// Unwraps the adapter so callers get the IList&lt;T&gt; they passed in.
        /// </summary>
        public override object OriginalList
        {
            get { 
                var result = base.OriginalList; 
                var nongenericWrapper = result as GenericListToNonGenericWrapper;
                return nongenericWrapper == null ? result : nongenericWrapper.OriginalList;
            }
        }

        /// <summary>
        /// Keeps the typed predicate for the Filter getter, while the base holds an object wrapper
        /// around it.
        /// </summary>
        private System.Predicate<T> _filter = null;
        

        public WrapperIList(System.Collections.Generic.IList<T> iL, IProxyDirtySupportIntegrate parentObject, string associationName, bool isComposition)
            : base(iL as System.Collections.IList ?? new GenericListToNonGenericWrapper(iL), parentObject, associationName, isComposition, typeof(T))
        {
            this._iL = iL;
        }

        #region System.Collections.Generic.IList<T>

        int System.Collections.Generic.IList<T>.IndexOf(T item)
        {
            return _iL.IndexOf(item);
        }

        void System.Collections.Generic.IList<T>.Insert(int index,
T item)
        {
            // With a filter or sort active, view indexes differ from list indexes, so the list is
            // changed at its own index and the view is rebuilt.
            // The base Insert reports the item itself, so only the filtered path reports it here.
            if (IsFiltered || IsSorted)
            {
                // For example, with list [a, b] sorted descending to view [b, a], Insert(0, x)
                // puts x before a in the list, and the refresh sorts it in the view.
                _iL.Insert(index, item);
                Refresh();
                ReportItemAdded(item);
            }
            else
                (this as System.Collections.IList).Insert(index, item);
        }

        void System.Collections.Generic.IList<T>.RemoveAt(int index)
        {
            // An index at or past Count returns with no change and no report.
            if (index >= _iL.Count)
                return;

            // Read before removal for the report.
            var tmmp = _iL[index];

            if (IsFiltered || IsSorted)
            {
                // Removes by list index: with [a, b, c] shown sorted as [c, b, a], RemoveAt(0)
                // removes a, not c.
                _iL.RemoveAt(index);
                Refresh();
                ReportItemDeleted(tmmp);
            }
            else
                (this as System.Collections.IList).RemoveAt(index);
        }

        T System.Collections.Generic.IList<T>.this[int index]
        {
            get
            {
                // Reads the list by list index, while the non-generic indexer reads the view.
                return _iL[index];
            }
            set
            {
                // An index at or past Count makes the set do nothing.
                if (index >= _iL.Count)
                    return;

                var tmmp = _iL[index];
                if (IsFiltered || IsSorted)
                {
                    // Writes at the list index, then reports the old item deleted and the new one
                    // added, as the non-generic path does.
                    _iL[index] = value;
                    Refresh();
                    ReportItemDeleted(tmmp);
                    ReportItemAdded(value);
                }
                else
                    (this as System.Collections.IList)[index] = value;
            }
        }

        #endregion

        #region System.Collections.Generic.ICollection<T>

        /// <summary>
        /// The base Add reports this item itself.
        /// </summary>
        void System.Collections.Generic.ICollection<T>.Add(T item)
        {
            (this as System.Collections.IList).Add(item);
        }

        void System.Collections.Generic.ICollection<T>.Clear()
        {
            // Reports every item of the list, including any hidden by a filter, before clearing it
            // and refreshing the view.
            foreach (var it in _iL)
                ReportItemDeleted(it);

            _iL.Clear();
            Refresh();
        }

        bool System.Collections.Generic.ICollection<T>.Contains(T item)
        {
            return _iL.Contains(item);
        }

        void System.Collections.Generic.ICollection<T>.CopyTo(T[] array,
           int arrayIndex)
        {
            _iL.CopyTo(array, arrayIndex);
        }

        int System.Collections.Generic.ICollection<T>.Count
        {
            get
            {
                // Counts the whole list, while the non-generic Count counts the view's rows.
                return _iL.Count;
            }
        }

        bool System.Collections.Generic.ICollection<T>.IsReadOnly
        {
            get
            {
                return _iL.IsReadOnly;
            }
        }

        bool System.Collections.Generic.ICollection<T>.Remove(T item)
        {
            // Only the first occurrence is removed; an absent item returns false with no report.
            int idx = _iL.IndexOf(item);
            if (idx == -1)
                return false;

            (this as System.Collections.Generic.IList<T>).RemoveAt(idx);
            // The generic RemoveAt handles both the view path and the reporting.
            return true;
        }

        #endregion

        #region System.Collections.Generic.IEnumerable<T>

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            // Enumerates the whole list in list order, regardless of filter or sort.
            return _iL.GetEnumerator();
        }

        #endregion

        #region IBindingListView<T>

        public new System.Predicate<T> Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                // Setting null clears the base filter. Otherwise the base gets an object predicate
                // that casts each item to T and calls the stored predicate.
                _filter = value;
                if(_filter == null)
                    base.Filter = null;
                else
                    base.Filter = it => _filter((T)it);
            }
        }
        #endregion


    }
}
