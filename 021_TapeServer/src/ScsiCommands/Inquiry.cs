/*
 * Fills the first six bytes of an INQUIRY command block, sends it and turns the returned data into
 * a DeviceIdentificationVpdPage. Callers set evpd, pageCode and allocationLength before calling
 * getDeviceIdentificationVpdPage. That method sizes its buffer from allocationLength, fills the
 * command block through getBinary and sends it through the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace TapeServer.ScsiCommands
{
        public    class Inquiry
        {
        public bool evpd;
        public byte pageCode;
        public int allocationLength;
        
        private byte operationCode;
        private byte control;
        

        public Inquiry ()
        {
            this.operationCode = 0x12;
            this.control = 0;
        }

     public DeviceIdentificationVpdPage getDeviceIdentificationVpdPage(SCSIIo handle)
       {
            
            int count = 0;
            byte[] vpdPage= new byte[this.allocationLength];
            // count receives the number of bytes the device reports as transferred.
            this.inquiry(handle, vpdPage, out count);
            return new DeviceIdentificationVpdPage(vpdPage, ref count);

        }
        private void getBinary(byte[] cdb)
        {
            cdb[0] = this.operationCode;

            if(!this.evpd)
            {
                cdb[1] = 0x00;
            }
            else
            {
                cdb[1] = 0x01;
            }

            cdb[2] = this.pageCode;

            // On a little-endian host, byte 0 of the marshalled int is the low byte, so the
            // allocation length goes out big-endian: 0x0123 gives cdb[3] 0x01 and cdb[4] 0x23.
            // Bits above 16 are dropped.
            IntPtr ptr =  Marshal.AllocHGlobal(4);
            Marshal.StructureToPtr(this.allocationLength, ptr, false);
            cdb[3] = Marshal.ReadByte(ptr, 1);
            cdb[4] = Marshal.ReadByte(ptr, 0);

            cdb[5] = this.control;

            Marshal.FreeHGlobal(ptr);
        }



        private int inquiry(SCSIIo driveHandle, byte[] buffer,out int i)
        {

            byte[] cdb = new byte[16];
            byte[] senseInfo = new byte[32];
            this.getBinary(cdb);
            UInt32 object1 = 0;
            int k = driveHandle.deviceIoControl(cdb, SCSIIo.scsi_io_control_direction_in, buffer, (uint)this.allocationLength, senseInfo, ref object1);
            i = (int)object1;
            return k;

        }
    }
}
