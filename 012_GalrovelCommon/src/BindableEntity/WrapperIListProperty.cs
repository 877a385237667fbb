/*
 * Presents a list owned by some object as an IList<TItem> of its own, forwarding each member to
 * the list that the getter delegate returns for the stored object. The getter runs again on every
 * call, so if the object's property is replaced, the wrapper follows the new list instead of
 * keeping the old one. It also implements ITypedList so Windows Forms data binding can find item
 * properties and a list name. GetCurrentValue hands out the current list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galrovel.Common.BindableEntity
{
    [Serializable]
    class WrapperIListProperty<TObject, TItem> : IList<TItem>, System.ComponentModel.ITypedList, IPropertyWrapperByDelegate
    {
        TObject _obj;
        /// <summary>
        /// Invoked afresh on each member access; no list reference is cached between calls.
        /// </summary>
        Func<TObject, IList<TItem>> _get;

        public WrapperIListProperty(Func<TObject, IList<TItem>> propertyGetter, TObject obj)
        {
            _get = propertyGetter;
            _obj = obj;
        }



        #region IList<TItem> Members

        public int IndexOf(TItem item)
        {
            return _get(_obj).IndexOf(item);
        }

        public void Insert(int index, TItem item)
        {
            _get(_obj).Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _get(_obj).RemoveAt(index);
        }

        public TItem this[int index]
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

        #region ICollection<TItem> Members

        public void Add(TItem item)
        {
            _get(_obj).Add(item);
        }

        public void Clear()
        {
            _get(_obj).Clear();
        }

        public bool Contains(TItem item)
        {
            return _get(_obj).Contains(item);
        }

        public void CopyTo(TItem[] array, int arrayIndex)
        {
            _get(_obj).CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _get(_obj).Count; }
        }

        public bool IsReadOnly
        {
            get { return _get(_obj).IsReadOnly; }
        }

        public bool Remove(TItem item)
        {
            return _get(_obj).Remove(item);
        }

        #endregion

        #region IEnumerable<TItem> Members

        public IEnumerator<TItem> GetEnumerator()
        {
            // The enumerator comes from the list returned at this moment, so replacing the
            // property later does not change an enumeration already in progress.
            return _get(_obj).GetEnumerator();
        }

        #endregion
        
        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)_get(_obj)).GetEnumerator();
        }

        #endregion

        #region IPropertyWrapperByDelegate Members

        /// <summary>
        /// Returns the list instance the getter yields, so changes made through it go straight to
        /// the owning object's list.
        /// </summary>
        public object GetCurrentValue()
        {
            return _get(_obj);
        }

        #endregion

        #region ITypedList Members

        public System.ComponentModel.PropertyDescriptorCollection GetItemProperties(System.ComponentModel.PropertyDescriptor[] listAccessors)
        {
            // ListBindingHelper derives the descriptors from the current list's items, with
            // listAccessors selecting a nested list when given.
            return System.Windows.Forms.ListBindingHelper.GetListItemProperties(_get(_obj), listAccessors);
        }

        public string GetListName(System.ComponentModel.PropertyDescriptor[] listAccessors)
        {
            var objList = _get(_obj);
            // When the underlying list names itself through ITypedList, that name is used;
            // otherwise its runtime type name is used, e.g. "List`1" for a List<TItem>.
            var ParentTypedList = objList as System.ComponentModel.ITypedList;
            if(ParentTypedList != null)
                return  ParentTypedList.GetListName(listAccessors);
            else
            {
                return objList.GetType().Name;
            }  
        }

        #endregion
    }
}
