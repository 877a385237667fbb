/*
 * Holds the raw designator bytes that DesignationDescriptor copies in.
 */
namespace TapeServer.ScsiCommands
{
    public class Designator
    {
        public byte[] data;
    }
}
