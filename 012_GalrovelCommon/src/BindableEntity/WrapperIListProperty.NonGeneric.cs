using System;
using System.Collections;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq.Expressions;

namespace Galrovel.Common.BindableEntity
{
    /// <summary>
    /// Presents the IList held in a property of another object as a list of its own. Every member
    /// calls the getter delegate again and forwards to the list it returns, so nothing is cached
    /// and a new list placed in that property is seen at once. ITypedList support lets data binding
    /// ask for the item properties and the list name of whatever list is current.
    /// </summary>
    [Serializable]
    internal class WrapperIListProperty<TObject> : IList, ITypedList, IPropertyWrapperByDelegate
    {
        private TObject _obj;

        /// <summary>
        /// Called on every member access rather than once, which keeps the wrapper in step with the
        /// property's current value.
        /// </summary>
        private Func<TObject, IList> _get;

        public WrapperIListProperty(Func<TObject,IList> propertyGetter,TObject obj)
        {
            _get = propertyGetter;
            _obj = obj;
        }

        #region IList Members

        public int Add(object value)
        {
            return _get(_obj).Add(value);
        }

        public void Clear()
        {
            _get(_obj).Clear();
        }

        public bool Contains(object value)
        {
            return _get(_obj).Contains(value);
        }

        public int IndexOf(object value)
        {
            return _get(_obj).IndexOf(value);
        }

        public void Insert(int index, object value)
        {
            _get(_obj).Insert(index,value);
        }

        public bool IsFixedSize
        {
            get { return _get(_obj).IsFixedSize; }
        }

        public bool IsReadOnly
        {
            get { return _get(_obj).IsReadOnly; }
        }

        public void Remove(object value)
        {
            _get(_obj).Remove(value);
        }

        public void RemoveAt(int index)
        {
            _get(_obj).RemoveAt(index);
        }

        public object this[int index]
        {
            get
            {
                return _get(_obj)[index];
            }
            set
            {
                _get(_obj)[index] = value;
            }
        }

        #endregion

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            _get(_obj).CopyTo(array, index);
        }

        public int Count
        {
            get { return _get(_obj).Count; }
        }

        public bool IsSynchronized
        {
            get { return _get(_obj).IsSynchronized; }
        }

        public object SyncRoot
        {
            get { return _get(_obj).SyncRoot; }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return _get(_obj).GetEnumerator();
        }

        #endregion

        #region IPropertyWrapper Members

        /// <summary>
        /// Returns the underlying list itself, not this wrapper.
        /// </summary>
        public object GetCurrentValue()
        {
            return _get(_obj);
        }

        #endregion

        #region ITypedList Members

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            // Item properties come from the current list, so binding columns follow its element
            // type.
            return ListBindingHelper.GetListItemProperties(_get(_obj), listAccessors);
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            var value = _get(_obj);
            var asTypedList = value as ITypedList;
            if (asTypedList != null)
                return asTypedList.GetListName(listAccessors);
            // When the list does not name itself, the type name is used; for a List<Customer> this
            // gives "List`1".
            return value.GetType().Name;
        }

        #endregion
    }
}
