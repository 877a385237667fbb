namespace TapeServer.ScsiCommands
{
    public class AllowOverWrite
    {
        public AllowOverWrite()
        {
        }

        /// <summary>
        /// A fixed 16-byte CDB. Only bytes 0, 2 and 11 are non-zero.
        /// </summary>
        void getBinary(byte[] cdb)
        {
            cdb[0] = 0x82; /*Operation Code (82h)*/
            cdb[1] = 0x00; /*Reserved*/
            cdb[2] = 0x01;
            cdb[3] = 0x00;

            cdb[4] = 0x00;
            cdb[5] = 0x00;
            cdb[6] = 0x00;
            cdb[7] = 0x00;
            
            cdb[8] = 0x00;
            cdb[9] = 0x00;
            cdb[10] = 0x00;
            cdb[11] = 0x01;
            
            cdb[12] = 0x00;
            cdb[13] = 0x00;
            cdb[14] = 0x00;
            cdb[15] = 0x00;
        }

        /// <summary>
        /// Send the allow overwrite command to the specified handle.
        /// </summary>
        /// <param name="handle">device to send the command to</param>
        /// <returns>result of the device io control call</returns>
        public int doMove(SCSIIo handle)
        {
            // Sends the command with direction 2 and a 512-byte buffer. The raw result is
            // returned, with no sense check.
            var cbd = new byte[16];
            var senseBuffer = new byte[32];
            getBinary(cbd);

            var outBuffer = new byte[512];

            uint byteReturned = 0;
            var result = handle.deviceIoControl(cbd, 2, outBuffer, 512, senseBuffer, ref byteReturned);

            return result;
        }

    }
}
