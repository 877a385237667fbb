/*
 * Tests the HSM client's backup, restore, offline, flush and search jobs end to end against a
 * server data service hosted in the same process. Each test builds a fresh TestServer, which
 * recreates and seeds the database and points the client's settings at a new watched folder. The
 * test then drives a new HsmHelper and opens a server-side context to check the FileSystemJob rows
 * it wrote, along with the copy request deserialized from each job. Files are created under the
 * watched folder, where the first folder, Pool1, names the tape pool, and catalogue versions on
 * tape T01 come from TestServer.AddEntry. The search test answers the client's modal dialogs
 * through Ui.WithDialogs.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BackupSolutionSharedLib;
using EmbededFileSystemHsmClient;
using Xunit;

namespace HsmClientTests
{
    /// <summary>The client's jobs through its HsmHelper against the server's data service.</summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each fact, so every test gets this
        /// constructor's freshly deleted and reseeded database and its own watched folder.
        /// </summary>
        private readonly TestServer _server = new TestServer();

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>
        /// Builds a new helper on every call, with the same arguments ForwardingTests gives
        /// MainForm; the repeated backup check below uses a second helper rather than the first
        /// one.
        /// </summary>
        private static HsmHelper Helper()
        {
            return new HsmHelper("HsmClient", "HsmClient", new ObjectContextProvider(true));
        }

        private string WatchedFile(string relative, string text)
        {
            // The relative path is joined under the watched folder, so its first segment, Pool1 in
            // every test here, is the name of a seeded tape pool.
            var path = Path.Combine(_server.Watched, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            // Whole seconds, as the catalogue compares the times exactly.
            var time = DateTime.Now.AddMinutes(-5);
            // Rebuilding the time from its parts drops the fractional second: for example,
            // 10:15:42.731 five minutes back is stored as 10:15:42.000.
            File.SetLastWriteTime(path, new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second));
            return path;
        }

        private static FileSystemRequestCopy Request(BackupService.Data.FileSystemJob job)
        {
            // The stored XML is deserialized and its item cast to a copy request; an item of any
            // other type makes the cast throw and fails the test.
            return (FileSystemRequestCopy)FileSystemRequest.deserialize(new StringReader(job.JobRequest)).Item;
        }

        [Fact]
        public void BackupPutsACopyJobToTheTapePoolOnTheServer()
        {
            var path = WatchedFile("Pool1/a/x.txt", "data");
            Helper().MakebackupJob(new JobUnit { FileAddress = path, JobType = JobType.Backup });

            using (var context = TestServer.Context())
            {
                // Include loads the job's running requests in the same query, and Single also
                // asserts that exactly one job row exists.
                var job = context.FileSystemJob.Include("RunningJobRequest").Single();
                Assert.Equal("backup:Pool1/a/x.txt", job.FileSystemJobName);
                Assert.Equal(context.TapePool.Single(o => o.TapePoolName == "Pool1").TapePoolId, job.JobTargetedTapePoolId);
                Assert.Equal(0, job.RunningJobRequest.Single().Status);
                var copy = Request(job);
                Assert.Equal(ExistanceActionEnum.ForceBackup, copy.ExistanceAction);
                Assert.Equal("sharing://HsmClient/Pool1/a/x.txt", copy.CopyItem.Single().from);
                Assert.Equal(new[] { "tape://a/x.txt" }, copy.CopyItem.Single().to);
                var metaData = copy.CopyItem.Single().MetaData.Single();
                Assert.Equal("OriginalFileNameInAddress", metaData.MetaDataName);
                Assert.Equal("x.txt", metaData.MetaDataValue);
            }
            // A fresh helper repeats the same backup, so the refusal is checked against the job
            // row already saved on the server.
            var again = Assert.ThrowsAny<Exception>(() => Helper().MakebackupJob(new JobUnit { FileAddress = path, JobType = JobType.Backup }));
            Assert.StartsWith("Job already exists", again.Message);
        }

        /// <summary>
        /// A client started on a new catalogue creates the entry under which file names are stored;
        /// a version stored under it afterwards is found for restore by the same client.
        /// </summary>
        [Fact]
        public void RestoreCopiesTheNewestVersionFromTapeBackToTheShare()
        {
            // The helper is built before AddEntry writes the version; this order is the scenario
            // the summary describes.
            var helper = Helper();
            var path = WatchedFile("Pool1/a/x.txt", "");
            TestServer.AddEntry("/a/", "x.txt", DateTime.Now, DateTime.Now);
            helper.MakeRestoreJob(new JobUnit { FileAddress = path, JobType = JobType.Restore });

            using (var context = TestServer.Context())
            {
                var job = context.FileSystemJob.Single();
                Assert.Equal("restore:Pool1/a/x.txt", job.FileSystemJobName);
                Assert.Null(job.JobTargetedTapePoolId);
                var copy = Request(job);
                Assert.Equal(ExistanceActionEnum.ForceRestoreNotOnHsm, copy.ExistanceAction);
                Assert.Equal("tape://T01/a/x.txt", copy.CopyItem.Single().from);
                Assert.Equal(new[] { "sharing://HsmClient/Pool1/a/x.txt" }, copy.CopyItem.Single().to);
            }
        }

        [Fact]
        public void FileIsOfflineWhileItsTimesMatchAVersionOnTape()
        {
            var path = WatchedFile("Pool1/x.txt", "data");
            // The catalogue times are copied from the file itself, so they match exactly; the
            // append below changes the last write time and breaks the match.
            TestServer.AddEntry("/", "x.txt", File.GetCreationTime(path), File.GetLastWriteTime(path));
            var helper = Helper();
            FileSystemEntry entry;
            Assert.True(helper.CheckIfFileIsOffline(path, File.GetLastWriteTime(path), File.GetCreationTime(path), out entry));
            Assert.Equal("x.txt", entry.FileSystemEntryName);

            File.AppendAllText(path, "changed");
            Assert.False(helper.CheckIfFileIsOffline(path, File.GetLastWriteTime(path), File.GetCreationTime(path), out entry));
        }

        [Fact]
        public void FlushEmptiesAnOfflineFileAndKeepsItsTimes()
        {
            var path = WatchedFile("Pool1/x.txt", "data");
            // Read before Flush so that the assertion below proves Flush put the original write
            // time back after emptying the file.
            var written = File.GetLastWriteTime(path);
            TestServer.AddEntry("/", "x.txt", File.GetCreationTime(path), written);
            var helper = Helper();
            helper.Flush(path);

            Assert.Equal(0, new FileInfo(path).Length);
            Assert.Equal(written, File.GetLastWriteTime(path));
            FileSystemEntry entry;
            // The file now has length 0, yet it still counts as offline because its times still
            // match the version on tape.
            Assert.True(helper.CheckIfFileIsOffline(path, File.GetLastWriteTime(path), File.GetCreationTime(path), out entry));
        }

        /// <summary>
        /// The search of a pool's folder: a filter on the metadata, then the matching versions, of
        /// which the one ticked Restore becomes a restore job from its tape.
        /// </summary>
        [Fact]
        public void SearchByMetaDataRestoresTheTickedVersion()
        {
            // The two versions differ only in their Author value; the Equal filter on Ann below
            // should leave x.txt alone.
            TestServer.AddEntry("/a/", "x.txt", DateTime.Now, DateTime.Now, "Author", "Ann");
            TestServer.AddEntry("/a/", "y.txt", DateTime.Now, DateTime.Now, "Author", "Bob");
            var helper = Helper();
            string[] shown = null;
            // The handler is called once for each modal dialog: first the filter form, whose
            // search opens the result form, which the else branch handles.
            Ui.WithDialogs(() => helper.Search(Path.Combine(_server.Watched, "Pool1")), dialog =>
            {
                if (dialog is FilterXtraForm<SearchModel>)
                {
                    var search = Ui.Find<SearchLib.SearchControl>(dialog);
                    search.LoadFilter("<Conditions><Group Operator=\"And\"><Condition Operand=\"MetaDataValue\" Operator=\"Equal\" PropertyName=\"MetaDataValue\">" +
                                      "<Simple><Value>Ann</Value></Simple></Condition></Group></Conditions>");
                    search.SearchButton.PerformClick();
                }
                else
                {
                    var rows = Ui.Find<DataGridView>(dialog).Rows.Cast<DataGridViewRow>().Select(o => (SearchModel)o.DataBoundItem).ToList();
                    // The rows are copied out inside the handler so they can be asserted after the
                    // dialogs close.
                    shown = rows.Select(o => o.MetaDataName + "=" + o.MetaDataValue + " " + o.TapeAddress).ToArray();
                    // Single throws unless the filter left exactly one row; ticking Restore and
                    // closing with OK is what should create the restore job checked below.
                    rows.Single().Restore = true;
                    ((SearchXtraForm)dialog).DialogResult = DialogResult.OK;
                }
            });

            Assert.Equal(new[] { "Author=Ann tape://T01/a/x.txt" }, shown);
            using (var context = TestServer.Context())
            {
                var job = context.FileSystemJob.Single();
                Assert.Equal("restore:Pool1/a/x.txt", job.FileSystemJobName);
                Assert.Equal("tape://T01/a/x.txt", Request(job).CopyItem.Single().from);
            }
        }
    }
}
