/*
 * Moves file records off a tape into several databases and queues a copy job for each file. Set
 * the tape with SetTapeId, then call Start, which loads the tape, makes sure the media, tape and
 * job rows exist, and then runs GotoNext. GotoNext moves to the media's LastBlock and reads blocks
 * one at a time through Read, skipping any block without a "<FilesArchive>" marker. It parses the
 * header fields, records the file, builds its copy job, and moves LastBlock to the file's
 * EndBlock. One call stops at the first file not yet known to the migration store, or at the end
 * of data. The methods share _name, _tapeId, tapeMedia and _tapePosition, which is the block Read
 * resumes from when it retries.
 */
using LegacyFileSystems;
using GALROVEL.FileSystem;
using GALROVEL.ServiceDataProvider;
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using TapeServer;
using TapeServer.ScsiCommands;

namespace SpecialRadioConsumer
{
    /// <summary>
    /// Keeps one tape's migration state across a Start call; an instance is tied to a single tape
    /// server and file-system interface given to the constructor.
    /// </summary>
    public class RadioMigrator
    {
        /// <summary>
        /// Root of every copy destination; MakeJob appends the file's normalized previous path and
        /// its name to it.
        /// </summary>
        private readonly string _toBaseAddress = "backup://archive-pc.example/Share/";
        public IFileSystemCallBacks FileSystemCallBacks;
        private readonly IFileSystemInterface _fileSystemInterface;
        private readonly TapeServerLTO34 _tapeServer;
        public System.Guid NewGuid;
        private string _name;
        /// <summary>
        /// Maps partition names such as "a" to the numbers the tape server expects; it is null
        /// until Start assigns it, so GotoNext and Read must not run before Start.
        /// </summary>
        private PartitionMapper _partitionMapper;
        private System.Guid _tapeId;
        /// <summary>
        /// Block size used for every read and stored as the Archive BlockSize; Read rejects any
        /// buffer smaller than this.
        /// </summary>
        private const int TapeMaxBlockSize = 65536;
        /// <summary>
        /// Logical position of the next block to read. GotoNext sets it, Read advances it by one
        /// per block, and Read seeks back to it before each retry.
        /// </summary>
        private Position _tapePosition;
        /// <summary>
        /// In-memory copy of this tape's migration row; its LastBlock is where GotoNext starts and
        /// is kept in step by seTApeMediaLastBlock.
        /// </summary>
        private Tape_Media tapeMedia;

        /// <summary>
        /// Block address inside a named partition, used to reposition the tape.
        /// </summary>
        public class Position
        {
            public ulong Location { get; set; }
            public string PartitionName { get; set; }
        }

        public object UserState;

        public RadioMigrator(TapeServerLTO34 tapeServer, IFileSystemInterface fileSystemInterface)
        {
            _tapeServer = tapeServer;
            _fileSystemInterface = fileSystemInterface;
        }

       

