/*
 * Constructs from a raw byte array of mode page data.
 */
namespace TapeServer.ScsiCommands
{
    public class DataCompressionModePage
    {

        public DataCompressionModePage(byte[] p)
        {
        }
    }
}
