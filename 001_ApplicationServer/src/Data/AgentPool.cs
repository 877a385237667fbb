/*
 * Maps the BackupSolutionModel AgentPool entity: four scalar properties with private backing
 * fields, plus navigation to Agent_AgentPool rows, the User and FileSystemJob rows. Each scalar
 * setter runs in a fixed order: the partial On...Changing hook with the incoming value,
 * ReportPropertyChanging, the store through SetValidValue, ReportPropertyChanged, then the
 * On...Changed hook. A hook therefore sees the old field value before the store and the new one
 * after it. Navigation properties hold no state of their own and return the RelationshipManager's
 * ends. CreateAgentPool builds a detached pool through those same setters.
 */
namespace ApplicationServer.Data
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="AgentPool")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class AgentPool : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new AgentPool object.
        /// </summary>
        /// <param name="agentPoolId">Initial value of the AgentPoolId property.</param>
        /// <param name="agentPoolName">Initial value of the AgentPoolName property.</param>
        /// <param name="userId">Initial value of the UserId property.</param>
        /// <param name="onlyForMe">Initial value of the OnlyForMe property.</param>
        public static AgentPool CreateAgentPool(long agentPoolId, string agentPoolName, long userId, bool onlyForMe)
        {
            // The new pool is attached to no context, so the reports raised by the setters below
            // reach only property-change listeners, not a state entry.
            AgentPool agentPool = new AgentPool();
            agentPool.AgentPoolId = agentPoolId;
            // A null agentPoolName throws a ConstraintException here, after the key is set but
            // before UserId and OnlyForMe are, and no pool is returned.
            agentPool.AgentPoolName = agentPoolName;
            agentPool.UserId = userId;
            agentPool.OnlyForMe = onlyForMe;
            return agentPool;
        }
        #endregion
        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public long AgentPoolId
        {
            get
            {
                return _AgentPoolId;
            }
            set
            {
                // The key is reported only when it differs, because Entity Framework rejects a
                // reported change to the key of an attached entity. Assigning the same id again
                // therefore passes.
                if (_AgentPoolId != value)
                {
                    // OnAgentPoolIdChanging is a partial method, and under C# rules a call to one
                    // with no declared body is dropped along with its argument. A body sees the
                    // old key in _AgentPoolId and the incoming one in value, and it can throw to
                    // stop the change before anything is reported.
                    OnAgentPoolIdChanging(value);
                    ReportPropertyChanging("AgentPoolId");
                    _AgentPoolId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("AgentPoolId");
                    OnAgentPoolIdChanged();
                }
            }
        }
        /// <summary>
        /// Starts at 0 on a new instance; CreateAgentPool sets it first.
        /// </summary>
        private long _AgentPoolId;
        partial void OnAgentPoolIdChanging(long value);
        partial void OnAgentPoolIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public string AgentPoolName
        {
            get
            {
                return _AgentPoolName;
            }
            set
            {
                // Unlike the key, this setter has no equality check. The hooks and change reports
                // run on every assignment, including one with the current value.
                OnAgentPoolNameChanging(value);
                ReportPropertyChanging("AgentPoolName");
                // The false argument makes null throw a ConstraintException. By then
                // OnAgentPoolNameChanging and ReportPropertyChanging have already run, but the
                // field and OnAgentPoolNameChanged are untouched. An empty string passes.
                _AgentPoolName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AgentPoolName");
                OnAgentPoolNameChanged();
            }
        }
        private string _AgentPoolName;
        /// <summary>
        /// In this hook pair, Changing receives the incoming string, while Changed takes no
        /// argument and can read the stored value from the property.
        /// </summary>
        partial void OnAgentPoolNameChanging(string value);
        partial void OnAgentPoolNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public long UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                OnUserIdChanging(value);
                ReportPropertyChanging("UserId");
                // SetValidValue returns a long unchanged, so any id is stored, including 0 or a
                // negative. Nothing in this setter ties the id to an existing User.
                _UserId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("UserId");
                OnUserIdChanged();
            }
        }
        private long _UserId;
        partial void OnUserIdChanging(long value);
        partial void OnUserIdChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public bool OnlyForMe
        {
            get
            {
                return _OnlyForMe;
            }
            set
            {
                OnOnlyForMeChanging(value);
                ReportPropertyChanging("OnlyForMe");
                _OnlyForMe = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("OnlyForMe");
                OnOnlyForMeChanged();
            }
        }
        private bool _OnlyForMe;
        partial void OnOnlyForMeChanging(bool value);
        partial void OnOnlyForMeChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Agent_AgentPool_AgentPool", "Agent_AgentPool")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<ApplicationServer.Data.Agent_AgentPool> Agent_AgentPool
        {
            get
            {
                // Returns the collection at the Agent_AgentPool role of
                // FK_Agent_AgentPool_AgentPool. Agent reaches Agent_AgentPool rows through the
                // separate FK_Agent_AgentPool_Agent relationship.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ApplicationServer.Data.Agent_AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_AgentPool", "Agent_AgentPool");
            }
            set
            {
                // Null is ignored, so this setter cannot clear the collection; a non-null value
                // goes to InitializeRelatedCollection.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ApplicationServer.Data.Agent_AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_AgentPool", "Agent_AgentPool", value);
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_AgentPool_User", "User")]
        public ApplicationServer.Data.User User
        {
            get
            {
                // Null when no User is loaded or attached for this pool. Reading it does not
                // consult the UserId scalar.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.User>("BackupSolutionModel.FK_AgentPool_User", "User").Value;
            }
            // Null is passed through, so assigning null detaches the pool from its User in the
            // object graph.
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.User>("BackupSolutionModel.FK_AgentPool_User", "User").Value = value;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<ApplicationServer.Data.User> UserReference
        {
            // Browsable(false) keeps this EntityReference out of property grids. It gives access
            // to the User end itself, such as Load and IsLoaded.
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.User>("BackupSolutionModel.FK_AgentPool_User", "User");
            }
            set
            {
                // A null EntityReference is ignored rather than clearing the User.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ApplicationServer.Data.User>("BackupSolutionModel.FK_AgentPool_User", "User", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemJob_AgentPool", "FileSystemJob")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<ApplicationServer.Data.FileSystemJob> FileSystemJob
        {
            get
            {
                // FileSystemJob rows reached through FK_FileSystemJob_AgentPool. The collection
                // reflects only what has been loaded into the context or added to it.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ApplicationServer.Data.FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_AgentPool", "FileSystemJob");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ApplicationServer.Data.FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_AgentPool", "FileSystemJob", value);
                }
            }
        }

        #endregion
    }
}
