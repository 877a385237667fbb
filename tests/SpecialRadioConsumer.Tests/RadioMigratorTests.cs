/*
 * Checks that RadioMigrator reads a tape of header and data blocks and registers each file with
 * the backup server and the radio archive. It queues one copy job per file and records how far it
 * has read, so a rerun neither repeats work nor restarts a finished tape. The constructor writes
 * the tape through a TapeServerLTO34 drive into a fresh temp folder and adds the FileAddress
 * metadata the migrator fills in; each test then opens its own drive through Migrator. Dispose
 * releases the server, the databases and the folder. Parallel runs are turned off for the whole
 * assembly, since every test shares these databases and the environment variable.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BackupSolutionSharedLib;
using LegacyFileSystems;
using LegacyFileSystems.Tests;
using TapeServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpecialRadioConsumer.Tests
{
    /// <summary>
    /// A legacy radio tape written on the kernel32 stand-in: per file a 64 KiB header block, then its data blocks.
    /// The server (its data service in this process) knows the "FileAddress" metadata; the migrator adds the tape
    /// and its job, as the user of its connection.
    /// </summary>
    public class RadioMigratorTests : IDisposable
    {
        const string TapeName = "RADIO01", TapeId = "3a7c9e1b-2d4f-4a6b-8c0d-1e2f3a4b5c6d";
        readonly string _folder = Path.Combine(Path.GetTempPath(), "radio-standin-" + Guid.NewGuid().ToString("N"));
        readonly Databases _databases = new Databases("RadioArchive", "DataMigrationRadio");
        readonly Migrators.Tests.MigrationServer _server = new Migrators.Tests.MigrationServer("http://127.0.0.1:47313/DataService");

        public RadioMigratorTests()
        {
            Directory.CreateDirectory(_folder);
            // Set before the drive below is opened.
            Environment.SetEnvironmentVariable("TAPE_STANDIN_DIR", _folder);
            var drive = Drive();
            drive.PrepareTape(PrepareTapeOperation.Load, false);
            // Block size 0 selects variable-length blocks, so each Write below becomes one block
            // of its own length.
            drive.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Media, new TapeSetMediaParameters { BlockSize = 0 });
            // The blocks land at 0 to 4: the header of file 41, its data at 1 and 2, the header of
            // file 42 at 3, and its data at 4. The headers' FirstBlock and EndBlock fields refer
            // to these numbers.
            foreach (var block in new[] { Header(41, "song.wav", "E:\\radio\\1999", "0|100000", "1|2", 3), new byte[65536], new byte[100], Header(42, "talk.wav", "E:/radio/2000", "0|10", "4|4", 5), new byte[10] })
                Assert.True(drive.Write(block, (uint)block.Length, out uint _));
            // The filemark at block 5 ends the data, and the resume point ends there as well.
            drive.WriteTapemark(TapemarkType.FileMarks);
            drive.closeHandle();
            using (var server = new BackupSolutionEntities())
            {
                server.FileSystemEntryMetaData.AddObject(new FileSystemEntryMetaData { MetaDataName = "FileAddress", MetaDataType = 1 });
                server.SaveChanges();
            }
        }

        /// <summary>
        /// Builds the header text and pads it with zeros to a full 64 KiB block; text longer than
        /// 65536 bytes would not fit, and CopyTo would throw.
        /// </summary>
        static byte[] Header(long id, string name, string folder, string size, string first, long end)
        {
            var text = $"<FilesArchive><FileID>{id}<\\FileID><FileName>{name}<\\FileName><PrevAddress>{folder}<\\PrevAddress>" +
                       $"<FileSize>{size}<\\FileSize><FirstBlock>{first}<\\FirstBlock><EndBlock>{end}<\\EndBlock><\\FilesArchive>";
            var block = new byte[65536];
            Encoding.UTF8.GetBytes(text).CopyTo(block, 0);
            return block;
        }

        static TapeServerLTO34 Drive() => new TapeServerLTO34(@"\\.\Tape0", true, true);

        static RadioMigrator Migrator()
        {
            var migrator = new RadioMigrator(Drive(), null);
            // Ties each migrator to TapeName and TapeId, the values the archive row and the
            // server's tape record are checked against.
            migrator.SetTapeId(TapeName, TapeId);
            return migrator;
        }

        public void Dispose()
        {
            // Runs before the folder holding the tape data is deleted.
            _server.Dispose();
            _databases.Dispose();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void EachRunRegistersTheNextFileAndQueuesItsCopyUntilTheTapeEnds()
        {
            var migrator = Migrator();
            // The first Start handles only the first file: afterwards there is exactly one job,
            // one running request and one entry.
            migrator.Start(new PartitionMapper(0));
            using (var server = new BackupSolutionEntities())
            {
                var job = server.FileSystemJob.Single();
                var copy = (FileSystemRequestCopy)FileSystemRequest.deserialize(new StringReader(job.JobRequest)).Item;
                Assert.Equal(new[] { "41", "backup://41", "backup://archive-pc.example/Share/E:/radio/1999/song.wav", "Force" },
                    new[] { job.FileSystemJobName, copy.CopyItem[0].from, copy.CopyItem[0].to[0], copy.ExistanceAction.ToString() });
                Assert.Equal(job.FileSystemJobId, server.RunningJobRequest.Single().FileSystemJobId);
                var entry = server.FileSystemEntry.Single();
                // The entry size is the second part of FileSize, 0|100000 giving 100000, and the
                // FileAddress metadata holds the same forward-slash path.
                Assert.Equal(new object[] { "41", 100000L, server.Tape.Single().TapeId, "E:/radio/1999/song.wav" },
                    new object[] { entry.FileSystemEntryName, entry.Size, entry.TapeId, server.FileSystemEntryMetadataValue.Single().MetaDataStringValue });
            }
            using (var radio = new RadioArchiveEntities())
            {
                var row = radio.Archive.Single();
                // The archive row keeps the raw folder with backslashes, the size as text, and the
                // first part of FirstBlock, 1|2 giving 1.
                Assert.Equal(new object[] { 41, TapeName, "E:\\radio\\1999", "100000", "1", TapeId }, new object[] { row.ID, row.AddreseArchive, row.FileAsli, row.FileSize, row.FirstBlock, row.MediaID });
            }

            // Two more steps cover file 42 and the end of the tape.
            migrator.GotoNext();
            migrator.GotoNext();
            using (var migration = new DataMigrationRadioEntities())
            {
                // Each file's range runs from its first data block to the block after its last
                // one: 1 to 3 and 4 to 5.
                Assert.Equal(new[] { "41 1 3", "42 4 5" }, migration.Tape_FilesArchive.OrderBy(o => o.FileID).AsEnumerable().Select(o => $"{o.FileID} {o.FirstBlock} {o.EndBlock}"));
                Assert.True(migration.Tape_Media.Single().ReachToEnd);
            }
            using (var server = new BackupSolutionEntities())
            {
                Assert.Equal(new[] { "41", "42" }, server.FileSystemJob.Select(o => o.FileSystemJobName).OrderBy(o => o));
                Assert.Equal(2, server.RunningJobRequest.Count());
                var tape = server.Tape.Single();
                // A finished tape has the description Fin; the tape, and the job named after it,
                // belong to the admin user.
                Assert.Equal(new object[] { TapeName, "Fin", "admin" }, new object[] { tape.TapeName, tape.Description, server.User.Single(o => o.UserId == tape.UserId).UserName });
                Assert.Equal(tape.UserId, server.Job.Single(o => o.JobName == TapeName).UserId);
            }
            // A new migrator on a finished tape refuses to start and throws this message.
            Assert.Equal("Migrating data of  this tape is finished please try another tape", Assert.Throws<Exception>(() => Migrator().Start(new PartitionMapper(0))).Message);
        }

        [Fact]
        public void FilesAlreadyMigratedAreSkippedWithoutANewJob()
        {
            Migrator().Start(new PartitionMapper(0));
            using (var migration = new DataMigrationRadioEntities())
            {
                // A rerun from the start of the tape, as after a lost resume point.
                migration.Tape_Media.Single().LastBlock = 0;
                migration.SaveChanges();
            }
            // The rerun meets file 41 again from block 0 and must not add a second job, entry or
            // running request for it.
            Migrator().Start(new PartitionMapper(0));
            using (var server = new BackupSolutionEntities())
            {
                Assert.Equal(new[] { "41", "42" }, server.FileSystemJob.Select(o => o.FileSystemJobName).OrderBy(o => o));
                Assert.Equal(new[] { "41", "42" }, server.FileSystemEntry.Select(o => o.FileSystemEntryName).OrderBy(o => o));
                Assert.Equal(2, server.RunningJobRequest.Count());
            }
            using (var migration = new DataMigrationRadioEntities())
                Assert.Equal(5, migration.Tape_Media.Single().LastBlock);
        }
    }
}
