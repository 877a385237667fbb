/*
 * Maps the ServiceFunction entity of the BackupSolutionModel to an EntityObject with a required
 * name, an optional description and a collection of Role_ServiceFunction link rows. Scalar setters
 * pass each value through StructuralObject.SetValidValue between change reports, and the boolean
 * argument decides whether null is allowed. The collection is read from the RelationshipManager
 * rather than stored in a field.
 */
namespace ApplicationServer.Data
{
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="ServiceFunction")]
    [DataContract(IsReference=true)]
    public class ServiceFunction : EntityObject
    {
        /// <summary>
        /// Sets only the key and the required name; the description stays null and the
        /// Role_ServiceFunction collection starts empty.
        /// </summary>
        public static ServiceFunction CreateServiceFunction(long serviceFunctionId, string serviceFunctionName)
        {
            return new ServiceFunction(){ServiceFunctionId = serviceFunctionId, ServiceFunctionName = serviceFunctionName};
        }

        private long _ServiceFunctionId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 ServiceFunctionId
        {
            get
            {
                return _ServiceFunctionId;
            }
            set
            {
                // A repeated key skips the change report, so an unchanged key on a tracked entity
                // is not treated as a key change.
                if (_ServiceFunctionId != value)
                {
                    this.ReportPropertyChanging("ServiceFunctionId");
                    _ServiceFunctionId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ServiceFunctionId");
                }
            }
        }

        private string _ServiceFunctionName;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String ServiceFunctionName
        {
            get
            {
                return _ServiceFunctionName;
            }
            set
            {
                this.ReportPropertyChanging("ServiceFunctionName");
                // false rejects null with a ConstraintException, matching IsNullable=false on the
                // attribute.
                _ServiceFunctionName = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("ServiceFunctionName");
            }
        }

        /// <summary>
        /// The property name must match the conceptual model property exactly, since
        /// EdmScalarProperty maps the property by that name.
        /// </summary>
        private string _ServiceFunctionDescrition;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String ServiceFunctionDescrition
        {
            get
            {
                return _ServiceFunctionDescrition;
            }
            set
            {
                this.ReportPropertyChanging("ServiceFunctionDescrition");
                // true lets null through, so the description can be cleared.
                _ServiceFunctionDescrition = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ServiceFunctionDescrition");
            }
        }

    
        /// <summary>
        /// DataMember, with IsReference on the class, keeps the link rows in data-contract output
        /// without duplicating shared objects; the XML and SOAP serializers skip this property.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Role_ServiceFunction_ServiceFunction", "Role_ServiceFunction")]
        public EntityCollection<Role_ServiceFunction> Role_ServiceFunction
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Role_ServiceFunction>("BackupSolutionModel.FK_Role_ServiceFunction_ServiceFunction", "Role_ServiceFunction");
            }
            set
            {
                // Only a non-null collection is attached; null leaves the current collection in
                // place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Role_ServiceFunction>("BackupSolutionModel.FK_Role_ServiceFunction_ServiceFunction", "Role_ServiceFunction", value);
                }
            }
        }
    }
}