        /// <summary>
        /// Marks the media as finished in the migration store, so AddToTapeDataMigration refuses
        /// this tape later. It also sets the Description of the backup tape row with the same name
        /// to "Fin". Single throws if either row is missing.
        /// </summary>
        private void SetAsReachToEnd(Tape_Media tapeMedia)
        {
            using (var ctx=new DataMigrationRadioEntities())
            {
                var tapeMedai1 = ctx.Tape_Media.Single(o => o.MediaID == tapeMedia.MediaID);
                tapeMedai1.ReachToEnd = true;
                ctx.SaveChanges();
            }
            using (var ctx=new BackupSolutionEntities())
            {
                var name = tapeMedia.MediaName;
                var tape = ctx.Tape.Single(o => o.TapeName == name);
                tape.Description = "Fin";
                ctx.SaveChanges();
            }
        }
        /// <summary>
        /// Handles at most one new file per call. Known files only move LastBlock forward, and the
        /// loop goes on to the next block.
        /// </summary>
        public void GotoNext()
        {
            // Always starts in partition "a" at the last saved block, so a new call carries on
            // where the previous file's EndBlock left off.
            _tapePosition=new Position{Location = (ulong)tapeMedia.LastBlock,PartitionName = "a"};
                _tapeServer.SetTapePosition(DestType.Tape,_partitionMapper.GetPartitionNumber(_tapePosition.PartitionName),_tapePosition.Location,false);

                while (true)
                {
                    byte[] buffer = new byte[TapeMaxBlockSize];
                     var tapeFilesArchive=new Tape_FilesArchive();
                     string str = null; ;
                     try
                     {
                         Read(buffer, 0, TapeMaxBlockSize);
                     }
                     catch (System.ComponentModel.Win32Exception ex)
                     {
                         // These two codes mean the reads have reached the end, so the media is
                         // marked finished and the loop ends without error; any other Win32 code,
                         // including 0xEA passed up from Read, is rethrown.
                         if (ex.NativeErrorCode == 1101 || ex.NativeErrorCode == 1104)
                         {
                             SetAsReachToEnd(tapeMedia);
                             break; 
                         }
                         throw ex;
                     }
                     catch (Exception ex)
                     {

                         throw ex; 
                     }

                     // The whole 64 KB block is decoded, padding included, so the tag searches
                     // below look at the entire block.
                     str = System.Text.Encoding.UTF8.GetString(buffer);
                    if (!str.Contains("<FilesArchive>"))
                        continue;
                    // Each field is the text between the end of its opening tag and the start of
                    // its "<\Tag>" marker, trimmed. For example, with "<FileID> 42 <\FileID>" the
                    // result is "42".
                    var startFilesArchive = str.IndexOf("<FileID>", StringComparison.Ordinal) + "<FileID>".Length;
                    var endFilesArchive = str.IndexOf(@"<\FileID>", StringComparison.Ordinal);
                    var tmp = string.Join("", str.Skip(startFilesArchive).Take(endFilesArchive - startFilesArchive))
                        .Trim();
                    tapeFilesArchive.FileID = long.Parse(tmp);
                    startFilesArchive = str.IndexOf("<FileName>", StringComparison.Ordinal) + "<FileName>".Length;
                    endFilesArchive = str.IndexOf(@"<\FileName>", StringComparison.Ordinal);
                    tapeFilesArchive.FileName =
                        string.Join("", str.Skip(startFilesArchive).Take(endFilesArchive - startFilesArchive)).Trim();
                    startFilesArchive = str.IndexOf("<PrevAddress>", StringComparison.Ordinal) + "<PrevAddress>".Length;
                    endFilesArchive = str.IndexOf(@"<\PrevAddress>", StringComparison.Ordinal);
                    tapeFilesArchive.PrevAddress = string
                        .Join("", str.Skip(startFilesArchive).Take(endFilesArchive - startFilesArchive)).Trim();

                    startFilesArchive = str.IndexOf("<FileSize>", StringComparison.Ordinal) + "<FileSize>".Length;
                    endFilesArchive = str.IndexOf(@"<\FileSize>", StringComparison.Ordinal);
                    tmp = string.Join("", str.Skip(startFilesArchive).Take(endFilesArchive - startFilesArchive))
                        .Trim();
                    // FileSize text holds two parts joined by '|' and only the second is used; for
                    // "x|1024" the size is 1024.
                    var splited = tmp.Split('|');
                    tapeFilesArchive.FileSize = long.Parse(splited[1]);

                    startFilesArchive = str.IndexOf("<EndBlock>", StringComparison.Ordinal) + "<EndBlock>".Length;
                    endFilesArchive = str.IndexOf(@"<\EndBlock>", StringComparison.Ordinal);
                    tmp = string.Join("", str.Skip(startFilesArchive).Take(endFilesArchive - startFilesArchive)).Trim();

                    tapeFilesArchive.EndBlock =long.Parse( tmp);

                    startFilesArchive = str.IndexOf("<FirstBlock>", StringComparison.Ordinal) + "<FirstBlock>".Length;
                    endFilesArchive = str.IndexOf(@"<\FirstBlock>", StringComparison.Ordinal);
                    tmp = string.Join("", str.Skip(startFilesArchive).Take(endFilesArchive - startFilesArchive)).Trim();
                    // FirstBlock uses the first '|' part instead; for "300|7" the value is 300.
                    splited = tmp.Split('|');
                    tapeFilesArchive.FirstBlock = long.Parse(splited[0]);
                    using (var radio=new RadioArchiveEntities())
                    {
                        // The Archive ID is an int, so the long FileID is cast down. A row is
                        // added only when no row with that ID exists, so running this again does
                        // not duplicate entries.
                        var id = (int) tapeFilesArchive.FileID;
                        if (!radio.Archive.Any(o => o.ID == id))
                        {
                            radio.Archive.AddObject(new Archive
                            {
                                AddreseArchive = _name,
                                BlockSize = TapeMaxBlockSize.ToString(),
                                FileAsli = tapeFilesArchive.PrevAddress,
                                FileShenidari = tapeFilesArchive.PrevAddress,
                                FileSize = tapeFilesArchive.FileSize.ToString(),
                                FirstBlock = tapeFilesArchive.FirstBlock.ToString(),
                                ID = (int) tapeFilesArchive.FileID,
                                MediaID = _tapeId.ToString()
                            });
                            radio.SaveChanges();
                        }
                    }

                    tapeFilesArchive.MediaID = tapeMedia.MediaID;
                    // MakeJob also adds the backup file-system entry, so this runs whether the
                    // file is new to the migration store or not.
                    var fileSystemJob =MakeJob(tapeFilesArchive);
                    bool exists;
                    // The migration store decides whether this file is new; only a new file gets a
                    // running-job request and ends the call.
                    addfileTodataMigration(tapeFilesArchive, out exists);
                    if (!exists)
                    {
                        seTApeMediaLastBlock(tapeFilesArchive.EndBlock, tapeMedia);
                        makerunning(fileSystemJob);
                        break;
                    }
                    else
                    {
                        seTApeMediaLastBlock(tapeFilesArchive.EndBlock, tapeMedia);
                        continue;
                    }

                }
            
        }

