namespace TapeServer.ScsiCommands
{
    public class Move
    {

        /// <summary>
        /// source address returned from READ ELEMENT STATUS
        /// as per OP-dp070202
        /// </summary>
        public byte[] sourceAddress;
        /// <summary>
        /// destination address returned from READ ELEMENT STATUS
        /// as per OP-dp0702262
        /// </summary>
        public byte[] destinationAddress;
        public Move()
        {
        }

        void getBinary(byte[] cdb)
        {
            // A 12-byte CDB. Both addresses must hold at least 2 bytes and are copied as given.
            cdb[0] = 0xA5; /*Operation Code (A5h)*/
            cdb[1] = 0x00; /*Reserved*/
            cdb[2] = 0x00;
            cdb[3] = 0x00;

            cdb[4] = sourceAddress[0];
            cdb[5] = sourceAddress[1];

            cdb[6] = destinationAddress[0];
            cdb[7] = destinationAddress[1];

            cdb[8] = 0x00;
            cdb[9] = 0x00;
            cdb[10] = 0x00;
            cdb[11] = 0x00;
        }

        /// <summary>
        /// Move the medium from the source address to the destination address using the specified handle.
        /// </summary>
        /// <param name="handle">device to send the command to</param>
        /// <returns>result of the device io control call</returns>
        public int doMove(SCSIIo handle)
        {
            var cbd = new byte[16];
            var senseBuffer = new byte[32];
            getBinary(cbd);

            var outBuffer = new byte[512];

            uint byteReturned = 0;
            // The transfer length is 0, so outBuffer is never filled.
            var result = handle.deviceIoControl( cbd, 1, outBuffer, 0, senseBuffer, ref byteReturned);

            return result;
        }

    }
}
