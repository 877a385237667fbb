/*
 * Extends the Entity Framework ObjectContext so that each save reports its entity changes to
 * subscribers in two phases. When the base context raises SavingChanges, the handler walks the
 * state manager's modified, added and deleted entries, raises entityChanging, entityAdding or
 * entityDeleting for each one, and queues a record in the mee, aee or dee list. The SaveChanges
 * override then runs the base save. Unless DontSendNotify is set, it drains those lists through
 * MeeConsumer, AeeConsumer and DeeConsumer, which raise the matching past-tense events, and then
 * clears them. With DontSendNotify set, records pile up across saves until SendNotifyNow drains
 * them; user identity comes from an optional provider, and an empty string is passed when there is
 * none.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Linq;

namespace DataToBusinessSynthesizer
{
    /// <summary>
    /// Shared by entityChanging and entityChanged: oldValue is a detached copy built from the
    /// original values, currentValue is the tracked entity, and typeOfValue receives the entity set
    /// name when this class raises it.
    /// </summary>
    public delegate void DataToBusinessChangeDelegate(object oldValue, object currentValue, String typeOfValue, String userUniqueIdentifier);

    /// <summary>
    /// Shared by entityAdding and entityAdded; Value is the tracked entity instance being inserted.
    /// </summary>
    public delegate void DataToBusinessAddDelegate(object Value, String typeOfValue, String userUniqueIdentifier);

    /// <summary>
    /// Shared by entityDeleting and entityDeleted.
    /// </summary>
    public delegate void DataToBusinessDeleteDelegate(object Value, String typeOfValue, String userUniqueIdentifier);

    public delegate void DataToBusinessMaterializeDelegate(object entity, string typeOfValue, string userUniqueIdentifier);

    /// <summary>
    /// Supplies the userUniqueIdentifier argument; it is called anew for every event raised and
    /// every record queued, so its result is never cached.
    /// </summary>
    public interface IUserIdentityProvider
    {
        string GetUserIdentity();
    }

    /// <summary>
    /// Pairs each kind of change with a present-tense event and a past-tense event;
    /// ObjectContextAware raises the change, add and delete pairs during the base save's
    /// SavingChanges and after the base save returns.
    /// </summary>
    public interface DataChangesBrokerInterface
    {
        event DataToBusinessChangeDelegate entityChanging;
        event DataToBusinessAddDelegate entityAdding;
        event DataToBusinessDeleteDelegate entityDeleting;
        event DataToBusinessMaterializeDelegate entityMaterializing;
        event DataToBusinessChangeDelegate entityChanged;
        event DataToBusinessAddDelegate entityAdded;
        event DataToBusinessDeleteDelegate entityDeleted;
        event DataToBusinessMaterializeDelegate entityMaterialized;
    }

    /// <summary>
    /// Every constructor wires SavingChanges to the queuing handler; without that wiring the lists
    /// stay empty and no event fires for a save.
    /// </summary>
    public class ObjectContextAware : System.Data.Entity.Core.Objects.ObjectContext, DataChangesBrokerInterface
    {
        /// <summary>
        /// Null unless the three-argument constructor received one; every use checks it and falls
        /// back to String.Empty.
        /// </summary>
        private readonly IUserIdentityProvider _userIdentityProvider;

        public IUserIdentityProvider UserIdentityProvider => _userIdentityProvider;
        /// <summary>
        /// Handlers of these run inside SavingChanges, before the base save writes anything; an
        /// exception from one propagates out of SaveChanges, and its catch trims the records queued
        /// so far.
        /// </summary>
        public event DataToBusinessChangeDelegate entityChanging;
        public event DataToBusinessAddDelegate entityAdding;
        public event DataToBusinessDeleteDelegate entityDeleting;
        public event DataToBusinessMaterializeDelegate entityMaterializing;

        /// <summary>
        /// Raised only by the consumer methods, so only after a base save returned or when
        /// SendNotifyNow is called.
        /// </summary>
        public event DataToBusinessChangeDelegate entityChanged;
        public event DataToBusinessAddDelegate entityAdded;
        public event DataToBusinessDeleteDelegate entityDeleted;
        public event DataToBusinessMaterializeDelegate entityMaterialized;

        /// <summary>
        /// Record of one modified entity: original is the copy filled from OriginalValues, and
        /// current is a reference to the tracked entity itself, so later edits to that entity show
        /// through current.
        /// </summary>
        public class ModifyEntityEntry
        {
            public ModifyEntityEntry(object original, object current, string typeOfValue,
                string userUniqueIdentifier)
            {
                this.original = original;
                this.current = current;
                this.typeOfValue = typeOfValue;
                this.userUniqueIdentifier = userUniqueIdentifier;
            }

            public object original { get; set; }
            public object current { get; set; }
            public string typeOfValue { get; set; }
            public string userUniqueIdentifier { get; set; }
        }

        /// <summary>
        /// Record of one added entity; current holds the tracked instance that was passed to
        /// entityAdding.
        /// </summary>
        public class AddEntityEntry
        {
            public AddEntityEntry(object current, string typeOfValue, string userUniqueIdentifier)
            {
                this.current = current;
                this.typeOfValue = typeOfValue;
                this.userUniqueIdentifier = userUniqueIdentifier;
            }

            public object current { get; set; }
            public string typeOfValue { get; set; }
            public string userUniqueIdentifier { get; set; }
        }

        /// <summary>
        /// Record of one deleted entity; current holds the object that GetObjectByKey returned for
        /// the entry's key during SavingChanges.
        /// </summary>
        public class DeleteEntityEntry
        {
            public DeleteEntityEntry(object current, string typeOfValue, string userUniqueIdentifier)
            {
                this.current = current;
                this.typeOfValue = typeOfValue;
                this.userUniqueIdentifier = userUniqueIdentifier;
            }

            public object current { get; set; }
            public string typeOfValue { get; set; }
            public string userUniqueIdentifier { get; set; }
        }

        /// <summary>
        /// Pending notifications, appended by the SavingChanges handler and emptied by SaveChanges
        /// or SendNotifyNow; because they are public, callers can also read or alter them between
        /// those calls.
        /// </summary>
        public System.Collections.Generic.List<ModifyEntityEntry> mee = new System.Collections.Generic.List<ModifyEntityEntry>();
        public System.Collections.Generic.List<AddEntityEntry> aee = new System.Collections.Generic.List<AddEntityEntry>();
        public System.Collections.Generic.List<DeleteEntityEntry> dee = new System.Collections.Generic.List<DeleteEntityEntry>();

        /// <summary>
        /// Leaves the identity provider null, so every identity passed is String.Empty. The empty
        /// handlers are subscribed so each event has a target, because the events are later invoked
        /// directly without a null check.
        /// </summary>
        public ObjectContextAware(string connectionString, string defaultContainerName)
            : base(connectionString, defaultContainerName)
        {
            this.SavingChanges += BackupSolutionEntities_SavingChanges;
            this.entityAdding += new DataToBusinessAddDelegate(BackupSolutionEntities_entityAdding);
            this.entityChanging += new DataToBusinessChangeDelegate(BackupSolutionEntities_entityChanging);
            this.entityDeleting += new DataToBusinessDeleteDelegate(BackupSolutionEntities_entityDeleting);
            this.entityMaterializing += new DataToBusinessMaterializeDelegate(BackupSolutionEntities_entityMaterializing);

            this.entityMaterialized += new DataToBusinessMaterializeDelegate(BackupSolutionEntities_entityMaterialized);
            this.entityAdded += new DataToBusinessAddDelegate(BackupSolutionEntities_entityAdded);
            this.entityChanged += new DataToBusinessChangeDelegate(BackupSolutionEntities_entityChanged);
            this.entityDeleted += new DataToBusinessDeleteDelegate(BackupSolutionEntities_entityDeleted);
        }
        /// <summary>
        /// When true, SaveChanges leaves queued records in place, and SendNotifyNow must be called
        /// to raise the past-tense events.
        /// </summary>
        public bool DontSendNotify { get; set; }

        /// <summary>
        /// Only this constructor stores an identity provider; it may itself be null, which behaves
        /// like the other constructors.
        /// </summary>
        public ObjectContextAware(EntityConnection connection, IUserIdentityProvider userIdentityProvider, string defaultContainerName)
            : base(connection, defaultContainerName)
        {
            SavingChanges += BackupSolutionEntities_SavingChanges;
            entityAdding += new DataToBusinessAddDelegate(BackupSolutionEntities_entityAdding);
            entityChanging += new DataToBusinessChangeDelegate(BackupSolutionEntities_entityChanging);
            entityDeleting += new DataToBusinessDeleteDelegate(BackupSolutionEntities_entityDeleting);
            entityMaterializing += new DataToBusinessMaterializeDelegate(BackupSolutionEntities_entityMaterializing);

            entityMaterialized += new DataToBusinessMaterializeDelegate(BackupSolutionEntities_entityMaterialized);
            entityAdded += new DataToBusinessAddDelegate(BackupSolutionEntities_entityAdded);
            entityChanged += new DataToBusinessChangeDelegate(BackupSolutionEntities_entityChanged);
            entityDeleted += new DataToBusinessDeleteDelegate(BackupSolutionEntities_entityDeleted);
            _userIdentityProvider = userIdentityProvider;
        }

        void BackupSolutionEntities_ObjectMaterialized(object sender, ObjectMaterializedEventArgs e)
        {
            entityMaterializing(e.Entity, e.Entity.GetType().Name, "");
            entityMaterialized(e.Entity, e.Entity.GetType().Name, "");
        }

        void BackupSolutionEntities_entityMaterialized(object entity, string typeOfValue, string userUniqueIdentifier)
        {
        }

        void BackupSolutionEntities_entityMaterializing(object entity, string typeOfValue, string userUniqueIdentifier)
        {
        }

        void BackupSolutionEntities_entityDeleting(object Value, String typeOfValue, String userUniqueIdentifier)
        {
        }

        void BackupSolutionEntities_entityChanging(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {
        }

        void BackupSolutionEntities_entityAdding(object Value, string typeOfValue, string userUniqueIdentifier)
        {
        }

        void BackupSolutionEntities_entityDeleted(object Value, string typeOfValue, string userUniqueIdentifier)
        {
        }

        void BackupSolutionEntities_entityChanged(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {
        }

        void BackupSolutionEntities_entityAdded(object Value, string typeOfValue, string userUniqueIdentifier)
        {
        }
        /// <summary>
        /// Subscribes the default add, change and delete handlers but not the materialize ones, so
        /// those two events have no target here until a caller subscribes.
        /// </summary>
        public ObjectContextAware(EntityConnection connection, string defaultContainerName)
            : base(connection, defaultContainerName)
        {
            SavingChanges += BackupSolutionEntities_SavingChanges;
            entityAdding += new DataToBusinessAddDelegate(BackupSolutionEntities_entityAdding);
            entityChanging += new DataToBusinessChangeDelegate(BackupSolutionEntities_entityChanging);
            entityDeleting += new DataToBusinessDeleteDelegate(BackupSolutionEntities_entityDeleting);

            entityAdded += new DataToBusinessAddDelegate(BackupSolutionEntities_entityAdded);
            entityChanged += new DataToBusinessChangeDelegate(BackupSolutionEntities_entityChanged);
            entityDeleted += new DataToBusinessDeleteDelegate(BackupSolutionEntities_entityDeleted);
        }


        /// <summary>
        /// Runs once per base save, before anything is written. The three ToArray calls take
        /// snapshots so that subscriber code running inside the loops works against fixed lists
        /// even if it changes tracked state.
        /// </summary>
        void BackupSolutionEntities_SavingChanges(object sender, EventArgs e)
        {
            var toUpdate =
                ObjectStateManager.GetObjectStateEntries(EntityState.Modified).ToArray();

            var toCreate =
                ObjectStateManager.GetObjectStateEntries(EntityState.Added).ToArray();

            var toDelete =
                ObjectStateManager.GetObjectStateEntries(EntityState.Deleted).ToArray();

            foreach (ObjectStateEntry objectStateEntry in toUpdate)
            {
                // Relationship entries carry no entity object, so only entity entries are reported
                // and queued.
                if (!objectStateEntry.IsRelationship)
                {
                    if (_userIdentityProvider != null)
                    {
                        // The copy is created through the entity type's public parameterless
                        // constructor and filled from OriginalValues, so oldValue shows the values
                        // as loaded or last accepted while current holds the edits. A type without
                        // such a constructor makes GetConstructor return null, and Invoke then
                        // throws.
                        var clone =
                            objectStateEntry.Entity.GetType().GetConstructor(Type.EmptyTypes).Invoke(null);
                        fillEntityFromDbDataRecord(objectStateEntry.OriginalValues, clone);
                        // typeOfValue is the entity set name, not the CLR type name; an instance
                        // of class Customer stored in set Customers arrives as Customers.
                        entityChanging(clone, objectStateEntry.Entity, objectStateEntry.EntitySet.Name, _userIdentityProvider.GetUserIdentity());
                        mee.Add(new ModifyEntityEntry(clone,objectStateEntry.Entity, objectStateEntry.EntitySet.Name, _userIdentityProvider.GetUserIdentity()));
                    }
                    else
                    {
                        var clone =
                            objectStateEntry.Entity.GetType().GetConstructor(Type.EmptyTypes).Invoke(null);
                        fillEntityFromDbDataRecord(objectStateEntry.OriginalValues, clone);
                        entityChanging(clone, objectStateEntry.Entity, objectStateEntry.EntitySet.Name, String.Empty);
                        mee.Add(new ModifyEntityEntry(clone,objectStateEntry.Entity, objectStateEntry.EntitySet.Name, String.Empty));
                    }
                }
            }

            foreach (ObjectStateEntry objectStateEntry in toCreate)
            {
                if (!objectStateEntry.IsRelationship)
                {
                    if (_userIdentityProvider != null)
                    {
                        var clone =
                            objectStateEntry.Entity.GetType().GetConstructor(Type.EmptyTypes).Invoke(null);
                        fillEntityFromDbDataRecord(objectStateEntry.CurrentValues, clone);
                        // entityAdding receives the tracked instance itself, not a copy.
                        entityAdding(objectStateEntry.Entity, objectStateEntry.EntitySet.Name, _userIdentityProvider.GetUserIdentity());
                        aee.Add(new AddEntityEntry(objectStateEntry.Entity, objectStateEntry.EntitySet.Name, _userIdentityProvider.GetUserIdentity()));
                    }
                    else
                    {
                        var clone =
                            objectStateEntry.Entity.GetType().GetConstructor(Type.EmptyTypes).Invoke(null);
                        fillEntityFromDbDataRecord(objectStateEntry.CurrentValues, clone);
                        entityAdding(objectStateEntry.Entity, objectStateEntry.EntitySet.Name, String.Empty);
                        aee.Add(new AddEntityEntry(objectStateEntry.Entity, objectStateEntry.EntitySet.Name, String.Empty));
                    }
                }
            }

            foreach (ObjectStateEntry objectStateEntry in toDelete)
            {
                if (!objectStateEntry.IsRelationship)
                {
                    if (_userIdentityProvider != null)
                    {
                        entityDeleting(objectStateEntry.Entity, objectStateEntry.EntitySet.Name, _userIdentityProvider.GetUserIdentity());
                        // The event receives objectStateEntry.Entity, while the record stores
                        // whatever GetObjectByKey finds for the entry's EntityKey.
                        dee.Add(new DeleteEntityEntry(GetObjectByKey(objectStateEntry.EntityKey), objectStateEntry.EntitySet.Name, _userIdentityProvider.GetUserIdentity()));
                    }
                    else
                    {
                        // Without an identity provider the entity set name is passed here as well,
                        // as in the provider branch.
                        entityDeleting(objectStateEntry.Entity, objectStateEntry.EntitySet.Name, String.Empty);
                        dee.Add(new DeleteEntityEntry(GetObjectByKey(objectStateEntry.EntityKey), objectStateEntry.EntitySet.Name, String.Empty));
                    }
                }
            }
        }

        /// <summary>
        /// Raises entityAdded once per record, in list order. The identity is read from the
        /// provider at dispatch time, and the userUniqueIdentifier stored in the record is not
        /// used.
        /// </summary>
        public void AeeConsumer(System.Collections.Generic.List<AddEntityEntry> addEntityEntries)
        {
            // Here aee is the loop variable, which hides the list field of the same name.
            foreach (AddEntityEntry aee in addEntityEntries)
            {
                if (_userIdentityProvider != null)
                {
                    entityAdded(aee.current, aee.typeOfValue, _userIdentityProvider.GetUserIdentity());
                }
                else
                {
                    entityAdded(aee.current, aee.typeOfValue, String.Empty);
                }
            }
        }

        /// <summary>
        /// Raises entityChanged per record, passing the original copy and the live entity. The
        /// identity is again read at dispatch time, and the loop variable hides the mee field.
        /// </summary>
        public void MeeConsumer(System.Collections.Generic.List<ModifyEntityEntry> modifyEntityEntries)
        {
            foreach (ModifyEntityEntry mee in modifyEntityEntries)
            {
                if (_userIdentityProvider != null)
                {
                    entityChanged(mee.original, mee.current, mee.typeOfValue, _userIdentityProvider.GetUserIdentity());
                }
                else
                {
                    entityChanged(mee.original, mee.current, mee.typeOfValue, String.Empty);
                }
            }
        }

        public override int SaveChanges(SaveOptions options)
        {
            // The base save runs first so the notifications below fire only after the database
            // accepted the changes; if it throws, the entries that its SavingChanges queued are
            // dropped again, as a retry queues them anew.
            int meeCount = mee.Count, aeeCount = aee.Count, deeCount = dee.Count;
            int savechanges;
            try
            {
                savechanges = base.SaveChanges(options);
            }
            catch (Exception)
            {
                // The counts taken before the save bound the trimming. If mee held 2 records and
                // this save queued 3, Count is 5 and RemoveRange(2, 3) leaves the earlier 2, which
                // can exist while DontSendNotify keeps records between saves.
                mee.RemoveRange(meeCount, mee.Count - meeCount);
                aee.RemoveRange(aeeCount, aee.Count - aeeCount);
                dee.RemoveRange(deeCount, dee.Count - deeCount);
                throw;
            }
            // The order is fixed: changed, then added, then deleted. The lists are cleared only
            // after all three consumers ran, so an exception from a subscriber leaves every record
            // queued, including those already reported.
            if (!DontSendNotify)
            {
                MeeConsumer(mee);
                AeeConsumer(aee);
                DeeConsumer(dee);
                mee.Clear();
                aee.Clear();
                dee.Clear();
            }
            return savechanges;
        }

        /// <summary>
        /// Drains the queue in the same order as SaveChanges, whether or not DontSendNotify is set;
        /// with empty lists it raises nothing.
        /// </summary>
        public void SendNotifyNow()
        {
            MeeConsumer(mee);
            AeeConsumer(aee);
            DeeConsumer(dee);
            mee.Clear();
            aee.Clear();
            dee.Clear();
        }

        /// <summary>
        /// Raises entityDeleted per record with the provider's current identity; the loop variable
        /// dee hides the list field.
        /// </summary>
        public void DeeConsumer(System.Collections.Generic.List<DeleteEntityEntry> deleteEntityEntry)
        {
            foreach (DeleteEntityEntry dee in deleteEntityEntry)
            {
                if (_userIdentityProvider != null)
                {
                    entityDeleted(dee.current, dee.typeOfValue, _userIdentityProvider.GetUserIdentity());
                }
                else
                {
                    entityDeleted(dee.current, dee.typeOfValue, String.Empty);
                }
            }
        }

        /// <summary>
        /// Copies each field of a record into the property with the same name by reflection. Every
        /// field name must match a public settable property on the target type; otherwise
        /// GetProperty returns null and the SetValue call throws.
        /// </summary>
        private void fillEntityFromDbDataRecord(DbDataRecord ddr, object entity)
        {
            for (int i = 0; i < ddr.FieldCount; i++)
            {
                var property = entity.GetType().GetProperty(ddr.GetName(i));
                var value = ddr.GetValue(i);
                // A nested record holds a complex-type value. A new instance of the property's
                // type is built with its parameterless constructor and filled recursively before
                // it is assigned.
                if (value is DbDataRecord)
                {
                    var complex = property.PropertyType.GetConstructor(Type.EmptyTypes).Invoke(null);
                    fillEntityFromDbDataRecord((DbDataRecord)value, complex);
                    value = complex;
                }
                // DBNull becomes null. Fields Id=5, Name=DBNull and a nested Address record give
                // Id 5, Name null and a newly built, filled Address.
                property.SetValue(entity, value.GetType() == typeof(DBNull)?null:value, null);
            }
        }
    }
}
