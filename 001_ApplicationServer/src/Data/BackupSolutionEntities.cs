/*
 * Provides the Entity Framework ObjectContext for the BackupSolutionEntities container. It opens
 * the connection, exposes one ObjectSet per entity set for queries, offers AddTo methods that
 * stage new entities for insertion, and maps the XmlSearch function import to calls that return
 * FileSystemEntry rows. Each set property is created on its first read and cached, so repeated
 * reads on one context share one ObjectSet and the entities it tracks. Every constructor switches
 * on lazy loading, so related entities reached through navigation properties are fetched on first
 * access, which needs this context still undisposed. Nothing reaches the database until
 * SaveChanges runs on the context.
 */
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.EntityClient;
using System.Xml.Serialization;

namespace ApplicationServer.Data
{
    /// <summary>
    /// Each instance tracks its own entities over its own connection. ObjectContext is IDisposable:
    /// dispose it when done, after which queries and lazy loads through it fail.
    /// </summary>
    public class BackupSolutionEntities : ObjectContext
    {
        #region Constructors
    
        /// <summary>
        /// The "name=" form looks up a connection string of that name in the application's
        /// configuration file. The second argument names the default container, so set names such
        /// as "Agent" resolve without a container prefix.
        /// </summary>
        public BackupSolutionEntities()
            : base("name=BackupSolutionEntities", "BackupSolutionEntities")
        {
    		// Set in all three constructors so the context behaves the same however it is opened.
    		// With it off, navigation properties stay unloaded until loaded explicitly.
    		this.ContextOptions.LazyLoadingEnabled = true;
    	}
        /// <summary>
        /// Takes either a full entity connection string, with its metadata, provider and provider
        /// connection string parts, or a "name=" reference to one.
        /// </summary>
        public BackupSolutionEntities(string connectionString)
            : base(connectionString, "BackupSolutionEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
    	}
        /// <summary>
        /// Works over a caller-built EntityConnection instead of building one from a string, so the
        /// connection's metadata must describe this container.
        /// </summary>
        public BackupSolutionEntities(EntityConnection connection)
            : base(connection, "BackupSolutionEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
    	}

        #endregion

        #region ObjectSet Properties
    
        /// <summary>
        /// Pattern for every set property here: the ?? returns the cached field when it is set, and
        /// otherwise calls CreateObjectSet with the entity set name, stores the result and returns
        /// it. The first read of Agent therefore allocates, and every later read on the same
        /// context returns that same object. The string must match an entity set in the container's
        /// metadata, or CreateObjectSet throws.
        /// </summary>
        public ObjectSet<Agent> Agent
        {
            get { return _Agent  ?? (_Agent = CreateObjectSet<Agent>("Agent")); }
        }
        /// <summary>
        /// Stays null until the first read of Agent; each set property has its own backing field
        /// with the same rule.
        /// </summary>
        private ObjectSet<Agent> _Agent;
    
        public ObjectSet<Agent_AgentPool> Agent_AgentPool
        {
            get { return _Agent_AgentPool  ?? (_Agent_AgentPool = CreateObjectSet<Agent_AgentPool>("Agent_AgentPool")); }
        }
        private ObjectSet<Agent_AgentPool> _Agent_AgentPool;
    
        public ObjectSet<AgentPool> AgentPool
        {
            get { return _AgentPool  ?? (_AgentPool = CreateObjectSet<AgentPool>("AgentPool")); }
        }
        private ObjectSet<AgentPool> _AgentPool;
    
        public ObjectSet<AgentResource> AgentResource
        {
            get { return _AgentResource  ?? (_AgentResource = CreateObjectSet<AgentResource>("AgentResource")); }
        }
        private ObjectSet<AgentResource> _AgentResource;
    
        public ObjectSet<AgentResourceMetaData> AgentResourceMetaData
        {
            get { return _AgentResourceMetaData  ?? (_AgentResourceMetaData = CreateObjectSet<AgentResourceMetaData>("AgentResourceMetaData")); }
        }
        private ObjectSet<AgentResourceMetaData> _AgentResourceMetaData;
    
