/*
 * Nested work items that JobManager uses to run single file-system job requests (size query, mount
 * or unmount, format, delete, enumerate) against the agent of the chosen resource collection,
 * which is reached through the WorkDispatch back-reference. Each item works from a pack holding
 * the agent, resource, optional tape and relative path. Each Execute follows the same order: mark
 * the tape's requested place, open an agent ticket where one is needed, then release the semaphore
 * so the slow agent work runs after it. The agent call and any database update come next, the
 * outcome is reported through postScenario or failScenario, and a finally closes any ticket that
 * was opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using System.Data.Entity.Core.Objects;
using BackupService.Data;
using BackupSolutionSharedLib;
using QueryManagerCacheAndNotification;

namespace BackupService.Managers
{
    public partial class JobManager : DataChangesAwareInterface, IDisposable
    {
        /// <summary>
        /// Asks the agent for the size of a path; it has no ticket and posts no completion here,
        /// and an error goes to failScenario.
        /// </summary>
        private sealed class GetSizeWork
        {
            /// <summary>
            /// Source location; the tape segment is added to the agent path only when tape is set.
            /// </summary>
            public pack path;
            /// <summary>
            /// Released in a finally once the tape place has been set, even if that call throws.
            /// </summary>
            public SemaphoreSlim semaphoreSlim;
            /// <summary>
            /// Gives access to the job manager, the running request and the chosen resource
            /// collection.
            /// </summary>
            public WorkDispatch outer;

            internal void Execute()
            {
                try
                {
                    try
                    {
                        if (path.tape != null)
                        {
                            // Marks the tape by agent/resource/tape name, without the relative
                            // path, before the agent touches it.
                            outer.scope.jobManager.setTapeRequestedPlace(path.agent.AgentName + "/" + path.agentResource.AgentResourceName + "/" + path.tape.TapeName, false);
                        }
                    }
                    finally
                    {
                        semaphoreSlim.Release();
                    }
                    ((InnerResourceCollection)outer.scope.packList.ChosenResourceCollection).jmu.agent.GetSize(path.agent.AgentName + "/" + path.agentResource.AgentResourceName + "/" + (path.tape != null ? path.tape.TapeName + "/" : "") + path.str);
                }
                catch (Exception ex)
                {
                    outer.scope.jobManager.failScenario(outer.runningJobRequest.RunningJobRequestId, ex.ToString(), JobTypes.Delete, false);
                }
            }
        }

        /// <summary>
        /// Mounts or unmounts a path on the agent depending on the request's MountUnMount flag, and
        /// on unmount clears the tape's stored current place.
        /// </summary>
        private sealed class MountWork
        {
            public pack path;
            public SemaphoreSlim semaphoreSlim;
            public FileSystemRequestCurrentTape fileSystemRequestEnumerateFileSystemEntries;
            public WorkDispatch outer;

            internal void Execute()
            {
                // Zero means no ticket was opened, so the finally knows whether CloseTicket is
                // due.
                long ticket = 0L;
                // Resource and tape segments are each optional; for agent A, resource R, no tape
                // and str "docs" this gives "A/R/docs", and with tape T it gives "A/R/T/docs".
                string fullPath = path.agent.AgentName + "/" + (path.agentResource == null ? "" : path.agentResource.AgentResourceName + "/") + (path.tape != null ? path.tape.TapeName + "/" : "") + path.str;
                try
                {
                    try
                    {
                        if (path.tape != null)
                        {
                            outer.scope.jobManager.setTapeRequestedPlace(path.agent.AgentName + "/" + path.agentResource.AgentResourceName + "/" + path.tape.TapeName, false);
                        }
                        // The ticket is opened before the semaphore is released, so the path is
                        // claimed before this item lets the next step go on.
                        ticket = ((InnerResourceCollection)outer.scope.packList.ChosenResourceCollection).jmu.agent.OpenTicket(fullPath);
                    }
                    finally
                    {
                        semaphoreSlim.Release();
                    }

                    // True mounts for this running request; false unmounts and then updates the
                    // database.
                    if (fileSystemRequestEnumerateFileSystemEntries.MountUnMount)
                    {
                        ((InnerResourceCollection)outer.scope.packList.ChosenResourceCollection).jmu.agent.Mount(fullPath, outer.runningJobRequest.RunningJobRequestId);
                    }
                    else
                    {
                        ((InnerResourceCollection)outer.scope.packList.ChosenResourceCollection).jmu.agent.UnMount(fullPath);
                        using (var entity = new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(BackupService.Properties.Settings.Default.connectionString)))
                        {
                            outer.scope.jobManager.backupServiceNotificator.registerOneTimeBroker(entity);
                            // Single throws if the tape row is missing, and this line reads
                            // path.tape.TapeId, so an unmount with no tape fails the scenario
                            // through the catch.
                            entity.Tape.Single(o => o.TapeId == path.tape.TapeId).TapeCurrentPlace = null;
                            entity.SaveChanges();
                        }
                    }

                    outer.scope.jobManager.postScenario(outer.runningJobRequest.RunningJobRequestId, JobTypes.CurrentTape, "Completed", DateTime.Now);
                }
                catch (Exception ex)
                {
                    outer.scope.jobManager.failScenario(outer.runningJobRequest.RunningJobRequestId, ex.ToString(), JobTypes.CurrentTape, false);
                }
                finally
                {
                    // Errors from CloseTicket are swallowed so they cannot replace the scenario
                    // result that was already posted or failed.
                    if (ticket != 0L)
                    {
                        try
                        {
                            ((InnerResourceCollection)outer.scope.packList.ChosenResourceCollection).jmu.agent.CloseTicket(fullPath, ticket);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Formats a tape through the agent, deletes the tape's stored file-system tree, and saves
        /// the new capacity, remaining space and tape info on the tape row.
        /// </summary>
        private sealed class FormatWork
        {
            /// <summary>
            /// Names the tape to format; agent, resource and tape are all read from it.
            /// </summary>
            public pack newName;
            public SemaphoreSlim semaphoreSlim;
            /// <summary>
            /// Supplies the target format, converted by name into the agent's FileSystemType enum.
            /// </summary>
            public FileSystemRequestFormat fileSystemRequestFormat;
            public WorkDispatch outer;

            internal void Execute()
            {
                long ticket = 0L;
                // Built inside the try below, so a missing tape or resource fails the scenario.
                // The finally block needs this same path to close the ticket.
                string tapePath = null;
                try
                {
                    try
                    {
                        tapePath = newName.agent.AgentName + "/" + newName.agentResource.AgentResourceName + "/" + newName.tape.TapeName;
                        if (newName.tape != null)
                        {
                            outer.scope.jobManager.setTapeRequestedPlace(tapePath, false);
                        }
                        ticket = ((InnerResourceCollection)outer.scope.packList.ChosenResourceCollection).jmu.agent.OpenTicket(tapePath);
                    }
                    finally
                    {
                        semaphoreSlim.Release();
                    }

                    // The format value is mapped by its enum name, so a name with no match in
                    // FileSystemType makes Enum.Parse throw and the scenario fail.
                    GALROVEL.FileSystem.DestinationInfo destination = ((InnerResourceCollection)outer.scope.packList.ChosenResourceCollection).jmu.agent.Format(tapePath, (GALROVEL.FileSystem.FileSystemType)Enum.Parse(typeof(GALROVEL.FileSystem.FileSystemType), fileSystemRequestFormat.format.ToString()), newName.tape.Compressed, outer.runningJobRequest.RunningJobRequestId);

                    using (var entity = new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(BackupService.Properties.Settings.Default.connectionString)))
                    {
                        RunningJobRequest request = entity.RunningJobRequest.Single(o => o.RunningJobRequestId == outer.runningJobRequest.RunningJobRequestId);
                        // The tape name is the last segment of newName in the stored job request
                        // after trailing slashes are trimmed; for "a/r/T1/" the segments are a, r,
                        // T1, so the name is T1.
                        string[] segments = ((FileSystemRequestFormat)FileSystemRequest.deserialize(new StringReader(request.FileSystemJob.JobRequest)).Item).newName.TrimEnd('/').Split('/');
                        string tapename = segments.Last();
                        Tape tape = entity.Tape.Single(o => o.TapeName == tapename);

                        // The query is re-run on every pass and selects only entries with no
                        // FileSystemEntry1 children, so the tree is removed bottom-up and no entry
                        // is deleted while it still has children; a tree three levels deep takes
                        // three passes.
                        IQueryable<FileSystemEntry> leaves = entity.FileSystemEntry.Where(o => o.TapeId == tape.TapeId && !o.FileSystemEntry1.Any());
                        entity.SaveChanges();
                        while (leaves.Any())
                        {
                            foreach (FileSystemEntry entry in leaves)
                            {
                                entity.DeleteObject(entry);
                            }
                            // Saving after each pass turns parents that are now childless into
                            // leaves for the next pass.
                            entity.SaveChanges();
                        }

                        // The broker is registered on this context before the tape update below is
                        // saved.
                        outer.scope.jobManager.backupServiceNotificator.registerOneTimeBroker(entity);

                        if (destination.TapeInfo != null)
                        {
                            // The agent's TapeInfo list is stored on the tape as an XML string.
                            var serializer = new XmlSerializer(typeof(List<GALROVEL.FileSystem.TapeInfo>));
                            var builder = new StringBuilder();
                            serializer.Serialize(new StringWriter(builder), destination.TapeInfo);
                            tape.Info = builder.ToString();
                        }

                        // The agent reports ulong sizes; explicit casts store them in the long
                        // tape columns.
                        tape.TapeCapacity = (long)destination.Capacity;
                        tape.TapeRemaining = (long)destination.Remaining;
                        outer.scope.jobManager.setTapeParameters(tape);
                        entity.SaveChanges();

                        // The request is deserialized again so the posted result text is the
                        // requested newName.
                        outer.scope.jobManager.postScenario(request.RunningJobRequestId, JobTypes.Format, ((FileSystemRequestFormat)FileSystemRequest.deserialize(new StringReader(request.FileSystemJob.JobRequest)).Item).newName, DateTime.Now);
                    }
                }
                catch (Exception ex)
                {
                    outer.scope.jobManager.failScenario(outer.runningJobRequest.RunningJobRequestId, ex.ToString(), JobTypes.Format, false);
                }
                finally
                {
                    if (ticket != 0L)
                    {
                        try
                        {
                            ((InnerResourceCollection)outer.scope.packList.ChosenResourceCollection).jmu.agent.CloseTicket(tapePath, ticket);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a path through the agent for the running request and posts completion; no ticket
        /// is opened.
        /// </summary>
        private sealed class DeleteWork
        {
            public pack from;
            public SemaphoreSlim semaphoreSlim;
            public WorkDispatch outer;

            internal void Execute()
            {
                try
                {
                    try
                    {
                        if (from.tape != null)
                        {
                            outer.scope.jobManager.setTapeRequestedPlace(from.agent.AgentName + "/" + from.agentResource.AgentResourceName + "/" + from.tape.TapeName, false);
                        }
                    }
                    finally
                    {
                        semaphoreSlim.Release();
                    }
                    ((InnerResourceCollection)outer.scope.packList.ChosenResourceCollection).jmu.agent.Delete(from.agent.AgentName + "/" + from.agentResource.AgentResourceName + "/" + (from.tape != null ? from.tape.TapeName + "/" : "") + from.str, outer.runningJobRequest.RunningJobRequestId);
                    outer.scope.jobManager.postScenario(outer.runningJobRequest.RunningJobRequestId, JobTypes.Delete, "Completed", DateTime.Now);
                }
                catch (Exception ex)
                {
                    outer.scope.jobManager.failScenario(outer.runningJobRequest.RunningJobRequestId, ex.ToString(), JobTypes.Delete, false);
                }
            }
        }

        /// <summary>
        /// Enumerates a folder on the agent page by page and rebuilds the stored file-system
        /// entries under that folder for the tape the agent names in its result.
        /// </summary>
        private sealed class EnumerateWork
        {
            public pack path;
            public SemaphoreSlim semaphoreSlim;
            public FileSystemRequestEnumerateFileSystemEntries fileSystemRequestEnumerateFileSystemEntries;
            /// <summary>
            /// The nullable filters are passed as they are on every enumeration call.
            /// </summary>
            public DateTime? notaccessfrom;
            public DateTime? modifiedafter;
            public DateTime? createafter;
            public bool? archivebit;
            public WorkDispatch outer;

            internal void Execute()
            {
                // Built before the try, so an error here happens before the semaphore release and
                // the catch.
                string fullPath = path.agent.AgentName + "/" + (path.agentResource == null ? "" : path.agentResource.AgentResourceName + "/") + (path.tape != null ? path.tape.TapeName + "/" : "") + path.str;
                long ticket = 0L;
                try
                {
                    try
                    {
                        if (path.tape != null)
                        {
                            outer.scope.jobManager.setTapeRequestedPlace(path.agent.AgentName + "/" + path.agentResource.AgentResourceName + "/" + path.tape.TapeName, false);
                        }
                        ticket = ((InnerResourceCollection)outer.scope.packList.ChosenResourceCollection).jmu.agent.OpenTicket(fullPath);
                    }
                    finally
                    {
                        semaphoreSlim.Release();
                    }

                    // searchOption arrives as text; a name that is not a SearchOption member
                    // throws and the scenario fails.
                    SearchOption searchOption = (SearchOption)Enum.Parse(typeof(SearchOption), fileSystemRequestEnumerateFileSystemEntries.searchOption);
                    object next;
                    // The first call passes a null handle; next returns a continuation, and paging
                    // stops when it is null.
                    GALROVEL.FileSystem.EnumerationResultHolder result = ((InnerResourceCollection)outer.scope.packList.ChosenResourceCollection).jmu.agent.EnumerateFileSystemEntries(true, null, out next, fullPath, fileSystemRequestEnumerateFileSystemEntries.searchPattern, outer.runningJobRequest.RunningJobRequestId, searchOption, notaccessfrom, modifiedafter, createafter, archivebit, fileSystemRequestEnumerateFileSystemEntries.MetaDataLevel);
                    // Capacity, remaining space and tape info are taken from the first page only,
                    // because result is overwritten in the loop.
                    List<GALROVEL.FileSystem.TapeInfo> tapeInfo = result.DestinationInfo.TapeInfo;
                    ulong remaining = result.DestinationInfo.Remaining;
                    ulong capacity = result.DestinationInfo.Capacity;
                    string name = result.Name;

                    using (var entity = new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(BackupService.Properties.Settings.Default.connectionString)))
                    {
                        // The tape is found by the name the agent reported, not by path.tape, and
                        // Single throws when no row or more than one row matches.
                        Tape tape = entity.Tape.Single(a => a.TapeName == name);
                        if (tape != null)
                        {
                            string folder = path.str;
                            // An empty folder clears all of the tape's entries; for "docs/sub"
                            // only entries whose Linage2 starts with "/docs/sub/" go, so the
                            // folder entry itself (lineage "/docs/", name "sub") is kept.
                            foreach (FileSystemEntry entry in entity.FileSystemEntry.Where(o => o.TapeId == tape.TapeId && (folder == "" || o.Linage2.StartsWith("/" + folder + "/"))))
                            {
                                entity.FileSystemEntry.DeleteObject(entry);
                            }

                            FileSystemEntry parent = null;
                            if (path.str != "")
                            {
                                // "docs/sub" splits into pname "docs" and fname "sub" and matches
                                // lineage "/docs/"; a single segment "sub" gives an empty pname,
                                // which matches the root lineage "/".
                                string[] segments = path.str.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                                string pname = string.Join("/", segments.Take(segments.Length - 1));
                                string fname = segments.Last();
                                // SingleOrDefault leaves parent null when the folder has no entry,
                                // and DirectoryLoader1 then receives null.
                                parent = entity.FileSystemEntry.SingleOrDefault(o => o.TapeId == tape.TapeId && (pname == "" ? o.Linage2 == "/" : o.Linage2 == "/" + pname + "/") && o.FileSystemEntryName == fname);
                            }
                            // The old entries are deleted in the database before any new page is
                            // loaded.
                            entity.SaveChanges();

                            while (next != null)
                            {
                                // Each page is loaded under parent and saved before the agent is
                                // asked for the next page with the previous handle.
                                outer.scope.jobManager.DirectoryLoader1(parent, next, entity);
                                entity.SaveChanges();
                                result = ((InnerResourceCollection)outer.scope.packList.ChosenResourceCollection).jmu.agent.EnumerateFileSystemEntries(true, result.handle, out next, fullPath, fileSystemRequestEnumerateFileSystemEntries.searchPattern, outer.runningJobRequest.RunningJobRequestId, searchOption, notaccessfrom, modifiedafter, createafter, archivebit, fileSystemRequestEnumerateFileSystemEntries.MetaDataLevel);
                            }

                            outer.scope.jobManager.backupServiceNotificator.registerOneTimeBroker(entity);

                            if (tapeInfo != null)
                            {
                                var serializer = new XmlSerializer(typeof(List<GALROVEL.FileSystem.TapeInfo>));
                                var builder = new StringBuilder();
                                serializer.Serialize(new StringWriter(builder), tapeInfo);
                                tape.Info = builder.ToString();
                            }

                            tape.TapeCapacity = (long)capacity;
                            tape.TapeRemaining = (long)remaining;
                            // Saves the tape update and accepts all tracked changes on the
                            // context.
                            entity.SaveChanges(SaveOptions.AcceptAllChangesAfterSave);
                            outer.scope.jobManager.postScenario(outer.runningJobRequest.RunningJobRequestId, JobTypes.EnumerateFileSystemEntries, "Completed", DateTime.Now);
                        }
                        else
                        {
                            throw new Exception("Programmer error");
                        }
                    }
                }
                catch (Exception ex)
                {
                    outer.scope.jobManager.failScenario(outer.runningJobRequest.RunningJobRequestId, ex.ToString(), JobTypes.EnumerateFileSystemEntries, false);
                }
                finally
                {
                    // Only a ticket that was actually opened is closed, and close errors are
                    // ignored.
                    if (ticket != 0L)
                    {
                        try
                        {
                            ((InnerResourceCollection)outer.scope.packList.ChosenResourceCollection).jmu.agent.CloseTicket(fullPath, ticket);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        private sealed partial class RenameWork
        {
            /// <summary>
            /// Fields only; the Execute logic is written in another part of this partial class.
            /// </summary>
            public pack path;
            /// <summary>
            /// Holds the rename request despite the field's name.
            /// </summary>
            public FileSystemRequestRename fileSystemRequestEnumerateFileSystemEntries;
            /// <summary>
            /// Shared with the dispatcher, as in the other work items.
            /// </summary>
            public SemaphoreSlim semaphoreSlim;
            public WorkDispatch outer;
        }
    }
}