        /// <summary>
        /// Adds a request to run the job now, retrying on any exception with a one-second pause.
        /// The counter is checked before it is incremented, so failures 1 to 6 sleep and retry, and
        /// the 7th failure rethrows.
        /// </summary>
        private void makerunning(FileSystemJob fileSystemJob)
        {
            var coutTry = 0; 
            while (true)
            {
               try
               {
                   using (var ctx = new BackupSolutionEntities())
                   {
                       var runningJobRequest = new RunningJobRequest
                           {FileSystemJobId = fileSystemJob.FileSystemJobId, ScheduledIn = DateTime.Now};
                       ctx.RunningJobRequest.AddObject(runningJobRequest);
                       ctx.SaveChanges();
                   }

               }
               catch (Exception e)
               {
                   if (coutTry++>5)
                   {
                       throw;
                   }
                   else
                   {
                       System.Threading.Thread.Sleep(1000);
                       continue;
                   }
               }

               break;
            }


        }

        /// <summary>
        /// Writes the new LastBlock to the database and to the shared tapeMedia object. GotoNext
        /// reads its start position from that object, so the next call resumes after this file.
        /// </summary>
        private void seTApeMediaLastBlock(long p, Tape_Media tapeMedia)
        {
            using (var ctx=new DataMigrationRadioEntities())
            {
                var tapeMedai = ctx.Tape_Media.Single(o => o.MediaID == tapeMedia.MediaID);
                tapeMedai.LastBlock = p;
                tapeMedia.LastBlock = p;
                ctx.SaveChanges();
            }

        }

