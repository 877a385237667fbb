/*
 * Links an inbox table in the archive database to file-system jobs in the backup database. Start
 * waits until the backup user can be read, registers with the view and reconciles InProgress rows
 * in BigCheck. It then starts a thread that polls for Waiting rows and turns each stand-alone row
 * or complete group into one FileSystemJob plus a RunningJobRequest, tagging the rows with
 * "ApplicationServerName:FileSystemJobId". Results arrive as notifications: onEntityAdded reads a
 * success or failure record's XML and completes or fails the tagged rows, and onEntityDeleted
 * fails rows whose job was removed. Every loop runs until Dispose sets the shared _disposed flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using ApplicationServer.Data;
using ApplicationServer.Data.Archive;
using BackupSolutionSharedLib;
using BrinoDor;
using QueryManagerCacheAndNotification;
using GALROVEL.FileSystem;

namespace ApplicationServer.Controller
{
    using static ApplicationServer.Setting.Settings;

    /// <summary>
    /// Receives backup-database entity notifications through the onEntity methods and is handed to
    /// the view in Start. Every operation opens its own short-lived ArchiveDBEntities or
    /// BackupSolutionEntities context with using, so no tracked entity outlives the call chain that
    /// loaded it.
    /// </summary>
    internal class MainController : IInboxStateAware, BrinoDor.DataServiceNotificatorInterface, IDisposable
    {
        /// <summary>
        /// Receives error and progress reports and, in Start, this controller's registration.
        /// </summary>
        private readonly IView _view;
        /// <summary>
        /// Shared stop flag, set only by Dispose. Start, the consumer thread and every retry loop
        /// check it and leave at their next check.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Runs FindNewJobsInInbox. It is started once at the end of Start and never joined.
        /// </summary>
        private Thread _inboxConsumerThread;
        /// <summary>
        /// Source of the onEntity callbacks; disposed in Dispose.
        /// </summary>
        private DataServiceNotificator _dataServiceNotificator;

        public MainController(IView view)
        {
            _view = view;
            // Built from the backup user settings, with the client address and user name joined
            // into one string for the third argument.
            _dataServiceNotificator = new DataServiceNotificator(Setting.UserBackup, Setting.PlainPasswordBackup,
                Setting.ClientAddress + Setting.UserBackup, Setting.CertificationSerial);

            // Adding this instance to Notified is what routes added and deleted backup entities to
            // onEntityAdded and onEntityDeleted.
            _dataServiceNotificator.Notified.Add(this);
        }

        /// <summary>
        /// Startup reconciliation. Jobs may have finished, failed or been removed while no
        /// notifications were received, so every InProgress row is matched again to its job by the
        /// logical name "ApplicationServerName:inboxId", a group member by its starter's.
        /// </summary>
        private void BigCheck()
        {
            _view.ReportInfo("wait for bigcheck");
            // The InProgress query is read lazily while Reconcile queries the second context, and
            // all status changes are saved by one SaveChanges at the end. An exception that
            // escapes Reconcile leaves the whole pass unsaved, and Start's retry then runs the
            // pass again from the start.
            using (var archiveDbEntities1 = new ArchiveDBEntities(Setting.ArchiveString))
            {
                using (var backupSolutionEntities = new BackupSolutionEntities(Setting.BackupConnectionString))
                {
                    foreach (
                        var tapeInbox in archiveDbEntities1.Tape_Inbox.Where(o => o.Status == (int)InboxStatus.InProgress))
                    {
                        Reconcile(tapeInbox, backupSolutionEntities);
                    }
                    archiveDbEntities1.SaveChanges();
                }
            }
            _view.ReportInfo("bigcheck finished");
        }

        /// <summary>
        /// Matches one InProgress row again with the newest result of its job (see BigCheck).
        /// </summary>
        private void Reconcile(Tape_Inbox tapeInbox, BackupSolutionEntities backupSolutionEntities)
        {
            // Default job name, the one MakeBackupJob or MakeRestoreJob gives a job built for this
            // row's own id. For example, row 42 gives "AS1:42" when ApplicationServerName is
            // "AS1".
            var logicalName = Setting.ApplicationServerName + ":" + tapeInbox.Id;
            // A group's rows all point at the starter's job through their StatusMessage
            // "ApplicationServerName:FileSystemJobId", so a member takes that job's name.
            long fileSystemJobId;
            // The StatusMessage must be the prefix followed by a number that parses as long. For
            // example, "AS1:17" gives 17, while "AS1:x" or a GroupId message keeps the default
            // name. If job 17 no longer exists, the default name also stays.
            if (tapeInbox.StatusMessage != null && tapeInbox.StatusMessage.StartsWith(Setting.ApplicationServerName + ":") &&
                long.TryParse(tapeInbox.StatusMessage.Substring(Setting.ApplicationServerName.Length + 1), out fileSystemJobId))
            {
                var fileSystemJob = backupSolutionEntities.FileSystemJob.FirstOrDefault(o => o.FileSystemJobId == fileSystemJobId);
                if (fileSystemJob != null)
                    logicalName = fileSystemJob.FileSystemJobName;
            }

            // Takes the newest record by FileSystemJobId among all jobs with this name. Success
            // and failure records are looked up separately, and both may be applied below.
            var correspondingSuccessFulJobRequest =
                backupSolutionEntities.SuccessFulJobRequest.OrderByDescending(o => o.FileSystemJobId)
                    .FirstOrDefault(o => o.FileSystemJob.FileSystemJobName == logicalName);

            var correspondingFailedJobRequest =
                backupSolutionEntities.FailedJobRequest.OrderByDescending(o => o.FileSystemJobId)
                    .FirstOrDefault(o => o.FileSystemJob.FileSystemJobName == logicalName);

            // With a success record, the row is matched against its copy units, and a read or
            // lookup failure there marks it Exception. With no success record and no job of that
            // name, the job is gone and the row fails. With no record but an existing job, the row
            // stays InProgress because the job has not reported yet.
            if (correspondingSuccessFulJobRequest != null)
                try
                {
                    if (tapeInbox.Type == (int)BackupRestoreTypeEnum.Backup)
                        backupstatus(tapeInbox, correspondingSuccessFulJobRequest.Result, backupSolutionEntities);
                    else
                        restorestatus(tapeInbox, correspondingSuccessFulJobRequest.Result, backupSolutionEntities);
                }
                catch (Exception)
                {
                    tapeInbox.Status = (int)InboxStatus.Exception;
                }
            else if (!backupSolutionEntities.FileSystemJob.Any(o => o.FileSystemJobName == logicalName))
                tapeInbox.Status = (int)InboxStatus.Exception;

            // The failure record is matched the same way, since a failed job can still list
            // successful copy units that complete some rows. A row the success record already
            // completed is not failed by an unreadable result here.
            if (correspondingFailedJobRequest != null)
                try
                {
                    if (tapeInbox.Type == (int)BackupRestoreTypeEnum.Backup)
                        backupstatus(tapeInbox, correspondingFailedJobRequest.FailingReason,
                            backupSolutionEntities);
                    else
                        restorestatus(tapeInbox, correspondingFailedJobRequest.FailingReason,
                            backupSolutionEntities);
                }
                catch (Exception)
                {
                    tapeInbox.Status = (int)InboxStatus.Exception;
                }
            else if (!backupSolutionEntities.FileSystemJob.Any(o => o.FileSystemJobName == logicalName))
                tapeInbox.Status = (int)InboxStatus.Exception;
            // A failed job's rows that no successful copy unit completed have failed.
            if (correspondingFailedJobRequest != null && tapeInbox.Status == (int)InboxStatus.InProgress)
                tapeInbox.Status = (int)InboxStatus.Exception;
        }

        /// <summary>
        /// The view's check of one row: an InProgress row is matched again with its job, as BigCheck
        /// does for all rows at start.
        /// </summary>
        public void Check(long id)
        {
            // Errors from either database are reported to the view and not retried. A row that is
            // missing or not InProgress is left alone.
            try
            {
                using (var archiveDbEntities1 = new ArchiveDBEntities(Setting.ArchiveString))
                using (var backupSolutionEntities = new BackupSolutionEntities(Setting.BackupConnectionString))
                {
                    var inbox = archiveDbEntities1.Tape_Inbox.SingleOrDefault(o => o.Id == id && o.Status == (int)InboxStatus.InProgress);
                    if (inbox != null)
                    {
                        Reconcile(inbox, backupSolutionEntities);
                        // Runs only after Reconcile returns, so an exception that escapes it skips
                        // the save and leaves the row unchanged in the database.
                        archiveDbEntities1.SaveChanges();
                    }
                }
            }
            catch (Exception exception)
            {
                _view.ReportError(exception);
            }
        }

        /// <summary>
        /// Blocks the caller until the backup database answers and BigCheck finishes, or until
        /// Dispose runs. Only then does it start the consumer thread, which ends at once if Dispose
        /// already ran.
        /// </summary>
        public void Start()
        {
            // Limits error reporting to the first failure, so a database that stays unreachable
            // does not flood the view while the loop retries at once.
            var first = false;
            while (!_disposed)
                try
                {
                    try
                    {
                        using (var backupSolutionEntities = new BackupSolutionEntities(Setting.BackupConnectionString))
                        {
                            // Single throws unless exactly one user has the backup user name. The
                            // loop therefore does not go on until the backup database is reachable
                            // and holds that account.
                            backupSolutionEntities.User.Single(o => o.UserName == Setting.UserBackup);
                            _view.RegisterInboxStateAware(this);
                            BigCheck();

                            // Leaves the loop only after a complete pass.
                            break;
                        }
                    }
                    catch (Exception exception)
                    {
                        if (!first)
                            _view.ReportError(exception);
                        first = true;
                    }
                }
                catch (Exception)
                {
                }

            _inboxConsumerThread = new Thread(FindNewJobsInInbox);
            // Only now does inbox polling begin, after startup reconciliation, so new jobs are not
            // made while old rows are still being matched.
            _inboxConsumerThread.Start();
        }

        /// <summary>
        /// Consumer loop on its own thread. Each pass opens a fresh archive context, takes one
        /// eligible Waiting row, creates or skips its job, and sleeps only when no row was found,
        /// so a backlog is drained without pauses.
        /// </summary>
        private void FindNewJobsInInbox()
        {
            while (!_disposed)
                try
                {
                    Tape_Inbox tapeInbox = null;
                    var needToSleep = false;
                    using (var archiveDbEntities1 = new ArchiveDBEntities(Setting.ArchiveString))
                    {
                        try
                        {
                            // Eligible rows are stand-alone rows (null or empty StatusMessage) and
                            // group rows whose StatusMessage is "GroupId:...:End". Other group
                            // rows are taken up only together with that row. FirstOrDefault has no
                            // ordering, so among several eligible rows the database picks one.
                            tapeInbox = archiveDbEntities1.Tape_Inbox.FirstOrDefault(o => o.Status == (int)InboxStatus.Waiting &&
                                                                                          (string.IsNullOrEmpty(o.StatusMessage) ||
                                                                                           o.StatusMessage.StartsWith(
                                                                                               "GroupId:") &&
                                                                                           o.StatusMessage.EndsWith(
                                                                                               ":End")));

                            if (tapeInbox == null)
                                needToSleep = true;
                            else
                            {
                                // Title and Description are trimmed and dropped when null or
                                // empty, so the array may be empty. It is passed only to
                                // MakeBackupJob.
                                var metaData = new[]
                                {
                                    new FileSystemRequestCopyMetaData
                                    {
                                        MetaDataName = "Title",
                                        MetaDataValue = tapeInbox.Title != null
                                            ? tapeInbox.Title.Trim()
                                            : null
                                    },
                                    new FileSystemRequestCopyMetaData
                                    {
                                        MetaDataName = "Description",
                                        MetaDataValue = tapeInbox.Description != null
                                            ? tapeInbox.Description.Trim()
                                            : null
                                    }
                                }.Where(data => !string.IsNullOrEmpty(data.MetaDataValue)).ToArray();
                                // Any StatusMessage containing "GroupId:" takes the group path.
                                // After the query above, that is always a row ending in ":End".
                                if (tapeInbox.StatusMessage != null && tapeInbox.StatusMessage.Contains("GroupId:"))
                                {
                                    // Removing ":End" gives the id shared by the starter and
                                    // every member. For example, "GroupId:7:End" becomes
                                    // "GroupId:7", which matches "GroupId:7" and "GroupId:7:..."
                                    // but not "GroupId:70".
                                    var groupStarterId = tapeInbox.StatusMessage.Replace(":End", "");
                                    try
                                    {
                                        if (tapeInbox.Type == (int)BackupRestoreTypeEnum.Backup)
                                        {
                                            // CheckIfNeedToMake is false when a job named for this
                                            // row's id already exists, for example when the job
                                            // was saved but the inbox rows were not. The Waiting
                                            // rows are then only moved to InProgress instead of
                                            // getting a second job.
                                            if (CheckIfNeedToMake(tapeInbox.Id))
                                                MakeBackupJob(archiveDbEntities1, tapeInbox.Id, tapeInbox.Priority ?? 0,
                                                    archiveDbEntities1.Tape_Inbox.Where(o => o.Status == (int)InboxStatus.Waiting &&
                                                                                             (o.StatusMessage == groupStarterId || o.StatusMessage.StartsWith(groupStarterId + ":"))),
                                                    tapeInbox.Sets, metaData);
                                            else
                                            {
                                                foreach (
                                                    var inbox in
                                                    archiveDbEntities1.Tape_Inbox.Where(
                                                        o => o.Status == (int)InboxStatus.Waiting && (o.StatusMessage == groupStarterId || o.StatusMessage.StartsWith(groupStarterId + ":"))))
                                                    inbox.Status = (int)InboxStatus.InProgress;
                                                archiveDbEntities1.SaveChanges();
                                            }
                                        }
                                        else if (tapeInbox.Type == (int)BackupRestoreTypeEnum.Restore)
                                        {
                                            // Same choice for restores; no metadata is sent.
                                            if (CheckIfNeedToMake(tapeInbox.Id))
                                                MakeRestoreJob(archiveDbEntities1, tapeInbox.Id, tapeInbox.Priority ?? 0,
                                                    archiveDbEntities1.Tape_Inbox.Where(o => o.Status == (int)InboxStatus.Waiting &&
                                                                                             (o.StatusMessage == groupStarterId || o.StatusMessage.StartsWith(groupStarterId + ":"))), tapeInbox.Sets);
                                            else
                                            {
                                                foreach (
                                                    var inbox in
                                                    archiveDbEntities1.Tape_Inbox.Where(
                                                        o => o.Status == (int)InboxStatus.Waiting && (o.StatusMessage == groupStarterId || o.StatusMessage.StartsWith(groupStarterId + ":"))))
                                                    inbox.Status = (int)InboxStatus.InProgress;
                                                archiveDbEntities1.SaveChanges();
                                            }
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        // Any failure while building the job fails every
                                        // still-Waiting row of the group, including the ":End"
                                        // row, so the next pass does not pick the group again.
                                        foreach (
                                            var inbox in
                                            archiveDbEntities1.Tape_Inbox.Where(
                                                o => o.Status == (int)InboxStatus.Waiting && (o.StatusMessage == groupStarterId || o.StatusMessage.StartsWith(groupStarterId + ":"))))
                                            inbox.Status = (int)InboxStatus.Exception;
                                        archiveDbEntities1.SaveChanges();

                                        _view.ReportError(exception);
                                    }
                                }
                                else
                                    try
                                    {
                                        // A stand-alone row is wrapped in a one-element queryable,
                                        // so the same job builders serve single rows and groups. A
                                        // row whose Type is neither Backup nor Restore is left as
                                        // it is.
                                        if (tapeInbox.Type == (int)BackupRestoreTypeEnum.Backup)
                                        {
                                            if (CheckIfNeedToMake(tapeInbox.Id))
                                                MakeBackupJob(archiveDbEntities1, tapeInbox.Id, tapeInbox.Priority ?? 0,
                                                    new[]
                                                    {
                                                        tapeInbox
                                                    }.AsQueryable(), tapeInbox.Sets, metaData);
                                            else
                                            {
                                                tapeInbox.Status = (int)InboxStatus.InProgress;
                                                archiveDbEntities1.SaveChanges();
                                            }
                                        }

                                        else if (tapeInbox.Type == (int)BackupRestoreTypeEnum.Restore)
                                        {
                                            if (CheckIfNeedToMake(tapeInbox.Id))
                                                MakeRestoreJob(archiveDbEntities1, tapeInbox.Id, tapeInbox.Priority ?? 0,
                                                    new[]
                                                    {
                                                        tapeInbox
                                                    }.AsQueryable(), tapeInbox.Sets);
                                            else
                                            {
                                                tapeInbox.Status = (int)InboxStatus.InProgress;
                                                archiveDbEntities1.SaveChanges();
                                            }
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        if (tapeInbox != null)
                                        {
                                            // Marking the row Exception keeps the next pass from
                                            // taking it again.
                                            tapeInbox.Status = (int)InboxStatus.Exception;
                                            archiveDbEntities1.SaveChanges();
                                        }
                                        _view.ReportError(exception);
                                    }
                            }
                        }
                        catch (Exception exception)
                        {
                            // Errors outside the per-row handlers, such as a failing Waiting
                            // query, are reported here. needToSleep is then still false, so the
                            // loop goes on without sleeping.
                            _view.ReportError(exception);
                        }
                    }
                    if (needToSleep)
                    {
                        // Ten-second pause, taken only after a pass found no eligible row.
                        Thread.Sleep(new TimeSpan(0, 0, 10));
                        needToSleep = false;
                    }
                }
                catch (Exception)
                {
                }
        }

        /// <summary>
        /// Looks for a file already on tape in the requested tape pool, so that its backup can be
        /// skipped. sets is split on "/": the first part selects the agent pool for the resource
        /// lookup and the last part the tape pool.
        /// </summary>
        private FileSystemEntry CheckFileExists(string fileName, string sets, long id)
        {
            var replicationSets = sets.Split(new[]
            {
                "/"
            }, StringSplitOptions.RemoveEmptyEntries);
            var tapePoolName = replicationSets.Last();
            var agentPoolName = replicationSets.First();

            using (var backupSolutionEntities = new BackupSolutionEntities(Setting.BackupConnectionString))
            {
                // The resource must be one whose address is a prefix of fileName, on an agent in
                // that pool. If several match, FirstOrDefault takes any one of them.
                var resource =
                    backupSolutionEntities.AgentResource.FirstOrDefault(
                        o =>
                            fileName.StartsWith(o.AgentResourceAddressInProtocol) &&
                            o.Agent.Agent_AgentPool.Any(p => p.AgentPool.AgentPoolName == agentPoolName));

                if (resource == null)
                    throw new ResourceNotFounded
                    {
                        Id = id
                    };

                var agentResourceAddressInProtocol = resource.AgentResourceAddressInProtocol;

                var startIndex = fileName.IndexOf(agentResourceAddressInProtocol, StringComparison.OrdinalIgnoreCase);

                // The prefix is cut out, slashes are trimmed and backslashes become forward
                // slashes. For example, fileName "\\srv\share\a\b.mxf" with resource address
                // "\\srv\share" gives "a/b.mxf", which is compared below as "/a/b.mxf".
                var fileAddressInTape =
                    (fileName.Remove(startIndex, agentResourceAddressInProtocol.Length)).Trim(new[]
                    {
                        '/',
                        '\\'
                    }).Replace('\\', '/');


                // Include loads Tape, so the caller can build the tape address after this context
                // is disposed. A null result means no copy exists in that pool.
                return backupSolutionEntities.FileSystemEntry.Include("Tape").FirstOrDefault(o =>
                    o.Tape.Tape_TapePool.Any(p => p.TapePool.TapePoolName == tapePoolName) &&
                    o.Linage2 + o.FileSystemEntryName == "/" + fileAddressInTape);
            }
        }

        /// <summary>
        /// Builds one restore job for a single row or a group. Each copy goes from the row's tape
        /// address to the agent-side address of its FileName, the reverse direction of
        /// MakeBackupJob.
        /// </summary>
        private void MakeRestoreJob(ArchiveDBEntities archiveDbEntities, long id, int priority, IQueryable<Tape_Inbox> fileName,
            string sets)
        {
            AgentPool agentPool;
            var myList = new List<Tape_Inbox>();

            # region checknull
            // Checked before any lookup, so one row without a FileName fails the whole group.
            if (fileName.Any(inbox => string.IsNullOrEmpty(inbox.FileName)))
                throw new InvalidFileNameException
                {
                    Id = id
                };
            # endregion

            # region find set
            string[] replicationSets = null;

            // Only a single set name is used, as the agent pool. A null, empty or multi-part sets
            // falls back to Setting.RestoreAgentPoolName; for example, "poolA" gives poolA, while
            // "poolA/tapes" gives the default.
            if (sets != null)
            {
                replicationSets = sets.Split(new[]
                {
                    '/'
                }, StringSplitOptions.RemoveEmptyEntries);

                if (replicationSets.Count() != 1)
                    replicationSets = new[]
                    {
                        Setting.RestoreAgentPoolName
                    };
            }
            else
                replicationSets = new[]
                {
                    Setting.RestoreAgentPoolName
                };

            // Throws InvalidSetException when the pool name is unknown, which fails the row or
            // group in the caller.
            CheckIfAgentpoolExists(id, replicationSets[0], out agentPool);
            # endregion




            using (var backupSolutionEntities = new BackupSolutionEntities(Setting.BackupConnectionString))
            {
                var request = new FileSystemRequest();
                var copy = new FileSystemRequestCopy();
                request.Item = copy;
                copy.ExistanceAction = ExistanceActionEnum.ReRun;
                copy.MetaDataLevel = -1;

                

                foreach (var tapeInbox in fileName)
                {
                    // A FileID that is not a GUID is used as the tape source just as it is.
                    var tapeAddress = tapeInbox.FileID;

                    Guid tmp;

                    if (Guid.TryParse(tapeInbox.FileID, out tmp))
                    {
                        using (var archiveDbEntities1 = new ArchiveDBEntities(Setting.ArchiveString))
                        {
                            var address =
                                (from archive in
                                    archiveDbEntities1.Tape_FilesArchive
                                    where archive.FileID == tapeInbox.FileID
                                    join media in archiveDbEntities1.Tape_Media on archive.MediaID equals media.MediaID
                                    select
                                        new
                                        {
                                            archive,
                                            media
                                        }).Single();
                            tapeAddress = "tape://" + address.media.MediaName + @"/" + address.archive.FileID;
                        }
                    }

                    string to;
                    string from;
                    // The from output, the agent-side address of FileName, becomes this copy's
                    // destination.
                    MakeFromAddress(id, tapeInbox.FileName, agentPool, out from, out to);

                    copy.CopyItem.Add(new CopyItem
                    {
                        IsIncludeMetaData = false,
                        MetaData = null,
                        from = tapeAddress,
                        to = new[]
                        {
                            from
                        }
                    });

                    myList.Add(tapeInbox);
                }
                // No job is made when the query yielded no rows.
                if (myList.Count > 0)
                {
                    copy.endOfFileSpecified = false;
                    copy.startOfFileSpecified = false;
                    var fileSystemJob = new FileSystemJob();
                    backupSolutionEntities.FileSystemJob.AddObject(fileSystemJob);
                    fileSystemJob.Completable = false;
                    fileSystemJob.DeleteOnComplete = false;
                    // "ApplicationServerName:id" is the name CheckIfNeedToMake and Reconcile look
                    // for. The Single below throws unless exactly one Job row carries
                    // RestoreJobName.
                    fileSystemJob.FileSystemJobName = Setting.ApplicationServerName + ":" + id;
                    fileSystemJob.JobId = backupSolutionEntities.Job.Single(o => o.JobName == Setting.RestoreJobName).JobId;

                    fileSystemJob.JobCreationDate = DateTime.Now;
                    // The whole request, with all copy items, is stored as XML text in JobRequest.
                    using (var writer = new StringWriter())
                    {
                        FileSystemRequest.serialize(writer, request);
                        fileSystemJob.JobRequest = writer.GetStringBuilder().ToString();
                    }
                    fileSystemJob.JobTargetedAgentPoolId = agentPool.AgentPoolId;
                    fileSystemJob.PriorityInJob = 0;
                    fileSystemJob.RetryOnFail = 0;

                    // Saved first so the database assigns FileSystemJobId, which the rows'
                    // StatusMessage then carries.
                    backupSolutionEntities.SaveChanges();
                    foreach (var tapeInbox in myList)
                    {
                        tapeInbox.Status = (int)InboxStatus.InProgress;
                        tapeInbox.StatusMessage = Setting.ApplicationServerName + ":" + fileSystemJob.FileSystemJobId;
                    }
                    // Rows are tagged and saved before the RunningJobRequest is added, so by the
                    // time the job is queued, onEntityAdded and onEntityDeleted can find them by
                    // StatusMessage. If this save fails, the job already exists, and
                    // CheckIfNeedToMake keeps a second one from being made.
                    archiveDbEntities.SaveChanges();
                    var runningJobRequest = new RunningJobRequest();
                    backupSolutionEntities.RunningJobRequest.AddObject(runningJobRequest);
                    runningJobRequest.FileSystemJob = fileSystemJob;
                    runningJobRequest.Status = (int)FileSystemJobStatus.Waiting;
                    runningJobRequest.Progress = 0;
                    runningJobRequest.ScheduledIn = DateTime.Now;
                    backupSolutionEntities.SaveChanges();
                }
            }
            
        }

        /// <summary>
        /// Looks up an agent pool by name. SingleOrDefault throws if the name is not unique, and a
        /// missing pool throws InvalidSetException carrying the row id and the name.
        /// </summary>
        private void CheckIfAgentpoolExists(long id, string agentPoolName, out AgentPool agentPool)
        {
            using (var backupSolutionEntities = new BackupSolutionEntities(Setting.BackupConnectionString))
            {
                var selectedAgentPool =
                    backupSolutionEntities.AgentPool.SingleOrDefault(o => o.AgentPoolName == agentPoolName);

                if (selectedAgentPool == null)
                {
                    agentPool = null;
                    throw new InvalidSetException
                    {
                        Id = id,
                        Set = agentPoolName
                    };
                }
                agentPool = selectedAgentPool;
            }
        }

        /// <summary>
        /// True when no FileSystemJob with this server's name for id exists. A job is therefore
        /// made only once per id as long as its record is kept.
        /// </summary>
        private bool CheckIfNeedToMake(long id)
        {
            using (var backupSolutionEntities = new BackupSolutionEntities(Setting.BackupConnectionString))
            {
                var logicalName = Setting.ApplicationServerName + ":" + id;
                return !backupSolutionEntities.FileSystemJob.Any(o => o.FileSystemJobName == logicalName);
            }
        }

        /// <summary>
        /// Builds one backup job for a single row or a group. sets must split into exactly two
        /// parts, agent pool then tape pool; for example, "agents/tapes" passes, while "agents" or
        /// null throws InvalidSetException.
        /// </summary>
        private void MakeBackupJob(ArchiveDBEntities archiveDbEntities, long id, int priority, IQueryable<Tape_Inbox> fileNames,
            string sets, FileSystemRequestCopyMetaData[] metaData = null)
        {
            AgentPool agentPool;
            TapePool tapePool;
            var myList = new List<Tape_Inbox>();
            # region findsets
            string[] replicationSets = null;
            
            if (sets != null)
            {
                replicationSets = sets.Split(new[]
                {
                    '/'
                }, StringSplitOptions.RemoveEmptyEntries);

                if (replicationSets.Count() != 2)
                    throw new InvalidSetException
                    {
                        Id = id,
                        Set = sets
                    };
            }
            else
                throw new InvalidSetException
                {
                    Id = id,
                    Set = sets
                };

            CheckIfAgentpoolAndTapePoolExists(id, replicationSets[0], replicationSets[1], out agentPool, out tapePool);
            #endregion

            using (var backupSolutionEntities = new BackupSolutionEntities(Setting.BackupConnectionString))
            {
                var request = new FileSystemRequest();
                var copy = new FileSystemRequestCopy();
                request.Item = copy;
                copy.ExistanceAction = ExistanceActionEnum.ReRun;
                copy.MetaDataLevel = -1;
                // Rows whose file is already on tape in the tape pool are completed at once with
                // that tape address and left out of the job. The rest each get a copy item from
                // the agent-side source to a tape target.
                foreach (var tapeInbox in fileNames)
                {
                    var oldFile = CheckFileExists(tapeInbox.FileName, sets, id);

                    if (oldFile != null)
                    {
                        tapeInbox.Status = (int)InboxStatus.Completed;
                        tapeInbox.FileID = "tape://" + oldFile.Tape.TapeName + oldFile.Linage2 + oldFile.FileSystemEntryName;
                    }
                    else
                    {
                        string to;
                        string from;
                        MakeFromAddress(id, tapeInbox.FileName, agentPool, out from, out to);


                        // IsIncludeMetaData is true whenever an array is passed, even an empty
                        // one.
                        copy.CopyItem.Add(new CopyItem
                        {
                            IsIncludeMetaData = metaData != null,
                            from = from,
                            to = new[]
                        {
                            to
                        },
                            MetaData = metaData
                        });
                        myList.Add(tapeInbox);
                    }
                }
                // Saved before the job is built, so completions of files already on tape persist
                // even when every row was found and no job follows.
                archiveDbEntities.SaveChanges();
                if (myList.Count > 0)
                {
                    copy.endOfFileSpecified = false;
                    copy.startOfFileSpecified = false;
                    var fileSystemJob = new FileSystemJob();
                    backupSolutionEntities.FileSystemJob.AddObject(fileSystemJob);
                    fileSystemJob.Completable = false;
                    fileSystemJob.DeleteOnComplete = false;
                    fileSystemJob.FileSystemJobName = Setting.ApplicationServerName + ":" + id;
                    // Single throws unless exactly one Job row carries BackupJobName. Unlike the
                    // restore job, this job also targets the tape pool.
                    fileSystemJob.JobId = backupSolutionEntities.Job.Single(o => o.JobName == Setting.BackupJobName).JobId;
                    fileSystemJob.JobCreationDate = DateTime.Now;
                    using (var writer = new StringWriter())
                    {
                        FileSystemRequest.serialize(writer, request);
                        fileSystemJob.JobRequest = writer.GetStringBuilder().ToString();
                    }
                    fileSystemJob.JobTargetedAgentPoolId = agentPool.AgentPoolId;
                    fileSystemJob.JobTargetedTapePoolId = tapePool.TapePoolId;
                    fileSystemJob.PriorityInJob = 0;
                    fileSystemJob.RetryOnFail = 0;

                    backupSolutionEntities.SaveChanges();

                    // Saved above to obtain FileSystemJobId. processing is the tag that
                    // onEntityAdded and onEntityDeleted search for.
                    var processing = Setting.ApplicationServerName + ":" + fileSystemJob.FileSystemJobId;
                    foreach (var tapeInbox in myList)
                    {
                        tapeInbox.StatusMessage = processing;
                        tapeInbox.Status = (int)InboxStatus.InProgress;
                    }

                    archiveDbEntities.SaveChanges();

                    // Queued last, after the rows carry the tag, in the same order as in
                    // MakeRestoreJob.
                    var runningJobRequest = new RunningJobRequest();
                    runningJobRequest.FileSystemJob = fileSystemJob;
                    runningJobRequest.Status = (int)FileSystemJobStatus.Waiting;
                    runningJobRequest.Progress = 0;
                    runningJobRequest.ScheduledIn = DateTime.Now;
                    backupSolutionEntities.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Applies one job result to one backup row. The XML is read as CopyDetail, and each
        /// successful copy unit's source is turned back into a local path and compared with
        /// FileName, ignoring case. A match stores the tape address and completes the row; other
        /// units change nothing.
        /// </summary>
        private void backupstatus(Tape_Inbox tapeInbox, string result, BackupSolutionEntities backupSolutionEntities)
        {
            var serializer1 = new XmlSerializer(typeof(CopyDetail));
            // XmlResolver is null, so no external resources are fetched while the result is read.
            var xmlTextReader1 = new XmlTextReader(new StringReader(result)) { XmlResolver = null };
            CopyDetail copyDetail = null;

            try
            {
                copyDetail = (CopyDetail)serializer1.Deserialize(xmlTextReader1);
            }
            catch (Exception)
            {
                // A result that cannot be read fails the row, through the caller's catch. A row
                // that an earlier result completed keeps its completion.
                if (tapeInbox.Status != (int)InboxStatus.Completed)
                    throw;
            }
            if (copyDetail != null)
                foreach (var copyUnit in copyDetail.CopyUnits)
                {
                    if (copyUnit.Successful)
                    {
                        // From is read as "agent/resource/path...". With fewer than two parts,
                        // values[1] throws, and the callers turn that into Exception for the row.
                        var values = copyUnit.From.Split('/');

                        var agentName = values[0];
                        var resourceName = values[1];

                        // Single on agent and resource throws unless each is found exactly once.
                        // For example, From "ag1/res1/a/b.mxf" with resource address
                        // "\\srv\share\" gives "\\srv\share\a\b.mxf".
                        var linkedAgentName =
                                backupSolutionEntities.Agent.Single(agent => agent.AgentName == agentName)
                                    .AgentResource.Single(resource => resource.AgentResourceName == resourceName).
                                    AgentResourceAddressInProtocol.TrimEnd(
                                        '\\') + "\\" + string.Join(@"\",
                                                    values.Skip(2));
                        if ((linkedAgentName).ToLower() == tapeInbox.FileName.ToLower())
                        {
                            tapeInbox.FileID = @"tape://" + copyUnit.Result;
                            tapeInbox.Status = (int)InboxStatus.Completed;
                        }
                    }
                }
        }

        /// <summary>
        /// Restore counterpart of backupstatus. The unit's To is mapped back to a local path, since
        /// restores write to the agent side, and a match only completes the row; FileID keeps its
        /// value.
        /// </summary>
        private void restorestatus(Tape_Inbox tapeInbox, string result, BackupSolutionEntities backupSolutionEntities)
        {
            var serializer1 = new XmlSerializer(typeof(CopyDetail));
            var xmlTextReader1 = new XmlTextReader(new StringReader(result)) { XmlResolver = null };
            CopyDetail copyDetail = null;
            try
            {
                copyDetail = (CopyDetail)serializer1.Deserialize(xmlTextReader1);
            }
            catch (Exception)
            {
                // As in backupstatus, an unreadable result fails the row only if it is not already
                // Completed.
                if (tapeInbox.Status != (int)InboxStatus.Completed)
                    throw;
            }
            if (copyDetail != null)
                foreach (var copyUnit in copyDetail.CopyUnits)
                {
                    if (copyUnit.Successful)
                    {
                        // Uses the same "agent/resource/path..." layout and lookup rules as
                        // backupstatus.
                        var values = copyUnit.To.Split('/');

                        var agentName = values[0];
                        var resourceName = values[1];

                        var linkedAgentName =
                            backupSolutionEntities.Agent.Single(agent => agent.AgentName == agentName)
                                .AgentResource.Single(resource => resource.AgentResourceName == resourceName).
                                AgentResourceAddressInProtocol.TrimEnd(
                                    '\\') + "\\" + string.Join(@"\",
                                                values.Skip(2));
                        if ((linkedAgentName).ToLower() == tapeInbox.FileName.ToLower())
                            tapeInbox.Status = (int)InboxStatus.Completed;
                            
                    }
                }
        }

        private void MakeFromAddress(long id, string fileName, AgentPool agentPool, out string from, out string to)
        {
            #region checkfinding resource


            using (var backupSolutionEntities = new BackupSolutionEntities(Setting.BackupConnectionString))
            {
                var resource =
                    backupSolutionEntities.AgentResource.FirstOrDefault(
                        o =>
                            fileName.StartsWith(o.AgentResourceAddressInProtocol) &&
                            o.Agent.Agent_AgentPool.Any(p => p.AgentPool.AgentPoolName == agentPool.AgentPoolName));

                // When no resource matches, ResourceNotFounded is thrown with the row id, which
                // fails the row or group.
                if (resource == null)
                    throw new ResourceNotFounded
                    {
                        Id = id
                    };

                var agentResourceAddressInProtocol = resource.AgentResourceAddressInProtocol;

                // IndexOf ignores case, so the cut starts at the first case-insensitive occurrence
                // of the resource address.
                var startIndex = fileName.IndexOf(agentResourceAddressInProtocol, StringComparison.OrdinalIgnoreCase);

                var sourceOfProtocol =
                    (fileName.Remove(startIndex, agentResourceAddressInProtocol.Length)).Trim(new[]
                    {
                        '/',
                        '\\'
                    }).Replace('\\', '/');




                to = @"tape://" + sourceOfProtocol;

                string scheme;
                // Only Ftp and SharePath resources get a scheme; any other type throws
                // ArgumentOutOfRangeException.
                switch ((ResourceType)resource.ResourceType)
                {
                    case ResourceType.Ftp:
                        scheme = "ftp://";
                        break;
                    case ResourceType.SharePath:
                        scheme = "sharing://";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                from = scheme + resource.AgentResourceName + "/" + sourceOfProtocol;
            }
            #endregion
        }

        /// <summary>
        /// Resolves both parts of a backup set, the agent pool first. Either missing pool throws
        /// InvalidSetException with Set as "agentPool/tapePool".
        /// </summary>
        private void CheckIfAgentpoolAndTapePoolExists(long id, string agentPoolName, string tapePoolName,
            out AgentPool agentPool, out TapePool tapePool)
        {
            using (var backupSolutionEntities = new BackupSolutionEntities(Setting.BackupConnectionString))
            {
                var selectedAgentPool =
                    backupSolutionEntities.AgentPool.SingleOrDefault(o => o.AgentPoolName == agentPoolName);

                if (selectedAgentPool == null)
                {
                    agentPool = null;
                    tapePool = null;
                    throw new InvalidSetException
                    {
                        Id = id,
                        Set = agentPoolName + "/" + tapePoolName
                    };
                }
                agentPool = selectedAgentPool;

                var selectedTapePool =
                    backupSolutionEntities.TapePool.SingleOrDefault(o => o.TapePoolName == tapePoolName);

                if (selectedTapePool == null)
                {
                    agentPool = null;
                    tapePool = null;
                    throw new InvalidSetException
                    {
                        Id = id,
                        Set = agentPoolName + "/" + tapePoolName
                    };
                }
                tapePool = selectedTapePool;
            }
        }

        /// <summary>
        /// Only signals the loops, which end at their next check of _disposed; the consumer thread
        /// may first finish its current pass or sleep.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            if (_dataServiceNotificator != null)
                _dataServiceNotificator.Dispose();
        }

        /// <summary>
        /// Marks a row Exception whatever its current status. On database errors it retries at once
        /// until it succeeds or Dispose runs, reporting only the first error. A missing id changes
        /// nothing.
        /// </summary>
        public void FailReported(long id)
        {
            var first = false;
            while (!_disposed)
                try
                {
                    using (var archiveDbEntities1 = new ArchiveDBEntities(Setting.ArchiveString))
                    {
                        var inbox = archiveDbEntities1.Tape_Inbox.SingleOrDefault(o => o.Id == id);

                        if (inbox != null)
                        {
                            inbox.Status = (int)InboxStatus.Exception;
                            archiveDbEntities1.SaveChanges();
                        }
                    }
                    break;
                }
                catch (Exception exception)
                {
                    if (!first)
                        _view.ReportError(exception);
                    first = true;
                }
        }
        /// <summary>
        /// Handles a new success or failure record. The record is loaded by the notification's key,
        /// its job id and XML text are taken, and every row tagged "ApplicationServerName:jobId" is
        /// matched against it. Other entity types are ignored.
        /// </summary>
        public void onEntityAdded(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
            if (typeOfValue == "SuccessFulJobRequest" || typeOfValue == "FailedJobRequest")
            {
                var first = false;
                while (!_disposed)

                    try
                    {
                        using (var backupSolutionEntities = new BackupSolutionEntities(Setting.BackupConnectionString))
                        {
                            long jobId = 0;
                            var result = "";

                            if (typeOfValue == "SuccessFulJobRequest")
                            {
                                var saved =
                                    (SuccessFulJobRequest)
                                        backupSolutionEntities.GetObjectByKey(
                                            new System.Data.Entity.Core.EntityKey(
                                                backupSolutionEntities.DefaultContainerName + "." + "SuccessFulJobRequest", key));
                                jobId = saved.FileSystemJob.FileSystemJobId;
                                result = saved.Result;
                            }
                            if (typeOfValue == "FailedJobRequest")
                            {
                                var saved =
                                    (FailedJobRequest)
                                        backupSolutionEntities.GetObjectByKey(
                                            new System.Data.Entity.Core.EntityKey(
                                                backupSolutionEntities.DefaultContainerName + "." + "FailedJobRequest", key));
                                jobId = saved.FileSystemJob.FileSystemJobId;
                                result = saved.FailingReason;
                            }

                            // jobId stays 0 only when the record's job id is 0, and the handler
                            // then stops with nothing to do.
                            if (jobId == 0)
                                break;


                            using (var archiveDbEntities1 = new ArchiveDBEntities(Setting.ArchiveString))
                            {
                                // Rows of another application server carry a different prefix and
                                // are not touched.
                                var processing = Setting.ApplicationServerName + ":" + jobId;
                                foreach (var tapeInbox in archiveDbEntities1.Tape_Inbox.Where(
                                         o => o.StatusMessage == processing)
                                         .ToList())
                                {
                                    if (tapeInbox != null)
                                    {
                                        try
                                        {
                                            if (tapeInbox.Type == (int)BackupRestoreTypeEnum.Backup)
                                                backupstatus(tapeInbox, result, backupSolutionEntities);
                                            else
                                                restorestatus(tapeInbox, result, backupSolutionEntities);
                                        }
                                        catch (Exception)
                                        {
                                            tapeInbox.Status = (int)InboxStatus.Exception;
                                        }
                                        // A failed job's rows that no successful copy unit completed have failed.
                                        if (typeOfValue == "FailedJobRequest" && tapeInbox.Status == (int)InboxStatus.InProgress)
                                            tapeInbox.Status = (int)InboxStatus.Exception;
                                        // Each row is saved on its own, so a failure later in the
                                        // list keeps earlier rows' results. The retry then runs
                                        // all tagged rows again.
                                        archiveDbEntities1.SaveChanges();
                                    }
                                }
                            }
                        }
                        break;
                    }
                    catch (Exception exception)
                    {
                        // Reports only the first failure and retries at once until success or
                        // Dispose.
                        if (!first)
                            _view.ReportError(exception);
                        first = true;
                        continue;
                    }
            }
        }

        /// <summary>
        /// When a FileSystemJob record is deleted, its tagged rows that are still open fail.
        /// Completed, Waiting and DuplicateProcessing rows keep their status; any other status
        /// becomes Exception.
        /// </summary>
        public void onEntityDeleted(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
            if (typeOfValue == "FileSystemJob")
            {
                var first = false;
                while (!_disposed)

                    try
                    {
                        using (var archiveDbEntities1 = new ArchiveDBEntities(Setting.ArchiveString))
                        {
                            // The key must hold exactly one FileSystemJobId entry, whose value's
                            // string form completes the tag; for example, 17 gives "AS1:17".
                            var processing = Setting.ApplicationServerName + ":" +
                                             key.Single(pair => pair.Key == "FileSystemJobId").Value;

                            foreach (var tapeInbox in archiveDbEntities1.Tape_Inbox.Where(
                                       o => o.StatusMessage == processing)
                                     .ToList())
                            {
                                if (tapeInbox.Status != (int)InboxStatus.Completed && tapeInbox.Status != (int)InboxStatus.Waiting &&
                                        tapeInbox.Status != (int)InboxStatus.DuplicateProcessing)
                                        tapeInbox.Status = (int)InboxStatus.Exception;
                            }

                            archiveDbEntities1.SaveChanges();
                        }
                        break;
                    }
                    catch (Exception exception)
                    {
                        // As in onEntityAdded, only the first failure is reported, and the loop
                        // retries until success or Dispose.
                        if (!first)
                            _view.ReportError(exception);
                        first = true;
                        continue;
                    }
            }
        }

        /// <summary>
        /// Changed and materialized entities need no handling.
        /// </summary>
        public void onEntityChanged(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
            
        }

        public void onEntityMaterialized(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
        }
    }
}
