/*
 * Maps the SystemState entity of BackupSolutionModel: an int key, Id, and one required DateTime,
 * SystemCurrentTime, with no relationships. Both setters route their writes through the
 * EntityObject change-reporting calls, and the factory fills both columns through those setters.
 */
using System;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;
namespace ApplicationServer.Data
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="SystemState")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class SystemState : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new SystemState object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="systemCurrentTime">Initial value of the SystemCurrentTime property.</param>
        public static SystemState CreateSystemState(global::System.Int32 id, global::System.DateTime systemCurrentTime)
        {
            // Id is set before SystemCurrentTime. With id 0, the Id setter finds the field already
            // at 0 and reports nothing.
            SystemState systemState = new SystemState();
            systemState.Id = id;
            systemState.SystemCurrentTime = systemCurrentTime;
            return systemState;
        }

        #endregion

        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Only a differing key is reported. For an entity already tracked by a context,
                // ReportPropertyChanging throws on a key change.
                if (_Id != value)
                {
                    ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                }
            }
        }
        private global::System.Int32 _Id;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime SystemCurrentTime
        {
            get
            {
                return _SystemCurrentTime;
            }
            set
            {
                // There is no equality check, so every assignment is reported. A DateTime cannot
                // be null, and a value that was never set reads as DateTime.MinValue.
                ReportPropertyChanging("SystemCurrentTime");
                _SystemCurrentTime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("SystemCurrentTime");
            }
        }
        private global::System.DateTime _SystemCurrentTime;

        #endregion
    }
}
