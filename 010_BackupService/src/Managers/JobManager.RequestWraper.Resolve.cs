/*
 * Enumerates the possible assignments of agent resources and tapes to the packs of a request, and
 * turns address strings into packs. ResolveFileSystemRequestByTapePool handles one pack per PackId
 * at each level. It binds a device and/or tape to the first pack of each group. When no PackId
 * repeats, it stores a snapshot of packList in listOfPackList; otherwise it recurses on the
 * remaining packs, with the device or tape just used removed from the candidates. A tape fits a
 * device when the device's metadata entry named by _supportedFormat parses to the tape's
 * TapeFormat. SchemeResolver reads the database to build a pack from a backup:, tape: or other
 * address, and marks packs that still need a tape from tapePool.
 */
using BackupService.Data;
using GALROVEL.FileSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using QueryManagerCacheAndNotification;

namespace BackupService.Managers
{
    public partial class JobManager : DataChangesAwareInterface, IDisposable
    {
        private partial class RequestWraper
        {
            /// <summary>
            /// Try to satisfy by simple resources. packList elements supposed to have field agentResource is null
            /// for each <seealso cref="ars"/> element or tape pool element depend on <seealso cref="tapePool"/> field
            /// </summary>
            /// <param name="ars">supposed to be sorted by statistic of quntity tapes with empty space;</param>
            /// <param name="ts">supposed to be sorted by statistic of number of ars element sutability</param>
            private void ResolveFileSystemRequestByTapePool(IEnumerable<AgentResource> ars, IEnumerable<Tape> ts, IEnumerable<pack> pl)
            {
                // Base case: each PackId occurs once, so every assignment made below completes a
                // candidate and is recorded rather than recursed on. pl must not be empty, because
                // First() below would throw.
                if (pl.GroupBy(pack => { return pack.PackId; }).All(packs => packs.Count() == 1))
                {
                    // Only the first pack decides whether devices still have to be chosen. The
                    // packs are assumed to be uniform in this respect.
                    if (pl.First().agentResource == null)
                        foreach (AgentResource ar in ars)
                        {
                            // Pool-bound packs need both a device and a tape, so every tape this
                            // device supports is paired with it in turn.
                            if (pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.First()).Any(pack => pack.bindToTapePool))
                            {
                                foreach (Tape t in ts.Where(o => { return ar.AgentResourceMetaData.Any(k => k.MetadataName == _supportedFormat && int.Parse(k.MetadataValue) == o.TapeFormat); }))
                                {
                                    foreach (pack p in pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.First()))
                                        if (p.bindToTapePool)
                                        {
                                            // The same device and tape go to every pool-bound pack
                                            // at this level. Each later tape overwrites them on
                                            // the same pack objects.
                                            p.agentResource = ar;
                                            p.tape = t;
                                        }
                                    // Each element of packList is copied into a new pack.
                                    // Reassigning fields on the original packs in the next
                                    // iteration therefore leaves this stored candidate unchanged.
                                    pack[] pac = new pack[packList.Count]; for (int i = 0; i < packList.Count; i++) pac[i] = new pack( packList[i]);
                                    List<pack> s = new List<pack>( pac);
                                    // The key is built from the copied list, so each recorded
                                    // combination has its own resource collection.
                                    listOfPackList.Add(InnerResourceCollection.Create(jm, s), s);
                                }
                            }
                            else
                            {
                                // Without pool binding, the device is attached only to packs whose
                                // fixed tape it supports. The flag records whether this device
                                // matched at least one pack.
                                bool flag = false;
                                foreach (pack p in pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.First()))
                                    if ((p.tape != null) && (ar.AgentResourceMetaData.Any(k => k.MetadataName == _supportedFormat && int.Parse(k.MetadataValue) == p.tape.TapeFormat)))
                                    {
                                        p.agentResource = ar;
                                        flag = true;
                                    }
                                // A device that fits none of the fixed tapes produces no
                                // candidate.
                                if (flag)
                                {
                                    pack[] pac = new pack[packList.Count]; for (int i = 0; i < packList.Count; i++) pac[i] = new pack(packList[i]);
                                    List<pack> s =new List<pack>(pac);
                                    listOfPackList.Add(InnerResourceCollection.Create(jm, s), s);
                                }
                            }
                        }
                    else if (pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.First()).Any(pack => pack.bindToTapePool))
                    {
                        // With devices already fixed, tapes are tried only when the device of every
                        // pool-bound first-of-group pack supports the tape's format.
                        foreach (Tape t in ts.Where(o => { return pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.First()).Where(pack => pack.bindToTapePool).All(pack => pack.agentResource.AgentResourceMetaData.Any(p => { return (p.MetadataName == _supportedFormat && int.Parse(p.MetadataValue) == o.TapeFormat); })); }))
                        {
                            foreach (pack p in pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.First()))
                                if (p.bindToTapePool)
                                    p.tape = t;
                            pack[] pac = new pack[packList.Count]; for (int i = 0; i < packList.Count; i++) pac[i] = new pack(packList[i]);
                            List<pack> s =new List<pack>(pac);
                            listOfPackList.Add(InnerResourceCollection.Create(jm, s), s);
                        }
                    }
                    else
                    {
                        // Devices and tapes are both already set here, so nothing is enumerated. A
                        // pack whose device cannot read its tape's format aborts the whole
                        // resolution with an exception.
                        if (pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.First()).Any(pack => pack.tape != null && !(pack.agentResource.AgentResourceMetaData.Any(p => { return (p.MetadataName == _supportedFormat && int.Parse(p.MetadataValue) == pack.tape.TapeFormat); }))))
                            throw new Exception("Supporting problems");        
                        // Exactly one candidate is recorded in this branch.
                        pack[] pac = new pack[packList.Count]; for (int i = 0; i < packList.Count; i++) pac[i] = new pack(packList[i]);
                        List<pack> s =new List<pack>(pac);
                        listOfPackList.Add(InnerResourceCollection.Create(jm, s), s);
                    }
                }
                else
                {
                    // Recursive case: some PackId occurs more than once. After the first pack of
                    // each group is bound, the rest are resolved with fewer candidates. For
                    // example, PackIds A, A, B are handled as {A#1, B} at this level and {A#2} in
                    // the recursive call, which is then a base case.
                    if (pl.First().agentResource == null)
                        foreach (AgentResource ar in ars)
                        {
                            // Same choice as in the base case, but each assignment leads to a
                            // deeper call instead of a snapshot.
                            if (pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.First()).Any(pack => pack.bindToTapePool))
                            {
                                foreach (Tape t in ts.Where(o => { return ar.AgentResourceMetaData.Any(k => k.MetadataName == _supportedFormat && int.Parse(k.MetadataValue) == o.TapeFormat); }))
                                {
                                    foreach (pack p in pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.First()))
                                        if (p.bindToTapePool)
                                        {
                                            p.agentResource = ar;
                                            p.tape = t;
                                        }
                                    // Both the chosen device and tape are excluded for the
                                    // remaining packs, so no two levels share them. Skip(1) per
                                    // group drops the packs just bound.
                                    ResolveFileSystemRequestByTapePool(ars.Except(new AgentResource[] { ar }), ts.Except(new Tape[] { t }), pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.Skip(1)).SelectMany(packs => packs));
                                }
                            }
                            else
                            {
                                // Only the device is chosen here, because the tapes are fixed by
                                // the packs themselves.
                                bool flag = false;
                                foreach (pack p in pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.First()))
                                    if ((p.tape != null) && (ar.AgentResourceMetaData.Any(k => k.MetadataName == _supportedFormat && int.Parse(k.MetadataValue) == p.tape.TapeFormat)))
                                    {
                                        p.agentResource = ar;
                                        flag = true;
                                    }
                                // Only the device is removed from the candidates; ts passes on
                                // whole, since no tape was taken from it.
                                if (flag)
                                    ResolveFileSystemRequestByTapePool(ars.Except(new AgentResource[] { ar }), ts, pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.Skip(1)).SelectMany(packs => packs));
                            }
                        }
                    else if (pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.First()).Any(pack => pack.bindToTapePool))
                    {
                        // Devices are already fixed at this level, so only tapes are enumerated
                        // and ars passes on unchanged.
                        foreach (Tape t in ts.Where(o => { return pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.First()).Where(pack => pack.bindToTapePool).All(pack => pack.agentResource.AgentResourceMetaData.Any(p => { return (p.MetadataName == _supportedFormat && int.Parse(p.MetadataValue) == o.TapeFormat); })); }))
                        {
                            foreach (pack p in pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.First()))
                                if (p.bindToTapePool)
                                    p.tape = t;
                            // The used tape is removed so that deeper levels pick a different one.
                            ResolveFileSystemRequestByTapePool(ars, ts.Except(new Tape[] { t }), pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.Skip(1)).SelectMany(packs => packs));
                        }
                    }
                    else
                    {
                        // Fully fixed packs are only checked for format compatibility before
                        // resolving the next level.
                        if (pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.First()).Any(pack => pack.tape != null && !(pack.agentResource.AgentResourceMetaData.Any(p => { return (p.MetadataName == _supportedFormat && int.Parse(p.MetadataValue) == pack.tape.TapeFormat); }))))
                            throw new Exception("Supporting problems");
                        // Candidate lists are unchanged because nothing was assigned at this
                        // level.
                        ResolveFileSystemRequestByTapePool(ars, ts, pl.GroupBy(pack => { return pack.PackId; }).Select(packs => packs.Skip(1)).SelectMany(packs => packs));
                    }
                }
                
            }

            private pack SchemeResolver(string str,pack.PackKey key)
            {
                // The context is disposed when the method returns. The entities placed on the pack
                // are loaded while it is open.
                using (BackupSolutionEntities db = new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(global::BackupService.Properties.Settings.Default.connectionString)))
                {
                    pack p = new pack(); p.key = key;
                    // Because of the double slash after the scheme, index 1 is empty and names
                    // start at index 2.
                    string[] strsplit = str.Split(new char[] { '/' });
                    // The scheme comparison ignores case.
                    if (strsplit[0].ToLower() == "backup:")
                    {
                        string strsplit2 = strsplit[2];
                        p.agent = db.Agent.SingleOrDefault(o => o.AgentName == strsplit2);
                        string strsplit3 = strsplit[3];
                        // The resource name is looked up only among the resources of the named
                        // agent. SingleOrDefault yields null when there is no match.
                        p.agentResource = db.AgentResource.SingleOrDefault(o => o.AgentResourceName == strsplit3 && o.AgentId == p.agent.AgentId);
                        if (p.agentResource != null)
                        {
                            if (p.agentResource.ResourceType == (int)ResourceType.TAPEDEVICE)
                            {
                                // For a tape device, the fifth part names the tape. With fewer
                                // parts, the pack gets no tape and str is left unset.
                                if (strsplit.Count() >= 5)
                                {
                                    string strsplit4 = strsplit[4];
                                    p.tape = db.Tape.Single(o => o.TapeName == strsplit4);
                                    // SingleOrDefault also throws if the drive has more than one
                                    // matching format entry.
                                    if (p.agentResource.AgentResourceMetaData.SingleOrDefault( o => { return o.MetadataName == _supportedFormat && int.Parse(o.MetadataValue) == p.tape.TapeFormat; }) == null)
                                        throw new Exception("Tape " + p.tape.TapeName + "cant supported by tapedrive " + p.agentResource.AgentResourceName);

                                    // In the example, the path after the tape becomes "dir/f".
                                    p.str = String.Join("/", strsplit.Skip(5));
                                }
                            }
                            else
                            {
                                // Non-tape resources have no tape segment, so the path starts at
                                // index 4.
                                p.str = String.Join("/", strsplit.Skip(4));
                            }
                            p.bindToTapePool = false;
                        }
                    }
                    else if (strsplit[0].ToLower() == "tape:")
                    {
                        // Without a pool, the tape is named explicitly and must exist exactly
                        // once, or Single throws.
                        if (tapePool == null)
                        {
                            string strsplit2 = strsplit[2];
                            p.tape = db.Tape.Single(o => o.TapeName == strsplit2);
                            p.str = String.Join("/", strsplit.Skip(3));
                        }
                        else
                        {
                            // With a pool, no tape name is read, so the path starts right after
                            // the empty segment. The tape is chosen later by
                            // ResolveFileSystemRequestByTapePool.
                            p.str = String.Join("/", strsplit.Skip(2));
                            p.bindToTapePool = true;
                            p.TapePool = tapePool;//will be resolved
                        }

                    }
                    else
                    {
                        // Any other scheme names a resource directly. First takes the first one
                        // with that name across all agents and throws if none exists.
                        string strsplit2 = strsplit[2];
                        p.agentResource = db.AgentResource.First(o => o.AgentResourceName == strsplit2);
                        p.bindToTapePool = false;
                        p.str = String.Join("/", strsplit.Skip(3));
                    }
                    // Fields not set by the matched branch keep the defaults from new pack().
                    return p;
                }

            }
        }
    }
}
