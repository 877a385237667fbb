using System.Collections;
using System.Collections.Generic;

namespace GALROVEL.Utility.Collections
{
    /// <summary>
    /// Lets an enumerator stand where a sequence is expected (foreach, LINQ): it hands out the
    /// enumerator it was given, so it can be walked once.
    /// </summary>
    public class EnumeratorHost<T> : IEnumerable<T>
    {
        private readonly IEnumerator<T> _enumerator;

        public EnumeratorHost(IEnumerator<T> enumerator)
        {
            _enumerator = enumerator;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _enumerator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _enumerator;
        }
    }
}
