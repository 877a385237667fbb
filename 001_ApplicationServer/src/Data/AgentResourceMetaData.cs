/*
 * Defines an Entity Framework entity for one named metadata entry belonging to an agent resource,
 * keyed by ResourceMetaDataId. Each scalar setter runs a partial Changing hook, tells the change
 * tracker before and after writing the field, then runs a partial Changed hook, so an attached
 * context can record original and new values. The factory fills only the non-nullable scalars,
 * leaving MetadataValue null. The AgentResource navigation and AgentResourceReference both reach
 * the same reference through the RelationshipManager by relationship and role name.
 */
namespace ApplicationServer.Data
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="AgentResourceMetaData")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class AgentResourceMetaData : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new AgentResourceMetaData object.
        /// </summary>
        /// <param name="resourceMetaDataId">Initial value of the ResourceMetaDataId property.</param>
        /// <param name="metadataName">Initial value of the MetadataName property.</param>
        /// <param name="agentResourceId">Initial value of the AgentResourceId property.</param>
        public static AgentResourceMetaData CreateAgentResourceMetaData(int resourceMetaDataId, string metadataName, long agentResourceId)
        {
            // Each assignment below goes through the public setter, so the partial hooks run
            // during construction as well.
            AgentResourceMetaData agentResourceMetaData = new AgentResourceMetaData();
            // Traced with resourceMetaDataId 0: the key setter compares it against the field's
            // default 0 and does nothing; any other value runs the hooks and notifications.
            agentResourceMetaData.ResourceMetaDataId = resourceMetaDataId;
            // MetadataName is non-nullable, so a null metadataName makes this assignment throw and
            // no object is returned.
            agentResourceMetaData.MetadataName = metadataName;
            agentResourceMetaData.AgentResourceId = agentResourceId;
            return agentResourceMetaData;
        }
        #endregion
        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public int ResourceMetaDataId
        {
            get
            {
                return _ResourceMetaDataId;
            }
            set
            {
                // Only the key setter compares first, so reassigning the current key sends no
                // key-change notification to the tracker.
                if (_ResourceMetaDataId != value)
                {
                    // The hook receives the incoming value while the field still holds the old
                    // one.
                    OnResourceMetaDataIdChanging(value);
                    // The tracker captures the original value here, so this call must come before
                    // the field write and ReportPropertyChanged after it.
                    ReportPropertyChanging("ResourceMetaDataId");
                    _ResourceMetaDataId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ResourceMetaDataId");
                    OnResourceMetaDataIdChanged();
                }
            }
        }
        private int _ResourceMetaDataId;
        /// <summary>
        /// Partial method declarations: when no other part of the class implements them, the
        /// compiler drops these declarations and every call to them.
        /// </summary>
        partial void OnResourceMetaDataIdChanging(int value);
        partial void OnResourceMetaDataIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public string MetadataName
        {
            get
            {
                return _MetadataName;
            }
            set
            {
                // No equality guard here: writing the same name again still raises both
                // notifications and marks MetadataName modified.
                OnMetadataNameChanging(value);
                ReportPropertyChanging("MetadataName");
                // The false argument makes SetValidValue reject null with an exception, matching
                // IsNullable=false on the attribute.
                _MetadataName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("MetadataName");
                OnMetadataNameChanged();
            }
        }
        private string _MetadataName;
        partial void OnMetadataNameChanging(string value);
        partial void OnMetadataNameChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMember()]
        public string MetadataValue
        {
            get
            {
                return _MetadataValue;
            }
            set
            {
                OnMetadataValueChanging(value);
                ReportPropertyChanging("MetadataValue");
                // The true argument lets null through, so MetadataValue can be cleared to a
                // database null; the factory leaves it null.
                _MetadataValue = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("MetadataValue");
                OnMetadataValueChanged();
            }
        }
        private string _MetadataValue;
        partial void OnMetadataValueChanging(string value);
        partial void OnMetadataValueChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMember()]
        public long AgentResourceId
        {
            get
            {
                return _AgentResourceId;
            }
            set
            {
                // AgentResourceId is a long while the key ResourceMetaDataId is an int, so the two
                // ids have different ranges.
                OnAgentResourceIdChanging(value);
                ReportPropertyChanging("AgentResourceId");
                _AgentResourceId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AgentResourceId");
                OnAgentResourceIdChanged();
            }
        }
        private long _AgentResourceId;
        partial void OnAgentResourceIdChanging(long value);
        partial void OnAgentResourceIdChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_AgentResourceMetaData_AgentResource", "AgentResource")]
        public ApplicationServer.Data.AgentResource AgentResource
        {
            get
            {
                // Returns the AgentResource held by the reference for relationship
                // FK_AgentResourceMetaData_AgentResource and role AgentResource, or null when the
                // reference holds none.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.AgentResource>("BackupSolutionModel.FK_AgentResourceMetaData_AgentResource", "AgentResource").Value;
            }
            // Assigning replaces the related AgentResource; assigning null removes the link.
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.AgentResource>("BackupSolutionModel.FK_AgentResourceMetaData_AgentResource", "AgentResource").Value = value;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<ApplicationServer.Data.AgentResource> AgentResourceReference
        {
            get
            {
                // Hands back the EntityReference itself rather than its target, giving access to
                // members such as Load and IsLoaded.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ApplicationServer.Data.AgentResource>("BackupSolutionModel.FK_AgentResourceMetaData_AgentResource", "AgentResource");
            }
            set
            {
                // A null assignment is silently ignored and leaves the current reference in place;
                // only a non-null reference is installed through InitializeRelatedReference.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ApplicationServer.Data.AgentResource>("BackupSolutionModel.FK_AgentResourceMetaData_AgentResource", "AgentResource", value);
                }
            }
        }

        #endregion
    }
}
