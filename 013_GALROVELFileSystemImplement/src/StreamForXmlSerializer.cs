/*
 * A forward-only, read-only Stream that reads index data from the tape's current position for an
 * XML deserializer. Each Read may pull one tape block into an internal MemoryStream and then
 * serves the caller from that buffer at _counterUser. The Position object passed in is shared:
 * each block adds one to it and retry seeks go back to it, so the caller must place the drive and
 * set that object before the first Read. A filemark ends the data, end of recorded data throws,
 * and hardware-level errors raise ExceptionHardReset.
 */
using System;
using System.ComponentModel;
using System.IO;
using TapeServer.ScsiCommands;
using TapeServer;
using ReadWriteAttribute = TapeServer.ScsiCommands.ReadWriteAttribute;
using SeekOrigin = System.IO.SeekOrigin;

namespace GALROVEL.FileSystemImplement
{
    class StreamForXmlSerializer : Stream
    {
        /// <summary>
        /// 314572800 bytes is 300 MiB; a new block is read only while the buffered but unread data,
        /// less the requested count, stays below this.
        /// </summary>
        private const long IndexChunkSize = 314572800L;
        /// <summary>
        /// Win32 error codes: CRC error, more data, filemark, beginning of media, end of data and
        /// bus reset.
        /// </summary>
        private const int ErrorCrc = 23;
        private const int ErrorMoreData = 234;
        private const int ErrorFilemarkDetected = 1101;
        private const int ErrorBeginningOfMedia = 1102;
        private const int ErrorNoDataDetected = 1104;
        private const int ErrorBusReset = 1111;

        #region properties

        /// <summary>
        /// Bytes already handed to callers, which is also the read offset inside _buf.
        /// </summary>
        private long _counterUser = 0;
        /// <summary>
        /// Set when a filemark is read; after that only data already buffered is returned.
        /// </summary>
        public bool ReachToEnd = false;
        /// <summary>
        /// Size of the scratch buffer for one block; callers may not ask for more than this per
        /// Read.
        /// </summary>
        private readonly long _maxblocksize;
        private readonly MemoryStream _buf = new MemoryStream();
        private readonly string tapeName;
        #endregion

        private readonly TapeServerLTO34 _tsi;
        private readonly PartitionMapper _mapper;
        /// <summary>
        /// Shared with the caller and changed here, so the caller sees the block position after
        /// reading.
        /// </summary>
        private readonly Position _current;

        public StreamForXmlSerializer(string tapeName, TapeServerLTO34 tsi, PartitionMapper mapper, Position current)
        {
           this.tapeName = tapeName;
            _tsi = tsi;
            _mapper = mapper;
            _current = current;
            _maxblocksize = (int)tsi.getTapeMaxBlockSize();

        } 

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void Flush()
        {
            throw new NotSupportedException();
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Reads ahead at most one block per call, then copies up to count bytes from the buffer;
        /// returns fewer than count, down to 0, once the buffer runs short, which tells the reader
        /// that the stream has ended.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (_maxblocksize < count)
            {
                throw new Exception("report to programmer please occured in serialization of index");
            }

            if (!ReachToEnd)
            {
                var tempCounter = 0;
                var lastRead = new byte[_maxblocksize];
                uint res;
                Win32Exception win32Exception = null;
                // For example, with an empty buffer and count 4096 the difference is -4096, so a
                // block is read.
                if (_buf.Length - _counterUser - count < IndexChunkSize)
                {
                    // Retries up to 100 times; each failure except the end markers seeks back to
                    // the tracked block first.
                    while (_tsi.Read(lastRead, (uint)lastRead.Length, out res, 0) == false)
                    {
                        tempCounter++;
                        win32Exception = new Win32Exception();
                        if (win32Exception.NativeErrorCode == ErrorFilemarkDetected || win32Exception.NativeErrorCode == ErrorNoDataDetected)
                        {
                            break;
                        }
                        else if (win32Exception.NativeErrorCode == ErrorBusReset || win32Exception.NativeErrorCode == ErrorBeginningOfMedia || win32Exception.NativeErrorCode == ErrorMoreData || win32Exception.NativeErrorCode == ErrorCrc)
                        {
                            // These errors are not retried here; the caller must restart from a
                            // reset.
                            throw new ExceptionHardReset();
                        }
                        else
                        {
                            try
                            {
                                _tsi.SetTapePosition(DestType.PartOfAndPartAndLogical, _mapper.GetPartitionNumber(_current.PartitionName), _current.Location, true);
                            }
                            catch (Exception e)
                            {
                                throw new ExceptionHardReset();
                            }
                        }

                        if (tempCounter > 100)
                        {
                            throw new ExceptionHardReset();
                        }
                    }
                    // Only a filemark or end of data leaves win32Exception set after the loop,
                    // since any other error either throws or is followed by a retry.
                    if (win32Exception != null && (win32Exception.NativeErrorCode == ErrorFilemarkDetected ||
                              win32Exception.NativeErrorCode == ErrorNoDataDetected))
                    {
                        if (win32Exception.NativeErrorCode == ErrorNoDataDetected)
                        {
                            // End of data before a filemark means the index was not closed by a
                            // filemark.
                            throw  new Exception("end");
                        }
                        ReachToEnd = true;
                    }
                    else
                    {
                        // New blocks are always appended at the end of the buffer, then the
                        // tracked position moves past the block.
                        _buf.Seek(0, SeekOrigin.End);
                        _buf.Write(lastRead, 0, (int) res);
                        _current.Location +=1;
                    }
                }

                
            }
            //here write to the prevbuffer
            if (_buf.Length - _counterUser < count)
            {
                // Short read: hands out whatever is left, e.g. 1000 unread bytes with count 4096
                // returns 1000.
                _buf.Seek(_counterUser, SeekOrigin.Begin);
                _buf.Read(buffer, offset, (int)(_buf.Length - _counterUser));
                var readableCount = (_buf.Length - _counterUser);
                _counterUser += (_buf.Length - _counterUser);
                return (int) readableCount;
            }

            // Enough data is buffered, so exactly count bytes are returned.
            _buf.Seek(_counterUser, SeekOrigin.Begin);
            _buf.Read(buffer, offset, count);
            _counterUser += count;
            return count;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes are silently ignored; CanWrite reports false.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
        }
    }
}
