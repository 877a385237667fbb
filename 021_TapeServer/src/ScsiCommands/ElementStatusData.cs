/*
 * Parses a READ ELEMENT STATUS response. An 8-byte header holds the first address, the element
 * count and a 24-bit byte count. Element status pages follow back to back and are read until that
 * byte count is used up.
 */
using System.Linq;

namespace TapeServer.ScsiCommands
{
    public class ElementStatusData
    {
        public int numberOfPages;
        public int numberOfElementsAvailable;
        public byte[] firstElementAddressReported = new byte[2];
        public byte reserved;
        public int byteCountOfReportAvailable;
        public ElementStatusPage[] pages;

        public ElementStatusData (byte[] bytes, ref int count)
        {
            numberOfPages = 0;
            firstElementAddressReported[0] = bytes[0];
            firstElementAddressReported[1] = bytes[1];
            numberOfElementsAvailable = bytes[3] + bytes[2] * 256;
            byteCountOfReportAvailable = bytes[7] + bytes[6] * 256 + bytes[5] * 256 * 256;
            // There is one slot per available element; slots past numberOfPages stay null.
            this.pages = new ElementStatusPage[numberOfElementsAvailable];
            byte[] eventZero = bytes.Skip<byte>(8).ToArray();
            int skipBytes= 8;
            count = this.byteCountOfReportAvailable;

            int i = 0;
            while(count!= 0)
            {
                this.pages[i] = new ElementStatusPage(eventZero, count);
                int endPosition = this.pages[i].getEndPosition();
              numberOfPages++;

                skipBytes += endPosition;
                eventZero = bytes.Skip<byte>(skipBytes).ToArray();

                // Each page consumes 8 header bytes plus its descriptor bytes. A byte count of 52
                // split into pages of 44 and 8 ends with count at 0 for the caller.
                count = count - endPosition;
                i++;
            }

            

            
        }
    }
}
