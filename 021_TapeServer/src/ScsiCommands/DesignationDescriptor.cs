/*
 * Reads one designation descriptor from the start of data: a four-byte header, then
 * designatorLength bytes copied into designator. count drops by every byte consumed, so a caller
 * can walk a list of descriptors.
 */
using System.Linq;

namespace TapeServer.ScsiCommands
{
  public  class DesignationDescriptor
    {

        public byte protocolIdentifier;
        public byte codeSet;
        public bool piv;
        public byte association;
        public byte designatorType;
        public byte designatorLength;
        public Designator designator = new Designator();

        public DesignationDescriptor(byte[] data, ref int count)
        {
            
            int position = 0;
            // The 0xF0 and 0x0F masks split byte 0 without shifting, so protocolIdentifier keeps
            // its high-nibble position: 0x65 gives 0x60, and codeSet gives 0x05.
            this.protocolIdentifier = 0xF0;
            this.protocolIdentifier &= data[position];
            
            this.codeSet = 0x0F;
            this.codeSet &= data[position++];
            --count;

            byte PIV = (byte)(0x80 & data[position]);
            // Association is likewise left in bits 4 and 5, so an association of 1 reads as 0x10.
            this.association = (byte)(0x30 & data[position]);
            this.designatorType = (byte)(0x0F & data[position]);

            if (PIV != 0)
                this.piv = true;
            else
                this.piv = false;

            ++position;
            --count;

            ++position; // reserved
            --count;
            this.designatorLength = data[position++];
            --count;

            designator.data = new byte[(int)designatorLength];
            data.Skip<byte>(position).Take<byte>((int)designatorLength).ToArray<byte>().CopyTo(designator.data,0);
            position += (int)designatorLength;
            count -= (int)designatorLength;

        }
    }
}
