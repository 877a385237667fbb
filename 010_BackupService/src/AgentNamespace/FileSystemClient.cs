/*
 * Forwards file-system operations to a remote service over a WCF channel that is built from a
 * binding, an endpoint address and a behaviour passed in by the caller. Every forwarding method
 * gets its ChannelProxy from the Channel property, which counts the call on that proxy. On the way
 * out the method calls dec on the same proxy: false after success or a service fault, true after
 * any other exception. When a proxy is marked ended and its last running call finishes, the proxy
 * is aborted, and the next caller gets a new one. The nested service contract adds Begin/End pairs
 * on top of the inherited GALROVEL interface, and that contract is the type the channel factory
 * builds.
 */
using GALROVEL.FileSystem;
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using GALROVEL.FileSystem.Index;
using DirectoryConfig = GALROVEL.FileSystem.DirectoryConfig;
using System.Collections.Generic;
using HSMMetaData;

namespace BackupService.AgentNamespace
{
    /// <summary>
    /// Callers use this class through the GALROVEL interface, and each call they make becomes one
    /// remote round trip. The only state shared between threads is the current proxy in _channel.
    /// </summary>
    public class FileSystemClientBase : GALROVEL.FileSystem.IFileSystemInterface, IDisposable
    {
        /// <summary>
        /// Built once in the constructor and kept for the client's lifetime. Every proxy it creates
        /// shares the same binding, address and added behaviour.
        /// </summary>
        private readonly ChannelFactory<IFileSystemInterface> _channelFactory;
        /// <summary>
        /// Holds the proxy handed to new callers. It is null until first use and is replaced once
        /// it is marked ended. After a replacement, an older proxy lives on only in the locals of
        /// calls still running on it.
        /// </summary>
        private ChannelProxy _channel;
        private ChannelProxy Channel
        {
            // Each read of this property counts the caller on the proxy it returns. So each read
            // must be matched by exactly one dec on that same proxy, or Ref never reaches zero and
            // an ended proxy is never aborted.
            get
            {
                // The outer lock serialises creation and replacement, so two first callers cannot
                // both build a proxy and lose one of them along with its count.
                lock (this)
                {
                    // The first caller creates the proxy, because the constructor creates no
                    // channel.
                    if (_channel == null)
                    {
                        _channel = new ChannelProxy
                        {
                            DataService = _channelFactory.CreateChannel()
                        };
                    }

                    // A proxy is marked ended only after a call on it failed with a non-fault
                    // exception. From then on new callers get a fresh channel, while calls already
                    // running keep the old one. The check and the count are taken under the
                    // proxy's own lock, so another thread's dec cannot end and abort it in between.
                    lock (_channel)
                    {
                        if (_channel.CheckIfIsEnded())
                        {
                            _channel = new ChannelProxy
                            {
                                DataService = _channelFactory.CreateChannel()
                            };
                        }
                        // Example: proxy A has Ref 1 and its call fails, so dec(true) sets Ended,
                        // drops Ref to 0 and aborts A. The next read sees Ended, builds B and
                        // returns B with Ref 1.
                        _channel.inc();
                        return _channel;
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is opened here. The first channel is created lazily on the first call through
        /// Channel.
        /// </summary>
        public FileSystemClientBase(System.ServiceModel.Channels.Binding binding, EndpointAddress endpointAddress,
            System.ServiceModel.Description.IEndpointBehavior endpointBehavior)
        {
            // The behaviour is added before any channel is created, so it applies to every proxy
            // this factory produces.
            _channelFactory = new ChannelFactory<IFileSystemInterface>(binding, endpointAddress);
            // The behaviour puts the agent's credentials on each call.
            _channelFactory.Endpoint.Behaviors.Add(endpointBehavior);
        }

        /// <summary>
        /// All remote calls below follow the same pattern: the synchronous operation on the proxy
        /// (under Mono an End call after its completion callback could wait forever). A
        /// FaultException carries a server-side error, so the channel is still usable and is
        /// released without ending it. Any other exception marks the channel ended, so the next
        /// caller rebuilds it.
        /// </summary>
        public uint Read(long streamHandle, byte[] array, uint offset, uint count)
        {
            // The proxy is read into a local exactly once. The dec calls below then release the
            // very proxy that was counted, even if another thread replaces _channel in the
            // meantime.
            var myChannel = Channel;
            try
            {
                // Calls the synchronous member that the contract inherits. The result is kept in a
                // local so that dec can run before it is returned.
                var output = myChannel.DataService.Read(streamHandle, array, offset, count);
                // The count is released on success as well, or the proxy would stay busy forever
                // and never be aborted once ended.
                myChannel.dec(false);
                return output;
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                // This catch must stay above the general one: C# rejects a catch for a derived
                // type that follows a catch for Exception.
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                // dec(true) flags the proxy, and it is aborted here only if this was the last
                // running call. Example: calls X and Y share proxy A with Ref 2. X times out, so
                // Ref drops to 1 and Ended is set. When Y completes, Ref reaches 0 and A is
                // aborted.
                myChannel.dec(true);
                throw ex;
            }
        }


        /// <summary>
        /// Follows the same pattern as Read. The uint returned is whatever the remote side reports,
        /// passed on unchanged.
        /// </summary>
        public uint Write(long streamHandle, byte[] array, uint offset, uint count)
        {
            var myChannel = Channel;
            try
            {
                var output = myChannel.DataService.Write(streamHandle, array, offset, count);
                myChannel.dec(false);
                return output;
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the long from the remote side unchanged. Read, Write and Close take a
        /// streamHandle of the same type. The proxy used for those later calls may differ from this
        /// one if a failure replaced it in between.
        /// </summary>
        public long OpenFile(string path, ulong? startIndex, ulong? endIndex, long userState, ActionOnExist fileMode,
            FileShare fileShare, FileAccess fileAccess, MetaData metaData)
        {
            var myChannel = Channel;
            try
            {
                var output = myChannel.DataService.OpenFile(path, startIndex, endIndex, userState, fileMode, fileShare, fileAccess, metaData);
                myChannel.dec(false);
                return output;
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// A false reply is an ordinary result and is returned like any other. Only exceptions
        /// affect the proxy's state.
        /// </summary>
        public bool Exists(string path, bool directoryOrFile)
        {
            var myChannel = Channel;
            try
            {
                var output = myChannel.DataService.Exists(path, directoryOrFile);
                myChannel.dec(false);
                return output;
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// With no return value, dec(false) follows the call directly. deleteOnClose is only
        /// forwarded; no local file is touched.
        /// </summary>
        public void Close(long streamHandle, bool deleteOnClose)
        {
            var myChannel = Channel;
            try
            {
                myChannel.DataService.Close(streamHandle, deleteOnClose);
                myChannel.dec(false);
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// config and metaData travel as arguments, and the directory object returned is the one
        /// built from the reply.
        /// </summary>
        public directory CreateDirectory(string path, long userState, DirectoryConfig config, MetaData metaData)
        {
            var myChannel = Channel;
            try
            {
                var output = myChannel.DataService.CreateDirectory(path, userState, config, metaData);
                myChannel.dec(false);
                return output;
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// The path is only forwarded; nothing here resolves it against a local drive.
        /// </summary>
        public ulong GetRemainingBytes(string path)
        {
            var myChannel = Channel;
            try
            {
                var output = myChannel.DataService.GetRemainingBytes(path);
                myChannel.dec(false);
                return output;
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        public void MountAsRaw(string path, long userState)
        {
            throw new NotImplementedException();
        }

        public DestinationInfo FormatAsRaw(string path, FileSystemType fileSystemType, bool enableCompression,
            long userState)
        {
            throw new NotImplementedException();
        }


        public void GetFileTimeUtc(long handle, out DateTime create, out DateTime change, out DateTime access)
        {
            throw new NotImplementedException();
        }

        public void SetFileTimeUtc(long handle, DateTime create, DateTime change, DateTime access)
        {
            throw new NotImplementedException();
        }

        public DestinationInfo GetTapeInfo(string path)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// fileSystemEntry is assigned only when the call succeeds.
        /// </summary>
        public EnumerationResultHolder EnumerateFileSystemEntries(bool withParentium, long? handle,
            out object fileSystemEntry, string path, string searchPattern,
            long userState, SearchOption searchOption, DateTime? selectByNotAccessedFrom,
            DateTime? selectByModifiedAfterDateTime, DateTime? selectByCreateAfterDateTime
            , bool? selectByArchiveBit, int level)
        {
            // Selection by pattern, dates, archive bit and level is left entirely to the remote
            // side. This method passes every argument through without checks.
            var myChannel = Channel;
            try
            {
                var output = myChannel.DataService.EnumerateFileSystemEntries(withParentium, handle,
                    out fileSystemEntry, path, searchPattern, userState, searchOption, selectByNotAccessedFrom,
                    selectByModifiedAfterDateTime, selectByCreateAfterDateTime, selectByArchiveBit, level);
                myChannel.dec(false);
                return output;
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// Like GetRemainingBytes, this is a single query whose ulong comes straight from the
        /// reply.
        /// </summary>
        public ulong GetSize(string path)
        {
            var myChannel = Channel;
            try
            {
                var output = myChannel.DataService.GetSize(path);
                myChannel.dec(false);
                return output;
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }
        /// <summary>
        /// Takes no arguments, yet it still counts on the shared proxy and can end it like any
        /// other call.
        /// </summary>
        public string GetName()
        {
            var myChannel = Channel;
            try
            {
                var output = myChannel.DataService.GetName();
                myChannel.dec(false);
                return output;
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// Mount and UnMount are separate round trips. A non-fault failure between them swaps the
        /// proxy, so UnMount may run on a different channel.
        /// </summary>
        public void Mount(string path, long userState)
        {
            var myChannel = Channel;
            try
            {
                myChannel.DataService.Mount(path, userState);
                myChannel.dec(false);
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// A service fault here leaves the channel usable, so a later Mount can go out on the same
        /// proxy.
        /// </summary>
        public void UnMount(string path)
        {
            var myChannel = Channel;
            try
            {
                myChannel.DataService.UnMount(path);
                myChannel.dec(false);
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// The whole list of units goes out in one request, so a non-fault failure ends the proxy
        /// for all of them at once. The CopyResult is returned as received.
        /// </summary>
        public CopyResult Copy(List<CopyRequestUnit> copyRequestUnits, ActionOnExist actionOnExist, long userState,
            ulong? startOfFile, ulong? endOfFile, int metadataLevel)
        {
            var myChannel = Channel;
            try
            {
                var output = myChannel.DataService.Copy(copyRequestUnits, actionOnExist, userState, startOfFile, endOfFile, metadataLevel);
                myChannel.dec(false);
                return output;
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// No result is returned; success is signalled only by the absence of an exception.
        /// </summary>
        public void Delete(string path, long userState)
        {
            var myChannel = Channel;
            try
            {
                myChannel.DataService.Delete(path, userState);
                myChannel.dec(false);
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// statusInfo is sent with the request and then overwritten from the reply.
        /// </summary>
        public void CheckOperationStatus(long userState, ref StatusInfo statusInfo)
        {
            // If the call throws, statusInfo keeps whatever the caller passed in, because it is
            // rewritten only from a reply.
            var myChannel = Channel;
            try
            {
                myChannel.DataService.CheckOperationStatus(userState, ref statusInfo);
                myChannel.dec(false);
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// Forwards all four arguments and returns the DestinationInfo from the reply.
        /// </summary>
        public DestinationInfo Format(string path, FileSystemType fileSystemType, bool enableCompression,
            long userState)
        {
            var myChannel = Channel;
            try
            {
                var output = myChannel.DataService.Format(path, fileSystemType, enableCompression, userState);
                myChannel.dec(false);
                return output;
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        public int GetMaxBlockSize(string path)
        {
            throw new NotImplementedException();
        }

        public object GetRequestFileSystemEntryInfo(string path, long handle = 0)
        {
            throw new NotImplementedException();
        }

        public void CancelIo(long handle)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The ticket is returned as received. CloseTicket takes it back together with a path in a
        /// later, separate call.
        /// </summary>
        public long OpenTicket(string path)
        {
            var myChannel = Channel;
            try
            {
                var output = myChannel.DataService.OpenTicket(path);
                myChannel.dec(false);
                return output;
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        /// <summary>
        /// Follows the same counting pattern, so a ticket opened on one proxy may be closed through
        /// a replacement proxy.
        /// </summary>
        public void CloseTicket(string path, long ticket)
        {
            var myChannel = Channel;
            try
            {
                myChannel.DataService.CloseTicket(path, ticket);
                myChannel.dec(false);
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        public directory GetDirectoryInfo(string path, long handle)
        {
            throw new NotImplementedException();
        }

        public ulong GetCapacity(string path)
        {
            throw new NotImplementedException();
        }

        public GALROVEL.FileSystem.IFileSystemInterface GetParentFileSystem()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The int is the remote side's answer at the moment of the call. Calls that this client
        /// itself has in flight are not added to it.
        /// </summary>
        public int GetCountOfActiveOperation(string path)
        {
            var myChannel = Channel;
            try
            {
                var output = myChannel.DataService.GetCountOfActiveOperation(path);
                myChannel.dec(false);
                return output;
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        public string GetAddressInLastFileSystem(string reWritePath)
        {
            throw new NotImplementedException();
        }

        public bool IsValid()
        {
            throw new NotImplementedException();
        }

        public void SyncIndexes()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The object result is passed back as received, without any cast.
        /// </summary>
        public object Move(string oldPath, string newPath, bool overwrite, long userState)
        {
            var myChannel = Channel;
            try
            {
                var output = myChannel.DataService.Move(oldPath, newPath, overwrite, userState);
                myChannel.dec(false);
                return output;
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                myChannel.dec(false);
                throw HostUtilities.ExceptionHelper.ExceptionDetailToException(ex.Detail);
            }
            catch (Exception ex)
            {
                myChannel.dec(true);
                throw ex;
            }
        }

        public void Finalizer()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Pairs one WCF channel with a count of the calls using it and an ended flag. Every member
        /// takes lock(this), so inc, dec and CheckIfIsEnded always see Ref and Ended together.
        /// </summary>
        private class ChannelProxy
        {
            /// <summary>
            /// Once true, this flag never returns to false: dec only ever assigns true, and a
            /// replacement is always a new object.
            /// </summary>
            private bool Ended;
            /// <summary>
            /// Set in the object initialiser inside Channel, before the proxy is handed to any
            /// caller.
            /// </summary>
            public IFileSystemInterface DataService;

            /// <summary>
            /// A new proxy starts with no callers and not ended; Channel's inc brings Ref to 1
            /// before the first caller sees it.
            /// </summary>
            public ChannelProxy()
            {
                Ended = false;
                Ref = 0;
            }

            /// <summary>
            /// Called only from Channel, while the outer lock and this proxy's lock are held.
            /// </summary>
            public void inc()
            {
                lock (this)
                {
                    Ref++;
                }
            }

            /// <summary>
            /// Aborting happens only when the count reaches zero on an ended proxy. A proxy that is
            /// never ended is not aborted even at zero, so it stays available to the next caller.
            /// </summary>
            public void dec(bool end)
            {
                lock (this)
                {
                    // This check keeps dec(false) from clearing a flag that an earlier failure
                    // set.
                    if (end)
                        Ended = end;
                    // Ref starts at 0 and is raised only by inc. With paired calls it therefore
                    // never goes below zero.
                    Ref--;
                    // Abort drops the channel without a graceful close. Errors from Abort are
                    // swallowed, so the exception the caller is already rethrowing is the one that
                    // propagates. The cast holds because proxies from CreateChannel implement
                    // ICommunicationObject.
                    if (Ref == 0 && Ended == true)
                        try
                        {
                            ((ICommunicationObject)DataService).Abort();
                        }
                        catch (Exception)
                        {
                        }
                }
            }

            /// <summary>
            /// Read by Channel to decide whether to build a replacement before counting a new
            /// caller.
            /// </summary>
            public bool CheckIfIsEnded()
            {
                lock (this)
                {
                    return Ended;
                }
            }
            /// <summary>
            /// Counts calls that took this proxy from Channel and have not yet called dec.
            /// </summary>
            private int Ref;

        }
    }

    /// <summary>
    /// This contract is declared in this namespace, so here the short name IFileSystemInterface
    /// means it, not the GALROVEL one. That is why the factory and DataService use this contract
    /// while the class names the GALROVEL interface in full.
    /// </summary>
    [ServiceContract]
    public interface IFileSystemInterface : GALROVEL.FileSystem.IFileSystemInterface, IDisposable
    {
        /// <summary>
        /// AsyncPattern tells WCF that BeginRead and EndRead form one operation named Read. The End
        /// members carry no attribute because WCF finds them by name.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginRead(long streamHandle, byte[] array, uint offset, uint count,
            AsyncCallback asyncCallback,
            object userState);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginWrite(long streamHandle, byte[] array, uint offset, uint count,
            AsyncCallback asyncCallback,
            object userState);

        /// <summary>
        /// The last two parameters of every Begin method are the callback and the caller's state
        /// object; the ones before them go on the wire.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginOpenFile(string path, ulong? startIndex, ulong? endIndex, long userState,
            ActionOnExist fileMode, FileShare fileShare, FileAccess fileAccess, MetaData metaData,
            AsyncCallback asyncCallback, object state);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginExists(string path, bool directoryOrFile, AsyncCallback asyncCallback,
            object userState);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginClose(long streamHandle, bool deleteOnClose, AsyncCallback asyncCallback,
            object userState);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCreateDirectory(string path, long useState, DirectoryConfig config,
            MetaData metaData, AsyncCallback asyncCallback, object userState);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetRemainingBytes(string path, AsyncCallback asyncCallback,
            object userState);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginEnumerateFileSystemEntries(bool withParentium, long? handle, string path, string searchPattern,
            long userState, SearchOption searchOption, DateTime? selectByNotAccessedFrom,
            DateTime? selectByModifiedAfterDateTime, DateTime? selectByCreateAfterDateTime
            , bool? selectByArchiveBit, int level,
            AsyncCallback asyncCallback, object state);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSize(string path, AsyncCallback asyncCallback,
            object userState);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetName( AsyncCallback asyncCallback,
            object userState);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginMount(string path, long userState, AsyncCallback asyncCallback,
            object state);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginUnMount(string path, AsyncCallback asyncCallback, object userState);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCopy(List<CopyRequestUnit> copyRequestUnits, ActionOnExist actionOnExist,
            long userState, ulong? startOfFile, ulong? endOfFile, int metadataLevel, AsyncCallback asyncCallback,
            object state);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginDelete(string path, long userState, AsyncCallback asyncCallback,
            object state);

        /// <summary>
        /// ref statusInfo appears in both Begin and End, so the value is sent with the request and
        /// read back from the reply.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckOperationStatus(long userState, ref StatusInfo statusInfo,
            AsyncCallback asyncCallback, object state);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFormat(string path, FileSystemType fileSystemType, bool enableCompression,
            long userState, AsyncCallback asyncCallback, object state);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCountOfActiveOperation(string path, AsyncCallback asyncCallback, object state);


        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginOpenTicket(string path, AsyncCallback asyncCallback, object state);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCloseTicket(string path, long ticket, AsyncCallback asyncCallback, object state);

        /// <summary>
        /// Each End method pairs with its Begin method by name, and its return type matches the
        /// synchronous member with the same name.
        /// </summary>
        uint EndRead(IAsyncResult asyncResult);

        uint EndWrite(IAsyncResult asyncResult);

        long EndOpenFile(IAsyncResult asyncResult);

        bool EndExists(IAsyncResult asyncResult);

        void EndClose(IAsyncResult asyncResult);

        directory EndCreateDirectory(IAsyncResult asyncResult);

        ulong EndGetRemainingBytes(IAsyncResult asyncResult);

        /// <summary>
        /// WCF expects the out and ref parameters of an End method before the IAsyncResult, which
        /// is why directory comes first here.
        /// </summary>
        EnumerationResultHolder EndEnumerateFileSystemEntries(out object directory, IAsyncResult asyncResult);

        ulong EndGetSize(IAsyncResult asyncResult);
        string EndGetName(IAsyncResult asyncResult);

        void EndMount(IAsyncResult asyncResult);

        void EndUnMount(IAsyncResult asyncResult);

        CopyResult EndCopy(IAsyncResult asyncResult);

        void EndDelete(IAsyncResult asyncResult);

        DestinationInfo EndFormat(IAsyncResult asyncResult);

        /// <summary>
        /// Same ordering rule: the ref value precedes the IAsyncResult so the reply can write it
        /// back.
        /// </summary>
        void EndCheckOperationStatus(ref StatusInfo statusInfo, IAsyncResult asyncResult);

        int EndGetCountOfActiveOperation(IAsyncResult asyncResult);

        long EndOpenTicket(IAsyncResult asyncResult);

        void EndCloseTicket(IAsyncResult asyncResult);

        /// <summary>
        /// The declaration order does not matter; BeginMove still pairs with EndMove below by name.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginMove(string oldPath, string newPath, bool overwrite, long userState,
            AsyncCallback asyncCallback, object state);

        /// <summary>
        /// Returns object, matching the synchronous Move that the client calls.
        /// </summary>
        object EndMove(IAsyncResult asyncResult);
    }
}
