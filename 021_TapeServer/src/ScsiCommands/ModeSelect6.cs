namespace TapeServer.ScsiCommands
{
    public class ModeSelect6<TE>
    {
        int operationCode;

        public byte[] parameterlist;

        /// <summary>
        /// as per dp7531405 this should always be set to 1
        /// </summary>
        public bool Pf;

        /// <summary>
        /// As per OP- fw v22e doesnt support this muct be 0
        /// </summary>
        public bool Sp;

        /// <summary>
        /// as per dp7531405 this should always be set to C (12 bytes)
        /// </summary>
        public byte ParameterListLength;

        public ModeParameterList6<TE> ParameterList;

        public ModeSelect6()
        {
        }


        public void FillCbd(byte[] cdb)
        {
            operationCode = 0x15;
            cdb[0] = (byte)operationCode;
            // SP is bit 0 of byte 1 and PF is bit 4, which is worth 16.
            cdb[1] = (byte)((Sp == true ? 1 : 0));
            cdb[1] += (byte)(Pf == true ? 16 : 0);
            cdb[4] = ParameterListLength;
            cdb[5] = 0;
        }

        public int Execute<T>(SCSIIo safeFileHandle)
        {

            var parameters = new byte[16];
            var senseBuffer = new byte[32];

            
            FillCbd(parameters);

            // The buffer is sized to ParameterListLength. A parameter list longer than that makes
            // CopyTo throw.
            var outBuffer = new byte[ParameterListLength];
            ParameterList.GetBinary().CopyTo(outBuffer, 0);

            uint byteReturned = 0;
            var result = safeFileHandle.deviceIoControl(parameters, 0, outBuffer, ParameterListLength, senseBuffer, ref byteReturned);


            // The raw result is returned. Sense data is not examined here, so callers must check
            // the result.
            return result;
        }

    }
}
