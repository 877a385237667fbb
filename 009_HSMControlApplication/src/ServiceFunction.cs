/*
 * Maps the BackupSolutionModel entity ServiceFunction onto an Entity Framework EntityObject. It
 * holds a long key, a required name, an optional description in ServiceFunctionDescrition, and the
 * Role_ServiceFunction rows linked through FK_Role_ServiceFunction_ServiceFunction.
 * CreateServiceFunction fills only the required members and leaves the description null. Setters
 * bracket each write with change notifications for the tracker. The Role_ServiceFunction
 * collection is held by the RelationshipManager.
 */
namespace HSMControlApplication
{
    /// <summary>
    /// IsReference = true preserves identity in DataContract serialization, so Role_ServiceFunction
    /// rows pointing back here do not cause duplication or cycles.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="ServiceFunction")]
    public class ServiceFunction : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// ServiceFunctionDescrition is not a parameter because it is nullable; it stays null until
        /// assigned.
        /// </summary>
        public static ServiceFunction CreateServiceFunction(long serviceFunctionId, string serviceFunctionName)
        {
            ServiceFunction serviceFunction = new ServiceFunction();
            serviceFunction.ServiceFunctionId = serviceFunctionId;
            serviceFunction.ServiceFunctionName = serviceFunctionName;
            return serviceFunction;
        }
        #region Primitive Properties
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long ServiceFunctionId
        {
            get
            {
                return _ServiceFunctionId;
            }
            set
            {
                // A key assignment equal to the current value sends no notifications and leaves
                // the field as is.
                if (_ServiceFunctionId != value)
                {
                    this.ReportPropertyChanging("ServiceFunctionId");
                    _ServiceFunctionId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ServiceFunctionId");
                }
            }
        }
        private long _ServiceFunctionId;
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ServiceFunctionName
        {
            get
            {
                return _ServiceFunctionName;
            }
            set
            {
                // Notifies the tracker on every write, including one that repeats the current
                // name.
                this.ReportPropertyChanging("ServiceFunctionName");
                // The false flag makes SetValidValue throw a ConstraintException for null,
                // enforcing IsNullable=false.
                _ServiceFunctionName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("ServiceFunctionName");
            }
        }
        private string _ServiceFunctionName;
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ServiceFunctionDescrition
        {
            get
            {
                return _ServiceFunctionDescrition;
            }
            set
            {
                // Like the name setter this reports on every write, but null is accepted here.
                this.ReportPropertyChanging("ServiceFunctionDescrition");
                // The true flag lets null through, matching IsNullable=true, so clearing the
                // description is allowed.
                _ServiceFunctionDescrition = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ServiceFunctionDescrition");
            }
        }
        private string _ServiceFunctionDescrition;
    
        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// XmlIgnore and SoapIgnore drop the collection from XML and SOAP output; DataMember keeps
        /// it in DataContract output.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Role_ServiceFunction_ServiceFunction", "Role_ServiceFunction")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<Role_ServiceFunction> Role_ServiceFunction
        {
            get
            {
                // The collection is fetched by association name and role from the
                // RelationshipManager on each read; the strings must match the model.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Role_ServiceFunction>("BackupSolutionModel.FK_Role_ServiceFunction_ServiceFunction", "Role_ServiceFunction");
            }
            set
            {
                // Assigning null does nothing; a non-null collection is handed to
                // InitializeRelatedCollection so a serializer can attach the one it built.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Role_ServiceFunction>("BackupSolutionModel.FK_Role_ServiceFunction_ServiceFunction", "Role_ServiceFunction", value);
                }
            }
        }

        #endregion
    }
}
