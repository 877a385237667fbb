/*
 * Wraps arbitrary sequences as bindable list views, decides whether items take part in
 * dirty-association handling, and marshals delegate calls onto a form's thread. The ToView
 * overloads reuse an existing wrapper or copy non-list sequences into a list before wrapping.
 * TryBeginInvoke lazily caches the first open form as its synchronizing object. It runs the
 * delegate synchronously when no usable form exists or no marshalling is required.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Galrovel.Common.BindableEntity
{
    public static class Utils
    {
        /// <summary>
        /// Cached from the first open form once its handle exists, and cleared when that form is
        /// disposed or loses its handle.
        /// </summary>
        private static ISynchronizeInvoke _syncObject;

        public static IBindingListView ToView<T>(this IEnumerable collection)
        {
            // Returns the same wrapper rather than nesting one wrapper inside another.
            if (collection is WrapperIList) return (IBindingListView)collection;
            var list = collection as IList;
            if (list == null)
            {
                // An ICollection is copied through the ArrayList constructor; any other sequence
                // is enumerated once, item by item.
                var c = collection as ICollection;
                if (c != null) list = new ArrayList(c);
                else
                {
                    list = new ArrayList();
                    foreach (object item in collection)
                        list.Add(item);
                }
            }
            return new WrapperIList(list, null, null, true, null);
        }

        public static IBindingListView<T> ToView<T>(this IEnumerable<T> collection)
        {
            if (collection is WrapperIList<T>) return (IBindingListView<T>)collection;
            // Lists are passed as they are; other sequences are first copied with ToList.
            return new WrapperIList<T>(collection as IList<T> ?? collection.ToList());
        }

        internal static bool ShouldProcessDirtyAssociation(object item)
        {
            return ShouldProcessDirtyAssociation(item.GetType()) || item is IDirtySupport;
        }

        internal static bool ShouldProcessDirtyAssociation(Type type)
        {
            return type.HasAttribute<AssociatableTypeAttribute>() || typeof(IDirtySupport).IsAssignableFrom(type);
        }

        internal static void TryBeginInvoke(Delegate del, params object[] parameters)
        {
            var cachedForm = _syncObject as Control;
            // A disposed or handle-less form cannot marshal calls, so the cache is dropped and
            // re-resolved below.
            if (cachedForm != null && (cachedForm.IsDisposed || !cachedForm.IsHandleCreated)) _syncObject = null;
            if (_syncObject == null && Application.OpenForms.Count > 0)
            {
                var mainForm = Application.OpenForms[0];
                // A form without a handle is not cached, so the delegate then runs synchronously
                // on the calling thread.
                if (mainForm.IsHandleCreated) _syncObject = mainForm;
            }
            if (_syncObject != null && _syncObject.InvokeRequired)
            {
                try
                {
                    _syncObject.BeginInvoke(del, parameters);
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException err)
                {
                    // Only handle-related messages fall through to a direct call; other
                    // InvalidOperationExceptions propagate, and ObjectDisposedException drops the
                    // call silently.
                    if (err.Message.IndexOf("handle", StringComparison.OrdinalIgnoreCase) == -1) throw;
                    //In some cases ISynchronizeInvoke.InvokeRequired property is returning incorrect value. In this case, we have to re-invoke the event
                    del.DynamicInvoke(parameters);
                }
            }
            else del.DynamicInvoke(parameters);
        }
    }
}
