/*
 * Manages backup file-system jobs stored as RunningJobRequest rows. The constructor builds a
 * resource manager that ranks queued PackList units by job priority, file-system job priority and
 * schedule time, and it subscribes to data change notifications for RunningJobRequest,
 * FileSystemJob, Prompt and AgentResource entities. Start is called after construction: it resets
 * tape placement, prepares each agent, clears SystemState rows, fails requests left in progress
 * and queues the waiting ones. findWhich maps a request's stored FileSystemJob to a JobTypes
 * value, and ProcessWatcher polls an agent for progress until a shared flag tells it to stop.
 */
using BackupService.AgentNamespace;
using BackupService.Data;
using DataToBusinessSynthesizer;
using QueryManagerCacheAndNotification;
using GALROVEL.FileSystem;
using GALROVEL.ResourceManager;
using GALROVEL.Utility;
using GALROVEL.Utility.Collections;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq;
using System.Threading;

using BackupSolutionSharedLib;
using BackupService.JobModule;
using System.Data.Entity.Core.EntityClient;
using System.Data;
using System.IO;
using System.Data.Sql;


namespace BackupService.Managers
{
    public partial class JobManager : DataChangesAwareInterface, IDisposable
    {
        /// <summary>
        /// Raised through OnFailed with a hard-or-soft flag and the exception that caused the
        /// failure.
        /// </summary>
        public event EventHandler<FailedEventArgs> Failed;
        /// <summary>
        /// Builds and raises the event only when a handler is attached. With no subscribers the
        /// event is null, and the call does nothing instead of throwing.
        /// </summary>
        public void OnFailed(bool hardOrSoft, Exception ex)
        {
            if (this.Failed != null)
                Failed(this, new FailedEventArgs { HardOrSoft = hardOrSoft, Exception = ex });
        }

        private const string _supportedFormat = "SupportingFormats";
        private const string _ftpEncoding = "Ftp Encoding";
        /// <summary>
        /// Assigned in the constructor to a callback implementation bound to this manager, the
        /// agent manager and the notificator.
        /// </summary>
        public IFileSystemCallBacks fileSystemCallBacks = null;

        private CommandAgentManager commandAgentManager;
        private List<RunningJobRequest> runningJobRequestList;
        private AgentManager agentManager;
        private BackupServiceNotificator backupServiceNotificator;
        private List<promptUnit> promptWaitHandles;
        private DataToBusinessSynthesizer.DataToBusinessSynthesizer dataToBusinessSynthesizer;
        private ResourceManager _resourceMaqnager;

        public JobManager(AgentManager agentManager, CommandAgentManager commandAgentManager, BackupServiceNotificator backupServiceNotificator,
            DataToBusinessSynthesizer.DataToBusinessSynthesizer dataToBusinessSynthesizer)
        {
            // Orders requests by three keys in turn: job priority, file-system job priority, then
            // Schedulein. The first two keys use AscOrDesc false and the last uses true. Each key
            // casts the unit to PackList, so any other unit type would throw InvalidCastException
            // when ordered.
            this._resourceMaqnager = new ResourceManager(
            new Order<IResourceManagementUnit>[]{
                new Order<IResourceManagementUnit>{AscOrDesc = false, Expression = unit=> ((PackList)unit).JobPriority},
                new Order<IResourceManagementUnit>{AscOrDesc = false, Expression = unit=> ((PackList)unit).FileSystemJobPriority},
                new Order<IResourceManagementUnit>{AscOrDesc = true, Expression =  unit=> ((PackList)unit).Schedulein}});

            fileSystemCallBacks = new FileSystemCallBacksJobManagerImpl(this, agentManager, backupServiceNotificator);
            promptWaitHandles = new List<promptUnit>();
            this.agentManager = agentManager;
            this.commandAgentManager = commandAgentManager;
            this.runningJobRequestList = new List<RunningJobRequest>();
            this.backupServiceNotificator = backupServiceNotificator;
            this.dataToBusinessSynthesizer = dataToBusinessSynthesizer;

            // onEntityAdded handles adds for both RunningJobRequest and AgentResource.
            // onEntityChanged is shared by FileSystemJob, Prompt and AgentResource, so each
            // handler has to tell the entity kinds apart. All registrations use the key
            // "JobManager".
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity(
                   "RunningJobRequest",
                   new DataToBusinessAddDelegate(onEntityAdded),
                   "JobManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity(
                "RunningJobRequest",
                new DataToBusinessDeleteDelegate(onEntityDeleted),
                "JobManager");
            // RunningJobRequest gets both a deleting and a deleted registration, each with its own
            // handler.
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity(
                "RunningJobRequest",
                new DataToBusinessDeleteDelegate(onDeletingEntity),
                "JobManager");


            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity(
                "FileSystemJob",
                new DataToBusinessChangeDelegate(onEntityChanged),
                "JobManager");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity(
                "Prompt",
                new DataToBusinessChangeDelegate(onEntityChanged),
                "JobManager");

            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity(
                "AgentResource",
                new DataToBusinessAddDelegate(onEntityAdded),
                "JobManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity(
               "AgentResource",
               new DataToBusinessDeleteDelegate(onEntityDeleted),
               "JobManager");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity(
                "AgentResource",
                new DataToBusinessChangeDelegate(onEntityChanged),
                "JobManager");
        }

 
        

