using System;
using System.Collections;
using System.Collections.Generic;

namespace GALROVEL.Utility.Collections
{
    /// <summary>
    /// Passes an enumerator through and raises Disposed once it is disposed, so that whatever the
    /// enumeration needs (such as its object context) can live exactly as long.
    /// </summary>
    public class DisposableEnumeratorProxy<T> : IEnumerator<T>
    {
        private readonly IEnumerator<T> _inner;
        private bool _disposed;

        public DisposableEnumeratorProxy(IEnumerator<T> inner)
        {
            _inner = inner;
        }

        public event EventHandler Disposed;

        public T Current
        {
            get { return _inner.Current; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            return _inner.MoveNext();
        }

        public void Reset()
        {
            _inner.Reset();
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            _inner.Dispose();
            var handler = Disposed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
