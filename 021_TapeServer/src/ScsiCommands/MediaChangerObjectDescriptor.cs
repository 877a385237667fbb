/*
 * Generic holder pairing a descriptor code and a length with a payload of type T.
 */
namespace TapeServer.ScsiCommands
{
    public class MediaChangerObjectDescriptor<T>
    {
        public MediaChangerObjectDescriptorCode mediaChangerObjectDescriptorCode;
        public int objectDescriptorLength;
        public T data;
    }
}
