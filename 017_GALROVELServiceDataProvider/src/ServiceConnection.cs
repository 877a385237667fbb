/*
 * Wraps a session of the remote data service as an ADO.NET connection. Setting ConnectionString
 * parses it with DbConnectionStringBuilder into Server, User, Pass, ClientAddress and
 * CertificationSerial. Open builds the service client from User, Pass and Server on first use,
 * then asks the service for a session id that Close later hands back. Commands and transactions
 * created here are bound to this connection and its client, so the client exists only after the
 * first Open. Every state change goes through SetState, so StateChange listeners see each
 * transition.
 */
using System;
using System.Data;
using System.Data.Common;
using DataServiceInterface;
using HostUtilities;

namespace GALROVEL.ServiceDataProvider
{
    /// <summary>
    /// The store connection of the provider: a session of the remote data service. The connection
    /// string names the service (Server), the credentials sent with every call (User, Pass), the
    /// address the server sends notifications to (ClientAddress) and CertificationSerial.
    /// </summary>
    public class ServiceConnection : DbConnection
    {
        /// <summary>
        /// Kept as given, with null turned into empty, so the getter returns what was set; the
        /// parsed parts live in the properties below.
        /// </summary>
        private string _connectionString = string.Empty;
        private ConnectionState _state = ConnectionState.Closed;

        public ServiceConnection()
        {
        }

        public ServiceConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Null until the first Open; later Opens reuse it, even after Close, and changing
        /// ConnectionString afterwards does not rebuild it.
        /// </summary>
        public IDataService DataServiceClient { get; private set; }

        /// <summary>
        /// The server's id of the open session.
        /// </summary>
        public Guid Id { get; private set; }

        public string Server { get; private set; } = string.Empty;

        public string User { get; private set; } = string.Empty;

        public string Pass { get; private set; } = string.Empty;

        public string ClientAddress { get; private set; } = string.Empty;

        public string CertificationSerial { get; private set; } = string.Empty;

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                _connectionString = value ?? string.Empty;
                // The builder matches keys without regard to case and throws on a malformed
                // string; a key that is absent leaves its property empty, so "Server=a;User=b"
                // gives an empty Pass.
                var builder = new DbConnectionStringBuilder { ConnectionString = _connectionString };
                Server = Get(builder, "Server");
                User = Get(builder, "User");
                Pass = Get(builder, "Pass");
                ClientAddress = Get(builder, "ClientAddress");
                CertificationSerial = Get(builder, "CertificationSerial");
            }
        }

        private static string Get(DbConnectionStringBuilder builder, string key)
        {
            return builder.TryGetValue(key, out object value) ? value.ToString() : string.Empty;
        }

        public override string Database
        {
            get { return string.Empty; }
        }

        public override string DataSource
        {
            get { return Server; }
        }

        public override string ServerVersion
        {
            get { return "1.0"; }
        }

        public override ConnectionState State
        {
            get { return _state; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return ServiceProviderFactory.Instance; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Opens a session on the service, building the client on first use.
        /// </summary>
        public override void Open()
        {
            // A second Open while open does nothing, so the server is asked for only one session
            // per open period.
            if (_state == ConnectionState.Open)
                return;
            if (DataServiceClient == null)
                DataServiceClient = ServiceClientProvider.serviceClientInitiator(User, Pass, Server, new DataServiceClientProvider());
            // The session id is kept so that Close ends this same session on the server.
            Id = DataServiceClient.OpenConnection();
            SetState(ConnectionState.Open);
        }

        public override void Close()
        {
            if (_state == ConnectionState.Closed)
                return;
            // The finally block makes the connection report Closed even when the service call
            // throws, so a later Open starts a fresh session.
            try
            {
                DataServiceClient.CloseConnection(Id);
            }
            finally
            {
                SetState(ConnectionState.Closed);
            }
        }

        private void SetState(ConnectionState state)
        {
            // Captured before the assignment so the event args carry both ends of the change, e.g.
            // Closed to Open.
            var original = _state;
            _state = state;
            OnStateChange(new StateChangeEventArgs(original, state));
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // Each transaction gets a new Guid of its own and shares this connection's client,
            // with the requested isolation level passed on.
            return new ServiceTransaction(Guid.NewGuid(), DataServiceClient, isolationLevel, this);
        }

        /// <summary>
        /// Joins an ambient transaction: a service transaction that commits or rolls back with it.
        /// </summary>
        public override void EnlistTransaction(System.Transactions.Transaction transaction)
        {
            // The ServiceTransaction receives the ambient transaction's prepare, commit and
            // rollback calls; a volatile enlistment is not recovered after a failure, and the
            // isolation level is left Unspecified.
            transaction.EnlistVolatile(new ServiceTransaction(Guid.NewGuid(), DataServiceClient, IsolationLevel.Unspecified, this), System.Transactions.EnlistmentOptions.None);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new ServiceCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            // The session is closed only on an explicit Dispose, not when called from a finalizer.
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }
}
