/*
 * Implements a LINQ query provider whose queries start from placeholder parameters instead of
 * data. GetIQueryable records a source (parameter, merge option, includes) in a dictionary shared
 * under one lock and returns a Query<T> around that parameter, and LINQ operators extend it
 * through CreateQuery. Only when a query is enumerated or a single value is asked for does Execute
 * run the filterers in list order. SourceBinder then replaces each registered parameter with an
 * ObjectQuery on the context that ContextForQuery returns, and the bound expression goes to that
 * query's provider.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Expressions;
using DataToBusinessSynthesizer;

namespace QueryManagerCacheAndNotification
{
    /// <summary>
    /// The queries of a query manager start at a parameter named "c" of type IQueryable&lt;T&gt;, one
    /// per source. Before a query runs, the filterers rewrite its expression, and each source parameter
    /// is then replaced by the context's ObjectQuery for T (with its includes and merge option), so the
    /// query runs as LINQ to Entities.
    /// </summary>
    public abstract partial class BaseQueryManager : IQueryProvider
    {
        /// <summary>
        /// A query source: the parameter that stands for it in expressions, the merge option of its
        /// rows and the navigation paths loaded with them.
        /// </summary>
        public class BaseParameterExpressionAndMergeOption
        {
            public ParameterExpression BaseParameterExpression { get; set; }
            public MergeOption MergeOption { get; set; }
            public string[] Includes { get; set; }
        }

        /// <summary>
        /// Maps each registered parameter to its source, looked up when the query runs rather than
        /// when it is built, so a parameter missing here stays unbound and re-registering a
        /// parameter changes the queries already built on it.
        /// </summary>
        private readonly Dictionary<ParameterExpression, BaseParameterExpressionAndMergeOption> _sources =
            new Dictionary<ParameterExpression, BaseParameterExpressionAndMergeOption>();
        /// <summary>
        /// One source for each element type for the parameterless overload, so repeated calls for
        /// the same T share one parameter; it is guarded by the lock on _sources.
        /// </summary>
        private readonly Dictionary<Type, BaseParameterExpressionAndMergeOption> _plainSources =
            new Dictionary<Type, BaseParameterExpressionAndMergeOption>();
        /// <summary>
        /// Applied in list order to every expression before its sources are bound, so they see the
        /// "c" parameters and not ObjectQuery constants.
        /// </summary>
        protected readonly List<ExpressionVisitor> Filterers = new List<ExpressionVisitor>();

        /// <summary>
        /// The context a query runs on.
        /// </summary>
        protected abstract ObjectContextAware ContextForQuery();

        public IQueryable<T> GetIQueryable<T>() where T : class
        {
            BaseParameterExpressionAndMergeOption source;
            lock (_sources)
                if (!_plainSources.TryGetValue(typeof(T), out source))
                    _plainSources[typeof(T)] = source = new BaseParameterExpressionAndMergeOption { MergeOption = MergeOption.AppendOnly };
            return GetIQueryable<T>(source);
        }

        public IQueryable<T> GetIQueryable<T>(params string[] includes) where T : class
        {
            return GetIQueryable<T>(MergeOption.AppendOnly, includes);
        }

        public IQueryable<T> GetIQueryable<T>(MergeOption mergeOption, params string[] includes) where T : class
        {
            // A new source object on each call, so each call gets its own parameter even for the
            // same T.
            return GetIQueryable<T>(new BaseParameterExpressionAndMergeOption { MergeOption = mergeOption, Includes = includes });
        }

        public IQueryable<T> GetIQueryable<T>(BaseParameterExpressionAndMergeOption baseParameterExpressionAndMergeOption) where T : class
        {
            lock (_sources)
            {
                // A caller's source that already has a parameter keeps it, and its entry is
                // overwritten with this object.
                if (baseParameterExpressionAndMergeOption.BaseParameterExpression == null)
                    baseParameterExpressionAndMergeOption.BaseParameterExpression = Expression.Parameter(typeof(IQueryable<T>), "c");
                _sources[baseParameterExpressionAndMergeOption.BaseParameterExpression] = baseParameterExpressionAndMergeOption;
            }
            return new Query<T>(this, baseParameterExpressionAndMergeOption.BaseParameterExpression);
        }

        public Type GetTypeFromObjectContextAssembly(string typeName)
        {
            var contextType = ContextForQuery().GetType();
            // Looks in the context type's assembly and namespace. For example, context Ns.Ctx and
            // "Order" give "Ns.Order"; with throwOnError true an unknown name throws instead of
            // returning null.
            return contextType.Assembly.GetType(contextType.Namespace + "." + typeName, true);
        }

        /// <summary>
        /// The entity set of the entity's type (or of its nearest mapped base type) in the default container.
        /// </summary>
        protected static string EntitySetName(ObjectContext context, object entity)
        {
            var container = context.MetadataWorkspace.GetEntityContainer(context.DefaultContainerName, DataSpace.CSpace);
            // Walks from the runtime type up to object and compares type names only, not
            // namespaces. A Manager deriving from Employee, with only an Employee set, misses on
            // Manager and then matches on Employee.
            for (var type = entity.GetType(); type != null; type = type.BaseType)
            {
                var set = container.BaseEntitySets.FirstOrDefault(o => o.ElementType.Name == type.Name);
                if (set != null)
                    return set.Name;
            }
            throw new ArgumentException("No entity set holds " + entity.GetType().Name);
        }

        #region IQueryProvider

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return new Query<TElement>(this, expression);
        }

        public IQueryable CreateQuery(Expression expression)
        {
            // The element type comes from the expression's own type, such as IQueryable<Order>
            // giving Order.
            return (IQueryable)Activator.CreateInstance(typeof(Query<>).MakeGenericType(ElementType(expression.Type)), this, expression);
        }

        public TResult Execute<TResult>(Expression expression)
        {
            return (TResult)Execute(expression);
        }

        /// <summary>
        /// A sequence comes back as the LINQ to Entities query (run when enumerated), a single value
        /// (First, Count, ...) is computed at once.
        /// </summary>
        public object Execute(Expression expression)
        {
            IQueryProvider provider;
            var bound = Prepare(expression, out provider);
            // No registered source was found in the expression, so it is wrapped in an
            // EnumerableQuery and runs in memory.
            if (provider == null)
                provider = ((IQueryable)Activator.CreateInstance(typeof(EnumerableQuery<>).MakeGenericType(ElementType(bound.Type)), bound)).Provider;
            // A string is IEnumerable<char> but is a single value; every other sequence is
            // returned unrun, and anything else is computed now.
            if (bound.Type != typeof(string) && typeof(System.Collections.IEnumerable).IsAssignableFrom(bound.Type))
                return provider.CreateQuery(bound);
            return provider.Execute(bound);
        }

        #endregion

        private Expression Prepare(Expression expression, out IQueryProvider provider)
        {
            foreach (var filterer in Filterers)
                expression = filterer.Visit(expression);
            // A new binder for each run, with ContextForQuery called once, so all sources of one
            // query bind to the same context.
            var binder = new SourceBinder(this, ContextForQuery());
            expression = binder.Visit(expression);
            // The provider of the last source bound, or null when none was.
            provider = binder.Provider;
            return expression;
        }

        private static Type ElementType(Type sequenceType)
        {
            // Uses the type itself when it is IEnumerable<T>, otherwise the first such interface;
            // a type with none makes First throw.
            var enumerable = sequenceType.IsGenericType && sequenceType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? sequenceType
                : sequenceType.GetInterfaces().First(o => o.IsGenericType && o.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable.GetGenericArguments()[0];
        }

        private class SourceBinder : ExpressionVisitor
        {
            private readonly BaseQueryManager _owner;
            private readonly ObjectContext _context;
            public IQueryProvider Provider { get; private set; }

            public SourceBinder(BaseQueryManager owner, ObjectContext context)
            {
                _owner = owner;
                _context = context;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                BaseParameterExpressionAndMergeOption source;
                // Only the lookup is locked; lambda parameters and foreign parameters come back
                // unchanged.
                lock (_owner._sources)
                    if (!_owner._sources.TryGetValue(node, out source))
                        return node;
                var elementType = node.Type.GetGenericArguments()[0];
                // Source<T> is generic, so it is called through reflection with the element type
                // known only at run time.
                var query = (IQueryable)typeof(SourceBinder).GetMethod("Source", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                    .MakeGenericMethod(elementType).Invoke(null, new object[] { _context, source });
                Provider = query.Provider;
                // Returning the ObjectQuery's expression puts the whole tree under LINQ to
                // Entities.
                return query.Expression;
            }

            private static IQueryable Source<T>(ObjectContext context, BaseParameterExpressionAndMergeOption source) where T : class
            {
                ObjectQuery<T> query = context.CreateObjectSet<T>();
                query.MergeOption = source.MergeOption;
                // Null Includes counts as none; each path is chained in array order onto the query
                // returned by the previous Include.
                foreach (var include in source.Includes ?? new string[0])
                    query = query.Include(include);
                return query;
            }
        }

        /// <summary>
        /// Holds only the unbound expression, so each enumeration calls Execute again and filters
        /// and binds anew.
        /// </summary>
        private class Query<T> : IOrderedQueryable<T>
        {
            private readonly BaseQueryManager _provider;

            public Query(BaseQueryManager provider, Expression expression)
            {
                _provider = provider;
                Expression = expression;
            }

            public Expression Expression { get; private set; }
            public Type ElementType { get { return typeof(T); } }
            public IQueryProvider Provider { get { return _provider; } }

            public IEnumerator<T> GetEnumerator()
            {
                return ((IEnumerable<T>)_provider.Execute(Expression)).GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
