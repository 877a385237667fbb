/*
 * Holds only a private 32-byte barcode array, zero-filled at construction.
 */
namespace TapeServer.ScsiCommands
{
   public class VolumeBarcodeObjectDescriptor
   {
        byte[] barcode = new byte[32];
        public VolumeBarcodeObjectDescriptor()
        {
        }
        
    }
}
