/*
 * Reads and writes the 8-byte header of a ten-byte mode parameter list. The byte constructor
 * decodes big-endian lengths from bytes 0-1 and 6-7, the medium type, the tape device-specific
 * byte and the LONGLBA bit. GetBinary writes an 8-byte header, matching GetLength.
 */
using System;
using System.Runtime.InteropServices;


namespace TapeServer.ScsiCommands
{
        public class ModeParameterHeader10: ICommandPartByteCodeProvider
        {
        public short modeDataLength;
        public byte mediumType;
        public TapeDriveSpecificParameter deviceSpecificParameter;
        public bool longLba;
        public short blockDescriptorLength;

        public ModeParameterHeader10(byte[] bytes)
        {
            this.modeDataLength = (short)(bytes[1] + 256 * bytes[0]);
            this.mediumType = bytes[2];
            this.deviceSpecificParameter = new TapeDriveSpecificParameter(bytes[3]);
            this.longLba = ((bytes[4] & 0x01) == 0x01) ? true : false;

            this.blockDescriptorLength = (short)(bytes[7] + 256 * bytes[6]);

        }

        /// <summary>
        /// Leaves deviceSpecificParameter null, so it must be assigned before GetBinary is called.
        /// </summary>
        public ModeParameterHeader10()
        {

        }

        public byte GetLength()
        {
            return (byte)8;
        }

        public byte[] GetBinary()
        {
            byte [] data= new byte[8];
            IntPtr ptr = Marshal.AllocHGlobal(2);
            Marshal.StructureToPtr(this.modeDataLength, ptr, false);
            // Bytes 0 and 1 are always written as zero, and byte 5 stays zero.
            data[0] = 0x00;
            data[1] = 0x00;
            Marshal.FreeHGlobal(ptr);

            data[2] = this.mediumType;

            this.deviceSpecificParameter.GetValue(ref data[3]);

            data[4] = (this.longLba==true) ? (byte)Convert.ToByte("00000001",2) : (byte)0x00;

            // The block descriptor length goes out big-endian on a little-endian host: 8 gives
            // byte 6 as 0x00 and byte 7 as 0x08.
            ptr = Marshal.AllocHGlobal(2);
            Marshal.StructureToPtr(this.blockDescriptorLength, ptr, false);
            data[6] = Marshal.ReadByte(ptr, 1);
            data[7] = Marshal.ReadByte(ptr, 0);
            Marshal.FreeHGlobal(ptr);
            return data;
        }
    }
}
