/*
 * Defines an Entity Framework entity that links one FileSystemEntry to one FileSystemEntryMetaData
 * and owns a collection of FileSystemEntryMetadataValue rows. Two non-key scalar ids,
 * FileSystemEntryId and FileSystemEntryMetaDataId, sit beside reference navigations to those two
 * entities. The collection is the other end of the association that FileSystemEntryMetadataValue
 * reaches through its FileSystemEntry_FileSystemEntryMetaData property. Every navigation goes
 * through the relationship manager inherited from EntityObject, looked up by relationship name and
 * target role, so those strings must match the model on both sides. Scalar setters wrap each write
 * in partial Changing and Changed hooks around the tracker's ReportPropertyChanging and
 * ReportPropertyChanged calls.
 */
using System;
using System.Linq;
namespace ApplicationServer.Data
{
    /// <summary>
    /// No Metadoc comments were found for this Entity
    /// </summary>
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="FileSystemEntry_FileSystemEntryMetaData")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class FileSystemEntry_FileSystemEntryMetaData : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new FileSystemEntry_FileSystemEntryMetaData object.
        /// </summary>
        /// <param name="fileSystemEntry_MetaDataId">Initial value of the FileSystemEntry_MetaDataId property.</param>
        /// <param name="fileSystemEntryId">Initial value of the FileSystemEntryId property.</param>
        /// <param name="fileSystemEntryMetaDataId">Initial value of the FileSystemEntryMetaDataId property.</param>
        public static FileSystemEntry_FileSystemEntryMetaData CreateFileSystemEntry_FileSystemEntryMetaData(long fileSystemEntry_MetaDataId, long fileSystemEntryId, long fileSystemEntryMetaDataId)
        {
            // Only the three non-nullable longs are set; all navigations stay empty until a caller
            // assigns them or the context loads them.
            FileSystemEntry_FileSystemEntryMetaData fileSystemEntry_FileSystemEntryMetaData = new FileSystemEntry_FileSystemEntryMetaData();
            // The key field starts at 0, so a fileSystemEntry_MetaDataId of 0 is skipped by the
            // equality test and raises nothing, while 42 passes through the full setter.
            fileSystemEntry_FileSystemEntryMetaData.FileSystemEntry_MetaDataId = fileSystemEntry_MetaDataId;
            // Non-key setters run their whole sequence even for 0, so these two assignments always
            // report a change.
            fileSystemEntry_FileSystemEntryMetaData.FileSystemEntryId = fileSystemEntryId;
            fileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaDataId = fileSystemEntryMetaDataId;
            return fileSystemEntry_FileSystemEntryMetaData;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long FileSystemEntry_MetaDataId
        {
            get
            {
                return _FileSystemEntry_MetaDataId;
            }
            set
            {
                // Only the key property has this gate; FileSystemEntryId and
                // FileSystemEntryMetaDataId below notify on every assignment, including one that
                // repeats the current value.
                if (_FileSystemEntry_MetaDataId != value)
                {
                    // The hook runs before the tracker is told, while the field still holds the
                    // old id.
                    OnFileSystemEntry_MetaDataIdChanging(value);
                    // Must precede the write so the tracker can record the original key value
                    // before it changes.
                    ReportPropertyChanging("FileSystemEntry_MetaDataId");
                    // For a long, SetValidValue passes the value through unchanged.
                    _FileSystemEntry_MetaDataId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("FileSystemEntry_MetaDataId");
                    OnFileSystemEntry_MetaDataIdChanged();
                }
            }
        }
        private long _FileSystemEntry_MetaDataId;
        /// <summary>
        /// These are partial method declarations without a body; if no other part of this partial
        /// class implements them, the calls in the setter have no effect.
        /// </summary>
        partial void OnFileSystemEntry_MetaDataIdChanging(long value);
        partial void OnFileSystemEntry_MetaDataIdChanged();
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long FileSystemEntryId
        {
            get
            {
                return _FileSystemEntryId;
            }
            set
            {
                // The setter writes only this scalar and makes no call on
                // FileSystemEntryReference.
                OnFileSystemEntryIdChanging(value);
                ReportPropertyChanging("FileSystemEntryId");
                _FileSystemEntryId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FileSystemEntryId");
                OnFileSystemEntryIdChanged();
            }
        }
        private long _FileSystemEntryId;
        partial void OnFileSystemEntryIdChanging(long value);
        partial void OnFileSystemEntryIdChanged();
    
        /// <summary>
        /// No Metadoc comments were found for this property
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long FileSystemEntryMetaDataId
        {
            get
            {
                return _FileSystemEntryMetaDataId;
            }
            set
            {
                // As with FileSystemEntryId, only the scalar is written;
                // FileSystemEntryMetaDataReference is not touched here.
                OnFileSystemEntryMetaDataIdChanging(value);
                ReportPropertyChanging("FileSystemEntryMetaDataId");
                _FileSystemEntryMetaDataId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FileSystemEntryMetaDataId");
                OnFileSystemEntryMetaDataIdChanged();
            }
        }
        private long _FileSystemEntryMetaDataId;
        partial void OnFileSystemEntryMetaDataIdChanging(long value);
        partial void OnFileSystemEntryMetaDataIdChanged();

    #endregion
    
    	#region Navigation Properties
    	    /// <summary>
    	    /// No Metadoc comments were found for this property
    	    /// </summary>
    	    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
    	    [global::System.Xml.Serialization.SoapIgnoreAttribute()]
    	    [global::System.Runtime.Serialization.DataMemberAttribute()]
    	    [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntry", "FileSystemEntry")]
    	    public FileSystemEntry FileSystemEntry
    	    {
    		    get
    		    {
    			    // Reads the Value of the FileSystemEntry reference, which is null when no
    			    // related entity is set or loaded.
    			    return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemEntry>("BackupSolutionModel.FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntry", "FileSystemEntry").Value;
    		    }
    		    // Assigning through Value replaces the related entity, and assigning null clears
    		    // the link. This differs from FileSystemEntryReference, whose setter ignores null.
    		    set
    		    {
     				((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemEntry>("BackupSolutionModel.FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntry", "FileSystemEntry").Value = value;
     		    }
    	    }
        	
    	    /// <summary>
    	    /// Browsable(false) hides the raw reference from property grids, while DataMember keeps
    	    /// it in data contract output.
    	    /// </summary>
    	    [global::System.Runtime.Serialization.DataMemberAttribute()]
    	    [global::System.ComponentModel.Browsable(false)]
    	    public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<FileSystemEntry> FileSystemEntryReference
    	    {
    		    get
    		    {
    			    // Returns the EntityReference object, exposing Load and EntityKey as well as
    			    // Value.
    			    return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemEntry>("BackupSolutionModel.FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntry", "FileSystemEntry");
    		    }
    		    set
    		    {
    			    // A null assignment is ignored and the existing reference stays; only a
    			    // non-null value is handed to InitializeRelatedReference.
    			    if ((value != null))
    			    {
     					((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<FileSystemEntry>("BackupSolutionModel.FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntry", "FileSystemEntry", value);
    			    }
    		    }
            }
    	    /// <summary>
    	    /// No Metadoc comments were found for this property
    	    /// </summary>
    	    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
    	    [global::System.Xml.Serialization.SoapIgnoreAttribute()]
    	    [global::System.Runtime.Serialization.DataMemberAttribute()]
    	    [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntryMetaData", "FileSystemEntryMetaData")]
    	    public FileSystemEntryMetaData FileSystemEntryMetaData
    	    {
    		    get
    		    {
    			    // Same pattern as FileSystemEntry, over the relationship whose target role is
    			    // FileSystemEntryMetaData; null is returned when nothing is set or loaded.
    			    return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemEntryMetaData>("BackupSolutionModel.FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntryMetaData", "FileSystemEntryMetaData").Value;
    		    }
    		    set
    		    {
     				((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemEntryMetaData>("BackupSolutionModel.FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntryMetaData", "FileSystemEntryMetaData").Value = value;
     		    }
    	    }
        	
    	    [global::System.Runtime.Serialization.DataMemberAttribute()]
    	    [global::System.ComponentModel.Browsable(false)]
    	    public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<FileSystemEntryMetaData> FileSystemEntryMetaDataReference
    	    {
    		    get
    		    {
    			    return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileSystemEntryMetaData>("BackupSolutionModel.FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntryMetaData", "FileSystemEntryMetaData");
    		    }
    		    set
    		    {
    			    // Null is ignored here too, so assigning null does not detach the related
    			    // FileSystemEntryMetaData.
    			    if ((value != null))
    			    {
     					((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<FileSystemEntryMetaData>("BackupSolutionModel.FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntryMetaData", "FileSystemEntryMetaData", value);
    			    }
    		    }
            }
    	    /// <summary>
    	    /// No Metadoc comments were found for this property
    	    /// </summary>
    	    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
    	    [global::System.Xml.Serialization.SoapIgnoreAttribute()]
    	    [global::System.Runtime.Serialization.DataMemberAttribute()]
    	    [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemEntryMetadataValue_FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntryMetadataValue")]
    	    public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<FileSystemEntryMetadataValue> FileSystemEntryMetadataValue
    	    {
    		    // Collection end of the association that FileSystemEntryMetadataValue reaches
    		    // through FileSystemEntry_FileSystemEntryMetaData. Both sides name the same
    		    // relationship string, so renaming it on one side only leaves the two ends
    		    // unmatched.
    		    get
    		    {
    			    // Returns the live EntityCollection: Add and Remove on it change
    			    // relationships, and it may hold nothing until loaded.
    			    return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<FileSystemEntryMetadataValue>("BackupSolutionModel.FK_FileSystemEntryMetadataValue_FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntryMetadataValue");
    		    }
    		    set
    		    {
    			    // A null assignment is ignored and the current collection stays; only a
    			    // non-null collection is handed to InitializeRelatedCollection.
    			    if ((value != null))
    			    {
     				    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<FileSystemEntryMetadataValue>("BackupSolutionModel.FK_FileSystemEntryMetadataValue_FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntryMetadataValue", value);
     			    }
    		    }
            }

	#endregion
    }
}
