/*
 * Wraps a WCF channel to the notification service so that callers use
 * BrinoDor.DataServiceNotificatorInterface as plain blocking calls. The provider builds a client,
 * and the client creates a channel on first use, wrapped in a reference-counted ChannelProxy. Each
 * notification method takes the proxy through Channel, runs the service's Begin/End pair while
 * waiting on a semaphore, then gives its reference back. A service fault keeps the channel, while
 * any other failure marks the proxy ended: it is aborted once its last call in flight returns, and
 * the next call gets a new channel.
 */
using BrinoDor;
using System;
using HostUtilities;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;
using System.Collections.Generic;

namespace DataServiceNotificatorInterface.Client
{
    /// <summary>
    /// Every GetClient call builds a separate client, each with its own channel.
    /// </summary>
    public class DataServiceNotificatorClientProvider : IServiceClientProvider<BrinoDor.DataServiceNotificatorInterface>
    {
        /// <summary>
        /// Metodo che permette di restituire l'istanza per invocazioni del servizio di interfacciamento
        /// </summary>
        /// <param name="binding">Configurazione di binding usata dal client</param>
        /// <param name="endpointAddress">Indirizzo con le informazioni di connessione per invocazioni del servizio di interfacciamento</param>
        /// <param name="endpointBehavior">Comportamento associato al client</param>
        /// <returns>istanza per invocazioni remote del servizio</returns>
        public BrinoDor.DataServiceNotificatorInterface GetClient(Binding binding, EndpointAddress endpointAddress, IEndpointBehavior endpointBehavior)
        {
            return new DataServiceNotificatorClientBase(binding, endpointAddress, endpointBehavior);
        }
    }

    public class DataServiceNotificatorClientBase: BrinoDor.DataServiceNotificatorInterface
    {
        #region [- ChannelProxy -]

        /// <summary>
        /// Counts the calls in flight on one channel, so that ending it after a failure waits for
        /// those calls before aborting it; its own monitor guards Ended and Ref and is also the
        /// lock the client takes around its check and increment.
        /// </summary>
        private class ChannelProxy
        {
            private bool Ended;
            public DataServiceNotificatorInterface DataService;
            /// <summary>
            /// Number of calls holding this proxy: the Channel getter adds one, and each
            /// notification method removes exactly one.
            /// </summary>
            int Ref;
            public ChannelProxy()
            {
                Ended = false;
                Ref = 0;
            }
            public void inc()
            {
                lock (this)
                {
                    Ref++;
                }
            }
            public void dec(bool end)
            {
                lock (this)
                {
                    // Ended is only ever set, never cleared, so once a call has failed the proxy
                    // stays ended and the Channel getter replaces it.
                    if (end)
                    {
                        Ended = end;
                    }
                    Ref--;
                    // Example: calls A and B share a proxy with Ref 2; A fails and dec(true)
                    // leaves Ref at 1, so B keeps the channel; when B finishes, dec(false) brings
                    // Ref to 0 with Ended set, and the channel is aborted.
                    if (Ref == 0 && Ended)
                    {
                        // Errors from Abort are swallowed because an ended proxy is never handed
                        // out again.
                        try
                        {
                            ((IChannel)DataService).Abort();
                        }
                        catch(Exception)
                        {
                        }
                    }
                }
            }
            public bool CheckIfIsEnded()
            {
                lock (this)
                {
                    return Ended;
                }
            }
        }

        #endregion

        readonly Binding _binding;
        readonly EndpointAddress _endpointAddress;

        /// <summary>
        /// Current proxy; once ended it is replaced rather than reused, while calls still holding
        /// the old one finish on it.
        /// </summary>
        DataServiceNotificatorClientBase.ChannelProxy _channel;
        readonly IEndpointBehavior _endpointBehavior;

        /// <summary>
        /// A channel of its own factory, as the static ChannelFactory.CreateChannel builds it, with
        /// the caller's behaviour on the factory's endpoint (under Mono the credential headers
        /// travel only through it). Aborting an ended channel then leaves later channels usable.
        /// </summary>
        DataServiceNotificatorInterface CreateChannel()
        {
            var factory = new ChannelFactory<DataServiceNotificatorInterface>(_binding, _endpointAddress);
            if (_endpointBehavior != null)
                factory.Endpoint.Behaviors.Add(_endpointBehavior);
            return factory.CreateChannel();
        }

        ChannelProxy Channel { 
            get{
                lock (this) 
                {
                    // The channel and its factory are built on the first call, not in the
                    // constructor.
                    if (_channel == null)
                    {
                        _channel = new ChannelProxy() { DataService = CreateChannel() };
                    }

                    // The check and the count are taken under the proxy's own lock, so a failing
                    // call cannot end and abort it in between.
                    lock (_channel)
                    {
                        // An ended proxy is swapped for a new one, and the old one is left for its
                        // remaining holders to release.
                        if (_channel.CheckIfIsEnded())
                        {
                            _channel = new ChannelProxy() { DataService = CreateChannel() };
                        }
                        _channel.inc();
                        return _channel;
                    }
                }
            } 
        }

        public DataServiceNotificatorClientBase(Binding binding, EndpointAddress endpointAddress, IEndpointBehavior endpointBehavior = null)
        {
            _endpointBehavior = endpointBehavior;
            _binding = binding;
            _endpointAddress = endpointAddress;
        }

        /// <summary>
        /// Completion callback for all four Begin calls: it releases the semaphore passed as the
        /// call's state, waking the thread that waits on it.
        /// </summary>
        void AsyncCallback(IAsyncResult ar)
        {
            ((SemaphoreSlim)ar.AsyncState).Release();
        }
        
