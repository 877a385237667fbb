/*
 * Maps one row of the ScheduleUnit entity in the BackupSolutionModel Entity Framework model to a
 * change-tracked EntityObject. Every scalar setter wraps its field write between
 * ReportPropertyChanging and ReportPropertyChanged, so an attached ObjectContext sees each edit;
 * only the key setter skips the report when the value is unchanged. The navigation properties keep
 * no fields of their own. Each asks the RelationshipManager for its related end by relationship
 * and role name, so the Job, calendar, type and parent/child links live in relationship state. The
 * class is a data contract with reference preservation, so a graph that includes the
 * self-reference can round-trip.
 */
namespace ApplicationServer.Data
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="ScheduleUnit")]
    [DataContract(IsReference=true)]
    public class ScheduleUnit : EntityObject
    {
        /// <summary>
        /// Builds an unattached unit with only the non-nullable columns filled;
        /// ScheduleUnitParentId and PeriodCounter stay null and no navigation property is set. Each
        /// value goes through its property setter, so CreateScheduleUnit(1, 0, 30, 2, 5, 3) yields
        /// ScheduleUnitStart 0, ScheduleUnitEnd 30 and JobId 5, while Job itself stays null until
        /// the reference is loaded or assigned.
        /// </summary>
        public static ScheduleUnit CreateScheduleUnit(long scheduleUnitId, int scheduleUnitStart, int scheduleUnitEnd, long scheduleUnitTypeId, long jobId, int scheduleUnitCalendarId)
        {
            return new ScheduleUnit(){ScheduleUnitId = scheduleUnitId, ScheduleUnitStart = scheduleUnitStart, ScheduleUnitEnd = scheduleUnitEnd, ScheduleUnitTypeId = scheduleUnitTypeId, JobId = jobId, ScheduleUnitCalendarId = scheduleUnitCalendarId};
        }

        /// <summary>
        /// Backing field for the entity key; this is the only scalar here whose setter compares
        /// values before reporting.
        /// </summary>
        private long _ScheduleUnitId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 ScheduleUnitId
        {
            get
            {
                return _ScheduleUnitId;
            }
            set
            {
                // Assigning the current key again returns without reporting, so re-setting an
                // unchanged key on a tracked entity does not start a key change, which the context
                // rejects for attached entities.
                if (_ScheduleUnitId != value)
                {
                    // Changing is reported before the field is written so the tracker can capture
                    // the old value; the notify, write, notify order has to stay as it is.
                    this.ReportPropertyChanging("ScheduleUnitId");
                    _ScheduleUnitId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ScheduleUnitId");
                }
            }
        }

        private int _ScheduleUnitStart;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ScheduleUnitStart
        {
            get
            {
                return _ScheduleUnitStart;
            }
            set
            {
                // Unlike the key setter, this one reports even when the new value equals the old
                // one, so an unchanged assignment still raises both change notifications.
                this.ReportPropertyChanging("ScheduleUnitStart");
                // SetValidValue on an int returns it as given, and this setter does not compare
                // ScheduleUnitStart with ScheduleUnitEnd, so any pair of values is stored.
                _ScheduleUnitStart = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ScheduleUnitStart");
            }
        }

        private int _ScheduleUnitEnd;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ScheduleUnitEnd
        {
            get
            {
                return _ScheduleUnitEnd;
            }
            set
            {
                // Same notify, write, notify order as the start setter; negative or reversed
                // bounds pass through untouched.
                this.ReportPropertyChanging("ScheduleUnitEnd");
                _ScheduleUnitEnd = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ScheduleUnitEnd");
            }
        }

        private long _ScheduleUnitTypeId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 ScheduleUnitTypeId
        {
            get
            {
                return _ScheduleUnitTypeId;
            }
            set
            {
                // Writes only the scalar id; the ScheduleUnitType navigation property below is
                // read from the RelationshipManager and is not derived from this field in this
                // class.
                this.ReportPropertyChanging("ScheduleUnitTypeId");
                _ScheduleUnitTypeId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ScheduleUnitTypeId");
            }
        }

        private long _JobId;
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
                // JobId and the Job navigation property are separate here: this setter changes
                // only the scalar.
                this.ReportPropertyChanging("JobId");
                _JobId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("JobId");
            }
        }

        /// <summary>
        /// Nullable column that the factory leaves null, so a unit built that way holds no parent
        /// value until one is assigned.
        /// </summary>
        private Nullable<long> _ScheduleUnitParentId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int64> ScheduleUnitParentId
        {
            get
            {
                return _ScheduleUnitParentId;
            }
            set
            {
                this.ReportPropertyChanging("ScheduleUnitParentId");
                // The nullable overload of SetValidValue accepts null, so this value can be
                // cleared.
                _ScheduleUnitParentId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ScheduleUnitParentId");
            }
        }

        private int _ScheduleUnitCalendarId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ScheduleUnitCalendarId
        {
            get
            {
                return _ScheduleUnitCalendarId;
            }
            set
            {
                this.ReportPropertyChanging("ScheduleUnitCalendarId");
                // Written independently of the ScheduleUnitCalendar navigation property further
                // down; the factory takes this id as an int while the other ids are long.
                _ScheduleUnitCalendarId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ScheduleUnitCalendarId");
            }
        }

        /// <summary>
        /// Nullable counter that the factory leaves null; null stays distinct from 0, both here and
        /// in data-contract output.
        /// </summary>
        private Nullable<int> _PeriodCounter;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> PeriodCounter
        {
            get
            {
                return _PeriodCounter;
            }
            set
            {
                this.ReportPropertyChanging("PeriodCounter");
                _PeriodCounter = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PeriodCounter");
            }
        }

    
        /// <summary>
        /// XmlIgnore and SoapIgnore keep the XML and SOAP serializers off this property, while
        /// DataMember keeps it in data-contract serialization, where IsReference on the class
        /// writes a repeated object once, by reference.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_ScheduleUnit_Job", "Job")]
        public Job Job
        {
            get
            {
                // Reads the Value of the Job reference end, which is null when nothing on that end
                // has been loaded or set.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("BackupSolutionModel.FK_ScheduleUnit_Job", "Job").Value;
            }
            // Assigning Value replaces the related Job through the RelationshipManager; assigning
            // null clears the link.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("BackupSolutionModel.FK_ScheduleUnit_Job", "Job").Value = value;
            }
        }
        /// <summary>
        /// Exposes the reference end itself so callers can call Load or read its EntityKey;
        /// Browsable(false) hides it from property grids.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Job> JobReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("BackupSolutionModel.FK_ScheduleUnit_Job", "Job");
            }
            set
            {
                // A null assignment is ignored; a non-null one is handed to
                // InitializeRelatedReference, which is how a deserialized reference is attached to
                // this entity.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Job>("BackupSolutionModel.FK_ScheduleUnit_Job", "Job", value);
                }
            }
        }

        /// <summary>
        /// Collection end of the self-relation FK_ScheduleUnit_ScheduleUnit. With ScheduleUnit2 it
        /// forms both sides of one association, so relationship fix-up puts unit A into B's
        /// ScheduleUnit1 when A.ScheduleUnit2 is set to B.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_ScheduleUnit_ScheduleUnit", "ScheduleUnit1")]
        public EntityCollection<ScheduleUnit> ScheduleUnit1
        {
            get
            {
                // Returns the live EntityCollection, so adding or removing items changes the
                // relationship itself rather than a copy.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnit", "ScheduleUnit1");
            }
            set
            {
                // Null is ignored; InitializeRelatedCollection attaches a deserialized collection
                // to this entity.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnit", "ScheduleUnit1", value);
                }
            }
        }

        /// <summary>
        /// Single-valued end of the same self-relation, under the role name ScheduleUnit. The
        /// property name differs from the role name, so the role string decides which end is read.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_ScheduleUnit_ScheduleUnit", "ScheduleUnit")]
        public ScheduleUnit ScheduleUnit2
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnit", "ScheduleUnit").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnit", "ScheduleUnit").Value = value;
            }
        }
        /// <summary>
        /// Reference end behind ScheduleUnit2, for loading it or reading its key without the
        /// related object.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<ScheduleUnit> ScheduleUnit2Reference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnit", "ScheduleUnit");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnit", "ScheduleUnit", value);
                }
            }
        }

        /// <summary>
        /// The relationship and role strings must match the model entries character for character,
        /// because the RelationshipManager looks the end up by these names at run time.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_ScheduleUnit_ScheduleUnitCalender", "ScheduleUnitCalendar")]
        public ScheduleUnitCalendar ScheduleUnitCalendar
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScheduleUnitCalendar>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitCalender", "ScheduleUnitCalendar").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScheduleUnitCalendar>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitCalender", "ScheduleUnitCalendar").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<ScheduleUnitCalendar> ScheduleUnitCalendarReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScheduleUnitCalendar>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitCalender", "ScheduleUnitCalendar");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ScheduleUnitCalendar>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitCalender", "ScheduleUnitCalendar", value);
                }
            }
        }

        /// <summary>
        /// ScheduleUnitType is held only in the RelationshipManager, separate from the
        /// ScheduleUnitTypeId scalar above.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_ScheduleUnit_ScheduleUnitType", "ScheduleUnitType")]
        public ScheduleUnitType ScheduleUnitType
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScheduleUnitType>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitType", "ScheduleUnitType").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScheduleUnitType>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitType", "ScheduleUnitType").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<ScheduleUnitType> ScheduleUnitTypeReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ScheduleUnitType>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitType", "ScheduleUnitType");
            }
            set
            {
                // Null is ignored, as with the other reference setters.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ScheduleUnitType>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitType", "ScheduleUnitType", value);
                }
            }
        }
    }
}
