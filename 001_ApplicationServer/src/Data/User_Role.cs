/*
 * Models one row that links a User to a Role, as an Entity Framework entity with its own key and
 * two single-valued navigation references. The scalar ids and the navigation references are
 * separate members: UserId and RoleId live in fields, while User and Role are read and written
 * through the RelationshipManager by association name and end role. Setters call partial hooks and
 * report to the change tracker around each write. IsReference on the data contract lets the User
 * and this row refer to each other when serialized.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;
namespace ApplicationServer.Data
{
    [EdmEntityType(NamespaceName="BackupSolutionModel", Name="User_Role")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class User_Role : EntityObject
    {
        /// <summary>
        /// All three parameters are long and the key comes last, so swapping arguments still
        /// compiles.
        /// </summary>
        public static User_Role CreateUser_Role(long userId, long roleId, long user_RoleId)
        {
            // The initializer assigns UserId, then RoleId, then the key, each through its setter.
            // With a key of 0 the key setter does nothing, because a new object already holds 0.
            return new User_Role() {UserId = userId, RoleId = roleId, User_RoleId = user_RoleId};
        }
        /// <summary>
        /// UserId is not the key. The key is User_RoleId alone, so this class does not stop the
        /// same user and role pair appearing in several rows.
        /// </summary>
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
                // Non-key setters have no equality check, so assigning the same UserId still
                // raises both notifications and both hooks.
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
        /// RoleId, like UserId, is an ordinary required column. Neither id is checked here against
        /// an existing Role or User.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public long RoleId
        {
            get
            {
                return _RoleId;
            }
            set
            {
                OnRoleIdChanging(value);
                ReportPropertyChanging("RoleId");
                _RoleId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("RoleId");
                OnRoleIdChanged();
            }
        }
        private long _RoleId;
        partial void OnRoleIdChanging(long value);
        partial void OnRoleIdChanged();

        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public long User_RoleId
        {
            get
            {
                return _User_RoleId;
            }
            set
            {
                // Only the key setter skips equal values. The other setters always report a
                // change.
                if (_User_RoleId != value)
                {
                    // Example: with the key at 7, assigning 7 skips this block, while assigning 8
                    // runs all five steps.
                    OnUser_RoleIdChanging(value);
                    ReportPropertyChanging("User_RoleId");
                    _User_RoleId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("User_RoleId");
                    OnUser_RoleIdChanged();
                }
            }
        }
        /// <summary>
        /// Writing this field directly skips the hooks and the tracker, so the context would not
        /// see a new key.
        /// </summary>
        private long _User_RoleId;
        partial void OnUser_RoleIdChanging(long value);
        partial void OnUser_RoleIdChanged();

        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("BackupSolutionModel", "FK_User_Role_Role", "Role")]
        public Role Role
        {
            get
            {
                // Returns null when no Role is related. Assigning null removes the relationship.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Role>("BackupSolutionModel.FK_User_Role_Role", "Role").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Role>("BackupSolutionModel.FK_User_Role_Role", "Role").Value = value;
            }
        }

        /// <summary>
        /// Hidden from property grids. It exposes the reference object itself, for example its
        /// EntityKey.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<Role> RoleReference
        {
            get
            {
                // The Role property reads Value from this same reference object.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Role>("BackupSolutionModel.FK_User_Role_Role", "Role");
            }
            set
            {
                // A null assignment is ignored, so this setter cannot clear the reference. A
                // non-null one is taken over by this entity's relationship manager.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Role>("BackupSolutionModel.FK_User_Role_Role", "Role", value);
                }
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("BackupSolutionModel", "FK_User_Role_User", "User")]
        public User User
        {
            get
            {
                // Uses FK_User_Role_User, the same association behind User.User_Role.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_User_Role_User", "User").Value;
            }
            // Assigning null removes this row's link to its user.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_User_Role_User", "User").Value = value;
            }
        }

        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<User> UserReference
        {
            get
            {
                // The User property goes through this same reference for FK_User_Role_User and
                // reads its Value.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("BackupSolutionModel.FK_User_Role_User", "User");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("BackupSolutionModel.FK_User_Role_User", "User", value);
                }
            }
        }
    }
}
