/*
 * Tests LTFS on the tape drive provided by the TapeStandIn base. Each test formats or mounts
 * volume "vol" and checks what survives SyncIndexes, UnMount, Dispose and a fresh Mount. Formatted
 * and Mounted each return a new file system object, so a reopened volume shows only what was
 * written to the tape. The xUnit "tape" collection runs these tests one at a time together with
 * the other classes in that collection.
 */
namespace GALROVEL.FileSystemImplement.Tests {
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using GALROVEL.FileSystem;
    using GALROVEL.FileSystem.Index;
    using HSMMetaData;
    using Xunit;

    /// <summary>LTFS on two partitions (index in a, data in b) on the tape stand-in.</summary>
    [Collection("tape")]
    public class LinearTapeFileSystemTests : TapeStandIn {


        /// <summary>
        /// Format writes an empty volume named vol and leaves it mounted, so the tests can write at
        /// once.
        /// </summary>
        IFileSystemInterface Formatted() {
            var fs = Build(FileSystemType.LTFS);
            fs.Format("vol", FileSystemType.LTFS, false, 0);
            return fs;
        }

        /// <summary>
        /// Mounts whatever is already on the tape, without formatting.
        /// </summary>
        static IFileSystemInterface Mounted() {
            var fs = Build(FileSystemType.LTFS);
            fs.Mount("vol", 0);
            return fs;
        }

        [Fact]
        public void FormatWriteSyncUnmountMountReadRenameMoveInfo() {
            var fs = Formatted();
            Assert.Equal("vol", fs.GetName());
            fs.CreateDirectory("vol/d/e", 0, null, null);
            Write(fs, "vol/d/e/big.bin", ActionOnExist.NotOverWrite, Big);
            Write(fs, "vol/d/a.txt", ActionOnExist.NotOverWrite, "hello");
            // Indexes are synced before UnMount and Dispose so the reopened instance can find both
            // files.
            fs.SyncIndexes();
            fs.UnMount("vol");
            fs.Dispose();

            fs = Mounted();
            Assert.Equal("vol", fs.GetName());
            Assert.Equal(Big, ReadBytes(fs, "vol/d/e/big.bin"));
            // Files are listed as parent/name:length and directories by name. For example, big.bin
            // in d/e appears as "e/big.bin:200000", and "hello" gives "d/a.txt:5".
            Assert.Equal(new[] { "d", "d/a.txt:5", "e", "e/big.bin:200000" }, Names(fs, "vol"));
            long handle = fs.OpenFile("vol/d/a.txt", null, null, 0, ActionOnExist.Append, FileShare.Read, FileAccess.Read, null);
            // Given an open handle, GetRequestFileSystemEntryInfo returns the index entry, whose
            // Parent is the containing directory.
            Assert.Equal("d", ((file)fs.GetRequestFileSystemEntryInfo("vol/d/a.txt", handle)).Parent.name);
            fs.Close(handle, false);

            // The first move renames the file in place; the second moves it into another
            // directory.
            fs.Move("vol/d/a.txt", "vol/d/b.txt", false, 0);
            fs.Move("vol/d/b.txt", "vol/d/e/b.txt", false, 0);
            Assert.False(fs.Exists("vol/d/a.txt", false));
            Assert.Equal("hello", ReadAll(fs, "vol/d/e/b.txt"));

            var info = fs.GetTapeInfo("vol");
            // Partition a holds the index and partition b the data; both appear in the tape info.
            Assert.Equal(new[] { "a", "b" }, info.TapeInfo.Select(o => o.Partition).Distinct());
            Assert.Contains(info.TapeInfo, o => o.Partition == "b" && o.Name == "VolumeCoherencyInformation");
            fs.UnMount("vol");
            fs.Dispose();

            // The move was written in a new index: it stands after the next mount.
            fs = Mounted();
            Assert.Equal(new[] { "d", "e", "e/b.txt:5", "e/big.bin:200000" }, Names(fs, "vol"));
        }