        public void Start()
        {
            RunningJobRequest[] jobs = null;
            using (BackupSolutionEntities entity = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
            {
                // Every tape loses its requested and current place. After a restart no tape is
                // treated as located anywhere. The change is persisted by the SaveChanges call
                // below.
                foreach (Tape tape in entity.Tape)
                {
                    tape.TapeRequestedPlace = null;
                    tape.TapeCurrentPlace = null;
                }

                // The same array is passed in and received back for each agent, so each
                // AgentPrepration call sees the previous agent's output. The returned agent is
                // disposed at once. Exceptions are swallowed so that one unreachable agent does
                // not stop startup.
                string[] output = new string[] { };
                foreach (Agent agent in entity.Agent)
                {
                    try
                    {
                        agentManager.AgentPrepration(agent.AgentName, output, out output).agent.Dispose();
                    }
                    catch (Exception ex)
                    {

                    }
                }

                // All SystemState rows are deleted. They are saved together with the tape changes
                // in one SaveChanges.
                foreach (SystemState systemState in entity.SystemState)
                {
                    entity.DeleteObject(systemState);
                }
                entity.SaveChanges();

                // ToArray runs the query while the context is still open, so the array can still
                // be used after the using block disposes the context.
                jobs = entity.RunningJobRequest
                    .Where(o => o.Status == (int)RunningJobRequestStatusEnum.UnderProccess)
                    .ToArray<RunningJobRequest>();
            }

            // Each request still marked UnderProccess was interrupted by the shutdown, so it is
            // failed with JobTypes.ServerStarted rather than resumed.
            foreach (RunningJobRequest request in jobs)
            {
                failScenario(request.RunningJobRequestId, "this job was not completed before system shutdown please check u can retry or cancel"
                            , JobTypes.ServerStarted, false);
            }

            using (BackupSolutionEntities entities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
            {


                // The query is lazy and is enumerated inside this using block, while the context
                // is open.
                IEnumerable<RunningJobRequest> requests = entities.RunningJobRequest.Where(o => o.Status == (int)RunningJobRequestStatusEnum.Waiting);
                foreach (RunningJobRequest request in requests)
                {
                    try
                    {
                        // If wrapping the request or queuing its PackList throws, only that
                        // request is marked failed, and the loop goes on to the next waiting
                        // request.
                        RequestWraper RunningJobWraper = new RequestWraper(request, this);

                        this._resourceMaqnager.AddRequest(new PackList(this,
                            RunningJobWraper.RunningJobRequest
                            , RunningJobWraper.ExistanceActionEnum
                            , RunningJobWraper.MetaDataLevel
                            , RunningJobWraper.listOfPackList) { JobType = RunningJobWraper.jobtype });
                    }
                    catch (Exception ex)
                    {
                        failScenario(request.RunningJobRequestId, ex.ToString(), JobTypes.ServerStarted, false);
                    }
                }
            }
        }


        /// <summary>
        /// Reloads the request by id in a fresh context and deserializes its
        /// FileSystemJob.JobRequest text. It compares the exact runtime type of Item, so a subclass
        /// of a listed request type matches none of them. It throws when the row is missing, when
        /// FileSystemJob is null, or when the request type is unknown. SingleOrDefault also throws
        /// if more than one row has the id.
        /// </summary>
        internal JobTypes findWhich(RunningJobRequest runningJobRequest)
        {
            using (BackupSolutionEntities entities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
            {
                RunningJobRequest srunningJobRequest = entities.RunningJobRequest.SingleOrDefault(o => o.RunningJobRequestId == runningJobRequest.RunningJobRequestId);
                if (srunningJobRequest != null)
                {
                    if (srunningJobRequest.FileSystemJob != null)
                    {

                        FileSystemRequest fileSystemRequest = FileSystemRequest.deserialize(new StringReader(srunningJobRequest.FileSystemJob.JobRequest));
                        if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestCopy))
                            return JobTypes.Copy;
                        if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestCurrentTape))
                            return JobTypes.CurrentTape;
                        if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestDelete))
                            return JobTypes.Delete;
                        if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestFormat))
                            return JobTypes.Format;
                        if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestRawCopy))
                            return JobTypes.RawCopy;
                        if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestEnumerateFileSystemEntries))
                            return JobTypes.Enumerate;
                        if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestGetSize))
                            return JobTypes.GetSize;
                        throw new Exception("Not Supported Request");
                    }
                    else throw new Exception("there shouldnt be a RunningJobRequest with no FileSystemJob");
                }
                else throw new Exception("RunningJobRequest not exists");
            }
        }


        /// <summary>
        /// obj must expose copyEnded (a one-element bool array), jobId (a long) and agent (an
        /// IFileSystemInterface). The array element serves as a flag shared with the caller:
        /// setting it to true ends the loop. Because the flag is checked before each 5-second
        /// sleep, a flag already true means no polling at all.
        /// </summary>
        void ProcessWatcher(object obj)
        {
            bool[] copyEnded = (bool[])((dynamic)obj).copyEnded;
            long rw = (long)((dynamic)obj).jobId;
            GALROVEL.FileSystem.IFileSystemInterface jmu = (GALROVEL.FileSystem.IFileSystemInterface)((dynamic)obj).agent;
            
            while (!copyEnded[0])
            {
                Thread.Sleep(5000);
                try
                {
                    BackupSolutionEntities entity = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString));
                    using (entity)
                    {
                        // Automatic notification is turned off. A one-time broker is registered
                        // instead, and notifications are sent explicitly after the context is
                        // disposed.
                        entity.DontSendNotify = true;
                        // Single throws if the row has disappeared. The catch below swallows that
                        // error, and polling continues on the next pass.
                        RunningJobRequest runningJobRequest = entity.RunningJobRequest.Include("FileSystemJob").Single(a => a.RunningJobRequestId == rw);
                        backupServiceNotificator.registerOneTimeBroker(entity);
                        StatusInfo info = new StatusInfo();
                        jmu.CheckOperationStatus(rw, ref info);
                        // Saves only when the agent reports a progress value that differs from the
                        // stored one. For example, a reported 40 against a stored 35 writes 40,
                        // while a reported 35 or a null value writes nothing.
                        if (info.Progress.HasValue && runningJobRequest.Progress != info.Progress.Value)
                        {
                            runningJobRequest.Progress = info.Progress.Value;
                            entity.SaveChanges();
                        }
                    }
                    // Runs on every successful pass, even when nothing was saved.
                    entity.SendNotifyNow();
                }
                catch (Exception ex)
                {
                }
            }
            // Clears the flag on exit, so a caller waiting for it to turn false can tell that the
            // watcher has stopped.
            copyEnded[0] = false;
        }
    }
}
