using System;
using System.IO;
using System.Linq;
using System.Text;
using GALROVEL.FileSystem;
using GALROVEL.FileSystem.Index;
using LegacyFileSystems;
using LegacyFileSystems.Tests;
using TapeServer;
using Xunit;

namespace GALROVEL.FileSystemImplement.Tests
{
    /// <summary>
    /// A legacy TV tape on the kernel32 stand-in (label blocks 0-1, file data from block 2 on) and its archive rows.
    /// </summary>
    public sealed class TvTape : IDisposable
    {
        public const string TapeId = "0f8e2a44-51c3-4d7e-9a1b-3c5d7e9f1a2b";
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "tv-standin-" + Guid.NewGuid().ToString("N"));
        public readonly Databases Databases;
        public readonly byte[] Content = Enumerable.Range(0, 100000).Select(i => (byte)(i * 7)).ToArray();

        public TvTape()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("TAPE_STANDIN_DIR", Folder);
            Databases = new Databases("ArchiveDB");
            var drive = Drive();
            drive.PrepareTape(PrepareTapeOperation.Load, false);
            drive.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Media, new TapeSetMediaParameters { BlockSize = 0 });
            foreach (var block in new[] { Encoding.ASCII.GetBytes("TVARCHIVE1"), Encoding.ASCII.GetBytes(TapeId), Content.Take(65536).ToArray(), Content.Skip(65536).ToArray() })
                Assert.True(drive.Write(block, (uint)block.Length, out uint _));
            drive.WriteTapemark(TapemarkType.FileMarks);
            drive.closeHandle();
            using (var archive = new ArchiveDBEntities())
            {
                archive.Tape_Media.AddObject(new Tape_Media { MediaID = TapeId, MediaName = TapeId, Capacity = "1000000", Remaining = "900000" });
                archive.Tape_HeaderFile.AddObject(new Tape_HeaderFile { ID = "h1", Title = "Evening news", KeyWord = "news", Comment = "c", ProgramDate = "2001-02-03" });
                archive.Tape_FilesArchive.AddObject(new LegacyFileSystems.Tape_FilesArchive { FileID = "f1", FileName = "news.mpg", PrevAddress = "D:\\tv", MediaID = TapeId, HeaderID = "h1", FirstBlock = "2", FileSize = "100000" });
                archive.Tape_FilesArchive.AddObject(new LegacyFileSystems.Tape_FilesArchive { FileID = "f2", FileName = "other.mpg", MediaID = "another tape", FirstBlock = "2", FileSize = "10" });
                archive.SaveChanges();
            }
        }

        public static TapeServerLTO34 Drive() => new TapeServerLTO34(@"\\.\Tape0", true, true);

        public void Dispose()
        {
            Databases.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    [Collection("tape stand-in")]
    public class TvFileSystemTests : IClassFixture<TvTape>
    {
        readonly TvFileSystem _fileSystem = new TvFileSystem(TvTape.Drive(), @"\\.\Tape0", null, null);
        readonly TvTape _tape;

        public TvFileSystemTests(TvTape tape)
        {
            _tape = tape;
            Environment.SetEnvironmentVariable("TAPE_STANDIN_DIR", tape.Folder);
            AppDomain.CurrentDomain.SetData("DataDirectory", tape.Databases.Folder + Path.DirectorySeparatorChar);
            _fileSystem.Mount(null, 0);
        }

        [Fact]
        public void ListsTheFilesOfTheMountedTapeAndReadsOneByItsId()
        {
            Assert.Equal(TvTape.TapeId, _fileSystem.GetName());
            var first = _fileSystem.EnumerateFileSystemEntries(false, null, out object entry, TvTape.TapeId, "*", 0, SearchOption.AllDirectories, null, null, null, null, 0);
            var listed = (file)entry;
            Assert.Equal(new[] { "f1", "100000" }, new[] { listed.name, listed.length });
            Assert.Equal(new[] { "Comment=c", "KeyWord=news", "ProgramDate=2001-02-03", "Title=Evening news", "FileAddress=D:\\tv\\news.mpg" },
                listed.extendedattributes.xattr.Select(o => o.key + "=" + o.value.Text[0]));
            Assert.Equal(1000000ul, first.DestinationInfo.Capacity);
            Assert.Null(_fileSystem.EnumerateFileSystemEntries(false, first.handle, out entry, TvTape.TapeId, "*", 0, SearchOption.AllDirectories, null, null, null, null, 0).handle);

            var handle = _fileSystem.OpenFile(TvTape.TapeId + "/f1", null, null, 0, ActionOnExist.Overwrite, FileShare.Read, FileAccess.Read, null);
            var buffer = new byte[3 * 65536];
            // The last block is short, so one call returns the whole file and no more.
            Assert.Equal(100000u, _fileSystem.Read(handle, buffer, 0, (uint)buffer.Length));
            Assert.Equal(_tape.Content, buffer.Take(100000));
            Assert.Equal(0u, _fileSystem.Read(handle, buffer, 0, (uint)buffer.Length));
            _fileSystem.Close(handle, false);
        }

        [Fact]
        public void PathsAndSizesComeFromTheArchiveRowsOfThisTape()
        {
            Assert.True(_fileSystem.Exists(TvTape.TapeId + "/f1", false));
            Assert.False(_fileSystem.Exists(TvTape.TapeId + "/f1", true));
            Assert.False(_fileSystem.Exists(TvTape.TapeId + "/missing", false));
            Assert.Equal(100000ul, _fileSystem.GetSize(TvTape.TapeId + "/f1"));
            Assert.Equal(100000ul, _fileSystem.GetSize(TvTape.TapeId));
            Assert.Throws<Exception>(() => _fileSystem.Exists("another tape/f2", false));
            Assert.Throws<InvalidOperationException>(() => _fileSystem.OpenFile(TvTape.TapeId + "/missing", null, null, 0, ActionOnExist.Overwrite, FileShare.Read, FileAccess.Read, null));
        }

        [Fact]
        public void ReadingInBuffersSmallerThanABlockReturnsNothing()
        {
            var handle = _fileSystem.OpenFile(TvTape.TapeId + "/f1", null, null, 0, ActionOnExist.Overwrite, FileShare.Read, FileAccess.Read, null);
            var buffer = new byte[65536];
            Assert.Equal(0u, _fileSystem.Read(handle, buffer, 0, 65535));
            Assert.Equal(65536u, _fileSystem.Read(handle, buffer, 0, 65536));
            Assert.Equal(_tape.Content.Take(65536), buffer);
            Assert.Throws<Exception>(() => _fileSystem.Read(handle + 1, buffer, 0, 65536));
        }
    }
}
