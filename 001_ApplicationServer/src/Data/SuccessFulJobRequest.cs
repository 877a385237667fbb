/*
 * Maps the SuccessFulJobRequest entity of the BackupSolutionModel to a change-tracked EntityObject
 * for a request against a file-system job. It holds a job id, required start, end and scheduled-in
 * times, an optional scheduled-out time and an optional result text. Scalar setters bracket each
 * write with ReportPropertyChanging and ReportPropertyChanged so an attached ObjectContext records
 * the edit, and only the key setter compares values first. The FileSystemJob navigation property
 * and its reference end read the related job from the RelationshipManager by relationship and role
 * name, apart from the FileSystemJobId scalar.
 */
namespace ApplicationServer.Data
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="SuccessFulJobRequest")]
    [DataContract(IsReference=true)]
    public class SuccessFulJobRequest : EntityObject
    {
        /// <summary>
        /// Fills every non-nullable column; ScheduledOut and Result stay null and FileSystemJob is
        /// not loaded. For example, CreateSuccessFulJobRequest(10, 4, s, e, i) sets FileSystemJobId
        /// to 4 but leaves FileSystemJob null until the reference is loaded or assigned.
        /// </summary>
        public static SuccessFulJobRequest CreateSuccessFulJobRequest(long successfulJobRequestId, long fileSystemJobId, global::System.DateTime startTime, global::System.DateTime endTime, global::System.DateTime scheduledIn)
        {
            return new SuccessFulJobRequest(){SuccessfulJobRequestId = successfulJobRequestId, FileSystemJobId = fileSystemJobId, StartTime = startTime, EndTime = endTime, ScheduledIn = scheduledIn};
        }

        private long _SuccessfulJobRequestId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 SuccessfulJobRequestId
        {
            get
            {
                return _SuccessfulJobRequestId;
            }
            set
            {
                // Skips reporting when the key is unchanged, so re-assigning it on a tracked
                // entity does not start a key modification.
                if (_SuccessfulJobRequestId != value)
                {
                    this.ReportPropertyChanging("SuccessfulJobRequestId");
                    _SuccessfulJobRequestId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SuccessfulJobRequestId");
                }
            }
        }

        private long _FileSystemJobId;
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
                // Writes only the scalar; this class does not update the FileSystemJob navigation
                // property when the id changes.
                this.ReportPropertyChanging("FileSystemJobId");
                _FileSystemJobId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("FileSystemJobId");
            }
        }

        private global::System.DateTime _StartTime;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                // DateTime values pass through SetValidValue as given, and nothing here checks
                // that StartTime comes before EndTime.
                this.ReportPropertyChanging("StartTime");
                _StartTime = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("StartTime");
            }
        }

        /// <summary>
        /// Required, so if neither the factory nor a caller assigns it, the field keeps
        /// default(DateTime) rather than null.
        /// </summary>
        private global::System.DateTime _EndTime;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime EndTime
        {
            get
            {
                return _EndTime;
            }
            set
            {
                this.ReportPropertyChanging("EndTime");
                _EndTime = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("EndTime");
            }
        }

        /// <summary>
        /// Required like StartTime and EndTime, and set by the factory.
        /// </summary>
        private global::System.DateTime _ScheduledIn;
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
                _ScheduledIn = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ScheduledIn");
            }
        }

        /// <summary>
        /// Nullable counterpart to ScheduledIn: null means no value is stored, and the factory
        /// leaves it that way.
        /// </summary>
        private Nullable<global::System.DateTime> _ScheduledOut;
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
                this.ReportPropertyChanging("ScheduledOut");
                // The nullable overload accepts null, so the value can be cleared.
                _ScheduledOut = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ScheduledOut");
            }
        }

        private string _Result;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Result
        {
            get
            {
                return _Result;
            }
            set
            {
                this.ReportPropertyChanging("Result");
                // true allows null, so Result is optional both here and in the attribute above.
                _Result = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Result");
            }
        }

    
        /// <summary>
        /// Hidden from XML and SOAP serialization but kept for data contracts, where reference
        /// tracking writes a shared job only once.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_SuccessFulJobRequest_FileSystemJob", "FileSystemJob")]
        public FileSystemJob FileSystemJob
        {
            get
            {
                // Value is null when the reference end holds nothing loaded or set.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_SuccessFulJobRequest_FileSystemJob", "FileSystemJob").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_SuccessFulJobRequest_FileSystemJob", "FileSystemJob").Value = value;
            }
        }
        /// <summary>
        /// Exposes the EntityReference so callers can Load the job or read its EntityKey without
        /// the job object.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<FileSystemJob> FileSystemJobReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_SuccessFulJobRequest_FileSystemJob", "FileSystemJob");
            }
            set
            {
                // A null assignment is ignored; a non-null one is attached through
                // InitializeRelatedReference, which is how a deserialized reference is restored.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<FileSystemJob>("BackupSolutionModel.FK_SuccessFulJobRequest_FileSystemJob", "FileSystemJob", value);
                }
            }
        }
    }
}
