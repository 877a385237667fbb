/*
 * Defines an Entity Framework entity for the Role_ServiceFunction entity set, where each instance
 * refers to one Role and one ServiceFunction. It also stores an IsAllowOrDeny flag and five
 * further boolean flags: Adding, Deleting, Changing, Materializing and OtherUsers. The class is
 * not partial and declares no Changing or Changed hook methods, so each setter only calls
 * ReportPropertyChanging, SetValidValue and ReportPropertyChanged. RoleId and ServiceFunctionId
 * hold foreign-key values, while the Role and ServiceFunction navigation properties read and write
 * the related objects through the inherited RelationshipManager.
 */
namespace ApplicationServer.Data
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Role_ServiceFunction")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Role_ServiceFunction : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Role_ServiceFunction object.
        /// </summary>
        /// <param name="role_ServiceFunctionId">Initial value of the Role_ServiceFunctionId property.</param>
        /// <param name="roleId">Initial value of the RoleId property.</param>
        /// <param name="serviceFunctionId">Initial value of the ServiceFunctionId property.</param>
        /// <param name="isAllowOrDeny">Initial value of the IsAllowOrDeny property.</param>
        /// <param name="adding">Initial value of the Adding property.</param>
        /// <param name="deleting">Initial value of the Deleting property.</param>
        /// <param name="changing">Initial value of the Changing property.</param>
        /// <param name="materializing">Initial value of the Materializing property.</param>
        /// <param name="otherUsers">Initial value of the OtherUsers property.</param>
        public static Role_ServiceFunction CreateRole_ServiceFunction(global::System.Int64 role_ServiceFunctionId, global::System.Int64 roleId, global::System.Int64 serviceFunctionId, global::System.Boolean isAllowOrDeny, global::System.Boolean adding, global::System.Boolean deleting, global::System.Boolean changing, global::System.Boolean materializing, global::System.Boolean otherUsers)
        {
            // All nine properties are non-nullable, so the factory sets every one of them. Every
            // argument is a value type that SetValidValue passes through unchanged, so no argument
            // value is rejected here. The Role and ServiceFunction navigation properties are left
            // unset.
            Role_ServiceFunction role_ServiceFunction = new Role_ServiceFunction();
            role_ServiceFunction.Role_ServiceFunctionId = role_ServiceFunctionId;
            role_ServiceFunction.RoleId = roleId;
            role_ServiceFunction.ServiceFunctionId = serviceFunctionId;
            role_ServiceFunction.IsAllowOrDeny = isAllowOrDeny;
            role_ServiceFunction.Adding = adding;
            role_ServiceFunction.Deleting = deleting;
            role_ServiceFunction.Changing = changing;
            role_ServiceFunction.Materializing = materializing;
            role_ServiceFunction.OtherUsers = otherUsers;
            return role_ServiceFunction;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 Role_ServiceFunctionId
        {
            get
            {
                return _Role_ServiceFunctionId;
            }
            set
            {
                // Only the key setter compares first. Writing the key's current value, for example
                // 3 over 3, raises no change reports at all.
                if (_Role_ServiceFunctionId != value)
                {
                    // The change is reported before the field is written so the tracker can
                    // capture the original key. The name string must match the property name,
                    // because the tracker identifies the member by that string.
                    this.ReportPropertyChanging("Role_ServiceFunctionId");
                    _Role_ServiceFunctionId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Role_ServiceFunctionId");
                }
            }
        }
        /// <summary>
        /// Backing field for the entity key. It is 0 on an object created with new until a key is
        /// assigned.
        /// </summary>
        private global::System.Int64 _Role_ServiceFunctionId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 RoleId
        {
            get
            {
                return _RoleId;
            }
            set
            {
                // There is no equality check, so setting RoleId always raises both change reports,
                // even for the value it already holds.
                this.ReportPropertyChanging("RoleId");
                _RoleId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("RoleId");
            }
        }
        /// <summary>
        /// Foreign-key value for the Role navigation property. Nothing in this class checks that a
        /// Role with this id exists.
        /// </summary>
        private global::System.Int64 _RoleId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 ServiceFunctionId
        {
            get
            {
                return _ServiceFunctionId;
            }
            set
            {
                // Holds the foreign key for the ServiceFunction navigation property. As with
                // RoleId, no matching entity is looked up here.
                this.ReportPropertyChanging("ServiceFunctionId");
                _ServiceFunctionId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ServiceFunctionId");
            }
        }
        private global::System.Int64 _ServiceFunctionId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean IsAllowOrDeny
        {
            get
            {
                return _IsAllowOrDeny;
            }
            set
            {
                // A Boolean passes through SetValidValue unchanged, so both true and false are
                // valid.
                this.ReportPropertyChanging("IsAllowOrDeny");
                _IsAllowOrDeny = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsAllowOrDeny");
            }
        }
        /// <summary>
        /// Like the other flag fields, it defaults to false when the object is created with new
        /// instead of through the factory.
        /// </summary>
        private global::System.Boolean _IsAllowOrDeny;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean Adding
        {
            get
            {
                return _Adding;
            }
            set
            {
                // The five flags after IsAllowOrDeny are independent fields, and nothing here
                // rejects any combination. For example, Adding true with Deleting false and
                // IsAllowOrDeny false is stored as given.
                this.ReportPropertyChanging("Adding");
                _Adding = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Adding");
            }
        }
        private global::System.Boolean _Adding;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean Deleting
        {
            get
            {
                return _Deleting;
            }
            set
            {
                // Same pattern as Adding: both change reports are raised on every assignment, with
                // no comparison against the stored value.
                this.ReportPropertyChanging("Deleting");
                _Deleting = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Deleting");
            }
        }
        private global::System.Boolean _Deleting;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean Changing
        {
            get
            {
                return _Changing;
            }
            set
            {
                this.ReportPropertyChanging("Changing");
                _Changing = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Changing");
            }
        }
        private global::System.Boolean _Changing;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean Materializing
        {
            get
            {
                return _Materializing;
            }
            set
            {
                // Materializing follows the same setter sequence, so an attached context marks the
                // property modified even when true is written over true.
                this.ReportPropertyChanging("Materializing");
                _Materializing = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Materializing");
            }
        }
        private global::System.Boolean _Materializing;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean OtherUsers
        {
            get
            {
                return _OtherUsers;
            }
            set
            {
                // OtherUsers is the last flag. Its setter has the same report, validate and report
                // order as the others.
                this.ReportPropertyChanging("OtherUsers");
                _OtherUsers = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("OtherUsers");
            }
        }
        private global::System.Boolean _OtherUsers;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Role_ServiceFunction_Role", "Role")]
        public Role Role
        {
            // The Role is looked up by the qualified relationship name and the role name "Role".
            // Value is null when no related Role is loaded or attached.
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Role>("BackupSolutionModel.FK_Role_ServiceFunction_Role", "Role").Value;
            }
            // Assigning a Role replaces the related object in the relationship manager, and
            // assigning null clears it.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Role>("BackupSolutionModel.FK_Role_ServiceFunction_Role", "Role").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Role> RoleReference
        {
            get
            {
                // Returns the EntityReference itself, which exposes Load, IsLoaded and the related
                // EntityKey, rather than the Role object.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Role>("BackupSolutionModel.FK_Role_ServiceFunction_Role", "Role");
            }
            set
            {
                // A null assignment is ignored and the existing reference stays in place. A
                // non-null one is passed to InitializeRelatedReference to become this entity's
                // reference for the relationship.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Role>("BackupSolutionModel.FK_Role_ServiceFunction_Role", "Role", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Role_ServiceFunction_ServiceFunction", "ServiceFunction")]
        public ServiceFunction ServiceFunction
        {
            // This property is a DataMember but is ignored by the XML and SOAP serializers, so
            // only data-contract serialization carries the related ServiceFunction.
            get
            {
                // Uses the ServiceFunction relationship name and role name. Value is null when
                // nothing related is loaded or attached.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ServiceFunction>("BackupSolutionModel.FK_Role_ServiceFunction_ServiceFunction", "ServiceFunction").Value;
            }
            // Assigning null clears the related ServiceFunction, and a non-null value replaces it.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ServiceFunction>("BackupSolutionModel.FK_Role_ServiceFunction_ServiceFunction", "ServiceFunction").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<ServiceFunction> ServiceFunctionReference
        {
            get
            {
                // Returns the EntityReference for the ServiceFunction relationship, from which a
                // caller can load the related entity or read its key.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ServiceFunction>("BackupSolutionModel.FK_Role_ServiceFunction_ServiceFunction", "ServiceFunction");
            }
            set
            {
                // A null assignment is ignored. A non-null reference is passed to
                // InitializeRelatedReference for the ServiceFunction relationship.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ServiceFunction>("BackupSolutionModel.FK_Role_ServiceFunction_ServiceFunction", "ServiceFunction", value);
                }
            }
        }

        #endregion
    }
}
