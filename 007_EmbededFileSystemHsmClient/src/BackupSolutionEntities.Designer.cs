using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using DataToBusinessSynthesizer;
using QueryManagerCacheAndNotification;

namespace EmbededFileSystemHsmClient {
    #region Contexts
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public class BackupSolutionEntities : ObjectContextAware {
        #region Private Fields

        private ObjectSet<Agent> _Agent;
        private ObjectSet<Agent_AgentPool> _Agent_AgentPool;
        private ObjectSet<AgentPool> _AgentPool;
        private ObjectSet<AgentResource> _AgentResource;
        private ObjectSet<AgentResourceMetaData> _AgentResourceMetaData;
        private ObjectSet<CommandAgent> _CommandAgent;
        private ObjectSet<CommandAgentType> _CommandAgentType;
        private ObjectSet<FailedJobRequest> _FailedJobRequest;
        private ObjectSet<FileSystemEntry> _FileSystemEntry;
        private ObjectSet<FileSystemEntry_FileSystemEntryMetaData> _FileSystemEntry_FileSystemEntryMetaData;
        private ObjectSet<FileSystemEntryMetaData> _FileSystemEntryMetaData;
        private ObjectSet<FileSystemEntryMetadataValue> _FileSystemEntryMetadataValue;
        private ObjectSet<FileSystemJob> _FileSystemJob;
        private ObjectSet<Job> _Job;
        private ObjectSet<Job_CommandAgent> _Job_CommandAgent;
        private ObjectSet<Prompt> _Prompt;
        private ObjectSet<Role> _Role;
        private ObjectSet<Role_ServiceFunction> _Role_ServiceFunction;
        private ObjectSet<RunningJobRequest> _RunningJobRequest;
        private ObjectSet<ScheduleUnit> _ScheduleUnit;
        private ObjectSet<ScheduleUnitCalendar> _ScheduleUnitCalendar;
        private ObjectSet<ScheduleUnitType> _ScheduleUnitType;
        private ObjectSet<ServiceFunction> _ServiceFunction;
        private ObjectSet<SuccessFulJobRequest> _SuccessFulJobRequest;
        private ObjectSet<SystemState> _SystemState;
        private ObjectSet<Tape> _Tape;
        private ObjectSet<Tape_TapePool> _Tape_TapePool;
        private ObjectSet<TapeLib> _TapeLib;
        private ObjectSet<TapePool> _TapePool;
        private ObjectSet<User> _User;
        private ObjectSet<User_Role> _User_Role;
        private ObjectSet<Search> _Search;

        #endregion

        public BackupSolutionEntities(EntityConnection connection, IUserIdentityProvider userNameIdentityProvider) : base(connection, userNameIdentityProvider, "BackupSolutionEntities") {
            this.ContextOptions.ProxyCreationEnabled = false;
            this.CommandTimeout = this.Connection.ConnectionTimeout;
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public BackupSolutionEntities() : base("name=BackupSolutionEntities", "BackupSolutionEntities") {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public BackupSolutionEntities(string connectionString) : base(connectionString, "BackupSolutionEntities") {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public BackupSolutionEntities(EntityConnection connection) : base(connection, "BackupSolutionEntities") {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        #region ObjectSet Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Agent> Agent {
            get {
                if ((this._Agent == null)) {
                    this._Agent = base.CreateObjectSet<Agent>("Agent");
                }
                return this._Agent;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Agent_AgentPool> Agent_AgentPool {
            get {
                if ((this._Agent_AgentPool == null)) {
                    this._Agent_AgentPool = base.CreateObjectSet<Agent_AgentPool>("Agent_AgentPool");
                }
                return this._Agent_AgentPool;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<AgentPool> AgentPool {
            get {
                if ((this._AgentPool == null)) {
                    this._AgentPool = base.CreateObjectSet<AgentPool>("AgentPool");
                }
                return this._AgentPool;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<AgentResource> AgentResource {
            get {
                if ((this._AgentResource == null)) {
                    this._AgentResource = base.CreateObjectSet<AgentResource>("AgentResource");
                }
                return this._AgentResource;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<AgentResourceMetaData> AgentResourceMetaData {
            get {
                if ((this._AgentResourceMetaData == null)) {
                    this._AgentResourceMetaData = base.CreateObjectSet<AgentResourceMetaData>("AgentResourceMetaData");
                }
                return this._AgentResourceMetaData;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<CommandAgent> CommandAgent {
            get {
                if ((this._CommandAgent == null)) {
                    this._CommandAgent = base.CreateObjectSet<CommandAgent>("CommandAgent");
                }
                return this._CommandAgent;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<CommandAgentType> CommandAgentType {
            get {
                if ((this._CommandAgentType == null)) {
                    this._CommandAgentType = base.CreateObjectSet<CommandAgentType>("CommandAgentType");
                }
                return this._CommandAgentType;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<FailedJobRequest> FailedJobRequest {
            get {
                if ((this._FailedJobRequest == null)) {
                    this._FailedJobRequest = base.CreateObjectSet<FailedJobRequest>("FailedJobRequest");
                }
                return this._FailedJobRequest;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<FileSystemEntry> FileSystemEntry {
            get {
                if ((this._FileSystemEntry == null)) {
                    this._FileSystemEntry = base.CreateObjectSet<FileSystemEntry>("FileSystemEntry");
                }
                return this._FileSystemEntry;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<FileSystemEntry_FileSystemEntryMetaData> FileSystemEntry_FileSystemEntryMetaData {
            get {
                if ((this._FileSystemEntry_FileSystemEntryMetaData == null)) {
                    this._FileSystemEntry_FileSystemEntryMetaData = base.CreateObjectSet<FileSystemEntry_FileSystemEntryMetaData>("FileSystemEntry_FileSystemEntryMetaData");
                }
                return this._FileSystemEntry_FileSystemEntryMetaData;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<FileSystemEntryMetaData> FileSystemEntryMetaData {
            get {
                if ((this._FileSystemEntryMetaData == null)) {
                    this._FileSystemEntryMetaData = base.CreateObjectSet<FileSystemEntryMetaData>("FileSystemEntryMetaData");
                }
                return this._FileSystemEntryMetaData;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<FileSystemEntryMetadataValue> FileSystemEntryMetadataValue {
            get {
                if ((this._FileSystemEntryMetadataValue == null)) {
                    this._FileSystemEntryMetadataValue = base.CreateObjectSet<FileSystemEntryMetadataValue>("FileSystemEntryMetadataValue");
                }
                return this._FileSystemEntryMetadataValue;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<FileSystemJob> FileSystemJob {
            get {
                if ((this._FileSystemJob == null)) {
                    this._FileSystemJob = base.CreateObjectSet<FileSystemJob>("FileSystemJob");
                }
                return this._FileSystemJob;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Job> Job {
            get {
                if ((this._Job == null)) {
                    this._Job = base.CreateObjectSet<Job>("Job");
                }
                return this._Job;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Job_CommandAgent> Job_CommandAgent {
            get {
                if ((this._Job_CommandAgent == null)) {
                    this._Job_CommandAgent = base.CreateObjectSet<Job_CommandAgent>("Job_CommandAgent");
                }
                return this._Job_CommandAgent;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Prompt> Prompt {
            get {
                if ((this._Prompt == null)) {
                    this._Prompt = base.CreateObjectSet<Prompt>("Prompt");
                }
                return this._Prompt;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Role> Role {
            get {
                if ((this._Role == null)) {
                    this._Role = base.CreateObjectSet<Role>("Role");
                }
                return this._Role;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Role_ServiceFunction> Role_ServiceFunction {
            get {
                if ((this._Role_ServiceFunction == null)) {
                    this._Role_ServiceFunction = base.CreateObjectSet<Role_ServiceFunction>("Role_ServiceFunction");
                }
                return this._Role_ServiceFunction;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<RunningJobRequest> RunningJobRequest {
            get {
                if ((this._RunningJobRequest == null)) {
                    this._RunningJobRequest = base.CreateObjectSet<RunningJobRequest>("RunningJobRequest");
                }
                return this._RunningJobRequest;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<ScheduleUnit> ScheduleUnit {
            get {
                if ((this._ScheduleUnit == null)) {
                    this._ScheduleUnit = base.CreateObjectSet<ScheduleUnit>("ScheduleUnit");
                }
                return this._ScheduleUnit;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<ScheduleUnitCalendar> ScheduleUnitCalendar {
            get {
                if ((this._ScheduleUnitCalendar == null)) {
                    this._ScheduleUnitCalendar = base.CreateObjectSet<ScheduleUnitCalendar>("ScheduleUnitCalendar");
                }
                return this._ScheduleUnitCalendar;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<ScheduleUnitType> ScheduleUnitType {
            get {
                if ((this._ScheduleUnitType == null)) {
                    this._ScheduleUnitType = base.CreateObjectSet<ScheduleUnitType>("ScheduleUnitType");
                }
                return this._ScheduleUnitType;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<ServiceFunction> ServiceFunction {
            get {
                if ((this._ServiceFunction == null)) {
                    this._ServiceFunction = base.CreateObjectSet<ServiceFunction>("ServiceFunction");
                }
                return this._ServiceFunction;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<SuccessFulJobRequest> SuccessFulJobRequest {
            get {
                if ((this._SuccessFulJobRequest == null)) {
                    this._SuccessFulJobRequest = base.CreateObjectSet<SuccessFulJobRequest>("SuccessFulJobRequest");
                }
                return this._SuccessFulJobRequest;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<SystemState> SystemState {
            get {
                if ((this._SystemState == null)) {
                    this._SystemState = base.CreateObjectSet<SystemState>("SystemState");
                }
                return this._SystemState;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Tape> Tape {
            get {
                if ((this._Tape == null)) {
                    this._Tape = base.CreateObjectSet<Tape>("Tape");
                }
                return this._Tape;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Tape_TapePool> Tape_TapePool {
            get {
                if ((this._Tape_TapePool == null)) {
                    this._Tape_TapePool = base.CreateObjectSet<Tape_TapePool>("Tape_TapePool");
                }
                return this._Tape_TapePool;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<TapeLib> TapeLib {
            get {
                if ((this._TapeLib == null)) {
                    this._TapeLib = base.CreateObjectSet<TapeLib>("TapeLib");
                }
                return this._TapeLib;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<TapePool> TapePool {
            get {
                if ((this._TapePool == null)) {
                    this._TapePool = base.CreateObjectSet<TapePool>("TapePool");
                }
                return this._TapePool;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<User> User {
            get {
                if ((this._User == null)) {
                    this._User = base.CreateObjectSet<User>("User");
                }
                return this._User;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<User_Role> User_Role {
            get {
                if ((this._User_Role == null)) {
                    this._User_Role = base.CreateObjectSet<User_Role>("User_Role");
                }
                return this._User_Role;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Search> Search {
            get {
                if ((this._Search == null)) {
                    this._Search = base.CreateObjectSet<Search>("Search");
                }
                return this._Search;
            }
        }
        #endregion
        #region AddTo Methods
        /// <summary>
        /// Deprecated Method for adding a new object to the Agent EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAgent(Agent agent) {
            base.AddObject("Agent", agent);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Agent_AgentPool EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAgent_AgentPool(Agent_AgentPool agent_AgentPool) {
            base.AddObject("Agent_AgentPool", agent_AgentPool);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the AgentPool EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAgentPool(AgentPool agentPool) {
            base.AddObject("AgentPool", agentPool);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the AgentResource EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAgentResource(AgentResource agentResource) {
            base.AddObject("AgentResource", agentResource);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the AgentResourceMetaData EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAgentResourceMetaData(AgentResourceMetaData agentResourceMetaData) {
            base.AddObject("AgentResourceMetaData", agentResourceMetaData);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the CommandAgent EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToCommandAgent(CommandAgent commandAgent) {
            base.AddObject("CommandAgent", commandAgent);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the CommandAgentType EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToCommandAgentType(CommandAgentType commandAgentType) {
            base.AddObject("CommandAgentType", commandAgentType);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the FailedJobRequest EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToFailedJobRequest(FailedJobRequest failedJobRequest) {
            base.AddObject("FailedJobRequest", failedJobRequest);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the FileSystemEntry EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToFileSystemEntry(FileSystemEntry fileSystemEntry) {
            base.AddObject("FileSystemEntry", fileSystemEntry);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the FileSystemEntry_FileSystemEntryMetaData EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToFileSystemEntry_FileSystemEntryMetaData(FileSystemEntry_FileSystemEntryMetaData fileSystemEntry_FileSystemEntryMetaData) {
            base.AddObject("FileSystemEntry_FileSystemEntryMetaData", fileSystemEntry_FileSystemEntryMetaData);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the FileSystemEntryMetaData EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToFileSystemEntryMetaData(FileSystemEntryMetaData fileSystemEntryMetaData) {
            base.AddObject("FileSystemEntryMetaData", fileSystemEntryMetaData);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the FileSystemEntryMetadataValue EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToFileSystemEntryMetadataValue(FileSystemEntryMetadataValue fileSystemEntryMetadataValue) {
            base.AddObject("FileSystemEntryMetadataValue", fileSystemEntryMetadataValue);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the FileSystemJob EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToFileSystemJob(FileSystemJob fileSystemJob) {
            base.AddObject("FileSystemJob", fileSystemJob);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Job EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToJob(Job job) {
            base.AddObject("Job", job);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Job_CommandAgent EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToJob_CommandAgent(Job_CommandAgent job_CommandAgent) {
            base.AddObject("Job_CommandAgent", job_CommandAgent);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Prompt EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToPrompt(Prompt prompt) {
            base.AddObject("Prompt", prompt);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Role EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToRole(Role role) {
            base.AddObject("Role", role);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Role_ServiceFunction EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToRole_ServiceFunction(Role_ServiceFunction role_ServiceFunction) {
            base.AddObject("Role_ServiceFunction", role_ServiceFunction);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the RunningJobRequest EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToRunningJobRequest(RunningJobRequest runningJobRequest) {
            base.AddObject("RunningJobRequest", runningJobRequest);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the ScheduleUnit EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToScheduleUnit(ScheduleUnit scheduleUnit) {
            base.AddObject("ScheduleUnit", scheduleUnit);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the ScheduleUnitCalendar EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToScheduleUnitCalendar(ScheduleUnitCalendar scheduleUnitCalendar) {
            base.AddObject("ScheduleUnitCalendar", scheduleUnitCalendar);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the ScheduleUnitType EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToScheduleUnitType(ScheduleUnitType scheduleUnitType) {
            base.AddObject("ScheduleUnitType", scheduleUnitType);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the ServiceFunction EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToServiceFunction(ServiceFunction serviceFunction) {
            base.AddObject("ServiceFunction", serviceFunction);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the SuccessFulJobRequest EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToSuccessFulJobRequest(SuccessFulJobRequest successFulJobRequest) {
            base.AddObject("SuccessFulJobRequest", successFulJobRequest);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the SystemState EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToSystemState(SystemState systemState) {
            base.AddObject("SystemState", systemState);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Tape EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToTape(Tape tape) {
            base.AddObject("Tape", tape);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Tape_TapePool EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToTape_TapePool(Tape_TapePool tape_TapePool) {
            base.AddObject("Tape_TapePool", tape_TapePool);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the TapeLib EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToTapeLib(TapeLib tapeLib) {
            base.AddObject("TapeLib", tapeLib);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the TapePool EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToTapePool(TapePool tapePool) {
            base.AddObject("TapePool", tapePool);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the User EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToUser(User user) {
            base.AddObject("User", user);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the User_Role EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToUser_Role(User_Role user_Role) {
            base.AddObject("User_Role", user_Role);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the Search EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToSearch(Search search) {
            base.AddObject("Search", search);
        }
        #endregion
        #region Function Imports
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        /// <param name="p1">No Metadata Documentation available.</param>
        public ObjectResult<FileSystemEntry> XmlSearch(string p1) {
            ObjectParameter p1Parameter;
            if ((p1 != null)) {
                p1Parameter = new ObjectParameter("p1", p1);
            }
            else {
                p1Parameter = new ObjectParameter("p1", typeof(string));
            }
            return base.ExecuteFunction<FileSystemEntry>("XmlSearch", p1Parameter);
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        /// <param name="p1">No Metadata Documentation available.</param>
        /// <param name="mergeOption">Specifies how the data returned by the stored procedure or function should be merged with entities alreay present in the object context.</param>
        public ObjectResult<FileSystemEntry> XmlSearch(string p1, MergeOption mergeOption) {
            ObjectParameter p1Parameter;
            if ((p1 != null)) {
                p1Parameter = new ObjectParameter("p1", p1);
            }
            else {
                p1Parameter = new ObjectParameter("p1", typeof(string));
            }
            return base.ExecuteFunction<FileSystemEntry>("XmlSearch", mergeOption, p1Parameter);
        }
        #endregion

    }

    #endregion

}
