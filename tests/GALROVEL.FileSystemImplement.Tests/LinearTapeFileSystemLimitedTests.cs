/*
 * Tests LTFS on a single-partition tape in the shared tape library. Each test formats "lim",
 * writes, syncs the index and disposes, then mounts a fresh instance so that only what reached the
 * tape shows. Build, Write, ReadBytes, ReadAll, Names and Big come from the TapeStandIn base.
 */
namespace GALROVEL.FileSystemImplement.Tests {
    using System;
    using System.IO;
    using GALROVEL.FileSystem;
    using Xunit;

    /// <summary>LTFS on one partition on the tape stand-in.</summary>
    [Collection("tape")]
    public class LinearTapeFileSystemLimitedTests : TapeStandIn {
        /// <summary>
        /// A new instance is built each time, so no state carries over from the previous one.
        /// </summary>
        static IFileSystemInterface Mounted() {
            var fs = Build(FileSystemType.LTFSLimited);
            fs.Mount("lim", 0);
            return fs;
        }

        [Fact]
        public void FormatWriteSyncUnmountMountReadMove() {
            var fs = Build(FileSystemType.LTFSLimited);
            fs.Format("lim", FileSystemType.LTFSLimited, false, 0);
            Assert.Equal("lim", fs.GetName());
            fs.CreateDirectory("lim/d", 0, null, null);
            // Big is 200000 bytes long, as the listing at 297 shows.
            Write(fs, "lim/d/big.bin", ActionOnExist.DoNotOverwrite, Big);
            fs.SyncIndexes();
            fs.UnMount("lim");
            fs.Dispose();

            fs = Mounted();
            Assert.Equal(Big, ReadBytes(fs, "lim/d/big.bin"));
            // The instance is disposed right after the move with no SyncIndexes or UnMount, and
            // the next mount still shows the move.
            fs.Move("lim/d/big.bin", "lim/big.bin", false, 0);
            fs.Dispose();

            fs = Mounted();
            // Names gives directories bare and files as path:length.
            Assert.Equal(new[] { "d", "lim/big.bin:200000" }, Names(fs, "lim"));
            Assert.Equal(Big, ReadBytes(fs, "lim/big.bin"));
        }

        [Fact]
        public void ExistActionsAndAnUnsyncedWriteFallBackToTheLastIndex() {
            var fs = Build(FileSystemType.LTFSLimited);
            fs.Format("lim", FileSystemType.LTFSLimited, false, 0);
            Write(fs, "lim/a.txt", ActionOnExist.DoNotOverwrite, "one");
            // DoNotOverwrite refuses an existing file, Overwrite replaces it, and Append writes
            // beside it as a(1).txt.
            Assert.Throws<Exception>(() => Write(fs, "lim/a.txt", ActionOnExist.DoNotOverwrite, "refused"));
            Write(fs, "lim/a.txt", ActionOnExist.Overwrite, "two");
            Write(fs, "lim/a.txt", ActionOnExist.Append, "beside");
            fs.SyncIndexes();
            // Data written after the last index, with no index of its own, is not on the volume.
            Write(fs, "lim/lost.txt", ActionOnExist.DoNotOverwrite, "lost");
            fs.Dispose();

            fs = Mounted();
            // a.txt is 3 bytes ("two") and a(1).txt is 6 ("beside"); lost.txt is absent.
            Assert.Equal(new[] { "lim/a(1).txt:6", "lim/a.txt:3" }, Names(fs, "lim"));
            Assert.Equal("two", ReadAll(fs, "lim/a.txt"));
            // Writing goes on after that index.
            Write(fs, "lim/b.txt", ActionOnExist.DoNotOverwrite, "next");
            fs.SyncIndexes();
            fs.Dispose();
            fs = Mounted();
            // The index written after the remount brings b.txt in without losing a(1).txt.
            Assert.Equal("next", ReadAll(fs, "lim/b.txt"));
            Assert.Equal("beside", ReadAll(fs, "lim/a(1).txt"));
        }
    }
}
