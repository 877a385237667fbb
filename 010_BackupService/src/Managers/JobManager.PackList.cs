/*
 * Wraps scheduled file-system job requests as units a resource manager can order and run, and
 * describes the agents, agent resources and tapes each request needs as shared resource
 * collections. PackList holds one RunningJobRequest and maps each candidate
 * InnerResourceCollection to the packs that would run with it; Run stores the collection it is
 * handed, and Packs and ChosenResourceCollection read that choice afterwards.
 * InnerResourceCollection.Create turns packs into HsmResource objects and reuses a matching
 * collection from a static list, so requests needing the same resources share one collection and
 * its ordered unit list. Availability is checked resource by resource against the database and the
 * agent manager, and each query opens its own entities context from the configured connection
 * string.
 */
using System.Collections.Generic;

namespace BackupService.Managers
{
    using OrderedFastList = GALROVEL.Utility.Collections.OrderedFastList<GALROVEL.ResourceManager.IResourceManagementUnit>;

    using Order = GALROVEL.Utility.Collections.Order<GALROVEL.ResourceManager.IResourceManagementUnit>;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using BackupService.Data;
    using BackupService.Properties;
    using BackupSolutionSharedLib;

    using HostUtilities;

    using System.Security.Principal;
    using System.Data.Entity.Core.EntityClient;
    using System.ServiceModel;
    using System.Transactions;


    using QueryManagerCacheAndNotification;

    using GALROVEL.FileSystem;

    using GALROVEL.ResourceManager;

    using GALROVEL.Utility.Collections;

