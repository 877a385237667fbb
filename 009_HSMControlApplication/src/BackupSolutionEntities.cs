#pragma warning disable 1591

namespace HSMControlApplication
{
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    using DataToBusinessSynthesizer;
    
    /// <summary>
    /// There are no comments for BackupSolutionEntities in the schema.
    /// </summary>
    public class BackupSolutionEntities : ObjectContextAware
    {
        /// <summary>
        /// Initialize a new BackupSolutionEntities object.
        /// </summary>
        public BackupSolutionEntities(System.Data.Entity.Core.EntityClient.EntityConnection connection, IUserIdentityProvider userNameIdentityProvider) 
            : base(connection, userNameIdentityProvider, "BackupSolutionEntities")
        {
            // Proxy creation is turned off only in this constructor. The other three constructors
            // keep the framework default, so the same query can give different runtime entity
            // types depending on which constructor built the context.
            this.ContextOptions.ProxyCreationEnabled = false;
            // The command timeout is taken from the connection timeout, which is counted in
            // seconds. For example, a connection string with a 15 second timeout makes every query
            // and SaveChanges on this context give up after 15 seconds. A value of 0 means no
            // limit for both settings. This reads the connection that the base constructor has
            // just stored, so it must stay after the base call.
            this.CommandTimeout = Connection.ConnectionTimeout;
            // Every constructor turns lazy loading on. Reading a navigation property can therefore
            // run an extra query, under the command timeout above, as long as this context is
            // alive and not disposed.
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        /// <summary>
        /// Initialize a new BackupSolutionEntities object.
        /// </summary>
        public BackupSolutionEntities() 
            : base("name=BackupSolutionEntities", "BackupSolutionEntities")
        {
            // This constructor gives the named connection string "BackupSolutionEntities" and the
            // container name to the base. The command timeout and the proxy setting keep their
            // defaults here.
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        /// <summary>
        /// This constructor takes a connection string chosen by the caller. It gets no identity
        /// provider and does not change the timeout or proxy settings.
        /// </summary>
        public BackupSolutionEntities(string connectionString)
            : base(connectionString, "BackupSolutionEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        
        /// <summary>
        /// This constructor takes an existing EntityConnection but no identity provider. Unlike the
        /// first constructor, it leaves the command timeout and proxy settings unchanged.
        /// </summary>
        public BackupSolutionEntities(EntityConnection connection)
            : base(connection, "BackupSolutionEntities")
        {
            // Lazy loading is turned on here to match the other constructors, so navigation
            // properties behave the same whichever constructor is used.
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        #region ObjectSet Properties
        /// <summary>
        /// There are no comments for Agent in the schema.
        /// </summary>
        public ObjectSet<Agent> Agent
        {
            get
            {
                // Each ObjectSet is created on first access and then reused for the rest of the
                // context's life. The null check has no lock, which fits an ObjectContext that is
                // used from one thread at a time.
                if ((_Agent == null))
                {
                    // The string passed here must match the entity set name in the model container
                    // exactly. A mismatch is only found at runtime, when this property is first
                    // read. The same rule holds for every set property below.
                    _Agent = base.CreateObjectSet<Agent>("Agent");
                }
                return _Agent;
            }
        }
        private ObjectSet<Agent> _Agent;
        /// <summary>
        /// There are no comments for Agent_AgentPool in the schema.
        /// </summary>
        public ObjectSet<Agent_AgentPool> Agent_AgentPool
        {
            get
            {
                if ((_Agent_AgentPool == null))
                {
                    // Link rows between agents and agent pools form their own entity set. Adding
                    // or removing a membership means adding or deleting a row here, not changing a
                    // collection on one side.
                    _Agent_AgentPool = base.CreateObjectSet<Agent_AgentPool>("Agent_AgentPool");
                }
                return _Agent_AgentPool;
            }
        }
        private ObjectSet<Agent_AgentPool> _Agent_AgentPool;
        /// <summary>
        /// There are no comments for AgentPool in the schema.
        /// </summary>
        public ObjectSet<AgentPool> AgentPool
        {
            get
            {
                if ((_AgentPool == null))
                {
                    _AgentPool = base.CreateObjectSet<AgentPool>("AgentPool");
                }
                return _AgentPool;
            }
        }
        private ObjectSet<AgentPool> _AgentPool;
        /// <summary>
        /// There are no comments for AgentResource in the schema.
        /// </summary>
        public ObjectSet<AgentResource> AgentResource
        {
            get
            {
                if ((_AgentResource == null))
                {
                    _AgentResource = base.CreateObjectSet<AgentResource>("AgentResource");
                }
                return _AgentResource;
            }
        }
        private ObjectSet<AgentResource> _AgentResource;
        /// <summary>
        /// There are no comments for AgentResourceMetaData in the schema.
        /// </summary>
        public ObjectSet<AgentResourceMetaData> AgentResourceMetaData
        {
            get
            {
                if ((_AgentResourceMetaData == null))
                {
                    _AgentResourceMetaData = base.CreateObjectSet<AgentResourceMetaData>("AgentResourceMetaData");
                }
                return _AgentResourceMetaData;
            }
        }
        private ObjectSet<AgentResourceMetaData> _AgentResourceMetaData;
        /// <summary>
        /// There are no comments for CommandAgent in the schema.
        /// </summary>
        public ObjectSet<CommandAgent> CommandAgent
        {
            get
            {
                if ((_CommandAgent == null))
                {
                    _CommandAgent = base.CreateObjectSet<CommandAgent>("CommandAgent");
                }
                return _CommandAgent;
            }
        }
        private ObjectSet<CommandAgent> _CommandAgent;
        /// <summary>
        /// There are no comments for CommandAgentType in the schema.
        /// </summary>
        public ObjectSet<CommandAgentType> CommandAgentType
        {
            get
            {
                if ((_CommandAgentType == null))
                {
                    _CommandAgentType = base.CreateObjectSet<CommandAgentType>("CommandAgentType");
                }
                return _CommandAgentType;
            }
        }
        private ObjectSet<CommandAgentType> _CommandAgentType;
        /// <summary>
        /// There are no comments for FailedJobRequest in the schema.
        /// </summary>
        public ObjectSet<FailedJobRequest> FailedJobRequest
        {
            get
            {
                if ((_FailedJobRequest == null))
                {
                    _FailedJobRequest = base.CreateObjectSet<FailedJobRequest>("FailedJobRequest");
                }
                return _FailedJobRequest;
            }
        }
        private ObjectSet<FailedJobRequest> _FailedJobRequest;
        /// <summary>
        /// There are no comments for FileSystemEntry in the schema.
        /// </summary>
        public ObjectSet<FileSystemEntry> FileSystemEntry
        {
            get
            {
                if ((_FileSystemEntry == null))
                {
                    // The XmlSearch function import also returns entities of this type. Those
                    // results are tracked by this context just like rows queried through this set.
                    _FileSystemEntry = base.CreateObjectSet<FileSystemEntry>("FileSystemEntry");
                }
                return _FileSystemEntry;
            }
        }
        private ObjectSet<FileSystemEntry> _FileSystemEntry;
        /// <summary>
        /// There are no comments for FileSystemEntry_FileSystemEntryMetaData in the schema.
        /// </summary>
        public ObjectSet<FileSystemEntry_FileSystemEntryMetaData> FileSystemEntry_FileSystemEntryMetaData
        {
            get
            {
                if ((_FileSystemEntry_FileSystemEntryMetaData == null))
                {
                    // Metadata is attached to file entries through this link set, so each file can
                    // have several metadata records. The values themselves are kept in
                    // FileSystemEntryMetadataValue.
                    _FileSystemEntry_FileSystemEntryMetaData = base.CreateObjectSet<FileSystemEntry_FileSystemEntryMetaData>("FileSystemEntry_FileSystemEntryMetaData");
                }
                return _FileSystemEntry_FileSystemEntryMetaData;
            }
        }
        private ObjectSet<FileSystemEntry_FileSystemEntryMetaData> _FileSystemEntry_FileSystemEntryMetaData;
        /// <summary>
        /// There are no comments for FileSystemEntryMetaData in the schema.
        /// </summary>
        public ObjectSet<FileSystemEntryMetaData> FileSystemEntryMetaData
        {
            get
            {
                if ((_FileSystemEntryMetaData == null))
                {
                    _FileSystemEntryMetaData = base.CreateObjectSet<FileSystemEntryMetaData>("FileSystemEntryMetaData");
                }
                return _FileSystemEntryMetaData;
            }
        }
        private ObjectSet<FileSystemEntryMetaData> _FileSystemEntryMetaData;
        /// <summary>
        /// There are no comments for FileSystemEntryMetadataValue in the schema.
        /// </summary>
        public ObjectSet<FileSystemEntryMetadataValue> FileSystemEntryMetadataValue
        {
            get
            {
                if ((_FileSystemEntryMetadataValue == null))
                {
                    _FileSystemEntryMetadataValue = base.CreateObjectSet<FileSystemEntryMetadataValue>("FileSystemEntryMetadataValue");
                }
                return _FileSystemEntryMetadataValue;
            }
        }
        private ObjectSet<FileSystemEntryMetadataValue> _FileSystemEntryMetadataValue;
        /// <summary>
        /// There are no comments for FileSystemJob in the schema.
        /// </summary>
        public ObjectSet<FileSystemJob> FileSystemJob
        {
            get
            {
                if ((_FileSystemJob == null))
                {
                    _FileSystemJob = base.CreateObjectSet<FileSystemJob>("FileSystemJob");
                }
                return _FileSystemJob;
            }
        }
        private ObjectSet<FileSystemJob> _FileSystemJob;
        /// <summary>
        /// There are no comments for Job in the schema.
        /// </summary>
        public ObjectSet<Job> Job
        {
            get
            {
                if ((_Job == null))
                {
                    _Job = base.CreateObjectSet<Job>("Job");
                }
                return _Job;
            }
        }
        private ObjectSet<Job> _Job;
        /// <summary>
        /// There are no comments for Job_CommandAgent in the schema.
        /// </summary>
        public ObjectSet<Job_CommandAgent> Job_CommandAgent
        {
            get
            {
                if ((_Job_CommandAgent == null))
                {
                    _Job_CommandAgent = base.CreateObjectSet<Job_CommandAgent>("Job_CommandAgent");
                }
                return _Job_CommandAgent;
            }
        }
        private ObjectSet<Job_CommandAgent> _Job_CommandAgent;
        /// <summary>
        /// There are no comments for Prompt in the schema.
        /// </summary>
        public ObjectSet<Prompt> Prompt
        {
            get
            {
                if ((_Prompt == null))
                {
                    _Prompt = base.CreateObjectSet<Prompt>("Prompt");
                }
                return _Prompt;
            }
        }
        private ObjectSet<Prompt> _Prompt;
        /// <summary>
        /// There are no comments for Role in the schema.
        /// </summary>
        public ObjectSet<Role> Role
        {
            get
            {
                if ((_Role == null))
                {
                    _Role = base.CreateObjectSet<Role>("Role");
                }
                return _Role;
            }
        }
        private ObjectSet<Role> _Role;
        /// <summary>
        /// There are no comments for Role_ServiceFunction in the schema.
        /// </summary>
        public ObjectSet<Role_ServiceFunction> Role_ServiceFunction
        {
            get
            {
                if ((_Role_ServiceFunction == null))
                {
                    // Roles are mapped to service functions through this link set, and users are
                    // mapped to roles through User_Role. Checking a user's functions therefore
                    // goes through both link sets.
                    _Role_ServiceFunction = base.CreateObjectSet<Role_ServiceFunction>("Role_ServiceFunction");
                }
                return _Role_ServiceFunction;
            }
        }
        private ObjectSet<Role_ServiceFunction> _Role_ServiceFunction;
        /// <summary>
        /// There are no comments for RunningJobRequest in the schema.
        /// </summary>
        public ObjectSet<RunningJobRequest> RunningJobRequest
        {
            get
            {
                if ((_RunningJobRequest == null))
                {
                    // Job requests are split into running, failed and successful sets, each a
                    // separate entity set. Moving a request from one state to another means
                    // working with a different set, not changing a status field.
                    _RunningJobRequest = base.CreateObjectSet<RunningJobRequest>("RunningJobRequest");
                }
                return _RunningJobRequest;
            }
        }
        private ObjectSet<RunningJobRequest> _RunningJobRequest;
        /// <summary>
        /// There are no comments for ScheduleUnit in the schema.
        /// </summary>
        public ObjectSet<ScheduleUnit> ScheduleUnit
        {
            get
            {
                if ((_ScheduleUnit == null))
                {
                    _ScheduleUnit = base.CreateObjectSet<ScheduleUnit>("ScheduleUnit");
                }
                return _ScheduleUnit;
            }
        }
        private ObjectSet<ScheduleUnit> _ScheduleUnit;
        /// <summary>
        /// There are no comments for ScheduleUnitCalendar in the schema.
        /// </summary>
        public ObjectSet<ScheduleUnitCalendar> ScheduleUnitCalendar
        {
            get
            {
                if ((_ScheduleUnitCalendar == null))
                {
                    _ScheduleUnitCalendar = base.CreateObjectSet<ScheduleUnitCalendar>("ScheduleUnitCalendar");
                }
                return _ScheduleUnitCalendar;
            }
        }
        private ObjectSet<ScheduleUnitCalendar> _ScheduleUnitCalendar;
        /// <summary>
        /// There are no comments for ScheduleUnitType in the schema.
        /// </summary>
        public ObjectSet<ScheduleUnitType> ScheduleUnitType
        {
            get
            {
                if ((_ScheduleUnitType == null))
                {
                    _ScheduleUnitType = base.CreateObjectSet<ScheduleUnitType>("ScheduleUnitType");
                }
                return _ScheduleUnitType;
            }
        }
        private ObjectSet<ScheduleUnitType> _ScheduleUnitType;
        /// <summary>
        /// There are no comments for ServiceFunction in the schema.
        /// </summary>
        public ObjectSet<ServiceFunction> ServiceFunction
        {
            get
            {
                if ((_ServiceFunction == null))
                {
                    _ServiceFunction = base.CreateObjectSet<ServiceFunction>("ServiceFunction");
                }
                return _ServiceFunction;
            }
        }
        private ObjectSet<ServiceFunction> _ServiceFunction;
        /// <summary>
        /// There are no comments for SuccessFulJobRequest in the schema.
        /// </summary>
        public ObjectSet<SuccessFulJobRequest> SuccessFulJobRequest
        {
            get
            {
                if ((_SuccessFulJobRequest == null))
                {
                    // The set name keeps the capital F in the middle. Both the model and the AddTo
                    // method below use exactly this spelling.
                    _SuccessFulJobRequest = base.CreateObjectSet<SuccessFulJobRequest>("SuccessFulJobRequest");
                }
                return _SuccessFulJobRequest;
            }
        }
        private ObjectSet<SuccessFulJobRequest> _SuccessFulJobRequest;
        /// <summary>
        /// There are no comments for SystemState in the schema.
        /// </summary>
        public ObjectSet<SystemState> SystemState
        {
            get
            {
                if ((_SystemState == null))
                {
                    _SystemState = base.CreateObjectSet<SystemState>("SystemState");
                }
                return _SystemState;
            }
        }
        private ObjectSet<SystemState> _SystemState;
        /// <summary>
        /// There are no comments for Tape in the schema.
        /// </summary>
        public ObjectSet<Tape> Tape
        {
            get
            {
                if ((_Tape == null))
                {
                    _Tape = base.CreateObjectSet<Tape>("Tape");
                }
                return _Tape;
            }
        }
        private ObjectSet<Tape> _Tape;
        /// <summary>
        /// There are no comments for Tape_TapePool in the schema.
        /// </summary>
        public ObjectSet<Tape_TapePool> Tape_TapePool
        {
            get
            {
                if ((_Tape_TapePool == null))
                {
                    _Tape_TapePool = base.CreateObjectSet<Tape_TapePool>("Tape_TapePool");
                }
                return _Tape_TapePool;
            }
        }
        private ObjectSet<Tape_TapePool> _Tape_TapePool;
        /// <summary>
        /// There are no comments for TapeLib in the schema.
        /// </summary>
        public ObjectSet<TapeLib> TapeLib
        {
            get
            {
                if ((_TapeLib == null))
                {
                    _TapeLib = base.CreateObjectSet<TapeLib>("TapeLib");
                }
                return _TapeLib;
            }
        }
        private ObjectSet<TapeLib> _TapeLib;
        /// <summary>
        /// There are no comments for TapePool in the schema.
        /// </summary>
        public ObjectSet<TapePool> TapePool
        {
            get
            {
                if ((_TapePool == null))
                {
                    _TapePool = base.CreateObjectSet<TapePool>("TapePool");
                }
                return _TapePool;
            }
        }
        private ObjectSet<TapePool> _TapePool;
        /// <summary>
        /// There are no comments for User in the schema.
        /// </summary>
        public ObjectSet<User> User
        {
            get
            {
                if ((_User == null))
                {
                    _User = base.CreateObjectSet<User>("User");
                }
                return _User;
            }
        }
        private ObjectSet<User> _User;
        /// <summary>
        /// There are no comments for User_Role in the schema.
        /// </summary>
        public ObjectSet<User_Role> User_Role
        {
            get
            {
                if ((_User_Role == null))
                {
                    _User_Role = base.CreateObjectSet<User_Role>("User_Role");
                }
                return _User_Role;
            }
        }
        private ObjectSet<User_Role> _User_Role;
        /// <summary>
        /// There are no comments for Search in the schema.
        /// </summary>
        public ObjectSet<Search> Search
        {
            get
            {
                if ((_Search == null))
                {
                    _Search = base.CreateObjectSet<Search>("Search");
                }
                return _Search;
            }
        }
        private ObjectSet<Search> _Search;
        #endregion
        #region AddTo Methods
        /// <summary>
        /// Deprecated Method for adding a new object to the Agent EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAgent(Agent agent)
        {
            // AddObject only puts the entity into the Added state. Nothing is written until
            // SaveChanges is called on this context. The entity set name string must match the
            // model container, the same as for the set properties above.
            base.AddObject("Agent", agent);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Agent_AgentPool EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAgent_AgentPool(Agent_AgentPool agent_AgentPool)
        {
            // Adding a link row only records the relation. The agent and pool it points to must
            // already be tracked by this context or already exist in the store before SaveChanges.
            base.AddObject("Agent_AgentPool", agent_AgentPool);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the AgentPool EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAgentPool(AgentPool agentPool)
        {
            base.AddObject("AgentPool", agentPool);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the AgentResource EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAgentResource(AgentResource agentResource)
        {
            base.AddObject("AgentResource", agentResource);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the AgentResourceMetaData EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAgentResourceMetaData(AgentResourceMetaData agentResourceMetaData)
        {
            base.AddObject("AgentResourceMetaData", agentResourceMetaData);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the CommandAgent EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToCommandAgent(CommandAgent commandAgent)
        {
            base.AddObject("CommandAgent", commandAgent);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the CommandAgentType EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToCommandAgentType(CommandAgentType commandAgentType)
        {
            base.AddObject("CommandAgentType", commandAgentType);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the FailedJobRequest EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToFailedJobRequest(FailedJobRequest failedJobRequest)
        {
            base.AddObject("FailedJobRequest", failedJobRequest);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the FileSystemEntry EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToFileSystemEntry(FileSystemEntry fileSystemEntry)
        {
            base.AddObject("FileSystemEntry", fileSystemEntry);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the FileSystemEntry_FileSystemEntryMetaData EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToFileSystemEntry_FileSystemEntryMetaData(FileSystemEntry_FileSystemEntryMetaData fileSystemEntry_FileSystemEntryMetaData)
        {
            // As with the other link sets, the file entry and the metadata record this row points
            // to must be tracked by this context or already stored before saving.
            base.AddObject("FileSystemEntry_FileSystemEntryMetaData", fileSystemEntry_FileSystemEntryMetaData);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the FileSystemEntryMetaData EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToFileSystemEntryMetaData(FileSystemEntryMetaData fileSystemEntryMetaData)
        {
            base.AddObject("FileSystemEntryMetaData", fileSystemEntryMetaData);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the FileSystemEntryMetadataValue EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToFileSystemEntryMetadataValue(FileSystemEntryMetadataValue fileSystemEntryMetadataValue)
        {
            base.AddObject("FileSystemEntryMetadataValue", fileSystemEntryMetadataValue);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the FileSystemJob EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToFileSystemJob(FileSystemJob fileSystemJob)
        {
            base.AddObject("FileSystemJob", fileSystemJob);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Job EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToJob(Job job)
        {
            base.AddObject("Job", job);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Job_CommandAgent EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToJob_CommandAgent(Job_CommandAgent job_CommandAgent)
        {
            base.AddObject("Job_CommandAgent", job_CommandAgent);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Prompt EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToPrompt(Prompt prompt)
        {
            base.AddObject("Prompt", prompt);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Role EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToRole(Role role)
        {
            base.AddObject("Role", role);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Role_ServiceFunction EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToRole_ServiceFunction(Role_ServiceFunction role_ServiceFunction)
        {
            base.AddObject("Role_ServiceFunction", role_ServiceFunction);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the RunningJobRequest EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToRunningJobRequest(RunningJobRequest runningJobRequest)
        {
            base.AddObject("RunningJobRequest", runningJobRequest);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the ScheduleUnit EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToScheduleUnit(ScheduleUnit scheduleUnit)
        {
            base.AddObject("ScheduleUnit", scheduleUnit);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the ScheduleUnitCalendar EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToScheduleUnitCalendar(ScheduleUnitCalendar scheduleUnitCalendar)
        {
            base.AddObject("ScheduleUnitCalendar", scheduleUnitCalendar);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the ScheduleUnitType EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToScheduleUnitType(ScheduleUnitType scheduleUnitType)
        {
            base.AddObject("ScheduleUnitType", scheduleUnitType);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the ServiceFunction EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToServiceFunction(ServiceFunction serviceFunction)
        {
            base.AddObject("ServiceFunction", serviceFunction);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the SuccessFulJobRequest EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToSuccessFulJobRequest(SuccessFulJobRequest successFulJobRequest)
        {
            base.AddObject("SuccessFulJobRequest", successFulJobRequest);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the SystemState EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToSystemState(SystemState systemState)
        {
            base.AddObject("SystemState", systemState);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Tape EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToTape(Tape tape)
        {
            base.AddObject("Tape", tape);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Tape_TapePool EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToTape_TapePool(Tape_TapePool tape_TapePool)
        {
            base.AddObject("Tape_TapePool", tape_TapePool);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the TapeLib EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToTapeLib(TapeLib tapeLib)
        {
            base.AddObject("TapeLib", tapeLib);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the TapePool EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToTapePool(TapePool tapePool)
        {
            base.AddObject("TapePool", tapePool);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the User EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToUser(User user)
        {
            base.AddObject("User", user);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the User_Role EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToUser_Role(User_Role user_Role)
        {
            base.AddObject("User_Role", user_Role);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Search EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToSearch(Search search)
        {
            base.AddObject("Search", search);
        }
        #endregion
        #region Function Imports
        /// <summary>
        /// There are no comments for XmlSearch in the schema.
        /// </summary>
        public ObjectResult<FileSystemEntry> XmlSearch(string p1)
        {
            // This parameter name must match the parameter name declared for the XmlSearch
            // function import in the model. The same applies to the overload below.
            ObjectParameter p1Parameter;
            // A null search string is not passed as a null object. Without a value,
            // ObjectParameter cannot work out the parameter type.
            if ((p1 != null))
            {
                p1Parameter = new ObjectParameter("p1", p1);
            }
            else
            {
                // For a null search string, the parameter is declared with type string and left
                // without a value. The function import then still receives a typed parameter,
                // which is sent as a database null.
                p1Parameter = new ObjectParameter("p1", typeof(string));
            }
            // The result is a one-pass sequence. Enumerating it a second time throws, so callers
            // that need the rows more than once must copy them into a list first. The returned
            // entities use the context's default merge option.
            return base.ExecuteFunction<FileSystemEntry>("XmlSearch", p1Parameter);
        }
        /// <summary>
        /// There are no comments for XmlSearch in the schema.
        /// </summary>
        public ObjectResult<FileSystemEntry> XmlSearch(string p1, MergeOption mergeOption)
        {
            // This overload differs from the one above only in passing a merge option. The null
            // handling of the search string is the same.
            ObjectParameter p1Parameter;
            if ((p1 != null))
            {
                p1Parameter = new ObjectParameter("p1", p1);
            }
            else
            {
                // As above, a null search string becomes a typed string parameter without a value,
                // so the function import still receives a parameter of the right type.
                p1Parameter = new ObjectParameter("p1", typeof(string));
            }
            // The merge option decides how returned file entries are combined with entries this
            // context already tracks. For example, NoTracking returns detached objects that later
            // SaveChanges calls ignore. OverwriteChanges replaces pending edits with the stored
            // values.
            return base.ExecuteFunction<FileSystemEntry>("XmlSearch", mergeOption, p1Parameter);
        }
        #endregion
    }
}
#pragma warning restore 1591