        [Fact]
        public void ExistActionsRefuseReplaceOrRenameAndDeleteOnCloseDropsTheFile() {
            var fs = Formatted();
            Write(fs, "vol/d/a.txt", ActionOnExist.NotOverWrite, "one");
            // NotOverWrite on an existing name throws a plain Exception.
            Assert.Throws<Exception>(() => Write(fs, "vol/d/a.txt", ActionOnExist.NotOverWrite, "refused"));
            Write(fs, "vol/d/a.txt", ActionOnExist.OverWrite, "two");
            // Append writes beside the existing file as a(1).txt, 6 bytes for "beside".
            Write(fs, "vol/d/a.txt", ActionOnExist.Append, "beside");
            long handle = fs.OpenFile("vol/d/gone.txt", null, null, 0, ActionOnExist.NotOverWrite, FileShare.None, FileAccess.Write, null);
            fs.Write(handle, new byte[] { 1 }, 0, 1);
            // deleteOnClose drops gone.txt, so it is absent from the synced index.
            fs.Close(handle, true);
            fs.SyncIndexes();

            // a.txt holds the 3 bytes of "two" from the OverWrite.
            Assert.Equal(new[] { "d", "d/a(1).txt:6", "d/a.txt:3" }, Names(fs, "vol"));
            Assert.Equal("two", ReadAll(fs, "vol/d/a.txt"));
            Assert.Equal("beside", ReadAll(fs, "vol/d/a(1).txt"));
            Assert.Throws<FileNotFoundException>(() => fs.OpenFile("vol/d/gone.txt", null, null, 0, ActionOnExist.Append, FileShare.Read, FileAccess.Read, null));
        }

        [Fact]
        public void AListingKeepsToItsSearchPatternAndOption() {
            var fs = Formatted();
            Write(fs, "vol/c.txt", ActionOnExist.NotOverWrite, "c");
            Write(fs, "vol/b.bin", ActionOnExist.NotOverWrite, "b");
            Write(fs, "vol/d/a.txt", ActionOnExist.NotOverWrite, "a");

            // The pattern "*.TXT" still matches c.txt, so matching ignores case. Directory d is
            // listed even though it does not match the pattern.
            Func<SearchOption, string[]> names = option => FileSystemHelpers.List(fs, "vol", option, "*.TXT")
                .Select(o => o is file f ? f.name : ((directory)o).name).OrderBy(o => o, StringComparer.Ordinal).ToArray();
            // TopDirectoryOnly leaves out d/a.txt.
            Assert.Equal(new[] { "c.txt", "d" }, names(SearchOption.TopDirectoryOnly));
            Assert.Equal(new[] { "a.txt", "c.txt", "d" }, names(SearchOption.AllDirectories));

            // Nothing was modified after tomorrow: only the directory is listed.
            var first = fs.EnumerateFileSystemEntries(true, null, out object entry, "vol", "*", 0, SearchOption.AllDirectories, null, DateTime.Now.AddDays(1), null, null, -1);
            Assert.Equal("d", ((directory)entry).name);
            // Passing the handle back asks for the next entry; none passes the date filter, so
            // entry is null.
            fs.EnumerateFileSystemEntries(true, first.handle, out entry, "vol", "*", 0, SearchOption.AllDirectories, null, DateTime.Now.AddDays(1), null, null, -1);
            Assert.Null(entry);
        }

        [Fact]
        public void IndexInDataPartitionNewerThanIndexPartitionIsCopiedBackAtMount() {
            var fs = Formatted();
            // The value contains & and <, so it must be stored in the index and read back
            // unchanged.
            var metaData = new MetaData { MetaDataItem = new[] { new MetaDataMetaDataItem { Name = "owner", Value = "x & <y>" } } };
            Write(fs, "vol/a.txt", ActionOnExist.NotOverWrite, Encoding.UTF8.GetBytes("kept"), metaData);
            fs.SyncIndexes();
            // Dropped without an unmount: only partition b holds the new index.
            fs.Dispose();

            fs = Mounted();
            // Mount picks up the newer index from partition b, so the file is readable.
            Assert.Equal("kept", ReadAll(fs, "vol/a.txt"));
            var entry = FileSystemHelpers.List(fs, "vol", SearchOption.AllDirectories).OfType<file>().Single();
            // The attribute comes back as the original text.
            Assert.Equal("x & <y>", entry.extendedattributes.xattr.Single(o => o.key == "owner").value.Text.Single());
            fs.Dispose();

            // The mount wrote it to partition a as well, so both now agree.
            fs = Mounted();
            Assert.Equal("kept", ReadAll(fs, "vol/a.txt"));
        }

        [Fact]
        public void OnePartitionTapeDoesNotMount() {
            var limited = Build(FileSystemType.LTFSLimited);
            // LTFSLimited formats the tape with a single partition.
            limited.Format("vol", FileSystemType.LTFSLimited, false, 0);
            limited.Dispose();

            var fs = Build(FileSystemType.LTFS);
            // LTFS refuses that tape with exactly this message.
            Assert.Equal("Invalid partition scheme", Assert.Throws<Exception>(() => fs.Mount("vol", 0)).Message);
        }
    }
}
