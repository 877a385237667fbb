#pragma warning disable 1591

namespace ApplicationServer.Data.Archive
{
    
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="ArchiveDBModel", Name="Tape_Inbox")]
    [global::System.Serializable()]
    public class Tape_Inbox : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new Tape_Inbox object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        public static Tape_Inbox CreateTape_Inbox(global::System.Int64 id)
        {
            // Sets only the key, and every other property starts null. The field already holds 0
            // before the initializer runs, so calling this with 0 makes the key setter's guard see
            // no change and raise no notification.
            return new Tape_Inbox
            {
                Id = id,
            };
        }

        /// <summary>
        /// Entity key, non-nullable in the mapping. The context identifies a Tape_Inbox by this
        /// value, so one context cannot attach two instances with the same Id.
        /// </summary>
        private global::System.Int64 _Id;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Only the key setters compare before writing. Change tracking refuses edits to a
                // key once the entity holds a permanent key. The guard lets code reassign the
                // current value, for example 5 over 5, without reaching ReportPropertyChanging. A
                // different value on an attached entity still goes through and is rejected there.
                if (_Id != value)
                {
                    // Changing must be reported before the field is written so the state entry can
                    // record the original value. Swapping the order would lose the value the
                    // property held before the edit.
                    this.ReportPropertyChanging("Id");
                    // A non-nullable Int64 has nothing for SetValidValue to reject, so the value
                    // is stored as given.
                    _Id = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Nullable Int32 with no range check here: any integer or null is stored, and a null
        /// priority stays distinct from 0 in queries.
        /// </summary>
        private global::System.Nullable<global::System.Int32> _Priority;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> Priority
        {
            get
            {
                return _Priority;
            }
            set
            {
                // Non-key setters have no equality guard. Assigning the value the property already
                // holds still raises both notifications and can leave the property marked as
                // modified.
                this.ReportPropertyChanging("Priority");
                _Priority = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Priority");
            }
        }

        /// <summary>
        /// Free-length string; this class checks neither length nor characters before storing it.
        /// </summary>
        private global::System.String _FileName;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                this.ReportPropertyChanging("FileName");
                // The second argument true declares the property nullable, so null is accepted and
                // stored. MediaID in Tape_Media passes false instead.
                _FileName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// Held as text rather than a typed key; nothing here checks its format or ties it to
        /// FileName.
        /// </summary>
        private global::System.String _FileID;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String FileID
        {
            get
            {
                return _FileID;
            }
            set
            {
                this.ReportPropertyChanging("FileID");
                _FileID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("FileID");
            }
        }

        /// <summary>
        /// Nullable Int32 whose allowed codes are not defined in this class; negatives and null
        /// pass SetValidValue unchanged.
        /// </summary>
        private global::System.Nullable<global::System.Int32> _Status;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> Status
        {
            get
            {
                return _Status;
            }
            set
            {
                this.ReportPropertyChanging("Status");
                _Status = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Same shape as Status: an unchecked nullable Int32 with no list of permitted values in
        /// this class.
        /// </summary>
        private global::System.Nullable<global::System.Int32> _Type;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> Type
        {
            get
            {
                return _Type;
            }
            set
            {
                this.ReportPropertyChanging("Type");
                _Type = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Type");
            }
        }

        /// <summary>
        /// StartTime and EndTime are set independently, and nothing here requires EndTime to come
        /// after StartTime. EndTime minus StartTime can be negative, or null when either side is
        /// null.
        /// </summary>
        private global::System.Nullable<global::System.DateTime> _StartTime;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                this.ReportPropertyChanging("StartTime");
                _StartTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("StartTime");
            }
        }

        /// <summary>
        /// Null until something assigns it; readers should test HasValue before using Value, which
        /// throws on null.
        /// </summary>
        private global::System.Nullable<global::System.DateTime> _EndTime;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> EndTime
        {
            get
            {
                return _EndTime;
            }
            set
            {
                this.ReportPropertyChanging("EndTime");
                _EndTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("EndTime");
            }
        }

        /// <summary>
        /// Nullable Int64 with no bounds check, so negative values are stored as given.
        /// </summary>
        private global::System.Nullable<global::System.Int64> _EstimateSeconds;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Int64> EstimateSeconds
        {
            get
            {
                return _EstimateSeconds;
            }
            set
            {
                this.ReportPropertyChanging("EstimateSeconds");
                _EstimateSeconds = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("EstimateSeconds");
            }
        }

        /// <summary>
        /// Nullable Guid stored as given; nothing in this class checks that it matches any other
        /// record.
        /// </summary>
        private global::System.Nullable<global::System.Guid> _ProgID;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Guid> ProgID
        {
            get
            {
                return _ProgID;
            }
            set
            {
                this.ReportPropertyChanging("ProgID");
                _ProgID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ProgID");
            }
        }

        /// <summary>
        /// Set independently of Status, so nothing in this class keeps the message in step with the
        /// code.
        /// </summary>
        private global::System.String _StatusMessage;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String StatusMessage
        {
            get
            {
                return _StatusMessage;
            }
            set
            {
                this.ReportPropertyChanging("StatusMessage");
                _StatusMessage = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("StatusMessage");
            }
        }

        /// <summary>
        /// Byte-array property; unlike the other getters, its getter returns the field through
        /// GetValidValue rather than directly.
        /// </summary>
        private global::System.Byte[] _LastTimeStamp;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Byte[] LastTimeStamp
        {
            get
            {
                // Editing elements of the returned array never runs the setter, so the context is
                // not told of the change. Assign a whole array through the setter to have an edit
                // tracked.
                return global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.GetValidValue(_LastTimeStamp);
            }
            set
            {
                this.ReportPropertyChanging("LastTimeStamp");
                // true allows null, so clearing the value by assigning null is accepted.
                _LastTimeStamp = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("LastTimeStamp");
            }
        }

        /// <summary>
        /// Opaque string carried with the row; this class imposes no structure or size limit on it.
        /// </summary>
        private global::System.String _UserDefineData;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String UserDefineData
        {
            get
            {
                return _UserDefineData;
            }
            set
            {
                this.ReportPropertyChanging("UserDefineData");
                _UserDefineData = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UserDefineData");
            }
        }

        /// <summary>
        /// A number only: no navigation property is declared on this type. Loading the entity it
        /// names takes a separate query, and nothing here checks that the entity exists.
        /// </summary>
        private global::System.Nullable<global::System.Int64> _DigitalMediaId;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Int64> DigitalMediaId
        {
            get
            {
                return _DigitalMediaId;
            }
            set
            {
                this.ReportPropertyChanging("DigitalMediaId");
                _DigitalMediaId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DigitalMediaId");
            }
        }

        /// <summary>
        /// Same pattern as DigitalMediaId: any Int64 or null is accepted, with no relationship
        /// enforced in this class.
        /// </summary>
        private global::System.Nullable<global::System.Int64> _RequestId;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Int64> RequestId
        {
            get
            {
                return _RequestId;
            }
            set
            {
                this.ReportPropertyChanging("RequestId");
                _RequestId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("RequestId");
            }
        }

        /// <summary>
        /// Nullable string with no length check; a null title and an empty title are stored as
        /// different values.
        /// </summary>
        private global::System.String _Title;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Title
        {
            get
            {
                return _Title;
            }
            set
            {
                this.ReportPropertyChanging("Title");
                _Title = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Nullable free text; nothing here relates it to Title or UserDescription.
        /// </summary>
        private global::System.String _Description;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Description
        {
            get
            {
                return _Description;
            }
            set
            {
                this.ReportPropertyChanging("Description");
                _Description = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Nullable Guid set independently of Title, so this class does not keep the two
        /// consistent.
        /// </summary>
        private global::System.Nullable<global::System.Guid> _TitleID;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Guid> TitleID
        {
            get
            {
                return _TitleID;
            }
            set
            {
                this.ReportPropertyChanging("TitleID");
                _TitleID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("TitleID");
            }
        }

        /// <summary>
        /// Nullable Int64 identifier with no relationship declared on this type.
        /// </summary>
        private global::System.Nullable<global::System.Int64> _ShotId;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Int64> ShotId
        {
            get
            {
                return _ShotId;
            }
            set
            {
                this.ReportPropertyChanging("ShotId");
                _ShotId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ShotId");
            }
        }

        /// <summary>
        /// Nullable DateTime; this class performs no conversion between local and UTC values before
        /// storing it.
        /// </summary>
        private global::System.Nullable<global::System.DateTime> _OrderTime;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> OrderTime
        {
            get
            {
                return _OrderTime;
            }
            set
            {
                this.ReportPropertyChanging("OrderTime");
                _OrderTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("OrderTime");
            }
        }

        /// <summary>
        /// Held as one string; no splitting or validation of its contents happens in this class.
        /// </summary>
        private global::System.String _Sets;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Sets
        {
            get
            {
                return _Sets;
            }
            set
            {
                this.ReportPropertyChanging("Sets");
                _Sets = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Sets");
            }
        }

        /// <summary>
        /// Start and End are separate from StartTime and EndTime; this class neither copies nor
        /// compares one pair with the other.
        /// </summary>
        private global::System.Nullable<global::System.DateTime> _Start;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> Start
        {
            get
            {
                return _Start;
            }
            set
            {
                this.ReportPropertyChanging("Start");
                _Start = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Start");
            }
        }

        /// <summary>
        /// Nullable and unchecked against Start, so an End earlier than Start is stored without
        /// complaint.
        /// </summary>
        private global::System.Nullable<global::System.DateTime> _End;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> End
        {
            get
            {
                return _End;
            }
            set
            {
                this.ReportPropertyChanging("End");
                _End = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("End");
            }
        }

        /// <summary>
        /// Stored separately from Description, and nothing here synchronizes the two texts.
        /// </summary>
        private global::System.String _UserDescription;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String UserDescription
        {
            get
            {
                return _UserDescription;
            }
            set
            {
                this.ReportPropertyChanging("UserDescription");
                _UserDescription = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UserDescription");
            }
        }

    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="ArchiveDBModel", Name="Tape_Media")]
    [global::System.Serializable()]
    public class Tape_Media : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new Tape_Media object.
        /// </summary>
        /// <param name="mediaID">Initial value of the MediaID property.</param>
        public static Tape_Media CreateTape_Media(global::System.String mediaID)
        {
            // Only the key is set. The field starts null, so passing null makes the guard see no
            // change. SetValidValue is never reached, and the object is created with a null key
            // instead of throwing.
            return new Tape_Media
            {
                MediaID = mediaID,
            };
        }

        /// <summary>
        /// String entity key, non-nullable in the mapping. Comparison is by string value, so "A1"
        /// and "a1" are different keys to the setter's guard.
        /// </summary>
        private global::System.String _MediaID;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String MediaID
        {
            get
            {
                return _MediaID;
            }
            set
            {
                // String != compares contents, not references, so assigning an equal string built
                // elsewhere skips the notifications entirely.
                if (_MediaID != value)
                {
                    this.ReportPropertyChanging("MediaID");
                    // false marks the key non-nullable. On a detached object, changing a non-null
                    // key to null reaches SetValidValue and throws a ConstraintException.
                    _MediaID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("MediaID");
                }
            }
        }

        /// <summary>
        /// Nullable display text with no uniqueness or length check in this class.
        /// </summary>
        private global::System.String _MediaName;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String MediaName
        {
            get
            {
                return _MediaName;
            }
            set
            {
                this.ReportPropertyChanging("MediaName");
                _MediaName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MediaName");
            }
        }

        /// <summary>
        /// A string, not a DateTime, so no date format is enforced. Callers must parse it, and any
        /// comparison on it is a text comparison.
        /// </summary>
        private global::System.String _CreateTime;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String CreateTime
        {
            get
            {
                return _CreateTime;
            }
            set
            {
                this.ReportPropertyChanging("CreateTime");
                _CreateTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("CreateTime");
            }
        }

        /// <summary>
        /// Held as text, so any string is accepted; arithmetic requires parsing, which fails on
        /// non-numeric content.
        /// </summary>
        private global::System.String _Capacity;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Capacity
        {
            get
            {
                return _Capacity;
            }
            set
            {
                this.ReportPropertyChanging("Capacity");
                _Capacity = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Capacity");
            }
        }

        /// <summary>
        /// Text like Capacity, with no unit or numeric format enforced at this layer.
        /// </summary>
        private global::System.String _BlockSize;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String BlockSize
        {
            get
            {
                return _BlockSize;
            }
            set
            {
                this.ReportPropertyChanging("BlockSize");
                _BlockSize = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("BlockSize");
            }
        }

        /// <summary>
        /// Not derived from Capacity here; the two are set independently and can disagree.
        /// </summary>
        private global::System.String _Remaining;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Remaining
        {
            get
            {
                return _Remaining;
            }
            set
            {
                this.ReportPropertyChanging("Remaining");
                _Remaining = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Remaining");
            }
        }
    }

    #endregion

}
#pragma warning restore 1591
