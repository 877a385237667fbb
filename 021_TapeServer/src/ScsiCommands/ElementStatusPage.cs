/*
 * Decodes one element status page and the fixed-length descriptors inside it, choosing the
 * descriptor class from the page's element type code. The 8-byte page header holds the type code,
 * the volume tag flags, a 16-bit descriptor length and a 24-bit byte count. Every descriptor gets
 * a copy of the bytes from its own offset onward. getEndPosition tells ElementStatusData how many
 * bytes the page took, so it can find the next page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TapeServer.ScsiCommands
{
   public class ElementStatusPage
    {

        public List<BaseElementDescriptor> elementDescriptors = new List<BaseElementDescriptor>();
        public int numberOfDescriptors;
        public ElementTypeCode elementTypeCode;
        public bool pVolTag;
        public bool aVolTag;
        public int elementDescriptorLength;
        public int countOfDescriptorDataAvailable;
        int endPosition;

        public ElementStatusPage(byte[] bytes, int count)
        {
            this.elementTypeCode = (ElementTypeCode)Enum.ToObject(typeof(ElementTypeCode), (byte)(0x0F & bytes[0]));

            // PVolTag is bit 7 and AVolTag is bit 6 of byte 1; both flags are handed to every
            // descriptor constructor.
            int PVOLTAG = (0x80 & bytes[1]);
            int AVOLTAG = (0x40 & bytes[1]);

            if (AVOLTAG != 0)
                this.aVolTag = true;
            else
                this.aVolTag = false;

            if (PVOLTAG != 0)
                this.pVolTag = true;
            else
                this.pVolTag = false;

            this.elementDescriptorLength = bytes[3] + 256 * bytes[2];
            this.countOfDescriptorDataAvailable = bytes[7] + 256 * bytes[6] + 256 * 256 * bytes[5];
            // The count comes from integer division: 36 bytes of data with 12-byte descriptors
            // gives 3 descriptors, at offsets 8, 20 and 32.
            int numberOfDescriptors = this.countOfDescriptorDataAvailable / this.elementDescriptorLength;
            this.numberOfDescriptors = numberOfDescriptors;

            for (int i = 0; i < numberOfDescriptors; i++)
            {


                // A type code that matches none of the four cases adds no descriptor, though
                // numberOfDescriptors still reports the computed count.
                switch (this.elementTypeCode)
                {
                    case ElementTypeCode.dataTransferElement:
                        {
                            this.elementDescriptors.Add(new DataTransferElementDescriptor(bytes.Skip<byte>(8 + i * this.elementDescriptorLength).ToArray<byte>(), this.elementDescriptorLength, this.pVolTag,this.aVolTag));
                        }
                        break;

                    case ElementTypeCode.importExportElement:
                        {
                            this.elementDescriptors.Add(new ImportExportElementDescriptor(bytes.Skip<byte>(8 + i * this.elementDescriptorLength).ToArray<byte>(), this.elementDescriptorLength, this.pVolTag, this.aVolTag));
                        }
                        break;

                    case ElementTypeCode.mediumTransportElement:
                        {
                            this.elementDescriptors.Add(new MediumTransportElementDescriptor(bytes.Skip<byte>(8 + i * this.elementDescriptorLength).ToArray<byte>(), this.elementDescriptorLength, this.pVolTag, this.aVolTag));
                        }
                        break;

                    case ElementTypeCode.storageElement:
                        {
                            this.elementDescriptors.Add(new StorageElementDescriptor(bytes.Skip<byte>(8 + i * this.elementDescriptorLength).ToArray<byte>(), this.elementDescriptorLength, this.pVolTag, this.aVolTag));
                        }
                        break;

                }
            }

            // The end position is header plus data: with 36 bytes of descriptor data, the page
            // spans 44 bytes.
            endPosition =this.countOfDescriptorDataAvailable+8;
        }

        internal int getEndPosition()
        {
            return this.endPosition;
        }
    }
}
