/*
 * Maps one row of the BackupSolutionModel Agent entity for Entity Framework's ObjectContext
 * tracking. Each scalar property stores into a private field between ReportPropertyChanging and
 * ReportPropertyChanged, so the change tracker and any PropertyChanging/PropertyChanged listeners
 * see each assignment. Navigation properties keep no fields; on each call they ask the entity's
 * RelationshipManager for the related end by relationship name and role. CreateAgent fills the
 * non-nullable scalars through those same setters, so a null string is rejected at creation just
 * as it would be on a later assignment.
 */
namespace ApplicationServer.Data
{
    using System;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>
    /// IsReference = true makes the data contract serializer write each Agent once and refer back
    /// to it. Graphs that loop back here through the navigation collections can then serialize
    /// without recursing.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Agent")]
    [Serializable()]
    public class Agent: EntityObject
    {
        /// <summary>
        /// Sets the eight scalars in parameter order and returns an entity attached to no context,
        /// with empty relationships. Each value goes through its setter, so CreateAgent(1, null,
        /// ...) throws from the AgentName setter and no Agent is returned.
        /// </summary>
        public static Agent CreateAgent(long agentId, string agentName, string agentServiceHostUserName, string agentServiceHostPassword, long userId, bool onlyForMe, int agentMaximumActiveJobs, bool isOnline)
        {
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
        private long _AgentId;
        /// <summary>
        /// EntityKeyProperty = true marks AgentId as the entity key.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long AgentId
        {
            get
            {
                return _AgentId;
            }
            set
            {
                // Only a different value is reported, because Entity Framework rejects a reported
                // change to a key property of an attached entity. With this check, assigning the
                // same key again passes without that error.
                if (_AgentId != value)
                {
                    // Changing is reported before the field store and Changed after it, so the
                    // tracker can capture the old value before it is overwritten.
                    ReportPropertyChanging("AgentId");
                    _AgentId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("AgentId");
                }
            }
        }
        private string _AgentName;
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string AgentName
        {
            get
            {
                return _AgentName;
            }
            set
            {
                // Unlike AgentId, this setter has no equality check, so assigning the current name
                // still goes through both change notifications.
                ReportPropertyChanging("AgentName");
                // The false argument makes SetValidValue throw a ConstraintException for null,
                // matching IsNullable = false; an empty string is accepted.
                _AgentName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AgentName");
            }
        }
        private string _AgentServiceHostUserName;
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string AgentServiceHostUserName
        {
            get
            {
                return _AgentServiceHostUserName;
            }
            set
            {
                ReportPropertyChanging("AgentServiceHostUserName");
                // Same null rule as AgentName. The throw comes after ReportPropertyChanging, and
                // the field keeps its old value.
                _AgentServiceHostUserName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AgentServiceHostUserName");
            }
        }
        private string _AgentServiceHostPassword;
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string AgentServiceHostPassword
        {
            get
            {
                return _AgentServiceHostPassword;
            }
            set
            {
                ReportPropertyChanging("AgentServiceHostPassword");
                _AgentServiceHostPassword = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AgentServiceHostPassword");
            }
        }
        private long _UserId;
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                ReportPropertyChanging("UserId");
                // UserId is a plain scalar. No setter here copies it into the User navigation
                // below, which is read through the relationship manager.
                _UserId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("UserId");
            }
        }
        private bool _OnlyForMe;
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool OnlyForMe
        {
            get
            {
                return _OnlyForMe;
            }
            set
            {
                ReportPropertyChanging("OnlyForMe");
                _OnlyForMe = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("OnlyForMe");
            }
        }
        private int _AgentMaximumActiveJobs;
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AgentMaximumActiveJobs
        {
            get
            {
                return _AgentMaximumActiveJobs;
            }
            set
            {
                ReportPropertyChanging("AgentMaximumActiveJobs");
                // Any int is stored, including zero or a negative, because no range is enforced in
                // this setter.
                _AgentMaximumActiveJobs = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AgentMaximumActiveJobs");
            }
        }
        private bool _IsOnline;
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsOnline
        {
            get
            {
                return _IsOnline;
            }
            set
            {
                ReportPropertyChanging("IsOnline");
                _IsOnline = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsOnline");
            }
        }
        /// <summary>
        /// XmlIgnore and SoapIgnore keep navigation properties out of XML and SOAP serialization.
        /// DataMember still includes them in data contract output, where IsReference handles the
        /// back-references.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Agent_AgentPool_Agent", "Agent_AgentPool")]
        public EntityCollection<Agent_AgentPool> Agent_AgentPool
        {
            get
            {
                // Each call returns the RelationshipManager's collection at the Agent_AgentPool
                // end of FK_Agent_AgentPool_Agent. Whether it holds database rows depends on their
                // having been loaded or added.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Agent_AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_Agent", "Agent_AgentPool");
            }
            set
            {
                // A null collection is ignored and the current one is left in place; only a
                // non-null one goes to InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Agent_AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_Agent", "Agent_AgentPool", value);
                }
            }
        }
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Agent_User", "User")]
        public User User
        {
            get
            {
                // Returns the reference's Value, which is null when no User is attached or loaded
                // for this agent.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_Agent_User", "User").Value;
            }
            // Unlike the collection setters, this setter passes null through, so assigning null
            // removes the link to the current User.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_Agent_User", "User").Value = value;
            }
        }
        /// <summary>
        /// Browsable(false) hides this EntityReference from property grids. The reference exposes
        /// Load and IsLoaded for the User end.
        /// </summary>
        [BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public EntityReference<User> UserReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_Agent_User", "User");
            }
            set
            {
                // A null reference object is ignored, so this setter never clears the User.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("BackupSolutionModel.FK_Agent_User", "User", value);
                }
            }
        }
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_AgentResource_Agent", "AgentResource")]
        public EntityCollection<AgentResource> AgentResource
        {
            get
            {
                // Same pattern as Agent_AgentPool, for the AgentResource role of
                // FK_AgentResource_Agent.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<AgentResource>("BackupSolutionModel.FK_AgentResource_Agent", "AgentResource");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<AgentResource>("BackupSolutionModel.FK_AgentResource_Agent", "AgentResource", value);
                }
            }
        }
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_RunningJobRequest_Agent", "RunningJobRequest")]
        public EntityCollection<RunningJobRequest> RunningJobRequest
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_Agent", "RunningJobRequest");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_Agent", "RunningJobRequest", value);
                }
            }
        }
    }
}
