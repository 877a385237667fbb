/*
 * Maps the BackupSolutionModel entity ScheduleUnitCalendar onto an Entity Framework EntityObject.
 * It holds an int key, a required name and the ScheduleUnit entities linked through
 * FK_ScheduleUnit_ScheduleUnitCalender. Instances come from CreateScheduleUnitCalendar. Each
 * setter wraps its field write in ReportPropertyChanging and ReportPropertyChanged so the
 * context's change tracker sees it. The related units live in the entity's RelationshipManager
 * rather than in a field.
 */
namespace HSMControlApplication
{
    /// <summary>
    /// IsReference = true makes DataContract serialization keep object identity, so a calendar and
    /// the units that point back to it serialize as one graph rather than looping.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="ScheduleUnitCalendar")]
    public class ScheduleUnitCalendar : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Sets only the two non-nullable members; a null calendarName makes the CalendarName
        /// setter throw, so no entity is returned then.
        /// </summary>
        public static ScheduleUnitCalendar CreateScheduleUnitCalendar(int scheduleUnitCalendarId, string calendarName)
        {
            ScheduleUnitCalendar scheduleUnitCalendar = new ScheduleUnitCalendar();
            scheduleUnitCalendar.ScheduleUnitCalendarId = scheduleUnitCalendarId;
            scheduleUnitCalendar.CalendarName = calendarName;
            return scheduleUnitCalendar;
        }
        #region Primitive Properties
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ScheduleUnitCalendarId
        {
            get
            {
                return _ScheduleUnitCalendarId;
            }
            set
            {
                // Assigning the value already held sends no change notification, so
                // CreateScheduleUnitCalendar(0, ...) on a fresh entity, whose key starts at 0,
                // reports nothing for the key.
                if (_ScheduleUnitCalendarId != value)
                {
                    this.ReportPropertyChanging("ScheduleUnitCalendarId");
                    _ScheduleUnitCalendarId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ScheduleUnitCalendarId");
                }
            }
        }
        private int _ScheduleUnitCalendarId;
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CalendarName
        {
            get
            {
                return _CalendarName;
            }
            set
            {
                // Unlike the key, this setter has no equality check, so writing the same name
                // again still reports a change.
                this.ReportPropertyChanging("CalendarName");
                // Passing false forbids null: SetValidValue throws a ConstraintException for a
                // null name instead of storing it.
                _CalendarName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("CalendarName");
            }
        }
        private string _CalendarName;
    
        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// XmlIgnore and SoapIgnore keep the collection out of XML and SOAP serialization, while
        /// DataMember still includes it for DataContract serialization.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_ScheduleUnit_ScheduleUnitCalender", "ScheduleUnit")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<ScheduleUnit> ScheduleUnit
        {
            get
            {
                // The RelationshipManager owns the collection and finds it by the qualified
                // relationship name and target role, both of which must match the model's
                // association.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitCalender", "ScheduleUnit");
            }
            set
            {
                // A null assignment is ignored; a non-null collection goes to
                // InitializeRelatedCollection, which lets a serializer supply a collection it
                // built.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitCalender", "ScheduleUnit", value);
                }
            }
        }

        #endregion
    }
}
