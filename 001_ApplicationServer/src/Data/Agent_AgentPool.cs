/*
 * Defines an Entity Framework entity for one link row between an agent and an agent pool, keyed by
 * Agent_AgentPoolId, with the ids of both sides held as non-nullable long scalars. The factory
 * sets all three scalars through their public setters. Each scalar setter runs a partial Changing
 * hook, tells the change tracker before and after writing the field, then runs a partial Changed
 * hook. Two navigation pairs, Agent with AgentReference and AgentPool with AgentPoolReference,
 * reach the related entities through the RelationshipManager using the relationship names
 * FK_Agent_AgentPool_Agent and FK_Agent_AgentPool_AgentPool.
 */
namespace ApplicationServer.Data
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Agent_AgentPool")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class Agent_AgentPool : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new Agent_AgentPool object.
        /// </summary>
        /// <param name="agent_AgentPoolId">Initial value of the Agent_AgentPoolId property.</param>
        /// <param name="agentPoolId">Initial value of the AgentPoolId property.</param>
        /// <param name="agentId">Initial value of the AgentId property.</param>
        public static Agent_AgentPool CreateAgent_AgentPool(long agent_AgentPoolId, long agentPoolId, long agentId)
        {
            // A new object starts with every scalar at 0 and both references empty; nothing here
            // adds it to a context, so the caller must do that for it to be saved.
            Agent_AgentPool agent_AgentPool = new Agent_AgentPool();
            // Traced with agent_AgentPoolId 0: the key setter sees 0 equal to the default and
            // skips everything, whereas with 5 it runs both hooks and both notifications.
            agent_AgentPool.Agent_AgentPoolId = agent_AgentPoolId;
            // The id setters below have no equality guard, so even an argument of 0 raises the
            // full notification sequence.
            agent_AgentPool.AgentPoolId = agentPoolId;
            agent_AgentPool.AgentId = agentId;
            return agent_AgentPool;
        }
        #endregion
        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public long Agent_AgentPoolId
        {
            get
            {
                return _Agent_AgentPoolId;
            }
            set
            {
                // Only the key setter compares first; reassigning the current key is a no-op and
                // reaches neither the hooks nor the tracker.
                if (_Agent_AgentPoolId != value)
                {
                    // The Changing hook fires before the field is written, so an implementation
                    // can still read the old key through the property.
                    OnAgent_AgentPoolIdChanging(value);
                    // The tracker records the original value on ReportPropertyChanging, so the
                    // field must not be written until after this call.
                    ReportPropertyChanging("Agent_AgentPoolId");
                    // For a long, SetValidValue hands the value back as given; there is no null
                    // case to reject.
                    _Agent_AgentPoolId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Agent_AgentPoolId");
                    OnAgent_AgentPoolIdChanged();
                }
            }
        }
        private long _Agent_AgentPoolId;
        /// <summary>
        /// Partial method declarations: without an implementing part, the compiler removes them and
        /// their calls.
        /// </summary>
        partial void OnAgent_AgentPoolIdChanging(long value);
        partial void OnAgent_AgentPoolIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public long AgentPoolId
        {
            get
            {
                return _AgentPoolId;
            }
            set
            {
                // Non-key setter: assigning the same AgentPoolId again still reaches the tracker
                // and marks the property modified.
                OnAgentPoolIdChanging(value);
                ReportPropertyChanging("AgentPoolId");
                _AgentPoolId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AgentPoolId");
                OnAgentPoolIdChanged();
            }
        }
        private long _AgentPoolId;
        partial void OnAgentPoolIdChanging(long value);
        partial void OnAgentPoolIdChanged();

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
                // Same pattern as AgentPoolId; AgentId is a long, so there is no null to reject
                // and any value is stored.
                OnAgentIdChanging(value);
                ReportPropertyChanging("AgentId");
                _AgentId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AgentId");
                OnAgentIdChanged();
            }
        }
        private long _AgentId;
        partial void OnAgentIdChanging(long value);
        partial void OnAgentIdChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Agent_AgentPool_Agent", "Agent")]
        public ApplicationServer.Data.Agent Agent
        {
            get
            {
                // Reads the target of the reference named by relationship FK_Agent_AgentPool_Agent
                // and role Agent; both strings must match the model exactly or the call fails at
                // run time.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.Agent>("BackupSolutionModel.FK_Agent_AgentPool_Agent", "Agent").Value;
            }
            // Setting Value replaces the related Agent; a null value removes the relationship.
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.Agent>("BackupSolutionModel.FK_Agent_AgentPool_Agent", "Agent").Value = value;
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
                // Hands back the EntityReference itself rather than its target, giving access to
                // members such as Load and IsLoaded.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.Agent>("BackupSolutionModel.FK_Agent_AgentPool_Agent", "Agent");
            }
            set
            {
                // Assigning null is silently ignored, so this setter cannot clear the reference;
                // clearing goes through the Agent property instead.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ApplicationServer.Data.Agent>("BackupSolutionModel.FK_Agent_AgentPool_Agent", "Agent", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Agent_AgentPool_AgentPool", "AgentPool")]
        public ApplicationServer.Data.AgentPool AgentPool
        {
            get
            {
                // Same lookup as Agent but on the pool side, with relationship
                // FK_Agent_AgentPool_AgentPool and role AgentPool.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_AgentPool", "AgentPool").Value;
            }
            // A pool assigned here replaces the old one in the relationship; the AgentPoolId
            // scalar is a separate property with its own setter.
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_AgentPool", "AgentPool").Value = value;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<ApplicationServer.Data.AgentPool> AgentPoolReference
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_AgentPool", "AgentPool");
            }
            set
            {
                // Only a non-null reference is installed, through InitializeRelatedReference under
                // the same relationship and role names the getter uses.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ApplicationServer.Data.AgentPool>("BackupSolutionModel.FK_Agent_AgentPool_AgentPool", "AgentPool", value);
                }
            }
        }

        #endregion
    }
}
