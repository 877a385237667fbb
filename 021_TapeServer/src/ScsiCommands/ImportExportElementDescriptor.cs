/*
 * Parses an import/export element descriptor. After the base constructor reads the shared fields,
 * six flags come from single bits of byte 2.
 */
namespace TapeServer.ScsiCommands
{
    class ImportExportElementDescriptor:BaseElementDescriptor
    {
        public bool ori;
        public bool cmc;
        public bool inenab;
        public bool access;
        public bool impexp;
        public bool exenab;
        public ImportExportElementDescriptor(byte[] bytes, int elementDescriptorLength, bool pVolTag, bool aVolTag) : base(bytes, elementDescriptorLength, pVolTag, aVolTag)
        {
            // Bits 7 to 3 map to ori, cmc, inenab, exenab and access, and bit 1 maps to impexp;
            // bits 2 and 0 aren't read. A byte of 0x2A sets inenab, access and impexp.
            int ORI= (0x80 & bytes[2]);
            int CMC = (0x40 & bytes[2]);
            int INENAB = (0x20 & bytes[2]);
            int EXENAB = (0x10 & bytes[2]);
            int ACCESS = (0x08 & bytes[2]);
            int IMPEXP = (0x02 & bytes[2]);

            if (ORI != 0)
                this.ori = true;
            else
                this.ori = false;

            if (CMC != 0)
                this.cmc = true;
            else
                this.cmc = false;

            if (INENAB != 0)
                this.inenab = true;
            else
                this.inenab = false;

            if (EXENAB != 0)
                this.exenab = true;
            else
                this.exenab = false;

            if (ACCESS != 0)
                this.access = true;
            else
                this.access = false;

            if(IMPEXP !=0 )
                this.impexp = true;
            else
                this.impexp = false;

        }
    }
}
