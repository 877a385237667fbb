/*
 * Converts the volume coherency information attribute value between bytes and fields. The layout
 * is a one-byte length and the VCR, then two 8-byte big-endian numbers, then a two-byte big-endian
 * length and the application client data. The byte constructor and getData use the same layout.
 * Both rely on a little-endian host, where marshalled byte 0 is the low byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace TapeServer.ScsiCommands
{

    public class VolumeCoherencyInformation
    {
        public byte[] VCR { get; set; }
        public UInt64 VolumeCoherencyCount_generationNumber { get; set; }

        public UInt64 VolumeCoherencySetIdentifier_blockNumber { get; set; }

        public byte[] ApplicationClientSpecificInformation { get; set; }


        public VolumeCoherencyInformation()
        {
        }
        public VolumeCoherencyInformation(byte[] data)
        {
            // i is the VCR length. With i = 8, the count sits at bytes 9-16, the identifier at
            // 17-24, the data length at 25-26 and the data from 27.
            int i = data[0];
            VCR = new byte[i];
            Array.Copy(data, 1, VCR, 0, i);

            IntPtr p = Marshal.AllocHGlobal(8);
            for (int x = 0; x < 8; x++)
            {
                // For x = 0, the last byte of the field goes to the lowest address, so bytes i+1
                // to i+8 are read most significant first.
                Marshal.WriteByte(p, x, data[i + 8 - x]);

            }
            this.VolumeCoherencyCount_generationNumber = (UInt64)Marshal.PtrToStructure(p, typeof(UInt64));
            Marshal.FreeHGlobal(p);


            p = Marshal.AllocHGlobal(8);
            for (int x = 0; x < 8; x++)
            {
                Marshal.WriteByte(p, x, data[i + 16 - x]);

            }
            this.VolumeCoherencySetIdentifier_blockNumber = (UInt64)Marshal.PtrToStructure(p, typeof(UInt64));
            Marshal.FreeHGlobal(p);


            UInt16 j;
            j = (UInt16)((UInt16)data[i + 17] * 256 + (UInt16)data[i + 18]);
            ApplicationClientSpecificInformation = new byte[j];
            for (int x = 0; x < j; x++)
            {
                ApplicationClientSpecificInformation[x] = data[x + i + 19];
            }
        }

        public byte[] getData()
        {


            List<byte> data = new List<byte>();
            // The length byte keeps only the low 8 bits, so a VCR over 255 bytes no longer matches
            // its length byte.
            data.Add((byte)this.VCR.Length);
            data.AddRange(this.VCR);

            IntPtr p = Marshal.AllocHGlobal(8);
            Marshal.StructureToPtr(this.VolumeCoherencyCount_generationNumber, p, false);

            data.Add(Marshal.ReadByte(p, 7));
            data.Add(Marshal.ReadByte(p, 6));
            data.Add(Marshal.ReadByte(p, 5));
            data.Add(Marshal.ReadByte(p, 4));
            data.Add(Marshal.ReadByte(p, 3));
            data.Add(Marshal.ReadByte(p, 2));
            data.Add(Marshal.ReadByte(p, 1));
            data.Add(Marshal.ReadByte(p, 0));
            Marshal.FreeHGlobal(p);



            p = Marshal.AllocHGlobal(8);
            Marshal.StructureToPtr(this.VolumeCoherencySetIdentifier_blockNumber, p, false);

            data.Add(Marshal.ReadByte(p, 7));
            data.Add(Marshal.ReadByte(p, 6));
            data.Add(Marshal.ReadByte(p, 5));
            data.Add(Marshal.ReadByte(p, 4));
            data.Add(Marshal.ReadByte(p, 3));
            data.Add(Marshal.ReadByte(p, 2));
            data.Add(Marshal.ReadByte(p, 1));
            data.Add(Marshal.ReadByte(p, 0));


            Marshal.FreeHGlobal(p);



            p = Marshal.AllocHGlobal(4);
            Marshal.StructureToPtr(this.ApplicationClientSpecificInformation.Length, p, false);
            // Only the low two bytes of the application data length are written, high byte first.
            data.Add(Marshal.ReadByte(p, 1));
            data.Add(Marshal.ReadByte(p, 0));
            Marshal.FreeHGlobal(p);
            data.AddRange(this.ApplicationClientSpecificInformation);

            return data.ToArray();
        }
        }

}
