/*
 * Turns condition XML strings into objects, walks each target's nested groups recursively and
 * returns the distinct values of every condition found, converted to TValue. It returns null when
 * conversion yields nothing or any target lacks a group.
 */
using GALROVEL.FilterEditor.Library.ConditionInfo;
using GALROVEL.SearchEngine.Library;
using System;
using System.Linq;

namespace GALROVEL.FilterEditor.Library
{
    public class XmlHelper
    {
        delegate Func<TData, TResult> Recursive<TData, TResult>(Recursive<TData, TResult> r);

        /// <summary>
        /// Fixed-point combinator: self-application r(r) hands f a reference to itself, so an
        /// anonymous lambda can recurse.
        /// </summary>
        static Func<TData, TResult> Y<TData, TResult>(Func<Func<TData, TResult>, Func<TData, TResult>> f)
        {
            Recursive<TData, TResult> result = null;

            result = r => (data => f(r(r))(data));

            return result(result);
        }

        public static TValue[] GetAllValues<TValue>(string[] xml)
        {
            var targets = ConditionXmlHelper.ConvertToObject(xml);
            if (targets == null || targets.Any(o => o.Group == null) == true) { return null; }

            // Items that are Groups recurse; any other item is read as a GroupCondition and its
            // values converted. A group with null Items yields an empty array.
            Func<Group, TValue[]> valueFinder = Y<Group, TValue[]>(f => g => g.Items == null ? new TValue[0] : g.Items.Select(o => new { o, grp = o as Group }).
                                                                     Select(a => new { a, gc = a.o as GroupCondition }).SelectMany(a => a.a.grp == null ?
                                                                     a.gc.Values.Select(p => TypeHelper.GetObject<TValue>(p.Value)) :
                                                                     f(a.a.grp), (a, b) => b).ToArray()); 

            // Distinct uses TValue's default equality.
            return targets.
                    SelectMany(o => valueFinder(o.Group), (o, g) => g).
                    Distinct().ToArray();
        }
    }
}
