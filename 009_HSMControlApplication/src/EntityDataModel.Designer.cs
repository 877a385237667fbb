using System;
using System.ComponentModel;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace HSMControlApplication
{
    #region Entities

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
            FileSystemJob fileSystemJob = new FileSystemJob();
            fileSystemJob.FileSystemJobId = fileSystemJobId;
            fileSystemJob.JobId = jobId;
            fileSystemJob.JobRequest = jobRequest;
            fileSystemJob.JobCreationDate = jobCreationDate;
            fileSystemJob.FileSystemJobName = fileSystemJobName;
            fileSystemJob.PriorityInJob = priorityInJob;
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
                if (_FileSystemJobId != value)
                {
                    ReportPropertyChanging("FileSystemJobId");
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
                ReportPropertyChanging("JobId");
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
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<AgentPool>("BackupSolutionModel.FK_FileSystemJob_AgentPool", "AgentPool").Value;
            }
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
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<AgentPool>("BackupSolutionModel.FK_FileSystemJob_AgentPool", "AgentPool");
            }
            set
            {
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
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<FailedJobRequest>("BackupSolutionModel.FK_FailedJobRequest_FileSystemJob", "FailedJobRequest");
            }
            set
            {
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
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_FileSystemJob", "FileSystemJob").Value;
            }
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
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_FileSystemJob", "FileSystemJob");
            }
            set
            {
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
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<SuccessFulJobRequest>("BackupSolutionModel.FK_SuccessFulJobRequest_FileSystemJob", "SuccessFulJobRequest");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<SuccessFulJobRequest>("BackupSolutionModel.FK_SuccessFulJobRequest_FileSystemJob", "SuccessFulJobRequest", value);
                }
            }
        }

        #endregion

        #region show comand


        public string FileSystemRequest1
        {
            get
            {
                string command = "";
                var  fsr = BackupSolutionSharedLib.FileSystemRequest.deserialize(new System.IO.StringReader(JobRequest));
                if (fsr != null)
                {
                    if (fsr.Item is BackupSolutionSharedLib.FileSystemRequestCopy)
                    {
                        command = "copy from : " +
                                  ((BackupSolutionSharedLib.FileSystemRequestCopy)fsr.Item).CopyItem[0].from + " to : " +
                                  ((BackupSolutionSharedLib.FileSystemRequestCopy)fsr.Item).CopyItem[0].to.First();
                    }
                    else if (fsr.Item is BackupSolutionSharedLib.FileSystemRequestFormat)
                    {
                        command = "format : " + ((BackupSolutionSharedLib.FileSystemRequestFormat)fsr.Item).newName;
                    }
                    else if (fsr.Item is BackupSolutionSharedLib.FileSystemRequestEnumerateFileSystemEntries)
                    {
                        command = "Sync : " + ((BackupSolutionSharedLib.FileSystemRequestEnumerateFileSystemEntries)fsr.Item).path;
                    }
                    else if (fsr.Item is BackupSolutionSharedLib.FileSystemRequestCurrentTape)
                    {
                        if (((BackupSolutionSharedLib.FileSystemRequestCurrentTape)fsr.Item).MountUnMount == true)
                        {
                             command = "Mount : " + ((BackupSolutionSharedLib.FileSystemRequestCurrentTape)fsr.Item).path;
                         }
                        else
                        {
                            command = "UnMount : " + ((BackupSolutionSharedLib.FileSystemRequestCurrentTape)fsr.Item).path;
                         }
                    }
                    else if( fsr.Item is BackupSolutionSharedLib.FileSystemRequestRename)
                    {
                        command = "Rename  ";
                    }


                    else
                    {
                        command = "";
                    }
                }
                return command;
            }
        }

        public BackupSolutionSharedLib.FileSystemRequest FileSystemRequest { get; set; }
        #endregion

        #region Test Pattern

        public FileSystemJob Clone()
        {
            var newJob = new FileSystemJob()
            {
                FileSystemRequest = this.FileSystemRequest,
                Completable = this.Completable,
                JobTargetedAgentPoolId = this.JobTargetedAgentPoolId,
                JobId = this.JobId,
                RetryOnFail = this.RetryOnFail,
                PriorityInJob = this.PriorityInJob,
                FileSystemJobParentId = this.FileSystemJobParentId,
                FileSystemJobName = this.FileSystemJobName,
                FileSystemJobId = 0,
                DeleteOnComplete = this.DeleteOnComplete,
                JobCreationDate = this.JobCreationDate,
                JobTargetedTapePoolId = this.JobTargetedTapePoolId,
            };

            if (this.JobRequest != null)
            {
                newJob.JobRequest = this.JobRequest;
            }

            return newJob;
        }
        #endregion
    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Job")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Job : EntityObject
    {
        #region Factory Method
    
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
            Job job = new Job();
            job.JobId = jobId;
            job.JobName = jobName;
            job.JobPriority = jobPriority;
            job.UserId = userId;
            job.IsActive = isActive;
            return job;
        }

        #endregion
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
                if (_JobId != value)
                {
                    ReportPropertyChanging("JobId");
                    _JobId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("JobId");
                }
            }
        }
        private global::System.Int64 _JobId;
    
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
                ReportPropertyChanging("JobName");
                _JobName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("JobName");
            }
        }
        private global::System.String _JobName;
    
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
            set
            {
                ReportPropertyChanging("JobPriority");
                _JobPriority = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("JobPriority");
            }
        }
        private global::System.Int32 _JobPriority;
    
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
            set
            {
                ReportPropertyChanging("UserId");
                _UserId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("UserId");
            }
        }
        private global::System.Int64 _UserId;
    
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
            set
            {
                ReportPropertyChanging("IsActive");
                _IsActive = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsActive");
            }
        }
        private global::System.Boolean _IsActive;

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
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_Job", "FileSystemJob");
            }
            set
            {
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
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_Job_User", "User").Value;
            }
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
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_Job_User", "User");
            }
            set
            {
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

    #endregion
    
}
