namespace GALROVEL.Utility.Collections {
    using System;

    /// <summary>
    /// One sort key of an <see cref="OrderedFastList{T}"/>: the value taken from an item, ascending when AscOrDesc is true.
    /// </summary>
    public class Order<T> {
        public bool AscOrDesc { get; set; }

        public Func<T, object> Expression { get; set; }
    }
}
