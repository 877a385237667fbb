using System;
using System.Threading;
using BackupService.Data;
using BackupSolutionSharedLib;
using GALROVEL.FileSystem;
using QueryManagerCacheAndNotification;

namespace BackupService.Managers
{
    public partial class JobManager : DataChangesAwareInterface, IDisposable
    {
        /// <summary>
        /// What a work item of processJobRequest reads of its dispatch: the job manager
        /// (scope.jobManager), the dispatched pack list (scope.packList) and the request
        /// (runningJobRequest).
        /// </summary>
        private sealed class WorkDispatch
        {
            public Scope scope;
            public RunningJobRequest runningJobRequest;

            public WorkDispatch(JobManager jobManager, PackList packList, RunningJobRequest request)
            {
                scope = new Scope { jobManager = jobManager, packList = packList };
                runningJobRequest = request;
            }

            internal sealed class Scope
            {
                public JobManager jobManager;
                public PackList packList;
            }
        }

        /// <summary>
        /// Runs a work item on its own thread and returns once it has released the semaphore, that
        /// is once it has marked its tape and opened its ticket.
        /// </summary>
        private static ProcessResultEnum dispatchWork(ThreadStart execute, SemaphoreSlim semaphoreSlim)
        {
            new Thread(execute).Start();
            semaphoreSlim.Wait();
            semaphoreSlim.Dispose();
            return ProcessResultEnum.Success;
        }

        /// <summary>
        /// What a copy does with a file that exists: Skip takes Cancel (a free name); a client's restore
        /// writes over its stub (Append keeps the path as given); the rest take Overwrite.
        /// </summary>
        private static ActionOnExist ToActionOnExist(ExistanceActionEnum existanceAction)
        {
            if (existanceAction == ExistanceActionEnum.ForceRestoreNotOnHsm)
                return ActionOnExist.Append;
            return existanceAction == ExistanceActionEnum.Skip ? ActionOnExist.Cancel : ActionOnExist.Overwrite;
        }
    }
}
