/*
 * Presents a tape drive as a tiny file system named "raw", with directory "a" and, on a
 * two-partition tape, directory "b" standing for partitions. A file is addressed as
 * raw/<partition>/<logical object number>. Mount or Format must run first, because it builds the
 * partition mapper and fixes the block sizes. OpenFile then sets the single shared _request and
 * the tracked block position, and Read, Write and Close all work on that shared state rather than
 * on the handle they are given. Write requests that are closed wait in _requests until SyncIndexes
 * ends them with one filemark.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using GALROVEL.FileSystem;
using GALROVEL.FileSystem.Index;
using TapeServer;
using TapeServer.ScsiCommands;
using static GALROVEL.FileSystem.IndexSerialization;

namespace GALROVEL.FileSystemImplement
{
    /// <summary>
    /// Only one file can be open at a time. A second OpenFile replaces _request and the tracked
    /// position, so any earlier handle then refers to a request that Read and Write no longer use.
    /// </summary>
    class RawTapeFileSystem : IFileSystemInterface, IDisposable
    {
        /// <summary>
        /// Win32 native error codes that Read checks after a failed tape read. Each one leads to a
        /// different recovery path.
        /// </summary>
        private const int ErrorMoreData = 234;
        private const int ErrorFilemarkDetected = 1101;
        private const int ErrorNoDataDetected = 1104;

        readonly IFileSystemInterface _parent;
        readonly IFileSystemCallBacks _fileSystemCallBacks;
        /// <summary>
        /// When false, LoadFileSystem replaces _minBlockSize with the drive's maximum block size,
        /// so writes go out in the largest blocks. When true, the 65536 default is kept.
        /// </summary>
        readonly bool _writeByMinOrMax;
        /// <summary>
        /// The one open request. OpenFile sets it and Close sets it back to null. Read and Write
        /// use it even though they are also given a stream handle.
        /// </summary>
        Request _request;
        /// <summary>
        /// Write requests that were closed without delete. SyncIndexes clears them after writing a
        /// filemark, and OpenTicket refuses to start while any are pending.
        /// </summary>
        List<Request> _requests = new List<Request>();
        private TapeServer.PartitionMapper _partitionMapper;
        /// <summary>
        /// Logical block number and partition as tracked by this class. It grows by one for each
        /// block read or written, and Read seeks back to it after errors and filemarks.
        /// </summary>
        private Position _currentPositionInDataPartition;
        private uint _tapeMaxBlockSize;
        /// <summary>
        /// Upper limit for each block in Write and the first block size Read asks for.
        /// LoadFileSystem may raise it to the drive maximum.
        /// </summary>
        private uint _minBlockSize = 65536;
        private TapeServerLTO34 _tapeServer;
        /// <summary>
        /// A value of 0 means no ticket is open. OpenTicket hands out the value 1.
        /// </summary>
        private long _ticket;
        /// <summary>
        /// Second value from ReadPartitionsListAttribute, used in the code as the partition count.
        /// Partition "b" is exposed only when it is 2.
        /// </summary>
        int _partitioncount;

        /// <summary>
        /// Stores the dependencies only and does not touch the tape. Mount or Format must run
        /// before any tape operation.
        /// </summary>
        public RawTapeFileSystem(TapeServerLTO34 tapeServer, IFileSystemInterface parent, IFileSystemCallBacks fileSystemCallBacks, bool writeByMinOrMax)
        {
            _writeByMinOrMax = writeByMinOrMax;
            _partitioncount = 0;
            _tapeServer = tapeServer;
            _parent = parent;
            _fileSystemCallBacks = fileSystemCallBacks;
        }

        /// <summary>
        /// Threads the tape, selects variable-length blocks, chooses the write block size, builds
        /// the partition mapper and turns compression off. Mount and both Format paths end by
        /// calling this.
        /// </summary>
        public void LoadFileSystem()
        {
            _tapeServer.PrepareTape(PrepareTapeOperation.LoadThread, false);
            _tapeServer.PrepareTape(PrepareTapeOperation.LoadThread, false);

            // A block size of 0 in the Win32 tape media parameters selects variable-length block
            // mode, so each read or write is one block of the size asked for.
            _tapeServer.SetTapeParameters(SetAndGetTapeParametersOperationTypes.MEDIA, new TapeSetMediaParameters() { BlockSize = (ulong)0 });

            if (!_writeByMinOrMax)
            {
                _minBlockSize = GetMaxBlockSize();
            }

            _tapeMaxBlockSize = _tapeServer.getTapeMaxBlockSize();



            int pn;
            // pn is the first partition number, which PartitionMapper uses as its base.
            // _partitioncount is the second value, which GetTapeInfo treats as the exclusive upper
            // bound of the partition loop.
            _tapeServer.ReadPartitionsListAttribute(out pn, out _partitioncount);


            // Only base 0 or 1 is accepted and both build the same mapper. Any other base throws
            // and leaves _partitionMapper as it was.
            if (pn == 0)
            {
                _partitionMapper = new PartitionMapper((uint)pn);
            }

            else if (pn == 1)
            {
                _partitionMapper = new PartitionMapper((uint)pn);
            }
            else
            {
                throw new NotSupportedException();
            }


            var td = new TapeSetDriveParameters() { Compression = 0 };
            _tapeServer.SetTapeParameters(SetAndGetTapeParametersOperationTypes.DRIVE, td);
        }

        private uint GetMaxBlockSize()
        {
            return _tapeServer.getTapeMaxBlockSize();
        }

        /// <summary>
        /// Reads the MAM attributes of the named partition and returns the value of the
        /// remaining-capacity attribute. Single throws if that attribute is missing or appears more
        /// than once.
        /// </summary>
        private ulong RefreshRemainingByteCount(string partionName)
        {
            return (ulong)_tapeServer.ReadAttributesValues((byte)_partitionMapper.GetPartitionNumber(partionName)).Single(o => o.AttributeIdentifier == ReadWriteAttribute.attributeNames.RemainingCapacityInPartitionInMiB).Value;
        }

        /// <summary>
        /// Removes slashes at both ends and requires the first segment to equal GetName(), then
        /// returns the rest. For example, "/raw/a/5/" becomes "a/5" and "raw" becomes "". An empty
        /// path gives one empty segment and fails the name check.
        /// </summary>
        private string ReWritePath(string path)
        {
            var pathSplitted = path.Trim('/').Split('/');

            if (!pathSplitted.Any())
            {
                throw new DirectoryNotFoundException();
            }

            if (pathSplitted[0] != GetName())
            {
                throw new DirectoryNotFoundException();
            }
            return string.Join("/", pathSplitted.Skip(1));
        }


        /// <summary>
        /// State for one open: the path, the access mode, the block size Read currently asks for
        /// (it can grow to the drive maximum) and the number of bytes read since OpenFile.
        /// </summary>
        class Request
        {
            public string FilePath;
            public FileAccess FileAccess;
            public uint ReadingBlockSize;
            public uint totalRead;
        }

        /// <summary>
        /// Handle 0 stands for "no request" and gives null. Any other value is read as a GCHandle
        /// pointer made by GetHandleOfRequest.
        /// </summary>
        private Request GetRequestByHandle(long handle)
        {
            if (handle == 0)
            {
                return null;
            }

            var memoryHandle = GCHandle.FromIntPtr(new IntPtr(handle));
            return (Request)memoryHandle.Target;
        }

        /// <summary>
        /// The allocated GCHandle keeps the Request reachable until FreeHandleOfRequest runs in
        /// Close, so the returned number stays valid while the file is open.
        /// </summary>
        private long GetHandleOfRequest(Request request)
        {
            //allocate a GCHandle that will track the request object
            var memoryHandle = GCHandle.Alloc(request);

            //create a stable/static IntPtr handle which can be used to track a managed object
            //from unmanaged code
            var tracker = GCHandle.ToIntPtr(memoryHandle);
            return tracker.ToInt64();
        }

        /// <summary>
        /// After Free the handle value must not be resolved again, so Close has to be the last call
        /// that uses it.
        /// </summary>
        private void FreeHandleOfRequest(long handle)
        {
            var memoryHandle = GCHandle.FromIntPtr(new IntPtr(handle));
            memoryHandle.Free();
        }


        /// <summary>
        /// Reads whole tape blocks into array while at least ReadingBlockSize bytes of room remain.
        /// If count is smaller than one block, it returns 0 at once. Example: with block size 65536
        /// and count 200000, three full blocks give 196608, and the remaining 3392 bytes of room
        /// stop the loop. A filemark or end of data ends the call early and returns the bytes
        /// gathered so far.
        /// </summary>
        public uint Read(long streamHandle, byte[] array, uint offset, uint count)
        {
            // This counts generic failures across the whole call, not per block.
            var failureCount = 0;
            uint readCount = 0;
            while (count - readCount >= _request.ReadingBlockSize)
            {
                uint localReadCountHolder = 0;
                // Each block lands at array[offset + readCount].
                while (_tapeServer.Read(array, _request.ReadingBlockSize, out localReadCountHolder, offset + readCount) == false)
                {
                    var win32Exception = new Win32Exception();
                    // The block on tape is larger than the size asked for. The read size is raised
                    // once to the drive maximum and retried. If it is already at the maximum, the
                    // error is thrown.
                    if (win32Exception.NativeErrorCode == ErrorMoreData)
                    {
                        if (_request.ReadingBlockSize != _tapeMaxBlockSize)
                        {
                            _request.ReadingBlockSize = _tapeMaxBlockSize;
                        }
                        else
                        {
                            throw win32Exception;
                        }
                    }
                    else if (win32Exception.NativeErrorCode == ErrorNoDataDetected || win32Exception.NativeErrorCode == ErrorFilemarkDetected)
                    {
                        // End of data before this request has read any byte means the object has
                        // no data, so it is an error rather than a short read.
                        if (_request.totalRead == 0 && win32Exception.NativeErrorCode == ErrorNoDataDetected)
                        {
                            throw win32Exception;
                        }

                        // The filemark did not advance the tracked Location. Seeking back puts the
                        // tape before the filemark again, so the next Read call meets it and
                        // returns 0. When nothing was read in this call, no seek is done.
                        if (readCount != 0 && win32Exception.NativeErrorCode == ErrorFilemarkDetected)
                        {
                            _tapeServer.SetTapePosition(DestType.PartOfAndPartAndLogical, _partitionMapper.GetPartitionNumber(_currentPositionInDataPartition.PartitionName), _currentPositionInDataPartition.Location, true);
                        }


                        return readCount;
                    }
                    else
                    {
                        failureCount++;
                        // The sixth generic failure in one call throws. Earlier ones seek back and
                        // retry the same block.
                        if (failureCount > 5)
                        {
                            throw win32Exception;
                        }
                    }
                    // Seeks back to the tracked block before each retry, so the retry rereads the
                    // same block the failed attempt was after.
                    _tapeServer.SetTapePosition(DestType.PartOfAndPartAndLogical, _partitionMapper.GetPartitionNumber(_currentPositionInDataPartition.PartitionName), _currentPositionInDataPartition.Location, true);
                }

                // A block read successfully may be shorter than the read size but never longer;
                // a longer length aborts the call.
                if (localReadCountHolder > _request.ReadingBlockSize)
                {
                    throw new Exception();
                }
                // Each successful read is exactly one tape block, so Location goes up by one
                // whatever the byte length was.
                _currentPositionInDataPartition.Location++;
                readCount += localReadCountHolder;
                _request.totalRead += localReadCountHolder;
            }
            return readCount;
        }


        /// <summary>
        /// Writes count bytes as a series of tape blocks, each at most _minBlockSize. Example: with
        /// 65536 and count 150000, it writes blocks of 65536, 65536 and 18928 and adds three to
        /// Location. Any failed write throws a Win32Exception built from the last error. The stream
        /// handle is not used.
        /// </summary>
        public uint Write(long streamHandle, byte[] array, uint offset, uint count)
        {
            uint writeCountTotal = 0;
            while (writeCountTotal != count)
            {
                var remainCountToWrite = count - writeCountTotal;
                uint writeCount;
                if (_tapeServer.Write(array, remainCountToWrite > _minBlockSize ? _minBlockSize : remainCountToWrite, out writeCount, offset + writeCountTotal))
                {
                    _currentPositionInDataPartition.Location += 1;
                    writeCountTotal += writeCount;
                }
                else
                {
                    throw new Win32Exception();
                }
            }
            return writeCountTotal;
        }

        /// <summary>
        /// Resolves raw/&lt;partition&gt;/&lt;number&gt;, replaces _request, seeks to that logical
        /// object and records the real block position reached. It returns a GCHandle to the
        /// request. startIndex, endIndex, the mode, the sharing and the metadata are not used.
        /// </summary>
        public long OpenFile(string path, ulong? startIndex, ulong? endIndex, long userState, ActionOnExist fileMode, FileShare fileShare, FileAccess fileAccess, HSMMetaData.MetaData metaData)
        {
            _request = new Request();
            _request.FilePath = path;
            _request.FileAccess = fileAccess;
            // Every read starts with the write block size and may grow later in Read.
            _request.ReadingBlockSize = _minBlockSize;
            _request.totalRead = 0;


            // "raw/a/12" gives ["a", "12"]. With no number segment the next index throws. A
            // segment that is not a number makes UInt64.Parse throw a FormatException. "raw" alone
            // gives an empty array.
            var pathSplitted = ReWritePath(path).Split(new [] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            if (pathSplitted[0] == "a")
            {
                // The final flag passed to SetTapePosition is false only when _partitioncount is
                // 1.
                _tapeServer.SetTapePosition(DestType.LogicalObjectIdentifier, _partitionMapper.GetPartitionNumber("a"), UInt64.Parse(pathSplitted[1]), !(_partitioncount == 1));

            }
            else if (pathSplitted[0] == "b")
            {
                // Partition "b" can be opened only on a tape that has two partitions.
                if (_partitioncount != 2)
                {
                    throw new Exception("address not exist");
                }
                _tapeServer.SetTapePosition(DestType.LogicalObjectIdentifier, _partitionMapper.GetPartitionNumber("b"), UInt64.Parse(pathSplitted[1]), true);
            }
            else
            {
                throw new Exception("address not exist");
            }


            ulong abs = default(ulong);
            uint partitionNumber = default(uint);
            // The seek was by logical object, so the block position is read back here. That gives
            // the tracked Position a real starting block, which Read and Write then advance.
            _tapeServer.GetTapePosition(PositionType.WithBlockNumber, out partitionNumber, out abs);
            _currentPositionInDataPartition = new Position() { Location = abs, PartitionName = _partitionMapper.GetPartitionName(partitionNumber) };

            return GetHandleOfRequest(_request);
        }

        /// <summary>
        /// directoryOrFile is true when the caller asks about a directory. The root and "a" are
        /// always directories, and "b" is one only on a two-partition tape. Any deeper path under a
        /// or b counts as an existing file without looking at the tape, so "raw/a/7" with false
        /// returns true.
        /// </summary>
        public bool Exists(string path, bool directoryOrFile)
        {
            var pathReWriten = ReWritePath(path);
            if (pathReWriten == "")
            {
                return directoryOrFile;
            }

            if (pathReWriten == "a")
            {
                return directoryOrFile;
            }

            if (pathReWriten == "b")
            {
                return directoryOrFile && (_partitioncount == 2);
            }


            var pathSplitted = pathReWriten.Split(new [] { '/'}, StringSplitOptions.RemoveEmptyEntries);

            if (pathSplitted[0] == "a")
            {
                return !directoryOrFile;
            }

            if (pathSplitted[0] == "b")
            {
                return _partitioncount == 2 && !directoryOrFile;
            }

            throw new Exception("address not exist");
        }

        /// <summary>
        /// A write request that is not deleted is queued for SyncIndexes. In every path, including
        /// a throw from Add, _request is cleared and the handle is freed, so the handle cannot be
        /// used again.
        /// </summary>
        public void Close(long streamHandle, bool deleteOnClose)
        {
            if (_request.FileAccess == FileAccess.Write)
            {
                try
                {
                    if (!deleteOnClose)
                    {
                        _requests.Add(_request);
                    }
                }
                catch (Exception)
                {
                    _request = null;
                    FreeHandleOfRequest(streamHandle);
                    throw;
                }
            }
            _request = null;
            FreeHandleOfRequest(streamHandle);
        }

        /// <summary>
        /// The result of Exists is discarded. Only its exceptions, for a wrong root name or an
        /// unknown partition, affect this call. The return value is null, because
        /// GetRequestFileSystemEntryInfo returns null for every input.
        /// </summary>
        public directory CreateDirectory(string path, long userState, DirectoryConfig config, HSMMetaData.MetaData metaData)
        {
            Exists(path, true);
            return (directory)GetRequestFileSystemEntryInfo(path);
        }

        /// <summary>
        /// Adds up the remaining-capacity attribute values, which the attribute name gives in MiB,
        /// for partition a and, on a two-partition tape, for b. path is not used. Any other
        /// partition count throws NotSupportedException.
        /// </summary>
        public ulong GetRemainingBytes(string path)
        {
            ulong remainingBytes = 0;


            if (_partitioncount == 1)
            {
                var mamAttributes = (_tapeServer.ReadAttributesValues((byte)_partitionMapper.GetPartitionNumber("a")));
                remainingBytes += (ulong)mamAttributes.Single(o => o.AttributeIdentifier == ReadWriteAttribute.attributeNames.RemainingCapacityInPartitionInMiB)
                    .Value;
            }
            else if (_partitioncount == 2)
            {
                var mamAttributes = (_tapeServer.ReadAttributesValues((byte)_partitionMapper.GetPartitionNumber("a")));
                remainingBytes += (ulong)mamAttributes.Single(o => o.AttributeIdentifier == ReadWriteAttribute.attributeNames.RemainingCapacityInPartitionInMiB)
                    .Value;

                mamAttributes = (_tapeServer.ReadAttributesValues((byte)_partitionMapper.GetPartitionNumber("b")));
                remainingBytes += (ulong)mamAttributes.Single(o => o.AttributeIdentifier == ReadWriteAttribute.attributeNames.RemainingCapacityInPartitionInMiB)
                    .Value;
            }
            else
            {
                throw new NotSupportedException();
            }

            return remainingBytes;
        }



        #region special for tape device

        public void MountAsRaw(string path, long userState)
        {
            throw new NotSupportedException();
        }

        public DestinationInfo FormatAsRaw(string path, FileSystemType fileSystemType, bool enableCompression, long userState)
        {
            throw new NotSupportedException();
        }



        public void Finalizer()
        {
        }

        /// <summary>
        /// Succeeds only for the handle of the currently open request, and reports the current
        /// local time for all three values.
        /// </summary>
        public void GetFileTimeUtc(long handle, out DateTime create, out DateTime change, out DateTime access)
        {
            var currentRequest = GetRequestByHandle(handle);
            if (currentRequest != null && currentRequest == _request)
            {
                create = DateTime.Now;
                change = DateTime.Now;
                access = DateTime.Now;
            }
            else
            {
                throw new Exception("invalid handle");
            }
        }

        /// <summary>
        /// Checks the handle in the same way as GetFileTimeUtc, then stores nothing.
        /// </summary>
        public void SetFileTimeUtc(long handle, DateTime create, DateTime change, DateTime access)
        {
            var currentRequest = GetRequestByHandle(handle);
            if (currentRequest == null || currentRequest != _request)
            {
                throw new Exception("invalid handle");
            }

            return;
        }

        /// <summary>
        /// Reads every MAM attribute of each partition in the range given by
        /// ReadPartitionsListAttribute. Enum values become ints and byte arrays become hex text
        /// without padding, so {0x0A, 0x01} becomes "a1". It then adds total capacity, name and
        /// remaining space.
        /// </summary>
        public DestinationInfo GetTapeInfo(string path)
        {
            int from, to;
            var tapeInfo = new List<TapeInfo>();

            _tapeServer.ReadPartitionsListAttribute(out from, out to);

            for (int i = from; i < to; i++)
            {
                var mamAttributes = (_tapeServer.ReadAttributesValues((byte)i));
                tapeInfo.AddRange(mamAttributes.Select(o => new TapeInfo()
                {
                    Partition = _partitionMapper.GetPartitionName((uint)i),
                    Name = Enum.GetName(
                                            typeof(ReadWriteAttribute.attributeNames),
                                            o.AttributeIdentifier),
                    Value = o.Value.GetType().IsEnum ? (int)o.Value : o.Value.GetType() == typeof(byte[]) ? string.Join("", ((byte[])o.Value).Select(b => Convert.ToString(b, 16))) : o.Value
                }));
            }

            return new DestinationInfo()
            {
                TapeInfo = tapeInfo,
                Capacity = GetCapacity(GetName()),
                Name = GetName(),
                Remaining = GetRemainingBytes(GetName())
            };
        }

        /// <summary>
        /// With no handle, builds a fixed tree (raw holding a and, on two partitions, b) and
        /// returns its first entry together with a pinned enumerator handle. Later calls pass that
        /// handle back to get one entry each. The handle is freed only when the enumeration runs to
        /// its end.
        /// </summary>
        public EnumerationResultHolder EnumerateFileSystemEntries(bool withParentium, long? handle, out object fileSystemEntry, string path, string searchPattern, long userState, SearchOption searchOption, DateTime? selectByNotAccessedFrom, DateTime? selectByModifiedAfterDateTime, DateTime? selectByCreateAfterDateTime, bool? selectByArchiveBit, int level)
        {
            if (!handle.HasValue)
            {
                var pathSpllited = path.Split('/');
                var dir = new directory();
                dir.name = GetName();
                dir.contents.Add(new directory() { name = "a" });
                if (_partitioncount == 2)
                {
                    dir.contents.Add(new directory() { name = "b" });
                }
                var lfse = new LinearFileSystemEnumerator(false, dir, searchPattern, searchOption, selectByNotAccessedFrom, selectByModifiedAfterDateTime, selectByCreateAfterDateTime, selectByArchiveBit, level);
                // When there is not even a first entry, no handle is allocated and the enumerator
                // is disposed at once. The result then carries tape info but no handle.
                if (lfse.MoveNext())
                {
                    fileSystemEntry = lfse.Current;

                    var hh = GCHandle.Alloc(lfse);
                    return new EnumerationResultHolder()
                    {
                        handle = GCHandle.ToIntPtr(hh).ToInt64(),
                        DestinationInfo = GetTapeInfo(path),
                        Name = GetName()

                    };
                }


                fileSystemEntry = null;
                lfse.Dispose();
                 return  new EnumerationResultHolder()
                {
                   DestinationInfo = GetTapeInfo(path),
                    Name = GetName()
                };
            }

            // The handle value is the GCHandle pointer returned by an earlier call of this method.
            var gh = GCHandle.FromIntPtr(new IntPtr(handle.Value));
            var lfsee = (LinearFileSystemEnumerator)gh.Target;

            if (lfsee.MoveNext())
            {
                fileSystemEntry = lfsee.Current;
                return new EnumerationResultHolder()
                {
                    handle = GCHandle.ToIntPtr(gh).ToInt64(),
                };
            }

            // Once the enumeration is finished, the GCHandle is freed and the enumerator disposed,
            // so this handle value must not be passed again.
            gh.Free();
            lfsee.Dispose();

            fileSystemEntry = null;
            return new EnumerationResultHolder();
        }
        #endregion

        #region notImplemented functions

        /// <summary>
        /// Used space is total capacity minus remaining, both summed over the same partitions from
        /// attribute values.
        /// </summary>
        public ulong GetSize(string path)
        {
             return GetCapacity(path) - GetRemainingBytes(path);
        }

        // ReSharper disable once InconsistentNaming
        public string GetName()
        {
            return "raw";
        }

        /// <summary>
        /// path is not used. Mounting means running LoadFileSystem again on the tape already set.
        /// </summary>
        public void Mount(string path, long userState)
        {
            LoadFileSystem();
        }


        /// <summary>
        /// Unthreads the tape and ignores any error, so unmounting does not throw. The
        /// null-conditional call covers an instance that has been disposed.
        /// </summary>
        public void UnMount(string path)
        {
            try
            {
                _tapeServer?.PrepareTape(PrepareTapeOperation.Unthread, false);
            }
            catch (Exception)
            {
                // ignored
            }
        }
     

           
        public CopyResult Copy( List<CopyRequestUnit> copyRequestUnits, ActionOnExist actionOnExist, long userState, ulong? startOfFile, ulong? endOfFile, int metadataLevel)
        {
            throw new NotSupportedException();
        }



        /// <summary>
        /// Only userState -1 is accepted, and even then nothing is done. Any other value throws.
        /// </summary>
        public void Delete(string path, long userState)
        {
            if (userState != -1)
            {
                throw new NotSupportedException();
            }
        }

        public void CheckOperationStatus(long userState, ref StatusInfo statusInfo)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// PartitionedRaw writes a two-partition mode page, formats, checks for two partitions,
        /// erases and reloads. Raw removes any partition table, erases and reloads. Both return
        /// fresh tape info. LoadFileSystem runs last and sets compression again.
        /// </summary>
        public DestinationInfo Format(string path, FileSystemType fileSystemType, bool enableCompression, long userState)
        {
            switch (fileSystemType)
            {
                case FileSystemType.PartitionedRaw:
                {
                    _tapeServer.PrepareTape(PrepareTapeOperation.LoadThread, false);
                    _tapeServer.PrepareTape(PrepareTapeOperation.LoadThread, false);

                    _tapeMaxBlockSize = _tapeServer.getTapeMaxBlockSize();

                    if (enableCompression)
                    {
                            var td = new TapeSetDriveParameters() { Compression = 1 };
                            _tapeServer.SetTapeParameters(SetAndGetTapeParametersOperationTypes.DRIVE, td);
                        }
                        else
                        {
                            var td = new TapeSetDriveParameters() { Compression = 0 };
                            _tapeServer.SetTapeParameters(SetAndGetTapeParametersOperationTypes.DRIVE, td);
                        }

                        _tapeServer.SetTapeParameters(SetAndGetTapeParametersOperationTypes.MEDIA,
                            new TapeSetMediaParameters() { BlockSize = (ulong)0 });

                        // The current mode page is read, changed field by field and saved back
                        // before FormatMedium, which formats according to the saved scheme.
                        var paritionScheme = _tapeServer.GetPartitionScheme();


                        // One additional partition gives two partitions in total, and the two
                        // PartitionSize entries below size them.
                        paritionScheme.ModePage.AdditionalPartitionsDefined = 1;
                        paritionScheme.ModePage.Addp = false;
                        paritionScheme.ModePage.Clear = false;
                        paritionScheme.ModePage.FixedDataPartition = false;
                        paritionScheme.ModePage.InitiatorDataPartition = true;
                        paritionScheme.ModePage.PartitionUnits = 9;
                        paritionScheme.ModePage.Ps = false;
                        paritionScheme.ModePage.Spf = false;
                        paritionScheme.ModePage.SelectDataPartition = false;
                        paritionScheme.ModePage.Psum = 3;
                        paritionScheme.ModePage.PartitionOnFormat = true;
                        paritionScheme.ModePage.MediumFormatRecognition = 3;



                        // The first size is Math.Floor(37.5 * 2) = 75 and the second is
                        // UInt16.MaxValue.
                        var constant = 2;
                        paritionScheme.ModePage.PartitionSize = new List<ushort>();

                        paritionScheme.ModePage.PartitionSize.Add((ushort)Math.Floor(37.5 * constant));
                        paritionScheme.ModePage.PartitionSize.Add(UInt16.MaxValue);

                        _tapeServer.SavePartitionScheme(paritionScheme);

                        _tapeServer.FormatMedium(FormatEnum.FormatIfRequiredBasedOnParitionScheme);


                        int from, to;
                        _tapeServer.ReadPartitionsListAttribute(out from, out to);


                        // Partition base number, checked the same way as in LoadFileSystem, which
                        // runs again below and rebuilds the mapper.
                        if (from == 0)
                        {
                            _partitionMapper = new PartitionMapper((uint)from);
                        }

                        else if (from == 1)
                        {
                            _partitionMapper = new PartitionMapper((uint)from);
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }


                        // The format must leave exactly two partitions. Any other count stops
                        // before the erase.
                        if (to != 2)
                        {
                            throw new Exception("Invalid partition " + to + " \r\n");
                        }

                        // A quick erase runs after partitioning and before the reload.
                        _tapeServer.EraseTape(EraseType.Quick, false);

                        LoadFileSystem();


                    return GetTapeInfo(GetName());
                }
                case FileSystemType.Raw:
                {
                    _tapeServer.PrepareTape(PrepareTapeOperation.LoadThread, false);
                        _tapeServer.PrepareTape(PrepareTapeOperation.LoadThread, false);


                        _tapeMaxBlockSize = _tapeServer.getTapeMaxBlockSize();

                        if (enableCompression)
                        {
                            var td = new TapeSetDriveParameters() { Compression = 1 };
                            _tapeServer.SetTapeParameters(SetAndGetTapeParametersOperationTypes.DRIVE, td);
                        }
                        else
                        {
                            var td = new TapeSetDriveParameters() { Compression = 0 };
                            _tapeServer.SetTapeParameters(SetAndGetTapeParametersOperationTypes.DRIVE, td);
                        }


                        _tapeServer.SetTapeParameters(SetAndGetTapeParametersOperationTypes.MEDIA,
                            new TapeSetMediaParameters() { BlockSize = (ulong)0 });


                        // Errors are swallowed so a tape that has no partition table to remove
                        // still goes on to the erase.
                        try
                        {
                            //make it sure no parition is avaialble
                            _tapeServer.FormatMedium(FormatEnum.DestroyParitionTable);
                        }
                        catch (Exception)
                        {

                        }
                        

                        int from, to;
                        _tapeServer.ReadPartitionsListAttribute(out from, out to);
                        if (from == 0)
                        {
                            _partitionMapper = new PartitionMapper((uint)from);
                        }

                        else if (from == 1)
                        {
                            _partitionMapper = new PartitionMapper((uint)from);
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }



                        _tapeServer.EraseTape(EraseType.Quick, false);


                        LoadFileSystem();



                        return GetTapeInfo(GetName());
                }
                default:
                    throw new ArgumentOutOfRangeException("fileSystemType", fileSystemType, null);
            }
        }

        /// <summary>
        /// Returns null for every input. A nonzero handle is only resolved and has no effect on the
        /// result.
        /// </summary>
        public object GetRequestFileSystemEntryInfo(string path, long handle = 0)
        {
            var ariq = GetRequestByHandle(handle);
            if (ariq != null)
            {
                var zaer = ariq;
                var curr = _request;
            }
            return null;
        }



        public void CancelIo(long handle)
        {
        }


        /// <summary>
        /// Hands out the single ticket value 1. A second call before CloseTicket throws. Pending
        /// write requests make the call throw even when no ticket is open.
        /// </summary>
        public long OpenTicket(string path)
        {
            if (_ticket == 0)
            {
                if (_requests.Count != 0)
                {
                    throw new Exception("programmer error open ticket");
                }
                _ticket = 1;
                return _ticket;
            }

            throw new Exception("there isnt any available ticket");
        }

        /// <summary>
        /// Resets the ticket whatever value is passed. It does not touch pending write requests.
        /// </summary>
        public void CloseTicket(string path, long ticket)
        {
            _ticket = 0;
        }

        /// <summary>
        /// Adds up the maximum-capacity attribute of partition a and, on two partitions, of b.
        /// Single throws if an attribute is missing.
        /// </summary>
        public ulong GetCapacity(string path)
        {
            ulong remainingBytes = 0;
            {
                var mamAttributes = (_tapeServer.ReadAttributesValues((byte)_partitionMapper.GetPartitionNumber("a")));
                remainingBytes += (ulong)mamAttributes.Single(o => o.AttributeIdentifier == ReadWriteAttribute.attributeNames.MaximumCapacityInPartitionInMiB)
                     .Value;
            }
            if (_partitioncount == 2)
            {
                var mamAttributes = (_tapeServer.ReadAttributesValues((byte)_partitionMapper.GetPartitionNumber("b")));
                remainingBytes += (ulong)mamAttributes.Single(o => o.AttributeIdentifier == ReadWriteAttribute.attributeNames.MaximumCapacityInPartitionInMiB)
                    .Value;
            }
            return remainingBytes;
        }

        public IFileSystemInterface GetParentFileSystem()
        {
            throw new NotSupportedException();
        }
        
        public int GetCountOfActiveOperation(string path)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the address unchanged, since no other file system lies beneath this one.
        /// </summary>
        public string GetAddressInLastFileSystem(string reWritePath)
        {
            return reWritePath;
        }


        /// <summary>
        /// Returns true when the tape info can be read in full. Any exception, including one from a
        /// disposed instance, gives false.
        /// </summary>
        public bool IsValid()
        {
            try
            {
                GetTapeInfo(GetName());
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one file-type tapemark after all write requests closed since the last sync, which
        /// marks the end of their data for Read. With none pending, nothing is written. The list is
        /// cleared even if writing the mark throws.
        /// </summary>
        public void SyncIndexes()
        {
            if ( _requests.Count == 0)
            {
                return;
            }

            try
            {
                _tapeServer.WriteTapemark(TapemarkType.FileType, 1, false);
                _requests.Clear();
            }
            catch (Exception)
            {
                _requests.Clear();
                throw;
            }



        }

        public object Move(string oldPath, string newPath, bool overwrite, long userState)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Drops only the tape server reference. Later calls that use the tape throw
        /// NullReferenceException, except UnMount, which skips the call and returns.
        /// </summary>
        public void Dispose()
        {
            _tapeServer = null;
        }
        #endregion

        /// <summary>
        /// A block number together with a partition name. Clone is a member-wise copy, and since
        /// both members are a value and an immutable string, the copy does not share changes with
        /// the original.
        /// </summary>
        public class Position : ICloneable
        {
            public ulong Location { get; set; }
            public string PartitionName { get; set; }
            public object Clone()
            {
                return MemberwiseClone();
            }
        }

        private enum IndexPartitionLevel
        {
            Zero,
            One,
            Two,
            Three,
            Four
        }
    }
}
