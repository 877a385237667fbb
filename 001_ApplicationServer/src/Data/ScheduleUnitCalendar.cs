/*
 * Maps the ScheduleUnitCalendar entity of BackupSolutionModel onto an Entity Framework
 * EntityObject with an int key, a required name, and the ScheduleUnit rows on the many side of the
 * calendar relationship. Each scalar setter wraps its field write between ReportPropertyChanging
 * and ReportPropertyChanged, so the change tracker and property-change listeners see the
 * assignment. The static factory builds a detached instance by going through those same setters.
 * No field holds the related units: both navigation accessors ask the entity's RelationshipManager
 * by relationship and role name.
 */
namespace ApplicationServer.Data
{
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Calendar entity on the one side of FK_ScheduleUnit_ScheduleUnitCalender. Its int key matches
    /// ScheduleUnit.ScheduleUnitCalendarId.
    /// </summary>
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="ScheduleUnitCalendar")]
    [DataContract(IsReference=true)]
    public class ScheduleUnitCalendar : EntityObject
    {
        /// <summary>
        /// Values go through the setters in initializer order. A null calendarName therefore throws
        /// before anything is returned. An id of 0 matches the field's default, so the key setter
        /// reports no change.
        /// </summary>
        public static ScheduleUnitCalendar CreateScheduleUnitCalendar(int scheduleUnitCalendarId, string calendarName)
        {
            return new ScheduleUnitCalendar(){ScheduleUnitCalendarId = scheduleUnitCalendarId, CalendarName = calendarName};
        }

        private int _ScheduleUnitCalendarId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ScheduleUnitCalendarId
        {
            get
            {
                return _ScheduleUnitCalendarId;
            }
            set
            {
                // Reports only a real key change. Changing the key of an entity already loaded
                // into a context throws.
                if (_ScheduleUnitCalendarId != value)
                {
                    this.ReportPropertyChanging("ScheduleUnitCalendarId");
                    _ScheduleUnitCalendarId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ScheduleUnitCalendarId");
                }
            }
        }

        private string _CalendarName;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String CalendarName
        {
            get
            {
                return _CalendarName;
            }
            set
            {
                // Unlike the key setter, this one has no equality check, so it reports a change
                // even when the same name is assigned again.
                this.ReportPropertyChanging("CalendarName");
                // false makes SetValidValue throw on null, after ReportPropertyChanging has run,
                // so the field never holds null.
                _CalendarName = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("CalendarName");
            }
        }

    
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_ScheduleUnit_ScheduleUnitCalender", "ScheduleUnit")]
        public EntityCollection<ScheduleUnit> ScheduleUnit
        {
            get
            {
                // Never null. Empty until related units are loaded or added.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitCalender", "ScheduleUnit");
            }
            set
            {
                // Null is skipped, so assigning null leaves the existing related collection in
                // place rather than clearing it.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ScheduleUnit>("BackupSolutionModel.FK_ScheduleUnit_ScheduleUnitCalender", "ScheduleUnit", value);
                }
            }
        }
    }
}
