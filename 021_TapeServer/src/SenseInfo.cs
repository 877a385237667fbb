/*
 * Wraps a sense buffer, joining bytes 12 and 13 (ASC and ASCQ) into one AdditionalSenseCode value
 * with byte 12 high, and reports an error when byte 0 is non-zero.
 */
using System;

namespace TapeServer
{
    public class SenseInfo
    {
        private readonly byte[] _sense;

        public SenseInfo(byte[] sense)
        {
            _sense = sense;

            ushort temp = new UInt16();
            temp |= sense[12];
            temp <<= 8;
            AdditionalSenseCode = (AdditionalSenseCode)Enum.ToObject(typeof(AdditionalSenseCode), (ushort)((ushort)sense[13] | temp));
        }

        public bool HasError
        {
            get => _sense[0] != 0;
        }

        public AdditionalSenseCode AdditionalSenseCode { get; set; }
    }
}
