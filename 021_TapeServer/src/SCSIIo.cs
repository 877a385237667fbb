using Microsoft.Win32.SafeHandles;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace TapeServer
{
    public class SCSIIo
    {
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

        [DllImport("Kernel32.dll", EntryPoint = "DeviceIoControl", SetLastError = true)]
        static extern int DIC(SafeFileHandle handle, int method, IntPtr inbuff, int length, IntPtr outBuff, int lengthOut,
            out int inReturned,
            IntPtr overlap);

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
            /// Lays out the CDB as 16 inline bytes, as the native structure's fixed array requires.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = 0x10)]
            [System.Runtime.CompilerServices.UnsafeValueType]
            public struct k
            {
                public byte FixedElementField;
            }
            public k Cdb;
        }

        struct _SCSI_PASS_THROUGH_DIRECT_WITH_BUFFER
        {
            public _SCSI_PASS_THROUGH_DIRECT sptd;
            public uint Filler;    // realign buffers to double word boundary
            /// <summary>
            /// Gives a 32-byte sense buffer that directly follows the pass-through header and the
            /// filler.
            /// </summary>
            [System.Runtime.CompilerServices.UnsafeValueType]
            [StructLayout(LayoutKind.Sequential, Size = 0x20)]
            public struct l
            {
                public byte FixedElementField;
            }
            public l ucSenseBuf;
        }

        public SCSIIo(SafeFileHandle handle)
        {
            this._handle = handle;


            SCSI_ADDRESS sa = new SCSI_ADDRESS();

            int RetVal = 0;

            int BytesReturned = 0;




            int NumBytes = Marshal.SizeOf(typeof(SCSI_ADDRESS));



            // Alloc boxes sa, so the ioctl writes into the pinned boxed copy, which serves as both
            // input and output buffer.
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


            // Created right after the call, so it captures the last Win32 error before other calls
            // can overwrite it.
            Win32Exception w32ex = new Win32Exception();

            // Read from the boxed copy through Target, because sa itself is never written.
            _address = (SCSI_ADDRESS)Gch.Target;



            Gch.Free();


            // Only a return of exactly 1 counts as success; the handle is already freed when this
            // throws.
            if (RetVal != 1)
            {
                throw w32ex;
            }



        }


    }

}
