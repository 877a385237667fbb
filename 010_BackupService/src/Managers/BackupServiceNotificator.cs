/*
 * Relays entity changes to connected clients as callback notifications. Changes arrive through
 * delegates registered with the data-to-business synthesizer for a fixed list of entity set names,
 * or through the events of any broker passed to registerOneTimeBroker. Both paths reduce the
 * changed entity to its key member pairs with an Entity Framework ObjectContext and put the result
 * into the pending dictionary of every session. OnClientConnected keeps one NotificatorSession per
 * user name, and each session has its own thread that drains that dictionary, checks authorization
 * and calls the client's onEntityAdded, onEntityDeleted or onEntityChanged. sessionManagementList
 * is shared by the change handlers, OnClientConnected and session error handling, and is locked
 * whenever it is read for fan-out or changed.
 */
using DataService;
using DataToBusinessSynthesizer;
using DataServiceInterface;
using QueryManagerCacheAndNotification;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Linq;
using System.Threading;
using System.Collections.Concurrent;

namespace BackupService.Managers
{
    /// <summary>
    /// The constructor registers with the synthesizer at once, so changes can arrive before any
    /// client connects. Fan-out over an empty session list does nothing, so such changes reach
    /// nobody.
    /// </summary>
    public class BackupServiceNotificator : DataChangesAwareInterface, IDisposable
    {
        /// <summary>
        /// One pending change of one entity, used as a dictionary key. Equality and hashing cover
        /// TypeOfValue, the three flags and the key pairs in Value, but not Obj or
        /// UserUniqueIdentifier. Two pending changes of the same kind to the same entity key are
        /// therefore one entry, even if they came from different users or object instances.
        /// </summary>
        private class AddedDeletedUpdatedEntity : IEquatable<AddedDeletedUpdatedEntity>
        {
            /// <summary>
            /// Compares the key pairs element by element inside Equals, through SequenceEqual.
            /// </summary>
            private static IEqualityComparer<KeyValuePair<string, object>> equal = new KeyValuePairEqualityComparer();
            /// <summary>
            /// The entity instance as received; it is passed to canMaterialize for the
            /// authorization check.
            /// </summary>
            public object Obj { get; set; }
            /// <summary>
            /// Each handler in this class sets exactly one of IsAdd, IsDel and IsUp, so an add and
            /// a delete of the same key stay two separate entries.
            /// </summary>
            public bool IsAdd { get; set; }
            public bool IsDel { get; set; }
            public bool IsUp { get; set; }
            /// <summary>
            /// Key member name/value pairs in the order EntityKeyValues returns them. SequenceEqual
            /// and the hash fold are order-sensitive, so the same pairs in another order would not
            /// match.
            /// </summary>
            public KeyValuePair<string, object>[] Value { get; set; }
            /// <summary>
            /// Entity set name given to CreateEntityKey and forwarded unchanged to the client
            /// callbacks.
            /// </summary>
            public string TypeOfValue { get; set; }
            /// <summary>
            /// Identifier of the user who made the change; a session whose user equals it skips the
            /// notification.
            /// </summary>
            public string UserUniqueIdentifier { get; set; }

            /// <summary>
            /// Null gives false and the same instance gives true; otherwise all five compared parts
            /// must match. Value must be non-null on both sides, since SequenceEqual is called on
            /// it.
            /// </summary>
            public bool Equals(AddedDeletedUpdatedEntity other)
            {
                if (ReferenceEquals(null, other)) return false;
                if (ReferenceEquals(this, other)) return true;

                if (string.Equals(TypeOfValue, other.TypeOfValue) && IsUp.Equals(other.IsUp) &&
                    IsDel.Equals(other.IsDel) && IsAdd.Equals(other.IsAdd) && Value.SequenceEqual(other.Value, equal))
                    return true;
                return false;
            }

            /// <summary>
            /// Rejects other runtime types, subclasses included, before the typed comparison.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != GetType()) return false;

                return Equals((AddedDeletedUpdatedEntity)obj);
            }

