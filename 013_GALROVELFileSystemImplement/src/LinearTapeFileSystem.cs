/*
 * Implements an LTFS-style file system on a two-partition tape through TapeServerLTO34. Logical
 * partition 'a' holds index copies, and 'b' holds file data followed by index copies. Format or
 * Mount must run first: they set block sizes, build _partitionMapper and load the newest ltfsindex
 * tree into _ltfsIndex, reconciling the partitions by generation number. OpenFile, Write and Close
 * append one file's blocks at the data partition's last valid position and add its entry to the
 * in-memory tree. Closed writes wait in _requests until SyncIndexes writes a new generation. One
 * request is active at a time, and UnMount or Finalizer copy a data-partition index back to 'a'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GALROVEL.FileSystem;
using TapeServer;
using System.IO;
using GALROVEL.FileSystem.Index;
using System.Xml.Serialization;
using System.Xml;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GALROVEL.FileSystem.Label;
using System.ComponentModel.Design;

namespace GALROVEL.FileSystemImplement
{
    /// <summary>
    /// A platform for capability of LTFS V2
    /// </summary>
    internal class LinearTapeFileSystem : IFileSystemInterface
    {

        /// <summary>
        /// state for index partition of tape
        /// </summary>
        private class IndexManagementUnit
        {
            /// <summary>
            /// this field shows the last writeable position in partition
            /// that means new files will write in this position.
            /// remember that when indexes written to partition, they doesnt update this field
            /// </summary>
            public Position LastValidWritingPositionInPartition;
            /// <summary>
            /// Logical name "a" or "b"; every tape call turns it into a physical partition number
            /// through _partitionMapper, so it is set once in the constructor and never changed.
            /// </summary>
            public string PartitionName;
            /// <summary>
            /// Refreshed from the drive's remaining-capacity attribute, which the drive gives in
            /// MiB and MamAttribute.Value scales to bytes.
            /// </summary>
            public ulong RemainingBytesCount;
        }
        /// <summary>
        /// this class contains data regarding active request
        /// </summary>
        private class Request
        {
            /// <summary>
            /// we use this length to detemine the end of file in arbitrary end of reading file
            /// we should keep maximum of index file size in memory. but real size just load on demand
            /// </summary>
            private ulong _fileSize;

            /// <summary>
            /// Backing field for File; assigning through File also resets _fileSize from the
            /// index's length string, so code that wants another size must set FileSize after
            /// assigning File.
            /// </summary>
            private @file _file;

            /// <summary>
            /// access of opening file, FileAccess.Read or FileAccess.Write
            /// </summary>
            public FileAccess FileAccess;

            /// <summary>
            /// file mode (delete and create) or (create and throw exception if exists)
            /// </summary>
            public ActionOnExist FileMode;

            /// <summary>
            /// should know complete path of file in tape for using in index chain
            /// example: /appename/path1/path2/filename.txt
            /// </summary>
            public string FilePath;

            /// <summary>
            /// for determining block size while read file
            /// </summary>
            public uint ReadingBlockSize;

            /// <summary>
            /// count of bytes read from current extent
            /// </summary>
            public ulong ReadToSize;

            /// <summary>
            /// pointer to chain in index file start to this file
            /// </summary>
            public object StartOfChain;

            /// <summary>
            /// Directory that receives StartOfChain when a write is closed; filled by the out
            /// parameter of validateDirectoryAndFind or by FindNewFileName, and cast to directory
            /// in Close.
            /// </summary>
            public object Parent;
            
            /// <summary>
            /// Scratch slot used by Close to hold a same-named sibling already in Parent, which is
            /// then removed so the new entry replaces it.
            /// </summary>
            public object singleOrDefault;
            
            /// <summary>
            /// last valid writing position in data partition when the file opened
            /// </summary>
            public Position lastValidWritingPositionInDataPartition;

            /// <summary>
            /// file object that connect to file in index file
            /// </summary>
            public @file File
            {
                get => _file;
                set
                {
                    _file = value;
                    // ulong.Parse throws on a null or non-numeric length, so only index entries
                    // with a numeric length can be assigned; a freshly created entry has "0".
                    _fileSize = ulong.Parse(_file.length);
                }
            }

            /// <summary>
            /// count of extents of file
            /// </summary>
            public int ExtendCount { get; set; }

            /// <summary>
            /// index of extent in reading
            /// </summary>
            public int ExtendCurrent { get; set; }

            /// <summary>
            /// not used
            /// </summary>
            public ulong CurrentExtendSize { get; set; }

            /// <summary>
            /// length of file
            /// </summary>
            public ulong FileSize { get => _fileSize; set => _fileSize = value; }
        }
        /// <summary>
        /// Tracks partition 'b': where the next file data goes and how much room is left; its
        /// position is null until a data-partition index has been located.
        /// </summary>
        private readonly IndexManagementUnit _dataIndexManagementUnit;
        /// <summary>
        /// Tracks partition 'a': the block just past the last index written there, which UnMount,
        /// Finalizer and the mount-time reconciliation step back from before writing a new index.
        /// </summary>
        private readonly IndexManagementUnit _indexIndexManagementUnit;

        /// <summary>
        /// this object represent of index file of tape
        /// </summary>
        private ltfsindex _ltfsIndex;

        /// <summary>
        /// closed write requests that wait for syncing indexes
        /// </summary>
        private List<Request> _requests = new List<Request>();
        /// <summary>
        /// Stored by the constructor but not read by any method shown here.
        /// </summary>
        private readonly string _baseAddress;
        private readonly IFileSystemInterface _parent;
        private readonly IFileSystemCallBacks _fileSystemCallBacks;
        /// <summary>
        /// When false, LoadFileSystem raises _minBlockSize to the drive's maximum; writeLtfsLabel
        /// records _minBlockSize in the label when true and the maximum otherwise.
        /// </summary>
        private readonly bool _writeByMinOrMax;

        /// <summary>
        /// inctance of active request our handler
        /// </summary>
        private Request _request;
        /// <summary>
        /// mapping logic partition to real partition
        /// if drive supports multi partition, 
        /// always use 'a' for index partition and 'b' for data partition
        /// which represent 0 and 1 partition of tape
        /// </summary>
        private PartitionMapper _partitionMapper;

        /// <summary>
        /// current position of tape in 'b' partition
        /// </summary>
        private Position _currentPositionInDataPartition;

        /// <summary>
        /// for writing and reading data should expand them to fit blocksize of system
        /// //_minBlocksize fit in _tapeMaxBlocksize
        /// //_minBlocksize less equal _tapeMaxBlocksize*n
        /// </summary>
        private uint _minBlockSize = 64 * 1024;
        /// <summary>
        /// this value always assign. in constructor
        /// </summary>
        private uint _tapeMaxBlockSize;

        /// <summary>
        /// our handle to communicate to drive
        /// </summary>
        private TapeServerLTO34 _tapeServer;

        /// <summary>
        /// Zero means no ticket is out; OpenTicket hands out the value 1 and CloseTicket resets it,
        /// so at most one ticket exists.
        /// </summary>
        private long _ticket;

        private TapeServerLTO34 TapeServerHandle => _tapeServer;

        /// <summary>
        /// Only stores its dependencies and names the two partition units; block sizes and the
        /// partition mapper stay unset until LoadFileSystem or Format runs, so no tape operation
        /// may precede one of them.
        /// </summary>
        public LinearTapeFileSystem(TapeServerLTO34 tapeServer, string baseAddress, IFileSystemInterface parent, IFileSystemCallBacks fileSystemCallBacks, bool writeByMinOrMax)
        {
            _tapeServer = tapeServer;
            _baseAddress = baseAddress;
            _parent = parent;
            _fileSystemCallBacks = fileSystemCallBacks;
            _writeByMinOrMax = writeByMinOrMax;

            _indexIndexManagementUnit = new IndexManagementUnit() { PartitionName = "a" };
            _dataIndexManagementUnit = new IndexManagementUnit() { PartitionName = "b" };
        }


        /// <summary>
        /// Mount sequence: load the tape, switch to variable-length blocks, size the blocks, map
        /// partitions, check coherency, read the index from 'a' and, when the partitions disagree,
        /// also from 'b'. It ends with _ltfsIndex and the index unit's position set; the data
        /// unit's position is set only when 'b' had to be read.
        /// </summary>
        public void LoadFileSystem(string name)
        {
            TapeServerHandle.PrepareTape(PrepareTapeOperation.Load, false);

            TapeServerHandle.PrepareTape(PrepareTapeOperation.Load, false);
            // A block size of 0 puts the drive in variable-block mode, so each Read or Write moves
            // one block of exactly the requested length; the chunked reads and writes below depend
            // on this.
            TapeSetMediaParameters tapeSetMediaParameters = new TapeSetMediaParameters()
            {
                BlockSize = 0
            };

            TapeServerHandle.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Media, tapeSetMediaParameters);

            // With variable blocks the drive accepts any size, so when _writeByMinOrMax is false
            // file and index writes use the drive's largest block instead of the 64 KiB default.
            if (!_writeByMinOrMax)
            {
                //we set *recive system can recive any blocksize
                //this method check it
                _minBlockSize = GetMaxBlockSize();
            }
            // Used for every read buffer, so a single read can always take a full block regardless
            // of which size wrote it.
            _tapeMaxBlockSize = TapeServerHandle.getTapeMaxBlockSize();



            // partitionNumber is the first partition number reported by the drive and
            // numberOfPartitions the count; both are checked below before any partition is
            // addressed.
            TapeServerHandle.ReadPartitionsListAttribute(out int partitionNumber, out int numberOfPartitions);

            //logic partition
            #region DriveMapPartition

            if (partitionNumber == 0)
            {
                // Both accepted starting numbers, 0 and 1, build the mapper the same way; any
                // other starting number ends the mount with NotSupportedException.
                _partitionMapper = new PartitionMapper((uint)partitionNumber);
            }
            else if (partitionNumber == 1)
            {
                _partitionMapper = new PartitionMapper((uint)partitionNumber);
            }
            else
            {
                throw new NotSupportedException();
            }
            #endregion
            
            //support drive with only 2 partition
            if (numberOfPartitions != 2)
            {
                // Only a two-partition layout matches the 'a'/'b' scheme used throughout; the
                // check runs after the mapper is built but before any index is read.
                throw new Exception("Invalid partition scheme");
            }




            // The out position is not used further in this method; only the boolean decides
            // whether 'b' must be examined.
            ulong beginningPositionOfDataPartition = 0;
            //return true if two partition is equal(mean both partition have last generation and have same index)
            bool isBothPartitionInSameGeneration = CheckVolumeCoherency(out beginningPositionOfDataPartition);

            //going to index partition begining
            TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(_indexIndexManagementUnit.PartitionName), 0);
            // Reading from block 0 of 'a' walks the volume label, the LTFS label and then the
            // newest index, and leaves the index unit's position just past that index.
            _ltfsIndex = LoadLtfsIndexVolume(name);
            if(_ltfsIndex is null)
            {
                throw new Exception("cannot load partition 'a' index");
            }


            // When the coherency attributes disagree, the data partition's latest index is read as
            // well so the two generations can be compared.
            if (isBothPartitionInSameGeneration == false)
            {
                TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(_dataIndexManagementUnit.PartitionName), 0);
                //examine data partition
                var dataPartitionIndex = LoadLtfsDataVolume(name);

                //if geration in partition a is old compare to parttion b, we have to resolve that

                if (int.Parse(_ltfsIndex.generationnumber) < int.Parse(dataPartitionIndex.generationnumber))
                {
                    //go to last point partition b written a-partition index
                    TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(_indexIndexManagementUnit.LastValidWritingPositionInPartition.PartitionName), _indexIndexManagementUnit.LastValidWritingPositionInPartition.Location - 1);


                    // Steps back one block from the recorded end of 'a' and reads it, so the tape
                    // ends up just past that block and the next write starts at the recorded end;
                    // a failure with code 1101, the code loadLtfsLabel treats as the end of its
                    // label, is accepted and any other failure stops the mount.
                    byte[] buffer = new byte[_tapeMaxBlockSize];
                    if (TapeServerHandle.Read(buffer, _tapeMaxBlockSize, out uint readedSize) == false)
                    {
                        //what if can cant read it. should examine
                        if (new Win32Exception().NativeErrorCode != 1101)
                        {
                            throw new Exception("Cannot set last valid");
                        }
                    }

                    //modification :)
                    _ltfsIndex.previousgenerationlocation = dataPartitionIndex.location;
                    // Partition 'a' is brought level with 'b': it takes b's generation number,
                    // directory tree and highest uid, and records b's index location as its
                    // previous generation, before the merged index is written to 'a'.
                    _ltfsIndex.generationnumber = Convert.ToInt32(dataPartitionIndex.generationnumber).ToString();
                    _ltfsIndex.updatetime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                    _ltfsIndex.directory = dataPartitionIndex.directory;
                    _ltfsIndex.highestfileuid = dataPartitionIndex.highestfileuid;

                    //we wanna update and write 
                    writeLtfsIndex(_ltfsIndex);
                    // writeLtfsIndex leaves the tape after its trailing file mark and erased tail,
                    // which becomes the new end of partition 'a'; returning here skips the
                    // generation check below.
                    TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out uint part, out ulong lba);
                    _indexIndexManagementUnit.LastValidWritingPositionInPartition = new Position() { Location = lba, PartitionName = _partitionMapper.GetPartitionName(part) };
                    return;
                }
                else if (int.Parse(_ltfsIndex.generationnumber) > int.Parse(dataPartitionIndex.generationnumber))
                {
                    // Partition 'a' is only written after 'b' has a matching or newer index, so an
                    // 'a' index with a higher generation is treated as an inconsistent volume and
                    // the mount fails.
                    throw new Exception("index in partition a shouldnt has higher generation than partition b");
                }

            }
        }

        /// <summary>
        /// The caller must have positioned the tape at block 0 of 'b'; the two label reads only
        /// advance the tape, their results are discarded. The position after the index becomes the
        /// data partition's write position, so new file data lands directly after the newest
        /// data-partition index.
        /// </summary>
        private ltfsindex LoadLtfsDataVolume(string name)
        {
           loadVolumeLabel();
           loadLtfsLabel();
           var result = LoadLtfsIndex(name);


            TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out uint part, out ulong lba);
            _dataIndexManagementUnit.LastValidWritingPositionInPartition = new Position() { Location = lba, PartitionName = _partitionMapper.GetPartitionName(part) };
            RefreshRemainingByteCount(_dataIndexManagementUnit);
            return result;
        }

        /// <summary>
        /// The caller must have positioned the tape at block 0 of 'a'. Besides loading the index,
        /// this applies the LTFS label's compression flag to the drive, so later writes use the
        /// same compression the volume was formatted with.
        /// </summary>
        private ltfsindex LoadLtfsIndexVolume(string name)
        {
            VolumeLabel volumeLabel = loadVolumeLabel();





            var loadLtfsLabel1 = loadLtfsLabel();
            if (loadLtfsLabel1.compression)
            {
                TapeSetDriveParameters drive = new TapeSetDriveParameters() { Compression = 1 };
                TapeServerHandle.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Drive, drive);
            }
            else
            {
                TapeSetDriveParameters drive = new TapeSetDriveParameters() { Compression = 0 };
                TapeServerHandle.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Drive, drive);
            }
            // Records the position just after the labels; it is replaced once the index has been
            // read.
            TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out uint part, out ulong lba);
            _indexIndexManagementUnit.LastValidWritingPositionInPartition = new Position() { Location = lba, PartitionName = _partitionMapper.GetPartitionName(part) };

            #region ReadIndex
            var fileOrDir = LoadLtfsIndex(name);
            #endregion
            TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out part, out lba);
            // After LoadLtfsIndex the tape sits where the index search finished, and that block
            // becomes the index partition's write position.
            _indexIndexManagementUnit.LastValidWritingPositionInPartition = new Position() { Location = lba, PartitionName = _partitionMapper.GetPartitionName(part) };
            RefreshRemainingByteCount(_indexIndexManagementUnit);

            return fileOrDir;
        }

        /// <summary>
        /// based on drive, upgraded protocol or lib(this) support 2M blocksize.
        /// this function query drive that which one is max value.
        ///
        /// </summary>
        /// <returns>2M in most posibility</returns>
        private uint GetMaxBlockSize()
        {

            uint result = TapeServerHandle.getTapeMaxBlockSize();



            return result;

        }

        /// <summary>
        /// our main topic!
        /// load index file
        /// this read and deserialize ltfs index file
        /// </summary>
        /// <param name="name">name that we seen in other system, should change it to be more realible</param>
        /// <returns></returns>
        private ltfsindex LoadLtfsIndex(string name)
        {
            ltfsindex result = new ltfsindex();
            uint indexPartition = 0;
            ulong indexLba = 0;
            // The starting position is kept so the fallback path below can return to it after
            // reloading the tape.
            TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out indexPartition, out indexLba);

            var serial = new XmlSerializer(typeof(ltfsindex));

            /***********lastcopy of index backward reading ***********/
            try
            {
                // Spacing to end of data puts the tape after the last written block, which
                // writeLtfsIndex guarantees is the trailing file mark of the newest index because
                // it erases everything after it.
                TapeServerHandle.Space(ScsiCommands.Code.SpaceEndOfData, 0);
            }
            catch (Exception)
            {
                // Fallback when spacing to end of data fails: reload, return to the start, then
                // jump forward a million blocks at a time until positioning fails, and resume from
                // the last position that worked.
                TapeServerHandle.PrepareTape(PrepareTapeOperation.Load, false);
                TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, indexPartition, indexLba);
                while (true)
                {
                    try
                    {
                        TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out indexPartition, out indexLba);
                        TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, indexPartition, indexLba + 1000000);
                    }
                    catch (Exception)
                    {
                        TapeServerHandle.PrepareTape(PrepareTapeOperation.Load, false);
                        TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, indexPartition, indexLba);
                        break;
                    }
                }
                // From the last reachable position, blocks are read one by one until the drive
                // reports 1104 or 23, which ends the scan; 234 switches the read size from
                // _minBlockSize to the full maximum so larger blocks can be taken.
                byte[] buffer = new byte[_tapeMaxBlockSize];
                var size = _minBlockSize;
                while (true)
                {
                    if (TapeServerHandle.Read(buffer, size, out var countt) == false)
                    {
                        Win32Exception x = new Win32Exception();
                        if (x.NativeErrorCode == 234)
                        {
                            size = _tapeMaxBlockSize;
                        }
                        if (x.NativeErrorCode == 1104 || x.NativeErrorCode == 23)
                        {
                            break;
                        }
                    }
                }
                // Records where the scan stopped; this partition number is also the one whose
                // coherency attribute is checked at the end.
                TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out indexPartition, out indexLba);
            }
            /************************************************************/


            /***********now we can readd indexes or datas********************/
            ulong loopLba = 0;
            // Each pass spaces back over two file marks and forward over one, landing on the first
            // block after the file mark that precedes the last index. Example: file mark at 10,
            // index blocks 11 to 13, file mark at 14, end of data at 15; back two stops before
            // block 10, forward one stops at 11, so lba is 11.
            while (true)
            {

                //position to backward two file marks
                TapeServerHandle.Space(ScsiCommands.Code.SpaceFileMarks, -2);
                //position to last file mark  
                TapeServerHandle.Space(ScsiCommands.Code.SpaceFileMarks, 1);
                TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out var partition, out var lba);

                //this case happens at first (last block in tape should be filemark),we are here after first load

                if (loopLba == lba)
                {
                    // When a pass lands on the same block as the previous one, the tape steps back
                    // one more file mark so the next pass reaches an earlier index instead of
                    // repeating the same spot.
                    loopLba = lba;
                    TapeServerHandle.Space(ScsiCommands.Code.SpaceFileMarks, -1);

                }
                else
                {
                    loopLba = lba;
                    // The stream is handed the volume name, the tape handle, the mapper and the
                    // start block, and the serializer pulls the index through it from that
                    // position.
                    StreamForXmlSerializer stream = new StreamForXmlSerializer(name, TapeServerHandle, _partitionMapper, new Position() { Location = lba, PartitionName = _partitionMapper.GetPartitionName(partition) });

                    try
                    {
                        result = serial.Deserialize(stream) as ltfsindex;
                    }
                    catch (Exception e)
                    {

                        // A hard-reset exception anywhere in the inner-exception chain aborts the
                        // search, because retrying after the drive has reset would not read
                        // meaningful positions.
                        for (Exception item = e; item != null; item = item.InnerException)
                        {
                            if (item is ExceptionHardReset)
                            {



                                throw item;
                            }
                        }
                        //since we dont know where file mark is, we have to continue reading to achive lastfilemark

                        if (stream.ReachToEnd)
                        {
                            TapeServerHandle.Space(ScsiCommands.Code.SpaceFileMarks, -1);
                        }

                        continue;

                    }




                    // The first index that deserializes ends the search, so the newest readable
                    // index in the partition wins.
                    break;
                }



            }

            #region Reconstruction Parents
            // The deserialized tree is expected to have its Parent links set from here, because
            // Close, Move and GetRequestFileSystemEntryInfo follow them.
            result.ReinitParents();
            #endregion


            #region Check Volume Coherency
            // indexPartition is the starting partition unless the fallback scan updated it, so the
            // coherency check reads the attributes of the partition the index came from.
            var attrs = TapeServerHandle.ReadAttributesValues((byte)indexPartition);

            // Attribute 0x80C is the one SetVolumeCoherency writes and CheckVolumeCoherency parses
            // as VolumeCoherencyInformation.
            var VCR = attrs.Where(o => (int)o.AttributeIdentifier == 0x80C).SingleOrDefault();

            if (VCR is not null && VCR.Value is not null)
            {
                var d = new ScsiCommands.VolumeCoherencyInformation((byte[])VCR.Value);
                // If the recorded coherency count is higher than the loaded index's generation, a
                // newer index was committed than the one found, so the load fails rather than
                // return older metadata.
                if (d.VolumeCoherencyCount_generationNumber > ulong.Parse(result.generationnumber))
                {
                    throw new Exception("coherency error");
                }
            }
            #endregion

            return result;
        }

        /// <summary>
        /// we write some attributes on cm that show remaining size of tape in both partison
        /// this function refresh occupied size of specific partition
        /// </summary>
        /// <param name="indexManagementUnit">struc that manage index state</param>
        private void RefreshRemainingByteCount(IndexManagementUnit indexManagementUnit)
        {
            // Single throws if the drive reports the remaining-capacity attribute zero or more
            // than once, so a partition without it cannot be refreshed.
            ScsiCommands.MamAttribute attribute = TapeServerHandle.ReadAttributesValues((byte)_partitionMapper.GetPartitionNumber(indexManagementUnit.PartitionName)).Single(o => o.AttributeIdentifier == ScsiCommands.ReadWriteAttribute.attributeNames.RemainingCapacityInPartitionInMiBytes);
            indexManagementUnit.RemainingBytesCount = (ulong)attribute.Value;


        }

        /// <summary>
        /// each partition should has a label
        /// this function write some information about file system into tape
        /// //https://www.snia.org/sites/default/files/SNIA_LTFS_Format_v2.5.1_Technical_Position_20180621_0.pdf
        /// </summary>
        /// <param name="volumeUuid">assiging volume Uuid like "95eb8fe6-bf70-475d-955b-3173af9672a2"</param>
        /// <param name="formatTime">assigning format time of</param>
        /// <param name="partitionName">the partition that we are very glade to write a ltfslabel on it</param>
        /// <param name="enableCompression">whether you want to enable compression or not</param>
        /// <returns></returns>
        private ltfslabel writeLtfsLabel(string volumeUuid, string partitionName, string formatTime, bool enableCompression)
        {


            if (enableCompression)
            {
                TapeSetDriveParameters driveParameters = new TapeSetDriveParameters() { Compression = 1 };
                TapeServerHandle.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Drive, driveParameters);
            }
            else
            {
                TapeSetDriveParameters driveParameters = new TapeSetDriveParameters() { Compression = 0 };
                TapeServerHandle.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Drive, driveParameters);
            }



            // This file mark separates the 80-byte volume label from the LTFS label; loadLtfsLabel
            // spaces over exactly one file mark before reading.
            TapeServerHandle.WriteTapemark(TapemarkType.FileMarks, 1, false);


            var writtensize = 0u;
            var ltfslabel = new ltfslabel();
            var serializer = new XmlSerializer(typeof(ltfslabel));

            // The recorded block size is the size this implementation writes with: _minBlockSize
            // when _writeByMinOrMax is true, otherwise the drive maximum.
            ltfslabel.blocksize = _writeByMinOrMax ? _minBlockSize.ToString() : _tapeMaxBlockSize.ToString();
            ltfslabel.compression = enableCompression;
            ltfslabel.creator = "GALROVEL LTFSV200 1.0.0 - .Net - GALROVEL.FileSystemImplement.dll";
            ltfslabel.formattime = formatTime;
            var ltfslabelLocation = new ltfslabelLocation();
            // The label records which partition it sits in, while the partitions element always
            // names 'a' as index and 'b' as data.
            ltfslabelLocation.partition = partitionName;
            var ltfslabelPartitions = new ltfslabelPartitions();
            ltfslabelPartitions.index = "a";
            ltfslabelPartitions.data = "b";
            ltfslabel.location = ltfslabelLocation;
            ltfslabel.partitions = ltfslabelPartitions;
            ltfslabel.version = GALROVEL.FileSystem.Label.version.Item20;
            ltfslabel.volumeuuid = volumeUuid;


            MemoryStream memoryStream = new MemoryStream();
            // The UTF-8 byte-order mark and XML declaration are written by hand and the XmlWriter
            // is told to omit its own declaration, so the block holds exactly one declaration.
            var xmlheader = "\ufeff<?xml version=\"1.0\" encoding=\"UTF-8\"?>";


            var xmlheaderArr = Encoding.UTF8.GetBytes(xmlheader);
            memoryStream.Write(xmlheaderArr, 0, xmlheaderArr.Count());


            var xmlWriter = XmlWriter.Create(memoryStream, new XmlWriterSettings() { OmitXmlDeclaration = true, Encoding = Encoding.UTF8 });
            serializer.Serialize(xmlWriter, ltfslabel);
            // The whole label goes to tape as a single block of the serialized length;
            // loadLtfsLabel gathers blocks until the next file mark, so it reads it back whatever
            // its size.
            _tapeServer.Write(memoryStream.ToArray(), (uint)memoryStream.Length, out writtensize);


            // The closing file mark ends the label; loadLtfsLabel stops reading when it reaches
            // it.
            TapeServerHandle.WriteTapemark(TapemarkType.FileMarks, 1, false);


            return ltfslabel;

        }

        /// <summary>
        /// write ltfsindex file into tape
        /// this file is main part of tape in ltfs
        /// avoid manual configuration.
        /// beacuse very importatn
        /// </summary>
        /// <param name="ltfsIndex">ltfsindex file</param>
        private void writeLtfsIndex(ltfsindex ltfsIndex)
        {
            //before index always have to be filemark
            #region preWritingActions
            TapeServerHandle.WriteTapemark(TapemarkType.FileMarks, 1, false);


            // The position after the leading file mark is the first XML block, the same block
            // LoadLtfsIndex's backward search lands on.
            TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out uint partition, out ulong lba);
            ltfsIndex.location = new tapeposition();
            ltfsIndex.location.startblock = lba.ToString();
            ltfsIndex.location.partition = _partitionMapper.GetPartitionName(partition);



            #endregion

            var writtensize = 0u;
            var ms = new MemoryStream();

            var serializer = new XmlSerializer(typeof(ltfsindex));

            var xmlheader = "\ufeff<?xml version=\"1.0\" encoding=\"UTF-8\"?>";


            var xmlheaderArr = Encoding.UTF8.GetBytes(xmlheader);
            ms.Write(xmlheaderArr, 0, xmlheaderArr.Count());

            var xmlWriter = XmlWriter.Create(ms, new XmlWriterSettings() { OmitXmlDeclaration = true, Encoding = Encoding.UTF8 });
            serializer.Serialize(xmlWriter, ltfsIndex);


            // The XML is cut into blocks of _minBlockSize. Example: 150,000 bytes with 65,536-byte
            // blocks gives blocks of 65,536, 65,536 and 18,928 bytes.
            long chunkSize = _minBlockSize;

            var bytes = new byte[chunkSize];

            ms.Position = 0;
            var counter = 0u;

            // counter sums bytes the drive reports written, while the slice size comes from the
            // stream position, so both advance by the same amount only when each block is fully
            // written.
            while (counter < ms.Length)
            {
                if (ms.Length - ms.Position > chunkSize)
                {
                    var readCount = ms.Read(bytes, 0, (int)chunkSize);
                    _tapeServer.Write(bytes, (uint)readCount, out writtensize);
                    counter += writtensize;
                }
                else
                {
                    var readCount = ms.Read(bytes, 0, (int)(ms.Length - ms.Position));
                    _tapeServer.Write(bytes, (uint)readCount, out writtensize);
                    counter += writtensize;
                }
            }


            // The trailing file mark closes the index; LoadLtfsIndex's backward spacing counts on
            // this mark being the last thing before end of data.
            TapeServerHandle.WriteTapemark(TapemarkType.FileMarks, 1, false);


            // Erasing after the trailing file mark makes this index the last recorded data in the
            // partition, so spacing to end of data on the next mount lands right after it.
            TapeServerHandle.EraseTape(EraseType.EraseRemainingMedium, false);

            // The coherency attribute of the partition written to gets this index's start block
            // and generation; CheckVolumeCoherency and LoadLtfsIndex compare against these.
            SetVolumeCoherency((byte)partition, ulong.Parse(ltfsIndex.location.startblock), ulong.Parse(ltfsIndex.generationnumber), ltfsIndex.volumeuuid);
        }

        /// <summary>
        /// this function write some bytes to tape for make 
        /// two partition indexes concurency.
        /// our index in index partition should be same to data partition
        /// why this concept is useful,
        /// image:
        /// we opend two partition index of ltfs with index viewer for windows 
        /// we wanna write a new version in index partition 
        /// but because we open partition in another process index viewer
        /// it will be broke our current state
        /// so whenever we wanna seek begining of tape 
        /// we should chech update of file
        /// </summary>
        /// <param name="partition">partition that we want expand with false coherency</param>
        /// <param name="position">position of other partition to compare with</param>
        /// <param name="generation">generation of other partition to compare with</param>
        /// <param name="volumeuuid">volume uuid of other partition to compare with</param>
        void SetVolumeCoherency(byte partition, ulong position, ulong generation, string volumeuuid)
        {
            List<byte> initiatorApplicationCoherency = new List<byte>();
            //magic number
            initiatorApplicationCoherency.AddRange(Encoding.ASCII.GetBytes("LTFS"));
            //adding Additional Length
            //Additional length
            initiatorApplicationCoherency.Add(0x00);
            //Volume Uuid
            initiatorApplicationCoherency.AddRange(Encoding.ASCII.GetBytes(volumeuuid));

            //Reserved
            initiatorApplicationCoherency.Add(0x00);
            //Version
            initiatorApplicationCoherency.Add(0x01);

            //save it to partition


            var attr00 = TapeServerHandle.ReadAttributesValues(partition).SingleOrDefault(o => o.AttributeIdentifier == ScsiCommands.ReadWriteAttribute.attributeNames.VolumeChangeReference);



            ScsiCommands.VolumeCoherencyInformation vcr = new ScsiCommands.VolumeCoherencyInformation()
            {
                VCR = new byte[8],

            };
            ((byte[])attr00.Value).CopyTo(vcr.VCR, 4);

            vcr.ApplicationClientSpecificInformation = initiatorApplicationCoherency.ToArray();
            vcr.VolumeCoherencyCount_generationNumber = generation;
            vcr.VolumeCoherencySetIdentifier_blockNumber = position;

            ScsiCommands.MamAttribute mamAttribute3 = new ScsiCommands.MamAttribute();
            mamAttribute3.AttributeIdentifier = ScsiCommands.ReadWriteAttribute.attributeNames.VolumeCoherencyInformation;
            mamAttribute3.SetData(vcr.getData());
            mamAttribute3.MamAttributeFormat = ScsiCommands.MamAttributeFormat.Binary;
            mamAttribute3.ReadOnly = false;

            TapeServerHandle.SaveAttributeValue(partition, mamAttribute3);



            // Only the VCR field of the other partition's record is replaced; its generation and
            // block number stay as they were last written.
            byte otherpart = _partitionMapper.GetOtherPartitionNumber(partition);
            var attr = TapeServerHandle.ReadAttributesValues(otherpart).SingleOrDefault(o => (int)o.AttributeIdentifier == 0x80C);


            if (attr is not null)
            {
                var vor = new ScsiCommands.VolumeCoherencyInformation((byte[])attr.Value);
                vor.VCR = vcr.VCR;
                attr.SetData(vor.getData());


                TapeServerHandle.SaveAttributeValue(otherpart, attr);

            }
        }

        /// <summary>
        /// Writes one 80-byte block; loadVolumeLabel rejects any first block whose length is not
        /// exactly 80.
        /// </summary>
        private void WriteVolumeLabel(byte[] volumeIdentifier)
        {

            var writtensize = 0u;
            VolumeLabel label1 = new VolumeLabel();
            label1.VolumeIdentifier = volumeIdentifier;
            _tapeServer.Write(label1.getBytes(), 80, out writtensize);

        }
        /// <summary>
        /// Starts from just after the volume label: spaces over one file mark, then reads blocks
        /// into memory until a read fails with 1101 and deserializes the collected bytes. Other
        /// read errors are retried up to five times by repositioning to the block being read. A 234
        /// error or a sixth failure becomes a generic "Cant load ltfs label" exception.
        /// </summary>
        private ltfslabel loadLtfsLabel()
        {
            var serializer = new XmlSerializer(typeof(ltfslabel));
            var buffer = new byte[_tapeMaxBlockSize];



            var stream = new MemoryStream();
            TapeServerHandle.Space(ScsiCommands.Code.SpaceFileMarks, 1);
            TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out var partition, out var lba);

            // loopLba follows the next block to read so a retry repositions onto the same block
            // rather than the start of the label.
            var turn = 0u;
            var loopLba = lba;
            while (true)
            {
                try
                {

                    var loopCounter = 0;
                    while (true)
                    {
                        if (TapeServerHandle.Read(buffer, (uint)buffer.Length, out turn) == false)
                        {
                            var w32Exception = new Win32Exception();
                            if (w32Exception.NativeErrorCode == 1101 || w32Exception.NativeErrorCode == 234)
                            {
                                throw w32Exception;
                            }


                            if (++loopCounter > 5)
                            {
                                throw w32Exception;
                            }
                            TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, partition, loopLba);



                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // Only a successful read advances loopLba and appends to the buffer, so a
                    // retried block is never added twice.
                    loopLba++;
                    stream.Write(buffer, 0, (int)turn);
                }
                catch (Win32Exception e)
                {
                    // Code 1101 is the normal end of the label and leaves the tape just past the
                    // file mark that closes it.
                    if (e.NativeErrorCode == 1101)
                    {
                        break;
                    }
                    else
                    {
                        throw new Exception("Cant load ltfs label");
                    }
                }
            }
            stream.Position = 0;

            return serializer.Deserialize(stream) as ltfslabel;
        }
        /// <summary>
        /// Reads the first block at the current position as the volume label, retrying up to ten
        /// times after repositioning to the same block. A block whose length is not exactly 80
        /// bytes marks the tape as not formatted this way. The tape is left after the label block,
        /// ready for loadLtfsLabel.
        /// </summary>
        private VolumeLabel loadVolumeLabel()
        {
            VolumeLabel result = new VolumeLabel();
            uint turn = 0;
            byte[] volumeLabel = new byte[80];
            //read block size
            TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out uint part, out ulong position);


            byte[] voluemLabelBuffer = new byte[_tapeMaxBlockSize];
            int loopCounter = 0;
            while (TapeServerHandle.Read(voluemLabelBuffer, _tapeMaxBlockSize, out turn) == false)
            {
                loopCounter++;
                TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, part, position);
                if (loopCounter > 10)
                {
                    throw new Exception("cant read due to reading error");
                }
            }
            if (turn != 80)
            {
                throw new Exception("incorrect tape");
            }
            for (int i = 0; i < 80; i++)
            {
                volumeLabel[i] = voluemLabelBuffer[i];
            }
            result.setBytes(volumeLabel);
            return result;
        }

        /// <summary>
        /// Strips leading and trailing slashes and requires the first segment to equal the volume's
        /// root name, returning the rest. Example: with root name "vol", "/vol/a/b.txt" becomes
        /// "a/b.txt", while "/other/a" throws DirectoryNotFoundException.
        /// </summary>
        private string ReWritePath(string path)
        {
            var x = path.Trim('/').Split('/');
            if (!x.Any())
            {
                throw new DirectoryNotFoundException();
            }
            if (x[0] != GetName())
            {
                throw new DirectoryNotFoundException();
            }
            return String.Join("/", x.Skip(1));
        }

        /// <summary>
        /// this function show intanse of request that determine with handle.
        /// </summary>
        /// <param name="handle">ifstreamhandle that user asked</param>
        /// <returns>request instance</returns>
        private Request GetRequestByHandle(long handle)
        {

            if (handle == 0)
            {
                return null;
            }
            GCHandle x = GCHandle.FromIntPtr(new IntPtr(handle));


            return (Request)x.Target;
        }

        /// <summary>
        /// for alloc a intanse request for use in file operations
        /// </summary>
        /// <param name="request">our request instannce such that we alloc gchandle for</param>
        /// <returns>our streams handlemain stream _handle of instance of XML file</returns>
        private long GetHandleOfRequest(Request request)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(request)).ToInt64();



        }
        /// <summary>
        /// free allocation for instance
        /// </summary>
        /// <param name="handle">allocation handle that we want free</param>
        private void FreeHandleOfRequest(long handle)
        {

            GCHandle.FromIntPtr(new IntPtr(handle)).Free();
        }

        /// <summary>
        /// Reads whole tape blocks into array from offset for the current request, ignoring
        /// streamHandle. A call returns data from one extent only; when an extent is
        /// used up, the next call moves to the following extent. Returns 0 at the end of the file.
        /// </summary>
        public uint Read(long streamHandle, byte[] array, uint offset, uint count)
        {
            uint readedLen;

            int exceptionCouner;
            uint totalReadedLen;
            while (true)
            {
                readedLen = 0;
                exceptionCouner = 0;
                totalReadedLen = 0;
                // Reads only while a whole ReadingBlockSize still fits in the caller's space and
                // the extent is not used up. Example: 65,536-byte blocks, 200,000-byte buffer and
                // a 100,000-byte extent give one 65,536-byte block, then a short 34,464-byte
                // block, and the call returns 100,000.
                while (count - totalReadedLen >= _request.ReadingBlockSize && _request.ReadToSize < _request.FileSize)
                {
                    if (TapeServerHandle.Read(array, _request.ReadingBlockSize, out readedLen, offset + totalReadedLen) == false)
                    {
                        //probably size in file system and real size of tape is not equal
                        var w32Exception = new Win32Exception();


                        // Code 234 means the block is larger than the request, so the read size
                        // becomes the drive maximum and the same block is read again; if it
                        // already was the maximum the error is thrown.
                        if (w32Exception.NativeErrorCode == 234)
                        {

                            if (_request.ReadingBlockSize == _tapeMaxBlockSize)
                            {
                                throw w32Exception;
                            }
                            _request.ReadingBlockSize = _tapeMaxBlockSize;


                        }
                        else
                        {

                            //if cant reading in partition b, we should close this partition to prevent other errors

                            if (w32Exception.NativeErrorCode == 1104 || w32Exception.NativeErrorCode == 1101)
                            {

                                throw w32Exception;
                            }


                            // Other errors are retried up to five times within one pass; every
                            // retry first repositions to _currentPositionInDataPartition, whose
                            // Location counts one per block read.
                            if (++exceptionCouner > 5)
                            {
                                throw w32Exception;
                            }

                        }
                        TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(_currentPositionInDataPartition.PartitionName), _currentPositionInDataPartition.Location);
                        continue;

                    }
                    _currentPositionInDataPartition.Location++;
                    _request.ReadToSize += readedLen;
                    totalReadedLen += readedLen;
                }
                // Any data read ends the call, so one call never mixes bytes from two extents;
                // only a call that read nothing moves to the next extent.
                if (totalReadedLen != 0)
                {
                    break;
                }

                //go to next extend
                _request.ExtendCurrent++;
                // Once the last extent is used up the loop ends with 0 read, which callers take as
                // end of file.
                if (_request.ExtendCurrent == _request.ExtendCount)
                {

                    //read end of records
                    break;
                }

                var extent = _request.File.extentinfo.extent[_request.ExtendCurrent];

                // FileSize and ReadToSize are reused per extent during reads, so after this line
                // they describe the current extent, not the whole file.
                _request.FileSize = ulong.Parse(extent.bytecount);
                _request.ReadToSize = 0;
                // Only extents that start at byte 0 of their first block are handled; a nonzero
                // byteoffset throws NotSupportedException.
                if (ulong.Parse(extent.byteoffset) != 0)
                {
                    throw new NotSupportedException();
                }

                ulong lba = Convert.ToUInt64(extent.startblock);

                TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(extent.partition), lba);

                _currentPositionInDataPartition = new Position() { Location = lba, PartitionName = extent.partition };

            }

            return totalReadedLen;
        }

        /// <summary>
        /// Writes count bytes from offset at the current data position in blocks of at most
        /// _minBlockSize, ignoring streamHandle. Example: 150 KiB with a 64 KiB block size is three
        /// blocks of 64, 64 and 22 KiB.
        /// </summary>
        public uint Write(long streamHandle, byte[] array, uint offset, uint count)
        {

            uint totalWritedLen = 0;

            while (totalWritedLen != count)
            {
                uint areaSize2write = count - totalWritedLen;
                // Each call to the drive writes at most _minBlockSize bytes as one block, and each
                // success advances the tracked data position by one block.
                if (TapeServerHandle.Write(array, areaSize2write > _minBlockSize ? _minBlockSize : areaSize2write, out uint writedLen, offset + totalWritedLen))
                {
                    _currentPositionInDataPartition.Location++;
                    totalWritedLen += writedLen;
                    continue;
                }
                else
                {
                    // A failed block write throws a Win32Exception built from the last error;
                    // bytes already written stay on tape but are not counted into FileSize.
                    throw new Win32Exception();
                }
            }

            // FileSize grows across Write calls; Close stores the total as the single extent's
            // byte count and the file length.
            _request.FileSize += totalWritedLen;

            return totalWritedLen;
        }

        /// <summary>
        /// for overWriteMode    show that anti action do to file system and glance to overwrite or create new one
        ///                      if overwrite was passed as argument, we use overwrite otherwise glance to overwite or create
        /// if we aint request overwrite we have to find anoter unavailabe file in system to save it there
        /// for example : we have a.txt in FS and we wanna write anoter a.txt in FS, systme do (a(1).txt)
        /// we must have chance to determine that result
        /// </summary>
        /// <param name="activeRequest"></param>
        private void FindNewFileName(Request activeRequest, bool overWrite)
        {
            var completeFileName = activeRequest.FilePath;


            // A path without '/' makes lastSlashIndex -1, so the Substring below throws
            // ArgumentOutOfRangeException.
            var lastSlashIndex = completeFileName.LastIndexOf('/');
            var directory = completeFileName.Substring(0, lastSlashIndex);
            var fileNameWithExtention = completeFileName.Substring(lastSlashIndex + 1);

            var lastDotIndex = fileNameWithExtention.LastIndexOf('.');
            string extention = "";
            string sitFileName = "";
            //we have dot
            if (lastDotIndex != -1)
            {
                extention = fileNameWithExtention.Substring(lastDotIndex);
                sitFileName = fileNameWithExtention.Substring(0, lastDotIndex);
            }
            else
            {
                sitFileName = fileNameWithExtention;
            }

            var result = sitFileName;

            var counter = 1;



            // This read-mode lookup also overwrites activeRequest.Parent and StartOfChain through
            // its out parameters; the later write-mode call sets them again for the name finally
            // chosen.
            var existing = validateDirectoryAndFind(_ltfsIndex.directory, directory + "/" + result + extention, true, out activeRequest.Parent, out activeRequest.StartOfChain);

            if (overWrite)
            {
                activeRequest.FilePath = directory + "/" + result + extention;

                if (existing is null)
                {
                    // With no existing file, a write-mode lookup builds the missing path nodes and
                    // returns the new file; its detached chain and parent are kept for Close to
                    // attach.
                    activeRequest.File = (@file)validateDirectoryAndFind(_ltfsIndex.directory, activeRequest.FilePath, false, out activeRequest.Parent, out activeRequest.StartOfChain);
                    return;
                }

                //boost speed of overwrite
                var prvius = (@file)((@file)existing).Clone();
                // The clone starts at zero length, so Close records only the new data.
                prvius.length = "0";

                activeRequest.File = prvius;
                activeRequest.StartOfChain = prvius;
                activeRequest.Parent = prvius.Parent;
                // The clone is detached and becomes StartOfChain, and Close swaps it for the
                // same-named entry in Parent; until then the old entry stays visible in the tree.
                prvius.Parent = null;
                

                
                return;
            }

            // Each candidate name is probed in read mode, so no nodes are created and no uid is
            // used until the final write-mode lookup below.
            while (existing is not null)
            {
                result = $"{sitFileName}({counter++})";
                existing = validateDirectoryAndFind(_ltfsIndex.directory, directory + "/" + result + extention, true, out activeRequest.Parent, out activeRequest.StartOfChain);
            }
           
            activeRequest.FilePath = directory + "/" + result + extention;
            activeRequest.File = (@file)validateDirectoryAndFind(_ltfsIndex.directory, activeRequest.FilePath, false, out activeRequest.Parent, out activeRequest.StartOfChain);

            return;
        }





        /// <summary>
        /// Starts the single active request and returns a GCHandle for it; any earlier request in
        /// _request is replaced. Write mode checks the name and index space, chooses the target
        /// entry, stamps times and metadata, and puts the tape at the data partition's write
        /// position with one extent starting there. Read mode finds the file, sorts its extents and
        /// positions at the first one. Any access other than Read or Write throws.
        /// </summary>
        public long OpenFile(string path, ulong? startIndex, ulong? endIndex, long userState, ActionOnExist fileMode, FileShare fileShare, FileAccess fileAccess, HSMMetaData.MetaData metaData)
        {
            _request = new Request();

            _request.FilePath = path;
            _request.FileMode = fileMode;
            _request.FileAccess = fileAccess;

            if (fileAccess == FileAccess.Write)
            {
                //chack name be valid!
                checkSerializabilty(path);

                // Refuses the write when partition 'a' could not hold the current index plus two
                // maximum blocks, so the index can still be copied there at unmount.
                checkIndexhasenoughspace();



                #region CheckPermission

                // NotOverWrite throws for an existing file; any other mode than OverWrite falls
                // through to FindNewFileName with renaming.
                if (fileMode == ActionOnExist.NotOverWrite && Exists(path, false) == true)
                {
                    throw new Exception($"file :\"{path}\" already exists");
                }
                FindNewFileName(_request, fileMode == ActionOnExist.OverWrite);

                _request.File.length = "0";
                // All five timestamps get the same current UTC time in the format used for every
                // index timestamp here.
                _request.File.accesstime = _request.File.backuptime = _request.File.changetime = _request.File.creationtime = _request.File.modifytime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");

                _request.File.@readonly = false;
                if (metaData is not null)
                {
                    _request.File.extendedattributes = new extendedattributes()
                    {
                        xattr = metaData.MetaDataItem.Select(o => new extendedattributesXattr()
                        {
                            key = o.Name,
                            value = new extendedattributesXattrValue()
                            {
                                Text = new string[] { o.Value },
                                type = extendedattributesXattrValueType.text,
                                typeSpecified = true
                            }
                        }).ToArray()

                    };
                }
         


                // New files always get exactly one extent, at file offset 0 and byte offset 0; its
                // start block is filled in below once the write position is known.
                _request.File.extentinfo = new fileExtentinfo() { extent = new fileExtentinfoExtent[] { new fileExtentinfoExtent() } };
                _request.File.extentinfo.extent.Single().byteoffset = "0";
                _request.File.extentinfo.extent.Single().fileoffset = "0";
                _request.File.extentinfo.extent.Single().partition = "b";

                
                // The data write position is unknown only when the mount found both partitions
                // coherent and read 'a' alone. Then the previous-generation location, the latest
                // index in 'b', is used, and spacing forward one file mark lands after that
                // index's closing mark.
                if (_dataIndexManagementUnit.LastValidWritingPositionInPartition == null && _ltfsIndex.location.partition=="a")
                {
                    TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(_ltfsIndex.previousgenerationlocation.partition), ulong.Parse(_ltfsIndex.previousgenerationlocation.startblock));

                    TapeServerHandle.Space(ScsiCommands.Code.SpaceFileMarks, 1);
                    TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out uint part, out ulong lba);
                    _dataIndexManagementUnit.LastValidWritingPositionInPartition = new Position() { Location = lba, PartitionName = _partitionMapper.GetPartitionName(part) };
                    RefreshRemainingByteCount(_dataIndexManagementUnit);
                }
                
                // If the tape is not at the recorded write position, it steps back one block and
                // reads it, so the tape ends just past that block; a 1101 failure is accepted and
                // any other failure throws.
                TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out uint x, out ulong y);
                if (_partitionMapper.GetPartitionNumber(_dataIndexManagementUnit.LastValidWritingPositionInPartition.PartitionName) != x || _dataIndexManagementUnit.LastValidWritingPositionInPartition.Location!=y)
                {
                    TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(_dataIndexManagementUnit.LastValidWritingPositionInPartition.PartitionName), _dataIndexManagementUnit.LastValidWritingPositionInPartition.Location - 1);
                    
                    byte[] buffer = new byte[_tapeMaxBlockSize];
                    if (TapeServerHandle.Read(buffer, _tapeMaxBlockSize, out uint readSize) == false)
                    {
                            //what if can cant read it. should examine
                        if (new Win32Exception().NativeErrorCode != 1101)
                        {
                            throw new Exception("Cannot set last valid");
                        }
                    }
                }



                // The request keeps its own copy of the starting position, while the shared
                // current position is cloned separately and advanced by each Write.
                _request.lastValidWritingPositionInDataPartition = (Position)_dataIndexManagementUnit.LastValidWritingPositionInPartition.Clone();
                _currentPositionInDataPartition = (Position)_dataIndexManagementUnit.LastValidWritingPositionInPartition.Clone();
                _request.File.extentinfo.extent.Single().startblock = _currentPositionInDataPartition.Location.ToString();
                _request.File.extentinfo.extent.Single().partition = _currentPositionInDataPartition.PartitionName;



                #endregion
            }
            else if (fileAccess == FileAccess.Read)
            {
                // Reads start with _minBlockSize blocks; Read raises this to the drive maximum the
                // first time a block turns out larger.
                _request.ReadingBlockSize = _minBlockSize;

                var file = validateDirectoryAndFind(_ltfsIndex.directory, path, true, out _request.Parent, out _);

                if (file is not null)
                {
                    // A directory at the path is reported as FileNotFoundException, so only files
                    // can be opened.
                    if( file is directory)
                    {
                        throw new FileNotFoundException();
                    }
                    _request.File = (GALROVEL.FileSystem.Index.@file)file;
                    //we use low level API
                    _request.File.extentinfo.extent = _request.File.extentinfo.extent.OrderBy(extent => ulong.Parse(extent.fileoffset)).ToArray();
                    _request.ExtendCurrent = 0;
                    _request.ExtendCount = _request.File.extentinfo.extent.Count();

                    var extent = _request.File.extentinfo.extent.FirstOrDefault();
                    if (extent is not null)
                    {
                        // Set after File was assigned, because that setter had reset FileSize to
                        // the whole file length; during reads FileSize holds the current extent's
                        // byte count.
                        _request.FileSize = ulong.Parse(extent.bytecount);
                        // Only files whose first extent begins at file offset 0 and byte offset 0
                        // can be read.
                        if (ulong.Parse(extent.fileoffset) != 0)
                        {
                            throw new NotSupportedException();
                        }
                        if (ulong.Parse(extent.byteoffset) != 0)
                        {
                            throw new NotSupportedException();
                        }

                        ulong lba = Convert.ToUInt64(extent.startblock);
                        TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(extent.partition), lba);

                        _currentPositionInDataPartition = new Position() { Location = lba, PartitionName = extent.partition };

                    }
                    else
                    {
                        // A file with no extents is a symlink only in a 2.1 index; that case is
                        // reported as unsupported, and any other extentless file as having no
                        // location.
                        if(_request.File.symlink is not null && _ltfsIndex.version == GALROVEL.FileSystem.Index.version.Item21)
                        {
                            throw new NotSupportedException("symlink");
                        }
                        throw new Exception("File Doesnt have any place index");
                    }
                    
                }
                else
                {
                    throw new FileNotFoundException();
                }


            }

            else
            {
                throw new ArgumentOutOfRangeException(nameof(fileMode));
            }

            return GetHandleOfRequest(_request);


        }

        /// <summary>
        /// Serializes the path as an XML string; a name XmlSerializer cannot write fails here with
        /// a generic exception before any tape work starts.
        /// </summary>
        private void checkSerializabilty(string path)
        {
            try
            {
                using (MemoryStream stream = new MemoryStream() )
                {
                    var serial = new XmlSerializer(typeof(string));
                    serial.Serialize(stream, path);
                }
            }
            catch (Exception)
            {

                throw new Exception("problem in file name");
            }

        }

        /// <summary>
        /// directoryOrFile true asks whether the path is a directory, false whether it is a file; a
        /// missing path gives false in both cases.
        /// </summary>
        public bool Exists(string path, bool directoryOrFile)
        {
            if (validateDirectoryAndFind(_ltfsIndex.directory, path, true, out _, out _) is object result)
            {
                if (directoryOrFile)
                {
                    if (result is directory)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (result is @file)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;



        }

        /// <summary>
        /// Ends the active request, which streamHandle is assumed to belong to since _request is
        /// used directly. A kept write attaches its new entry to the tree, sets its length and
        /// extent byte count from FileSize, and moves the data write position to the current tape
        /// position. The request then waits in _requests for SyncIndexes. The handle is freed on
        /// every path, and exceptions are rethrown.
        /// </summary>
        public void Close(long streamHandle, bool deleteOnClose)
        {
            if (_request.FileAccess == FileAccess.Write)
            {

                try
                {
                    // With deleteOnClose the data stays on tape but gets no index entry and the
                    // write position is not moved, so the next write starts at the same block and
                    // covers it.
                    if (deleteOnClose == false)
                    {
                        //agaast overwrite operation
                        _request.singleOrDefault = null;

                        // A file chain is the overwrite or new-file case, where a same-named file
                        // in Parent is replaced; a directory chain means new directories were
                        // created along the path, and a same-named one already existing is an
                        // error.
                        if (_request.StartOfChain.GetType() == typeof(@file))
                        {
                            ((@file)_request.StartOfChain).Parent = (directory)_request.Parent;
                            _request.singleOrDefault = ((directory)_request.Parent).contents.OfType<@file>().SingleOrDefault(o => o.name == ((@file)_request.StartOfChain).name);
                            if (_request.singleOrDefault is null)
                            {
                                ((directory)_request.Parent).contents.Add(_request.StartOfChain);
                            }
                            else
                            {

                                ((directory)_request.Parent).contents.Remove(_request.singleOrDefault);
                                ((directory)_request.Parent).contents.Add(_request.StartOfChain);
                            }

                        }
                        else
                        {
                            ((directory)_request.StartOfChain).Parent = (directory)_request.Parent;
                            _request.singleOrDefault = ((directory)_request.Parent).contents.OfType<directory>().SingleOrDefault(o => o.name == ((directory)_request.StartOfChain).name);
                            if (_request.singleOrDefault is null)
                            {
                                ((directory)_request.Parent).contents.Add(_request.StartOfChain);
                            }
                            else
                            {
                                throw new Exception("programmer error start of chain is directory and we have single or default");
                            }
                        }




                        // The single extent's byte count and the file length both come from the
                        // bytes Write counted for this request.
                        _request.File.extentinfo.extent.Single().bytecount = _request.FileSize.ToString();
                        _request.File.length = _request.File.extentinfo.extent.Single().bytecount;
                        TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out uint x, out ulong y);
                        // The block after the file's last block becomes the next write position,
                        // so the next file or index follows directly.
                        _dataIndexManagementUnit.LastValidWritingPositionInPartition = new Position() { Location = y, PartitionName = _partitionMapper.GetPartitionName(x) };

                        _requests.Add(_request);
                        
                    }
                }
                catch (Exception)
                {

                    //actually we wanna clean garbage
                    _request = null;
                    FreeHandleOfRequest(streamHandle);
                    throw;
                }
            }
            _request = null;
            FreeHandleOfRequest(streamHandle);
        }

        /// <summary>
        /// Throws unless partition 'a' has room for the current index XML plus two maximum blocks.
        /// Example: a 300,000-byte index with 524,288-byte blocks needs 1,348,576 bytes.
        /// </summary>
        private void checkIndexhasenoughspace()
        {
            RefreshRemainingByteCount(_indexIndexManagementUnit);

            MemoryStream memoryStream = new MemoryStream();
            XmlSerializer serializer = new XmlSerializer(typeof(ltfsindex));
            serializer.Serialize(memoryStream, _ltfsIndex);

            var xmlLength = (ulong)memoryStream.Length + 2 * _tapeMaxBlockSize;

            if (_indexIndexManagementUnit.RemainingBytesCount < xmlLength)
            {
                throw new Exception("Dont have enough space in index partition");
            }
        }

        /// <summary>
        /// Creates any missing directories along the path in the in-memory tree and attaches the
        /// new chain to its existing parent. The change is not queued in _requests, so it reaches
        /// tape only with the next index write. Returns a contents-free clone from
        /// GetRequestFileSystemEntryInfo in every case.
        /// </summary>
        public directory CreateDirectory(string path, long userState, DirectoryConfig config, HSMMetaData.MetaData metaData)
        {
            if (Exists(path, true) == false)
            {
                // The trailing '/' makes validateDirectoryAndFind create a directory, not a file,
                // for the last segment; the returned node is the deepest directory, which receives
                // the metadata.
                var createdDirectory = validateDirectoryAndFind(_ltfsIndex.directory, path.Trim('/') + "/", false, out var parent, out var startOfChain);

                if (metaData is not null)
                {
                    if (createdDirectory is directory)
                    {
                        ((directory)createdDirectory).extendedattributes = new extendedattributes()
                        {
                            xattr = metaData.MetaDataItem.Select(o => new extendedattributesXattr()
                            {
                                key = o.Name,
                                value = new extendedattributesXattrValue()
                                {
                                    Text = new string[] { o.Value },
                                    type = extendedattributesXattrValueType.text,
                                    typeSpecified = true
                                }
                            }).ToArray()
                        };
                    }
                }
                


                ((directory)startOfChain).Parent = (directory)parent;
                var singleOrDefault = ((directory)parent).contents.OfType<directory>().SingleOrDefault(o => o.name == ((directory)startOfChain).name);
                if (singleOrDefault == null)
                {
                    //directory add
                    ((directory)parent).contents.Add(startOfChain);
                }
                else
                {
                    //remove old directory add new one directory overwrite 
                    ((directory)parent).contents.Remove(singleOrDefault);
                    ((directory)parent).contents.Add(startOfChain);
                }
            }
            return (directory)GetRequestFileSystemEntryInfo(path, 0);
        }

        public ulong GetRemainingBytes(string path)
        {

            // The cached capacity is refreshed only while it is zero; otherwise the value from the
            // last refresh is used.
            if (_dataIndexManagementUnit.RemainingBytesCount == 0)
            {
                RefreshRemainingByteCount(_dataIndexManagementUnit);
            }

            //handle when wanna write
            if (_request is not null)
            {


                // During a write, room is held back for the index plus two maximum blocks and for
                // FileSize rounded down to whole blocks. Example: 10,000,000 remaining, a
                // 200,000-byte index, 524,288-byte blocks and FileSize 1,200,000 reserve 2,297,152
                // and report 7,702,848.
                if (_request.FileAccess == FileAccess.Write)
                {
                    MemoryStream memoryStream = new MemoryStream();
                    XmlSerializer serializer = new XmlSerializer(typeof(ltfsindex));
                    serializer.Serialize(memoryStream, _ltfsIndex);

                    var xmlLength = (ulong)memoryStream.Length;

                    var reservedBytes = (xmlLength + 2 * TapeServerHandle.getTapeMaxBlockSize()) + (_request.FileSize - (_request.FileSize % TapeServerHandle.getTapeMaxBlockSize()));
                    // The subtraction is guarded so the result is 0 instead of wrapping when the
                    // reserve exceeds the remaining bytes.
                    return _dataIndexManagementUnit.RemainingBytesCount > reservedBytes ? _dataIndexManagementUnit.RemainingBytesCount - reservedBytes : 0;
                }


            }
            return _dataIndexManagementUnit.RemainingBytesCount;
        }

        public void MountAsRaw(string path, long userState)
        {
            throw new NotSupportedException();
        }

        public DestinationInfo FormatAsRaw(string path, FileSystemType fileSystemType, bool enableCompression, long userState)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// If the last index was written in the data partition, copies it to partition 'a' at the
        /// recorded end, with previousgenerationlocation pointing at the data-partition copy and
        /// the generation number unchanged. Every exception is swallowed, so a failed copy leaves
        /// 'a' on its older index without reporting it.
        /// </summary>
        public void Finalizer()
        {
            try
            {
                if (TapeServerHandle is not null && _ltfsIndex is not null && _ltfsIndex.location.partition != "a")
                {


                    TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(_indexIndexManagementUnit.LastValidWritingPositionInPartition.PartitionName), _indexIndexManagementUnit.LastValidWritingPositionInPartition.Location - 1);

                    byte[] buffer = new byte[_tapeMaxBlockSize];
                    if (TapeServerHandle.Read(buffer, _tapeMaxBlockSize, out uint readSize) == false)
                    {
                        //what if can cant read it. should examine
                        if (new Win32Exception().NativeErrorCode != 1101)
                        {
                            throw new Exception("Cannot set last valid");
                        }
                    }

                    // Round-tripping through Convert.ToInt32 keeps the generation number
                    // unchanged; it only rewrites the string in plain integer form.
                    _ltfsIndex.generationnumber = Convert.ToInt32(_ltfsIndex.generationnumber).ToString();
                    _ltfsIndex.previousgenerationlocation = _ltfsIndex.location;
                    _ltfsIndex.updatetime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");



                    writeLtfsIndex(_ltfsIndex);
                    TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out uint part, out ulong lba);
                    _indexIndexManagementUnit.LastValidWritingPositionInPartition = new Position() { Location = lba, PartitionName = _partitionMapper.GetPartitionName(part) };
                }

            }
            catch (Exception)
            {

            }



        }

        /// <summary>
        /// Only the handle of the current request is accepted; timestamps that fail DateTime.Parse
        /// are all replaced with the current UTC time.
        /// </summary>
        public void GetFileTimeUtc(long handle, out DateTime create, out DateTime change, out DateTime access)
        {
            var request = GetRequestByHandle(handle);
            if (request is not null && request == _request)
            {

                try
                {
                    create = DateTime.Parse(request.File.creationtime);
                    change = DateTime.Parse(request.File.changetime);
                    access = DateTime.Parse(request.File.accesstime);
                }
                catch (Exception)
                {
                    create = DateTime.UtcNow;
                    change = DateTime.UtcNow;
                    access = DateTime.UtcNow;
                }

            }
            else
            {
                throw new Exception("invalid handle");
            }
        }

        /// <summary>
        /// The change time is written to both changetime and modifytime; the entry is updated in
        /// place, so the values reach tape with the next index write.
        /// </summary>
        public void SetFileTimeUtc(long handle, DateTime create, DateTime change, DateTime access)
        {
            var request = GetRequestByHandle(handle);
            if (request is not null && request == _request)
            {
                if (request.File != null)
                {
                    request.File.accesstime = access.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                    request.File.creationtime = create.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                    request.File.changetime = change.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                    request.File.modifytime = change.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                }
                else
                {
                    throw new Exception("Proggrammer error");
                }
            }
            else
            {
                throw new Exception("invalid handle");
            }
        }

        /// <summary>
        /// Lists every medium attribute of each partition numbered from the first reported
        /// partition up to, but not including, the partition count. Enum values become ints and
        /// byte arrays become concatenated hex digits without padding, so {0x0A, 0x01} shows as
        /// "a1".
        /// </summary>
        public DestinationInfo GetTapeInfo(string path)
        {

            TapeServerHandle.ReadPartitionsListAttribute(out var partitionNumber, out var numberOfPartitions);
            List<TapeInfo> info = new List<TapeInfo>();
            for (var j = partitionNumber; j < numberOfPartitions; j++)
            {

                var attributes = TapeServerHandle.ReadAttributesValues((byte)j);

                info.AddRange(attributes.Select(o => new TapeInfo()
                {
                    Partition = _partitionMapper.GetPartitionName((uint)j),
                    Name = Enum.GetName(typeof(ScsiCommands.ReadWriteAttribute.attributeNames), o.AttributeIdentifier),
                    Value = o.Value.GetType().IsEnum ? (int)o.Value : o.Value.GetType() == typeof(byte[]) ? ((byte[])o.Value).Select(b => Convert.ToString(b, 16)).Aggregate((s1, s2) => s1 + s2) : o.Value
                }));
            }
            // Capacity and Remaining call back into GetCapacity and GetRemainingBytes, so this
            // also fails if the capacity attributes are missing; IsValid relies on that failure.
            return new DestinationInfo() { TapeInfo = info, Capacity = GetCapacity(GetName()), Name = GetName(), Remaining = GetRemainingBytes(GetName()) };
        }

        /// <summary>
        /// Two-step enumeration. Without a handle it walks the path from the root, requiring
        /// exactly one child per segment, builds an enumerator and returns the first entry with a
        /// GCHandle to it. With a handle it returns the next entry, and when entries run out it
        /// frees the handle and disposes the enumerator.
        /// </summary>
        public EnumerationResultHolder EnumerateFileSystemEntries(bool withParentium, long? handle, out object fileSystemEntry, string path, string searchPattern, long userState, System.IO.SearchOption searchOption, DateTime? selectByNotAccessedFrom, DateTime? selectByModifiedAfterDateTime, DateTime? selectByCreateAfterDateTime, bool? selectByArchiveBit, int level)
        {
            //if row is handle or path

            if (handle == null)
            {
                var splittedPath = path.Split('/');

                if (_ltfsIndex == null) { throw new Exception("Not loaded"); }
                object currentDir = _ltfsIndex.directory;
                //if path==/ we start directly index of root
                if (splittedPath.Length != 1)
                {
                    // The first segment is skipped, the root is taken as the start, and an empty
                    // next segment from a trailing '/' leaves the current directory in place.
                    // Example: "vol/d/" visits "d" and then ignores "".
                    for (int i = 0; i < splittedPath.Length - 1; i++)
                    {
                        if (currentDir.GetType() == typeof(directory))
                        {
                            try
                            {
                                //nvm if next item is equal to "", this is "/" character 
                                //we add this because of that our schem give us ""(empty) dir at last item!
                                //otherwise we got expetion, so for faster finding we do that!
                                if (splittedPath[i + 1] != "")
                                {
                                    currentDir = ((directory)currentDir).contents.Where(o =>
                                    {
                                        if (o.GetType() == typeof(@file))
                                        {
                                            if (((@file)o).name == splittedPath[i + 1])
                                            {
                                                return true;
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        }
                                        else if (o.GetType() == typeof(directory))
                                        {
                                            if (((directory)o).name == splittedPath[i + 1])
                                            {
                                                return true;
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        }
                                        return false;
                                    }



                                    ).Single();
                                }

                            }
                            catch (Exception)
                            {
                                throw new Exception("invalid path");
                            }
                        }
                        else
                        {
                            throw new Exception("invalid path");
                        }

                    }
                }

                // A path ending at a file fails this cast, so only directories can be enumerated.
                var directoryis = (directory)currentDir;

                //root case!
                var result = new LinearFileSystemEnumerator(directoryis == _ltfsIndex.directory && withParentium, directoryis, searchPattern, searchOption, selectByNotAccessedFrom, selectByModifiedAfterDateTime, selectByCreateAfterDateTime, selectByArchiveBit, level);
                if (result.MoveNext())
                {
                    fileSystemEntry = result.Current;
                    // The enumerator stays pinned by this handle across calls; the caller must
                    // keep calling with it until no entry is returned so the handle is freed.
                    GCHandle handle2 = GCHandle.Alloc(result, GCHandleType.Normal);
                    return new EnumerationResultHolder() { handle = ((IntPtr)handle2).ToInt64(), DestinationInfo = GetTapeInfo(path), Name = GetName() };
                }
                else
                {
                    //dont doubt. we do it for clearing allocated memory for enumerator
                    fileSystemEntry = null;
                    result.Dispose();
                    return new EnumerationResultHolder() { DestinationInfo = GetTapeInfo(path), Name = GetName() };
                }
            }

            //second method of enumeration
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(handle.Value));

            LinearFileSystemEnumerator enumerator = (LinearFileSystemEnumerator)gcHandle.Target;
            if (enumerator.MoveNext())
            {
                fileSystemEntry = enumerator.Current;
                return new EnumerationResultHolder() { handle = ((IntPtr)gcHandle).ToInt64() };
            }
            else
            {
                gcHandle.Free();
                enumerator.Dispose();
                fileSystemEntry = null;
                return new EnumerationResultHolder() { };
            }



        }

        /// <summary>
        /// Directories report size 0; files report their index length, and a missing path throws
        /// FileNotFoundException.
        /// </summary>
        public ulong GetSize(string path)
        {
            if (validateDirectoryAndFind(_ltfsIndex.directory, path, true, out _, out _) is object result)
            {
                if (result is directory)
                {
                    return 0;
                }
                else if (result is @file)
                {
                    return ulong.Parse(((@file)result).length);
                }
            }
            throw new FileNotFoundException();
        }

        public string GetName()
        {
            if (_ltfsIndex is not null)
            {
                // The volume name is the root directory's name, which Format sets from its path
                // argument; before anything is loaded the name is empty.
                return _ltfsIndex.directory.name;
            }
            else
            {
                return "";
            }

        }

        public void Mount(string path, long userState)
        {
            LoadFileSystem(path);

        }

        /// <summary>
        /// Like Finalizer, copies a data-partition index to partition 'a' at the recorded end and
        /// then unloads the tape; all exceptions are swallowed, so an unmount never reports
        /// failure.
        /// </summary>
        public void UnMount(string path)
        {
            try
            {
                if (TapeServerHandle is not null)
                {
                    if (_ltfsIndex is not null)
                    {

                        if (_ltfsIndex.location.partition != "a")
                        {

                            TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(_indexIndexManagementUnit.LastValidWritingPositionInPartition.PartitionName), _indexIndexManagementUnit.LastValidWritingPositionInPartition.Location - 1);

                            byte[] buffer = new byte[_tapeMaxBlockSize];
                            if (TapeServerHandle.Read(buffer, _tapeMaxBlockSize, out uint readSize) == false)
                            {
                                //what if can cant read it. should examine
                                if (new Win32Exception().NativeErrorCode != 1101)
                                {
                                    throw new Exception("Cannot set last valid");
                                }
                            }

                            _ltfsIndex.generationnumber = Convert.ToInt32(_ltfsIndex.generationnumber).ToString();
                            _ltfsIndex.previousgenerationlocation = _ltfsIndex.location;
                            _ltfsIndex.updatetime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");

                            writeLtfsIndex(_ltfsIndex);
                            TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out uint part, out ulong lba);
                            _indexIndexManagementUnit.LastValidWritingPositionInPartition = new Position() { Location = lba, PartitionName = _partitionMapper.GetPartitionName(part) };
                        }
                        // The tape is unloaded only when an index is loaded; without one the
                        // method does nothing.
                        TapeServerHandle.PrepareTape(PrepareTapeOperation.Unload, false);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        public CopyResult Copy(List<CopyRequestUnit> copyRequestUnits, ActionOnExist actionOnExist, long userState, ulong? startOfFile, ulong? endOfFile, int metadataLevel)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A userState of -1 is accepted and does nothing; any other value throws
        /// NotSupportedException, and no tape or index state is ever changed here.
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
        /// Repartitions and initializes the tape into two partitions, writes the same generation-1
        /// index to both, then mounts it. The data partition is written first: volume label, LTFS
        /// label, index. The index partition follows with the same labels and an index whose
        /// previousgenerationlocation points at the data-partition copy. The root directory is
        /// named after path.
        /// </summary>
        public DestinationInfo Format(string path, FileSystemType fileSystemType, bool enableCompression, long userState)
        {
            //format tape in LTFS V2.x
            TapeServerHandle.PrepareTape(PrepareTapeOperation.Load, false);
            TapeServerHandle.PrepareTape(PrepareTapeOperation.Load, false);
            _tapeMaxBlockSize = TapeServerHandle.getTapeMaxBlockSize();

            TapeSetMediaParameters tapeSetMediaParameters = new TapeSetMediaParameters()
            {
                BlockSize = 0
            };

            TapeServerHandle.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Media, tapeSetMediaParameters);

            var modePages = TapeServerHandle.GetPartitionScheme();
            // One additional partition gives two in total, matching the count LoadFileSystem
            // requires.
            modePages.ModePage.AdditionalPartitionsDefined = 1;
            modePages.ModePage.Addp = false;
            modePages.ModePage.Clear = false;
            modePages.ModePage.FixedDataPartition = false;
            modePages.ModePage.InitiatorDataPartition = true;
            modePages.ModePage.PartitionUnits = 9/*in gb*/;
            modePages.ModePage.Ps = false;
            modePages.ModePage.Spf = false;
            modePages.ModePage.SelectDataPartition = false;


            modePages.ModePage.Psum = 3;


            modePages.ModePage.PartitionOnFormat = true;
            modePages.ModePage.MediumFormatRecognition = 3;
            var indexPartitionsScaleGB = 2;
            modePages.ModePage.PartitionSize = new List<ushort>();
            // The first partition's size is Math.Floor(37.5 × 2) = 75 and the second takes 65535;
            // both are in the PartitionUnits set above.
            modePages.ModePage.PartitionSize.Add((ushort)Math.Floor(37.5 * indexPartitionsScaleGB));
            modePages.ModePage.PartitionSize.Add(65535);


            TapeServerHandle.SavePartitionScheme(modePages);
            TapeServerHandle.FormatMedium(ScsiCommands.FormatEnum.Partition);

            TapeServerHandle.ReadPartitionsListAttribute(out var partitionNumber, out var numberOfPartitions);


            //logic partition
            #region Drive Map partition
            if (partitionNumber == 0)
            {

                _partitionMapper = new PartitionMapper((uint)partitionNumber);
            }
            else if (partitionNumber == 1)
            {
                _partitionMapper = new PartitionMapper((uint)partitionNumber);
            }
            else
            {
                throw new NotSupportedException();
            }
            #endregion
            if (numberOfPartitions != 2)
            {
                throw new Exception("Invalid partition " + numberOfPartitions + " \r\n");
            }



            // Erasing from the current position onward clears whatever the new partitions still
            // held before the labels are written.
            TapeServerHandle.EraseTape(EraseType.EraseRemainingMedium, false);
            TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(_dataIndexManagementUnit.PartitionName), 0);

            var volumeUuid = Guid.NewGuid().ToString();
            var timeStamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
            // Both partitions get the same six-character volume identifier, written as its ASCII
            // codes.
            byte[] volumeIdentifier = new byte[] { Convert.ToByte('1'), Convert.ToByte('2'), Convert.ToByte('3'), Convert.ToByte('4'), Convert.ToByte('5'), Convert.ToByte('6') };
            WriteVolumeLabel(volumeIdentifier);


            var ltfsLabel = writeLtfsLabel(volumeUuid, _dataIndexManagementUnit.PartitionName, timeStamp, enableCompression);
            // The initial index has generation 1, highest uid 1 and an empty root carrying the
            // label's format time; its location is filled in by writeLtfsIndex.
            _ltfsIndex = new ltfsindex() { allowpolicyupdate = false, comment = "jj", creator = ltfsLabel.creator, dataplacementpolicy = new policy() { indexpartitioncriteria = new policyIndexpartitioncriteria() { name = new string[] { "*.*" }, size = 0.ToString() } }, generationnumber = "1", directory = new directory() { accesstime = ltfsLabel.formattime, backuptime = ltfsLabel.formattime, changetime = ltfsLabel.formattime, modifytime = ltfsLabel.formattime, contents = new List<object>(), creationtime = ltfsLabel.formattime, fileuid = "1", name = path, @readonly = false }, highestfileuid = "1", previousgenerationlocation = null, updatetime = ltfsLabel.formattime, version = GALROVEL.FileSystem.Index.version.Item20, volumeuuid = volumeUuid };

            writeLtfsIndex(_ltfsIndex);
            RefreshRemainingByteCount(_dataIndexManagementUnit);


            if (_ltfsIndex is not null)
            {
                // The generation stays "1" for both copies; only previousgenerationlocation
                // changes, pointing at the copy just written in 'b'.
                _ltfsIndex.generationnumber = Convert.ToInt32(_ltfsIndex.generationnumber).ToString();
                _ltfsIndex.previousgenerationlocation = _ltfsIndex.location;
                _ltfsIndex.updatetime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");

            }


            TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(_indexIndexManagementUnit.PartitionName), 0);




            WriteVolumeLabel(volumeIdentifier);
            writeLtfsLabel(_ltfsIndex.volumeuuid, _indexIndexManagementUnit.PartitionName, timeStamp, enableCompression);
            writeLtfsIndex(_ltfsIndex);




            // Mounting the freshly formatted tape runs the normal load path, so the state Format
            // leaves is the same as for any mount.
            LoadFileSystem(path);


            return GetTapeInfo(GetName());






        }

        /// <summary>
        /// stat system call of compilers
        /// which return a file info
        /// we have a lot of discussion about gettiong information
        /// all realted functions can be unified
        /// *validateDirectoryAndFind used to find index file instance of directory.
        ///
        /// </summary>
        /// <param name="path"></param>
        /// <param name="handle"></param>
        /// <returns></returns>
        public object GetRequestFileSystemEntryInfo(string path, long handle = 0)
        {

            var req = GetRequestByHandle(handle);
            if (req is not null && req == _request)
            {

                //clone our data to prevent corruption
                var dir = ((directory)_request.Parent).CloneWithNoContents();
                //we wanna return real file size in F_size
                _request.File.length = _request.FileSize.ToString();
                var fl = (@file)(req.File.CloneWithNoContents());
                // dynamic lets the walk follow Parent links through file and directory nodes alike
                // until one has no parent.
                dynamic result = fl;
                while (result.Parent != null)
                {
                    result = result.Parent;
                }
                result.Parent = (directory)dir;
                return fl;
            }
            else
            {



                var dirOrfile = validateDirectoryAndFind(_ltfsIndex.directory, path, true, out _, out _);

                if (dirOrfile is directory)
                {
                    dirOrfile = ((directory)dirOrfile).CloneWithNoContents();

                    return dirOrfile;
                }
                else
                {
                    dirOrfile = ((@file)dirOrfile).CloneWithNoContents();
                    return dirOrfile;
                }
            }

        }

        public void CancelIo(long handle)
        {
            //do nothing because of this platform is single thread
        }

        /// <summary>
        /// Only one ticket can be out, and it can only be opened when no closed writes are waiting
        /// for SyncIndexes.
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
        /// Releases the ticket whatever value is passed, so a later OpenTicket can succeed again.
        /// </summary>
        public void CloseTicket(string path, long ticket)
        {
            _ticket = 0;
        }

        public ulong GetCapacity(string path)
        {
            // The data partition's maximum-capacity attribute must be present exactly once, or
            // Single throws.
            return (ulong)TapeServerHandle.ReadAttributesValues((byte)_partitionMapper.GetPartitionNumber(_dataIndexManagementUnit.PartitionName)).Single(o => o.AttributeIdentifier == ScsiCommands.ReadWriteAttribute.attributeNames.MaximumCapacityInPartitionInMiBytes).Value;

        }

        public IFileSystemInterface GetParentFileSystem()
        {
            throw new NotSupportedException();
        }

        public int GetCountOfActiveOperation(string path)
        {
            throw new NotSupportedException();
        }

        public string GetAddressInLastFileSystem(string reWritePath)
        {
            return reWritePath;
        }

        /// <summary>
        /// Probes the drive through GetTapeInfo; on failure the loaded index and pending requests
        /// are dropped, so the volume must be mounted again before further use.
        /// </summary>
        public bool IsValid()
        {
            try
            {
                GetTapeInfo(GetName());
                return true;
            }
            catch (Exception)
            {
                _ltfsIndex = null;
                _requests.Clear();
                return false;
            }
        }

        /// <summary>
        /// update index state
        /// </summary>
        public void SyncIndexes()
        {
            if (_requests.Count == 0)
            {
                return;
            }
            try
            {

                // Steps back one block from the data write position and reads it, so the index is
                // appended just after the last file; a 1101 failure is accepted and any other
                // failure throws.
                TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(_dataIndexManagementUnit.LastValidWritingPositionInPartition.PartitionName), _dataIndexManagementUnit.LastValidWritingPositionInPartition.Location - 1);

                byte[] buffer = new byte[_tapeMaxBlockSize];
                if (TapeServerHandle.Read(buffer, _tapeMaxBlockSize, out uint readSize) == false)
                {
                    //what if can cant read it. should examine
                    if (new Win32Exception().NativeErrorCode != 1101)
                    {
                        throw new Exception("Cannot set last valid");
                    }
                }

                _ltfsIndex.updatetime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");

                _ltfsIndex.generationnumber = (Convert.ToInt32(_ltfsIndex.generationnumber) + 1).ToString();


                // previousgenerationlocation is set only when the current index came from the data
                // partition, so a chain of data-partition indexes links each one to the one before
                // it.
                if (_ltfsIndex.location.partition != "a")
                {
                    _ltfsIndex.previousgenerationlocation = _ltfsIndex.location;

                }


                writeLtfsIndex(_ltfsIndex);

                TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out uint part, out ulong lba);
                _dataIndexManagementUnit.LastValidWritingPositionInPartition = new Position() { PartitionName = _partitionMapper.GetPartitionName(part), Location = lba };
                RefreshRemainingByteCount(_dataIndexManagementUnit);
                _requests.Clear();
            }
            catch (Exception)
            {
                // On any failure the in-memory index and the queue are dropped and the error
                // rethrown, so the volume must be mounted again before further use.
                _ltfsIndex = null;
                _requests.Clear();
                throw;
            }


        }

        /// <summary>
        /// Renames or moves a file or directory in the tree and commits the change at once by
        /// writing a new index generation in the data partition. The tape is first put at the data
        /// write position in the same way as OpenFile. The target path must not exist. If the index
        /// write fails, the index fields and tree links are restored before rethrowing.
        /// </summary>
        public object Move(string oldPath, string newPath, bool overwrite, long userState)
        {

            if (_dataIndexManagementUnit.LastValidWritingPositionInPartition == null && _ltfsIndex.location.partition == "a")
            {
                TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(_ltfsIndex.previousgenerationlocation.partition), ulong.Parse(_ltfsIndex.previousgenerationlocation.startblock));

                TapeServerHandle.Space(ScsiCommands.Code.SpaceFileMarks, 1);
                TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out uint part, out ulong lba);
                _dataIndexManagementUnit.LastValidWritingPositionInPartition = new Position() { Location = lba, PartitionName = _partitionMapper.GetPartitionName(part) };
                RefreshRemainingByteCount(_dataIndexManagementUnit);
            }
            TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Lbaid, _partitionMapper.GetPartitionNumber(_dataIndexManagementUnit.LastValidWritingPositionInPartition.PartitionName), _dataIndexManagementUnit.LastValidWritingPositionInPartition.Location - 1);

            byte[] buffer = new byte[_tapeMaxBlockSize];
            if (TapeServerHandle.Read(buffer, _tapeMaxBlockSize, out uint readSize) == false)
            {
                //what if can cant read it. should examine
                if (new Win32Exception().NativeErrorCode != 1101)
                {
                    throw new Exception("Cannot set last valid");
                }
            }

            _currentPositionInDataPartition = (Position)_dataIndexManagementUnit.LastValidWritingPositionInPartition.Clone();

            // The out parent is the directory holding the found entry, which is where the entry is
            // removed from below.
            var f = validateDirectoryAndFind(_ltfsIndex.directory, oldPath, true, out var parent, out var _);



            if (Exists(newPath, true) || Exists(newPath, false))
            {
                throw new Exception("Already exists");
            }





            if (f is not null)
            {
                ((directory)parent).contents.Remove(f);
                // A write-mode lookup builds the target and any missing directories; the new node
                // takes a fresh uid, which the source's uid overwrites below, while highestfileuid
                // keeps the raised value.
                var target = validateDirectoryAndFind(_ltfsIndex.directory, f is directory ? newPath.TrimEnd('/') + '/' : newPath, false, out var parentTarget, out var startOfChain);
                ((directory)parentTarget).contents.Add(startOfChain);

                if (startOfChain is directory)
                {
                    ((directory)startOfChain).Parent = (directory)parentTarget;
                }
                else
                {
                    ((@file)startOfChain).Parent = (directory)parentTarget;
                }


                // A moved directory takes over the source's contents list, and a moved file its
                // extent info, so the data blocks on tape are reused and nothing is copied.
                if (f is directory)
                {
                    ((directory)target).@readonly = ((directory)f).@readonly;
                    ((directory)target).contents = ((directory)f).contents;
                    ((directory)target).accesstime = ((directory)f).accesstime;
                    ((directory)target).backuptime = ((directory)f).backuptime;
                    ((directory)target).changetime = ((directory)f).changetime;
                    ((directory)target).creationtime = ((directory)f).creationtime;
                    ((directory)target).extendedattributes = ((directory)f).extendedattributes;
                    ((directory)target).fileuid = ((directory)f).fileuid;
                    ((directory)target).modifytime = ((directory)f).modifytime;
                }
                else
                {
                    ((@file)target).@readonly = ((@file)f).@readonly;
                    ((@file)target).extentinfo = ((@file)f).extentinfo;
                    ((@file)target).accesstime = ((@file)f).accesstime;
                    ((@file)target).backuptime = ((@file)f).backuptime;
                    ((@file)target).changetime = ((@file)f).changetime;
                    ((@file)target).creationtime = ((@file)f).creationtime;
                    ((@file)target).extendedattributes = ((@file)f).extendedattributes;
                    ((@file)target).fileuid = ((@file)f).fileuid;
                    ((@file)target).modifytime = ((@file)f).modifytime;
                    ((@file)target).length = ((@file)f).length;

                }








                // The fields that writeLtfsIndex and this method change are saved so a failed
                // write can put them back.
                var pastgenerationnumber = _ltfsIndex.generationnumber;
                var pastpreviousgenerationlocation = _ltfsIndex.previousgenerationlocation;
                var pastupdatetime = _ltfsIndex.updatetime;
                var pastLocation = _ltfsIndex.location;


                _ltfsIndex.updatetime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                _ltfsIndex.generationnumber = (Convert.ToInt32(_ltfsIndex.generationnumber) + 1).ToString();

                bool indexInDataPartition = _ltfsIndex.location.partition == "a" ? false : true;

                if (indexInDataPartition)
                {
                    _ltfsIndex.previousgenerationlocation = _ltfsIndex.location;
                }


                try
                {
                    writeLtfsIndex(_ltfsIndex);
                }
                catch (Exception)
                {
                    // Restores the index fields and puts the source back in its parent, so a
                    // failed move leaves the tree as it was; the restored location undoes the one
                    // writeLtfsIndex set.
                    _ltfsIndex.generationnumber = pastgenerationnumber;
                    _ltfsIndex.previousgenerationlocation = pastpreviousgenerationlocation;
                    _ltfsIndex.updatetime = pastupdatetime;
                    _ltfsIndex.location = pastLocation;

                    ((directory)parentTarget).contents.Remove(startOfChain);
                    ((directory)parent).contents.Add(f);
                    throw;
                }


                
                // As in SyncIndexes, the position after the new index becomes the next data write
                // position.
                TapeServerHandle.GetTapePosition(PositionType.HardwareCurrentPosition, out uint x, out ulong y);
                _dataIndexManagementUnit.LastValidWritingPositionInPartition = new Position() { Location = y, PartitionName = _partitionMapper.GetPartitionName(x) };
                RefreshRemainingByteCount(_dataIndexManagementUnit);



                return GetRequestFileSystemEntryInfo(newPath);



            }
            else
            {
                throw new FileNotFoundException();
            }


        }

        /// <summary>
        /// Drops the index and tape references without unloading or writing anything, so UnMount
        /// must run first if partition 'a' needs the latest index.
        /// </summary>
        public void Dispose()
        {
            _ltfsIndex = null;
            _tapeServer = null;
        }

        /// <summary>
        /// describe in above
        /// </summary>
        /// <param name="position">this variable assign to block number of other partition*</param>
        /// <returns>
        /// true if other block and coherency block have same generation number
        /// *data and index partition have same indexes when finished. but not in the middle progress
        /// </returns>
        private bool CheckVolumeCoherency(out ulong position)
        {
            position = 0;
            TapeServerHandle.ReadPartitionsListAttribute(out var partition, out var count);
            if (count != 2)
            {
                // Any layout other than two partitions is reported as incoherent instead of
                // failing here; LoadFileSystem has already rejected it.
                return false;
            }


            byte[] parts = new byte[count];
            for (int i = 0; i < count; i++)
            {
                // Partition numbers are taken consecutively from the first reported one, so index
                // 0 of each list below is the first partition and index 1 the second.
                parts[i] = (byte)(partition++);
            }

            List<ScsiCommands.MamAttribute> names = parts.Select(p => TapeServerHandle.ReadAttributesValues(p).SingleOrDefault(o => o.AttributeIdentifier == ScsiCommands.ReadWriteAttribute.attributeNames.VolumeChangeReference)).ToList();
            List<ScsiCommands.MamAttribute> VCRs = parts.Select(p => TapeServerHandle.ReadAttributesValues(p).SingleOrDefault(o => (int)o.AttributeIdentifier == 0x80C)).ToList();



            // A partition without a coherency attribute makes the volume incoherent, which sends
            // LoadFileSystem to read the data partition too.
            if (VCRs.Any(o => o == null))
            {
                return false;
            }
            var vor1 = new ScsiCommands.VolumeCoherencyInformation((byte[])VCRs[0].Value);
            var vor2 = new ScsiCommands.VolumeCoherencyInformation((byte[])VCRs[1].Value);


            byte[] name1 = new byte[8];
            ((byte[])names[0].Value).CopyTo(name1, 4);

            byte[] name2 = new byte[8];
            ((byte[])names[1].Value).CopyTo(name2, 4);

            // A VCR that no longer matches its partition's change reference, or a first partition
            // behind the second in generation, counts as incoherent.
            if (!name1.SequenceEqual(vor1.VCR) || !name2.SequenceEqual(vor2.VCR) || vor1.VolumeCoherencyCount_generationNumber < vor2.VolumeCoherencyCount_generationNumber)
            {
                return false;
            }


            position = vor1.VolumeCoherencySetIdentifier_blockNumber;



            return true;
        }

        /// <summary>
        /// instance type of our index file is what n like.
        /// we wrote a function to find the start node of one specific relative path
        /// so this function return a type of directory or file
        /// that contain start of node of path we commanded
        /// </summary>
        /// <param name="start">node that we wanna start to find our path from</param>
        /// <param name="path">path that we wanna find</param>
        /// <param name="readtruewritefalse">
        /// whether we wanna read from path or
        /// wanna create new entities for create new file
        /// </param>
        /// <param name="parent">
        /// if it is in create mode return top node of path 
        /// because of startOfChain can be file and we cant append another file in it
        /// unless this case we wanna specify last directory of node create case
        /// is that new directory or file in FS
        /// </param>
        /// <param name="startOfChain">
        /// 
        /// admit you anded node of one specific path in index file
        /// you find it with this fucntion but if you anded it no, you got null
        /// to create new directory you must find your index file that anded 
        /// your destination path but it have absolutly to remain.
        /// so if you find a node of path this is due to do task createArea: 
        /// we must allocate all nodes from root to your destination 
        /// but not from start we should end this function at non element directory node
        /// and allocate xml element type for node not exist then the rout is completed.
        /// and startofchain is instance of what you wanna create no of path after anded node!!!
        /// if you find whole node of the path this is nonesence. according to you aint pass
        /// readtruewritefalse argument unless this is the ness have been.
        /// the startOfChain For what? We wanna Create something.this wanna be instance of element
        /// we wanna create. if create is fucked up in any path simply clean it!!!
        /// it use as timeplate of creating elements where directory cant be answers
        /// adding new file or directory.
        /// </param>
        /// <returns></returns>
        private object validateDirectoryAndFind(object start, string path, bool readtruewritefalse, out object parent, out object startOfChain)
        {

            var splittedPath = path.Split('/');

            object currentDir = start;
            parent = start;

            bool first = true;
            startOfChain = null;
            for (int i = 0; i < splittedPath.Length; i++)
            {

                if (currentDir is directory)
                {
                    // Reaching the last segment while on a directory returns that directory, which
                    // is how a trailing '/' resolves to the directory before it.
                    if (i == splittedPath.Length - 1)
                    {
                        return currentDir;
                    }
                    //detail:
                    //sample: root/newpath/
                    //in last step(next=""), we dont wanna create any thing, only return pwd!!
                    var prvius = currentDir;

                    currentDir = ((directory)currentDir).contents.Where(o =>
                    {
                        if (o is @file)
                        {
                            if (((@file)o).name == splittedPath[i + 1])
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else if (o is directory)
                        {
                            if (((directory)o).name == splittedPath[i + 1])
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        return false;
                    }).SingleOrDefault();


                    if (currentDir == null)
                    {
                        currentDir = prvius;
                        // Read mode treats a missing segment followed only by "" as a match on the
                        // directory already reached; any other missing segment gives null.
                        if (readtruewritefalse)
                        {
                            //why we add "" to las of directory!? read more!!
                            if (splittedPath[i + 1] != "")
                            {
                                return null;
                            }
                        }
                        else
                        {
                            // Only the first missing segment sets parent and becomes startOfChain,
                            // unattached; later new nodes hang under it, so the caller attaches
                            // the whole chain with one Add.
                            if (first)
                            {
                                parent = prvius;
                            }


                            //why we add "" to las of directory!? read more!!
                            if (splittedPath[i + 1] != "")
                            {
                                if (i + 1 == splittedPath.Length - 1)
                                {
                                    if (first)
                                    {
                                        startOfChain = new @file();
                                        currentDir = startOfChain;
                                        ((@file)currentDir).name = splittedPath[i + 1];
                                        ((@file)currentDir).length = "0";
                                        ((@file)currentDir).fileuid = (ulong.Parse(_ltfsIndex.highestfileuid) + 1).ToString();
                                        _ltfsIndex.highestfileuid = ((@file)currentDir).fileuid;
                                    }
                                    else
                                    {
                                        var x = new @file();
                                        x.length = "0";
                                        x.Parent = (directory)prvius;
                                        ((directory)prvius).contents.Add(x);
                                        currentDir = x;
                                        x.name = splittedPath[i + 1];
                                        x.fileuid = (ulong.Parse(_ltfsIndex.highestfileuid) + 1).ToString();
                                        _ltfsIndex.highestfileuid = x.fileuid;
                                    }

                                }
                                else
                                {
                                    if (first)
                                    {
                                        var timeStamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                                        currentDir = new directory();
                                        ((directory)currentDir).@readonly = false;
                                        ((directory)currentDir).modifytime = timeStamp;
                                        ((directory)currentDir).extendedattributes = new extendedattributes();
                                        ((directory)currentDir).extendedattributes.xattr = new extendedattributesXattr[] { };
                                        ((directory)currentDir).creationtime = timeStamp;
                                        ((directory)currentDir).contents = new List<object>();
                                        ((directory)currentDir).changetime = timeStamp;
                                        ((directory)currentDir).backuptime = timeStamp;
                                        ((directory)currentDir).accesstime = timeStamp;
                                        ((directory)currentDir).contents = new List<object>();
                                        ((directory)currentDir).name = splittedPath[i + 1];
                                        ((directory)currentDir).fileuid = (ulong.Parse(_ltfsIndex.highestfileuid) + 1).ToString();
                                        _ltfsIndex.highestfileuid = ((directory)currentDir).fileuid;
                                        startOfChain = currentDir;

                                    }
                                    else
                                    {
                                        var x = new directory();
                                        
                                        var timeStamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                                        x.@readonly = false;
                                        x.modifytime = timeStamp;
                                        x.extendedattributes = new extendedattributes();
                                        x.extendedattributes.xattr = new extendedattributesXattr[] { };
                                        x.creationtime = timeStamp;
                                        x.contents = new List<object>();
                                        x.changetime = timeStamp;
                                        x.backuptime = timeStamp;
                                        x.accesstime = timeStamp;
                                        x.contents = new List<object>();
                                        x.name = splittedPath[i + 1];
                                        x.fileuid = (ulong.Parse(_ltfsIndex.highestfileuid) + 1).ToString();
                                        _ltfsIndex.highestfileuid = x.fileuid;
                                        x.Parent = (directory)currentDir;

                                        ((directory)currentDir).contents.Add(x);
                                        currentDir = x;


                                    }
                                }
                            }
                            else
                            {
                                //collect inevitable memory
                                if (first)
                                {
                                    var timeStamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                                    currentDir = new directory();
                                    ((directory)currentDir).@readonly = false;
                                    ((directory)currentDir).modifytime = timeStamp;
                                    ((directory)currentDir).extendedattributes = new extendedattributes();
                                    ((directory)currentDir).extendedattributes.xattr = new extendedattributesXattr[] { };
                                    ((directory)currentDir).creationtime = timeStamp;
                                    ((directory)currentDir).contents = new List<object>();
                                    ((directory)currentDir).changetime = timeStamp;
                                    ((directory)currentDir).backuptime = timeStamp;
                                    ((directory)currentDir).accesstime = timeStamp;
                                    ((directory)currentDir).contents = new List<object>();
                                    ((directory)currentDir).name = splittedPath[i + 1];
                                    ((directory)currentDir).fileuid = (ulong.Parse(_ltfsIndex.highestfileuid) + 1).ToString();
                                    _ltfsIndex.highestfileuid = ((directory)currentDir).fileuid;
                                    startOfChain = currentDir;
                                }
                                else if (i + 1 != splittedPath.Length - 1)
                                {
                                    // In write mode, an empty segment after the chain has begun
                                    // and before the last position gives null, so a path like
                                    // "vol/a//b" fails.
                                    return null;
                                }
                            }


                        }
                        first = false;

                    }
                    else
                    {
                        // A found segment makes its containing directory the parent, so when the
                        // whole path exists parent is the directory holding the final node.
                        parent = prvius;

                    }


                }
                else if (currentDir is @file)
                {
                    // A file can only be the final segment under its own name; a file in the
                    // middle of a path gives null.
                    if (splittedPath[i] != ((@file)currentDir).name || i != splittedPath.Length - 1)
                    {
                        return null;
                    }
                }
            }
            return currentDir;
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
