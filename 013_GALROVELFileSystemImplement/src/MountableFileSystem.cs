/*
 * Puts one inner file system, the "resident" tape volume, behind a named mount point and forwards
 * calls to it. Every incoming path must begin with this mount's name; ReWritePath strips that
 * step, and the remaining path, led by the tape's name, is passed to the resident. Calls that need
 * the resident fail while there is none. Mount, MountAsRaw, Format and FormatAsRaw replace the
 * resident in the same order: sync and finalize the old volume, ask the user through the callbacks
 * to insert the tape, read an optional barcode from the answer, build new file systems through
 * FileSystemFactory, and report the result through Mounted. A one-slot ticket field tracks whether
 * an operation is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ServiceModel;
using HSMMetaData;
using GALROVEL.FileSystem;
using GALROVEL.FileSystem.Index;

namespace GALROVEL.FileSystemImplement
{
    /// <summary>
    /// With a single instance and multiple concurrency, the host sends every call to this one
    /// object and lets the calls run at once, so _residentFileSystem and _ticket are shared by
    /// every caller.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    internal class MountableFileSystem : IFileSystemInterface, IDisposable
    {
        /// <summary>
        /// The first path step every caller must use. It is also this node's step when parent names
        /// are joined into a full path.
        /// </summary>
        private readonly string _name;
        /// <summary>
        /// Returned by GetParentFileSystem. The mount methods walk this chain upward to build paths
        /// such as "Host/Lib".
        /// </summary>
        private readonly IFileSystemInterface _parent;
        /// <summary>
        /// Outer callbacks. They receive the mount prompts and the Mounted notifications, and the
        /// nested callback class forwards the inner file systems' prompts and logins to them.
        /// </summary>
        private readonly IFileSystemCallBacks _fileSystemCallBacks;
        /// <summary>
        /// Passed to the factory. A ';' marks a drive;changer address pair, which makes prompts ask
        /// for a barcode and lets LoadByBarcode act.
        /// </summary>
        private readonly string _baseAddress;
        /// <summary>
        /// This field and _password are only passed on to FileSystemFactory when a resident is
        /// built.
        /// </summary>
        private readonly string _userName;
        private readonly string _password;
        /// <summary>
        /// This field and _ltfsIndexWritesPeriods are only passed on to the factory when residents
        /// are built.
        /// </summary>
        private readonly bool _writeByMinOrMax;
        private readonly ulong _ltfsIndexWritesPeriods;
        /// <summary>
        /// The single inner file system that forwarded calls reach. It is null before the first
        /// successful mount or format, and again after UnMount, Dispose, or an invalid or failed
        /// sync.
        /// </summary>
        private IFileSystemInterface _residentFileSystem;

        /// <summary>
        /// Only stores its arguments. Nothing is mounted until Mount, MountAsRaw, Format or
        /// FormatAsRaw runs.
        /// </summary>
        public MountableFileSystem(string name, IFileSystemInterface parent, IFileSystemCallBacks fileSystemCallBacks,
            string baseAddress, string userName, string password, bool writeByMinOrMax, ulong ltfsIndexWritesPeriods)
        {
            _name = name;
            _parent = parent;
            _fileSystemCallBacks = fileSystemCallBacks;
            _baseAddress = baseAddress;
            _userName = userName;
            _password = password;
            _writeByMinOrMax = writeByMinOrMax;
            _ltfsIndexWritesPeriods = ltfsIndexWritesPeriods;
        }

        /// <summary>
        /// Trims '/' from both ends, requires the first step to equal _name exactly (case matters),
        /// and returns the rest. With _name "Lib", "/Lib/TAPE01/dir/f" gives "TAPE01/dir/f", "/Lib"
        /// gives "" (the mount root), and "/Other/x" throws DirectoryNotFoundException.
        /// </summary>
        private string ReWritePath(string path)
        {
            string[] pathSplit = path.Trim('/').Split('/');
            if (!pathSplit.Any())
            {
                throw new DirectoryNotFoundException();
            }

            if (pathSplit[0] != _name)
            {
                throw new DirectoryNotFoundException();
            }

            path = String.Join("/", pathSplit.Skip(1));
            return path;
        }
        /// <summary>
        /// Handle-based calls (Read, Write, Close, the file-time calls and CancelIo) carry no path
        /// and are not rewritten. The handle goes to whichever file system is resident at that
        /// moment.
        /// </summary>
        public uint Read(long streamHandle, byte[] array, uint offset, uint count)
        {
            if (_residentFileSystem is null)
                throw new Exception("No ResidentFileSystem");
            return _residentFileSystem.Read(streamHandle, array, offset, count);
        }

        public uint Write(long streamHandle, byte[] array, uint offset, uint count)
        {
            if (_residentFileSystem is null)
                throw new Exception("No ResidentFileSystem");
            return _residentFileSystem.Write(streamHandle, array, offset, count);
        }

        public long OpenFile(string path, ulong? startIndex, ulong? endIndex, long userState, ActionOnExist fileMode,
            FileShare fileShare, FileAccess fileAccess, MetaData metaData)
        {
            // After rewriting, the path starts with the tape name, e.g. "TAPE01/dir/f", which is
            // the form the resident receives.
            path = ReWritePath(path);
            if (_residentFileSystem is null)
                throw new Exception("No ResidentFileSystem");
            return _residentFileSystem.OpenFile(path, startIndex, endIndex, userState, fileMode, fileShare, fileAccess,
                metaData);
        }

        /// <summary>
        /// The mount root counts as an existing directory but not as a file, even with no tape
        /// mounted. Any other path returns false, instead of throwing, when nothing is resident.
        /// </summary>
        public bool Exists(string path, bool directoryOrFile)
        {
            path = ReWritePath(path);
            if (path == string.Empty)
            {
                if (directoryOrFile)
                {
                    return true;
                }

                return false;
            }

            return _residentFileSystem is not null && _residentFileSystem.Exists(path, directoryOrFile);
        }

        public void Close(long streamHandle, bool deleteOnClose)
        {
            if (_residentFileSystem is null)
                throw new Exception("No ResidentFileSystem");
            _residentFileSystem.Close(streamHandle, deleteOnClose);
        }

        public FileSystem.Index.directory CreateDirectory(string path, long userState, DirectoryConfig config,
            MetaData metaData)
        {
            path = ReWritePath(path);
            // The mount root itself cannot be created, so an empty rewritten path is refused.
            if (path == string.Empty)
            {
                throw new NotSupportedException();
            }

            if (_residentFileSystem is null)
                throw new Exception("No ResidentFileSystem");
            return _residentFileSystem.CreateDirectory(path, userState, config, metaData);
        }

        public ulong GetRemainingBytes(string path)
        {
            path = ReWritePath(path);
            if (path == string.Empty)
            {
                throw new NotSupportedException();
            }

            if (_residentFileSystem is null)
                throw new Exception("No ResidentFileSystem");
            return _residentFileSystem.GetRemainingBytes(path);
        }

        /// <summary>
        /// Mounts a tape without interpreting its file system, using raw candidates from
        /// BuildRawFileSystemFromParent. The root path is a no-op, and a path already on a valid
        /// resident changes nothing. Unlike Mount, the barcode from the prompt is appended to the
        /// path given to the candidates instead of being loaded through the changer.
        /// </summary>
        public void MountAsRaw(string path, long userState)
        {
            path = ReWritePath(path);
            if (path == string.Empty)
            {
                return;
            }

            bool needReMount = false;
            if (_residentFileSystem is null)
            {
                needReMount = true;
            }
            else
            {
                // An invalid resident is disposed and cleared before the call fails, so the next
                // call starts with no resident.
                if (_residentFileSystem.IsValid())
                {
                    if (!IsOnResidentTape(path))
                    {
                        try
                        {
                            // Indexes are written out before the tape is given up. If the sync
                            // fails, the resident is dropped and the call fails.
                            _residentFileSystem.SyncIndexes();
                        }
                        catch (Exception ex)
                        {
                            _residentFileSystem.Dispose();
                            _residentFileSystem = null;
                            throw new InvalidFileSystemException("invalid file system");
                        }

                        // The finalized resident stays referenced. It is disposed only when the
                        // prompt answers Completed, so after a cancel or a NotSupported answer it
                        // is still the resident.
                        _residentFileSystem.Finalizer();
                        needReMount = true;
                    }
                }
                else
                {
                    _residentFileSystem.Dispose();
                    _residentFileSystem = null;
                    throw new InvalidFileSystemException("invalid file system");
                }
            }

            if (needReMount)
            {
                // Joins the names from the root down to this node. A parent "Host" with no parent
                // of its own and this node "Lib" give "Host/Lib".
                IFileSystemInterface parent = this;
                string parentPath = parent.GetName();

                while (parent.GetParentFileSystem() is not null)
                {
                    parent = parent.GetParentFileSystem();

                    parentPath = parent.GetName() + "/" + parentPath;
                }

                // The prompt names the tape, which is the first step of the rewritten path, and
                // the prompt path is the full path to it, e.g. "Host/Lib/TAPE01". When the base
                // address holds ';', "?barcode=" is appended for the answer to complete.
                var promptAnswer = _fileSystemCallBacks.PromptNeeded(userState,
                    "Please Mount " + path.Split('/')[0] + " in " + this.GetName(),
                    parentPath + "/" + path.Split('/')[0] + (_baseAddress.Contains(';') ? "?barcode=" : ""));
                
                
                // Answer Info "Host/Lib/TAPE01?barcode=ABC123" splits into the key "barcode"
                // (matched case-insensitively) and "ABC123", turning path "TAPE01" into
                // "TAPE01?barcode=ABC123". An empty value throws. Info without exactly one '?' is
                // ignored. This parsing runs before PromptResult is checked.
                string[] infos = promptAnswer.Info.Split('?');
                if (infos.Count() == 2)
                {
                    string[] cmds = infos[1].Split('=');
                    if (cmds[0].ToLower() == "barcode")
                    {
                        if (cmds[1] != "")
                        {
                            path = path + "?barcode=" + cmds[1];
                        }
                        else
                            throw new NotSupportedException();
                    }
                    
                }
                
                switch (promptAnswer.PromptResult)
                {
                    case PromptResult.NotSupported:
                        throw new NotSupportedException();

                    case PromptResult.Completed:
                        // The old resident is released before candidates are built, so no old tape
                        // is held while new candidates try to mount.
                        if (_residentFileSystem is not null)
                        {
                            _residentFileSystem.Dispose();
                            _residentFileSystem = null;
                        }

                        // The factory returns candidate file systems. The loop keeps the first
                        // whose Mount succeeds and disposes every other one.
                        var filesystems = FileSystemFactory.BuildRawFileSystemFromParent(this,
                            new MountableFileSystemCallBack(this), this._baseAddress, this._userName, this._password,
                            this._writeByMinOrMax, this._ltfsIndexWritesPeriods);
                        string listOfExceptions = "";
                        foreach (var IFileSystemInterface in filesystems)
                        {
                            // Once a candidate is kept, each later candidate is disposed without
                            // being tried.
                            if (this._residentFileSystem is not null)
                            {
                                IFileSystemInterface.Dispose();
                                continue;
                            }

                            try
                            {
                                IFileSystemInterface.Mount(path, userState);

                                IFileSystemInterface parentx = this;


                                var parentPathx = parentx.GetName();
                                while (parentx.GetParentFileSystem() is not null)
                                {
                                    parentx = parentx.GetParentFileSystem();

                                    parentPathx = parentx.GetName() + "/" + parentPathx;
                                }

                                // Mounted is called before the candidate becomes resident. If
                                // Mounted throws, the catch below disposes that candidate and the
                                // next one is tried.
                                this._fileSystemCallBacks.Mounted(IFileSystemInterface.GetName(), parentPathx);
                                _residentFileSystem = IFileSystemInterface;
                            }
                            catch (Exception ex)
                            {
                                // Each failure is appended so that the exception thrown when no
                                // candidate mounts lists every reason.
                                listOfExceptions += ex.ToString();
                                IFileSystemInterface.Dispose();
                                continue;
                            }
                        }

                        if (_residentFileSystem is null)
                            throw new Exception("Not Valid  Mountable File system exists " + listOfExceptions);

                        // The mounted tape has to be the one that was asked for; its name must
                        // be the requested path's first step (the path may end in the barcode
                        // added above), otherwise the call fails.
                        if (!IsOnResidentTape(path.Split('?')[0]))
                        {
                            throw new Exception("incorrect tape inserted this tape is " + _residentFileSystem.GetName() +
                                                " and its type is " + _residentFileSystem.GetType().Name);
                        }

                        break;
                    case PromptResult.Canceled:
                        // In this method a cancel becomes a plain Exception. Mount throws
                        // PromptCancelException instead.
                        throw new Exception("Canceled by user");

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Formats the inserted tape. A factory file system of type Null performs the Format with
        /// the requested type. The barcode from the prompt is appended to the path, and no changer
        /// load happens here.
        /// </summary>
        public DestinationInfo FormatAsRaw(string path, FileSystemType fileSystemType, bool enableCompression,
            long userState)
        {
            path = ReWritePath(path);
            if (path == string.Empty)
            {
                throw new NotSupportedException();
            }

            // Unlike the mount methods, the resident is synced and finalized whatever tape the
            // path names, because formatting always needs a fresh volume.
            if (_residentFileSystem is not null)
            {
                if (_residentFileSystem.IsValid())
                {
                    try
                    {
                        _residentFileSystem.SyncIndexes();
                    }
                    catch (Exception ex)
                    {
                        _residentFileSystem.Dispose();
                        _residentFileSystem = null;
                        throw new InvalidFileSystemException("invalid file system");
                    }

                    _residentFileSystem.Finalizer();
                }
                else
                {
                    _residentFileSystem.Dispose();
                    _residentFileSystem = null;
                    throw new InvalidFileSystemException("invalid file system");
                }
            }

            IFileSystemInterface parent = this;
            string parentPath = parent.GetName();

            while (parent.GetParentFileSystem() is not null)
            {
                parent = parent.GetParentFileSystem();

                parentPath = parent.GetName() + "/" + parentPath;
            }

            var promptAnswer = _fileSystemCallBacks.PromptNeeded(userState,
                "Please Mount " + path.Split('/')[0] + " in " + GetName(),
                parentPath + "/" + path.Split('/')[0] + (_baseAddress.Contains(';') ? "?barcode=" : ""));
            
            string[] infos = promptAnswer.Info.Split('?');
            if (infos.Count() == 2)
            {
                string[] cmds = infos[1].Split('=');
                if (cmds[0].ToLower() == "barcode")
                {
                    if (cmds[1] != "")
                    {
                        path = path + "?barcode=" + cmds[1];
                    }
                    else
                        throw new NotSupportedException();
                }
                    
            }

            switch (promptAnswer.PromptResult)
            {
                case PromptResult.NotSupported:
                    throw new NotSupportedException();

                case PromptResult.Completed:
                    if (_residentFileSystem is not null)
                    {
                        _residentFileSystem.Dispose();
                        _residentFileSystem = null;
                    }

                    DestinationInfo destinationInfo = null;
                    IFileSystemInterface _residentFileSystembefore = null;

                    try
                    {
                        // The new file system becomes resident only after Format succeeds. If
                        // building or formatting throws, it is disposed and the original exception
                        // is rethrown, leaving no resident because the old one was disposed just
                        // above.
                        _residentFileSystembefore = FileSystemFactory.BuildFileSystem(null, this,
                            new MountableFileSystemCallBack(this), FileSystemType.Null, this._baseAddress,
                            this._userName, this._password, this._writeByMinOrMax, this._ltfsIndexWritesPeriods, null);

                        destinationInfo = _residentFileSystembefore.Format(path, fileSystemType, enableCompression,
                            userState);
                        _residentFileSystem = _residentFileSystembefore;
                    }
                    catch (Exception ex)
                    {
                        if (_residentFileSystembefore is not null)
                        {
                            _residentFileSystembefore.Dispose();
                        }

                        throw;
                    }


                    IFileSystemInterface parent1 = this;


                    var parentPath1 = parent1.GetName();
                    while (parent1.GetParentFileSystem() is not null)
                    {
                        parent1 = parent1.GetParentFileSystem();

                        parentPath1 = parent1.GetName() + "/" + parentPath1;
                    }

                    // Reported after the assignment, so a throwing Mounted still leaves the
                    // formatted volume resident.
                    _fileSystemCallBacks.Mounted(_residentFileSystem.GetName(), parentPath1);
                    return destinationInfo;

                case PromptResult.Canceled:
                    // A cancel in either format method is reported as "Mounting Failed".
                    throw new Exception("Mounting Failed");

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Has nothing of its own to flush. The mount and format methods call Finalizer on the
        /// resident directly.
        /// </summary>
        public void Finalizer()
        {
        }

        public void GetFileTimeUtc(long handle, out DateTime create, out DateTime change, out DateTime access)
        {
            if (_residentFileSystem is null)
                throw new Exception("No ResidentFileSystem");
            _residentFileSystem.GetFileTimeUtc(handle, out create, out change, out access);
        }

        public void SetFileTimeUtc(long handle, DateTime create, DateTime change, DateTime access)
        {
            if (_residentFileSystem is null)
                throw new Exception("No ResidentFileSystem");
            _residentFileSystem.SetFileTimeUtc(handle, create, change, access);
        }

        public DestinationInfo GetTapeInfo(string path)
        {
            path = ReWritePath(path);
            if (path == string.Empty)
            {
                throw new NotSupportedException();
            }

            if (_residentFileSystem is null)
                throw new Exception("No ResidentFileSystem");
            return _residentFileSystem.GetTapeInfo(path);
        }

        /// <summary>
        /// For the mount root this returns, without calling the resident, one directory entry named
        /// after the resident when there is one and after this mount otherwise, with handle -1.
        /// Other paths are forwarded.
        /// </summary>
        public EnumerationResultHolder EnumerateFileSystemEntries(bool withParentium, long? handle,
            out object fileSystemEntry, string path, string searchPattern, long userState,
            SearchOption searchOption, DateTime? selectByNotAccessedFrom, DateTime? selectByModifiedAfterDateTime,
            DateTime? selectByCreateAfterDateTime,
            bool? selectByArchiveBit, int level)
        {
            path = ReWritePath(path);
            if (path == string.Empty)
            {
                if (_residentFileSystem is not null)
                {
                    fileSystemEntry = new directory()
                    {
                        name = _residentFileSystem.GetName()
                    };
                    return new EnumerationResultHolder()
                    {
                        handle = -1
                    };
                }
                else
                {
                    fileSystemEntry = new directory()
                    {
                        name = this.GetName()
                    };
                    return new EnumerationResultHolder()
                    {
                        handle = -1
                    };
                }
            }

            if (_residentFileSystem is null)
                throw new Exception("No ResidentFileSystem");
            return _residentFileSystem.EnumerateFileSystemEntries(withParentium, handle, out fileSystemEntry, path,
                searchPattern, userState, searchOption, selectByNotAccessedFrom, selectByModifiedAfterDateTime,
                selectByCreateAfterDateTime, selectByArchiveBit, level);
        }

        public ulong GetSize(string path)
        {
            path = ReWritePath(path);
            if (path == string.Empty)
            {
                throw new NotSupportedException();
            }

            if (_residentFileSystem is null)
                throw new Exception("No ResidentFileSystem");
            return _residentFileSystem.GetSize(path);
        }

        public string GetName()
        {
            return this._name;
        }

        /// <summary>
        /// Ensures the tape that the path names is resident. A valid resident on the same tape, or
        /// the root path with a valid resident, is kept as is. With no resident even the root path
        /// prompts, and an empty tape name then appears in the message. The barcode is kept apart
        /// from the path and loaded through LoadByBarcode.
        /// </summary>
        public void Mount(string path, long userState)
        {
            path = ReWritePath(path);
            bool needReMount = false;
            if (_residentFileSystem is null)
            {
                needReMount = true;
            }
            else
            {
                if (_residentFileSystem.IsValid())
                {
                    // Only a path on another tape forces a change. That tape's resident is synced,
                    // finalized and disposed right away, unlike in MountAsRaw.
                    if (path != string.Empty && !IsOnResidentTape(path))
                    {
                        try
                        {
                            _residentFileSystem.SyncIndexes();
                            _residentFileSystem.Finalizer();
                            _residentFileSystem.Dispose();
                        }
                        catch (Exception ex)
                        {
                            _residentFileSystem.Dispose();
                            throw new InvalidFileSystemException("invalid file system");
                        }
                        finally
                        {
                            // Clearing in finally means that a failed sync never leaves a disposed
                            // file system referenced as resident.
                            this._residentFileSystem = null;
                        }

                        needReMount = true;
                    }
                }
                else
                {
                    _residentFileSystem.Dispose();
                    _residentFileSystem = null;
                    throw new InvalidFileSystemException("invalid file system");
                }
            }

            if (needReMount)
            {
                IFileSystemInterface parent = this;
                string parentPath = parent.GetName();

                while (parent.GetParentFileSystem() is not null)
                {
                    parent = parent.GetParentFileSystem();

                    parentPath = parent.GetName() + "/" + parentPath;
                }

                var promptAnswer = _fileSystemCallBacks.PromptNeeded(userState,
                    "Please Mount " + path.Split('/')[0] + " in " + this.GetName(),
                    parentPath + "/" + path.Split('/')[0] + (_baseAddress.Contains(';') ? "?barcode=" : ""));
                
                // Stays empty unless the answer carries "barcode=value". An empty string makes
                // LoadByBarcode do nothing.
                string targetBarcodeExpression = "";
                
                string[] infos = promptAnswer.Info.Split('?');
                if (infos.Count() == 2)
                {
                    string[] cmds = infos[1].Split('=');
                    if (cmds[0].ToLower() == "barcode")
                    {
                        if (cmds[1] != "")
                        {
                            targetBarcodeExpression = cmds[1];
                        }
                        else
                            throw new NotSupportedException();
                    }
                    
                }
                switch (promptAnswer.PromptResult)
                {
                    case PromptResult.NotSupported:
                        throw new NotSupportedException();

                    case PromptResult.Completed:
                        if (_residentFileSystem is not null)
                        {
                            _residentFileSystem.Dispose();
                            _residentFileSystem = null;
                        }

                        // Unlike MountAsRaw, candidates come from BuildFileSystemFromParent, so
                        // each one interprets its tape's file system.
                        var filesystems = FileSystemFactory.BuildFileSystemFromParent(this,
                            new MountableFileSystemCallBack(this), this._baseAddress, this._userName, this._password,
                            this._writeByMinOrMax, this._ltfsIndexWritesPeriods);
                        string listOfExceptions = "";
                        foreach (var IFileSystemInterface in filesystems)
                        {
                            if (this._residentFileSystem is not null)
                            {
                                IFileSystemInterface.Dispose();
                                continue;
                            }

                            try
                            {
                                // Runs for each candidate inside the try, so the changer load is
                                // repeated before every Mount attempt, and a changer failure is
                                // recorded like a mount failure.
                                LoadByBarcode(targetBarcodeExpression);

                                IFileSystemInterface.Mount(path, userState);

                                IFileSystemInterface parent2 = this;

                                var parentPath2 = parent2.GetName();
                                while (parent2.GetParentFileSystem() is not null)
                                {
                                    parent2 = parent2.GetParentFileSystem();

                                    parentPath2 = parent2.GetName() + "/" + parentPath2;
                                }

                                this._fileSystemCallBacks.Mounted(IFileSystemInterface.GetName(), parentPath2);
                                _residentFileSystem = IFileSystemInterface;
                            }
                            catch (Exception ex)
                            {
                                listOfExceptions += ex.ToString();
                                IFileSystemInterface.Dispose();
                                continue;
                            }
                        }

                        if (_residentFileSystem is null)
                            throw new Exception("Not Valid  Mountable File system exists " + listOfExceptions);

                        // The path stays barcode-free here, so the tape-name check works on it
                        // directly. The root path skips the check.
                        if (path != string.Empty && !IsOnResidentTape(path))
                        {
                            throw new Exception("incorrect tape inserted this tape is " + _residentFileSystem.GetName() +
                                                " and its type is " + _residentFileSystem.GetType().Name);
                        }

                        break;
                    case PromptResult.Canceled:
                        // A distinct exception type lets callers tell a user cancel apart from a
                        // mount failure.
                        throw new PromptCancelException("Canceled by user");

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>Has the changer load the tape of this barcode into the drive, where the slot has one.</summary>
        /// <summary>
        /// Whether path lies on the resident tape: its first step is the tape's name, or it is
        /// the name itself.
        /// </summary>
        private bool IsOnResidentTape(string path)
        {
            // Requires a resident, which every caller checks first. With the name "TAPE01",
            // "TAPE01/dir" and " TAPE01 " match, but "TAPE010/x" does not, because a '/' must
            // follow the name.
            return path.StartsWith(_residentFileSystem.GetName() + "/") ||
                   path.Trim() == _residentFileSystem.GetName().Trim();
        }

        private void LoadByBarcode(string targetBarcodeExpression)
        {
            // Does nothing unless a barcode was given and the base address has a drive part and a
            // changer part separated by ';'. Part 0 addresses the drive and part 1 the changer.
            if (!string.IsNullOrWhiteSpace(targetBarcodeExpression) && this._baseAddress.Split(';').Length > 1)
            {
                
                string[] baseAddresses = this._baseAddress.Split(';');
                List<byte[]> listOfBarcodes = null;
                // A "\\.\Tape" device path is opened through the factory's tape server. The
                // drive's identification designators are read, and its tape is unloaded before the
                // changer moves media.
                if (baseAddresses[0].StartsWith(@"\\.\Tape"))
                {
                    var holderUnit = FileSystemFactory.GetTapeServer(baseAddresses[0]);
                    listOfBarcodes = holderUnit.getDeviceIdentificationVpdPage().designationDescriptors.Select(
                            o =>
                                o.designator.data).ToList();

                    holderUnit.PrepareTape(TapeServer.PrepareTapeOperation.Unload, false);

                }
                else if (baseAddresses[0].Contains(":")  && baseAddresses[0].Split(new string[]{ @":\"}, StringSplitOptions.RemoveEmptyEntries).Length == 1)
                {
                    string t = Path.GetPathRoot(baseAddresses[0]).Trim('\\');
                    TapeServer.TapeServerLTO34 tss = null;
                    try
                    {
                        // A failure to open the drive is swallowed. The designator list then stays
                        // null, which sends control to the file-based changer branch below.
                        tss = new TapeServer.TapeServerLTO34($@"\\.\{t}", true, true);
                    }
                    catch (Exception ex)
                    {
                        
                    }

                    if (tss != null)
                    {
                        try
                        {
                            listOfBarcodes = tss.getDeviceIdentificationVpdPage()
                                .designationDescriptors.Select(o => o.designator.data).ToList();
                            tss.Eject();
                        }
                        finally
                        {
                            // The drive handle is closed even if identification or eject throws.
                            tss.closeHandle();
                        }
                    }
                }

                // The SCSI changer is used only when drive designators were obtained and the
                // changer part is a "\\.\Changer" or "\\?\" device path. Any other case falls to
                // the file-based changer.
                if (listOfBarcodes != null && (baseAddresses[1].StartsWith(@"\\.\Changer") ||
                        baseAddresses[1].StartsWith(@"\\?\")))
                {
                    var changer = FileSystemFactory.GetSCSIChanger(baseAddresses[1]);
                    // The SCSI changer takes the barcode as ASCII bytes, together with the drive
                    // designators, to choose where to load.
                    byte[] targetBarcode2 = System.Text.Encoding.ASCII.GetBytes(targetBarcodeExpression);
                    try
                    {
                        changer.mountTapeByBarcode(targetBarcode2, listOfBarcodes);
                    }
                    catch (TapeServer.ChangerTapeExistanceException exception)
                    {
                        // A missing barcode is rethrown with the barcode in
                        // the message. Mount's catch then records it and
                        // moves on to the next candidate.
                        throw new TapeServer.ChangerTapeExistanceException(
                            $"there is no tape with  \"{targetBarcodeExpression}\" barcode in library ");
                    }
                }
                else
                {
                    var changer =
                        FileSystemFactory.GetFileBaseChanger(baseAddresses[1]);
                    try
                    {
                        // The file-based changer takes the barcode text and the drive address
                        // itself.
                        changer.mountTapeByBarcode(targetBarcodeExpression, baseAddresses[0]);
                    }
                    catch (TapeServer.ChangerTapeExistanceException ex)
                    {
                        // Rethrown with the barcode named in the message, as in the SCSI branch.
                        throw new TapeServer.ChangerTapeExistanceException(
                            $"there is no tape with  \"{targetBarcodeExpression}\" barcode in library ");
                    }
                }
            }
        }

        /// <summary>
        /// Releases the resident tape. The root path is refused, having no resident is a no-op, and
        /// a path on another tape throws while keeping that tape resident.
        /// </summary>
        public void UnMount(string path)
        {
            path = ReWritePath(path);
            if (path == string.Empty)
            {
                throw new NotSupportedException();
            }

            if (_residentFileSystem is not null)
            {
                if (_residentFileSystem.IsValid())
                {
                    if (IsOnResidentTape(path))
                    {
                        try
                        {
                            _residentFileSystem.SyncIndexes();
                        }
                        catch (Exception ex)
                        {
                            _residentFileSystem.Dispose();
                            _residentFileSystem = null;
                            throw new InvalidFileSystemException("invalid file system");
                        }

                        // Indexes are synced first, then the resident unmounts itself by its own
                        // name before being disposed and cleared.
                        _residentFileSystem.UnMount(_residentFileSystem.GetName());
                        _residentFileSystem.Dispose();
                        _residentFileSystem = null;
                    }
                    else
                        throw new Exception("Another ResidentFileSystem Exists");
                }
                else
                {
                    _residentFileSystem.Dispose();
                    _residentFileSystem = null;
                    throw new InvalidFileSystemException("invalid file system");
                }
            }
        }

        /// <summary>
        /// Copy, Delete and CheckOperationStatus are not served at this layer and always throw.
        /// </summary>
        public CopyResult Copy(List<CopyRequestUnit> copyRequestUnits, ActionOnExist actionOnExist, long userState,
            ulong? startOfFile, ulong? endOfFile, int metadataLevel)
        {
            throw new NotSupportedException();
        }

        public void Delete(string path, long userState)
        {
            throw new NotSupportedException();
        }

        public void CheckOperationStatus(long userState, ref StatusInfo statusInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Formats like FormatAsRaw, but the factory builds a file system of the requested type,
        /// and the barcode drives the changer through LoadByBarcode instead of being added to the
        /// path.
        /// </summary>
        public DestinationInfo Format(string path, FileSystemType fileSystemType, bool enableCompression,
            long userState)
        {
            path = ReWritePath(path);
            if (path == string.Empty)
            {
                throw new NotSupportedException();
            }

            if (_residentFileSystem is not null)
            {
                if (_residentFileSystem.IsValid())
                {
                    try
                    {
                        _residentFileSystem.SyncIndexes();
                    }
                    catch (Exception ex)
                    {
                        _residentFileSystem.Dispose();
                        _residentFileSystem = null;
                        throw new InvalidFileSystemException("invalid file system");
                    }

                    _residentFileSystem.Finalizer();
                }
                else
                {
                    _residentFileSystem.Dispose();
                    _residentFileSystem = null;
                    throw new InvalidFileSystemException("invalid file system");
                }
            }

            IFileSystemInterface parent = this;
            string parentPath = parent.GetName();

            while (parent.GetParentFileSystem() is not null)
            {
                parent = parent.GetParentFileSystem();

                parentPath = parent.GetName() + "/" + parentPath;
            }

            var promptAnswer = _fileSystemCallBacks.PromptNeeded(userState,
                "Please Mount " + path.Split('/')[0] + " in " + GetName(),
                parentPath + "/" + path.Split('/')[0] + (_baseAddress.Contains(';') ? "?barcode=" : ""));
            
            // As in Mount, the barcode drives the changer and stays out of the volume's name.
            string targetBarcodeExpression = "";
            string[] infos = promptAnswer.Info.Split('?');
            if (infos.Count() == 2)
            {
                string[] cmds = infos[1].Split('=');
                if (cmds[0].ToLower() == "barcode")
                {
                    if (cmds[1] != "")
                    {
                        targetBarcodeExpression = cmds[1];
                    }
                    else
                        throw new NotSupportedException();
                }
                    
            }

            switch (promptAnswer.PromptResult)
            {
                case PromptResult.NotSupported:
                    throw new NotSupportedException();

                case PromptResult.Completed:
                    if (_residentFileSystem is not null)
                    {
                        _residentFileSystem.Dispose();
                        _residentFileSystem = null;
                    }

                    DestinationInfo destinationInfo = null;
                    IFileSystemInterface _residentFileSystembefore = null;

                    try
                    {
                        _residentFileSystembefore = FileSystemFactory.BuildFileSystem(null, this,
                            new MountableFileSystemCallBack(this), fileSystemType, this._baseAddress, this._userName,
                            this._password, this._writeByMinOrMax, this._ltfsIndexWritesPeriods, null);
                        // Loads the requested tape after building and before formatting, inside
                        // the try, so a changer failure disposes the built file system and is
                        // rethrown.
                        LoadByBarcode(targetBarcodeExpression);

                        destinationInfo = _residentFileSystembefore.Format(path, fileSystemType, enableCompression,
                            userState);
                        _residentFileSystem = _residentFileSystembefore;
                    }
                    catch (Exception ex)
                    {
                        if (_residentFileSystembefore is not null)
                        {
                            _residentFileSystembefore.Dispose();
                        }

                        throw;
                    }


                    IFileSystemInterface parent1 = this;


                    var parentPath1 = parent1.GetName();
                    while (parent1.GetParentFileSystem() is not null)
                    {
                        parent1 = parent1.GetParentFileSystem();

                        parentPath1 = parent1.GetName() + "/" + parentPath1;
                    }

                    _fileSystemCallBacks.Mounted(_residentFileSystem.GetName(), parentPath1);
                    return destinationInfo;

                case PromptResult.Canceled:
                    throw new Exception("Mounting Failed");

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public object GetRequestFileSystemEntryInfo(string path, long handle = 0)
        {
            path = ReWritePath(path);
            if (path == string.Empty)
            {
                throw new NotSupportedException();
            }

            if (_residentFileSystem is not null)
                return _residentFileSystem.GetRequestFileSystemEntryInfo(path, handle);
            throw new Exception("No ResidentFileSystem");
        }

        public void CancelIo(long handle)
        {
            if (_residentFileSystem is null)
                throw new Exception("No ResidentFileSystem");
            _residentFileSystem.CancelIo(handle);
        }

        /// <summary>
        /// One-slot ticket: 0 means free and 1 means taken. It is the only state behind
        /// GetCountOfActiveOperation.
        /// </summary>
        private long _ticket;
        
        /// <summary>
        /// Ignores the path. The first caller gets ticket 1, and any call while the ticket is held
        /// throws.
        /// </summary>
        public long OpenTicket(string path)
        {
            if (_ticket == 0)
            {
                _ticket = 1;
                return _ticket;
            }else 
                throw new Exception("there isnt any available ticket");
        }

        /// <summary>
        /// Ignores both the path and the ticket value. Any call frees a held ticket, and a second
        /// call does nothing.
        /// </summary>
        public void CloseTicket(string path, long ticket)
        {
            if (_ticket == 1)
            {
                _ticket = 0;
            }
        }

        public ulong GetCapacity(string path)
        {
            path = ReWritePath(path);
            if (path == string.Empty)
            {
                throw new NotSupportedException();
            }

            if (_residentFileSystem is not null)
                return _residentFileSystem.GetCapacity(path);
            throw new Exception("No ResidentFileSystem");
        }

        public IFileSystemInterface GetParentFileSystem()
        {
            return this._parent;
        }

        public int GetCountOfActiveOperation(string path)
        {
            // The rewrite is only a check that the path belongs to this mount, and it throws
            // otherwise. The count is 1 while the ticket is held and 0 otherwise.
            ReWritePath(path);
            if (_ticket != 0)
            {
                return 1;
            }

            return 0;
        }

        public string GetAddressInLastFileSystem(string path)
        {
            path = ReWritePath(path);
            if (path == string.Empty)
            {
                throw new NotSupportedException();
            }

            return _residentFileSystem is not null
                ? _residentFileSystem.GetAddressInLastFileSystem(path)
                : throw new Exception("No ResidentFileSystem");
        }

        /// <summary>
        /// This wrapper does not report validity, so any IsValid call on it throws
        /// NotSupportedException.
        /// </summary>
        public bool IsValid()
        {
            throw new NotSupportedException();
        }

        public void SyncIndexes()
        {
            if (_residentFileSystem is null)
                throw new Exception("No ResidentFileSystem");
            _residentFileSystem.SyncIndexes();
        }

        public object Move(string oldPath, string newPath, bool overwrite, long userState)
        {
            // Both paths must start with this mount's name. Only the source path is refused when
            // it rewrites to the root.
            oldPath = ReWritePath(oldPath);
            newPath = ReWritePath(newPath);
            if (oldPath == string.Empty)
            {
                throw new NotSupportedException();
            }

            if (_residentFileSystem is null)
                throw new Exception("No ResidentFileSystem");
            return _residentFileSystem.Move(oldPath, newPath, overwrite, userState);
        }

        /// <summary>
        /// Disposes and clears only the resident. The outer callbacks and the parent are not
        /// touched, and a second call finds nothing to dispose.
        /// </summary>
        public void Dispose()
        {
            if (_residentFileSystem is not null)
            {
                _residentFileSystem.Dispose();
                _residentFileSystem = null;
            }
        }

        /// <summary>
        /// Given to every file system the factory builds here, so their prompts and logins reach
        /// the outer callbacks through the mount that owns them.
        /// </summary>
        private class MountableFileSystemCallBack : IFileSystemCallBacks
        {
            private readonly MountableFileSystem _mountableFileSystem;

            public MountableFileSystemCallBack(MountableFileSystem mountableFileSystem)
            {
                _mountableFileSystem = mountableFileSystem;
            }

            public void Mounted(string name, string path)
            {
                // Inner file systems cannot report mounts themselves; the owning mount calls
                // Mounted on the outer callbacks.
                throw new NotSupportedException();
            }

            public PromptAnswer PromptNeeded(long userState, string promptMessage, string path)
            {
                return _mountableFileSystem._fileSystemCallBacks.PromptNeeded(userState, promptMessage, path);
            }

            public void Login(string p1, string p2)
            {
                _mountableFileSystem._fileSystemCallBacks.Login(p1, p2);
            }
        }
    }
}
