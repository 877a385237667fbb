using System;
using System.Collections;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Expressions;
using DataToBusinessSynthesizer;

namespace QueryManagerCacheAndNotification
{
    /// <summary>
    /// Queries and changes through one context, which the query manager owns and disposes. Every
    /// query expression passes through the registered filterers, in the order they were registered,
    /// before it runs.
    /// </summary>
    public partial class QueryManager : BaseQueryManager, IQueryManager, IDisposable
    {
        private readonly ObjectContextAware _context;

        public QueryManager(ObjectContextAware objectContextAware)
        {
            _context = objectContextAware;
        }

        protected override ObjectContextAware ContextForQuery()
        {
            return _context;
        }

        public void RegisterQueryFilterer(ExpressionVisitor filterer)
        {
            Filterers.Add(filterer);
        }

        public bool DontSendNotify
        {
            get { return _context.DontSendNotify; }
            set { _context.DontSendNotify = value; }
        }

        public void SendNotifyNow()
        {
            _context.SendNotifyNow();
        }

        public void Add(object addedObject)
        {
            _context.AddObject(EntitySetName(_context, addedObject), addedObject);
        }

        /// <summary>
        /// An entity this context does not track is attached first, so it is deleted by its key.
        /// </summary>
        public void Delete(object deletedObject)
        {
            ObjectStateEntry entry;
            if (!_context.ObjectStateManager.TryGetObjectStateEntry(deletedObject, out entry))
                _context.AttachTo(EntitySetName(_context, deletedObject), deletedObject);
            _context.DeleteObject(deletedObject);
        }

        public int SaveChanges()
        {
            return _context.SaveChanges();
        }

        /// <summary>
        /// Runs command text on the store; the values are its parameters @p0, @p1, ...
        /// </summary>
        public int ExecuteNonQuery(string text, object[] parameters)
        {
            return _context.ExecuteStoreCommand(text, parameters);
        }

        /// <summary>
        /// Runs a function import of the context by its name (the method of that name), with the
        /// values as its arguments in order. Type receives the row type.
        /// </summary>
        public IEnumerable ExecuteStoredQuery(string text, object[] parameters, out Type type)
        {
            var name = text.Split('.').Last().Trim('[', ']', ' ');
            var method = _context.GetType().GetMethods().FirstOrDefault(o =>
                o.Name == name && o.GetParameters().Length == parameters.Length &&
                o.ReturnType.IsGenericType && o.ReturnType.GetGenericTypeDefinition() == typeof(ObjectResult<>));
            if (method == null)
                throw new NotSupportedException("No function import named " + name);
            type = method.ReturnType.GetGenericArguments()[0];
            var arguments = method.GetParameters().Select((o, i) => parameters[i] == null || parameters[i] is DBNull
                ? null
                : Convert.ChangeType(parameters[i], Nullable.GetUnderlyingType(o.ParameterType) ?? o.ParameterType)).ToArray();
            return (IEnumerable)method.Invoke(_context, arguments);
        }

        public void Dispose()
        {
            _context.Dispose();
        }
    }
}
