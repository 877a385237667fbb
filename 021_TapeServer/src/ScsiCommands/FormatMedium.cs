/*
 * Builds a six-byte FORMAT MEDIUM command with the chosen format in byte 2 and sends it, turning a
 * failed call or any sense data into exceptions.
 */
using System;
using Microsoft.Win32.SafeHandles;

namespace TapeServer.ScsiCommands
{
    public class FormatMedium
    {
        public FormatMedium()
        {

        }
        public byte[] FillCbd(FormatEnum formatEnum)
        { 
           return new byte[] { 0x04, 0x00, (byte)formatEnum, 0x00, 0x00, 0x00 };
        }

        public void Execute(SCSIIo safeFileHandle, FormatEnum formatEnum)
        {
            var senseBuffer = new byte[32];
            var outBuffer = new byte[128];
            uint byteReturned = 0;

           int result = safeFileHandle.deviceIoControl(FillCbd(formatEnum),1 , outBuffer, 128, senseBuffer, ref byteReturned);

            if (result == 0 || senseBuffer[0] != 0)
            {

                // Byte 12 of fixed-format sense data is the additional sense code; 20h becomes
                // NotSupportedException, and any other value becomes a generic exception that
                // names it.
                if (senseBuffer[12] == 0x20)
                {
                    throw new NotSupportedException();
                }
                else
                {
                    throw new System.Exception("SCSI ERROR format medium " + senseBuffer[12].ToString());
                }

    
            }
        }
    }
}