            /// <summary>
            /// Folds the parts with multiply-by-397 and XOR, starting from TypeOfValue's hash, or 0
            /// when it is null. Example with a null TypeOfValue and only IsAdd set: 0, then
            /// (0*397)^0 = 0 for IsUp, 0 again for IsDel, then (0*397)^1 = 1 for IsAdd. Each key
            /// pair is then folded in the same way, starting from 1.
            /// </summary>
            public override int GetHashCode()
            {
                int hashCode = TypeOfValue != null ? TypeOfValue.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ IsUp.GetHashCode();
                hashCode = (hashCode * 397) ^ IsDel.GetHashCode();
                hashCode = (hashCode * 397) ^ IsAdd.GetHashCode();
                hashCode = Value.Aggregate(hashCode, (current, o) => (current * 397) ^ o.GetHashCode());
                return hashCode;
            }

            /// <summary>
            /// The static object.Equals handles a null on either side and then calls the virtual
            /// Equals, so == and != agree with Equals.
            /// </summary>
            public static bool operator ==(AddedDeletedUpdatedEntity left, AddedDeletedUpdatedEntity right)
            {
                return Equals(left, right);
            }

            public static bool operator !=(AddedDeletedUpdatedEntity left, AddedDeletedUpdatedEntity right)
            {
                return !Equals(left, right);
            }
        }

        /// <summary>
        /// Per-user delivery channel: a pending-change dictionary filled from other threads, and a
        /// dedicated thread that empties it toward the client callback in Handler.
        /// </summary>
        private class NotificatorSession : IDisposable
        {
            private readonly AuthorizationManager _authorizationManager;
            /// <summary>
            /// Keyed by the change itself so that equal pending changes share one entry. The
            /// notificator's handlers write to it on their own threads, and this session's thread
            /// drains it.
            /// </summary>
            public ConcurrentDictionary<AddedDeletedUpdatedEntity, int> _queue = new ConcurrentDictionary<AddedDeletedUpdatedEntity, int>();
            private Thread _th;
            /// <summary>
            /// Set by Dispose. The loop checks it once per pass, so the thread ends after the
            /// current item or after its one-second sleep.
            /// </summary>
            private bool _disposed = false;

            /// <summary>
            /// The thread starts before user and Handler are assigned. OnClientConnected adds the
            /// session to the list only after setting both, and the dictionary is filled only
            /// through that list, so until then the loop finds nothing and sleeps. The thread is a
            /// foreground thread, the default for new threads, and keeps the process alive until
            /// Dispose ends the loop.
            /// </summary>
            public NotificatorSession(AuthorizationManager authorizationManager)
            {
                _authorizationManager = authorizationManager;
                _th = new Thread(Start);
                _th.Start();
            }

            /// <summary>
            /// Takes one entry per pass while any exist and sleeps one second when none do, so once
            /// the queue has run dry a new change waits up to about a second. ConcurrentDictionary
            /// keeps no insertion order, so First can pick any pending change, and clients may see
            /// changes in a different order than they happened.
            /// </summary>
            private void Start()
            {
                while (!_disposed)
                {
                    if (_queue.Count > 0)
                    {
                        var toInsertOrToDelete = _queue.First();
                        // Removing before sending frees the slot at once. An equal change arriving
                        // while this one is being sent is therefore queued again rather than
                        // merged into it. SpinUntil keeps calling TryRemove until it reports
                        // success.
                        SpinWait.SpinUntil(() => _queue.TryRemove(toInsertOrToDelete.Key, out var _));
                        var toInsert = toInsertOrToDelete.Key;
                        if (toInsert != null)
                        {
                            try
                            {
                                // Skips changes made by this session's own user, then asks the
                                // authorization manager whether this user may see the object. An
                                // exception from this check lands in the outer catch and drops
                                // only this change; the session keeps running.
                                if (user != toInsert.UserUniqueIdentifier &&
                                _authorizationManager.canMaterialize(toInsert.Obj,
                                toInsert.TypeOfValue, user))
                                {
                                    // A failing client call raises Error, whose handler in
                                    // OnClientConnected removes and disposes this session; the
                                    // loop then ends at its next check.
                                    try
                                    {
                                        // The three flags are tested independently; with the
                                        // handlers here only one is set, so exactly one callback
                                        // is made.
                                        if (toInsert.IsAdd)
                                            Handler.onEntityAdded(toInsert.Value, toInsert.TypeOfValue, user);

                                        if (toInsert.IsDel)
                                            Handler.onEntityDeleted(toInsert.Value, toInsert.TypeOfValue, user);

                                        if (toInsert.IsUp)
                                            Handler.onEntityChanged(toInsert.Value, toInsert.TypeOfValue, user);
                                    }
                                    catch (Exception)
                                    {
                                        OnError();
                                    }
                                }

                            }
                            catch (Exception e)
                            {

                            }
                        }
                    }
                    else
                    {

                        // Idle wait; no sleep happens while entries remain.
                        Thread.Sleep(1000);


                    }

                }

            }

