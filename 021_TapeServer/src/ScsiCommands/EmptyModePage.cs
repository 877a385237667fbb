/*
 * Supplies a zero-length mode page, so a parameter list can carry no page bytes.
 */
namespace TapeServer.ScsiCommands
{
    public class EmptyModePage : ICommandPartByteCodeProvider
    {
        public byte[] GetBinary()
        {
            return new byte[0];
        }

        public byte GetLength()
        {
            return 0;
        }
    }
}
