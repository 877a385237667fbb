/*
 * Holds one archived file entry of the radio migration model as an Entity Framework entity. FileID
 * is the entity key. The name, previous address, size, block range and media id are plain columns,
 * and Tape_Media is the related media row, fetched from the relationship manager. Every scalar
 * setter raises ReportPropertyChanging before writing its field and ReportPropertyChanged after
 * it, so the object context sees each change.
 */
namespace SpecialRadioConsumer
{
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;

    /// <summary>
    /// One file header read from a legacy radio tape, as kept in the DataMigrationRadio database. Unlike the TV
    /// migration's row, the file id is the radio archive's number.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName = "DataMigrationRadioModel", Name = "Tape_FilesArchive")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public class Tape_FilesArchive : EntityObject
    {
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int64 FileID
        {
            get { return _FileID; }
            set
            {
                // Only the key setter compares first. Assigning the same FileID raises no
                // notifications, while every other setter here notifies on each assignment.
                if (_FileID != value)
                {
                    ReportPropertyChanging("FileID");
                    _FileID = StructuralObject.SetValidValue(value, "FileID");
                    ReportPropertyChanged("FileID");
                }
            }
        }
        private global::System.Int64 _FileID;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String FileName
        {
            get { return _FileName; }
            set
            {
                ReportPropertyChanging("FileName");
                // With false, a null FileName throws ConstraintException before the field changes,
                // matching IsNullable=false. An empty string is accepted.
                _FileName = StructuralObject.SetValidValue(value, false, "FileName");
                ReportPropertyChanged("FileName");
            }
        }
        private global::System.String _FileName;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String PrevAddress
        {
            get { return _PrevAddress; }
            set
            {
                ReportPropertyChanging("PrevAddress");
                // PrevAddress may be null, and the value is stored as given.
                _PrevAddress = StructuralObject.SetValidValue(value, true, "PrevAddress");
                ReportPropertyChanged("PrevAddress");
            }
        }
        private global::System.String _PrevAddress;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int64 FileSize
        {
            get { return _FileSize; }
            set
            {
                ReportPropertyChanging("FileSize");
                // Any long is accepted, including zero or a negative size.
                _FileSize = StructuralObject.SetValidValue(value, "FileSize");
                ReportPropertyChanged("FileSize");
            }
        }
        private global::System.Int64 _FileSize;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int64 EndBlock
        {
            get { return _EndBlock; }
            set
            {
                ReportPropertyChanging("EndBlock");
                // FirstBlock and EndBlock are set independently, and nothing here checks their
                // order. For example, FirstBlock 500 with EndBlock 100 is stored as given.
                _EndBlock = StructuralObject.SetValidValue(value, "EndBlock");
                ReportPropertyChanged("EndBlock");
            }
        }
        private global::System.Int64 _EndBlock;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int64 FirstBlock
        {
            get { return _FirstBlock; }
            set
            {
                ReportPropertyChanging("FirstBlock");
                _FirstBlock = StructuralObject.SetValidValue(value, "FirstBlock");
                ReportPropertyChanged("FirstBlock");
            }
        }
        private global::System.Int64 _FirstBlock;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Guid MediaID
        {
            get { return _MediaID; }
            set
            {
                ReportPropertyChanging("MediaID");
                _MediaID = StructuralObject.SetValidValue(value, "MediaID");
                ReportPropertyChanged("MediaID");
            }
        }
        private global::System.Guid _MediaID;

        /// <summary>
        /// This property has no DataMember attribute, so DataContract serialization leaves the
        /// related media out while writing the scalar columns. The getter returns null when no
        /// media row is related or loaded, and assigning null removes the link.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("DataMigrationRadioModel", "FK_Tape_FilesArchive_Tape_Media", "Tape_Media")]
        public Tape_Media Tape_Media
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape_Media>("DataMigrationRadioModel.FK_Tape_FilesArchive_Tape_Media", "Tape_Media").Value; }
            set { ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape_Media>("DataMigrationRadioModel.FK_Tape_FilesArchive_Tape_Media", "Tape_Media").Value = value; }
        }
    }
}
