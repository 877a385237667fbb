/*
 * Represents one medium auxiliary memory attribute: it parses the attribute from a byte buffer,
 * exposes a decoded Value chosen by attribute identifier, and serializes it back with getData.
 * Both directions use the same layout: a two-byte big-endian identifier, a flags byte with
 * read-only in bit 7 and the format in bits 0–1, a two-byte big-endian length, then the value
 * bytes. SetData replaces the value, and only getData brings the stored length back in step with
 * it, so Length stays stale until getData runs.
 */
using System;
using System.Runtime.InteropServices;

namespace TapeServer.ScsiCommands
{
    
    public class MamAttribute
    {
        /// <summary>
        /// startIndex points at the attribute header inside a larger buffer, which must hold five
        /// bytes plus the declared length from there. For example, header 04 01 80 00 02 followed
        /// by AB CD gives identifier 0x0401, ReadOnly true, format 0 and a two-byte value.
        /// </summary>
        public MamAttribute(byte[] bytes, int startIndex)
        {
            _attributeIdentifier = (ushort)(bytes[startIndex] * 256 + bytes[startIndex + 1]);
            ReadOnly = ((bytes[startIndex + 2] & Convert.ToByte("10000000", 2)) == 128);
            MamAttributeFormat = (MamAttributeFormat)Enum.ToObject(typeof(MamAttributeFormat), (byte)(bytes[startIndex + 2] & Convert.ToByte("00000011", 2)));
            _valueLength = (ushort)(bytes[startIndex + 3] * 256 + bytes[startIndex + 4]);
            _value = new byte[_valueLength];
            for (int i = 0; i < _valueLength; i++)
            {
                _value[i] = bytes[startIndex + 5 + i];
            }
        }

        public MamAttribute()
        {
        }

        public bool ReadOnly { get; set; }

        ushort _attributeIdentifier;
        public ReadWriteAttribute.attributeNames AttributeIdentifier
        {
            // Enum.ToObject yields an attributeNames value even for identifiers the enum does not
            // define, so unknown identifiers fall through to the default case in Value.
            get { return (ReadWriteAttribute.attributeNames)Enum.ToObject(typeof(ReadWriteAttribute.attributeNames), _attributeIdentifier); }
            set { _attributeIdentifier = (ushort)value; }
        }

        /// <summary>
        /// do not change this withoug changing _value length
        /// use SetData
        /// </summary>
        ushort _valueLength;

        public MamAttributeFormat MamAttributeFormat { get; set; }

