/*
 * Keeps track of the remote file-system agents that connect to the backup service and gets them
 * ready for jobs. When an agent connects, the three-argument AgentPrepration builds a service
 * client from the agent's stored record. It adds the agent to the shared Agents list, within a
 * limit read from the license, and marks the agent online in the database. Later, the overload
 * that takes resources finds that registered unit and lists the agent's top-level directories
 * through FileSystemEnumerator. It then asks the agent to create a directory for each requested
 * resource it lacks and collects the names that fail. If the agent is not registered or cannot be
 * listed, it is marked offline; when listing fails, it is also dropped from the list.
 */
using BackupService.Data;
using BackupService.Managers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HostUtilities;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using DataToBusinessSynthesizer;
using GALROVEL.Utility.Collections;
namespace BackupService.AgentNamespace
{
    /// <summary>
    /// Both preparation methods lock on this instance while reading or changing Agents, so every
    /// access to the list should take the same lock.
    /// </summary>
    public class AgentManager : QueryManagerCacheAndNotification.DataChangesAwareInterface
    {
        private const string _supportedFormat = "SupportingFormats";
        /// <summary>
        /// Metadata name searched for on FTP resources to find an optional numeric encoding value.
        /// </summary>
        private const string _ftpEncoding = "Ftp Encoding";
        private readonly DataToBusinessSynthesizer.DataToBusinessSynthesizer _dataToBusinessSynthesizer;
        private readonly BackupServiceNotificator _backupServiceNotificator;
        /// <summary>
        /// Read once at construction and compared with Agents.Count only when a new agent name
        /// registers.
        /// </summary>
        private int _maxAgentCount;
        public List<JobManagementUnit> Agents = new List<JobManagementUnit>();
        public AgentManager(DataToBusinessSynthesizer.DataToBusinessSynthesizer dataToBusinessSynthesizer, BackupServiceNotificator backupServiceNotificator)
        {
            _dataToBusinessSynthesizer = dataToBusinessSynthesizer;
            _backupServiceNotificator = backupServiceNotificator;
            // int.Parse throws if the license value is missing or not numeric, so the manager
            // cannot be built in that case.
            _maxAgentCount = int.Parse(LicenseManager.Instance.GetValue("Agents"));
        }
        /// <summary>
        /// Finds the agent's resource with this name (Single throws on zero or several matches) and
        /// sends the agent a CreateDirectory request. The file-system type in the request matches
        /// the resource type, and the stored password is decrypted first. The caller treats any
        /// exception from here as an unreachable resource.
        /// </summary>
        private void AddResourceToAgent(Agent agent, JobManagementUnit jobManagementUnit, string resourceName)
        {
            AgentResource agentResource = agent.AgentResource.Single(o =>
            o.AgentResourceName == resourceName);
            if (agentResource.ResourceType == (int)DataAccessLayer.DataResourceType.MOUNRAIND_SHARED_FOLDER)
            {
                try
                {
                    jobManagementUnit.agent.CreateDirectory(agent.AgentName, 0, new GALROVEL.FileSystem.DirectoryConfig()
                    {
                        Name = agentResource.AgentResourceName,
                        Domain = agentResource.AgentResourceAddressInProtocol,
                        FileSystemType = GALROVEL.FileSystem.FileSystemType.DOTNETFX_WALKTHROUGH_FS_SHARED,
                        Username = agentResource.AgentResourceUsername,
                        Password = DataSecurityAware.createInstance(_dataToBusinessSynthesizer).DecryptString(agentResource.AgentResourcePassword)
                    }, null);
                }
                catch (FaultException e)
                {
                    // Only the shared-folder branch turns a WCF fault into a plain Exception
                    // carrying just the message; the other branches let exceptions pass through
                    // unchanged.
                    throw new Exception(e.Message);
                }

            }
            else if (agentResource.ResourceType == (int)DataAccessLayer.DataResourceType.FTP_NETWORK)
            {
                // When this metadata is absent, the config gets a null encoding; when present, its
                // value must parse as an int or int.Parse throws.
                var encodingData = agentResource.AgentResourceMetaData.FirstOrDefault(data => data.MetadataName == _ftpEncoding);
                jobManagementUnit.agent.CreateDirectory(agent.AgentName, 0, new GALROVEL.FileSystem.DirectoryConfig()
                {
                    Name = agentResource.AgentResourceName,
                    Domain = agentResource.AgentResourceAddressInProtocol,
                    Username = agentResource.AgentResourceUsername,
                    Password = DataSecurityAware.createInstance(_dataToBusinessSynthesizer).DecryptString(agentResource.AgentResourcePassword),
                    Encoding = encodingData == null ? null : (int?)int.Parse(encodingData.MetadataValue),
                    FileSystemType = GALROVEL.FileSystem.FileSystemType.DOTNETFX_WALKTHROUGH_FS_FTP
                }, null);
                return;
            }
            else if (agentResource.ResourceType == (int)DataAccessLayer.DataResourceType.NETWORK_DRIVE)
            {
                jobManagementUnit.agent.CreateDirectory(agent.AgentName, 0, new GALROVEL.FileSystem.DirectoryConfig()
                {
                    Name = agentResource.AgentResourceName,
                    Domain = agentResource.AgentResourceAddressInProtocol,
                    FileSystemType = GALROVEL.FileSystem.FileSystemType.DOTNETFX_WALKTHROUGH_FS,
                    Username = agentResource.AgentResourceUsername,
                    Password = DataSecurityAware.createInstance(_dataToBusinessSynthesizer).DecryptString(agentResource.AgentResourcePassword)
                }, null);
            }
            else
            {
                // Reached by any resource type other than shared folder, FTP and network drive.
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Uses its own short-lived context and registers a one-time notification broker on it
        /// before any change. It saves only when the stored flag differs, so repeating the same
        /// status writes nothing.
        /// </summary>
        private void ReportAgentStatus(Agent agent, bool isOnline)
        {
            using (BackupSolutionEntities backupSolutionEntities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
            {
                _backupServiceNotificator.registerOneTimeBroker(backupSolutionEntities);
                // Single throws if no agent with this name exists in the table.
                Agent existingAgent = backupSolutionEntities.Agent.Single(o => o.AgentName == agent.AgentName);
                if (isOnline != existingAgent.IsOnline)
                {
                    existingAgent.IsOnline = isOnline;
                    backupSolutionEntities.SaveChanges();
                }
            }

        }
        /// <summary>
        /// Returns the registered unit for the agent and reports, through unreachables, which
        /// requested resources could not be created. Example: resources ["A","B"] with the agent
        /// listing only "A" means only "B" is sent to AddResourceToAgent; if that throws,
        /// unreachables is ["B"] and the unit is still returned.
        /// </summary>
        public JobManagementUnit AgentPrepration(string agentName, string[] resources, out string[] unreachables)
        {
            List<string> unreachableResources;
            JobManagementUnit current;
            string[] entries;
            using (BackupSolutionEntities entityHsm = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
            {
                unreachableResources = new List<string>();
                unreachables = unreachableResources.ToArray();
                lock (this)
                {
                    // Read under the lock because registration and the failure path below change
                    // the list.
                    current = Agents.Where(a => a.metaAgent.AgentName == agentName).FirstOrDefault();
                }
                // An agent that never registered is marked offline when the database knows it, and
                // the call then fails.
                if (current == null)
                {
                    Agent agentFromEntityFramework = entityHsm.Agent.SingleOrDefault(o => o.AgentName == agentName);
                    if (agentFromEntityFramework != null)
                    {
                        ReportAgentStatus(agentFromEntityFramework, false);
                    }
                    throw new Exception("agent is no connected");
                }
                try
                {
                    // Lists entries directly under a path named after the agent, casting each to a
                    // directory and keeping its name; an entry of another kind fails the cast and
                    // lands in the catch below.
                    entries = (from o in new EnumeratorHost<object>(new FileSystemEnumerator(current.agent, agentName))
                               select
                                   ((GALROVEL.FileSystem.Index.directory)(o)).name).ToArray();
                }
                catch (Exception)
                {
                    // Any listing failure is taken as a lost connection; removing the unit means
                    // the next connection builds a new client instead of reusing this one.
                    lock (this)
                    {
                        Agents.Remove(current);
                    }
                    ReportAgentStatus(current.metaAgent, false);
                    throw new Exception("cannot reach the agent ");
                }
                foreach (var resource in resources)
                {
                    // Uses exact, case-sensitive string equality, so a resource whose name differs
                    // from an existing entry only in case is still sent for creation.
                    if (!entries.Contains(resource))
                    {
                        try
                        {
                            // The agent record is reloaded from the context for each missing
                            // resource.
                            AddResourceToAgent(entityHsm.Agent.Single(o => o.AgentName == agentName), current, resource);

                        }
                        catch (Exception)
                        {
                            // A failure is recorded and the loop continues, so one bad resource
                            // does not stop the others.
                            unreachableResources.Add(resource);

                        }

                    }
                    
                }
                unreachables = unreachableResources.ToArray();
                return current;
            }
        }
        /// <summary>
        /// Registers a connecting agent. The lock is held across the database work, so concurrent
        /// connections are handled one at a time. A name that is already registered keeps its
        /// existing client and callback, and only its online status is refreshed.
        /// </summary>
        public void AgentPrepration(string name, string serviceAddress, GALROVEL.FileSystem.IFileSystemCallBacks fileSystemCallBacks)
        {
            lock (this)
            {
                using (BackupSolutionEntities entityHsm = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
                {
                    JobManagementUnit current = Agents.SingleOrDefault(o => o.metaAgent.AgentName == name);
                    if (current == null)
                    {
                        current = new JobManagementUnit();
                        // OperationContext.Current is set only inside a WCF operation, so this
                        // overload must be called from a service call.
                        current.sessionId = OperationContext.Current.SessionId;
                        // The limit applies only to new names: with a limit of 5 and 5 registered,
                        // a sixth name throws, while reconnecting one of the five still succeeds.
                        if (Agents.Count >= _maxAgentCount)
                        {
                            throw new Exception("Maximum number Of Agents reached");
                        }
                        // Single throws if the agent is not in the database, and the unit is then
                        // not added.
                        current.metaAgent = entityHsm.Agent.Single(o => o.AgentName == name);
                        // The client authenticates with the agent name and its decrypted host
                        // password; FileSystemServiceClientProvider builds the actual channel
                        // object.
                        current.agent = HostUtilities.ServiceClientProvider.serviceClientInitiator<GALROVEL.FileSystem.IFileSystemInterface>(
                            current.metaAgent.AgentName,
                            DataSecurityAware.createInstance(_dataToBusinessSynthesizer).DecryptString(current.metaAgent.AgentServiceHostPassword),
                            serviceAddress, new FileSystemServiceClientProvider(),
                            long.MaxValue, long.MaxValue);

                        current.agentCallback = fileSystemCallBacks;
                        Agents.Add(current);
                    }

                    // Runs for new and already registered agents alike; the database is written
                    // only if the stored flag was false.
                    ReportAgentStatus(current.metaAgent, true);
                }
            }
        }
        #region backup interface
        public void onAddingEntity(object value, string typeOfValue, string userUniqueIdentifier)
        {
            throw new NotImplementedException();
        }

        public void onDeletingEntity(object value, string typeOfValue, string userUniqueIdentifier)
        {
            throw new NotImplementedException();
        }

        public void onChangingEntity(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {
            throw new NotImplementedException();
        }

        public void onMaterializingEntity(object entity, string typeOfValue, string userUniqueIdentifier)
        {
            throw new NotImplementedException();
        }

        public void onEntityAdded(object value, string typeOfValue, string userUniqueIdentifier)
        {
            throw new NotImplementedException();
        }

        public void onEntityDeleted(object value, string typeOfValue, string userUniqueIdentifier)
        {
        }

        public void onEntityChanged(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {
            throw new NotImplementedException();
        }

        public void onEntityMaterialized(object entity, string typeOfValue, string userUniqueIdentifier)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
    /// <summary>
    /// Adapts the agent's paged enumeration call into an enumerator, so listing code can consume
    /// remote entries with LINQ.
    /// </summary>
    internal class FileSystemEnumerator : System.Collections.Generic.IEnumerator<object>
    {
        private readonly GALROVEL.FileSystem.IFileSystemInterface _fileSystemInterface;
        private readonly string _path;
        /// <summary>
        /// Null before the first MoveNext; afterwards it holds the handle from the first result and
        /// is passed back so later calls continue the same enumeration.
        /// </summary>
        private long? handle;

        public FileSystemEnumerator(GALROVEL.FileSystem.IFileSystemInterface fileSystemInterface, string path)
        {
            _fileSystemInterface = fileSystemInterface;
            _path = path;
        }

        public void Dispose()
        {

        }

        public bool MoveNext()
        {
            object firstFileIndexed;
            // Each call produces at most one item, which comes from the out parameter rather than
            // from the result holder.
            GALROVEL.FileSystem.EnumerationResultHolder result = _fileSystemInterface.EnumerateFileSystemEntries(
               true, handle, out firstFileIndexed, _path, "*", -1, SearchOption.TopDirectoryOnly, null, null, null, null, 1);
            // Only the first handle is kept; handles in later results are ignored.
            if (!handle.HasValue)
            {
                handle = result.handle;
            }
            Current = firstFileIndexed;
            // A null entry ends the enumeration, so a null item can never be produced as Current.
            if (firstFileIndexed == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public void Reset()
        {
            throw new NotImplementedException();
        }

        public object Current
        {
            get;
            private set;
        }

        object System.Collections.IEnumerator.Current
        {
            get { return Current; }
        }
    }

    /// <summary>
    /// Factory handed to serviceClientInitiator; it wraps the binding, address and behavior chosen
    /// there in a FileSystemClientBase.
    /// </summary>
    class FileSystemServiceClientProvider : IServiceClientProvider<GALROVEL.FileSystem.IFileSystemInterface>
    {
        public GALROVEL.FileSystem.IFileSystemInterface GetClient(Binding binding, EndpointAddress endpointAddress, IEndpointBehavior endpointBehavior)
        {
            return new FileSystemClientBase(binding, endpointAddress, endpointBehavior);
        }
    }
}
