/*
 * Reads and writes SCSI mode parameter lists in two layouts, 10-byte and 6-byte, each made of a
 * header, a general block descriptor and an optional mode page. The byte constructors split the
 * buffer at fixed offsets and build a MediumPartitionModePage only when the page code is 0x11.
 * GetBinary first stores the header's mode data length, taken from GetLength, and then joins the
 * encoded parts in order.
 */
using System.Linq;

namespace TapeServer.ScsiCommands
{
    public class ModeParameterList10<T> : ICommandPartByteCodeProvider
    {
        public ModeParameterList10()
        {
        }

        public ModeParameterList10(byte[] bytes)
        {
            ModeParameterHeader10 = new ModeParameterHeader10(bytes);
            // The header takes the first 8 bytes, so the descriptor starts at offset 8 and the
            // page at offset 16.
            GeneralModeParameterBlockDescriptor = new GeneralModeParameterBlockDescriptor(bytes.Skip(8).ToArray());
            // Only the low six bits hold the page code, so 0x91 & 0x3f gives 0x11 and the page is
            // parsed. Any other code leaves ModePage at its default.
            if ((bytes.Skip(16).Take(1).Single() & 0x3f) == 0x11)
            {
                // The object cast throws at runtime if T is not compatible with
                // MediumPartitionModePage.
                ModePage = (T)(object)new MediumPartitionModePage(bytes.Skip(16).ToArray());
            }
        }

        public ModeParameterHeader10 ModeParameterHeader10 { get; set; }

        public GeneralModeParameterBlockDescriptor GeneralModeParameterBlockDescriptor { get; set; }

        public T ModePage { get; set; }

        public byte GetLength()
        {
            // The sum is truncated to a byte, so totals above 255 wrap.
            return (byte)(ModeParameterHeader10.GetLength() +
                GeneralModeParameterBlockDescriptor.GetLength()
                + (ModePage == null ? 0 : ((ICommandPartByteCodeProvider)(object)ModePage).GetLength()));
        }

        public byte[] GetBinary()
        {
            // The mode data length excludes its own two bytes, so a total of 28 is stored as 26.
            ModeParameterHeader10.modeDataLength = (short)(GetLength() - 2);
            if (ModePage == null)
            {
                return ModeParameterHeader10.GetBinary().Concat(GeneralModeParameterBlockDescriptor.GetBinary()).ToArray();
            }
            return ModeParameterHeader10.GetBinary().Concat(GeneralModeParameterBlockDescriptor.GetBinary()).Concat(((ICommandPartByteCodeProvider)(object)ModePage).GetBinary()).ToArray();
        }
    }

    public class ModeParameterList6<T>
    {
        public ModeParameterList6()
        {
        }

        public ModeParameterList6(byte[] bytes)
        {
            ModeParameterHeader6 = new ModeParameterHeader6(bytes);
            GeneralModeParameterBlockDescriptor = new GeneralModeParameterBlockDescriptor(bytes.Skip(4).ToArray());
            if((bytes.Skip(12).Take(1).Single()&0x3f) == 0x11)
            {
                ModePage = (T)(object)new MediumPartitionModePage(bytes.Skip(12).ToArray());
            }
        }

        public ModeParameterHeader6 ModeParameterHeader6 { get; set;}

        public GeneralModeParameterBlockDescriptor GeneralModeParameterBlockDescriptor { get; set; }

        public T ModePage { get; set; }

        public byte GetLength ()
        {
            // ModePage must be set here, because this method has no branch for a missing page.
            return (byte)(ModeParameterHeader6.GetLength() + 
                GeneralModeParameterBlockDescriptor.GetLength() 
                + ((ICommandPartByteCodeProvider)(object)ModePage).GetLength());
        }

        public byte[] GetBinary()
        {
            // The 6-byte header's length field excludes its one byte, so a total of 28 is stored
            // as 27.
            ModeParameterHeader6.modeDataLength = (byte) (GetLength() - 1);
            return ModeParameterHeader6.GetBinary().Concat(GeneralModeParameterBlockDescriptor.GetBinary()).Concat(((ICommandPartByteCodeProvider)(object)ModePage).GetBinary()).ToArray();
        }
    }
    
}
