/*
 * Tracks the changed links of one entity as a list of DirtyAssociation entries keyed by
 * association name and item reference. ReportChange merges each report into that list: an unseen
 * pair is appended, two different non-None changes cancel out, and a None entry is upgraded to a
 * real change. The constructors and CopyFrom append without merging. MakeReadOnly freezes every
 * mutator, and the generic subclass only retypes AssociatedObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Galrovel.Common.BindableEntity
{
    /// <summary>
    /// One changed link of an entity: the item added to, removed from or changed under an association.
    /// </summary>
    [Serializable]
    public class DirtyAssociation
    {
        public DirtyAssociation(string associationName, object item, AssociationChange change, Cardinality cardinality, bool isComposition)
        {
            AssociationName = associationName;
            Item = item;
            Change = change;
            Cardinality = cardinality;
            IsComposition = isComposition;
        }

        public string AssociationName { get; private set; }
        public object Item { get; private set; }
        public AssociationChange Change { get; private set; }
        public Cardinality Cardinality { get; private set; }
        public bool IsComposition { get; private set; }
    }

    /// <summary>
    /// The changed links of one entity (its AssociatedObject). An item added and then removed under
    /// the same association (or the reverse) leaves no entry.
    /// </summary>
    [Serializable]
    public class DirtyAssociationCollection : IEnumerable<DirtyAssociation>
    {
        private readonly List<DirtyAssociation> _entries = new List<DirtyAssociation>();
        private bool _isReadOnly;

        public DirtyAssociationCollection()
        {
        }

        public DirtyAssociationCollection(IDirtySupport associatedObject)
        {
            AssociatedObject = associatedObject;
        }

        /// <summary>
        /// Entries given here are appended as they are, without the cancelling that ReportChange
        /// applies.
        /// </summary>
        public DirtyAssociationCollection(IDirtySupport associatedObject, IEnumerable<DirtyAssociation> entries)
            : this(associatedObject)
        {
            _entries.AddRange(entries);
        }

        public IDirtySupport AssociatedObject { get; private set; }

        public void ReportChange(string associationName, object item, AssociationChange change, Cardinality cardinality, bool isComposition)
        {
            CheckWritable();
            // CheckWritable runs before this test, so a read-only collection throws even for a
            // null item; on a writable one, a null item is silently ignored.
            if (item == null)
                return;

            // Items match by reference, not by Equals, and only within the same association name.
            // The same object under two associations therefore gets two entries.
            var index = _entries.FindIndex(it => it.AssociationName == associationName && ReferenceEquals(it.Item, item));
            if (index < 0)
            {
                _entries.Add(new DirtyAssociation(associationName, item, change, cardinality, isComposition));
                return;
            }

            var existing = _entries[index];
            // Two different changes, neither None, cancel each other: for example, an add followed
            // by a remove of the same item removes the entry. A repeated identical change, or a
            // later None, leaves the first entry, with its cardinality and composition flag, as it
            // was.
            if (existing.Change != AssociationChange.None && change != AssociationChange.None && existing.Change != change)
                _entries.RemoveAt(index);
            else if (existing.Change == AssociationChange.None && change != AssociationChange.None)
                _entries[index] = new DirtyAssociation(associationName, item, change, cardinality, isComposition);
        }

        public void RemoveAllAssociationChanges()
        {
            CheckWritable();
            _entries.Clear();
        }

        public void RemoveAllAssociationChanges(string associationName)
        {
            CheckWritable();
            _entries.RemoveAll(it => it.AssociationName == associationName);
        }

        /// <summary>
        /// Unlike ReportChange, this appends without merging, so pairs already present can end up
        /// listed twice.
        /// </summary>
        public void CopyFrom(IEnumerable<DirtyAssociation> source)
        {
            CheckWritable();
            // ToList snapshots the source before anything is appended, so a source that enumerates
            // this same collection is not read while it changes.
            if (source != null)
                _entries.AddRange(source.ToList());
        }

        /// <summary>
        /// Freezing is one-way: nothing here clears the flag again.
        /// </summary>
        public void MakeReadOnly()
        {
            _isReadOnly = true;
        }

        private void CheckWritable()
        {
            if (_isReadOnly)
                throw new InvalidOperationException("The association changes are read-only.");
        }

        public IEnumerator<DirtyAssociation> GetEnumerator()
        {
            // This enumerates the live list, so calling a mutator during enumeration makes the
            // List enumerator throw.
            return _entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The changed links of an entity of type T.
    /// </summary>
    [Serializable]
    public class DirtyAssociationCollection<T> : DirtyAssociationCollection where T : class, IDirtySupport
    {
        public DirtyAssociationCollection(T associatedObject)
            : base(associatedObject)
        {
        }

        /// <summary>
        /// The base property is set only in the constructor, and this class passes it a T, so the
        /// cast holds.
        /// </summary>
        public new T AssociatedObject { get { return (T)base.AssociatedObject; } }
    }
}
