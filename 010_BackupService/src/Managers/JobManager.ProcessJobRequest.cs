/*
 * Runs a queued file-system job for one PackList. processJobRequest loads the matching
 * RunningJobRequest, records the agent and any tape, calls preScenario and hands the job off. Copy
 * jobs go to CopyProcess on a new thread, which builds one copy unit per pack pair, starts
 * ProcessWatcher, opens tickets and then releases a semaphore, so processJobRequest can return
 * while the copy runs. After the agent's Copy returns, CopyProcess writes loaded entries, tape
 * info and progress to the database, serializes the copy detail to XML and ends with failScenario
 * or postScenario. Every other job type builds a work object and passes its Execute and a
 * zero-count semaphore to dispatchWork.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Text;
using System.Threading;
using BackupService.Data;
using BackupService.Properties;
using BackupSolutionSharedLib;
using System.IO;
using System.Xml.Serialization;
using GALROVEL.FileSystem;
using GALROVEL.FileSystem.Index;
using File = GALROVEL.FileSystem.Index.file;
using RunningJobRequest = BackupService.Data.RunningJobRequest;
using MetaData = HSMMetaData.MetaData;
using MetaDataMetaDataItem = HSMMetaData.MetaDataMetaDataItem;
using MetaDataMetaDataItemType = HSMMetaData.MetaDataMetaDataItemType;
using MetaDataMode = HSMMetaData.MetaDataMode;

namespace BackupService.Managers
{
    public partial class JobManager : QueryManagerCacheAndNotification.DataChangesAwareInterface, IDisposable
    {
        /// <summary>
        /// Thread entry for a Copy job. obj is the anonymous object built in processJobRequest and
        /// is read through dynamic, so its property names semaphoreSlim and packList must stay the
        /// same in both places. Exceptions from setup, the copy or the database work end in
        /// failScenario instead of escaping the thread.
        /// </summary>
        void CopyProcess(object obj)
        {
            SemaphoreSlim semaphoreSlim = ((dynamic) obj).semaphoreSlim;
            PackList packList = ((dynamic) obj).packList;
            long runningJobRequestId = packList.Id;
            IFileSystemInterface fileSystemInterface =
                ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.agent;
            // Ticket handles, where zero means no ticket was opened; the finally block uses this
            // to decide what to close.
            long fileSystemInterface1 = 0;
            long fileSystemInterface2 = 0;
            string fileSystemInterface1Path = "";
            string fileSystemInterface2Path = "";
            // A one-element array, so the flag is shared by reference with ProcessWatcher, which
            // receives the same array in its start object.
            bool[] copyEnded = new[] { false };
            try
            {
                CopyResult copyResult;
                List<CopyRequestUnit> copyRequestUnitList=new List<CopyRequestUnit>();
                // Setup runs inside this try so the semaphore is released even if setup throws;
                // without that, processJobRequest would block on Wait forever.
                try
                {
                    // Packs that share a PackId form one source/destination pair. Single throws
                    // unless each group has exactly one From pack and one To pack.
                    foreach (IGrouping<int, pack> grouping in packList.Packs.GroupBy(c => c.PackId))
                    {
                        pack key = grouping.Single(c=>c.key==pack.PackKey.From);
                        pack pack2 = grouping.Single(c => c.key == pack.PackKey.To);
                        // Each tape named by the pair is passed to setTapeRequestedPlace as
                        // agent/resource/tape.
                        if (key.tape != null) setTapeRequestedPlace(key.agent.AgentName + "/" + key.agentResource.AgentResourceName + "/" + key.tape.TapeName, false);
                        if (pack2.tape != null) setTapeRequestedPlace(pack2.agent.AgentName + "/" + pack2.agentResource.AgentResourceName + "/" + pack2.tape.TapeName, false);

                        // Paths take the form agent/resource/[tape/]str. For example, agent A,
                        // resource R, tape T and str x give A/R/T/x, or A/R/x when there is no
                        // tape. After the loop these variables hold the last pair's paths, and the
                        // tickets below are opened for that pair.
                        fileSystemInterface1Path = key.agent.AgentName + "/" + key.agentResource.AgentResourceName + "/" +
                                       (key.tape == null ? "" : key.tape.TapeName + "/") + key.str;
                        fileSystemInterface2Path = pack2.agent.AgentName + "/" + pack2.agentResource.AgentResourceName + "/" +
                                       (pack2.tape == null ? "" : pack2.tape.TapeName + "/") + pack2.str;
                        CopyRequestUnit copyRequestUnit = new CopyRequestUnit
                        {
                           From = fileSystemInterface1Path, To = fileSystemInterface2Path
                        };
                        // Metadata comes from the destination pack only. Enum.Parse with
                        // ignoreCase maps each value by name into the other enum type and throws
                        // if a name has no match.
                        if (pack2.MetaData != null)
                        {
                            copyRequestUnit.MetaData = new MetaData
                            {
                                MetaDataItem = pack2.MetaData.Select(c => new MetaDataMetaDataItem
                                {
                                    Name = c.Name,
                                    Type = (MetaDataMetaDataItemType)Enum.Parse(typeof(MetaDataMetaDataItemType), c.Type.ToString(),true),
                                    Value = c.Value,
                                    Mode = (MetaDataMode)Enum.Parse(typeof(MetaDataMode),c.Mode.ToString(),true)
                                }).ToArray()
                            };
                        }
                        copyRequestUnitList.Add(copyRequestUnit);
                    }
                    // The watcher starts only after every unit has been built, so a failure while
                    // grouping or mapping metadata never starts it.
                    new Thread(ProcessWatcher)
                        .Start(new {copyEnded=copyEnded,jobId=runningJobRequestId,agent= fileSystemInterface });
                    fileSystemInterface1 = fileSystemInterface.OpenTicket(fileSystemInterface1Path);
                    fileSystemInterface2 = fileSystemInterface.OpenTicket(fileSystemInterface2Path);
                }
                finally
                {
                    semaphoreSlim.Release();
                }
                // This call runs after the semaphore is released. processJobRequest may already
                // have returned Success, so the copy outcome is reported only through failScenario
                // or postScenario.
                copyResult = fileSystemInterface.Copy(copyRequestUnitList,
                    ToActionOnExist(packList.ExistanceActionEnum), runningJobRequestId, null, null, packList.MetadatalLevel);
                // Marks the copy as finished for the watcher that shares this array.
                copyEnded[0] = true;
                SpinWait.SpinUntil((() => { return copyEnded[0]; }), new TimeSpan(0, 1, 0));

                using (BackupSolutionEntities backupSolutionEntities =
                    new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Settings.Default.connectionString)))
                {
                    // Each successful unit that returned an entry is loaded through
                    // DirectoryLoader1 and saved on its own. Earlier units therefore stay saved if
                    // a later one throws.
                    foreach (CopyUnit replicationDetailMapping in copyResult.CopyDetail.CopyUnits)
                    {
                        if (replicationDetailMapping.Successful && replicationDetailMapping.FileSystemEntry != null)
                        {
                            DirectoryLoader1(null, replicationDetailMapping.FileSystemEntry, backupSolutionEntities);
                            backupSolutionEntities.SaveChanges();
                        }
                    }

                    // ToInfo is matched to a Tape row by name. When no row matches, the tape
                    // update is skipped.
                    if (copyResult.ToInfo != null)
                    {
                        Tape tape = backupSolutionEntities.Tape.SingleOrDefault(c =>
                            c.TapeName == copyResult.ToInfo.Name);
                        if (tape != null)
                        {
                            backupServiceNotificator.registerOneTimeBroker(backupSolutionEntities);
                            if (copyResult.ToInfo.TapeInfo != null)
                            {
                                // The TapeInfo list is stored as XML text in Tape.Info.
                                XmlSerializer tapeInfoSer =
                                    new XmlSerializer(typeof (List<TapeInfo>));
                                StringBuilder tapeInfoSb = new StringBuilder();
                                tapeInfoSer.Serialize(new StringWriter(tapeInfoSb),
                                    copyResult.ToInfo.TapeInfo);

                                tape.Info = tapeInfoSb.ToString();
                            }
                            // Remaining is cast to long before it is stored on the tape.
                            tape.TapeRemaining = (long) copyResult.ToInfo.Remaining;
                            setTapeParameters(tape);
                        }
                    }
                    // Single throws if the request row is missing; the outer catch then turns that
                    // into failScenario.
                    backupSolutionEntities.RunningJobRequest.Include("FileSystemJob").Single(c => c.RunningJobRequestId == runningJobRequestId).Progress = copyResult.ProgressPercent;
                    backupSolutionEntities.SaveChanges();
                }
                string serCopyDetail = "";
                // directory and file are passed as extra known types so the serializer accepts
                // those entry types inside CopyDetail.
                XmlSerializer copyDetailSerializer = new XmlSerializer(typeof(CopyDetail), new[] { typeof(directory), typeof(file) });
                using (StringWriter copyDetailWriter = new StringWriter())
                {
                    copyDetailSerializer.Serialize(copyDetailWriter, copyResult.CopyDetail);
                    serCopyDetail = copyDetailWriter.GetStringBuilder().ToString();
                }

                // A single failed unit fails the whole job. The serialized detail is passed to
                // both failScenario and postScenario.
                if (copyResult.CopyDetail.CopyUnits.Any(copyUnit => copyUnit.Successful == false))

                    failScenario(runningJobRequestId, serCopyDetail, JobTypes.Copy, false);
                else
                    postScenario(runningJobRequestId, JobTypes.Copy, serCopyDetail, DateTime.Now);
            }
            catch (Exception ex)
            {
                // Setup errors also end here, after the semaphore has already been released by the
                // inner finally.
                failScenario(runningJobRequestId, ex.ToString(), JobTypes.Copy, false);
            }
            finally
            {
                // Set again so the watcher sees the end even when Copy threw before the flag was
                // set above.
                copyEnded[0] = true;
                // Errors from CloseTicket are swallowed so they do not replace the job outcome
                // that has already been reported.
                if (fileSystemInterface1 != 0)
                {
                    try
                    {
                        fileSystemInterface.CloseTicket(fileSystemInterface1Path, fileSystemInterface1);
                    }
                    catch (Exception ex)
                    {
                    }
                }
                if (fileSystemInterface2 != 0)
                    try
                    {
                        fileSystemInterface.CloseTicket(fileSystemInterface2Path, fileSystemInterface2);
                    }
                    catch (Exception ex)
                    {
                    }
            }
        }

        /// <summary>
        /// Starts one job and returns once it has been handed off. Copy returns Success as soon as
        /// CopyProcess finishes setup; the other types return whatever dispatchWork returns.
        /// Exceptions thrown before hand-off propagate to the caller, such as a missing request
        /// row, a missing pack key or request XML of the wrong type.
        /// </summary>
        private ProcessResultEnum processJobRequest(PackList packList)
        {
            using (BackupSolutionEntities backupSolutionEntities=new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Settings.Default.connectionString)))
            {
                RunningJobRequest runningJobRequest = backupSolutionEntities.RunningJobRequest.Single(
                    request => request.RunningJobRequestId == packList.Id);
                switch (packList.JobType)
                {
                    case JobTypes.Copy:
                        setAgentForRunningJobRequest(runningJobRequest,
                            ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.metaAgent,
                            JobTypes.Copy);
                        preScenario(runningJobRequest.RunningJobRequestId, JobTypes.Copy);
                        // A count of zero makes Wait block until CopyProcess releases the
                        // semaphore after setup.
                        SemaphoreSlim ses = new SemaphoreSlim(0);
                        Thread rc = new Thread(CopyProcess);
                        rc.Start(new {semaphoreSlim=ses,packList=packList});
                        ses.Wait();
                        // Disposed here because CopyProcess releases it exactly once and does not
                        // use it afterwards.
                        ses.Dispose();
                        return ProcessResultEnum.Success;
                    case JobTypes.Create:
                    {
                        // The stored JobRequest XML is deserialized and its Item is cast to the
                        // format request. A different Item type throws InvalidCastException.
                        FileSystemRequestFormat fileSystemRequestFormat = (FileSystemRequestFormat) FileSystemRequest.deserialize(new StringReader(runningJobRequest.FileSystemJob.JobRequest)).Item;
                        // The NewName pack names the target. Its tape, if any, is recorded on the
                        // request before preScenario runs.
                        pack newName = packList.Packs.Single(o=>o.key==pack.PackKey.NewName);
                        setAgentForRunningJobRequest(runningJobRequest,
                            ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.metaAgent,
                            JobTypes.Create);
                        if (newName.tape != null)
                        {
                            setTapeForRunningJobRequest(runningJobRequest, newName.tape.TapeName);
                        }
                        preScenario(runningJobRequest.RunningJobRequestId, packList.JobType);
                        SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0);
                        // Each case builds a work object holding the pack, the request data and a
                        // WorkDispatch tied to this manager and request. It then hands that
                        // object's Execute, together with the semaphore, to dispatchWork.
                        return dispatchWork(new FormatWork { newName = newName, semaphoreSlim = semaphoreSlim, fileSystemRequestFormat = fileSystemRequestFormat, outer = new WorkDispatch(this, packList, runningJobRequest) }.Execute, semaphoreSlim);
                    }
                    case JobTypes.Delete:
                    {
                        pack from = packList.Packs.Single(o => o.key == pack.PackKey.From);
                        setAgentForRunningJobRequest(runningJobRequest,
                            ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.metaAgent, JobTypes.Delete);
                        if (from.tape != null)
                        {
                            setTapeForRunningJobRequest(runningJobRequest, from.tape.TapeName);
                        }
                        preScenario(runningJobRequest.RunningJobRequestId, packList.JobType);
                        SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0);
                        return dispatchWork(new DeleteWork { from = from, semaphoreSlim = semaphoreSlim, outer = new WorkDispatch(this, packList, runningJobRequest) }.Execute, semaphoreSlim);
                    }
                    case JobTypes.Scan:
                    {
                        FileSystemRequestEnumerateFileSystemEntries fileSystemRequestEnumerateFileSystemEntries = (FileSystemRequestEnumerateFileSystemEntries)(FileSystemRequest.deserialize(new StringReader(runningJobRequest.FileSystemJob.JobRequest)).Item);
                        // Optional filters follow the Specified pattern, where a false flag turns
                        // the value into null. For example, selectByArchiveBitSpecified false
                        // gives archivebit null whatever selectByArchiveBit holds.
                        DateTime? notaccessfrom=fileSystemRequestEnumerateFileSystemEntries.selectByNotAccessedFromSpecified? (DateTime?) fileSystemRequestEnumerateFileSystemEntries.selectByNotAccessedFrom:null;
                        bool? archivebit=fileSystemRequestEnumerateFileSystemEntries.selectByArchiveBitSpecified? (bool?)fileSystemRequestEnumerateFileSystemEntries.selectByArchiveBit:null;
                        DateTime? modifiedafter=fileSystemRequestEnumerateFileSystemEntries.selectByModifiedAfterSpecified? (DateTime?) fileSystemRequestEnumerateFileSystemEntries.selectByModifiedAfter:null;
                        DateTime? createafter=fileSystemRequestEnumerateFileSystemEntries.selectByCreateAfterSpecified? (DateTime?) fileSystemRequestEnumerateFileSystemEntries.selectByCreateAfter:null;
                        pack path = packList.Packs.Single(o => o.key == pack.PackKey.Path);
                        setAgentForRunningJobRequest(runningJobRequest,
                            ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.metaAgent, JobTypes.Scan);
                        if (path.tape != null) setTapeForRunningJobRequest(runningJobRequest, path.tape.TapeName);
                        preScenario(runningJobRequest.RunningJobRequestId, packList.JobType);
                        SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0);
                        return dispatchWork(new EnumerateWork { path = path, semaphoreSlim = semaphoreSlim, fileSystemRequestEnumerateFileSystemEntries = fileSystemRequestEnumerateFileSystemEntries, notaccessfrom = notaccessfrom, modifiedafter = modifiedafter, createafter = createafter, archivebit = archivebit, outer = new WorkDispatch(this, packList, runningJobRequest) }.Execute, semaphoreSlim);
                    }
                    case JobTypes.Rename:
                    {
                        FileSystemRequestRename fileSystemRequestEnumerateFileSystemEntries = (FileSystemRequestRename)(FileSystemRequest.deserialize(new StringReader(runningJobRequest.FileSystemJob.JobRequest)).Item);
                        pack path = packList.Packs.Single(o => o.key == pack.PackKey.Path);
                        setAgentForRunningJobRequest(runningJobRequest,
                            ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.metaAgent, JobTypes.Rename);
                        // Rename works only on tapes. Without a tape it throws before preScenario,
                        // so preScenario is never called for that request.
                        if (path.tape != null) setTapeForRunningJobRequest(runningJobRequest, path.tape.TapeName);
                        else throw new Exception("only for tapes");
                        preScenario(runningJobRequest.RunningJobRequestId, packList.JobType);
                        SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0);
                        return dispatchWork(new RenameWork { path = path, semaphoreSlim = semaphoreSlim, fileSystemRequestEnumerateFileSystemEntries = fileSystemRequestEnumerateFileSystemEntries, outer = new WorkDispatch(this, packList, runningJobRequest) }.Execute, semaphoreSlim);
                    }
                    case JobTypes.ApplyMetaData:
                        // ApplyMetaData is rejected before any agent, tape or scenario is recorded
                        // on the request.
                        throw new NotSupportedException();
                    case JobTypes.GetCurrentTape:
                    {
                        FileSystemRequestCurrentTape fileSystemRequestEnumerateFileSystemEntries = (FileSystemRequestCurrentTape)(FileSystemRequest.deserialize(new StringReader(runningJobRequest.FileSystemJob.JobRequest)).Item);
                        pack path = packList.Packs.Single(o=>o.key==pack.PackKey.Path);
                        setAgentForRunningJobRequest(runningJobRequest, ((InnerResourceCollection)packList.ChosenResourceCollection).jmu.metaAgent,JobTypes.GetCurrentTape);
                        if (path.tape != null) setTapeForRunningJobRequest(runningJobRequest, path.tape.TapeName);
                        preScenario(runningJobRequest.RunningJobRequestId, packList.JobType);
                        SemaphoreSlim semaphoreSlim=new SemaphoreSlim(0);
                        return dispatchWork(new MountWork { path = path, semaphoreSlim = semaphoreSlim, fileSystemRequestEnumerateFileSystemEntries = fileSystemRequestEnumerateFileSystemEntries, outer = new WorkDispatch(this, packList, runningJobRequest) }.Execute, semaphoreSlim);
                    }
                    // GetSize reads no request XML and uses only the Path pack.
                    case JobTypes.GetSize:
                    {
                        pack path = packList.Packs.Single(o => o.key == pack.PackKey.Path);
                        setAgentForRunningJobRequest(runningJobRequest, ((InnerResourceCollection)packList.ChosenResourceCollection).jmu.metaAgent, JobTypes.GetSize);
                        if (path.tape != null) setTapeForRunningJobRequest(runningJobRequest, path.tape.TapeName);
                        preScenario(runningJobRequest.RunningJobRequestId, packList.JobType);
                        SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0);
                        return dispatchWork(new GetSizeWork { path = path, semaphoreSlim = semaphoreSlim, outer = new WorkDispatch(this, packList, runningJobRequest) }.Execute, semaphoreSlim);
                    }
                    default:
                        // Any job type not handled above throws, before anything is recorded on
                        // the request.
                        throw new Exception("Unknown type of request");
                }
            }
        }
    }
}