        public ObjectSet<CommandAgent> CommandAgent
        {
            get { return _CommandAgent  ?? (_CommandAgent = CreateObjectSet<CommandAgent>("CommandAgent")); }
        }
        private ObjectSet<CommandAgent> _CommandAgent;
    
        public ObjectSet<CommandAgentType> CommandAgentType
        {
            get { return _CommandAgentType  ?? (_CommandAgentType = CreateObjectSet<CommandAgentType>("CommandAgentType")); }
        }
        private ObjectSet<CommandAgentType> _CommandAgentType;
    
        /// <summary>
        /// FailedJobRequest, RunningJobRequest and SuccessFulJobRequest are separate sets, each
        /// queried and added to on its own.
        /// </summary>
        public ObjectSet<FailedJobRequest> FailedJobRequest
        {
            get { return _FailedJobRequest  ?? (_FailedJobRequest = CreateObjectSet<FailedJobRequest>("FailedJobRequest")); }
        }
        private ObjectSet<FailedJobRequest> _FailedJobRequest;
    
        public ObjectSet<FileSystemEntry> FileSystemEntry
        {
            get { return _FileSystemEntry  ?? (_FileSystemEntry = CreateObjectSet<FileSystemEntry>("FileSystemEntry")); }
        }
        private ObjectSet<FileSystemEntry> _FileSystemEntry;
    
        public ObjectSet<FileSystemEntry_FileSystemEntryMetaData> FileSystemEntry_FileSystemEntryMetaData
        {
            get { return _FileSystemEntry_FileSystemEntryMetaData  ?? (_FileSystemEntry_FileSystemEntryMetaData = CreateObjectSet<FileSystemEntry_FileSystemEntryMetaData>("FileSystemEntry_FileSystemEntryMetaData")); }
        }
        private ObjectSet<FileSystemEntry_FileSystemEntryMetaData> _FileSystemEntry_FileSystemEntryMetaData;
    
        public ObjectSet<FileSystemEntryMetaData> FileSystemEntryMetaData
        {
            get { return _FileSystemEntryMetaData  ?? (_FileSystemEntryMetaData = CreateObjectSet<FileSystemEntryMetaData>("FileSystemEntryMetaData")); }
        }
        private ObjectSet<FileSystemEntryMetaData> _FileSystemEntryMetaData;
    
        public ObjectSet<FileSystemEntryMetadataValue> FileSystemEntryMetadataValue
        {
            get { return _FileSystemEntryMetadataValue  ?? (_FileSystemEntryMetadataValue = CreateObjectSet<FileSystemEntryMetadataValue>("FileSystemEntryMetadataValue")); }
        }
        private ObjectSet<FileSystemEntryMetadataValue> _FileSystemEntryMetadataValue;
    
        public ObjectSet<FileSystemJob> FileSystemJob
        {
            get { return _FileSystemJob  ?? (_FileSystemJob = CreateObjectSet<FileSystemJob>("FileSystemJob")); }
        }
        private ObjectSet<FileSystemJob> _FileSystemJob;
    
        public ObjectSet<Job> Job
        {
            get { return _Job  ?? (_Job = CreateObjectSet<Job>("Job")); }
        }
        private ObjectSet<Job> _Job;
    
        public ObjectSet<Job_CommandAgent> Job_CommandAgent
        {
            get { return _Job_CommandAgent  ?? (_Job_CommandAgent = CreateObjectSet<Job_CommandAgent>("Job_CommandAgent")); }
        }
        private ObjectSet<Job_CommandAgent> _Job_CommandAgent;
    
        public ObjectSet<Prompt> Prompt
        {
            get { return _Prompt  ?? (_Prompt = CreateObjectSet<Prompt>("Prompt")); }
        }
        private ObjectSet<Prompt> _Prompt;
    
        public ObjectSet<Role> Role
        {
            get { return _Role  ?? (_Role = CreateObjectSet<Role>("Role")); }
        }
        private ObjectSet<Role> _Role;
    
