/*
 * Maps the ScheduleUnitType entity of BackupSolutionModel onto an Entity Framework EntityObject
 * with a long key, a required type name, and the ScheduleUnit rows that refer to the type. Scalar
 * writes pass through StructuralObject.SetValidValue and are bracketed by the two change-reporting
 * calls, so tracking stays in step with the fields. The factory fills both required columns
 * through the setters. The related units are held by the RelationshipManager under
 * FK_ScheduleUnit_ScheduleUnitType and are reached by that name and the ScheduleUnit role.
 */
namespace ApplicationServer.Data
{
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Type entity on the one side of FK_ScheduleUnit_ScheduleUnitType. Its long key matches
    /// ScheduleUnit.ScheduleUnitTypeId.
    /// </summary>
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="ScheduleUnitType")]
    [DataContract(IsReference=true)]
    public class ScheduleUnitType : EntityObject
    {
        /// <summary>
        /// The key is set first and then the name. If scheduleUnitTypeName is null, the name setter
        /// throws and the caller gets no instance. A key of 0 equals the default, so its setter
        /// stays silent.
        /// </summary>
        public static ScheduleUnitType CreateScheduleUnitType(long scheduleUnitTypeId, string scheduleUnitTypeName)
        {
            return new ScheduleUnitType(){ScheduleUnitTypeId = scheduleUnitTypeId, ScheduleUnitTypeName = scheduleUnitTypeName};
        }

        private long _ScheduleUnitTypeId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 ScheduleUnitTypeId
        {
            get
            {
                return _ScheduleUnitTypeId;
            }
            set
            {
                // Reports only a real key change. Changing the key of an entity already loaded
                // into a context throws.
                if (_ScheduleUnitTypeId != value)
                {
                    this.ReportPropertyChanging("ScheduleUnitTypeId");
                    _ScheduleUnitTypeId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ScheduleUnitTypeId");
                }
            }
        }

        private string _ScheduleUnitTypeName;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String ScheduleUnitTypeName
        {
            get
            {
                return _ScheduleUnitTypeName;
            }
            set
            {
                // This runs on every assignment, including one that repeats the current name,
                // because only the key setter compares old and new values.
                this.ReportPropertyChanging("ScheduleUnitTypeName");
                // false rejects null with an exception, so a type always has a name.
                _ScheduleUnitTypeName = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("ScheduleUnitTypeName");
            }
        }

    
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_ScheduleUnit_ScheduleUnitType", "ScheduleUnit")]
        public EntityCollection<ScheduleUnit> ScheduleUnit
        {
            get
            {
                // Never null. Empty until related units are loaded or added.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitType", "ScheduleUnit");
            }
            set
            {
                // A null assignment is ignored, so this setter can never detach the type from its
                // units.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitType", "ScheduleUnit", value);
                }
            }
        }
    }
}
