/*
 * Entity classes for Entity Framework's object-context API, mapped to the BackupSolutionModel
 * entities CommandAgent, CommandAgentType and FailedJobRequest. Each scalar setter runs the same
 * sequence: a partial Changing hook, ReportPropertyChanging, storing through
 * StructuralObject.SetValidValue, ReportPropertyChanged, and a partial Changed hook. That sequence
 * is how the context's change tracker learns of every assignment. Navigation properties keep no
 * fields. They read and write through the entity's RelationshipManager, keyed by relationship and
 * role names that must match the model. The static Create methods build a detached entity with
 * every non-nullable scalar set, and nullable ones left null.
 */
namespace EmbededFileSystemHsmClient
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    #region Enumerations
    #endregion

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
            // The entity starts detached from any context. It is tracked only once a context adds
            // or attaches it. Until then, the Report calls below only notify and record nothing in
            // a state manager.
            CommandAgent commandAgent = new CommandAgent();
            // The key setter skips work when the value is unchanged, so passing 0 here raises no
            // notifications: the field already holds the default 0 and the comparison 0 != 0 is
            // false.
            commandAgent.CommandAgentId = commandAgentId;
            commandAgent.CommandAgentName = commandAgentName;
            // A null connection string or name throws inside the setter, before the object is
            // returned. This is because both strings are stored with SetValidValue(value, false).
            commandAgent.CommandAgentConnectionString = commandAgentConnectionString;
            commandAgent.UserId = userId;
            commandAgent.OnlyForMe = onlyForMe;
            return commandAgent;
        }
        #region Primitive Properties
    
        /// <summary>
        /// EntityKeyProperty=true makes CommandAgentId the identity the context uses to match this
        /// object to its row. Two tracked objects with the same value cannot coexist in one
        /// context.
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
                // Only the key setters have this equality guard. Assigning the same key again
                // raises no Changing or Changed notification at all. Changing a key on an entity
                // the context already tracks is refused by ReportPropertyChanging.
                if (_CommandAgentId != value)
                {
                    // A partial hook; if no other part of the partial class implements it, the
                    // call and the evaluation of its argument are dropped. Here the field still
                    // holds the old value while the hook sees the new one.
                    OnCommandAgentIdChanging(value);
                    // Must come before the field is written, so the tracker can take the original
                    // value for the update it builds later. Reversing this line and the next would
                    // lose that original value.
                    ReportPropertyChanging("CommandAgentId");
                    // For a non-nullable Int64, SetValidValue returns the value as given; no range
                    // is enforced here.
                    _CommandAgentId = StructuralObject.SetValidValue(value);
                    // Paired with the earlier Changing call. It is what makes a tracked entity
                    // count this property as modified on the next save.
                    ReportPropertyChanged("CommandAgentId");
                    OnCommandAgentIdChanged();
                }
            }
        }
        /// <summary>
        /// The backing field is written only by the setter above, so every change to it passes
        /// through the notification sequence.
        /// </summary>
        private global::System.Int64 _CommandAgentId;
        partial void OnCommandAgentIdChanging(global::System.Int64 value);
        partial void OnCommandAgentIdChanged();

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
                // Non-key setters have no equality check, so assigning the same name again still
                // runs both hooks and both reports.
                OnCommandAgentNameChanging(value);
                ReportPropertyChanging("CommandAgentName");
                // Passing false declares the value non-nullable: a null throws a
                // ConstraintException and the field keeps its old value. An empty string is
                // accepted.
                _CommandAgentName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("CommandAgentName");
                OnCommandAgentNameChanged();
            }
        }
        private global::System.String _CommandAgentName;
        partial void OnCommandAgentNameChanging(global::System.String value);
        partial void OnCommandAgentNameChanged();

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
        /// Nullable scalar holding the foreign key of FK_CommandAgent_CommandAgentType. Null means
        /// no type is linked. The same link is also reachable through the CommandAgentType
        /// navigation property below.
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
                // The nullable overload of SetValidValue accepts null, so clearing the type id is
                // allowed here, unlike the string properties.
                _CommandAgentTypeId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CommandAgentTypeId");
                OnCommandAgentTypeIdChanged();
            }
        }
        private Nullable<global::System.Int32> _CommandAgentTypeId;
        partial void OnCommandAgentTypeIdChanging(Nullable<global::System.Int32> value);
        partial void OnCommandAgentTypeIdChanged();

        /// <summary>
        /// Non-nullable foreign key of FK_CommandAgent_User. Every CommandAgent therefore names a
        /// user, and the default 0 stays until the factory or caller sets it.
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

        /// <summary>
        /// Plain flag; SetValidValue for Boolean returns it unchanged, and false is both the
        /// default and a valid stored value.
        /// </summary>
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
            get
            {
                // Returns the related entity held by the reference for this relationship and role.
                // It gives null when no CommandAgentType is attached to this end.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CommandAgentType>("BackupSolutionModel.FK_CommandAgent_CommandAgentType", "CommandAgentType").Value;
            }
            // Assigning an entity links it through the relationship manager, and assigning null
            // removes the link. The other end's CommandAgent collection follows when both are
            // tracked.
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
            get
            {
                // Returns the EntityReference object itself rather than its target. Callers use it
                // to load, or to inspect the relationship without touching Value.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CommandAgentType>("BackupSolutionModel.FK_CommandAgent_CommandAgentType", "CommandAgentType");
            }
            set
            {
                // A null reference is ignored, so this setter cannot clear the relationship. A
                // non-null one is installed as this entity's reference for that role.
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
            get
            {
                // Same pattern as CommandAgentType, for the FK_CommandAgent_User relationship. It
                // gives null when no User is attached to this end.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_CommandAgent_User", "User").Value;
            }
            // Setting a User links this agent to it through the relationship manager; null removes
            // the link.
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
                // Returns the EntityReference for the User end, for code that loads or inspects
                // the relationship directly.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_CommandAgent_User", "User");
            }
            set
            {
                // As with CommandAgentTypeReference, null is ignored and a non-null reference is
                // installed for the User role.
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
            get
            {
                // Returns the relationship manager's collection for this role, so repeated reads
                // give the collection already held for this entity. Adding or removing items
                // changes the FK_Job_CommandAgent_CommandAgent links.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_CommandAgent", "Job_CommandAgent");
            }
            set
            {
                // Null is ignored. A non-null collection is installed as the collection for the
                // Job_CommandAgent role.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_CommandAgent", "Job_CommandAgent", value);
                }
            }
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="CommandAgentType")]
    public partial class CommandAgentType : EntityObject
    {
        /// <summary>
        /// Create a new CommandAgentType object.
        /// </summary>
        /// <param name="commandAgentTypeId">Initial value of the CommandAgentTypeId property.</param>
        /// <param name="commandAgentTypeName">Initial value of the CommandAgentTypeName property.</param>
        public static CommandAgentType CreateCommandAgentType(global::System.Int32 commandAgentTypeId, global::System.String commandAgentTypeName)
        {
            // Both parameters are required: the id is the key, and the name is a non-nullable
            // string. A null name throws here.
            CommandAgentType commandAgentType = new CommandAgentType();
            commandAgentType.CommandAgentTypeId = commandAgentTypeId;
            commandAgentType.CommandAgentTypeName = commandAgentTypeName;
            return commandAgentType;
        }
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 CommandAgentTypeId
        {
            get
            {
                return _CommandAgentTypeId;
            }
            set
            {
                // Key guard as in CommandAgent: re-assigning the same id raises nothing.
                // CreateCommandAgentType(0, ...) therefore skips the notifications for the id.
                if (_CommandAgentTypeId != value)
                {
                    OnCommandAgentTypeIdChanging(value);
                    ReportPropertyChanging("CommandAgentTypeId");
                    _CommandAgentTypeId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("CommandAgentTypeId");
                    OnCommandAgentTypeIdChanged();
                }
            }
        }
        private global::System.Int32 _CommandAgentTypeId;
        partial void OnCommandAgentTypeIdChanging(global::System.Int32 value);
        partial void OnCommandAgentTypeIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String CommandAgentTypeName
        {
            get
            {
                // Returns the stored name, which can be empty but, once set through the setter,
                // never null.
                return _CommandAgentTypeName;
            }
            set
            {
                OnCommandAgentTypeNameChanging(value);
                ReportPropertyChanging("CommandAgentTypeName");
                // Non-nullable string: null throws a ConstraintException and the previous name is
                // kept.
                _CommandAgentTypeName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("CommandAgentTypeName");
                OnCommandAgentTypeNameChanged();
            }
        }
        private global::System.String _CommandAgentTypeName;
        partial void OnCommandAgentTypeNameChanging(global::System.String value);
        partial void OnCommandAgentTypeNameChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_CommandAgent_CommandAgentType", "CommandAgent")]
        public EntityCollection<CommandAgent> CommandAgent
        {
            get
            {
                // The many side of FK_CommandAgent_CommandAgentType. Adding a CommandAgent here
                // makes its CommandAgentType reference point back to this object through
                // relationship fixup.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<CommandAgent>("BackupSolutionModel.FK_CommandAgent_CommandAgentType", "CommandAgent");
            }
            set
            {
                // Null is ignored, so assigning null neither clears nor replaces the collection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<CommandAgent>("BackupSolutionModel.FK_CommandAgent_CommandAgentType", "CommandAgent", value);
                }
            }
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="FailedJobRequest")]
    public partial class FailedJobRequest : EntityObject
    {
        /// <summary>
        /// Create a new FailedJobRequest object.
        /// </summary>
        /// <param name="failedJobRequestId">Initial value of the FailedJobRequestId property.</param>
        /// <param name="fileSystemJobId">Initial value of the FileSystemJobId property.</param>
        /// <param name="failTime">Initial value of the FailTime property.</param>
        /// <param name="failingReason">Initial value of the FailingReason property.</param>
        /// <param name="scheduledIn">Initial value of the ScheduledIn property.</param>
        /// <param name="progress">Initial value of the Progress property.</param>
        public static FailedJobRequest CreateFailedJobRequest(global::System.Int64 failedJobRequestId, global::System.Int64 fileSystemJobId, global::System.DateTime failTime, global::System.String failingReason, global::System.DateTime scheduledIn, global::System.Int32 progress)
        {
            // Sets the key and every non-nullable scalar. StartTime and ScheduledOut stay null,
            // and no FileSystemJob is linked until the navigation property or its reference is
            // set.
            FailedJobRequest failedJobRequest = new FailedJobRequest();
            failedJobRequest.FailedJobRequestId = failedJobRequestId;
            failedJobRequest.FileSystemJobId = fileSystemJobId;
            failedJobRequest.FailTime = failTime;
            failedJobRequest.FailingReason = failingReason;
            failedJobRequest.ScheduledIn = scheduledIn;
            // Progress is stored as given; no range such as 0 to 100 is checked here.
            failedJobRequest.Progress = progress;
            return failedJobRequest;
        }
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 FailedJobRequestId
        {
            get
            {
                return _FailedJobRequestId;
            }
            set
            {
                // Key guard: an unchanged id raises no notifications. CreateFailedJobRequest(0,
                // ...) therefore leaves the default key silently in place.
                if (_FailedJobRequestId != value)
                {
                    OnFailedJobRequestIdChanging(value);
                    ReportPropertyChanging("FailedJobRequestId");
                    _FailedJobRequestId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("FailedJobRequestId");
                    OnFailedJobRequestIdChanged();
                }
            }
        }
        private global::System.Int64 _FailedJobRequestId;
        partial void OnFailedJobRequestIdChanging(global::System.Int64 value);
        partial void OnFailedJobRequestIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 FileSystemJobId
        {
            get
            {
                return _FileSystemJobId;
            }
            set
            {
                // FileSystemJobId is not a key, so even an equal value passes through both Report
                // calls and both hooks.
                OnFileSystemJobIdChanging(value);
                ReportPropertyChanging("FileSystemJobId");
                _FileSystemJobId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FileSystemJobId");
                OnFileSystemJobIdChanged();
            }
        }
        private global::System.Int64 _FileSystemJobId;
        partial void OnFileSystemJobIdChanging(global::System.Int64 value);
        partial void OnFileSystemJobIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                // Nullable start time; null is stored as-is by the nullable overload.
                OnStartTimeChanging(value);
                ReportPropertyChanging("StartTime");
                _StartTime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("StartTime");
                OnStartTimeChanged();
            }
        }
        private Nullable<global::System.DateTime> _StartTime;
        partial void OnStartTimeChanging(Nullable<global::System.DateTime> value);
        partial void OnStartTimeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime FailTime
        {
            get
            {
                return _FailTime;
            }
            set
            {
                // The DateTime is stored unchanged, including its Kind, so callers decide whether
                // times are local or UTC.
                OnFailTimeChanging(value);
                ReportPropertyChanging("FailTime");
                _FailTime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FailTime");
                OnFailTimeChanged();
            }
        }
        private global::System.DateTime _FailTime;
        partial void OnFailTimeChanging(global::System.DateTime value);
        partial void OnFailTimeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String FailingReason
        {
            get
            {
                return _FailingReason;
            }
            set
            {
                OnFailingReasonChanging(value);
                ReportPropertyChanging("FailingReason");
                // Non-nullable string: a null reason throws a ConstraintException and keeps the
                // old value. An empty reason is accepted.
                _FailingReason = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("FailingReason");
                OnFailingReasonChanged();
            }
        }
        private global::System.String _FailingReason;
        partial void OnFailingReasonChanging(global::System.String value);
        partial void OnFailingReasonChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime ScheduledIn
        {
            get
            {
                return _ScheduledIn;
            }
            set
            {
                // ScheduledIn is required and has no null option. The default DateTime.MinValue
                // stays unless the factory or a caller sets it.
                OnScheduledInChanging(value);
                ReportPropertyChanging("ScheduledIn");
                _ScheduledIn = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ScheduledIn");
                OnScheduledInChanged();
            }
        }
        private global::System.DateTime _ScheduledIn;
        partial void OnScheduledInChanging(global::System.DateTime value);
        partial void OnScheduledInChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Progress
        {
            get
            {
                return _Progress;
            }
            set
            {
                OnProgressChanging(value);
                ReportPropertyChanging("Progress");
                _Progress = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Progress");
                OnProgressChanged();
            }
        }
        private global::System.Int32 _Progress;
        partial void OnProgressChanging(global::System.Int32 value);
        partial void OnProgressChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> ScheduledOut
        {
            get
            {
                return _ScheduledOut;
            }
            set
            {
                // Nullable counterpart of ScheduledIn; null is a valid stored value here.
                OnScheduledOutChanging(value);
                ReportPropertyChanging("ScheduledOut");
                _ScheduledOut = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ScheduledOut");
                OnScheduledOutChanged();
            }
        }
        private Nullable<global::System.DateTime> _ScheduledOut;
        partial void OnScheduledOutChanging(Nullable<global::System.DateTime> value);
        partial void OnScheduledOutChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FailedJobRequest_FileSystemJob", "FileSystemJob")]
        public FileSystemJob FileSystemJob
        {
            get
            {
                // Returns the FileSystemJob linked through FK_FailedJobRequest_FileSystemJob, or
                // null when none is attached.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_FailedJobRequest_FileSystemJob", "FileSystemJob").Value;
            }
            // Assigning a job links it through the relationship manager; null removes the link.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_FailedJobRequest_FileSystemJob", "FileSystemJob").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<FileSystemJob> FileSystemJobReference
        {
            get
            {
                // Returns the EntityReference for the FileSystemJob role, so callers can load or
                // inspect the link without reading Value.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_FailedJobRequest_FileSystemJob", "FileSystemJob");
            }
            set
            {
                // Null is ignored; a non-null reference is installed for the FileSystemJob role of
                // this entity.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<FileSystemJob>("BackupSolutionModel.FK_FailedJobRequest_FileSystemJob", "FileSystemJob", value);
                }
            }
        }

        #endregion
    }

    #region Complex Types
    
    #endregion
    
}
