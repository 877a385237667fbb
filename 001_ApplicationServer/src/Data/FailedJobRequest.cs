/*
 * Defines an Entity Framework entity for the FailedJobRequest entity set, holding a key, the id of
 * a related FileSystemJob, several timestamps, a reason string and an integer progress value. Each
 * scalar property keeps its value in a private backing field. Every setter runs the same sequence:
 * a partial Changing hook, ReportPropertyChanging, validation through
 * StructuralObject.SetValidValue, ReportPropertyChanged, then a partial Changed hook, so the
 * change tracker of any context the object is attached to records the edit. The FileSystemJob
 * navigation properties have no field of their own and read and write through the
 * RelationshipManager inherited from EntityObject.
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
            // Only the six non-nullable properties are set, so StartTime and ScheduledOut stay
            // null. Each assignment goes through the public setter, so a null failingReason makes
            // the FailingReason setter throw and no object is returned.
            FailedJobRequest failedJobRequest = new FailedJobRequest();
            failedJobRequest.FailedJobRequestId = failedJobRequestId;
            failedJobRequest.FileSystemJobId = fileSystemJobId;
            failedJobRequest.FailTime = failTime;
            failedJobRequest.FailingReason = failingReason;
            failedJobRequest.ScheduledIn = scheduledIn;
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
                // Only the key setter compares first. Assigning the value it already holds, for
                // example 5 over 5, skips both hooks and both change reports.
                if (_FailedJobRequestId != value)
                {
                    // This partial method has no body here, so if no other part of the partial
                    // class implements it, the call does nothing. It runs before
                    // ReportPropertyChanging, so it sees the new value while the field still holds
                    // the old one.
                    OnFailedJobRequestIdChanging(value);
                    // The change is reported before the field is written so the tracker can
                    // capture the original value. ReportPropertyChanged afterwards uses the same
                    // name string.
                    ReportPropertyChanging("FailedJobRequestId");
                    // For an Int64, SetValidValue returns the value unchanged, so no range is
                    // checked.
                    _FailedJobRequestId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("FailedJobRequestId");
                    OnFailedJobRequestIdChanged();
                }
            }
        }
        /// <summary>
        /// Backing field for the entity key. It stays 0 until the factory or a caller assigns a
        /// key.
        /// </summary>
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
                // Holds the foreign-key value for the FileSystemJob navigation property further
                // down. There is no equality check, so reassigning the current id still raises
                // both reports.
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
                // StartTime is nullable, so null is accepted and stored as is.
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
                OnFailTimeChanging(value);
                ReportPropertyChanging("FailTime");
                // A DateTime passes through SetValidValue unchanged. Nothing relates FailTime to
                // StartTime or ScheduledIn, so any ordering of these times is accepted.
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
                // The false argument marks the string as required, so SetValidValue throws a
                // ConstraintException on null. By then OnFailingReasonChanging and
                // ReportPropertyChanging have already run, but the field keeps its old value. An
                // empty string is accepted.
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
                // An Int32 passes through unchanged, so no range or sign check is applied here.
                // For example, -1 or 250 is stored as given.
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
                OnScheduledOutChanging(value);
                ReportPropertyChanging("ScheduledOut");
                // The factory never sets ScheduledOut, so a newly created request has it null
                // until a caller assigns it.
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
            // This property is a DataMember but is ignored by the XML and SOAP serializers, so
            // only data-contract serialization carries the related job.
            get
            {
                // The reference is looked up by the qualified relationship name, built from the
                // namespace and association name in the attribute above, and by the target role
                // name. Value is null when no related FileSystemJob is loaded or attached.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_FailedJobRequest_FileSystemJob", "FileSystemJob").Value;
            }
            // Assigning Value replaces the related job in the relationship manager, and assigning
            // null clears it.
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
                // Returns the EntityReference itself, which exposes Load, IsLoaded and the related
                // EntityKey, rather than the job object that FileSystemJob returns.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_FailedJobRequest_FileSystemJob", "FileSystemJob");
            }
            set
            {
                // A null assignment is ignored and the existing reference stays in place. A
                // non-null reference is passed to InitializeRelatedReference to become this
                // entity's reference for the relationship.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<FileSystemJob>("BackupSolutionModel.FK_FailedJobRequest_FileSystemJob", "FileSystemJob", value);
                }
            }
        }

        #endregion
    }
}
