using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Transactions;
using DataServiceInterface;
using DataServiceInterface.CommandHolders;
// http://msdn.microsoft.com/en-us/data/jj618292.aspx
namespace GALROVEL.ServiceDataProvider
{
    /// <summary>
    /// ServiceCommand provides implementation for the DbCommand class
    /// </summary>
    public class ServiceCommand : DbCommand, ICloneable
    {
        private string _commandText;
        private int _commandTimeout;
        private CommandType _commandType;
        private DbConnection _dbConnection;
        private UpdateRowSource _updatedRowSource;
        private DbProviderManifest _manifest;
        private DbCommandTree _commandTree;
        private SampleEntityFrameworkProvider.StoreVersion _storeVersion;
        private DbTransaction _dbTransaction;

        /// <summary>
        /// Each new command gets its own collection; Clone gives the copy its own collection too.
        /// </summary>
        private DbParameterCollection _dbParameterCollection = new ServiceParameterCollection();

        /// <summary>
        /// Initializes a new instance of the ServiceCommand class
        /// </summary>
        public ServiceCommand()
        {
        }


        /// <summary>
        /// Initializes a new instance of the ServiceCommand class with the specified command text, connection, and transaction.
        /// </summary>
        /// <param name="manifest">provider manifest</param>
        /// <param name="commandTree">tree C3/C4 commands</param>
        /// <param name="storeVersion">version of the specific provider</param>
        public ServiceCommand(DbProviderManifest manifest, DbCommandTree commandTree, SampleEntityFrameworkProvider.StoreVersion storeVersion)
        {

            _storeVersion = storeVersion;
            _manifest = manifest;
            _commandTree = commandTree;
        }

