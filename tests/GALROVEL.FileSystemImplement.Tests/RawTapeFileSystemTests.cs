/*
 * Tests the raw tape file system, where a path such as raw/<partition>/<block> names the data
 * starting at that block and running up to the next filemark. Each test formats a fresh tape,
 * writes whole files, syncs, and reads back from chosen blocks. Mounted opens a tape that was
 * written earlier.
 */
namespace GALROVEL.FileSystemImplement.Tests {
    using System;
    using System.IO;
    using System.Linq;
    using GALROVEL.FileSystem;
    using Xunit;

    /// <summary>The raw tape file system (blocks at raw/&lt;partition&gt;/&lt;block&gt;) on the tape stand-in.</summary>
    [Collection("tape")]
    public class RawTapeFileSystemTests : TapeStandIn {
        // Three whole 64 KiB blocks.
        static readonly byte[] Blocks = Enumerable.Range(0, 3 * 65536).Select(i => (byte)(i * 7)).ToArray();

        static IFileSystemInterface Mounted() {
            var fs = Build(FileSystemType.Raw);
            fs.Mount("raw", 0);
            return fs;
        }

        [Fact]
        public void FormatPartitionedWriteSyncUnmountMountRead() {
            var fs = Build(FileSystemType.Raw);
            // PartitionedRaw creates partitions a and b; an instance built as Raw can still mount
            // it.
            fs.Format("raw", FileSystemType.PartitionedRaw, false, 0);
            Write(fs, "raw/b/0", ActionOnExist.Append, Blocks);
            fs.SyncIndexes();
            fs.UnMount("raw");
            fs.Dispose();

            fs = Mounted();
            Assert.True(fs.Exists("raw/b", true));
            Assert.Equal(Blocks, ReadBytes(fs, "raw/b/0"));
        }

        [Fact]
        public void AFileEndingInAShortBlockIsReadBack() {
            var fs = Build(FileSystemType.Raw);
            fs.Format("raw", FileSystemType.Raw, false, 0);
            // 100000 bytes make one full 65536-byte block and a short block of 34464 bytes.
            var bytes = Blocks.Take(100000).ToArray();
            Write(fs, "raw/a/0", ActionOnExist.Append, bytes);
            fs.SyncIndexes();
            Assert.Equal(bytes, ReadBytes(fs, "raw/a/0"));
        }

        [Fact]
        public void ReadStopsAtTheFilemarkAndOnePartitionHasNoB() {
            var fs = Build(FileSystemType.Raw);
            fs.Format("raw", FileSystemType.Raw, false, 0);
            Write(fs, "raw/a/0", ActionOnExist.Append, Blocks);
            fs.SyncIndexes();
            // Three blocks and a filemark: the next file starts at block 4.
            var second = Blocks.Take(65536).Reverse().ToArray();
            Write(fs, "raw/a/4", ActionOnExist.Append, second);
            fs.SyncIndexes();

            Assert.Equal(Blocks, ReadBytes(fs, "raw/a/0"));
            Assert.Equal(second, ReadBytes(fs, "raw/a/4"));
            // Reading from block 1 returns the file's last two blocks, 131072 bytes, and stops at
            // the filemark.
            Assert.Equal(Blocks.Skip(65536).ToArray(), ReadBytes(fs, "raw/a/1"));
            Assert.False(fs.Exists("raw/b", true));
            // A Raw format has no partition b, so writing there throws "address not exist".
            Assert.Equal("address not exist", Assert.Throws<Exception>(() => Write(fs, "raw/b/0", ActionOnExist.Append, Blocks)).Message);
        }
    }
}
