/*
 * Defines CommandAgentType, an EntityObject with an int key and a required name. Its CommandAgent
 * collection is the many end of FK_CommandAgent_CommandAgentType; CommandAgent.CommandAgentType is
 * the single end of the same association. Setters follow the order hook, ReportPropertyChanging,
 * SetValidValue, ReportPropertyChanged, hook, and only the key setter skips an unchanged value.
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
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="CommandAgentType")]
    public partial class CommandAgentType : EntityObject
    {
        /// <summary>
        /// Create a new CommandAgentType object.
        /// </summary>
        /// <param name="commandAgentTypeId">Initial value of the CommandAgentTypeId property.</param>
        /// <param name="commandAgentTypeName">Initial value of the CommandAgentTypeName property.</param>
        public static CommandAgentType CreateCommandAgentType(global::System.Int32 commandAgentTypeId, global::System.String commandAgentTypeName)
        {
            // Both values go through the setters. CreateCommandAgentType(0, name) leaves the key
            // at its default 0 without firing any notification, and a null name throws a
            // ConstraintException before anything is returned.
            CommandAgentType commandAgentType = new CommandAgentType();
            commandAgentType.CommandAgentTypeId = commandAgentTypeId;
            commandAgentType.CommandAgentTypeName = commandAgentTypeName;
            return commandAgentType;
        }
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 CommandAgentTypeId
        {
            get
            {
                return _CommandAgentTypeId;
            }
            set
            {
                // The guard makes re-setting the same id silent. A different id runs the hooks and
                // both reports, and the change tracker rejects a changed key once the entity is
                // tracked and not newly added.
                if (_CommandAgentTypeId != value)
                {
                    OnCommandAgentTypeIdChanging(value);
                    ReportPropertyChanging("CommandAgentTypeId");
                    _CommandAgentTypeId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("CommandAgentTypeId");
                    OnCommandAgentTypeIdChanged();
                }
            }
        }
        private global::System.Int32 _CommandAgentTypeId;
        partial void OnCommandAgentTypeIdChanging(global::System.Int32 value);
        partial void OnCommandAgentTypeIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String CommandAgentTypeName
        {
            get
            {
                return _CommandAgentTypeName;
            }
            set
            {
                OnCommandAgentTypeNameChanging(value);
                ReportPropertyChanging("CommandAgentTypeName");
                // The false argument refuses null. The throw comes after ReportPropertyChanging,
                // so the old name stays.
                _CommandAgentTypeName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("CommandAgentTypeName");
                OnCommandAgentTypeNameChanged();
            }
        }
        private global::System.String _CommandAgentTypeName;
        partial void OnCommandAgentTypeNameChanging(global::System.String value);
        partial void OnCommandAgentTypeNameChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_CommandAgent_CommandAgentType", "CommandAgent")]
        public EntityCollection<CommandAgent> CommandAgent
        {
            get
            {
                // Returns every CommandAgent related through FK_CommandAgent_CommandAgentType.
                // Adding an agent here relates it to this type, and its CommandAgentType reference
                // follows.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<CommandAgent>("BackupSolutionModel.FK_CommandAgent_CommandAgentType", "CommandAgent");
            }
            set
            {
                // A null assignment is ignored. A non-null collection is attached through
                // InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<CommandAgent>("BackupSolutionModel.FK_CommandAgent_CommandAgentType", "CommandAgent", value);
                }
            }
        }

        #endregion
    }
}
