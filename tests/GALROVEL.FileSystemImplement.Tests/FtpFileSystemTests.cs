/*
 * Tests the FTP-backed file system against the server from FtpServerFixture, which xUnit creates
 * once for the whole class. Each test gets its own instance rooted at "ftp1" and logs in
 * anonymously, and every path starts with that root. Results are checked through the interface
 * and, where useful, against the files under the fixture's Pub folder, which holds the uploaded
 * files.
 */
namespace GALROVEL.FileSystemImplement.Tests {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using GALROVEL.FileSystem;
    using GALROVEL.FileSystem.Index;
    using Xunit;

    public class FtpFileSystemTests : IClassFixture<FtpServerFixture> {
        readonly FtpServerFixture _ftp;
        readonly IFileSystemInterface _fs;

        public FtpFileSystemTests(FtpServerFixture ftp) {
            _ftp = ftp;
            // "ftp1" is the root name; paths under any other root throw
            // DirectoryNotFoundException.
            _fs = FileSystemFactory.BuildFileSystem("ftp1", null, null, FileSystemType.DOTNETFX_WALKTHROUGH_FS_FTP,
                ftp.BaseAddress, "anonymous", "test@", false, 0, null);
        }

        [Fact]
        public void MountWriteEachExistActionReadListTimesDelete() {
            // Mount takes the same name the file system was built with.
            _fs.Mount("ftp1", 0);
            _fs.CreateDirectory("ftp1/d/e", 0, null, null);
            Assert.True(_fs.Exists("ftp1/d/e", true));

            FileSystemHelpers.WriteText(_fs, "ftp1/d/e/a.txt", ActionOnExist.Append, "first");
            // Cancel keeps the existing file and writes beside it under a free name.
            FileSystemHelpers.WriteText(_fs, "ftp1/d/e/a.txt", ActionOnExist.Cancel, "second");
            // Overwrite refuses an existing file.
            Assert.Throws<IOException>(() => FileSystemHelpers.WriteText(_fs, "ftp1/d/e/a.txt", ActionOnExist.Overwrite, "x"));
            // Append writes to the path as given, replacing what was there.
            FileSystemHelpers.WriteText(_fs, "ftp1/d/e/a.txt", ActionOnExist.Append, "third");

            Assert.Equal("third", FileSystemHelpers.ReadText(_fs, "ftp1/d/e/a.txt"));
            Assert.Equal("second", FileSystemHelpers.ReadText(_fs, "ftp1/d/e/a(1).txt"));
            // GetSize counts bytes: "third" is 5.
            Assert.Equal(5UL, _fs.GetSize("ftp1/d/e/a.txt"));

            var all = FileSystemHelpers.List(_fs, "ftp1/d", SearchOption.AllDirectories);
            // With ordinal order, '(' (0x28) sorts before '.' (0x2E), so "a(1).txt" comes before
            // "a.txt".
            Assert.Equal(new[] { "a(1).txt", "a.txt", "e" }, all.Select(o => o is file f ? f.name : ((directory)o).name).OrderBy(n => n, StringComparer.Ordinal));
            var a = all.OfType<file>().Single(f => f.name == "a.txt");
            // The entry's length is a string holding the byte count.
            Assert.Equal("5", a.length);
            Assert.Equal("e", a.Parent.name);

            long handle = _fs.OpenFile("ftp1/d/e/a.txt", null, null, 0, ActionOnExist.Append, FileShare.Read, FileAccess.Read, null);
            DateTime create, change, access;
            _fs.GetFileTimeUtc(handle, out create, out change, out access);
            _fs.Close(handle, false);
            // The change time must fall between the on-disk write time minus one second and the
            // current time plus one second.
            Assert.InRange(change, File.GetLastWriteTimeUtc(Path.Combine(_ftp.Pub, "d/e/a.txt")).AddSeconds(-1), DateTime.UtcNow.AddSeconds(1));

            _fs.Delete("ftp1/d/e/a.txt", 0);
            Assert.False(_fs.Exists("ftp1/d/e/a.txt", false));
            // Deleting a.txt leaves the sibling that the Cancel write created.
            Assert.True(_fs.Exists("ftp1/d/e/a(1).txt", false));
        }