            /// <summary>
            /// Address used to build the current Handler; OnClientConnected compares against it to
            /// decide whether to rebuild the callback.
            /// </summary>
            public string ClientAddress { get; set; }
            /// <summary>
            /// User name this session serves; it is unique within sessionManagementList and
            /// compared with each change's originator.
            /// </summary>
            public string user { get; set; }

            /// <summary>
            /// Client callback proxy; OnClientConnected replaces it when the same user connects
            /// from another address.
            /// </summary>
            public BrinoDor.DataServiceNotificatorInterface Handler { get; set; }

            /// <summary>
            /// Raised from the session thread after a failed callback.
            /// </summary>
            public event EventHandler Error;

            protected virtual void OnError()
            {
                Error?.Invoke(this, EventArgs.Empty);
            }

            /// <summary>
            /// Disposes Handler when it is disposable, swallowing any error, then sets _disposed so
            /// the thread exits. It neither clears the pending dictionary nor waits for the thread.
            /// </summary>
            public void Dispose()
            {
                try
                {
                    if (Handler is IDisposable)
                        (Handler as IDisposable).Dispose();

                }
                catch (Exception)
                {
                }
                _disposed = true;
            }
        }

        private DataToBusinessSynthesizer.DataToBusinessSynthesizer dataToBusinessSynthesizer;
        /// <summary>
        /// Lock object and registry of sessions, holding at most one per user name as kept by
        /// OnClientConnected.
        /// </summary>
        private List<NotificatorSession> sessionManagementList = new List<NotificatorSession>();
        /// <summary>
        /// Handed to each new session for its canMaterialize check.
        /// </summary>
        private AuthorizationManager authorizationManager;
        /// <summary>
        /// Client count from the license, read once in the constructor.
        /// </summary>
        int _maxCountOfClients;

