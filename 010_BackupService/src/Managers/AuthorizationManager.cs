/*
 * Enforces per-user access rules on backup-service entities in two ways. It vetoes add, delete and
 * change events by throwing, and it supplies per-type filter predicates for queries. The
 * constructor hooks three handlers onto a list of entity names in the synthesizer passed in, and
 * each handler forwards to a can* helper that calls the object-level authorizationCheck with a
 * fixed filter word. Both authorizationCheck overloads open their own BackupSolutionEntities,
 * resolve the caller's UserId by user name, and reduce the rows returned by the AuthorizationCheck
 * call to a verdict. The entity overload then tests ownership on the object in memory, while each
 * OnQuery method turns the verdict into an expression over related users. No state is kept between
 * calls, so every decision is recomputed from the database.
 */
using System;
using System.Data.Entity.Core.EntityClient;
using System.Linq;
using System.Linq.Expressions;
using QueryManagerCacheAndNotification;
using DataToBusinessSynthesizer;
using BackupService.Data;

namespace BackupService.Managers
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of registrations and calls. The four
    /// on...ing methods are the vetoes, and the four on...ed notifications of
    /// DataChangesAwareInterface do nothing. Every permission decision depends only on the
    /// arguments of the current call and on what the database returns at that moment.
    /// </summary>
    public class AuthorizationManager : DataChangesAwareInterface
    {
        /// <summary>
        /// Registers every entity name for adding, deleting and changing with the same three
        /// handlers, tagged "AuthorizationManager". The synthesizer hands the registered name back
        /// to the handler as typeOfValue, and that string must then find an exactly matching case
        /// in the entity switch of authorizationCheck. No materializing registration is made here,
        /// so onMaterializingEntity runs only if it is attached by some other means.
        /// </summary>
        public AuthorizationManager(DataToBusinessSynthesizer.DataToBusinessSynthesizer dataToBusinessSynthesizer)
        {
            // Names are plain strings compared exactly. A name registered here but absent from the
            // entity switch of authorizationCheck makes every add, delete or change of that type
            // end in the "Not Supported entity name" exception rather than a yes-or-no decision.
            // When adding a type, add both the three registrations and a matching case.
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("Agent", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("Agent", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("Agent", onChangingEntity, "AuthorizationManager");
            // Link entities are registered separately from the entities they join. A change to the
            // link row is therefore checked on its own, against the ownership rule that
            // authorizationCheck defines for that link, which may look at both ends.
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("Agent_AgentPool", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("Agent_AgentPool", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("Agent_AgentPool", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("AgentPool", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("AgentPool", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("AgentPool", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("AgentResource", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("AgentResource", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("AgentResource", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("CommandAgent", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("CommandAgent", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("CommandAgent", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("CommandAgentType", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("CommandAgentType", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("CommandAgentType", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("FailedJobRequest", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("FailedJobRequest", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("FailedJobRequest", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("FileSystemJob", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("FileSystemJob", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("FileSystemJob", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("Job", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("Job", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("Job", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("Job_CommandAgent", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("Job_CommandAgent", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("Job_CommandAgent", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("ResourceProtocolType", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("ResourceProtocolType", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("ResourceProtocolType", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("Role", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("Role", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("Role", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("Role_ServiceFunction", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("Role_ServiceFunction", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("Role_ServiceFunction", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("RunningJobRequest", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("RunningJobRequest", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("RunningJobRequest", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("ScheduleUnit", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("ScheduleUnit", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("ScheduleUnit", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("ScheduleUnitCalender", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("ScheduleUnitCalender", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("ScheduleUnitCalender", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("ScheduleUnitType", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("ScheduleUnitType", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("ScheduleUnitType", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("ServiceAlert", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("ServiceAlert", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("ServiceAlert", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("ServiceAlertType", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("ServiceAlertType", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("ServiceAlertType", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("ServiceFunction", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("ServiceFunction", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("ServiceFunction", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("SuccessFulJobRequest", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("SuccessFulJobRequest", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("SuccessFulJobRequest", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("Prompt", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("Prompt", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("Prompt", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("SystemState", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("SystemState", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("SystemState", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("Tape", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("Tape", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("Tape", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("Tape_TapePool", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("Tape_TapePool", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("Tape_TapePool", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("TapeDrive", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("TapeDrive", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("TapeDrive", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("TapeFormat", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("TapeFormat", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("TapeFormat", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("TapeLib", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("TapeLib", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("TapeLib", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("TapePool", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("TapePool", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("TapePool", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("TapeType", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("TapeType", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("TapeType", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("User", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("User", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("User", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("User_Role", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("User_Role", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("User_Role", onChangingEntity, "AuthorizationManager");
            // The four file-system entry names are judged through the Tape or the AgentResource of
            // the underlying entry, whichever is present, and not through any user field of their
            // own.
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("FileSystemEntry", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("FileSystemEntry", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("FileSystemEntry", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("FileSystemEntryMetaData", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("FileSystemEntryMetaData", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("FileSystemEntryMetaData", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("FileSystemEntryMetadataValue", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("FileSystemEntryMetadataValue", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("FileSystemEntryMetadataValue", onChangingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("FileSystemEntry_FileSystemEntryMetaData", onAddingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletingOnEntity("FileSystemEntry_FileSystemEntryMetaData", onDeletingEntity, "AuthorizationManager");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("FileSystemEntry_FileSystemEntryMetaData", onChangingEntity, "AuthorizationManager");
        }

        /// <summary>
        /// Signals refusal by throwing a plain Exception with the message "Access Denied" and
        /// returns normally on approval. There is no return value, so the caller learns the outcome
        /// only from whether an exception escapes. Exceptions raised inside the check itself, such
        /// as a failed user lookup or an unknown type name, propagate from here unchanged and carry
        /// their own message instead.
        /// </summary>
        public void onAddingEntity(
            Object value,
            String typeOfValue,
            String userUniqueIdentifier)
        {
            // canAdding supplies the filter word "Adding", which reaches the database
            // AuthorizationCheck call as its third argument and selects which permission rows
            // apply.
            if (!canAdding(value, typeOfValue, userUniqueIdentifier))
                throw new Exception("Access Denied");
        }

        /// <summary>
        /// Ownership is read from the object passed in, through its navigation properties such as
        /// User or Job.User. Those relations must therefore be reachable on that object when the
        /// handler runs, otherwise the ownership test throws instead of answering.
        /// </summary>
        public void onDeletingEntity(
            Object value,
            String typeOfValue,
            String userUniqueIdentifier)
        {
            if (!canDeleting(value, typeOfValue, userUniqueIdentifier))
                throw new Exception("Access Denied");
        }

        /// <summary>
        /// The decision is made on currentValue, so ownership is judged by the related user as it
        /// stands after the edit. For example, under an owns verdict, reassigning a Job to another
        /// user is refused because the new User no longer matches the caller, while taking over
        /// someone else's job by pointing it at yourself passes the same test.
        /// </summary>
        public void onChangingEntity(
            Object oldValue,
            Object currentValue,
            String typeOfValue,
            String userUniqueIdentifier)
        {
            // canChanging passes only the current value on, with the filter word "Changing".
            if (!canChanging(oldValue, currentValue, typeOfValue, userUniqueIdentifier))
                throw new Exception("Access Denied");
        }


        /// <summary>
        /// Applies the same veto pattern to entities loaded from the store, using the filter
        /// "Materializing". That is the same word the OnQuery methods pass, so the in-memory check
        /// and the query-side filters draw on the same permission rows for a given user and type.
        /// </summary>
        public void onMaterializingEntity(
            Object entity, String typeOfValue,
            String userUniqueIdentifier)
        {
            if (!canMaterialize(entity, typeOfValue, userUniqueIdentifier))
                throw new Exception("Access Denied");
        }

        /// <summary>
        /// Type-level verdict with no entity involved. It returns both when the permission rows let
        /// the caller act on anyone's rows, owns when only on their own, and none otherwise. The
        /// result depends only on the type name, the caller and the filter word, never on a
        /// particular row, which is why the OnQuery methods can compute it once and build a whole
        /// predicate from it.
        /// </summary>
        public AuthorizatonResponse authorizationCheck(String typeOfValue, string userUniqueIdentifier, string checkFilter)
        {
            AuthorizatonResponse response = AuthorizatonResponse.none;
            // A fresh context is built from the connectionString setting on every call and
            // disposed by the using block. Each check therefore pays for its own context and round
            // trips, and nothing it loads ends up tracked by the caller's context.
            using (var ent = new BackupService.Data.BackupSolutionEntities(new EntityConnection(BackupService.Properties.Settings.Default.connectionString)))
            {
                // Single resolves the user name to its UserId and throws InvalidOperationException
                // when no user, or more than one user, has that name. ToArray runs the database
                // call once, so the four Where scans below work on one in-memory snapshot instead
                // of re-querying.
                var values = ent.AuthorizationCheck(typeOfValue, ent.User.Single(o => o.UserName == userUniqueIdentifier).UserId, checkFilter)
                .ToArray();
                // Deny wins over allow at each level, and the wider level is tried first. Example:
                // rows allowOthers, denyOthers and allowOwner fail the first test because of
                // denyOthers, then pass the second because allowOwner has no denyOwner, so the
                // verdict is owns. A lone allowOthers row gives both even with no allowOwner row,
                // and rows allowOwner plus denyOwner give none.
                if (values.Where(o => o.Value == "allowOthers").Count() != 0 &&
                    values.Where(o => o.Value == "denyOthers").Count() == 0)
                {
                    response = AuthorizatonResponse.both;
                }
                else if (values.Where(o => o.Value == "allowOwner").Count() != 0 &&
                    values.Where(o => o.Value == "denyOwner").Count() == 0)
                {
                    response = AuthorizatonResponse.owns;
                }
                else
                {
                    // Also reached when the call returns no rows at all, so a type with no
                    // configured permissions for this user and filter is denied by default.
                    response = AuthorizatonResponse.none;
                }
                // Returning inside the using block still disposes the context before the value
                // reaches the caller.
                return response;
            }
        }

        /// <summary>
        /// Row-level verdict for a concrete entity. It repeats the type-level reduction, then
        /// switches on typeOfValue to decide what owns and others mean for that type, usually by
        /// following navigation properties up to a User and comparing its UserName with the caller.
        /// Entity must be of the type named by typeOfValue: the as casts yield null otherwise, and
        /// the first navigation then throws NullReferenceException.
        /// </summary>
        public Boolean authorizationCheck(Object Entity, string typeOfValue, string userUniqueIdentifier, string checkFilter)
        {
            try
            {
                AuthorizatonResponse response = AuthorizatonResponse.none;
                // The context is disposed before the switch runs, so the ownership tests below
                // only touch the Entity object passed in and the relations reachable from it,
                // never this context.
                using (var ent = new BackupService.Data.BackupSolutionEntities(new EntityConnection(BackupService.Properties.Settings.Default.connectionString)))
                {
                    var values = ent.AuthorizationCheck(typeOfValue, ent.User.Single(o => o.UserName == userUniqueIdentifier).UserId, checkFilter)
                    .ToArray();
                    // Same allow/deny reduction as the type-level overload. The two copies must
                    // stay in step, otherwise query filters and per-object checks would disagree
                    // for the same user, type and filter word.
                    if (values.Where(o => o.Value == "allowOthers").Count() != 0 &&
                        values.Where(o => o.Value == "denyOthers").Count() == 0)
                    {
                        response = AuthorizatonResponse.both;
                    }
                    else if (values.Where(o => o.Value == "allowOwner").Count() != 0 &&
                        values.Where(o => o.Value == "denyOwner").Count() == 0)
                    {
                        response = AuthorizatonResponse.owns;
                    }
                    else
                    {
                        response = AuthorizatonResponse.none;
                    }
                }
                // typeOfValue is matched case-sensitively against these labels. A name with no
                // label leaves the switch and reaches the final throw, which the event handlers
                // pass on as it is, instead of Access Denied.
                switch (typeOfValue)
                {
                    case "Agent":
                        // Within every type, the both verdict grants without looking at the entity
                        // and none refuses; only owns and others inspect it. The default branch is
                        // reached only by an AuthorizatonResponse value outside the four named
                        // ones.
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                // An agent belongs to the caller when its User's UserName equals
                                // the caller's identifier. That is the same string used above to
                                // find the UserId, so identity is compared by user name
                                // throughout.
                                return (Entity as Agent)
.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                // The others test is the mirror image: true exactly when the
                                // agent's user is someone other than the caller.
                                return (Entity as Agent)
.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Metadata is judged by the agent that owns its resource, three hops up:
                    // AgentResource, then Agent, then User. This name is not among the
                    // constructor's registrations, so of the handlers here only
                    // onMaterializingEntity, or a direct call, can pass it.
                    case "AgentResourceMetaData":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as AgentResourceMetaData)
.AgentResource.Agent.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as AgentResourceMetaData)
.AgentResource.Agent.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    case "Agent_AgentPool":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                // A pool membership counts as the caller's only when both the
                                // agent and the pool belong to the caller. For example, adding
                                // your own agent to another user's pool evaluates true && false,
                                // which is false under owns.
                                return (Entity as Agent_AgentPool)
.Agent.User.UserName == userUniqueIdentifier && (Entity as Agent_AgentPool)
.AgentPool.User.UserName == userUniqueIdentifier;
                            // Under others both ends must belong to someone else, so a link
                            // between the caller's agent and a foreign pool satisfies neither owns
                            // nor others.
                            case AuthorizatonResponse.others:
                                return (Entity as Agent_AgentPool)
.Agent.User.UserName != userUniqueIdentifier && (Entity as Agent_AgentPool)
.AgentPool.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Pools carry their own User, so ownership is a single hop, as for Agent.
                    case "AgentPool":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as AgentPool)
.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as AgentPool)
.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // A resource is not compared to a user of its own here; it takes the owner of
                    // its Agent.
                    case "AgentResource":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as AgentResource)
.Agent.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as AgentResource)
.Agent.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Command agents are owned directly through their User, one hop, like Agent
                    // and AgentPool.
                    case "CommandAgent":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as CommandAgent)
.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as CommandAgent)
.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Treated as a shared record. Any verdict except none grants access without
                    // reading the entity, so Entity is never dereferenced on this path and a null
                    // Entity does not throw.
                    case "CommandAgentType":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return true;
                            case AuthorizatonResponse.others:
                                return true;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Job request outcomes are traced through FileSystemJob to its Job and then to
                    // the Job's User. Whoever owns the job therefore owns its failed, running and
                    // successful requests alike, and a null FileSystemJob or Job throws rather
                    // than returning false.
                    case "FailedJobRequest":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as FailedJobRequest)
.FileSystemJob.Job.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as FailedJobRequest)
.FileSystemJob.Job.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // A file-system job has its owner through its Job, two hops to the user.
                    case "FileSystemJob":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as FileSystemJob)
.Job.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as FileSystemJob)
.Job.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Jobs are owned directly through their User, and most job-related types below
                    // reach their owner by way of a Job.
                    case "Job":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as Job)
.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as Job)
.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    case "Job_CommandAgent":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                // A job/command-agent link counts as owned when the caller owns
                                // either side. For a caller who owns the job but not the agent,
                                // this is false || true, which is true. This differs from
                                // Agent_AgentPool, which needs both ends.
                                return (Entity as Job_CommandAgent)
.CommandAgent.User.UserName == userUniqueIdentifier || (Entity as Job_CommandAgent)
.Job.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                // The others test is also an OR, so a link counts as someone
                                // else's as soon as either end is. A link with only one end owned
                                // by the caller satisfies owns and others at once.
                                return (Entity as Job_CommandAgent)
.CommandAgent.User.UserName != userUniqueIdentifier || (Entity as Job_CommandAgent)
.Job.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // A role has no single owner; owns holds when any of its user-role assignments
                    // names the caller. A role assigned to the caller and one other user passes
                    // owns, and also passes others because Any finds the second user. A role with
                    // no assignments passes neither.
                    case "Role":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as Role).User_Role
                                .Any(p => p.User.UserName == userUniqueIdentifier);
                            case AuthorizatonResponse.others:
                                return (Entity as Role).User_Role
                                .Any(p => p.User.UserName != userUniqueIdentifier);
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // A role's service-function link takes its ownership from the Role's
                    // assignments, so it counts as owned when its role is assigned to the caller.
                    case "Role_ServiceFunction":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as Role_ServiceFunction).Role.User_Role
                                .Any(p => p.User.UserName == userUniqueIdentifier);
                            case AuthorizatonResponse.others:
                                return (Entity as Role_ServiceFunction).Role.User_Role
                                .Any(p => p.User.UserName != userUniqueIdentifier);
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Running requests follow the same FileSystemJob to Job to User chain as
                    // failed and successful requests.
                    case "RunningJobRequest":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as RunningJobRequest)
.FileSystemJob.Job.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as RunningJobRequest)
.FileSystemJob.Job.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // A schedule unit belongs to the owner of its Job.
                    case "ScheduleUnit":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as ScheduleUnit)
.Job.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as ScheduleUnit)
.Job.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Grants on any verdict except none, without reading the entity, like the
                    // other shared lookup-style types in this switch.
                    case "ScheduleUnitCalendar":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return true;
                            case AuthorizatonResponse.others:
                                return true;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Schedule unit types are not tied to a user here, so owns and others grant as
                    // freely as both.
                    case "ScheduleUnitType":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return true;
                            case AuthorizatonResponse.others:
                                return true;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // A service function row is not tied to a user in this check. Ownership
                    // appears only on the Role_ServiceFunction links that point to it.
                    case "ServiceFunction":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return true;
                            case AuthorizatonResponse.others:
                                return true;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Successful requests use the same ownership chain as failed and running ones,
                    // so a job owner sees all three kinds of outcome for their jobs.
                    case "SuccessFulJobRequest":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as SuccessFulJobRequest)
.FileSystemJob.Job.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as SuccessFulJobRequest)
.FileSystemJob.Job.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Prompts sit four hops from the user: RunningJobRequest, FileSystemJob, Job,
                    // then User. A null link anywhere on that path throws instead of returning
                    // false.
                    case "Prompt":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as Prompt)
.RunningJobRequest.FileSystemJob.Job.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as Prompt)
.RunningJobRequest.FileSystemJob.Job.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // System state is treated as global: an owns verdict is enough to act on it,
                    // because there is no per-user owner to compare with.
                    case "SystemState":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return true;
                            case AuthorizatonResponse.others:
                                return true;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Tapes are owned directly through their User.
                    case "Tape":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as Tape)
.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as Tape)
.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    case "Tape_TapePool":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                // Tape-pool membership uses OR, like Job_CommandAgent: owning
                                // either the tape or the pool is enough. A link between the
                                // caller's tape and another user's pool passes both owns and
                                // others.
                                return (Entity as Tape_TapePool)
.Tape.User.UserName == userUniqueIdentifier || (Entity as Tape_TapePool)
.TapePool.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                // The operands are listed pool first here and tape first under
                                // owns; with || this changes only which navigation runs first, and
                                // so which null link would throw first.
                                return (Entity as Tape_TapePool)
.TapePool.User.UserName != userUniqueIdentifier || (Entity as Tape_TapePool)
.Tape.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Unlike the other shared types, others refuses here, while owns grants
                    // without checking the entity. An owns verdict therefore opens every tape
                    // library, not only ones linked to the caller.
                    case "TapeLib":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return true;
                            case AuthorizatonResponse.others:
                                return false;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Tape pools are owned directly through their User, one hop.
                    case "TapePool":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as TapePool)
.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as TapePool)
.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // The User entity is its own owner: under owns a caller may act only on the
                    // row whose UserName equals their own identifier.
                    case "User":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as User)
.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as User)
.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // An assignment belongs to the user it assigns, so under owns a caller can
                    // touch only the role assignments made to themselves.
                    case "User_Role":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return (Entity as User_Role)
.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as User_Role)
.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    case "FileSystemEntry":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                // && binds tighter than ||, so this reads as (Tape set and owned)
                                // or (AgentResource set and owned). The null checks stop each
                                // navigation from running on a missing side. Example: Tape null
                                // and AgentResource owned by the caller gives false || true, which
                                // is true; both null gives false.
                                return (Entity as FileSystemEntry)
.Tape != null && (Entity as FileSystemEntry)
.Tape.User.UserName == userUniqueIdentifier || (Entity as FileSystemEntry)
.AgentResource != null && (Entity as FileSystemEntry)
.AgentResource.Agent.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                // This mirrors the owns test with != comparisons, so an entry
                                // whose tape and resource have different owners, one of them the
                                // caller, satisfies both tests.
                                return (Entity as FileSystemEntry)
.Tape != null && (Entity as FileSystemEntry)
.Tape.User.UserName != userUniqueIdentifier || (Entity as FileSystemEntry)
.AgentResource != null && (Entity as FileSystemEntry)
.AgentResource.Agent.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Metadata definitions are treated as shared across entries, while the values
                    // and entry links below are owned through their FileSystemEntry.
                    case "FileSystemEntryMetaData":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                return true;
                            case AuthorizatonResponse.others:
                                return true;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    case "FileSystemEntryMetadataValue":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                // Applies the same Tape/AgentResource test as FileSystemEntry,
                                // reached through
                                // FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry. Those
                                // two intermediate links are not null-checked, so a value that is
                                // missing either one throws instead of being judged.
                                return (Entity as FileSystemEntryMetadataValue)
.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.Tape != null && (Entity as FileSystemEntryMetadataValue)
.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.Tape.User.UserName == userUniqueIdentifier || (Entity as FileSystemEntryMetadataValue).FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.AgentResource != null && (Entity as FileSystemEntryMetadataValue)
.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.AgentResource.Agent.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as FileSystemEntryMetadataValue)
.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.Tape != null && (Entity as FileSystemEntryMetadataValue)
.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.Tape.User.UserName != userUniqueIdentifier || (Entity as FileSystemEntryMetadataValue).FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.AgentResource != null && (Entity as FileSystemEntryMetadataValue)
.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.AgentResource.Agent.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    case "FileSystemEntry_FileSystemEntryMetaData":
                        switch (response)
                        {
                            case AuthorizatonResponse.both:
                                return true;
                            case AuthorizatonResponse.owns:
                                // An entry/metadata link is judged by its FileSystemEntry with the
                                // same two-path rule. The link's own FileSystemEntry must be
                                // non-null for the test to run.
                                return (Entity as FileSystemEntry_FileSystemEntryMetaData)
.FileSystemEntry.Tape != null && (Entity as FileSystemEntry_FileSystemEntryMetaData)
.FileSystemEntry.Tape.User.UserName == userUniqueIdentifier || (Entity as FileSystemEntry_FileSystemEntryMetaData).FileSystemEntry.AgentResource != null && (Entity as FileSystemEntry_FileSystemEntryMetaData)
.FileSystemEntry.AgentResource.Agent.User.UserName == userUniqueIdentifier;
                            case AuthorizatonResponse.others:
                                return (Entity as FileSystemEntry_FileSystemEntryMetaData)
.FileSystemEntry.Tape != null && (Entity as FileSystemEntry_FileSystemEntryMetaData)
.FileSystemEntry.Tape.User.UserName != userUniqueIdentifier || (Entity as FileSystemEntry_FileSystemEntryMetaData).FileSystemEntry.AgentResource != null && (Entity as FileSystemEntry_FileSystemEntryMetaData)
.FileSystemEntry.AgentResource.Agent.User.UserName != userUniqueIdentifier;
                            case AuthorizatonResponse.none:
                                return false;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                }
                // Reached only when typeOfValue matches no case. Every matched case returns or
                // throws inside its inner switch, so control never falls out of a case to this
                // point.
                throw new Exception("Not Supported entity name");
            }
            catch (Exception)
            {
                // The bare throw rethrows the caught exception with its original stack trace.
                throw;
            }


        }


        /// <summary>
        /// Public entry point for the "Materializing" filter. The caller's identifier must be a
        /// UserName present exactly once in the User table, or the lookup throws before any rule is
        /// applied.
        /// </summary>
        public Boolean canMaterialize(Object Entity, string typeOfValue, string userUniqueIdentifier)
        {
            return authorizationCheck(Entity, typeOfValue, userUniqueIdentifier, "Materializing");
        }

        /// <summary>
        /// Judges the entity in its new state, with the filter word "Changing".
        /// </summary>
        private Boolean canChanging(Object oldValue, Object Entity, string typeOfValue, string userUniqueIdentifier)
        {
            return authorizationCheck(Entity, typeOfValue, userUniqueIdentifier, "Changing");
        }

        /// <summary>
        /// Private and called only from onDeletingEntity here. It uses the filter word "Deleting",
        /// so delete rights can differ from change rights for the same type.
        /// </summary>
        private Boolean canDeleting(Object Entity, string typeOfValue, string userUniqueIdentifier)
        {
            return authorizationCheck(Entity, typeOfValue, userUniqueIdentifier, "Deleting");
        }
        /// <summary>
        /// Public, so code can pre-check an add without attempting it. It gives the same verdict
        /// onAddingEntity acts on, as a Boolean instead of an exception.
        /// </summary>
        public Boolean canAdding(Object Entity, string typeOfValue, string userUniqueIdentifier)
        {
            return authorizationCheck(Entity, typeOfValue, userUniqueIdentifier, "Adding");
        }


        /// <summary>
        /// The after-the-fact notifications are left empty: authorization acts only before an
        /// operation, and nothing is recorded once it completes.
        /// </summary>
        public void onEntityAdded(object value, string typeOfValue, string userUniqueIdentifier)
        {
        }

        public void onEntityDeleted(object value, string typeOfValue, string userUniqueIdentifier)
        {
        }

        public void onEntityChanged(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {
        }

        /// <summary>
        /// Loaded entities are not checked again after materialization. onMaterializingEntity and
        /// the OnQuery filters are the only read-side checks in this class.
        /// </summary>
        public void onEntityMaterialized(object entity, string typeOfValue, string userUniqueIdentifier)
        {
        }




        /// <summary>
        /// Builds the read filter for Agent queries from the type-level verdict with the filter
        /// "Materializing". The verdict is computed once, when this method runs, and fixed into the
        /// returned expression. Returning an Expression rather than a Func keeps the predicate as a
        /// tree that a LINQ provider can translate into the database query.
        /// </summary>
        [QueryInterceptor(typeof(Agent))]
        public Expression<Func<Agent, bool>> OnQueryAgent(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            // The cast requires the ObjectContextAware passed in to be a BackupSolutionEntities
            // and throws InvalidCastException otherwise. The caller's identity comes from that
            // same object's UserIdentityProvider rather than from a parameter.
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            // GetUserIdentity must return the UserName stored in the User table, because
            // authorizationCheck looks the user up by that name with Single.
            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            // The verdict lookup opens its own context rather than using the one passed in, so it
            // is a separate round trip made before the filtered query runs.
            switch (authorizationCheck("Agent", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    // The constant predicates differ in effect: o => true leaves the query
                    // unfiltered, while o => false returns no Agent rows at all.
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    // userUniqueIdentifier is a captured local, so the expression carries the
                    // caller's name as a closure value that is read when the query is translated.
                    return (o) => o.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();

            }
        }
        /// <summary>
        /// Filters metadata by the agent behind its resource. The path AgentResource.Agent.User
        /// matches the one in the object-level check, so query results and per-row vetoes agree.
        /// </summary>
        [QueryInterceptor(typeof(AgentResourceMetaData))]
        public Expression<Func<AgentResourceMetaData, bool>> OnQueryAgentResourceMetaData(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("AgentResourceMetaData", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.AgentResource.Agent.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.AgentResource.Agent.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Under owns, a link row is returned only when agent and pool both belong to the caller,
        /// the same AND rule as in the object-level check.
        /// </summary>
        [QueryInterceptor(typeof(Agent_AgentPool))]
        public Expression<Func<Agent_AgentPool, bool>> OnQueryAgent_AgentPool(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("Agent", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.Agent.User.UserName == userUniqueIdentifier &&
 o.AgentPool.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.Agent.User.UserName != userUniqueIdentifier &&
 o.AgentPool.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// A single-hop filter on the pool's own User; owns keeps the caller's pools and others
        /// keeps everyone else's.
        /// </summary>
        [QueryInterceptor(typeof(AgentPool))]
        public Expression<Func<AgentPool, bool>> OnQueryAgentPool(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("AgentPool", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Resources are filtered by their Agent's user, since ownership is taken from the agent
        /// and not from the resource row itself.
        /// </summary>
        [QueryInterceptor(typeof(AgentResource))]
        public Expression<Func<AgentResource, bool>> OnQueryAgentResource(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("AgentResource", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.Agent.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.Agent.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Command agents are filtered on their own User, the same rule as the object-level
        /// CommandAgent case.
        /// </summary>
        [QueryInterceptor(typeof(CommandAgent))]
        public Expression<Func<CommandAgent, bool>> OnQueryCommandAgent(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("CommandAgent", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// For this shared type, owns and others both map to a pass-all predicate, so only a none
        /// verdict hides rows.
        /// </summary>
        [QueryInterceptor(typeof(CommandAgentType))]
        public Expression<Func<CommandAgentType, bool>> OnQueryCommandAgentType(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("CommandAgentType", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => true;
                case AuthorizatonResponse.others:
                    return (o) => true;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Filters by the job's owner two hops up. The navigation chain inside the expression is
        /// translated together with the query instead of being evaluated in memory per row.
        /// </summary>
        [QueryInterceptor(typeof(FailedJobRequest))]
        public Expression<Func<FailedJobRequest, bool>> OnQueryFailedJobRequest(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("FailedJobRequest", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.FileSystemJob.Job.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.FileSystemJob.Job.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// File-system jobs are filtered through their Job's user, matching the object-level rule.
        /// </summary>
        [QueryInterceptor(typeof(FileSystemJob))]
        public Expression<Func<FileSystemJob, bool>> OnQueryFileSystemJob(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("FileSystemJob", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.Job.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.Job.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Job is written with its full namespace, so the filter binds to BackupService.Data.Job
        /// whatever other Job type may be in scope.
        /// </summary>
        [QueryInterceptor(typeof(BackupService.Data.Job))]
        public Expression<Func<BackupService.Data.Job, bool>> OnQueryJob(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("Job", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Under owns a link row is returned when the caller owns either the command agent or the
        /// job. This is the same OR rule as the object-level check and differs from the AND rule
        /// used for agent pools.
        /// </summary>
        [QueryInterceptor(typeof(Job_CommandAgent))]
        public Expression<Func<Job_CommandAgent, bool>> OnQueryJob_CommandAgent(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("Job_CommandAgent", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.CommandAgent.User.UserName == userUniqueIdentifier ||
                    o.Job.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.CommandAgent.User.UserName != userUniqueIdentifier ||
                    o.Job.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Any over User_Role keeps a role when at least one of its assignments names the caller.
        /// Roles with no assignments are dropped under owns and others alike.
        /// </summary>
        [QueryInterceptor(typeof(Role))]
        public Expression<Func<Role, bool>> OnQueryRole(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("Role", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.User_Role
                        .Any(p => p.User.UserName == userUniqueIdentifier);
                case AuthorizatonResponse.others:
                    return (o) => o.User_Role
                        .Any(p => p.User.UserName != userUniqueIdentifier);
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Follows each link's Role to its assignments, so a service-function link is visible when
        /// its role is assigned to the caller.
        /// </summary>
        [QueryInterceptor(typeof(Role_ServiceFunction))]
        public Expression<Func<Role_ServiceFunction, bool>> onQueryRole_ServiceFunction(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("Role_ServiceFunction", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.Role.User_Role
                        .Any(p => p.User.UserName == userUniqueIdentifier);
                case AuthorizatonResponse.others:
                    return (o) => o.Role.User_Role
                        .Any(p => p.User.UserName != userUniqueIdentifier);
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Running requests are filtered through FileSystemJob and Job to the owning user, the same
        /// chain as failed and successful requests.
        /// </summary>
        [QueryInterceptor(typeof(RunningJobRequest))]
        public Expression<Func<RunningJobRequest, bool>> OnQueryRunningJobRequest(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("RunningJobRequest", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.FileSystemJob.Job.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.FileSystemJob.Job.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Schedule units are filtered by the user of their Job.
        /// </summary>
        [QueryInterceptor(typeof(ScheduleUnit))]
        public Expression<Func<ScheduleUnit, bool>> OnQueryScheduleUnit(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("ScheduleUnit", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.Job.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.Job.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Any verdict but none exposes every calendar row, since the predicate never reads the
        /// entity.
        /// </summary>
        [QueryInterceptor(typeof(ScheduleUnitCalendar))]
        public Expression<Func<ScheduleUnitCalendar, bool>> OnQueryScheduleUnitCalender(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("ScheduleUnitCalendar", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => true;
                case AuthorizatonResponse.others:
                    return (o) => true;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Schedule unit types are shown to anyone with a verdict other than none.
        /// </summary>
        [QueryInterceptor(typeof(ScheduleUnitType))]
        public Expression<Func<ScheduleUnitType, bool>> OnQueryScheduleUnitType(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("ScheduleUnitType", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => true;
                case AuthorizatonResponse.others:
                    return (o) => true;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Service functions are not filtered per user; which ones a user effectively holds is
        /// expressed through the Role_ServiceFunction filter instead.
        /// </summary>
        [QueryInterceptor(typeof(ServiceFunction))]
        public Expression<Func<ServiceFunction, bool>> OnQueryServiceFunction(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("ServiceFunction", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => true;
                case AuthorizatonResponse.others:
                    return (o) => true;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Successful requests use the same job-owner chain as the other request kinds, so a user's
        /// lists of failed, running and successful requests are filtered alike.
        /// </summary>
        [QueryInterceptor(typeof(SuccessFulJobRequest))]
        public Expression<Func<SuccessFulJobRequest, bool>> OnQuerySuccessFulJobRequest(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("SuccessFulJobRequest", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.FileSystemJob.Job.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.FileSystemJob.Job.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Prompts are filtered four hops up, from RunningJobRequest to the owning user, the same
        /// path as the object-level Prompt case.
        /// </summary>
        [QueryInterceptor(typeof(Prompt))]
        public Expression<Func<Prompt, bool>> OnQueryPrompt(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("Prompt", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.RunningJobRequest.FileSystemJob.Job.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.RunningJobRequest.FileSystemJob.Job.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// System state rows are either all visible or, under none, all hidden; there is no
        /// per-user split.
        /// </summary>
        [QueryInterceptor(typeof(SystemState))]
        public Expression<Func<SystemState, bool>> OnQuerySystemState(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("SystemState", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => true;
                case AuthorizatonResponse.others:
                    return (o) => true;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Tapes are filtered on their own User; the generic argument names the type with its full
        /// namespace.
        /// </summary>
        [QueryInterceptor(typeof(Tape))]
        public Expression<Func<BackupService.Data.Tape, bool>> OnQueryTape(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("Tape", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Under owns, tape-pool links are visible when the caller owns either the tape or the
        /// pool, mirroring the object-level OR rule.
        /// </summary>
        [QueryInterceptor(typeof(Tape_TapePool))]
        public Expression<Func<Tape_TapePool, bool>> OnQueryTape_TapePool(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("Tape_TapePool", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.Tape.User.UserName == userUniqueIdentifier ||
                    o.TapePool.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.TapePool.User.UserName != userUniqueIdentifier ||
                    o.Tape.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Under owns this exposes every tape library, while others yields no rows, matching the
        /// object-level TapeLib case.
        /// </summary>
        [QueryInterceptor(typeof(TapeLib))]
        public Expression<Func<TapeLib, bool>> OnQueryTapeLib(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("TapeLib", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => true;
                case AuthorizatonResponse.others:
                    return (o) => false;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Tape pools are filtered on their own User, the same single-hop rule as AgentPool.
        /// </summary>
        [QueryInterceptor(typeof(TapePool))]
        public Expression<Func<TapePool, bool>> OnQueryTapePool(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("TapePool", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Under owns a caller sees only their own User row, so other users disappear from any
        /// query that starts from User.
        /// </summary>
        [QueryInterceptor(typeof(User))]
        public Expression<Func<User, bool>> OnQueryUser(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("User", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Under owns only the caller's own role assignments are returned; assignments of other
        /// users to the same roles stay hidden.
        /// </summary>
        [QueryInterceptor(typeof(User_Role))]
        public Expression<Func<User_Role, bool>> OnQueryUser_Role(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("User_Role", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => o.User.UserName == userUniqueIdentifier;
                case AuthorizatonResponse.others:
                    return (o) => o.User.UserName != userUniqueIdentifier;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// The parentheses make the grouping explicit, and the null checks pick which ownership
        /// path applies. An entry with neither a Tape nor an AgentResource is excluded under both
        /// owns and others.
        /// </summary>
        [QueryInterceptor(typeof(FileSystemEntry))]
        public Expression<Func<FileSystemEntry, bool>> OnQueryFileSystemEntry(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("FileSystemEntry", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => (o.Tape != null && o.Tape.User.UserName == userUniqueIdentifier) ||
                    (o.AgentResource != null && o.AgentResource.Agent.User.UserName == userUniqueIdentifier);
                case AuthorizatonResponse.others:
                    return (o) => (o.Tape != null && o.Tape.User.UserName != userUniqueIdentifier) ||
                    (o.AgentResource != null && o.AgentResource.Agent.User.UserName != userUniqueIdentifier);
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Metadata definitions are not filtered per user; any verdict but none shows them all.
        /// </summary>
        [QueryInterceptor(typeof(FileSystemEntryMetaData))]
        public Expression<Func<FileSystemEntryMetaData, bool>> OnQueryFileSystemEntryMetaData(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("FileSystemEntryMetaData", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => true;
                case AuthorizatonResponse.others:
                    return (o) => true;
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Metadata values are filtered through their entry link to the FileSystemEntry and then by
        /// the same Tape/AgentResource rule. Unlike Tape and AgentResource, the link and the entry
        /// are not null-checked in the predicate.
        /// </summary>
        [QueryInterceptor(typeof(FileSystemEntryMetadataValue))]
        public Expression<Func<FileSystemEntryMetadataValue, bool>> OnQueryFileSystemEntryMetadataValue(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("FileSystemEntryMetadataValue", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => (o.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.Tape != null && o.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.Tape.User.UserName == userUniqueIdentifier) ||
                    (o.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.AgentResource != null && o.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.AgentResource.Agent.User.UserName == userUniqueIdentifier);
                case AuthorizatonResponse.others:
                    return (o) => (o.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.Tape != null && o.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.Tape.User.UserName != userUniqueIdentifier) ||
                    (o.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.AgentResource != null && o.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry.AgentResource.Agent.User.UserName != userUniqueIdentifier);
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Entry/metadata links are filtered by the owner of their FileSystemEntry's tape or agent
        /// resource, using the same two-path rule as FileSystemEntry.
        /// </summary>
        [QueryInterceptor(typeof(FileSystemEntry_FileSystemEntryMetaData))]
        public Expression<Func<FileSystemEntry_FileSystemEntryMetaData, bool>> OnQueryFileSystemEntry_FileSystemEntryMetaData(DataToBusinessSynthesizer.ObjectContextAware objectContextAware)
        {
            var context = (BackupService.Data.BackupSolutionEntities)objectContextAware;
            var userIdentityProvider = objectContextAware.UserIdentityProvider;

            var userUniqueIdentifier = userIdentityProvider.GetUserIdentity();
            switch (authorizationCheck("FileSystemEntry_FileSystemEntryMetaData", userUniqueIdentifier, "Materializing"))
            {
                case AuthorizatonResponse.both:
                    return (o) => true;
                case AuthorizatonResponse.owns:
                    return (o) => (o.FileSystemEntry.Tape != null && o.FileSystemEntry.Tape.User.UserName == userUniqueIdentifier) ||
                    (o.FileSystemEntry.AgentResource != null && o.FileSystemEntry.AgentResource.Agent.User.UserName == userUniqueIdentifier);
                case AuthorizatonResponse.others:
                    return (o) => (o.FileSystemEntry.Tape != null && o.FileSystemEntry.Tape.User.UserName != userUniqueIdentifier) ||
                    (o.FileSystemEntry.AgentResource != null && o.FileSystemEntry.AgentResource.Agent.User.UserName != userUniqueIdentifier);
                case AuthorizatonResponse.none:
                    return (o) => false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        
    }
}
