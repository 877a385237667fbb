namespace BackupService.Data
{
    using System;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    using DataToBusinessSynthesizer;
    
    
    /// <summary>
    /// Entity Framework object context with one ObjectSet per table. The authorization filterer
    /// rewrites reads of these properties only when the receiver's static type is exactly this
    /// class.
    /// </summary>
    public class BackupSolutionEntities : ObjectContextAware
    {
        #region Constructors
    
        /// <summary>
        /// Every constructor passes "BackupSolutionEntities" as the default container name, so set
        /// names such as "Tape" resolve against that container.
        /// </summary>
        public BackupSolutionEntities(EntityConnection connection, IUserIdentityProvider userNameIdentityProvider) :
                base(connection, userNameIdentityProvider, "BackupSolutionEntities")
        {
            // Navigation properties load on first access, and each such access issues its own
            // query through this context.
            this.ContextOptions.LazyLoadingEnabled = true;
            // With proxy creation off, materialized entities are instances of the declared classes
            // rather than generated subclasses.
            this.ContextOptions.ProxyCreationEnabled = false;
            // Commands get the same limit in seconds as opening the connection does. For example,
            // a connection timeout of 30 gives every command 30 seconds.
            this.CommandTimeout = this.Connection.ConnectionTimeout;
        }
        /// <summary>
        /// Same setup as the constructor above, without an identity provider.
        /// </summary>
        public BackupSolutionEntities(EntityConnection connection) :
            base(connection, "BackupSolutionEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
            this.ContextOptions.ProxyCreationEnabled = false;
            this.CommandTimeout = this.Connection.ConnectionTimeout;
        }

        /// <summary>
        /// "name=BackupSolutionEntities" makes Entity Framework read the connection string of that
        /// name from the application configuration, and a missing entry throws. Only lazy loading
        /// is set here, so proxy creation and the command timeout keep their defaults, unlike in
        /// the EntityConnection constructors.
        /// </summary>
        public BackupSolutionEntities() :
            base("name=BackupSolutionEntities","BackupSolutionEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// Takes a full entity connection string. As with the parameterless constructor, proxy
        /// creation and the command timeout keep their defaults.
        /// </summary>
        public BackupSolutionEntities(string connectionString) : 
                base(connectionString, "BackupSolutionEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }


        #endregion
        #region ObjectSet Properties
    
        /// <summary>
        /// Each set is created on first read and then reused for the life of the context. The
        /// string must name an entity set in the model, or CreateObjectSet throws on that first
        /// read. The cache has no locking, like the context itself, so a context should be used
        /// from one thread at a time.
        /// </summary>
        public ObjectSet<Agent> Agent
        {
            get { return _Agent  ?? (_Agent = base.CreateObjectSet<Agent>("Agent")); }
        }
        private ObjectSet<Agent> _Agent;

        public ObjectSet<Agent_AgentPool> Agent_AgentPool
        {
            get { return _Agent_AgentPool  ?? (_Agent_AgentPool = base.CreateObjectSet<Agent_AgentPool>("Agent_AgentPool")); }
        }
        private ObjectSet<Agent_AgentPool> _Agent_AgentPool;

        public ObjectSet<AgentPool> AgentPool
        {
            get { return _AgentPool  ?? (_AgentPool = base.CreateObjectSet<AgentPool>("AgentPool")); }
        }
        private ObjectSet<AgentPool> _AgentPool;

        public ObjectSet<AgentResource> AgentResource
        {
            get { return _AgentResource  ?? (_AgentResource = base.CreateObjectSet<AgentResource>("AgentResource")); }
        }
        private ObjectSet<AgentResource> _AgentResource;

        public ObjectSet<AgentResourceMetaData> AgentResourceMetaData
        {
            get { return _AgentResourceMetaData  ?? (_AgentResourceMetaData = base.CreateObjectSet<AgentResourceMetaData>("AgentResourceMetaData")); }
        }
        private ObjectSet<AgentResourceMetaData> _AgentResourceMetaData;

        public ObjectSet<CommandAgent> CommandAgent
        {
            get { return _CommandAgent  ?? (_CommandAgent = base.CreateObjectSet<CommandAgent>("CommandAgent")); }
        }
        private ObjectSet<CommandAgent> _CommandAgent;

        public ObjectSet<CommandAgentType> CommandAgentType
        {
            get { return _CommandAgentType  ?? (_CommandAgentType = base.CreateObjectSet<CommandAgentType>("CommandAgentType")); }
        }
        private ObjectSet<CommandAgentType> _CommandAgentType;

        public ObjectSet<FailedJobRequest> FailedJobRequest
        {
            get { return _FailedJobRequest  ?? (_FailedJobRequest = base.CreateObjectSet<FailedJobRequest>("FailedJobRequest")); }
        }
        private ObjectSet<FailedJobRequest> _FailedJobRequest;

        public ObjectSet<FileSystemEntry> FileSystemEntry
        {
            get { return _FileSystemEntry  ?? (_FileSystemEntry = base.CreateObjectSet<FileSystemEntry>("FileSystemEntry")); }
        }
        private ObjectSet<FileSystemEntry> _FileSystemEntry;

        public ObjectSet<FileSystemEntry_FileSystemEntryMetaData> FileSystemEntry_FileSystemEntryMetaData
        {
            get { return _FileSystemEntry_FileSystemEntryMetaData  ?? (_FileSystemEntry_FileSystemEntryMetaData = base.CreateObjectSet<FileSystemEntry_FileSystemEntryMetaData>("FileSystemEntry_FileSystemEntryMetaData")); }
        }
        private ObjectSet<FileSystemEntry_FileSystemEntryMetaData> _FileSystemEntry_FileSystemEntryMetaData;

        public ObjectSet<FileSystemEntryMetaData> FileSystemEntryMetaData
        {
            get { return _FileSystemEntryMetaData  ?? (_FileSystemEntryMetaData = base.CreateObjectSet<FileSystemEntryMetaData>("FileSystemEntryMetaData")); }
        }
        private ObjectSet<FileSystemEntryMetaData> _FileSystemEntryMetaData;

        public ObjectSet<FileSystemEntryMetadataValue> FileSystemEntryMetadataValue
        {
            get { return _FileSystemEntryMetadataValue  ?? (_FileSystemEntryMetadataValue = base.CreateObjectSet<FileSystemEntryMetadataValue>("FileSystemEntryMetadataValue")); }
        }
        private ObjectSet<FileSystemEntryMetadataValue> _FileSystemEntryMetadataValue;

        public ObjectSet<FileSystemJob> FileSystemJob
        {
            get { return _FileSystemJob  ?? (_FileSystemJob = base.CreateObjectSet<FileSystemJob>("FileSystemJob")); }
        }
        private ObjectSet<FileSystemJob> _FileSystemJob;

        public ObjectSet<Job> Job
        {
            get { return _Job  ?? (_Job = base.CreateObjectSet<Job>("Job")); }
        }
        private ObjectSet<Job> _Job;

        public ObjectSet<Job_CommandAgent> Job_CommandAgent
        {
            get { return _Job_CommandAgent  ?? (_Job_CommandAgent = base.CreateObjectSet<Job_CommandAgent>("Job_CommandAgent")); }
        }
        private ObjectSet<Job_CommandAgent> _Job_CommandAgent;

        public ObjectSet<Prompt> Prompt
        {
            get { return _Prompt  ?? (_Prompt = base.CreateObjectSet<Prompt>("Prompt")); }
        }
        private ObjectSet<Prompt> _Prompt;

        public ObjectSet<Role> Role
        {
            get { return _Role  ?? (_Role = base.CreateObjectSet<Role>("Role")); }
        }
        private ObjectSet<Role> _Role;

        public ObjectSet<Role_ServiceFunction> Role_ServiceFunction
        {
            get { return _Role_ServiceFunction  ?? (_Role_ServiceFunction = base.CreateObjectSet<Role_ServiceFunction>("Role_ServiceFunction")); }
        }
        private ObjectSet<Role_ServiceFunction> _Role_ServiceFunction;

        public ObjectSet<RunningJobRequest> RunningJobRequest
        {
            get { return _RunningJobRequest  ?? (_RunningJobRequest = base.CreateObjectSet<RunningJobRequest>("RunningJobRequest")); }
        }
        private ObjectSet<RunningJobRequest> _RunningJobRequest;

        public ObjectSet<ScheduleUnit> ScheduleUnit
        {
            get { return _ScheduleUnit  ?? (_ScheduleUnit = base.CreateObjectSet<ScheduleUnit>("ScheduleUnit")); }
        }
        private ObjectSet<ScheduleUnit> _ScheduleUnit;

        public ObjectSet<ScheduleUnitCalendar> ScheduleUnitCalendar
        {
            get { return _ScheduleUnitCalendar  ?? (_ScheduleUnitCalendar = base.CreateObjectSet<ScheduleUnitCalendar>("ScheduleUnitCalendar")); }
        }
        private ObjectSet<ScheduleUnitCalendar> _ScheduleUnitCalendar;

        public ObjectSet<ScheduleUnitType> ScheduleUnitType
        {
            get { return _ScheduleUnitType  ?? (_ScheduleUnitType = base.CreateObjectSet<ScheduleUnitType>("ScheduleUnitType")); }
        }
        private ObjectSet<ScheduleUnitType> _ScheduleUnitType;

        public ObjectSet<ServiceFunction> ServiceFunction
        {
            get { return _ServiceFunction  ?? (_ServiceFunction = base.CreateObjectSet<ServiceFunction>("ServiceFunction")); }
        }
        private ObjectSet<ServiceFunction> _ServiceFunction;

        public ObjectSet<SuccessFulJobRequest> SuccessFulJobRequest
        {
            get { return _SuccessFulJobRequest  ?? (_SuccessFulJobRequest = base.CreateObjectSet<SuccessFulJobRequest>("SuccessFulJobRequest")); }
        }
        private ObjectSet<SuccessFulJobRequest> _SuccessFulJobRequest;

        public ObjectSet<SystemState> SystemState
        {
            get { return _SystemState  ?? (_SystemState = base.CreateObjectSet<SystemState>("SystemState")); }
        }
        private ObjectSet<SystemState> _SystemState;

        public ObjectSet<Tape> Tape
        {
            get { return _Tape  ?? (_Tape = base.CreateObjectSet<Tape>("Tape")); }
        }
        private ObjectSet<Tape> _Tape;

        public ObjectSet<Tape_TapePool> Tape_TapePool
        {
            get { return _Tape_TapePool  ?? (_Tape_TapePool = base.CreateObjectSet<Tape_TapePool>("Tape_TapePool")); }
        }
        private ObjectSet<Tape_TapePool> _Tape_TapePool;

        public ObjectSet<TapeLib> TapeLib
        {
            get { return _TapeLib  ?? (_TapeLib = base.CreateObjectSet<TapeLib>("TapeLib")); }
        }
        private ObjectSet<TapeLib> _TapeLib;

        public ObjectSet<TapePool> TapePool
        {
            get { return _TapePool  ?? (_TapePool = base.CreateObjectSet<TapePool>("TapePool")); }
        }
        private ObjectSet<TapePool> _TapePool;

        public ObjectSet<User> User
        {
            get { return _User  ?? (_User = base.CreateObjectSet<User>("User")); }
        }
        private ObjectSet<User> _User;

        public ObjectSet<User_Role> User_Role
        {
            get { return _User_Role  ?? (_User_Role = base.CreateObjectSet<User_Role>("User_Role")); }
        }
        private ObjectSet<User_Role> _User_Role;

        public ObjectSet<Search> Search
        {
            get { return _Search ?? (_Search = base.CreateObjectSet<Search>("Search")); }
        }
        private ObjectSet<Search> _Search;

        #endregion
        #region AddTo Methods
        /// <summary>
        /// Deprecated Method for adding a new object to the Agent EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAgent(Agent agent)
        {
            // AddObject only marks the entity as Added in this context, and nothing is written
            // until SaveChanges. The set name must match the model exactly. Adding an object that
            // another context already tracks throws.
            base.AddObject("Agent", agent);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the Agent_AgentPool EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAgent_AgentPool(Agent_AgentPool agent_AgentPool)
        {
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
        /// Runs the "AuthorizationCheck" function import and returns its rows as ComplexType1. The
        /// parameter names must match those of the import in the model. The result is read as it is
        /// enumerated and can be enumerated only once.
        /// </summary>
        public ObjectResult<ComplexType1> AuthorizationCheck(string serviceFunction, Nullable<long> userUniqueIdentifier, string action)
        {
            ObjectParameter serviceFunctionParameter;
            // A null argument still produces a parameter, declared only by its type, so the
            // function receives a database null instead of losing the parameter.
            if (serviceFunction != null)
            {
                serviceFunctionParameter = new ObjectParameter("serviceFunction", serviceFunction);
            }
            else
            {
                serviceFunctionParameter = new ObjectParameter("serviceFunction", typeof(string));
            }
            ObjectParameter userUniqueIdentifierParameter;
            // For example, a null userUniqueIdentifier becomes a long-typed parameter with no
            // value, and 42 becomes a parameter holding 42.
            if (userUniqueIdentifier.HasValue)
            {
                userUniqueIdentifierParameter = new ObjectParameter("userUniqueIdentifier", userUniqueIdentifier);
            }
            else
            {
                userUniqueIdentifierParameter = new ObjectParameter("userUniqueIdentifier", typeof(long));
            }
            ObjectParameter actionParameter;
            // Same null rule as for serviceFunction.
            if (action != null)
            {
                actionParameter = new ObjectParameter("action", action);
            }
            else
            {
                actionParameter = new ObjectParameter("action", typeof(string));
            }
            return base.ExecuteFunction<ComplexType1>("AuthorizationCheck", serviceFunctionParameter, userUniqueIdentifierParameter, actionParameter);
        }
    
        /// <summary>
        /// Runs the "XmlSearch" function import with one string argument and materializes its rows
        /// as FileSystemEntry entities that this context tracks.
        /// </summary>
        public ObjectResult<FileSystemEntry> XmlSearch(string p1)
        {
            ObjectParameter p1Parameter;
            // A null p1 is sent as a string-typed parameter with no value, following the same rule
            // as AuthorizationCheck.
            if (p1 != null)
            {
                p1Parameter = new ObjectParameter("p1", p1);
            }
            else
            {
                p1Parameter = new ObjectParameter("p1", typeof(string));
            }
            // Without a merge option AppendOnly applies, so rows whose entities are already
            // tracked keep the values held in memory rather than the returned ones.
            return base.ExecuteFunction<FileSystemEntry>("XmlSearch", p1Parameter);
        }
    
        /// <summary>
        /// Lets the caller choose how returned rows merge with tracked entities. NoTracking returns
        /// detached entities that SaveChanges ignores, and OverwriteChanges replaces in-memory
        /// values with the returned ones.
        /// </summary>
        public ObjectResult<FileSystemEntry> XmlSearch(string p1, MergeOption mergeOption)
        {
            ObjectParameter p1Parameter;
            if (p1 != null)
            {
                p1Parameter = new ObjectParameter("p1", p1);
            }
            else
            {
                p1Parameter = new ObjectParameter("p1", typeof(string));
            }
            return base.ExecuteFunction<FileSystemEntry>("XmlSearch", mergeOption, p1Parameter);
        }
        #endregion
    }
    

}
