/*
 * Tests the file system that fronts a tape drive and a changer, with an Operator object passed as
 * its callbacks. The constructor writes a library with TAPE02L4 in slot 4096, slot 4097 empty and
 * TAPE01L4 in drive 256. Before each Format or Mount, a test sets the answer the next prompt
 * receives; a mount answer has the form "slot/<volume>?barcode=<barcode>". The tests then check
 * the Operator's Prompts and Mounts lists, and re-read library.txt to see which tape was moved
 * into the drive.
 */
namespace GALROVEL.FileSystemImplement.Tests {
    using System;
    using System.IO;
    using GALROVEL.FileSystem;
    using Xunit;

    /// <summary>
    /// The agent's tape slot: a drive and a changer of the stand-in, tapes asked for through the
    /// prompt callback and mounted by barcode.
    /// </summary>
    [Collection("tape")]
    public class MountableFileSystemTests : TapeStandIn {
        /// <summary>
        /// Holds the answer for the next prompt and collects the prompts and mount reports seen so
        /// far.
        /// </summary>
        readonly Operator _operator = new Operator();
        readonly IFileSystemInterface _slot;

        public MountableFileSystemTests()
            : base("transport 0\nslot 4096 TAPE02L4\nslot 4097\ndrive 256 TAPE01L4\n") {
            // The drive from the base class and the changer device are joined by ';'.
            _slot = FileSystemFactory.BuildFileSystem("slot", null, _operator, FileSystemType.LTFS,
                Drive + @";\\.\Changer0", null, null, true, 0, null);
        }

        void Answer(PromptResult result, string info) {
            _operator.Answer = new PromptAnswer { PromptResult = result, Info = info };
        }

        /// <summary>Formats the tape in the drive as "one" with a.txt on it and unmounts it.</summary>
        void FormatOne() {
            // An empty answer lets Format use the tape that is already in the drive.
            Answer(PromptResult.Completed, "");
            _slot.Format("slot/one", FileSystemType.LTFS, false, 0);
            Write(_slot, "slot/one/a.txt", ActionOnExist.NotOverWrite, "on one");
            _slot.UnMount("slot/one");
        }

        [Fact]
        public void FormatsThenMountsByBarcodeThroughTheChangerAndServesTheTape() {
            FormatOne();
            // Format prompted once with an empty barcode and reported volume one mounted in the
            // slot.
            Assert.Equal("Please Mount one in slot slot/one?barcode=", _operator.Prompts[0]);
            Assert.Equal("one slot", _operator.Mounts[0]);

            // A blank tape is fetched, but no file system mounts it.
            Answer(PromptResult.Completed, "slot/two?barcode=TAPE02");
            // TAPE02 is blank, so no file system accepts it and Mount throws, even though the
            // changer has already moved TAPE02 into drive 256.
            Assert.StartsWith("Not Valid  Mountable File system exists", Assert.Throws<Exception>(() => _slot.Mount("slot/two", 0)).Message);
            Assert.Contains("drive 256 TAPE02L4", File.ReadAllText(Path.Combine(Folder, "library.txt")));

            Answer(PromptResult.Completed, "slot/one?barcode=TAPE01");
            // Mounting one brings TAPE01 back into the drive first.
            _slot.Mount("slot/one", 0);
            Assert.Contains("drive 256 TAPE01L4", File.ReadAllText(Path.Combine(Folder, "library.txt")));
            Assert.Equal("one slot", _operator.Mounts[1]);
            Assert.True(_slot.Exists("slot/one/a.txt", false));
            Assert.Equal("on one", ReadAll(_slot, "slot/one/a.txt"));
            Assert.Equal(new[] { "one/a.txt:6" }, Names(_slot, "slot/one"));
        }

