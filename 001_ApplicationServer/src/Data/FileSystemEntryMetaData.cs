/*
 * Defines an Entity Framework entity for the FileSystemEntryMetaData entity set, holding a key, a
 * required name, an integer type, and optional text fields named MetadataGroup, Min, Max, Regex,
 * List and Default. Every setter runs a partial Changing hook, ReportPropertyChanging,
 * SetValidValue, ReportPropertyChanged and then a partial Changed hook, which keeps any attached
 * context's change tracker informed. A collection navigation property reaches related
 * FileSystemEntry_FileSystemEntryMetaData entities through the inherited RelationshipManager.
 * Clone returns a shallow copy of the object.
 */
namespace ApplicationServer.Data
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="FileSystemEntryMetaData")]
    [DataContract(IsReference=true)]
    public partial class FileSystemEntryMetaData : EntityObject, ICloneable {

        /// <summary>
        /// Sets only the three non-nullable properties, so the six optional strings stay null. A
        /// null metaDataName makes the MetaDataName setter throw before any object is returned.
        /// </summary>
        public static FileSystemEntryMetaData CreateFileSystemEntryMetaData(global::System.Int64 fileSystemMetaDataId, global::System.String metaDataName, global::System.Int32 metaDataType) {
            FileSystemEntryMetaData fileSystemEntryMetaData = new FileSystemEntryMetaData();
            fileSystemEntryMetaData.FileSystemMetaDataId = fileSystemMetaDataId;
            fileSystemEntryMetaData.MetaDataName = metaDataName;
            fileSystemEntryMetaData.MetaDataType = metaDataType;
            return fileSystemEntryMetaData;
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Int64 FileSystemMetaDataId {
            get {
                return _FileSystemMetaDataId;
            }
            set {
                // Reassigning the key's current value is a no-op: neither hook nor either change
                // report runs.
                if ((this._FileSystemMetaDataId != value)) {
                    this.OnFileSystemMetaDataIdChanging(value);
                    this.ReportPropertyChanging("FileSystemMetaDataId");
                    this._FileSystemMetaDataId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("FileSystemMetaDataId");
                    this.OnFileSystemMetaDataIdChanged();
                }
            }
        }
        /// <summary>
        /// Backing field for the entity key. It is 0 on an object made with new until a key is
        /// assigned.
        /// </summary>
        private global::System.Int64 _FileSystemMetaDataId;
        partial void OnFileSystemMetaDataIdChanging(global::System.Int64 value);
        partial void OnFileSystemMetaDataIdChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String MetaDataName {
            get {
                return _MetaDataName;
            }
            set {
                this.OnMetaDataNameChanging(value);
                this.ReportPropertyChanging("MetaDataName");
                // The false argument makes the name required, so null throws a ConstraintException
                // after the Changing hook and ReportPropertyChanging have run, and the previous
                // name stays in the field. An empty string passes.
                this._MetaDataName = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("MetaDataName");
                this.OnMetaDataNameChanged();
            }
        }
        private global::System.String _MetaDataName;
        partial void OnMetaDataNameChanging(global::System.String value);
        partial void OnMetaDataNameChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 MetaDataType {
            get {
                return _MetaDataType;
            }
            set {
                this.OnMetaDataTypeChanging(value);
                this.ReportPropertyChanging("MetaDataType");
                // MetaDataType passes through unchanged, and no set of allowed codes is checked
                // here, so any integer is stored.
                this._MetaDataType = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("MetaDataType");
                this.OnMetaDataTypeChanged();
            }
        }
        private global::System.Int32 _MetaDataType;
        partial void OnMetaDataTypeChanging(global::System.Int32 value);
        partial void OnMetaDataTypeChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String MetadataGroup {
            get {
                return _MetadataGroup;
            }
            set {
                this.OnMetadataGroupChanging(value);
                this.ReportPropertyChanging("MetadataGroup");
                // The true argument allows null, so clearing MetadataGroup is valid. Non-null
                // strings are stored as given.
                this._MetadataGroup = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MetadataGroup");
                this.OnMetadataGroupChanged();
            }
        }
        private global::System.String _MetadataGroup;
        partial void OnMetadataGroupChanging(global::System.String value);
        partial void OnMetadataGroupChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String Min {
            get {
                return _Min;
            }
            set {
                this.OnMinChanging(value);
                this.ReportPropertyChanging("Min");
                // Min is kept as a string rather than a number, so nothing here parses it or
                // compares it with Max. Both "10" and "abc" are accepted.
                this._Min = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Min");
                this.OnMinChanged();
            }
        }
        private global::System.String _Min;
        partial void OnMinChanging(global::System.String value);
        partial void OnMinChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String Max {
            get {
                return _Max;
            }
            set {
                this.OnMaxChanging(value);
                this.ReportPropertyChanging("Max");
                this._Max = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Max");
                this.OnMaxChanged();
            }
        }
        private global::System.String _Max;
        partial void OnMaxChanging(global::System.String value);
        partial void OnMaxChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String Regex {
            get {
                return _Regex;
            }
            set {
                this.OnRegexChanging(value);
                this.ReportPropertyChanging("Regex");
                // Regex is stored as plain text; nothing in this class compiles or validates the
                // pattern.
                this._Regex = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Regex");
                this.OnRegexChanged();
            }
        }
        private global::System.String _Regex;
        partial void OnRegexChanging(global::System.String value);
        partial void OnRegexChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String List {
            get {
                return _List;
            }
            set {
                this.OnListChanging(value);
                this.ReportPropertyChanging("List");
                // List holds a single string, and no splitting or parsing happens in this class.
                this._List = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("List");
                this.OnListChanged();
            }
        }
        private global::System.String _List;
        partial void OnListChanging(global::System.String value);
        partial void OnListChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String Default {
            get {
                return _Default;
            }
            set {
                this.OnDefaultChanging(value);
                this.ReportPropertyChanging("Default");
                // Default is stored as given, and nothing checks that it lies between Min and Max
                // or matches Regex.
                this._Default = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Default");
                this.OnDefaultChanged();
            }
        }
        private global::System.String _Default;
        partial void OnDefaultChanging(global::System.String value);
        partial void OnDefaultChanged();

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData")]
        public EntityCollection<FileSystemEntry_FileSystemEntryMetaData> FileSystemEntry_FileSystemEntryMetaData {
            get {
                // Returns the related collection by qualified relationship name and role name. The
                // relationship manager supplies a collection object rather than null even when no
                // related entities are loaded.
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<FileSystemEntry_FileSystemEntryMetaData>("BackupSolutionModel.FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData");
            }
            set {
                // A null assignment is ignored. A non-null collection is passed to
                // InitializeRelatedCollection to serve as this entity's collection for the
                // relationship.
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<FileSystemEntry_FileSystemEntryMetaData>("BackupSolutionModel.FK_FileSystemEntry_FileSystemEntryMetaData_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData", value);
                }
            }
        }

        public object Clone() {
            // MemberwiseClone copies every field shallowly, including any fields declared by
            // EntityObject, so reference-typed state is shared with the original rather than
            // duplicated. The copy is made without calling the setters, so no hooks or change
            // reports run for it.
            return this.MemberwiseClone();
        }
    }
}
