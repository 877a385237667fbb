using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace GALROVEL.Utility.Collections
{
    /// <summary>
    /// A list bound to a query: it loads the query's rows a page at a time in the order its
    /// DisplayInfos give, and takes single changes (Add, Remove, Replace) matched by the key
    /// properties of its rows. Items of another type go through TypeConvertor, which gives the row
    /// to show or null. Changes are raised on the calling thread.
    /// </summary>
    public class EnhancedObservable<T> : IEnumerable<T>, INotifyCollectionChanged, INotifyPropertyChanged, IDisposable,
        IEnhancedObservable, IFilterable, IDisplayInfoProvider
    {
        private const int PageSize = 100;
        private readonly IQueryable<T> _source;
        private readonly PropertyInfo[] _keyProps;
        private readonly bool _showOnlyFromUi;
        private readonly List<T> _items = new List<T>();
        private LambdaExpression _filter;
        private int _totalCount;

        /// <param name="showOnlyFromUi">True: a new row is inserted only when this UI saved it (the
        /// item is an entity its context tracks, with an EntityKey); a row notified with its key
        /// alone waits for a load (Refresh, Expand), while changes and removals still apply.</param>
        public EnhancedObservable(IQueryable<T> source, PropertyInfo[] keyProps, DisplayInfo[] infos, bool showOnlyFromUi)
        {
            _source = source;
            _keyProps = keyProps;
            DisplayInfos = infos;
            _showOnlyFromUi = showOnlyFromUi;
            Load(0, PageSize);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public DisplayInfo[] DisplayInfos { get; private set; }

        /// <summary>Turns an item of another type (or a row to check) into the row to show, or null.</summary>
        public Func<object, Type, object> TypeConvertor { get; set; }

        /// <summary>The number of rows the query holds (not only those loaded).</summary>
        public int TotalCount
        {
            get { return _totalCount; }
            private set
            {
                _totalCount = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TotalCount"));
            }
        }

        private IQueryable<T> Query()
        {
            IQueryable<T> query = _source;
            if (_filter != null)
                query = query.Where((Expression<Func<T, bool>>)_filter);
            return query;
        }

        /// <summary>
        /// The sort keys of the DisplayInfos by their Position; pages need an order, so without
        /// one the rows go by their key.
        /// </summary>
        private IQueryable<T> Ordered(IQueryable<T> query)
        {
            bool first = true;
            foreach (var info in DisplayInfos.Where(o => o.OrderByInfos != null).OrderBy(o => o.OrderByInfos.Position))
            {
                query = OrderStep(query, info.DataMember.Split('.'), first, info.OrderByInfos.AscOrDesc);
                first = false;
            }
            if (first)
            {
                foreach (var key in _keyProps)
                {
                    query = OrderStep(query, new[] { key.Name }, first, true);
                    first = false;
                }
            }
            return query;
        }

        private static IQueryable<T> OrderStep(IQueryable<T> query, string[] memberPath, bool first, bool ascending)
        {
            var parameter = Expression.Parameter(typeof(T), "o");
            Expression body = parameter;
            foreach (var member in memberPath)
                body = Expression.Property(body, member);
            string method = (first ? "OrderBy" : "ThenBy") + (ascending ? "" : "Descending");
            return (IQueryable<T>)typeof(Queryable).GetMethods().Single(m => m.Name == method && m.GetParameters().Length == 2)
                .MakeGenericMethod(typeof(T), body.Type)
                .Invoke(null, new object[] { query, Expression.Lambda(body, parameter) });
        }

        private List<T> Load(int skip, int take)
        {
            var query = Query();
            int total = query.Count();
            var rows = Ordered(query).Skip(skip).Take(take).AsEnumerable().Where(o => IndexOfKey(o) == -1).ToList();
            lock (_items)
                _items.AddRange(rows);
            TotalCount = total;
            return rows;
        }

        private Expression<Func<T, bool>> KeyEquals(object item)
        {
            var parameter = Expression.Parameter(typeof(T), "o");
            Expression body = null;
            foreach (var key in _keyProps)
            {
                var equal = Expression.Equal(Expression.Property(parameter, key), Expression.Constant(key.GetValue(item, null), key.PropertyType));
                body = body == null ? equal : Expression.AndAlso(body, equal);
            }
            return Expression.Lambda<Func<T, bool>>(body, parameter);
        }

        private int IndexOfKey(object item)
        {
            lock (_items)
                return _items.FindIndex(o => _keyProps.All(k => Equals(k.GetValue(o, null), k.GetValue(item, null))));
        }

        private T Convert(object item)
        {
            object row = TypeConvertor != null ? TypeConvertor(item, typeof(T)) : item;
            return row is T ? (T)row : default(T);
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        /// <summary>
        /// A row of the list's type (possibly only its key set) is read again from the query; an
        /// item of another type goes through TypeConvertor.
        /// </summary>
        public void Add(object item)
        {
            T row = item is T ? Query().Where(KeyEquals(item)).FirstOrDefault() : Convert(item);
            if (row == null || IndexOfKey(row) != -1)
                return;
            TotalCount = TotalCount + 1;
            if (_showOnlyFromUi && item.GetType().GetProperty("EntityKey")?.GetValue(item, null) == null)
                return;
            lock (_items)
                _items.Add(row);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<T> { row }));
        }

        public void Remove(object item)
        {
            object keyed = item is T ? item : Convert(item);
            if (keyed == null)
                return;
            int index = IndexOfKey(keyed);
            if (index == -1)
                return;
            T old;
            lock (_items)
            {
                old = _items[index];
                _items.RemoveAt(index);
            }
            TotalCount = TotalCount - 1;
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, old, index));
        }

        /// <summary>
        /// The row with oldItem's key gives way to newItem; when TypeConvertor refuses newItem the
        /// row is removed.
        /// </summary>
        public void Replace(object oldItem, object newItem)
        {
            object keyed = oldItem is T ? oldItem : Convert(oldItem);
            int index = keyed == null ? -1 : IndexOfKey(keyed);
            if (index == -1)
                return;
            T row = Convert(newItem);
            if (row == null)
            {
                Remove(keyed);
                return;
            }
            T old;
            lock (_items)
            {
                old = _items[index];
                _items[index] = row;
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, row, old, index));
        }

        /// <summary>Reads again as many rows as are loaded, in the current order and filter.</summary>
        public void Refresh()
        {
            int count;
            lock (_items)
            {
                count = Math.Max(_items.Count, PageSize);
                _items.Clear();
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            var rows = Load(0, count);
            if (rows.Count > 0)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, rows));
        }

        /// <summary>
        /// Reads as many rows as are shown and a page more from the start, and adds those not shown:
        /// rows added or removed since the last load move the others, so an offset would repeat
        /// some and skip others.
        /// </summary>
        public void Expand()
        {
            int count;
            lock (_items)
                count = _items.Count;
            var rows = Load(0, count + PageSize);
            if (rows.Count > 0)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, rows));
        }

        public void ApplyFilter(LambdaExpression filter)
        {
            _filter = filter;
            Refresh();
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (_items)
                return _items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            CollectionChanged = null;
            PropertyChanged = null;
        }
    }
}
