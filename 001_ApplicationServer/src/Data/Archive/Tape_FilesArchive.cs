/*
 * Defines one Entity Framework entity for rows of the archive model's Tape_FilesArchive set: a
 * string key FileID, a required int EndBlock, and nullable text, date and number columns. Each
 * property setter runs the same sequence: an optional Changing hook, a change report to the base
 * EntityObject, validation and storage of the value, a Changed report, then a Changed hook. An
 * ObjectContext that tracks the instance uses those reports to record the property as modified and
 * write it on save. The static factory builds an instance with the two non-nullable values set,
 * and every other column stays null until assigned.
 */
namespace ApplicationServer.Data.Archive
{
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    [EdmEntityTypeAttribute(NamespaceName="ArchiveDBModel", Name="Tape_FilesArchive")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Tape_FilesArchive : EntityObject
    {
        /// <summary>
        /// Sets only FileID and EndBlock, the two columns marked IsNullable=false. For example,
        /// CreateTape_FilesArchive("A1", 500) yields an entity whose FileName, MediaID, DateTime,
        /// Delete and the rest are null, ready to be added to a context. A null fileID is not
        /// rejected here: the FileID setter skips its body when the new value equals the current
        /// null, so the key simply stays null.
        /// </summary>
        public static Tape_FilesArchive CreateTape_FilesArchive(string fileID, int endBlock)
        {
            Tape_FilesArchive tape_FilesArchive = new Tape_FilesArchive();
            tape_FilesArchive.FileID = fileID;
            // EndBlock is an int and its setter has no range check, so 0 or a negative number is
            // stored as given.
            tape_FilesArchive.EndBlock = endBlock;
            return tape_FilesArchive;
        }

        /// <summary>
        /// FileID is the entity key (EntityKeyProperty=true) and the only string column that
        /// rejects null, because its SetValidValue call passes isNullable false.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public string FileID
        {
            get
            {
                return _FileID;
            }
            set
            {
                // The equality guard means assigning the current key again raises no Changing or
                // Changed reports and leaves this property's tracked state alone. The other
                // setters have no such guard and report a change even when the value is the same.
                if (_FileID != value)
                {
                    // Hook for another part of this partial class to see the new value before
                    // anything is reported. The language drops calls to a partial method that has
                    // no body, arguments included, so without one this line does nothing.
                    OnFileIDChanging(value);
                    // The tracker is told before the store so it can keep the old value, and after
                    // it so it can mark the property modified; both reports must stay around the
                    // assignment.
                    ReportPropertyChanging("FileID");
                    // With isNullable false, SetValidValue throws for a null string. A non-null
                    // key can therefore be changed but never set back to null, and the throw comes
                    // after the Changing hook and report have already run.
                    _FileID = StructuralObject.SetValidValue(value, false, "FileID");
                    ReportPropertyChanged("FileID");
                    OnFileIDChanged();
                }
            }
        }
        private string _FileID;
        /// <summary>
        /// Optional hook declarations; every property below has a matching Changing and Changed
        /// pair with the same rule for unimplemented bodies.
        /// </summary>
        partial void OnFileIDChanging(string value);
        partial void OnFileIDChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                OnFileNameChanging(value);
                ReportPropertyChanging("FileName");
                // Passing true lets null through, so FileName can be cleared; the same holds for
                // every other string column except FileID.
                _FileName = StructuralObject.SetValidValue(value, true, "FileName");
                ReportPropertyChanged("FileName");
                OnFileNameChanged();
            }
        }
        private string _FileName;
        partial void OnFileNameChanging(string value);
        partial void OnFileNameChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string PrevAddress
        {
            get
            {
                return _PrevAddress;
            }
            set
            {
                OnPrevAddressChanging(value);
                ReportPropertyChanging("PrevAddress");
                _PrevAddress = StructuralObject.SetValidValue(value, true, "PrevAddress");
                ReportPropertyChanged("PrevAddress");
                OnPrevAddressChanged();
            }
        }
        private string _PrevAddress;
        partial void OnPrevAddressChanging(string value);
        partial void OnPrevAddressChanged();
    
        /// <summary>
        /// The property is named DateTime, which hides System.DateTime inside this class, so its
        /// type and the backing field are written with global::System.DateTime.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> DateTime
        {
            get
            {
                return _DateTime;
            }
            set
            {
                OnDateTimeChanging(value);
                ReportPropertyChanging("DateTime");
                // The value-type overload of SetValidValue takes no nullability flag; the Nullable
                // type itself is what allows null here.
                _DateTime = StructuralObject.SetValidValue(value, "DateTime");
                ReportPropertyChanged("DateTime");
                OnDateTimeChanged();
            }
        }
        private Nullable<global::System.DateTime> _DateTime;
        partial void OnDateTimeChanging(Nullable<global::System.DateTime> value);
        partial void OnDateTimeChanged();
    
