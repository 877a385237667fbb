namespace Galrovel.Common.Validation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Microsoft.CSharp;

    using Galrovel.Common.DynamicExpression;

    using System.Linq.Expressions;
    using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;
    using Microsoft.Practices.EnterpriseLibrary.Validation;

    /// <summary>
    /// Caches generated functions at run time and supports compilation of expressions on the fly.
    /// </summary>
    internal static class FunctionCache
    {
        /// <summary>
        /// The list containig cached items.
        /// </summary>
        private static List<KeyValuePair<ExpressionBundle, Func<object, bool>>> cachedItems
            =
            new List<KeyValuePair<ExpressionBundle, Func<object, bool>>>();

        #region Public Methods and Operators

        /// <summary>
        /// Pops a the cached function with specified expression and parameter type.
        /// </summary>
        /// <param name="expression">
        /// The expression.
        /// </param>
        /// <param name="parameterType">
        /// The parameter type.
        /// </param>
        /// <returns>
        /// A <see cref="System.Func{T, TResult}"/> instance.
        /// </returns>
        public static Func<object, bool> GetFunction(string expression, Type parameterType, string[] extraUsings, string[] extraReferences)
        {
            // Two lists count as equal when both are null, or when the first has no trimmed entry
            // missing from the second; extra entries in the second are not checked, and order is
            // ignored.
            Func<IEnumerable<string>, IEnumerable<string>, bool> isEqual =
                (s1, s2) => !(s1 != null && s2 == null ||
                s1 == null && s2 != null ||
                s1 != null && s2 != null && s1.Select(p => p.Trim()).Except(s2.Select(p => p.Trim())).Any());

            // Lookup and compile happen under one lock so two callers cannot compile the same
            // expression twice, though compilation blocks all other lookups.
            lock (cachedItems)
            {
                // Linear scan; the cache never evicts, so its size grows with every distinct
                // expression.
                foreach (var item in cachedItems)
                    if (expression.Trim() == item.Key.Expression.Trim() &&
                        isEqual(extraUsings, item.Key.ExtraUsings) &&
                        isEqual(extraReferences, item.Key.ExtraReferences))
                    {
                        // The cache key excludes parameterType, so the same expression text reuses
                        // the first compiled function whatever the parameter type.
                        return item.Value;
                    }

                var bundle = new ExpressionBundle() { Expression = expression, ExtraReferences = extraReferences, ExtraUsings = extraUsings };

                var functionType = typeof(Function<,>).MakeGenericType(typeof(bool), parameterType);
                // The parameter is named "o", matching the o[index] text produced by the
                // validator.
                var function = Activator.CreateInstance(functionType, expression, "o", false, extraUsings, extraReferences);

                // Eval is called through reflection on each call, so failures arrive wrapped in
                // TargetInvocationException.
                Func<object, bool> result = o => (bool)functionType.GetMethod("Eval").Invoke(function, new object[] { o });
                cachedItems.Add(new KeyValuePair<ExpressionBundle, Func<object, bool>>(bundle, result));
                return result;
           }
        }

        #endregion

        /// <summary>
        /// Represents an expression's information.
        /// </summary>
        struct ExpressionBundle
        {
            public string Expression;
            public string[] ExtraUsings;
            public string[] ExtraReferences;
        }
    }
}
