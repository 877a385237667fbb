/*
 * Defines the Archive entity class that Entity Framework's ObjectContext API reads from and writes
 * to the RadioArchiveModel conceptual model. A static factory fills the two non-nullable members,
 * ID and UniqueId, and leaves every other property null. Each property wraps a private backing
 * field. Its setter places the assignment between ReportPropertyChanging and
 * ReportPropertyChanged, so the EntityObject base sees the old value, then the new one, and raises
 * change events in that order. Values pass through StructuralObject.SetValidValue, which returns
 * these nullable ints, nullable-flagged strings and the Guid unchanged. Warning 1591 (public
 * members without XML documentation) is suppressed for the whole file and restored after the
 * namespace.
 */
#pragma warning disable 1591

using System;

namespace LegacyFileSystems
{
    /// <summary>
    /// بایگانی رسانه‌ها
    /// </summary>
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="RadioArchiveModel", Name="Archive")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public class Archive : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new Archive object.
        /// </summary>
        /// <param name="id">Initial value of the ID property.</param>
        /// <param name="uniqueId">Initial value of the UniqueId property.</param>
        public static Archive CreateArchive(global::System.Int32 id, global::System.Guid uniqueId)
        {
            // The parameterless constructor leaves every backing field at its type default until
            // the next two lines assign ID and UniqueId; the remaining nullable properties keep
            // null.
            Archive archive = new Archive();
            // Assigns through the ID setter, not the field, so its equality guard applies.
            // CreateArchive(0, g) finds _ID already 0 and raises no change notification, while
            // CreateArchive(7, g) reports a change from 0 to 7.
            archive.ID = id;
            // UniqueId's setter has no equality guard, so this assignment always raises the
            // changing and changed notifications, even though the new object belongs to no context
            // yet.
            archive.UniqueId = uniqueId;
            // The returned entity is detached; it is only inserted once the caller adds it to an
            // ObjectContext and saves. The nullable columns stay null until they are assigned.
            return archive;
        }

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 ID
        {
            // ID is the only property marked EntityKeyProperty=true, so it is the value the change
            // tracker uses to identify this entity among others of the same set.
            get
            {
                // A plain field read; getting the key never triggers validation, lazy work or
                // change tracking.
                return _ID;
            }
            set
            {
                // This is the only setter in the class that compares before reporting. Assigning
                // 12 to an entity whose ID is already 12 skips all three steps, so an unchanged
                // key never reaches the tracker.
                if (_ID != value)
                {
                    // Runs before the field changes so the tracker can still read the old key. The
                    // string must match the property name in the model, because the tracker looks
                    // the member up by that name.
                    this.ReportPropertyChanging("ID");
                    // SetValidValue's Int32 overload hands the value back unchanged, so any
                    // integer, zero and negatives included, is stored without a range check.
                    _ID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "ID");
                    // Runs after the field holds the new value. The changing call, the assignment
                    // and then the changed call must stay in this order so the tracker sees the
                    // old value first and the new value last.
                    this.ReportPropertyChanged("ID");
                }
            }
        }
        /// <summary>
        /// Key backing field. It holds 0 in a fresh instance until CreateArchive or another caller
        /// sets it through the property.
        /// </summary>
        private global::System.Int32 _ID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> NoeManba
        {
            // Reading a nullable int: HasValue stays false until a number is assigned, which is
            // the state CreateArchive leaves it in.
            get
            {
                return _NoeManba;
            }
            // No equality check here, unlike ID. Assigning the value the property already holds
            // still sends a changing and a changed report, so the tracker may treat the property
            // as modified even though nothing differs.
            set
            {
                this.ReportPropertyChanging("NoeManba");
                // The nullable-int overload of SetValidValue lets null through as the stored value
                // and applies no range check, so any int or null is kept exactly as passed.
                _NoeManba = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "NoeManba");
                this.ReportPropertyChanged("NoeManba");
            }
        }
        private Nullable<global::System.Int32> _NoeManba;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> Mozoo
        {
            get
            {
                return _Mozoo;
            }
            set
            {
                // The property name is passed as a string literal. Renaming the property means
                // changing this string and the matching name in the model together, or tracking
                // for this member fails.
                this.ReportPropertyChanging("Mozoo");
                _Mozoo = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "Mozoo");
                this.ReportPropertyChanged("Mozoo");
            }
        }
        /// <summary>
        /// Null until assigned; the attribute declares the model property nullable, so a null here
        /// stands for a missing value rather than an error.
        /// </summary>
        private Nullable<global::System.Int32> _Mozoo;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String onvan
        {
            get
            {
                // Returns the stored reference; a property never set comes back as null.
                return _onvan;
            }
            set
            {
                this.ReportPropertyChanging("onvan");
                // The true argument tells SetValidValue that null is allowed, so null is stored as
                // is; with false, a null would throw instead. This overload neither trims nor
                // shortens the string, and it does not check its length.
                _onvan = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "onvan");
                this.ReportPropertyChanged("onvan");
            }
        }
        private System.String _onvan;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> NoeMianBarname
        {
            get
            {
                // Reads the in-memory field, so a value assigned but not yet saved is what callers
                // get back.
                return _NoeMianBarname;
            }
            set
            {
                this.ReportPropertyChanging("NoeMianBarname");
                // Assigning null clears the stored number and is reported to the tracker like any
                // other change.
                _NoeMianBarname = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "NoeMianBarname");
                this.ReportPropertyChanged("NoeMianBarname");
            }
        }
        private Nullable<global::System.Int32> _NoeMianBarname;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> NoeMoosighi
        {
            get
            {
                return _NoeMoosighi;
            }
            set
            {
                // EntityObject raises its PropertyChanging and PropertyChanged events from these
                // calls, so bound controls or other listeners receive one pair of events per
                // assignment.
                this.ReportPropertyChanging("NoeMoosighi");
                _NoeMoosighi = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "NoeMoosighi");
                this.ReportPropertyChanged("NoeMoosighi");
            }
        }
        private Nullable<global::System.Int32> _NoeMoosighi;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> monasebat
        {
            get
            {
                return _monasebat;
            }
            set
            {
                // If a PropertyChanging handler throws, the exception leaves the setter before the
                // next line runs, so the field keeps its old value and no changed report follows.
                this.ReportPropertyChanging("monasebat");
                _monasebat = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "monasebat");
                this.ReportPropertyChanged("monasebat");
            }
        }
        private Nullable<global::System.Int32> _monasebat;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> khanandeh
        {
            get
            {
                return _khanandeh;
            }
            set
            {
                // Each assignment produces exactly one changing/changed pair. Setting several
                // properties in a row yields the notifications in the order the properties were
                // assigned.
                this.ReportPropertyChanging("khanandeh");
                _khanandeh = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "khanandeh");
                this.ReportPropertyChanged("khanandeh");
            }
        }
        private Nullable<global::System.Int32> _khanandeh;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> zaban
        {
            get
            {
                return _zaban;
            }
            set
            {
                this.ReportPropertyChanging("zaban");
                _zaban = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "zaban");
                this.ReportPropertyChanged("zaban");
            }
        }
        private Nullable<global::System.Int32> _zaban;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> ghari
        {
            get
            {
                return _ghari;
            }
            set
            {
                this.ReportPropertyChanging("ghari");
                _ghari = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "ghari");
                this.ReportPropertyChanged("ghari");
            }
        }
        private Nullable<global::System.Int32> _ghari;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> karshenas
        {
            get
            {
                return _karshenas;
            }
            set
            {
                this.ReportPropertyChanging("karshenas");
                // Only an int? is stored. SetValidValue does no lookup, so this class does not
                // check whether the number matches a row anywhere else.
                _karshenas = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "karshenas");
                this.ReportPropertyChanged("karshenas");
            }
        }
        private Nullable<global::System.Int32> _karshenas;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> tahiehKonandeh
        {
            get
            {
                return _tahiehKonandeh;
            }
            set
            {
                this.ReportPropertyChanging("tahiehKonandeh");
                _tahiehKonandeh = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "tahiehKonandeh");
                this.ReportPropertyChanged("tahiehKonandeh");
            }
        }
        private Nullable<global::System.Int32> _tahiehKonandeh;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> gooyandeh
        {
            get
            {
                return _gooyandeh;
            }
            set
            {
                this.ReportPropertyChanging("gooyandeh");
                _gooyandeh = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "gooyandeh");
                this.ReportPropertyChanged("gooyandeh");
            }
        }
        private Nullable<global::System.Int32> _gooyandeh;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> GozareshGar
        {
            get
            {
                return _GozareshGar;
            }
            set
            {
                this.ReportPropertyChanging("GozareshGar");
                _GozareshGar = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "GozareshGar");
                this.ReportPropertyChanged("GozareshGar");
            }
        }
        private Nullable<global::System.Int32> _GozareshGar;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> SedaBardar
        {
            get
            {
                return _SedaBardar;
            }
            set
            {
                this.ReportPropertyChanging("SedaBardar");
                // Same guard-free pattern as the other nullable ints: two reports around a
                // pass-through assignment, whether or not the value differs.
                _SedaBardar = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "SedaBardar");
                this.ReportPropertyChanged("SedaBardar");
            }
        }
        private Nullable<global::System.Int32> _SedaBardar;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String nameKarbar
        {
            get
            {
                return _nameKarbar;
            }
            set
            {
                this.ReportPropertyChanging("nameKarbar");
                // Because isNullable is true, null and any text are stored as given; this setter
                // does not normalise whitespace or case.
                _nameKarbar = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "nameKarbar");
                this.ReportPropertyChanged("nameKarbar");
            }
        }
        private System.String _nameKarbar;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> GhabeliatePakhsh
        {
            get
            {
                return _GhabeliatePakhsh;
            }
            set
            {
                this.ReportPropertyChanging("GhabeliatePakhsh");
                // Any int or null is accepted. Interpreting the number is left to callers, because
                // nothing in this setter restricts it to a set of values.
                _GhabeliatePakhsh = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "GhabeliatePakhsh");
                this.ReportPropertyChanged("GhabeliatePakhsh");
            }
        }
        private Nullable<global::System.Int32> _GhabeliatePakhsh;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> AhangSaz
        {
            get
            {
                return _AhangSaz;
            }
            set
            {
                this.ReportPropertyChanging("AhangSaz");
                _AhangSaz = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "AhangSaz");
                this.ReportPropertyChanged("AhangSaz");
            }
        }
        private Nullable<global::System.Int32> _AhangSaz;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> Navazandeh
        {
            get
            {
                return _Navazandeh;
            }
            set
            {
                this.ReportPropertyChanging("Navazandeh");
                // Writes go straight to the field between the two reports; there is no caching or
                // deferred write, so the getter reflects the assignment immediately.
                _Navazandeh = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "Navazandeh");
                this.ReportPropertyChanged("Navazandeh");
            }
        }
        private Nullable<global::System.Int32> _Navazandeh;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> Orkester
        {
            get
            {
                return _Orkester;
            }
            set
            {
                this.ReportPropertyChanging("Orkester");
                _Orkester = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "Orkester");
                this.ReportPropertyChanged("Orkester");
            }
        }
        private Nullable<global::System.Int32> _Orkester;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> DastGah
        {
            get
            {
                return _DastGah;
            }
            set
            {
                this.ReportPropertyChanging("DastGah");
                // A null assignment followed by a number counts as two separate changes, each with
                // its own notification pair.
                _DastGah = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "DastGah");
                this.ReportPropertyChanged("DastGah");
            }
        }
        private Nullable<global::System.Int32> _DastGah;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> Halat
        {
            get
            {
                return _Halat;
            }
            set
            {
                this.ReportPropertyChanging("Halat");
                _Halat = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "Halat");
                this.ReportPropertyChanged("Halat");
            }
        }
        private Nullable<global::System.Int32> _Halat;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> Tabagheh
        {
            get
            {
                return _Tabagheh;
            }
            set
            {
                this.ReportPropertyChanging("Tabagheh");
                // The value passes through SetValidValue untouched, so whatever int the caller
                // supplies is what will be saved.
                _Tabagheh = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "Tabagheh");
                this.ReportPropertyChanged("Tabagheh");
            }
        }
        private Nullable<global::System.Int32> _Tabagheh;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String TarikhePakhsh
        {
            get
            {
                return _TarikhePakhsh;
            }
            set
            {
                this.ReportPropertyChanging("TarikhePakhsh");
                // Held as plain text, so any format callers choose is kept verbatim. Comparing or
                // sorting these values elsewhere works on strings, not on parsed values.
                _TarikhePakhsh = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "TarikhePakhsh");
                this.ReportPropertyChanged("TarikhePakhsh");
            }
        }
        private System.String _TarikhePakhsh;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String TarikheHazf
        {
            get
            {
                return _TarikheHazf;
            }
            set
            {
                this.ReportPropertyChanging("TarikheHazf");
                // Shares the text pattern of TarikhePakhsh: the string is stored as is, null
                // allowed, with no parsing or format check in the setter.
                _TarikheHazf = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "TarikheHazf");
                this.ReportPropertyChanged("TarikheHazf");
            }
        }
        private System.String _TarikheHazf;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> GhesmateBarname
        {
            get
            {
                return _GhesmateBarname;
            }
            set
            {
                this.ReportPropertyChanging("GhesmateBarname");
                // The value is stored as received; the setter does not compare it with other
                // properties on the entity.
                _GhesmateBarname = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "GhesmateBarname");
                this.ReportPropertyChanged("GhesmateBarname");
            }
        }
        private Nullable<global::System.Int32> _GhesmateBarname;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> Moddat
        {
            get
            {
                return _Moddat;
            }
            set
            {
                this.ReportPropertyChanging("Moddat");
                // Stored as an int? with no unit or range enforced here. Zero and negative numbers
                // are kept like any other value.
                _Moddat = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "Moddat");
                this.ReportPropertyChanged("Moddat");
            }
        }
        private Nullable<global::System.Int32> _Moddat;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String TarikheVorood
        {
            get
            {
                return _TarikheVorood;
            }
            set
            {
                this.ReportPropertyChanging("TarikheVorood");
                // Text with isNullable true; assigning the same string again still reports a
                // change, as every setter but ID's does.
                _TarikheVorood = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "TarikheVorood");
                this.ReportPropertyChanged("TarikheVorood");
            }
        }
        private System.String _TarikheVorood;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String TarikheTolid
        {
            get
            {
                return _TarikheTolid;
            }
            set
            {
                this.ReportPropertyChanging("TarikheTolid");
                // The string is stored by reference as passed; later assignments replace it
                // wholesale, with one notification pair each time.
                _TarikheTolid = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "TarikheTolid");
                this.ReportPropertyChanged("TarikheTolid");
            }
        }
        private System.String _TarikheTolid;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String AddreseArchive
        {
            get
            {
                return _AddreseArchive;
            }
            set
            {
                this.ReportPropertyChanging("AddreseArchive");
                // Kept as free text. This setter does not check that it resolves to an existing
                // location.
                _AddreseArchive = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "AddreseArchive");
                this.ReportPropertyChanged("AddreseArchive");
            }
        }
        private System.String _AddreseArchive;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String KalamateKelidi
        {
            get
            {
                return _KalamateKelidi;
            }
            set
            {
                this.ReportPropertyChanging("KalamateKelidi");
                // The whole value is stored as one string; any splitting into separate items is up
                // to callers, since nothing here parses it.
                _KalamateKelidi = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "KalamateKelidi");
                this.ReportPropertyChanged("KalamateKelidi");
            }
        }
        private System.String _KalamateKelidi;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String Tozih
        {
            get
            {
                return _Tozih;
            }
            set
            {
                this.ReportPropertyChanging("Tozih");
                // Null is accepted and stored as null, so readers must handle a missing value as
                // well as text.
                _Tozih = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "Tozih");
                this.ReportPropertyChanged("Tozih");
            }
        }
        private System.String _Tozih;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String Kholase
        {
            get
            {
                return _Kholase;
            }
            set
            {
                this.ReportPropertyChanging("Kholase");
                // Text has no length limit in this setter; a column limit, if the store has one,
                // only surfaces when changes are saved.
                _Kholase = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "Kholase");
                this.ReportPropertyChanged("Kholase");
            }
        }
        private System.String _Kholase;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String FileShenidari
        {
            get
            {
                return _FileShenidari;
            }
            set
            {
                this.ReportPropertyChanging("FileShenidari");
                // Holds only a string value; nothing here opens, checks or touches a file, so the
                // text may point anywhere or nowhere.
                _FileShenidari = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "FileShenidari");
                this.ReportPropertyChanged("FileShenidari");
            }
        }
        private System.String _FileShenidari;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String FileAsli
        {
            get
            {
                return _FileAsli;
            }
            set
            {
                this.ReportPropertyChanging("FileAsli");
                // Kept independently of FileShenidari; assigning one does not change the other,
                // and each reports its own notifications.
                _FileAsli = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "FileAsli");
                this.ReportPropertyChanged("FileAsli");
            }
        }
        private System.String _FileAsli;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String MediaID
        {
            get
            {
                return _MediaID;
            }
            set
            {
                this.ReportPropertyChanging("MediaID");
                // Despite the name, this is an ordinary nullable string and not part of the entity
                // key; only ID is marked EntityKeyProperty.
                _MediaID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "MediaID");
                this.ReportPropertyChanged("MediaID");
            }
        }
        private System.String _MediaID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String FirstBlock
        {
            get
            {
                return _FirstBlock;
            }
            set
            {
                this.ReportPropertyChanging("FirstBlock");
                // FirstBlock is stored as text while EndBlock further down is an int?, so code
                // that combines the two has to convert between string and number itself.
                _FirstBlock = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "FirstBlock");
                this.ReportPropertyChanged("FirstBlock");
            }
        }
        private System.String _FirstBlock;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String BlockSize
        {
            get
            {
                return _BlockSize;
            }
            set
            {
                this.ReportPropertyChanging("BlockSize");
                // Stored as a string, so any arithmetic on the value needs a parse by the caller,
                // and a non-numeric string is accepted here without complaint.
                _BlockSize = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "BlockSize");
                this.ReportPropertyChanged("BlockSize");
            }
        }
        private System.String _BlockSize;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String FileSize
        {
            get
            {
                return _FileSize;
            }
            set
            {
                this.ReportPropertyChanging("FileSize");
                // Like BlockSize, kept as text; the setter does not check that the string holds a
                // number.
                _FileSize = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "FileSize");
                this.ReportPropertyChanged("FileSize");
            }
        }
        private System.String _FileSize;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> OfflineCMD
        {
            get
            {
                return _OfflineCMD;
            }
            set
            {
                this.ReportPropertyChanging("OfflineCMD");
                // A nullable int passed through unchanged. The setter acts on no particular value,
                // so any meaning of specific numbers lies outside this class.
                _OfflineCMD = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "OfflineCMD");
                this.ReportPropertyChanged("OfflineCMD");
            }
        }
        private Nullable<global::System.Int32> _OfflineCMD;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> EndBlock
        {
            get
            {
                return _EndBlock;
            }
            set
            {
                this.ReportPropertyChanging("EndBlock");
                // Unlike FirstBlock and BlockSize, this block value is numeric (int?), so null
                // marks "not set" and any other int is stored as is.
                _EndBlock = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "EndBlock");
                this.ReportPropertyChanged("EndBlock");
            }
        }
        private Nullable<global::System.Int32> _EndBlock;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.String archiveCode
        {
            get
            {
                return _archiveCode;
            }
            set
            {
                this.ReportPropertyChanging("archiveCode");
                // Nothing here enforces uniqueness; two Archive objects may carry the same
                // archiveCode, because only ID identifies the entity to the tracker.
                _archiveCode = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "archiveCode");
                this.ReportPropertyChanged("archiveCode");
            }
        }
        private System.String _archiveCode;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> SelectedFile
        {
            get
            {
                return _SelectedFile;
            }
            set
            {
                this.ReportPropertyChanging("SelectedFile");
                // Nullable int stored without validation; null and any number are both accepted
                // and reported as a change.
                _SelectedFile = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "SelectedFile");
                this.ReportPropertyChanged("SelectedFile");
            }
        }
        private Nullable<global::System.Int32> _SelectedFile;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid UniqueId
        {
            // UniqueId is a non-nullable Guid, so an Archive always has some value here, even when
            // it was never assigned.
            get
            {
                return _UniqueId;
            }
            set
            {
                // This setter has no equality guard, so reassigning the current Guid still reports
                // a change. UniqueId is not marked as a key, so a change is tracked as an ordinary
                // property modification.
                this.ReportPropertyChanging("UniqueId");
                // Guid is a value type, so the IsNullable=false rule in the attribute cannot be
                // broken here; SetValidValue returns the Guid unchanged.
                _UniqueId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "UniqueId");
                this.ReportPropertyChanged("UniqueId");
            }
        }
        /// <summary>
        /// Backing field set by CreateArchive through the property; it keeps its type default until
        /// something assigns it.
        /// </summary>
        private global::System.Guid _UniqueId;

        #endregion
    }
}

#pragma warning restore 1591
