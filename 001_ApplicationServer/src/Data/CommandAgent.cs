/*
 * Maps the CommandAgent entity of BackupSolutionModel onto an Entity Framework EntityObject with a
 * long key, a required name, a required connection string, a required owner id, an OnlyForMe flag
 * and an optional type id. Each scalar setter, once past the key's equality guard, runs one order:
 * partial Changing hook, ReportPropertyChanging, SetValidValue, ReportPropertyChanged, partial
 * Changed hook. The navigation members keep no fields of their own and read and write through the
 * RelationshipManager by association and role name. CreateCommandAgent fills only the non-nullable
 * members, so CommandAgentTypeId stays null.
 */
namespace ApplicationServer.Data
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="CommandAgent")]
    public partial class CommandAgent : EntityObject
    {
        /// <summary>
        /// Create a new CommandAgent object.
        /// </summary>
        /// <param name="commandAgentId">Initial value of the CommandAgentId property.</param>
        /// <param name="commandAgentName">Initial value of the CommandAgentName property.</param>
        /// <param name="commandAgentConnectionString">Initial value of the CommandAgentConnectionString property.</param>
        /// <param name="userId">Initial value of the UserId property.</param>
        /// <param name="onlyForMe">Initial value of the OnlyForMe property.</param>
        public static CommandAgent CreateCommandAgent(global::System.Int64 commandAgentId, global::System.String commandAgentName, global::System.String commandAgentConnectionString, global::System.Int64 userId, global::System.Boolean onlyForMe)
        {
            // Each argument goes through its property setter rather than the backing field, so the
            // same validation applies. A null commandAgentName or commandAgentConnectionString
            // makes SetValidValue throw a ConstraintException, and no object is returned. A
            // commandAgentId of 0 equals the field's default, so the key setter's guard skips it
            // and the key still reads 0.
            CommandAgent commandAgent = new CommandAgent();
            commandAgent.CommandAgentId = commandAgentId;
            commandAgent.CommandAgentName = commandAgentName;
            commandAgent.CommandAgentConnectionString = commandAgentConnectionString;
            commandAgent.UserId = userId;
            commandAgent.OnlyForMe = onlyForMe;
            return commandAgent;
        }
        #region Primitive Properties
    
        /// <summary>
        /// Entity key. The guard below turns reassigning the current value into a no-op with no
        /// hooks and no notifications. On a fresh object the field is 0: setting 7 runs the full
        /// sequence, and setting 7 again does nothing. Once the entity is tracked and not newly
        /// added, the change tracker rejects a changed key.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 CommandAgentId
        {
            get
            {
                return _CommandAgentId;
            }
            set
            {
                if (_CommandAgentId != value)
                {
                    // The Changing hook runs before anything is reported, so an implementation
                    // that throws stops the assignment while the old key is still stored. If no
                    // part of the partial class implements the hook, the language drops the call.
                    OnCommandAgentIdChanging(value);
                    ReportPropertyChanging("CommandAgentId");
                    // For a long, SetValidValue returns the value unchanged. The store sits
                    // between the two reports, so Changing listeners still see the old key and
                    // Changed listeners see the new one.
                    _CommandAgentId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("CommandAgentId");
                    OnCommandAgentIdChanged();
                }
            }
        }
        private global::System.Int64 _CommandAgentId;
        partial void OnCommandAgentIdChanging(global::System.Int64 value);
        partial void OnCommandAgentIdChanged();

        /// <summary>
        /// Required name. Unlike the key, it has no equality guard, so every assignment, including
        /// the current value, raises both hooks and both notifications.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String CommandAgentName
        {
            get
            {
                return _CommandAgentName;
            }
            set
            {
                OnCommandAgentNameChanging(value);
                ReportPropertyChanging("CommandAgentName");
                // The false argument forbids null. A null value throws here after
                // ReportPropertyChanging has already gone out; the old name stays in the field and
                // ReportPropertyChanged is never raised.
                _CommandAgentName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("CommandAgentName");
                OnCommandAgentNameChanged();
            }
        }
        private global::System.String _CommandAgentName;
        partial void OnCommandAgentNameChanging(global::System.String value);
        partial void OnCommandAgentNameChanged();

        /// <summary>
        /// Required string marked DataMember, so it travels with the entity under DataContract
        /// serialization. SetValidValue below refuses null in the same way as for the name.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String CommandAgentConnectionString
        {
            get
            {
                return _CommandAgentConnectionString;
            }
            set
            {
                OnCommandAgentConnectionStringChanging(value);
                ReportPropertyChanging("CommandAgentConnectionString");
                _CommandAgentConnectionString = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("CommandAgentConnectionString");
                OnCommandAgentConnectionStringChanged();
            }
        }
        private global::System.String _CommandAgentConnectionString;
        partial void OnCommandAgentConnectionStringChanging(global::System.String value);
        partial void OnCommandAgentConnectionStringChanged();

        /// <summary>
        /// Optional type id that the factory never sets, so a new agent reads null. Assigning 3 and
        /// then null stores each value as given, with full notifications each time.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> CommandAgentTypeId
        {
            get
            {
                return _CommandAgentTypeId;
            }
            set
            {
                OnCommandAgentTypeIdChanging(value);
                ReportPropertyChanging("CommandAgentTypeId");
                _CommandAgentTypeId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CommandAgentTypeId");
                OnCommandAgentTypeIdChanged();
            }
        }
        private Nullable<global::System.Int32> _CommandAgentTypeId;
        partial void OnCommandAgentTypeIdChanging(Nullable<global::System.Int32> value);
        partial void OnCommandAgentTypeIdChanged();

        /// <summary>
        /// Required owner id. It is not part of the key, so it has no guard and starts at 0 until
        /// it is assigned.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                OnUserIdChanging(value);
                ReportPropertyChanging("UserId");
                _UserId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("UserId");
                OnUserIdChanged();
            }
        }
        private global::System.Int64 _UserId;
        partial void OnUserIdChanging(global::System.Int64 value);
        partial void OnUserIdChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean OnlyForMe
        {
            get
            {
                return _OnlyForMe;
            }
            set
            {
                OnOnlyForMeChanging(value);
                ReportPropertyChanging("OnlyForMe");
                _OnlyForMe = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("OnlyForMe");
                OnOnlyForMeChanged();
            }
        }
        private global::System.Boolean _OnlyForMe;
        partial void OnOnlyForMeChanging(global::System.Boolean value);
        partial void OnOnlyForMeChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_CommandAgent_CommandAgentType", "CommandAgentType")]
        public CommandAgentType CommandAgentType
        {
            // Reads through FK_CommandAgent_CommandAgentType. Both strings must match the model
            // metadata and the attribute above, or the relationship manager throws. Value is null
            // when the reference holds no entity, as on a new agent that was never given a type.
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CommandAgentType>("BackupSolutionModel.FK_CommandAgent_CommandAgentType", "CommandAgentType").Value;
            }
            // Assigning Value relates this agent to the type through the relationship manager,
            // which keeps the opposite end in step. Assigning null removes the relationship.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CommandAgentType>("BackupSolutionModel.FK_CommandAgent_CommandAgentType", "CommandAgentType").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<CommandAgentType> CommandAgentTypeReference
        {
            // Returns the EntityReference itself rather than its Value, for callers that need
            // Load, IsLoaded or EntityKey.
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CommandAgentType>("BackupSolutionModel.FK_CommandAgent_CommandAgentType", "CommandAgentType");
            }
            set
            {
                // Null is ignored and the existing reference stays. A non-null reference is passed
                // to InitializeRelatedReference, which attaches it to this entity, as when a
                // DataContract deserializer sets this member.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<CommandAgentType>("BackupSolutionModel.FK_CommandAgent_CommandAgentType", "CommandAgentType", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_CommandAgent_User", "User")]
        public User User
        {
            // The XmlIgnore and SoapIgnore attributes make XML and SOAP serializers skip this
            // member. DataMember still carries it under DataContract serialization. Value is null
            // when no User is related.
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_CommandAgent_User", "User").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_CommandAgent_User", "User").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<User> UserReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_CommandAgent_User", "User");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("BackupSolutionModel.FK_CommandAgent_User", "User", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Job_CommandAgent_CommandAgent", "Job_CommandAgent")]
        public EntityCollection<Job_CommandAgent> Job_CommandAgent
        {
            // Collection end of FK_Job_CommandAgent_CommandAgent, whose reference end is
            // Job_CommandAgent.CommandAgent. Adding a row to the returned collection relates that
            // row to this agent.
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_CommandAgent", "Job_CommandAgent");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_CommandAgent", "Job_CommandAgent", value);
                }
            }
        }

        #endregion
    }
}