        /// <summary>
        /// Blocks until the service has handled the addition; the reference taken through Channel
        /// is given back once on every path: after End on success, in the fault handler, or in the
        /// general handler.
        /// </summary>
        public void onEntityAdded(KeyValuePair<string,object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
            // If creating the channel throws here, no count was taken and the try block is never
            // entered, so no dec is owed.
            ChannelProxy channelProxy = Channel;
            try
            {
                using(SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0))
                {
                    // If the operation completes synchronously, the callback can release before
                    // Wait is reached; the semaphore then holds a count of 1 and Wait returns at
                    // once.
                    IAsyncResult asyncResult = channelProxy.DataService.BeginonEntityAdded(key , typeOfValue , userUniqueIdentifier , AsyncCallback, semaphoreSlim);
                    semaphoreSlim.Wait();
                    
                    // End raises any error of the operation, including service faults, which the
                    // handlers below sort.
                    channelProxy.DataService.EndonEntityAdded(asyncResult);
                    channelProxy.dec(false);
                }
            }
            catch (FaultException<ExceptionDetail> e)
            {
                // A FaultException<ExceptionDetail> is an error reported by the service, so the
                // channel stays usable and ExceptionHelper turns the detail into a local
                // exception.
                channelProxy.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(e.Detail);
            }
            catch (System.Exception ex)
            {
                // Any other error, such as a communication failure or timeout, marks the channel
                // ended so that later calls get a new one.
                channelProxy.dec(true);
                throw ex;
            }
        }
  		
        /// <summary>
        /// Same sequence as onEntityAdded for a deletion, with the same reference counting and
        /// error handling.
        /// </summary>
        public void onEntityDeleted(KeyValuePair<string,object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
            ChannelProxy channelProxy = Channel;
            try
            {
                using(SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0))
                {
                    IAsyncResult asyncResult = channelProxy.DataService.BeginonEntityDeleted(key , typeOfValue , userUniqueIdentifier , AsyncCallback, semaphoreSlim);
                    semaphoreSlim.Wait();
                    
                    channelProxy.DataService.EndonEntityDeleted(asyncResult);
                    channelProxy.dec(false);
                }
            }
            catch (FaultException<ExceptionDetail> e)
            {
                channelProxy.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(e.Detail);
            }
            catch (System.Exception ex)
            {
                channelProxy.dec(true);
                throw ex;
            }
        }
  		
        /// <summary>
        /// Same sequence as onEntityAdded for a change.
        /// </summary>
        public void onEntityChanged(KeyValuePair<string,object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
            ChannelProxy channelProxy = Channel;
            try
            {
                using(SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0))
                {
                    IAsyncResult asyncResult = channelProxy.DataService.BeginonEntityChanged(key , typeOfValue , userUniqueIdentifier , AsyncCallback, semaphoreSlim);
                    semaphoreSlim.Wait();
                    
                    channelProxy.DataService.EndonEntityChanged(asyncResult);
                    channelProxy.dec(false);
                }
            }
            catch (FaultException<ExceptionDetail> e)
            {
                channelProxy.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(e.Detail);
            }
            catch (System.Exception ex)
            {
                channelProxy.dec(true);
                throw ex;
            }
        }
  		
        /// <summary>
        /// Same sequence as onEntityAdded for a materialization.
        /// </summary>
        public void onEntityMaterialized(KeyValuePair<string,object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
            ChannelProxy channelProxy = Channel;
            try
            {
                using(SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0))
                {
                    IAsyncResult asyncResult = channelProxy.DataService.BeginonEntityMaterialized(key , typeOfValue , userUniqueIdentifier , AsyncCallback, semaphoreSlim);
                    semaphoreSlim.Wait();
                    
                    channelProxy.DataService.EndonEntityMaterialized(asyncResult);
                    channelProxy.dec(false);
                }
            }
            catch (FaultException<ExceptionDetail> e)
            {
                channelProxy.dec(false);
                throw ExceptionHelper.ExceptionDetailToException(e.Detail);
            }
            catch (System.Exception ex)
            {
                channelProxy.dec(true);
                throw ex;
            }
        }
  		
	}

    /// <summary>
    /// Contract the channel is built on: it extends the BrinoDor interface with the asynchronous
    /// Begin/End form of the four notifications, which the client calls instead of the inherited
    /// methods.
    /// </summary>
    [ServiceContract]
    internal interface DataServiceNotificatorInterface: BrinoDor.DataServiceNotificatorInterface
    {
        /// <summary>
        /// With AsyncPattern, WCF pairs each Begin method with the End method of the same name and
        /// exposes the pair as one operation named without the Begin prefix.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginonEntityAdded(KeyValuePair<string,object>[] key, string typeOfValue, string userUniqueIdentifier, AsyncCallback asyncCallback, object state);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginonEntityDeleted(KeyValuePair<string,object>[] key, string typeOfValue, string userUniqueIdentifier, AsyncCallback asyncCallback, object state);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginonEntityChanged(KeyValuePair<string,object>[] key, string typeOfValue, string userUniqueIdentifier, AsyncCallback asyncCallback, object state);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginonEntityMaterialized(KeyValuePair<string,object>[] key, string typeOfValue, string userUniqueIdentifier, AsyncCallback asyncCallback, object state);
        /// <summary>
        /// The End methods need no OperationContract of their own; each completes the operation
        /// started by its matching Begin and throws that operation's error, if any.
        /// </summary>
        void EndonEntityAdded(IAsyncResult asyncResult);
        void EndonEntityDeleted(IAsyncResult asyncResult);
        void EndonEntityChanged(IAsyncResult asyncResult);
        void EndonEntityMaterialized(IAsyncResult asyncResult);
    }
}
