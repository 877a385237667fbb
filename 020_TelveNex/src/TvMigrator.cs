/*
 * Reads an archive tape one block at a time, picks out file header blocks written as tag-delimited
 * text, and records each file in an archive database and a data-migration database. SetTapeId must
 * run before Start, because both use the tape id and name it stores. Start rewinds the tape, loads
 * or creates the migration media record, makes sure a tape and a job exist in the backup database,
 * and then calls GotoNext. GotoNext and Read share _tapePosition: Read moves it forward one block
 * per successful read, and GotoNext resets it to the stored last block after each header. A
 * filemark or no-data error ends the scan and marks the media as finished, so a later Start
 * refuses that tape.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.EntityClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BackupSolutionSharedLib;
using LegacyFileSystems;
using GALROVEL.FileSystem;
using GALROVEL.ServiceDataProvider;
using TapeServer;
using TapeServer.ScsiCommands;

namespace TelveNex
{
    public class TvMigrator
    {
        /// <summary>
        /// A place on the tape: a block number plus a partition name, which PartitionMapper turns
        /// into the partition number used by SetTapePosition.
        /// </summary>
        public class Position
        {
            public ulong Location { get; set; }
            public string PartitionName { get; set; }
        }
        public IFileSystemCallBacks FileSystemCallBacks;
        public object UserState;
        private readonly IFileSystemInterface _fileSystemInterface;
        private readonly TapeServerLTO34 _tapeServer;
        private string _name;
        public long newId;
        private PartitionMapper _partitionMapper;
        private Guid _tapeId;
        /// <summary>
        /// Every tape read moves exactly this many bytes. Read rejects any smaller buffer, and
        /// GotoNext allocates a buffer of this size for each block.
        /// </summary>
        private const int TapeMaxBlockSize = 65536;
        /// <summary>
        /// The current block. Read also uses it to reposition the tape before retrying a failed
        /// read, so it must be set before the first Read.
        /// </summary>
        private Position _tapePosition;
        /// <summary>
        /// Migration record for the mounted tape, loaded in Start. Its LastBlock is the resume
        /// point that GotoNext seeks to.
        /// </summary>
        private Tape_Media tapeMedia;
        /// <summary>
        /// Static lock object, so only one makerunning call at a time works with the shared
        /// SystemState row.
        /// </summary>
        public static object JJ = new object();
        /// <summary>
        /// Destination prefix for copy jobs. MakeJob appends the file's normalized PrevAddress to
        /// it.
        /// </summary>
        private string _toBaseAddress = "backup://host.example/Share/";
        private const bool WithCheckAndRestore = false;
        /// <summary>
        /// Native error codes compared against Win32Exception.NativeErrorCode. The first two end
        /// the scan in GotoNext; Read throws all three at once without retrying.
        /// </summary>
        private const int FilemarkDetectedError = 1101;
        private const int NoDataDetectedError = 1104;
        private const int MoreDataError = 234;


        /// <summary>
        /// Only stores the tape server and file system. No tape or database work happens until
        /// SetTapeId and Start are called.
        /// </summary>
        public TvMigrator(TapeServerLTO34 tapeServer, IFileSystemInterface fileSystemInterface)
        {
            _tapeServer = tapeServer;
            _fileSystemInterface = fileSystemInterface;

        }

        /// <summary>
        /// Marks the media as finished in two databases, each through its own context saved in
        /// turn. Single throws if either row is missing. Once ReachToEnd is set,
        /// AddToTapeDataMigration refuses this tape.
        /// </summary>
        void SetAsReachToEnd(Tape_Media tapeMedia)
        {
            using (var dataMigrationEntities = new DataMigrationEntities())
            {
                dataMigrationEntities.Tape_Media
                    .Single(o => o.MediaID == tapeMedia.MediaID)
                    .ReachToEnd = true;
                dataMigrationEntities.SaveChanges();
            }

            using (var e = new BackupSolutionEntities())
            {
                var name = tapeMedia.MediaName;
                e.Tape
                    .Single(o => o.TapeName == name)
                    .Description = "Fin";
                e.SaveChanges();
            }
        }

        /// <summary>
        /// Main scan loop. It reads blocks from the resume point, turns each header block into
        /// database rows, then seeks past that file's data to its EndBlock. It returns normally
        /// only when the tape reports a filemark or no data. Any exception is logged and rethrown.
        /// </summary>
        public void GotoNext()
        {
            try
            {
                // Resume from the last block recorded for this media, always on partition "a".
                _tapePosition = new Position {Location = (ulong) tapeMedia.LastBlock, PartitionName = "a"};
                _tapeServer.SetTapePosition(DestType.Data,
                    _partitionMapper.GetPartitionNumber(_tapePosition.PartitionName), _tapePosition.Location, false);

                // Leaves only through the break on end-of-data or through an exception.
                while (true)
                {
                    // A new buffer is zero-filled, so bytes from an earlier block cannot leak into
                    // this block's header text.
                    var buffer = new byte[TapeMaxBlockSize];
                    var tapeFilesArchive = new Tape_FilesArchive();
                    try
                    {
                        Read(buffer, 0, TapeMaxBlockSize);
                    }
                    catch (Win32Exception e)
                    {
                        // These two codes mean there is nothing more to read, so the tape is
                        // flagged finished. Any other code, including MoreDataError, is rethrown
                        // to the outer handler.
                        if (e.NativeErrorCode == FilemarkDetectedError || e.NativeErrorCode == NoDataDetectedError)
                        {
                            SetAsReachToEnd(tapeMedia);
                            break;
                        }
                        throw;
                    }
                    // The whole 64 KiB block is decoded and searched. A block without the marker
                    // is skipped: Read has already moved the position forward, so the next pass
                    // reads the following block.
                    var headerString = Encoding.UTF8.GetString(buffer);
                    if (headerString.Contains("<FilesArchive>"))
                    {
                        //New and has enough block ! =>  write in databases
                        //Read header  file to find fileID
                        var beginOfFileIdIndex = headerString.IndexOf("<FileID>", StringComparison.Ordinal)+8;
                        // Closing tags are matched with a backslash, not a forward slash. If the
                        // closing tag is absent, IndexOf gives -1, the Take count is not positive,
                        // and the value comes out empty.
                        var endOfFileIdIndex = headerString.IndexOf("<\\FileID>", StringComparison.Ordinal);
                        string fileId = String.Join("",headerString.Skip(beginOfFileIdIndex).Take(endOfFileIdIndex - beginOfFileIdIndex)).Trim();
                        // The Guid constructor throws FormatException when the text is not a GUID,
                        // which aborts the whole scan through the outer catch.
                        tapeFilesArchive.FileID = new Guid(fileId);


                        var beginOfFileNameIndex = headerString.IndexOf("<FileName>", StringComparison.Ordinal)+10;
                        var endOfFileNameIndex = headerString.IndexOf("<\\FileName>", StringComparison.Ordinal);
                        tapeFilesArchive.FileName = String.Join("",headerString.Skip(beginOfFileNameIndex).Take(endOfFileNameIndex - beginOfFileNameIndex)).Trim();

                        var beginOfPrevAddressIndex = headerString.IndexOf("<PrevAddress>", StringComparison.Ordinal)+13;
                        var endOfPrevAddressIndex = headerString.IndexOf("<\\PrevAddress>", StringComparison.Ordinal);
                        tapeFilesArchive.PrevAddress= String.Join("",headerString.Skip(beginOfPrevAddressIndex).Take(endOfPrevAddressIndex - beginOfPrevAddressIndex)).Trim();

                        var beginOfFileSizeIndex = headerString.IndexOf("<FileSize>", StringComparison.Ordinal)+10;
                        var endOfFileSizeIndex = headerString.IndexOf("<\\FileSize>", StringComparison.Ordinal);
                        // long.Parse throws on empty or non-numeric text. FileSize, EndBlock and
                        // FirstBlock are therefore required header fields.
                        tapeFilesArchive.FileSize=long.Parse(String.Join("",headerString.Skip(beginOfFileSizeIndex).Take(endOfFileSizeIndex - beginOfFileSizeIndex)).Trim());

                        var beginOfEndBlockIndex = headerString.IndexOf("<EndBlock>", StringComparison.Ordinal)+10;
                        var endOfEndBlockIndex = headerString.IndexOf("<\\EndBlock>", StringComparison.Ordinal);
                        tapeFilesArchive.EndBlock= long.Parse(String.Join("",headerString.Skip(beginOfEndBlockIndex).Take(endOfEndBlockIndex - beginOfEndBlockIndex)).Trim());

                        var beginOfFirstBlockIndex = headerString.IndexOf("<FirstBlock>", StringComparison.Ordinal)+12;
                        var endOfFirstBlockIndex = headerString.IndexOf("<\\FirstBlock>", StringComparison.Ordinal);
                        tapeFilesArchive.FirstBlock=long.Parse(String.Join("",headerString.Skip(beginOfFirstBlockIndex).Take(endOfFirstBlockIndex - beginOfFirstBlockIndex)).Trim());

                        var beginOfTitleIndex = headerString.IndexOf("<Title>", StringComparison.Ordinal)+7;
                        var endOfTitleIndex = headerString.IndexOf("<\\Title>", StringComparison.Ordinal);
                        tapeFilesArchive.Title=String.Join("",headerString.Skip(beginOfTitleIndex).Take(endOfTitleIndex - beginOfTitleIndex)).Trim();

                        var beginOfKeywordIndex = headerString.IndexOf("<Keyword>", StringComparison.Ordinal)+9;
                        var endOfKeywordIndex = headerString.IndexOf("<\\Keyword>", StringComparison.Ordinal);
                        tapeFilesArchive.Keyword = String.Join("",headerString.Skip(beginOfKeywordIndex).Take(endOfKeywordIndex - beginOfKeywordIndex)).Trim();

                        var beginOfCommentIndex = headerString.IndexOf("<Comment>", StringComparison.Ordinal)+9;
                        var endOfCommentIndex = headerString.IndexOf("<\\Comment>", StringComparison.Ordinal);
                        tapeFilesArchive.Comment = String.Join("",headerString.Skip(beginOfCommentIndex).Take(endOfCommentIndex - beginOfCommentIndex)).Trim();


                        // The archive database keeps ids as strings, so the comparison uses the
                        // string form of the GUID.
                        var fileGuid = tapeFilesArchive.FileID.ToString();
                        using (var archiveDbEntities = new ArchiveDBEntities())
                        {
                            // Rows are inserted only for a FileID not yet in the archive, so
                            // scanning the same blocks again adds nothing. The header gets a new
                            // GUID, which the file row points to through HeaderID.
                            if (archiveDbEntities.Tape_FilesArchive.SingleOrDefault(archive => archive.FileID == fileGuid) == null)
                            {
                                var headerGuid = Guid.NewGuid();
                                archiveDbEntities.Tape_HeaderFile.AddObject(new LegacyFileSystems.Tape_HeaderFile
                                                                            {
                                                                                ID =headerGuid.ToString(),
                                                                                Comment =tapeFilesArchive.Comment ,
                                                                                KeyWord =tapeFilesArchive.Keyword ,
                                                                                ProgramDate =tapeFilesArchive.Description ,
                                                                                Title =tapeFilesArchive.Title 
                                                                            });

                                // EndBlock is narrowed to int here, while FileSize, FirstBlock and
                                // BlockSize are stored as strings.
                                archiveDbEntities.Tape_FilesArchive.AddObject(new LegacyFileSystems.Tape_FilesArchive
                                                                              {
                                                                                  MediaID= _tapeId.ToString(),
                                                                                  FileID= tapeFilesArchive.FileID.ToString(),
                                                                                  FileName= tapeFilesArchive.FileName,
                                                                                  BlockSize=tapeFilesArchive.BlockSize.ToString() ,
                                                                                  DateTime =null ,
                                                                                  Delete=null ,
                                                                                  EndBlock=(int) tapeFilesArchive.EndBlock,
                                                                                  FileSize=tapeFilesArchive.FileSize.ToString() ,
                                                                                  FirstBlock=tapeFilesArchive.FirstBlock.ToString() ,
                                                                                  HeaderID =headerGuid.ToString() ,
                                                                                  PrevAddress=tapeFilesArchive.PrevAddress ,
                                                                                  Set=null});
                                // One SaveChanges writes the header row and the file row together.
                                archiveDbEntities.SaveChanges();
                            }
                        }
                        // The migration row is tied to this media and starts with phase -1. This
                        // runs even when the archive rows already existed.
                        tapeFilesArchive.MigratingPhase = -1;
                        tapeFilesArchive.MediaID = tapeMedia.MediaID;
                        // Skipped if the migration database already holds this FileID.
                        addfileTodataMigration(tapeFilesArchive);

                        // Stores EndBlock as the resume point, both in the database and on
                        // tapeMedia. A restart then continues after this file instead of
                        // rescanning it.
                        seTApeMediaLastBlock(tapeFilesArchive.EndBlock, tapeMedia);

                        //Go to Next 
                        _tapePosition = new Position { Location = (ulong) tapeMedia.LastBlock, PartitionName = "a" };
                        // Seeks straight to EndBlock, skipping the file's data blocks instead of
                        // reading them one by one.
                        _tapeServer.SetTapePosition(DestType.Data,
                            _partitionMapper.GetPartitionNumber(_tapePosition.PartitionName), _tapePosition.Location, false);


                    }
                }


            }
            catch (System.Exception e)
            {
                // Appends the exception text to a file in the current working directory. The
                // rethrow then passes the exception on to the caller unchanged.
                File.AppendAllText("MigratorReports.txt", "\r\n" + e + "\r\n");
                throw;
            }

        }

        /// <summary>
        /// Under the JJ lock, writes the current time into SystemState row 0, then polls every two
        /// seconds until that value changes. Only then does it add a RunningJobRequest for the job.
        /// The finally block deletes row 0 in every case, so the next caller starts without a stale
        /// row.
        /// </summary>
        private static void makerunning(FileSystemJob fileSystemJob)
        {
            lock (JJ)
            {
                try
                {

                    // This timestamp is the token the polling loop compares against. Another party
                    // must overwrite it before the loop ends.
                    var scheduled = DateTime.Now;
                    using (var e = new BackupSolutionEntities())
                    {
                        var ss = e.SystemState.SingleOrDefault(o => o.Id == 0);
                        if (ss != null)
                        {
                            ss.SystemCurrentTime = scheduled;
                        }
                        else
                        {
                            e.SystemState.AddObject(new SystemState
                            {
                                Id = 0,
                                SystemCurrentTime = scheduled
                            });
                        }


                        e.SaveChanges();
                    }

                    while (true)
                    {
                        using (var e = new BackupSolutionEntities())
                        {
                            // Single throws if row 0 has been deleted. That exits the loop through
                            // the finally block instead of waiting forever.
                            if (!(e.SystemState.Single(o => o.Id == 0).SystemCurrentTime).Equals(scheduled))
                                break;
                        }
                        Thread.Sleep(2000);
                    }

                    // ScheduledIn is set one minute in the past, so the request is already due
                    // when it is stored.
                    using (var r = new BackupSolutionEntities())
                    {
                        // Add To RunningJobRequest To Prevent incorrect Database Job Index
                        r.RunningJobRequest.AddObject(new RunningJobRequest
                        {
                            FileSystemJobId = fileSystemJob.FileSystemJobId,
                            ScheduledIn = DateTime.Now.AddMinutes(-1)
                        });
                        r.SaveChanges();
                    }
                }
                finally
                {
                    using (var r = new BackupSolutionEntities())
                    {
                        var ss = r.SystemState.SingleOrDefault(o => o.Id == 0);
                        if (ss != null)
                            r.SystemState.DeleteObject(ss);
                        r.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Updates LastBlock in the migration database and on the passed object. The in-memory copy
        /// matters because GotoNext reads tapeMedia.LastBlock for its next seek. Single throws if
        /// the media row is missing.
        /// </summary>
        private  void seTApeMediaLastBlock(long p, Tape_Media tapeMedia)
        {
            using (var dataMigrationEntities = new DataMigrationEntities())
            {
                dataMigrationEntities.Tape_Media
                    .Single(o => o.MediaID == tapeMedia.MediaID)
                    .LastBlock = p;
                tapeMedia.LastBlock = p;
                dataMigrationEntities.SaveChanges();
            }
        }

        /// <summary>
        /// Adds the record only when its FileID is absent, so a repeated scan does not create
        /// duplicates.
        /// </summary>
        private void addfileTodataMigration(Tape_FilesArchive tapeFilesArchive)
        {
            using (var dataMigrationEntities = new DataMigrationEntities())
            {
                var fileId = tapeFilesArchive.FileID;
                if (!dataMigrationEntities.Tape_FilesArchive.Any(o => o.FileID == fileId))
                {
                    dataMigrationEntities.Tape_FilesArchive.AddObject(tapeFilesArchive);
                    dataMigrationEntities.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Creates a file entry named by FileID on the tape named _name, unless one already exists.
        /// If a "FileAddress" metadata definition of type 1 exists, it also links the entry to that
        /// definition and stores PrevAddress as its value.
        /// </summary>
        private void AddFileToBackupSolution(Tape_FilesArchive tapeFilesArchive)
        {
            if (tapeFilesArchive == null)
                throw new NullReferenceException();

            using (var r = new BackupSolutionEntities())
            {
                var fileName = tapeFilesArchive.FileID.ToString();
                if (!r.FileSystemEntry.Any(o => o.FileSystemEntryName == fileName && o.Tape.TapeName == _name))
                {
                    var dateTime = DateTime.Now;
                    // Single throws if no tape named _name exists. AddToTapesAndJobsBackupSolution
                    // creates that tape during Start.
                    var newEntry = new FileSystemEntry
                    {
                        FileSystemEntryName = fileName,
                        IsDirectoryOrFile = false,
                        Linage = "/",
                        Size = tapeFilesArchive.FileSize,
                        TapeId = r.Tape.Single(o => o.TapeName == _name).TapeId,
                        BackupTime = dateTime,
                        AccessTime = dateTime,
                        CreateTime = dateTime,
                        ChangeTime = dateTime,
                    };
                    r.FileSystemEntry.AddObject(newEntry);
                    // Saved first so the entry exists before the metadata link refers to it. The
                    // link is in turn saved before the value that refers to it.
                    r.SaveChanges();


                    //Save path for each file on file system entry metadata and value
                    FileSystemEntryMetaData metaDataFileAddress = r.FileSystemEntryMetaData
                        .SingleOrDefault(o => o.MetaDataName == "FileAddress" && o.MetaDataType == 1);
                    // If no matching metadata definition exists, the entry is kept but no address
                    // is stored.
                    if (metaDataFileAddress != null)
                    {
                        var linkFileAddress = new FileSystemEntry_FileSystemEntryMetaData
                        {
                            FileSystemEntryMetaData = metaDataFileAddress,
                            FileSystemEntry = newEntry
                        };

                        r.FileSystemEntry_FileSystemEntryMetaData.AddObject(linkFileAddress);
                        r.SaveChanges();

                        var metadataValueFileAddress = new FileSystemEntryMetadataValue
                        {
                            MetaDataStringValue = tapeFilesArchive.PrevAddress,
                            FileSystemEntry_FileSystemEntryMetaData = linkFileAddress
                        };

                        r.FileSystemEntryMetadataValue.AddObject(metadataValueFileAddress);
                        r.SaveChanges();
                    }

                }

            }
        }




        /// <summary>
        /// Returns the job named after the FileID if one exists. Otherwise it builds and saves a
        /// copy request from the backup file system to the destination share, under the job named
        /// _name. Single throws if that job does not exist.
        /// </summary>
        private FileSystemJob MakeJob(Tape_FilesArchive tapeFilesArchive)
        {
            using (var r = new BackupSolutionEntities())
            {
                var fileName = tapeFilesArchive.FileID.ToString();
                var fileSystemJob = r.FileSystemJob.SingleOrDefault(o => o.FileSystemJobName == fileName);
                if (fileSystemJob != null)
                    return fileSystemJob;


                //Create Request Copy System
                var fileSystemRequestCopy = new FileSystemRequestCopy();
                // One copy item that overwrites an existing target and leaves metadata out.
                fileSystemRequestCopy.CopyItem.Add(new CopyItem());
                fileSystemRequestCopy.ExistanceAction = ExistanceActionEnum.Overwrite;
                fileSystemRequestCopy.MetaDataLevel = -1;
                fileSystemRequestCopy.CopyItem[0].IsIncludeMetaData = false;
                fileSystemRequestCopy.endOfFileSpecified = false;
                fileSystemRequestCopy.startOfFileSpecified = false;


                var f = _fileSystemInterface;
                //Make Address of path
                string temp = string.Join("/", tapeFilesArchive.PrevAddress.Split(new[] {'/', '\\'}, StringSplitOptions.RemoveEmptyEntries));
                // Both slash kinds split the path and empty parts are dropped. For example,
                // "\Dir\Sub/a.mxf" becomes "Dir/Sub/a.mxf", which is appended to _toBaseAddress.
                fileSystemRequestCopy.CopyItem[0].to[0] = _toBaseAddress + temp;

                var fileID = tapeFilesArchive.FileID.ToString();
                // Walks from this file system up through its parents, putting each name in front.
                // For a child file system under a root, the result is "root/child/<id>".
                for (; f != null; f = f.GetParentFileSystem())
                    fileID = f.GetName() + "/" + fileID;
                fileSystemRequestCopy.CopyItem[0].from = "backup://" + fileID;

                //Serialize request
                var fileSystemRequest = new FileSystemRequest {Item = fileSystemRequestCopy};
                var stringWriter = new StringWriter();
                // The serialized XML becomes the job's JobRequest text.
                FileSystemRequest.serialize(stringWriter, fileSystemRequest);

                //Create FileSystemJob 
                var newFileSystemJob = new FileSystemJob()
                {
                    Completable = false,
                    DeleteOnComplete = false,
                    FileSystemJobName = fileName,
                    Job = r.Job.Single(o => o.JobName == _name),
                    PriorityInJob = 0,
                    JobCreationDate = DateTime.Now,
                    JobRequest = stringWriter.GetStringBuilder().ToString()
                };

                // The writer is closed after its text has been copied into the job, and before the
                // save.
                r.FileSystemJob.AddObject(newFileSystemJob);
                stringWriter.Close();
                r.SaveChanges();
                return newFileSystemJob;
            }
        }


        /// <summary>
        /// Reads one full tape block into the array at offset and returns the byte count the server
        /// reports. The count argument does not limit the read. On success, _tapePosition moves
        /// forward one block.
        /// </summary>
        public uint Read(byte[] array, uint offset, uint count)
        {
            uint number = 0;
            if (array.Length < TapeMaxBlockSize)
                throw new System.Exception("This is a Tape the buffer size is lower than maximum block size" +
                                           TapeMaxBlockSize);
            int badTry = 0;
            while (!_tapeServer.Read(array, TapeMaxBlockSize, ref number, offset))
            {
                // The parameterless Win32Exception takes the thread's last Win32 error, which is
                // the one left by the failed Read.
                var win32Exception = new Win32Exception();
                if (win32Exception.NativeErrorCode == FilemarkDetectedError ||
                    win32Exception.NativeErrorCode == NoDataDetectedError ||
                    win32Exception.NativeErrorCode == MoreDataError)
                    throw win32Exception;
                // Other errors are retried. The sixth consecutive failure throws, because badTry
                // must exceed 5.
                badTry++;
                if (badTry > 5)
                    throw win32Exception;
                // Seeks back to the tracked block before retrying, so the retry reads the same
                // block.
                _tapeServer.SetTapePosition(DestType.Data,
                    _partitionMapper.GetPartitionNumber(_tapePosition.PartitionName), _tapePosition.Location, false);
            }
            // Only advanced after a successful read, so it stays aligned with the physical tape
            // position.
            _tapePosition.Location += 1;
            return number;
        }

        /// <summary>
        /// Finds the user id for the account name on the context's underlying ServiceConnection.
        /// The cast fails if the store connection is a different type, and Single throws if no user
        /// matches.
        /// </summary>
        private long GetUserId(BackupSolutionEntities backupSolutionEntities)
        {
            var serviceConnection = (ServiceConnection) ((EntityConnection) backupSolutionEntities.Connection).StoreConnection;
            var userName = serviceConnection.User;
            return backupSolutionEntities.User.Single(o => o.UserName == userName).UserId;
        }

        /// <summary>
        /// Makes sure a TV-format tape and an inactive job, both named _name, exist. Both are saved
        /// in one SaveChanges. MakeJob and AddFileToBackupSolution depend on them.
        /// </summary>
        void AddToTapesAndJobsBackupSolution()
        {
            using (var backupSolutionEntities = new BackupSolutionEntities())
            {
                if (!backupSolutionEntities.Tape.Any(o => o.TapeName == _name))
                {
                    backupSolutionEntities.Tape.AddObject(new Tape
                    {
                        OnlyForMe = false,
                        TapeCapacity = 0,
                        TapeName = _name,
                        TapeRemaining = 0,
                        TapeRemainingAllocate = 0,
                        TapeFormat = (int)BackupSolutionSharedLib.FormatEnum.TV,
                        UserId = GetUserId(backupSolutionEntities),
                        Compressed = false,
                        Retired = false

                    });

                }
                if (!backupSolutionEntities.Job.Any(o => o.JobName == _name))
                {
                    backupSolutionEntities.Job.AddObject(new Job
                    {
                        IsActive = false,
                        JobName = _name,
                        UserId = GetUserId(backupSolutionEntities),
                        JobPriority = 0
                    });
                }
                backupSolutionEntities.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the migration media record for _tapeId, creating it if absent. A tape already
        /// marked ReachToEnd is rejected with an exception, so Start stops before any tape
        /// scanning.
        /// </summary>
        private Tape_Media AddToTapeDataMigration()
        {
            using (var dataMigrationEntities = new DataMigrationEntities())
            {
                var tapeMedia2 = dataMigrationEntities.Tape_Media.SingleOrDefault(o => o.MediaID == _tapeId);
                if (tapeMedia2 == null)
                {
                    tapeMedia2 = new Tape_Media
                    {
                        MediaID = _tapeId,
                        MediaName = _name,
                        ReachToEnd = false
                    };
                    dataMigrationEntities.Tape_Media.AddObject(tapeMedia2);
                    dataMigrationEntities.SaveChanges();

                }
                else if (tapeMedia2.ReachToEnd)
                {
                    throw new Exception("Migrating data of  this tape is finished please try another tape");
                }
                return tapeMedia2;
            }
        }

        /// <summary>
        /// <para>migrate flow:</para>
        /// find and set last block as start point.
        /// create tape info
        /// create jobs
        /// loop
        /// read file info by parsing xml
        /// add file info to database
        ///    go to file end and scan if has next file go to next to for loop else break
        /// return from function
        /// </summary>
        /// <param name="partitionMapper"> </param>
        public void Start(PartitionMapper partitionMapper)
        {
            // The mapper must be set before GotoNext, because every seek and retry goes through
            // it. Rewinding comes before the database setup, and the scan starts last.
            _partitionMapper = partitionMapper;
            _tapeServer.PrepareTape(PrepareTapeOperation.Rewind, false);
            _tapeServer.PrepareTape(PrepareTapeOperation.Rewind, false);
            // This record must be loaded before GotoNext, which seeks to its LastBlock.
            tapeMedia = AddToTapeDataMigration();
            AddToTapesAndJobsBackupSolution();
            GotoNext();

        }


        /// <summary>
        /// Stores the tape id and name that every later step uses. The Guid constructor throws if
        /// id is not GUID text. An archive media row is added if none exists, with the id also used
        /// as its name and zero sizes.
        /// </summary>
        public void SetTapeId(string name, string id)
        {
            _tapeId = new Guid(id);
            _name = name;
            using (var archiveDbEntities = new ArchiveDBEntities())
            {
                var tapeId = _tapeId.ToString();
                // Makes the method idempotent: calling it again with the same id adds no second
                // archive row.
                if (archiveDbEntities.Tape_Media.SingleOrDefault(media => media.MediaID == tapeId) == null)
                {
                    archiveDbEntities.Tape_Media.AddObject(new LegacyFileSystems.Tape_Media
                    {
                        MediaID = _tapeId.ToString(),
                        MediaName = _tapeId.ToString(),
                        BlockSize= "0",
                        Capacity= "0",
                        CreateTime = DateTime.Now.ToString("O"),
                        Remaining="0"
                    });
                    archiveDbEntities.SaveChanges();
                }
            }
        }
    }
}
