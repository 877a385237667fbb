/*
 * Declares the query manager contract: a disposable LINQ query provider that also runs non-query
 * and stored-query text and carries transaction, credential and impersonation settings.
 * IQueryManagerProvider creates a new manager for a user name and password.
 */
using DataServiceInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DataService
{
    public interface IDataServiceQueryManager : QueryManagerCacheAndNotification.IQueryManager, IQueryProvider, IDisposable
    {
        Expression GetExpression(Type type);
        int ExecuteNonQuery(string text, ServiceParameter[] dbParameters);
        Guid? TransactionId { get; set; }
        string User { get; }
        string Pass { get; }
        string UserImp { get; set; }
        string PassImper { get; set; }
        string Domain { get; set; }
        bool RunWithImpersonation { get; set; }
        bool Disposed { get; set; }
        /// <summary>
        /// Returns the rows for the raw text and reports their element type through the out
        /// parameter, which the reader uses as its column source.
        /// </summary>
        System.Collections.IEnumerable ExecuteStoredQuery(string text, ServiceParameter[] dbParameters, out Type type);
    }

    public interface IQueryManagerProvider
    {
        IDataServiceQueryManager GetNewQueryManager(string user, string pass);
    }
}
