/*
 * Receives file-system agent callbacks as a WCF service and hands each one to the agent or job
 * manager. Login registers the calling agent with the agent manager. Mounted passes a mounted path
 * to the job manager. PromptNeeded records a prompt row for a running job request and then asks
 * the job manager for the answer. Failures in Login and PromptNeeded are sent back to the caller
 * as faults.
 */
using System;
using System.Data.Entity.Core.EntityClient;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using BackupService.AgentNamespace;
using BackupService.Data;
using BackupService.ExpressionFilterer;
using BackupService.Managers;
using BackupService.Properties;
using GALROVEL.FileSystem;

namespace BackupService.JobModule
{
    /// <summary>
    /// A single instance serves concurrent calls, so all callers share the fields below, which are
    /// set only in the constructor.
    /// </summary>
    [ServiceBehavior(
            ConcurrencyMode = ConcurrencyMode.Multiple,
            UseSynchronizationContext = false,
            InstanceContextMode = InstanceContextMode.Single,
            IncludeExceptionDetailInFaults = true,
            AutomaticSessionShutdown = false)]
    public class FileSystemCallBacksJobManagerImpl : IFileSystemCallBacks
    {

        #region Constrector

        readonly JobManager _jobManager;
        readonly BackupServiceNotificator _backupServiceNotificator;
        readonly AgentManager _agentManager;
        public FileSystemCallBacksJobManagerImpl(JobManager jobManager,AgentManager agentManager, BackupServiceNotificator backupServiceNotificator)
        {
            // Only the agent manager is checked for null here.
            if (agentManager == null)
                throw new ArgumentNullException("agentManager");
            _jobManager = jobManager;
            _backupServiceNotificator = backupServiceNotificator;
            _agentManager = agentManager;
        }
        #endregion

        #region IFileSystemCallBacks Members

        public void Login(string name, string serviceAddress)
        {
            try
            {
                // Passes this instance so the agent manager can link the agent to this callback
                // object.
                _agentManager.AgentPrepration(name, serviceAddress, this);
            }
            catch (Exception ex)
            {
                // The reason carries the message too: Mono's clients see only the reason.
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(ex), ex.Message);
            }
        }

        public void Mounted(string name, string path)
        {
            try
            {
                // Any exception is discarded, so the agent never receives a fault from this call.
                _jobManager.SetTapeCurrentPlace(path, name);
            }
            catch (Exception)
            {
            }
        }

        public PromptAnswer PromptNeeded(long userState, string promptMessage, string path)
        {
            try
            {
                long promptId;
                using (var entityContext = new BackupSolutionEntities(new EntityConnection(Settings.Default.connectionString)))
                {
                    // Single throws unless exactly one running request matches userState; that
                    // exception becomes a fault below.
                    var job =
                        entityContext.RunningJobRequest.Single(
                            a => a.RunningJobRequestId == userState);

                    var prompt = new Prompt
                                        {
                                            AgentIsWaiting = true,
                                            PromptAnswer = null,
                                            PromptMessage = promptMessage,
                                            RunningJobRequestId = job.RunningJobRequestId,
                                            PromptPath = path
                                        };
                    // The broker is skipped only when the path contains "?barcode=" and splitting
                    // it on '=' leaves one piece, as with "tape?barcode="; "tape?barcode=A1"
                    // splits into two pieces and still registers.
                    if (!path.Contains("?barcode=") ||
                        (path.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries).Length != 1))
                        _backupServiceNotificator.registerOneTimeBroker(entityContext);
                    entityContext.AddToPrompt(prompt);
                    entityContext.SaveChanges();
                    // PromptId is read after SaveChanges has written the row.
                    promptId = prompt.PromptId;
                }

                // The entity context is already disposed before the job manager is asked for the
                // answer.
                return
                    _jobManager.promptNeeded(promptId, path);
            }
            catch (Exception ex)
            {
                // ReSharper disable once NotResolvedInText
                var faultEx = new FaultException<ExceptionDetail>(new ExceptionDetail(ex), "");
                throw faultEx;
            }


        }

        #endregion

    }
}
