/*
 * Sends SCSI commands to a device handle through Windows DeviceIoControl. The constructor asks the
 * driver for the device's SCSI address with IOCTL_SCSI_GET_ADDRESS and throws if that fails.
 * deviceIoControl packs a pass-through-direct request into unmanaged memory, with a sense buffer
 * placed right after it. The caller's data buffer stays pinned so the device can read it or fill
 * it directly. The method then copies the sense bytes and the count of bytes transferred back to
 * the caller.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace TapeServer
{
    public class SCSIIo
    {
        /// <summary>
        /// Supplied by the caller; this class never closes it.
        /// </summary>
        private readonly SafeFileHandle _handle;
        private struct SCSI_ADDRESS
        {
            public uint Length;
            public byte PortNumber;
            public byte PathId;
            public byte TargetId;
            public byte Lun;
        }

        private SCSI_ADDRESS _address;

        const int IOCTL_SCSI_PASS_THROUGH_DIRECT = 0x4d014;
        const int IOCTL_SCSI_GET_ADDRESS = 0x41018;

        /// <summary>
        /// SCSI_IOCTL_DATA_IN and SCSI_IOCTL_DATA_OUT of the pass-through request.
        /// </summary>
        public const byte scsi_io_control_direction_in = 1;
        public const byte scsi_io_control_direction_out = 0;

        [DllImport("Kernel32.dll", EntryPoint = "DeviceIoControl", SetLastError = true)]
        static extern int DIC(SafeFileHandle handle, int method, IntPtr inbuff, int length, IntPtr outBuff, int lengthOut,
            out int inReturned,
            IntPtr overlap);

        /// <summary>
        /// Managed mirror of the native SCSI_PASS_THROUGH_DIRECT header; field order must match the
        /// native layout, because the struct is marshalled byte for byte.
        /// </summary>
        struct _SCSI_PASS_THROUGH_DIRECT
        {
            public ushort Length;
            public byte ScsiStatus;
            public byte PathId;
            public byte TargetId;
            public byte Lun;
            public byte CdbLength;
            public byte SenseInfoLength;
            public byte DataIn;
            public uint DataTransferLength;
            public uint TimeOutValue;
            public IntPtr DataBuffer;
            public uint SenseInfoOffset;

            /// <summary>
            /// The native CDB field is a fixed 16-byte array, declared here as a block of that size
            /// and filled with Marshal.Copy.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = 0x10)]
            [System.Runtime.CompilerServices.UnsafeValueType]
            public struct CdbBuffer
            {
                public byte FixedElementField;
            }
            public CdbBuffer Cdb;
        }

        /// <summary>
        /// Header followed by a 32-byte sense area; SenseInfoOffset points the driver at ucSenseBuf
        /// inside this same block.
        /// </summary>
        struct _SCSI_PASS_THROUGH_DIRECT_WITH_BUFFER
        {
            public _SCSI_PASS_THROUGH_DIRECT sptd;
            public uint Filler;    // realign buffers to double word boundary
            [System.Runtime.CompilerServices.UnsafeValueType]
            [StructLayout(LayoutKind.Sequential, Size = 0x20)]
            public struct SenseBuffer
            {
                public byte FixedElementField;
            }
            public SenseBuffer ucSenseBuf;
        }

        public SCSIIo(SafeFileHandle handle)
        {
            this._handle = handle;


            SCSI_ADDRESS sa = new SCSI_ADDRESS();

            int RetVal = 0;

            int BytesReturned = 0;




            int NumBytes = Marshal.SizeOf(typeof(SCSI_ADDRESS));



            // Pinning boxes a copy of sa, so the driver writes into the box and the result is read
            // back from Gch.Target, not from sa.
            GCHandle Gch = GCHandle.Alloc(sa, GCHandleType.Pinned);



            RetVal = DIC(


                handle,


                (int)IOCTL_SCSI_GET_ADDRESS,


                Gch.AddrOfPinnedObject(),


                NumBytes,


                Gch.AddrOfPinnedObject(),


                NumBytes,


                out BytesReturned,


                IntPtr.Zero);


            // Created straight after the call so it captures that call's last Win32 error before
            // any other call can replace it.
            Win32Exception w32ex = new Win32Exception();

            _address = (SCSI_ADDRESS)Gch.Target;



            Gch.Free();


            // The handle is freed before the check, so no pinned handle leaks when the exception
            // is thrown.
            if (RetVal != 1)
            {
                throw w32ex;
            }



        }

        /// <summary>
        /// Sends one CDB through IOCTL_SCSI_PASS_THROUGH_DIRECT. The CDB length follows from the
        /// opcode group; the 32 sense bytes are copied to sense and bytesReturned gets the bytes
        /// transferred. Returns the DeviceIoControl result: non-zero when the request reached the
        /// device, whose own failure shows in the sense data.
        /// </summary>
        public int deviceIoControl(byte[] cdb, byte dataIn, byte[] buffer, uint length, byte[] sense, ref uint bytesReturned)
        {
            var request = new _SCSI_PASS_THROUGH_DIRECT_WITH_BUFFER();
            int size = Marshal.SizeOf(typeof(_SCSI_PASS_THROUGH_DIRECT_WITH_BUFFER));
            int senseOffset = (int)Marshal.OffsetOf(typeof(_SCSI_PASS_THROUGH_DIRECT_WITH_BUFFER), "ucSenseBuf");
            int cdbOffset = (int)Marshal.OffsetOf(typeof(_SCSI_PASS_THROUGH_DIRECT), "Cdb");
            // Pinned for the whole call, because DataBuffer hands the driver the array's raw
            // address for a direct transfer.
            GCHandle data = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                request.sptd.Length = (ushort)Marshal.SizeOf(typeof(_SCSI_PASS_THROUGH_DIRECT));
                // CDB length from the opcode group: below 0x20 gives 6 bytes, 0x20 to 0x5F gives
                // 10, 0x80 to 0x9F gives 16, anything else gives 12. For example, 0x12 gives 6 and
                // 0xB8 gives 12.
                request.sptd.CdbLength = (byte)(cdb[0] < 0x20 ? 6 : cdb[0] < 0x60 ? 10 : cdb[0] >= 0x80 && cdb[0] < 0xA0 ? 16 : 12);
                request.sptd.SenseInfoLength = 0x20;
                request.sptd.DataIn = dataIn;
                request.sptd.DataTransferLength = length;
                // Timeout is in seconds, 3600, so slow changer moves do not time out.
                request.sptd.TimeOutValue = 60 * 60;
                request.sptd.DataBuffer = data.AddrOfPinnedObject();
                request.sptd.SenseInfoOffset = (uint)senseOffset;
                Marshal.StructureToPtr(request, ptr, false);
                // The CDB is copied after the struct, because StructureToPtr writes the Cdb field
                // as zeros; any bytes beyond CdbLength are dropped.
                Marshal.Copy(cdb, 0, ptr + cdbOffset, Math.Min(cdb.Length, (int)request.sptd.CdbLength));

                int bytes;
                // The same block serves as input and output, so the driver's status and sense data
                // land back in ptr.
                int result = DIC(_handle, IOCTL_SCSI_PASS_THROUGH_DIRECT, ptr, size, ptr, size, out bytes, IntPtr.Zero);

                Marshal.Copy(ptr + senseOffset, sense, 0, Math.Min(sense.Length, 0x20));
                // Reads the header back so that DataTransferLength holds the count the driver
                // reports, not the requested length.
                request = (_SCSI_PASS_THROUGH_DIRECT_WITH_BUFFER)Marshal.PtrToStructure(ptr, typeof(_SCSI_PASS_THROUGH_DIRECT_WITH_BUFFER));
                bytesReturned = request.sptd.DataTransferLength;
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
                data.Free();
            }
        }
    }

}
