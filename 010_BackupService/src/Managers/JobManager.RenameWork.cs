/*
 * Moves or renames one entry through an agent and keeps the tape catalog in step. Execute hands
 * the stored request to MoveEntryPerform, which builds agent/resource/tape-prefixed source and
 * target paths, opens a ticket on the agent for the source, and releases the shared semaphore as
 * soon as the ticket step ends. It then asks the agent to move the entry. For tape entries it
 * replaces the catalog rows under the old path with what DirectoryLoader1 builds from the move
 * result. The outcome goes to postScenario or failScenario, and an opened ticket is closed last.
 */
#region #local# NameSpace
using System;
using System.Linq;
using System.Threading;
using System.Data;
using System.ServiceModel;
using System.Transactions;
using System.Data.Entity.Core.EntityClient;

using System.Linq.Expressions;


using DataServiceInterface;
#region Data
using BackupService;
using BackupService.Data;
using QueryManagerCacheAndNotification;
using GALROVEL.FileSystem;
using BackupSolutionSharedLib;
using System.Net.NetworkInformation;
#endregion
#region software design
using DataService;
using DataServiceNotificatorInterface;
#endregion
#region graphical
#endregion
#region logic
using GALROVEL.Utility;
using HostUtilities;
#endregion
#endregion

namespace BackupService.Managers
{
    public partial class JobManager : DataChangesAwareInterface, IDisposable
    {
        #region #local# Methods
        private sealed partial class RenameWork
        {
        internal void Execute()
        {
            MoveEntryPerform(fileSystemRequestEnumerateFileSystemEntries);
        }

        public void MoveEntryPerform(FileSystemRequestRename Fs)
        {
            // Request state is copied into locals from the enclosing objects.
            pack pack = path;
            SemaphoreSlim moveSemaphoreSlim = semaphoreSlim;
            JobManager startService = outer.scope.jobManager;
            PackList packList = outer.scope.packList;
            RunningJobRequest runningJobRequest = outer.runningJobRequest;

            string[] strspl = pack.str.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // Only the last segment changes: with agent "A", resource "R", tape "T", Fs.NewName
            // "x" and pack.str "dir/file", newName is "A/R/T/x" and tmpsendpath is
            // "A/R/T/dir/file".
            string newName = string.Concat(pack.agent.AgentName, "/",
                pack.agentResource == null ? "" : pack.agentResource.AgentResourceName + "/",
                pack.tape != null ? pack.tape.TapeName + "/" : string.Empty,
                Fs.NewName);
            string tmpsendpath = string.Concat(pack.agent.AgentName, "/",
                pack.agentResource == null ? "" : pack.agentResource.AgentResourceName + "/",
                pack.tape != null ? pack.tape.TapeName + "/" : string.Empty,
                pack.str);
            #region Ticket
            // Zero means no ticket was opened, so the finally block skips CloseTicket.
            long ticketId = 0;
            try
            {
                try
                {
                    if (pack.tape != null)
                    {
                        startService.setTapeRequestedPlace(string.Concat(pack.agent.AgentName, '/', pack.agentResource.AgentResourceName, "/", pack.tape.TapeName), false);
                    }
                    ticketId = ((InnerResourceCollection)packList.ChosenResourceCollection).jmu.agent.
                OpenTicket(tmpsendpath);

                }
                finally
                {

                    // Runs whether OpenTicket succeeds or throws, so the semaphore is held only
                    // for the ticket step and not for the move.
                    moveSemaphoreSlim.Release();

                }
                #endregion
                // The agent's return value is passed unchanged to DirectoryLoader1.
                object result = ((InnerResourceCollection)packList.ChosenResourceCollection).jmu.agent.
                    Move(tmpsendpath, newName, false, runningJobRequest.RunningJobRequestId);
                // Only tape contents are catalogued, so a move off tape has no rows to update.
                if (pack.tape != null)
                using (BackupSolutionEntities backupSolutionEntities = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
                {
                    string[] strspl2 = pack.str.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    // For "dir/file", parentlinage is "dir" and last is "file", so the match is
                    // Linage2 "/dir/" with name "file".
                    string parentlinage = string.Join("/", strspl2.Take(strspl2.Length - 1));
                    string last = strspl2.Last();
                    // Single throws unless exactly one row matches, and the outer catch reports
                    // that as a failed job.
                    FileSystemEntry fileSystemEntry =
                        backupSolutionEntities.FileSystemEntry.Single(entry => entry.TapeId ==
                        (long?)pack.tape.TapeId && entry.Linage2 == "/" + parentlinage + "/" && entry.FileSystemEntryName == last);

                    // When IsDirectoryOrFile is true, rows whose Linage2 starts with "/dir/file/"
                    // are deleted as well.
                    if (fileSystemEntry.IsDirectoryOrFile)
                        foreach (FileSystemEntry tmp in
                            backupSolutionEntities.FileSystemEntry.Where(o => o.TapeId ==
                            (long?)pack.tape.TapeId && o.Linage2.StartsWith(
                            fileSystemEntry.Linage2 + fileSystemEntry.FileSystemEntryName + "/")))

                            backupSolutionEntities.DeleteObject(tmp);
                    backupSolutionEntities.DeleteObject(fileSystemEntry);
                    // Deletions are saved before DirectoryLoader1 adds rows from the move result,
                    // and its additions are saved by the second call.
                    backupSolutionEntities.SaveChanges();
                    startService.DirectoryLoader1(null, result, backupSolutionEntities);
                    backupSolutionEntities.SaveChanges();
                }
                // Reached only if every step above completed without throwing.
                startService.postScenario(runningJobRequest.RunningJobRequestId, JobTypes.MOVE, "Completed", DateTime.Now);
            }
            catch (Exception e)
            {
                // Any exception from the ticket, move or catalog steps ends here with its full
                // text.
                startService.failScenario(runningJobRequest.RunningJobRequestId, e.ToString(), JobTypes.MOVE, false);
            }
            finally
            {
                #region Ticket Close
                // Errors from CloseTicket are swallowed so they cannot replace the reported job
                // outcome.
                if (ticketId != 0)
                {
                    try
                    {
                        ((InnerResourceCollection)packList.ChosenResourceCollection).jmu.agent.CloseTicket(tmpsendpath, ticketId);
                    }
                    catch (Exception)
                    {


                    }
                }
                #endregion
            }
        }
        }
        #endregion
    }
}
