using System;

namespace GALROVEL.Utility.Collections
{
    /// <summary>
    /// How one column of a bound list shows a member of its rows: the (dotted) member path, the
    /// header text, the width in characters and, when the list is ordered by it, its sort key.
    /// </summary>
    public class DisplayInfo
    {
        public class OrderByInfo
        {
            /// <summary>True for ascending.</summary>
            public bool AscOrDesc { get; set; }
            /// <summary>0 for the first sort key, 1 for the next, ...</summary>
            public int Position { get; set; }
        }

        public DisplayInfo(int width)
        {
            Width = width;
            Visible = true;
            Filterable = true;
            Orderable = true;
        }

        public string DataMember { get; set; }
        public string DisplayColumnText { get; set; }
        public Type Type { get; set; }
        public bool Visible { get; set; }
        public bool Filterable { get; set; }
        public bool Orderable { get; set; }
        /// <summary>The member whose change notification refreshes this column, when it is not DataMember itself.</summary>
        public string NotifiedMember { get; set; }
        public int Width { get; set; }
        public OrderByInfo OrderByInfos { get; set; }
    }

    public interface IDisplayInfoProvider
    {
        DisplayInfo[] DisplayInfos { get; }
    }

    /// <summary>A list that takes single changes, matched by the key of its rows, and reloads.</summary>
    public interface IEnhancedObservable
    {
        void Add(object item);
        void Remove(object item);
        void Replace(object oldItem, object newItem);
        void Refresh();
        /// <summary>Loads the next page of rows.</summary>
        void Expand();
    }

    public interface IFilterable
    {
        void ApplyFilter(System.Linq.Expressions.LambdaExpression filter);
    }
}
