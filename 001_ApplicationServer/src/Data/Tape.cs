/*
 * Maps the Tape entity of BackupSolutionModel with seventeen scalar columns, collections of
 * FileSystemEntry, RunningJobRequest and Tape_TapePool rows, and single TapeLib and User
 * references. Every scalar setter follows the same order: the partial OnXChanging hook with the
 * new value, then ReportPropertyChanging, the write through StructuralObject.SetValidValue,
 * ReportPropertyChanged, and finally the partial OnXChanged hook. Only the key setter skips all of
 * that when the value is unchanged. Navigation properties keep no fields of their own; each asks
 * the entity's RelationshipManager for a collection or reference by relationship and role name,
 * and those strings must match the model.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
namespace ApplicationServer.Data
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Tape")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class Tape : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public static Tape CreateTape(long tapeId, string tapeName, long tapeCapacity, long tapeRemaining, int tapeFormat, long userId, bool onlyForMe, long tapeRemainingAllocate, bool retired, bool compressed)
        {
            // The factory takes the ten non-nullable columns and leaves the seven nullable ones
            // null: TapeBarcode, TapeLibId, Slot, TapeCurrentPlace, Description, Info and
            // TapeRequestedPlace. Each value goes through its setter in initializer order, so
            // every hook fires. With tapeId 0, the key setter sees the field already at 0 and
            // calls neither hook nor the tracker. With a null tapeName, the TapeName setter throws
            // and no tape is returned.
            return new Tape() { TapeId = tapeId, TapeName = tapeName, TapeCapacity = tapeCapacity, TapeRemaining = tapeRemaining, TapeFormat = tapeFormat, UserId = userId, OnlyForMe = onlyForMe, TapeRemainingAllocate = tapeRemainingAllocate, Retired = retired, Compressed = compressed };
        }
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long TapeId
        {
            get
            {
                return _TapeId;
            }
            set
            {
                // Only a differing key gets past this check. Assigning 5 to a tape whose key is
                // already 5 calls neither hook nor ReportPropertyChanging. For a tape already
                // tracked by a context, ReportPropertyChanging throws on a real key change, and by
                // then OnTapeIdChanging has already run.
                if (_TapeId != value)
                {
                    // Runs before the tracker is told. If an implementation throws here, the field
                    // is unchanged and the tracker has been told nothing.
                    OnTapeIdChanging(value);
                    ReportPropertyChanging("TapeId");
                    _TapeId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("TapeId");
                    // Runs after ReportPropertyChanged, so an implementation sees the new key
                    // already stored in the field.
                    OnTapeIdChanged();
                }
            }
        }
        /// <summary>
        /// Backing field for the key. It starts at 0 until the setter or the factory assigns it.
        /// </summary>
        private long _TapeId;
        /// <summary>
        /// Partial hook declarations. If no part of this partial class implements them, calls to
        /// them do nothing and their arguments are not evaluated.
        /// </summary>
        partial void OnTapeIdChanging(long value);
        partial void OnTapeIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string TapeName
        {
            get
            {
                return _TapeName;
            }
            set
            {
                // There is no equality check from here on, so assigning the current name still
                // runs both hooks and reports a change.
                OnTapeNameChanging(value);
                ReportPropertyChanging("TapeName");
                // With false, SetValidValue throws on null. At that point OnTapeNameChanging and
                // ReportPropertyChanging have already run, but the field keeps its old name.
                _TapeName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("TapeName");
                OnTapeNameChanged();
            }
        }
        private string _TapeName;
        partial void OnTapeNameChanging(string value);
        partial void OnTapeNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long TapeCapacity
        {
            get
            {
                return _TapeCapacity;
            }
            set
            {
                // Any long is accepted. Nothing in this setter relates the capacity to
                // TapeRemaining or TapeRemainingAllocate.
                OnTapeCapacityChanging(value);
                ReportPropertyChanging("TapeCapacity");
                _TapeCapacity = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("TapeCapacity");
                OnTapeCapacityChanged();
            }
        }
        private long _TapeCapacity;
        partial void OnTapeCapacityChanging(long value);
        partial void OnTapeCapacityChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long TapeRemaining
        {
            get
            {
                return _TapeRemaining;
            }
            set
            {
                // Set independently of TapeCapacity. The factory takes the two as separate
                // arguments, and no setter compares them.
                OnTapeRemainingChanging(value);
                ReportPropertyChanging("TapeRemaining");
                _TapeRemaining = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("TapeRemaining");
                OnTapeRemainingChanged();
            }
        }
        private long _TapeRemaining;
        partial void OnTapeRemainingChanging(long value);
        partial void OnTapeRemainingChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int TapeFormat
        {
            get
            {
                return _TapeFormat;
            }
            set
            {
                // Stored as a plain int with no range check in this setter.
                OnTapeFormatChanging(value);
                ReportPropertyChanging("TapeFormat");
                _TapeFormat = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("TapeFormat");
                OnTapeFormatChanged();
            }
        }
        private int _TapeFormat;
        partial void OnTapeFormatChanging(int value);
        partial void OnTapeFormatChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string TapeBarcode
        {
            get
            {
                return _TapeBarcode;
            }
            set
            {
                OnTapeBarcodeChanging(value);
                ReportPropertyChanging("TapeBarcode");
                // Passing true lets null through, which agrees with IsNullable=true on the
                // attribute. The factory leaves this value null.
                _TapeBarcode = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("TapeBarcode");
                OnTapeBarcodeChanged();
            }
        }
        private string _TapeBarcode;
        partial void OnTapeBarcodeChanging(string value);
        partial void OnTapeBarcodeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<long> TapeLibId
        {
            get
            {
                return _TapeLibId;
            }
            set
            {
                OnTapeLibIdChanging(value);
                ReportPropertyChanging("TapeLibId");
                // For this Nullable<long>, SetValidValue passes null straight through, so clearing
                // the value is a plain assignment of null.
                _TapeLibId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("TapeLibId");
                OnTapeLibIdChanged();
            }
        }
        private global::System.Nullable<long> _TapeLibId;
        partial void OnTapeLibIdChanging(global::System.Nullable<long> value);
        partial void OnTapeLibIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<long> Slot
        {
            get
            {
                return _Slot;
            }
            set
            {
                OnSlotChanging(value);
                ReportPropertyChanging("Slot");
                // Also nullable. The factory never sets it, so a new tape starts with no slot
                // value.
                _Slot = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Slot");
                OnSlotChanged();
            }
        }
        private global::System.Nullable<long> _Slot;
        partial void OnSlotChanging(global::System.Nullable<long> value);
        partial void OnSlotChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                // Non-nullable, so the factory requires a value. On an instance built without the
                // factory it reads 0 until assigned.
                OnUserIdChanging(value);
                ReportPropertyChanging("UserId");
                _UserId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("UserId");
                OnUserIdChanged();
            }
        }
        private long _UserId;
        partial void OnUserIdChanging(long value);
        partial void OnUserIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool OnlyForMe
        {
            get
            {
                return _OnlyForMe;
            }
            set
            {
                OnOnlyForMeChanging(value);
                ReportPropertyChanging("OnlyForMe");
                _OnlyForMe = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("OnlyForMe");
                OnOnlyForMeChanged();
            }
        }
        private bool _OnlyForMe;
        partial void OnOnlyForMeChanging(bool value);
        partial void OnOnlyForMeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long TapeRemainingAllocate
        {
            get
            {
                return _TapeRemainingAllocate;
            }
            set
            {
                // A third long kept beside TapeCapacity and TapeRemaining. This setter stores it
                // without comparing it to either.
                OnTapeRemainingAllocateChanging(value);
                ReportPropertyChanging("TapeRemainingAllocate");
                _TapeRemainingAllocate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("TapeRemainingAllocate");
                OnTapeRemainingAllocateChanged();
            }
        }
        private long _TapeRemainingAllocate;
        partial void OnTapeRemainingAllocateChanging(long value);
        partial void OnTapeRemainingAllocateChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string TapeCurrentPlace
        {
            get
            {
                return _TapeCurrentPlace;
            }
            set
            {
                OnTapeCurrentPlaceChanging(value);
                ReportPropertyChanging("TapeCurrentPlace");
                // Nullable text. Passing true lets SetValidValue accept null, so the place can be
                // cleared by assigning null.
                _TapeCurrentPlace = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("TapeCurrentPlace");
                OnTapeCurrentPlaceChanged();
            }
        }
        private string _TapeCurrentPlace;
        partial void OnTapeCurrentPlaceChanging(string value);
        partial void OnTapeCurrentPlaceChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                OnDescriptionChanging(value);
                ReportPropertyChanging("Description");
                // Passing true allows null here. An empty string is stored as given, so the value
                // can be null, empty, or text.
                _Description = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Description");
                OnDescriptionChanged();
            }
        }
        private string _Description;
        partial void OnDescriptionChanging(string value);
        partial void OnDescriptionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Retired
        {
            get
            {
                return _Retired;
            }
            set
            {
                // Like OnlyForMe and Compressed, this bool is required and reads false until set.
                // Every assignment reports a change, even when the flag already has that value.
                OnRetiredChanging(value);
                ReportPropertyChanging("Retired");
                _Retired = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Retired");
                OnRetiredChanged();
            }
        }
        private bool _Retired;
        partial void OnRetiredChanging(bool value);
        partial void OnRetiredChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Compressed
        {
            get
            {
                return _Compressed;
            }
            set
            {
                OnCompressedChanging(value);
                ReportPropertyChanging("Compressed");
                _Compressed = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Compressed");
                OnCompressedChanged();
            }
        }
        private bool _Compressed;
        partial void OnCompressedChanging(bool value);
        partial void OnCompressedChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Info
        {
            get
            {
                return _Info;
            }
            set
            {
                OnInfoChanging(value);
                ReportPropertyChanging("Info");
                // Optional free text, nullable like Description and left null by the factory.
                _Info = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Info");
                OnInfoChanged();
            }
        }
        private string _Info;
        partial void OnInfoChanging(string value);
        partial void OnInfoChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string TapeRequestedPlace
        {
            get
            {
                return _TapeRequestedPlace;
            }
            set
            {
                OnTapeRequestedPlaceChanging(value);
                ReportPropertyChanging("TapeRequestedPlace");
                // Optional like TapeCurrentPlace and also left null by the factory. Only this
                // field is written here.
                _TapeRequestedPlace = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("TapeRequestedPlace");
                OnTapeRequestedPlaceChanged();
            }
        }
        private string _TapeRequestedPlace;
        partial void OnTapeRequestedPlaceChanging(string value);
        partial void OnTapeRequestedPlaceChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_TapeFileSystemEntry_Tape", "FileSystemEntry")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<FileSystemEntry> FileSystemEntry
        {
            get
            {
                // Returns the collection that the RelationshipManager owns for
                // FK_TapeFileSystemEntry_Tape. It is never null and holds only the entries loaded
                // or added so far.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<FileSystemEntry>("BackupSolutionModel.FK_TapeFileSystemEntry_Tape", "FileSystemEntry");
            }
            set
            {
                // Null is skipped, so assigning null never empties the relationship. A non-null
                // collection is handed to InitializeRelatedCollection instead of being stored in a
                // field.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<FileSystemEntry>("BackupSolutionModel.FK_TapeFileSystemEntry_Tape", "FileSystemEntry", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_RunningJobRequest_Tape", "RunningJobRequest")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<RunningJobRequest> RunningJobRequest
        {
            get
            {
                // Same pattern as FileSystemEntry, through FK_RunningJobRequest_Tape. Adding a
                // request to this collection relates it to this tape.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_Tape", "RunningJobRequest");
            }
            set
            {
                // Null is ignored here as well, so this setter cannot detach running requests from
                // the tape.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<RunningJobRequest>("BackupSolutionModel.FK_RunningJobRequest_Tape", "RunningJobRequest", value);
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Tape_TapeLib", "TapeLib")]
        public TapeLib TapeLib
        {
            get
            {
                // Reads Value of the FK_Tape_TapeLib reference. It is null when no library is
                // related in memory.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<TapeLib>("BackupSolutionModel.FK_Tape_TapeLib", "TapeLib").Value;
            }
            // Writes through Value. Assigning null removes the link to the library, and assigning
            // a TapeLib relates it.
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<TapeLib>("BackupSolutionModel.FK_Tape_TapeLib", "TapeLib").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<TapeLib> TapeLibReference
        {
            get
            {
                // Exposes the EntityReference itself, for calls such as Load or for reading the
                // related library's EntityKey without the library entity.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<TapeLib>("BackupSolutionModel.FK_Tape_TapeLib", "TapeLib");
            }
            set
            {
                // Null is skipped, so this setter cannot clear the link; assign null to TapeLib
                // for that. A non-null reference goes to InitializeRelatedReference.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<TapeLib>("BackupSolutionModel.FK_Tape_TapeLib", "TapeLib", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Tape_TapePool_Tape", "Tape_TapePool")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<Tape_TapePool> Tape_TapePool
        {
            get
            {
                // Tape_TapePool rows that point at this tape through FK_Tape_TapePool_Tape. The
                // collection is never null and is empty until rows are loaded or added.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Tape_TapePool>("BackupSolutionModel.FK_Tape_TapePool_Tape", "Tape_TapePool");
            }
            set
            {
                // Assigning null is ignored, so the pool rows stay related.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Tape_TapePool>("BackupSolutionModel.FK_Tape_TapePool_Tape", "Tape_TapePool", value);
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Tape_User", "User")]
        public User User
        {
            get
            {
                // Reads Value of the FK_Tape_User reference. The required UserId column does not
                // make this non-null, because Value holds a User only once one is related in
                // memory.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_Tape_User", "User").Value;
            }
            // Writes through Value. Null drops the link to the user, and a User relates it.
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_Tape_User", "User").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<User> UserReference
        {
            get
            {
                // Returns the reference object itself, for loading the user explicitly or checking
                // IsLoaded.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_Tape_User", "User");
            }
            set
            {
                // Only a non-null reference is passed to InitializeRelatedReference. Null leaves
                // the existing link alone.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("BackupSolutionModel.FK_Tape_User", "User", value);
                }
            }
        }

        #endregion

    }
}
