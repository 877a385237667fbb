/*
 * Allocates a zero-filled serial number array of the requested size; a negative size throws
 * OverflowException.
 */
namespace TapeServer.ScsiCommands
{
    public class VolumeSerialNumberObjectDescriptor
    {
        public byte[] serialNumber;
        public VolumeSerialNumberObjectDescriptor(int sizeOfSerialNumber)
        {
            this.serialNumber = new byte[sizeOfSerialNumber];
        }
    }
}
