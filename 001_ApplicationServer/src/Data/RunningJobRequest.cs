/*
 * Defines an Entity Framework entity, derived from EntityObject, that maps the RunningJobRequest
 * type of the BackupSolutionModel model. Each scalar property wraps a private field, and its
 * setter brackets the write with ReportPropertyChanging and ReportPropertyChanged so an attached
 * context can track the change. Each navigation property looks up its related end through the
 * RelationshipManager, using the association name and the role name. One association links
 * RunningJobRequest to itself: RunningJobRequest1 is the collection end and RunningJobRequest2 is
 * the single-reference end.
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
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="RunningJobRequest")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class RunningJobRequest : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new RunningJobRequest object.
        /// </summary>
        /// <param name="runningJobRequestId">Initial value of the RunningJobRequestId property.</param>
        /// <param name="fileSystemJobId">Initial value of the FileSystemJobId property.</param>
        /// <param name="progress">Initial value of the Progress property.</param>
        /// <param name="scheduledIn">Initial value of the ScheduledIn property.</param>
        /// <param name="status">Initial value of the Status property.</param>
        public static RunningJobRequest CreateRunningJobRequest(global::System.Int64 runningJobRequestId, global::System.Int64 fileSystemJobId, global::System.Int32 progress, global::System.DateTime scheduledIn, global::System.Int32 status)
        {
            // The factory fills exactly the five properties marked IsNullable=false. Every other
            // scalar keeps its CLR default, which is null for the Nullable and string fields.
            RunningJobRequest runningJobRequest = new RunningJobRequest();
            // Each assignment runs through the property setter, not the field, so the change
            // notifications are raised here as well.
            runningJobRequest.RunningJobRequestId = runningJobRequestId;
            runningJobRequest.FileSystemJobId = fileSystemJobId;
            runningJobRequest.Progress = progress;
            runningJobRequest.ScheduledIn = scheduledIn;
            runningJobRequest.Status = status;
            return runningJobRequest;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 RunningJobRequestId
        {
            get
            {
                return _RunningJobRequestId;
            }
            set
            {
                // Only the key setter compares before notifying, so assigning the value it already
                // holds does nothing. For example, the factory passing 0 to a new object leaves it
                // silent. Assigning a different value to an attached entity's key goes through
                // ReportPropertyChanging, which Entity Framework does not allow for key members.
                if (_RunningJobRequestId != value)
                {
                    this.ReportPropertyChanging("RunningJobRequestId");
                    // For a non-nullable Int64, SetValidValue hands the value back unchanged, so
                    // every long is accepted.
                    _RunningJobRequestId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("RunningJobRequestId");
                }
            }
        }
        /// <summary>
        /// This backing field holds the entity key. Write it only through the property, or the
        /// context will not see the change.
        /// </summary>
        private global::System.Int64 _RunningJobRequestId;
    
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
                // Unlike the key, this setter and every setter after it raises both notifications
                // even when the new value equals the old one.
                this.ReportPropertyChanging("FileSystemJobId");
                _FileSystemJobId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("FileSystemJobId");
            }
        }
        /// <summary>
        /// Backing field for FileSystemJobId. Writing it directly skips the change notifications.
        /// </summary>
        private global::System.Int64 _FileSystemJobId;
    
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
                this.ReportPropertyChanging("StartTime");
                // The Nullable overload of SetValidValue accepts null, matching IsNullable=true on
                // the attribute.
                _StartTime = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("StartTime");
            }
        }
        /// <summary>
        /// Stays null until assigned, because the factory does not set it.
        /// </summary>
        private Nullable<global::System.DateTime> _StartTime;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> EndTime
        {
            get
            {
                return _EndTime;
            }
            set
            {
                this.ReportPropertyChanging("EndTime");
                // No check ties EndTime to StartTime here, so an end earlier than the start is
                // stored as given.
                _EndTime = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("EndTime");
            }
        }
        /// <summary>
        /// Stays null until assigned, because the factory does not set it.
        /// </summary>
        private Nullable<global::System.DateTime> _EndTime;
    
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
                this.ReportPropertyChanging("Progress");
                // No range check is applied: any Int32, including negatives or values above 100,
                // is stored as given.
                _Progress = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Progress");
            }
        }
        /// <summary>
        /// Backing field for Progress, set by the factory from its progress argument.
        /// </summary>
        private global::System.Int32 _Progress;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String PromptExpirationTimeSpan
        {
            get
            {
                return _PromptExpirationTimeSpan;
            }
            set
            {
                this.ReportPropertyChanging("PromptExpirationTimeSpan");
                // The second argument to SetValidValue is the nullability flag, so a null string
                // is accepted. If it were false, a null would raise a constraint error. The value
                // is kept as plain text, and nothing here parses it as a time span.
                _PromptExpirationTimeSpan = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PromptExpirationTimeSpan");
            }
        }
        /// <summary>
        /// Stays null unless assigned, because the factory leaves it out.
        /// </summary>
        private global::System.String _PromptExpirationTimeSpan;
    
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
                this.ReportPropertyChanging("ScheduledIn");
                // This property is non-nullable, so an instance made with new instead of the
                // factory holds DateTime.MinValue until it is set.
                _ScheduledIn = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ScheduledIn");
            }
        }
        /// <summary>
        /// Backing field for ScheduledIn, filled by the factory's scheduledIn argument.
        /// </summary>
        private global::System.DateTime _ScheduledIn;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> ScheduleOut
        {
            get
            {
                return _ScheduleOut;
            }
            set
            {
                this.ReportPropertyChanging("ScheduleOut");
                // The name differs from ScheduledIn, and the notification string must match this
                // property's own name exactly for tracking to record it.
                _ScheduleOut = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ScheduleOut");
            }
        }
        /// <summary>
        /// Stays null until assigned, because the factory does not set it.
        /// </summary>
        private Nullable<global::System.DateTime> _ScheduleOut;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int64> AgentId
        {
            get
            {
                return _AgentId;
            }
            set
            {
                this.ReportPropertyChanging("AgentId");
                // The setter only stores the id. It does not read or load the Agent navigation
                // property.
                _AgentId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("AgentId");
            }
        }
        /// <summary>
        /// Stays null until assigned, because the factory does not set it.
        /// </summary>
        private Nullable<global::System.Int64> _AgentId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int64> RunningJobRequestParentId
        {
            get
            {
                return _RunningJobRequestParentId;
            }
            set
            {
                this.ReportPropertyChanging("RunningJobRequestParentId");
                // Nullable, so null is a valid value here. The factory leaves it null.
                _RunningJobRequestParentId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("RunningJobRequestParentId");
            }
        }
        /// <summary>
        /// Backing field for RunningJobRequestParentId. Writing it directly skips the change
        /// notifications.
        /// </summary>
        private Nullable<global::System.Int64> _RunningJobRequestParentId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Status
        {
            get
            {
                return _Status;
            }
            set
            {
                this.ReportPropertyChanging("Status");
                // Any Int32 is accepted. No set of allowed status codes is enforced in this class.
                _Status = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Status");
            }
        }
        /// <summary>
        /// Backing field for Status, filled by the factory's status argument.
        /// </summary>
        private global::System.Int32 _Status;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int64> TapeId
        {
            get
            {
                return _TapeId;
            }
            set
            {
                this.ReportPropertyChanging("TapeId");
                // Nullable, so null is a valid value here. The factory leaves it null.
                _TapeId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("TapeId");
            }
        }
        /// <summary>
        /// Backing field for TapeId. Writing it directly skips the change notifications.
        /// </summary>
        private Nullable<global::System.Int64> _TapeId;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_RunningJobRequest_Agent", "Agent")]
        public Agent Agent
        {
            get
            {
                // Reads the Value of the same EntityReference that AgentReference returns. The
                // association string and the role string must both match the model, or the
                // RelationshipManager lookup fails at run time.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Agent>("BackupSolutionModel.FK_RunningJobRequest_Agent", "Agent").Value;
            }
            // Assigning a new Agent replaces the related end through the reference, and assigning
            // null clears it.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Agent>("BackupSolutionModel.FK_RunningJobRequest_Agent", "Agent").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Agent> AgentReference
        {
            get
            {
                // Returns the reference object itself, so callers can inspect or load it rather
                // than only reading its Value.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Agent>("BackupSolutionModel.FK_RunningJobRequest_Agent", "Agent");
            }
            set
            {
                // A null assignment is ignored, so the existing reference stays in place.
                // Otherwise InitializeRelatedReference attaches the given EntityReference as this
                // entity's end of the association.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Agent>("BackupSolutionModel.FK_RunningJobRequest_Agent", "Agent", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_RunningJobRequest_FileSystemJob", "FileSystemJob")]
        public FileSystemJob FileSystemJob
        {
            get
            {
                // Follows the FK_RunningJobRequest_FileSystemJob association to its single related
                // FileSystemJob, through the same reference that FileSystemJobReference exposes.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_RunningJobRequest_FileSystemJob", "FileSystemJob").Value;
            }
            // Assigning here changes the relationship through the EntityReference. It does not
            // write the FileSystemJobId field directly.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_RunningJobRequest_FileSystemJob", "FileSystemJob").Value = value;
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
                // Returns the EntityReference for the FileSystemJob end, built from the same
                // association and role strings as the FileSystemJob property.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_RunningJobRequest_FileSystemJob", "FileSystemJob");
            }
            set
            {
                // As with AgentReference, null is ignored and any other reference is attached with
                // InitializeRelatedReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<FileSystemJob>("BackupSolutionModel.FK_RunningJobRequest_FileSystemJob", "FileSystemJob", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Prompt_RunningJobRequest", "Prompt")]
        public EntityCollection<Prompt> Prompt
        {
            get
            {
                // Returns the live EntityCollection for the Prompt end of
                // FK_Prompt_RunningJobRequest, so adding or removing items there changes the
                // relationships.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Prompt>("BackupSolutionModel.FK_Prompt_RunningJobRequest", "Prompt");
            }
            set
            {
                // A null assignment is skipped, leaving the current collection in place. A
                // non-null one is attached with InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Prompt>("BackupSolutionModel.FK_Prompt_RunningJobRequest", "Prompt", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest1")]
        public EntityCollection<RunningJobRequest> RunningJobRequest1
        {
            get
            {
                // Collection end of the self-association: it holds the requests whose
                // RunningJobRequest2 reference points at this instance. For example, if
                // A.RunningJobRequest2 is B, then A appears in B.RunningJobRequest1.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest1");
            }
            set
            {
                // Null is ignored here, as in the other navigation setters.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest1", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest")]
        public RunningJobRequest RunningJobRequest2
        {
            get
            {
                // The role string is "RunningJobRequest", not the property name
                // RunningJobRequest2. That role is the single end of
                // FK_RunningJobRequest_RunningJobRequest, and the collection end is named
                // "RunningJobRequest1".
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest").Value;
            }
            // Setting this to another request makes that request the related single end for this
            // instance. Setting it to null removes the link.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<RunningJobRequest> RunningJobRequest2Reference
        {
            get
            {
                // Returns the EntityReference behind RunningJobRequest2, built from the same
                // association and role strings.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest");
            }
            set
            {
                // A null assignment leaves the existing self-reference unchanged.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_RunningJobRequest_Tape", "Tape")]
        public Tape Tape
        {
            get
            {
                // Follows FK_RunningJobRequest_Tape to the single related Tape, through the same
                // reference that TapeReference returns.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape>("BackupSolutionModel.FK_RunningJobRequest_Tape", "Tape").Value;
            }
            // Assigning here changes the relationship through the EntityReference. It does not
            // write the TapeId field directly.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape>("BackupSolutionModel.FK_RunningJobRequest_Tape", "Tape").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Tape> TapeReference
        {
            get
            {
                // Returns the EntityReference for the Tape end, so callers can work with the
                // reference itself instead of only its Value.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape>("BackupSolutionModel.FK_RunningJobRequest_Tape", "Tape");
            }
            set
            {
                // As with the other reference setters, null is ignored and any other reference is
                // attached with InitializeRelatedReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Tape>("BackupSolutionModel.FK_RunningJobRequest_Tape", "Tape", value);
                }
            }
        }

        #endregion
    }
}
