/*
 * Exposes database commands and data readers to remote WCF clients through Guid ids kept in one
 * shared service instance. A client calls OpenConnection to get a connection id mapped to a query
 * manager, then calls ExecuteNonQuery or CreateDataReader with that id. CreateDataReader stores a
 * ServiceDataReader under a fresh reader handle, which Read and the many per-handle getters look
 * up. BeginTransaction ties connection ids to a CommittableTransaction; ExecuteNonQuery,
 * CreateDataReader and Read install it as Transaction.Current for the call, and Commit, RollBack
 * and Dispose(Guid) end it and clean up. Most operations turn any exception into a
 * FaultException<ExceptionDetail> carrying the original message.
 */
using DataServiceInterface;
using DataServiceInterface.CommandHolders;
using GALROVEL.Utility.Impersonation;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Transactions;
using IsolationLevel = System.Transactions.IsolationLevel;
using System.Collections;
using System.Data;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security.Policy;
using DataService.CommandResolver;

namespace DataService
{
    /// <summary>
    /// Event data passed to ClientConnected by ExecuteNonQuery and CreateDataReader. Name and
    /// password come from the connection's query manager User and Pass, and Uri is parsed from the
    /// client address given to the call.
    /// </summary>
    public class ClientInfoArgs : EventArgs
    {
        public string name { get; set; }
        public string password { get; set; }
        public Uri Uri { get; set; }
    }

    /// <summary>
    /// InstanceContextMode.Single makes one instance serve every client, and
    /// ConcurrencyMode.Multiple lets their calls run at the same time. For that reason all
    /// per-client state lives in the concurrent dictionaries below, keyed by Guid.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = false)]
    public class DataService : IDataService, IDisposable
    {
        /// <summary>
        /// Supplies a new query manager for each OpenConnection call, built from the credentials
        /// read from the message headers.
        /// </summary>
        private readonly IQueryManagerProvider _queryManagerProvider;

