/*
 * Drives the running controller from the shared ArchiveServer fixture. Each test adds a Tape_Inbox
 * row as the producer would, waits for the controller's poll to move the row on, and then reads
 * back the FileSystemJob, its Job and its copy request from the server database. Results travel
 * the other way: a test writes a SuccessFulJobRequest or FailedJobRequest and lets the controller
 * learn of it through the notificator's save-then-notify path, a direct onEntityAdded call or
 * Check. The test then reads the row's new status. xUnit builds one ArchiveServer for the whole
 * class, so all tests share the databases and the controller, and each uses its own file name and
 * inbox id.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ApplicationServer.Controller;
using BackupSolutionSharedLib;
using GALROVEL.FileSystem;
using GALROVEL.FileSystem.Index;
using Xunit;

namespace ApplicationServer.Tests
{
    /// <summary>
    /// Inbox rows through the running controller: requests become jobs on the server, job results come
    /// back as notifications.
    /// </summary>
    public class InboxTests : IClassFixture<ArchiveServer>
    {
        /// <summary>
        /// One instance serves every test in the class, so rows and jobs from earlier tests stay in
        /// both databases.
        /// </summary>
        private readonly ArchiveServer _server;

        public InboxTests(ArchiveServer server)
        {
            _server = server;
        }

        /// <summary>The job named after the inbox row, its job's name, the status of its running request, and its copy order.</summary>
        private BackupService.Data.FileSystemJob Job(long inboxId, out string jobName, out int status, out FileSystemRequestCopy copy)
        {
            using (var server = _server.Server())
            {
                // The controller names each job after the server and the inbox row; row 12, for
                // example, becomes job "AS1:12".
                var name = ArchiveServer.Name + ":" + inboxId;
                var job = server.FileSystemJob.Single(o => o.FileSystemJobName == name);
                jobName = server.Job.Single(o => o.JobId == job.JobId).JobName;
                // The running request is queued last, after the inbox row points at the job.
                var running = server.RunningJobRequest.Where(o => o.FileSystemJobId == job.FileSystemJobId);
                // Polls at most 50 times, 100 ms apart, for about 5 s; if no running request
                // appears, Single below throws.
                for (var i = 0; i < 50 && !running.Any(); i++)
                    System.Threading.Thread.Sleep(100);
                status = running.Single().Status;
                // JobRequest holds FileSystemRequest XML; the cast throws if the job's Item is not
                // a copy.
                copy = (FileSystemRequestCopy)((FileSystemRequest)new XmlSerializer(typeof(FileSystemRequest)).Deserialize(new StringReader(job.JobRequest))).Item;
                return job;
            }
        }

        [Fact]
        public void ABackupRequestBecomesACopyJobToTape()
        {
            // The producer's Windows path \\srv\media\news\a.mxf sits under the seeded resource's
            // address.
            var id = _server.Request(BackupRestoreTypeEnum.Backup, ArchiveServer.ResourceAddress + @"\news\a.mxf", "agents/tapes");
            // Returns once the row leaves Waiting; WaitWhile gives up after 300 polls.
            var row = _server.WaitWhile(id, InboxStatus.Waiting);
            var job = Job(id, out var jobName, out var status, out var copy);
            Assert.Equal((int)InboxStatus.InProgress, row.Status);
            // StatusMessage ties the row to its job as "AS1:<FileSystemJobId>".
            Assert.Equal(ArchiveServer.Name + ":" + job.FileSystemJobId, row.StatusMessage);
            Assert.Equal("ArchiveBackup", jobName);
            Assert.Equal((int)FileSystemJobStatus.Waiting, status);
            var item = copy.CopyItem.Single();
            Assert.Equal("ftp://media/news/a.mxf -> tape://news/a.mxf", item.from + " -> " + string.Join(",", item.to));
            // Request sets Title to "title " plus the file name, so exactly one metadata pair is
            // expected.
            Assert.Equal("Title=title " + row.FileName, string.Join(",", item.MetaData.Select(o => o.MetaDataName + "=" + o.MetaDataValue)));
        }

        [Fact]
        public void ARestoreRequestOfAnArchivedFileBecomesACopyJobFromItsTape()
        {
            var fileId = System.Guid.NewGuid().ToString();
            using (var archive = _server.Archive())
            {
                archive.Tape_Media.AddObject(new Data.Archive.Tape_Media { MediaID = "m1", MediaName = "TAPE7" });
                archive.Tape_FilesArchive.AddObject(new Data.Archive.Tape_FilesArchive { FileID = fileId, MediaID = "m1" });
                archive.SaveChanges();
            }
            // A restore gives no sets; fileId names the archived file to bring back.
            var id = _server.Request(BackupRestoreTypeEnum.Restore, ArchiveServer.ResourceAddress + @"\news\b.mxf", null, fileId);
            var row = _server.WaitWhile(id, InboxStatus.Waiting);

            Job(id, out var jobName, out var status, out var copy);
            Assert.Equal((int)InboxStatus.InProgress, row.Status);
            Assert.Equal("ArchiveRestore", jobName);
            Assert.Equal((int)FileSystemJobStatus.Waiting, status);
            var item = copy.CopyItem.Single();
            Assert.Equal("tape://TAPE7/" + fileId + " -> ftp://media/news/b.mxf", item.from + " -> " + string.Join(",", item.to));
        }

        [Fact]
        public void AGroupBecomesOneJobOfItsOwnRowsWhichEachRowFindsAgainOnCheck()
        {
            // Group 70 has no starter yet, so its member must wait.
            var other = _server.Request(BackupRestoreTypeEnum.Backup, ArchiveServer.ResourceAddress + @"\news\g70.mxf", "agents/tapes", null, "GroupId:70");
            // A plain GroupId:7 member is added before the "GroupId:7:End" row that starts the
            // group. Group 70 shares the leading digit but is a different group.
            var member = _server.Request(BackupRestoreTypeEnum.Backup, ArchiveServer.ResourceAddress + @"\news\g7a.mxf", "agents/tapes", null, "GroupId:7");
            var starter = _server.Request(BackupRestoreTypeEnum.Backup, ArchiveServer.ResourceAddress + @"\news\g7b.mxf", "agents/tapes", null, "GroupId:7:End");
            _server.WaitWhile(starter, InboxStatus.Waiting);
            // The job is named after the starter row, and its copy order carries one item per row
            // of group 7, which makes two.
            Job(starter, out _, out _, out var copy);
            Assert.Equal(2, copy.CopyItem.Count);

            // Check on the member finds the row inside the starter's job and marks it InProgress.
            // Group 70's row must stay Waiting.
            _server.Controller.Check(member);
            using (var archive = _server.Archive())
            {
                Assert.Equal((int)InboxStatus.InProgress, archive.Tape_Inbox.Single(o => o.Id == member).Status);
                Assert.Equal((int)InboxStatus.Waiting, archive.Tape_Inbox.Single(o => o.Id == other).Status);
            }
        }

        /// <summary>The job result as 010's job manager writes it (its copy units carry the index entries).</summary>
        private static string Result(params CopyUnit[] units)
        {
            var writer = new StringWriter();
            // directory and file are passed as extra types so that each unit's FileSystemEntry can
            // be written as its concrete type.
            new XmlSerializer(typeof(CopyDetail), new[] { typeof(directory), typeof(file) }).Serialize(writer, new CopyDetail { CopyUnits = units.ToList() });
            return writer.ToString();
        }

        /// <summary>A failed job's row, the controller told of the FailedJobRequest directly.</summary>
        private Data.Archive.Tape_Inbox NotifyFailed(long id, string result)
        {
            var row = _server.WaitWhile(id, InboxStatus.Waiting);
            // StatusMessage "AS1:42" splits into "AS1" and "42", giving job id 42.
            var jobId = long.Parse(row.StatusMessage.Split(':')[1]);
            KeyValuePair<string, object> key;
            using (var server = _server.Server())
            {
                var failed = new BackupService.Data.FailedJobRequest { FileSystemJobId = jobId, FailingReason = result, FailTime = System.DateTime.Now, ScheduledIn = System.DateTime.Now };
                server.FailedJobRequest.AddObject(failed);
                server.SaveChanges();
                // The key is built after SaveChanges, once the database has assigned the id.
                key = new KeyValuePair<string, object>("FailedJobRequestId", failed.FailedJobRequestId);
            }
            // Calls the controller's handler directly with the entity name and user, skipping the
            // notificator.
            _server.Controller.onEntityAdded(new[] { key }, "FailedJobRequest", ArchiveServer.User);
            using (var archive = _server.Archive())
                return archive.Tape_Inbox.Single(o => o.Id == id);
        }

        [Fact]
        public void TheServersNotificationOfAJobsResultMarksItsInboxRowCompletedWithTheTapeAddress()
        {
            var id = _server.Request(BackupRestoreTypeEnum.Backup, ArchiveServer.ResourceAddress + @"\news\c.mxf", "agents/tapes");
            _server.WaitWhile(id, InboxStatus.Waiting);
            var job = Job(id, out _, out _, out _);
            // As 010's JobManager.postScenario saves a result: the running request becomes a SuccessFulJobRequest,
            // and the server's notificator hears of it once the save is done.
            using (var server = _server.Server())
            {
                // DontSendNotify holds back the after-save events until SendNotifyNow below; the
                // one-time broker lets the notificator hear them from this context.
                server.DontSendNotify = true;
                _server.Notificator.registerOneTimeBroker(server);
                var running = server.RunningJobRequest.Single(o => o.FileSystemJobId == job.FileSystemJobId);
                server.SuccessFulJobRequest.AddObject(new BackupService.Data.SuccessFulJobRequest { FileSystemJobId = job.FileSystemJobId, StartTime = System.DateTime.Now, EndTime = System.DateTime.Now, ScheduledIn = running.ScheduledIn,
                    Result = Result(new CopyUnit { From = "agent1/media/news/c.mxf", To = "agent1/tape/news/c.mxf", Result = "TAPE7/news/c.mxf", Successful = true, FileSystemEntry = new file { name = "c.mxf" } }) });
                // Replacing the running request with a successful one in a single save is what
                // marks the job as finished.
                server.RunningJobRequest.DeleteObject(running);
                server.SaveChanges();
                server.SendNotifyNow();
            }
            // By now the row has been InProgress since the job was made; this waits for the
            // notification to move it on.
            var row = _server.WaitWhile(id, InboxStatus.InProgress);

            Assert.Equal((int)InboxStatus.Completed, row.Status);
            Assert.Equal("tape://TAPE7/news/c.mxf", row.FileID);
        }

        [Fact]
        public void AFailedJobMarksItsInboxRowFailed()
        {
            var id = _server.Request(BackupRestoreTypeEnum.Backup, ArchiveServer.ResourceAddress + @"\news\d.mxf", "agents/tapes");
            var row = NotifyFailed(id, Result(new CopyUnit { From = "agent1/media/news/d.mxf", To = "agent1/tape/news/d.mxf", Successful = false }));

            // The failed unit in the result turns the row's status to Exception.
            Assert.Equal((int)InboxStatus.Exception, row.Status);
        }

        [Fact]
        public void ASuccessfulJobWhoseResultCannotBeReadFailsItsInboxRowOnCheck()
        {
            var id = _server.Request(BackupRestoreTypeEnum.Backup, ArchiveServer.ResourceAddress + @"\news\e.mxf", "agents/tapes");
            var row = _server.WaitWhile(id, InboxStatus.Waiting);
            using (var server = _server.Server())
            {
                // No notification is sent for this save, so only the Check below finds the result
                // that cannot be read.
                server.SuccessFulJobRequest.AddObject(new BackupService.Data.SuccessFulJobRequest { FileSystemJobId = long.Parse(row.StatusMessage.Split(':')[1]),
                    StartTime = System.DateTime.Now, EndTime = System.DateTime.Now, ScheduledIn = System.DateTime.Now, Result = "not a copy detail" });
                server.SaveChanges();
            }
            // Check reads the job's result for this row, fails to parse it and marks the row
            // Exception.
            _server.Controller.Check(id);
            using (var archive = _server.Archive())
                Assert.Equal((int)InboxStatus.Exception, archive.Tape_Inbox.Single(o => o.Id == id).Status);
        }

        [Fact]
        public void TheWindowShowsTheControllersStatus()
        {
            // The fixture runs the controller with this window as its view; the window's Status
            // shows the text the controller reported.
            Assert.Equal("bigcheck finished", _server.Form.Status);
        }
    }
}
