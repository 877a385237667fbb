/*
 * Maps one RunningJobRequest row of the BackupSolutionModel as an Entity Framework EntityObject.
 * It holds scalar columns plus navigation links to Agent, FileSystemJob, Tape, Prompt and other
 * RunningJobRequest rows. Every scalar setter wraps its assignment between ReportPropertyChanging
 * and ReportPropertyChanged, and passes the value through StructuralObject.SetValidValue, so the
 * object context's change tracking records the edit. Navigation properties keep no fields of their
 * own; they reach the related ends through the RelationshipManager, using the relationship and
 * role names of the model. GetImageKey turns the integer Status into an image key string for
 * display.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;
namespace HSMControlApplication
{
    /// <summary>
    /// The EdmEntityType attribute binds this class to the RunningJobRequest type of the
    /// BackupSolutionModel namespace. DataContract with IsReference=true makes the data contract
    /// serializer keep object identity. An object reached twice, such as through the self
    /// relationship below, is written once and then referenced, rather than repeated or looping.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="RunningJobRequest")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class RunningJobRequest : EntityObject, IImageKeyProvider
    {
        /// <summary>
        /// Sets only the five non-nullable scalar properties. The nullable ones (StartTime,
        /// EndTime, PromptExpirationTimeSpan, ScheduleOut, AgentId, RunningJobRequestParentId,
        /// TapeId) keep their default null. Values go through the property setters, so change
        /// notifications fire even here. Example: CreateRunningJobRequest(5, 12, 0, someDate, 0)
        /// yields an object whose GetImageKey returns "process".
        /// </summary>
        public static RunningJobRequest CreateRunningJobRequest(long runningJobRequestId, long fileSystemJobId, int progress, global::System.DateTime scheduledIn, int status)
        {
            RunningJobRequest runningJobRequest = new RunningJobRequest();
            runningJobRequest.RunningJobRequestId = runningJobRequestId;
            runningJobRequest.FileSystemJobId = fileSystemJobId;
            runningJobRequest.Progress = progress;
            runningJobRequest.ScheduledIn = scheduledIn;
            runningJobRequest.Status = status;
            return runningJobRequest;
        }
        #region Primitive Properties
        /// <summary>
        /// EntityKeyProperty=true marks this as the entity key, so it identifies the row within the
        /// object context.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long RunningJobRequestId
        {
            get
            {
                return _RunningJobRequestId;
            }
            set
            {
                // Only this setter compares against the current value first. Assigning the same
                // key again reports nothing, while the other setters report a change even when the
                // value is unchanged.
                if (_RunningJobRequestId != value)
                {
                    ReportPropertyChanging("RunningJobRequestId");
                    // For a non-nullable value type, SetValidValue returns the value as given. No
                    // range check is applied here.
                    _RunningJobRequestId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("RunningJobRequestId");
                }
            }
        }
        private long _RunningJobRequestId;
        /// <summary>
        /// Required column (IsNullable=false). Changing this scalar does not itself touch the
        /// FileSystemJob navigation property below, which is read through the RelationshipManager.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FileSystemJobId
        {
            get
            {
                return _FileSystemJobId;
            }
            set
            {
                ReportPropertyChanging("FileSystemJobId");
                _FileSystemJobId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FileSystemJobId");
            }
        }
        private long _FileSystemJobId;
        /// <summary>
        /// Nullable timestamp. Null is a valid stored value, and the factory method leaves it null.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                ReportPropertyChanging("StartTime");
                _StartTime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("StartTime");
            }
        }
        private global::System.Nullable<global::System.DateTime> _StartTime;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> EndTime
        {
            get
            {
                return _EndTime;
            }
            set
            {
                ReportPropertyChanging("EndTime");
                _EndTime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("EndTime");
            }
        }
        private global::System.Nullable<global::System.DateTime> _EndTime;
        /// <summary>
        /// Plain int with no bounds enforced in this class. Any value, negative or above 100, is
        /// stored and reported as given.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int Progress
        {
            get
            {
                return _Progress;
            }
            set
            {
                ReportPropertyChanging("Progress");
                _Progress = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Progress");
            }
        }
        private int _Progress;
        /// <summary>
        /// The second argument to SetValidValue is the nullability flag. Passing true lets null
        /// through, matching IsNullable=true on the attribute; with false a null would be rejected
        /// with an exception.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string PromptExpirationTimeSpan
        {
            get
            {
                return _PromptExpirationTimeSpan;
            }
            set
            {
                ReportPropertyChanging("PromptExpirationTimeSpan");
                _PromptExpirationTimeSpan = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("PromptExpirationTimeSpan");
            }
        }
        private string _PromptExpirationTimeSpan;
        /// <summary>
        /// Required timestamp and one of the factory method's parameters. It is never null, unlike
        /// ScheduleOut.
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
                ReportPropertyChanging("ScheduledIn");
                _ScheduledIn = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ScheduledIn");
            }
        }
        private global::System.DateTime _ScheduledIn;
        /// <summary>
        /// Nullable counterpart to ScheduledIn. Nothing in this class relates the two values or
        /// checks their order.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> ScheduleOut
        {
            get
            {
                return _ScheduleOut;
            }
            set
            {
                ReportPropertyChanging("ScheduleOut");
                _ScheduleOut = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ScheduleOut");
            }
        }
        private global::System.Nullable<global::System.DateTime> _ScheduleOut;
        /// <summary>
        /// Nullable scalar stored separately from the Agent navigation property. Nothing here syncs
        /// the two, so code that sets one should not assume the other has changed.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<long> AgentId
        {
            get
            {
                return _AgentId;
            }
            set
            {
                ReportPropertyChanging("AgentId");
                _AgentId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AgentId");
            }
        }
        private global::System.Nullable<long> _AgentId;
        /// <summary>
        /// Nullable long. The self relationship below is exposed through RunningJobRequest2 and
        /// RunningJobRequest1, not through this scalar.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<long> RunningJobRequestParentId
        {
            get
            {
                return _RunningJobRequestParentId;
            }
            set
            {
                ReportPropertyChanging("RunningJobRequestParentId");
                _RunningJobRequestParentId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("RunningJobRequestParentId");
            }
        }
        private global::System.Nullable<long> _RunningJobRequestParentId;
        /// <summary>
        /// Integer status code, required and set by the factory method. GetImageKey gives meaning
        /// to the values 0, 1 and 2; other values are accepted here without complaint.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int Status
        {
            get
            {
                return _Status;
            }
            set
            {
                ReportPropertyChanging("Status");
                _Status = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Status");
            }
        }
        private int _Status;
        /// <summary>
        /// Nullable scalar stored separately from the Tape navigation property further down.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<long> TapeId
        {
            get
            {
                return _TapeId;
            }
            set
            {
                ReportPropertyChanging("TapeId");
                _TapeId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("TapeId");
            }
        }
        private global::System.Nullable<long> _TapeId;
        #endregion
        #region Navigation Properties
        /// <summary>
        /// XmlIgnore and SoapIgnore drop this property from XML and SOAP serialization. DataMember
        /// keeps it for data contract serialization. The getter returns the Value of the
        /// EntityReference, which may be null when no Agent is related or loaded. Assigning Value
        /// changes the relationship in the context.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_RunningJobRequest_Agent", "Agent")]
        public Agent Agent
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Agent>("BackupSolutionModel.FK_RunningJobRequest_Agent", "Agent").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Agent>("BackupSolutionModel.FK_RunningJobRequest_Agent", "Agent").Value = value;
            }
        }
        /// <summary>
        /// Exposes the EntityReference object itself rather than its target, which is what callers
        /// need to check or load the related end. Browsable(false) hides it from designer property
        /// grids.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Agent> AgentReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Agent>("BackupSolutionModel.FK_RunningJobRequest_Agent", "Agent");
            }
            set
            {
                // A null assignment is ignored, so the existing reference stays in place. Only a
                // non-null reference is handed to InitializeRelatedReference, which attaches it to
                // this entity's RelationshipManager.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Agent>("BackupSolutionModel.FK_RunningJobRequest_Agent", "Agent", value);
                }
            }
        }
        /// <summary>
        /// Same pattern as Agent, using the FK_RunningJobRequest_FileSystemJob relationship. The
        /// relationship and role strings must match the model exactly, or the RelationshipManager
        /// lookup fails.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_RunningJobRequest_FileSystemJob", "FileSystemJob")]
        public FileSystemJob FileSystemJob
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_RunningJobRequest_FileSystemJob", "FileSystemJob").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_RunningJobRequest_FileSystemJob", "FileSystemJob").Value = value;
            }
        }
        /// <summary>
        /// Reference form of FileSystemJob, following the same null-ignoring setter rule as
        /// AgentReference.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<FileSystemJob> FileSystemJobReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemJob>("BackupSolutionModel.FK_RunningJobRequest_FileSystemJob", "FileSystemJob");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<FileSystemJob>("BackupSolutionModel.FK_RunningJobRequest_FileSystemJob", "FileSystemJob", value);
                }
            }
        }
        /// <summary>
        /// Many side of FK_Prompt_RunningJobRequest. The getter returns the live EntityCollection,
        /// so adding to or removing from it changes the relationship; no copy is involved.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Prompt_RunningJobRequest", "Prompt")]
        public EntityCollection<Prompt> Prompt
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Prompt>("BackupSolutionModel.FK_Prompt_RunningJobRequest", "Prompt");
            }
            set
            {
                // A null collection is ignored. A non-null one is wired in through
                // InitializeRelatedCollection instead of replacing the existing collection object.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Prompt>("BackupSolutionModel.FK_Prompt_RunningJobRequest", "Prompt", value);
                }
            }
        }
        /// <summary>
        /// Collection end of the self relationship FK_RunningJobRequest_RunningJobRequest, under
        /// role "RunningJobRequest1". One request can relate to many others through this end. Its
        /// single-valued opposite is RunningJobRequest2.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest1")]
        public EntityCollection<RunningJobRequest> RunningJobRequest1
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest1");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest1", value);
                }
            }
        }
        /// <summary>
        /// The property is named RunningJobRequest2, but the role string is "RunningJobRequest".
        /// The strings passed to the RelationshipManager must use the model's role names, not the
        /// C# property names. This is the single-valued end of the same self relationship that
        /// RunningJobRequest1 exposes as a collection.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest")]
        public RunningJobRequest RunningJobRequest2
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest").Value = value;
            }
        }
        /// <summary>
        /// Reference form of the single-valued self end, following the same null-ignoring setter
        /// rule as the other Reference properties.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<RunningJobRequest> RunningJobRequest2Reference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_RunningJobRequest", "RunningJobRequest", value);
                }
            }
        }
        /// <summary>
        /// Tape navigation over FK_RunningJobRequest_Tape. It reads and writes the reference Value
        /// just as Agent and FileSystemJob do.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_RunningJobRequest_Tape", "Tape")]
        public Tape Tape
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape>("BackupSolutionModel.FK_RunningJobRequest_Tape", "Tape").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape>("BackupSolutionModel.FK_RunningJobRequest_Tape", "Tape").Value = value;
            }
        }
        /// <summary>
        /// Reference form of Tape. Its setter ignores null, like the other Reference setters.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Tape> TapeReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape>("BackupSolutionModel.FK_RunningJobRequest_Tape", "Tape");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Tape>("BackupSolutionModel.FK_RunningJobRequest_Tape", "Tape", value);
                }
            }
        }
        #endregion
        /// <summary>
        /// Implements IImageKeyProvider by mapping Status to a key string. For example, Status 1
        /// returns "RunningJobRequest" and Status 2 returns "failed".
        /// </summary>
        public string GetImageKey()
        {
            switch (Status)
            {
                case 0:
                    return "process";
                case 1:
                    return "RunningJobRequest";
                case 2:
                    return "failed";
            }
            // Any Status outside 0 to 2, such as 3 or -1, falls out of the switch and gets the
            // empty string, so callers must cope with a key that matches no image.
            return "";
        }
    }
}