        public ObjectSet<Role_ServiceFunction> Role_ServiceFunction
        {
            get { return _Role_ServiceFunction  ?? (_Role_ServiceFunction = CreateObjectSet<Role_ServiceFunction>("Role_ServiceFunction")); }
        }
        private ObjectSet<Role_ServiceFunction> _Role_ServiceFunction;
    
        public ObjectSet<RunningJobRequest> RunningJobRequest
        {
            get { return _RunningJobRequest  ?? (_RunningJobRequest = CreateObjectSet<RunningJobRequest>("RunningJobRequest")); }
        }
        private ObjectSet<RunningJobRequest> _RunningJobRequest;
    
        public ObjectSet<ScheduleUnit> ScheduleUnit
        {
            get { return _ScheduleUnit  ?? (_ScheduleUnit = CreateObjectSet<ScheduleUnit>("ScheduleUnit")); }
        }
        private ObjectSet<ScheduleUnit> _ScheduleUnit;
    
        public ObjectSet<ScheduleUnitCalendar> ScheduleUnitCalendar
        {
            get { return _ScheduleUnitCalendar  ?? (_ScheduleUnitCalendar = CreateObjectSet<ScheduleUnitCalendar>("ScheduleUnitCalendar")); }
        }
        private ObjectSet<ScheduleUnitCalendar> _ScheduleUnitCalendar;
    
        public ObjectSet<ScheduleUnitType> ScheduleUnitType
        {
            get { return _ScheduleUnitType  ?? (_ScheduleUnitType = CreateObjectSet<ScheduleUnitType>("ScheduleUnitType")); }
        }
        private ObjectSet<ScheduleUnitType> _ScheduleUnitType;
    
        public ObjectSet<ServiceFunction> ServiceFunction
        {
            get { return _ServiceFunction  ?? (_ServiceFunction = CreateObjectSet<ServiceFunction>("ServiceFunction")); }
        }
        private ObjectSet<ServiceFunction> _ServiceFunction;
    
        /// <summary>
        /// The string passed to CreateObjectSet, not the property name, picks the entity set. Both
        /// are spelled SuccessFulJobRequest here, so a rename must keep the string matching the
        /// model.
        /// </summary>
        public ObjectSet<SuccessFulJobRequest> SuccessFulJobRequest
        {
            get { return _SuccessFulJobRequest  ?? (_SuccessFulJobRequest = CreateObjectSet<SuccessFulJobRequest>("SuccessFulJobRequest")); }
        }
        private ObjectSet<SuccessFulJobRequest> _SuccessFulJobRequest;
    
        public ObjectSet<SystemState> SystemState
        {
            get { return _SystemState  ?? (_SystemState = CreateObjectSet<SystemState>("SystemState")); }
        }
        private ObjectSet<SystemState> _SystemState;
    
        public ObjectSet<Tape> Tape
        {
            get { return _Tape  ?? (_Tape = CreateObjectSet<Tape>("Tape")); }
        }
        private ObjectSet<Tape> _Tape;
    
        public ObjectSet<Tape_TapePool> Tape_TapePool
        {
            get { return _Tape_TapePool  ?? (_Tape_TapePool = CreateObjectSet<Tape_TapePool>("Tape_TapePool")); }
        }
        private ObjectSet<Tape_TapePool> _Tape_TapePool;
    
        public ObjectSet<TapeLib> TapeLib
        {
            get { return _TapeLib  ?? (_TapeLib = CreateObjectSet<TapeLib>("TapeLib")); }
        }
        private ObjectSet<TapeLib> _TapeLib;
    
        public ObjectSet<TapePool> TapePool
        {
            get { return _TapePool  ?? (_TapePool = CreateObjectSet<TapePool>("TapePool")); }
        }
        private ObjectSet<TapePool> _TapePool;
    
        public ObjectSet<User> User
        {
            get { return _User  ?? (_User = CreateObjectSet<User>("User")); }
        }
        private ObjectSet<User> _User;
    
