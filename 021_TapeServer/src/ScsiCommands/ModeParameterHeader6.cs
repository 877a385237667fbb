using System;

namespace TapeServer.ScsiCommands
{
    /// <summary>
    /// Defines the responce to a mode sense6 command
    /// </summary>
    public class ModeParameterHeader6
    {
        /// <summary>
        /// This is the length
        /// </summary>
        public byte modeDataLength;

        /// <summary>
        /// as per OP-wp0713161 should be 0
        /// </summary>
        public byte mediumType = 0;

        /// <summary>
        /// as per OP-wp0713161 and OP-id2 should be 0
        /// </summary>
        public byte deviceSpecificParameter = 0;

        /// <summary>
        /// as per OP-wp0713161 and OP-id2 should be 0
        /// </summary>
        public byte blockDescriptorLength = 0;

      

        /// <summary>
        /// The array must hold at least 4 bytes.
        /// </summary>
        public ModeParameterHeader6(byte[] bytes)
        {
            modeDataLength = bytes[0];
            mediumType = bytes[1];
            deviceSpecificParameter = bytes[2];
            blockDescriptorLength = bytes[3];
        }

        public ModeParameterHeader6()
        {
        }

        public byte GetLength()
        {
            return 4;
        }

        public Byte[] GetBinary()
        {
            return new byte[] { modeDataLength, mediumType, deviceSpecificParameter, blockDescriptorLength };
        }
    }
}