        /// <summary>
        /// Decoding depends only on the identifier, not on MamAttributeFormat. The numeric cases
        /// reverse the big-endian value bytes into unmanaged memory and read them back as a ulong,
        /// which gives the number on a little-endian host.
        /// </summary>
        public object Value
        {
            get
            {
                switch (AttributeIdentifier)
                {

                    case ReadWriteAttribute.attributeNames.remaining:
                    case ReadWriteAttribute.attributeNames.max:
                        {
                            var data = _value;
                            IntPtr ptr = Marshal.AllocHGlobal(_value.Length);
                            for (int i = 0; i < data.Length; i++)
                            {
                                System.Runtime.InteropServices.Marshal.WriteByte(ptr, i, data[data.Length - 1 - i]);
                            }
                            var s = (ulong)System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, typeof(ulong));
                            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                            // The decoded count is scaled by 1024 × 1024, so a stored value of 3
                            // is returned as 3145728.
                            return s * 1024ul * 1024ul;
                        }
                    case ReadWriteAttribute.attributeNames.MediumType:
                        {
                            return (MediumType)Enum.ToObject(typeof(MediumType), _value[0]);
                        }
                    case ReadWriteAttribute.attributeNames.loadCount:
                    case ReadWriteAttribute.attributeNames.mamremaining:
                    case ReadWriteAttribute.attributeNames.initcount:
                    case ReadWriteAttribute.attributeNames.TotalMbytesWrittenInMediumLife:
                    case ReadWriteAttribute.attributeNames.TotalMbytesReadInMediumLife:
                    case ReadWriteAttribute.attributeNames.TotalMbytesWrittenInCurrentLastLoad:
                    case ReadWriteAttribute.attributeNames.TotalMbytesReadInCurrentLastLoad:
                    case ReadWriteAttribute.attributeNames.LogicalPositionOfFirstEncryptedBlock:
                    case ReadWriteAttribute.attributeNames.LogicalPositionOfFirstUnencryptedBlockAfterTheFirstEncryptedBlock:
                    case ReadWriteAttribute.attributeNames.MediumLength:
                    case ReadWriteAttribute.attributeNames.MediumWidth:
                    case ReadWriteAttribute.attributeNames.MediumDensityCode:
                    case ReadWriteAttribute.attributeNames.MamCapacity:
                    case ReadWriteAttribute.attributeNames.MediumTypeInformation:
                    case ReadWriteAttribute.attributeNames.TextLocalizationIdentifier:
                    case ReadWriteAttribute.attributeNames.LoadUnloadAtPartition:
                    case ReadWriteAttribute.attributeNames.UniqueCartridgeIdentity:
                        {
                            var data = _value;
                            // At least eight bytes are allocated and zeroed, so shorter values are
                            // zero-extended; a two-byte value 01 02 is written as 02 01 00 00 00
                            // 00 00 00 and read as 258.
                            IntPtr ptr = Marshal.AllocHGlobal(Math.Max(_value.Length, 8));
                            System.Runtime.InteropServices.Marshal.WriteInt64(ptr, 0);
                            for (int i = 0; i < data.Length; i++)
                            {
                                System.Runtime.InteropServices.Marshal.WriteByte(ptr, i, data[data.Length - 1 - i]);
                            }
                            var s = (ulong)System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, typeof(ulong));
                            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                            return s;
                        }
                    case ReadWriteAttribute.attributeNames.UserMediumTextLabel:
                    case ReadWriteAttribute.attributeNames.OwningHostTextualName:
                    case ReadWriteAttribute.attributeNames.MediaPool:
                    case ReadWriteAttribute.attributeNames.PartitionUserTextLabel:
                        {
                            // These labels decode as UTF-8, while the identifiers in the next
                            // group decode as ASCII.
                            return System.Text.Encoding.UTF8.GetString(_value);
                        }
                    case ReadWriteAttribute.attributeNames.volumeIdentifier:
                    case ReadWriteAttribute.attributeNames.DeviceVendorSerialNumberAtLastLoad:
                    case ReadWriteAttribute.attributeNames.DeviceVendorSerialNumberAtLoad1:
                    case ReadWriteAttribute.attributeNames.DeviceVendorSerialNumberAtLoad2:
                    case ReadWriteAttribute.attributeNames.DeviceVendorSerialNumberAtLoad3:
                    case ReadWriteAttribute.attributeNames.MediumManufacturer:
                    case ReadWriteAttribute.attributeNames.MediumSerialNumber:
                    case ReadWriteAttribute.attributeNames.AssigningOrganization:
                    case ReadWriteAttribute.attributeNames.MediumManufactureDate:
                    case ReadWriteAttribute.attributeNames.ApplicationVendor:
                    case ReadWriteAttribute.attributeNames.ApplicationName:
                    case ReadWriteAttribute.attributeNames.ApplicationVersion:
                    case ReadWriteAttribute.attributeNames.DateAndTimeLastWritten:
                    case ReadWriteAttribute.attributeNames.Barcode:
                    case ReadWriteAttribute.attributeNames.ApplicationFormatVersion:
                        {
                            return System.Text.Encoding.ASCII.GetString(_value);
                        }
                    case ReadWriteAttribute.attributeNames.changeratt1:
                    case ReadWriteAttribute.attributeNames.changeratt2:
                    case ReadWriteAttribute.attributeNames.changeratt3:
                    case ReadWriteAttribute.attributeNames.VCR:
                    case ReadWriteAttribute.attributeNames.MediumUsageHistory:
                    case ReadWriteAttribute.attributeNames.PartitionUsageHistory:
                    case ReadWriteAttribute.attributeNames.VolumeCoherencyInfo:
                    default:
                        {
                            // Any identifier not listed above, including unknown ones, returns the
                            // stored array itself, so changing that array changes the attribute.
                            return _value;
                        }


                }

            }
        }

        /// <summary>
        /// The value length that Length reports is not updated here.
        /// </summary>
        public void SetData(byte[] value)
        {
            _value = value;
        }

        public int Length
        {
            get
            {
                // Total encoded size is five header bytes plus the value, using the length that
                // was parsed or last serialized.
                return _valueLength + 5;
            }
        }

        byte[] _value;

        public byte[] getData()
        {
            // Refreshing the length first keeps the header consistent with whatever SetData
            // stored.
            _valueLength = (ushort)_value.Length;

            var data = _value;

            var attribute = new System.Collections.Generic.List<byte>();

            IntPtr ptr = Marshal.AllocHGlobal(2);
            // Reading byte 1 and then byte 0 of the marshaled ushort writes it big-endian on a
            // little-endian host, so identifier 0x0401 becomes 04 01.
            System.Runtime.InteropServices.Marshal.StructureToPtr((ushort)AttributeIdentifier, ptr, false);
            attribute.Add(System.Runtime.InteropServices.Marshal.ReadByte(ptr, 1));
            attribute.Add(System.Runtime.InteropServices.Marshal.ReadByte(ptr, 0));
            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
            // The format occupies the low bits and ReadOnly sets bit 7, matching the layout the
            // constructor parses.
            attribute.Add((byte)((byte)MamAttributeFormat | (byte)(ReadOnly ? 0x80 : 0x00)));

            ptr = Marshal.AllocHGlobal(2);
            System.Runtime.InteropServices.Marshal.StructureToPtr((ushort)_valueLength, ptr, false);
            attribute.Add(System.Runtime.InteropServices.Marshal.ReadByte(ptr, 1));
            attribute.Add(System.Runtime.InteropServices.Marshal.ReadByte(ptr, 0));
            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
            attribute.AddRange(data);
            return attribute.ToArray();
        }
    }
}
