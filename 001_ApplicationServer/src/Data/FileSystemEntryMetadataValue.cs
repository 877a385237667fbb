/*
 * Defines the Entity Framework entity for one stored metadata value. The value sits in six
 * nullable columns, each of a different form: binary, 64-bit integer, string, date-time, XML text
 * and NText. Every scalar setter, once past any equality check, runs the same sequence: a partial
 * Changing hook, ReportPropertyChanging, a write through StructuralObject.SetValidValue,
 * ReportPropertyChanged, then a partial Changed hook. This order lets the change tracker see the
 * old value before the field moves. The owning FileSystemEntry_FileSystemEntryMetaData row is
 * reached through the relationship manager inherited from EntityObject, while the scalar
 * FileSystemEntry_MetaDataId carries a value under the same name as that row's key.
 */
namespace ApplicationServer.Data
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="FileSystemEntryMetadataValue")]
    [DataContract(IsReference=true)]
    public partial class FileSystemEntryMetadataValue : EntityObject, ICloneable {

        /// <summary>
        /// Sets only the key and FileSystemEntry_MetaDataId. Every value column starts as null, so
        /// a new value record holds no value of any form until one is assigned.
        /// </summary>
        public static FileSystemEntryMetadataValue CreateFileSystemEntryMetadataValue(global::System.Int64 fileSystemEntryMetadataValueId, global::System.Int64 fileSystemEntry_MetaDataId) {
            // The object is created detached and joins no context until a caller adds or attaches
            // it.
            FileSystemEntryMetadataValue fileSystemEntryMetadataValue = new FileSystemEntryMetadataValue();
            // The key field starts at 0, so passing 0 fails the key setter's equality test and the
            // assignment is skipped with no notifications or hooks, while an id such as 7 goes
            // through the full setter sequence.
            fileSystemEntryMetadataValue.FileSystemEntryMetadataValueId = fileSystemEntryMetadataValueId;
            // This setter has no equality test, so even 0, the field's default, is reported as a
            // change.
            fileSystemEntryMetadataValue.FileSystemEntry_MetaDataId = fileSystemEntry_MetaDataId;
            return fileSystemEntryMetadataValue;
        }

        /// <summary>
        /// EntityKeyProperty=true makes this the identity the object context uses to tell instances
        /// apart, so two instances with the same id cannot both be tracked by one context.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Int64 FileSystemEntryMetadataValueId {
            get {
                return _FileSystemEntryMetadataValueId;
            }
            set {
                // As with the other key, an assignment equal to the current value does nothing, so
                // no change events fire and no partial hook runs.
                if ((this._FileSystemEntryMetadataValueId != value)) {
                    // The Changing hook runs before any notification, so an implementation sees
                    // the proposed value while the field still holds the old one.
                    this.OnFileSystemEntryMetadataValueIdChanging(value);
                    // Must come before the write so the change tracker can capture the original
                    // value before it is overwritten.
                    this.ReportPropertyChanging("FileSystemEntryMetadataValueId");
                    // For a long, SetValidValue passes the value through unchanged; there is no
                    // range check.
                    this._FileSystemEntryMetadataValueId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("FileSystemEntryMetadataValueId");
                    // The Changed hook runs last, after the tracker has been told of the new
                    // value.
                    this.OnFileSystemEntryMetadataValueIdChanged();
                }
            }
        }
        private global::System.Int64 _FileSystemEntryMetadataValueId;
        /// <summary>
        /// These are partial method declarations without a body; if no other part of the class
        /// implements them, the calls in the setter have no effect.
        /// </summary>
        partial void OnFileSystemEntryMetadataValueIdChanging(global::System.Int64 value);
        partial void OnFileSystemEntryMetadataValueIdChanged();

        /// <summary>
        /// Neither a key nor nullable, yet this setter has no equality test, so each assignment
        /// reports a change, even one that repeats the current value.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Int64 FileSystemEntry_MetaDataId {
            get {
                return _FileSystemEntry_MetaDataId;
            }
            set {
                this.OnFileSystemEntry_MetaDataIdChanging(value);
                this.ReportPropertyChanging("FileSystemEntry_MetaDataId");
                this._FileSystemEntry_MetaDataId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("FileSystemEntry_MetaDataId");
                this.OnFileSystemEntry_MetaDataIdChanged();
            }
        }
        private global::System.Int64 _FileSystemEntry_MetaDataId;
        partial void OnFileSystemEntry_MetaDataIdChanging(global::System.Int64 value);
        partial void OnFileSystemEntry_MetaDataIdChanged();

        /// <summary>
        /// IsNullable=true on this and the other five value columns lets a row carry any mix of
        /// them, including none at all.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.Byte[] MetaDataBinaryValue {
            get {
                // The getter reads through GetValidValue, the only getter in these classes that
                // does not return its field directly.
                return StructuralObject.GetValidValue(_MetaDataBinaryValue);
            }
            set {
                this.OnMetaDataBinaryValueChanging(value);
                this.ReportPropertyChanging("MetaDataBinaryValue");
                // The true argument allows null, which leaves the binary column empty.
                this._MetaDataBinaryValue = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MetaDataBinaryValue");
                this.OnMetaDataBinaryValueChanged();
            }
        }
        private global::System.Byte[] _MetaDataBinaryValue;
        partial void OnMetaDataBinaryValueChanging(global::System.Byte[] value);
        partial void OnMetaDataBinaryValueChanged();

        /// <summary>
        /// Nullable&lt;long&gt; lets the integer column be cleared by assigning null; SetValidValue
        /// passes null through.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.Nullable<global::System.Int64> MetaDataIntValue {
            get {
                return _MetaDataIntValue;
            }
            set {
                this.OnMetaDataIntValueChanging(value);
                this.ReportPropertyChanging("MetaDataIntValue");
                this._MetaDataIntValue = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("MetaDataIntValue");
                this.OnMetaDataIntValueChanged();
            }
        }
        private Nullable<global::System.Int64> _MetaDataIntValue;
        partial void OnMetaDataIntValueChanging(Nullable<global::System.Int64> value);
        partial void OnMetaDataIntValueChanged();

        /// <summary>
        /// The true flag on SetValidValue lets null through. With false, as FileSystemJob's
        /// required strings use, assigning null would throw a ConstraintException.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String MetaDataStringValue {
            get {
                return _MetaDataStringValue;
            }
            set {
                this.OnMetaDataStringValueChanging(value);
                this.ReportPropertyChanging("MetaDataStringValue");
                this._MetaDataStringValue = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MetaDataStringValue");
                this.OnMetaDataStringValueChanged();
            }
        }
        private global::System.String _MetaDataStringValue;
        partial void OnMetaDataStringValueChanging(global::System.String value);
        partial void OnMetaDataStringValueChanged();

        /// <summary>
        /// Held as Nullable&lt;DateTime&gt;, so an unset value reads as null rather than
        /// DateTime.MinValue.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.Nullable<global::System.DateTime> MetaDataDateTimeValue {
            get {
                return _MetaDataDateTimeValue;
            }
            set {
                this.OnMetaDataDateTimeValueChanging(value);
                this.ReportPropertyChanging("MetaDataDateTimeValue");
                this._MetaDataDateTimeValue = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("MetaDataDateTimeValue");
                this.OnMetaDataDateTimeValueChanged();
            }
        }
        private Nullable<global::System.DateTime> _MetaDataDateTimeValue;
        partial void OnMetaDataDateTimeValueChanging(Nullable<global::System.DateTime> value);
        partial void OnMetaDataDateTimeValueChanged();

        /// <summary>
        /// The XML column is typed as a plain string; the setter neither parses the text nor checks
        /// that it is well-formed XML.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String MetaDataXmlValue {
            get {
                return _MetaDataXmlValue;
            }
            set {
                this.OnMetaDataXmlValueChanging(value);
                this.ReportPropertyChanging("MetaDataXmlValue");
                this._MetaDataXmlValue = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MetaDataXmlValue");
                this.OnMetaDataXmlValueChanged();
            }
        }
        private global::System.String _MetaDataXmlValue;
        partial void OnMetaDataXmlValueChanging(global::System.String value);
        partial void OnMetaDataXmlValueChanged();

        /// <summary>
        /// Declared with the keyword type string but handled exactly like MetaDataStringValue:
        /// nullable, with no equality test and no content checks.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string MetaDataNTextValue {
            get {
                return _MetaDataNTextValue;
            }
            set {
                this.OnMetaDataNTextValueChanging(value);
                this.ReportPropertyChanging("MetaDataNTextValue");
                this._MetaDataNTextValue = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MetaDataNTextValue");
                this.OnMetaDataNTextValueChanged();
            }
        }
        private string _MetaDataNTextValue;
        partial void OnMetaDataNTextValueChanging(string value);
        partial void OnMetaDataNTextValueChanged();

        /// <summary>
        /// XmlIgnore and SoapIgnore keep the XML and SOAP serializers from following the link back
        /// to the owner. DataMember keeps it in data contract output, where IsReference=true on the
        /// class lets the owner-to-values cycle be written without looping.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_FileSystemEntryMetadataValue_FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData")]
        public FileSystemEntry_FileSystemEntryMetaData FileSystemEntry_FileSystemEntryMetaData {
            get {
                // Returns the Value of the related reference, which is null when no related row is
                // set or loaded.
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<FileSystemEntry_FileSystemEntryMetaData>("BackupSolutionModel.FK_FileSystemEntryMetadataValue_FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData").Value;
            }
            // This setter writes through the reference's Value, unlike
            // FileSystemEntry_FileSystemEntryMetaDataReference, whose setter drops null.
            set {
                ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<FileSystemEntry_FileSystemEntryMetaData>("BackupSolutionModel.FK_FileSystemEntryMetadataValue_FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData").Value = value;
            }
        }

        /// <summary>
        /// Hidden from property grids by Browsable(false), while still part of the data contract.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<FileSystemEntry_FileSystemEntryMetaData> FileSystemEntry_FileSystemEntryMetaDataReference {
            get {
                // Returns the EntityReference itself, so a caller can call Load or read EntityKey
                // without going through Value.
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<FileSystemEntry_FileSystemEntryMetaData>("BackupSolutionModel.FK_FileSystemEntryMetadataValue_FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData");
            }
            set {
                // A null assignment is ignored; only a non-null reference is handed to
                // InitializeRelatedReference, so assigning null does not detach the related row.
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<FileSystemEntry_FileSystemEntryMetaData>("BackupSolutionModel.FK_FileSystemEntryMetadataValue_FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData", value);
                }
            }
        }

        /// <summary>
        /// Returns a shallow copy made by MemberwiseClone; the copy refers to the same
        /// MetaDataBinaryValue array, so changing bytes in place through one instance is seen
        /// through the other.
        /// </summary>
        public object Clone() {
            return this.MemberwiseClone();
        }
    }
}
