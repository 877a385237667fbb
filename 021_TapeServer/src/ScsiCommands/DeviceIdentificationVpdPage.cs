/*
 * Decodes a device identification VPD page. Byte 0 gives the device type and qualifier, and bytes
 * 2 and 3 give a big-endian page length. The descriptors after the 4-byte header are parsed one
 * after another.
 */
using System.Collections.Generic;
using System.Linq;


namespace TapeServer.ScsiCommands
{
   public class DeviceIdentificationVpdPage
   {
        public List<DesignationDescriptor> designationDescriptors = new List<DesignationDescriptor>();
        public byte PERIPHERAL_DEVICE_TYPE;
        public byte PERIPHERAL_QUALIFIER;
        public byte PAGE_CODE;
        public short PAGE_LENGTH;

        public DeviceIdentificationVpdPage(byte[] data,ref int count)
        {
            List<DesignationDescriptor> temDesignationDescriptors = new List<DesignationDescriptor>();
            this.PERIPHERAL_DEVICE_TYPE = (byte)(data[0] & 0x1F);
            this.PERIPHERAL_QUALIFIER = (byte)(data[0] >> 5);
            this.PAGE_CODE = data[1];
            this.PAGE_LENGTH = 0;
            this.PAGE_LENGTH =(short)( data[3] + data[2] * 256);

            int notProcessedElements = (int)this.PAGE_LENGTH;
            // Each DesignationDescriptor lowers notProcessedElements by 4 plus its designator
            // length, so the next one starts at PAGE_LENGTH+4-remaining. With a length of 20 and
            // designators of 8 and 4 bytes, the offsets are 4, then 16.
            for ( ;notProcessedElements!=0; ) {
                temDesignationDescriptors.Add(new  DesignationDescriptor(data.Skip<byte>(this.PAGE_LENGTH+4-notProcessedElements).ToArray<byte>(), ref notProcessedElements));

            }

            this.designationDescriptors = temDesignationDescriptors;
        }

    }

}
