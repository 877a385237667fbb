/*
 * Defines the tracked entity for the BackupSolutionModel entity type Job_CommandAgent. It links
 * one Job to one CommandAgent and holds three optional command strings plus a flag,
 * FailJobIfCommandFails. Each scalar setter runs the same sequence: a partial Changing hook,
 * ReportPropertyChanging, storing through StructuralObject.SetValidValue, ReportPropertyChanged,
 * and then a partial Changed hook. That sequence keeps Entity Framework change tracking informed.
 * Navigation properties hold no fields of their own; they read and write through the entity's
 * RelationshipManager, keyed by the association name and the role name. One of those associations
 * joins the type to itself.
 */
namespace HSMControlApplication
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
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
            // The factory sets only the three non-nullable Int64 values, and it sets them through
            // the property setters so that change notifications fire. PreCommand, PostCommand,
            // FailCommand, Job_CommandAgentParentId and FailJobIfCommandFails are left null. For
            // example, if you pass job_CommandAgentId = 0, the key setter finds that the field's
            // default of 0 is already equal and raises no notification for it.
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
            set
            {
                // The hooks and reports must stay in this order. ReportPropertyChanging must come
                // before the assignment and ReportPropertyChanged after it, because the change
                // tracker expects that pair around each write to the named property.
                OnJobIdChanging(value);
                ReportPropertyChanging("JobId");
                // For an Int64, SetValidValue returns the value unchanged. This setter has no
                // equality check, so assigning the current JobId still reports a change.
                _JobId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("JobId");
                OnJobIdChanged();
            }
        }
        private global::System.Int64 _JobId;
        /// <summary>
        /// These are partial methods. If no implementing declaration exists, the C# compiler
        /// removes the calls, so the hooks cost nothing unless another part of the class implements
        /// them.
        /// </summary>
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
            set
            {
                OnCommandAgentIdChanging(value);
                ReportPropertyChanging("CommandAgentId");
                // This works like JobId: there is no equality guard, and a long value passes
                // through SetValidValue unchanged.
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
                // The true argument marks the string as nullable, so SetValidValue accepts null
                // here and stores it as is.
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
                // This is nullable like PreCommand, and the same setter sequence applies.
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
                // This is nullable as well. Null and non-null values are stored without any
                // further check.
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
                // This returns the Value of the CommandAgent reference end. It is null when no
                // related CommandAgent is attached or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_CommandAgent", "CommandAgent").Value;
            }
            // Assigning through Value lets the RelationshipManager update the relationship on both
            // ends, rather than writing to a field here.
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
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_CommandAgent", "CommandAgent");
            }
            set
            {
                // A null assignment is ignored, and the existing reference stays in place.
                // InitializeRelatedReference is used only for a non-null EntityReference.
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
                // This is the Job end of FK_Job_CommandAgent_Job. It returns null when no Job is
                // related.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("BackupSolutionModel.FK_Job_CommandAgent_Job", "Job").Value;
            }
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
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("BackupSolutionModel.FK_Job_CommandAgent_Job", "Job");
            }
            set
            {
                // As with CommandAgentReference, a null value leaves the current Job reference
                // unchanged.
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
                // This is the many end, "Job_CommandAgent1", of an association whose two ends are
                // both Job_CommandAgent. The getter returns the manager's EntityCollection for
                // that end.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_Job_CommandAgent", "Job_CommandAgent1");
            }
            set
            {
                // A null collection is ignored. A non-null collection is handed to
                // InitializeRelatedCollection for this end.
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
                // This is the single-valued end, "Job_CommandAgent", of the same self-association
                // that Job_CommandAgent1 uses. So if entity A's Job_CommandAgent1 contains B, then
                // B's Job_CommandAgent2 refers to A.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_Job_CommandAgent", "Job_CommandAgent").Value;
            }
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
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job_CommandAgent>("BackupSolutionModel.FK_Job_CommandAgent_Job_CommandAgent", "Job_CommandAgent");
            }
            set
            {
                // A null value leaves the existing self-reference untouched.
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
                // Only the key property checks equality first. Assigning the same
                // Job_CommandAgentId again runs no hooks and raises no change notifications.
                if (_Job_CommandAgentId != value)
                {
                    OnJob_CommandAgentIdChanging(value);
                    ReportPropertyChanging("Job_CommandAgentId");
                    // SetValidValue passes the Int64 through unchanged. The value is stored
                    // between the changing and changed reports, like the other scalars.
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
            set
            {
                // The type is Nullable<Int64>, so null is a valid state. SetValidValue passes it
                // through.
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
            set
            {
                // The type is a nullable Boolean, so it has three states: null, true and false.
                // There is no equality guard, and every assignment reports a change.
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

}
