/*
 * Sends the twelve-byte READ ELEMENT STATUS command and parses the reply into ElementStatusData.
 * Callers set the public fields first. getElementStatusData allocates a buffer of allocationLength
 * bytes. Each attempt goes through readElementStatus, which builds the command block with
 * getBinary and passes the whole buffer to the device.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace TapeServer.ScsiCommands
{

    public  class ReadElementStatus
    {
        public bool VolTag;
        public ElementTypeCode elementTypeCode;
        public byte[] startingElementAddress = new byte[2];

        public int numberOfElements;


        public bool CurData;

        public bool Dvcid;

        public int allocationLength;


        public ReadElementStatus()
        {
        }

        private void getBinary(byte[] cdb,int count)
        {

            // Only a 12-byte command length is accepted; any other count throws before the block
            // is touched.
            if (count != 12)
                throw new Exception();

            //first byte
            cdb[0] = 0xB8;
            //second byte

            cdb[1] = 00;
            if (this.VolTag==true)
            {
                cdb[1] = 0x10;
                
            }
            else
            {
                cdb[1] = 0x00;
            }
            // The element type code is OR-ed into the low bits of byte 1, beside the VolTag bit
            // 0x10.
            cdb[1] = (byte)(cdb[1]|(int)this.elementTypeCode);

            //third Byte
            cdb[2] = this.startingElementAddress[0];

            //fourth byte
            cdb[3] = this.startingElementAddress[1];

            //fiftyh byte
            IntPtr Ptr =  Marshal.AllocHGlobal(4);
            // The number of elements goes out big-endian in bytes 4 and 5: 300 gives 0x01 and
            // 0x2C.
            Marshal.StructureToPtr(this.numberOfElements, Ptr, false);
            cdb[4] = Marshal.ReadByte(Ptr, 1);

            //sixth byte
            cdb[5] = Marshal.ReadByte(Ptr,0);
            Marshal.FreeHGlobal(Ptr);

            //seventh byte
            cdb[6] = 0x00;
            // CurData is bit 1 and Dvcid is bit 0 of byte 6. Byte 6 starts at zero, so the
            // clearing branches change nothing.
            if ( this.CurData==true)
            {
                cdb[6] = (byte)(cdb[6] | 0x02);
            }
            else
            {
                cdb[6] = (byte)(cdb[6] & 0xFD);
            }

           if (this.Dvcid == true)
            {
                cdb[6] = (byte)(cdb[6] | 0x01);
            }
            else
            {
                cdb[6] = (byte)(cdb[6] & 0xFE);
            }

            //eighth byte
            Ptr = Marshal.AllocHGlobal(4);
            // The allocation length takes three big-endian bytes: 0x012345 gives 0x01, 0x23 and
            // 0x45 in bytes 7 to 9.
            Marshal.StructureToPtr(this.allocationLength, Ptr, false);
            cdb[7] = Marshal.ReadByte(Ptr, 2);

            //nineth byte
            cdb[8] = Marshal.ReadByte(Ptr, 1);

            //tenth byte
            cdb[9] = Marshal.ReadByte(Ptr, 0);


            Marshal.FreeHGlobal(Ptr);

            //eleventh byte
             cdb[10] = 0x00;

            //twelfth byte
            cdb[11] = 0x00;
        }

        private int readElementStatus(SCSIIo handle,byte [] buffer)
        {

            byte[] cdb = new byte[16];
            byte[] senseInfo = new byte[32];
            this.getBinary(cdb,12);
            UInt32 object1 = 0;
           
            return handle.deviceIoControl(cdb, SCSIIo.scsi_io_control_direction_in, buffer, (uint)buffer.Length, senseInfo, ref object1);
            
        }
        #region WaitForDataTransferElementStatus
        /// <summary>
        /// Retries with one-second pauses. Each failed transfer counts toward a limit of ten, after
        /// which the method throws. A successful reply with a zero byte count is retried up to
        /// three times, and the fourth such reply is returned as it stands. Empty replies don't
        /// count against the ten failures, and the same buffer is reused across attempts.
        /// </summary>
        public ElementStatusData getElementStatusData(SCSIIo handle)
        {
            int test = 0;
            int i = 0;
            byte[] buffer = new byte[allocationLength];
            while (i < 10)
            {
              
                int be = this.readElementStatus(handle, buffer);
                if (be != 0)
                {
                    int count = 0;

                    ElementStatusData esd = new ElementStatusData(buffer, ref count);
                    if (esd.byteCountOfReportAvailable == 0&&test<3)
                    {
                        test++;
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        return esd;
                    }
                }
                else
                {
                    i++;
                    Thread.Sleep(1000);
                }

            }
            throw new Exception("cannot read");
        }
        #endregion
    }
}
