/*
 * Routes one file-system interface over an agent's named resources: each path is split into agent
 * name, resource name and the rest, and the call goes to the resource registered under that name.
 * Open files and root listings get numbers from one shared counter and are kept in two maps, so
 * later Read, Write, time, Close and listing calls find the resource and its own handle. Resources
 * are added under a lock, and calls over the whole set (SyncIndexes, Finalizer, Dispose) work on a
 * copy taken under that lock. Copy runs its units in order and keeps a percentage by userState,
 * which CheckOperationStatus reads until the copy ends.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GALROVEL.FileSystem;
using GALROVEL.FileSystem.Index;
using HSMMetaData;

namespace GALROVEL.FileSystemImplement
{
    /// <summary>
    /// An agent as the server sees it: a file system named as the agent whose top-level directories
    /// are its resources, the tape slots of its settings and the FTP folders that the server adds by
    /// CreateDirectory with a DirectoryConfig. "agent/resource/rest" goes to that resource as
    /// "resource/rest"; Copy copies file by file between resources, mounting a slot's tape first.
    /// </summary>
    [System.ServiceModel.ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.Single, ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public class AgentFileSystem : IFileSystemInterface
    {
        /// <summary>
        /// Compared with a path's first segment by IsRoot and Resource; a path that starts with
        /// another name is rejected.
        /// </summary>
        private readonly string _name;
        /// <summary>
        /// Handed to each file system that CreateDirectory builds from a DirectoryConfig.
        /// </summary>
        private readonly IFileSystemCallBacks _fileSystemCallBacks;
        /// <summary>
        /// Keyed by each resource's GetName; every access locks this dictionary, because the
        /// service takes concurrent calls on its single instance.
        /// </summary>
        private readonly Dictionary<string, IFileSystemInterface> _resources = new Dictionary<string, IFileSystemInterface>();
        /// <summary>Open files: this file system's handle to the resource and its own handle.</summary>
        private readonly ConcurrentDictionary<long, KeyValuePair<IFileSystemInterface, long>> _handles = new ConcurrentDictionary<long, KeyValuePair<IFileSystemInterface, long>>();
        /// <summary>Listings of the resources, by handle.</summary>
        private readonly ConcurrentDictionary<long, IEnumerator<string>> _listings = new ConcurrentDictionary<long, IEnumerator<string>>();
        /// <summary>Running copies: the job (userState) and its percentage.</summary>
        private readonly ConcurrentDictionary<long, int> _copies = new ConcurrentDictionary<long, int>();
        /// <summary>
        /// One counter for file handles and root-listing handles, so no number appears in both
        /// maps; Interlocked increments before use, so the first handle is 1 and 0 stays free to
        /// mean "no handle".
        /// </summary>
        private long _lastHandle;

        public AgentFileSystem(string name, IFileSystemCallBacks fileSystemCallBacks)
        {
            _name = name;
            _fileSystemCallBacks = fileSystemCallBacks;
        }

        public void AddResource(IFileSystemInterface resource)
        {
            // A second resource with the same name replaces the first in the map, but handles
            // already open keep the object they were opened on.
            lock (_resources)
                _resources[resource.GetName()] = resource;
        }

        private bool IsRoot(string path)
        {
            // Slashes at either end are ignored, so "/agentA/" and "agentA" both count as the root
            // of an agent named agentA; the comparison is case-sensitive.
            return path.Trim('/') == _name;
        }

        /// <summary>The resource that the path's second segment names; resourcePath is the path from it on.</summary>
        private IFileSystemInterface Resource(string path, out string resourcePath)
        {
            // Example: "/agentA/res1/dir/f.txt" gives the segments agentA, res1, dir and f.txt.
            string[] segments = path.Trim('/').Split('/');
            IFileSystemInterface resource = null;
            // The lock covers only the lookup; the call on the resource runs outside it. A path
            // naming only the agent has one segment and throws here, which is why root-aware
            // methods test IsRoot first.
            lock (_resources)
                if (segments.Length < 2 || segments[0] != _name || !_resources.TryGetValue(segments[1], out resource))
                    throw new DirectoryNotFoundException(path);
            // The resource name stays as the first segment: the example gives "res1/dir/f.txt",
            // not "dir/f.txt".
            resourcePath = string.Join("/", segments.Skip(1));
            return resource;
        }

        private KeyValuePair<IFileSystemInterface, long> Open(long handle)
        {
            KeyValuePair<IFileSystemInterface, long> open;
            // A handle that was already closed, or was never issued by this object, raises a plain
            // Exception.
            if (!_handles.TryGetValue(handle, out open))
                throw new Exception("Invalid handle");
            return open;
        }

        public uint Read(long streamHandle, byte[] array, uint offset, uint count)
        {
            var open = Open(streamHandle);
            return open.Key.Read(open.Value, array, offset, count);
        }

        public uint Write(long streamHandle, byte[] array, uint offset, uint count)
        {
            var open = Open(streamHandle);
            return open.Key.Write(open.Value, array, offset, count);
        }

        public long OpenFile(string path, ulong? startIndex, ulong? endIndex, long userState, ActionOnExist fileMode,
            FileShare fileShare, FileAccess fileAccess, MetaData metaData)
        {
            var resource = Resource(path, out string resourcePath);
            // The caller never sees the resource's own handle, only this number mapped to the
            // pair; if the resource's OpenFile throws, the number is used up and nothing is
            // stored.
            long handle = Interlocked.Increment(ref _lastHandle);
            _handles[handle] = new KeyValuePair<IFileSystemInterface, long>(resource,
                resource.OpenFile(resourcePath, startIndex, endIndex, userState, fileMode, fileShare, fileAccess, metaData));
            return handle;
        }

        public bool Exists(string path, bool directoryOrFile)
        {
            // For the root the answer is the flag itself: it exists when asked about as a
            // directory (true) and not as a file.
            if (IsRoot(path))
                return directoryOrFile;
            return Resource(path, out string resourcePath).Exists(resourcePath, directoryOrFile);
        }

        public void Close(long streamHandle, bool deleteOnClose)
        {
            var open = Open(streamHandle);
            // The resource closes first and the entry is removed only after that returns; if the
            // close throws, the handle stays in the map.
            open.Key.Close(open.Value, deleteOnClose);
            _handles.TryRemove(streamHandle, out _);
        }

        /// <summary>On the agent itself with a DirectoryConfig: adds that resource (an FTP folder), returning null.</summary>
        public directory CreateDirectory(string path, long userState, DirectoryConfig config, MetaData metaData)
        {
            // A DirectoryConfig on a path below the root is not used to add anything; it goes down
            // to the resource with the call.
            if (IsRoot(path) && config != null)
            {
                // The new file system gets this agent as parent and the shared callbacks; the
                // config's Encoding is read as a code page number, and without one null is passed.
                AddResource(FileSystemFactory.BuildFileSystem(config.Name, this, _fileSystemCallBacks, config.FileSystemType,
                    config.Domain, config.Username, config.Password, false, 0,
                    config.Encoding.HasValue ? Encoding.GetEncoding(config.Encoding.Value) : null));
                // Once added, the resource is reachable through Resource and appears in the next
                // root listing.
                return null;
            }
            // The root without a config reaches Resource with one segment and throws
            // DirectoryNotFoundException.
            return Resource(path, out string resourcePath).CreateDirectory(resourcePath, userState, config, metaData);
        }

        public ulong GetRemainingBytes(string path)
        {
            return Resource(path, out string resourcePath).GetRemainingBytes(resourcePath);
        }

        public ulong GetSize(string path)
        {
            return Resource(path, out string resourcePath).GetSize(resourcePath);
        }

        public ulong GetCapacity(string path)
        {
            return Resource(path, out string resourcePath).GetCapacity(resourcePath);
        }

        public void Mount(string path, long userState)
        {
            Resource(path, out string resourcePath).Mount(resourcePath, userState);
        }

        public void MountAsRaw(string path, long userState)
        {
            Resource(path, out string resourcePath).MountAsRaw(resourcePath, userState);
        }

        public void UnMount(string path)
        {
            Resource(path, out string resourcePath).UnMount(resourcePath);
        }

        public DestinationInfo Format(string path, FileSystemType fileSystemType, bool enableCompression, long userState)
        {
            return Resource(path, out string resourcePath).Format(resourcePath, fileSystemType, enableCompression, userState);
        }

        public DestinationInfo FormatAsRaw(string path, FileSystemType fileSystemType, bool enableCompression, long userState)
        {
            return Resource(path, out string resourcePath).FormatAsRaw(resourcePath, fileSystemType, enableCompression, userState);
        }

        public DestinationInfo GetTapeInfo(string path)
        {
            return Resource(path, out string resourcePath).GetTapeInfo(resourcePath);
        }

        public void GetFileTimeUtc(long handle, out DateTime create, out DateTime change, out DateTime access)
        {
            var open = Open(handle);
            open.Key.GetFileTimeUtc(open.Value, out create, out change, out access);
        }

        public void SetFileTimeUtc(long handle, DateTime create, DateTime change, DateTime access)
        {
            var open = Open(handle);
            open.Key.SetFileTimeUtc(open.Value, create, change, access);
        }

        /// <summary>On the agent itself: its resources, one directory a call, the handle the same on every call.</summary>
        public EnumerationResultHolder EnumerateFileSystemEntries(bool withParentium, long? handle, out object fileSystemEntry,
            string path, string searchPattern, long userState, SearchOption searchOption, DateTime? selectByNotAccessedFrom,
            DateTime? selectByModifiedAfterDateTime, DateTime? selectByCreateAfterDateTime, bool? selectByArchiveBit, int level)
        {
            // Below the root the handle belongs to the resource and goes to it unchanged; it is
            // not stored in _listings.
            if (!IsRoot(path))
                return Resource(path, out string resourcePath).EnumerateFileSystemEntries(withParentium, handle, out fileSystemEntry,
                    resourcePath, searchPattern, userState, searchOption, selectByNotAccessedFrom, selectByModifiedAfterDateTime,
                    selectByCreateAfterDateTime, selectByArchiveBit, level);
            IEnumerator<string> listing;
            if (!handle.HasValue)
            {
                handle = Interlocked.Increment(ref _lastHandle);
                lock (_resources)
                    _listings[handle.Value] = listing = _resources.Keys.ToList().GetEnumerator();
            }
            else if (!_listings.TryGetValue(handle.Value, out listing))
                throw new Exception("Invalid handle");
            // Each call gives one name. With two resources: call 1 (no handle) returns the first
            // name and handle h, call 2 with h the second, call 3 with h a null entry and a holder
            // without handle.
            if (listing.MoveNext())
            {
                fileSystemEntry = new directory { name = listing.Current };
                return new EnumerationResultHolder { handle = handle };
            }
            // A finished listing is dropped, so a further call with its handle throws "Invalid
            // handle".
            _listings.TryRemove(handle.Value, out _);
            fileSystemEntry = null;
            return new EnumerationResultHolder();
        }

        /// <summary>
        /// Copies each unit's file, or folder tree where its From ends in "/", from its resource to the
        /// target's, mounting the tape each side names first. A unit that fails is reported unsuccessful
        /// with its reason and the next one goes on. A file or folder copied to a tape carries its index
        /// entry (a folder's with its contents), and the result the last target's tape.
        /// </summary>
        public CopyResult Copy(List<CopyRequestUnit> copyRequestUnits, ActionOnExist actionOnExist, long userState,
            ulong? startOfFile, ulong? endOfFile, int metadataLevel)
        {
            var result = new CopyResult { CopyDetail = new CopyDetail { CopyUnits = new List<CopyUnit>() } };
            // Progress for this userState starts at 0, so CheckOperationStatus reports a running
            // copy before the first unit ends.
            _copies[userState] = 0;
            try
            {
                foreach (var unit in copyRequestUnits)
                {
                    var copyUnit = new CopyUnit { From = unit.From, To = unit.To };
                    try
                    {
                        var from = Resource(unit.From, out string fromPath);
                        var to = Resource(unit.To, out string toPath);
                        // Both sides are mounted before anything is opened, for every unit,
                        // including units that share a tape.
                        from.Mount(fromPath, userState);
                        to.Mount(toPath, userState);
                        // The trailing slash marks a folder; Resource has already trimmed it, so
                        // fromPath has none.
                        if (unit.From.EndsWith("/"))
                            copyUnit.FileSystemEntry = CopyFolder(from, fromPath, to, toPath, actionOnExist, userState, unit.MetaData);
                        else
                            copyUnit.FileSystemEntry = CopyFile(from, fromPath, to, toPath, actionOnExist, userState, startOfFile, endOfFile, unit.MetaData);
                        // Set again by each successful unit with a tape target, so the result
                        // holds the tape info of the last one.
                        if (to is MountableFileSystem)
                            result.ToInfo = to.GetTapeInfo(toPath);
                        copyUnit.Successful = true;
                        // Drops the first segment of toPath, the resource name: "slot1/docs/x.txt"
                        // becomes "docs/x.txt".
                        copyUnit.Result = string.Join("/", toPath.Split('/').Skip(1));
                    }
                    catch (Exception ex)
                    {
                        // A failed unit keeps Successful false and holds the exception message,
                        // and the loop goes on with the next unit.
                        copyUnit.Result = ex.Message;
                    }
                    result.CopyDetail.CopyUnits.Add(copyUnit);
                    // Integer percentage of finished units: with 3 units it goes 33, 66, 100. An
                    // empty list never enters the loop, so nothing is divided and the result keeps
                    // 0.
                    _copies[userState] = result.ProgressPercent = result.CopyDetail.CopyUnits.Count * 100 / copyRequestUnits.Count;
                }
            }
            finally
            {
                // Removed even when an exception leaves the loop, so CheckOperationStatus reports
                // no progress once Copy returns or throws.
                _copies.TryRemove(userState, out _);
            }
            return result;
        }

        /// <summary>Copies one file with its times; gives its index entry on a tape target, else null.</summary>
        private static object CopyFile(IFileSystemInterface from, string fromPath, IFileSystemInterface to, string toPath,
            ActionOnExist actionOnExist, long userState, ulong? startOfFile, ulong? endOfFile, MetaData metaData)
        {
            // Only the source takes the start and end range; the target is written with whatever
            // the reads return.
            long source = from.OpenFile(fromPath, startOfFile, endOfFile, userState, ActionOnExist.Append, FileShare.Read, FileAccess.Read, null);
            try
            {
                long target = to.OpenFile(toPath, null, null, userState, actionOnExist, FileShare.None, FileAccess.Write, metaData);
                // 64 KiB buffer; the loop ends when Read returns 0.
                var buffer = new byte[1 << 16];
                uint count;
                while ((count = from.Read(source, buffer, 0, (uint)buffer.Length)) > 0)
                    to.Write(target, buffer, 0, count);
                // Times are copied after the data, so the target's times match the source's.
                from.GetFileTimeUtc(source, out DateTime create, out DateTime change, out DateTime access);
                to.SetFileTimeUtc(target, create, change, access);
                // The index entry is read while the target is still open, with its handle.
                var entry = to is MountableFileSystem ? to.GetRequestFileSystemEntryInfo(toPath, target) : null;
                to.Close(target, false);
                return entry;
            }
            finally
            {
                // The source is closed on success and on failure alike.
                from.Close(source, false);
            }
        }

        /// <summary>
        /// Copies a folder's tree, its folders created on the target; on a tape target gives the folder's
        /// index entry with its contents, whose own Parent stays empty so that the tree travels over WCF.
        /// </summary>
        private static object CopyFolder(IFileSystemInterface from, string fromPath, IFileSystemInterface to, string toPath,
            ActionOnExist actionOnExist, long userState, MetaData metaData)
        {
            // The target folder is created before its contents are copied into it.
            to.CreateDirectory(toPath, userState, null, metaData);
            var entries = new List<object>();
            object entry;
            // The first call passes no handle; each later call passes the handle the previous one
            // returned, until the entry comes back null.
            for (var listing = from.EnumerateFileSystemEntries(false, null, out entry, fromPath, "*", userState, SearchOption.TopDirectoryOnly, null, null, null, null, 0);
                 entry != null;
                 listing = from.EnumerateFileSystemEntries(false, listing.handle, out entry, fromPath, "*", userState, SearchOption.TopDirectoryOnly, null, null, null, null, 0))
                entries.Add(entry);
            // The folder's entry is taken once, before its contents are copied, and each copied
            // child is added to its contents.
            var folder = to is MountableFileSystem ? (directory)to.GetRequestFileSystemEntryInfo(toPath) : null;
            foreach (dynamic content in entries)
            {
                string name = content.name;
                // Dynamic dispatch lets directory entries and file entries share the loop: a
                // directory recurses, anything else is copied as a file, with the name joined by
                // "/".
                dynamic copied = content is directory
                    ? CopyFolder(from, fromPath + "/" + name, to, toPath + "/" + name, actionOnExist, userState, metaData)
                    : CopyFile(from, fromPath + "/" + name, to, toPath + "/" + name, actionOnExist, userState, null, null, metaData);
                if (folder == null)
                    continue;
                // Cleared so the child does not point back at the folder that contains it.
                copied.Parent = null;
                folder.contents.Add(copied);
            }
            return folder;
        }

        public void Delete(string path, long userState)
        {
            Resource(path, out string resourcePath).Delete(resourcePath, userState);
        }

        /// <summary>The progress of a running copy (none once it ended); a copy cannot be cancelled.</summary>
        public void CheckOperationStatus(long userState, ref StatusInfo statusInfo)
        {
            int progress;
            // Null means no copy with this userState is running.
            statusInfo.Progress = _copies.TryGetValue(userState, out progress) ? progress : (int?)null;
            statusInfo.Cancel = false;
        }

        public object GetRequestFileSystemEntryInfo(string path, long handle = 0)
        {
            var resource = Resource(path, out string resourcePath);
            // 0 means no handle, since issued handles start at 1.
            if (handle == 0)
                return resource.GetRequestFileSystemEntryInfo(resourcePath);
            var open = Open(handle);
            // The resource gets the path from the resource name on, together with its own handle.
            return open.Key.GetRequestFileSystemEntryInfo(resourcePath, open.Value);
        }

        public void CancelIo(long handle)
        {
            var open = Open(handle);
            open.Key.CancelIo(open.Value);
        }

        public long OpenTicket(string path)
        {
            return Resource(path, out string resourcePath).OpenTicket(resourcePath);
        }

        public void CloseTicket(string path, long ticket)
        {
            Resource(path, out string resourcePath).CloseTicket(resourcePath, ticket);
        }

        public string GetName()
        {
            return _name;
        }

        public IFileSystemInterface GetParentFileSystem()
        {
            // The agent is the top of the chain and has no parent.
            return null;
        }

        /// <summary>On the agent itself: its running copies.</summary>
        public int GetCountOfActiveOperation(string path)
        {
            // At the root only running copies are counted, not the operations of the resources.
            if (IsRoot(path))
                return _copies.Count;
            return Resource(path, out string resourcePath).GetCountOfActiveOperation(resourcePath);
        }

        public string GetAddressInLastFileSystem(string path)
        {
            return Resource(path, out string resourcePath).GetAddressInLastFileSystem(resourcePath);
        }

        public bool IsValid()
        {
            return true;
        }

        public void SyncIndexes()
        {
            foreach (var resource in Resources())
                resource.SyncIndexes();
        }

        public void Finalizer()
        {
            foreach (var resource in Resources())
                resource.Finalizer();
        }

        public object Move(string oldPath, string newPath, bool overwrite, long userState)
        {
            // newPath is resolved only to check that it names a resource of this agent and to get
            // its path; the move itself is asked of oldPath's resource.
            Resource(newPath, out string newResourcePath);
            return Resource(oldPath, out string resourcePath).Move(resourcePath, newResourcePath, overwrite, userState);
        }

        private IFileSystemInterface[] Resources()
        {
            // A copy taken under the lock, so each resource is called outside the lock.
            lock (_resources)
                return _resources.Values.ToArray();
        }

        public void Dispose()
        {
            foreach (var resource in Resources())
                resource.Dispose();
        }
    }
}
