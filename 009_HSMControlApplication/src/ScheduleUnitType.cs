/*
 * Maps the BackupSolutionModel entity ScheduleUnitType onto an Entity Framework EntityObject. It
 * holds a long key, a required type name and the ScheduleUnit entities joined through
 * FK_ScheduleUnit_ScheduleUnitType. CreateScheduleUnitType fills the required members. Every
 * setter reports the change before and after the write, so an attached context can track it. The
 * unit collection is served by the RelationshipManager, not by a backing field.
 */
namespace HSMControlApplication
{
    /// <summary>
    /// Reference-preserving DataContract serialization lets a type and its units, which refer back
    /// to it, serialize without duplicating the type.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="ScheduleUnitType")]
    public class ScheduleUnitType : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Both members set here are non-nullable in the model; passing a null scheduleUnitTypeName
        /// throws from the name setter.
        /// </summary>
        public static ScheduleUnitType CreateScheduleUnitType(long scheduleUnitTypeId, string scheduleUnitTypeName)
        {
            ScheduleUnitType scheduleUnitType = new ScheduleUnitType();
            scheduleUnitType.ScheduleUnitTypeId = scheduleUnitTypeId;
            scheduleUnitType.ScheduleUnitTypeName = scheduleUnitTypeName;
            return scheduleUnitType;
        }
        #region Primitive Properties
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long ScheduleUnitTypeId
        {
            get
            {
                return _ScheduleUnitTypeId;
            }
            set
            {
                // The equality guard skips notification for an unchanged key; for example,
                // assigning 0L to a new entity, whose key already defaults to 0, reports nothing.
                if (_ScheduleUnitTypeId != value)
                {
                    this.ReportPropertyChanging("ScheduleUnitTypeId");
                    _ScheduleUnitTypeId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ScheduleUnitTypeId");
                }
            }
        }
        private long _ScheduleUnitTypeId;
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ScheduleUnitTypeName
        {
            get
            {
                return _ScheduleUnitTypeName;
            }
            set
            {
                // No equality check here, so the tracker is told of a change even when the same
                // name is written again.
                this.ReportPropertyChanging("ScheduleUnitTypeName");
                // The false argument rejects null with a ConstraintException, matching
                // IsNullable=false on the property.
                _ScheduleUnitTypeName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("ScheduleUnitTypeName");
            }
        }
        private string _ScheduleUnitTypeName;
    
        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// Excluded from XML and SOAP serialization but kept as a DataMember, so only DataContract
        /// serialization carries the related units.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_ScheduleUnit_ScheduleUnitType", "ScheduleUnit")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<ScheduleUnit> ScheduleUnit
        {
            get
            {
                // Each read asks the RelationshipManager for the collection by association name
                // and role, so the strings must match the model exactly.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitType", "ScheduleUnit");
            }
            set
            {
                // Null is silently ignored; otherwise the supplied collection is registered with
                // the RelationshipManager through InitializeRelatedCollection.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitType", "ScheduleUnit", value);
                }
            }
        }

        #endregion
    }
}
