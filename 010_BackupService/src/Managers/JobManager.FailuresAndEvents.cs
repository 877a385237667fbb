/*
 * Coordinates the lifecycle of queued backup requests in the database and in the resource manager:
 * it records failed runs, creates requests for scheduled date-time jobs, updates tape details and
 * reacts to entity add, delete and change notifications. A request goes in through addDateTimeJob
 * or onEntityAdded to addRunningJobRequest, is re-queued through onEntityChanged when its
 * FileSystemJob changes, and on errors ends in failScenario. The promptWaitHandles collection is
 * shared between promptNeeded, which blocks a worker on a wait handle, and promptResult, which
 * wakes it. promptResult is reached from onEntityChanged through PromptChanged when a Prompt's
 * answer is stored. Each database operation opens its own short-lived BackupSolutionEntities
 * context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BackupService.Data;
using System.Data.Entity.Core.EntityClient;
using QueryManagerCacheAndNotification;
using BackupService.Managers;
using DataToBusinessSynthesizer;
using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;
using BackupService.Scheduling;

using System.Threading;
using System.Windows.Forms;
using System.ServiceModel;
using DataServiceNotificatorInterface;
using GALROVEL.FileSystem;
using System.Transactions;
using BackupSolutionSharedLib;
using BackupService.AgentNamespace;
using GALROVEL.ResourceManager;

namespace BackupService.Managers
{
    /// <summary>
    /// this class is a kind of shortcut for handling all tasks needed to be done for each scenario 
    /// such as, fails, cancels, and ...
    /// </summary>

    public partial class JobManager : DataChangesAwareInterface, IDisposable
    {
        /// <summary>
        /// Records a failed run and clears what it leaves behind. A request that no longer exists
        /// ends the attempts; any other exception retries the transaction after a pause. It
        /// never throws, because it is called from catch blocks on worker threads.
        /// </summary>
        public void failScenario(long runningJobRequestId, string message, JobTypes jobType,bool deleteRunningJobRequest)
        {
            // The loop ends only through the break after a committed save or the return in the
            // InvalidOperationException handler.
            while (true)
            {
                try
                {
                    // RequiresNew gives the failure record its own transaction, so it is committed
                    // or rolled back independently of any ambient transaction the calling code
                    // holds.
                    using (TransactionScope t = new TransactionScope(TransactionScopeOption.RequiresNew, new TransactionOptions() { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted }))
                    {
                        //failing occured, run fail command
                        //save failed job request
                        using (BackupSolutionEntities backupSolutionEntities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
                        {
                            // Set before any change is saved; the notification is sent explicitly
                            // with SendNotifyNow only after the transaction scope has been
                            // completed.
                            backupSolutionEntities.DontSendNotify = true;
                            using (backupSolutionEntities)
                            {
                                backupServiceNotificator.registerOneTimeBroker(backupSolutionEntities);
                                // Single throws InvalidOperationException when no row matches,
                                // which the outer handler treats as the request already being
                                // gone.
                                RunningJobRequest runningJobRequest = backupSolutionEntities.RunningJobRequest.Single(o => o.RunningJobRequestId == runningJobRequestId);
                                // The schedule window and start time are copied from the running
                                // request, so addDateTimeJob, which checks FailedJobRequest for
                                // the same ScheduledIn and ScheduledOut, will not create that
                                // window again.
                                FailedJobRequest failedJobRequest = FailedJobRequest.CreateFailedJobRequest(0, runningJobRequest.FileSystemJobId, DateTime.Now, message, runningJobRequest.ScheduledIn, 0);
                                failedJobRequest.StartTime = runningJobRequest.StartTime;
                                failedJobRequest.ScheduledOut = runningJobRequest.ScheduleOut;
                                try
                                {
                                    // An exception from the fail command is appended to the
                                    // failure reason instead of escaping, so the failure row is
                                    // still saved.
                                    commandAgentManager.executeFailCommand(runningJobRequest);
                                }
                                catch (Exception ex)
                                {
                                    failedJobRequest.FailingReason += ex.ToString();
                                }
                                backupSolutionEntities.AddToFailedJobRequest(failedJobRequest);
                                // A status of 2 is what onEntityAdded looks for when it deletes
                                // leftover requests of the same FileSystemJob before queueing a
                                // new one.
                                runningJobRequest.Status = 2;
                                foreach (var prompt in backupSolutionEntities.Prompt.Where(rq => rq.RunningJobRequestId == runningJobRequest.RunningJobRequestId))
                                {
                                    backupSolutionEntities.Prompt.DeleteObject(prompt);
                                }
                                // Deletes the job's other pending work: every Waiting request of
                                // the same FileSystemJob, plus any other request with more than
                                // one prompt. For example, with the failed request, a Waiting
                                // request and a Running request holding two prompts on the same
                                // job, the last two are removed.
                                foreach (var request in backupSolutionEntities.RunningJobRequest.Where(o => o.FileSystemJobId == runningJobRequest.FileSystemJobId && (o.Status == (int)RunningJobRequestStates.Waiting || (o.Prompt.Count() > 1 && o.RunningJobRequestId != runningJobRequest.RunningJobRequestId))))
                                {
                                    backupSolutionEntities.RunningJobRequest.DeleteObject(request);
                                }
                                // Every change made above is saved in this one call, inside the
                                // transaction scope.
                                backupSolutionEntities.SaveChanges();
                            }
                            // Without Complete the scope would roll back on dispose, and nothing
                            // above would be stored.
                            t.Complete();
                            backupSolutionEntities.SendNotifyNow();
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    // Single found no request with this id: it is gone, so there is nothing left
                    // to record and retrying can never succeed.
                    return;
                }
                catch (Exception)
                {
                    // Anything else (a busy database) is retried after a pause, so the failure is
                    // still stored and callers' catch blocks never see an exception from here.
                    Thread.Sleep(1000);
                    continue;
                }
                break;
            }
        }
        /// <summary>
        /// Walks the RunningJobRequest1 navigation depth-first and appends every descendant of
        /// root, with each level re-read through a fresh context. With root having children A and B
        /// and A having child C, the list becomes A, B, C: a node's direct children are added
        /// before any of their descendants.
        /// </summary>
        private void childTracer(List<RunningJobRequest> list, RunningJobRequest root)
        {
            using (BackupSolutionEntities backupSolutionEntities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
            {
                RunningJobRequest r = backupSolutionEntities.RunningJobRequest.Single((o) => o.RunningJobRequestId == root.RunningJobRequestId);
                list.AddRange(r.RunningJobRequest1);
                foreach (var item in r.RunningJobRequest1)
                {
                    this.childTracer(list, item);
                }
                return;
            }
        }
        /// <summary>
        /// Creates Waiting requests for each FileSystemJob of the scheduled job. A Completable
        /// FileSystemJob gets one request only if it has never had a running, successful or failed
        /// request, so it runs once in total. The others get one request for each schedule window
        /// not already present in any of those three sets. Any exception, including a missing Job,
        /// is swallowed, and the FileSystemJobs after the one that failed are then skipped.
        /// </summary>
        internal void addDateTimeJob(DateTimeJob toAdd)
        {
            try
            {
                using (BackupSolutionEntities backupSolutionEntities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
                {

                    backupServiceNotificator.registerOneTimeBroker(backupSolutionEntities);
                    Job j = backupSolutionEntities.Job.Single(o => o.JobId == toAdd.job.JobId);
                    foreach (FileSystemJob fileSystemJob in j.FileSystemJob)
                    {
                        if (fileSystemJob.Completable)
                        {
                            // All three counts must be zero, so a single past success or failure
                            // is enough to keep a completable job from being queued again.
                            if (fileSystemJob.RunningJobRequest.Count() == 0 && fileSystemJob.SuccessFulJobRequest.Count() == 0 && fileSystemJob.FailedJobRequest.Count() == 0)
                            {
                                RunningJobRequest requestToAdd = new RunningJobRequest();
                                requestToAdd.FileSystemJobId = fileSystemJob.FileSystemJobId;
                                requestToAdd.Status = (int)RunningJobRequestStates.Waiting;
                                requestToAdd.PromptExpirationTimeSpan = null;
                                requestToAdd.ScheduledIn = toAdd.scheduledin;
                                requestToAdd.ScheduleOut = toAdd.scheduledout;
                                backupSolutionEntities.RunningJobRequest.AddObject(requestToAdd);
                                // Saved before it is passed to addRunningJobRequest, so the row
                                // already exists in the database when that call runs.
                                backupSolutionEntities.SaveChanges();
                                addRunningJobRequest(requestToAdd);
                            }
                        }
                        else
                        {
                            // A window counts as taken when both ScheduledIn and ScheduledOut
                            // match. For example, a window already recorded in
                            // SuccessFulJobRequest is not queued again, but the same start with a
                            // different end is.
                            if (fileSystemJob.RunningJobRequest.Where(o => o.ScheduledIn == toAdd.scheduledin && o.ScheduleOut == toAdd.scheduledout).Count() == 0)
                            {
                                if (fileSystemJob.SuccessFulJobRequest.Where(o => o.ScheduledIn == toAdd.scheduledin && o.ScheduledOut == toAdd.scheduledout).Count() == 0)
                                {
                                    if (fileSystemJob.FailedJobRequest.Where(o => o.ScheduledIn == toAdd.scheduledin && o.ScheduledOut == toAdd.scheduledout).Count() == 0)
                                    {
                                        RunningJobRequest requestToAdd = new RunningJobRequest();
                                        requestToAdd.FileSystemJobId = fileSystemJob.FileSystemJobId;
                                        requestToAdd.Status = (int)RunningJobRequestStates.Waiting;
                                        requestToAdd.PromptExpirationTimeSpan = null;
                                        requestToAdd.ScheduledIn = toAdd.scheduledin;
                                        requestToAdd.ScheduleOut = toAdd.scheduledout;
                                        backupSolutionEntities.RunningJobRequest.AddObject(requestToAdd);
                                        backupSolutionEntities.SaveChanges();
                                        addRunningJobRequest(requestToAdd);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies capacity and remaining space from the passed tape onto the stored row with the
        /// same TapeId; Single throws if there is no such row or more than one.
        /// </summary>
        internal void setTapeParameters(Tape t)
        {
            using (BackupSolutionEntities backupSolutionEntities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
            {
                backupServiceNotificator.registerOneTimeBroker(backupSolutionEntities);
                Tape tape = backupSolutionEntities.Tape.Single(o => o.TapeId == t.TapeId);
                tape.TapeCapacity = t.TapeCapacity;
                tape.TapeRemaining = t.TapeRemaining;
                backupSolutionEntities.SaveChanges();
            }
        }
        #region RequirmentForEachManagerToBeExtrenalFromExtrenalRequest

        /// <summary>
        /// The handlers in this region with empty bodies satisfy the notification interface and
        /// take no action.
        /// </summary>
        public void onMaterializingEntity(object entity, string typeOfValue, string userUniqueIdentifier)
        {
        }
        public void onAddingEntity(object value, string typename, string userUniqueIdentifier)
        {

        }
        public void onChangingEntity(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {

        }
        public partial class MockResourceManagementUnit : IResourceManagementUnit
        {
            public int Priority { get; set; }
        }

        /// <summary>
        /// Acts only when a RunningJobRequest that is still Running is being deleted: it asks the
        /// agent that holds it to cancel the operation. The method then always ends by throwing,
        /// and the message tells whether the agent left Cancel set.
        /// </summary>
        public void onDeletingEntity(object value, string typename, string userUniqueIdentifier)
        {
            if (value is BackupService.Data.RunningJobRequest)
            {
                if (((BackupService.Data.RunningJobRequest)value).Status == (int)RunningJobRequestStates.Running)//Running
                {
                    using (BackupSolutionEntities backupSolutionEntities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
                    {
                        var runningJobRequest = backupSolutionEntities.RunningJobRequest.SingleOrDefault(o => o.RunningJobRequestId == ((RunningJobRequest)value).RunningJobRequestId);
                        StatusInfo statusInfo = new StatusInfo();
                        statusInfo.Cancel = true;
                        // The agent is found by the request's AgentId; Single throws unless
                        // exactly one registered agent matches.
                        agentManager.Agents.Single(o => o.metaAgent.AgentId == runningJobRequest.AgentId).agent.CheckOperationStatus(runningJobRequest.RunningJobRequestId, ref statusInfo);
                        if (statusInfo.Cancel)
                            throw new Exception("canceled");
                        throw new Exception("cannot be canceled");
                    }
                }
            }
        }
        /// <summary>
        /// Blocks the calling worker until a user answers the prompt, its expiry passes, or a tape
        /// barcode can be supplied directly. userState must be a boxed long prompt id, because it
        /// is cast that way here and in promptResult.
        /// </summary>
        internal PromptAnswer promptNeeded(object userState, string path)
        {
            RunningJobRequest runningJobRequest = null;

            promptUnit pu = new promptUnit();

            pu.Handle = new AutoResetEvent(false);
            // Cancel is the default result, so a wait that times out, or a request that cannot be
            // found, is answered with Cancel.
            pu.ResultValue = PromptResult.Cancel;
            pu.state = userState;
            // The unit is registered before any waiting starts, so promptResult can find it and
            // signal it.
            promptWaitHandles.Add(pu);
            using (BackupSolutionEntities backupSolutionEntities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
            {
                runningJobRequest = backupSolutionEntities.RunningJobRequest.FirstOrDefault(o => o.Prompt.Any(p => p.PromptId == ((long)userState)));
            }
            if (runningJobRequest != null)
            {
                    // Handled without a user when the path ends in an empty barcode query. For
                    // example, "lib/slot3/TAPE01?barcode=" split on '=' gives one part. Split on
                    // "?barcode=" it gives "lib/slot3/TAPE01", whose last '/' segment is "TAPE01",
                    // and that tape's barcode is appended to the path.
                    if (path.Contains("?barcode=") && path.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries).Length == 1)
                    {
                        string[] parts = path.Split(new string[] { "?barcode=" }, StringSplitOptions.RemoveEmptyEntries);
                        string tapeName = parts[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
                        using (BackupSolutionEntities backupSolutionEntities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
                        {
                            // Single throws if no tape has this name.
                            Tape tape = backupSolutionEntities.Tape.Single(o => o.TapeName == tapeName);
                            if (tape.TapeBarcode != null)
                            {
                                path += tape.TapeBarcode;
                                pu.ResultValue = PromptResult.Ok;
                            }
                            else pu.ResultValue = PromptResult.Cancel;
                        }
                    }
                    else if (runningJobRequest.PromptExpirationTimeSpan != null)
                    {
                        TimeSpan time = new TimeSpan();
                        // A stored value that TimeSpan.TryParse cannot read makes the wait fall
                        // back to an unlimited one.
                        if (TimeSpan.TryParse(runningJobRequest.PromptExpirationTimeSpan, out time))
                            pu.Handle.WaitOne(time);
                        else pu.Handle.WaitOne((int)-1);
                    }
                    else pu.Handle.WaitOne((int)-1);
            }
            else pu.ResultValue = PromptResult.Cancel;

            // Unregistered here as well, because after a timeout promptResult never ran to remove
            // the unit.
            promptWaitHandles.Remove(pu);
            PromptAnswer pa = new PromptAnswer();
            pa.PromptResult = pu.ResultValue;
            // Info carries the path, which has the barcode appended in the barcode case.
            pa.Info = path;

            using (BackupSolutionEntities backupSolutionEntities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
            {
                backupServiceNotificator.registerOneTimeBroker(backupSolutionEntities);
                // The prompt row is deleted once answered or expired; SingleOrDefault leaves the
                // method quiet if the row is already gone.
                Prompt prompt = backupSolutionEntities.Prompt.SingleOrDefault(o => o.PromptId == (long)pu.state);
                if (prompt != null)
                {
                    backupSolutionEntities.DeleteObject(prompt);
                    backupSolutionEntities.SaveChanges();
                }
            }
            return pa;
        }
        /// <summary>
        /// Wakes the worker blocked in promptNeeded for this prompt id. If no unit matches, for
        /// example after the wait already timed out, nothing happens.
        /// </summary>
        internal void promptResult(object userState, PromptResult okOrCancel, string path)
        {
            try
            {
                var pu = promptWaitHandles.FirstOrDefault(o => (long)o.state == (long)userState);
                if (pu != null)
                {
                    // The result is stored before Set, so the woken thread reads the new value and
                    // not the default Cancel.
                    pu.ResultValue = okOrCancel;
                    pu.Handle.Set();
                    promptWaitHandles.Remove(pu);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Keeps at most one tape recorded per location: any tape currently at path is cleared
        /// before tapeName is placed there. For example, moving TAPE02 into a slot held by TAPE01
        /// leaves TAPE01 with no place. If tapeName is unknown, Single throws before SaveChanges,
        /// so the clearing is not saved either.
        /// </summary>
        public void SetTapeCurrentPlace(string path, string tapeName)
        {
            using (BackupSolutionEntities backupSolutionEntities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
            {
                backupServiceNotificator.registerOneTimeBroker(backupSolutionEntities);
                foreach (Tape t in backupSolutionEntities.Tape.Where(o => o.TapeCurrentPlace == path))
                {
                    t.TapeCurrentPlace = null;
                }
                Tape tape = backupSolutionEntities.Tape.Single(o => o.TapeName == tapeName);
                tape.TapeCurrentPlace = path;
                backupSolutionEntities.SaveChanges();
            }
        }
        #endregion
        /// <summary>
        /// Turns a stored prompt answer into a wake-up for the waiting worker. The answer must move
        /// from null or false to true to count as Ok, and from null to false to count as Cancel; a
        /// prompt that was already true triggers nothing. Both cases also require the new
        /// PromptPath to be non-null.
        /// </summary>
        private void PromptChanged(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {
            if (((Prompt)oldValue).PromptAnswer == null || ((Prompt)oldValue).PromptAnswer == false)
            {
                if (((Prompt)currentValue).PromptAnswer == true)
                {
                    if (((Prompt)currentValue).PromptPath != null)
                    {
                        string path = ((Prompt)oldValue).PromptPath;
                        promptResult(((Prompt)currentValue).PromptId, PromptResult.Ok, path);
                    }
                }
                else if (((Prompt)oldValue).PromptAnswer == null && ((Prompt)currentValue).PromptAnswer == false)
                {
                    if (((Prompt)currentValue).PromptPath != null)
                    {
                        promptResult(((Prompt)currentValue).PromptId, PromptResult.Cancel, ((Prompt)oldValue).PromptPath);
                    }
                }
            }
        }







        /// <summary>
        /// For a new RunningJobRequest, first deletes the same FileSystemJob's requests with status
        /// 2, which failScenario leaves behind, and then queues the new one. An error from either
        /// step is recorded through failScenario against the new request's id.
        /// </summary>
        public void onEntityAdded(object value, string typeOfValue, string userUniqueIdentifier)
        {
            if (typeOfValue.Equals("RunningJobRequest"))
            {
                try
                {
                    using (BackupSolutionEntities backupSolutionEntities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
                    {
                        backupServiceNotificator.registerOneTimeBroker(backupSolutionEntities);
                        long fileSystemJobId = ((RunningJobRequest)value).FileSystemJobId;
                        foreach (RunningJobRequest request in backupSolutionEntities.RunningJobRequest.Where(o => o.FileSystemJobId == fileSystemJobId && o.Status == 2))
                        {
                            backupSolutionEntities.DeleteObject(request);
                        }
                        backupSolutionEntities.SaveChanges();
                    }
                    this.addRunningJobRequest((RunningJobRequest)value);
                }
                catch (Exception ex)
                {
                    failScenario(((RunningJobRequest)value).RunningJobRequestId, ex.ToString(), JobTypes.HSM_PROCESS_TYPE,false);
                }
            }
        }
        /// <summary>
        /// Withdraws a deleted request from the resource manager; exceptions are ignored, so a
        /// request that was never queued does not disturb the notification.
        /// </summary>
        public void onEntityDeleted(object value, string typeOfValue, string userUniqueIdentifier)
        {
            if (typeOfValue.Equals("RunningJobRequest"))
            {
                try
                {
                    _resourceMaqnager.RemoveRequest(new MockResourceManagementUnit((RunningJobRequest)value));
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Routes Prompt changes to PromptChanged. When a FileSystemJob changes, each of its
        /// Waiting requests is rebuilt from the current job data and queued again.
        /// </summary>
        public void onEntityChanged(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {
            if (typeOfValue.Equals("Prompt"))
            {
                this.PromptChanged(oldValue, currentValue, typeOfValue, userUniqueIdentifier);
            }
            else if (typeOfValue.Equals("FileSystemJob"))
            {
                // ToArray takes a snapshot of the Waiting requests before the loop changes the
                // resource manager's queue.
                foreach (var request in ((FileSystemJob)currentValue).RunningJobRequest.Where(request => request.Status == (int)RunningJobRequestStates.Waiting).ToArray())//Waiting
                {
                    // Only a request the resource manager reports as removed is re-added, so a
                    // request it was not holding is not queued by this handler.
                    if (_resourceMaqnager.RemoveRequest(new MockResourceManagementUnit(request)))
                    {
                        try
                        {
                            RequestWraper requestWraper = new RequestWraper(request, this);
                            // The PackList is built from the RequestWraper's values, so the
                            // re-queued request carries the job's changed settings.
                            PackList packList = new PackList(this, requestWraper.RunningJobRequest, requestWraper.ExistanceActionEnum, requestWraper.MetaDataLevel, requestWraper.listOfPackList) { JobType = requestWraper.jobtype };
                            _resourceMaqnager.AddRequest(packList);
                        }
                        catch (Exception ex)
                        {
                            // A request that cannot be rebuilt is recorded as failed instead of
                            // being left out of the queue without any record.
                            this.failScenario(request.RunningJobRequestId, ex.ToString(), JobTypes.HSM_PROCESS_TYPE,false);
                        }
                    }
                }
            }
        }
        #region IDisposable Members
        public void onEntityMaterialized(object entity, string typeOfValue, string userUniqueIdentifier)
        {
        }

        /// <summary>
        /// Releases the resource manager when there is one; nothing else is released here.
        /// </summary>
        public void Dispose()
        {
            if (_resourceMaqnager != null)
                _resourceMaqnager.Dispose();
        }
        #endregion
    }
}
