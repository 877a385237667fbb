/*
 * Wraps one Win32 tape device handle that the constructor opens with CreateFile and also gives to
 * SCSIIo, so the tape API calls and the SCSI commands reach the same open drive. The tape API
 * functions return an error code, and Check turns any nonzero code into a Win32Exception. Read and
 * Write return the ReadFile/WriteFile result instead, so the caller reads the last Win32 error
 * itself. Positioning methods convert partition numbers and split or join 64-bit positions into
 * the two DWORDs the API uses. closeHandle releases the handle, and no call may follow it.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using TapeServer.ScsiCommands;

namespace TapeServer
{
    /// <summary>
    /// An LTO-3/4 tape drive opened as \\.\TapeN. Blocks go through ReadFile/WriteFile on the tape
    /// handle, positioning, marks, erase, load and parameters through the Win32 tape API, and
    /// partitions, format, identity and MAM attributes as SCSI commands through SCSIIo.
    /// Partition numbers are those of the drive (READ ATTRIBUTE partition list, usually from 0);
    /// the tape API counts from 1, so they are shifted by one on the way.
    /// Read and Write return false and leave the Win32 error set (1101 filemark, 1104 end of
    /// data, 234 block larger than the request); the other calls throw a Win32Exception.
    /// </summary>
    public class TapeServerLTO34
    {
        /// <summary>
        /// SetLastError is needed because the constructor's parameterless Win32Exception reads the
        /// last Win32 error when CreateFile fails.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode,
            IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        /// <summary>
        /// Takes the raw handle value, because closeHandle closes it outside the SafeFileHandle and
        /// then marks the SafeFileHandle invalid.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// SetLastError keeps the ReadFile error (filemark, end of data, oversized block) for the
        /// caller. The buffer is an IntPtr so Read can point into a pinned array at an offset.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool ReadFile(SafeFileHandle handle, IntPtr buffer, uint count, out uint read, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool WriteFile(SafeFileHandle handle, IntPtr buffer, uint count, out uint written, IntPtr overlapped);

        /// <summary>
        /// The tape API functions return their error code directly (0 on success), so these imports
        /// need no SetLastError and their result goes through Check.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern int SetTapePosition(SafeFileHandle handle, uint method, uint partition, uint offsetLow, uint offsetHigh, bool immediate);

        [DllImport("kernel32.dll")]
        static extern int GetTapePosition(SafeFileHandle handle, uint positionType, out uint partition, out uint offsetLow, out uint offsetHigh);

        [DllImport("kernel32.dll")]
        static extern int PrepareTape(SafeFileHandle handle, uint operation, bool immediate);

        [DllImport("kernel32.dll")]
        static extern int WriteTapemark(SafeFileHandle handle, uint tapemarkType, uint count, bool immediate);

        [DllImport("kernel32.dll")]
        static extern int EraseTape(SafeFileHandle handle, uint eraseType, bool immediate);

        /// <summary>
        /// Each overload is chosen by its out structure type, and the operation value must name the
        /// matching structure: 0 for media information and 1 for drive information.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern int GetTapeParameters(SafeFileHandle handle, uint operation, ref uint size, out TAPE_GET_MEDIA_PARAMETERS info);

        [DllImport("kernel32.dll")]
        static extern int GetTapeParameters(SafeFileHandle handle, uint operation, ref uint size, out TAPE_GET_DRIVE_PARAMETERS info);

        [DllImport("kernel32.dll")]
        static extern int SetTapeParameters(SafeFileHandle handle, uint operation, ref TAPE_SET_MEDIA_PARAMETERS info);

        [DllImport("kernel32.dll")]
        static extern int SetTapeParameters(SafeFileHandle handle, uint operation, ref TAPE_SET_DRIVE_PARAMETERS info);

        /// <summary>
        /// Mirrors the native media structure field for field under sequential layout.
        /// LARGE_INTEGER maps to long and BOOLEAN to byte, so the field order and types must not
        /// change.
        /// </summary>
        struct TAPE_GET_MEDIA_PARAMETERS
        {
            public long Capacity;
            public long Remaining;
            public uint BlockSize;
            public uint PartitionCount;
            public byte WriteProtected;
        }

        /// <summary>
        /// The four BOOLEAN bytes fill exactly one DWORD, so the DWORD fields after them line up
        /// with the native structure without any explicit packing.
        /// </summary>
        struct TAPE_GET_DRIVE_PARAMETERS
        {
            public byte ECC;
            public byte Compression;
            public byte DataPadding;
            public byte ReportSetmarks;
            public uint DefaultBlockSize;
            public uint MaximumBlockSize;
            public uint MinimumBlockSize;
            public uint MaximumPartitionCount;
            public uint FeaturesLow;
            public uint FeaturesHigh;
            public uint EOTWarningZoneSize;
        }

        /// <summary>
        /// One DWORD, which is the whole native structure. A block size of 0 selects
        /// variable-length blocks.
        /// </summary>
        struct TAPE_SET_MEDIA_PARAMETERS
        {
            public uint BlockSize;
        }

        struct TAPE_SET_DRIVE_PARAMETERS
        {
            public byte ECC;
            public byte Compression;
            public byte DataPadding;
            public byte ReportSetmarks;
            public uint EOTWarningZoneSize;
        }

        const uint GENERIC_READ = 0x80000000;
        const uint GENERIC_WRITE = 0x40000000;
        const uint OPEN_EXISTING = 3;
        /// <summary>
        /// TAPE_REWIND, LOGICAL_BLOCK and the SPACE values are SetTapePosition methods,
        /// TAPE_LOGICAL_POSITION is a GetTapePosition type, and TAPE_LOAD/UNLOAD are PrepareTape
        /// operations. Equal numbers in different groups, such as TAPE_REWIND and TAPE_LOAD, are
        /// not interchangeable.
        /// </summary>
        const uint TAPE_REWIND = 0;
        const uint TAPE_LOGICAL_BLOCK = 2;
        const uint TAPE_SPACE_END_OF_DATA = 4;
        const uint TAPE_SPACE_FILEMARKS = 6;
        const uint TAPE_LOGICAL_POSITION = 1;
        const uint TAPE_LOAD = 0;
        const uint TAPE_UNLOAD = 1;

        /// <summary>
        /// Owned by this object and shared with _scsiIo, so closing it also ends the SCSI path.
        /// </summary>
        private readonly SafeFileHandle _handle;
        private readonly SCSIIo _scsiIo;

        /// <summary>
        /// Opens the drive with the access asked for, exclusively.
        /// </summary>
        public TapeServerLTO34(string devicePath, bool read, bool write)
        {
            // Share mode 0 opens the drive exclusively. The access mask is the OR of the requested
            // flags, so both flags false gives an access of 0.
            _handle = CreateFile(devicePath, (read ? GENERIC_READ : 0) | (write ? GENERIC_WRITE : 0), 0, IntPtr.Zero,
                OPEN_EXISTING, 0, IntPtr.Zero);
            if (_handle.IsInvalid)
                throw new Win32Exception();
            // SCSIIo is created only after the handle is known to be valid.
            _scsiIo = new SCSIIo(_handle);
        }

        /// <summary>
        /// For example, an end-of-data result of 1104 becomes a Win32Exception whose
        /// NativeErrorCode is 1104, while 0 passes silently.
        /// </summary>
        static void Check(int error)
        {
            if (error != 0)
                throw new Win32Exception(error);
        }

        public void PrepareTape(PrepareTapeOperation operation, bool Immediate)
        {
            // Rewind goes through SetTapePosition rather than PrepareTape. Unload, Unthread and
            // Eject all become TAPE_UNLOAD. Load, LoadThread, LoadThreadReverseScreen and any
            // other value fall to the default and become TAPE_LOAD.
            switch (operation)
            {
                case PrepareTapeOperation.Rewind:
                    Check(SetTapePosition(_handle, TAPE_REWIND, 0, 0, 0, Immediate));
                    break;
                case PrepareTapeOperation.Unload:
                case PrepareTapeOperation.Unthread:
                case PrepareTapeOperation.Eject:
                    Check(PrepareTape(_handle, TAPE_UNLOAD, Immediate));
                    break;
                default:
                    Check(PrepareTape(_handle, TAPE_LOAD, Immediate));
                    break;
            }
        }

        public void Eject()
        {
            // Passes false for immediate, so this waits for the unload to finish before returning.
            PrepareTape(PrepareTapeOperation.Eject, false);
        }

        public void SetTapeParameters(SetAndGetTapeParametersOperationTypes type, TapeSetMediaParameters parameters)
        {
            // The ulong BlockSize is cast to the DWORD the API takes. type must be Media for the
            // media structure to be read correctly.
            var media = new TAPE_SET_MEDIA_PARAMETERS { BlockSize = (uint)parameters.BlockSize };
            Check(SetTapeParameters(_handle, (uint)type, ref media));
        }

        public void SetTapeParameters(SetAndGetTapeParametersOperationTypes type, TapeSetDriveParameters parameters)
        {
            // Only Compression is carried over, so ECC, DataPadding, ReportSetmarks and
            // EOTWarningZoneSize are sent as zero.
            var drive = new TAPE_SET_DRIVE_PARAMETERS { Compression = parameters.Compression };
            Check(SetTapeParameters(_handle, (uint)type, ref drive));
        }

        public void GetTapeParameters(SetAndGetTapeParametersOperationTypes type, ref GetTapeMediaParameters parameters)
        {
            // size tells the API how large the receiving buffer is. Marshal.SizeOf gives the
            // unmanaged size of the structure.
            uint size = (uint)Marshal.SizeOf(typeof(TAPE_GET_MEDIA_PARAMETERS));
            Check(GetTapeParameters(_handle, (uint)type, ref size, out TAPE_GET_MEDIA_PARAMETERS media));
            // parameters is a class instance that is filled in place, so it must not be null. Only
            // after a successful call is it touched.
            parameters.Capacity = media.Capacity;
            parameters.Remaining = media.Remaining;
            parameters.BlockSize = media.BlockSize;
            parameters.PartitionCount = media.PartitionCount;
            parameters.WriteProtected = media.WriteProtected != 0;
        }

        public void GetTapeParameters(SetAndGetTapeParametersOperationTypes type, ref GetTapeDriveParameters parameters)
        {
            uint size = (uint)Marshal.SizeOf(typeof(TAPE_GET_DRIVE_PARAMETERS));
            Check(GetTapeParameters(_handle, (uint)type, ref size, out TAPE_GET_DRIVE_PARAMETERS drive));
            // Only these five drive values are copied. The BOOLEAN byte becomes true for any
            // nonzero value.
            parameters.Compression = drive.Compression != 0;
            parameters.DefaultBlockSize = drive.DefaultBlockSize;
            parameters.MaximumBlockSize = drive.MaximumBlockSize;
            parameters.MinimumBlockSize = drive.MinimumBlockSize;
            parameters.MaximumPartitionCount = drive.MaximumPartitionCount;
        }

        public uint getTapeMaxBlockSize()
        {
            var drive = new GetTapeDriveParameters();
            GetTapeParameters(SetAndGetTapeParametersOperationTypes.Drive, ref drive);
            return drive.MaximumBlockSize;
        }

        /// <summary>
        /// Capacity in bytes of the partition in use.
        /// </summary>
        public long getTapesize()
        {
            var media = new GetTapeMediaParameters();
            GetTapeParameters(SetAndGetTapeParametersOperationTypes.Media, ref media);
            return media.Capacity;
        }

        public void ReadPartitionsListAttribute(out int firstPartition, out int partitionCount)
        {
            // GetpartitionList takes its out arguments in the order count then first, the reverse
            // of this method's order.
            new ReadWriteAttribute().GetpartitionList(_scsiIo, out partitionCount, out firstPartition);
        }

        /// <summary>
        /// Locates to logical object lba of partition; past the end of data it throws, leaving the
        /// drive at the end of data.
        /// </summary>
        public void SetTapePosition(DestType destType, uint partition, ulong lba, bool Immediate = false)
        {
            // The tape API counts partitions from 1, hence partition + 1. The position is split
            // into DWORDs, so lba 0x100000005 goes as low 5 and high 1.
            Check(SetTapePosition(_handle, TAPE_LOGICAL_BLOCK, partition + 1, (uint)lba, (uint)(lba >> 32), Immediate));
        }

        public void GetTapePosition(PositionType type, out uint partition, out ulong lba)
        {
            Check(GetTapePosition(_handle, TAPE_LOGICAL_POSITION, out partition, out uint low, out uint high));
            // Turns the API's 1-based partition back to drive numbering, so 1 becomes 0. A
            // reported 0 wraps to uint.MaxValue because the arithmetic is unsigned.
            partition -= 1;
            // Joins the DWORDs back together, so high 1 and low 5 give 0x100000005.
            lba = (ulong)high << 32 | low;
        }

        /// <summary>
        /// Spaces over count filemarks (backwards when negative: it stops on the beginning side of
        /// the last one crossed), or to the end of data.
        /// </summary>
        public void Space(Code code, int count)
        {
            if (code == Code.SpaceEndOfData)
                Check(SetTapePosition(_handle, TAPE_SPACE_END_OF_DATA, 0, 0, 0, false));
            else
                Check(SetTapePosition(_handle, TAPE_SPACE_FILEMARKS, 0, (uint)count, count < 0 ? uint.MaxValue : 0, false));
        }

        /// <summary>
        /// Reads one block into buf from blockLocatorType on, at most count bytes.
        /// </summary>
        public bool Read(byte[] buf, uint count, out uint blocksRead, uint blockLocatorType = 0)
        {
            // Pinning keeps the GC from moving buf while native code writes into it. The finally
            // block frees the pin on every path.
            GCHandle pin = GCHandle.Alloc(buf, GCHandleType.Pinned);
            try
            {
                // blockLocatorType is used as a byte offset into buf, so count must fit in
                // buf.Length minus that offset. blocksRead receives the byte count that ReadFile
                // reports.
                return ReadFile(_handle, pin.AddrOfPinnedObject() + (int)blockLocatorType, count, out blocksRead, IntPtr.Zero);
            }
            finally
            {
                pin.Free();
            }
        }

        /// <summary>
        /// Writes count bytes of buf from offset on as one block.
        /// </summary>
        public bool Write(byte[] buf, uint count, out uint written, uint offset = 0)
        {
            GCHandle pin = GCHandle.Alloc(buf, GCHandleType.Pinned);
            try
            {
                // One WriteFile call puts one block on tape. offset plus count must stay within
                // buf.
                return WriteFile(_handle, pin.AddrOfPinnedObject() + (int)offset, count, out written, IntPtr.Zero);
            }
            finally
            {
                pin.Free();
            }
        }

        public void WriteTapemark(TapemarkType type, uint count = 1, bool immediate = false)
        {
            // The enum value is passed unchanged as the native tapemark type, and count marks are
            // written in one call.
            Check(WriteTapemark(_handle, (uint)type, count, immediate));
        }

        public void EraseTape(EraseType type, bool immediate = false)
        {
            Check(EraseTape(_handle, (uint)type, immediate));
        }

        public List<MamAttribute> ReadAttributesValues(byte partition)
        {
            // A new ReadWriteAttribute is built for each call, and each one works over the shared
            // _scsiIo.
            return new ReadWriteAttribute().GetattributesValues(_scsiIo, partition);
        }

        public void SaveAttributeValue(byte partition, MamAttribute attribute)
        {
            new ReadWriteAttribute().SetAttributesValues(_scsiIo, attribute, partition, false);
        }

        /// <summary>
        /// The medium partition mode page (11h) with its header and block descriptor.
        /// </summary>
        public ModeParameterList10<MediumPartitionModePage> GetPartitionScheme()
        {
            // MODE SENSE(10) asks for the current values of page 11h. allocationLength caps the
            // returned data at 128 bytes.
            var sense = new ModeSense10<MediumPartitionModePage>
            {
                pageCode = 0x11,
                pc = PageControl.Current,
                allocationLength = 128
            };
            return sense.Execute<ModeParameterList10<MediumPartitionModePage>>(_scsiIo);
        }

        public void SavePartitionScheme(ModeParameterList10<MediumPartitionModePage> scheme)
        {
            // MODE SELECT(10) with the page-format bit set. Datalength comes from the scheme
            // itself, so the length sent matches the parameter list.
            var select = new ModeSelect10<MediumPartitionModePage>
            {
                PageFormat = true,
                ParameterList = scheme,
                Datalength = scheme.GetLength()
            };
            select.Execute<MediumPartitionModePage>(_scsiIo);
        }

        public void FormatMedium(FormatEnum format)
        {
            new FormatMedium().Execute(_scsiIo, format);
        }

        public DeviceIdentificationVpdPage getDeviceIdentificationVpdPage()
        {
            // INQUIRY with EVPD set asks for VPD page 83h rather than standard inquiry data,
            // allowing up to 255 bytes.
            var inquiry = new Inquiry { allocationLength = 0xFF, evpd = true, pageCode = 0x83 };
            return inquiry.getDeviceIdentificationVpdPage(_scsiIo);
        }

        public void closeHandle()
        {
            // Returning early on an invalid or closed handle makes a second call harmless.
            if (_handle.IsInvalid || _handle.IsClosed)
                return;
            CloseHandle(_handle.DangerousGetHandle());
            // Marks the SafeFileHandle invalid so its own release does not close the value that
            // was already closed above.
            _handle.SetHandleAsInvalid();
        }
    }

    /// <summary>
    /// The forms of Read and Write whose count argument is passed by ref (013
    /// LinearTapeFileSystemLimited, 020 TvMigrator); they behave as the out forms.
    /// </summary>
    public static class TapeServerLTO34RefForms
    {
        /// <summary>
        /// An out parameter does not accept a ref argument, so calls that pass ref fall through to
        /// these extensions. The incoming value is ignored and overwritten.
        /// </summary>
        public static bool Read(this TapeServerLTO34 tape, byte[] buf, uint count, ref uint blocksRead, uint blockLocatorType = 0)
        {
            return tape.Read(buf, count, out blocksRead, blockLocatorType);
        }

        public static bool Write(this TapeServerLTO34 tape, byte[] buf, uint count, ref uint written, uint offset = 0)
        {
            return tape.Write(buf, count, out written, offset);
        }
    }
}