        /// <summary>
        /// int.Parse throws when the license value is missing or not a whole number, so the
        /// notificator is not created. Each listed entity set name gets the same three delegates,
        /// tagged with the same string. An entity type missing from this list sends nothing through
        /// the synthesizer path.
        /// </summary>
        public BackupServiceNotificator(DataToBusinessSynthesizer.DataToBusinessSynthesizer dataToBusinessSynthesizer, AuthorizationManager authorizationManager)
        {
            _maxCountOfClients = int.Parse(LicenseManager.Instance.GetValue("Clients"));
            this.authorizationManager = authorizationManager;
            this.dataToBusinessSynthesizer = dataToBusinessSynthesizer;
            //setup Agent entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("Agent", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("Agent", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("Agent", onEntityChanged, "BackupServiceNotificator");
            //setup Agent_AgentPool entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("Agent_AgentPool", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("Agent_AgentPool", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("Agent_AgentPool", onEntityChanged, "BackupServiceNotificator");
            //setup AgentPool entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("AgentPool", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("AgentPool",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("AgentPool", onEntityChanged, "BackupServiceNotificator");
            //setup AgentResource entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("AgentResource", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("AgentResource",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("AgentResource", onEntityChanged, "BackupServiceNotificator");


            //setup CommandAgent entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("CommandAgent", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("CommandAgent",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("CommandAgent", onEntityChanged, "BackupServiceNotificator");
            //setup CommandAgentType entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("CommandAgentType", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("CommandAgentType", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("CommandAgentType", onEntityChanged, "BackupServiceNotificator");
            //setup FailedJobRequest entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("FailedJobRequest", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("FailedJobRequest",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("FailedJobRequest", onEntityChanged, "BackupServiceNotificator");
            //setup FileSystemJob entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("FileSystemJob", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("FileSystemJob", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("FileSystemJob", onEntityChanged, "BackupServiceNotificator");
            //setup Job entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("Job", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("Job",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("Job", onEntityChanged, "BackupServiceNotificator");
            //setup Job_CommandAgent entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("Job_CommandAgent", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("Job_CommandAgent",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("Job_CommandAgent", onEntityChanged, "BackupServiceNotificator");
            //setup ResourceProtocolType entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("ResourceProtocolType", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("ResourceProtocolType",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("ResourceProtocolType", onEntityChanged, "BackupServiceNotificator");
            //setup Role entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("Role", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("Role",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("Role", onEntityChanged, "BackupServiceNotificator");
            //setup Role_ServiceFunction entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("Role_ServiceFunction", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("Role_ServiceFunction", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("Role_ServiceFunction", onEntityChanged, "BackupServiceNotificator");
            //setup RunningJobRequest entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("RunningJobRequest", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("RunningJobRequest",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("RunningJobRequest", onEntityChanged, "BackupServiceNotificator");
            //setup ScheduleUnit entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("ScheduleUnit", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("ScheduleUnit",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("ScheduleUnit", onEntityChanged, "BackupServiceNotificator");
            //setup ScheduleUnitCalender entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("ScheduleUnitCalender", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("ScheduleUnitCalender",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("ScheduleUnitCalender", onEntityChanged, "BackupServiceNotificator");
            //setup ScheduleUnitType entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("ScheduleUnitType", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("ScheduleUnitType", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("ScheduleUnitType", onEntityChanged, "BackupServiceNotificator");
            //setup ServiceAlert entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("ServiceAlert", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("ServiceAlert", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("ServiceAlert", onEntityChanged, "BackupServiceNotificator");
            //setup ServiceAlertType entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("ServiceAlertType", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("ServiceAlertType",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("ServiceAlertType", onEntityChanged, "BackupServiceNotificator");
            //setup ServiceFunction entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("ServiceFunction", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("ServiceFunction",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("ServiceFunction", onEntityChanged, "BackupServiceNotificator");
            //setup SuccessFulJobRequest entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("SuccessFulJobRequest", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("SuccessFulJobRequest",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("SuccessFulJobRequest", onEntityChanged, "BackupServiceNotificator");
            //setup Prompt entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("Prompt", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("Prompt",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("Prompt", onEntityChanged, "BackupServiceNotificator");
            //setup SystemState entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("SystemState", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("SystemState", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("SystemState", onEntityChanged, "BackupServiceNotificator");
            //setup Tape entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("Tape", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("Tape",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("Tape", onEntityChanged, "BackupServiceNotificator");
            //setup Tape_TapePool entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("Tape_TapePool", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("Tape_TapePool",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("Tape_TapePool", onEntityChanged, "BackupServiceNotificator");
            //setup TapeDrive entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("TapeDrive", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("TapeDrive",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("TapeDrive", onEntityChanged, "BackupServiceNotificator");
            //setup TapeFormat entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("TapeFormat", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("TapeFormat", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("TapeFormat", onEntityChanged, "BackupServiceNotificator");
            //setup TapeLib entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("TapeLib", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("TapeLib",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("TapeLib", onEntityChanged, "BackupServiceNotificator");
            //setup TapePool entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("TapePool", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("TapePool",onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("TapePool", onEntityChanged, "BackupServiceNotificator");
            //setup TapeType entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("TapeType", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("TapeType", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("TapeType", onEntityChanged, "BackupServiceNotificator");
            //setup User entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("User", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("User", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("User", onEntityChanged, "BackupServiceNotificator");
            //setup User_Role entity
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("User_Role", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("User_Role", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("User_Role", onEntityChanged, "BackupServiceNotificator");


            // The file system entry sets are registered in the same way as the entities above.
            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("FileSystemEntry", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("FileSystemEntry", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("FileSystemEntry", onEntityChanged, "BackupServiceNotificator");

            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("FileSystemEntryMetaData", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("FileSystemEntryMetaData", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("FileSystemEntryMetaData", onEntityChanged, "BackupServiceNotificator");

            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("FileSystemEntryMetadataValue", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("FileSystemEntryMetadataValue", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("FileSystemEntryMetadataValue", onEntityChanged, "BackupServiceNotificator");


            dataToBusinessSynthesizer.registerDelegatorForAddedOnEntity("FileSystemEntry_FileSystemEntryMetaData", onEntityAdded, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("FileSystemEntry_FileSystemEntryMetaData", onEntityDeleted, "BackupServiceNotificator");
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("FileSystemEntry_FileSystemEntryMetaData", onEntityChanged, "BackupServiceNotificator");
        }

        /// <summary>
        /// Subscribes the same private handlers to a broker's events, so its changes reach sessions
        /// exactly as synthesizer callbacks do. Subscribing one broker twice runs each handler
        /// twice per event; while the first copy is still pending, equality merges the second into
        /// it.
        /// </summary>
        public void registerOneTimeBroker(DataChangesBrokerInterface dataChangesBrokerInterface)
        {
            dataChangesBrokerInterface.entityAdded += dataChangesBrokerInterface_entityAdded;
            dataChangesBrokerInterface.entityChanged += dataChangesBrokerInterface_entityChanged;
            dataChangesBrokerInterface.entityDeleted += dataChangesBrokerInterface_entityDeleted;
        }

        /// <summary>
        /// Needs the same broker instance that was registered. Removing a handler that was never
        /// added has no effect.
        /// </summary>
        public void UnregisterOneTimeBroker(DataChangesBrokerInterface dataChangesBrokerInterface)
        {
            dataChangesBrokerInterface.entityAdded -= dataChangesBrokerInterface_entityAdded;
            dataChangesBrokerInterface.entityChanged -= dataChangesBrokerInterface_entityChanged;
            dataChangesBrokerInterface.entityDeleted -= dataChangesBrokerInterface_entityDeleted;
        }

        /// <summary>
        /// Opens a new Entity Framework context per event only to compute the key of Value within
        /// entity set typeOfValue. For example, an entity whose single key member is named Id with
        /// value 5 becomes Value = [Id: 5]. If the name matches no entity set or the key cannot be
        /// built, the exception is swallowed and no session hears of the change.
        /// </summary>
        private void dataChangesBrokerInterface_entityDeleted(object Value, string typeOfValue, string userUniqueIdentifier)
        {
            // The connection string comes from application settings. The context is disposed when
            // the method leaves, after ToArray has copied the pairs.
            using (var context = new BackupService.Data.BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Properties.Settings.Default.connectionString)))
            {
                try
                {
                    var thiss = new AddedDeletedUpdatedEntity()
                    {
                        IsDel = true,
                        TypeOfValue = typeOfValue,
                        UserUniqueIdentifier = userUniqueIdentifier,
                        Value =
                            ((System.Data.Entity.Core.Objects.ObjectContext) context)
                                .CreateEntityKey(typeOfValue, Value)
                                .EntityKeyValues.Select(
                                    member => new KeyValuePair<string, object>(member.Key, member.Value)).ToArray(),
                        Obj = Value
                    };
                    // Fans the event out to every session's dictionary. AddOrUpdate keeps the
                    // existing value when an equal entity is already pending, so repeated
                    // identical changes collapse into one notification. The int value is never
                    // read. The list is read under the lock that OnClientConnected and a
                    // session's Error handler take to change it.
                    lock (sessionManagementList)
                        sessionManagementList.AsParallel().ForAll(i => i._queue.AddOrUpdate(thiss, 1, (entity, i1) => i1));
                }
                catch(Exception e)
                {

                }
            }
        }

        /// <summary>
        /// Only currentValue is used for the key and the authorization object; oldValue takes no
        /// part. Otherwise this follows the delete handler, with IsUp set.
        /// </summary>
        private void dataChangesBrokerInterface_entityChanged(object oldValue, object currentValue, string typeOfValue,string userUniqueIdentifier)
        {
            using (var context = new BackupService.Data.BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Properties.Settings.Default.connectionString)))
            {
                try
                {
                    var thiss = new AddedDeletedUpdatedEntity()
                    {
                        IsUp = true,
                        TypeOfValue = typeOfValue,
                        UserUniqueIdentifier = userUniqueIdentifier,
                        Value =
                            ((System.Data.Entity.Core.Objects.ObjectContext) context)
                                .CreateEntityKey(typeOfValue, currentValue)
                                .EntityKeyValues.Select(
                                    member => new KeyValuePair<string, object>(member.Key, member.Value)).ToArray(),
                        Obj = currentValue
                    };
                    // Same merged fan-out as the delete handler. An update is never merged with a
                    // pending add or delete of the same key, because the flags differ.
                    lock (sessionManagementList)
                        sessionManagementList.AsParallel().ForAll(i => i._queue.AddOrUpdate(thiss, 1, (entity, i1) => i1));
                }
                catch (Exception e)
                {

                }
            }
        }

        /// <summary>
        /// Same path as the delete handler, with IsAdd set and Value used for both the key and Obj.
        /// </summary>
        private void dataChangesBrokerInterface_entityAdded(object Value, string typeOfValue, string userUniqueIdentifier)
        {
            using (var context = new BackupService.Data.BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Properties.Settings.Default.connectionString)))
            {
                try
                {
                    var thiss = new AddedDeletedUpdatedEntity()
                    {
                        IsAdd = true,
                        TypeOfValue = typeOfValue,
                        UserUniqueIdentifier = userUniqueIdentifier,
                        Value =
                            ((System.Data.Entity.Core.Objects.ObjectContext) context)
                                .CreateEntityKey(typeOfValue, Value)
                                .EntityKeyValues.Select(
                                    member => new KeyValuePair<string, object>(member.Key, member.Value)).ToArray(),
                        Obj = Value
                    };
                    // Runs while the list is locked, so OnClientConnected and session removal wait
                    // until every session holds the change.
                    lock (sessionManagementList)
                        sessionManagementList.AsParallel().ForAll(i => i._queue.AddOrUpdate(thiss, 1, (entity, i1) => i1));
                }
                catch (Exception e)
                {
                    
                }
            }
        }

        /// <summary>
        /// Builds a new callback proxy for the client at clientAddress with the client's
        /// credentials. It is called under the session list lock in OnClientConnected, so a slow
        /// connection holds up change fan-out meanwhile.
        /// </summary>
        private BrinoDor.DataServiceNotificatorInterface getCallback(string userName, string password, string clientAddress)
        {
            var t = new DataServiceNotificatorInterface.Client.DataServiceNotificatorClientProvider();
            return HostUtilities.ServiceClientProvider.serviceClientInitiator(userName, password, clientAddress, t, long.MaxValue, long.MaxValue);
        }

        /// <summary>
        /// Obsolete with the error flag set, so a direct call to it on this class fails to compile;
        /// the body does nothing.
        /// </summary>
        [Obsolete("this function has not been used in this class", true)]
        public void onAddingEntity(object value, string typeOfValue, string userUniqueIdentifier)
        {
        }

        /// <summary>
        /// Same as onAddingEntity: any direct call is a compile error and the body is empty.
        /// </summary>
        [Obsolete("this function has not been used in this class", true)]
        public void onDeletingEntity(object value, string typeOfValue, string userUniqueIdentifier)
        {
        }

        /// <summary>
        /// Same as onAddingEntity: any direct call is a compile error and the body is empty.
        /// </summary>
        [Obsolete("this function has not been used in this class", true)]
        public void onChangingEntity(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {
        }

        /// <summary>
        /// Same as onAddingEntity: any direct call is a compile error and the body is empty.
        /// </summary>
        [Obsolete("this function has not been used in this class", true)]
        public void onMaterializingEntity(object entity, string typeOfValue, string userUniqueIdentifier)
        {
        }

        /// <summary>
        /// Registered with the synthesizer in the constructor. It forwards to the handler the
        /// broker events use, so both sources share one path.
        /// </summary>
        public void onEntityAdded(object value, string typeOfValue, string userUniqueIdentifier)
        {
            dataChangesBrokerInterface_entityAdded(value, typeOfValue, userUniqueIdentifier);
        }

        /// <summary>
        /// Synthesizer delete callback, forwarded to the shared delete handler.
        /// </summary>
        public void onEntityDeleted(object value, string typeOfValue, string userUniqueIdentifier)
        {
            dataChangesBrokerInterface_entityDeleted(value, typeOfValue, userUniqueIdentifier); 
        }

        /// <summary>
        /// Synthesizer change callback; both values are passed on, though only currentValue is
        /// used.
        /// </summary>
        public void onEntityChanged(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {
            dataChangesBrokerInterface_entityChanged(oldValue, currentValue, typeOfValue, userUniqueIdentifier);
        }

        /// <summary>
        /// Same as onAddingEntity: any direct call is a compile error and the body is empty.
        /// </summary>
        [Obsolete("this function has not been used in this class", true)]
        public void onEntityMaterialized(object entity, string typeOfValue, string userUniqueIdentifier)
        {
        }

        /// <summary>
        /// Keeps one session per user name. A known name connecting again from the same address
        /// changes nothing, and its pending changes stay queued. Any exception, including a failing
        /// getCallback or the duplicate-name case, reaches the caller as a FaultException with one
        /// fixed message.
        /// </summary>
        public void OnClientConnected(object sender, ClientInfoArgs clientInfoArgs)
        {
            try
            {
                lock (sessionManagementList)
                {
                    if (sessionManagementList.Where(o => o.user == clientInfoArgs.name).Count() == 0)
                    {
                        NotificatorSession session;
                        session = new NotificatorSession(authorizationManager);
                        // Runs on the failing session's own thread. Removal takes the lock so it
                        // cannot overlap fan-out or a connect. Dispose runs after the lock is
                        // released and sets _disposed, ending that same thread's loop.
                        session.Error += (sender1, args) =>
                            {
                                lock (sessionManagementList)
                                {
                                    sessionManagementList.Remove(sender1 as NotificatorSession);
                                }
                                (sender1 as NotificatorSession).Dispose();
                            };
                        
                        // User, Handler and ClientAddress are all set before the session joins the
                        // list, so its thread never sees a change without a callback to send it
                        // to.
                        session.user = clientInfoArgs.name;
                        session.Handler = getCallback(clientInfoArgs.name, clientInfoArgs.password,
                                                      clientInfoArgs.Uri.ToString());
                        session.ClientAddress = clientInfoArgs.Uri.ToString();
                        sessionManagementList.Add(session);
                    }
                    else if (sessionManagementList.Where(o => o.user == clientInfoArgs.name).Count() == 1)
                    {
                        // Single cannot fail here, because this branch is reached only when
                        // exactly one session has the name.
                        var session = sessionManagementList.Where(o => o.user == clientInfoArgs.name).Single();
                        // The old callback is disposed, as the session's Dispose does, and the new
                        // address is stored, so a later connect from it keeps this callback.
                        if (session.ClientAddress != clientInfoArgs.Uri.ToString())
                        {
                            (session.Handler as IDisposable)?.Dispose();
                            session.Handler = getCallback(clientInfoArgs.name, clientInfoArgs.password,
                                                          clientInfoArgs.Uri.ToString());
                            session.ClientAddress = clientInfoArgs.Uri.ToString();
                        }
                    }
                    else
                    {
                        // Reached only when more than one session holds the name. The branches
                        // above never add a second one, and the outer catch turns this into the
                        // authentication fault as well.
                        throw new FaultException("this is a bug report to developers");
                    }
                }
            }
            catch (Exception exception)
            {
                // Replaces every exception with this one fault, so the caller cannot tell a
                // callback failure from the duplicate case.
                throw new FaultException("authentication failed");
            }
        }

        /// <summary>
        /// Disposes every session in parallel without taking the list lock; each session thread
        /// stops at its next loop check. PLINQ gathers failures into an AggregateException, which
        /// is swallowed here.
        /// </summary>
        public void Dispose()
        {
            try
            {
                sessionManagementList.AsParallel().ForAll(session => session.Dispose());
            }
            catch (Exception e){ }
        }
    }
}
