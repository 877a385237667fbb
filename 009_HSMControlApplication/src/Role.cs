/*
 * Defines the tracked entity for the BackupSolutionModel entity type Role. It has a key, a
 * required name and an optional description, plus two collections: Role_ServiceFunction and
 * User_Role. Scalar setters use the shared sequence of partial hook, change report, validated
 * store, change report, and hook. That lets Entity Framework track edits. Both collections come
 * from the RelationshipManager under their association names, and their setters ignore null.
 */
namespace HSMControlApplication
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Role")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Role : EntityObject
    {
        /// <summary>
        /// Create a new Role object.
        /// </summary>
        /// <param name="roleId">Initial value of the RoleId property.</param>
        /// <param name="roleName">Initial value of the RoleName property.</param>
        public static Role CreateRole(global::System.Int64 roleId, global::System.String roleName)
        {
            // The factory sets RoleId and RoleName through the setters, and RoleDescription stays
            // null. A null roleName makes the RoleName setter throw, because that string is marked
            // non-nullable.
            Role role = new Role();
            role.RoleId = roleId;
            role.RoleName = roleName;
            return role;
        }
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 RoleId
        {
            get
            {
                return _RoleId;
            }
            set
            {
                // Setting the same RoleId again is skipped entirely, so no hooks run and no change
                // is reported.
                if (_RoleId != value)
                {
                    OnRoleIdChanging(value);
                    ReportPropertyChanging("RoleId");
                    _RoleId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("RoleId");
                    OnRoleIdChanged();
                }
            }
        }
        private global::System.Int64 _RoleId;
        partial void OnRoleIdChanging(global::System.Int64 value);
        partial void OnRoleIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String RoleName
        {
            get
            {
                return _RoleName;
            }
            set
            {
                OnRoleNameChanging(value);
                ReportPropertyChanging("RoleName");
                // Passing false makes SetValidValue throw a ConstraintException when RoleName is
                // null.
                _RoleName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("RoleName");
                OnRoleNameChanged();
            }
        }
        private global::System.String _RoleName;
        partial void OnRoleNameChanging(global::System.String value);
        partial void OnRoleNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String RoleDescription
        {
            get
            {
                return _RoleDescription;
            }
            set
            {
                OnRoleDescriptionChanging(value);
                ReportPropertyChanging("RoleDescription");
                // The true argument allows null, so RoleDescription can be cleared.
                _RoleDescription = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("RoleDescription");
                OnRoleDescriptionChanged();
            }
        }
        private global::System.String _RoleDescription;
        partial void OnRoleDescriptionChanging(global::System.String value);
        partial void OnRoleDescriptionChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Role_ServiceFunction_Role", "Role_ServiceFunction")]
        public EntityCollection<Role_ServiceFunction> Role_ServiceFunction
        {
            get
            {
                // This returns the manager's collection for the Role_ServiceFunction end of
                // FK_Role_ServiceFunction_Role.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Role_ServiceFunction>("BackupSolutionModel.FK_Role_ServiceFunction_Role", "Role_ServiceFunction");
            }
            set
            {
                // A null collection is ignored rather than clearing the relationship.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Role_ServiceFunction>("BackupSolutionModel.FK_Role_ServiceFunction_Role", "Role_ServiceFunction", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_User_Role_Role", "User_Role")]
        public EntityCollection<User_Role> User_Role
        {
            get
            {
                // This returns the collection for the User_Role end of FK_User_Role_Role. As with
                // Role_ServiceFunction, its setter skips null.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<User_Role>("BackupSolutionModel.FK_User_Role_Role", "User_Role");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<User_Role>("BackupSolutionModel.FK_User_Role_Role", "User_Role", value);
                }
            }
        }

        #endregion

    }

}
