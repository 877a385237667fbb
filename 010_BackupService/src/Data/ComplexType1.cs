/*
 * Wraps one nullable string Value as an Entity Framework complex object. Changes to Value are
 * reported the same way as changes to an entity property.
 */
namespace BackupService.Data
{
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;

    /// <summary>
    /// One row of the AuthorizationCheck function import: Value is allowOthers, denyOthers,
    /// allowOwner or denyOwner.
    /// </summary>
    [EdmComplexTypeAttribute(NamespaceName = "BackupSolutionModel", Name = "ComplexType1")]
    [DataContractAttribute(IsReference = true)]
    [Serializable()]
    public partial class ComplexType1 : ComplexObject
    {
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public string Value
        {
            get { return _Value; }
            set
            {
                ReportPropertyChanging("Value");
                // Passing true allows null, so Value can be cleared without an exception.
                _Value = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Value");
            }
        }
        private string _Value;
    }
}
