/*
 * Builds and sends SCSI READ ATTRIBUTE and WRITE ATTRIBUTE commands through an SCSIIo handle to
 * read and write medium auxiliary memory attributes on a tape cartridge. getReadBinary and
 * getWriteBinary build the 16-byte CDBs. readAtt issues a read and trims the reply to the bytes
 * actually transferred. The public methods either serialize a MamAttribute for writing or parse a
 * read reply into partition counts or attribute lists. No state is kept between calls, so each
 * method takes the device handle it should use.
 */
using System;
using System.Runtime.InteropServices;

namespace TapeServer.ScsiCommands
{
    public class ReadWriteAttribute
    {
        /// <summary>
        /// Service-action codes placed in byte 1 of the READ ATTRIBUTE CDB; they run from 0x00 to
        /// 0x05 in declaration order, so partitionList is 0x03, the value GetpartitionList passes.
        /// </summary>
        public enum ReadAttributeServiceAction : byte
        {
            attributeValues = 0x00,
            attributeList,
            logicalVolumeList,
            partitionList,
            restricted,
            supportedAttribute
        }

        /// <summary>
        /// Several names share one value (remaining, RemainingCapacityInPartitionInMiB and
        /// RemainingCapacityInPartitionInMiBytes are all 0x0000), so casting a number to this enum
        /// and calling ToString does not give a predictable name; compare numeric values instead.
        /// </summary>
        public enum attributeNames : ushort
        {
            remaining = 0x0000,
            RemainingCapacityInPartitionInMiB = 0x0000,
            RemainingCapacityInPartitionInMiBytes = 0x0000,
            max = 0x0001,
            MaximumCapacityInPartitionInMiB = 0x0001,
            MaximumCapacityInPartitionInMiBytes = 0x0001,
            changeratt1 = 0x0002,
            loadCount = 0x0003,
            mamremaining = 0x0004,
            changeratt2 = 0x0005,
            changeratt3 = 0x0006,
            initcount = 0x0007,
            VCR = 0x0009,
            VolumeChangeReference = 0x0009,
            volumeIdentifier = 0x0008,
            DeviceVendorSerialNumberAtLastLoad = 0x20A,
            DeviceVendorSerialNumberAtLoad1 = 0x20B,
            DeviceVendorSerialNumberAtLoad2 = 0x20C,
            DeviceVendorSerialNumberAtLoad3 = 0x20D,
            TotalMbytesWrittenInMediumLife = 0x220,
            TotalMbytesReadInMediumLife = 0x221,
            TotalMbytesWrittenInCurrentLastLoad = 0x222,
            TotalMbytesReadInCurrentLastLoad = 0x223,
            LogicalPositionOfFirstEncryptedBlock = 0x224,
            LogicalPositionOfFirstUnencryptedBlockAfterTheFirstEncryptedBlock = 0x225,
            MediumUsageHistory = 0x0340,
            PartitionUsageHistory = 0x0341,

            MediumManufacturer = 0x0400,
            MediumSerialNumber = 0x0401,
            MediumLength = 0x0402,
            MediumWidth = 0x0403,
            AssigningOrganization = 0x0404,
            MediumDensityCode = 0x0405,
            MediumManufactureDate = 0x0406,
            MamCapacity = 0x0407,
            MediumType = 0x0408,
            MediumTypeInformation = 0x0409,
            NumericMediumSerialNumber = 0x040A,

            ApplicationVendor = 0x0800,
            ApplicationName = 0x0801,
            ApplicationVersion = 0x0802,
            UserMediumTextLabel = 0x0803,
            DateAndTimeLastWritten = 0x0804,
            TextLocalizationIdentifier = 0x0805,
            Barcode = 0x0806,
            OwningHostTextualName = 0x0807,
            MediaPool = 0x0808,
            PartitionUserTextLabel = 0x0809,
            LoadUnloadAtPartition = 0x080A,
            ApplicationFormatVersion = 0x080B,
            VolumeCoherencyInfo = 0x080C,
            VolumeCoherencyInformation = 0x080C,
            UniqueCartridgeIdentity = 0x1000
        }

