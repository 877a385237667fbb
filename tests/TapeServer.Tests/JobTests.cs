/*
 * Runs whole operations against the changer and drive set up by StandInFolder: moving a tape by
 * barcode, writing and reading records with filemarks, and saving and reading a MAM attribute.
 * ChangerJobTests passes the base class a text layout that lists each element with its address
 * and, where present, the barcode it holds.
 */
using System.ComponentModel;
using System.Linq;
using System.Text;
using TapeServer.ScsiCommands;
using Xunit;

namespace TapeServer.Tests
{
    public class ChangerJobTests : StandInFolder
    {
        /// <summary>
        /// Slots 4096 to 4098 are 0x1000 to 0x1002, the last one empty, and the drive at 256 holds
        /// TAPE09L4.
        /// </summary>
        public ChangerJobTests()
            : base("transport 0\nie 16\nslot 4096 TAPE01L4\nslot 4097 TAPE02L4\nslot 4098\ndrive 256 TAPE09L4\n")
        {
        }

        /// <summary>
        /// The volume tag is padded with spaces or zeros, and these are trimmed before comparing.
        /// </summary>
        static string TagOf(BaseElementDescriptor element) =>
            Encoding.ASCII.GetString(element.primaryVolumeTagInformation).TrimEnd(' ', '\0');

        [Fact]
        public void MountsTapeChosenByBarcodeIntoTheDriveAndUnmountsTheOneThere()
        {
            var drive = OpenDrive();
            // The drive's identification designators are passed to mountTapeByBarcode together
            // with the barcode.
            var identities = drive.getDeviceIdentificationVpdPage().designationDescriptors.Select(o => o.designator.data).ToList();
            // The drive is unloaded before the changer is asked to swap tapes.
            drive.PrepareTape(PrepareTapeOperation.Unload, false);
            var changer = new ChangerServer(@"\\.\Changer0");

            // TAPE02 matches the tag TAPE02L4 by its first six characters, and the call returns 0
            // when the mount succeeds.
            Assert.Equal(0, changer.mountTapeByBarcode(Encoding.ASCII.GetBytes("TAPE02"), identities));

            var pages = changer.getElementStatusData().pages.Where(o => o != null).ToList();
            var elements = pages.SelectMany(o => o.elementDescriptors).ToList();
            var inDrive = pages.Single(o => o.elementTypeCode == ElementTypeCode.dataTransferElement).elementDescriptors.Single();
            Assert.True(inDrive.full);
            Assert.Equal("TAPE02L4", TagOf(inDrive));
            // The tape that was in the drive went to the first empty slot reported, 4098.
            Assert.Equal("TAPE09L4", TagOf(elements.Single(o => o.elementAddress[0] == 0x10 && o.elementAddress[1] == 2)));
            // Slot 0x1001, where TAPE02L4 came from, is now empty.
            Assert.False(elements.Single(o => o.elementAddress[0] == 0x10 && o.elementAddress[1] == 1).full);

            // A barcode that no element carries throws instead of returning a code.
            Assert.Throws<ChangerTapeExistanceException>(() =>
                changer.mountTapeByBarcode(Encoding.ASCII.GetBytes("TAPE77"), identities));
        }
    }

    public class DriveJobTests : StandInFolder
    {
        [Fact]
        public void WritesTwoRecordsAndAFilemarkThenReadsThemBackAndReportsTheFilemark()
        {
            var drive = OpenDrive();
            // Each Write is one record and reports how many bytes were written.
            Assert.True(drive.Write(Encoding.ASCII.GetBytes("first record"), 12, out uint written));
            Assert.Equal(12u, written);
            Assert.True(drive.Write(Encoding.ASCII.GetBytes("second"), 6, out written));
            drive.WriteTapemark(TapemarkType.FileMarks, 1, false);
            drive.PrepareTape(PrepareTapeOperation.Rewind, false);

            // A buffer of the maximum block size can hold any record.
            var buffer = new byte[drive.getTapeMaxBlockSize()];
            Assert.True(drive.Read(buffer, (uint)buffer.Length, out uint read));
            Assert.Equal("first record", Encoding.ASCII.GetString(buffer, 0, (int)read));
            Assert.True(drive.Read(buffer, (uint)buffer.Length, out read));
            Assert.Equal("second", Encoding.ASCII.GetString(buffer, 0, (int)read));

            // After the two records the read hits the filemark and fails with 1101,
            // ERROR_FILEMARK_DETECTED; the next read finds no data, 1104, ERROR_NO_DATA_DETECTED.
            // A new Win32Exception takes the last Win32 error, so it must be built right after the
            // failed call.
            Assert.False(drive.Read(buffer, (uint)buffer.Length, out read));
            Assert.Equal(1101, new Win32Exception().NativeErrorCode);
            Assert.False(drive.Read(buffer, (uint)buffer.Length, out read));
            Assert.Equal(1104, new Win32Exception().NativeErrorCode);
            drive.closeHandle();
        }
    }

    public class MamJobTests : StandInFolder
    {
        [Fact]
        public void AttributeWrittenIsReadBack()
        {
            var drive = OpenDrive();
            var coherency = new VolumeCoherencyInformation
            {
                VCR = new byte[] { 0, 0, 0, 0, 0, 0, 0, 7 },
                VolumeCoherencyCount_generationNumber = 3,
                VolumeCoherencySetIdentifier_blockNumber = 5,
                ApplicationClientSpecificInformation = Encoding.ASCII.GetBytes("LTFS")
            };
            var attribute = new MamAttribute { AttributeIdentifier = ReadWriteAttribute.attributeNames.VolumeCoherencyInformation };
            // The coherency record is stored as the attribute's raw bytes and parsed back from
            // them.
            attribute.SetData(coherency.getData());
            drive.SaveAttributeValue(0, attribute);

            // Reads the attributes of partition 0 and picks the VolumeCoherencyInformation one
            // from the list.
            var back = drive.ReadAttributesValues(0).Single(o => o.AttributeIdentifier == ReadWriteAttribute.attributeNames.VolumeCoherencyInformation);
            var read = new VolumeCoherencyInformation((byte[])back.Value);
            Assert.Equal(coherency.VCR, read.VCR);
            Assert.Equal(3ul, read.VolumeCoherencyCount_generationNumber);
            Assert.Equal(5ul, read.VolumeCoherencySetIdentifier_blockNumber);
            Assert.Equal("LTFS", Encoding.ASCII.GetString(read.ApplicationClientSpecificInformation));
        }
    }
}
