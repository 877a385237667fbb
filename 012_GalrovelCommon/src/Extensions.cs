using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Galrovel.Common
{
    /// <summary>
    /// Extension methods the library's classes call.
    /// </summary>
    public static class Extensions
    {
        /// <summary>True for null or "".</summary>
        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static string F(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static bool HasAttribute<T>(this MemberInfo member) where T : Attribute
        {
            return member.IsDefined(typeof(T), true);
        }

        /// <summary>True when type or one of its base types is a closed form of the open generic type genericTypeDefinition.</summary>
        public static bool IsAClosedTypeOf(this Type type, Type genericTypeDefinition)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t.IsGenericType && !t.ContainsGenericParameters && t.GetGenericTypeDefinition() == genericTypeDefinition)
                    return true;
            return false;
        }

        /// <summary>The text after the first marker; empty when the marker is absent.</summary>
        public static string SubstringAfter(this string value, string marker)
        {
            var i = value.IndexOf(marker, StringComparison.Ordinal);
            return i < 0 ? string.Empty : value.Substring(i + marker.Length);
        }

        /// <summary>The text before the first marker; the whole text when the marker is absent.</summary>
        public static string SubstringBefore(this string value, string marker)
        {
            var i = value.IndexOf(marker, StringComparison.Ordinal);
            return i < 0 ? value : value.Substring(0, i);
        }

        public static int RemoveAllFast<T>(this List<T> list, Predicate<T> match)
        {
            return list.RemoveAll(match);
        }

        public static void RaiseEvent<T>(this EventHandler<T> handler, object sender, T e) where T : EventArgs
        {
            if (handler != null)
                handler(sender, e);
        }

        /// <summary>Raises the event on the thread of the first open form, or here when there is none.</summary>
        public static void RaiseEventOnUIThread<T>(this EventHandler<T> handler, object sender, T e) where T : EventArgs
        {
            if (handler == null)
                return;
            var form = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (form != null && form.IsHandleCreated && form.InvokeRequired)
                form.BeginInvoke(handler, sender, e);
            else
                handler(sender, e);
        }

        public static void AddUnique<T>(this IList<T> list, T item)
        {
            if (!list.Contains(item))
                list.Add(item);
        }

        public static void AddRangeUnique<T>(this IList<T> list, IEnumerable<T> items)
        {
            foreach (var item in items)
                list.AddUnique(item);
        }

        public static void CopyTo(this Stream source, Stream destination, byte[] buffer)
        {
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                destination.Write(buffer, 0, read);
        }

        public static bool Contains<T>(this IEnumerable<T> source, T value, Func<T, T, bool> equals)
        {
            return source.Any(item => equals(item, value));
        }

        /// <summary>
        /// Builds a node per item and hangs each under the node of the item whose key is its parent key;
        /// returns the nodes whose parent is not in the list.
        /// </summary>
        public static IEnumerable<TNode> ToHierarchy<T, TNode, TKey>(this IEnumerable<T> items, Func<T, TNode> create,
            Func<T, TKey> key, Func<T, TKey> parentKey, Action<TNode, TNode> addChild)
        {
            var list = items.ToList();
            var nodes = list.ToDictionary(key, create);
            var roots = new List<TNode>();
            foreach (var item in list)
            {
                TNode parent;
                var parentValue = parentKey(item);
                if (parentValue != null && nodes.TryGetValue(parentValue, out parent))
                    addChild(parent, nodes[key(item)]);
                else
                    roots.Add(nodes[key(item)]);
            }
            return roots;
        }
    }
}
