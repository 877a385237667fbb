namespace TapeServer.ScsiCommands
{
    public class ModeSense6<ModePage>
    {
        int operationCode;

        /// <summary>
        /// As per OP-dp0702262 should always be 0
        /// </summary>
        public bool dbd;

        /// <summary>
        /// as per OP-dp0702262 should be 0
        /// </summary>
        public PageControl pc;
        
        /// <summary>
        /// as per OP-dp0702262 should be 0
        /// </summary>
        public int pageCode;

        /// <summary>
        /// as per OP-id3, as per dp7531405 this should be set to 0
        /// </summary>
        public int subPageCode;

        /// <summary>
        /// as per OP-dp070262 this should be at least 0x1c and we use full page
        /// as per dp7531405 this should be 0x1C
        /// </summary>
        public byte allocationLength;

        public ModeSense6()
        {
        }


        public void FillCbd(byte[] cdb)
        {
            operationCode = 0x1a;
            cdb[0] = (byte)operationCode;
            cdb[1] = 0;

            if (dbd)
            {
                cdb[1] = (byte)(cdb[1] | (int)0x08);
            }
            else
            {
                // ANDing with zero clears byte 1, so DBD stays off.
                cdb[1] = (byte)(cdb[1] & (byte)0);
            }
            cdb[2] = (byte)(pageCode);
            // The page control value is added to the page code. The sum is only correct if the pc
            // values use bits the page code never sets.
            cdb[2] += (byte)((int)pc);
            cdb[3] = (byte)(subPageCode);
            cdb[4] = allocationLength;
            cdb[5] = 0;
        }

        public T Execute<T>(SCSIIo safeFileHandle)
        {

            var parameters = new byte[16];
            var senseBuffer = new byte[32];

            
            FillCbd(parameters);

            var outBuffer = new byte[128];

            uint byteReturned = 0;
            // The 128-byte buffer is used whatever allocationLength says. A zero result or sense
            // data with an error throws instead of returning an unfilled buffer, as ModeSense10 does.
            var result = safeFileHandle.deviceIoControl(parameters,1, outBuffer, 128, senseBuffer, ref byteReturned);
            var sense = new SenseInfo(senseBuffer);
            if (result == 0 || sense.HasError)
            {
                throw new System.Exception("SCSI ERROR mode sense " + sense.AdditionalSenseCode.ToString());
            }

            return (T)(object)new ModeParameterList6<ModePage>(outBuffer);
        }

    }
}