        public ReadWriteAttribute()
        {
        }


        /// <summary>
        /// Builds a WRITE ATTRIBUTE (opcode 0x8D) CDB: bit 0 of byte 1 carries wtc, byte 7 the
        /// partition, and bytes 10 to 13 the parameter list length i.
        /// </summary>
        private byte[] getWriteBinary(byte partitionNumber, int i, Boolean wtc)
        {
            byte[] cdb = new byte[16] { 0x8D, (byte)(wtc == true ? 1 : 0), 0, 0, 0, 0, 0, partitionNumber, 0x00, 0x00, 0, 0, 0, 0, 0, 0x00 };
            IntPtr ptr = Marshal.AllocHGlobal(4);
            Marshal.StructureToPtr(i, ptr, false);
            // StructureToPtr stores i in host byte order, and reading offsets 3 down to 0 reverses
            // it, giving big-endian on a little-endian host; for i = 300 (0x12C) bytes 10 to 13
            // become 00 00 01 2C.
            cdb[10] = Marshal.ReadByte(ptr, 3);
            cdb[11] = Marshal.ReadByte(ptr, 2);
            cdb[12] = Marshal.ReadByte(ptr, 1);
            cdb[13] = Marshal.ReadByte(ptr, 0);
            cdb[14] = 0;
            cdb[15] = 0;
            Marshal.FreeHGlobal(ptr);
            return cdb;
        }

        /// <summary>
        /// Builds a READ ATTRIBUTE (opcode 0x8C) CDB with the service action in byte 1 and the
        /// partition in byte 7; the allocation length is fixed at 0xFFFF, written as 00 00 FF FF,
        /// matching the 0xFFFF receive buffer in readAtt.
        /// </summary>
        private byte[] getReadBinary(byte partitionNumber, byte serviceAction)
        {
            byte[] cdb = new byte[16] { 0x8C, (byte)serviceAction, 0, 0, 0, 0, 0, partitionNumber, 0x00, 0x00, 0, 0, 0, 0, 0, 0x00 };
            IntPtr ptr = Marshal.AllocHGlobal(4);
            Marshal.StructureToPtr(0xFFFF, ptr, false);
            cdb[10] = Marshal.ReadByte(ptr, 3);
            cdb[11] = Marshal.ReadByte(ptr, 2);
            cdb[12] = Marshal.ReadByte(ptr, 1);
            cdb[13] = Marshal.ReadByte(ptr, 0);
            Marshal.FreeHGlobal(ptr);
            cdb[14] = 0;
            cdb[15] = 0;
            return cdb;
        }

       

        /// <summary>
        /// Sends one READ ATTRIBUTE command and returns a copy holding only the ReturnTransferBytes
        /// bytes the device reported.
        /// </summary>
        private byte[] readAtt(SCSIIo handle, byte partitionNumber, byte serviceAction)
        {
            UInt32 ReturnTransferBytes = 0;
            byte[] senseInfo = new byte[32];
            byte[] data1 = new byte[0xFFFF];
            int status = handle.deviceIoControl(getReadBinary(partitionNumber, serviceAction), SCSIIo.scsi_io_control_direction_in, data1, 0xFFFF, senseInfo, ref ReturnTransferBytes);

            SenseInfo sense = new SenseInfo(senseInfo);

            // Failure is either a zero status from deviceIoControl or sense data flagged as an
            // error; both throw with the service action, partition and additional sense code.
            if (status == 0 || sense.HasError)
            {

                throw new Exception("SCSI ERROR read attribute service :" + serviceAction.ToString()+ "partition :"+partitionNumber.ToString()+"\r\n" + sense.AdditionalSenseCode.ToString());
            }

            byte[] returnArray = new byte[ReturnTransferBytes];
            Array.Copy(data1, returnArray, ReturnTransferBytes);
            return returnArray;
        }

