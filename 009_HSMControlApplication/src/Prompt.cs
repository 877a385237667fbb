/*
 * Defines the tracked entity for the BackupSolutionModel entity type Prompt. It carries a required
 * message, an optional Boolean answer, an optional path, and an AgentIsWaiting flag, and it is
 * tied to one RunningJobRequest. Scalar setters report changes to Entity Framework in the same
 * order each time. The key setter differs in that it skips the whole sequence when the value does
 * not change. The RunningJobRequest navigation property and its reference property are both served
 * by the RelationshipManager under FK_Prompt_RunningJobRequest.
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
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Prompt")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Prompt : EntityObject
    {
        /// <summary>
        /// Create a new Prompt object.
        /// </summary>
        /// <param name="promptId">Initial value of the PromptId property.</param>
        /// <param name="promptMessage">Initial value of the PromptMessage property.</param>
        /// <param name="runningJobRequestId">Initial value of the RunningJobRequestId property.</param>
        /// <param name="agentIsWaiting">Initial value of the AgentIsWaiting property.</param>
        public static Prompt CreatePrompt(global::System.Int64 promptId, global::System.String promptMessage, global::System.Int64 runningJobRequestId, global::System.Boolean agentIsWaiting)
        {
            // The factory fills the four non-nullable members through their setters, and
            // PromptAnswer and PromptPath stay null. A null promptMessage fails in the
            // PromptMessage setter, because that setter declares the string non-nullable. A
            // promptId of 0 matches the field's default, so the key setter raises no notification.
            Prompt prompt = new Prompt();
            prompt.PromptId = promptId;
            prompt.PromptMessage = promptMessage;
            prompt.RunningJobRequestId = runningJobRequestId;
            prompt.AgentIsWaiting = agentIsWaiting;
            return prompt;
        }
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 PromptId
        {
            get
            {
                return _PromptId;
            }
            set
            {
                // Only this key property compares before writing. Reassigning the current PromptId
                // is a no-op with no hooks and no reports.
                if (_PromptId != value)
                {
                    OnPromptIdChanging(value);
                    ReportPropertyChanging("PromptId");
                    _PromptId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PromptId");
                    OnPromptIdChanged();
                }
            }
        }
        private global::System.Int64 _PromptId;
        partial void OnPromptIdChanging(global::System.Int64 value);
        partial void OnPromptIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String PromptMessage
        {
            get
            {
                return _PromptMessage;
            }
            set
            {
                OnPromptMessageChanging(value);
                ReportPropertyChanging("PromptMessage");
                // The false argument makes SetValidValue reject null with a ConstraintException.
                // By then ReportPropertyChanging has already run, but the field keeps its old
                // value.
                _PromptMessage = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("PromptMessage");
                OnPromptMessageChanged();
            }
        }
        private global::System.String _PromptMessage;
        partial void OnPromptMessageChanging(global::System.String value);
        partial void OnPromptMessageChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Boolean> PromptAnswer
        {
            get
            {
                return _PromptAnswer;
            }
            set
            {
                // This is a nullable Boolean with three states: null, true and false.
                // SetValidValue stores each one as is.
                OnPromptAnswerChanging(value);
                ReportPropertyChanging("PromptAnswer");
                _PromptAnswer = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("PromptAnswer");
                OnPromptAnswerChanged();
            }
        }
        private Nullable<global::System.Boolean> _PromptAnswer;
        partial void OnPromptAnswerChanging(Nullable<global::System.Boolean> value);
        partial void OnPromptAnswerChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 RunningJobRequestId
        {
            get
            {
                return _RunningJobRequestId;
            }
            set
            {
                // This is a required Int64 with no equality guard, so every assignment reports a
                // change, even when the value is the same.
                OnRunningJobRequestIdChanging(value);
                ReportPropertyChanging("RunningJobRequestId");
                _RunningJobRequestId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("RunningJobRequestId");
                OnRunningJobRequestIdChanged();
            }
        }
        private global::System.Int64 _RunningJobRequestId;
        partial void OnRunningJobRequestIdChanging(global::System.Int64 value);
        partial void OnRunningJobRequestIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String PromptPath
        {
            get
            {
                return _PromptPath;
            }
            set
            {
                OnPromptPathChanging(value);
                ReportPropertyChanging("PromptPath");
                // The true argument allows null, so PromptPath may be cleared by assigning null.
                _PromptPath = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("PromptPath");
                OnPromptPathChanged();
            }
        }
        private global::System.String _PromptPath;
        partial void OnPromptPathChanging(global::System.String value);
        partial void OnPromptPathChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean AgentIsWaiting
        {
            get
            {
                return _AgentIsWaiting;
            }
            set
            {
                // This is a plain Boolean, and false is its default. Like the other non-key
                // scalars, it reports a change on every assignment.
                OnAgentIsWaitingChanging(value);
                ReportPropertyChanging("AgentIsWaiting");
                _AgentIsWaiting = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AgentIsWaiting");
                OnAgentIsWaitingChanged();
            }
        }
        private global::System.Boolean _AgentIsWaiting;
        partial void OnAgentIsWaitingChanging(global::System.Boolean value);
        partial void OnAgentIsWaitingChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Prompt_RunningJobRequest", "RunningJobRequest")]
        public RunningJobRequest RunningJobRequest
        {
            get
            {
                // This returns the related RunningJobRequest, or null when none is attached or
                // loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_Prompt_RunningJobRequest", "RunningJobRequest").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_Prompt_RunningJobRequest", "RunningJobRequest").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<RunningJobRequest> RunningJobRequestReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_Prompt_RunningJobRequest", "RunningJobRequest");
            }
            set
            {
                // Assigning a null EntityReference does nothing. Only a non-null reference is
                // passed to InitializeRelatedReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<RunningJobRequest>("BackupSolutionModel.FK_Prompt_RunningJobRequest", "RunningJobRequest", value);
                }
            }
        }

        #endregion

    }

}
