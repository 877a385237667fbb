using System;
using System.Data;
using System.Data.Common;
using System.Transactions;
using DataServiceInterface;
// http://msdn.microsoft.com/en-us/data/jj618292.aspx
namespace GALROVEL.ServiceDataProvider
{
    /// <summary>
    /// ServiceTransaction provides implementation for the DbTransaction class
    /// </summary>
    public class ServiceTransaction : DbTransaction, System.Transactions.IEnlistmentNotification
    {
        private readonly IDataService _dataServiceClient;
        private readonly System.Data.IsolationLevel _isolationLevel;
        private readonly ServiceConnection _dbConnection;
        private readonly Guid _transactionId;
        private bool _committedInPrepare;

        /// <summary>
        /// Initializes a new instance of the ServiceTransaction class
        /// </summary>
        /// <param name="transactionId">transaction id to be passed</param>
        /// <param name="dataServiceClient">dataserviceClient to be passed</param>
        /// <param name="isolationLevel">isolation level to be passed</param>
        /// <param name="dbConnection">connection to be passed</param>
        public ServiceTransaction(Guid transactionId, IDataService dataServiceClient, System.Data.IsolationLevel isolationLevel, ServiceConnection dbConnection)
        {
            // The fields are set before the service call, so the object is fully initialised even
            // if BeginTransaction throws.
            this._dataServiceClient = dataServiceClient;
            this._isolationLevel = isolationLevel;
            this._dbConnection = dbConnection;
            this._transactionId = transactionId;
            // code fragment to begin transaction
            _dataServiceClient.BeginTransaction(this._transactionId, dbConnection.Id);
        }

        /// <summary>
        /// Commits the transaction
        /// </summary>
        public override void Commit()
        {
            _dataServiceClient.Commit(this._transactionId);
        }

        /// <summary>
        /// Rollsback the transaction
        /// </summary>
        public override void Rollback()
        {
            _dataServiceClient.RollBack(this._transactionId);
        }

        /// <summary>
        /// Gets the dbconnection
        /// </summary>
        protected override DbConnection DbConnection
        {
            get { return this._dbConnection; }
        }

        /// <summary>
        /// Gets the IsolationLevel
        /// </summary>
        public override System.Data.IsolationLevel IsolationLevel
        {
            get { return this._isolationLevel; }
        }

        /// <summary>
        /// gets the transaction id
        /// </summary>
        public Guid TransactionId
        {
            get { return this._transactionId; }
        }

        /// <summary>
        /// Disposes the  Transaction
        /// </summary>
        /// <param name="disposing">specifies whether to dispose</param>
        protected override void Dispose(bool disposing)
        {
            // The service-side transaction is released after the base dispose, on both disposing
            // and finalizer paths.
            base.Dispose(disposing);
            _dataServiceClient.Dispose(this._transactionId);
        }

        /// <summary>
        /// commits the transaction operation
        /// </summary>
        /// <param name="enlistment">enlistment values to be passed</param>
        public void Commit(System.Transactions.Enlistment enlistment)
        {
            // Prepare has already committed on the service; Mono still calls Commit on every
            // volatile enlistment after Prepare, even one that answered Done.
            if (!_committedInPrepare)
                _dataServiceClient.Commit(this._transactionId);
            enlistment.Done();
        }

        /// <summary>
        /// end the transaction
        /// </summary>
        /// <param name="enlistment">enlistment values to be passed</param>
        public void InDoubt(System.Transactions.Enlistment enlistment)
        {
            // An in-doubt outcome is acknowledged without telling the service.
            enlistment.Done();
        }

        /// <summary>
        /// prepare the transaction to be committed
        /// </summary>
        /// <param name="preparingEnlistment">preparingEnlistment values to be passed</param>
        public void Prepare(System.Transactions.PreparingEnlistment preparingEnlistment)
        {
            // The service commits during the prepare phase, so a commit failure on the service
            // vetoes the ambient transaction instead of leaving participants inconsistent.
            try
            {
                _dataServiceClient.Commit(this._transactionId);
                _committedInPrepare = true;
                preparingEnlistment.Done();
            }
            catch (Exception ex)
            {
                preparingEnlistment.ForceRollback(ex);
            }
        }

        /// <summary>
        /// rollback the transaction
        /// </summary>
        /// <param name="enlistment">enlistment values to be passed</param>
        public void Rollback(System.Transactions.Enlistment enlistment)
        {
            // Unlike Rollback(), this path also disposes the service-side transaction after
            // signalling done.
            _dataServiceClient.RollBack(this._transactionId);
            enlistment.Done();
            _dataServiceClient.Dispose(this._transactionId);
        }
    }
}
