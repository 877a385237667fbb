/*
 * Models a user account as an Entity Framework entity. It has five scalar properties stored in
 * private fields and seven navigation collections owned by the RelationshipManager, which link the
 * user to agents, agent pools, command agents, jobs, tapes, tape pools and role link rows. Scalar
 * setters report to the change tracker around each write and call partial hooks that other parts
 * of the class may implement. Collections are looked up by association name and end role, so this
 * class stores none of them itself. XML and SOAP serialization skip the collections, while
 * data-contract serialization keeps them and preserves references for the cycles they form, such
 * as User to User_Role and back to User.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;
namespace ApplicationServer.Data
{
    [EdmEntityType(NamespaceName="BackupSolutionModel", Name="User")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class User : EntityObject
    {
        /// <summary>
        /// Sets only the non-nullable scalars. UserPassword stays null and every navigation
        /// collection starts empty.
        /// </summary>
        public static User CreateUser(long userId, string userName, bool active, int userPrioritySetLimit)
        {
            // Each assignment in the initializer goes through its setter. CreateUser(1, null,
            // true, 0) therefore throws inside UserName before Active is set, and no object is
            // returned.
            return new User() {UserId = userId, UserName = userName, Active = active, UserPrioritySetLimit = userPrioritySetLimit};
        }
        /// <summary>
        /// This is the only property here marked EntityKeyProperty=true.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public long UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                // Equal values are skipped, so re-assigning the key raises no change
                // notifications.
                if (_UserId != value)
                {
                    // The notifications bracket the field write so the context records the value
                    // before the change.
                    OnUserIdChanging(value);
                    // Once the entity is attached and no longer in the Added state, the change
                    // tracker refuses key changes, so a new UserId is normally set before
                    // attaching.
                    ReportPropertyChanging("UserId");
                    _UserId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("UserId");
                    OnUserIdChanged();
                }
            }
        }
        /// <summary>
        /// Direct writes to this field bypass the hooks and the tracker, so the context would not
        /// learn of the new key.
        /// </summary>
        private long _UserId;
        /// <summary>
        /// When no part of the class implements a partial hook, the compiler removes the hook and
        /// every call to it.
        /// </summary>
        partial void OnUserIdChanging(long value);
        partial void OnUserIdChanged();

        /// <summary>
        /// UserName is required in the model; an empty string passes, and only null is rejected.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public string UserName
        {
            get
            {
                return _UserName;
            }
            set
            {
                OnUserNameChanging(value);
                ReportPropertyChanging("UserName");
                // Passing false makes a null UserName throw ConstraintException, matching
                // IsNullable=false.
                _UserName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("UserName");
                OnUserNameChanged();
            }
        }
        private string _UserName;
        partial void OnUserNameChanging(string value);
        partial void OnUserNameChanged();

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string UserPassword
        {
            get
            {
                return _UserPassword;
            }
            set
            {
                OnUserPasswordChanging(value);
                ReportPropertyChanging("UserPassword");
                // Passing true lets the password be null. The string is stored exactly as given.
                _UserPassword = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("UserPassword");
                OnUserPasswordChanged();
            }
        }
        private string _UserPassword;
        partial void OnUserPasswordChanging(string value);
        partial void OnUserPasswordChanged();

        /// <summary>
        /// A new User holds false here until CreateUser or a caller assigns Active.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public bool Active
        {
            get
            {
                return _Active;
            }
            set
            {
                // Non-key setters notify even when the value does not change.
                OnActiveChanging(value);
                ReportPropertyChanging("Active");
                // For a bool, SetValidValue returns the value unchanged.
                _Active = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Active");
                OnActiveChanged();
            }
        }
        private bool _Active;
        partial void OnActiveChanging(bool value);
        partial void OnActiveChanged();

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int UserPrioritySetLimit
        {
            get
            {
                return _UserPrioritySetLimit;
            }
            set
            {
                OnUserPrioritySetLimitChanging(value);
                ReportPropertyChanging("UserPrioritySetLimit");
                // Any int is accepted. This class applies no range check to the limit.
                _UserPrioritySetLimit = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("UserPrioritySetLimit");
                OnUserPrioritySetLimitChanged();
            }
        }
        private int _UserPrioritySetLimit;
        partial void OnUserPrioritySetLimitChanging(int value);
        partial void OnUserPrioritySetLimitChanged();

        /// <summary>
        /// XmlIgnore and SoapIgnore keep this collection out of XML and SOAP output, while
        /// DataMember keeps it in data-contract output. The same three attributes sit on every
        /// collection below.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("BackupSolutionModel", "FK_Agent_User", "Agent")]
        public EntityCollection<Agent> Agent
        {
            get
            {
                // Each collection is looked up by association name and end role. These strings
                // must match the model, or the call throws.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Agent>("BackupSolutionModel.FK_Agent_User", "Agent");
            }
            set
            {
                // A null assignment is ignored, so the collection cannot be cleared this way.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Agent>("BackupSolutionModel.FK_Agent_User", "Agent", value);
                }
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("BackupSolutionModel", "FK_AgentPool_User", "AgentPool")]
        public EntityCollection<AgentPool> AgentPool
        {
            get
            {
                // Returns the collection object that the relationship manager keeps for
                // FK_AgentPool_User; adding a pool to it relates that pool to this user.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<AgentPool>("BackupSolutionModel.FK_AgentPool_User", "AgentPool");
            }
            set
            {
                // InitializeRelatedCollection hands a collection built outside the relationship
                // manager, such as a deserialized one, to this entity for this association.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<AgentPool>("BackupSolutionModel.FK_AgentPool_User", "AgentPool", value);
                }
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("BackupSolutionModel", "FK_CommandAgent_User", "CommandAgent")]
        public EntityCollection<CommandAgent> CommandAgent
        {
            get
            {
                // Removing an item from this collection removes its relationship to this user, not
                // the command agent entity itself.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<CommandAgent>("BackupSolutionModel.FK_CommandAgent_User", "CommandAgent");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<CommandAgent>("BackupSolutionModel.FK_CommandAgent_User", "CommandAgent", value);
                }
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("BackupSolutionModel", "FK_Job_User", "Job")]
        public EntityCollection<Job> Job
        {
            get
            {
                // This is the Job end of FK_Job_User, whose other end is this User.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Job>("BackupSolutionModel.FK_Job_User", "Job");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Job>("BackupSolutionModel.FK_Job_User", "Job", value);
                }
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("BackupSolutionModel", "FK_Tape_User", "Tape")]
        public EntityCollection<Tape> Tape
        {
            get
            {
                // This link relates tapes to this user through FK_Tape_User and is separate from
                // the Tape_TapePool rows that place tapes in pools.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Tape>("BackupSolutionModel.FK_Tape_User", "Tape");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Tape>("BackupSolutionModel.FK_Tape_User", "Tape", value);
                }
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("BackupSolutionModel", "FK_TapePool_User", "TapePool")]
        public EntityCollection<TapePool> TapePool
        {
            get
            {
                // This is the other end of FK_TapePool_User, the same association that
                // TapePool.User uses. Adding a pool here and setting TapePool.User change the same
                // relationship.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<TapePool>("BackupSolutionModel.FK_TapePool_User", "TapePool");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<TapePool>("BackupSolutionModel.FK_TapePool_User", "TapePool", value);
                }
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("BackupSolutionModel", "FK_User_Role_User", "User_Role")]
        public EntityCollection<User_Role> User_Role
        {
            get
            {
                // A user reaches roles only through these link rows and then their Role reference.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<User_Role>("BackupSolutionModel.FK_User_Role_User", "User_Role");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<User_Role>("BackupSolutionModel.FK_User_Role_User", "User_Role", value);
                }
            }
        }
    }
}
