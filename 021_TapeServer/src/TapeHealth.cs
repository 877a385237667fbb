/*
 * Plain holder for four integer tape usage counters.
 */
namespace TapeServer
{
    public class TapeHealth
    {
        public int readWritelife;
        public int loadUnload;
        public int totalAmountWrite;
        public int totalAmountRead;
    }
}