        public event EventHandler<ClientInfoArgs> ClientConnected;
        /// <summary>
        /// Called once the session's impersonation and transaction are in place and before the
        /// command object is built, so handlers run under that same context.
        /// </summary>
        public void OnClientConnected(ClientInfoArgs e)
        {
            // Copying the delegate to a local first means that a handler removed by another thread
            // between the null check and the call cannot cause a NullReferenceException.
            EventHandler<ClientInfoArgs> handler = ClientConnected;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public DataService(IQueryManagerProvider queryManagerProvider)
        {
            _queryManagerProvider = queryManagerProvider;
        }

        /// <summary>
        /// Open readers, keyed by the handle that CreateDataReader returns; entries leave only
        /// through Close.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, DataReaderSession>
           _dataReaderSessions = new ConcurrentDictionary<Guid, DataReaderSession>();

        /// <summary>
        /// Query managers keyed by the connection id that OpenConnection returns. Every command,
        /// reader and transaction call finds its session here, and an unknown id makes the indexer
        /// throw KeyNotFoundException.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, IDataServiceQueryManager>
          _connectionSessions = new ConcurrentDictionary<Guid, IDataServiceQueryManager>();

        /// <summary>
        /// Open transactions, keyed by the client-chosen transaction id, each holding the
        /// connection ids enlisted in it; entries leave only through Dispose(Guid).
        /// </summary>
        private ConcurrentDictionary<Guid, TransactionState> _transactions = new ConcurrentDictionary<Guid, TransactionState>();

        /// <summary>
        /// Runs a command for a connection and returns the rows affected. A null dbCommandTree
        /// sends commandText to ServiceDataExecutor; otherwise the tree goes to ServiceDataReader
        /// with a null command text, so commandText is not used on that path.
        /// </summary>
        public int ExecuteNonQuery(string commandText, ref ServiceParameter[] dbParameterCollection, DbCommandTree dbCommandTree, string clientAddress, Guid connection)
        {
            // Saved so the finally block can put back the thread's earlier ambient transaction;
            // without it the thread would carry the session's transaction into whatever work it
            // runs next.
            var originalTransaction = System.Transactions.Transaction.Current;

            GALROVEL.Utility.Impersonation.Impersonator imp = null;

            try
            {

                // Impersonation starts before the transaction is installed and before
                // ClientConnected is raised, so when RunWithImpersonation is set the command
                // objects are built under the session's UserImp, PassImper and Domain.
                if (_connectionSessions[connection].RunWithImpersonation)
                {
                    imp = GALROVEL.Utility.Impersonation.Impersonator.Imper(_connectionSessions[connection].UserImp, _connectionSessions[connection].PassImper, _connectionSessions[connection].Domain);
                }

                // A connection enlisted by BeginTransaction has a TransactionId, and its
                // CommittableTransaction becomes Transaction.Current for this call only.
                if (_connectionSessions[connection].TransactionId != null)
                {
                    System.Transactions.Transaction.Current = _transactions[_connectionSessions[connection].TransactionId.Value].CommittableTransaction;
                }

                if (dbCommandTree == null)
                {
                    // new Uri throws on an address that is not an absolute URI, so such an address
                    // becomes a fault before any command runs.
                    OnClientConnected(new ClientInfoArgs
                    {
                        name = _connectionSessions[connection].User,
                        password = _connectionSessions[connection].Pass,
                        Uri = new Uri(clientAddress),
                    });
                    
                    ServiceDataExecutor serviceDataReader = new ServiceDataExecutor(commandText, dbParameterCollection, _connectionSessions[connection]);

                    return serviceDataReader.RowsAffected;
                }
                    OnClientConnected(new ClientInfoArgs
                    {
                        name = _connectionSessions[connection].User,
                        password = _connectionSessions[connection].Pass,
                        Uri = new Uri(clientAddress),
                    });
                // The reader is built only for its RowsAffected and is not stored in
                // _dataReaderSessions, so the client gets no handle to it.
                ServiceDataReader serviceDataReader2 = new ServiceDataReader(dbCommandTree, dbParameterCollection, _connectionSessions[connection], null);
                return serviceDataReader2.RowsAffected;
            }
            catch (Exception exception)
            {
                // The original exception text becomes the fault reason, and ExceptionDetail
                // carries the exception's type and stack trace to the client.
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
            finally
            {
                // Runs on success and failure alike: the Imper object is disposed when one was
                // created, and the saved ambient transaction is restored.
                imp?.Dispose();

                System.Transactions.Transaction.Current = originalTransaction;
            }
        }

        /// <summary>
        /// Creates a query manager from the caller's credentials and returns the connection id the
        /// client must pass to every later call.
        /// </summary>
        public Guid OpenConnection()
        {
            try
            {
                string user;
                string pass;

                // Outside a WCF call there is no OperationContext, so the manager is created with
                // an empty user name and password.
                if (OperationContext.Current == null)
                {
                    user = string.Empty;
                    pass = string.Empty;
                }
                else
                {
                    // Access the headers
                    var headerIndex = OperationContext.Current.IncomingMessageHeaders.FindHeader("UserName", "Auth");
                    // FindHeader returns -1 when the header is missing, and GetHeader then throws,
                    // so a client that omits either header in the Auth namespace gets a fault.
                    var userHeader = OperationContext.Current.IncomingMessageHeaders.GetHeader<string>(headerIndex);

                    headerIndex = OperationContext.Current.IncomingMessageHeaders.FindHeader("Password", "Auth");
                    var passHeader = OperationContext.Current.IncomingMessageHeaders.GetHeader<string>(headerIndex);

                    user = userHeader;
                    pass = passHeader;
                }

                Guid newGuid = Guid.Empty;
                IDataServiceQueryManager value = null;
                // Each attempt draws a fresh Guid and asks the provider for a new manager. If the
                // Guid is already taken, TryAdd returns false and SpinUntil tries again, so
                // newGuid ends up holding the key that was actually stored.
                SpinWait.SpinUntil(() => _connectionSessions.TryAdd(newGuid = Guid.NewGuid(), value = _queryManagerProvider.GetNewQueryManager(user,pass)));

                return newGuid;

            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        /// <summary>
        /// Disposes the connection's query manager; an unknown id is ignored. The entry is removed
        /// at once only when the connection is outside a transaction. Otherwise it stays so that
        /// Commit or Dispose(Guid) can still reach the manager, and they remove it once they see
        /// Disposed.
        /// </summary>
        public void CloseConnection(Guid guid)
        {
            try
            {
                if (_connectionSessions.ContainsKey(guid))
                {
                    var item = _connectionSessions[guid];
                    item.Dispose();

                    if (item.TransactionId == null)
                    {
                        SpinWait.SpinUntil(() => _connectionSessions.TryRemove(guid, out _));
                    }
                }
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        /// <summary>
        /// Opens a reader for a connection and registers it as a reader session. Impersonation and
        /// the transaction are applied as in ExecuteNonQuery, and both the command text and the
        /// tree go to ServiceDataReader. The returned info lists the columns and carries the new
        /// handle that Read, Close and the getters take.
        /// </summary>
        public DataReaderInfo CreateDataReader(string command, ref ServiceParameter[] dbParameterCollection, CommandBehavior behavior, DbCommandTree dbCommandTree, string clientAddress, Guid connection)
        {
            var originalTransaction = System.Transactions.Transaction.Current;

            GALROVEL.Utility.Impersonation.Impersonator imp = null;

            try
            {
                if (_connectionSessions[connection].RunWithImpersonation)
                {
                    imp = GALROVEL.Utility.Impersonation.Impersonator.Imper(_connectionSessions[connection].UserImp, _connectionSessions[connection].PassImper, _connectionSessions[connection].Domain);
                }

                if (_connectionSessions[connection].TransactionId != null)
                {

                    System.Transactions.Transaction.Current = _transactions[_connectionSessions[connection].TransactionId.Value].CommittableTransaction;
                }
                OnClientConnected(new ClientInfoArgs
                {
                    name = _connectionSessions[connection].User,
                    password = _connectionSessions[connection].Pass,
                    Uri = new Uri(clientAddress),
                });

                ServiceDataReader dbDataReader = new ServiceDataReader(dbCommandTree, dbParameterCollection, _connectionSessions[connection], command);
                // Column metadata is captured once here; Read later fills Current on this same
                // object.
                var dbDataReaderInfo = GetDataReaderInfo(dbDataReader);

                var handle = Guid.NewGuid();
                // The handle is set on the info before it is stored, so the client learns it from
                // the return value.
                dbDataReaderInfo.Handle = handle;
                DataReaderSession dataDataSession = new DataReaderSession
                {
                    DbDataReader = dbDataReader,
                    DataReaderInfo = dbDataReaderInfo,
                    ConnectionId = connection
                };

                // Each reader gets its own key from Guid.NewGuid and stays open until Close is
                // called with that handle.
                SpinWait.SpinUntil(() => _dataReaderSessions.TryAdd(handle, dataDataSession));

                return dbDataReaderInfo;
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
            finally
            {
                imp?.Dispose();

                System.Transactions.Transaction.Current = originalTransaction;
            }
        }

        /// <summary>
        /// Links an open reader to the metadata returned to the client and to the connection whose
        /// transaction and impersonation Read restores.
        /// </summary>
        private class DataReaderSession
        {
            public DataReaderInfo DataReaderInfo { get; set; }
            public ServiceDataReader DbDataReader { get; set; }
            public Guid ConnectionId { get; set; }
        }

        /// <summary>
        /// Builds one DataRecordInfo per column in ordinal order. For a reader with FieldCount 3 it
        /// yields entries with Ordinal 0, 1 and 2, each with the column's name and data type name;
        /// a FieldCount of 0 gives an empty array.
        /// </summary>
        private DataReaderInfo GetDataReaderInfo(IDataReader dbDataReader)
        {
            var dbDataReaderInfo = new DataReaderInfo();

            dbDataReaderInfo.FieldCount = dbDataReader.FieldCount;

            dbDataReaderInfo.DataRecordInfos = new DataRecordInfo[dbDataReaderInfo.FieldCount];

            for (int i = 0; i < dbDataReaderInfo.FieldCount; i++)
            {
                dbDataReaderInfo.DataRecordInfos[i] = new DataRecordInfo
                {
                    Name = dbDataReader.GetName(i),
                    Ordinal = i,
                    Type = dbDataReader.GetDataTypeName(i)
                };
            }

            return dbDataReaderInfo;
        }

        /// <summary>
        /// Closes the reader and drops its session while the connection stays open. An unknown
        /// handle throws KeyNotFoundException, which is returned as a fault, so a second Close on
        /// the same handle fails.
        /// </summary>
        public void Close(Guid handle)
        {
            try
            {
                _dataReaderSessions[handle].DbDataReader.Close();

                SpinWait.SpinUntil(() => _dataReaderSessions.TryRemove(handle, out _));
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        /// <summary>
        /// From here on, the per-handle members pass straight through to the stored reader. Unlike
        /// Read, they set neither the session's transaction nor its impersonation. A handle that is
        /// unknown, or already removed by Close, surfaces as a fault wrapping KeyNotFoundException.
        /// </summary>
        public DataTable GetSchemaTable(Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetSchemaTable();
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        /// <summary>
        /// Moves to the next result set, but the session's DataReaderInfo keeps the column metadata
        /// captured at CreateDataReader.
        /// </summary>
        public bool NextResult(Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.NextResult();
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        /// <summary>
        /// Advances the reader and copies the whole row into DataReaderInfo.Current, so a single
        /// call returns a row's values without one getter call per column.
        /// </summary>
        public bool Read(Guid handle, out DataReaderInfo dataReaderInfo)
        {

            var originalTransaction = System.Transactions.Transaction.Current;

            GALROVEL.Utility.Impersonation.Impersonator imp = null;

            try
            {
                // Here the transaction is installed before impersonation starts, the reverse of
                // the order in ExecuteNonQuery and CreateDataReader; the finally block undoes
                // both.
                if (_connectionSessions[_dataReaderSessions[handle].ConnectionId].TransactionId != null)
                {

                    System.Transactions.Transaction.Current = _transactions[_connectionSessions[_dataReaderSessions[handle].ConnectionId].TransactionId.Value].CommittableTransaction;
                }

                if (_connectionSessions[_dataReaderSessions[handle].ConnectionId].RunWithImpersonation)
                {
                    imp = GALROVEL.Utility.Impersonation.Impersonator.Imper(_connectionSessions[_dataReaderSessions[handle].ConnectionId].UserImp, _connectionSessions[_dataReaderSessions[handle].ConnectionId].PassImper, _connectionSessions[_dataReaderSessions[handle].ConnectionId].Domain);
                }

                bool read = _dataReaderSessions[handle].DbDataReader.Read();
                if (read)
                {
                    // A new array is made for each row, sized from the FieldCount taken at
                    // CreateDataReader. With FieldCount 2 and a row (7, "a"), Current becomes [7,
                    // "a"].
                    _dataReaderSessions[handle].DataReaderInfo.Current = new object[_dataReaderSessions[handle].DataReaderInfo.FieldCount];

                    for (int i = 0; i < _dataReaderSessions[handle].DataReaderInfo.FieldCount; i++)
                    {
                        ((object[])_dataReaderSessions[handle].DataReaderInfo.Current)[i] = _dataReaderSessions[handle].DbDataReader.GetValue(i);
                    }
                }
                else
                {
                    // Past the last row Current is null, which together with the false return
                    // tells the client there are no more rows.
                    _dataReaderSessions[handle].DataReaderInfo.Current = null;
                }

                // The session's own info object is handed out, so its Current is replaced again by
                // the next Read on this handle.
                dataReaderInfo = _dataReaderSessions[handle].DataReaderInfo;
                return read;
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
            finally
            {
                imp?.Dispose();

                System.Transactions.Transaction.Current = originalTransaction;
            }

        }

        public string GetName(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetName(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        /// <summary>
        /// The reader fills the caller's array and returns the number of values it copied.
        /// </summary>
        public int GetValues(Guid handle, ref object[] values)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetValues(values);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public bool IsDbNull(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.IsDBNull(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public int GetOrdinal(string name, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetOrdinal(name);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public string GetDataTypeName(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetDataTypeName(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public Type GetFieldType(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetFieldType(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public object GetValue(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetValue(ordinal);
            }

            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public IEnumerator GetEnumerator(Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetEnumerator();
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public bool GetBoolean(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetBoolean(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public byte GetByte(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetByte(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public char GetChar(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetChar(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public Guid GetGuid(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetGuid(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public short GetInt16(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetInt16(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public int GetInt32(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetInt32(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public long GetInt64(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetInt64(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public Type GetProviderSpecificFieldType(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetProviderSpecificFieldType(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public object GetProviderSpecificValue(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetProviderSpecificValue(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public int GetProviderSpecificValues(object[] values, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetProviderSpecificValues(values);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public string GetString(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetString(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public int GetDepth(Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.Depth;
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }

        }

        /// <summary>
        /// An unknown handle counts as closed, so asking after Close returns true instead of a
        /// fault.
        /// </summary>
        public bool GetIsClosed(Guid handle)
        {
            try
            {
                if (_dataReaderSessions.ContainsKey(handle))
                {
                    return _dataReaderSessions[handle].DbDataReader.IsClosed;
                }
                return true;
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public int GetRecordsAffected(Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.RecordsAffected;
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public int GetVisibleFieldCount(Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.VisibleFieldCount;
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public DateTime GetDateTime(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetDateTime(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public decimal GetDecimal(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetDecimal(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public double GetDouble(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetDouble(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public float GetFloat(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.GetFloat(ordinal);
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public int GetFieldCount(Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.FieldCount;
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public object GetThisByOrdinal(int ordinal, Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader[ordinal];
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        public object GetThisByName(string name, Guid handle)
        {
            try
            {
                // Looks the column up by name through the reader's string indexer; a name that is
                // not found comes back as a fault.
                return _dataReaderSessions[handle].DbDataReader[name];
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }

        }

        public bool GetHasRows(Guid handle)
        {
            try
            {
                return _dataReaderSessions[handle].DbDataReader.HasRows;
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        /// <summary>
        /// Commits the transaction, then visits each enlisted connection that is still registered.
        /// For each one it calls SendNotifyNow and removes the manager if CloseConnection already
        /// disposed it. The TransactionState and the connections' TransactionId remain until
        /// Dispose(Guid).
        /// </summary>
        public void Commit(Guid transactionId)
        {
            try
            {
                // The commit happens first; if it throws, no connection is notified and the fault
                // carries the commit error.
                _transactions[transactionId].CommittableTransaction.Commit();

                foreach (var connection in _transactions[transactionId].Connections)
                {
                    if (_connectionSessions.TryGetValue(connection, out var manager))
                    {
                        manager.SendNotifyNow();

                        if (manager.Disposed)
                        {
                            SpinWait.SpinUntil(() => _connectionSessions.TryRemove(connection, out _));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception), exception.Message);
            }
        }

        /// <summary>
        /// Disposes every query manager, while the dictionaries and any open transactions are left
        /// as they are.
        /// </summary>
        public void Dispose()
        {
            foreach (var connectionSession in _connectionSessions)
            {
                connectionSession.Value.Dispose();
            }
        }

        /// <summary>
        /// Enlists a connection in a transaction under a client-chosen id. The first call for an id
        /// creates a ReadCommitted CommittableTransaction with a one-day timeout, and later calls
        /// with the same id reuse that state, so several connections can share one transaction. The
        /// state is added before the connection is looked up, so an unknown connectionId throws
        /// only after the transaction is registered. This method has no fault wrapping.
        /// </summary>
        public void BeginTransaction(Guid transactionId, Guid connectionId)
        {
            var localTransactionId = transactionId;

            var state = _transactions.GetOrAdd(localTransactionId, new TransactionState{

                CommittableTransaction = new CommittableTransaction(new TransactionOptions
                {
                    IsolationLevel = IsolationLevel.ReadCommitted,
                    Timeout = TimeSpan.FromDays(1)
                }),
                Connections = new ConcurrentBag<Guid>()
            });

            _connectionSessions[connectionId].TransactionId = localTransactionId;
            // Calling BeginTransaction twice for the same pair adds the connection id to the bag
            // twice, so Commit and Dispose(Guid) visit it twice.
            state.Connections.Add(connectionId);
        }
        /// <summary>
        /// The shared transaction and the connection ids enlisted in it; ConcurrentBag accepts Add
        /// from concurrent BeginTransaction calls and keeps duplicates.
        /// </summary>
        private class TransactionState
        {
            public ConcurrentBag<Guid> Connections { get; set; }
            public CommittableTransaction CommittableTransaction { get; set; }
        }
        /// <summary>
        /// Only rolls the transaction back; the state and each connection's TransactionId stay
        /// until Dispose(Guid). Exceptions leave as they are, without the
        /// FaultException&lt;ExceptionDetail&gt; wrapping used elsewhere.
        /// </summary>
        public void RollBack(Guid transactionId)
        {
            _transactions[transactionId].CommittableTransaction.Rollback();
        }

        /// <summary>
        /// Ends a transaction's lifetime. It disposes the CommittableTransaction, removes its
        /// state, clears TransactionId on each enlisted connection and removes managers that
        /// CloseConnection already disposed. Commit and RollBack leave this cleanup here, and an
        /// unknown id throws at the first lookup.
        /// </summary>
        public void Dispose(Guid transactionId)
        {

            _transactions[transactionId].CommittableTransaction.Dispose();
            TransactionState tmp=null;
            // The removed state comes out through tmp, so its Connections can still be walked
            // after the entry is gone.
            SpinWait.SpinUntil(() => _transactions.TryRemove(transactionId, out tmp));
            foreach (var connection in tmp.Connections)
            {
                if (_connectionSessions.TryGetValue(connection, out var manager))
                {
                    // The session's later commands run outside the finished transaction.
                    manager.TransactionId = null;
                    if (manager.Disposed)
                    {
                        SpinWait.SpinUntil(() => _connectionSessions.TryRemove(connection, out _));
                    }
                }
            }
        }
    }
}
