/*
 * Maps the TapePool entity of the BackupSolutionModel to a partial EntityObject: a named pool
 * owned by a user id, with an OnlyForMe flag, an optional description and links to its user,
 * file-system jobs and Tape_TapePool rows. Each scalar setter runs in a fixed order: the partial
 * OnXChanging hook with the incoming value, ReportPropertyChanging, the validated write,
 * ReportPropertyChanged, then the partial OnXChanged hook. This lets other parts of the partial
 * class react before and after the context records the change. The navigation properties store
 * nothing themselves and resolve their ends through the RelationshipManager by relationship and
 * role name.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;
namespace ApplicationServer.Data
{
    [EdmEntityType(NamespaceName="BackupSolutionModel", Name="TapePool")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class TapePool : EntityObject
    {
        /// <summary>
        /// Sets all four non-nullable properties through their setters, so each hook pair normally
        /// fires once during creation, and TapePoolDescription stays null. With a tapePoolId of 0,
        /// though, the key setter returns early because the field already holds 0, so
        /// OnTapePoolIdChanging never runs.
        /// </summary>
        public static TapePool CreateTapePool(long tapePoolId, string tapePoolName, long userId, bool onlyForMe)
        {
            return new TapePool() {TapePoolId = tapePoolId, TapePoolName = tapePoolName, UserId = userId, OnlyForMe = onlyForMe};
        }
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public long TapePoolId
        {
            get
            {
                return _TapePoolId;
            }
            set
            {
                // The key hooks and reports run only when the value differs, so assigning the same
                // key does nothing.
                if (_TapePoolId != value)
                {
                    // OnTapePoolIdChanging runs while the field still holds the old key; if no
                    // part of the class gives it a body, the call and its argument are dropped.
                    OnTapePoolIdChanging(value);
                    ReportPropertyChanging("TapePoolId");
                    _TapePoolId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("TapePoolId");
                    // Runs after the new key is stored and reported, so it sees the updated value.
                    OnTapePoolIdChanged();
                }
            }
        }
        private long _TapePoolId;
        /// <summary>
        /// Partial method declarations: they are implicitly private and return void, and any part
        /// of this partial class may supply their bodies.
        /// </summary>
        partial void OnTapePoolIdChanging(long value);
        partial void OnTapePoolIdChanged();

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public string TapePoolName
        {
            get
            {
                return _TapePoolName;
            }
            set
            {
                // Unlike the key setter, this runs on every assignment, so the hooks and reports
                // fire even when the value is repeated.
                OnTapePoolNameChanging(value);
                ReportPropertyChanging("TapePoolName");
                // false makes SetValidValue throw a ConstraintException on null, after
                // OnTapePoolNameChanging and ReportPropertyChanging have already run.
                _TapePoolName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("TapePoolName");
                OnTapePoolNameChanged();
            }
        }
        private string _TapePoolName;
        partial void OnTapePoolNameChanging(string value);
        partial void OnTapePoolNameChanged();

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string TapePoolDescription
        {
            get
            {
                return _TapePoolDescription;
            }
            set
            {
                OnTapePoolDescriptionChanging(value);
                ReportPropertyChanging("TapePoolDescription");
                // true accepts null, so the description can be cleared.
                _TapePoolDescription = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("TapePoolDescription");
                OnTapePoolDescriptionChanged();
            }
        }
        private string _TapePoolDescription;
        partial void OnTapePoolDescriptionChanging(string value);
        partial void OnTapePoolDescriptionChanged();

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public long UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                OnUserIdChanging(value);
                ReportPropertyChanging("UserId");
                // Only the scalar is written; the User navigation property below is not updated
                // from here.
                _UserId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("UserId");
                OnUserIdChanged();
            }
        }
        private long _UserId;
        partial void OnUserIdChanging(long value);
        partial void OnUserIdChanged();

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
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
        /// Collection end of FK_FileSystemJob_TapePool; the returned EntityCollection is live, so
        /// adding a job here changes the relationship.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("BackupSolutionModel", "FK_FileSystemJob_TapePool", "FileSystemJob")]
        public EntityCollection<FileSystemJob> FileSystemJob
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_TapePool", "FileSystemJob");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<FileSystemJob>("BackupSolutionModel.FK_FileSystemJob_TapePool", "FileSystemJob", value);
                }
            }
        }

        /// <summary>
        /// Link rows of FK_Tape_TapePool_TapePool; XmlIgnore and SoapIgnore keep them out of XML
        /// and SOAP output, while DataMember keeps them for data contracts.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("BackupSolutionModel", "FK_Tape_TapePool_TapePool", "Tape_TapePool")]
        public EntityCollection<Tape_TapePool> Tape_TapePool
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Tape_TapePool>("BackupSolutionModel.FK_Tape_TapePool_TapePool", "Tape_TapePool");
            }
            set
            {
                // Null is ignored; a non-null collection is attached through
                // InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Tape_TapePool>("BackupSolutionModel.FK_Tape_TapePool_TapePool", "Tape_TapePool", value);
                }
            }
        }

        /// <summary>
        /// Single-valued end of FK_TapePool_User; Value is null when nothing is loaded or set, and
        /// assigning null clears the link.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("BackupSolutionModel", "FK_TapePool_User", "User")]
        public User User
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_TapePool_User", "User").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_TapePool_User", "User").Value = value;
            }
        }

        /// <summary>
        /// Gives access to the reference end for Load or EntityKey use, and is hidden from property
        /// grids.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<User> UserReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_TapePool_User", "User");
            }
            set
            {
                // Only non-null references are attached, as with the collection setters.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("BackupSolutionModel.FK_TapePool_User", "User", value);
                }
            }
        }
    }
}
