/*
 * Runs jobs on the server built by the shared Server instance. Each test writes files into the FTP
 * folder, saves jobs with a RunningJobRequest through admin's client, and polls with WaitFor for a
 * success row, a failure row, a vanished job or a notification. It then checks the catalogue in
 * FileSystemEntry or the files on the FTP side. Because every test in the class shares one server,
 * each uses its own folders and file names. The format test empties TAPE01's catalogue, so the
 * other tests check only the entries they copy themselves.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Xml.Serialization;
using BackupService.Data;
using BackupSolutionSharedLib;
using GALROVEL.FileSystem;
using GALROVEL.FileSystem.Index;
using Xunit;

namespace BackupService.Tests
{
    /// <summary>The server's jobs behind its licence check, through its own parts as the builder joins them.</summary>
    public class ServerJobsTests : IClassFixture<Server>
    {
        private readonly Server _server;

        public ServerJobsTests(Server server)
        {
            _server = server;
        }

        /// <summary>
        /// The loop polls every 500 ms until value returns non-null, and throws TimeoutException at
        /// the deadline. With 120 seconds that is about 240 tries. An exception thrown by value,
        /// such as a failed Assert, ends the wait at once.
        /// </summary>
        private static T WaitFor<T>(Func<T> value, int seconds = 60) where T : class
        {
            var deadline = DateTime.Now.AddSeconds(seconds);
            for (T result; DateTime.Now < deadline; Thread.Sleep(500))
                if ((result = value()) != null)
                    return result;
            throw new TimeoutException();
        }

        /// <summary>A copy job as the console saves one: the job and its FileSystemJob with the copy request.</summary>
        private static FileSystemJob CopyJob(long owner, string from, string to, params FileSystemRequestCopyMetaData[] metaData)
        {
            // ForceBackup is used with MetaDataLevel -1. The request carries one CopyItem with a
            // single target.
            var copy = new FileSystemRequestCopy { ExistanceAction = ExistanceActionEnum.ForceBackup, MetaDataLevel = -1 };
            copy.CopyItem.Add(new CopyItem { from = from, to = new[] { to } });
            // Metadata is attached to that one item, and IsIncludeMetaData set, only when some is
            // given.
            if (metaData.Length > 0)
            {
                copy.CopyItem[0].IsIncludeMetaData = true;
                copy.CopyItem[0].MetaData = metaData;
            }
            return Job(owner, "copy " + from, copy);
        }

        /// <summary>A job and its FileSystemJob carrying this request item.</summary>
        private static FileSystemJob Job(long owner, string name, object item)
        {
            // The request's Item, whether copy, rename or format, is serialized to XML and stored
            // as the job's JobRequest.
            var request = new StringWriter();
            FileSystemRequest.serialize(request, new FileSystemRequest { Item = item });
            return new FileSystemJob
            {
                FileSystemJobName = name, JobRequest = request.ToString(), JobCreationDate = DateTime.Now, PriorityInJob = 1,
                Job = new Job { JobName = name, JobPriority = 1, UserId = owner, IsActive = true }
            };
        }

        /// <summary>Saves a copy job with a request to run it now; gives the FileSystemJob's key.</summary>
        private long RunCopyJob(string from, string to)
        {
            return RunJob(CopyJob(_server.Loop.AdminId, from, to));
        }

        private long RunJob(FileSystemJob job)
        {
            using (var client = _server.Client())
            {
                // A Waiting request scheduled now is saved together with the new job graph, so the
                // key read back is the one assigned by this save.
                client.RunningJobRequest.AddObject(new RunningJobRequest { FileSystemJob = job, ScheduledIn = DateTime.Now, Status = (int)RunningJobRequestStates.Waiting });
                client.SaveChanges();
                return job.FileSystemJobId;
            }
        }

        /// <summary>The job's SuccessFulJobRequest once it has one; a FailedJobRequest fails the test with its reason.</summary>
        private SuccessFulJobRequest Succeeded(BackupSolutionEntities client, long fileSystemJobId)
        {
            return WaitFor(() =>
            {
                // Failures are checked on every poll, so a failed job ends the test at once with
                // its FailingReason as the message.
                var failed = client.FailedJobRequest.Where(o => o.FileSystemJobId == fileSystemJobId).ToArray();
                Assert.True(failed.Length == 0, failed.Select(o => o.FailingReason).FirstOrDefault());
                return client.SuccessFulJobRequest.Where(o => o.FileSystemJobId == fileSystemJobId).ToArray().FirstOrDefault();
            }, 120);
        }

        private static void WriteOnFtp(Server server, string path, string text)
        {
            // Missing folders under the FTP root are created before the file is written.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(server.Ftp.Pub, path)));
            File.WriteAllText(Path.Combine(server.Ftp.Pub, path), text);
        }

        [Fact]
        public void AgentLogsInAndASecondAgentIsRefusedAtTheCap()
        {
            // The wait lasts until agent1 is marked online after its login.
            using (var client = _server.Client())
                WaitFor(() => client.Agent.Where(o => o.AgentName == "agent1" && o.IsOnline).ToArray().FirstOrDefault());
            // agent2 is a saved agent, so it is the cap that refuses it and not an unknown name.
            var refusal = Assert.Throws<FaultException<ExceptionDetail>>(() => Server.CallBacks("agent2").Login("agent2", Server.AgentAddress));
            Assert.Equal("Maximum number Of Agents reached", refusal.Message);
            using (var client = _server.Client())
                Assert.False(client.Agent.Single(o => o.AgentName == "agent2").IsOnline);
        }

        [Fact]
        public void TheAgentCapCountsOnlyNewNames()
        {
            // Logging agent1 in again must not add a second entry, so Agents stays at one.
            Server.CallBacks("agent1").Login("agent1", Server.AgentAddress);
            Assert.Single(_server.AgentManager.Agents);
        }

        [Fact]
        public void CopyJobBacksAFileUpToTapeAndCataloguesIt()
        {
            WriteOnFtp(_server, "docs/a.txt", "to tape");
            long id = RunCopyJob("backup://agent1/ftp1/docs/a.txt", "backup://agent1/drive1/TAPE01/docs/a.txt");
            using (var client = _server.Client())
            {
                // Where the copy landed on the tape, as 001 makes its FileID ("tape://" + Result).
                var copied = new XmlSerializer(typeof(CopyDetail), new[] { typeof(directory), typeof(file) }).Deserialize(new StringReader(Succeeded(client, id).Result));
                Assert.Equal("TAPE01/docs/a.txt", ((CopyDetail)copied).CopyUnits.Single().Result);
                var entry = client.FileSystemEntry.Single(o => o.FileSystemEntryName == "a.txt");
                // 7 is the length of "to tape".
                Assert.Equal(7, entry.Size);
                // The entry's parent is the docs folder entry on the same tape.
                Assert.Equal("docs", client.FileSystemEntry.Single(o => o.FileSystemEntryId == entry.ParentId).FileSystemEntryName);
                Assert.Equal("TAPE01", client.Tape.Single(o => o.TapeId == entry.TapeId).TapeName);
            }
        }

        [Fact]
        public void ClientsBackupJobCataloguesTheFileWithItsMetaDataAndItsRestoreWritesOverTheStub()
        {
            WriteOnFtp(_server, "Pool1/docs/x.txt", "client's");
            // The client's Flush empties a file only while the catalogued version has its times.
            var written = new DateTime(2021, 3, 4, 5, 6, 7);
            // A fixed write time lets CreateTime and ChangeTime be compared exactly.
            File.SetLastWriteTime(Path.Combine(_server.Ftp.Pub, "Pool1/docs/x.txt"), written);
            var agentPool = new AgentPool { AgentPoolName = "pool1", UserId = _server.Loop.AdminId };
            var tapePool = new TapePool { TapePoolName = "Pool1", UserId = _server.Loop.AdminId };
            using (var client = _server.Client())
            {
                // agent1 joins pool1 and TAPE01 joins Pool1, so pool-targeted jobs can reach both.
                client.Agent_AgentPool.AddObject(new Agent_AgentPool { AgentId = client.Agent.Single(o => o.AgentName == "agent1").AgentId, AgentPool = agentPool });
                var tape = client.Tape.Single(o => o.TapeName == "TAPE01");
                client.Tape_TapePool.AddObject(new Tape_TapePool { TapeId = tape.TapeId, TapePool = tapePool });
                // Where the server last asked for the tape: of the pool's drives it takes that one first.
                tape.TapeRequestedPlace = "agent1/drive1";
                client.SaveChanges();
            }
            // The client's jobs run on its pools and are deleted once done; each of its backups adds a version.
            Func<FileSystemJob, FileSystemJob> clientJob = job =>
            {
                // DeleteOnComplete makes a finished job disappear, which is what gone waits for.
                job.DeleteOnComplete = job.Completable = true;
                job.JobTargetedAgentPoolId = agentPool.AgentPoolId;
                return job;
            };
            Func<FileSystemJob> backup = () =>
            {
                var job = clientJob(CopyJob(_server.Loop.AdminId, "sharing://ftp1/Pool1/docs/x.txt", "tape://docs/x.txt",
                    new FileSystemRequestCopyMetaData { MetaDataName = "OriginalFileNameInAddress", MetaDataValue = "x.txt" }));
                // Only the backup targets the tape pool; the restore names its tape in the source
                // address.
                job.JobTargetedTapePoolId = tapePool.TapePoolId;
                return job;
            };
            using (var client = _server.Client())
            {
                // A client's job leaves no success record: it is deleted once done.
                Func<long, string> gone = id =>
                {
                    var failed = client.FailedJobRequest.Where(o => o.FileSystemJobId == id).ToArray();
                    Assert.True(failed.Length == 0, failed.Select(o => o.FailingReason).FirstOrDefault());
                    return client.FileSystemJob.Any(o => o.FileSystemJobId == id) ? null : "gone";
                };
                long backupId = RunJob(backup());
                WaitFor(() => gone(backupId), 120);
                // Linage2 holds the path of folders above the entry, here /docs/.
                var entry = client.FileSystemEntry.Single(o => o.FileSystemEntryName == "x.txt" && o.Linage2 == "/docs/");
                Assert.Equal("TAPE01", client.Tape.Single(o => o.TapeId == entry.TapeId).TapeName);
                Assert.Equal(written, entry.CreateTime);
                Assert.Equal(written, entry.ChangeTime);
                // The metadata value is tied to this entry through its
                // FileSystemEntry_FileSystemEntryMetaData row.
                Assert.True(client.FileSystemEntryMetadataValue.Any(o => o.MetaDataStringValue == "x.txt" && o.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryId == entry.FileSystemEntryId));

                // A changed file's next backup is catalogued beside the first as a version of its own.
                var changed = written.AddDays(1);
                WriteOnFtp(_server, "Pool1/docs/x.txt", "client's second");
                File.SetLastWriteTime(Path.Combine(_server.Ftp.Pub, "Pool1/docs/x.txt"), changed);
                long againId = RunJob(backup());
                WaitFor(() => gone(againId), 120);
                // Single also proves that exactly one /docs/ entry has the second backup's time.
                var version = client.FileSystemEntry.Single(o => o.Linage2 == "/docs/" && o.ChangeTime == changed);

                // The client's flush leaves an empty stub in the file's place, which the FTP user may write.
                WriteOnFtp(_server, "Pool1/docs/x.txt", "");
                // The whole Pool1 tree is handed to the ftp user so the restore can write over the
                // stub.
                Process.Start("chown", "-R ftp " + Path.Combine(_server.Ftp.Pub, "Pool1")).WaitForExit();
                // The restore reads the second version by its catalogued name under TAPE01/docs/
                // and writes it to the client's path.
                long restoreId = RunJob(clientJob(Job(_server.Loop.AdminId, "restore:Pool1/docs/x.txt", new FileSystemRequestCopy
                {
                    ExistanceAction = ExistanceActionEnum.ForceRestoreNotOnHsm, MetaDataLevel = -1,
                    CopyItem = { new CopyItem { from = "tape://TAPE01/docs/" + version.FileSystemEntryName, to = new[] { "sharing://ftp1/Pool1/docs/x.txt" } } },
                })));
                WaitFor(() => gone(restoreId), 120);
            }
            // Finding the second text shows that the newer version was restored over the empty
            // stub.
            Assert.Equal("client's second", File.ReadAllText(Path.Combine(_server.Ftp.Pub, "Pool1/docs/x.txt")));
        }

        [Fact]
        public void RenameJobRenamesATapeEntryInItsFolder()
        {
            WriteOnFtp(_server, "r/report.txt", "renamed");
            using (var client = _server.Client())
                Succeeded(client, RunCopyJob("backup://agent1/ftp1/r/report.txt", "backup://agent1/drive1/TAPE01/r/report.txt"));
            long id = RunJob(Job(_server.Loop.AdminId, "rename r/report.txt",
                new FileSystemRequestRename { OldName = "backup://agent1/drive1/TAPE01/r/report.txt", NewName = "r/report3.txt" }));
            using (var client = _server.Client())
            {
                Succeeded(client, id);
                Assert.True(client.FileSystemEntry.Any(o => o.FileSystemEntryName == "report3.txt" && o.Linage2 == "/r/"));
                // The old name must be gone from /r/ as well, so the entry was renamed rather than
                // copied.
                Assert.False(client.FileSystemEntry.Any(o => o.FileSystemEntryName == "report.txt" && o.Linage2 == "/r/"));
            }
        }

        [Fact]
        public void FolderCopyJobsCopyTheTreeToTapeCatalogueItAndBringItBack()
        {
            WriteOnFtp(_server, "tree/report.txt", "report");
            WriteOnFtp(_server, "tree/sub/notes.txt", "notes");
            using (var client = _server.Client())
            {
                // Trailing slashes copy a folder's contents, so tree/ becomes all/ with its
                // subfolder. The assertion message names the entry that is missing.
                Succeeded(client, RunCopyJob("backup://agent1/ftp1/tree/", "backup://agent1/drive1/TAPE01/all/"));
                foreach (var entry in new[] { Tuple.Create("all", "/"), Tuple.Create("sub", "/all/"), Tuple.Create("report.txt", "/all/"), Tuple.Create("notes.txt", "/all/sub/") })
                    Assert.True(client.FileSystemEntry.Any(o => o.FileSystemEntryName == entry.Item1 && o.Linage2 == entry.Item2 && o.Tape.TapeName == "TAPE01"), entry.Item1);
                // The tape folder is copied back into back/, and its files are compared with what
                // was written.
                Succeeded(client, RunCopyJob("backup://agent1/drive1/TAPE01/all/", "backup://agent1/ftp1/back/"));
            }
            Assert.Equal("report", File.ReadAllText(Path.Combine(_server.Ftp.Pub, "back/report.txt")));
            Assert.Equal("notes", File.ReadAllText(Path.Combine(_server.Ftp.Pub, "back/sub/notes.txt")));
        }

        /// <summary>TAPE01's catalogue is emptied by the format; the other tests look only at what they copy themselves.</summary>
        [Fact]
        public void FormatJobThroughTheChangerKeepsTheTapesNameForTheNextCopy()
        {
            WriteOnFtp(_server, "m/movie.txt", "after a format");
            // The format runs on drive1, the drive with a changer, and keeps the name TAPE01.
            long id = RunJob(Job(_server.Loop.AdminId, "format TAPE01", new FileSystemRequestFormat { newName = "backup://agent1/drive1/TAPE01", format = FormatEnum.LTFS }));
            using (var client = _server.Client())
            {
                Succeeded(client, id);
                // This copy would fail if the format had lost the tape's name.
                Succeeded(client, RunCopyJob("backup://agent1/ftp1/m/movie.txt", "backup://agent1/drive1/TAPE01/m/movie.txt"));
                Assert.True(client.FileSystemEntry.Any(o => o.FileSystemEntryName == "movie.txt" && o.Linage2 == "/m/" && o.Tape.TapeName == "TAPE01"));
            }
        }

        [Fact]
        public void ACopyOfAMissingFileFailsWithItsReason()
        {
            // The source was never written, so the job must fail.
            long id = RunCopyJob("backup://agent1/ftp1/docs/missing.txt", "backup://agent1/drive1/TAPE01/docs/missing.txt");
            using (var client = _server.Client())
            {
                var failed = WaitFor(() => client.FailedJobRequest.Where(o => o.FileSystemJobId == id).ToArray().FirstOrDefault(), 120);
                Assert.Contains("docs/missing.txt", failed.FailingReason);
                Assert.False(client.FileSystemEntry.Any(o => o.FileSystemEntryName == "missing.txt"));
            }
        }

        [Fact]
        public void ScheduledJobRunsWhenDue()
        {
            WriteOnFtp(_server, "scheduled/b.txt", "on schedule");
            // due is the next whole minute: at 10:41:30 it becomes 10:42:30 and then 10:42:00. At
            // minute 58 or 59 it moves to the top of the next hour, since the minute range ends
            // two later and 58 + 2 = 60 lies outside the hour.
            var due = DateTime.Now.AddMinutes(1);
            due = new DateTime(due.Year, due.Month, due.Day, due.Hour, due.Minute, 0);
            // A run must start within its window (ScheduledIn to ScheduleOut): two minutes, inside one hour.
            if (due.Minute > 57)
                due = due.AddMinutes(60 - due.Minute);
            long id;
            using (var client = _server.Client())
            {
                var fileSystemJob = CopyJob(_server.Loop.AdminId, "backup://agent1/ftp1/scheduled/b.txt", "backup://agent1/drive1/TAPE01/scheduled/b.txt");
                // The job is saved inactive with its schedule and switched on afterwards.
                fileSystemJob.Job.IsActive = false;
                var calendar = new ScheduleUnitCalendar { CalendarName = "Gregorian" };
                ScheduleUnit parent = null;
                // Each unit is the child of the previous one through ScheduleUnit2, running from
                // Year down to Minute. Each starts and ends at due's value, except Minute, which
                // ends two later.
                foreach (var unit in new[] { Tuple.Create("Year", due.Year), Tuple.Create("Month", due.Month), Tuple.Create("Day In Month", due.Day), Tuple.Create("Hour", due.Hour), Tuple.Create("Minute", due.Minute) })
                    client.ScheduleUnit.AddObject(parent = new ScheduleUnit
                    {
                        Job = fileSystemJob.Job, ScheduleUnitCalendar = calendar, ScheduleUnit2 = parent,
                        ScheduleUnitType = new ScheduleUnitType { ScheduleUnitTypeName = unit.Item1 }, ScheduleUnitStart = unit.Item2, ScheduleUnitEnd = unit.Item1 == "Minute" ? unit.Item2 + 2 : unit.Item2
                    });
                client.FileSystemJob.AddObject(fileSystemJob);
                client.SaveChanges();
                id = fileSystemJob.FileSystemJobId;
                // The schedule manager takes a job's schedule when the job is switched on.
                fileSystemJob.Job.IsActive = true;
                client.SaveChanges();
            }
            using (var client = _server.Client())
            {
                // A ScheduledIn equal to due shows the run came from the schedule.
                Assert.Equal(due, Succeeded(client, id).ScheduledIn);
                Assert.True(client.FileSystemEntry.Any(o => o.FileSystemEntryName == "b.txt"));
            }
        }

        [Fact]
        public void ClientIsNotifiedOfTheServersChangeToARowItRead()
        {
            using (var client = _server.Client())
            {
                long tapeId = client.Tape.Single(o => o.TapeName == "TAPE02").TapeId;
                // The list is cleared after TAPE02 was read, so any Changed on Tape must come from
                // the call below.
                _server.Notified.Clear();
                // The agent reports the tape mounted in its drive; the server records its place.
                Server.CallBacks("agent1").Mounted("TAPE02", "agent1/drive2");
                // The key arrives as an object, so it is converted before comparison.
                Assert.Equal(tapeId, Convert.ToInt64(WaitFor(() => _server.Notified.Key("Changed", "Tape", "TapeId"))));
            }
        }

        [Fact]
        public void AgentsPromptReachesTheClientAndItsAnswerGoesBack()
        {
            WriteOnFtp(_server, "asked/c.txt", "after a prompt");
            _server.Notified.Clear();
            // drive2 has no changer, so the agent asks for TAPE02, and admin is notified of the
            // new Prompt row.
            long id = RunCopyJob("backup://agent1/ftp1/asked/c.txt", "backup://agent1/drive2/TAPE02/asked/c.txt");
            using (var client = _server.Client())
            {
                long promptId = Convert.ToInt64(WaitFor(() => _server.Notified.Key("Added", "Prompt", "PromptId")));
                var prompt = client.Prompt.Single(o => o.PromptId == promptId);
                Assert.Equal("Please Mount TAPE02 in drive2", prompt.PromptMessage);
                // Saving the answer lets the agent go on, after which the copy succeeds on TAPE02.
                prompt.PromptAnswer = true;
                client.SaveChanges();
                Succeeded(client, id);
                Assert.True(client.FileSystemEntry.Any(o => o.FileSystemEntryName == "c.txt" && o.Tape.TapeName == "TAPE02"));
            }
        }
    }
}
