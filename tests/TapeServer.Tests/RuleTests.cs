/*
 * Checks the byte layouts of SCSI mode pages, command blocks, MAM attribute records and the device
 * identification page without a drive. It then checks drive behaviour on the test folder:
 * positioning, offsets in reads and writes, partitioning and device errors. The layout tests build
 * a structure, compare its bytes with a fixed array and parse the bytes back, so both directions
 * follow one layout. Multi-byte fields in these layouts are big-endian.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using TapeServer.ScsiCommands;
using Xunit;

namespace TapeServer.Tests
{
    /// <summary>
    /// Byte layouts of the commands, pages and records, without a device.
    /// </summary>
    public class LayoutRuleTests
    {
        /// <summary>
        /// PartitionSize holds one entry per partition, two here because
        /// AdditionalPartitionsDefined is 1.
        /// </summary>
        static MediumPartitionModePage LtfsPage() => new MediumPartitionModePage
        {
            AdditionalPartitionsDefined = 1,
            InitiatorDataPartition = true,
            Psum = 3,
            PartitionOnFormat = true,
            MediumFormatRecognition = 3,
            PartitionUnits = 9,
            PartitionSize = new List<ushort> { 75, 65535 }
        };

        [Fact]
        public void PartitionPageAndModeParameterListPutTheirFieldsAtTheRightOffsets()
        {
            byte[] page = LtfsPage().GetBinary();
            // The page is 12 bytes: page code 0x11, then 10, the length of what follows;
            // AdditionalPartitionsDefined is byte 3, and the two sizes end the page big-endian, 75
            // as 0x00,0x4B and 65535 as 0xFF,0xFF.
            Assert.Equal(new byte[] { 0x11, 10, 0, 1, 0x3C, 3, 9, 0, 0x00, 0x4B, 0xFF, 0xFF }, page);

            var list = new ModeParameterList10<MediumPartitionModePage>
            {
                ModeParameterHeader10 = new ModeParameterHeader10
                {
                    deviceSpecificParameter = new TapeDriveSpecificParameter(0x10),
                    blockDescriptorLength = 8
                },
                GeneralModeParameterBlockDescriptor = new GeneralModeParameterBlockDescriptor { DensityCode = 0x46, BlockLength = 0x010203 },
                ModePage = LtfsPage()
            };
            byte[] bytes = list.GetBinary();
            // 28 bytes: an 8-byte header, the 8-byte block descriptor announced by
            // blockDescriptorLength, and the 12-byte page.
            Assert.Equal(28, list.GetLength());
            // The device-specific parameter 0x10 is header byte 3 and blockDescriptorLength 8 is
            // byte 7; the descriptor starts with density 0x46 and ends with the three-byte block
            // length 0x010203 as 1, 2, 3.
            Assert.Equal(new byte[] { 0, 0, 0, 0x10, 0, 0, 0, 8, 0x46, 0, 0, 0, 0, 1, 2, 3 }, bytes.Take(16).ToArray());
            Assert.Equal(page, bytes.Skip(16).ToArray());

            // Parsing the same bytes finds the page after the header and descriptor and restores
            // each field, with unset flags left false.
            var parsed = new ModeParameterList10<MediumPartitionModePage>(bytes);
            Assert.Equal(0x010203, parsed.GeneralModeParameterBlockDescriptor.BlockLength);
            Assert.Equal(1, parsed.ModePage.AdditionalPartitionsDefined);
            Assert.Equal(3, parsed.ModePage.Psum);
            Assert.True(parsed.ModePage.InitiatorDataPartition && parsed.ModePage.PartitionOnFormat);
            Assert.False(parsed.ModePage.FixedDataPartition || parsed.ModePage.Addp);
            Assert.Equal(new ushort[] { 75, 65535 }, parsed.ModePage.PartitionSize);
        }

        [Fact]
        public void CommandBlocksCarryPageControlLengthsAndFormat()
        {
            var cdb = new byte[16];
            // 0x5A is the MODE SENSE(10) opcode; dbd sets 0x08 in byte 1, byte 2 0xD1 puts the
            // Saved page control in its top two bits above page code 0x11, and the allocation
            // length 0x0180 fills bytes 7 and 8.
            new ModeSense10<MediumPartitionModePage> { pageCode = 0x11, pc = PageControl.Saved, allocationLength = 0x0180, dbd = true }.FillCbd(cdb);
            Assert.Equal(new byte[] { 0x5A, 0x08, 0xD1, 0, 0, 0, 0, 0x01, 0x80, 0 }, cdb.Take(10).ToArray());

            cdb = new byte[16];
            // 0x55 is MODE SELECT(10); PageFormat sets 0x10 in byte 1, and the parameter list
            // length 28, that of the list above, goes in bytes 7 and 8.
            new ModeSelect10<MediumPartitionModePage> { PageFormat = true, Datalength = 28 }.FillCbd(cdb);
            Assert.Equal(new byte[] { 0x55, 0x10, 0, 0, 0, 0, 0, 0, 28, 0 }, cdb.Take(10).ToArray());

            // FormatMedium returns its own six-byte block: opcode 0x04 with the format value 2 in
            // byte 2.
            Assert.Equal(new byte[] { 0x04, 0, 2, 0, 0, 0 }, new FormatMedium().FillCbd(FormatEnum.FormatIfRequiredBasedOnParitionScheme));
        }

        [Fact]
        public void MamRecordsKeepIdFlagsAndLengthAndScaleCapacityToBytes()
        {
            var attribute = new MamAttribute
            {
                AttributeIdentifier = ReadWriteAttribute.attributeNames.ApplicationVersion,
                MamAttributeFormat = MamAttributeFormat.ASCII,
                ReadOnly = true
            };
            attribute.SetData(Encoding.ASCII.GetBytes("2.4"));
            byte[] record = attribute.getData();
            // The record holds the identifier 0x0802 in two bytes, then a flags byte where 0x80
            // marks read-only on top of the ASCII format 1, then the two-byte length 3, then the
            // data.
            Assert.Equal(new byte[] { 0x08, 0x02, 0x81, 0, 3, (byte)'2', (byte)'.', (byte)'4' }, record);

            // Offset 2 skips the two leading bytes; Length counts the 5-byte header as well, 5 + 3
            // = 8, and an ASCII value comes back as a string.
            var parsed = new MamAttribute(new byte[] { 9, 9 }.Concat(record).ToArray(), 2);
            Assert.Equal(ReadWriteAttribute.attributeNames.ApplicationVersion, parsed.AttributeIdentifier);
            Assert.True(parsed.ReadOnly);
            Assert.Equal(MamAttributeFormat.ASCII, parsed.MamAttributeFormat);
            Assert.Equal(8, parsed.Length);
            Assert.Equal("2.4", parsed.Value);

            // A record with identifier 0x0000 and 8 data bytes holding 2; this attribute counts
            // MiB, so Value is scaled to 2 × 1024 × 1024 bytes.
            var remaining = new MamAttribute(new byte[] { 0, 0, 0x80, 0, 8, 0, 0, 0, 0, 0, 0, 0, 2 }, 0);
            Assert.Equal(ReadWriteAttribute.attributeNames.RemainingCapacityInPartitionInMiB, remaining.AttributeIdentifier);
            Assert.Equal(2ul * 1024 * 1024, remaining.Value);
        }

        [Fact]
        public void IdentificationPageReadsEachDescriptorInTurn()
        {
            // In the header 0x01,0x83,0,15, the page length 15 covers the two descriptors of 7 and
            // 8 bytes, each one a 4-byte header followed by its designator.
            byte[] page =
            {
                0x01, 0x83, 0, 15,
                0x02, 0x01, 0, 3, (byte)'A', (byte)'B', (byte)'C',
                0x61, 0x93, 0, 4, 1, 2, 3, 4
            };
            int count = 0;
            var parsed = new DeviceIdentificationVpdPage(page, ref count);
            Assert.Equal(2, parsed.designationDescriptors.Count);
            Assert.Equal("ABC", Encoding.ASCII.GetString(parsed.designationDescriptors[0].designator.data));
            var second = parsed.designationDescriptors[1];
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, second.designator.data);
            // The second descriptor's bits stay in place instead of being shifted: 0x61 gives
            // protocol identifier 0x60, and 0x93 gives PIV from 0x80, association 0x10 and
            // designator type 3.
            Assert.Equal(0x60, second.protocolIdentifier);
            Assert.Equal(0x10, second.association);
            Assert.Equal(3, second.designatorType);
            Assert.True(second.piv);
        }

        [Fact]
        public void PartitionMapperNamesPartitionsFromEitherStart()
        {
            var fromZero = new PartitionMapper(0);
            var fromOne = new PartitionMapper(1);
            // Partitions are lettered from the base number: base 0 maps a to 0 and b to 1, base 1
            // maps b to 2; the other of two partitions is 0 for 1 under base 0, and 1 for 2 under
            // base 1.
            Assert.Equal(1u, fromZero.GetPartitionNumber("b"));
            Assert.Equal("a", fromZero.GetPartitionName(0));
            Assert.Equal((byte)0, fromZero.GetOtherPartitionNumber(1));
            Assert.Equal(2u, fromOne.GetPartitionNumber("b"));
            Assert.Equal("b", fromOne.GetPartitionName(2));
            Assert.Equal((byte)1, fromOne.GetOtherPartitionNumber(2));
            // Only two partitions are lettered, so 2 is out of range under base 0, and a base of 2
            // is refused.
            Assert.Throws<NotSupportedException>(() => fromZero.GetPartitionName(2));
            Assert.Throws<NotSupportedException>(() => new PartitionMapper(2).GetPartitionNumber("a"));
        }
    }

    /// <summary>
    /// The drive's positioning, error codes, partitions and device errors, on the stand-in.
    /// </summary>
    public class DriveRuleTests : StandInFolder
    {
        static byte[] Bytes(string text) => Encoding.ASCII.GetBytes(text);

        /// <summary>
        /// Passes the text's character count as the length, which equals its ASCII byte count, and
        /// asserts the write succeeds.
        /// </summary>
        void WriteBlock(TapeServerLTO34 drive, string text) => Assert.True(drive.Write(Bytes(text), (uint)text.Length, out _));

        [Fact]
        public void SpaceAndLocateFindTheLastIndexOfAnLtfsLayout()
        {
            var drive = OpenDrive();
            // Blocks and marks land at 0 VOL1, 1 filemark, 2 label, 3 and 4 filemarks, 5 index and
            // 6 filemark, with end of data at 7.
            WriteBlock(drive, "VOL1");
            drive.WriteTapemark(TapemarkType.Filemarks);
            WriteBlock(drive, "label");
            drive.WriteTapemark(TapemarkType.Filemarks, 2);
            WriteBlock(drive, "index");
            drive.WriteTapemark(TapemarkType.Filemarks);

            // From end of data at 7, spacing back two filemarks crosses those at 6 and 4 and stops
            // before 4; spacing forward one crosses 4 again and stops at 5, the index block.
            drive.Space(Code.SpaceEndOfData, 0);
            drive.Space(Code.SpaceFileMarks, -2);
            drive.Space(Code.SpaceFileMarks, 1);
            drive.GetTapePosition(PositionType.HardwareCurrentPosition, out uint partition, out ulong lba);
            Assert.Equal(0u, partition);
            Assert.Equal(5ul, lba);
            var buffer = new byte[64];
            Assert.True(drive.Read(buffer, 64, out uint read));
            Assert.Equal("index", Encoding.ASCII.GetString(buffer, 0, (int)read));

            // Locating past the end of data fails and leaves the drive at the end of data.
            Assert.Throws<Win32Exception>(() => drive.SetTapePosition(DestType.Lbaid, 0, 7 + 1000000));
            drive.GetTapePosition(PositionType.TapePosition, out partition, out lba);
            Assert.Equal(7ul, lba);

            // Writing in the middle ends the data there.
            drive.SetTapePosition(DestType.Block, 0, 2);
            WriteBlock(drive, "new label");
            drive.Space(Code.SpaceToEndOfTapeForward, 0);
            drive.GetTapePosition(PositionType.Long, out partition, out lba);
            Assert.Equal(3ul, lba);
        }

        [Fact]
        public void ReadAndWriteUseTheOffsetsAndReportALargerBlock()
        {
            var drive = OpenDrive();
            // Writes the 10 bytes from offset 2 of the source, 0123456789, as one block.
            Assert.True(drive.Write(Bytes("..0123456789"), 10, out uint written, 2));
            drive.SetTapePosition(DestType.LogicalObject, 0, 0);
            var buffer = new byte[8];
            // Asks for 4 bytes into the buffer at offset 3: the 10-byte block does not fit, so the
            // call fails with 234, ERROR_MORE_DATA, but still delivers the first 4 bytes, 0123, at
            // positions 3 to 6.
            Assert.False(drive.Read(buffer, 4, out uint read, 3));
            Assert.Equal(234, new Win32Exception().NativeErrorCode);
            Assert.Equal(4u, read);
            Assert.Equal("\0\0\00123\0", Encoding.ASCII.GetString(buffer));
        }

        [Fact]
        public void SelectedPartitionSchemeIsFormattedIntoTwoPartitions()
        {
            var drive = OpenDrive();
            // A fresh medium reports no additional partitions.
            var scheme = drive.GetPartitionScheme();
            Assert.Equal(0, scheme.ModePage.AdditionalPartitionsDefined);
            scheme.ModePage.AdditionalPartitionsDefined = 1;
            scheme.ModePage.PartitionSize = new List<ushort> { 75, 65535 };
            drive.SavePartitionScheme(scheme);
            // The scheme is saved first, and formatting then applies it to split the tape in two.
            drive.FormatMedium(FormatEnum.Partition);

            drive.ReadPartitionsListAttribute(out int first, out int count);
            Assert.Equal(0, first);
            Assert.Equal(2, count);
            // Positions at block 0 of partition 1; the write then moves the position to block 1.
            drive.SetTapePosition(DestType.Lbaid, 1, 0);
            WriteBlock(drive, "data");
            drive.GetTapePosition(PositionType.HardwareCurrentPosition, out uint partition, out ulong lba);
            Assert.Equal(1u, partition);
            Assert.Equal(1ul, lba);
            // Partition 1 now reports its own maximum capacity attribute.
            Assert.Contains(drive.ReadAttributesValues(1), o => o.AttributeIdentifier == ReadWriteAttribute.attributeNames.MaximumCapacityInPartitionInMiBytes);

            // Destroying the partition table leaves a single partition again.
            drive.FormatMedium(FormatEnum.DestroyParitionTable);
            drive.ReadPartitionsListAttribute(out first, out count);
            Assert.Equal(1, count);
        }

        [Fact]
        public void DeviceErrorsBecomeExceptions()
        {
            var drive = OpenDrive();
            var scheme = drive.GetPartitionScheme();
            // Three additional partitions are refused, and the mode select failure is thrown as a
            // plain Exception whose message names the command.
            scheme.ModePage.AdditionalPartitionsDefined = 3;
            var error = Assert.Throws<Exception>(() => drive.SavePartitionScheme(scheme));
            Assert.StartsWith("SCSI ERROR mode select", error.Message);
            // Partition 5 does not exist, so reading its attributes fails.
            Assert.Throws<Exception>(() => drive.ReadAttributesValues(5));
            // Opening an unknown device path fails with a Win32Exception.
            Assert.Throws<Win32Exception>(() => new TapeServerLTO34(@"\\.\X", true, true));
        }
    }
}
