/*
 * Builds a MODE SENSE(10) command block from its public fields, sends it through an SCSIIo handle
 * and wraps the returned bytes in a ModeParameterList10 of the ModePage type. Execute calls
 * FillCbd itself, so callers only need to set the fields first.
 */
using System;
using System.Runtime.InteropServices;

    namespace TapeServer.ScsiCommands
    {
        public class ModeSense10<ModePage>
        {
            int operationCode;
            public bool llbaa;
            public bool dbd;
            public PageControl pc;
            public int pageCode;
            public int subPageCode;
            public int allocationLength;

            public ModeSense10()
            {
            }
             public int Status { get; set; }

            public void FillCbd(byte [] cdb)
            {
            operationCode = 0x5A;
            // The sub-page code is reset to zero on every call, overwriting any value a caller
            // set.
            this.subPageCode = 0x00;
            cdb[0] = (byte)this.operationCode;
                
            
                // Byte 1 starts at zero, and only LLBAA (0x10) and DBD (0x08) can be set in it;
                // the clearing branches leave it unchanged.
                cdb[1] =(byte) 0x00;
                if (llbaa)
                {
                    cdb[1] = (byte)(cdb[1] | 0x10);
                }
                else
                {
                    cdb[1] = (byte)(cdb[1] & 0xEF);
                }
                if (dbd)
                {
                    cdb[1] = (byte)(cdb[1] | 0x08);
                }else
            {
                cdb[1] = (byte)(cdb[1] & 0xF7);
            }
            cdb[2] = (byte)this.pageCode;
            cdb[2] += (byte)this.pc;
            cdb[3] = (byte)this.subPageCode;

            var ptr = Marshal.AllocHGlobal(4);
            Marshal.StructureToPtr(this.allocationLength, ptr, false);
            cdb[7] = Marshal.ReadByte(ptr, 1);
            cdb[8] = Marshal.ReadByte(ptr, 0);
            Marshal.FreeHGlobal(ptr);
            cdb[9] = 0x00;


           
                
            }
            
            public T Execute<T>(SCSIIo safeFileHandle)
            {
                byte[] cdb = new byte[16];
                byte[] senseInfo = new byte[32];
                FillCbd(cdb);

            // The reply buffer is fixed at 128 bytes, and 128 is the length passed to the
            // transfer, whatever allocationLength holds.
            byte[] data = new byte[128];

            UInt32 ReturnTransferBytes = 0;
            int status = safeFileHandle.deviceIoControl(cdb, SCSIIo.scsi_io_control_direction_in, data, 128, senseInfo, ref ReturnTransferBytes);
                SenseInfo sense = new SenseInfo(senseInfo);
                // A zero status or sense data with an error both raise an exception carrying the
                // additional sense code.
                if (status ==0 || sense.HasError)
                {
                    throw new Exception("SCSI ERROR mode sense " + sense.AdditionalSenseCode.ToString());
                }
                // The result is cast through object, so T must be ModeParameterList10<ModePage>,
                // or the cast throws InvalidCastException.
                return (T)(object)new ModeParameterList10<ModePage>(data);
            }
        }
}
