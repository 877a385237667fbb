/*
 * Maps the BackupSolutionModel entity SuccessFulJobRequest onto an Entity Framework EntityObject.
 * It records a long key, a FileSystemJobId, required StartTime, EndTime and ScheduledIn values, an
 * optional ScheduledOut and an optional Result string. It also links to one FileSystemJob through
 * FK_SuccessFulJobRequest_FileSystemJob. CreateSuccessFulJobRequest fills every non-nullable
 * member. Each setter brackets its write with change notifications for the tracker. The related
 * job is reached either as an entity (FileSystemJob) or as the EntityReference wrapping it
 * (FileSystemJobReference), and both go through the same RelationshipManager entry.
 */
namespace HSMControlApplication
{
    /// <summary>
    /// IsReference = true keeps object identity in DataContract serialization, so a request and the
    /// FileSystemJob it references serialize as a graph.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="SuccessFulJobRequest")]
    public class SuccessFulJobRequest : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Takes the five non-nullable members; ScheduledOut and Result are left null. Neither the
        /// factory nor the setters check that startTime precedes endTime, so the values are stored
        /// as given.
        /// </summary>
        public static SuccessFulJobRequest CreateSuccessFulJobRequest(long successfulJobRequestId, long fileSystemJobId, global::System.DateTime startTime, global::System.DateTime endTime, global::System.DateTime scheduledIn)
        {
            SuccessFulJobRequest successFulJobRequest = new SuccessFulJobRequest();
            successFulJobRequest.SuccessfulJobRequestId = successfulJobRequestId;
            successFulJobRequest.FileSystemJobId = fileSystemJobId;
            successFulJobRequest.StartTime = startTime;
            successFulJobRequest.EndTime = endTime;
            successFulJobRequest.ScheduledIn = scheduledIn;
            return successFulJobRequest;
        }
        #region Primitive Properties
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long SuccessfulJobRequestId
        {
            get
            {
                return _SuccessfulJobRequestId;
            }
            set
            {
                // A key equal to the current one is ignored without notification; only a real
                // change is reported.
                if (_SuccessfulJobRequestId != value)
                {
                    this.ReportPropertyChanging("SuccessfulJobRequestId");
                    _SuccessfulJobRequestId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SuccessfulJobRequestId");
                }
            }
        }
        private long _SuccessfulJobRequestId;
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long FileSystemJobId
        {
            get
            {
                return _FileSystemJobId;
            }
            set
            {
                // FileSystemJobId is a plain scalar setter: it reports on every write and has no
                // equality check.
                this.ReportPropertyChanging("FileSystemJobId");
                _FileSystemJobId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("FileSystemJobId");
            }
        }
        private long _FileSystemJobId;
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                // DateTime is a value type, so SetValidValue has no null case to reject here; the
                // value is stored as passed.
                this.ReportPropertyChanging("StartTime");
                _StartTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("StartTime");
            }
        }
        private global::System.DateTime _StartTime;
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime EndTime
        {
            get
            {
                return _EndTime;
            }
            set
            {
                // Like StartTime, any DateTime is accepted, and no ordering against StartTime is
                // enforced.
                this.ReportPropertyChanging("EndTime");
                _EndTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("EndTime");
            }
        }
        private global::System.DateTime _EndTime;
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime ScheduledIn
        {
            get
            {
                return _ScheduledIn;
            }
            set
            {
                // Reports on each assignment, whether or not the time changed.
                this.ReportPropertyChanging("ScheduledIn");
                _ScheduledIn = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ScheduledIn");
            }
        }
        private global::System.DateTime _ScheduledIn;
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> ScheduledOut
        {
            get
            {
                return _ScheduledOut;
            }
            set
            {
                // The Nullable<DateTime> overload allows null, matching IsNullable=true, so
                // ScheduledOut can be cleared.
                this.ReportPropertyChanging("ScheduledOut");
                _ScheduledOut = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ScheduledOut");
            }
        }
        private global::System.Nullable<global::System.DateTime> _ScheduledOut;
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Result
        {
            get
            {
                return _Result;
            }
            set
            {
                // Result may be null; it is stored as given, including an empty or unchanged
                // string, and still reported as a change.
                this.ReportPropertyChanging("Result");
                // The true flag lets SetValidValue accept null instead of throwing.
                _Result = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Result");
            }
        }
        private string _Result;
    
        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// Left out of XML and SOAP serialization but included in DataContract serialization
        /// through DataMember.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_SuccessFulJobRequest_FileSystemJob", "FileSystemJob")]
        public global::HSMControlApplication.FileSystemJob FileSystemJob
        {
            get
            {
                // Returns the reference's Value, which is null when no FileSystemJob is set or
                // loaded for this request.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::HSMControlApplication.FileSystemJob>("BackupSolutionModel.FK_SuccessFulJobRequest_FileSystemJob", "FileSystemJob").Value;
            }
            // Assigning Value on the shared EntityReference changes the relationship itself, so
            // FileSystemJobReference sees the new job.
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::HSMControlApplication.FileSystemJob>("BackupSolutionModel.FK_SuccessFulJobRequest_FileSystemJob", "FileSystemJob").Value = value;
            }
        }
    
        /// <summary>
        /// Browsable(false) hides the raw EntityReference from property grids and designers, which
        /// show the FileSystemJob property instead.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<global::HSMControlApplication.FileSystemJob> FileSystemJobReference
        {
            get
            {
                // Returns the same EntityReference that the FileSystemJob property reads and
                // writes, found by association name and role.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::HSMControlApplication.FileSystemJob>("BackupSolutionModel.FK_SuccessFulJobRequest_FileSystemJob", "FileSystemJob");
            }
            set
            {
                // Null is ignored; a non-null reference is registered through
                // InitializeRelatedReference so a serializer can supply the reference it built.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::HSMControlApplication.FileSystemJob>("BackupSolutionModel.FK_SuccessFulJobRequest_FileSystemJob", "FileSystemJob", value);
                }
            }
        }

        #endregion
    }
}
