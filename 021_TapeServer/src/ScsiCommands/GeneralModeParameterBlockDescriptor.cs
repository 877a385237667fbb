/*
 * Converts the eight-byte general mode parameter block descriptor between raw bytes and density,
 * block-count and block-length properties.
 */
using System;
using System.Runtime.InteropServices;

namespace TapeServer.ScsiCommands
{
    public class GeneralModeParameterBlockDescriptor : ICommandPartByteCodeProvider 
    {
        public GeneralModeParameterBlockDescriptor()
        {

        }

        public GeneralModeParameterBlockDescriptor(byte[] bytes)
        {
            DensityCode = bytes[0];
            // Bytes 1–3 and 5–7 are big-endian 24-bit values and byte 4 is skipped; for example 00
            // 02 00 in bytes 5–7 gives a block length of 512.
            NumberOfBlocks = bytes[1] * 256 * 256 + bytes[2] * 256 + bytes[3];
            BlockLength = bytes[5] * 256 * 256 + bytes[6] * 256 + bytes[7];


        }

        public byte DensityCode { get; set; }
        public int NumberOfBlocks { get; set; }
        public int BlockLength { get; set; }

        public byte GetLength()
        {
            return 8;
        }

        public byte[] GetBinary()
        {
            var response = new byte[] { DensityCode, 0, 0, 0, 0, 0, 0, 0 };

            // Marshals the int into unmanaged memory and reads back bytes 2, 1 and 0, which on a
            // little-endian host writes the low three bytes most significant first. Any value
            // above 0xFFFFFF loses its top byte, and byte 4 stays zero.
            IntPtr ptr = Marshal.AllocHGlobal(4);
            System.Runtime.InteropServices.Marshal.StructureToPtr(this.NumberOfBlocks, ptr, false);

            response[1] = System.Runtime.InteropServices.Marshal.ReadByte(ptr, 2);
            response[2] = System.Runtime.InteropServices.Marshal.ReadByte(ptr, 1);
            response[3] = System.Runtime.InteropServices.Marshal.ReadByte(ptr, 0);

            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);

            ptr = Marshal.AllocHGlobal(4);
            System.Runtime.InteropServices.Marshal.StructureToPtr(this.BlockLength, ptr, false);

            response[5] = System.Runtime.InteropServices.Marshal.ReadByte(ptr, 2);
            response[6] = System.Runtime.InteropServices.Marshal.ReadByte(ptr, 1);
            response[7] = System.Runtime.InteropServices.Marshal.ReadByte(ptr, 0);

            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);

            return response;
        }
    }
}