        public ObjectSet<User_Role> User_Role
        {
            get { return _User_Role  ?? (_User_Role = CreateObjectSet<User_Role>("User_Role")); }
        }
        private ObjectSet<User_Role> _User_Role;
    
        /// <summary>
        /// Search is a plain entity set. Reading it queries the Search set and has no link to the
        /// XmlSearch function import below, which returns FileSystemEntry rows.
        /// </summary>
        public ObjectSet<Search> Search
        {
            get { return _Search  ?? (_Search = CreateObjectSet<Search>("Search")); }
        }
        private ObjectSet<Search> _Search;

        #endregion
        #region AddTo Methods
    
        /// <summary>
        /// Each AddTo method calls AddObject with its entity set name, which puts the object in the
        /// Added state, along with related new objects reachable from it. The row is inserted only
        /// when SaveChanges runs. It does the same as calling AddObject on the matching set
        /// property.
        /// </summary>
        public void AddToAgent(Agent agent)
        {
            base.AddObject("Agent", agent);
        }
    
        public void AddToAgent_AgentPool(Agent_AgentPool agent_AgentPool)
        {
            base.AddObject("Agent_AgentPool", agent_AgentPool);
        }
    
        public void AddToAgentPool(AgentPool agentPool)
        {
            base.AddObject("AgentPool", agentPool);
        }
    
        public void AddToAgentResource(AgentResource agentResource)
        {
            base.AddObject("AgentResource", agentResource);
        }
    
        public void AddToAgentResourceMetaData(AgentResourceMetaData agentResourceMetaData)
        {
            base.AddObject("AgentResourceMetaData", agentResourceMetaData);
        }
    
        public void AddToCommandAgent(CommandAgent commandAgent)
        {
            base.AddObject("CommandAgent", commandAgent);
        }
    
        public void AddToCommandAgentType(CommandAgentType commandAgentType)
        {
            base.AddObject("CommandAgentType", commandAgentType);
        }
    
        /// <summary>
        /// The set name string must match the entity's own set. Passing an object to the wrong
        /// AddTo method fails in AddObject, because the type does not belong to that set.
        /// </summary>
        public void AddToFailedJobRequest(FailedJobRequest failedJobRequest)
        {
            base.AddObject("FailedJobRequest", failedJobRequest);
        }
    
        public void AddToFileSystemEntry(FileSystemEntry fileSystemEntry)
        {
            base.AddObject("FileSystemEntry", fileSystemEntry);
        }
    
        public void AddToFileSystemEntry_FileSystemEntryMetaData(FileSystemEntry_FileSystemEntryMetaData fileSystemEntry_FileSystemEntryMetaData)
        {
            base.AddObject("FileSystemEntry_FileSystemEntryMetaData", fileSystemEntry_FileSystemEntryMetaData);
        }
    
        public void AddToFileSystemEntryMetaData(FileSystemEntryMetaData fileSystemEntryMetaData)
        {
            base.AddObject("FileSystemEntryMetaData", fileSystemEntryMetaData);
        }
    
        public void AddToFileSystemEntryMetadataValue(FileSystemEntryMetadataValue fileSystemEntryMetadataValue)
        {
            base.AddObject("FileSystemEntryMetadataValue", fileSystemEntryMetadataValue);
        }
    
        public void AddToFileSystemJob(FileSystemJob fileSystemJob)
        {
            base.AddObject("FileSystemJob", fileSystemJob);
        }
    
        public void AddToJob(Job job)
        {
            base.AddObject("Job", job);
        }
    
        public void AddToJob_CommandAgent(Job_CommandAgent job_CommandAgent)
        {
            base.AddObject("Job_CommandAgent", job_CommandAgent);
        }
    
        public void AddToPrompt(Prompt prompt)
        {
            base.AddObject("Prompt", prompt);
        }
    
        public void AddToRole(Role role)
        {
            base.AddObject("Role", role);
        }
    
        public void AddToRole_ServiceFunction(Role_ServiceFunction role_ServiceFunction)
        {
            base.AddObject("Role_ServiceFunction", role_ServiceFunction);
        }
    
