/*
 * Loads a running job request and turns its protocol object into packs, then finds an agent, agent
 * resources and tapes that can serve it. The constructor reads the request from the database and
 * gets the job type from findWhich. It fills packList according to that type, keeps copies in
 * rawPackList and then resolves at once. Resolution uses either the one agent named by the packs
 * or, in turn, each agent of the targeted agent pool. Before each pool agent is tried, packList is
 * rebuilt from rawPackList. The mock resource management unit gives a request-id-based identity
 * for resource manager debugging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.IO;
using QueryManagerCacheAndNotification;
using GALROVEL.ResourceManager;
using BackupService.Data;
using BackupService.Properties;
using DataToBusinessSynthesizer;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters;
using BackupSolutionSharedLib;
using System.IO.Ports;

namespace BackupService.Managers
{
    /// <summary>
    /// Implements a queue to hold all running job requests and handle their sequential
    /// execution
    /// </summary>
    public partial class JobManager : IDisposable, DataChangesAwareInterface
    {
        /// <summary>
        /// used at debug for checking resource manager deadlock
        /// </summary>
        public partial class MockResourceManagementUnit : IResourceManagementUnit
        {
            /// <summary>
            /// Identity comes only from the running job request id. Run, Failed, Error, GetOrdinal
            /// and ResourceCollection throw NotImplementedException, so only the identity members
            /// and the ChosenResourceCollection getter can be used.
            /// </summary>
            public MockResourceManagementUnit(RunningJobRequest runningJobRequest)
            {
                this.Id = runningJobRequest.RunningJobRequestId;
            }

            #region IResourceManagementUnit Members 

            public bool Run(IResourceCollection releaseable)
            {
                throw new NotImplementedException();
            }

            public IResourceCollection ChosenResourceCollection
            {
                get;
                private set;
            }

            public void Failed(Exception exception)
            {
                throw new NotImplementedException();
            }

            #endregion

            #region IEquatable Members

            /// <summary>
            /// Equality looks at Id alone, so two mocks built from requests with id 5 are equal
            /// whatever their other state.
            /// </summary>
            public bool Equals(IResourceManagementUnit other)
            {
                return object.Equals(this.Id, other.Id);
            }
            #endregion

            public override bool Equals(object obj)
            {
                return this.Equals((IResourceManagementUnit)obj);
            }

            /// <summary>
            /// The hash comes from Id, matching Equals, so these units behave consistently as set
            /// or dictionary keys.
            /// </summary>
            public override int GetHashCode()
            {
                return this.Id.GetHashCode();
            }

            #region IResourceManagementUnit Members


            public long Id { get; set; }
            #endregion

            public void Error(IResourceManager releaseable, Exception exception)
            {
                throw new NotImplementedException();
            }

            public int GetOrdinal()
            {
                throw new NotImplementedException();
            }

            public List<IResourceCollection> ResourceCollection
            {
                get { throw new NotImplementedException(); }
            }
        }

        /// <summary>
        /// Pairs an arbitrary state object with a path; the path starts as an empty string rather
        /// than null.
        /// </summary>
        private class PromptKey
        {
            public object state;
            public String path = "";
            public PromptKey()
            {
            }
        }

        #region Helper Classes
        partial class RequestWraper
        {

            public RunningJobRequest RunningJobRequest
            {
                get;
                set;
            }

            public ExistanceActionEnum ExistanceActionEnum
            {
                get;
                set;
            }

            public int MetaDataLevel
            {
                get;
                set;
            }

            /// <summary>
            /// Set once in the constructor from findWhich and used to pick how packs are built.
            /// </summary>
            public JobTypes jobtype;
            /// <summary>
            /// Working list that resolution changes; in agent pool mode it is rebuilt before each
            /// agent is tried.
            /// </summary>
            List<pack> packList = new List<pack>();
            /// <summary>
            /// Copies of the packs taken before any resolution, used as the clean template for each
            /// pool agent.
            /// </summary>
            List<pack> rawPackList;
            public Dictionary<InnerResourceCollection, List<pack>> listOfPackList = new Dictionary<InnerResourceCollection, List<pack>>();
            AgentPool agentPool;
            TapePool tapePool;
            JobManager jm;
            /// <summary>
            /// Resolution runs inside the constructor, so creating a wrapper throws when no agent
            /// can serve the request.
            /// </summary>
            public RequestWraper(RunningJobRequest runningJobRequest, JobManager jm)
            {
                this.jm = jm;
                // Placeholder only; findWhich replaces it through its out parameter.
                object protocolObj = new object();
                using (var bse = new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Settings.Default.connectionString)))
                {
                    // Single throws if the request id matches no row or several. FileSystemJob and
                    // Job are loaded eagerly, so they stay readable after this context is
                    // disposed.
                    var rjr = bse.RunningJobRequest.Include("FileSystemJob").Include("FileSystemJob.Job").Single(o => o.RunningJobRequestId == runningJobRequest.RunningJobRequestId);
                    this.RunningJobRequest = rjr;
                    // A null pool here means the packs themselves must name the agent.
                    // GetResolvedFileSystemRequest relies on this.
                    agentPool = rjr.FileSystemJob.JobTargetedAgentPoolId.HasValue ? rjr.FileSystemJob.AgentPool : null;
                    tapePool = rjr.FileSystemJob.JobTargetedTapePoolId.HasValue ? rjr.FileSystemJob.TapePool : null;
                    jobtype = findWhich(rjr, out protocolObj);
                    switch (jobtype)
                    {
                        case JobTypes.Copy:
                            {
                                // Copy items are numbered from 1, and the To and From packs of an
                                // item share that PackId. Two items give (To,1), (From,1), (To,2),
                                // (From,2). Only the first destination of each item is used.
                                int i = 0;
                                ExistanceActionEnum = ((FileSystemRequestCopy)protocolObj).ExistanceAction;
                                MetaDataLevel = ((FileSystemRequestCopy)protocolObj).MetaDataLevel;
                                foreach (var item in ((FileSystemRequestCopy)protocolObj).CopyItem)
                                {
                                    i++;
                                    var temp = SchemeResolver(item.to.First(), pack.PackKey.To);
                                    temp.PackId = i;
                                    // Metadata is attached only to the To pack, not to the From
                                    // pack.
                                    temp.MetaData = item.MetaData;


                                    packList.Add(temp);
                                    temp = SchemeResolver(item.from, pack.PackKey.From);
                                    temp.PackId = i;
                                    packList.Add(temp);
                                }
                                break;
                            }
                        case JobTypes.Format:
                            {
                                packList.Add(SchemeResolver(((FileSystemRequestFormat)protocolObj).newName, pack.PackKey.NewName));
                                break;
                            }
                        case JobTypes.RawCopy:
                            {
                                var from = SchemeResolver(((FileSystemRequestRawCopy)protocolObj).From, pack.PackKey.From);
                                packList.Add(from);
                                // One From pack, then NumberOfCopies To packs that copy the agent
                                // and tape pool binding of From. Three copies give four packs;
                                // zero copies give only the From pack.
                                for (int i = 0; i < ((FileSystemRequestRawCopy)protocolObj).NumberOfCopies; i++)
                                {
                                    var temp = new pack()
                                    {
                                        agent = from.agent,
                                        bindToTapePool = from.bindToTapePool,
                                        TapePool = from.TapePool,
                                        key = pack.PackKey.To
                                    };
                                    packList.Add(temp);
                                }

                                break;
                            }
                        case JobTypes.Delete:
                            packList.Add(SchemeResolver(((FileSystemRequestDelete)protocolObj).from, pack.PackKey.From));
                            break;

                        case JobTypes.Enumerate:
                            packList.Add(SchemeResolver(((FileSystemRequestEnumerateFileSystemEntries)protocolObj).path, pack.PackKey.Path));
                            break;

                        case JobTypes.Rename:
                            // Rename resolves its old name under the Path key.
                            packList.Add(SchemeResolver(((FileSystemRequestRename)protocolObj).OldName, pack.PackKey.Path));
                            break;

                        case JobTypes.CurrentTape:
                            packList.Add(SchemeResolver(((FileSystemRequestCurrentTape)protocolObj).path, pack.PackKey.Path));
                            break;
                        case JobTypes.GetSize:
                            packList.Add(SchemeResolver(((FileSystemRequestGetSize)protocolObj).path, pack.PackKey.Path));
                            break;
                        // FormatLocalReq is refused here. A job type with no case leaves packList
                        // empty.
                        case JobTypes.FormatLocalReq:
                            throw new Exception("Unknown");
                    }
                    // Copies are made through pack's copy constructor before the resolution steps
                    // change agents and resources on packList.
                    rawPackList = new List<pack>();
                    foreach (var item in packList)
                    {
                        rawPackList.Add(new pack(item));
                    }
                    GetResolvedFileSystemRequest();
                }
            }
            /// <summary>
            /// Exactly one source of agent is allowed. Packs without agents and no pool is invalid,
            /// and packs with agents plus a pool is invalid. Packs with agents and no pool use a
            /// single agent, while a pool alone means each of its agents is tried.
            /// </summary>
            void GetResolvedFileSystemRequest()
            {
                using (var bse = new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Settings.Default.connectionString)))
                {
                    var packwithagents = packList.Where(o => o.agent != null);

                    if (!packwithagents.Any() && agentPool == null)
                        throw new Exception("Invalid Request");
                    if (packwithagents.Any() && agentPool != null)
                        throw new Exception("Invalid Request");
                    if (packwithagents.Any() && agentPool == null)
                    {
                        // All packs with an agent must reduce to exactly one distinct pack under
                        // EqualityComparer. That pack's agent is then used.
                        if (!packwithagents.Distinct(new EqualityComparer()).Count().Equals(1))// chun join asli be etelaat agenti manand too avalin copy az input boodan bayad az yek agent bashand
                            throw new Exception("Invalid Request");
                        var agent = packwithagents.Distinct(new EqualityComparer()).Single().agent;
                        try
                        {
                            ResolveFileSystemRequestByAgent(agent, bse);
                        }
                        catch (Exception e)
                        {
                            // Rethrows with the original exception text added to the message.
                            throw new Exception("maybe agent dont have required resources and " + e);
                        }

                    }
                    else
                    {
                        // Agents are read through this context from the pool's Agent_AgentPool
                        // links.
                        foreach (var item in bse.AgentPool.Single(o => o.AgentPoolId == agentPool.AgentPoolId).Agent_AgentPool.Select(o => o.Agent))
                        {
                            // Starts from fresh copies so bindings made for the previous agent
                            // don't carry over.
                            packList = new List<pack>();
                            foreach (var item1 in rawPackList)
                            {
                                packList.Add(new pack(item1));
                            }
                            try
                            {
                                // A failure for one agent is ignored, and the loop moves on to the
                                // next agent.
                                ResolveFileSystemRequestByAgent(item, bse);
                            }
                            catch (Exception)
                            {

                            }
                        }

                        // After every pool agent has been tried, an empty listOfPackList means
                        // none of them could serve the request.
                        if (listOfPackList.Count == 0)
                        {
                            throw new Exception("not agent in this agent pool can handle this request");
                        }
                    }
                }
            }
            /// <summary>
            /// Binds every pack to the given agent and works out which of its tape devices are
            /// still free. It then passes those devices, the usable tapes and the packs on to tape
            /// pool resolution.
            /// </summary>
            void ResolveFileSystemRequestByAgent(Agent temp, BackupSolutionEntities bse)
            {
                List<AgentResource> agentResourceCheckList = new List<AgentResource>();
                packList.ForEach((p) =>
                {
                    // A resource owned by another agent is swapped for the resource of the same
                    // name on this agent. Single throws when this agent has no such resource, and
                    // that throw makes this agent fail.
                    if (p.agentResource != null && p.agentResource.AgentId != temp.AgentId)
                        p.agentResource = bse.AgentResource.Single(o => o.AgentId == temp.AgentId && o.AgentResourceName == p.agentResource.AgentResourceName);
                });
                // Starts with every tape device resource of this agent as a candidate.
                agentResourceCheckList.AddRange(bse.AgentResource.Where(o => o.ResourceType == (int)ResourceType.TAPEDEVICE && o.AgentId == temp.AgentId));
                // Removes devices that packs already use, so the check list keeps only unused
                // devices. Every pack gets this agent.
                packList.ForEach((p) =>
                    {
                        var temp1 = agentResourceCheckList.Where(o => o.AgentResourceId == p.agentResource.AgentResourceId);
                        p.agent = temp;
                        if (p.agentResource != null && temp1.Count() != 0)
                            agentResourceCheckList.Remove(temp1.Single());

                    });

                // Only tapes in the pool that are not retired count; the list is empty when there
                // is no pool.
                var tapeCheckList = tapePool == null ?
                    new List<Tape>() :
                    tapePool.Tape_TapePool.Where(o => !o.Tape.Retired).Select(o => o.Tape).ToList();
                // A pool that has no tape left which isn't retired makes this agent fail.
                if (tapePool != null && !tapeCheckList.Any())
                    throw new Exception("Not any ready tape in tapepool");
                ResolveFileSystemRequestByTapePool(agentResourceCheckList, tapeCheckList, packList);
            }
        }
        #endregion
    }
}
