/*
 * Parses a data transfer element descriptor. The base class reads the shared fields, then bit 3
 * (0x08) of byte 2 sets access.
 */
namespace TapeServer.ScsiCommands
{
    class DataTransferElementDescriptor:BaseElementDescriptor
    {
        public bool access;
        public DataTransferElementDescriptor(byte[] bytes, int count, bool pvoltag, bool avoltag) : base(bytes, count, pvoltag,avoltag)
        {
            if ((byte)(8 & bytes[2]) !=0 )
            {
                access = true;
            }
            else
            {
                access = false;
            }
        }
    }
}
