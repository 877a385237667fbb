/*
 * Parses a storage element descriptor. The base class reads the shared fields, then access is set
 * from bit 3 (0x08) of byte 2, as for data transfer elements.
 */
namespace TapeServer.ScsiCommands
{
    public class StorageElementDescriptor:BaseElementDescriptor
    {
        public StorageElementDescriptor(byte[] bytes,int elementDescriptorLength, bool pVolTag, bool aVoltag) : base(bytes, elementDescriptorLength, pVolTag, aVoltag)
        {
             if ((byte)(8 & bytes[2]) != 0)
            {
                access = true;
            }
            else
            {
                access = false;
            }
        }

        public bool access;
       
    }
}