        [Fact]
        public void AWriteIntoANewFolderClosedWithDeleteOnCloseLeavesTheFolderAndNoFile() {
            // Writing into the missing folder t creates t. Closing with deleteOnClose true then
            // removes the file but keeps the folder.
            long handle = _fs.OpenFile("ftp1/t/c.bin", null, null, 0, ActionOnExist.Cancel, FileShare.None, FileAccess.Write, null);
            _fs.Write(handle, new byte[] { 1 }, 0, 1);
            _fs.Close(handle, true);
            Assert.True(_fs.Exists("ftp1/t", true));
            Assert.False(_fs.Exists("ftp1/t/c.bin", false));
        }

        [Fact]
        public void PathsOutsideTheRootAndMissingEntriesFail() {
            // A root other than ftp1, or an empty path, throws DirectoryNotFoundException. Missing
            // files under ftp1 throw WebException, except GetSize, which returns 0.
            Assert.Throws<DirectoryNotFoundException>(() => _fs.Exists("other/a.txt", false));
            Assert.Throws<DirectoryNotFoundException>(() => _fs.OpenFile("", null, null, 0, ActionOnExist.Append, FileShare.None, FileAccess.Write, null));
            Assert.Throws<WebException>(() => _fs.OpenFile("ftp1/missing.txt", null, null, 0, ActionOnExist.Append, FileShare.Read, FileAccess.Read, null));
            Assert.Throws<WebException>(() => _fs.Delete("ftp1/missing.txt", 0));
            Assert.Equal(0UL, _fs.GetSize("ftp1/missing.txt"));
            var other = FileSystemFactory.BuildFileSystem("ftp2", null, null, FileSystemType.DOTNETFX_WALKTHROUGH_FS_FTP,
                _ftp.BaseAddress + "/none", "anonymous", "test@", false, 0, null);
            // Mount fails when the base address points at a folder the server does not have.
            Assert.ThrowsAny<Exception>(() => other.Mount("ftp2", 0));
        }

        [Fact]
        public void ExistsTellsFilesFromDirectoriesAndWritingMakesTheParents() {
            // Writing b.bin also creates p and p/q.
            FileSystemHelpers.WriteText(_fs, "ftp1/p/q/b.bin", ActionOnExist.Cancel, "b");
            Assert.True(_fs.Exists("ftp1/p/q/b.bin", false));
            Assert.False(_fs.Exists("ftp1/p/q/b.bin", true));
            Assert.True(_fs.Exists("ftp1/p/q", true));
            Assert.False(_fs.Exists("ftp1/p/q", false));
            FileSystemHelpers.WriteText(_fs, "ftp1/p/q/b.bin", ActionOnExist.Cancel, "c");
            FileSystemHelpers.WriteText(_fs, "ftp1/p/q/b.bin", ActionOnExist.Cancel, "d");
            // Three Cancel writes to one name give b.bin, b(1).bin and b(2).bin, so "d" ends up in
            // b(2).bin.
            Assert.Equal("d", FileSystemHelpers.ReadText(_fs, "ftp1/p/q/b(2).bin"));
            Assert.Equal(new[] { "q" }, FileSystemHelpers.List(_fs, "ftp1/p", SearchOption.TopDirectoryOnly).Cast<directory>().Select(o => o.name));
            // A file above 2 GB (sparse) is listed with its length.
            using (var big = File.Create(Path.Combine(_ftp.Pub, "p", "q", "big.bin")))
                big.SetLength(3L << 30);
            Assert.Equal("3221225472", FileSystemHelpers.List(_fs, "ftp1/p/q", SearchOption.TopDirectoryOnly).OfType<file>().Single(o => o.name == "big.bin").length);
            // Building the SHARED type throws NotSupportedException.
            Assert.Throws<NotSupportedException>(() => FileSystemFactory.BuildFileSystem("x", null, null, FileSystemType.DOTNETFX_WALKTHROUGH_FS_SHARED, "", "", "", false, 0, null));
        }
    }
}
