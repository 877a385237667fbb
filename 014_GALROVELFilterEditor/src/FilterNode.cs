using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GALROVEL.FilterEditor.Library.ConditionInfo;

namespace GALROVEL.FilterEditor
{
    /// <summary>
    /// A node of the filter tree: a group or a condition. A node holds its child nodes both in
    /// FilterNodes (in order) and as child controls stacked from the top.
    /// </summary>
    public abstract class FilterNode : UserControl
    {
        private readonly FilterNodeCollection _filterNodes = new FilterNodeCollection();
        private readonly Guid _filterKey = Guid.NewGuid();
        private int _depth;
        private IList<ConditionInfo> _conditionInfoCollection;

        /// <summary>
        /// Raised by RemoveFilter with the key of the node removed.
        /// </summary>
        public event RemovedFilterNode FilterNodeRemoved;

        public FilterNodeCollection FilterNodes
        {
            get { return _filterNodes; }
        }

        public Guid GetFilterKey
        {
            get { return _filterKey; }
        }

        protected virtual int Depth
        {
            get { return _depth; }
            set { _depth = value; }
        }

        /// <summary>
        /// The fields a condition can be built on. Each child gets its own copies (Clone drops the
        /// selected values), so two rows never share a chosen operator or value.
        /// </summary>
        internal virtual IList<ConditionInfo> ConditionInfoCollection
        {
            get { return _conditionInfoCollection; }
            set { _conditionInfoCollection = value; }
        }

        public abstract StringBuilder BuildCondition(StringBuilder sb, PreviewMode mode);

        public abstract StringBuilder BuildXmlCondition(StringBuilder sb);

        protected void AddFilter(FilterNode child, FilterGroup parent)
        {
            parent.FilterNodes.Add(child);
            child.Depth = parent.Depth + 1;
            if (parent.ConditionInfoCollection != null)
                child.ConditionInfoCollection = parent.ConditionInfoCollection.Select(o => (ConditionInfo)o.Clone()).ToList();
            parent.Controls.Add(child);
            // Top-docked controls stack in reverse order, so the new node is moved to the front to
            // appear below its elder siblings.
            child.BringToFront();
        }

        protected void RemoveFilter(FilterNode node)
        {
            var handler = node.FilterNodeRemoved;
            if (handler != null) handler(node, node.GetFilterKey);
            if (node.Parent != null) node.Parent.Controls.Remove(node);
            node.Dispose();
        }

        /// <summary>
        /// Removes every child node, groups included.
        /// </summary>
        public void RemoveAllConditions()
        {
            foreach (var node in FilterNodes.ToArray())
            {
                Controls.Remove(node);
                node.Dispose();
            }
            FilterNodes.Clear();
        }
    }
}