    public partial class JobManager : DataChangesAwareInterface, IDisposable
    {
        private partial class RequestWraper
        {
            /// <summary>
            /// Reloads the request by id in a fresh context, deserializes its
            /// FileSystemJob.JobRequest, hands the inner Item back through r and maps the item's
            /// runtime type to a JobTypes value; a missing request, a request without
            /// FileSystemJob, or an unknown item type each throw.
            /// </summary>
            private JobTypes findWhich(RunningJobRequest runningJobRequest, out object r)
            {
                using (BackupSolutionEntities entities = new BackupSolutionEntities(new EntityConnection(Settings.Default.connectionString)))
                {
                    RunningJobRequest request = entities.RunningJobRequest.SingleOrDefault(o => o.RunningJobRequestId == runningJobRequest.RunningJobRequestId);
                    if (request != null)
                    {
                        if (request.FileSystemJob != null)
                        {
                            FileSystemRequest fileSystemRequest = FileSystemRequest.deserialize(new StringReader(request.FileSystemJob.JobRequest));
                            r = fileSystemRequest.Item;
                            // The comparisons use exact GetType equality, so a subclass of one of
                            // these request types is not matched and ends in "Not Supported
                            // Request"; note FileSystemRequestRawCopy maps to CopyTape.
                            if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestCopy))
                                return JobTypes.Copy;
                            else if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestDelete))
                                return JobTypes.Delete;
                            else if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestCurrentTape))
                                return JobTypes.CurrentTape;
                            else if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestFormat))
                                return JobTypes.Format;
                            else if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestRawCopy))
                                return JobTypes.CopyTape;
                            else if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestEnumerateFileSystemEntries))
                                return JobTypes.EnumerateFileSystemEntries;
                            else if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestGetSize))
                                return JobTypes.GetSize;
                            else if (fileSystemRequest.Item.GetType() == typeof(FileSystemRequestRename))
                                return JobTypes.Rename;
                            else
                                throw new Exception("Not Supported Request");
                        }
                        else
                            throw new Exception("there shouldnt be a RunningJobRequest with no FileSystemJob");
                    }
                    else
                        throw new Exception("RunningJobRequest not exists");
                }
            }
            /// <summary>
            /// Treats two packs as equal when their agents have the same AgentId, so packs bound
            /// for one agent collapse together.
            /// </summary>
            private class EqualityComparer : IEqualityComparer<pack>
            {
                public EqualityComparer()
                {
                }

                public bool Equals(pack x, pack y)
                {
                    // A null pack or agent throws inside the try and yields false, so two packs
                    // without an agent never compare equal, not even a pack with itself.
                    try
                    {
                        if (x.agent.AgentId == y.agent.AgentId)
                            return true;
                        return false;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }

                /// <summary>
                /// A constant hash stays consistent with Equals: every pack lands in one bucket and
                /// Equals alone decides.
                /// </summary>
                public int GetHashCode(pack obj)
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Schedulable unit for one RunningJobRequest, identified by its RunningJobRequestId.
        /// </summary>
        public class PackList : IResourceManagementUnit
        {
            private readonly JobManager _jobManager;
            /// <summary>
            /// Keys are the candidate resource collections; the value is the pack list used when
            /// that collection is chosen. The dictionary passed in is kept by reference.
            /// </summary>
            private Dictionary<InnerResourceCollection, List<pack>> _innerResourceCollection;
            /// <summary>
            /// Cache for GetOrdinal; stays empty until a lookup succeeds.
            /// </summary>
            private int? _ordinal;
            public IResourceCollection ChosenResourceCollection { get { return _chosen; } }

            /// <summary>
            /// Reports the failure through failScenario with the unit id, the full exception text
            /// and JobTypes.NonSpecific.
            /// </summary>
            public void Failed(Exception exception)
            {
                _jobManager.failScenario(Id, exception.ToString(), JobTypes.NonSpecific, false);
            }

            /// <summary>
            /// Product of the two priorities, e.g. JobPriority 3 and FileSystemJobPriority 2 give
            /// 6, unlike GetOrdinal, which gives 32 for the same pair.
            /// </summary>
            public int Priority { get { return JobPriority * FileSystemJobPriority; } }
            public List<InnerResourceCollection> InnerResourceCollection { get { return _innerResourceCollection.Keys.ToList(); } }
            /// <summary>
            /// Usable only after Run has set _chosen: a null choice makes the dictionary indexer
            /// throw, and a collection that is not one of the keys throws KeyNotFoundException.
            /// </summary>
            public List<pack> Packs { get { return _innerResourceCollection[(InnerResourceCollection)_chosen]; } }

            /// <summary>
            /// Only the request itself is null-checked; its FileSystemJob and FileSystemJob.Job
            /// must be reachable, or reading the priorities throws.
            /// </summary>
            public PackList(JobManager jobManager, RunningJobRequest runningJobRequest, ExistanceActionEnum actionEnum, int metadataLevel, Dictionary<InnerResourceCollection, List<pack>> innerResourceCollection)
            {
                if (runningJobRequest == null)
                    throw new ArgumentNullException("RunningJobRequest");
                _jobManager = jobManager;
                _innerResourceCollection = innerResourceCollection;
                Id = runningJobRequest.RunningJobRequestId;
                ExistanceActionEnum = actionEnum;
                MetadatalLevel = metadataLevel;
                JobPriority = runningJobRequest.FileSystemJob.Job.JobPriority;
                FileSystemJobPriority = runningJobRequest.FileSystemJob.PriorityInJob;
                Schedulein = runningJobRequest.ScheduledIn;
            }

            private IResourceCollection _chosen;

            public ExistanceActionEnum ExistanceActionEnum { get; set; }
            public int MetadatalLevel { get; set; }
            public int JobPriority { get; set; }
            public int FileSystemJobPriority { get; set; }
            public DateTime Schedulein { get; set; }
            public long Id { get; set; }
            /// <summary>
            /// Stores the chosen collection first so Packs works during processing, then gates on
            /// the parent job, the schedule window and the start time before calling
            /// processJobRequest. True is returned for a successful process and for the
            /// out-of-schedule failure; false for waiting cases, a non-success result or any
            /// exception.
            /// </summary>
            public bool Run(IResourceCollection releaseable)
            {
                try
                {
                    // The attempt's contexts save each on their own, apart from any ambient
                    // transaction: SQLite runs a transaction on one connection, and the writes of
                    // several connections in one transaction lock each other out.
                    using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Suppress, new TransactionOptions() { IsolationLevel = IsolationLevel.ReadCommitted }))
                    {
                        _chosen = releaseable;
                        using (BackupSolutionEntities entities = new BackupSolutionEntities(new EntityConnection(Settings.Default.connectionString)))
                        {
                            RunningJobRequest runningJobRequest = entities.RunningJobRequest.Single(request => request.RunningJobRequestId == Id);
                            if (runningJobRequest.FileSystemJob.FileSystemJobParentId != null)
                            {
                                // A child job waits until its parent has a SuccessFulJobRequest
                                // with the same ScheduledIn, e.g. parent FileSystemJobId 7
                                // scheduled at the same moment; until then Run returns false.
                                if (entities.SuccessFulJobRequest.FirstOrDefault(o => o.FileSystemJobId == runningJobRequest.FileSystemJob.FileSystemJobParentId && o.ScheduledIn == runningJobRequest.ScheduledIn) == null)
                                    return false;
                            }

                            // A request past its ScheduleOut is failed as "Out of Schedule" and
                            // reported as handled by returning true; times are compared in local
                            // DateTime.Now.
                            if (runningJobRequest.ScheduleOut != null && runningJobRequest.ScheduleOut < DateTime.Now)
                            {
                                _jobManager.failScenario(Id, "Out of Schedule", JobTypes.Copy, true);
                                return true;
                            }
                            // A start time still in the future only postpones the unit.
                            if (runningJobRequest.ScheduledIn > DateTime.Now)
                                return false;

                            ProcessResultEnum processResult = _jobManager.processJobRequest(this);
                            transactionScope.Complete();
                            if (processResult == ProcessResultEnum.Success)
                                return true;
                            else
                                return false;
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }

            public JobTypes JobType { get; set; }
            /// <summary>
            /// Computes JobPriority * 10 + PriorityInJob once and caches it, e.g. 3 and 2 give 32.
            /// A PriorityInJob of 10 or more overlaps the next job level: 3 and 12 give 42, the
            /// same as 4 and 2.
            /// </summary>
            public int GetOrdinal()
            {
                try
                {
                    if (!_ordinal.HasValue)
                    {
                        using (BackupSolutionEntities entities = new BackupSolutionEntities(new EntityConnection(Settings.Default.connectionString)))
                        {
                            // Both navigation levels are included so the priority read below comes
                            // from this single query.
                            RunningJobRequest runningJobRequest = entities.RunningJobRequest.Include("FileSystemJob").Include("FileSystemJob.Job").Single(request => request.RunningJobRequestId == Id);
                            _ordinal = runningJobRequest.FileSystemJob.Job.JobPriority * 10 + runningJobRequest.FileSystemJob.PriorityInJob;
                        }
                    }
                    return _ordinal.Value;
                }
                catch (Exception)
                {
                    // A failed lookup returns 0 without caching, so the next call queries again.
                    return 0;
                }
            }

            /// <summary>
            /// Builds a fresh list from the dictionary keys on every call.
            /// </summary>
            public List<IResourceCollection> ResourceCollection { get { return new List<IResourceCollection>(InnerResourceCollection.OfType<IResourceCollection>()); } }
            public bool Equals(IResourceManagementUnit other)
            {
                // Units are equal by Id alone; object.Equals compares the boxed long values.
                return Equals(Id, other.Id);
            }

            public override bool Equals(object obj)
            {
                // The hard cast throws for an object that is not an IResourceManagementUnit
                // instead of returning false.
                return Equals((IResourceManagementUnit)obj);
            }

            public override int GetHashCode()
            {
                return Id.GetHashCode();
            }
        }

        /// <summary>
        /// One endpoint of a request: the agent and agent resource to use, an optional tape or tape
        /// pool, and the role given by key.
        /// </summary>
        public class pack
        {
            public pack() { }
            /// <summary>
            /// Copies member references, so the copy shares Tape, Agent, MetaData and the other
            /// objects with the source.
            /// </summary>
            public pack(pack p)
            {
                agent = p.agent;
                agentResource = p.agentResource;
                bindToTapePool = p.bindToTapePool;
                TapePool = p.TapePool;
                key = p.key;
                str = p.str;
                tape = p.tape;
                MetaData = p.MetaData;
                PackId = p.PackId;
            }
            public bool bindToTapePool { get; set; }
            public Tape tape { get; set; }
            public AgentResource agentResource { get; set; }
            public Agent agent { get; set; }
            public PackKey key { get; set; }
            public string str { get; set; }
            public TapePool TapePool { get; set; }
            public int PackId { get; set; }
            public FileSystemRequestCopyMetaData[] MetaData { get; set; }
            /// <summary>
            /// The numeric value becomes the resource Group in InnerResourceCollection.Create: From
            /// 0, To 1, NewName 2, Path 3.
            /// </summary>
            public enum PackKey : int { From, To, NewName, Path }
        }

        /// <summary>
        /// A set of required resources plus the ordered list of units waiting on exactly that set.
        /// </summary>
        public class InnerResourceCollection : IResourceCollection
        {
            private JobManager _jobManager;
            public InnerResourceCollection(JobManager jobManager)
            {
                _jobManager = jobManager;
                ResourceManagementUnits = new OrderedFastList();
                // Units are ordered by JobPriority, then FileSystemJobPriority, then Schedulein,
                // with the first two flagged opposite to the third; every expression casts to
                // PackList, so only PackList units may be added.
                ResourceManagementUnits.Orders.AddRange(new[]
                                                           {
                                                               new Order<IResourceManagementUnit>{AscOrDesc = false,Expression = unit=>((PackList)unit).JobPriority},
                                                               new Order<IResourceManagementUnit>{AscOrDesc = false,Expression = unit=>((PackList)unit).FileSystemJobPriority},
                                                               new Order<IResourceManagementUnit>{AscOrDesc = true,Expression = unit=>((PackList)unit).Schedulein}
                                                           });
                Resources = new HashSet<IResource>();
                NotAvailableResources = new HashSet<IResource>();
            }

            /// <summary>
            /// Values stored as IResource.Type: Agent 0, AgentResource 1, Tape 2.
            /// </summary>
            enum ResourceManagerResources
            {
                Agent,
                AgentResource,
                Tape
            }

            /// <summary>
            /// Static, so collections are shared across all JobManager instances for the life of
            /// the process.
            /// </summary>
            private static List<InnerResourceCollection> _innerResourceCollections = new List<InnerResourceCollection>();
            public HashSet<IResource> Resources { get; private set; }
            public HashSet<IResource> NotAvailableResources { get; private set; }

            public int ResourceManagementUnitsOrdinals { get; set; }

            public int GetResourceCollectionOrdinal()
            {
                // Tapes already sitting in their requested place plus the externally set
                // ResourceManagementUnitsOrdinals.
                return (CheckRunningJobOrder() + ResourceManagementUnitsOrdinals);
            }

            /// <summary>
            /// Groups resources by pack key; for each group holding a tape, counts it when the
            /// tape's TapeRequestedPlace in the database equals the group's agent resource name.
            /// Example: a From group with tape T1 and resource "A/drive0", where T1's
            /// TapeRequestedPlace is "A/drive0", adds 1. The Single calls throw when the tape is
            /// not in the database or a group has no agent resource or more than one.
            /// </summary>
            private int CheckRunningJobOrder()
            {
                int count = 0;
                using (BackupSolutionEntities entities = new BackupSolutionEntities(new EntityConnection(Settings.Default.connectionString)))
                {
                    foreach (IGrouping<int, IResource> grouping in Resources.GroupBy(resource => resource.Group))
                    {
                        IResource tape = grouping.SingleOrDefault(resource => resource.Type == (int)ResourceManagerResources.Tape);
                        if (tape != null)
                        {
                            if (entities.Tape.Single(tapee => tapee.TapeName == tape.Name).TapeRequestedPlace == grouping.Single(resource => resource.Type == (int)ResourceManagerResources.AgentResource).Name)
                                ++count;
                        }
                    }
                    return count;
                }

            }

            /// <summary>
            /// Refills NotAvailableResources on each call, so after a false result it lists exactly
            /// the resources that failed this check.
            /// </summary>
            public bool IsAvailable()
            {
                NotAvailableResources.Clear();
                foreach (IResource resource in Resources)
                {
                    if (!resource.IsAvalable())
                        NotAvailableResources.Add(resource);
                }
                if (NotAvailableResources.Any())
                    return false;
                string[] notMount;
                // With every resource free, prepares the first Agent resource and keeps the result
                // in jmu; true is returned whatever that result is, and First throws if the
                // collection has no Agent resource.
                jmu = _jobManager.agentManager.AgentPrepration(Resources.First(resource => resource.Type == (int)ResourceManagerResources.Agent).Name, new string[] { }, out notMount);
                return true;
            }

            public OrderedFastList ResourceManagementUnits { get; private set; }

            public JobManagementUnit jmu { get; set; }

            /// <summary>
            /// Each pack contributes an Agent and an AgentResource resource named "agent/resource"
            /// (agent A, resource r1 give "A/r1"), plus a Tape resource when the pack has a tape,
            /// all grouped by the pack's key. Packs need a non-null agent and agentResource.
            /// </summary>
            public static InnerResourceCollection Create(JobManager jm, List<pack> packs)
            {
                var innerResourceCollection = new InnerResourceCollection(jm);
                foreach (IResource hsmResource in packs.SelectMany(pack => (pack.tape == null) ? new IResource[] {
                        new HsmAgentResource(jm){Name=pack.agent.AgentName,Type=(int)ResourceManagerResources.Agent,Group=(int)pack.key},
                        new HsmAgentResourceResource(jm){Name=pack.agent.AgentName+"/"+pack.agentResource.AgentResourceName,Type=(int)ResourceManagerResources.AgentResource,Group=(int)pack.key}
                    } : new IResource[] {
                        new HsmAgentResource(jm){Name=pack.agent.AgentName,Type=(int)ResourceManagerResources.Agent,Group=(int)pack.key},
                        new HsmAgentResourceResource(jm){Name=pack.agent.AgentName+"/"+pack.agentResource.AgentResourceName,Type=(int)ResourceManagerResources.AgentResource,Group=(int)pack.key},
                        new HsmTapeResource(jm){Name=pack.tape.TapeName,Type=(int)ResourceManagerResources.Tape,Group=(int)pack.key}
                    }))
                {
                    // The HashSet drops duplicates by Type, Name and Group, so two packs with the
                    // same agent and key add one Agent resource.
                    innerResourceCollection.Resources.Add(hsmResource);
                }

                // SequenceEqual compares the two sets element by element in enumeration order, not
                // as sets; on a match the new collection is discarded and the stored one is
                // returned, so units sharing resources share one collection.
                var icollection = _innerResourceCollections.SingleOrDefault(
                    collection => collection.Resources.SequenceEqual(innerResourceCollection.Resources));
                if (icollection == null)
                {
                    _innerResourceCollections.Add(innerResourceCollection);
                }
                else
                {
                    innerResourceCollection = icollection;
                }
                return innerResourceCollection;
            }
        }

        #region Resources

        /// <summary>
        /// Base for the three resource kinds: identity is Type, Name and Group, Addref and Release
        /// do nothing, and CurrentCount and Total are only stored.
        /// </summary>
        private abstract class HsmResource : IResource
        {
            protected readonly JobManager _jobManager;
            public abstract bool IsAvalable();

            public IResourceManager ResourceManager { get; set; }

            public int CurrentCount { get; set; }
            public void Addref(int count = 1)
            {
            }

            public void Release(int count = 1)
            {
            }

            public int Total { get; set; }
            public bool Equals(IResource other)
            {
                return Type == other.Type && string.Equals(Name, other.Name) && Group == other.Group;
            }

            public override bool Equals(object obj)
            {
                if (!(obj is IResource))
                    return false;
                return Equals((IResource)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Example: Group 1 and Type 2 give 397 ^ 794 = 663, XORed with the name hash;
                    // when Group equals Type the two terms cancel to 0.
                    return (Group * 397) ^ (Type * 397) ^ (Name != null ? Name.GetHashCode() : 0);
                }
            }

            public HsmResource(JobManager jobManager)
            {
                _jobManager = jobManager;
            }

            public int Type { get; set; }

            public string Name { get; set; }

            public int Group { get; set; }
        }

        private class HsmTapeResource : HsmResource
        {
            public HsmTapeResource(JobManager jobManager)
                : base(jobManager)
            {
            }
            /// <summary>
            /// A tape is available when checkIfTapeIsBusy reports it not busy, using a context
            /// opened just for this check.
            /// </summary>
            public override bool IsAvalable()
            {
                using (BackupSolutionEntities db = new BackupSolutionEntities(new EntityConnection(Settings.Default.connectionString)))
                {
                    if (!_jobManager.checkIfTapeIsBusy(Name, db))
                        return true;
                    return false;
                }
            }
        }

        private class HsmAgentResource : HsmResource
        {

            public HsmAgentResource(JobManager jobManager)
                : base(jobManager)
            {
            }


            /// <summary>
            /// Available when the agent manager can prepare the agent and its active operations are
            /// below AgentMaximumActiveJobs, e.g. a maximum of 2 with 2 active gives false.
            /// </summary>
            public override bool IsAvalable()
            {
                using (BackupSolutionEntities db = new BackupSolutionEntities(new EntityConnection(Settings.Default.connectionString)))
                {
                    // This lookup sits outside the try, so an agent name missing from the database
                    // throws out of IsAvalable instead of returning false.
                    Agent agent = db.Agent.Single(agent1 => Name == agent1.AgentName);
                    string[] notAvailableAgentResource = new string[] { };
                    string[] notMount = new string[] { };
                    try
                    {
                        var m = _jobManager.agentManager.AgentPrepration(agent.AgentName, notAvailableAgentResource, out notMount);
                        if (m == null)
                            return false;
                        if (agent.AgentMaximumActiveJobs <= m.agent.GetCountOfActiveOperation(agent.AgentName))
                            return false;
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
        }

        private class HsmAgentResourceResource : HsmResource
        {
            public HsmAgentResourceResource(JobManager jobManager)
                : base(jobManager)
            {
            }

            /// <summary>
            /// Splits the "agent/resource" name built in Create and checks the named resource: tape
            /// devices by drive busyness, other resources by preparing the agent and requiring that
            /// none of them is left unmounted.
            /// </summary>
            public override bool IsAvalable()
            {
                using (BackupSolutionEntities db = new BackupSolutionEntities(new EntityConnection(Settings.Default.connectionString)))
                {
                    // Only the first two parts are read, so a resource name that itself contains
                    // '/' is cut at that point.
                    string[] ss = Name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    string agentName = ss[0];
                    var agent = db.Agent.Single(agent1 => agentName == agent1.AgentName);
                    var resources = agent.AgentResource.Where(resource => ss[1] == resource.AgentResourceName).ToList();
                    resources.RemoveAll(o => o == null);
                    string[] arr = resources.Select(o => o.AgentResourceName).ToArray();
                    string[] notMount = new string[] { };
                    // All is true for an empty list, so a resource name that matches nothing takes
                    // the tape-drive path with an empty array.
                    if (resources.All(resource => resource.ResourceType == (int)ResourceType.TAPEDEVICE))
                    {
                        if (_jobManager.checkTapeDriveIfBusy(agent.AgentName, arr, 1, out notMount))
                            return false;
                    }
                    else
                    {
                        try
                        {


                            var m = _jobManager.agentManager.AgentPrepration(agent.AgentName, arr, out notMount);
                            if (m == null)
                                return false;
                            if (notMount.Count() != 0)
                                return false;
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    }


                    return true;
                }
            }
        }

        #endregion
    }
}
