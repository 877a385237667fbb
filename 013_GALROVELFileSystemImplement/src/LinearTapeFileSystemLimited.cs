/*
 * Presents a single-partition tape as a file tree in an LTFS-style layout: an 80-byte volume label
 * at block 0, a filemark, an XML label, a filemark, then file data and XML index generations, each
 * index enclosed in filemarks. Mount or Format must run first, filling the partition mapper, block
 * sizes and the in-memory index tree that lookups, opens and moves use. A write is OpenFile, Write
 * calls and Close: data is appended at _lastValidWritingPositionInDataPartition, the entry joins
 * the tree on Close, and it reaches tape only when SyncIndexes or Move writes a new index. Each
 * OpenFile replaces the one request held in _request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using GALROVEL.FileSystem;
using GALROVEL.FileSystem.Label;
using GALROVEL.FileSystem.Index;
using System.ComponentModel;
using System.Runtime.InteropServices;
using HSMMetaData;
using TapeServer;
using System.Xml.Serialization;
using System.Xml;
using TapeServer.ScsiCommands;
using System.Security.AccessControl;
using GALROVEL.FileSystem;

namespace GALROVEL.FileSystemImplement
{
    /// <summary>
    /// Keeps all tape state in instance fields, so one instance serves one drive and one open file
    /// at a time; Read, Write and Close act on _request rather than on the object behind the handle
    /// they receive.
    /// </summary>
    class LinearTapeFileSystemLimited : IFileSystemInterface, IDisposable
    {
        readonly string _baseAddress;
        readonly IFileSystemInterface _parent;
        readonly IFileSystemCallBacks _fileSystemCallBacks;
        /// <summary>
        /// When true, the label records _minBlockSize as the block size; when false it records the
        /// drive maximum, and LoadFileSystem also raises _minBlockSize to that maximum, so writes
        /// and first reads use it.
        /// </summary>
        readonly bool _writeByMinOrMax;

        /// <summary>
        /// The only open request. OpenFile replaces it and Close sets it back to null; Read, Write
        /// and Close use this field, not the handle they are given.
        /// </summary>
        Request _request = null;
        /// <summary>
        /// Write requests closed since the last index was written. SyncIndexes does nothing while
        /// it is empty and clears it after a successful index write; OpenTicket refuses while it is
        /// non-empty.
        /// </summary>
        List<Request> _requests = new List<Request>();
        /// <summary>
        /// Built from the drive's active partition number; converts between the drive's partition
        /// numbers and the partition names kept in the label and index, such as "a".
        /// </summary>
        PartitionMapper _partitionMapper = null;
        /// <summary>
        /// Append point: the block position just past the last object kept on tape, either the
        /// closing filemark of the newest index or the last block of the last closed file.
        /// OpenFile, SyncIndexes and Move return the drive here before writing.
        /// </summary>
        Position _lastValidWritingPositionInDataPartition = null;
        /// <summary>
        /// Block position of the open request, advanced by one for each block in Read and Write;
        /// Read seeks back to it before retrying a failed block.
        /// </summary>
        Position _currentPositionInDataPartition = null;

        /// <summary>
        /// In-memory index tree and the source for every path lookup. Null until a load or format,
        /// and set back to null when IsValid or SyncIndexes fails.
        /// </summary>
        ltfsindex _ltfsIndex = null;
        ltfslabel _ltfsLabel = null;
        VolumeLabel _vl = null;
        /// <summary>
        /// Drive-reported remaining capacity, refreshed only after loading or writing an index, so
        /// it does not fall while file data is being written.
        /// </summary>
        ulong _remainingBytesCount = 0;
        /// <summary>
        /// Largest block the drive accepts, read during load and format; buffers for label and
        /// probe reads take this size.
        /// </summary>
        uint _tapeMaxBlockSize = 0;
        /// <summary>
        /// Block size for writes and for the first read attempt; 65536 unless LoadFileSystem
        /// replaces it with the drive maximum.
        /// </summary>
        uint _minBlockSize = 65536;
        TapeServerLTO34 _tapeServer = null;
        /// <summary>
        /// 0 while no ticket is out, 1 while one is; see OpenTicket.
        /// </summary>
        private long _ticket = 0;
        private TapeServerLTO34 TapeServerHandle
        {
            get
            {
                return _tapeServer;
            }
        }
        /// <summary>
        /// Only stores its arguments and touches no tape; Mount, LoadFileSystem or Format must run
        /// before any member that reads _ltfsIndex or _partitionMapper.
        /// </summary>
        public LinearTapeFileSystemLimited(TapeServerLTO34 tapeServer, string baseAddress, IFileSystemInterface parent, IFileSystemCallBacks fileSystemCallBacks, bool writeByMinOrMax)
        {
            _tapeServer = tapeServer;
            _baseAddress = baseAddress;
            _parent = parent;
            _fileSystemCallBacks = fileSystemCallBacks;
            _writeByMinOrMax = writeByMinOrMax;
        }

        /// <summary>
        /// Brings a loaded cartridge to a usable state: sets media parameters and block sizes,
        /// checks that the tape has exactly one partition, then reads the volume label, the XML
        /// label and the newest readable index in that order, because each step starts from where
        /// the previous one left the drive. name is handed on to the index reader.
        /// </summary>
        public void LoadFileSystem(string name)
        {
            TapeServerHandle.PrepareTape(PrepareTapeOperation.LoadThreadReverseScreen, Immediate: false);
            TapeServerHandle.PrepareTape(PrepareTapeOperation.LoadThreadReverseScreen, Immediate: false);
            _tapeMaxBlockSize = TapeServerHandle.getTapeMaxBlockSize();
            TapeSetMediaParameters TapeSetMediaParameters = new TapeSetMediaParameters
            {
                BlockSize = 0
            };
            TapeServerHandle.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Standard, TapeSetMediaParameters);

            // With _writeByMinOrMax false, the index search and file reads below start with the
            // drive's maximum block size instead of 65536.
            if (!_writeByMinOrMax)
            {
                _minBlockSize = GetMaxBlockSize();
            }

            int activePartitionNumber = 1;
            int numPartitions = 0;

            TapeServerHandle.ReadPartitionsListAttribute(out activePartitionNumber, out numPartitions);

            // Only active partition 0 or 1 is accepted; both build the mapper the same way, and
            // any other value is rejected before more of the tape is read.
            if (activePartitionNumber == 0)
            {
                _partitionMapper = new PartitionMapper((uint)activePartitionNumber);
            }
            else if (activePartitionNumber == 1)
            {
                _partitionMapper = new PartitionMapper((uint)activePartitionNumber);
            }
            else
            {
                throw new NotSupportedException();
            }

            // Any partition count other than one fails here, since labels, data and indexes all
            // live in one partition.
            if (numPartitions != 1)
            {
                throw new Exception("Not ltfs limit");
            }

            // loadVolumeLabel needs _partitionMapper and _tapeMaxBlockSize from above and leaves
            // the drive after block 0, where loadLtfsLabel begins by spacing over a filemark.
            loadVolumeLabel();
            loadLtfsLabel();

            LoadLtfsIndex(name);
        }

        /// <summary>
        /// Serializes path as an XML string into memory and discards the result; any exception
        /// during serialization becomes a generic "problem in file name" exception. OpenFile runs
        /// it before a write because the name will be stored in the XML index.
        /// </summary>
        private void checkSerializabilty(string path)
        {
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    XmlSerializer serObj = new XmlSerializer(typeof(string));
                    serObj.Serialize(stream, path);
                }
            }
            catch (Exception e)
            {
                throw new Exception("problem in file name");
            }
        }

        /// <summary>
        /// Asks the drive each time; the value is not cached here.
        /// </summary>
        private uint GetMaxBlockSize()
        {
            return TapeServerHandle.getTapeMaxBlockSize();
        }

        /// <summary>
        /// Finds the end of recorded data, then walks backward across filemarks, trying to
        /// deserialize each region as an index until one succeeds; the drive position after that
        /// read becomes the append point. The generation number kept in the ApplicationVersion
        /// attribute is then checked against the loaded index, and remaining capacity is refreshed.
        /// </summary>
        private void LoadLtfsIndex(string name)
        {
            //-- go to end check for  at least one filemark
            //-- before last one is the last readable index
            //-- try to read each one by this criteria
            //--
            uint positionPartition = 0;
            ulong positionLocation = 0;

            // The position after the label is saved so the fallback below can restart from it.
            TapeServerHandle.GetTapePosition(PositionType.TapePosition, out positionPartition, out positionLocation);
            try
            {
                // Fast path: one space to end of data. If the drive rejects it, the fallback below
                // finds the end step by step.
                TapeServerHandle.Space(ScsiCommands.Code.SpaceToEndOfTapeForward, 0);
            }
            catch (Exception e)
            {
                // Fallback: reload and return to the saved position, then jump forward 1,000,000
                // blocks at a time until a locate fails, and go back to the last position that
                // worked. Starting at block 5 with data ending near 2,500,000, the jumps reach
                // 1,000,005 and 2,000,005, the jump to 3,000,005 fails, and the drive returns to
                // 2,000,005.
                TapeServerHandle.PrepareTape(PrepareTapeOperation.LoadThreadReverseScreen, Immediate: false);
                TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Block, positionPartition, positionLocation, Immediate: false);
                do
                {
                    try
                    {
                        TapeServerHandle.GetTapePosition(PositionType.TapePosition, out positionPartition, out positionLocation);
                        TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Block, positionPartition, positionLocation + 1000000, Immediate: false);
                    }
                    catch (Exception ee)
                    {
                        TapeServerHandle.PrepareTape(PrepareTapeOperation.LoadThreadReverseScreen, Immediate: false);
                        TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Block, positionPartition, positionLocation, Immediate: false);
                        break;
                    }
                }
                while (true);

                // Then read block by block to the end: a more-data error (234) switches to
                // maximum-size reads, and code 1104 or 23 ends the walk. Successful reads and
                // other failures just go on to the next read.
                byte[] buffer = new byte[_tapeMaxBlockSize];
                uint blockSizeToRead = _minBlockSize;
                do
                {
                    uint tmp;
                    if (!TapeServerHandle.Read(buffer, blockSizeToRead, out tmp))
                    {
                        // The parameterless Win32Exception takes the last Win32 error, so it has
                        // to be built right after the failing tape call.
                        Win32Exception innerException = new Win32Exception();
                        if (innerException.NativeErrorCode == 234)
                        {
                            blockSizeToRead = _tapeMaxBlockSize;
                        }
                        if ((innerException.NativeErrorCode == 1104) || (innerException.NativeErrorCode == 23))
                        {
                            break;
                        }
                    }
                }
                while (true);

                TapeServerHandle.GetTapePosition(PositionType.TapePosition, out positionPartition, out positionLocation);
            }


            // Backward search. Each pass spaces back two filemarks and forward one, landing on the
            // first block after the filemark that opens the previous region. With an index between
            // filemarks at blocks 10 and 13 and the drive at end of data, -2 stops just before
            // block 10 and +1 lands on block 11, the index's first block.
            XmlSerializer serializer = new XmlSerializer(typeof(ltfsindex));
            ulong currentWorkingLocation = 0;
            do
            {
                TapeServerHandle.Space(ScsiCommands.Code.Filemarks, -2);
                TapeServerHandle.Space(ScsiCommands.Code.Filemarks, 1);

                uint partitionOfIndex = 0;
                ulong locationOfIndex = 0;
                TapeServerHandle.GetTapePosition(PositionType.TapePosition, out partitionOfIndex, out locationOfIndex);
                    
                // Landing where the previous pass did would retry the same region forever, so one
                // more filemark is spaced back and the pass restarts. currentWorkingLocation
                // starts at 0, so the first pass always goes on unless it lands on block 0.
                if (currentWorkingLocation == locationOfIndex)
                {
                    currentWorkingLocation = locationOfIndex;
                    TapeServerHandle.Space(ScsiCommands.Code.Filemarks, -1);
                    continue;
                }
                else
                {
                    currentWorkingLocation = locationOfIndex;
                }

                // The serializer pulls bytes from the tape through this stream, starting at the
                // found block in its named partition.
                StreamForXmlSerializer stream = new StreamForXmlSerializer(name, TapeServerHandle, _partitionMapper, new Position() { Location = locationOfIndex, PartitionName = _partitionMapper.GetPartitionName(partitionOfIndex) });

                try
                {
                    // Success ends the search with _ltfsIndex set; any failure leaves _ltfsIndex
                    // as it was and tries an earlier region.
                    _ltfsIndex = ((ltfsindex)serializer.Deserialize(stream));
                }
                catch (Exception ex)
                {
                    // An ExceptionHardReset anywhere in the inner-exception chain stops the search
                    // and is rethrown; any other failure means this region did not deserialize as
                    // an index.
                    for (Exception iex = ex; iex != null; iex = iex.InnerException)
                    {
                        if (iex is ExceptionHardReset)
                        {
                            throw iex;
                        }
                    }

                    // When the stream reports reaching its end, one filemark is spaced back before
                    // the next pass; otherwise the next pass starts from wherever the failed read
                    // left the drive.
                    if (stream.ReachToEnd)
                    {
                        TapeServerHandle.Space(ScsiCommands.Code.Filemarks, -1);
                    }
                        
                    continue;

                }
                break;
            }
            while (true);

            // Called once on the freshly deserialized tree, before any lookup or edit uses it.
            _ltfsIndex.ReinitParents();

            uint positionPartition2 = 0;
            ulong positionLocation2 = 0;

            // The drive now sits just past what the successful read consumed; that spot is where
            // new file data will be appended.
            TapeServerHandle.GetTapePosition(PositionType.TapePosition, out positionPartition2, out positionLocation2);
            _lastValidWritingPositionInDataPartition = new Position() { Location = positionLocation2, PartitionName = _partitionMapper.GetPartitionName(positionPartition2) };

            // writeLtfsIndex stores each index's generation number, space-padded, in the
            // ApplicationVersion attribute. A value above the loaded index's generation shows the
            // loaded index is older than the last one recorded, so loading stops: attribute "7"
            // with loaded generation "6" throws. SingleOrDefault throws if the attribute appears
            // twice.
            var element = TapeServerHandle.ReadAttributesValues(((byte)positionPartition2)).SingleOrDefault(attribute => (attribute.AttributeIdentifier) == ReadWriteAttribute.attributeNames.ApplicationVersion);

            if (element != null && !string.IsNullOrEmpty(element.Value.ToString().Trim()))
            {
                if (int.Parse(element.Value.ToString().Trim()) > int.Parse(_ltfsIndex.generationnumber))
                {
                    throw new Exception("coherency error");
                }
            }

            refreshRemainingByteCount(1);
        }

        /// <summary>
        /// Copies the drive's Remaining value into _remainingBytesCount.
        /// </summary>
        private void refreshRemainingByteCount(int situationOffset)
        {
            GetTapeMediaParameters GetTapeMediaParameters = new GetTapeMediaParameters();
            TapeServerHandle.GetTapeParameters(SetAndGetTapeParametersOperationTypes.Standard, ref GetTapeMediaParameters);
            _remainingBytesCount = (ulong)GetTapeMediaParameters.Remaining;
        }
        /// <summary>
        /// Writes, from the drive's position just after the volume label, a filemark, the XML label
        /// as one block, and a closing filemark. Drive compression is set first from
        /// enableCompression, and the same flag is stored in the label so loadLtfsLabel can restore
        /// it on later mounts.
        /// </summary>
        private void writeLtfsLabel(string volumeUuid, bool enableCompression)
        {
            if (enableCompression)
            {
                TapeSetDriveParameters TapeSetDriveParameters = new TapeSetDriveParameters();
                TapeSetDriveParameters.Compression = 0x01;
                TapeServerHandle.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Drive, TapeSetDriveParameters);
            }
            else
            {
                TapeSetDriveParameters TapeSetDriveParameters = new TapeSetDriveParameters();
                TapeSetDriveParameters.Compression = 0x00;
                TapeServerHandle.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Drive, TapeSetDriveParameters);
            }

            TapeServerHandle.WriteTapemark(TapemarkType.Filemarks); //we dont have index and data sets being filled yet

            uint written = 0;

            //Write LTFS label    
            _ltfsLabel = new ltfslabel();
            XmlSerializer serializer = new XmlSerializer(typeof(ltfslabel));





            //ltfslabel//
            _ltfsLabel.blocksize = ((_writeByMinOrMax) ? _minBlockSize : _tapeMaxBlockSize).ToString();
            _ltfsLabel.compression = enableCompression;
            _ltfsLabel.creator = "GALROVEL LTFSV200Limited 1.0.0 - .Net - GALROVEL.FileSystemImplement.dll";

            // Custom format: seven fractional-second digits followed by a literal "00" and a
            // literal "Z", giving nine fraction digits. Every time stamp in this class uses the
            // same pattern.
            _ltfsLabel.formattime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");

            ltfslabelLocation lll = new ltfslabelLocation();
            // The label names partition "a" for its own location and for the index, and "b" for
            // data.
            lll.partition = "a";
            _ltfsLabel.location = lll;

            ltfslabelPartitions lp = new ltfslabelPartitions();
            lp.index = "a";
            lp.data = "b";
            _ltfsLabel.partitions = lp;
            _ltfsLabel.version = GALROVEL.FileSystem.Label.version.Item20_0_0;
            _ltfsLabel.volumeuuid = volumeUuid;
            //ltfslabel//
            MemoryStream m = new MemoryStream();
            // The writer below omits its own declaration, so a byte order mark and a UTF-8
            // declaration are put into the stream by hand first.
            string s = "\uFEFF<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            byte[] bs = System.Text.Encoding.UTF8.GetBytes(s);
            m.Write(bs, 0, bs.Count());

            XmlWriter w = XmlWriter.Create(m, new XmlWriterSettings
            {
                OmitXmlDeclaration = true,
                Encoding = Encoding.UTF8,
            });
            serializer.Serialize(w, _ltfsLabel);

            // The whole serialized label goes out as a single block.
            TapeServerHandle.Write(m.ToArray(), (uint)m.Length, ref written);

            TapeServerHandle.WriteTapemark(TapemarkType.Filemarks); //we dont have index and data sets being filled yet
        }

        /// <summary>
        /// Appends a filemark, the serialized _ltfsIndex and a closing filemark at the drive's
        /// current position, after recording that the index starts at the block following the
        /// opening filemark. It then calls EraseTape at the position after the closing filemark and
        /// saves the generation number to the ApplicationVersion attribute, which LoadLtfsIndex
        /// compares against. Callers must put the drive at the append point first.
        /// </summary>
        private void writeLtfsIndex()
        {
            TapeServerHandle.WriteTapemark(TapemarkType.Filemarks);

            uint currentPartition = 0;
            ulong currentPosition = 0;

            TapeServerHandle.GetTapePosition(PositionType.TapePosition, out currentPartition, out currentPosition);

            // location is set before serializing, so the stored index names its own start block.
            _ltfsIndex.location = new tapeposition();
            _ltfsIndex.location.startblock = currentPosition.ToString();
            _ltfsIndex.location.partition = _partitionMapper.GetPartitionName(currentPartition);

            uint written = 0;

            MemoryStream m = new MemoryStream();
            XmlSerializer serializer = new XmlSerializer(typeof(ltfsindex));

            string s = "\uFEFF<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            byte[] bs = System.Text.Encoding.UTF8.GetBytes(s);
            m.Write(bs, 0, bs.Count());

            XmlWriter w = XmlWriter.Create(m, new XmlWriterSettings
            {
                OmitXmlDeclaration = true,
                Encoding = Encoding.UTF8,
            });
            serializer.Serialize(w, _ltfsIndex);

            // Splits the serialized index into blocks of _minBlockSize, with the rest in the last
            // block. A 150,000-byte index with 65,536-byte blocks goes out as 65,536, 65,536 and
            // 18,928 bytes; exactly 65,536 remaining bytes take the else branch with the same
            // result.
            uint bufferSize = _minBlockSize;
            byte[] buffer = new byte[bufferSize];
            m.Position = 0;
            uint sum = 0;
            while (((ulong)sum) < (ulong)m.Length)
            {
                if (m.Length - m.Position > bufferSize)
                {
                    int writeBufferSize = m.Read(buffer, 0, (int)bufferSize);
                    TapeServerHandle.Write(buffer, (uint)writeBufferSize, ref written);
                    sum += written;
                }
                else
                {
                    int writeBufferSize = m.Read(buffer, 0, (int)(m.Length - m.Position));
                    TapeServerHandle.Write(buffer, (uint)writeBufferSize, ref written);
                    sum += written;
                }
            }

            TapeServerHandle.WriteTapemark(TapemarkType.Filemarks);

            TapeServerHandle.EraseTape(EraseType.EraseAsSoonAsPossible);

            MamAttribute attribute = new MamAttribute
            {
                AttributeIdentifier = ReadWriteAttribute.attributeNames.ApplicationVersion,
                MamAttributeFormat = MamAttributeFormat.ASCII,
                ReadOnly = false
            };

            // The attribute value is 16 ASCII bytes: the generation number copied over 16 spaces,
            // so "12" is stored as '1', '2' and 14 spaces. A generation number longer than 16
            // characters makes CopyTo throw.
            byte[] newData = Encoding.ASCII.GetBytes(_ltfsIndex.generationnumber);
            byte[] AddedData = Encoding.ASCII.GetBytes("                ");

            newData.CopyTo(AddedData, 0);
            attribute.SetData(AddedData);
            TapeServerHandle.SaveAttributeValue((byte)currentPartition, attribute);
        }
        /// <summary>
        /// Writes the 80-byte volume label holding volumeIdentifier as one block at the drive's
        /// current position; formatDrive calls it at block 0.
        /// </summary>
        private void writeVolumeLabel(byte[] volumeIdentifier)
        {
            uint written = 0;
            _vl = new VolumeLabel();
            _vl.VolumeIdentifier = volumeIdentifier;
            TapeServerHandle.Write(_vl.getBytes(), 80, ref written);
        }
        /// <summary>
        /// Spaces over the filemark after the volume label, reads maximum-size blocks into memory
        /// until the next filemark, deserializes them as the label, and sets drive compression from
        /// it.
        /// </summary>
        private void loadLtfsLabel()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ltfslabel));
            byte[] buffer = new byte[_tapeMaxBlockSize];
            MemoryStream dataStream = new MemoryStream();

            TapeServerHandle.Space(ScsiCommands.Code.Filemarks, 1);


            uint positionPartition = 0;
            ulong positionBlock = 0;
            TapeServerHandle.GetTapePosition(PositionType.TapePosition, out positionPartition, out positionBlock);

            uint toRead = 0;
            ulong currentBlockLocationToRead = positionBlock;
            do
            {
                try
                {
                    // Each block gets up to six read attempts: after a failure other than filemark
                    // (1101) or more data (234), the drive is set back to the same block in
                    // partition "a" and the read is retried, and the sixth such failure is thrown.
                    // The counter restarts for every block.
                    int win32exceptioncounter = 0;
                    do
                    {
                        if (TapeServerHandle.Read(buffer, (uint)buffer.Length, out toRead))
                        {
                            break;
                        }

                        Win32Exception innerException = new Win32Exception();
                        if ((innerException.NativeErrorCode == 1101) || (innerException.NativeErrorCode == 234))     // file mark   // more data
                        {
                            throw innerException;
                        }
                        else
                        {
                            win32exceptioncounter++;
                            if (win32exceptioncounter > 5)//some drives gave this exception but continue success, the count 0 we give to drives for this problem to resolve
                            {
                                throw innerException;
                            }
                        }
                        TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Block, _partitionMapper.GetPartitionNumber("a"), currentBlockLocationToRead);
                    }
                    while (true);

                    currentBlockLocationToRead++;
                    dataStream.Write(buffer, 0, (int)toRead);
                }
                catch (Win32Exception e)
                {
                    // Only a filemark ends the label normally; a more-data error or exhausted
                    // retries become "Cant load ltfs label".
                    if (e.NativeErrorCode != 1101)     // file mark
                    {
                        throw new Exception("Cant load ltfs label");
                    }
                    break;
                }
            }
            while (true);

            // Rewinds the memory stream so the serializer starts at the first collected byte.
            dataStream.Position = 0;
            _ltfsLabel = (ltfslabel)serializer.Deserialize(dataStream);

            if (_ltfsLabel.compression)
            {
                TapeSetDriveParameters TapeSetDriveParameters = new TapeSetDriveParameters();
                TapeSetDriveParameters.Compression = 0x01;
                TapeServerHandle.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Drive, TapeSetDriveParameters);
            }
            else
            {
                TapeSetDriveParameters TapeSetDriveParameters = new TapeSetDriveParameters();
                TapeSetDriveParameters.Compression = 0x00;
                TapeServerHandle.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Drive, TapeSetDriveParameters);
            }
        }
        /// <summary>
        /// Reads block 0 of partition "a" with a maximum-size request and requires it to be exactly
        /// 80 bytes, then parses it into _vl. A failing read is retried from block 0 and the
        /// eleventh failure throws; any other block length is rejected as an incorrect tape. The
        /// drive is left just after block 0.
        /// </summary>
        private void loadVolumeLabel()
        {
            _vl = new VolumeLabel();
            uint toRead = 0;
            byte[] buffer = new byte[80];
            TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Block, _partitionMapper.GetPartitionNumber("a"), 0);

            byte[] bufferUnknown = new byte[_tapeMaxBlockSize];
            int counter = 0;
            while (!TapeServerHandle.Read(bufferUnknown, _tapeMaxBlockSize, out toRead))
            {
                counter++;
                TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Block, _partitionMapper.GetPartitionNumber("a"), 0);
                if (counter > 10)
                {
                    throw new Exception("cant read due to reading error");
                }
            }

            if (toRead != 80)
            {
                throw new Exception("incorrect tape");
            }

            for (int i = 0; i < 80; i++)
            {
                buffer[i] = bufferUnknown[i];
            }

            _vl.setBytes(buffer);
        }

        /// <summary>
        /// Strips the volume name from a path: surrounding slashes are trimmed, the first segment
        /// must equal GetName(), and the rest is rejoined. With volume "vol", "/vol/a/b.txt"
        /// becomes "a/b.txt", and "/other/a" throws DirectoryNotFoundException.
        /// </summary>
        private string ReWritePath(string path)
        {
            string[] pathSplited = path.Trim('/').Split('/');
            if (!pathSplited.Any())
            {
                throw new DirectoryNotFoundException();
            }

            if (pathSplited[0] != GetName())
            {
                throw new DirectoryNotFoundException();
            }

            return string.Join("/", pathSplited.Skip(1));
        }
        /// <summary>
        /// Turns a number from GetHandleOfRequest back into its Request; 0 means no request and
        /// gives null.
        /// </summary>
        Request GetRequestByHandle(long handle)
        {
            if (handle == 0)
            {
                return null;
            }
            return ((Request)GCHandle.FromIntPtr(new IntPtr(handle)).Target);
        }
        /// <summary>
        /// Pins request in a new normal GCHandle and returns it as a number; each such handle must
        /// be freed once through FreeHandleOfRequest, which Close does.
        /// </summary>
        long GetHandleOfRequest(Request request)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(request)).ToInt64();
        }
        /// <summary>
        /// Frees a handle made by GetHandleOfRequest; the number must not be used again afterwards.
        /// </summary>
        void FreeHandleOfRequest(long handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(handle));
            gcHandle.Free();
        }

        /// <summary>
        /// Reads whole tape blocks into array, starting at offset, as long as there is room for
        /// one block and the file is not yet fully read. If count is smaller
        /// than ReadingBlockSize, it returns 0. A final short block is counted at its real length,
        /// so ReadToSize can go past the file's bytes only by that much.
        /// </summary>
        public uint Read(long streamHandle, byte[] array, uint offset, uint count)
        {
            uint readSum = 0;
            int win32exceptioncounter = 0;
            // The loop runs while a whole ReadingBlockSize block still fits in the caller's space
            // and the file is not done. With count 200,000 and 65,536-byte blocks, three blocks
            // (196,608 bytes) are read and 3,392 bytes of room stay unused.
            while ((count - readSum) >= _request.ReadingBlockSize && _request.ReadToSize < _request.FileSize)
            {
                if (!TapeServerHandle.Read(array, _request.ReadingBlockSize, out uint read, offset + readSum))
                {
                    Win32Exception inner = new Win32Exception();
                    // More data (234): the tape block is larger than requested, so reading
                    // switches to the drive maximum for this and later calls; if the maximum
                    // already failed this way, the error is thrown.
                    if (inner.NativeErrorCode == 234)
                    {
                        if (_request.ReadingBlockSize == _tapeMaxBlockSize)
                        {
                            throw inner;
                        }

                        _request.ReadingBlockSize = _tapeMaxBlockSize;
                    }
                    else if (inner.NativeErrorCode == 1104)
                    {
                        throw inner;
                    }
                    else if (inner.NativeErrorCode == 1101)
                    {
                        throw inner;
                    }
                    else
                    {
                        // Other errors are retried from the tracked block and the sixth one is
                        // thrown; the counter covers the whole call, not one block.
                        win32exceptioncounter++;
                        if (win32exceptioncounter > 5)
                        {
                            throw inner;
                        }
                    }
                    // A failed read may have moved the drive, so it is set back to the tracked
                    // block before the retry.
                    TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Block, _partitionMapper.GetPartitionNumber(_currentPositionInDataPartition.PartitionName), _currentPositionInDataPartition.Location);
                    continue;
                }
                // Only successful reads advance the tracked block and the byte counts.
                _currentPositionInDataPartition.Location++;
                _request.ReadToSize += read;
                readSum += read;
            }

            return readSum;
        }

        /// <summary>
        /// Writes count bytes as blocks of at most _minBlockSize, starting at offset of array.
        /// Each block advances the tracked block position by one. For example,
        /// 100,000 bytes with 65,536-byte blocks become two blocks, of 65,536 and 34,464 bytes.
        /// </summary>
        public uint Write(long streamHandle, byte[] array, uint offset, uint count)
        {
            uint writeSum = 0;
            uint written = 0;
            while (writeSum != count)
            {
                uint writeToWrite = count - writeSum;
                // A false result from the drive write becomes a Win32Exception from the last
                // error, with no retry; blocks already written in this call stay counted in the
                // tracked position but are not added to FileSize.
                if (TapeServerHandle.Write(array, (writeToWrite > _minBlockSize ? _minBlockSize : writeToWrite), ref written, offset + writeSum))
                {
                    _currentPositionInDataPartition.Location++;
                    writeSum += written;
                }
                else
                {
                    throw (new Win32Exception());
                }
            }

            // FileSize adds up over all Write calls of the request; Close turns it into the
            // entry's length and extent byte count.
            _request.FileSize += writeSum;
            return writeSum;

        }

        /// <summary>
        /// Picks the entry a write will fill. The path is split at its last '/' and the leaf at its
        /// last '.', so "vol/docs/report.txt" gives parent "vol/docs", name "report" and extension
        /// ".txt"; a path with no '/' makes Substring throw. With overWrite, a missing name is
        /// created by a write-mode lookup and an existing one is replaced by a zero-length clone;
        /// without it, "(1)", "(2)" and so on are appended until a name is free, such as
        /// "report(1).txt".
        /// </summary>
        private void FindNewFileName(Request activeRequest, bool overWrite)
        {
            string path = activeRequest.FilePath;
            int lastIn = path.LastIndexOf('/');

            string par = path.Substring(0, lastIn);
            string element = (path.Substring(lastIn + 1));

            int dotindex = element.LastIndexOf('.');
            string extension = "";
            string simpleName = "";
            if (dotindex == -1)
            {
                simpleName = element;
            }
            else
            {
                extension = element.Substring(dotindex);
                simpleName = element.Substring(0, dotindex);
            }

            int i = 1;
            string newFileName = simpleName;
            object existing = validateDirectoryAndFind(_ltfsIndex.directory, (par + "/" + newFileName + extension), true, out activeRequest.Parent, out activeRequest.StartOfChain);

            if (overWrite)
            {
                if (existing == null)
                {
                    activeRequest.FilePath = par + "/" + newFileName + extension;
                    activeRequest.File = (file)validateDirectoryAndFind(_ltfsIndex.directory, activeRequest.FilePath, false, out activeRequest.Parent, out activeRequest.StartOfChain);
                }
                else
                {
                    // The clone stands alone as the start of the chain, with Parent null, next to
                    // the existing file's parent; Close later puts it in place of the old
                    // same-named entry, which stays in the tree until then.
                    activeRequest.FilePath = par + "/" + newFileName + extension;
                    file tobeoverwritten = (file)existing;
                    file newfile = (file)tobeoverwritten.Clone();
                    newfile.length = "0";
                    activeRequest.File = newfile;
                    activeRequest.StartOfChain = newfile;
                    activeRequest.Parent = newfile.Parent;
                    newfile.Parent = null;
                }
            }
            else
            {
                // Each candidate is checked with a read-mode lookup, which changes nothing; only
                // the final write-mode lookup creates entries.
                while (existing != null)
                {
                    //find new name
                    newFileName = (simpleName + "(" + (i++).ToString() + ")");
                    existing = validateDirectoryAndFind(_ltfsIndex.directory, (par + "/" + newFileName + extension), true, out activeRequest.Parent, out activeRequest.StartOfChain);
                }

                activeRequest.FilePath = par + "/" + newFileName + extension;
                activeRequest.File = (file)(validateDirectoryAndFind(_ltfsIndex.directory, activeRequest.FilePath, false, out activeRequest.Parent, out activeRequest.StartOfChain));
            }
        }
        /// <exception cref="Exception">Programmer Mistake</exception>
        public long OpenFile(string path, ulong? startIndex, ulong? endIndex, long userState, ActionOnExist fileMode, System.IO.FileShare fileShare, System.IO.FileAccess fileAccess, MetaData metaData)
        {
            _request = new Request();
            _request.FilePath = path;
            _request.FileMode = fileMode;
            _request.FileAccess = fileAccess;


            if (fileAccess == FileAccess.Write)
            {
                checkSerializabilty(path);
                // DoNotOverwrite fails on an existing file; any mode other than Overwrite then
                // goes to renaming in FindNewFileName.
                if (fileMode == ActionOnExist.DoNotOverwrite)
                {
                    if (Exists(path, false))
                    {
                        throw new Exception("file :\"" + path + "\" already exists");
                    }
                }

                FindNewFileName(_request, fileMode == ActionOnExist.Overwrite);

                // File was assigned in FindNewFileName with length "0", so FileSize starts at 0
                // and grows in Write.
                _request.File.length = "0";
                _request.File.accesstime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                _request.File.backuptime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                _request.File.changetime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                _request.File.creationtime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                _request.File.modifytime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                _request.File.@readonly = false;

                if (metaData != null)
                {
                    _request.File.extendedattributes = new extendedattributes();
                    _request.File.extendedattributes.xattr = metaData.MetaDataItem.Select(o => new extendedattributesXattr()
                    {
                        key = o.Name,
                        value = new extendedattributesXattrValue()
                        {
                            Text = new string[] { o.Value },
                            type = extendedattributesXattrValueType.@string,
                            typeSpecified = true
                        }
                    }).ToArray();
                }



                // Exactly one extent is made; its partition and start block are replaced below
                // with the append point.
                _request.File.extentinfo = new fileExtentinfo() { extent = new fileExtentinfoExtent[] { new fileExtentinfoExtent() } };
                _request.File.extentinfo.extent.Single().byteoffset = "0";
                _request.File.extentinfo.extent.Single().fileoffset = "0";
                _request.File.extentinfo.extent.Single().partition = "a";

                uint tape_partition = 0;
                ulong tape_block = 0;
                TapeServerHandle.GetTapePosition(PositionType.TapePosition, out tape_partition, out tape_block);

                // If the drive is not already at the append point, it is set to the block just
                // before it and that one object is read: either the last data block of the
                // previous file or the closing filemark of the newest index, reported as error
                // 1101. Either outcome leaves the drive at the append point; any other error
                // throws.
                if (_partitionMapper.GetPartitionNumber(_lastValidWritingPositionInDataPartition.PartitionName) != tape_partition ||
                    _lastValidWritingPositionInDataPartition.Location != tape_block)
                {
                    //are in last index file mark
                    ulong mustbeduplicate = Convert.ToUInt64((_lastValidWritingPositionInDataPartition.Location - 1));
                    TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Block, _partitionMapper.GetPartitionNumber(_lastValidWritingPositionInDataPartition.PartitionName), mustbeduplicate);
                    byte[] readbuffertocheckvalidwritingposition = new byte[_tapeMaxBlockSize];
                    uint readofcheckofctheckvalidity;
                    if (!TapeServerHandle.Read(readbuffertocheckvalidwritingposition, _tapeMaxBlockSize, out readofcheckofctheckvalidity))
                    {
                        if (new Win32Exception().NativeErrorCode != 1101)
                        {
                            throw new Exception("Cannot set last valid");
                        }
                    }
                }



                // Both copies start at the append point; _currentPositionInDataPartition then
                // moves on with each block written.
                _request.lastValidWritingPositionInDataPartition = (Position)_lastValidWritingPositionInDataPartition.Clone();
                _currentPositionInDataPartition = (Position)_lastValidWritingPositionInDataPartition.Clone();
                _request.File.extentinfo.extent.Single().startblock = _currentPositionInDataPartition.Location.ToString();
                _request.File.extentinfo.extent.Single().partition = _currentPositionInDataPartition.PartitionName;
            }
            else if (fileAccess == FileAccess.Read)
            {

                // Reads start with _minBlockSize; Read switches to the drive maximum on a
                // more-data error.
                _request.ReadingBlockSize = _minBlockSize;

                object startOfChain;
                object fileSystemEntryInfoInIndex = validateDirectoryAndFind(_ltfsIndex.directory, path, true, out _request.Parent, out startOfChain);

                if (fileSystemEntryInfoInIndex != null)
                {
                    if (fileSystemEntryInfoInIndex is directory)
                    {
                        throw new FileNotFoundException();
                    }
                    else
                    {
                        _request.File = (file)fileSystemEntryInfoInIndex;


                        // Single() requires the file to have exactly one extent. The drive is
                        // positioned in partition "a" whatever the extent's partition name, while
                        // the tracked position keeps that name for retries.
                        ulong fileStartIndex = Convert.ToUInt64(_request.File.extentinfo.extent.Single().startblock);

                        TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Block, _partitionMapper.GetPartitionNumber("a"), fileStartIndex);

                        _currentPositionInDataPartition = new Position() { Location = fileStartIndex, PartitionName = _request.File.extentinfo.extent.Single().partition };

                    }
                }
                else
                {
                    throw new FileNotFoundException();
                }


            }
            else
            {
                throw new ArgumentOutOfRangeException("fileMode");
            }

            return GetHandleOfRequest(_request);
        }

        /// <summary>
        /// Read-mode lookup that never alters the tree. directoryOrFile true asks whether path is a
        /// directory, false whether it is a file. The lookup takes the first path segment as the
        /// root without comparing it, so a one-segment path such as "x" always names the root
        /// directory.
        /// </summary>
        public bool Exists(string path, bool directoryOrFile)
        {
            object parent;
            object startOfChain;
            object fileSystemEntryInfoInIndex = validateDirectoryAndFind(_ltfsIndex.directory, path, true, out parent, out startOfChain);

            if (fileSystemEntryInfoInIndex != null)
            {
                if (directoryOrFile)
                {
                    if (fileSystemEntryInfoInIndex is directory)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (fileSystemEntryInfoInIndex is file)
                    {
                        return true;
                    }

                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Ends the current request and frees streamHandle. For a write not deleted on close, the
        /// detached chain from the lookup is linked into its parent, the length is set from
        /// FileSize, the drive position becomes the new append point, and the request is queued for
        /// SyncIndexes. With deleteOnClose nothing is linked and the append point stays put, so the
        /// blocks already written are written over by whatever is appended next.
        /// </summary>
        public void Close(long streamHandle, bool deleteOnClose)
        {
            if (_request.FileAccess == FileAccess.Write)
            {
                try
                {
                    if (deleteOnClose == false)
                    {
                        _request.singleOrDefault = null;

                        // A file start of chain replaces any same-named file already in the
                        // parent, which is how Overwrite takes effect; a directory start of chain
                        // must be new.
                        if (_request.StartOfChain.GetType() == typeof(global::GALROVEL.FileSystem.Index.file))
                        {
                            ((global::GALROVEL.FileSystem.Index.file)_request.StartOfChain).Parent = (directory)(_request.Parent);
                            _request.singleOrDefault = ((directory)_request.Parent).contents.OfType<file>().SingleOrDefault(o => o.name == ((file)_request.StartOfChain).name);
                            if (!(_request.singleOrDefault is file))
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
                            ((directory)_request.StartOfChain).Parent = (directory)(_request.Parent);
                            _request.singleOrDefault = ((directory)_request.Parent).contents.OfType<directory>().SingleOrDefault(o => o.name == ((directory)_request.StartOfChain).name);
                            if (!(_request.singleOrDefault is directory))
                            {
                                ((directory)_request.Parent).contents.Add(_request.StartOfChain);
                            }
                            else
                            {
                                throw new Exception("programmer error start of chain is directory and we have single or default");
                            }
                        }

                        // Length comes from the bytes passed to Write, not from the tape.
                        _request.File.extentinfo.extent.Single().bytecount = _request.FileSize.ToString();
                        _request.File.length = _request.File.extentinfo.extent.Single().bytecount;

                        uint tapePartition = 0;
                        ulong tapeBlock = 0;
                        // No filemark follows file data; the next file or index starts right after
                        // its last block.
                        TapeServerHandle.GetTapePosition(PositionType.TapePosition, out tapePartition, out tapeBlock);
                        _lastValidWritingPositionInDataPartition = new Position() { Location = tapeBlock, PartitionName = _partitionMapper.GetPartitionName(tapePartition) };
                        _requests.Add(_request);
                    }

                }
                catch (Exception ex)
                {
                    // On failure the request is still dropped and its handle freed before
                    // rethrowing.
                    _request = null;
                    FreeHandleOfRequest(streamHandle);
                    throw;
                }

            }
            _request = null;
            FreeHandleOfRequest(streamHandle);
        }
        /// <summary>
        /// Creates any missing directories along path in the tree only; nothing is written to tape
        /// and _requests is not touched, so the change is saved only by a later Move or by a
        /// SyncIndexes that has closed writes to save. An existing directory is just returned.
        /// </summary>
        public directory CreateDirectory(string path, long userState, DirectoryConfig config, MetaData metaData)
        {
            if (!this.Exists(path, true))
            {
                object parent;
                object startOfChain;
                // Trimming and one trailing slash make the last segment empty, which the
                // write-mode lookup reads as a directory request: "/vol/a/b" becomes "vol/a/b/".
                object directoryEntry = validateDirectoryAndFind(_ltfsIndex.directory, path.Trim('/') + "/", false, out parent, out startOfChain);
                if (metaData != null)
                {
                    // Metadata goes on the deepest directory, the one the lookup returns.
                    if (directoryEntry is directory)
                    {
                        ((directory)directoryEntry).extendedattributes = new extendedattributes();
                        ((directory)directoryEntry).extendedattributes.xattr = metaData.MetaDataItem.Select(o => new extendedattributesXattr()
                        {
                            key = o.Name,
                            value = new extendedattributesXattrValue()
                            {
                                Text = new string[] { o.Value },
                                type = extendedattributesXattrValueType.@string,
                                typeSpecified = true
                            }
                        }).ToArray();
                    }
                }

                ((directory)startOfChain).Parent = (directory)parent;
                // The top of the new chain is linked into the parent, replacing a same-named
                // directory if one is there.
                directory noneargument;
                if ((noneargument = ((List<object>)((directory)parent).contents).OfType<directory>().SingleOrDefault(o => o.name == ((directory)startOfChain).name)) == null)
                {
                    ((List<object>)((directory)parent).contents).Add(startOfChain);
                }
                else
                {
                    ((List<object>)((directory)parent).contents).Remove(noneargument);
                    ((List<object>)((directory)parent).contents).Add(startOfChain);
                }
            }

            // Returns a contents-free copy found by path, not the tree node itself.
            return (directory)GetRequestFileSystemEntryInfo(path);
        }

        /// <summary>
        /// While a write is open, the result is the drive's remaining bytes minus the serialized
        /// index size, two maximum-size blocks, and the bytes of the open file rounded down to
        /// whole maximum blocks. For example, with 1,000,000,000 remaining, a 200,000-byte index, a
        /// 1,048,576-byte maximum block and a 3,000,000-byte file, the result is 1,000,000,000 −
        /// 200,000 − 2,097,152 − 2,097,152 = 995,605,696. The result is 0 if the subtractions
        /// exceed the remaining count.
        /// </summary>
        public ulong GetRemainingBytes(string path)
        {
            if (_request != null)
            {
                if (_request.FileAccess == FileAccess.Write)
                {
                    // The whole index is serialized on every call to measure its size, since it
                    // has to fit after the data.
                    MemoryStream m = new MemoryStream();
                    XmlSerializer serializer = new XmlSerializer(typeof(ltfsindex));
                    serializer.Serialize(m, _ltfsIndex);
                    // _remainingBytesCount is refreshed only after index writes, so the open
                    // file's bytes, rounded down to whole maximum blocks, are subtracted here
                    // together with two maximum blocks.
                    var reservedBytes = (ulong)m.Length + (((uint)2) * TapeServerHandle.getTapeMaxBlockSize()) + (((ulong)(_request.FileSize)) - (((ulong)(_request.FileSize)) % TapeServerHandle.getTapeMaxBlockSize()));
                    return _remainingBytesCount > reservedBytes ? _remainingBytesCount - reservedBytes : 0;
                }

            }

            // With no open write, the drive's last reported value is returned as it is.
            return _remainingBytesCount;
        }

        /// <summary>
        /// Raw mounting and raw formatting are not offered; both throw.
        /// </summary>
        public void MountAsRaw(string path, long userState)
        {
            throw new NotSupportedException();
        }

        public global::GALROVEL.FileSystem.DestinationInfo FormatAsRaw(string path, FileSystemType fileSystemType, bool enableCompression, long userState)
        {
            throw new NotSupportedException();
        }

        public void Finalizer()
        {
        }

        /// <summary>
        /// Returns the open request's times; the handle must belong to the current _request, else
        /// "invalid handle". If any of the three stored strings fails to parse, all three become
        /// the current UTC time.
        /// </summary>
        public void GetFileTimeUtc(long handle, out System.DateTime create, out System.DateTime change, out System.DateTime access)
        {
            Request activeRequest = GetRequestByHandle(handle);
            if (activeRequest != null && activeRequest == _request)
            {
                try
                {
                    create = DateTime.Parse(activeRequest.File.creationtime);
                    change = DateTime.Parse(activeRequest.File.changetime);
                    access = DateTime.Parse(activeRequest.File.accesstime);
                }
                catch (Exception e)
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
        /// Stores the given times in the index time format on the open request's entry, with
        /// modifytime taken from change. The values are formatted as given, with no conversion to
        /// UTC.
        /// </summary>
        public void SetFileTimeUtc(long handle, System.DateTime create, System.DateTime change, System.DateTime access)
        {
            Request activeRequest = GetRequestByHandle(handle);
            if (activeRequest != null && activeRequest == _request)
            {
                if (activeRequest.File != null)
                {
                    activeRequest.File.accesstime = access.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                    activeRequest.File.creationtime = create.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                    activeRequest.File.changetime = change.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                    activeRequest.File.modifytime = change.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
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
        /// Lists the MAM attributes of each partition number from the active partition up to the
        /// partition count, together with capacity, volume name and remaining bytes.
        /// </summary>
        public global::GALROVEL.FileSystem.DestinationInfo GetTapeInfo(string path)
        {
            int activePartitionNumber;
            int numPartitions;

            List<GALROVEL.FileSystem.TapeInfo> result = new List<GALROVEL.FileSystem.TapeInfo>();

            TapeServerHandle.ReadPartitionsListAttribute(out activePartitionNumber, out numPartitions);

            for (int i = activePartitionNumber; i < numPartitions; i++)
            {
                List<MamAttribute> mamAttributes = TapeServerHandle.ReadAttributesValues((byte)i);

                // AddRange enumerates the Select at once, so the lambda still sees this pass's i.
                // Enum values become ints and byte arrays become lowercase hex without leading
                // zeros, so bytes 0x0A and 0x1F give "a1f".
                result.AddRange(mamAttributes.Select(o => new GALROVEL.FileSystem.TapeInfo()
                {
                    Partition = _partitionMapper.GetPartitionName((uint)i),
                    Name = Enum.GetName(typeof(ReadWriteAttribute.attributeNames), o.AttributeIdentifier),
                    Value = (o.Value).GetType().IsEnum ? (int)o.Value : (o.Value).GetType() == typeof(byte[]) ? ((byte[])o.Value).Select((byte b) => Convert.ToString(b, 16)).Aggregate((string s1, string s2) => s1 + s2) : o.Value
                }));

            }

            return new global::GALROVEL.FileSystem.DestinationInfo() { TapeInfo = result, Capacity = GetCapacity(GetName()), Name = GetName(), Remaining = GetRemainingBytes(GetName()) };
        }

        /// <summary>
        /// Pages through entries one per call. With handle null, path is walked from the root (its
        /// first segment is taken as the volume and empty segments are skipped), a
        /// LinearFileSystemEnumerator is made and pinned in a GCHandle, and the first entry is
        /// returned with that handle and tape info. Later calls pass the handle back for the next
        /// entry; the handle is freed and the enumerator disposed only when no entry remains.
        /// </summary>
        public GALROVEL.FileSystem.EnumerationResultHolder EnumerateFileSystemEntries(bool withParentium, long? handle, out object fileSystemEntry, string path, string searchPattern, long userState, SearchOption searchOption, DateTime? selectByNotAccessedFrom, DateTime? selectByModifiedAfterDateTime, DateTime? selectByCreateAfterDateTime, bool? selectByArchiveBit, int level)
        {
            object entryBeforeLastStar = null;
            directory directoryBeforeLastStar;
            LinearFileSystemEnumerator activeEnumerator;


            if (handle == null)
            {
                string[] splited = path.Split('/');
                if (_ltfsIndex == null)
                {
                    throw new Exception("Not loaded");
                }
                entryBeforeLastStar = _ltfsIndex.directory;
                if (splited.Length != 1)
                {
                    // Segment i+1 is matched on each pass, so the last segment is matched too.
                    // "vol/docs/" gives segments "vol", "docs" and "", and the walk ends at
                    // directory docs.
                    for (int i = 0; i <= splited.Length - 2; i++)
                    {
                        if (entryBeforeLastStar.GetType() == typeof(directory))
                        {
                            try
                            {
                                if (splited[i + 1] != "")
                                {
                                    entryBeforeLastStar = ((directory)entryBeforeLastStar).contents.Where(o =>
                                    {
                                        if ((o).GetType() == typeof(global::GALROVEL.FileSystem.Index.file))
                                        {
                                            if (((global::GALROVEL.FileSystem.Index.file)o).name == splited[i + 1])
                                            {
                                                return true;
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        }
                                        else if ((o).GetType() == typeof(directory))
                                        {
                                            if (((directory)o).name == splited[i + 1])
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
                                            return false;
                                        }
                                    }).Single();
                                }
                            }
                            catch (Exception e)
                            {
                                // No match, several matches, or a file in the middle of the path
                                // all end as "invalid path".
                                throw new Exception("invalid path");
                            }
                        }
                        else
                        {
                            throw new Exception("invalid path");
                        }
                    }
                }

                // A path that ends at a file passes the walk but fails this cast.
                directoryBeforeLastStar = ((directory)entryBeforeLastStar);
                // The parent entry is included only when listing the root and withParentium is
                // set.
                activeEnumerator = new LinearFileSystemEnumerator((directoryBeforeLastStar == _ltfsIndex.directory) && withParentium, directoryBeforeLastStar, searchPattern, searchOption, selectByNotAccessedFrom, selectByModifiedAfterDateTime, selectByCreateAfterDateTime, selectByArchiveBit, level);
                if (activeEnumerator.MoveNext())
                {
                    fileSystemEntry = activeEnumerator.Current;
                    GCHandle gcHandle = GCHandle.Alloc(activeEnumerator, GCHandleType.Normal);
                    // A handle is returned only when at least one entry exists; otherwise the
                    // enumerator is disposed right away and no handle is handed out.
                    return new GALROVEL.FileSystem.EnumerationResultHolder() { handle = ((IntPtr)gcHandle).ToInt64(), DestinationInfo = GetTapeInfo(path), Name = GetName() };
                }
                else
                {
                    fileSystemEntry = null;
                    activeEnumerator.Dispose();
                    return new global::GALROVEL.FileSystem.EnumerationResultHolder() { DestinationInfo = GetTapeInfo(path), Name = GetName() };
                }
            }
            else
            {
                GCHandle gcHandle =
                GCHandle.FromIntPtr(new IntPtr(handle.Value));

                activeEnumerator = (LinearFileSystemEnumerator)gcHandle.Target;

                if (activeEnumerator.MoveNext())
                {
                    fileSystemEntry = activeEnumerator.Current;
                    return new GALROVEL.FileSystem.EnumerationResultHolder() { handle = ((IntPtr)gcHandle).ToInt64() };
                }
                else
                {
                    // End of listing: the pin is released here, so the handle number is no longer
                    // valid.
                    gcHandle.Free();
                    activeEnumerator.Dispose();
                    fileSystemEntry = null;

                    return new global::GALROVEL.FileSystem.EnumerationResultHolder() { };
                }
            }
        }

        /// <exception cref="FileNotFoundException"/>
        public ulong GetSize(string path)
        {
            object parent;
            object startOfChain;

            // Directories report 0, files their stored length, and a path that is not found throws
            // FileNotFoundException.
            object fileSystemEntryInfoInIndex = validateDirectoryAndFind(_ltfsIndex.directory, path, true, out parent, out startOfChain);

            if (fileSystemEntryInfoInIndex is directory)
            {
                return 0;
            }
            else if (fileSystemEntryInfoInIndex is file)
            {
                return ulong.Parse(((file)fileSystemEntryInfoInIndex).length);
            }
            else
            {
                throw new FileNotFoundException();
            }
        }

        /// <summary>
        /// The volume name is the root directory's name, so it needs a loaded index.
        /// </summary>
        public string GetName()
        {
            return _ltfsIndex.directory.name;
        }

        /// <summary>
        /// path doubles as the name passed on to the index reader.
        /// </summary>
        public void Mount(string path, long userState)
        {
            LoadFileSystem(path);
        }

        /// <summary>
        /// Ejects the cartridge and swallows any error, so unmounting does not throw.
        /// </summary>
        public void UnMount(string path)
        {
            try
            {
                if (TapeServerHandle != null)
                {
                    TapeServerHandle.PrepareTape(PrepareTapeOperation.Eject, Immediate: false);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Copy, Delete and CheckOperationStatus are not offered and always throw.
        /// </summary>
        public CopyResult Copy(List<CopyRequestUnit> copyRequestUnits, ActionOnExist actionOnExist, long userState, ulong? startOfFile, ulong? endOfFile, int metadataLevel)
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
        /// Formats the loaded cartridge and then mounts it: after the same load and parameter steps
        /// as LoadFileSystem, formatDrive writes the labels and a first index, and these are read
        /// back, so a format that cannot be reloaded fails here. path becomes the root directory
        /// name and a new GUID the volume UUID.
        /// </summary>
        public DestinationInfo Format(string path, FileSystemType fileSystemType, bool enableCompression, long userState)
        {
            TapeServerHandle.PrepareTape(PrepareTapeOperation.LoadThreadReverseScreen, Immediate: false);
            TapeServerHandle.PrepareTape(PrepareTapeOperation.LoadThreadReverseScreen, Immediate: false);
            _tapeMaxBlockSize = TapeServerHandle.getTapeMaxBlockSize();
            TapeSetMediaParameters TapeSetMediaParameters = new TapeSetMediaParameters
            {
                BlockSize = 0
            };

            TapeServerHandle.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Standard, TapeSetMediaParameters);

            // Six ASCII digit bytes, '1' to '6', used as the volume identifier on every format.
            byte[] volumeIdentifier = { Convert.ToByte('1'), Convert.ToByte('2'), Convert.ToByte('3'), Convert.ToByte('4'), Convert.ToByte('5'), Convert.ToByte('6') };
            formatDrive(volumeIdentifier, Guid.NewGuid().ToString(), path, enableCompression);

            loadVolumeLabel();
            loadLtfsLabel();
            LoadLtfsIndex(path);
            return GetTapeInfo(GetName());
        }

        /// <summary>
        /// Lays out a fresh volume from block 0 of partition "a": volume label, filemark, XML
        /// label, filemark, then generation 1 of the index with an empty root directory named
        /// volumeName, and sets the append point after it. FormatMedium errors are ignored; errors
        /// from the partition and erase steps are not.
        /// </summary>
        public void formatDrive(byte[] volumeIdentifier, string volumeUuid, string volumeName, bool enableCompression)
        {
            try
            {
                TapeServerHandle.FormatMedium(0);
            }
            catch (Exception ex)
            {
            }

            int activePartitionNumber = 1;
            int numPartitions = 0;

            TapeServerHandle.ReadPartitionsListAttribute(out activePartitionNumber, out numPartitions);

            if (activePartitionNumber == 0)
            {
                _partitionMapper = new PartitionMapper((uint)activePartitionNumber);
            }
            else if (activePartitionNumber == 1)
            {
                _partitionMapper = new PartitionMapper((uint)activePartitionNumber);
            }
            else
            {
                throw new NotSupportedException();
            }

            // Erases first, then returns to block 0, where the volume label must sit.
            TapeServerHandle.EraseTape(EraseType.EraseAsSoonAsPossible);
            TapeServerHandle.SetTapePosition(DestType.Block, _partitionMapper.GetPartitionNumber("a"), 0);

            writeVolumeLabel(volumeIdentifier);
            writeLtfsLabel(volumeUuid, enableCompression);

            _ltfsIndex = new ltfsindex();
            _ltfsIndex.allowpolicyupdate = false;
            _ltfsIndex.comment = "ltfs limit";
            _ltfsIndex.creator = _ltfsLabel.creator;


            policy p = new policy();
            policyIndexpartitioncriteria pic = new policyIndexpartitioncriteria();
            pic.name = new string[] { @"*.*" };
            pic.size = TapeServerHandle.getTapesize().ToString();
            p.indexpartitioncriteria = pic;
            _ltfsIndex.dataplacementpolicy = p;


            // The root takes uid 1 and highestfileuid starts there; each entry later made by
            // validateDirectoryAndFind takes the next number.
            _ltfsIndex.generationnumber = "1";
            global::GALROVEL.FileSystem.Index.directory current = new global::GALROVEL.FileSystem.Index.directory();
            current.accesstime = _ltfsLabel.formattime;
            current.backuptime = _ltfsLabel.formattime;
            current.changetime = _ltfsLabel.formattime;
            current.modifytime = _ltfsLabel.formattime;
            current.contents = new List<object>();
            current.creationtime = _ltfsLabel.formattime;
            current.fileuid = (1).ToString();
            current.modifytime = _ltfsLabel.formattime;
            current.name = volumeName;
            current.@readonly = false;

            _ltfsIndex.directory = current;
            _ltfsIndex.highestfileuid = current.fileuid;

            // The index will start one block after the current position, because writeLtfsIndex
            // first writes a filemark here. Counting filemarks as block positions, the volume
            // label is block 0, filemarks 1 and 3 surround the label in block 2, the opening
            // filemark goes at 4, and startblock is "5"; writeLtfsIndex records the same value.
            tapeposition tp = new tapeposition();
            uint partitiong = 0;
            ulong blockg = 0;
            TapeServerHandle.GetTapePosition(PositionType.TapePosition, out partitiong, out blockg);
            tp.startblock = (blockg + 1).ToString();
            tp.partition = _partitionMapper.GetPartitionName(partitiong);
            _ltfsIndex.location = tp;
            _ltfsIndex.previousgenerationlocation = null;
            _ltfsIndex.updatetime = _ltfsLabel.formattime;
            _ltfsIndex.version = GALROVEL.FileSystem.Index.version.Item20_0_0;
            _ltfsIndex.volumeuuid = volumeUuid;

            writeLtfsIndex();
            ulong fileIndexblock;
            // The position after the index's closing filemark becomes the first append point.
            TapeServerHandle.GetTapePosition(PositionType.TapePosition, out partitiong, out fileIndexblock);
            _lastValidWritingPositionInDataPartition = new Position() { Location = fileIndexblock, PartitionName = _partitionMapper.GetPartitionName(partitiong) };
            refreshRemainingByteCount(0);
        }

        /// <summary>
        /// Returns a contents-free copy of an entry. When handle names the current request, the
        /// copy describes the file being written, with its length updated from FileSize and its
        /// Parent chain ending at a copy of the request's parent; any other handle, including the
        /// default 0, looks path up in the tree instead.
        /// </summary>
        public object GetRequestFileSystemEntryInfo(string path, long handle = 0)
        {
            Request activeRequest = GetRequestByHandle(handle);
            if (activeRequest != null && activeRequest == _request)
            {
                object result = ((directory)_request.Parent).CloneWithNoContents();
                (_request.File as global::GALROVEL.FileSystem.Index.file).length = _request.FileSize.ToString();
                // The live entry's length was just updated, so the copy shows the bytes written so
                // far.
                file clonedfile = (file)activeRequest.File.CloneWithNoContents();
                object clonedfilepare = clonedfile;
                // Climbs the copy's Parent links to the top, where the copied parent directory is
                // attached; dynamic lets the same loop step through files and directories.
                while ((clonedfilepare as dynamic).Parent != null)
                {
                    clonedfilepare = (clonedfilepare as dynamic).Parent;
                }

                (clonedfilepare as dynamic).Parent = (directory)result;
                return clonedfile;
            }
            else
            {
                object tempo = null;
                object startOfChain;
                object fileSystemEntryInfoInIndex = validateDirectoryAndFind(_ltfsIndex.directory, path, true, out tempo, out startOfChain);

                if (fileSystemEntryInfoInIndex is directory)
                {
                    fileSystemEntryInfoInIndex = ((directory)fileSystemEntryInfoInIndex).CloneWithNoContents();
                    return fileSystemEntryInfoInIndex;
                }
                else
                {
                    fileSystemEntryInfoInIndex = ((file)fileSystemEntryInfoInIndex).CloneWithNoContents();
                    return fileSystemEntryInfoInIndex;
                }
            }

        }

        public void CancelIo(long handle)
        {
        }

        /// <summary>
        /// Hands out the single ticket, value 1, only when none is out and no closed writes wait
        /// for SyncIndexes; otherwise throws.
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
            else
            {
                throw new Exception("there isnt any available ticket");
            }
        }

        /// <summary>
        /// Frees the ticket whatever path and ticket are passed.
        /// </summary>
        public void CloseTicket(string path, long ticket)
        {
            _ticket = 0;
        }

        /// <summary>
        /// Capacity as the drive reports it.
        /// </summary>
        public ulong GetCapacity(string path)
        {
            GetTapeMediaParameters GetTapeMediaParameters = new GetTapeMediaParameters();
            TapeServerHandle.GetTapeParameters(SetAndGetTapeParametersOperationTypes.Standard, ref GetTapeMediaParameters);
            return (ulong)GetTapeMediaParameters.Capacity;
        }
        #region dispose
        public IFileSystemInterface GetParentFileSystem()
        {
            throw new NotSupportedException();
        }

        public int GetCountOfActiveOperation(string path)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns reWritePath unchanged.
        /// </summary>
        public string GetAddressInLastFileSystem(string reWritePath)
        {
            return reWritePath;
        }
        #endregion dispose
        /// <summary>
        /// Probes the drive and index through GetTapeInfo. On any failure the index and queued
        /// requests are dropped, so the volume must be mounted again before further use.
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
                _ltfsIndex = null;
                _requests.Clear();
                return false;
            }
        }



        /// <summary>
        /// Writes a new index generation at the append point when closed writes are waiting, then
        /// moves the append point past it and refreshes capacity. On any failure the in-memory
        /// index and the queue are dropped and the error is rethrown, so a reload is needed.
        /// </summary>
        public void SyncIndexes()
        {
            if (_requests.Count == 0)
            {
                return;
            }
            try
            {
                //are in last index file mark
                ulong mustbeduplicate = Convert.ToUInt64((_lastValidWritingPositionInDataPartition.Location - 1));
                TapeServerHandle.SetTapePosition(DestType.Block, _partitionMapper.GetPartitionNumber(_lastValidWritingPositionInDataPartition.PartitionName), mustbeduplicate);
                byte[] readbuffertocheckvalidwritingposition = new byte[_tapeMaxBlockSize];
                uint readofcheckofctheckvalidity;
                if (!TapeServerHandle.Read(readbuffertocheckvalidwritingposition, _tapeMaxBlockSize, out readofcheckofctheckvalidity))
                {
                    if (new Win32Exception().NativeErrorCode != 1101)
                    {
                        throw new Exception("Cannot set last valid");
                    }
                }


                // The generation goes up by one and the current location becomes the previous one:
                // generation "4" at block 120 becomes generation "5" pointing back to block 120.
                _ltfsIndex.generationnumber = (Convert.ToInt32(_ltfsIndex.generationnumber) + 1).ToString();
                _ltfsIndex.previousgenerationlocation = _ltfsIndex.location;
                _ltfsIndex.updatetime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");


                writeLtfsIndex();
                uint positionPartition;
                ulong positionLocation;
                TapeServerHandle.GetTapePosition(PositionType.TapePosition, out positionPartition, out positionLocation);
                _lastValidWritingPositionInDataPartition = new Position() { Location = positionLocation, PartitionName = _partitionMapper.GetPartitionName(positionPartition) };
                refreshRemainingByteCount(0);
                // The queue is cleared only after the index and append point are both updated.
                _requests.Clear();
            }
            catch (Exception ex)
            {
                _ltfsIndex = null;
                _requests.Clear();
                throw;
            }
        }

        /// <summary>
        /// Moves or renames an entry and saves the change at once by writing a new index generation
        /// at the append point. The target must not exist as a file or directory. The old entry is
        /// removed, a new one is built at newPath by a write-mode lookup, and the old entry's
        /// attributes are copied onto it. If the index write fails, the index fields and both
        /// parents' contents are put back and the error is rethrown. _requests is left as it is.
        /// </summary>
        public object Move(string oldPath, string newPath, bool overwrite, long userState)
        {
            // Same append-point check as SyncIndexes, with the locate's immediate flag set.
            TapeServerHandle.SetTapePosition(ScsiCommands.DestType.Block, _partitionMapper.GetPartitionNumber(_lastValidWritingPositionInDataPartition.PartitionName), (_lastValidWritingPositionInDataPartition.Location - 1), true);
            byte[] readbuffertocheckvalidwritingposition = new byte[_tapeMaxBlockSize];
            uint readofcheckofctheckvalidity;
            if (!TapeServerHandle.Read(readbuffertocheckvalidwritingposition, _tapeMaxBlockSize, out readofcheckofctheckvalidity))
            {
                if (new Win32Exception().NativeErrorCode != 1101)
                {
                    throw new Exception("Cannot set last valid");
                }
            }

            // The tracked position is reset to the append point, where the new index will go.
            _currentPositionInDataPartition = (Position)_lastValidWritingPositionInDataPartition.Clone();

            object oldParent;
            object newParent;
            object newStartOfChain;

            object fileSystemEntryInfoInIndex = validateDirectoryAndFind(_ltfsIndex.directory, oldPath, true, out oldParent, out newStartOfChain);



            if (Exists(newPath, true) || Exists(newPath, false))
            {
                throw new Exception("Already exists");
            }

            if (fileSystemEntryInfoInIndex != null)
            {
                ((global::GALROVEL.FileSystem.Index.directory)oldParent).contents.Remove(fileSystemEntryInfoInIndex);

                // Directories get a trailing slash so the lookup builds a directory, not a file.
                // The new entry takes its name from newPath; other attributes are copied from the
                // old entry below.
                object newlastTmpO = validateDirectoryAndFind(_ltfsIndex.directory, (fileSystemEntryInfoInIndex is directory) ? (newPath.TrimEnd('/') + "/") : newPath, false, out newParent, out newStartOfChain);
                ((directory)newParent).contents.Add(newStartOfChain);
                if (newStartOfChain is directory)
                {
                    ((directory)newStartOfChain).Parent = ((directory)newParent);
                }
                else
                {
                    ((file)newStartOfChain).Parent = ((directory)newParent);
                }

                // A directory move hands the whole contents list to the new entry, so its children
                // move with it.
                if (fileSystemEntryInfoInIndex is directory)
                {
                    ((directory)newlastTmpO).@readonly = ((directory)fileSystemEntryInfoInIndex).@readonly;
                    ((directory)newlastTmpO).contents = ((directory)fileSystemEntryInfoInIndex).contents;
                    ((directory)newlastTmpO).accesstime = ((directory)fileSystemEntryInfoInIndex).accesstime;
                    ((directory)newlastTmpO).backuptime = ((directory)fileSystemEntryInfoInIndex).backuptime;
                    ((directory)newlastTmpO).changetime = ((directory)fileSystemEntryInfoInIndex).changetime;
                    ((directory)newlastTmpO).creationtime = ((directory)fileSystemEntryInfoInIndex).creationtime;
                    ((directory)newlastTmpO).extendedattributes = ((directory)fileSystemEntryInfoInIndex).extendedattributes;
                    ((directory)newlastTmpO).fileuid = ((directory)fileSystemEntryInfoInIndex).fileuid;
                    ((directory)newlastTmpO).modifytime = ((directory)fileSystemEntryInfoInIndex).modifytime;
                }
                else
                {
                    ((file)newlastTmpO).@readonly = ((file)fileSystemEntryInfoInIndex).@readonly;
                    ((file)newlastTmpO).extentinfo = ((file)fileSystemEntryInfoInIndex).extentinfo;
                    ((file)newlastTmpO).accesstime = ((file)fileSystemEntryInfoInIndex).accesstime;
                    ((file)newlastTmpO).backuptime = ((file)fileSystemEntryInfoInIndex).backuptime;
                    ((file)newlastTmpO).changetime = ((file)fileSystemEntryInfoInIndex).changetime;
                    ((file)newlastTmpO).creationtime = ((file)fileSystemEntryInfoInIndex).creationtime;
                    ((file)newlastTmpO).extendedattributes = ((file)fileSystemEntryInfoInIndex).extendedattributes;
                    ((file)newlastTmpO).fileuid = ((file)fileSystemEntryInfoInIndex).fileuid;
                    ((file)newlastTmpO).modifytime = ((file)fileSystemEntryInfoInIndex).modifytime;
                    ((file)newlastTmpO).length = ((file)fileSystemEntryInfoInIndex).length;
                }

                // The index fields are saved so a failed write can restore them exactly.
                string oldgenerationnumberofindex = _ltfsIndex.generationnumber;
                tapeposition oldindexlocationpf = _ltfsIndex.previousgenerationlocation;
                string oldupdatetime = _ltfsIndex.updatetime;
                tapeposition oldlocation = _ltfsIndex.location;
                _ltfsIndex.updatetime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                _ltfsIndex.generationnumber = (Convert.ToInt32(_ltfsIndex.generationnumber) + 1).ToString();
                _ltfsIndex.previousgenerationlocation = _ltfsIndex.location;
                try
                {
                    writeLtfsIndex();
                }
                catch (System.Exception eeeeee)
                {
                    // Restores the saved fields and swaps the entry back from the new parent to
                    // the old one.
                    _ltfsIndex.generationnumber = oldgenerationnumberofindex;
                    _ltfsIndex.previousgenerationlocation = oldindexlocationpf;
                    _ltfsIndex.updatetime = oldupdatetime;
                    _ltfsIndex.location = oldlocation;
                    ((directory)newParent).contents.Remove(newStartOfChain);
                    ((directory)oldParent).contents.Add(fileSystemEntryInfoInIndex);
                    throw;
                }



                uint positionPartition;
                ulong positionLocation;
                TapeServerHandle.GetTapePosition(PositionType.TapePosition, out positionPartition, out positionLocation);
                _lastValidWritingPositionInDataPartition = new Position() { Location = positionLocation, PartitionName = _partitionMapper.GetPartitionName(positionPartition) };
                refreshRemainingByteCount(0);
                return GetRequestFileSystemEntryInfo(newPath);
            }
            else
            {
                throw new System.IO.FileNotFoundException();
            }

        }

        /// <summary>
        /// Drops the drive reference only; the cartridge is not ejected. UnMount checks the
        /// reference for null before ejecting.
        /// </summary>
        public void Dispose()
        {
            _tapeServer = null;
        }



        /// <summary>
        /// Walks path from start, treating the first segment as start itself without comparing its
        /// name. Read mode (readtruewritefalse true) returns the matching entry or null and never
        /// changes the tree; a trailing empty segment returns the directory. Write mode creates
        /// what is missing: the first missing entry is made detached and returned as startOfChain,
        /// deeper ones are added beneath it, and parent is the existing directory it should join,
        /// so the tree changes only when a caller links startOfChain. Each created entry takes the
        /// next highestfileuid.
        /// </summary>
        private object validateDirectoryAndFind(object start, string path, bool readtruewritefalse, out object parent, out object startOfChain)
        {
            string[] splitedpath = path.Split('/');
            object lastobject = start;
            parent = start;
            bool thisisfirstDontAssignOneParentLevel = true;
            startOfChain = null;
            for (int i = 0; i < splitedpath.Length; i++)
            {
                if (lastobject.GetType() == typeof(global::GALROVEL.FileSystem.Index.directory))
                {
                    // Reaching the last segment while on a directory returns it; this covers both
                    // a one-segment path and a trailing slash.
                    if (i == (splitedpath.Length - 1))
                    {
                        return lastobject;
                    }

                    object newlastobjectorigin = lastobject;
                    // Looks for a child named by the next segment; SingleOrDefault throws if a
                    // directory holds two children with that name.
                    lastobject = ((global::GALROVEL.FileSystem.Index.directory)lastobject).contents.Where(o =>
                    {
                        if ((o).GetType() == typeof(global::GALROVEL.FileSystem.Index.file))
                        {
                            if (((global::GALROVEL.FileSystem.Index.file)o).name == splitedpath[i + 1])
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else if ((o).GetType() == typeof(global::GALROVEL.FileSystem.Index.directory))
                        {
                            if (((global::GALROVEL.FileSystem.Index.directory)o).name == splitedpath[i + 1])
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
                            return false;
                        }
                    }

                    ).SingleOrDefault();
                    // No child matched. In write mode for "vol/a/b/c.txt" with only a existing: at
                    // a, parent becomes a and b is made detached as startOfChain; at b, c.txt is
                    // made and added inside b; the file is returned.
                    if (lastobject == null)
                    {
                        // so reset last object to the previous one
                        lastobject = newlastobjectorigin;
                        // Read mode: a missing named segment means not found, but an empty segment
                        // from a trailing slash keeps the current directory.
                        if (readtruewritefalse)
                        {
                            if (splitedpath[i + 1] != "")
                            {
                                return null;
                            }
                        }
                        else
                        {
                            // parent is fixed at the first missing level and does not move again.
                            if (thisisfirstDontAssignOneParentLevel)
                            {
                                parent = newlastobjectorigin;
                            }
                            if (splitedpath[i + 1] != "")
                            {
                                if ((i + 1) == (splitedpath.Length - 1))
                                {
                                    if (thisisfirstDontAssignOneParentLevel)
                                    {
                                        // The missing leaf is a file directly under an existing
                                        // directory: it becomes the detached chain itself, with
                                        // Parent left unset for Close to fill.
                                        startOfChain = new file();
                                        lastobject = startOfChain;
                                        (lastobject as global::GALROVEL.FileSystem.Index.file).name = splitedpath[i + 1];
                                        (lastobject as global::GALROVEL.FileSystem.Index.file).length = "0";
                                        (lastobject as global::GALROVEL.FileSystem.Index.file).fileuid = (ulong.Parse(_ltfsIndex.highestfileuid) + 1).ToString();
                                        _ltfsIndex.highestfileuid = (lastobject as global::GALROVEL.FileSystem.Index.file).fileuid;
                                    }
                                    else
                                    {
                                        // Under a directory created in this call, the file is
                                        // attached right away, since that directory is itself
                                        // still detached.
                                        file newFile = new file();
                                        newFile.length = "0";
                                        newFile.Parent = ((directory)lastobject);
                                        ((directory)lastobject).contents.Add(newFile);
                                        lastobject = newFile;
                                        (lastobject as global::GALROVEL.FileSystem.Index.file).name = splitedpath[i + 1];
                                        (lastobject as global::GALROVEL.FileSystem.Index.file).fileuid = (ulong.Parse(_ltfsIndex.highestfileuid) + 1).ToString();
                                        _ltfsIndex.highestfileuid = (lastobject as global::GALROVEL.FileSystem.Index.file).fileuid;
                                    }
                                }
                                else
                                {
                                    if (thisisfirstDontAssignOneParentLevel)
                                    {
                                        object nnn;
                                        string notime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                                        nnn = new directory { @readonly = false, modifytime = notime, extendedattributes = (new extendedattributes() { xattr = (new extendedattributesXattr[0]) }), creationtime = notime, changetime = notime, backuptime = notime, accesstime = notime, contents = (new List<object>()), name = splitedpath[i + 1], fileuid = (ulong.Parse(_ltfsIndex.highestfileuid) + 1).ToString() };
                                        _ltfsIndex.highestfileuid = (nnn as global::GALROVEL.FileSystem.Index.directory).fileuid;

                                        lastobject = nnn;
                                        startOfChain = nnn;
                                    }
                                    else
                                    {
                                        string notime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                                        object newDirectory = new directory { @readonly = false, modifytime = notime, extendedattributes = (new extendedattributes() { xattr = (new extendedattributesXattr[0]) }), creationtime = notime, changetime = notime, backuptime = notime, accesstime = notime, contents = (new List<object>()), name = splitedpath[i + 1], fileuid = (ulong.Parse(_ltfsIndex.highestfileuid) + 1).ToString() };
                                        _ltfsIndex.highestfileuid = (newDirectory as global::GALROVEL.FileSystem.Index.directory).fileuid;

                                        (newDirectory as global::GALROVEL.FileSystem.Index.directory).Parent = ((directory)lastobject);
                                        ((directory)lastobject).contents.Add(newDirectory);

                                        lastobject = newDirectory;
                                    }

                                }
                            }
                            else
                            {
                                if (thisisfirstDontAssignOneParentLevel)
                                {
                                    object ppp = new directory { @readonly = false, modifytime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z"), extendedattributes = (new extendedattributes() { xattr = (new extendedattributesXattr[0]) }), creationtime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z"), changetime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z"), backuptime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z"), accesstime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z"), contents = (new List<object>()), name = splitedpath[i + 1], fileuid = (ulong.Parse(_ltfsIndex.highestfileuid) + 1).ToString() };
                                    _ltfsIndex.highestfileuid = (ppp as global::GALROVEL.FileSystem.Index.directory).fileuid;
                                    lastobject = ppp;
                                    startOfChain = lastobject;
                                }
                                else
                                {
                                    // An empty segment below a created directory is allowed only
                                    // as the final segment; "vol/new//x" returns null here.
                                    if (i + 1 != splitedpath.Length - 1)
                                    {
                                        return null;
                                    }
                                }

                            }
                        }
                        // After the first miss, later misses build inside the new chain.
                        thisisfirstDontAssignOneParentLevel = false;
                        continue;
                    }
                    else
                    {
                        // A match moves parent down to the directory that holds it.
                        parent = newlastobjectorigin;
                        continue;
                    }

                }
                else if (lastobject.GetType() == typeof(global::GALROVEL.FileSystem.Index.file))
                {

                    // On a file, the walk succeeds only if this is the final segment and its name
                    // matches; a file in mid-path gives null.
                    if (splitedpath[i] != ((global::GALROVEL.FileSystem.Index.file)lastobject).name || i != splitedpath.Length - 1)
                    {
                        return null;
                    }
                }
            }
            return lastobject;



        }

        /// <summary>
        /// State of one open read or write. Assigning File parses its length into FileSize, so an
        /// entry needs a numeric length before assignment, and every assignment resets FileSize.
        /// </summary>
        private sealed class Request
        {
            public System.IO.FileAccess FileAccess;
            public ActionOnExist FileMode = ActionOnExist.DoNotOverwrite;
            public string FilePath;
            /// <summary>
            /// Size of the next read request; set by OpenFile and raised by Read on a more-data
            /// error.
            /// </summary>
            public uint ReadingBlockSize = 0;
            /// <summary>
            /// Bytes read so far; Read stops once this reaches FileSize.
            /// </summary>
            public ulong ReadToSize = 0;
            /// <summary>
            /// Top of the detached chain made for a write; Close links it under Parent.
            /// </summary>
            public object StartOfChain = null;
            public object Parent = null;
            /// <summary>
            /// Scratch slot for Close: the same-named entry already in Parent, if any.
            /// </summary>
            public object singleOrDefault;
            public Position lastValidWritingPositionInDataPartition = null;
            private ulong _fileSize = 0;
            private global::GALROVEL.FileSystem.Index.file _file = null;
            public global::GALROVEL.FileSystem.Index.file File
            {
                get
                {
                    return _file;
                }
                set
                {
                    _file = value;
                    // ulong.Parse throws on a missing or non-numeric length.
                    _fileSize = ulong.Parse(_file.length);
                }
            }
            public ulong FileSize
            {
                get
                {
                    return _fileSize;
                }
                set
                {
                    _fileSize = value;
                }
            }

        }
    }
}
