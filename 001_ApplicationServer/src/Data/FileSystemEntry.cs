/*
 * Maps one row of the BackupSolutionModel FileSystemEntry entity onto an Entity Framework
 * EntityObject, holding a required name, a directory-or-file flag, four required timestamps, three
 * optional long identifiers, an optional Size and two optional strings. Every scalar setter runs
 * the same sequence: a partial Changing hook, ReportPropertyChanging, SetValidValue and the store,
 * ReportPropertyChanged, then a partial Changed hook, so change tracking sees the old value before
 * the new one. Navigation properties keep no fields of their own; each one asks the
 * RelationshipManager for a related end by relationship name and role. Those ends lead to an
 * AgentResource, a Tape, a collection of link entities, or other FileSystemEntry rows in a
 * self-relationship.
 */
using System;
using System.Linq;
namespace ApplicationServer.Data
{
    /// <summary>
    /// No Metadoc comments were found for this Entity
    /// </summary>
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="FileSystemEntry")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class FileSystemEntry : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new FileSystemEntry object.
        /// </summary>
        /// <param name="fileSystemEntryId">Initial value of the FileSystemEntryId property.</param>
        /// <param name="fileSystemEntryName">Initial value of the FileSystemEntryName property.</param>
        /// <param name="isDirectoryOrFile">Initial value of the IsDirectoryOrFile property.</param>
        /// <param name="backupTime">Initial value of the BackupTime property.</param>
        /// <param name="accessTime">Initial value of the AccessTime property.</param>
        /// <param name="changeTime">Initial value of the ChangeTime property.</param>
        /// <param name="createTime">Initial value of the CreateTime property.</param>
        public static FileSystemEntry CreateFileSystemEntry(long fileSystemEntryId, global::System.String fileSystemEntryName, global::System.Boolean isDirectoryOrFile, global::System.DateTime backupTime, global::System.DateTime accessTime, global::System.DateTime changeTime, global::System.DateTime createTime)
        {
            // The factory uses the parameterless constructor and then the public setters, so each
            // assignment runs the full change-reporting sequence. TapeId, ParentId, ResourceId,
            // Linage, Size and Linage2 are not passed in and stay null.
            FileSystemEntry fileSystemEntry = new FileSystemEntry();
            // The key setter compares against the field's default of 0, so
            // CreateFileSystemEntry(0, ...) raises no change events for the key, while any other
            // id raises Changing and Changed once.
            fileSystemEntry.FileSystemEntryId = fileSystemEntryId;
            // FileSystemEntryName is non-nullable, so passing null makes SetValidValue(value,
            // false) throw here, and the factory fails before it can return an entity without a
            // name.
            fileSystemEntry.FileSystemEntryName = fileSystemEntryName;
            // One bool covers both kinds of entry; nothing in this class fixes which of true and
            // false stands for a directory.
            fileSystemEntry.IsDirectoryOrFile = isDirectoryOrFile;
            // The four DateTime arguments are stored as given. Nothing here checks their order
            // against each other or converts their Kind.
            fileSystemEntry.BackupTime = backupTime;
            fileSystemEntry.AccessTime = accessTime;
            fileSystemEntry.ChangeTime = changeTime;
            fileSystemEntry.CreateTime = createTime;
            return fileSystemEntry;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long FileSystemEntryId
        {
            get
            {
                return _FileSystemEntryId;
            }
            set
            {
                // This is the only setter with an equality guard. Setting FileSystemEntryId from
                // 42 to 42 does nothing, but every other scalar setter in this class reports a
                // change even when the value is identical.
                if (_FileSystemEntryId != value)
                {
                    // The Changing hook receives the incoming value while _FileSystemEntryId still
                    // holds the old one. A partial method with no implementing declaration is a
                    // no-op, so the call then costs nothing.
                    OnFileSystemEntryIdChanging(value);
                    // ReportPropertyChanging has to come before the field is written so that
                    // change tracking can capture the original key value. Moving the write above
                    // it would record the new value as the original.
                    ReportPropertyChanging("FileSystemEntryId");
                    // For a long, SetValidValue returns the value unchanged; the call keeps this
                    // setter in the same shape as the rest.
                    _FileSystemEntryId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    // ReportPropertyChanged runs after the store, so listeners to PropertyChanged
                    // read the new value when the event fires.
                    ReportPropertyChanged("FileSystemEntryId");
                    OnFileSystemEntryIdChanged();
                }
            }
        }
        /// <summary>
        /// Backing field for the entity key. It reads 0 until a setter or the factory assigns it.
        /// </summary>
        private long _FileSystemEntryId;
        partial void OnFileSystemEntryIdChanging(long value);
        partial void OnFileSystemEntryIdChanged();
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<long> TapeId
        {
            get
            {
                return _TapeId;
            }
            set
            {
                // There is no equality check here. Assigning the same TapeId again, null over null
                // included, still runs both hooks and both reports.
                OnTapeIdChanging(value);
                ReportPropertyChanging("TapeId");
                // A nullable long passes through SetValidValue as it is, so null is stored as
                // null.
                _TapeId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("TapeId");
                OnTapeIdChanged();
            }
        }
        private Nullable<long> _TapeId;
        partial void OnTapeIdChanging(Nullable<long> value);
        partial void OnTapeIdChanged();
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<long> ParentId
        {
            get
            {
                return _ParentId;
            }
            set
            {
                // ParentId is a plain nullable long. This setter does not check that it refers to
                // an existing FileSystemEntry or that it differs from FileSystemEntryId.
                OnParentIdChanging(value);
                ReportPropertyChanging("ParentId");
                _ParentId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ParentId");
                OnParentIdChanged();
            }
        }
        private Nullable<long> _ParentId;
        partial void OnParentIdChanging(Nullable<long> value);
        partial void OnParentIdChanged();
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String FileSystemEntryName
        {
            get
            {
                return _FileSystemEntryName;
            }
            set
            {
                OnFileSystemEntryNameChanging(value);
                ReportPropertyChanging("FileSystemEntryName");
                // The false argument marks the name as non-nullable. A null value throws at this
                // line, after OnFileSystemEntryNameChanging and ReportPropertyChanging have
                // already run but before the field changes, so the old name stays stored.
                _FileSystemEntryName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("FileSystemEntryName");
                OnFileSystemEntryNameChanged();
            }
        }
        private global::System.String _FileSystemEntryName;
        partial void OnFileSystemEntryNameChanging(global::System.String value);
        partial void OnFileSystemEntryNameChanged();
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Boolean IsDirectoryOrFile
        {
            get
            {
                return _IsDirectoryOrFile;
            }
            set
            {
                OnIsDirectoryOrFileChanging(value);
                ReportPropertyChanging("IsDirectoryOrFile");
                // The bool passes through SetValidValue unchanged. Because the type is
                // non-nullable, the property reads false until it is assigned.
                _IsDirectoryOrFile = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsDirectoryOrFile");
                OnIsDirectoryOrFileChanged();
            }
        }
        private global::System.Boolean _IsDirectoryOrFile;
        partial void OnIsDirectoryOrFileChanging(global::System.Boolean value);
        partial void OnIsDirectoryOrFileChanged();
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<long> ResourceId
        {
            get
            {
                return _ResourceId;
            }
            set
            {
                OnResourceIdChanging(value);
                ReportPropertyChanging("ResourceId");
                // ResourceId is a nullable long stored without any range or existence check; null
                // and 0 are different stored values.
                _ResourceId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ResourceId");
                OnResourceIdChanged();
            }
        }
        private Nullable<long> _ResourceId;
        partial void OnResourceIdChanging(Nullable<long> value);
        partial void OnResourceIdChanged();
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Linage
        {
            get
            {
                return _Linage;
            }
            set
            {
                OnLinageChanging(value);
                ReportPropertyChanging("Linage");
                // The true argument allows null, so Linage accepts null as well as any string,
                // including an empty one, without checking it.
                _Linage = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Linage");
                OnLinageChanged();
            }
        }
        private global::System.String _Linage;
        partial void OnLinageChanging(global::System.String value);
        partial void OnLinageChanged();
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<long> Size
        {
            get
            {
                return _Size;
            }
            set
            {
                OnSizeChanging(value);
                ReportPropertyChanging("Size");
                // Size is nullable, so null is kept apart from 0. No check here rejects a negative
                // size.
                _Size = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Size");
                OnSizeChanged();
            }
        }
        private Nullable<long> _Size;
        partial void OnSizeChanging(Nullable<long> value);
        partial void OnSizeChanged();
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Linage2
        {
            get
            {
                return _Linage2;
            }
            set
            {
                OnLinage2Changing(value);
                ReportPropertyChanging("Linage2");
                // Linage2 follows the same nullable-string rule as Linage. The two are set
                // independently, and neither setter reads the other.
                _Linage2 = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Linage2");
                OnLinage2Changed();
            }
        }
        private global::System.String _Linage2;
        partial void OnLinage2Changing(global::System.String value);
        partial void OnLinage2Changed();
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime BackupTime
        {
            get
            {
                return _BackupTime;
            }
            set
            {
                OnBackupTimeChanging(value);
                ReportPropertyChanging("BackupTime");
                // Because BackupTime is a non-nullable DateTime, a new entity reads
                // DateTime.MinValue here until the factory or a setter assigns it, never null.
                _BackupTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("BackupTime");
                OnBackupTimeChanged();
            }
        }
        private global::System.DateTime _BackupTime;
        partial void OnBackupTimeChanging(global::System.DateTime value);
        partial void OnBackupTimeChanged();
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime AccessTime
        {
            get
            {
                return _AccessTime;
            }
            set
            {
                OnAccessTimeChanging(value);
                ReportPropertyChanging("AccessTime");
                // AccessTime follows the same pattern as BackupTime; its value is stored as given,
                // with no comparison to the other timestamps.
                _AccessTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AccessTime");
                OnAccessTimeChanged();
            }
        }
        private global::System.DateTime _AccessTime;
        partial void OnAccessTimeChanging(global::System.DateTime value);
        partial void OnAccessTimeChanged();
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime ChangeTime
        {
            get
            {
                return _ChangeTime;
            }
            set
            {
                OnChangeTimeChanging(value);
                ReportPropertyChanging("ChangeTime");
                // ChangeTime is stored as given. Nothing requires it to be later than CreateTime
                // or earlier than BackupTime.
                _ChangeTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ChangeTime");
                OnChangeTimeChanged();
            }
        }
        private global::System.DateTime _ChangeTime;
        partial void OnChangeTimeChanging(global::System.DateTime value);
        partial void OnChangeTimeChanged();
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime CreateTime
        {
            get
            {
                return _CreateTime;
            }
            set
            {
                OnCreateTimeChanging(value);
                ReportPropertyChanging("CreateTime");
                // CreateTime is the last of the four required timestamps that
                // CreateFileSystemEntry fills.
                _CreateTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CreateTime");
                OnCreateTimeChanged();
            }
        }
        private global::System.DateTime _CreateTime;
        partial void OnCreateTimeChanging(global::System.DateTime value);
        partial void OnCreateTimeChanged();
    
	#endregion

	#region Navigation Properties
    
	    /// <summary>
	    /// No Metadoc comments were found for this property
	    /// </summary>
	    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
	    [global::System.Xml.Serialization.SoapIgnoreAttribute()]
	    [global::System.Runtime.Serialization.DataMemberAttribute()]
	    [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemEntry_AgentResource", "AgentResource")]
	    public AgentResource AgentResource
	    {
		    get
		    {
			    // Returns whatever the AgentResource reference currently holds. That is null until
			    // the related entity has been attached, assigned or loaded through
			    // AgentResourceReference.
			    return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<AgentResource>("BackupSolutionModel.FK_FileSystemEntry_AgentResource", "AgentResource").Value;
		    }
		    // Assigning through Value changes the relationship itself: a new AgentResource
		    // replaces the old one, and null removes the link.
		    set
		    {
				((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<AgentResource>("BackupSolutionModel.FK_FileSystemEntry_AgentResource", "AgentResource").Value = value;
		    }
	    }
    	
	    [global::System.Runtime.Serialization.DataMemberAttribute()]
	    [global::System.ComponentModel.Browsable(false)]
	    public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<AgentResource> AgentResourceReference
	    {
		    get
		    {
			    // Returns the EntityReference object rather than the related entity, which gives
			    // callers Load, IsLoaded and EntityKey. Browsable(false) keeps it out of designer
			    // property lists.
			    return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<AgentResource>("BackupSolutionModel.FK_FileSystemEntry_AgentResource", "AgentResource");
		    }
		    set
		    {
			    // A null assignment is ignored, which leaves the current reference in place. A
			    // non-null reference goes to InitializeRelatedReference, which installs a
			    // reference that has not yet been initialized, such as one produced during
			    // deserialization.
			    if ((value != null))
			    {
					((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<AgentResource>("BackupSolutionModel.FK_FileSystemEntry_AgentResource", "AgentResource", value);
			    }
		    }
        }

	    /// <summary>
	    /// No Metadoc comments were found for this property
	    /// </summary>
	    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
	    [global::System.Xml.Serialization.SoapIgnoreAttribute()]
	    [global::System.Runtime.Serialization.DataMemberAttribute()]
	    [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntry", "FileSystemEntry_FileSystemEntryMetaData")]
	    public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<FileSystemEntry_FileSystemEntryMetaData> FileSystemEntry_FileSystemEntryMetaData
	    {
		    get
		    {
			    // Returns the live collection of FileSystemEntry_FileSystemEntryMetaData link
			    // entities. Adding or removing items changes the relationship, not just a local
			    // list.
			    return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<FileSystemEntry_FileSystemEntryMetaData>("BackupSolutionModel.FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntry", "FileSystemEntry_FileSystemEntryMetaData");
		    }
		    set
		    {
			    // Null is skipped here too, so a serializer or caller that assigns null cannot
			    // clear the collection through this setter.
			    if ((value != null))
			    {
				    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<FileSystemEntry_FileSystemEntryMetaData>("BackupSolutionModel.FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntry", "FileSystemEntry_FileSystemEntryMetaData", value);
			    }
		    }
	    }

	    /// <summary>
	    /// No Metadoc comments were found for this property
	    /// </summary>
	    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
	    [global::System.Xml.Serialization.SoapIgnoreAttribute()]
	    [global::System.Runtime.Serialization.DataMemberAttribute()]
	    [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_TapeFileSystemEntry_Tape", "Tape")]
	    public Tape Tape
	    {
		    get
		    {
			    // Returns the Tape held by the FK_TapeFileSystemEntry_Tape reference, or null
			    // while that reference holds no entity.
			    return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape>("BackupSolutionModel.FK_TapeFileSystemEntry_Tape", "Tape").Value;
		    }
		    set
		    {
				((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape>("BackupSolutionModel.FK_TapeFileSystemEntry_Tape", "Tape").Value = value;
		    }
	    }
    	
	    [global::System.Runtime.Serialization.DataMemberAttribute()]
	    [global::System.ComponentModel.Browsable(false)]
	    public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<Tape> TapeReference
	    {
		    get
		    {
			    // TapeReference exposes the reference end behind Tape, so callers can check
			    // IsLoaded or read its EntityKey without touching the Tape entity.
			    return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape>("BackupSolutionModel.FK_TapeFileSystemEntry_Tape", "Tape");
		    }
		    set
		    {
			    // Only a non-null reference is installed, matching the other Reference setters in
			    // this class.
			    if ((value != null))
			    {
					((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Tape>("BackupSolutionModel.FK_TapeFileSystemEntry_Tape", "Tape", value);
			    }
		    }
        }

	    /// <summary>
	    /// No Metadoc comments were found for this property
	    /// </summary>
	    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
	    [global::System.Xml.Serialization.SoapIgnoreAttribute()]
	    [global::System.Runtime.Serialization.DataMemberAttribute()]
	    [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_TapeFileSystemEntry_TapeFileSystemEntry", "FileSystemEntry1")]
	    public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<FileSystemEntry> FileSystemEntry1
	    {
		    get
		    {
			    // FileSystemEntry1 and FileSystemEntry2 are the two ends of one self-relationship.
			    // This collection is the many end: every entry in it has this entry as its
			    // FileSystemEntry2.
			    return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<FileSystemEntry>("BackupSolutionModel.FK_TapeFileSystemEntry_TapeFileSystemEntry", "FileSystemEntry1");
		    }
		    set
		    {
			    // As with the other collection setter, null is ignored and a non-null collection
			    // goes to InitializeRelatedCollection.
			    if ((value != null))
			    {
				    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<FileSystemEntry>("BackupSolutionModel.FK_TapeFileSystemEntry_TapeFileSystemEntry", "FileSystemEntry1", value);
			    }
		    }
	    }

	    /// <summary>
	    /// No Metadoc comments were found for this property
	    /// </summary>
	    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
	    [global::System.Xml.Serialization.SoapIgnoreAttribute()]
	    [global::System.Runtime.Serialization.DataMemberAttribute()]
	    [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_TapeFileSystemEntry_TapeFileSystemEntry", "FileSystemEntry")]
	    public FileSystemEntry FileSystemEntry2
	    {
		    get
		    {
			    // Reads the single FileSystemEntry at the one end of the self-relationship.
			    // Assigning it also makes this entry appear in that entry's FileSystemEntry1
			    // collection, because the RelationshipManager keeps both ends of a relationship in
			    // step.
			    return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemEntry>("BackupSolutionModel.FK_TapeFileSystemEntry_TapeFileSystemEntry", "FileSystemEntry").Value;
		    }
		    set
		    {
				((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemEntry>("BackupSolutionModel.FK_TapeFileSystemEntry_TapeFileSystemEntry", "FileSystemEntry").Value = value;
		    }
	    }
    	
	    [global::System.Runtime.Serialization.DataMemberAttribute()]
	    [global::System.ComponentModel.Browsable(false)]
	    public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<FileSystemEntry> FileSystemEntry2Reference
	    {
		    get
		    {
			    // Gives the EntityReference behind FileSystemEntry2, whose EntityKey identifies
			    // the related entry even when that entry itself is not loaded.
			    return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemEntry>("BackupSolutionModel.FK_TapeFileSystemEntry_TapeFileSystemEntry", "FileSystemEntry");
		    }
		    set
		    {
			    // A null assignment leaves the current reference untouched; only a non-null
			    // reference is initialized here.
			    if ((value != null))
			    {
					((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<FileSystemEntry>("BackupSolutionModel.FK_TapeFileSystemEntry_TapeFileSystemEntry", "FileSystemEntry", value);
			    }
		    }
        }

	#endregion
    }
}
