/*
 * Defines the Entity Framework entity for one file-system job record. Its scalar columns hold its
 * key, a job id, a request string, a creation date, a name, a priority, completion and retry
 * settings, and optional tape-pool, agent-pool and parent ids. Scalar setters here declare no
 * partial hooks. Each wraps its write in ReportPropertyChanging and ReportPropertyChanged, and
 * only the key setter first compares the new value with the current one. Navigation properties
 * reach an AgentPool, a TapePool and a Job by reference, and another FileSystemJob through a
 * self-relationship read from both ends. They also reach collections of FailedJobRequest,
 * RunningJobRequest and SuccessFulJobRequest records, all through the relationship manager
 * inherited from EntityObject.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
namespace ApplicationServer.Data
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="FileSystemJob")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class FileSystemJob : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new FileSystemJob object.
        /// </summary>
        /// <param name="fileSystemJobId">Initial value of the FileSystemJobId property.</param>
        /// <param name="jobId">Initial value of the JobId property.</param>
        /// <param name="jobRequest">Initial value of the JobRequest property.</param>
        /// <param name="jobCreationDate">Initial value of the JobCreationDate property.</param>
        /// <param name="fileSystemJobName">Initial value of the FileSystemJobName property.</param>
        /// <param name="priorityInJob">Initial value of the PriorityInJob property.</param>
        /// <param name="completable">Initial value of the Completable property.</param>
        /// <param name="deleteOnComplete">Initial value of the DeleteOnComplete property.</param>
        /// <param name="retryOnFail">Initial value of the RetryOnFail property.</param>
        public static FileSystemJob CreateFileSystemJob(global::System.Int64 fileSystemJobId, global::System.Int64 jobId, global::System.String jobRequest, global::System.DateTime jobCreationDate, global::System.String fileSystemJobName, global::System.Int32 priorityInJob, global::System.Boolean completable, global::System.Boolean deleteOnComplete, global::System.Int32 retryOnFail)
        {
            // A new instance starts detached with every field at its default, so the three
            // nullable ids stay null unless a caller sets them later.
            FileSystemJob fileSystemJob = new FileSystemJob();
            // With fileSystemJobId 0 the key setter's equality test fails against the default 0,
            // so nothing is reported; with 15 the change is reported and stored.
            fileSystemJob.FileSystemJobId = fileSystemJobId;
            fileSystemJob.JobId = jobId;
            // JobRequest and FileSystemJobName use setters that reject null, so passing null for
            // either makes SetValidValue throw a ConstraintException and the factory returns
            // nothing.
            fileSystemJob.JobRequest = jobRequest;
            fileSystemJob.JobCreationDate = jobCreationDate;
            fileSystemJob.FileSystemJobName = fileSystemJobName;
            // PriorityInJob and RetryOnFail are plain ints with no range check, so values such as
            // -1 are stored as given.
            fileSystemJob.PriorityInJob = priorityInJob;
            // False is already the default for both booleans, yet these setters still report a
            // change because they have no equality test.
            fileSystemJob.Completable = completable;
            fileSystemJob.DeleteOnComplete = deleteOnComplete;
            fileSystemJob.RetryOnFail = retryOnFail;
            return fileSystemJob;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 FileSystemJobId
        {
            get
            {
                return _FileSystemJobId;
            }
            set
            {
                // Only this key setter compares before writing, so reassigning the current id
                // raises no notifications.
                if (_FileSystemJobId != value)
                {
                    // Reported before the write so the tracker sees the old key; no partial hook
                    // is declared for this or any other property in the class.
                    ReportPropertyChanging("FileSystemJobId");
                    // For a long, SetValidValue passes the value through unchanged.
                    _FileSystemJobId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("FileSystemJobId");
                }
            }
        }
        private global::System.Int64 _FileSystemJobId;
    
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
                // With no equality test, every assignment reports a change, even when the value is
                // unchanged.
                ReportPropertyChanging("JobId");
                // The setter writes only this scalar; it makes no call on JobReference.
                _JobId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("JobId");
            }
        }
        private global::System.Int64 _JobId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String JobRequest
        {
            get
            {
                return _JobRequest;
            }
            set
            {
                ReportPropertyChanging("JobRequest");
                // False forbids null: a null JobRequest makes SetValidValue throw a
                // ConstraintException, and the field keeps its old value. An empty string passes.
                _JobRequest = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("JobRequest");
            }
        }
        private global::System.String _JobRequest;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int64> JobTargetedTapePoolId
        {
            get
            {
                return _JobTargetedTapePoolId;
            }
            set
            {
                // Nullable, so null means no tape pool id is held; the setter does not update
                // TapePoolReference.
                ReportPropertyChanging("JobTargetedTapePoolId");
                _JobTargetedTapePoolId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("JobTargetedTapePoolId");
            }
        }
        private Nullable<global::System.Int64> _JobTargetedTapePoolId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int64> JobTargetedAgentPoolId
        {
            get
            {
                return _JobTargetedAgentPoolId;
            }
            set
            {
                // Nullable like the tape pool id; the setter writes only this scalar and leaves
                // AgentPoolReference alone.
                ReportPropertyChanging("JobTargetedAgentPoolId");
                _JobTargetedAgentPoolId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("JobTargetedAgentPoolId");
            }
        }
        private Nullable<global::System.Int64> _JobTargetedAgentPoolId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime JobCreationDate
        {
            get
            {
                return _JobCreationDate;
            }
            set
            {
                // A non-nullable DateTime, so a new instance holds DateTime.MinValue until the
                // factory or a caller sets it; no kind or range check is applied.
                ReportPropertyChanging("JobCreationDate");
                _JobCreationDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("JobCreationDate");
            }
        }
        private global::System.DateTime _JobCreationDate;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String FileSystemJobName
        {
            get
            {
                return _FileSystemJobName;
            }
            set
            {
                ReportPropertyChanging("FileSystemJobName");
                // Same null rule as JobRequest: only null is rejected, so an empty name is stored
                // as given.
                _FileSystemJobName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("FileSystemJobName");
            }
        }
        private global::System.String _FileSystemJobName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 PriorityInJob
        {
            get
            {
                return _PriorityInJob;
            }
            set
            {
                ReportPropertyChanging("PriorityInJob");
                // Any int is stored; the setter sets no bounds, so both int.MinValue and
                // int.MaxValue are kept as passed.
                _PriorityInJob = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("PriorityInJob");
            }
        }
        private global::System.Int32 _PriorityInJob;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean Completable
        {
            get
            {
                return _Completable;
            }
            set
            {
                ReportPropertyChanging("Completable");
                // Stored as passed; nothing in this class reads this flag or DeleteOnComplete.
                _Completable = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Completable");
            }
        }
        private global::System.Boolean _Completable;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean DeleteOnComplete
        {
            get
            {
                return _DeleteOnComplete;
            }
            set
            {
                ReportPropertyChanging("DeleteOnComplete");
                _DeleteOnComplete = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DeleteOnComplete");
            }
        }
        private global::System.Boolean _DeleteOnComplete;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int64> FileSystemJobParentId
        {
            get
            {
                return _FileSystemJobParentId;
            }
            set
            {
                // Nullable, so a job can hold no parent id; the setter does not touch
                // FileSystemJob2Reference.
                ReportPropertyChanging("FileSystemJobParentId");
                _FileSystemJobParentId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FileSystemJobParentId");
            }
        }
        private Nullable<global::System.Int64> _FileSystemJobParentId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 RetryOnFail
        {
            get
            {
                return _RetryOnFail;
            }
            set
            {
                // Typed as an int rather than a flag, and stored with no clamp at 0.
                ReportPropertyChanging("RetryOnFail");
                _RetryOnFail = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("RetryOnFail");
            }
        }
        private global::System.Int32 _RetryOnFail;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemJob_AgentPool", "AgentPool")]
        public AgentPool AgentPool
        {
            get
            {
                // Reads the related AgentPool, or null when none is set or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<AgentPool>("BackupSolutionModel.FK_FileSystemJob_AgentPool", "AgentPool").Value;
            }
            // Assigning null through Value clears the link. This differs from AgentPoolReference,
            // whose setter ignores null.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<AgentPool>("BackupSolutionModel.FK_FileSystemJob_AgentPool", "AgentPool").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<AgentPool> AgentPoolReference
        {
            get
            {
                // Returns the EntityReference, through which Load or EntityKey can be used without
                // reading Value.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<AgentPool>("BackupSolutionModel.FK_FileSystemJob_AgentPool", "AgentPool");
            }
            set
            {
                // A null assignment is ignored and the existing reference stays; only a non-null
                // value is handed to InitializeRelatedReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<AgentPool>("BackupSolutionModel.FK_FileSystemJob_AgentPool", "AgentPool", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FailedJobRequest_FileSystemJob", "FailedJobRequest")]
        public EntityCollection<FailedJobRequest> FailedJobRequest
        {
            get
            {
                // The live collection of FailedJobRequest rows; Add and Remove on it change
                // relationships, and it may hold nothing until loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<FailedJobRequest>("BackupSolutionModel.FK_FailedJobRequest_FileSystemJob", "FailedJobRequest");
            }
            set
            {
                // Null is ignored so the relationship manager keeps its current collection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<FailedJobRequest>("BackupSolutionModel.FK_FailedJobRequest_FileSystemJob", "FailedJobRequest", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemJob_FileSystemJob", "FileSystemJob1")]
        public EntityCollection<FileSystemJob> FileSystemJob1
        {
            get
            {
                // Collection end of the self-relationship: the jobs whose FileSystemJob2 points at
                // this one. Role names FileSystemJob1 here and FileSystemJob on the reference end
                // must both match the model.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_FileSystemJob", "FileSystemJob1");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_FileSystemJob", "FileSystemJob1", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemJob_FileSystemJob", "FileSystemJob")]
        public FileSystemJob FileSystemJob2
        {
            get
            {
                // Reference end of the same self-relationship: the single job in role
                // FileSystemJob, or null when none is set or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_FileSystemJob", "FileSystemJob").Value;
            }
            // Setting a job here links this one into that job's FileSystemJob1 collection, and
            // assigning null removes the link.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_FileSystemJob", "FileSystemJob").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<FileSystemJob> FileSystemJob2Reference
        {
            get
            {
                // Returns the EntityReference for role FileSystemJob, the same reference whose
                // Value FileSystemJob2 reads.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_FileSystemJob", "FileSystemJob");
            }
            set
            {
                // Null is ignored, so assigning null here leaves the self-link in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_FileSystemJob", "FileSystemJob", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemJob_Job", "Job")]
        public Job Job
        {
            get
            {
                // Reads the related Job, or null when none is set or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("BackupSolutionModel.FK_FileSystemJob_Job", "Job").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("BackupSolutionModel.FK_FileSystemJob_Job", "Job").Value = value;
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
                // Returns the EntityReference to the Job, through which Load or EntityKey can be
                // used.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("BackupSolutionModel.FK_FileSystemJob_Job", "Job");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Job>("BackupSolutionModel.FK_FileSystemJob_Job", "Job", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemJob_TapePool", "TapePool")]
        public TapePool TapePool
        {
            get
            {
                // Reads the related TapePool, or null when none is set or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<TapePool>("BackupSolutionModel.FK_FileSystemJob_TapePool", "TapePool").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<TapePool>("BackupSolutionModel.FK_FileSystemJob_TapePool", "TapePool").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<TapePool> TapePoolReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<TapePool>("BackupSolutionModel.FK_FileSystemJob_TapePool", "TapePool");
            }
            set
            {
                // A null assignment is ignored, unlike assigning null to TapePool, which clears
                // the link.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<TapePool>("BackupSolutionModel.FK_FileSystemJob_TapePool", "TapePool", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_RunningJobRequest_FileSystemJob", "RunningJobRequest")]
        public EntityCollection<RunningJobRequest> RunningJobRequest
        {
            get
            {
                // The live collection of RunningJobRequest rows; Add and Remove on it change
                // relationships.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_FileSystemJob", "RunningJobRequest");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_FileSystemJob", "RunningJobRequest", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_SuccessFulJobRequest_FileSystemJob", "SuccessFulJobRequest")]
        public EntityCollection<SuccessFulJobRequest> SuccessFulJobRequest
        {
            get
            {
                // The live collection of SuccessFulJobRequest rows, reached through its own
                // relationship name.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<SuccessFulJobRequest>("BackupSolutionModel.FK_SuccessFulJobRequest_FileSystemJob", "SuccessFulJobRequest");
            }
            set
            {
                // Null is ignored, so the relationship manager keeps its current
                // SuccessFulJobRequest collection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<SuccessFulJobRequest>("BackupSolutionModel.FK_SuccessFulJobRequest_FileSystemJob", "SuccessFulJobRequest", value);
                }
            }
        }

        #endregion

    }
}
