/*
 * Plain settable flags and values for the device configuration extension page; nothing here
 * encodes or decodes them to bytes.
 */
namespace TapeServer
{
    public class DeviceConfigModePageExtention
    {
        public bool TARPF { get; set; }
        public bool TASER { get; set; }
        public bool TARPC { get; set; }
        public bool TAPLSD { get; set; }
        public byte WriteMode { get; set; }
        public byte ShortEraseMode { get; set; }
        public short PEWS { get; set; }
        public bool VCELBRE { get; set; }
    }
}
