/*
 * Defines an Entity Framework entity for a tape medium in the DataMigrationRadioModel model, keyed
 * by a Guid, with a name, an end-reached flag and a last block number. Each scalar setter wraps
 * its assignment in ReportPropertyChanging and ReportPropertyChanged so the owning context can
 * record the old and new values. The Tape_FilesArchive navigation property reads and attaches
 * related archive rows through the relationship manager, not through a stored field. The factory
 * method fills every non-nullable scalar in one call.
 */
namespace SpecialRadioConsumer
{
    #region

    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    #endregion

    /// <summary>
    /// There are no comments for Tape_Media in the schema.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName = "DataMigrationRadioModel", Name = "Tape_Media")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public class Tape_Media : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Create a new Tape_Media object.
        /// </summary>
        /// <param name="mediaID">Initial value of the MediaID property.</param>
        /// <param name="mediaName">Initial value of the MediaName property.</param>
        /// <param name="reachToEnd">Initial value of the ReachToEnd property.</param>
        /// <param name="lastBlock">Initial value of the LastBlock property.</param>
        public static Tape_Media CreateTape_Media(global::System.Guid mediaID, global::System.String mediaName, global::System.Boolean reachToEnd, global::System.Int64 lastBlock)
        {
            // Assigns through the property setters, so each value passes the same validation and
            // change notifications as a later edit.
            return new Tape_Media
            {
                MediaID = mediaID,
                MediaName = mediaName,
                ReachToEnd = reachToEnd,
                LastBlock = lastBlock
            };
        }

        #endregion
        #region Primitive Properties

        /// <summary>
        /// Backing field for the entity key; it defaults to Guid.Empty until a value is assigned.
        /// </summary>
        private global::System.Guid _MediaID;
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Guid MediaID
        {
            get
            {
                return _MediaID;
            }
            set
            {
                // Only the key setter compares first, so assigning the same Guid again raises no
                // change notifications.
                if (_MediaID != value)
                {
                    ReportPropertyChanging("MediaID");
                    _MediaID = StructuralObject.SetValidValue(value, "MediaID");
                    ReportPropertyChanged("MediaID");
                }
            }
        }
        #endregion
        #region Primitive Properties

        private global::System.String _MediaName;
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String MediaName
        {
            get
            {
                return _MediaName;
            }
            set
            {
                ReportPropertyChanging("MediaName");
                // The false argument marks the string as non-nullable, so SetValidValue rejects a
                // null name instead of storing it.
                _MediaName = StructuralObject.SetValidValue(value, false, "MediaName");
                ReportPropertyChanged("MediaName");
            }
        }

        #endregion
        #region Primitive Properties

        private global::System.Boolean _ReachToEnd;
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Boolean ReachToEnd
        {
            get
            {
                return _ReachToEnd;
            }
            set
            {
                // Unlike the key, this setter always reports a change, even when the new flag
                // equals the stored one.
                ReportPropertyChanging("ReachToEnd");
                _ReachToEnd = StructuralObject.SetValidValue(value, "ReachToEnd");
                ReportPropertyChanged("ReachToEnd");
            }
        }

        #endregion
        #region Primitive Properties

        private global::System.Int64 _LastBlock;
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int64 LastBlock
        {
            get
            {
                return _LastBlock;
            }
            set
            {
                // Any Int64 is accepted, including zero and negative numbers; no range check is
                // made here.
                ReportPropertyChanging("LastBlock");
                _LastBlock = StructuralObject.SetValidValue(value, "LastBlock");
                ReportPropertyChanged("LastBlock");
            }
        }

        #endregion
        #region Navigation Properties

        /// <summary>
        /// Excluded from XML and SOAP serialization but kept for data contract serialization, which
        /// can follow the reference because the class sets IsReference.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("DataMigrationRadioModel", "FK_Tape_FilesArchive_Tape_Media", "Tape_FilesArchive")]
        public EntityCollection<Tape_FilesArchive> Tape_FilesArchive
        {
            get
            {
                // The relationship name and end name must match the attribute above, or the lookup
                // fails to find the association.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Tape_FilesArchive>("DataMigrationRadioModel.FK_Tape_FilesArchive_Tape_Media", "Tape_FilesArchive");
            }
            set
            {
                // A null assignment is ignored and leaves the current collection in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Tape_FilesArchive>("DataMigrationRadioModel.FK_Tape_FilesArchive_Tape_Media", "Tape_FilesArchive", value);
                }
            }
        }

        #endregion
    }
}
