/*
 * Loads a tape's file-system index into FileSystemEntry records and drives the life of running job
 * requests: queuing them with the resource manager, putting a get-size job ahead of a copy,
 * assigning tape and agent, tracking where tapes are placed, and closing requests out. Index
 * loading walks directory contents recursively, matching existing records by name under the tape
 * root or a parent, replacing their metadata or adding new records; nothing is saved there. The
 * job methods that write open their own BackupSolutionEntities from the configured connection
 * string, and most register a one-time notification broker; where DontSendNotify is set,
 * SendNotifyNow follows the save. preScenario marks a request started, and postScenario needs that
 * start time to record success before it deletes the request and its job's pending requests. Busy
 * checks ask the agent manager for active operation counts on "agent/resource" paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BackupService.Data;
using System.Data.Entity.Core.EntityClient;
using System.Data.SqlClient;
using System.Transactions;
using BackupService.AgentNamespace;
using BackupSolutionSharedLib;
using QueryManagerCacheAndNotification;
using GALROVEL.ResourceManager;
using GALROVEL.FileSystem.Index;
using System.IO;

namespace BackupService.Managers
{
    public partial class JobManager : DataChangesAwareInterface, IDisposable
    {
        /// <summary>
        /// Makes the entry's record through filesystementryMaking, then those of a directory's
        /// contents (whose Parent is empty) under it.
        /// </summary>
        FileSystemEntry DirectoryLoader1(FileSystemEntry fileSystemEntry, object obj, BackupSolutionEntities backupSolutionEntities)
        {
            FileSystemEntry entry = filesystementryMaking(fileSystemEntry, obj, backupSolutionEntities);
            // A file entry, or a directory whose contents is null, gets the empty list, so
            // recursion stops there; the records the inner calls return are not kept, and only the
            // top record is passed back.
            foreach (object content in (obj as directory)?.contents ?? new List<object>())
                DirectoryLoader1(entry, content, backupSolutionEntities);
            return entry;
        }


        /// <summary>
        /// Merges an index directory's contents into FileSystemEntry records in the given context
        /// without saving. With a tape, the contents are roots of that tape (no parent, Linage "/")
        /// and fileSystemEntry is not read; without one, they are children of fileSystemEntry and
        /// take its tape. A match has its metadata rows deleted and reloaded through
        /// metadataloader, and a miss becomes a new record. Subdirectories recurse with a null tape
        /// and their own record as parent, so only the first level is treated as tape roots.
        /// </summary>
        private void DirectoryLoader(directory directory, Tape tape, FileSystemEntry fileSystemEntry, BackupSolutionEntities backupSolutionEntities)
        {

           

            if (tape != null)
            {
                foreach (object content in directory.contents)
                {

                    // Only the exact index directory type takes this branch; any other content
                    // object is cast to the index file type below, which throws
                    // InvalidCastException if it is neither.
                    if (content
                        .GetType() == typeof(GALROVEL.FileSystem.Index.directory))
                    {
                        var name = ((GALROVEL.FileSystem.Index.directory)content).name;
                        var tapeid = tape.TapeId;
                        // Root match: same tape, same name, no parent. SingleOrDefault throws if
                        // the store holds two such roots.
                        var query = backupSolutionEntities.FileSystemEntry.SingleOrDefault(o=>o.TapeId == tapeid&& o.FileSystemEntryName == name&& o.FileSystemEntry2 == null);
                        if (query == null)
                        {
                            // Timestamps go through DateTime.Parse then ToLocalTime: a string
                            // carrying an offset or Z is already local after parsing and stays as
                            // is, while a zone-less "10:00" is read as 10:00 UTC and shifted to
                            // local time. Directories get Size 0.
                            query = new FileSystemEntry { FileSystemEntryName = ((GALROVEL.FileSystem.Index.directory)content).name, IsDirectoryOrFile = true, Linage = "/", Tape = tape, Size = 0 , BackupTime = DateTime.Parse(((GALROVEL.FileSystem.Index.directory)content).backuptime).ToLocalTime(), AccessTime = DateTime.Parse(((GALROVEL.FileSystem.Index.directory)content).accesstime).ToLocalTime(), ChangeTime = DateTime.Parse(((GALROVEL.FileSystem.Index.directory)content).changetime).ToLocalTime(), CreateTime = DateTime.Parse(((GALROVEL.FileSystem.Index.directory)content).creationtime).ToLocalTime() };
                            backupSolutionEntities.FileSystemEntry.AddObject(query);
                            metadataloader(query, ((GALROVEL.FileSystem.Index.directory)content).extendedattributes, backupSolutionEntities);
                            
                        }
                        else
                        {
                            // ToArray takes a snapshot before deleting, since DeleteObject removes
                            // each row from the navigation collection being walked.
                            foreach (var item in query.FileSystemEntry_FileSystemEntryMetaData.ToArray())
                            {
                                backupSolutionEntities.DeleteObject(item);
                            }

                            metadataloader(query, ((GALROVEL.FileSystem.Index.directory)content).extendedattributes, backupSolutionEntities);
                        }
                        // Passing a null tape switches the children to the parent-keyed branch
                        // below.
                        DirectoryLoader((GALROVEL.FileSystem.Index.directory)content, null, query, backupSolutionEntities);

                    }
                    else
                    {
                        // File roots use the same match as directory roots, so an existing
                        // directory record with this name matches too.
                        var query = backupSolutionEntities.FileSystemEntry.SingleOrDefault(o => o.TapeId == tape.TapeId && o.FileSystemEntryName == ((GALROVEL.FileSystem.Index.file)content).name && o.FileSystemEntry2 == null);
                        if (query == null)
                        {
                            // long.Parse throws on a null or non-numeric length, which stops the
                            // whole load.
                            query = new FileSystemEntry { FileSystemEntryName = ((GALROVEL.FileSystem.Index.file)content).name, IsDirectoryOrFile = false, Linage = "/", FileSystemEntry2 = null, Tape = tape, Size = long.Parse(((GALROVEL.FileSystem.Index.file)content).length), BackupTime = DateTime.Parse(((GALROVEL.FileSystem.Index.file)content).backuptime).ToLocalTime(), AccessTime = DateTime.Parse(((GALROVEL.FileSystem.Index.file)content).accesstime).ToLocalTime(), ChangeTime = DateTime.Parse(((GALROVEL.FileSystem.Index.file)content).changetime).ToLocalTime(), CreateTime = DateTime.Parse(((GALROVEL.FileSystem.Index.file)content).creationtime).ToLocalTime() };
                            backupSolutionEntities.FileSystemEntry.AddObject(query);
                            metadataloader(query, ((GALROVEL.FileSystem.Index.file)content).extendedattributes, backupSolutionEntities);
                        }
                        else
                        {
                            // Only a matched record marked as a file (IsDirectoryOrFile false)
                            // takes the new length; a matched directory keeps its size but still
                            // has its metadata replaced.
                            if (!query.IsDirectoryOrFile)
                                query.Size = long.Parse(((GALROVEL.FileSystem.Index.file)content).length);
                            foreach (var item in query.FileSystemEntry_FileSystemEntryMetaData.ToArray())
                            {
                                backupSolutionEntities.DeleteObject(item);
                            }

                            metadataloader(query, ((GALROVEL.FileSystem.Index.file)content).extendedattributes, backupSolutionEntities);
                        }

                    }
                }
            }
            else
            {
                // Without a tape, matches are by name and ParentId, so fileSystemEntry must be
                // non-null from here on.
                foreach (object content in directory.contents)
                {

                    if (content
                        .GetType() == typeof(GALROVEL.FileSystem.Index.directory))
                    {
                        var query = backupSolutionEntities.FileSystemEntry.SingleOrDefault(o => o.FileSystemEntryName == ((GALROVEL.FileSystem.Index.directory)content).name && o.ParentId == fileSystemEntry.FileSystemEntryId);
                        if (query == null)
                        {
                            // New children point at the parent through FileSystemEntry2, share its
                            // tape, and get no Linage.
                            query = new FileSystemEntry { FileSystemEntryName = ((GALROVEL.FileSystem.Index.directory)content).name, IsDirectoryOrFile = true, FileSystemEntry2 = fileSystemEntry, Tape = fileSystemEntry.Tape, Size = 0, BackupTime = DateTime.Parse(((GALROVEL.FileSystem.Index.directory)content).backuptime).ToLocalTime(), AccessTime = DateTime.Parse(((GALROVEL.FileSystem.Index.directory)content).accesstime).ToLocalTime(), ChangeTime = DateTime.Parse(((GALROVEL.FileSystem.Index.directory)content).changetime).ToLocalTime(), CreateTime = DateTime.Parse(((GALROVEL.FileSystem.Index.directory)content).creationtime).ToLocalTime() };
                            backupSolutionEntities.FileSystemEntry.AddObject(query);
                            metadataloader(query, ((GALROVEL.FileSystem.Index.directory)content).extendedattributes, backupSolutionEntities);
                        }
                        else
                        {
                            foreach (var item in query.FileSystemEntry_FileSystemEntryMetaData.ToArray())
                            {
                                backupSolutionEntities.DeleteObject(item);
                            }

                            metadataloader(query, ((GALROVEL.FileSystem.Index.directory)content).extendedattributes, backupSolutionEntities);
                        }
                        // Each level passes its own record down, so a path of any depth is rebuilt
                        // one parent at a time.
                        DirectoryLoader((GALROVEL.FileSystem.Index.directory)content, null, query, backupSolutionEntities);

                    }
                    else
                    {
                        var query = backupSolutionEntities.FileSystemEntry.SingleOrDefault(o => o.FileSystemEntryName == ((GALROVEL.FileSystem.Index.file)content).name && o.ParentId == fileSystemEntry.FileSystemEntryId);
                        if (query == null)
                        {
                            query = new FileSystemEntry { FileSystemEntryName = ((GALROVEL.FileSystem.Index.file)content).name, IsDirectoryOrFile = false, Tape = fileSystemEntry.Tape, FileSystemEntry2 = fileSystemEntry, Size = long.Parse(((GALROVEL.FileSystem.Index.file)content).length), BackupTime = DateTime.Parse(((GALROVEL.FileSystem.Index.file)content).backuptime).ToLocalTime(), AccessTime = DateTime.Parse(((GALROVEL.FileSystem.Index.file)content).accesstime).ToLocalTime(), ChangeTime = DateTime.Parse(((GALROVEL.FileSystem.Index.file)content).changetime).ToLocalTime(), CreateTime = DateTime.Parse(((GALROVEL.FileSystem.Index.file)content).creationtime).ToLocalTime() };
                            backupSolutionEntities.FileSystemEntry.AddObject(query);
                            metadataloader(query, ((GALROVEL.FileSystem.Index.file)content).extendedattributes, backupSolutionEntities);
                        }
                        else
                        {
                            // Same rule as for roots: only a record already marked as a file has
                            // its size refreshed.
                            if (!query.IsDirectoryOrFile)
                                query.Size = long.Parse(((GALROVEL.FileSystem.Index.file)content).length);
                            foreach (var item in query.FileSystemEntry_FileSystemEntryMetaData.ToArray())
                            {
                                backupSolutionEntities.DeleteObject(item);
                            }

                            metadataloader(query, ((GALROVEL.FileSystem.Index.file)content).extendedattributes, backupSolutionEntities);
                        }

                    }
                }
            }

        }




        /// <summary>
        /// RequestWraper derives the existence action, metadata level, pack lists and job type from
        /// the request, and a PackList carrying them and this manager is queued on the resource
        /// manager.
        /// </summary>
        private void addRunningJobRequest(RunningJobRequest runningJobRequest)
        {
            //add to resource;

            RequestWraper rw = new RequestWraper(runningJobRequest, this);

            _resourceMaqnager.AddRequest(new PackList(this, rw.RunningJobRequest, rw.ExistanceActionEnum, rw.MetaDataLevel, rw.listOfPackList) { JobType = rw.jobtype});

        }



        #region
        /// <summary>
        /// creategetsizejobforcopy
        /// </summary>
        /// <param name="item"></param>
        private RunningJobRequest createGetSizeJobForCopy(RunningJobRequest item, string path)
        {
            //create jobrequest
            FileSystemRequest fileSystemRequest = new FileSystemRequest();
            // Builds a get-size request for path, then inserts a new job and a new running request
            // between item and their former parents: each new row takes item's parent, and item is
            // then pointed at the new row. Only the new rows are saved here; the changes to item
            // and its job stay in memory for the caller to persist.
            fileSystemRequest.Item = new FileSystemRequestGetSize();
            ((FileSystemRequestGetSize)fileSystemRequest.Item).path = path;
            // The inner job is built here and added to this context, so SaveChanges inserts it and
            // assigns its FileSystemJobId.
            using (BackupSolutionEntities backupSolutionEntities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
            {
                // Completion settings, pool targets, priority and parent come from the copy job;
                // the name is "system_getsize_for " plus the request's job id, e.g.
                // "system_getsize_for 42".
                FileSystemJob fileelsysteminnerJob = new FileSystemJob()
                                                         {
                                                             Completable = item.FileSystemJob.Completable,
                                                             DeleteOnComplete = item.FileSystemJob.DeleteOnComplete,
                                                             FileSystemJobName = "system_getsize_for " + item.FileSystemJobId.ToString(),
                                                             JobCreationDate = DateTime.Now,
                                                             JobId = item.FileSystemJob.JobId,
                                                             JobTargetedAgentPoolId = item.FileSystemJob.JobTargetedAgentPoolId,
                                                             JobTargetedTapePoolId = item.FileSystemJob.JobTargetedTapePoolId,
                                                             FileSystemJobParentId = item.FileSystemJob.FileSystemJobParentId,
                                                             PriorityInJob = item.FileSystemJob.PriorityInJob
                                                         };
                using (System.IO.StringWriter writer = new StringWriter())
                {
                    // The serialized text of the get-size request becomes the new job's
                    // JobRequest.
                    FileSystemRequest.serialize(writer, fileSystemRequest);
                    fileelsysteminnerJob.JobRequest = writer.GetStringBuilder().ToString();
                    writer.Close();
                }

                // This and the later parent-id assignment copy key values from objects that have
                // just been saved here.
                backupSolutionEntities.FileSystemJob.AddObject(fileelsysteminnerJob);
                // The first save gives the new job its id, which both the running request below
                // and item's job need.
                backupSolutionEntities.SaveChanges();
                item.FileSystemJob.FileSystemJobParentId =
                    fileelsysteminnerJob.FileSystemJobId;


                // The new request starts with no agent, progress 0 and no start or end time,
                // inside item's schedule window.
                RunningJobRequest tmpRunningJobRequestContainer = new RunningJobRequest
                                                                      {
                                                                          FileSystemJobId =
                                                                              fileelsysteminnerJob.FileSystemJobId,
                                                                          AgentId = null,
                                                                          Progress = 0,
                                                                          PromptExpirationTimeSpan = null,
                                                                          RunningJobRequestParentId = item.RunningJobRequestParentId,
                                                                          ScheduledIn = (item.ScheduledIn),
                                                                          ScheduleOut = item.ScheduleOut,
                                                                          StartTime = null,
                                                                          EndTime = null


                                                                      };

                backupSolutionEntities.RunningJobRequest.AddObject(tmpRunningJobRequestContainer);
                // The second save gives the new request its id before item is pointed at it; the
                // new request is what the caller gets back.
                backupSolutionEntities.SaveChanges();
                item.RunningJobRequestParentId = tmpRunningJobRequestContainer.RunningJobRequestId;
                return tmpRunningJobRequestContainer;
            }
        }


        /// <summary>
        /// Sets the request's tape by name; Single throws if the request is gone or the name
        /// matches no tape or several.
        /// </summary>
        private void setTapeForRunningJobRequest(RunningJobRequest item, string tapename)
        {

            BackupSolutionEntities bse = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString));
            bse.DontSendNotify = true;
            using (bse)
            {
                backupServiceNotificator.registerOneTimeBroker(bse);
                var runningJobRequest = bse.RunningJobRequest.Single(o => o.RunningJobRequestId == item.RunningJobRequestId);
                runningJobRequest.TapeId = bse.Tape.Single(o => o.TapeName == tapename).TapeId;


                bse.SaveChanges();

            }
            // Sent after the using block, so a failed lookup or save leaves the notification
            // unsent.
            bse.SendNotifyNow();
        }




        /// <summary>
        /// Reports busy only when the tape has a requested place whose first segment names a known
        /// agent and that agent counts exactly one active operation on the full place; e.g. place
        /// "agentA/drive1" asks agentA for the count on "agentA/drive1", and a count of 0 or 2
        /// gives false. A missing tape, no place, an unknown agent or any exception also gives
        /// false.
        /// </summary>
        private bool checkIfTapeIsBusy(string tape, BackupSolutionEntities bse)
        {
            try
            {
                var tapeinfo =
                                bse.Tape.SingleOrDefault(o => o.TapeName == tape);

                if (tapeinfo == null || tapeinfo.TapeRequestedPlace == null)
                    return false;
                string[] tapeCurrentPlace = tapeinfo.TapeRequestedPlace.Split(new char[] { '/' });

                var agent =
                     agentManager.Agents.SingleOrDefault(o => o.metaAgent.AgentName == tapeCurrentPlace[0]);
                if (agent == null)
                    return false;
                if (1 == agent.agent.GetCountOfActiveOperation(string.Join("/", tapeCurrentPlace)))
                    return true;

                return false;

            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns false once countOfNeed resources show no active operation on "agent/resource",
        /// handing those back in notbusyresources; otherwise returns true with the idle ones found.
        /// E.g. resources d1, d2, d3 with need 2 and d1 busy: d2 and d3 fill the list and the call
        /// returns false after d3. An empty resources array returns true with an empty list.
        /// </summary>
        private bool checkTapeDriveIfBusy(string agent, string[] resources, int countOfNeed, out string[] notbusyresources)
        {
            // Counts resources found with zero active operations.
            int countOfActiveDrive = 0;
            List<string> notBusyList = new List<string>();
            foreach (var item in resources)
            {

                try
                {
                    string[] errors;
                    var agenttape = agentManager.AgentPrepration(agent, new string[] { item }, out errors);
                    // Preparation errors are turned into an exception so the catch below skips
                    // this resource without counting it.
                    if (errors.Length > 0)
                        throw new Exception();
                    if (agenttape.agent.GetCountOfActiveOperation(agent + "/" + item) == 0)
                    {
                        countOfActiveDrive++;
                        notBusyList.Add(item);

                    }
                    if (countOfActiveDrive == countOfNeed)
                    {
                        notbusyresources = notBusyList.ToArray();
                        return false;
                    }
                }
                catch (Exception)
                {


                }

            }
            notbusyresources = notBusyList.ToArray();

            return true;
        }
        /// <summary>
        /// Saves the agent on the request, then runs the pre command with the caller's item; any
        /// failure, a missing request included, fails the scenario with the exception text after
        /// "Pre Command Failed".
        /// </summary>
        private void setAgentForRunningJobRequest(RunningJobRequest item, Agent agent, JobTypes jobType)
        {
            try
            {
                using (BackupSolutionEntities bse = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
                {
                    backupServiceNotificator.registerOneTimeBroker(bse);
                    var runningJobRequest =
                        bse.RunningJobRequest.Single(o => o.RunningJobRequestId == item.RunningJobRequestId);
                    runningJobRequest.AgentId =
                        agent.AgentId;


                    bse.SaveChanges();
                }

                commandAgentManager.executePreCommand(item);
            }
            catch (Exception x)
            {
                failScenario(item.RunningJobRequestId, "Pre Command Failed" + x.ToString(), jobType, false);


            }
        }

        /// <summary>
        /// Moves a tape's requested place: the last segment of promptPath is the tape name and the
        /// rest is the place, e.g. "agentA/drive1/tape1" gives place "agentA/drive1" and tape
        /// "tape1". Any tape already at that place is cleared first; unless clear is set or the
        /// name is empty, the named tape then takes the place, so only that tape holds it. Both
        /// changes go in one save.
        /// </summary>
        private void setTapeRequestedPlace(string promptPath, bool clear)
        {

            using (BackupSolutionEntities bse = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
            {
                backupServiceNotificator.registerOneTimeBroker(bse);
                string[] promptpatharr = promptPath.Split(new char[] { '/' });
                string tapename = promptpatharr.Last();
                // Except keeps each distinct segment once and drops any equal to the last, and the
                // place is joined from what remains.
                string path = string.Join("/", promptpatharr.Except(promptpatharr.Skip(promptpatharr.Length - 1)));

                foreach (var item in bse.Tape.Where(o => o.TapeRequestedPlace == path))
                {
                    item.TapeRequestedPlace = null;
                }
                if (!clear && tapename != "")
                {
                    // Anything after the first '?' is ignored, so "tape1?x" names tape1; Single
                    // throws if no tape has that name.
                    var tapenametemp = tapename.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries)[0];
                    var tapetempinfo = bse.Tape.Single(o => o.TapeName == tapenametemp);

                    tapetempinfo.TapeRequestedPlace = path;

                }
                bse.SaveChanges();
            }
        }

        /// <summary>
        /// Marks the request started (Status 1, start time now), which postScenario relies on, then
        /// runs the pre command. The notification goes out only after the pre command returns; any
        /// failure fails the scenario instead and sends none.
        /// </summary>
        public void preScenario(long item, JobTypes jobType)
        {

            try
            {

                BackupSolutionEntities bse = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString));
                RunningJobRequest runningJobRequest = null;
                bse.DontSendNotify = true;
                using (bse)
                {
                    backupServiceNotificator.registerOneTimeBroker(bse);
                    runningJobRequest = bse.RunningJobRequest.Single(o => o.RunningJobRequestId == item);
                    runningJobRequest.Status = 1;
                    runningJobRequest.StartTime = DateTime.Now;
                    bse.SaveChanges();
                }
                commandAgentManager.executePreCommand(runningJobRequest);
                bse.SendNotifyNow();
            }
            catch (Exception x)
            {
                failScenario(item, "Pre Command Failed" + x.ToString(), jobType, false);


            }
        }
        /// <summary>
        /// Retries until the completion commits. A job that no longer exists or has no start time
        /// ends the attempts; other exceptions retry with no delay.
        /// </summary>
        public void postScenario(long RunningJobRequestId, JobTypes jobType, string result, DateTime endtime)
        {

            while (true)
            {
                try
                {

                    // Each attempt gets a new scope and context, so nothing from a failed attempt
                    // carries over; ReadCommitted limits reads to committed rows.
                    using (TransactionScope ts = new TransactionScope(TransactionScopeOption.RequiresNew, new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted }))
                    {
                        BackupSolutionEntities bse = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString));

                        using (bse)
                        {
                            // One connection for the context's life: each command on a connection of its
                            // own would not see this scope's delete before the job's last request is looked for.
                            bse.Connection.Open();
                            bse.DontSendNotify = true;
                            // Single throws InvalidOperationException when the request is gone,
                            // which ends the retries.
                            var item = bse.RunningJobRequest.Single(o => o.RunningJobRequestId == RunningJobRequestId);
                            backupServiceNotificator.registerOneTimeBroker(bse);



                            item.EndTime = endtime;
                            // Jobs marked both DeleteOnComplete and Completable keep no history:
                            // the request and the job's pending (Status 2) requests are deleted,
                            // and the job itself goes once no Status 0 or 1 request is left for
                            // it.
                            if (item.FileSystemJob.DeleteOnComplete && item.FileSystemJob.Completable)
                            {
                                var inlineJob = item.FileSystemJob;
                                bse.DeleteObject(item);
                                //delete all pending job
                                foreach (var item2 in bse.RunningJobRequest.Where(o => o.Status == 2 && o.FileSystemJobId == item.FileSystemJobId).ToList())
                                {
                                    bse.RunningJobRequest.DeleteObject(item2);
                                }
                                // Saving before the check below lets that query, sent to the
                                // store, see these deletes.
                                bse.SaveChanges();



                                // item.FileSystemJobId is still readable after DeleteObject, since
                                // the deleted entity keeps its values in memory.
                                if (!bse.RunningJobRequest.Any(o => (o.Status == 0 || o.Status == 1) && o.FileSystemJobId == item.FileSystemJobId))
                                {
                                    bse.DeleteObject(inlineJob);
                                }
                                bse.SaveChanges();
                            }
                            else
                            {


                                // Other jobs get a SuccessFulJobRequest row with the request's
                                // times, schedule and result, and the running and pending requests
                                // are deleted in the same save.
                                long tmp = 0;
                                // StartTime.Value requires that preScenario ran first; a null
                                // start time throws here, and the loop then stops.
                                SuccessFulJobRequest tmp2 = BackupService.Data.SuccessFulJobRequest.CreateSuccessFulJobRequest(tmp, item.FileSystemJobId, item.StartTime.Value, item.EndTime.Value, item.ScheduledIn);
                                tmp2.ScheduledOut = item.ScheduleOut ?? null;
                                tmp2.Result = result;
                                bse.SuccessFulJobRequest.AddObject(tmp2);
                                bse.RunningJobRequest.DeleteObject(item);

                                //delete all pending job
                                foreach (var item2 in bse.RunningJobRequest.Where(o => o.Status == 2 && o.FileSystemJobId == item.FileSystemJobId).ToList())
                                {
                                    bse.RunningJobRequest.DeleteObject(item2);
                                }
                                bse.SaveChanges();
                            }


                        }
                        // Complete only marks the scope; the commit happens when the scope is
                        // disposed, after SendNotifyNow, so a throw from SendNotifyNow rolls the
                        // attempt back and retries.
                        ts.Complete();
                        bse.SendNotifyNow();
                    }


                }
                catch (InvalidOperationException)
                {
                    break;
                }
                catch (Exception)
                {
                    continue;

                }
                // Reached only after an attempt that committed.
                break;


            }

        }
        #endregion
    }
}