        [Fact]
        public void RefusedPromptMissingBarcodeAndWrongTapeMountNothing() {
            FormatOne();

            Answer(PromptResult.Canceled, "");
            // A Canceled answer makes Mount throw an exception whose type is named
            // PromptCancelException.
            var cancel = Assert.ThrowsAny<Exception>(() => _slot.Mount("slot/one", 0));
            Assert.Equal("PromptCancelException", cancel.GetType().Name);
            // A Canceled Format fails with "Mounting Failed". Nothing is mounted afterwards, so
            // Exists is false and GetSize throws "No ResidentFileSystem".
            Assert.Equal("Mounting Failed", Assert.Throws<Exception>(() => _slot.Format("slot/one", FileSystemType.LTFS, false, 0)).Message);
            Assert.False(_slot.Exists("slot/one/a.txt", false));
            Assert.Equal("No ResidentFileSystem", Assert.Throws<Exception>(() => _slot.GetSize("slot/one/a.txt")).Message);

            Answer(PromptResult.Completed, "slot/one?barcode=TAPE77");
            // TAPE77 is not listed in library.txt.
            Assert.Contains("there is no tape with  \"TAPE77\" barcode in library", Assert.Throws<Exception>(() => _slot.Mount("slot/one", 0)).Message);

            Answer(PromptResult.Completed, "slot/other?barcode=TAPE01");
            // The right barcode under a different volume name is refused. "one2" is refused too,
            // so the name must match in full, not just by prefix.
            Assert.StartsWith("incorrect tape inserted this tape is one", Assert.Throws<Exception>(() => _slot.Mount("slot/other", 0)).Message);
            Answer(PromptResult.Completed, "slot/one2?barcode=TAPE01");
            Assert.StartsWith("incorrect tape inserted this tape is one", Assert.Throws<Exception>(() => _slot.Mount("slot/one2", 0)).Message);

            // A root other than slot throws DirectoryNotFoundException.
            Assert.Throws<DirectoryNotFoundException>(() => _slot.Mount("elsewhere/one", 0));
        }
    
        [Fact]
        public void OnePartitionAndRawTapesAreServedToo() {
            Answer(PromptResult.Completed, "");
            // LTFSLimited formats the tape in the drive with one partition.
            _slot.Format("slot/lim", FileSystemType.LTFSLimited, false, 0);
            Write(_slot, "slot/lim/a.txt", ActionOnExist.DoNotOverwrite, "on lim");
            _slot.UnMount("slot/lim");
            // The two-partition candidate refuses the tape; the one-partition one mounts it.
            Answer(PromptResult.Completed, "slot/lim?barcode=TAPE01");
            _slot.Mount("slot/lim", 0);
            Assert.Equal("on lim", ReadAll(_slot, "slot/lim/a.txt"));

            // Two whole 64 KiB blocks of random bytes from a fixed seed, so every run writes the
            // same data.
            var blocks = new byte[2 * 65536];
            new Random(1).NextBytes(blocks);
            Answer(PromptResult.Completed, "");
            _slot.FormatAsRaw("slot/raw", FileSystemType.Raw, false, 0);
            // The path a/0 addresses partition a from block 0.
            Write(_slot, "slot/raw/a/0", ActionOnExist.Append, blocks);
            _slot.UnMount("slot/raw");
            _slot.MountAsRaw("slot/raw", 0);
            Assert.Equal(blocks, ReadBytes(_slot, "slot/raw/a/0"));
        }
    
        [Fact]
        public void AChangerThatIsAFolderMovesTapesInItsLibraryFile() {
            // Here the changer part of the address is the test folder, so tape moves are written
            // to its library.txt.
            var slot = FileSystemFactory.BuildFileSystem("slot", null, _operator, FileSystemType.LTFS,
                Drive + ";" + Folder, null, null, true, 0, null);
            Answer(PromptResult.Completed, "");
            slot.Format("slot/one", FileSystemType.LTFS, false, 0);
            Write(slot, "slot/one/a.txt", ActionOnExist.NotOverWrite, "on one");
            slot.UnMount("slot/one");

            Answer(PromptResult.Completed, "slot/two?barcode=TAPE02");
            // Mounting blank TAPE02 fails, but TAPE01 has already been moved to slot 4097 and
            // TAPE02 into the drive.
            Assert.ThrowsAny<Exception>(() => slot.Mount("slot/two", 0));
            var library = File.ReadAllText(Path.Combine(Folder, "library.txt"));
            Assert.Contains("slot 4097 TAPE01L4", library);
            Assert.Contains("drive 256 TAPE02L4", library);

            Answer(PromptResult.Completed, "slot/one?barcode=TAPE01");
            // The mount moves TAPE01 back into the drive before reading volume one.
            slot.Mount("slot/one", 0);
            Assert.Equal("on one", ReadAll(slot, "slot/one/a.txt"));
        }
    }
}
