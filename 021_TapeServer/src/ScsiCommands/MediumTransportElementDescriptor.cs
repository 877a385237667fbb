/*
 * Parses a medium transport element descriptor using only the base class parsing, adding no fields
 * of its own.
 */
namespace TapeServer.ScsiCommands
{
   class MediumTransportElementDescriptor:BaseElementDescriptor
    {
        public MediumTransportElementDescriptor(byte[] bytes, int elementDescriptorLength, bool pVolTag, bool aVoltag) : base(bytes, elementDescriptorLength, pVolTag, aVoltag)
        {
        }

    }
}