        /// <summary>
        /// Writes the bytes from mamAttributes.getData() to the given partition, preceded by a
        /// 4-byte big-endian length header.
        /// </summary>
        public void SetAttributesValues(SCSIIo handle, MamAttribute mamAttributes, byte partitionNumber, Boolean wtc)
        {
            UInt32 ReturnTransferBytes = 0;
            byte[] senseInfo = new byte[32];


          

            byte[] mamAttributeData = mamAttributes.getData();
            // The write buffer is at least 0x80 bytes and grows to hold the 4-byte length and the
            // attribute data.
            byte[] data = new byte[Math.Max(0x80, mamAttributeData.Length + 4)];

            // The header counts only attribute bytes, while the CDB length adds the 4 header
            // bytes; for 10 bytes of attribute data the header is 00 00 00 0A, the CDB length is
            // 14, and the whole 128-byte buffer is passed to deviceIoControl.
            IntPtr returnSizePointer = Marshal.AllocHGlobal(4);
            Marshal.StructureToPtr(mamAttributeData.Length, returnSizePointer, false);
            byte[] attributeListLenght = new byte[] {
                    Marshal.ReadByte(returnSizePointer,3),
                    Marshal.ReadByte(returnSizePointer,2),
                    Marshal.ReadByte(returnSizePointer,1),
                    Marshal.ReadByte(returnSizePointer,0)};
            attributeListLenght.CopyTo(data, 0);

            mamAttributeData.CopyTo(data, 4);
            Marshal.FreeHGlobal(returnSizePointer);
            byte [] cdb = getWriteBinary(partitionNumber, mamAttributeData.Length + 4, wtc);
            int status = handle.deviceIoControl(cdb, SCSIIo.scsi_io_control_direction_out, data, (uint)data.Length, senseInfo, ref ReturnTransferBytes);


            // Here the raw first sense byte is checked rather than SenseInfo; any nonzero value
            // throws.
            if (status == 0 || senseInfo[0] != 0)
            {

                throw new Exception("SCSI ERROR set attributevalue");
            }

        }

        /// <summary>
        /// Reads the partition list (service action 0x03) through partition 0; byte 2 of the reply
        /// becomes startIndex and byte 3 becomes count.
        /// </summary>
        public void GetpartitionList(SCSIIo handle, out int count, out int startIndex)
        {
            byte[] returnArray = this.readAtt(handle, 0, 0x03);

            // A reply shorter than 4 bytes, or a count other than 1 or 2, falls back to one
            // partition starting at 0 instead of throwing.
            if (returnArray.Length < 4 || (returnArray[3] != 1 && returnArray[3] != 2) )
            {
                count = 1;
                startIndex = 0;
                return;
            }

            try
            {
                count = returnArray[3];
                startIndex = returnArray[2];
            }
            catch(Exception)
            {
                throw new Exception("Error in getting partitionList "+ returnArray[0]+" "+ returnArray[1] +" "+ returnArray[2]+" "+ returnArray[3]);
            }

        }
        /// <summary>
        /// Reads every attribute value (service action 0x00) of a partition and parses the reply
        /// into MamAttribute objects.
        /// </summary>
        public System.Collections.Generic.List<MamAttribute> GetattributesValues(SCSIIo handle, byte partitionNumber)
        {
            
            byte[] returnArray = this.readAtt(handle, partitionNumber, 0x00);
            System.Collections.Generic.List<MamAttribute> mamAttributeList = new System.Collections.Generic.List<MamAttribute>();
            // Parsing starts at offset 4, past the reply's 4-byte available-data length; each
            // MamAttribute is built at the current offset, and the offset then moves forward by
            // its Length.
            int count = 4;
            while (count < returnArray.Length)
            {
                try
                {
                    MamAttribute mamAttribute = new MamAttribute(returnArray, count);
                    //If the response is filled with 0x00 we exit the loop
                    if ((ushort)mamAttribute.AttributeIdentifier == 0x00 && mamAttribute.Length == 5)
                        break;
                    mamAttributeList.Add(mamAttribute);
                    count += mamAttribute.Length;
                }
                catch (Exception)
                {
                    // A parse exception ends the loop and returns the attributes read so far
                    // rather than failing the call.
                    break;
                }

            }
           


            return mamAttributeList;
        }
    }
}
