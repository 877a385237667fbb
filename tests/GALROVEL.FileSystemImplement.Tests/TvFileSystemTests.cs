/*
 * Tests the legacy TV tape file system and its migration. TvTape writes one tape into a temp
 * folder once per test class. Use points the process-wide TAPE_STANDIN_DIR at that folder, so each
 * test class calls it before using the drive. TvFileSystemTests seeds the legacy archive with rows
 * for this tape and mounts it, then lists and reads files by their archive ids. TvMigrationTests
 * runs Format against empty databases, then checks the rows it created, that a finished tape is
 * refused, and that a stopped run resumes from its last block.
 */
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
    /// A legacy TV tape on the kernel32 stand-in: label (10-byte init block, 36-character tape id), then per file a
    /// 64 KiB header block followed by its data blocks; a filemark ends the data.
    /// </summary>
    public sealed class TvTape : IDisposable
    {
        /// <summary>
        /// This is the label's second block. GetName returns it, and it is the MediaID of the
        /// seeded archive rows.
        /// </summary>
        public const string TapeId = "0f8e2a44-51c3-4d7e-9a1b-3c5d7e9f1a2b";
        /// <summary>
        /// The FileIDs written in the two headers; after migration, the archive rows and OpenFile
        /// use these ids.
        /// </summary>
        public const string News = "6b1f9a52-0c0e-4b36-8f15-2d8c6a4e7b10", Music = "9c3d2e41-7a5b-4f60-b1d2-e3f405162738";
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "tv-standin-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// 100000 bytes, written as a 65536-byte block and a 34464-byte block, so news.mpg ends in
        /// a short block.
        /// </summary>
        public readonly byte[] Content = Enumerable.Range(0, 100000).Select(i => (byte)(i * 7)).ToArray();

        public TvTape()
        {
            Directory.CreateDirectory(Folder);
            Use();
            var drive = Drive();
            // Block size 0 selects variable-length blocks, so each Write below becomes one block
            // of its own length.
            drive.PrepareTape(PrepareTapeOperation.Load, false);
            drive.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Media, new TapeSetMediaParameters { BlockSize = 0 });
            // Blocks are written in this order: 0 and 1 are the label, 2 is the news header, 3 and
            // 4 are its data, 5 is the music header and 6 holds its 10 bytes. EndBlock is one past
            // the last data block (news 5, music 7).
            foreach (var block in new[]
                     {
                         Encoding.ASCII.GetBytes("TVARCHIVE1"), Encoding.ASCII.GetBytes(TapeId),
                         Header(News, "news.mpg", "D:\\tv\\2001", 100000, 3, 5, "Evening news", "news", "first"),
                         Content.Take(65536).ToArray(), Content.Skip(65536).ToArray(),
                         Header(Music, "music.mpg", "D:\\tv\\2002", 10, 6, 7, "Concert", "music", "second"),
                         new byte[10]
                     })
                Assert.True(drive.Write(block, (uint)block.Length, out uint _));
            // A filemark after block 6 ends the data.
            drive.WriteTapemark(TapemarkType.FileMarks);
            drive.closeHandle();
        }

        static byte[] Header(string id, string name, string folder, long size, long first, long end, string title, string keyword, string comment)
        {
            // Tags close with a backslash, e.g. <\FileID>.
            var text = $"<FilesArchive><FileID>{id}<\\FileID><FileName>{name}<\\FileName><PrevAddress>{folder}<\\PrevAddress>" +
                       $"<FileSize>{size}<\\FileSize><FirstBlock>{first}<\\FirstBlock><EndBlock>{end}<\\EndBlock><Title>{title}<\\Title>" +
                       $"<Keyword>{keyword}<\\Keyword><Comment>{comment}<\\Comment><\\FilesArchive>";
            // The XML is zero-padded to a full 64 KiB block.
            var block = new byte[65536];
            Encoding.UTF8.GetBytes(text).CopyTo(block, 0);
            return block;
        }

        public void Use() => Environment.SetEnvironmentVariable("TAPE_STANDIN_DIR", Folder);

        public static TapeServerLTO34 Drive() => new TapeServerLTO34(@"\\.\Tape0", true, true);

        public void Dispose() => Directory.Delete(Folder, true);
    }

    /// <summary>
    /// Tests in this xUnit collection run one at a time, since they share the process-wide drive
    /// folder variable.
    /// </summary>
    [Collection("tape stand-in")]
    public class TvFileSystemTests : IClassFixture<TvTape>, IDisposable
    {
        readonly TvFileSystem _fileSystem = new TvFileSystem(TvTape.Drive(), @"\\.\Tape0", null, null);
        readonly TvTape _tape;
        /// <summary>
        /// Created for each test and disposed after it; it is given the ArchiveDB name.
        /// </summary>
        readonly Databases _databases = new Databases("ArchiveDB");

        /// <summary>
        /// The archive rows the legacy system kept for this tape (and one file of another tape).
        /// </summary>
        public TvFileSystemTests(TvTape tape)
        {
            _tape = tape;
            tape.Use();
            using (var archive = new ArchiveDBEntities())
            {
                // This Capacity comes back as 1000000 in DestinationInfo.
                archive.Tape_Media.AddObject(new Tape_Media { MediaID = TvTape.TapeId, MediaName = TvTape.TapeId, Capacity = "1000000", Remaining = "900000" });
                archive.Tape_HeaderFile.AddObject(new Tape_HeaderFile { ID = "h1", Title = "Evening news", KeyWord = "news", Comment = "c", ProgramDate = "2001-02-03" });
                // f1 is news.mpg at block 3, 100000 bytes long; its header row h1 supplies the
                // extended attributes.
                archive.Tape_FilesArchive.AddObject(new LegacyFileSystems.Tape_FilesArchive { FileID = "f1", FileName = "news.mpg", PrevAddress = "D:\\tv", MediaID = TvTape.TapeId, HeaderID = "h1", FirstBlock = "3", FileSize = "100000" });
                // A row for another tape, which this mount must not list.
                archive.Tape_FilesArchive.AddObject(new LegacyFileSystems.Tape_FilesArchive { FileID = "f2", FileName = "other.mpg", MediaID = "another tape", FirstBlock = "3", FileSize = "10" });
                archive.SaveChanges();
            }
            // Mount is given a null name; GetName then returns the tape id from the label.
            _fileSystem.Mount(null, 0);
        }

        public void Dispose() => _databases.Dispose();

        [Fact]
        public void ListsTheFilesOfTheMountedTapeAndReadsOneByItsId()
        {
            Assert.Equal(TvTape.TapeId, _fileSystem.GetName());
            // Only f1 is listed; the other tape's f2 is left out.
            var first = _fileSystem.EnumerateFileSystemEntries(false, null, out object entry, TvTape.TapeId, "*", 0, SearchOption.AllDirectories, null, null, null, null, 0);
            var listed = (file)entry;
            Assert.Equal(new[] { "f1", "100000" }, new[] { listed.name, listed.length });
            // FileAddress joins PrevAddress and FileName with a backslash.
            Assert.Equal(new[] { "Comment=c", "KeyWord=news", "ProgramDate=2001-02-03", "Title=Evening news", "FileAddress=D:\\tv\\news.mpg" },
                listed.extendedattributes.xattr.Select(o => o.key + "=" + o.value.Text[0]));
            Assert.Equal(1000000ul, first.DestinationInfo.Capacity);
            // The next call returns no handle, so the listing ends after one file.
            Assert.Null(_fileSystem.EnumerateFileSystemEntries(false, first.handle, out entry, TvTape.TapeId, "*", 0, SearchOption.AllDirectories, null, null, null, null, 0).handle);

            var handle = _fileSystem.OpenFile(TvTape.TapeId + "/f1", null, null, 0, ActionOnExist.Overwrite, FileShare.Read, FileAccess.Read, null);
            var buffer = new byte[3 * 65536];
            // The last block is short, so one call returns the whole file and no more.
            Assert.Equal(100000u, _fileSystem.Read(handle, buffer, 0, (uint)buffer.Length));
            Assert.Equal(_tape.Content, buffer.Take(100000));
            // Once the end is reached, the next read returns 0.
            Assert.Equal(0u, _fileSystem.Read(handle, buffer, 0, (uint)buffer.Length));
            _fileSystem.Close(handle, false);
        }

        [Fact]
        public void PathsAndSizesComeFromTheArchiveRowsOfThisTape()
        {
            Assert.True(_fileSystem.Exists(TvTape.TapeId + "/f1", false));
            // f1 is a file, so asking for it as a directory gives false.
            Assert.False(_fileSystem.Exists(TvTape.TapeId + "/f1", true));
            Assert.False(_fileSystem.Exists(TvTape.TapeId + "/missing", false));
            Assert.Equal(100000ul, _fileSystem.GetSize(TvTape.TapeId + "/f1"));
            // The size of the tape root is f1's 100000; the 10 bytes of the other tape's f2 are
            // not added.
            Assert.Equal(100000ul, _fileSystem.GetSize(TvTape.TapeId));
            // A path under another tape's id throws.
            Assert.Throws<Exception>(() => _fileSystem.Exists("another tape/f2", false));
            Assert.Throws<InvalidOperationException>(() => _fileSystem.OpenFile(TvTape.TapeId + "/missing", null, null, 0, ActionOnExist.Overwrite, FileShare.Read, FileAccess.Read, null));
        }

        [Fact]
        public void ReadingInBuffersSmallerThanABlockReturnsNothing()
        {
            var handle = _fileSystem.OpenFile(TvTape.TapeId + "/f1", null, null, 0, ActionOnExist.Overwrite, FileShare.Read, FileAccess.Read, null);
            var buffer = new byte[65536];
            // A buffer smaller than one block returns 0 and does not move the position: the next
            // read still starts at block 3.
            Assert.Equal(0u, _fileSystem.Read(handle, buffer, 0, 65535));
            Assert.Equal(65536u, _fileSystem.Read(handle, buffer, 0, 65536));
            Assert.Equal(_tape.Content.Take(65536), buffer);
            // An unknown handle throws.
            Assert.Throws<Exception>(() => _fileSystem.Read(handle + 1, buffer, 0, 65536));
        }
    }

    /// <summary>
    /// TvFileSystem.Format runs 020's TvMigrator over the tape: the legacy archive, the migration database and the
    /// server's tape get the files found in the headers.
    /// </summary>
    [Collection("tape stand-in")]
    public class TvMigrationTests : IClassFixture<TvTape>, IDisposable
    {
        readonly TvFileSystem _fileSystem = new TvFileSystem(TvTape.Drive(), @"\\.\Tape0", null, null);
        readonly TvTape _tape;
        /// <summary>
        /// Both the legacy archive and the migration database are created for each test.
        /// </summary>
        readonly Databases _databases = new Databases("ArchiveDB", "DataMigration");

        /// <summary>
        /// The server is its data service in this process; TvMigrator adds the tape and its job as the user of its connection.
        /// </summary>
        readonly Migrators.Tests.MigrationServer _server = new Migrators.Tests.MigrationServer("http://127.0.0.1:47314/DataService");

        public TvMigrationTests(TvTape tape)
        {
            _tape = tape;
            tape.Use();
        }

        public void Dispose()
        {
            _server.Dispose();
            _databases.Dispose();
        }

        [Fact]
        public void FormatRegistersEveryFileOfTheTapeAndMarksTheTapeFinished()
        {
            _fileSystem.Format(null, FileSystemType.TV, false, 0);

            using (var archive = new ArchiveDBEntities())
            {
                Assert.Equal(new[] { "Concert:music:second", "Evening news:news:first" }, archive.Tape_HeaderFile.Select(o => o.Title + ":" + o.KeyWord + ":" + o.Comment).OrderBy(o => o));
                // FirstBlock and EndBlock come from the headers; news has data in blocks 3 and 4,
                // so its EndBlock is 5.
                Assert.Equal(new[] { TvTape.News + " news.mpg 3 5 100000", TvTape.Music + " music.mpg 6 7 10" },
                    archive.Tape_FilesArchive.Where(o => o.MediaID == TvTape.TapeId).AsEnumerable().Select(o => $"{o.FileID} {o.FileName} {o.FirstBlock} {o.EndBlock} {o.FileSize}").OrderBy(o => o));
            }
            using (var migration = new TelveNex.DataMigrationEntities())
            {
                var media = migration.Tape_Media.Single();
                // ReachToEnd is set, LastBlock is 7 (the music EndBlock), and both files end with
                // MigratingPhase -1.
                Assert.Equal(new object[] { true, 7L, 2 }, new object[] { media.ReachToEnd, media.LastBlock, migration.Tape_FilesArchive.Count(o => o.MigratingPhase == -1) });
            }
            using (var server = new TelveNex.BackupSolutionEntities())
            {
                var tape = server.Tape.Single();
                // The server tape is named after the tape id, with Description "Fin" and user
                // admin, the user of the connection; the job named after the tape has the same
                // user.
                Assert.Equal(new object[] { TvTape.TapeId, "Fin", "admin" }, new object[] { tape.TapeName, tape.Description, server.User.Single(o => o.UserId == tape.UserId).UserName });
                Assert.Equal(tape.UserId, server.Job.Single(o => o.JobName == TvTape.TapeId).UserId);
            }

            // The migrated files are what the file system lists and reads.
            var handle = _fileSystem.OpenFile(TvTape.TapeId + "/" + TvTape.News, null, null, 0, ActionOnExist.Overwrite, FileShare.Read, FileAccess.Read, null);
            var buffer = new byte[2 * 65536];
            // The 131072-byte buffer is larger than the file, so one call returns all 100000
            // bytes.
            Assert.Equal(100000u, _fileSystem.Read(handle, buffer, 0, (uint)buffer.Length));
            Assert.Equal(_tape.Content, buffer.Take(100000));
        }

        [Fact]
        public void AFinishedTapeIsRefusedAndAnInterruptedOneResumesAfterItsLastFile()
        {
            _fileSystem.Format(null, FileSystemType.TV, false, 0);
            // Once ReachToEnd is set, Format throws this message.
            Assert.Equal("Migrating data of  this tape is finished please try another tape",
                Assert.Throws<Exception>(() => _fileSystem.Format(null, FileSystemType.TV, false, 0)).Message);

            using (var migration = new TelveNex.DataMigrationEntities())
            {
                // As if the run had stopped after the first file; the archive rows are gone.
                migration.Tape_Media.Single().ReachToEnd = false;
                // LastBlock 5 is the news EndBlock, where the music header sits, so the resumed
                // run starts there.
                migration.Tape_Media.Single().LastBlock = 5;
                migration.SaveChanges();
            }
            using (var archive = new ArchiveDBEntities())
            {
                foreach (var row in archive.Tape_FilesArchive.ToList())
                    archive.Tape_FilesArchive.DeleteObject(row);
                archive.SaveChanges();
            }
            // The resumed run adds only music.mpg to the emptied archive.
            _fileSystem.Format(null, FileSystemType.TV, false, 0);
            using (var archive = new ArchiveDBEntities())
                Assert.Equal(TvTape.Music, archive.Tape_FilesArchive.Single().FileID);
        }
    }
}
