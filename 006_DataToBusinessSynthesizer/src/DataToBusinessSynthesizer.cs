/*
 * Routes data-layer change events to business-object callbacks in a configured order. A broker
 * passed to registerNewDataChangesBroker has its eight events wired to private handlers here:
 * adding, changing, deleting and materializing, each in a before and an after form. Business
 * objects separately register delegates for an event kind, an entity type and a business-object
 * name, and each registration goes into one of eight matching lists. When an event fires, its
 * handler reads that entity type's business-object names from the matching section of the
 * invoking-orders config and calls the registered delegates in that order. Wiring a broker and
 * registering delegates can happen in either order, because the lists and config are read only
 * when an event fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace DataToBusinessSynthesizer
{
    public class DataToBusinessSynthesizer
    {
        /// <summary>
        /// Each entry pairs a delegate with the entity type and business-object name it was
        /// registered for. Entries are only ever appended and never removed, so a registration
        /// lasts for the life of this instance.
        /// </summary>
        List<RegisteredHandler> addingInvokationList,deletingInvokationList, changingInvokationList,materializingInvokationList;
        /// <summary>
        /// These are the after-event counterparts of the lists above. The registerDelegatorFor...ed
        /// methods fill them, and the matching DataObject_entity...ed handlers read them.
        /// </summary>
        List<RegisteredHandler> addedInvokationList,deletedInvokationList, changedInvokationList,materializedInvokationList;

        /// <summary>
        /// For each event kind, this gives the business objects to call for an entity type and the
        /// order to call them in. Nothing here modifies it.
        /// </summary>
        DataToBusinessSynthesizerInvokingOrders config;
        /// <summary>
        /// All eight lists start empty. An event that fires before any registration therefore
        /// invokes nothing after its config lookup.
        /// </summary>
        public DataToBusinessSynthesizer (DataToBusinessSynthesizerInvokingOrders Config)
        {
            addingInvokationList = new List<RegisteredHandler> ();
            deletingInvokationList = new List<RegisteredHandler> ();
            changingInvokationList = new List<RegisteredHandler> ();
            materializingInvokationList = new List<RegisteredHandler> ();
            addedInvokationList = new List<RegisteredHandler> ();
            deletedInvokationList = new List<RegisteredHandler> ();
            changedInvokationList = new List<RegisteredHandler> ();
            materializedInvokationList = new List<RegisteredHandler> ();

            config = Config;
        }

        /// <summary>
        /// Several brokers can be registered, and they all feed the same lists and config.
        /// Registering the same broker twice subscribes each handler twice, so every event from it
        /// is dispatched twice.
        /// </summary>
        public void registerNewDataChangesBroker (DataChangesBrokerInterface DataObject)
        {
            DataObject.entityAdding += DataObject_entityAdding;
            DataObject.entityChanging += DataObject_entityChanging;
            DataObject.entityDeleting += DataObject_entityDeleting;
            DataObject.entityMaterializing += DataObject_entityMaterializing;
            DataObject.entityAdded += DataObject_entityAdded;
            DataObject.entityChanged += DataObject_entityChanged;
            DataObject.entityDeleted += DataObject_entityDeleted;
            DataObject.entityMaterialized += DataObject_entityMaterialized;
            
        }

        /// <summary>
        /// Handles the materialized event. The other seven handlers follow the same steps, each
        /// using its own config section and list.
        /// </summary>
        private void DataObject_entityMaterialized (object entity, string typeOfValue, string userUniqueIdentifier)
        {
            string entityType = typeOfValue;
            // Single throws InvalidOperationException when config.Materialized has no entry, or
            // more than one, for this entity type. That exception is not caught here, so it
            // reaches the code that raised the event.
            var entityInstance = config.Materialized.Where(o => o.entityName == entityType).Single();
            var interestedObjects = entityInstance.BusinessObjectName;
            // The loop follows the config's order, and this fixes the call order across business
            // objects. For example, with names [Order, Invoice], every Order delegate runs before
            // any Invoice delegate.
            foreach (var item in interestedObjects) {
                RegisteredHandler method = null;
                try {
                    // Single throws on zero matches and on several, and the catch turns both into
                    // a skip. A business object listed in config but never registered is silently
                    // not called, and so is one registered twice for this entity type.
                    method = materializedInvokationList.Where(o => o.invocatedObjectType == item.name && o.entityType == entityType).Single();

                } catch (Exception) {
                    continue;
                }
                // A registered delegate may be multicast. Each of its targets is invoked in turn,
                // so an exception from one target stops the remaining targets and the remaining
                // business objects.
                foreach (var handler in method.d.GetInvocationList()) {
                    try {
                        // d is stored as the base Delegate type, so it has to be called through
                        // DynamicInvoke. DynamicInvoke wraps any exception thrown inside the
                        // target in a TargetInvocationException.
                        handler.DynamicInvoke(entity, entityType, userUniqueIdentifier);
                    } catch (Exception exp) {   
                        // Rethrowing the inner exception gives the event raiser the handler's own
                        // exception type instead of the reflection wrapper.
                        throw exp.InnerException;
                    }
                }
                
            }
        }
        /// <summary>
        /// Handles the deleted event with the same steps as the materialized handler, using
        /// config.Deleted and deletedInvokationList.
        /// </summary>
        private void DataObject_entityDeleted (object Value, string typeOfValue, string userUniqueIdentifier)
        {
            string entityType = typeOfValue;
            var entityInstance = config.Deleted.Where (o => o.entityName == entityType).Single ();
            var interestedObjects = entityInstance.BusinessObjectName;
            foreach (var item in interestedObjects) {
                RegisteredHandler method = null;
                try {
                    method = deletedInvokationList.Where (o => o.invocatedObjectType == item.name && o.entityType == entityType).Single ();

                } catch (Exception) {
                    continue;
                }
                foreach (var handler in method.d.GetInvocationList()) {
                    try {
                        handler.DynamicInvoke (Value, entityType, userUniqueIdentifier);
                    } catch (Exception exp) {
                        throw exp.InnerException;
                    }
                }

            }
        }
        /// <summary>
        /// Handles the changed event. It passes both the old and the current value, so delegates
        /// registered for it receive four arguments instead of three.
        /// </summary>
        private void DataObject_entityChanged (object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {
            string entityType = typeOfValue;
            var entityInstance = config.Changed.Where(o => o.entityName == entityType).Single();
            var interestedObjects = entityInstance.BusinessObjectName;
            foreach (var item in interestedObjects) {
                RegisteredHandler method = null;
                try {
                    method = changedInvokationList.Where(o => o.invocatedObjectType == item.name && o.entityType == entityType).Single();
                }
                catch (Exception) {
                    continue;
                }
                foreach (var handler in method.d.GetInvocationList()) {
                    try {
                        // The arguments go in the order old value, current value, entity type,
                        // user identifier, the same order the broker event supplies them.
                        handler.DynamicInvoke(oldValue, currentValue, entityType, userUniqueIdentifier);
                    }
                    catch (Exception exp) {
                        throw exp.InnerException;
                    }
                }

            }
        }
        /// <summary>
        /// Handles the added event by reading config.Added and addedInvokationList. It forwards the
        /// value unchanged, together with the entity type and the user identifier.
        /// </summary>
        private void DataObject_entityAdded (object Value, string typeOfValue, string userUniqueIdentifier)
        {
            string entityType = typeOfValue;
            var entityInstance = config.Added.Where (o => o.entityName == entityType).Single ();
            var interestedObjects = entityInstance.BusinessObjectName;
            foreach (var item in interestedObjects) {
                RegisteredHandler method = null;
                try {
                    method = addedInvokationList.Where (o => o.invocatedObjectType == item.name && o.entityType == entityType).Single ();

                } catch (Exception) {
                    continue;
                }
                foreach (var handler in method.d.GetInvocationList()) {
                    try {
                        handler.DynamicInvoke (Value, entityType, userUniqueIdentifier);
                    } catch (Exception exp) {
                        throw exp.InnerException;
                    }
                }

            }
        }
        /// <summary>
        /// This is the before-event counterpart of the materialized handler. Both kinds register
        /// DataToBusinessMaterializeDelegate but are kept in separate lists, so a delegate
        /// registered for one never fires on the other.
        /// </summary>
        private void DataObject_entityMaterializing (object entity, string typeOfValue, string userUniqueIdentifier)
        {
            string entityType = typeOfValue;
            var entityInstance = config.Materializing.Where(o => o.entityName == entityType).Single();
            var interestedObjects = entityInstance.BusinessObjectName;
            foreach (var item in interestedObjects) {
                RegisteredHandler method = null;
                try {
                    method = materializingInvokationList.Where(o => o.invocatedObjectType == item.name && o.entityType == entityType).Single();

                } catch (Exception) {
                    continue;
                }
                foreach (var handler in method.d.GetInvocationList()) {
                    try {
                        handler.DynamicInvoke(entity, entityType, userUniqueIdentifier);
                    } catch (Exception exp) {   
                        throw exp.InnerException;
                    }
                }
                
            }
        }
        /// <summary>
        /// Handles the deleting event. It uses config.Deleting and deletingInvokationList with the
        /// same lookup, skip and rethrow rules as the other handlers.
        /// </summary>
        private void DataObject_entityDeleting (object Value, string typeOfValue, string userUniqueIdentifier)
        {
            string entityType = typeOfValue;
            var entityInstance = config.Deleting.Where (o => o.entityName == entityType).Single ();
            var interestedObjects = entityInstance.BusinessObjectName;
            foreach (var item in interestedObjects) {
                RegisteredHandler method = null;
                try {
                    method = deletingInvokationList.Where (o => o.invocatedObjectType == item.name && o.entityType == entityType).Single ();

                } catch (Exception) {
                    continue;
                }
                foreach (var handler in method.d.GetInvocationList()) {
                    try {
                        handler.DynamicInvoke (Value, entityType, userUniqueIdentifier);
                    } catch (Exception exp) {
                        throw exp.InnerException;
                    }
                }

            }
        }
        /// <summary>
        /// Handles the changing event. Like the changed handler, it forwards the old and the
        /// current value first.
        /// </summary>
        private void DataObject_entityChanging (object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {
            string entityType = typeOfValue;
            var entityInstance = config.Changing.Where(o => o.entityName == entityType).Single();
            var interestedObjects = entityInstance.BusinessObjectName;
            foreach (var item in interestedObjects) {
                RegisteredHandler method = null;
                try {
                    method = changingInvokationList.Where(o => o.invocatedObjectType == item.name && o.entityType == entityType).Single();
                }
                catch (Exception) {
                    continue;
                }
                foreach (var handler in method.d.GetInvocationList()) {
                    try {
                        handler.DynamicInvoke(oldValue, currentValue, entityType, userUniqueIdentifier);
                    }
                    catch (Exception exp) {
                        throw exp.InnerException;
                    }
                }

            }
        }
        /// <summary>
        /// Handles the adding event. It uses config.Adding and addingInvokationList.
        /// </summary>
        private void DataObject_entityAdding (object Value, string typeOfValue, string userUniqueIdentifier)
        {
            string entityType = typeOfValue;
            var entityInstance = config.Adding.Where (o => o.entityName == entityType).Single ();
            var interestedObjects = entityInstance.BusinessObjectName;
            foreach (var item in interestedObjects) {
                RegisteredHandler method = null;
                try {
                    method = addingInvokationList.Where (o => o.invocatedObjectType == item.name && o.entityType == entityType).Single ();

                } catch (Exception) {
                    continue;
                }
                foreach (var handler in method.d.GetInvocationList()) {
                    try {
                        handler.DynamicInvoke (Value, entityType, userUniqueIdentifier);
                    } catch (Exception exp) {
                        throw exp.InnerException;
                    }
                }

            }
        }
        /// <summary>
        /// Appends without checking for an existing entry. A second registration with the same
        /// entityType and invocatedObjectType makes the dispatch lookup find two matches, so that
        /// business object is then skipped for materializing events on that entity type.
        /// </summary>
        public void registerDelegatorForMaterializingOnEntity (string entityType, DataToBusinessMaterializeDelegate invokeOnMaterializingOfEntity, string invocatedObjectType)
        {
            RegisteredHandler invoker = new RegisteredHandler ();
            invoker.d = invokeOnMaterializingOfEntity;
            invoker.entityType = entityType;
            // This value must equal a name listed for the entity type in config.Materializing, or
            // the delegate is never reached.
            invoker.invocatedObjectType = invocatedObjectType;
            materializingInvokationList.Add (invoker);
        }
        /// <summary>
        /// Stores the delegate for adding events. invocatedObjectType has to appear in
        /// config.Adding for the entity type before the delegate is called.
        /// </summary>
        public void registerDelegatorForAddingOnEntity (string entityType,DataToBusinessAddDelegate invokeOnAddingOfEntity,string invocatedObjectType)
        {
            var invoker = new RegisteredHandler ();
            invoker.d = invokeOnAddingOfEntity;
            invoker.entityType = entityType;
            invoker.invocatedObjectType = invocatedObjectType;
            addingInvokationList.Add (invoker);
        }
        /// <summary>
        /// Stores the delegate for changing events. The delegate is later invoked with old value,
        /// current value, entity type and user identifier.
        /// </summary>
        public void registerDelegatorForChangingOnEntity (string entityType, DataToBusinessChangeDelegate invokeOnChangingOfEntity, string invocatedObjectType)
        {
            var invoker = new RegisteredHandler ();
            invoker.d = invokeOnChangingOfEntity;
            invoker.entityType = entityType;
            invoker.invocatedObjectType = invocatedObjectType;
            changingInvokationList.Add (invoker);
        }
        /// <summary>
        /// Stores the delegate for deleting events. The lookup in DataObject_entityDeleting matches
        /// it by entityType and invocatedObjectType.
        /// </summary>
        public void registerDelegatorForDeletingOnEntity (string entityType, DataToBusinessDeleteDelegate invokeOnDeleteingOfEntity, string invocatedObjectType)
        {
            var invoker = new RegisteredHandler ();
            invoker.d = invokeOnDeleteingOfEntity;
            invoker.entityType = entityType;
            invoker.invocatedObjectType = invocatedObjectType;
            deletingInvokationList.Add (invoker);
        }

        /// <summary>
        /// Uses the same delegate type as the materializing registration but fills
        /// materializedInvokationList. It is therefore only consulted after materialization.
        /// </summary>
        public void registerDelegatorForMaterializedOnEntity (string entityType, DataToBusinessMaterializeDelegate invokeOnMaterializedOfEntity, string invocatedObjectType)
        {
            var invoker = new RegisteredHandler ();
            invoker.d = invokeOnMaterializedOfEntity;
            invoker.entityType = entityType;
            invoker.invocatedObjectType = invocatedObjectType;
            materializedInvokationList.Add (invoker);
        }
        /// <summary>
        /// Stores the delegate for added events. Its position among business objects comes from
        /// config.Added, not from the order of registration.
        /// </summary>
        public void registerDelegatorForAddedOnEntity (string entityType, DataToBusinessAddDelegate invokeOnAddedOfEntity, string invocatedObjectType)
        {
            var invoker = new RegisteredHandler ();
            invoker.d = invokeOnAddedOfEntity;
            invoker.entityType = entityType;
            invoker.invocatedObjectType = invocatedObjectType;
            addedInvokationList.Add (invoker);
        }
        /// <summary>
        /// Stores the delegate for changed events, which receive both the old and the current
        /// value.
        /// </summary>
        public void registerDelegatorForChangedOnEntity (string entityType, DataToBusinessChangeDelegate invokeOnChangedOfEntity, string invocatedObjectType)
        {
            var invoker = new RegisteredHandler ();
            invoker.d = invokeOnChangedOfEntity;
            invoker.entityType = entityType;
            invoker.invocatedObjectType = invocatedObjectType;
            changedInvokationList.Add (invoker);
        }
        /// <summary>
        /// Stores the delegate for deleted events. Registering twice for the same pair disables
        /// that pair, as with the other registration methods.
        /// </summary>
        public void registerDelegatorForDeletedOnEntity (string entityType, DataToBusinessDeleteDelegate invokeOnDeletedOfEntity, string invocatedObjectType)
        {
            var invoker = new RegisteredHandler ();
            invoker.d = invokeOnDeletedOfEntity;
            invoker.entityType = entityType;
            invoker.invocatedObjectType = invocatedObjectType;
            deletedInvokationList.Add (invoker);
        }


        /// <summary>
        /// Holds one registration: the delegate plus the two keys that the dispatch handlers match
        /// on.
        /// </summary>
        class RegisteredHandler
        {
            /// <summary>
            /// Typed as the base Delegate so that one entry type can hold any of the four delegate
            /// kinds. This is why the handlers call it through DynamicInvoke.
            /// </summary>
            public Delegate d { set; get; }
            /// <summary>
            /// Compared with the event's typeOfValue string by ordinal string equality, so a
            /// difference in case means no match.
            /// </summary>
            public string entityType { set; get; }
            /// <summary>
            /// Compared with the name of a business object listed in the config for this entity
            /// type.
            /// </summary>
            public string invocatedObjectType { set; get; }
            
        }
    }

    
}