        /// <summary>
        /// Inserts the passed entity itself only when its FileID is absent. exists reports whether
        /// it was already present.
        /// </summary>
        private void addfileTodataMigration(Tape_FilesArchive tapeFilesArchive,out bool exists)
        {
            using (var ctx=new DataMigrationRadioEntities())
            {
                var id = tapeFilesArchive.FileID;
                if (!ctx.Tape_FilesArchive.Any(o => o.FileID == id))
                {
                    exists = false;
                    ctx.Tape_FilesArchive.AddObject(tapeFilesArchive);
                    ctx.SaveChanges();
                }
                else
                {
                    exists = true;
                }
            }
            
        }

        /// <summary>
        /// Registers the file under this tape as a plain entry named after its FileID, at lineage
        /// "/". It does nothing if that name already exists on the tape. The tape row must already
        /// exist, since Single is used to find its id.
        /// </summary>
        private void AddFileToBackupSolution(Tape_FilesArchive tapeFilesArchive)
        {
            if (tapeFilesArchive != null)
            {
                var mediaID = tapeFilesArchive.MediaID;
            }
            else
            {
                throw new NullReferenceException();
            }

            using (var ctx = new BackupSolutionEntities())
            {
                var fileSystemEntryName = tapeFilesArchive.FileID.ToString();

                if (!ctx.FileSystemEntry.Any(
                    o => o.FileSystemEntryName == fileSystemEntryName && o.Tape.TapeName == _name))
                {
                    var fileSystemEntry = new FileSystemEntry
                    {
                        FileSystemEntryName = fileSystemEntryName,
                        IsDirectoryOrFile = false,
                        Linage = "/",
                        Size = tapeFilesArchive.FileSize,
                        TapeId = ctx.Tape.Single(o => o.TapeName == _name).TapeId
                    };
                    ctx.FileSystemEntry.AddObject(fileSystemEntry);

                    ctx.SaveChanges();
                    // فعلا فقط آدرس فایل متادیتا داده می شود چون در اصل لازم است
                    var metadataId =
                        ctx.FileSystemEntryMetaData.SingleOrDefault(
                            o => o.MetaDataName == "FileAddress" && o.MetaDataType == 1);
                    // The address value is written only when a metadata type named "FileAddress"
                    // with type 1 is defined; otherwise the entry is left without metadata.
                    if (metadataId != null)
                    {
                        var FileSystemEntryFileSystemEntryMetaData =
                            new FileSystemEntry_FileSystemEntryMetaData
                            {
                                FileSystemEntryMetaData = metadataId,
                                FileSystemEntry = fileSystemEntry
                            };
                        ctx.FileSystemEntry_FileSystemEntryMetaData.AddObject(
                            FileSystemEntryFileSystemEntryMetaData);
                        ctx.SaveChanges();
                        // Splits on both slash kinds and drops empty parts, so "\music\\old\"
                        // becomes "music/old" and the stored value is "music/old/" plus the file
                        // name. An empty PrevAddress gives "/name".
                        var tmp =
                            string.Join("/",
                                tapeFilesArchive.PrevAddress.Split(new[] {'/', '\\'}, StringSplitOptions.RemoveEmptyEntries));
                        var fileSystemEntryMetadataValue = new FileSystemEntryMetadataValue
                        {
                            MetaDataStringValue =  tmp+ "/" + tapeFilesArchive.FileName,
                            FileSystemEntry_FileSystemEntryMetaData = FileSystemEntryFileSystemEntryMetaData
                        };
                        ctx.FileSystemEntryMetadataValue.AddObject(fileSystemEntryMetadataValue);
                        ctx.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the job named after the FileID if one exists, so repeated runs reuse it.
        /// Otherwise it builds, serializes and stores a single-item copy request under the job
        /// named after the tape.
        /// </summary>
        private FileSystemJob MakeJob(Tape_FilesArchive tapeFilesArchive)
        {
            FileSystemJob fileSystemJob;
            using (var ctx=new BackupSolutionEntities())
            {
                var id = tapeFilesArchive.FileID;
                string jobId =id .ToString();
                // Runs on its own context before the lookup, so the file-system entry exists even
                // when an existing job is returned.
                AddFileToBackupSolution(tapeFilesArchive);
                fileSystemJob = ctx.FileSystemJob.SingleOrDefault(o => o.FileSystemJobName == jobId);
                if (fileSystemJob != null)
                {
                    return fileSystemJob;
                }

                var fileSystemRequestCopy = new BackupSolutionSharedLib.FileSystemRequestCopy();

                fileSystemRequestCopy.CopyItem.Add(new BackupSolutionSharedLib.CopyItem());
                // Force overwrites an existing target. Metadata is turned off both for the request
                // and for its copy item.
                fileSystemRequestCopy.ExistanceAction = BackupSolutionSharedLib.ExistanceActionEnum.Force;
                fileSystemRequestCopy.MetaDataLevel = -1;
                fileSystemRequestCopy.CopyItem[0].IsIncludeMetaData = false;
                fileSystemRequestCopy.endOfFileSpecified = false;
                fileSystemRequestCopy.startOfFileSpecified = false;

                var parentFileSystem = _fileSystemInterface;
                var tmp =
                    string.Join("/",
                        tapeFilesArchive.PrevAddress.Split(new[] {'/', '\\'}, StringSplitOptions.RemoveEmptyEntries));
                fileSystemRequestCopy.CopyItem[0].to[0] = _toBaseAddress +tmp+"/"+ tapeFilesArchive.FileName;
                string sourceAddress = tapeFilesArchive.FileID.ToString();
                while (parentFileSystem != null)
                {
                    sourceAddress = parentFileSystem.GetName() + '/' + sourceAddress;
                    parentFileSystem = parentFileSystem.GetParentFileSystem();
                }

                fileSystemRequestCopy.CopyItem[0].from = "backup://" + sourceAddress;
                var fileSystemRequuest = new BackupSolutionSharedLib.FileSystemRequest
                {
                    Item = fileSystemRequestCopy
                };
                var streamWriter = new StringWriter();
                BackupSolutionSharedLib.FileSystemRequest.serialize(streamWriter, fileSystemRequuest);


                fileSystemJob = new FileSystemJob
                {
                    Completable = false,
                    DeleteOnComplete = false,
                    FileSystemJobName = jobId,
                    Job = ctx.Job.Single(o => o.JobName == _name),
                    PriorityInJob = 0,
                    JobCreationDate = DateTime.Now,
                    JobRequest = streamWriter.GetStringBuilder().ToString()
                };
                ctx.FileSystemJob.AddObject(fileSystemJob);
                streamWriter.Close();
                ctx.SaveChanges();
            }
            return fileSystemJob;
            
        }

        /// <summary>
        /// Reads exactly one block into array. offset and count are not passed on, and the block
        /// size is always TapeMaxBlockSize.
        /// </summary>
        public uint Read(byte[] array, uint offset, uint count)
        {
            uint bytesRead = 0;
            if (array.Length < TapeMaxBlockSize)
                throw new Exception("This is a Tape the buffer size is lower than maximum block size" +TapeMaxBlockSize);
            var count1 = 0;
            while (!_tapeServer.Read(array, count: TapeMaxBlockSize, blocksRead: out bytesRead,
                blockLocatorType: 0))
            {
                // The parameterless Win32Exception takes the thread's last Win32 error, so it
                // reflects the failed tape read.
                var win32Exception = new System.ComponentModel.Win32Exception();
                // These three codes are thrown at once without retry. Other errors seek back to
                // _tapePosition and retry; the 6th failure in a row throws, after 5 repositions.
                if (win32Exception.NativeErrorCode == 1101 || win32Exception.NativeErrorCode == 1104 ||
                    win32Exception.NativeErrorCode == 0xEA)
                    throw win32Exception;
                else
                {
                    count1++;
                    if (count1 > 5)
                        throw win32Exception;
                    else
                    {
                        _tapeServer.SetTapePosition(DestType.Tape,
                            _partitionMapper.GetPartitionNumber(_tapePosition.PartitionName), _tapePosition.Location,
                            false);
                    }
                }
               
                
            }
            // Advances only on success, so a retry seeks back to the same block.
            _tapePosition.Location++;
            return bytesRead;
        }

        /// <summary>
        /// Takes the user name from the context's underlying store connection, which must be a
        /// ServiceConnection, and returns that user's id. Single throws if no such user row exists.
        /// </summary>
        private long GetUserId(BackupSolutionEntities backupSolutionEntities)
        {
            var serviceDataProvider = ((ServiceConnection)(((System.Data.Entity.Core.EntityClient.EntityConnection)backupSolutionEntities.Connection).StoreConnection));
            var userName = serviceDataProvider.User;
            var user = backupSolutionEntities.User.Single(o => o.UserName == userName);
            return user.UserId;

        }

        /// <summary>
        /// Makes sure a tape and an inactive job, both named after the tape, exist in the backup
        /// store. MakeJob and AddFileToBackupSolution depend on both. New rows are saved together
        /// in one SaveChanges.
        /// </summary>
        private void AddToTapesAndJobsBackupSolution()
        {
            using (var backupSolutionEntities = new BackupSolutionEntities())
            {
                var exists = backupSolutionEntities.Tape.Any(o => o.TapeName == _name);
                if (!exists)
                {
                    
                    backupSolutionEntities.Tape.AddObject(new Tape
                    {
                        OnlyForMe = false,
                        TapeCapacity = 0,
                        TapeName = _name,
                        TapeRemaining = 0,
                        TapeRemainingAllocate = 0,
                        TapeFormat = (int)TapeFormat.TAR4MULTIPART,
                        UserId = GetUserId(backupSolutionEntities)
                    });
                }

                exists = backupSolutionEntities.Job.Any(o => o.JobName == _name);
                // if it not exists so we have to add new job with name Tape Name
                if (!exists)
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
        /// Returns this tape's migration row, creating it with ReachToEnd false if absent. It
        /// throws if the tape was already read to the end, which stops Start before the tape is
        /// read.
        /// </summary>
        private Tape_Media AddToTapeDataMigration()
        {
            using (var ctx=new DataMigrationRadioEntities())
            {
                var media = ctx.Tape_Media.SingleOrDefault(o => o.MediaID == _tapeId);
                if (media == null)
                {
                    media=new Tape_Media
                    {
                        MediaID = _tapeId,
                        MediaName = _name,
                        ReachToEnd = false
                    };
                    ctx.Tape_Media.AddObject(media);
                    ctx.SaveChanges();
                }
                else
                {
                    if (media.ReachToEnd)
                    {
                        throw new Exception("Migrating data of  this tape is finished please try another tape");
                    }
                }
                return media;
            }
        }

        /// <summary>
        /// Order matters: the mapper must be set before GotoNext seeks, the media row supplies
        /// LastBlock, and the tape and job rows must exist before MakeJob. SetTapeId must have been
        /// called first, because _tapeId and _name are used throughout.
        /// </summary>
        public void Start(PartitionMapper partitionMapper)
        {
            _partitionMapper = partitionMapper;
            _tapeServer.PrepareTape(PrepareTapeOperation.Load, false);
            _tapeServer.PrepareTape(PrepareTapeOperation.Load, false);
            tapeMedia=AddToTapeDataMigration();
            AddToTapesAndJobsBackupSolution();
            GotoNext();
            
        }

        /// <summary>
        /// id must be text that the Guid constructor accepts, or it throws. name keys the tape, job
        /// and media rows in every store.
        /// </summary>
        public void SetTapeId(string name, string id)
        {
            _tapeId = new Guid(id);
            _name = name;
        }
    }
}