        /// <summary>
        /// FileSize, FirstBlock and BlockSize are held as text, not numbers; nothing in this class
        /// parses or checks their contents, unlike EndBlock, which is an int.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string FileSize
        {
            get
            {
                return _FileSize;
            }
            set
            {
                OnFileSizeChanging(value);
                ReportPropertyChanging("FileSize");
                _FileSize = StructuralObject.SetValidValue(value, true, "FileSize");
                ReportPropertyChanged("FileSize");
                OnFileSizeChanged();
            }
        }
        private string _FileSize;
        partial void OnFileSizeChanging(string value);
        partial void OnFileSizeChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string FirstBlock
        {
            get
            {
                return _FirstBlock;
            }
            set
            {
                OnFirstBlockChanging(value);
                ReportPropertyChanging("FirstBlock");
                _FirstBlock = StructuralObject.SetValidValue(value, true, "FirstBlock");
                ReportPropertyChanged("FirstBlock");
                OnFirstBlockChanged();
            }
        }
        private string _FirstBlock;
        partial void OnFirstBlockChanging(string value);
        partial void OnFirstBlockChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string BlockSize
        {
            get
            {
                return _BlockSize;
            }
            set
            {
                OnBlockSizeChanging(value);
                ReportPropertyChanging("BlockSize");
                _BlockSize = StructuralObject.SetValidValue(value, true, "BlockSize");
                ReportPropertyChanged("BlockSize");
                OnBlockSizeChanged();
            }
        }
        private string _BlockSize;
        partial void OnBlockSizeChanging(string value);
        partial void OnBlockSizeChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string MediaID
        {
            get
            {
                return _MediaID;
            }
            set
            {
                OnMediaIDChanging(value);
                ReportPropertyChanging("MediaID");
                _MediaID = StructuralObject.SetValidValue(value, true, "MediaID");
                ReportPropertyChanged("MediaID");
                OnMediaIDChanged();
            }
        }
        private string _MediaID;
        partial void OnMediaIDChanging(string value);
        partial void OnMediaIDChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string HeaderID
        {
            get
            {
                return _HeaderID;
            }
            set
            {
                OnHeaderIDChanging(value);
                ReportPropertyChanging("HeaderID");
                _HeaderID = StructuralObject.SetValidValue(value, true, "HeaderID");
                ReportPropertyChanged("HeaderID");
                OnHeaderIDChanged();
            }
        }
        private string _HeaderID;
        partial void OnHeaderIDChanging(string value);
        partial void OnHeaderIDChanged();
    
        /// <summary>
        /// EndBlock is the other non-nullable column. As an int it is 0 on a fresh instance, so an
        /// entity made with new instead of the factory still carries 0 here.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int EndBlock
        {
            get
            {
                return _EndBlock;
            }
            set
            {
                OnEndBlockChanging(value);
                ReportPropertyChanging("EndBlock");
                _EndBlock = StructuralObject.SetValidValue(value, "EndBlock");
                ReportPropertyChanged("EndBlock");
                OnEndBlockChanged();
            }
        }
        private int _EndBlock;
        partial void OnEndBlockChanging(int value);
        partial void OnEndBlockChanged();
    
        /// <summary>
        /// Delete is a nullable int: its setter accepts null, 0 and any other number unchanged.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> Delete
        {
            get
            {
                return _Delete;
            }
            set
            {
                OnDeleteChanging(value);
                ReportPropertyChanging("Delete");
                _Delete = StructuralObject.SetValidValue(value, "Delete");
                ReportPropertyChanged("Delete");
                OnDeleteChanged();
            }
        }
        private Nullable<int> _Delete;
        partial void OnDeleteChanging(Nullable<int> value);
        partial void OnDeleteChanged();
    
        /// <summary>
        /// Set is only a contextual keyword in C#, so it can name this property without escaping,
        /// and the mapping takes the column name from the property name.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Set
        {
            get
            {
                return _Set;
            }
            set
            {
                OnSetChanging(value);
                ReportPropertyChanging("Set");
                _Set = StructuralObject.SetValidValue(value, true, "Set");
                ReportPropertyChanged("Set");
                OnSetChanged();
            }
        }
        private string _Set;
        partial void OnSetChanging(string value);
        partial void OnSetChanged();

    }
    
}
