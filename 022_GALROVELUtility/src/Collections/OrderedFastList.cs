namespace GALROVEL.Utility.Collections {
    using System.Collections.Generic;

    /// <summary>
    /// List kept sorted by its Orders, the first order first; an item goes after the items equal to it.
    /// </summary>
    public class OrderedFastList<T> : FastList<T> {
        public List<Order<T>> Orders { get; } = new List<Order<T>>();

        public new void Add(T item) {
            int index = Count;
            while (index > 0 && Compare(this[index - 1], item) > 0) {
                index--;
            }
            Insert(index, item);
        }

        private int Compare(T x, T y) {
            foreach (Order<T> order in Orders) {
                int result = Comparer<object>.Default.Compare(order.Expression(x), order.Expression(y));
                if (result != 0) {
                    return order.AscOrDesc ? result : -result;
                }
            }
            return 0;
        }
    }
}
