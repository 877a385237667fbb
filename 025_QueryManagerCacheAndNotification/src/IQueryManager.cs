using System;
using System.Linq;
using DataToBusinessSynthesizer;

namespace QueryManagerCacheAndNotification
{
    /// <summary>
    /// Queries and changes on one model, as 003's data service and 010's server call them. Queries are
    /// rooted at the query manager's own sources and run on an ObjectContextAware.
    /// </summary>
    public interface IQueryManager
    {
        IQueryable<T> GetIQueryable<T>() where T : class;
        IQueryable<T> GetIQueryable<T>(string[] includes) where T : class;
        IQueryable<T> GetIQueryable<T>(BaseQueryManager.BaseParameterExpressionAndMergeOption baseParameterExpressionAndMergeOption) where T : class;
        bool DontSendNotify { get; set; }
        void SendNotifyNow();
        void Add(object addedObject);
        int SaveChanges();
        void Delete(object deletedObject);
        Type GetTypeFromObjectContextAssembly(string typeName);
    }

    /// <summary>
    /// Hands out a new context for each call; the caller owns it.
    /// </summary>
    public interface IObjectContextProvider
    {
        ObjectContextAware GetObjectContext();
    }
}
