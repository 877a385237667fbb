using System;
using System.Collections;
using System.Data.Entity.Core.EntityClient;
using System.Linq;
using System.Linq.Expressions;
using BackupService.Data;
using BackupService.ExpressionFilterer;
using BackupService.Managers;
using DataServiceInterface;
using QueryManagerCacheAndNotification;

namespace DataService.Tests
{
    /// <summary>
    /// What 010's DataServiceQueryManagerProvider.GetNewQueryManager does, while that class cannot compile
    /// (it needs the agent manager): a QueryManager over the user's BackupSolutionEntities, registered with
    /// the synthesizer, reads filtered by the AuthorizationExpressionFilterer. The context's connection stays
    /// open for the session, so that SQLite runs a session's commands, and its transaction, on one connection.
    /// </summary>
    public class QueryManagerProvider : IQueryManagerProvider
    {
        private readonly DataToBusinessSynthesizer.DataToBusinessSynthesizer _synthesizer;
        private readonly AuthorizationManager _authorizationManager;

        public QueryManagerProvider(DataToBusinessSynthesizer.DataToBusinessSynthesizer synthesizer, AuthorizationManager authorizationManager)
        {
            _synthesizer = synthesizer;
            _authorizationManager = authorizationManager;
        }

        public IDataServiceQueryManager GetNewQueryManager(string user, string pass)
        {
            var context = new BackupSolutionEntities(new EntityConnection(Loop.ServerConnection), new ServiceUserIdentityProvider(user));
            context.Connection.Open();
            var queryManager = new QueryManager(context);
            _synthesizer.registerNewDataChangesBroker(context);
            queryManager.RegisterQueryFilterer(new AuthorizationExpressionFilterer(queryManager, _authorizationManager, context));
            return new Session(queryManager, user, pass) { DontSendNotify = true };
        }

        private class Session : IDataServiceQueryManager
        {
            private readonly QueryManager _queryManager;

            public Session(QueryManager queryManager, string user, string pass)
            {
                _queryManager = queryManager;
                User = user;
                Pass = pass;
            }

            public string User { get; }
            public string Pass { get; }
            public Guid? TransactionId { get; set; }
            public string UserImp { get; set; }
            public string PassImper { get; set; }
            public string Domain { get; set; }
            public bool RunWithImpersonation { get; set; }
            public bool Disposed { get; set; }
            public bool DontSendNotify { get => _queryManager.DontSendNotify; set => _queryManager.DontSendNotify = value; }
            public IQueryable<T> GetIQueryable<T>() where T : class => _queryManager.GetIQueryable<T>();
            public IQueryable<T> GetIQueryable<T>(string[] includes) where T : class => _queryManager.GetIQueryable<T>(includes);
            public IQueryable<T> GetIQueryable<T>(BaseQueryManager.BaseParameterExpressionAndMergeOption source) where T : class => _queryManager.GetIQueryable<T>(source);
            public void SendNotifyNow() => _queryManager.SendNotifyNow();
            public void Add(object addedObject) => _queryManager.Add(addedObject);
            public int SaveChanges() => _queryManager.SaveChanges();
            public void Delete(object deletedObject) => _queryManager.Delete(deletedObject);
            public Type GetTypeFromObjectContextAssembly(string typeName) => _queryManager.GetTypeFromObjectContextAssembly(typeName);
            public Expression GetExpression(Type type) => ((IQueryable)typeof(QueryManager).GetMethod("GetIQueryable", Type.EmptyTypes).MakeGenericMethod(type).Invoke(_queryManager, null)).Expression;
            public int ExecuteNonQuery(string text, ServiceParameter[] parameters) => _queryManager.ExecuteNonQuery(text, parameters.Select(o => o.Value).ToArray());
            public IEnumerable ExecuteStoredQuery(string text, ServiceParameter[] parameters, out Type type) => _queryManager.ExecuteStoredQuery(text, parameters.Select(o => o.Value).ToArray(), out type);
            public IQueryable<TElement> CreateQuery<TElement>(Expression expression) => _queryManager.CreateQuery<TElement>(expression);
            public IQueryable CreateQuery(Expression expression) => _queryManager.CreateQuery(expression);
            public TResult Execute<TResult>(Expression expression) => _queryManager.Execute<TResult>(expression);
            public object Execute(Expression expression) => _queryManager.Execute(expression);

            public void Dispose()
            {
                Disposed = true;
                _queryManager.Dispose();
            }
        }
    }
}
