/*
 * Reads files from a tape cartridge through IFileSystemInterface, using an archive database as the
 * catalogue of what each tape holds. Mount or Format runs LoadFileSystem, which loads the tape,
 * builds the partition mapper, sets a fixed block size and reads the volume label. That label id
 * becomes name, the first segment of every path. OpenFile looks up a file's size and first block
 * in the database and seeks the tape there. Read then pulls whole blocks into the caller's buffer,
 * advancing the shared request in hr, and Close releases it and, after Format, moves the migrator
 * on. Enumeration streams catalogue rows as index file entries through GCHandle-backed handles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using HSMMetaData;
using LegacyFileSystems;
using GALROVEL.FileSystem;
using GALROVEL.FileSystem.Index;
using TelveNex;
using System.Security.Permissions;
using System.ServiceModel.Channels;
using System.Text;
using TapeServer;
using TapeServer.ScsiCommands;
using file = GALROVEL.FileSystem.Index.file;


namespace GALROVEL.FileSystemImplement
{
    /// <summary>
    /// The instance tracks one drive, one open read request in hr and the volume id in name.
    /// _partitionMapper and name are set only by LoadFileSystem, so path-based calls, OpenFile and
    /// Read need Mount or Format to have run first.
    /// </summary>
    public class TvFileSystem : IFileSystemInterface, IDisposable
    {
  
        TapeServerLTO34 _tapeServer;
        TapeServerLTO34 tapeServer { get { return _tapeServer; } }

        /// <summary>
        /// State of one open file read. Key is the handle returned to the caller, readtosize is the
        /// file size in bytes and currentReadSize is the number of bytes already delivered.
        /// TapePosition is the logical block of the next read, and ReadingBlockSize is the byte
        /// count asked of the drive per read.
        /// </summary>
        private class HandleRequest
        {
            public long Key { get; set; }
            public ulong? startOfFile { get; set; }
            public string filePath { get; set; }
            public ulong readtosize { get; set; }

            public class Position
            {
                public ulong Location { get; set; }
                public string PartitionName { get; set; }
            }

            public Position TapePosition { get; set; }
            public uint ReadingBlockSize { get; set; }

            public long userState;
            public ulong currentReadSize;
        }

        string _baseAddress;
        IFileSystemInterface _parent;
        IFileSystemCallBacks _fileSystemCallBacks;


        /// <summary>
        /// Block size written to the media parameters in LoadFileSystem and used as the buffer size
        /// for the two volume label reads.
        /// </summary>
        int blockSize = 65536;



        /// <summary>
        /// Holds the first ten bytes of the first block on partition "a" as ASCII, read by
        /// loadVolumeLabel.
        /// </summary>
        string initBlock;


        /// <summary>
        /// Created in LoadFileSystem from the partition the tape reports after loading; it turns
        /// partition names such as "a" into drive partition numbers for every seek.
        /// </summary>
        TapeServer.PartitionMapper _partitionMapper;

        public TvFileSystem(TapeServerLTO34 tapeServer, string baseAddress, IFileSystemInterface parent,
            IFileSystemCallBacks fileSystemCallBacks)
        {
            _tapeServer = tapeServer;
            _baseAddress = baseAddress;
            _parent = parent;
            _fileSystemCallBacks = fileSystemCallBacks;

        }

        /// <summary>
        /// Starting per-read block size for each newly opened file; Read later replaces it with the
        /// size of each block actually returned.
        /// </summary>
        uint _MinBlockSize = 65536;
        /// <summary>
        /// Accepts only the handle of the current request and copies whole tape blocks into array,
        /// starting at offset and placing each block right after the previous one. It stops when
        /// the next block would not fit in the remaining count or when the file's recorded size is
        /// reached, and returns the bytes written. A call with count smaller than ReadingBlockSize
        /// returns 0 without touching the tape.
        /// </summary>
        public uint Read(long streamHandle, byte[] array, uint offset, uint count)
        {
            if (streamHandle != hr.Key)
                throw new Exception("invalid handle");

            TvFileSystem.HandleRequest curHandle = hr;

            uint currentReadCount = 0;
            int tryToEstimateBlockSizeCount = 0;
            uint restToRead = 0;
            // restToRead grows only while a whole block still fits in count, so count - restToRead
            // stays non-negative in this unsigned subtraction.
            while ((count - restToRead) >= curHandle.ReadingBlockSize &&  curHandle.currentReadSize < curHandle.readtosize )
            {
                
                // The write offset in array is offset plus restToRead, so blocks are placed one
                // after another starting at the caller's offset.
                while (!tapeServer.Read(array, curHandle.ReadingBlockSize, out currentReadCount, offset + restToRead))
                {
                    // The parameterless Win32Exception picks up the last Win32 error left by the
                    // failed drive read.
                    var ex = new Win32Exception();
                    // Codes 1101 and 1104 are rethrown at once. Code 234 is retried once with
                    // GetMaxBlockSize and rethrown if that size is already in use. Any other error
                    // is retried, and the sixth such failure within the same Read call is
                    // rethrown.
                    if (ex.NativeErrorCode == 1101 || ex.NativeErrorCode == 1104 || ex.NativeErrorCode == 234)
                    {
                        if (ex.NativeErrorCode == 234)
                            if (curHandle.ReadingBlockSize == GetMaxBlockSize()) throw ex;
                            else
                                curHandle.ReadingBlockSize = GetMaxBlockSize();
                        else
                            throw ex;
                    }
                    else
                    {
                        tryToEstimateBlockSizeCount++;
                        if (tryToEstimateBlockSizeCount > 5)
                            throw ex;
                    }

                    // Before each retry the drive is moved back to the stored block, so the retry
                    // rereads the same block instead of whatever follows the failed attempt.
                    tapeServer.SetTapePosition(
                        TapeServer.ScsiCommands.DestType.LogicalObject,
                        _partitionMapper.GetPartitionNumber(curHandle.TapePosition.PartitionName),
                        curHandle.TapePosition.Location, false);
                }

                // Each successful drive read consumes one logical block, so the location advances
                // by one to keep later retry seeks aligned with the tape.
                curHandle.TapePosition.Location += 1;
                // Trims the final block to the file's size. With readtosize 100000,
                // currentReadSize 65536 and a 65536-byte read, the sum 131072 exceeds the size by
                // 31072, so only 34464 bytes are counted.
                if (currentReadCount + curHandle.currentReadSize > curHandle.readtosize)
                {
                    currentReadCount = (uint) (currentReadCount - (currentReadCount + curHandle.currentReadSize - curHandle.readtosize));
                }

                curHandle.currentReadSize += currentReadCount;
                // The next request asks for exactly as many bytes as this read returned. After a
                // short last block the loop condition therefore tests against that smaller size.
                curHandle.ReadingBlockSize = currentReadCount;
                restToRead += currentReadCount;
            }

            return restToRead;
        }

        /// <summary>
        /// Block size used to retry after error 234; it is the same value as _MinBlockSize and
        /// blockSize.
        /// </summary>
        uint GetMaxBlockSize()
        {
            return 65536;
        }

        public uint Write(long streamHandle, byte[] array, uint offset, uint count)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Drops the leading volume segment from a path. For name "T", "/T/dir/f/" becomes "dir/f"
        /// and "/T" becomes "". A first segment other than the loaded name throws.
        /// </summary>
        string reWritePath(string path)
        {
            path = path.Trim('/');
            var spl = path.Split('/');
            if (spl[0] != name)
                throw new Exception("InvalidPath");

            return String.Join("/", spl.Skip(1));
        }

        /// <summary>
        /// Handle 0 maps to null; any other value must be one produced by GetHandleOfRequest.
        /// </summary>
        HandleRequest GetRequestByHandle(long handle)
        {
            if (handle == 0)
                return null;

            return (HandleRequest)GCHandle.FromIntPtr(new IntPtr(handle)).Target;
        }

        /// <summary>
        /// A normal GCHandle keeps the request reachable, and its IntPtr value serves as an opaque
        /// handle. It stays allocated until GCHandle.Free is called on it.
        /// </summary>
        long GetHandleOfRequest(HandleRequest request)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(request)).ToInt64();
        }

        /// <summary>
        /// The only request Read and Close accept. Each OpenFile replaces it and Close sets it to
        /// null.
        /// </summary>
        HandleRequest hr;
        /// <summary>
        /// Resolves the path to a catalogue FileID, records the file size and first block, and
        /// seeks the drive there. It returns the new request's handle for Read and Close. The read
        /// always spans the whole FileSize from FirstBlock, and startIndex is only stored in
        /// startOfFile.
        /// </summary>
        public long OpenFile(string path, ulong? startIndex, ulong? endIndex, long userState, ActionOnExist fileMode,
            FileShare fileShare, FileAccess fileAccess, HSMMetaData.MetaData metaData)
        {
            hr =
                new HandleRequest()
                {
                    filePath = this.reWritePath(path),
                    userState = userState,
                    startOfFile = startIndex
                };
            hr.Key = GetHandleOfRequest(hr);
            using (var _archiveDB = new ArchiveDBEntities())
            {
                // Single throws when no row or more than one row has this FileID.
                var spec = _archiveDB.Tape_FilesArchive.Where(a => a.FileID == hr.filePath).Single();
                hr.readtosize = Convert.ToUInt64(spec.FileSize);
                hr.ReadingBlockSize = _MinBlockSize;
                hr.TapePosition = new HandleRequest.Position()
                {
                    PartitionName = "a",
                    Location = Convert.ToUInt64(spec.FirstBlock)
                };
                // Seeking here lets the first Read start at the file's first block without a seek
                // of its own.
                tapeServer.SetTapePosition(TapeServer.ScsiCommands.DestType.LogicalObject, _partitionMapper.GetPartitionNumber(hr.TapePosition.PartitionName), hr.TapePosition.Location, false);
            }

            File.AppendAllText("cc", "opened");
            return hr.Key;
        }

        TelveNex.TvMigrator _tvMigrator;

        /// <summary>
        /// Directories are reported as absent. A file exists when at least one catalogue row has
        /// its FileID, and SingleOrDefault throws if more than one does.
        /// </summary>
        public bool Exists(string path, bool directoryOrFile)
        {
            if (directoryOrFile)
                return false;

            string writePath = reWritePath(path);
            using (var _archiveDB = new ArchiveDBEntities())
            {
                return _archiveDB.Tape_FilesArchive.SingleOrDefault(a => a.FileID == writePath) != null;
            }
        }

        /// <summary>
        /// Handle 1 while a migrator exists is the migrator's own stream: it is only logged, and hr
        /// stays open. Closing hr moves an active migrator on before clearing hr. An unknown handle
        /// throws only when there is no migrator; otherwise hr is still cleared.
        /// </summary>
        public void Close(long streamHandle, bool deleteOnClose)
        {
            if (_tvMigrator != null && _tvMigrator.newId == streamHandle)
            {
                File.AppendAllText("MigratorReports.txt", "\r\n" + "check" + "\r\n");
                return;
            }
            if (streamHandle == hr.Key)
            {
                if (_tvMigrator != null)
                {
                    int errorCount = 0;
                    // Calls GotoNext up to six times, logging each exception. After the sixth
                    // failure it stops retrying without raising an error.
                    while (true)
                    {
                        try
                        {
                            _tvMigrator.GotoNext();
                            break;

                        }
                        catch (Exception ee)
                        {
                            File.AppendAllText("MigratorReports.txt", "\r\n" + ee + "\r\n");
                            errorCount++;
                            if (errorCount > 5) break;

                        }
                    }
                }
            }
            else if (_tvMigrator==null)
                throw new Exception("Invalid handle");

            hr = null;

        }

        public directory CreateDirectory(string path, long userState, DirectoryConfig config,
            HSMMetaData.MetaData metaData)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The path is not consulted; the row for the loaded tape name is used, and its Remaining
        /// column is stored as text and parsed. Single throws if the tape has no media row.
        /// </summary>
        public ulong GetRemainingBytes(string path)
        {
            using (var _archiveDB = new ArchiveDBEntities())
            {
                var witchDrive = _archiveDB.Tape_Media.Single(o => o.MediaID == name);
                return ulong.Parse(witchDrive.Remaining);
            }
        }

        public void MountAsRaw(string path, long userState)
        {
            throw new NotImplementedException();
        }

        public DestinationInfo FormatAsRaw(string path, FileSystemType fileSystemType, bool enableCompression, long userState)
        {
            throw new NotImplementedException();
        }

        public void Finalizer()
        {

        }

        /// <summary>
        /// All three outputs receive the same current local time; the handle is not consulted.
        /// </summary>
        public void GetFileTimeUtc(long handle, out DateTime create, out DateTime change, out DateTime access)
        {
            
            var now = DateTime.Now;

            create = now;
            change = now;
            access = now;
        }

        public void SetFileTimeUtc(long handle, DateTime create, DateTime change, DateTime access)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gathers the attributes of each partition reported by the drive, labelled with mapped
        /// partition names and attribute enum names. It adds capacity and remaining space from the
        /// database.
        /// </summary>
        public DestinationInfo GetTapeInfo(string path)
        {
            List<TapeInfo> attrs = new List<TapeInfo>();

            int minPar, maxPar;
            tapeServer.ReadPartitionsListAttribute(out minPar, out maxPar);
            // Partitions from minPar up to, but not including, maxPar are read.
            for (int i = minPar; i < maxPar; i++)
            {
                var thisPartitionAttrib = tapeServer.ReadAttributesValues((byte)i);
                // Enum values become ints and byte arrays become unpadded hex per byte, so bytes
                // 0x0A and 0x01 give "a1". Other values pass through unchanged.
                attrs.AddRange(thisPartitionAttrib.Select(o => new TapeInfo() { Partition = _partitionMapper.GetPartitionName((uint)i), Name = Enum.GetName(typeof(ReadWriteAttribute.attributeNames), o.AttributeIdentifier), Value = o.Value.GetType().IsEnum ? (int)o.Value : o.Value.GetType() == typeof(byte[]) ? ((byte[])o.Value).Select(b => Convert.ToString(b, 16)).Aggregate((s1, s2) => s1 + s2) : o.Value }));
            }

            // GetName is passed as the path, though capacity and remaining space are looked up by
            // name regardless.
            return new DestinationInfo() { TapeInfo = attrs, Capacity = GetCapacity(GetName()), Name = GetName(), Remaining = GetRemainingBytes(GetName()) };
        }

        private class WindowsFileSystemEntryEnumeator : IEnumerator<Object>
        {
            #region IDisposable Members

            public void Dispose()
            {
                throw new System.NotImplementedException();
            }

            #endregion

            #region IEnumerator Members

            public bool MoveNext()
            {
                throw new System.NotImplementedException();
            }

            public void Reset()
            {
                throw new System.NotImplementedException();
            }

            public object Current { get; private set; }

            object System.Collections.IEnumerator.Current
            {
                get { return Current; }
            }

            #endregion
        }

        public int GetCountOfActiveOperation(string path)
        {
            throw new NotImplementedException();
        }

        public void CancelIo(long handle)
        {

        }

        /// <summary>
        /// Walks the catalogue rows for the loaded tape lazily, producing one index file entry per
        /// row. The search and date arguments are stored with the other fields, while the query
        /// itself filters by media id.
        /// </summary>
        private class TvFileSystemEnumerator : IEnumerator<object>
        {
            private readonly TvFileSystem _ftpFileSystem;
            private readonly string _path;
            private readonly string _searchPattern;
            private readonly long _userState;
            private readonly SearchOption _searchOption;
            private readonly DateTime? _selectByNotAccessedFrom;
            private readonly DateTime? _selectByModifiedAfterDateTime;
            private readonly DateTime? _selectByCreateAfterDateTime;
            private readonly bool? _selectByArchiveBit;
            /// <summary>
            /// The context stays open for the enumerator's whole life because the query runs
            /// lazily; Dispose closes it.
            /// </summary>
            private ArchiveDBEntities _archiveDB;
            private IEnumerator<ArchiveWithHeaders> _enumerator;

            public TvFileSystemEnumerator(TvFileSystem ftpFileSystem, string path, string searchPattern, long userState,
                SearchOption searchOption, DateTime? selectByNotAccessedFrom, DateTime? selectByModifiedAfterDateTime,
                DateTime? selectByCreateAfterDateTime, bool? selectByArchiveBit)
            {
                _ftpFileSystem = ftpFileSystem;
                _path = path;
                _searchPattern = searchPattern;
                _userState = userState;
                _searchOption = searchOption;
                _selectByNotAccessedFrom = selectByNotAccessedFrom;
                _selectByModifiedAfterDateTime = selectByModifiedAfterDateTime;
                _selectByCreateAfterDateTime = selectByCreateAfterDateTime;
                _selectByArchiveBit = selectByArchiveBit;

                _archiveDB = new ArchiveDBEntities();
                // The group join pairs each archive row with its header rows by HeaderID.
                // DefaultIfEmpty yields a single null when none match, which is why MoveNext
                // filters out nulls.
                _enumerator =
                    _archiveDB.Tape_FilesArchive.Where(p => p.MediaID == _ftpFileSystem.name)
                        .GroupJoin(_archiveDB.Tape_HeaderFile, archive => archive.HeaderID, file => file.ID,
                            (archive, files) => new ArchiveWithHeaders()
                            {
                                archive = archive,
                                headerFiles = files.DefaultIfEmpty()
                            }).GetEnumerator();

            }

            private class ArchiveWithHeaders
            {
                public LegacyFileSystems.Tape_FilesArchive archive { get; set; }
                public IEnumerable<Tape_HeaderFile> headerFiles { get; set; }
            }

            #region IDisposable Members

            public void Dispose()
            {
                _archiveDB.Dispose();
            }

            #endregion

            #region IEnumerator Members

            /// <summary>
            /// Advances the query and builds the next entry. FileID becomes the name and FileSize
            /// the length, the tape becomes the parent directory, and header data becomes extended
            /// attributes. It returns false once the rows are exhausted.
            /// </summary>
            public bool MoveNext()
            {
                if (_enumerator.MoveNext())
                {
                    file finalFile = new file();

                    // Each non-null header adds five attributes: Comment, KeyWord, ProgramDate,
                    // Title and FileAddress. Two headers give ten, and a row with no header gives
                    // an empty array.
                    if (_enumerator.Current.headerFiles != null)
                        finalFile.extendedattributes =
                            new extendedattributes()
                            {
                                xattr =
                                    _enumerator.Current.headerFiles.Where(file => file != null)
                                        .Select(o => new extendedattributesXattr[]
                            {
                                new extendedattributesXattr()
                                {
                                    // FileAddress is built from the archive row, not the header:
                                    // PrevAddress, a backslash, then FileName.
                                    key = "Comment",
                                    value =
                                        new extendedattributesXattrValue()
                                        {
                                            Text = new string[] {o.Comment},
                                            type = extendedattributesXattrValueType.text,
                                            typeSpecified = true
                                        }
                                },
                                new extendedattributesXattr()
                                {
                                    key = "KeyWord",
                                    value =
                                        new extendedattributesXattrValue()
                                        {
                                            Text = new string[] {o.KeyWord},
                                            type = extendedattributesXattrValueType.text,
                                            typeSpecified = true
                                        }
                                },
                                new extendedattributesXattr()
                                {
                                    key = "ProgramDate",
                                    value =
                                        new extendedattributesXattrValue()
                                        {
                                            Text = new string[] {o.ProgramDate},
                                            type = extendedattributesXattrValueType.text,
                                            typeSpecified = true
                                        }
                                },
                                new extendedattributesXattr()
                                {
                                    key = "Title",
                                    value =
                                        new extendedattributesXattrValue()
                                        {
                                            Text = new string[] {o.Title},
                                            type = extendedattributesXattrValueType.text,
                                            typeSpecified = true
                                        }
                                },
                                new extendedattributesXattr()
                                {
                                    key = "FileAddress",
                                    value =
                                        new extendedattributesXattrValue()
                                        {
                                            Text =
                                                new string[]
                                                {
                                        _enumerator.Current.archive.PrevAddress + "\\" + _enumerator.Current.archive.FileName
                                                },
                                            type = extendedattributesXattrValueType.text,
                                            typeSpecified = true
                                        }
                                }
                            }).SelectMany(xattrs => xattrs)
                                        .ToArray()
                            };

                    finalFile.name = _enumerator.Current.archive.FileID.ToString();
                    finalFile.length = _enumerator.Current.archive.FileSize;
                    
                    // All four times are the current UTC time. Seven fractional digits are
                    // followed by a literal "00" and "Z", so the fraction shows nine digits.
                    string fileLastModify = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                    finalFile.accesstime = fileLastModify;
                    finalFile.backuptime = fileLastModify;
                    finalFile.changetime = fileLastModify;
                    finalFile.creationtime = fileLastModify;
                    finalFile.Parent = new directory()
                    {
                        name = _ftpFileSystem.GetName()
                    };

                    Current = finalFile;
                    return true;
                }

                return false;
            }

            /// <summary>
            /// To restart, call EnumerateFileSystemEntries with a null handle to get a new
            /// enumerator.
            /// </summary>
            public void Reset()
            {
                throw new NotSupportedException();
            }

            public object Current { get; private set; }

            #endregion
        }

        /// <summary>
        /// A null handle starts a new enumeration and returns the first entry, plus tape info and
        /// name. A non-null handle continues it. The handle in the result must be passed back until
        /// an entry comes back null, because only then are the GCHandle and database context
        /// released.
        /// </summary>
        public EnumerationResultHolder EnumerateFileSystemEntries(
            bool withParentium, long? handle, out object fileSystemEntry, string path, string searchPattern, long userState,
            SearchOption searchOption, DateTime? selectByNotAccessedFrom, DateTime? selectByModifiedAfterDateTime,
            DateTime? selectByCreateAfterDateTime, bool? selectByArchiveBit, int level)
        {
            if (handle == null)
            {
                var fileEnumerator = new TvFileSystemEnumerator(this, path, searchPattern, userState, searchOption,
                                                                selectByNotAccessedFrom, selectByModifiedAfterDateTime,
                                                                selectByCreateAfterDateTime, selectByArchiveBit);
                if (fileEnumerator.MoveNext())
                {
                    fileSystemEntry = fileEnumerator.Current;
                    // The enumerator is kept alive by a normal GCHandle whose value becomes the
                    // continuation handle.
                    var myHandle = GCHandle.Alloc(fileEnumerator, GCHandleType.Normal);
                    return new EnumerationResultHolder()
                    {
                        handle = ((IntPtr)myHandle).ToInt64(),
                        DestinationInfo = GetTapeInfo(GetName()),
                        Name = GetName()
                    };
                }

                // If the tape has no rows, the enumerator is disposed at once and no handle is
                // returned.
                fileSystemEntry = null;
                fileEnumerator.Dispose();
                return new EnumerationResultHolder()
                {
                    DestinationInfo = GetTapeInfo(GetName()),
                    Name = GetName()
                };
            }
            else
            {
                GCHandle myHandle = GCHandle.FromIntPtr(new IntPtr(handle.Value));
                var fileEnumerator = (TvFileSystemEnumerator)myHandle.Target;
                if (fileEnumerator.MoveNext())
                {
                    fileSystemEntry = fileEnumerator.Current;
                    return new EnumerationResultHolder()
                    {
                        handle = ((IntPtr)myHandle).ToInt64()
                    };
                }
                else
                {
                    // At the end the handle is freed and the database context disposed; the empty
                    // holder carries a default handle.
                    myHandle.Free();
                    fileEnumerator.Dispose();
                    fileSystemEntry = null;
                    return new EnumerationResultHolder()
                    {
                    };
                }
            }
        }

        /// <summary>
        /// The volume root ("/T", which rewrites to "") returns used space as capacity minus
        /// remaining. For example, 1000 and 400 give 600. Any other path returns the file's
        /// catalogue size, and Single throws if the FileID is missing or duplicated.
        /// </summary>
        public ulong GetSize(string path)
        {
            using (var _archiveDB = new ArchiveDBEntities())
            {
                string _path = reWritePath(path);
                if (_path == "")
                {
                    // For the root the media row is keyed by the trimmed path itself, which equals
                    // the volume name when the path is a single segment.
                    _path = path.Trim('/');
                    var witchDrive = _archiveDB.Tape_Media.Single(o => o.MediaID == _path);



                    return ulong.Parse(witchDrive.Capacity) - ulong.Parse(witchDrive.Remaining);

                }
                else
                {
                    return Convert.ToUInt64(_archiveDB.Tape_FilesArchive.Where(a => a.FileID == _path).Single().FileSize);
                }
            }
        }

        #region Popular Methods

        /// <summary>
        /// Returns the volume id read by loadVolumeLabel; it is null until Mount or Format has run.
        /// </summary>
        public string GetName()
        {
            return name;
        }

        /// <summary>
        /// The path and userState are not consulted; mounting always loads whichever tape is in the
        /// drive.
        /// </summary>
        public void Mount(string path, long userState)
        {
            LoadFileSystem();

        }

        public void UnMount(string path)
        {
            tapeServer.PrepareTape(PrepareTapeOperation.Unload, false);
        }

        public CopyResult Copy(List<CopyRequestUnit> copyRequestUnits, ActionOnExist actionOnExist, long userState,
            ulong? startOfFile, ulong? endOfFile, int metadataLevel)
        {
            throw new NotImplementedException();
        }

        public void Delete(string path, long userState)
        {
            throw new NotImplementedException();
        }

        public void CheckOperationStatus(long userState, ref StatusInfo statusInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Capacity comes from the media row of the loaded tape as parsed text; the path argument
        /// is not consulted.
        /// </summary>
        public ulong GetCapacity(string path)
        {
            using (var _archiveDB = new ArchiveDBEntities())
            {
                var witchDrive = _archiveDB.Tape_Media.Single(o => o.MediaID == name);
                return ulong.Parse(witchDrive.Capacity);
            }
        }

        public IFileSystemInterface GetParentFileSystem()
        {
            return _parent;
        }

        public string GetAddressInLastFileSystem(string path)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Loads the tape and builds the partition mapper from the partition the drive reports. It
        /// moves to block 0 of partition "a", turns compression off and sets the media block size
        /// to blockSize. Finally it reads the volume label, so every later seek and the volume name
        /// depend on this order.
        /// </summary>
        private void LoadFileSystem()
        {
            tapeServer.PrepareTape(PrepareTapeOperation.Load, false);
            
            tapeServer.PrepareTape(PrepareTapeOperation.Load, false);

            uint partitionNumber = 0;
            ulong positionInPartition = 0;
            tapeServer.GetTapePosition(PositionType.Long, out partitionNumber, out positionInPartition);

            // Only partition 0 or 1 at load time is accepted, and the mapper is built from that
            // number; any other value throws NotSupportedException.
            if (partitionNumber == 0)
                _partitionMapper = new PartitionMapper(partitionNumber);
            else if (partitionNumber == 1)
                _partitionMapper = new PartitionMapper(partitionNumber);
            else
                throw new NotSupportedException();


            tapeServer.SetTapePosition(DestType.LogicalObject, _partitionMapper.GetPartitionNumber("a"), 0, false);

            var GetTapeDriveParameters = new GetTapeDriveParameters();
            var GetTapeMediaParameters = new GetTapeMediaParameters();
            tapeServer.GetTapeParameters(SetAndGetTapeParametersOperationTypes.Drive, ref GetTapeDriveParameters);
            tapeServer.GetTapeParameters(SetAndGetTapeParametersOperationTypes.Media, ref GetTapeMediaParameters);


            // Compression is set to 0 so the drive reads the tape with compression off.
            var setTapeDriveParameters = new TapeSetDriveParameters();

            setTapeDriveParameters.Compression = 0;


            tapeServer.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Drive, setTapeDriveParameters);


            var setTapeMediaParameters = new TapeSetMediaParameters();
            setTapeMediaParameters.BlockSize = (ulong)blockSize;


            tapeServer.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Media, setTapeMediaParameters);

            // The label reads rely on the seek to block 0 of "a" and the block size set above.
            loadVolumeLabel();


        }

        string name;
        /// <summary>
        /// Reads two consecutive blocks from the current position. The first ten bytes of the first
        /// block become initBlock, and the first 36 bytes of the second block become _id and name
        /// as ASCII. A failed read throws a Win32Exception with the drive's last error.
        /// </summary>
        void loadVolumeLabel()
        {
            uint bufferReadCount;
            byte[] array = new byte[blockSize];
            if (!tapeServer.Read(array, (uint)array.LongLength, out bufferReadCount,0))
            {
                throw new Win32Exception();
            }
            initBlock = Encoding.ASCII.GetString(array.Take(0x0A).ToArray());


            if (!tapeServer.Read(array, (uint)array.LongLength, out bufferReadCount, 0))
            {
                throw new Win32Exception();
            }

            _id = Encoding.ASCII.GetString(array.Take(0x24).ToArray());
            using (var _archiveDB = new ArchiveDBEntities())
            {
                var witchDrive = _archiveDB.Tape_Media.SingleOrDefault(o => o.MediaID == _id);
                this.name = this._id;
            }

        }

        string _id;
        /// <summary>
        /// Loads the tape like Mount, then starts a migrator bound to this instance, the callbacks
        /// and userState, and returns the tape info. No data is written here.
        /// </summary>
        public DestinationInfo Format(string path, FileSystemType fileSystemType, bool enableCompression,
            long userState)
        {
            LoadFileSystem();

            _tvMigrator = new TvMigrator(tapeServer, this);
            _tvMigrator.SetTapeId(name, _id);
            _tvMigrator.FileSystemCallBacks = _fileSystemCallBacks;
            _tvMigrator.UserState = userState;
            // newId 1 is the handle Close treats as the migrator's stream and only logs.
            _tvMigrator.newId = 1;
            _tvMigrator.Start(_partitionMapper);



            return GetTapeInfo(GetName());
        }

        #endregion

        public object GetRequestFileSystemEntryInfo(string path, long handle = 0)
        {
            return null;
        }

        /// <summary>
        /// One ticket exists per instance: the first call gets 1 and further calls throw until
        /// CloseTicket.
        /// </summary>
        public long OpenTicket(string path)
        {
            if (_ticket == 0)
            {
                _ticket = 1;
                return _ticket;
            }
            else
                throw new Exception("there isnt any available ticket");
        }

        /// <summary>
        /// Frees the ticket whatever value is passed, so any caller can release it.
        /// </summary>
        public void CloseTicket(string path, long ticket)
        {
            _ticket = 0;
        }

        long _ticket = 0;

        /// <summary>
        /// Reports true only when GetTapeInfo succeeds, which needs a readable drive and a media
        /// row for the loaded name; any exception yields false.
        /// </summary>
        public bool IsValid()
        {
            try
            {
                var a = GetTapeInfo(GetName());
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        public void SyncIndexes()
        {
            throw new NotImplementedException();
        }

        public object Move(string oldPath, string newPath, bool overwrite, long userState)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only drops references; the tape is not unloaded, and later calls that use tapeServer
        /// will fail on the null reference.
        /// </summary>
        public void Dispose()
        {
            this._tapeServer = null;
            _tvMigrator = null;
        }
    }
}
