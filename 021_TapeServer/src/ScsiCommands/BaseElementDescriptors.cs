/*
 * Parses one element status descriptor from raw bytes into addresses, status flags, sense codes,
 * optional volume tags and a trailing designation descriptor, and defines small holders for
 * cleaning-volume, designation and serial-number object data. The parse is positional, so the
 * caller must pass a slice that starts at the descriptor's first byte. Volume tags are copied only
 * when the matching flag says they are present, which moves every later offset.
 */
using System.Linq;

namespace TapeServer.ScsiCommands
{
    public class BaseElementDescriptor
    {

        public bool except;

        public bool full;

        public byte[] elementAddress = new byte[2]; /*address of element*/

        public int additionalSenseCode; /*asc info*/

        public int additionalSenseCodeQualifier; /*ascq info*/

        public byte[] sourceStorageElementAddress = new byte[2]; /*if barcode enabled*/

        public bool svalid = false;

        public bool invert = false;

        public bool ed = false;

        public int mediumType;

        public byte[] primaryVolumeTagInformation = new byte[36];

        public byte[] alternateVolumeTagInformation = new byte[36];

        public DesignationDescriptor designationDescriptor;

        public BaseElementDescriptor(byte[] bytes, int count, bool pvoltag, bool avoitag)
        {
            elementAddress[0] = bytes[0];
            elementAddress[1] = bytes[1];

            // Byte 2 packs status bits: bit 2 sets except and bit 0 sets full, and the other bits
            // are ignored.
            var t = (4 & bytes[2]);
            var f = (1 & bytes[2]);

            if (t != 0) except = true;
            else except = false;

            if (f != 0) full = true;
            else full = false;

            additionalSenseCode = bytes[4];
            additionalSenseCodeQualifier = bytes[5];

            // Byte 9 holds svalid in bit 7, invert in bit 6, ed in bit 3 and the medium type in
            // its low three bits; for example 0x89 sets svalid and ed and gives medium type 1.
            var val = 128 & bytes[9];
            var inv = 64 & bytes[9];
            var s = 8 & bytes[9];
            mediumType = 7 & bytes[9];
            if (val != 0)
                svalid = true;
            else
                svalid = false;

            if (inv != 0)
                invert = true;
            else
                invert = false;

            if (s != 0)
                ed = true;
            else
                ed = false;

            sourceStorageElementAddress[0] = bytes[10];
            sourceStorageElementAddress[1] = bytes[11];
            // Variable data starts at byte 12 and each present volume tag takes 36 bytes, so the
            // designation descriptor begins at index 84 with both tags and at 48 with one.
            var index = 12;
            if (pvoltag == true)
            {
                for (int i = 0; i < 36; i++)
                    primaryVolumeTagInformation[i] = bytes[index++];
            }
            if (avoitag == true)
            {
                for (int i = 0; i < 36; i++)
                    alternateVolumeTagInformation[i] = bytes[index++];
            }
            // Everything left after the tags goes to DesignationDescriptor, with num passing the
            // remaining byte count by reference.
            int num = bytes.Length - index;
            designationDescriptor =
                new DesignationDescriptor(bytes.Skip(index).ToArray(), ref num);
        }
    }

    public class CleaningVolumeObjectDescriptor
    {
        public CleaningVolumeSelector cleaningVolumeSelector;

        public CleaningVolumeObjectDescriptor()
        {
            // The selector stays at any cleaning volume until a caller picks another one.
            cleaningVolumeSelector = CleaningVolumeSelector.anyCleaningVolume;
        }
    }


    public class DataTransferDeviceDesignationObjectDescriptor
    {

        /// <summary>
        /// designation descriptor  ( provided by READ ELEMENT STATUS command, Table 90)
        /// do not change
        /// </summary>
        private byte[] designationData;



        public DataTransferDeviceDesignationObjectDescriptor(int sizeofData)
        {
            designationData = new byte[sizeofData];
        }

    }

    public class DataTransferDeviceSerialNumberObjectDescriptor
    {

        /// <summary>
        /// not to be changed
        /// </summary>
        private byte[] serialNumber;



        public DataTransferDeviceSerialNumberObjectDescriptor(int sizeOfSerial)
        {
            serialNumber = new byte[sizeOfSerial];
        }

    }
}
