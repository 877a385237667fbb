/*
 * Holds only a private four-byte address array, zero-filled at construction.
 */
namespace TapeServer.ScsiCommands
{
    public class ElementAddressObjectDescriptor
    {
        byte[] address = new byte[4];
    }
}
