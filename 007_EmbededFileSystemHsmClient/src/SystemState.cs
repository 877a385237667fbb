/*
 * Maps the SystemState entity of BackupSolutionModel: an int key and a required SystemCurrentTime
 * value. Both setters report the change to the object context around the store. The factory builds
 * a new instance with both fields set.
 */
namespace EmbededFileSystemHsmClient
{
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="SystemState")]
    public class SystemState : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        public static SystemState CreateSystemState(int id, global::System.DateTime systemCurrentTime)
        {
            // Assigns through the property setters one at a time, so each raises its change
            // notifications. The result is not attached to any context.
            SystemState systemState = new SystemState();
            systemState.Id = id;
            systemState.SystemCurrentTime = systemCurrentTime;
            return systemState;
        }
        #region Primitive Properties
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Only a different Id triggers the notifications and the store; the same Id leaves
                // the entity unchanged.
                if (_Id != value)
                {
                    this.ReportPropertyChanging("Id");
                    _Id = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
                }
            }
        }
        private int _Id;
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime SystemCurrentTime
        {
            get
            {
                return _SystemCurrentTime;
            }
            set
            {
                // This setter has no equality check, so even assigning the current time again
                // reports SystemCurrentTime as changing and changed.
                this.ReportPropertyChanging("SystemCurrentTime");
                _SystemCurrentTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("SystemCurrentTime");
            }
        }
        private global::System.DateTime _SystemCurrentTime;

        #endregion
    }
}
