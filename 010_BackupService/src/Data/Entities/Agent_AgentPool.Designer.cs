namespace BackupService.Data {
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// There are no comments for Agent in the schema.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Agent")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Agent : EntityObject {
        /// <summary>
        /// Create a new Agent object.
        /// </summary>
        /// <param name="agentId">Initial value of the AgentId property.</param>
        /// <param name="agentName">Initial value of the AgentName property.</param>
        /// <param name="agentServiceHostUserName">Initial value of the AgentServiceHostUserName property.</param>
        /// <param name="agentServiceHostPassword">Initial value of the AgentServiceHostPassword property.</param>
        /// <param name="userId">Initial value of the UserId property.</param>
        /// <param name="onlyForMe">Initial value of the OnlyForMe property.</param>
        /// <param name="agentMaximumActiveJobs">Initial value of the AgentMaximumActiveJobs property.</param>
        /// <param name="isOnline">Initial value of the IsOnline property.</param>
        public static Agent CreateAgent(long agentId, string agentName, string agentServiceHostUserName, string agentServiceHostPassword, long userId, bool onlyForMe, int agentMaximumActiveJobs, bool isOnline) {
            Agent agent = new Agent();
            agent.AgentId = agentId;
            agent.AgentName = agentName;
            agent.AgentServiceHostUserName = agentServiceHostUserName;
            agent.AgentServiceHostPassword = agentServiceHostPassword;
            agent.UserId = userId;
            agent.OnlyForMe = onlyForMe;
            agent.AgentMaximumActiveJobs = agentMaximumActiveJobs;
            agent.IsOnline = isOnline;
            return agent;
        }
        /// <summary>
        /// There are no comments for Property AgentId in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long AgentId {
            get {
                return _AgentId;
            }
            set {
                if (_AgentId != value) {
                    ReportPropertyChanging("AgentId");
                    _AgentId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("AgentId");
                }
            }
        }
        private long _AgentId;
        
        /// <summary>
        /// There are no comments for Property AgentName in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string AgentName {
            get {
                return _AgentName;
            }
            set {
                ReportPropertyChanging("AgentName");
                _AgentName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AgentName");
            }
        }
        private string _AgentName;
        
        /// <summary>
        /// There are no comments for Property AgentServiceHostUserName in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string AgentServiceHostUserName {
            get {
                return _AgentServiceHostUserName;
            }
            set {
                ReportPropertyChanging("AgentServiceHostUserName");
                _AgentServiceHostUserName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AgentServiceHostUserName");
            }
        }
        private string _AgentServiceHostUserName;
        
        /// <summary>
        /// There are no comments for Property AgentServiceHostPassword in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string AgentServiceHostPassword {
            get {
                return _AgentServiceHostPassword;
            }
            set {
                ReportPropertyChanging("AgentServiceHostPassword");
                _AgentServiceHostPassword = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AgentServiceHostPassword");
            }
        }
        private string _AgentServiceHostPassword;
        
        /// <summary>
        /// There are no comments for Property UserId in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long UserId {
            get {
                return _UserId;
            }
            set {
                ReportPropertyChanging("UserId");
                _UserId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("UserId");
            }
        }
        private long _UserId;
        
        /// <summary>
        /// There are no comments for Property OnlyForMe in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool OnlyForMe {
            get {
                return _OnlyForMe;
            }
            set {
                ReportPropertyChanging("OnlyForMe");
                _OnlyForMe = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("OnlyForMe");
            }
        }
        private bool _OnlyForMe;
        
        /// <summary>
        /// There are no comments for Property AgentMaximumActiveJobs in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int AgentMaximumActiveJobs {
            get {
                return _AgentMaximumActiveJobs;
            }
            set {
                ReportPropertyChanging("AgentMaximumActiveJobs");
                _AgentMaximumActiveJobs = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AgentMaximumActiveJobs");
            }
        }
        private int _AgentMaximumActiveJobs;
        
        /// <summary>
        /// There are no comments for Property IsOnline in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool IsOnline {
            get {
                return _IsOnline;
            }
            set {
                ReportPropertyChanging("IsOnline");
                _IsOnline = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsOnline");
            }
        }
        private bool _IsOnline;
        
        /// <summary>
        /// There are no comments for Agent_AgentPool in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Agent_AgentPool_Agent", "Agent_AgentPool")]
        public EntityCollection<Agent_AgentPool> Agent_AgentPool {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<Agent_AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_Agent", "Agent_AgentPool");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<Agent_AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_Agent", "Agent_AgentPool", value);
                }
            }
        }
        
        /// <summary>
        /// There are no comments for User in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Agent_User", "User")]
        public User User {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_Agent_User", "User").Value;
            }
            set {
                ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_Agent_User", "User").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for User in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<User> UserReference {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_Agent_User", "User");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<User>("BackupSolutionModel.FK_Agent_User", "User", value);
                }
            }
        }
        
        /// <summary>
        /// There are no comments for AgentResource in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_AgentResource_Agent", "AgentResource")]
        public EntityCollection<AgentResource> AgentResource {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<AgentResource>("BackupSolutionModel.FK_AgentResource_Agent", "AgentResource");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<AgentResource>("BackupSolutionModel.FK_AgentResource_Agent", "AgentResource", value);
                }
            }
        }
        
        /// <summary>
        /// There are no comments for RunningJobRequest in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_RunningJobRequest_Agent", "RunningJobRequest")]
        public EntityCollection<RunningJobRequest> RunningJobRequest {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_Agent", "RunningJobRequest");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_Agent", "RunningJobRequest", value);
                }
            }
        }
    }
    /// <summary>
    /// There are no comments for Agent_AgentPool in the schema.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Agent_AgentPool")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Agent_AgentPool : EntityObject {
        /// <summary>
        /// Create a new Agent_AgentPool object.
        /// </summary>
        /// <param name="agent_AgentPoolId">Initial value of the Agent_AgentPoolId property.</param>
        /// <param name="agentPoolId">Initial value of the AgentPoolId property.</param>
        /// <param name="agentId">Initial value of the AgentId property.</param>
        public static Agent_AgentPool CreateAgent_AgentPool(long agent_AgentPoolId, long agentPoolId, long agentId) {
            Agent_AgentPool agent_AgentPool = new Agent_AgentPool();
            agent_AgentPool.Agent_AgentPoolId = agent_AgentPoolId;
            agent_AgentPool.AgentPoolId = agentPoolId;
            agent_AgentPool.AgentId = agentId;
            return agent_AgentPool;
        }
        /// <summary>
        /// There are no comments for Property Agent_AgentPoolId in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long Agent_AgentPoolId {
            get {
                return _Agent_AgentPoolId;
            }
            set {
                if (_Agent_AgentPoolId != value) {
                    ReportPropertyChanging("Agent_AgentPoolId");
                    _Agent_AgentPoolId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Agent_AgentPoolId");
                }
            }
        }
        private long _Agent_AgentPoolId;
        
        /// <summary>
        /// There are no comments for Property AgentPoolId in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long AgentPoolId {
            get {
                return _AgentPoolId;
            }
            set {
                ReportPropertyChanging("AgentPoolId");
                _AgentPoolId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AgentPoolId");
            }
        }
        private long _AgentPoolId;
        
        /// <summary>
        /// There are no comments for Property AgentId in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long AgentId {
            get {
                return _AgentId;
            }
            set {
                ReportPropertyChanging("AgentId");
                _AgentId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AgentId");
            }
        }
        private long _AgentId;
        
        /// <summary>
        /// There are no comments for Agent in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Agent_AgentPool_Agent", "Agent")]
        public Agent Agent {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<Agent>("BackupSolutionModel.FK_Agent_AgentPool_Agent", "Agent").Value;
            }
            set {
                ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<Agent>("BackupSolutionModel.FK_Agent_AgentPool_Agent", "Agent").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for Agent in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Agent> AgentReference {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<Agent>("BackupSolutionModel.FK_Agent_AgentPool_Agent", "Agent");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<Agent>("BackupSolutionModel.FK_Agent_AgentPool_Agent", "Agent", value);
                }
            }
        }
        
        /// <summary>
        /// There are no comments for AgentPool in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Agent_AgentPool_AgentPool", "AgentPool")]
        public AgentPool AgentPool {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_AgentPool", "AgentPool").Value;
            }
            set {
                ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_AgentPool", "AgentPool").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for AgentPool in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<AgentPool> AgentPoolReference {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_AgentPool", "AgentPool");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_AgentPool", "AgentPool", value);
                }
            }
        }
    }
    /// <summary>
    /// There are no comments for AgentPool in the schema.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="AgentPool")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class AgentPool : EntityObject {
        /// <summary>
        /// Create a new AgentPool object.
        /// </summary>
        /// <param name="agentPoolId">Initial value of the AgentPoolId property.</param>
        /// <param name="agentPoolName">Initial value of the AgentPoolName property.</param>
        /// <param name="userId">Initial value of the UserId property.</param>
        /// <param name="onlyForMe">Initial value of the OnlyForMe property.</param>
        public static AgentPool CreateAgentPool(long agentPoolId, string agentPoolName, long userId, bool onlyForMe) {
            AgentPool agentPool = new AgentPool();
            agentPool.AgentPoolId = agentPoolId;
            agentPool.AgentPoolName = agentPoolName;
            agentPool.UserId = userId;
            agentPool.OnlyForMe = onlyForMe;
            return agentPool;
        }
        /// <summary>
        /// There are no comments for Property AgentPoolId in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long AgentPoolId {
            get {
                return _AgentPoolId;
            }
            set {
                if (_AgentPoolId != value) {
                    ReportPropertyChanging("AgentPoolId");
                    _AgentPoolId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("AgentPoolId");
                }
            }
        }
        private long _AgentPoolId;
        
        /// <summary>
        /// There are no comments for Property AgentPoolName in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string AgentPoolName {
            get {
                return _AgentPoolName;
            }
            set {
                ReportPropertyChanging("AgentPoolName");
                _AgentPoolName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AgentPoolName");
            }
        }
        private string _AgentPoolName;
        
        /// <summary>
        /// There are no comments for Property UserId in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long UserId {
            get {
                return _UserId;
            }
            set {
                ReportPropertyChanging("UserId");
                _UserId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("UserId");
            }
        }
        private long _UserId;
        
        /// <summary>
        /// There are no comments for Property OnlyForMe in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool OnlyForMe {
            get {
                return _OnlyForMe;
            }
            set {
                ReportPropertyChanging("OnlyForMe");
                _OnlyForMe = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("OnlyForMe");
            }
        }
        private bool _OnlyForMe;
        
        /// <summary>
        /// There are no comments for Agent_AgentPool in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Agent_AgentPool_AgentPool", "Agent_AgentPool")]
        public EntityCollection<Agent_AgentPool> Agent_AgentPool {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<Agent_AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_AgentPool", "Agent_AgentPool");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<Agent_AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_AgentPool", "Agent_AgentPool", value);
                }
            }
        }
        
        /// <summary>
        /// There are no comments for User in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_AgentPool_User", "User")]
        public User User {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_AgentPool_User", "User").Value;
            }
            set {
                ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_AgentPool_User", "User").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for User in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<User> UserReference {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_AgentPool_User", "User");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<User>("BackupSolutionModel.FK_AgentPool_User", "User", value);
                }
            }
        }
        
        /// <summary>
        /// There are no comments for FileSystemJob in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemJob_AgentPool", "FileSystemJob")]
        public EntityCollection<FileSystemJob> FileSystemJob {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_AgentPool", "FileSystemJob");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_AgentPool", "FileSystemJob", value);
                }
            }
        }
    }
}
#pragma warning restore 1591