        public void AddToRunningJobRequest(RunningJobRequest runningJobRequest)
        {
            base.AddObject("RunningJobRequest", runningJobRequest);
        }
    
        public void AddToScheduleUnit(ScheduleUnit scheduleUnit)
        {
            base.AddObject("ScheduleUnit", scheduleUnit);
        }
    
        public void AddToScheduleUnitCalendar(ScheduleUnitCalendar scheduleUnitCalendar)
        {
            base.AddObject("ScheduleUnitCalendar", scheduleUnitCalendar);
        }
    
        public void AddToScheduleUnitType(ScheduleUnitType scheduleUnitType)
        {
            base.AddObject("ScheduleUnitType", scheduleUnitType);
        }
    
        public void AddToServiceFunction(ServiceFunction serviceFunction)
        {
            base.AddObject("ServiceFunction", serviceFunction);
        }
    
        /// <summary>
        /// Writes no job request rows by itself; like every AddTo method, it only stages the object
        /// in this context.
        /// </summary>
        public void AddToSuccessFulJobRequest(SuccessFulJobRequest successFulJobRequest)
        {
            base.AddObject("SuccessFulJobRequest", successFulJobRequest);
        }
    
        public void AddToSystemState(SystemState systemState)
        {
            base.AddObject("SystemState", systemState);
        }
    
        public void AddToTape(Tape tape)
        {
            base.AddObject("Tape", tape);
        }
    
        public void AddToTape_TapePool(Tape_TapePool tape_TapePool)
        {
            base.AddObject("Tape_TapePool", tape_TapePool);
        }
    
        public void AddToTapeLib(TapeLib tapeLib)
        {
            base.AddObject("TapeLib", tapeLib);
        }
    
        public void AddToTapePool(TapePool tapePool)
        {
            base.AddObject("TapePool", tapePool);
        }
    
        public void AddToUser(User user)
        {
            base.AddObject("User", user);
        }
    
        public void AddToUser_Role(User_Role user_Role)
        {
            base.AddObject("User_Role", user_Role);
        }
    
        /// <summary>
        /// Last of the AddTo methods; Search objects are staged the same way as every other entity.
        /// </summary>
        public void AddToSearch(Search search)
        {
            base.AddObject("Search", search);
        }

        #endregion
        #region Function Imports
        /// <summary>
        /// Runs the XmlSearch function import from the container's mapping with one string argument
        /// p1. Its rows are built as FileSystemEntry entities, which the context tracks under the
        /// default AppendOnly merge option.
        /// </summary>
        public ObjectResult<FileSystemEntry> XmlSearch(string p1)
        {
            ObjectParameter p1Parameter;
            // A null value cannot carry its type, so a null p1 becomes a parameter built from
            // typeof(string) with no value, which sends a database NULL. A non-null p1 is passed
            // as given.
            if (p1 != null)
                p1Parameter = new ObjectParameter("p1", p1);
            else
                p1Parameter = new ObjectParameter("p1", typeof(string));
    
            // The returned ObjectResult can be enumerated only once. Callers that need the rows
            // twice should copy them first, for example with ToList.
            return base.ExecuteFunction<FileSystemEntry>("XmlSearch", p1Parameter);
        }
    
        /// <summary>
        /// Same call with an explicit MergeOption. For example, NoTracking returns FileSystemEntry
        /// objects the context does not track, while OverwriteChanges replaces the values of
        /// already-tracked entries with the database values.
        /// </summary>
        public ObjectResult<FileSystemEntry> XmlSearch(string p1, MergeOption mergeOption)
        {
            ObjectParameter p1Parameter;
            if (p1 != null)
                p1Parameter = new ObjectParameter("p1", p1);
            else
                p1Parameter = new ObjectParameter("p1", typeof(string));
    
            // Only the merge option differs from the one-argument overload. The p1 handling above
            // is written the same way in both, so a change to how p1 is passed must be made in
            // each.
            return base.ExecuteFunction<FileSystemEntry>("XmlSearch", mergeOption, p1Parameter);
        }

        #endregion
    }
}
