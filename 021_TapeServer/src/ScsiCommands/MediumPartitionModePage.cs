/*
 * Converts the medium partition mode page, page code 11h, between raw bytes and its flag, count
 * and partition-size properties. The constructor expects the page's first byte at index 0 and uses
 * the page length in byte 1 to decide how many two-byte sizes follow from byte 8. GetBinary writes
 * the same layout back and recomputes that length from PartitionSize. The parameterless
 * constructor leaves PartitionSize null, so it must be set before PageLength, GetLength or
 * GetBinary are used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TapeServer.ScsiCommands
{
    public class MediumPartitionModePage : ICommandPartByteCodeProvider
    {
        public MediumPartitionModePage(byte[] bytes)
        {
            Ps = ((bytes[0] & System.Convert.ToByte("10000000", 2)) > 0);
            Spf = ((bytes[0] & System.Convert.ToByte("01000000", 2)) > 0);
            MaximumAdditionalPartition = bytes[2];
            AdditionalPartitionsDefined = bytes[3];
            FixedDataPartition = ((bytes[4] & System.Convert.ToByte("10000000", 2)) > 0);
            SelectDataPartition = ((bytes[4] & System.Convert.ToByte("01000000", 2)) > 0);
            InitiatorDataPartition = ((bytes[4] & System.Convert.ToByte("00100000", 2)) > 0);
            // Psum sits in bits 3–4 of byte 4 and is shifted down to a value from 0 to 3.
            Psum = (bytes[4] & System.Convert.ToByte("00011000", 2)) >> 3;
            PartitionOnFormat = ((bytes[4] & System.Convert.ToByte("00000100", 2)) > 0);
            Clear = ((bytes[4] & System.Convert.ToByte("00000010", 2)) > 0);
            Addp = ((bytes[4] & System.Convert.ToByte("00000001", 2)) > 0);
            MediumFormatRecognition = bytes[5];
            // Only the low four bits of byte 6 are kept, and byte 7 is never read.
            PartitionUnits =(byte)(bytes[6] & System.Convert.ToByte("00001111", 2));
            PartitionSize=new List<ushort>();
            // The sizes take up bytes[1] − 6 bytes starting at index 8; a page length of 0x0A
            // gives indexes 8 and 10, so two big-endian sizes.
            for (int i = 8; i < 8+bytes[1]-6; i+=2)
            {
                PartitionSize.Add((ushort)(bytes[i]*256+bytes[i+1]));
            }
        }

        public MediumPartitionModePage()
        {
        }

        public bool Ps {get; set;}

        public int PageCode { get { return 0x11; } }

        public bool Spf {get; set;}

        public byte PageLength {get { return (byte)(6+PartitionSize.Count*2);} }

        public byte MaximumAdditionalPartition {get; set;}

        public byte AdditionalPartitionsDefined {get; set;}

        public bool FixedDataPartition {get; set;}

        public bool SelectDataPartition {get; set;}

        public bool InitiatorDataPartition {get; set;}

        public int Psum {get; set;}

        public bool PartitionOnFormat {get; set;}

        public bool Clear {get; set;}

        public bool Addp {get; set;}

        public byte MediumFormatRecognition{ get; set; }

        public byte PartitionUnits {get; set;}

        public List<ushort> PartitionSize {get; set;} 

        public byte GetLength()
        {
            return (byte)(8 + PartitionSize.Count*2);
        }

        public byte[] GetBinary()
        {
            var response = new byte[GetLength()];
            response[0] = (byte)(response[0] | (Ps ? Convert.ToByte("10000000",2) : Convert.ToByte("00000000",2)));
            response[0] = (byte)(response[0] | (Spf ? Convert.ToByte("01000000",2) : Convert.ToByte("00000000",2)));
            // The constant writes 11h into the low six bits, the same page code that PageCode
            // returns.
            response[0] = (byte)(response[0] | (Convert.ToByte("00010001",2)));

            response[2] = (MaximumAdditionalPartition);
            response[3] = (AdditionalPartitionsDefined);

            response[4] = (byte)(response[4] | (FixedDataPartition ? Convert.ToByte("10000000",2) : Convert.ToByte("00000000",2)));
            response[4] = (byte)(response[4] | (SelectDataPartition ? Convert.ToByte("01000000",2) : Convert.ToByte("00000000",2)));
            response[4] = (byte)(response[4] | (InitiatorDataPartition ? Convert.ToByte("00100000",2) : Convert.ToByte("00000000",2)));
            // Psum is shifted without masking, so it must stay within 0–3 to remain inside bits
            // 3–4.
            response[4] = (byte)(response[4] | (Psum << 3));
            response[4] = (byte)(response[4] | (PartitionOnFormat ? Convert.ToByte("00000100",2) : Convert.ToByte("00000000",2)));
            response[4] = (byte)(response[4] | (Clear ? Convert.ToByte("00000010",2) : Convert.ToByte("00000000",2)));
            response[4] = (byte)(response[4] | (Addp ? Convert.ToByte("00000001",2) : Convert.ToByte("00000000",2)));

            response[5] = (MediumFormatRecognition);

            // PartitionUnits is written as a whole byte, so only values up to 15 survive the
            // parser's low-nibble mask.
            response[6] = (PartitionUnits);

            var i = 8;
            foreach (var partition in PartitionSize)
            {
                IntPtr ptr = Marshal.AllocHGlobal(2);
                System.Runtime.InteropServices.Marshal.StructureToPtr((ushort)partition, ptr, false);
                // Taking byte 1 and then byte 0 of the marshaled ushort gives big-endian order on
                // a little-endian host, so 1000 becomes 03 E8.
                response[i] = System.Runtime.InteropServices.Marshal.ReadByte(ptr, 1);
                response[i+1] = System.Runtime.InteropServices.Marshal.ReadByte(ptr, 0);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                i=i+2;
            }

            // The page length excludes the two header bytes: with three partitions the page is 14
            // bytes and byte 1 holds 12, which matches PageLength.
            response[1] = (byte)(8 + PartitionSize.Count*2 - 2);

            return response;
        }
    }
}
