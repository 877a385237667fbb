/*
 * Holds a filter tree in memory without any UI, where each group keeps its own conditions and
 * nested groups. Callers build the tree by calling AddNewGroup and AddNewCondition and then
 * filling in the returned objects.
 */
using System.Collections.Generic;

namespace GALROVEL.FilterEditor
{
    public class NonUIFilterGroup : IFilterGroup
    {
        #region Members And Constructor

        /// <summary>
        /// A list for holding conditions in this group.
        /// </summary>
        private readonly List<IFilterCondition> _conditions;

        /// <summary>
        /// A list for holding nested groups.
        /// </summary>
        private readonly List<IFilterGroup> _groups;

        /// <summary>
        /// Initializes a new instance of the NonUIFilterGroup class.
        /// </summary>
        public NonUIFilterGroup()
        {
            _groups = new List<IFilterGroup>();
            _conditions = new List<IFilterCondition>();
        }
        #endregion

        #region Public Methods & Properties

        public bool IsReadOnly { get; set; }

        public string Operator { get; set; }

        /// <summary>
        /// Clears only this group's conditions, so nested groups and their conditions stay.
        /// </summary>
        public void RemoveAllConditions()
        {
            _conditions.Clear();
        }

        public IFilterGroup AddNewGroup()
        {
            var filterGroup = new NonUIFilterGroup();
            _groups.Add(filterGroup);
            return filterGroup;
        }

        public IFilterCondition AddNewCondition()
        {
            var filterCondition = new NonUIFilterCondition();
            _conditions.Add(filterCondition);
            return filterCondition;
        }

        /// <summary>
        /// Both properties return array snapshots, so items added later don't change a sequence
        /// already obtained, and callers can't add items through it.
        /// </summary>
        public IEnumerable<IFilterGroup> Groups => _groups.ToArray();

        public IEnumerable<IFilterCondition> Conditions => _conditions.ToArray();
        #endregion
    }
}
