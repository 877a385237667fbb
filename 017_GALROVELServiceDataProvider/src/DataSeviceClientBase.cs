/*
 * Implements IDataService on the client side by passing each call on to a WCF channel and handing
 * back its result. Each public service method first takes a counted hold on the current
 * ChannelProxy through the Channel property, then calls the service through it, and finally
 * releases the hold with dec. A service fault (FaultException<ExceptionDetail>) releases the hold
 * normally and is rethrown as the exception ExceptionHelper builds from its detail. Any other
 * exception marks the proxy as ended before it is rethrown. New calls never get an ended proxy:
 * the Channel getter builds a fresh channel instead, and the old channel is aborted once its last
 * holder releases it.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;
using DataServiceInterface;
using DataServiceInterface.CommandHolders;
using System.Threading;
using HostUtilities;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace GALROVEL.ServiceDataProvider
{
    /// <summary>
    /// Holds what is needed to build channels, plus the one proxy shared by every thread that uses
    /// this instance. The shared proxy is read and replaced only inside the Channel getter, under
    /// lock(this).
    /// </summary>
    public class DataSeviceClientBase:IDataService
    {        
        /// <summary>
        /// Binding, address and behaviour are read-only because CreateChannel reuses them each time
        /// an ended proxy has to be replaced, and every replacement must connect the same way.
        /// </summary>
        private readonly Binding _binding;
        private readonly EndpointAddress _endpointAddress;
        /// <summary>
        /// Starts null. The Channel getter creates it on first use and swaps it out once it is
        /// ended. Method bodies never read this field directly, because it can change between
        /// taking a hold and releasing it.
        /// </summary>
        private ChannelProxy _channel;
        /// <summary>
        /// May be null. CreateChannel adds it to the endpoint only when it is set.
        /// </summary>
        private readonly IEndpointBehavior _endpointBehavior;
        /// <summary>
        /// Pairs one channel with a count of the calls using it and a flag that marks it as failed.
        /// Because of the count, the channel is aborted only after every call in flight on it has
        /// returned, not at the moment one of them fails.
        /// </summary>
        private class ChannelProxy
        {
            /// <summary>
            /// Set only by dec(true) and never cleared, so an ended proxy stays ended and the
            /// getter replaces it rather than reusing it.
            /// </summary>
            private bool Ended;
            public IDataService DataService;
            /// <summary>
            /// Counts holds taken by inc that dec has not yet released. Each service method takes
            /// one hold and releases it exactly once on whichever branch it leaves by, so the count
            /// goes back to zero when no call is using the channel.
            /// </summary>
            private int Ref;
            /// <summary>
            /// Starts not ended and with no holds. The getter sets DataService through an object
            /// initializer right after construction, before any hold is taken.
            /// </summary>
            public ChannelProxy()
            {
                Ended = false;
                Ref = 0;

            }

            /// <summary>
            /// The getter calls this while it already holds this proxy's monitor. The lock here is
            /// the same monitor, so it re-enters without blocking.
            /// </summary>
            public void inc()
            {
                lock (this)
                {
                    Ref++;
                }
            }

            /// <summary>
            /// Releases one hold, and with end true marks the proxy ended first so the check below
            /// sees it. Example: two calls hold the proxy (Ref 2). The first fails with a non-fault
            /// exception, so dec(true) sets Ended and leaves Ref at 1, and the second call's
            /// channel keeps working. When the second call returns, dec(false) brings Ref to 0,
            /// finds Ended set, and aborts.
            /// </summary>
            public void dec(bool end)
            {
                lock (this)
                {
                    // end false never clears an earlier true, so a call that succeeds after
                    // another call failed does not undo the failure.
                    if (end)
                    {
                        Ended = end;
                    }
                    Ref--;
                    // If no holds are left but the proxy is not ended, the channel stays open for
                    // the next call to reuse.
                    if (Ref == 0)
                    {
                        if (Ended)
                        {
                            // Abort errors are swallowed so they do not escape from dec. The
                            // caller's own return or rethrow then goes ahead unchanged.
                            try
                            {
                                ((ICommunicationObject)DataService).Abort();
                            }
                            catch (Exception)
                            {
                                //ignore
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Reads the flag under the lock, so a flag that dec set on another thread is seen
            /// here.
            /// </summary>
            public bool CheckIfIsEnded()
            {
                lock (this)
                {
                    return Ended;
                }
            }
        }

        /// <summary>
        /// Only stores its arguments. No channel is built until the first call reads Channel, so a
        /// bad address shows up then, not here.
        /// </summary>
        public DataSeviceClientBase(Binding binding,EndpointAddress endpointAddress, IEndpointBehavior endpointBehavior = null)
        {
            _binding = binding;
            _endpointAddress = endpointAddress;
            _endpointBehavior = endpointBehavior;
        }

        /// <summary>
        /// A channel of its own factory, as the static ChannelFactory.CreateChannel builds it, with
        /// the caller's behaviour on the factory's endpoint (under Mono the credential headers
        /// travel only through it). Aborting an ended channel then leaves later channels usable.
        /// </summary>
        private IDataService CreateChannel()
        {
            var factory = new ChannelFactory<IDataService>(_binding, _endpointAddress);
            // The same behaviour instance is added to each new factory's endpoint, so replacement
            // channels keep it as well.
            if (_endpointBehavior != null)
                factory.Endpoint.Behaviors.Add(_endpointBehavior);
            return factory.CreateChannel();
        }

        /// <summary>
        /// Hands out the current proxy with one hold already taken. The caller owns that hold and
        /// must release it with dec exactly once.
        /// </summary>
        private ChannelProxy Channel
        {
            get
            {
                // The outer lock keeps creation and replacement of _channel to one thread at a
                // time, so two callers cannot both build a channel for the same gap.
                lock (this)
                {
                    // Lazy first creation. If CreateChannel throws here, the exception leaves the
                    // getter before any hold is taken. Callers read Channel outside their try
                    // blocks, so in that case no dec is owed.
                    if (_channel == null)
                    {
                        _channel=new ChannelProxy{DataService= CreateChannel()};
                    }
                    // The replaced proxy is not aborted here. Its own dec calls abort it when its
                    // last holder returns, while new calls go to the new channel. The check and the
                    // hold are taken under the proxy's own lock, so a failing call cannot end and
                    // abort it in between. The returned proxy is the one the caller must pass to
                    // dec, even if _channel is replaced in the meantime.
                    lock (_channel)
                    {
                        // An ended proxy is never handed out again. While the new proxy is
                        // assigned, the old proxy's monitor is still held, and the new proxy is
                        // not yet visible to other threads because lock(this) is also held.
                        if (_channel.CheckIfIsEnded())
                        {
                            _channel = new ChannelProxy { DataService = CreateChannel() };
                        }
                        // inc applies to whichever proxy _channel names at this point, the new one
                        // or the reused one.
                        _channel.inc();
                        // The hold is counted before the locks are released. A dec(true) from
                        // another thread can end this proxy afterwards, but cannot abort it until
                        // this caller also calls dec.
                        return _channel;
                    }
                }
            }
        }

        /// <summary>
        /// Connect the database and return the connection flag
        /// </summary>
        /// <returns>Return connection flag</returns>
		public Guid OpenConnection()
        {
            // The local copy is needed because the field may be replaced by another thread. The
            // call and dec must both go to the same proxy that received the hold.
            ChannelProxy theChannel=Channel;
            // The try starts only after the hold is taken, so every way out of the block releases
            // it exactly once.
            try
            {
                // If the call throws, this value is never returned. Guid.Empty is only the
                // starting value before the service reply.
                Guid flag = Guid.Empty;
                flag = theChannel.DataService.OpenConnection();
                // The hold is released only after the call has returned, so the channel cannot be
                // aborted while this call is still reading its reply.
                theChannel.dec(false);
                return flag;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // A service fault is a proper reply from the service, so the proxy is not marked
                // ended and later calls keep using the same channel.
                theChannel.dec(false);
                // The FaultException is replaced by the exception that ExceptionHelper builds from
                // its ExceptionDetail, so callers see that converted exception instead.
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                // Any other exception, such as a communication error or a timeout, marks the proxy
                // ended. New calls then get a new channel, and this one is aborted when its last
                // holder releases it.
                theChannel.dec(true);
                // The hold was released just before this throw, so no exit path leaves Ref raised.
                throw ex;
            }
        }

        /// <summary>
        /// Disconnect The Database
        /// </summary>
        /// <param name="guid">Connection flag to indicate which connection to close if multiple connection provided</param>
		public void CloseConnection(Guid guid)
        {
            // Closing the connection on the service and releasing the local hold are separate
            // things. If the call succeeds, the channel itself stays open for other connections.
            ChannelProxy theChannel = Channel;
            try
            {
                // The guid is sent unchanged. Any check that it matches an open connection happens
                // on the service, and a rejection comes back through the fault branch.
                theChannel.DataService.CloseConnection(guid);
                theChannel.dec(false);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// When Executing a Query to the database Return a DataReader
        /// </summary>
        /// <param name="command">Command to execute</param>
        /// <param name="dbParameterCollection">Command Parameter collection</param>
        /// <param name="behavior">Command Execution behavior</param>
        /// <param name="dbCommandTree">The Command Tree that generate the Comand</param>
        /// <param name="clientAddress">Client Address</param>
        /// <param name="connection">Connection Flag</param>
        /// <returns>DataReader interface</returns>
		public DataReaderInfo CreateDataReader(string command, ref ServiceParameter[] dbParameterCollection, CommandBehavior behavior, DbCommandTree dbCommandTree, string clientAddress, Guid connection)
        {
            // The hold covers only this call. The returned DataReaderInfo holds no channel, and
            // later reader calls such as Read or GetValue each take their own hold.
            ChannelProxy theChannel = Channel;
            try
            {
                DataReaderInfo dataReaderInfo;
                // dbParameterCollection is passed by ref, so whatever array the channel call
                // leaves in it is what the caller's variable holds afterwards.
                dataReaderInfo = theChannel.DataService.CreateDataReader(command, ref dbParameterCollection, behavior, dbCommandTree, clientAddress, connection);
                theChannel.dec(false);
                return dataReaderInfo;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// When executing a Command and no results was expected
        /// </summary>
        /// <param name="commandText">Text of the Command</param>
        /// <param name="dbParameterCollection">Command Parameter Collection</param>
        /// <param name="dbCommandTree">Command Tree that generate this command</param>
        /// <param name="clientAddress">Client Address</param>
        /// <param name="connection">Connection flag</param>
        /// <returns>Return a result of row afectated</returns>
		public int ExecuteNonQuery(string commandText, ref ServiceParameter[] dbParameterCollection, DbCommandTree dbCommandTree, string clientAddress, Guid connection)
        {
            // Follows the same hold, call and release pattern as CreateDataReader, but returns
            // only the service's row count.
            ChannelProxy theChannel = Channel;
            try
            {
                int rows = 0;
                // As in CreateDataReader, the parameter array is ref, so whatever the call assigns
                // to it reaches the caller. The starting 0 is always overwritten or never
                // returned.
                rows = theChannel.DataService.ExecuteNonQuery(commandText, ref dbParameterCollection, dbCommandTree, clientAddress, connection);
                theChannel.dec(false);
                return rows;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {

                // A transport failure here leaves it unknown whether the command ran on the
                // service. This method only ends the proxy and rethrows.
                theChannel.dec(true);
                throw ex;
            }

        }

        #region Transaction Handling

        /// <summary>
        /// Starting a transaction that related to a certain connection
        /// </summary>
        /// <param name="transactionId">Transaction flag used by the locador to identify it</param>
        /// <param name="connectionId">Connection flag</param>
		public void BeginTransaction(Guid transactionId, Guid connectionId)
        {
            // The transaction id is chosen by the caller and sent with the connection id. No check
            // on either id happens here, so any rejection comes from the service.
            ChannelProxy theChannel = Channel;
            try
            {
                theChannel.DataService.BeginTransaction(transactionId, connectionId);
                theChannel.dec(false);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// Commit a transaction
        /// </summary>
        /// <param name="transactionId">Transaction Flag</param>
		public void Commit(Guid transactionId)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                // A fault keeps the proxy, so a RollBack sent after a failed Commit goes out on
                // the same channel unless another thread has ended the proxy in the meantime.
                theChannel.DataService.Commit(transactionId);
                theChannel.dec(false);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }

        /// <summary>
        /// Rollback a Transacion
        /// </summary>
        /// <param name="transactionId">Transaction FLag</param>
		public void RollBack(Guid transactionId)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                // RollBack takes only the transaction id. The pairing with a connection was given
                // to the service earlier, in BeginTransaction.
                theChannel.DataService.RollBack(transactionId);
                theChannel.dec(false);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }
        #endregion

        #region IDataReader Methods
        /// <summary>
        /// To close the reader
        /// </summary>
        /// <param name="handle">Reader flag</param>
		public void Close(Guid handle)
        {
            // Releases a reader on the service by its handle. The channel hold taken here is
            // unrelated and is released as in any other call.
            ChannelProxy theChannel = Channel;
            try
            {
                theChannel.DataService.Close(handle);
                theChannel.dec(false);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// Return a DataTable that describe metadata about all columns provided in this reader
        /// </summary>
        /// <param name="handle">Reader flag</param>
		public System.Data.DataTable GetSchemaTable(Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                // The null start value is never returned: the table either comes from the reply or
                // the method throws.
                DataTable dataTable=null;
                dataTable = theChannel.DataService.GetSchemaTable(handle);
                theChannel.dec(false);
                return dataTable;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// Each reader call sends only the handle, and this class keeps no reader state between
		/// calls, so all position and result-set state lives on the service.
		/// </summary>
		public bool NextResult(Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                bool result;
                result = theChannel.DataService.NextResult(handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }

		/// <summary>
		/// The out value is assigned only by the reply. If the call throws, the caller never
		/// receives the value.
		/// </summary>
		public bool Read(Guid handle, out DataReaderInfo dataReaderInfo)
        {
            // Each Read costs a full round trip and takes its own hold, so a loop over n rows
            // takes n holds, each released before the next.
            ChannelProxy theChannel = Channel;
            try
            {
                bool result;
                result = theChannel.DataService.Read(handle, out dataReaderInfo);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                // A transport failure during Read ends this proxy, so the next Read with the same
                // handle goes out on a new channel.
                theChannel.dec(true);
                throw ex;
            }
        }
        
        /// <summary>
        /// To dispose the reader
        /// </summary>
        /// <param name="transactionId"></param>
		public void Dispose(Guid transactionId)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                // The Guid parameter, named transactionId, is passed on unchanged under that name.
                theChannel.DataService.Dispose(transactionId);
                theChannel.dec(false);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }
        #endregion

        #region IDataRecord Methods
		/// <summary>
		/// Every record accessor below follows the same pattern. The ordinal and handle go to the
		/// service, and the value comes back in the reply. Each value costs one full round trip, and a
		/// bad ordinal or handle comes back as a converted service fault.
		/// </summary>
		public string GetName(int ordinal, Guid handle)
        {
            // The ordinal is not range-checked locally. An out-of-range ordinal reaches the
            // service as is.
            ChannelProxy theChannel = Channel;
            try
            {
                string result;
                result = theChannel.DataService.GetName(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }

		/// <summary>
		/// values is ref, so whatever array the channel call leaves in it is what the caller holds
		/// afterwards. The int returned is the service's count, not a length computed here.
		/// </summary>
		public int GetValues(Guid handle, ref Object[] values)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                int result;
                result = theChannel.DataService.GetValues(handle, ref values);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// Checking for null is a round trip of its own. Calling IsDbNull and then a typed getter
		/// costs two calls and two holds.
		/// </summary>
		public bool IsDbNull(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                bool result;
                result = theChannel.DataService.IsDbNull(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }

		/// <summary>
		/// The name string is sent unchanged. Matching it to a column happens on the service.
		/// </summary>
		public int GetOrdinal(string name, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                int result;
                result = theChannel.DataService.GetOrdinal(name, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }

		/// <summary>
		/// The type name is returned exactly as the service reports it, with no mapping in this
		/// client.
		/// </summary>
		public string GetDataTypeName(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                string result;
                result = theChannel.DataService.GetDataTypeName(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }

		/// <summary>
		/// The Type object comes back from the channel call and is returned without any lookup or
		/// conversion here.
		/// </summary>
		public Type GetFieldType(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                Type result;
                result = theChannel.DataService.GetFieldType(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// The value is returned as an untyped object from the reply. Any cast to a column type is
		/// left to the caller.
		/// </summary>
		public object GetValue(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                object result;
                result = theChannel.DataService.GetValue(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// The enumerator is the object returned by the call. Moving it forward makes no calls
		/// through this client.
		/// </summary>
		public IEnumerator GetEnumerator(Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                IEnumerator enume;
                // The hold is released as soon as the enumerator is returned, so it does not cover
                // the caller's later use of the enumerator.
                enume = theChannel.DataService.GetEnumerator(handle);
                theChannel.dec(false);
                return enume;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// Like the other typed getters, the result is typed by the channel call itself, and this
		/// client does no conversion or range check.
		/// </summary>
		public bool GetBoolean(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                bool result;
                result = theChannel.DataService.GetBoolean(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// The byte from the reply is returned as is, with no conversion in this client.
		/// </summary>
		public Byte GetByte(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                byte result;
                result = theChannel.DataService.GetByte(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// The buffer, offsets and length are sent with the request. The method returns the long
		/// from the reply. The buffer is not passed by ref, so nothing in this method
		/// copies data back into the caller's array.
		/// </summary>
		public long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                long result;
                // The long result is whatever the channel call returns, and the method passes it
                // back unchanged.
                result = theChannel.DataService.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }

		/// <summary>
		/// The char from the reply is returned unchanged. The ordinal and handle go out exactly as
		/// given.
		/// </summary>
		public char GetChar(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                char result;
                result = theChannel.DataService.GetChar(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// The buffer handling is the same as in GetBytes. The buffer is sent with the request, and
		/// the return value is the long from the reply.
		/// </summary>
		public long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                long result;
                // Offsets and length are sent unchanged, and no bounds check against buffer is
                // made here.
                result = theChannel.DataService.GetChars(ordinal, dataOffset, buffer, bufferOffset, length, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }

		/// <summary>
		/// A Guid column value travels like any other typed value. It is separate from the handle
		/// Guid, which only names the reader on the service.
		/// </summary>
		public Guid GetGuid(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                Guid result;
                result = theChannel.DataService.GetGuid(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }

		/// <summary>
		/// No widening or narrowing happens here. The Int16 comes straight from the channel call.
		/// </summary>
		public Int16 GetInt16(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                Int16 result;
                result = theChannel.DataService.GetInt16(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// The int from the reply is returned unchanged, with no conversion in this client.
		/// </summary>
		public Int32 GetInt32(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                int result;
                result = theChannel.DataService.GetInt32(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// The long from the reply is returned unchanged, with no conversion in this client.
		/// </summary>
		public Int64 GetInt64(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                long result;
                result = theChannel.DataService.GetInt64(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }

		/// <summary>
		/// The provider-specific type is forwarded as is, so it can differ from what GetFieldType
		/// reports for the same ordinal.
		/// </summary>
		public Type GetProviderSpecificFieldType(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                Type result;
                result = theChannel.DataService.GetProviderSpecificFieldType(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// The provider-specific value is returned as an untyped object from the reply, with no
		/// cast here.
		/// </summary>
		public object GetProviderSpecificValue(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                object result;
                result = theChannel.DataService.GetProviderSpecificValue(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
         }

		/// <summary>
		/// The values array is passed by value, unlike GetValues. Only the returned count comes
		/// back in the reply, and nothing from the reply is assigned to the array here.
		/// </summary>
		public int GetProviderSpecificValues(Object[] values, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                int result;
                // values is sent with the request, but the only data used from the reply is the
                // returned count.
                result = theChannel.DataService.GetProviderSpecificValues(values, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// The string from the reply is returned unchanged. Any handling of a database null is left
		/// to the service's reply.
		/// </summary>
		public String GetString(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                string result;
                result = theChannel.DataService.GetString(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }
        #endregion

        #region IDataReader Properties
		/// <summary>
		/// Depth is asked of the service on every call and never cached here.
		/// </summary>
		public int GetDepth(Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                int result;
                result = theChannel.DataService.GetDepth(handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// This reports the service-side reader's state. It is tracked separately from the
		/// channel's ended flag, and neither one affects the other.
		/// </summary>
		public bool GetIsClosed(Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                bool result;
                result = theChannel.DataService.GetIsClosed(handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }

		/// <summary>
		/// The count is read from the service each time, and nothing is kept between calls.
		/// </summary>
		public int GetRecordsAffected(Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                int result;
                result = theChannel.DataService.GetRecordsAffected(handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// This is a round trip separate from GetFieldCount, even though the two may often return
		/// the same number.
		/// </summary>
		public int GetVisibleFieldCount(Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                int result;
                result = theChannel.DataService.GetVisibleFieldCount(handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }
        #endregion

        #region IDataReader Additional Methods
		/// <summary>
		/// The DateTime is returned as the channel call produced it, and this client does not
		/// change its Kind or time zone.
		/// </summary>
		public DateTime GetDateTime(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                DateTime result;
                result = theChannel.DataService.GetDateTime(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// The decimal from the reply is returned unchanged, with no rounding or conversion in this
		/// client.
		/// </summary>
		public decimal GetDecimal(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                decimal result;
                result = theChannel.DataService.GetDecimal(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }

		/// <summary>
		/// The double from the reply is returned unchanged, with no conversion in this client.
		/// </summary>
		public double GetDouble(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                double result;
                result = theChannel.DataService.GetDouble(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }

		/// <summary>
		/// The float comes straight from the channel call, without being widened or narrowed here.
		/// </summary>
		public float GetFloat(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                float result;
                result = theChannel.DataService.GetFloat(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }

		/// <summary>
		/// This asks the service every time. Code that loops up to the field count should read it
		/// once, since each read costs a round trip.
		/// </summary>
		public int GetFieldCount(Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                int result;
                result = theChannel.DataService.GetFieldCount(handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// An ordinal-based lookup that returns the value as an object. It follows the same path as
		/// GetValue but is a separate service operation.
		/// </summary>
		public object GetThisByOrdinal(int ordinal, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                object result;
                result = theChannel.DataService.GetThisByOrdinal(ordinal, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// The name-based counterpart of GetThisByOrdinal. The name is matched on the service, not
		/// here.
		/// </summary>
		public object GetThisByName(string name, Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                object result;
                result = theChannel.DataService.GetThisByName(name, handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }
        }

		/// <summary>
		/// The answer comes from the service on each call, and nothing is cached in this client.
		/// </summary>
		public bool GetHasRows(Guid handle)
        {
            ChannelProxy theChannel = Channel;
            try
            {
                bool result;
                result = theChannel.DataService.GetHasRows(handle);
                theChannel.dec(false);
                return result;
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                theChannel.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                theChannel.dec(true);
                throw ex;
            }

        }
        #endregion
    }
}
