/*
 * Converts a tape drive's one-byte device-specific parameter to and from three fields: speed in
 * bits 0–3, buffered mode in bits 4–6 and write protection in bit 7.
 */
namespace TapeServer.ScsiCommands
{
    public class TapeDriveSpecificParameter
    {
        public TapeDriveSpecificParameter.BuffredModes BufferedMode;

        public TapeDriveSpecificParameter.Speeds Speed;

        public bool WriteProtected;

        public TapeDriveSpecificParameter(byte value)
        {
            // The low four bits give the speed, so 0x93 gives 3, which is Increasing2.
            this.Speed = (TapeDriveSpecificParameter.Speeds)((byte)(value & 15));
            // Bits 4–6 give the buffered mode, so 0x93 gives 1, which is GoodOnBuff.
            this.BufferedMode = (TapeDriveSpecificParameter.BuffredModes)((byte)(value >> 4 & 7));
            // Shifting a byte right by seven leaves only bit 7, so this is true exactly when the
            // top bit is set.
            this.WriteProtected = ((value >> 7) != 0);
        }

        public void GetValue(ref byte value)
        {
            value = 0;
            // Packs the fields back in the same layout, so a value decoded from 0x93 gives back
            // 0x93.
            value = (byte)((byte)(this.WriteProtected ? 128 : 0) | (byte)this.BufferedMode << 4 | (byte)this.Speed);
        }

        ~TapeDriveSpecificParameter()
        {
        }

        /// <summary>
        /// Eight members, one for each value of the three-bit field.
        /// </summary>
        public enum BuffredModes : byte
        {
            GoodOnMedium,

            GoodOnBuff,

            GoodOnBuffAndOtherInitiatorsOnMedium,

            Reserved1,

            Reserved2,

            Reserved3,

            Reserved4,

            Reserved5
        }
        /// <summary>
        /// Sixteen members, one for each value of the four-bit field.
        /// </summary>
        public enum Speeds : byte
        {
            Default,

            Lowest,

            Increasing1,

            Increasing2,

            Increasing3,

            Increasing4,

            Increasing5,

            Increasing6,

            Increasing7,

            Increasing8,

            Increasing9,

            Increasing10,

            Increasing11,

            Increasing12,

            Increasing13,

            Increasing14
        }
    }
}
