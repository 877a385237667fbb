/*
 * Maps the BackupSolutionModel AgentResource entity: seven scalar properties, a reference to its
 * Agent, and collections of AgentResourceMetaData and FileSystemEntry rows. Each scalar setter
 * runs the partial On...Changing hook, ReportPropertyChanging, the store through SetValidValue,
 * ReportPropertyChanged and the On...Changed hook, in that order. Entity Framework's tracker and
 * PropertyChanging/PropertyChanged listeners therefore see each assignment, and a Changing hook
 * can stop one by throwing. The four string properties reject null, and the numeric ones take any
 * value. Navigation properties keep no fields and read their ends from the RelationshipManager on
 * every call, while CreateAgentResource fills all seven scalars through the setters on a detached
 * instance.
 */
namespace ApplicationServer.Data
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="AgentResource")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class AgentResource : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new AgentResource object.
        /// </summary>
        /// <param name="agentResourceId">Initial value of the AgentResourceId property.</param>
        /// <param name="agentResourceAddressInProtocol">Initial value of the AgentResourceAddressInProtocol property.</param>
        /// <param name="agentResourceUsername">Initial value of the AgentResourceUsername property.</param>
        /// <param name="agentResourcePassword">Initial value of the AgentResourcePassword property.</param>
        /// <param name="agentId">Initial value of the AgentId property.</param>
        /// <param name="resourceType">Initial value of the ResourceType property.</param>
        /// <param name="agentResourceName">Initial value of the AgentResourceName property.</param>
        public static AgentResource CreateAgentResource(long agentResourceId, string agentResourceAddressInProtocol, string agentResourceUsername, string agentResourcePassword, long agentId, int resourceType, string agentResourceName)
        {
            // The instance starts with empty navigation ends, and the setters below fill only
            // scalar fields.
            AgentResource agentResource = new AgentResource();
            agentResource.AgentResourceId = agentResourceId;
            // Values are set in parameter order, so the first null among address, username,
            // password and name throws a ConstraintException from its setter. For example, a null
            // agentResourceUsername fails after the id and address are set, and nothing is
            // returned.
            agentResource.AgentResourceAddressInProtocol = agentResourceAddressInProtocol;
            agentResource.AgentResourceUsername = agentResourceUsername;
            agentResource.AgentResourcePassword = agentResourcePassword;
            agentResource.AgentId = agentId;
            // resourceType is stored as given, because its setter has no range check.
            agentResource.ResourceType = resourceType;
            agentResource.AgentResourceName = agentResourceName;
            return agentResource;
        }
        #endregion
        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public long AgentResourceId
        {
            get
            {
                return _AgentResourceId;
            }
            set
            {
                // Only a new key value reaches the reports. Entity Framework throws when the key
                // of an attached entity is reported as changing, so reassigning the current id
                // stays allowed.
                if (_AgentResourceId != value)
                {
                    // A body for this partial hook sees the old id in _AgentResourceId and the new
                    // one in value, and it can throw to stop the change before any report. Without
                    // a declared body, C# removes the call.
                    OnAgentResourceIdChanging(value);
                    ReportPropertyChanging("AgentResourceId");
                    // For a long, SetValidValue returns its argument, so the key can be any value,
                    // including 0 and negatives.
                    _AgentResourceId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("AgentResourceId");
                    OnAgentResourceIdChanged();
                }
            }
        }
        /// <summary>
        /// 0 on a new instance.
        /// </summary>
        private long _AgentResourceId;
        partial void OnAgentResourceIdChanging(long value);
        partial void OnAgentResourceIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public string AgentResourceAddressInProtocol
        {
            get
            {
                return _AgentResourceAddressInProtocol;
            }
            set
            {
                // No equality check here: the hook and both reports run on each assignment, even
                // when the address is unchanged.
                OnAgentResourceAddressInProtocolChanging(value);
                ReportPropertyChanging("AgentResourceAddressInProtocol");
                // The false argument makes a null address throw a ConstraintException. The throw
                // comes after the Changing hook and ReportPropertyChanging, so the field and
                // OnAgentResourceAddressInProtocolChanged are left untouched. An empty string is
                // stored.
                _AgentResourceAddressInProtocol = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AgentResourceAddressInProtocol");
                OnAgentResourceAddressInProtocolChanged();
            }
        }
        private string _AgentResourceAddressInProtocol;
        partial void OnAgentResourceAddressInProtocolChanging(string value);
        partial void OnAgentResourceAddressInProtocolChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public string AgentResourceUsername
        {
            get
            {
                return _AgentResourceUsername;
            }
            set
            {
                OnAgentResourceUsernameChanging(value);
                ReportPropertyChanging("AgentResourceUsername");
                // Same non-null rule as the address. The username is stored as given, with no
                // trimming.
                _AgentResourceUsername = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AgentResourceUsername");
                OnAgentResourceUsernameChanged();
            }
        }
        private string _AgentResourceUsername;
        partial void OnAgentResourceUsernameChanging(string value);
        partial void OnAgentResourceUsernameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public string AgentResourcePassword
        {
            get
            {
                return _AgentResourcePassword;
            }
            set
            {
                OnAgentResourcePasswordChanging(value);
                ReportPropertyChanging("AgentResourcePassword");
                // The password follows the same path as the other strings: it cannot be null, it
                // is stored in the field as given, and DataMember includes it in data contract
                // output.
                _AgentResourcePassword = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AgentResourcePassword");
                OnAgentResourcePasswordChanged();
            }
        }
        private string _AgentResourcePassword;
        partial void OnAgentResourcePasswordChanging(string value);
        partial void OnAgentResourcePasswordChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public long AgentId
        {
            get
            {
                return _AgentId;
            }
            set
            {
                OnAgentIdChanging(value);
                ReportPropertyChanging("AgentId");
                // This setter writes only _AgentId and does not touch the Agent navigation
                // property or its RelationshipManager end.
                _AgentId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AgentId");
                OnAgentIdChanged();
            }
        }
        private long _AgentId;
        partial void OnAgentIdChanging(long value);
        partial void OnAgentIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public int ResourceType
        {
            get
            {
                return _ResourceType;
            }
            set
            {
                OnResourceTypeChanging(value);
                ReportPropertyChanging("ResourceType");
                // Any int is accepted, because SetValidValue passes value types through unchanged.
                _ResourceType = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ResourceType");
                OnResourceTypeChanged();
            }
        }
        private int _ResourceType;
        partial void OnResourceTypeChanging(int value);
        partial void OnResourceTypeChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public string AgentResourceName
        {
            get
            {
                return _AgentResourceName;
            }
            set
            {
                OnAgentResourceNameChanging(value);
                ReportPropertyChanging("AgentResourceName");
                // This is the last non-nullable string. CreateAgentResource sets it after AgentId
                // and ResourceType, so a null name fails only once those are already stored on an
                // instance that is then discarded.
                _AgentResourceName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AgentResourceName");
                OnAgentResourceNameChanged();
            }
        }
        private string _AgentResourceName;
        partial void OnAgentResourceNameChanging(string value);
        partial void OnAgentResourceNameChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_AgentResource_Agent", "Agent")]
        public ApplicationServer.Data.Agent Agent
        {
            get
            {
                // Returns the Value of the FK_AgentResource_Agent reference at the Agent role, the
                // other end of Agent.AgentResource. It is null when no agent is attached or
                // loaded.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.Agent>("BackupSolutionModel.FK_AgentResource_Agent", "Agent").Value;
            }
            // Null is passed to the reference's Value, so assigning null cuts this resource from
            // its Agent in the graph. A non-null agent also places this resource in that agent's
            // AgentResource collection, since both are ends of the same relationship.
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.Agent>("BackupSolutionModel.FK_AgentResource_Agent", "Agent").Value = value;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<ApplicationServer.Data.Agent> AgentReference
        {
            get
            {
                // The EntityReference itself, hidden from property grids by Browsable(false). It
                // exposes Load, IsLoaded and EntityKey for the Agent end.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.Agent>("BackupSolutionModel.FK_AgentResource_Agent", "Agent");
            }
            set
            {
                // A null EntityReference is ignored; clearing the Agent goes through the Agent
                // property instead.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ApplicationServer.Data.Agent>("BackupSolutionModel.FK_AgentResource_Agent", "Agent", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_AgentResourceMetaData_AgentResource", "AgentResourceMetaData")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<ApplicationServer.Data.AgentResourceMetaData> AgentResourceMetaData
        {
            get
            {
                // Returns the collection at the AgentResourceMetaData role of
                // FK_AgentResourceMetaData_AgentResource. Each call returns the manager's own
                // collection, so items added through one call are seen by the next.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ApplicationServer.Data.AgentResourceMetaData>("BackupSolutionModel.FK_AgentResourceMetaData_AgentResource", "AgentResourceMetaData");
            }
            set
            {
                // Null leaves the current collection in place; only a non-null collection reaches
                // InitializeRelatedCollection.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ApplicationServer.Data.AgentResourceMetaData>("BackupSolutionModel.FK_AgentResourceMetaData_AgentResource", "AgentResourceMetaData", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemEntry_AgentResource", "FileSystemEntry")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<ApplicationServer.Data.FileSystemEntry> FileSystemEntry
        {
            get
            {
                // FileSystemEntry rows of this resource, reached through
                // FK_FileSystemEntry_AgentResource. The collection holds only entries that have
                // been loaded or added, so an empty one does not by itself mean the database has
                // none.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ApplicationServer.Data.FileSystemEntry>("BackupSolutionModel.FK_FileSystemEntry_AgentResource", "FileSystemEntry");
            }
            set
            {
                // As with the other collections, a null assignment is ignored and the existing
                // collection stays.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ApplicationServer.Data.FileSystemEntry>("BackupSolutionModel.FK_FileSystemEntry_AgentResource", "FileSystemEntry", value);
                }
            }
        }

        #endregion
    }
}