        /// <summary>
        /// Attempts to cancel the execution of a System.Data.Common.DbCommand. 
        /// </summary>
        /// <exception cref="System.NotSupportedException"></exception>
        public override void Cancel()
        {

            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets or sets the Transact-SQL statement, table name or stored procedure to execute at the data source.
        /// </summary>
        public override string CommandText
        {
            get { return _commandText; }
            set { _commandText = value; }
        }

        /// <summary>
        /// Gets or sets the wait time before terminating the attempt to execute a command 
        /// and generating an error. 
        /// </summary>
        public override int CommandTimeout
        {
            get { return _commandTimeout; }
            set { _commandTimeout = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating how the System.Data.Common.DbCommand.CommandText property is to be interpreted.
        /// </summary>
        public override CommandType CommandType
        {
            get { return _commandType; }
            set { _commandType = value; }
        }

        /// <summary>
        /// Creates a new instance of an System.Data.Common.DbParameter object.
        /// </summary>
        /// <exception cref="System.NotSupportedException"></exception>
        protected override DbParameter CreateDbParameter()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets or sets the System.Data.Common.DbConnection used by this instance of the System.Data.Common.DbCommand.
        /// </summary>
        protected override DbConnection DbConnection
        {
            get { return _dbConnection; }
            set { _dbConnection = value; }
        }

        /// <summary>
        /// Gets the collection of System.Data.Common.DbParameter objects.
        /// </summary>
        protected override DbParameterCollection DbParameterCollection
        {
            get { return _dbParameterCollection; }
        }

        /// <summary>
        /// Gets or sets the System.Data.Common.DbTransaction within which this System.Data.Common.DbCommand object executes.
        /// </summary>
        protected override DbTransaction DbTransaction
        {
            get { return _dbTransaction; }
            set { _dbTransaction = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the command object should be visible in a customized interface.
        /// </summary>
        /// <exception cref="System.NotSupportedException"></exception>
        public override bool DesignTimeVisible
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets or sets how command results are applied to the System.Data.DataRow 
        /// when used by the Update method of a System.Data.Common.DbDataAdapter.
        /// </summary>
        public override UpdateRowSource UpdatedRowSource
        {
            get { return _updatedRowSource; }
            set { _updatedRowSource = value; }
        }

        /// <summary>
        /// Executes the command text against the connection.
        /// </summary>
        /// <param name="behavior">An instance of System.Data.CommandBehavior.</param>
        /// <returns>A System.Data.Common.DbDataReader object.</returns>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // Parameters are copied into serialisable ServiceParameter objects so they can be sent
            // to the service by ref.
            ServiceParameter[] serviceParamters = new ServiceParameter[Parameters.Count];
            for (int k = 0; k < Parameters.Count; k++)
            {
                serviceParamters[k] = new ServiceParameter()
                {
                    DbType = Parameters[k].DbType,
                    Direction = Parameters[k].Direction,
                    IsNullable = Parameters[k].IsNullable,
                    ParameterName = Parameters[k].ParameterName,
                    Size = Parameters[k].Size,
                    SourceColumn = Parameters[k].SourceColumn,
                    SourceColumnNullMapping = Parameters[k].SourceColumnNullMapping,
                    SourceVersion = Parameters[k].SourceVersion,
                    Value = Parameters[k].Value
                };
            }
            // The array is passed by ref so the service can return output and return-value
            // parameter values; the connection must be a ServiceConnection.
            DataReaderInfo dataReaderInfo = ((ServiceConnection)_dbConnection).DataServiceClient.CreateDataReader(CommandText, ref serviceParamters, behavior, _commandTree, ((ServiceConnection)_dbConnection).ClientAddress, ((ServiceConnection)_dbConnection).Id);
            ServiceDataReader serviceDataReader = new ServiceDataReader(_dbConnection) { Handle = dataReaderInfo };
            // Copies values back by position, which relies on the service returning the array in
            // the same order and length as sent.
            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameters[i].Value = serviceParamters[i].Value;
            }

            return serviceDataReader;
        }

        // Convert a System.Data.IsolationLevel value to a corresponding System.Transactions.IsolationLevel value.
        private System.Transactions.IsolationLevel datatosystemisolationlevel(System.Data.IsolationLevel isolationLevel)
        {
            // Maps each System.Data level to the identically named System.Transactions level; any
            // other value throws.
            switch (isolationLevel)
            {
                case System.Data.IsolationLevel.Unspecified:
                    return System.Transactions.IsolationLevel.Unspecified;
                case System.Data.IsolationLevel.Chaos:
                    return System.Transactions.IsolationLevel.Chaos;
                case System.Data.IsolationLevel.ReadUncommitted:
                    return System.Transactions.IsolationLevel.ReadUncommitted;
                case System.Data.IsolationLevel.ReadCommitted:
                    return System.Transactions.IsolationLevel.ReadCommitted;
                case System.Data.IsolationLevel.RepeatableRead:
                    return System.Transactions.IsolationLevel.RepeatableRead;
                case System.Data.IsolationLevel.Serializable:
                    return System.Transactions.IsolationLevel.Serializable;
                case System.Data.IsolationLevel.Snapshot:
                    return System.Transactions.IsolationLevel.Snapshot;
                default:
                    throw new ArgumentOutOfRangeException("isolationLevel");
            }
        }

        /// <summary>
        /// Executes a Transact-SQL statement against the connection and returns the number of rows affected.
        /// </summary>
        /// <returns>
        /// The number of rows affected.
        /// </returns>
        public override int ExecuteNonQuery()
        {
            // Same parameter copy as ExecuteDbDataReader; keep the two in step when
            // ServiceParameter changes.
            ServiceParameter[] serviceParamters = new ServiceParameter[Parameters.Count];
            for (int k = 0; k < Parameters.Count; k++)
            {
                serviceParamters[k] = new ServiceParameter()
                {
                    DbType = Parameters[k].DbType,
                    Direction = Parameters[k].Direction,
                    IsNullable = Parameters[k].IsNullable,
                    ParameterName = Parameters[k].ParameterName,
                    Size = Parameters[k].Size,
                    SourceColumn = Parameters[k].SourceColumn,
                    SourceColumnNullMapping = Parameters[k].SourceColumnNullMapping,
                    SourceVersion = Parameters[k].SourceVersion,
                    Value = Parameters[k].Value
                };
            }

            int intVariable = ((ServiceConnection)_dbConnection).DataServiceClient.ExecuteNonQuery(CommandText, ref serviceParamters, _commandTree, ((ServiceConnection)_dbConnection).ClientAddress, ((ServiceConnection)_dbConnection).Id);
            // Output values are written back positionally after the call, including for input-only
            // parameters.
            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameters[i].Value = serviceParamters[i].Value;
            }

            return intVariable;
        }

        /// <summary>
        /// Executes the query, and returns the first column of the first row in the result set returned by the query. 
        /// All other columns and rows are ignored.
        /// </summary>
        /// <exception cref="System.NotSupportedException"></exception>
        public override object ExecuteScalar()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates a prepared version of the command on the data source.
        /// </summary>
        /// <exception cref="System.NotSupportedException"></exception>
        public override void Prepare()
        {
            throw new NotSupportedException();
        }

        // Clone method added for compatibility with EF 6.0. Implements ICloneable.
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            // Shallow copy: the connection, transaction and command tree are shared with the
            // original; the parameter collection is copied. The store version is not copied.
            ServiceCommand clonedCommand = new ServiceCommand
            {
                _commandTree = _commandTree,
                _manifest = _manifest,
                _commandText = _commandText,
                _commandTimeout = _commandTimeout,
                _commandType = _commandType,
                _dbConnection = _dbConnection,
                _dbTransaction = _dbTransaction,
                _dbParameterCollection = new ServiceParameterCollection(),
                _updatedRowSource = _updatedRowSource
            };
            // Each parameter is copied too: EF sets the values on the clone's parameters, and
            // ServiceDbParameter is not ICloneable.
            foreach (DbParameter parameter in _dbParameterCollection)
            {
                clonedCommand._dbParameterCollection.Add(new ServiceDbParameter
                {
                    DbType = parameter.DbType,
                    Direction = parameter.Direction,
                    IsNullable = parameter.IsNullable,
                    ParameterName = parameter.ParameterName,
                    Size = parameter.Size,
                    SourceColumn = parameter.SourceColumn,
                    SourceColumnNullMapping = parameter.SourceColumnNullMapping,
                    SourceVersion = parameter.SourceVersion,
                    Value = parameter.Value
                });
            }

            return clonedCommand;
        }

        /// <summary>
        /// Gets the DbCommandTree associated with command.
        /// </summary>
        public DbCommandTree CommandTree
        {
            get { return _commandTree; }
            set { _commandTree = value; }
        }
    }
}
