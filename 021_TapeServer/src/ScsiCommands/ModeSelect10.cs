/*
 * Builds and sends a ten-byte MODE SELECT command, copying a serialized ModeParameterList10 into
 * the outgoing buffer and throwing on failure. ParameterList starts null and Datalength starts at
 * zero, so both must be set before Execute.
 */
using System;
using System.Runtime.InteropServices;

namespace TapeServer.ScsiCommands
{
    public class ModeSelect10<ModePage>
    {
        public ModeSelect10()
        {
            PageFormat = false;
            SavePage = false;
            ParameterList = null;
        }

        public void FillCbd(byte[] cdb)
        {
            cdb[0] = 0x55; /*Operation Code (55h)*/
            cdb[1] = (byte)((PageFormat == false ? 0 : System.Convert.ToByte("00010000", 2))
                          | (SavePage == false ? 0 : System.Convert.ToByte("00000001", 2))
                );

            // Bytes 7–8 carry the parameter list length big-endian, taken from the low two bytes
            // of Datalength on a little-endian host, so 300 becomes 01 2C.
            IntPtr ptr = Marshal.AllocHGlobal(4);
            System.Runtime.InteropServices.Marshal.StructureToPtr(this.Datalength, ptr, false);

            cdb[7] = System.Runtime.InteropServices.Marshal.ReadByte(ptr, 1);
            cdb[8] = System.Runtime.InteropServices.Marshal.ReadByte(ptr, 0);

            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);

            cdb[9] = 0;
        }

        public bool PageFormat { get; set; }

        /// <summary>
        /// parameter list to send.
        /// </summary>
        public ModeParameterList10<ModePage> ParameterList { get; set; }

        public int Datalength { get; set; }

        public bool SavePage { get; set; }

        public void Execute<T>(SCSIIo safeFileHandle)
        {

            var cbd = new byte[16];
            var senseBuffer = new byte[32];
            FillCbd(cbd);
            var outBuffer = new byte[Datalength];
            // Datalength must be at least the serialized list length or CopyTo throws; any extra
            // buffer bytes are sent as zeros.
            ParameterList.GetBinary().CopyTo(outBuffer, 0);
            uint byteReturned = 0;
            var result = safeFileHandle.deviceIoControl(cbd, 0, outBuffer, (uint)Datalength, senseBuffer, ref byteReturned);
            

            var sense = new SenseInfo(senseBuffer);
            // A rounded-parameter sense code counts as success; any other sense error or a zero
            // result throws.
            if (result == 0 || (sense.HasError && sense.AdditionalSenseCode != AdditionalSenseCode.RoundedParameter))
            {
                throw new Exception("SCSI ERROR mode select " + sense.AdditionalSenseCode.ToString());
            }
        }

    }
}
