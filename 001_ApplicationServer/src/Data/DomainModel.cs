/*
 * Defines four BackupSolutionModel entities on Entity Framework's EntityObject. Job is owned by a
 * User and holds FileSystemJob, Job_CommandAgent and ScheduleUnit collections. Job_CommandAgent
 * ties one Job to one CommandAgent, carries optional pre, post and fail command strings, and
 * relates rows to each other. Prompt is a message tied to a RunningJobRequest, with an optional
 * boolean answer. Role collects Role_ServiceFunction and User_Role rows. Every scalar setter runs
 * hook, ReportPropertyChanging, SetValidValue, ReportPropertyChanged, hook, and only the key
 * setters skip an unchanged value.
 */
namespace ApplicationServer.Data
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Job")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Job : EntityObject
    {
        /// <summary>
        /// Create a new Job object.
        /// </summary>
        /// <param name="jobId">Initial value of the JobId property.</param>
        /// <param name="jobName">Initial value of the JobName property.</param>
        /// <param name="jobPriority">Initial value of the JobPriority property.</param>
        /// <param name="userId">Initial value of the UserId property.</param>
        /// <param name="isActive">Initial value of the IsActive property.</param>
        public static Job CreateJob(global::System.Int64 jobId, global::System.String jobName, global::System.Int32 jobPriority, global::System.Int64 userId, global::System.Boolean isActive)
        {
            // Builds a detached Job through the setters. A null jobName throws a
            // ConstraintException, and a jobId of 0 is skipped by the key guard and stays at its
            // default. jobPriority and userId are stored as given.
            Job job = new Job();
            job.JobId = jobId;
            job.JobName = jobName;
            job.JobPriority = jobPriority;
            job.UserId = userId;
            job.IsActive = isActive;
            return job;
        }
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 JobId
        {
            get
            {
                return _JobId;
            }
            set
            {
                // The equality guard keeps a repeated key assignment silent. Once the Job is
                // tracked and not newly added, the change tracker rejects a different key.
                if (_JobId != value)
                {
                    OnJobIdChanging(value);
                    ReportPropertyChanging("JobId");
                    _JobId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("JobId");
                    OnJobIdChanged();
                }
            }
        }
        private global::System.Int64 _JobId;
        partial void OnJobIdChanging(global::System.Int64 value);
        partial void OnJobIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String JobName
        {
            get
            {
                return _JobName;
            }
            set
            {
                // No guard here: assigning the name the Job already has still raises the hooks and
                // both notifications.
                OnJobNameChanging(value);
                ReportPropertyChanging("JobName");
                // With false as the second argument, null throws a ConstraintException after the
                // Changing report, so JobName keeps its previous value.
                _JobName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("JobName");
                OnJobNameChanged();
            }
        }
        private global::System.String _JobName;
        partial void OnJobNameChanging(global::System.String value);
        partial void OnJobNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 JobPriority
        {
            get
            {
                return _JobPriority;
            }
            // Any Int32 is accepted. Neither this setter nor SetValidValue bounds or orders
            // priorities, so -5 and int.MaxValue are both stored as given.
            set
            {
                OnJobPriorityChanging(value);
                ReportPropertyChanging("JobPriority");
                _JobPriority = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("JobPriority");
                OnJobPriorityChanged();
            }
        }
        private global::System.Int32 _JobPriority;
        partial void OnJobPriorityChanging(global::System.Int32 value);
        partial void OnJobPriorityChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 UserId
        {
            get
            {
                return _UserId;
            }
            // Required owner id with no guard, starting at 0 on a new object. It is a separate
            // member from the User navigation property below.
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
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean IsActive
        {
            get
            {
                return _IsActive;
            }
            // Required flag that defaults to false. Each assignment is reported, even when the
            // value does not change.
            set
            {
                OnIsActiveChanging(value);
                ReportPropertyChanging("IsActive");
                _IsActive = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsActive");
                OnIsActiveChanged();
            }
        }
        private global::System.Boolean _IsActive;
        partial void OnIsActiveChanging(global::System.Boolean value);
        partial void OnIsActiveChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemJob_Job", "FileSystemJob")]
        public EntityCollection<FileSystemJob> FileSystemJob
        {
            get
            {
                // Collection end of FK_FileSystemJob_Job. Adding an item to the returned
                // collection relates that FileSystemJob to this Job through the relationship
                // manager. The association and role strings must match the model metadata.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_Job", "FileSystemJob");
            }
            set
            {
                // A null assignment is ignored so the current collection stays. A non-null one is
                // attached through InitializeRelatedCollection, as when a DataContract
                // deserializer sets this member.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_Job", "FileSystemJob", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Job_CommandAgent_Job", "Job_CommandAgent")]
        public EntityCollection<Job_CommandAgent> Job_CommandAgent
        {
            get
            {
                // Many end of FK_Job_CommandAgent_Job. Each row listed here has this Job in its
                // Job reference, and changing one side through the relationship manager updates
                // the other.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_Job", "Job_CommandAgent");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_Job", "Job_CommandAgent", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Job_User", "User")]
        public User User
        {
            get
            {
                // Reads the owning User over FK_Job_User. The result is null when the reference is
                // empty, as on a new Job never assigned a User.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_Job_User", "User").Value;
            }
            // Assigning relates this Job to the User, and assigning null removes the relationship.
            // The relationship manager keeps the opposite end of FK_Job_User in step.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_Job_User", "User").Value = value;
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
                // Returns the EntityReference wrapper for FK_Job_User rather than the User, for
                // Load, IsLoaded or EntityKey access.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_Job_User", "User");
            }
            set
            {
                // Null is ignored. Any other reference is attached through
                // InitializeRelatedReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("BackupSolutionModel.FK_Job_User", "User", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_ScheduleUnit_Job", "ScheduleUnit")]
        public EntityCollection<ScheduleUnit> ScheduleUnit
        {
            get
            {
                // Collection end of FK_ScheduleUnit_Job. Adding to it relates a ScheduleUnit to
                // this Job.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_Job", "ScheduleUnit");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_Job", "ScheduleUnit", value);
                }
            }
        }

        #endregion

    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Job_CommandAgent")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Job_CommandAgent : EntityObject
    {
        /// <summary>
        /// Create a new Job_CommandAgent object.
        /// </summary>
        /// <param name="jobId">Initial value of the JobId property.</param>
        /// <param name="commandAgentId">Initial value of the CommandAgentId property.</param>
        /// <param name="job_CommandAgentId">Initial value of the Job_CommandAgentId property.</param>
        public static Job_CommandAgent CreateJob_CommandAgent(global::System.Int64 jobId, global::System.Int64 commandAgentId, global::System.Int64 job_CommandAgentId)
        {
            // JobId and CommandAgentId go through setters that have no guard, so both report even
            // when they are 0, and the key Job_CommandAgentId is set last. PreCommand,
            // PostCommand, FailCommand, Job_CommandAgentParentId and FailJobIfCommandFails stay
            // null.
            Job_CommandAgent job_CommandAgent = new Job_CommandAgent();
            job_CommandAgent.JobId = jobId;
            job_CommandAgent.CommandAgentId = commandAgentId;
            job_CommandAgent.Job_CommandAgentId = job_CommandAgentId;
            return job_CommandAgent;
        }
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 JobId
        {
            get
            {
                return _JobId;
            }
            // JobId is not a key here (EntityKeyProperty=false), so unlike Job.JobId it has no
            // equality guard, and each assignment fires the hooks and both reports.
            set
            {
                OnJobIdChanging(value);
                ReportPropertyChanging("JobId");
                _JobId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("JobId");
                OnJobIdChanged();
            }
        }
        private global::System.Int64 _JobId;
        partial void OnJobIdChanging(global::System.Int64 value);
        partial void OnJobIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 CommandAgentId
        {
            get
            {
                return _CommandAgentId;
            }
            // Same unguarded pattern as JobId. A new row reads 0 until the factory or a caller
            // assigns a value.
            set
            {
                OnCommandAgentIdChanging(value);
                ReportPropertyChanging("CommandAgentId");
                _CommandAgentId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CommandAgentId");
                OnCommandAgentIdChanged();
            }
        }
        private global::System.Int64 _CommandAgentId;
        partial void OnCommandAgentIdChanging(global::System.Int64 value);
        partial void OnCommandAgentIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String PreCommand
        {
            get
            {
                return _PreCommand;
            }
            set
            {
                OnPreCommandChanging(value);
                ReportPropertyChanging("PreCommand");
                // The true argument lets null through, so PreCommand can be cleared with null
                // without the ConstraintException that JobName would raise.
                _PreCommand = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("PreCommand");
                OnPreCommandChanged();
            }
        }
        private global::System.String _PreCommand;
        partial void OnPreCommandChanging(global::System.String value);
        partial void OnPreCommandChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String PostCommand
        {
            get
            {
                return _PostCommand;
            }
            set
            {
                OnPostCommandChanging(value);
                ReportPropertyChanging("PostCommand");
                // Nullable like PreCommand. SetValidValue stores null or any string as given.
                _PostCommand = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("PostCommand");
                OnPostCommandChanged();
            }
        }
        private global::System.String _PostCommand;
        partial void OnPostCommandChanging(global::System.String value);
        partial void OnPostCommandChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String FailCommand
        {
            get
            {
                return _FailCommand;
            }
            set
            {
                OnFailCommandChanging(value);
                ReportPropertyChanging("FailCommand");
                // Accepts null as well. As with the other command strings, the shown code does not
                // check content or length.
                _FailCommand = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("FailCommand");
                OnFailCommandChanged();
            }
        }
        private global::System.String _FailCommand;
        partial void OnFailCommandChanging(global::System.String value);
        partial void OnFailCommandChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Job_CommandAgent_CommandAgent", "CommandAgent")]
        public CommandAgent CommandAgent
        {
            get
            {
                // Reads the CommandAgent at the single end of FK_Job_CommandAgent_CommandAgent.
                // The result is null until one is related.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_CommandAgent", "CommandAgent").Value;
            }
            // Setting Value also adds this row to that agent's Job_CommandAgent collection through
            // the relationship manager, and null removes it.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_CommandAgent", "CommandAgent").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<CommandAgent> CommandAgentReference
        {
            get
            {
                // Returns the reference wrapper for FK_Job_CommandAgent_CommandAgent, with Load,
                // IsLoaded and EntityKey.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_CommandAgent", "CommandAgent");
            }
            set
            {
                // A null assignment is ignored, and the current reference stays.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_CommandAgent", "CommandAgent", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Job_CommandAgent_Job", "Job")]
        public Job Job
        {
            get
            {
                // Reads the Job at the single end of FK_Job_CommandAgent_Job. The result is null
                // on a new row that has not been related.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("BackupSolutionModel.FK_Job_CommandAgent_Job", "Job").Value;
            }
            // Assigning moves this row into the new Job's Job_CommandAgent collection and out of
            // the old one's, through the relationship manager.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("BackupSolutionModel.FK_Job_CommandAgent_Job", "Job").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Job> JobReference
        {
            get
            {
                // Returns the EntityReference for FK_Job_CommandAgent_Job rather than its Job.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("BackupSolutionModel.FK_Job_CommandAgent_Job", "Job");
            }
            set
            {
                // Null is ignored. A non-null reference is attached through
                // InitializeRelatedReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Job>("BackupSolutionModel.FK_Job_CommandAgent_Job", "Job", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Job_CommandAgent_Job_CommandAgent", "Job_CommandAgent1")]
        public EntityCollection<Job_CommandAgent> Job_CommandAgent1
        {
            get
            {
                // Collection end of the self-association FK_Job_CommandAgent_Job_CommandAgent,
                // under role Job_CommandAgent1. Its items are the rows whose Job_CommandAgent2
                // points at this row.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_Job_CommandAgent", "Job_CommandAgent1");
            }
            set
            {
                // A null collection is ignored.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_Job_CommandAgent", "Job_CommandAgent1", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Job_CommandAgent_Job_CommandAgent", "Job_CommandAgent")]
        public Job_CommandAgent Job_CommandAgent2
        {
            get
            {
                // Reference end of the same self-association. The property is named
                // Job_CommandAgent2, but its role string is Job_CommandAgent, so a rename must
                // keep the role string unchanged. Setting row B's Job_CommandAgent2 to row A puts
                // B into A's Job_CommandAgent1 collection.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_Job_CommandAgent", "Job_CommandAgent").Value;
            }
            // Assigning null detaches this row from the other row's Job_CommandAgent1 collection.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_Job_CommandAgent", "Job_CommandAgent").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Job_CommandAgent> Job_CommandAgent2Reference
        {
            get
            {
                // Wrapper for the self-association reference, under the role Job_CommandAgent.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_Job_CommandAgent", "Job_CommandAgent");
            }
            set
            {
                // Null is ignored; otherwise the reference is attached through
                // InitializeRelatedReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_Job_CommandAgent", "Job_CommandAgent", value);
                }
            }
        }

        #endregion

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 Job_CommandAgentId
        {
            get
            {
                return _Job_CommandAgentId;
            }
            set
            {
                // Entity key of Job_CommandAgent, declared after the navigation region. The guard
                // makes repeated assignments of the same value silent, and a different value on a
                // tracked, non-added row is rejected by the change tracker.
                if (_Job_CommandAgentId != value)
                {
                    OnJob_CommandAgentIdChanging(value);
                    ReportPropertyChanging("Job_CommandAgentId");
                    _Job_CommandAgentId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Job_CommandAgentId");
                    OnJob_CommandAgentIdChanged();
                }
            }
        }
        private global::System.Int64 _Job_CommandAgentId;
        partial void OnJob_CommandAgentIdChanging(global::System.Int64 value);
        partial void OnJob_CommandAgentIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int64> Job_CommandAgentParentId
        {
            get
            {
                return _Job_CommandAgentParentId;
            }
            // Optional long, null by default. SetValidValue stores null or any value as given,
            // with no range check.
            set
            {
                OnJob_CommandAgentParentIdChanging(value);
                ReportPropertyChanging("Job_CommandAgentParentId");
                _Job_CommandAgentParentId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Job_CommandAgentParentId");
                OnJob_CommandAgentParentIdChanged();
            }
        }
        private Nullable<global::System.Int64> _Job_CommandAgentParentId;
        partial void OnJob_CommandAgentParentIdChanging(Nullable<global::System.Int64> value);
        partial void OnJob_CommandAgentParentIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Boolean> FailJobIfCommandFails
        {
            get
            {
                return _FailJobIfCommandFails;
            }
            // Nullable bool with three states (null, true, false), and no default is applied here.
            // A new row reads null until a value is assigned.
            set
            {
                OnFailJobIfCommandFailsChanging(value);
                ReportPropertyChanging("FailJobIfCommandFails");
                _FailJobIfCommandFails = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FailJobIfCommandFails");
                OnFailJobIfCommandFailsChanged();
            }
        }
        private Nullable<global::System.Boolean> _FailJobIfCommandFails;
        partial void OnFailJobIfCommandFailsChanging(Nullable<global::System.Boolean> value);
        partial void OnFailJobIfCommandFailsChanged();
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Prompt")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Prompt : EntityObject
    {
        /// <summary>
        /// Create a new Prompt object.
        /// </summary>
        /// <param name="promptId">Initial value of the PromptId property.</param>
        /// <param name="promptMessage">Initial value of the PromptMessage property.</param>
        /// <param name="runningJobRequestId">Initial value of the RunningJobRequestId property.</param>
        /// <param name="agentIsWaiting">Initial value of the AgentIsWaiting property.</param>
        public static Prompt CreatePrompt(global::System.Int64 promptId, global::System.String promptMessage, global::System.Int64 runningJobRequestId, global::System.Boolean agentIsWaiting)
        {
            // Builds a detached Prompt. A null promptMessage throws a ConstraintException.
            // PromptAnswer and PromptPath are left null, and a promptId of 0 is skipped by the key
            // guard.
            Prompt prompt = new Prompt();
            prompt.PromptId = promptId;
            prompt.PromptMessage = promptMessage;
            prompt.RunningJobRequestId = runningJobRequestId;
            prompt.AgentIsWaiting = agentIsWaiting;
            return prompt;
        }
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 PromptId
        {
            get
            {
                return _PromptId;
            }
            set
            {
                // The key guard skips unchanged values. A changed key on a tracked, non-added
                // Prompt is rejected by the change tracker.
                if (_PromptId != value)
                {
                    OnPromptIdChanging(value);
                    ReportPropertyChanging("PromptId");
                    _PromptId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PromptId");
                    OnPromptIdChanged();
                }
            }
        }
        private global::System.Int64 _PromptId;
        partial void OnPromptIdChanging(global::System.Int64 value);
        partial void OnPromptIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String PromptMessage
        {
            get
            {
                return _PromptMessage;
            }
            set
            {
                OnPromptMessageChanging(value);
                ReportPropertyChanging("PromptMessage");
                // Required text. Null throws here after the Changing report, and the old message
                // stays.
                _PromptMessage = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("PromptMessage");
                OnPromptMessageChanged();
            }
        }
        private global::System.String _PromptMessage;
        partial void OnPromptMessageChanging(global::System.String value);
        partial void OnPromptMessageChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Boolean> PromptAnswer
        {
            get
            {
                return _PromptAnswer;
            }
            // Nullable bool that the factory does not set, so a new Prompt reads null until true
            // or false is assigned.
            set
            {
                OnPromptAnswerChanging(value);
                ReportPropertyChanging("PromptAnswer");
                _PromptAnswer = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("PromptAnswer");
                OnPromptAnswerChanged();
            }
        }
        private Nullable<global::System.Boolean> _PromptAnswer;
        partial void OnPromptAnswerChanging(Nullable<global::System.Boolean> value);
        partial void OnPromptAnswerChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 RunningJobRequestId
        {
            get
            {
                return _RunningJobRequestId;
            }
            // Required long with no guard; every assignment, even of the same id, is reported.
            set
            {
                OnRunningJobRequestIdChanging(value);
                ReportPropertyChanging("RunningJobRequestId");
                _RunningJobRequestId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("RunningJobRequestId");
                OnRunningJobRequestIdChanged();
            }
        }
        private global::System.Int64 _RunningJobRequestId;
        partial void OnRunningJobRequestIdChanging(global::System.Int64 value);
        partial void OnRunningJobRequestIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String PromptPath
        {
            get
            {
                return _PromptPath;
            }
            set
            {
                OnPromptPathChanging(value);
                ReportPropertyChanging("PromptPath");
                // The true argument accepts null, so PromptPath may stay unset.
                _PromptPath = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("PromptPath");
                OnPromptPathChanged();
            }
        }
        private global::System.String _PromptPath;
        partial void OnPromptPathChanging(global::System.String value);
        partial void OnPromptPathChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean AgentIsWaiting
        {
            get
            {
                return _AgentIsWaiting;
            }
            // Required flag given by the factory. Each assignment raises both hooks and both
            // reports.
            set
            {
                OnAgentIsWaitingChanging(value);
                ReportPropertyChanging("AgentIsWaiting");
                _AgentIsWaiting = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AgentIsWaiting");
                OnAgentIsWaitingChanged();
            }
        }
        private global::System.Boolean _AgentIsWaiting;
        partial void OnAgentIsWaitingChanging(global::System.Boolean value);
        partial void OnAgentIsWaitingChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Prompt_RunningJobRequest", "RunningJobRequest")]
        public RunningJobRequest RunningJobRequest
        {
            get
            {
                // Reads the RunningJobRequest over FK_Prompt_RunningJobRequest. The result is null
                // when the reference is empty.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_Prompt_RunningJobRequest", "RunningJobRequest").Value;
            }
            // Assigning relates this Prompt to the request, and null removes the relationship.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_Prompt_RunningJobRequest", "RunningJobRequest").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<RunningJobRequest> RunningJobRequestReference
        {
            get
            {
                // Returns the EntityReference wrapper for FK_Prompt_RunningJobRequest.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_Prompt_RunningJobRequest", "RunningJobRequest");
            }
            set
            {
                // A null assignment is ignored, so the current reference stays.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_Prompt_RunningJobRequest", "RunningJobRequest", value);
                }
            }
        }

        #endregion

    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Role")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Role : EntityObject
    {
        /// <summary>
        /// Create a new Role object.
        /// </summary>
        /// <param name="roleId">Initial value of the RoleId property.</param>
        /// <param name="roleName">Initial value of the RoleName property.</param>
        public static Role CreateRole(global::System.Int64 roleId, global::System.String roleName)
        {
            // Builds a detached Role through the setters. A null roleName throws, RoleDescription
            // stays null, and a roleId of 0 is skipped by the guard.
            Role role = new Role();
            role.RoleId = roleId;
            role.RoleName = roleName;
            return role;
        }
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 RoleId
        {
            get
            {
                return _RoleId;
            }
            set
            {
                // Same key guard as the other entities: an unchanged value produces no hooks and
                // no reports.
                if (_RoleId != value)
                {
                    OnRoleIdChanging(value);
                    ReportPropertyChanging("RoleId");
                    _RoleId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("RoleId");
                    OnRoleIdChanged();
                }
            }
        }
        private global::System.Int64 _RoleId;
        partial void OnRoleIdChanging(global::System.Int64 value);
        partial void OnRoleIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String RoleName
        {
            get
            {
                return _RoleName;
            }
            set
            {
                OnRoleNameChanging(value);
                ReportPropertyChanging("RoleName");
                // The false argument refuses null. The name stays as it was, although
                // ReportPropertyChanging has already been raised.
                _RoleName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("RoleName");
                OnRoleNameChanged();
            }
        }
        private global::System.String _RoleName;
        partial void OnRoleNameChanging(global::System.String value);
        partial void OnRoleNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String RoleDescription
        {
            get
            {
                return _RoleDescription;
            }
            set
            {
                OnRoleDescriptionChanging(value);
                ReportPropertyChanging("RoleDescription");
                // Optional description that accepts null and is not set by CreateRole.
                _RoleDescription = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("RoleDescription");
                OnRoleDescriptionChanged();
            }
        }
        private global::System.String _RoleDescription;
        partial void OnRoleDescriptionChanging(global::System.String value);
        partial void OnRoleDescriptionChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Role_ServiceFunction_Role", "Role_ServiceFunction")]
        public EntityCollection<Role_ServiceFunction> Role_ServiceFunction
        {
            get
            {
                // Collection end of FK_Role_ServiceFunction_Role. Adding a Role_ServiceFunction
                // relates it to this Role.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Role_ServiceFunction>("BackupSolutionModel.FK_Role_ServiceFunction_Role", "Role_ServiceFunction");
            }
            set
            {
                // Null is ignored; a non-null collection is attached through
                // InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Role_ServiceFunction>("BackupSolutionModel.FK_Role_ServiceFunction_Role", "Role_ServiceFunction", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_User_Role_Role", "User_Role")]
        public EntityCollection<User_Role> User_Role
        {
            get
            {
                // Collection end of FK_User_Role_Role, listing the User_Role rows that point at
                // this Role.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<User_Role>("BackupSolutionModel.FK_User_Role_Role", "User_Role");
            }
            set
            {
                // A null assignment is ignored, so the existing collection stays.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<User_Role>("BackupSolutionModel.FK_User_Role_Role", "User_Role", value);
                }
            }
        }

        #endregion

    }

}
