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
        /// Runs one copy job on its own thread. The caller blocks on the semaphore passed in obj
        /// until this method has built the request list and opened both tickets, then returns; the
        /// copy itself and all result recording continue here after the release.
        /// </summary>
        void CopyProcess(object obj)
        {
            // obj is an anonymous object, so its members can only be read through dynamic;
            // renaming semaphoreSlim or packList at the caller fails only at run time.
            SemaphoreSlim semaphoreSlim = ((dynamic) obj).semaphoreSlim;
            PackList packList = ((dynamic) obj).packList;
            long runningJobRequestId = packList.Id;
            IFileSystemInterface fileSystemInterface =
                ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.agent;
            // Zero means no ticket was opened; the finally block closes a ticket only when its id
            // is non-zero.
            long fileSystemInterface1 = 0;
            long fileSystemInterface2 = 0;
            // These keep the last group's paths, which are the ones the tickets are opened on and
            // closed with.
            string fileSystemInterface1Path = "";
            string fileSystemInterface2Path = "";
            // A one-element array so the flag can be shared by reference with the watcher thread
            // and the SpinUntil lambda.
            bool[] copyEnded = new[] { false };
            try
            {
                CopyResult copyResult;
                List<CopyRequestUnit> copyRequestUnitList=new List<CopyRequestUnit>();
                try
                {
                    // Packs are grouped by order, and each group describes one copy unit. Every
                    // group must hold exactly one From pack and one To pack, otherwise Single
                    // throws and the job fails through the outer catch.
                    foreach (IGrouping<int, pack> grouping in packList.Packs.GroupBy(c => c.order))
                    {
                        pack key = grouping.Single(c=>c.key==pack.PackKey.From);
                        pack pack2 = grouping.Single(c => c.key == pack.PackKey.To);
                        // Both sides of the unit are marked on their tapes before the request is
                        // sent.
                        if (key.tape != null) setTapeRequestedPlace(key.agent.AgentName + "/" + key.agentResource.AgentResourceName + "/" + key.tape.TapeName, false);
                        if (pack2.tape != null) setTapeRequestedPlace(pack2.agent.AgentName + "/" + pack2.agentResource.AgentResourceName + "/" + pack2.tape.TapeName, false);

                        // Builds a path of the form agent/resource/[tape/]str. For example, with
                        // agent "A1", resource "R", tape "T7" and str "dir/f", the path is
                        // "A1/R/T7/dir/f"; with no tape it is "A1/R/dir/f".
                        fileSystemInterface1Path = key.agent.AgentName + "/" + key.agentResource.AgentResourceName + "/" +
                                       (key.tape == null ? "" : key.tape.TapeName + "/") + key.str;
                        fileSystemInterface2Path = pack2.agent.AgentName + "/" + pack2.agentResource.AgentResourceName + "/" +
                                       (pack2.tape == null ? "" : pack2.tape.TapeName + "/") + pack2.str;
                        CopyRequestUnit copyRequestUnit = new CopyRequestUnit
                        {
                           From = fileSystemInterface1Path, To = fileSystemInterface2Path
                        };
                        // Only the destination pack's metadata is sent with the unit.
                        if (pack2.MetaData != null)
                        {
                            // Type and Mode are mapped between the two enum types by name with
                            // case ignored, so a member whose name does not exist in the target
                            // enum makes Enum.Parse throw and the job fails.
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
                    // The watcher is started before the copy and gets the shared copyEnded flag,
                    // so it can see when the copy has finished. The finally block sets the flag on
                    // every path, including failures.
                    new Thread(ProcessWatcher)
                        .Start(new {copyEnded=copyEnded,jobId=runningJobRequestId,agent= fileSystemInterface });
                    // Tickets are opened only on the last group's From and To paths. An empty
                    // Packs list would open them on empty paths.
                    fileSystemInterface1 = fileSystemInterface.OpenTicket(fileSystemInterface1Path);
                    fileSystemInterface2 = fileSystemInterface.OpenTicket(fileSystemInterface2Path);
                }
                finally
                {
                    // The release is in a finally block so that the caller waiting in
                    // processJobRequest is always unblocked, even when building the request or
                    // opening a ticket throws.
                    semaphoreSlim.Release();
                }
                // This is a blocking call that runs after the caller has already been released.
                // Its result drives all of the database updates that follow.
                copyResult = fileSystemInterface.Copy(copyRequestUnitList,
                    packList.ExistanceActionEnum, runningJobRequestId, null, null, packList.MetadatalLevel);
                // The flag is set before SpinUntil, so the wait returns at once. The one-minute
                // timeout never comes into play.
                copyEnded[0] = true;
                SpinWait.SpinUntil((() => { return copyEnded[0]; }), new TimeSpan(0, 1, 0));

                using (BackupSolutionEntities backupSolutionEntities =
                    new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Settings.Default.connectionString)))
                {
                    // Each successful unit that carries a file system entry is loaded into the
                    // index and saved on its own, so entries already stored stay in place if a
                    // later unit throws.
                    foreach (CopyUnit replicationDetailMapping in copyResult.CopyDetail.CopyUnits)
                    {
                        if (replicationDetailMapping.Successful && replicationDetailMapping.FileSystemEntry != null)
                        {
                            DirectoryLoader1(null, replicationDetailMapping.FileSystemEntry, backupSolutionEntities);
                            backupSolutionEntities.SaveChanges();
                        }
                    }

                    // Tape capacity is updated only when the destination reports info and its Name
                    // matches a known tape.
                    if (copyResult.ToInfo != null)
                    {
                        Tape tape = backupSolutionEntities.Tape.SingleOrDefault(c =>
                            c.TapeName == copyResult.ToInfo.Name);
                        if (tape != null)
                        {
                            // The one-time broker is registered on this context before the tape is
                            // changed, which happens ahead of the SaveChanges further down.
                            backupServiceNotificator.registerOneTimeBroker(backupSolutionEntities);
                            if (copyResult.ToInfo.TapeInfo != null)
                            {
                                XmlSerializer tapeInfoSer =
                                    new XmlSerializer(typeof (List<TapeInfo>));
                                StringBuilder tapeInfoSb = new StringBuilder();
                                tapeInfoSer.Serialize(new StringWriter(tapeInfoSb),
                                    copyResult.ToInfo.TapeInfo);

                                tape.Info = tapeInfoSb.ToString();
                            }
                            // Remaining is stored as it is, with no unit conversion. Compare
                            // GetCurrentTape, which divides by 1024.
                            tape.TapeRemaining = (long) copyResult.ToInfo.Remaining;
                            setTapeParameters(tape);
                        }
                    }
                    // The row must exist exactly once, otherwise Single throws and the job is
                    // marked failed even though the copy has already run.
                    backupSolutionEntities.RunningJobRequest.Include("FileSystemJob").Single(c => c.RunningJobRequestId == runningJobRequestId).Progress = copyResult.ProgressPercent;
                    backupSolutionEntities.SaveChanges();
                }
                string serCopyDetail = "";
                // directory and file are passed as extra known types so that the polymorphic
                // entries inside CopyDetail can be serialized.
                XmlSerializer copyDetailSerializer = new XmlSerializer(typeof(CopyDetail), new[] { typeof(directory), typeof(file) });
                using (StringWriter copyDetailWriter = new StringWriter())
                {
                    copyDetailSerializer.Serialize(copyDetailWriter, copyResult.CopyDetail);
                    serCopyDetail = copyDetailWriter.GetStringBuilder().ToString();
                }

                // A single failed unit fails the whole job, while the full detail is still
                // recorded.
                if (copyResult.CopyDetail.CopyUnits.Any(copyUnit => copyUnit.Successful == false))

                    failScenario(runningJobRequestId, serCopyDetail, JobTypes.Copy, false);
                else
                    postScenario(runningJobRequestId, JobTypes.Copy, serCopyDetail, DateTime.Now);
            }
            catch (Exception ex)
            {
                // Any exception, including those raised while the request was being built before
                // the semaphore was released, ends up here as a failed copy.
                failScenario(runningJobRequestId, ex.ToString(), JobTypes.Copy, false);
            }
            finally
            {
                // Set here as well so the watcher thread always sees the end, even after an
                // exception.
                copyEnded[0] = true;
                if (fileSystemInterface1 != 0)
                {
                    // Errors from closing a ticket are swallowed so they cannot replace the job
                    // outcome that has already been recorded.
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
        /// Dispatches one queued job by type. Every branch records its agent and tape, marks the
        /// job as started, and then blocks until the work has reached a set point. Copy returns
        /// once the copy has been started; the other types return only after the agent call has
        /// finished and its outcome has been recorded. Success here means only that the job was
        /// dispatched.
        /// </summary>
        private ProcessResultEnum processJobRequest(PackList packList)
        {
            using (BackupSolutionEntities backupSolutionEntities=new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Settings.Default.connectionString)))
            {
                // The job's request row must exist exactly once.
                RunningJobRequest runningJobRequest = backupSolutionEntities.RunningJobRequest.Single(
                    request => request.RunningJobRequestId == packList.Id);
                switch (packList.JobType)
                {
                    case JobTypes.Copy:
                        setAgentForRunningJobRequest(runningJobRequest,
                            ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.metaAgent,
                            JobTypes.Copy);
                        preScenario(runningJobRequest.RunningJobRequestId, JobTypes.Copy);
                        // The count starts at zero, so Wait blocks until CopyProcess releases the
                        // semaphore after opening its tickets.
                        SemaphoreSlim ses = new SemaphoreSlim(0);
                        Thread rc = new Thread(CopyProcess);
                        rc.Start(new {semaphoreSlim=ses,packList=packList});
                        ses.Wait();
                        // Disposed right after Wait returns. CopyProcess does not touch the
                        // semaphore again after its single Release.
                        ses.Dispose();
                        return ProcessResultEnum.Success;
                    case JobTypes.Create:
                    {
                        // The request is parsed here on the calling thread, so a malformed request
                        // throws out of processJobRequest before preScenario has run.
                        FileSystemRequestFormat fileSystemRequestFormat = (FileSystemRequestFormat) FileSystemRequest.deserialize(new StringReader(runningJobRequest.FileSystemJob.JobRequest)).Item;
                        pack newName = packList.Packs.Single(o=>o.key==pack.PackKey.NewName);
                        setAgentForRunningJobRequest(runningJobRequest,
                            ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.metaAgent,
                            JobTypes.Create);
                        // A tape is recorded only when the target lives on one.
                        if (newName.tape != null)
                        {
                            setTapeForRunningJobRequest(runningJobRequest, newName.tape.TapeName);
                        }
                        preScenario(runningJobRequest.RunningJobRequestId, packList.JobType);
                        SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0);
                        // The work runs through BeginInvoke on a thread-pool thread. The semaphore
                        // makes this method wait until the outcome has been recorded, so in effect
                        // the call is synchronous.
                        Action action = new Action(() =>
                        {
                            try
                            {
                                FileSystemRequestMakeDirectory fileSystemRequestMakeDirectory = (FileSystemRequestMakeDirectory) fileSystemRequestFormat.Item;

                                IFileSystemInterface agent = ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.agent;
                                OperationContextScope operationContextScope = null;
                                // Credentials are attached only when both the user name and the
                                // password are set. The scope adds the header to calls made on
                                // this channel until it is disposed.
                                if (newName.agent.UserName != null && newName.agent.Password != null)
                                {
                                    operationContextScope = new OperationContextScope((IContextChannel) agent);
                                    UserNamePasswordHeader.addToMessageHeader(operationContextScope,
                                        new UserNamePasswordHeader(newName.agent.UserName,
                                            newName.agent.Password));
                                }

                                IAsyncResult taskResult = agent.BeginMakeDirectory(fileSystemRequestMakeDirectory, packList.Id, null, null);
                                // Blocks until the asynchronous WCF call completes; End then
                                // returns the result or throws the remote fault.
                                taskResult.AsyncWaitHandle.WaitOne();
                                FileSystemRequestResult result = agent.EndMakeDirectory(taskResult);
                                // If End throws, this line is skipped and the scope is not
                                // disposed.
                                if (operationContextScope != null) operationContextScope.Dispose();
                                // result.Item must not be null here; if it is, ToString throws and
                                // the job is recorded as failed.
                                completeScenario(packList.Id, result.Item.ToString(), packList.JobType);
                            }
                            catch (Exception ex)
                            {
                                failScenario(packList.Id, ex.ToString(), packList.JobType, false);
                            }
                            finally
                            {
                                // Released in finally so the dispatcher never stays blocked,
                                // whatever the outcome.
                                semaphoreSlim.Release();
                            }
                        });
                        // Passing EndInvoke as the callback completes the delegate's asynchronous
                        // pattern, and it rethrows nothing because the lambda catches everything.
                        action.BeginInvoke(action.EndInvoke, null);
                        semaphoreSlim.Wait();
                        semaphoreSlim.Dispose();
                        return ProcessResultEnum.Success;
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
                        Action action1 = () =>
                        {
                            try
                            {
                                FileSystemRequestFormat fileSystemRequestFormat =
                                    (FileSystemRequestFormat) FileSystemRequest.deserialize(new StringReader(runningJobRequest.FileSystemJob.JobRequest)).Item;
                                FileSystemRequestDelete fileSystemRequestDelete = (FileSystemRequestDelete) fileSystemRequestFormat.Item;
                                // Filter values that were not specified become null, so the agent
                                // can tell "not filtering" apart from false or the minimum date.
                                FilterRequest filterRequest = new FilterRequest
                                {
                                    selectByArchiveBit =
                                        fileSystemRequestDelete.selectByArchiveBitSpecified
                                            ? fileSystemRequestDelete.selectByArchiveBit
                                            : (bool?) null,
                                    selectByNotAccessedFrom =
                                        fileSystemRequestDelete.selectByNotAccessedFromSpecified
                                            ? fileSystemRequestDelete.selectByNotAccessedFrom
                                            : (DateTime?) null
                                };
                                IFileSystemInterface agent = ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.agent;
                                OperationContextScope operationContextScope = null;
                                if (from.agent.UserName != null && from.agent.Password != null)
                                {
                                    operationContextScope = new OperationContextScope((IContextChannel) agent);
                                    UserNamePasswordHeader.addToMessageHeader(operationContextScope,
                                        new UserNamePasswordHeader(from.agent.UserName, from.agent.Password));
                                }
                                IAsyncResult taskResult = agent.BeginDelete(packList.Id, fileSystemRequestDelete, filterRequest,
                                    null
                                    , null);
                                taskResult.AsyncWaitHandle.WaitOne();
                                FileSystemRequestResult result = agent.EndDelete(taskResult);
                                if (operationContextScope != null) operationContextScope.Dispose();
                                string resultDetail = "";
                                // The detail is serialized only when an Item is returned, but the
                                // State check below dereferences Item anyway. A null Item
                                // therefore throws and ends up in the catch as a failure.
                                if (result.Item!=null)
                                {
                                    using (StringWriter resultWriter = new StringWriter())
                                    {
                                        new XmlSerializer(typeof(ReplicationDetail), new[] { typeof(directory), typeof(file) }).Serialize(resultWriter,
                                            result.Item.ResultDetail);
                                        resultDetail = resultWriter.ToString();
                                    }
                                }

                                if (result.Item.State== FileSystemRequestResultState.Success)

                                    completeScenario(packList.Id, resultDetail, packList.JobType);
                                else
                                    failScenario(packList.Id, resultDetail, packList.JobType, false);
                            }
                            catch (Exception ex)
                            {
                                failScenario(packList.Id, ex.ToString(), packList.JobType, false);
                            }
                            finally
                            {
                                // Disposed inside the worker after Release, and disposed again by
                                // the dispatcher after Wait. Dispose on SemaphoreSlim may be
                                // called more than once.
                                semaphoreSlim.Release();
                                semaphoreSlim.Dispose();
                            }
                        };
                        action1.BeginInvoke(action1.EndInvoke, null);
                        semaphoreSlim.Wait();
                        semaphoreSlim.Dispose();
                        return ProcessResultEnum.Success;
                    }
                    case JobTypes.Scan:
                    {
                        FileSystemRequestEnumerateFileSystemEntries fileSystemRequestEnumerateFileSystemEntries = (FileSystemRequestEnumerateFileSystemEntries)(FileSystemRequest.deserialize(new StringReader(runningJobRequest.FileSystemJob.JobRequest)).Item);
                        // Each filter is null unless its Specified flag is set, following the
                        // XmlSerializer pattern for optional values.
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
                        Action action2 = () =>
                        {
                            try
                            {
                                FilterRequest filterRequest = new FilterRequest
                                {
                                    selectByArchiveBit = archivebit,
                                    selectByNotAccessedFrom = notaccessfrom,
                                    selectByModifiedAfter = modifiedafter,
                                    selectByCreateAfter = createafter
                                };
                                IFileSystemInterface agent =
                                    ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.agent;
                                OperationContextScope operationContextScope = null;
                                if (path.agent.UserName != null && path.agent.Password != null)
                                {
                                    operationContextScope = new OperationContextScope((IContextChannel) agent);
                                    UserNamePasswordHeader.addToMessageHeader(operationContextScope,
                                        new UserNamePasswordHeader(path.agent.UserName, path.agent.Password));
                                }
                                IAsyncResult taskResult = agent.BeginEnumerateFileSystemEntries(packList.Id,fileSystemRequestEnumerateFileSystemEntries, filterRequest, null, null);
                                taskResult.AsyncWaitHandle.WaitOne();
                                FileSystemRequestResult fileSystemRequestResult =
                                    agent.EndEnumerateFileSystemEntries(taskResult);
                                if (operationContextScope != null) operationContextScope.Dispose();
                                string resultDetail = "";
                                if (fileSystemRequestResult.Item!=null)
                                {
                                    using (StringWriter resultWriter = new StringWriter())
                                    {
                                        new XmlSerializer(typeof(GALROVEL.FileSystem.Index.@dynamic), new[] { typeof(directory), typeof(file) }).Serialize(resultWriter,
                                            ((GALROVEL.FileSystem.Index.@dynamic)fileSystemRequestResult.Item.ResultDetail));
                                        resultDetail = resultWriter.ToString();
                                    }
                                }
                                // The entries are written into the index only when the scan
                                // succeeds; on failure only the detail text is kept.
                                if (fileSystemRequestResult.Item.State == FileSystemRequestResultState.Success)
                                {
                                    GALROVEL.FileSystem.Index.@dynamic result = (GALROVEL.FileSystem.Index.@dynamic) fileSystemRequestResult.Item.ResultDetail;

                                    // A separate context is used because this code runs on the
                                    // worker thread after the outer context may already have been
                                    // disposed.
                                    using (BackupSolutionEntities scanEntities =
                                        new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Settings.Default.connectionString)))
                                    {
                                        DirectoryLoader1(null, result, scanEntities);
                                        scanEntities.SaveChanges();
                                    }


                                    completeScenario(packList.Id, resultDetail, packList.JobType);
                                }
                                else
                                {
                                    failScenario(packList.Id, resultDetail, packList.JobType, false);
                                }
                            }
                            catch (Exception ex)
                            {
                                failScenario(packList.Id, ex.ToString(), packList.JobType, false);
                            }
                            finally
                            {
                                semaphoreSlim.Release();
                                semaphoreSlim.Dispose();
                            }
                        };
                        action2.BeginInvoke(action2.EndInvoke, null);
                        semaphoreSlim.Wait();
                        semaphoreSlim.Dispose();
                        return ProcessResultEnum.Success;
                    }
                    case JobTypes.Rename:
                    {
                        FileSystemRequestRename fileSystemRequestEnumerateFileSystemEntries = (FileSystemRequestRename)(FileSystemRequest.deserialize(new StringReader(runningJobRequest.FileSystemJob.JobRequest)).Item);
                        pack path = packList.Packs.Single(o => o.key == pack.PackKey.Path);
                        setAgentForRunningJobRequest(runningJobRequest,
                            ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.metaAgent, JobTypes.Rename);
                        if (path.tape != null) setTapeForRunningJobRequest(runningJobRequest, path.tape.TapeName);
                        else throw new Exception("only for tapes");
                        preScenario(runningJobRequest.RunningJobRequestId, packList.JobType);

                        SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0);
                        Action action3 = () =>
                        {
                            try
                            {
                                IFileSystemInterface agent =
                                    ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.agent;
                                OperationContextScope operationContextScope = null;
                                if (path.agent.UserName != null && path.agent.Password != null)
                                {
                                    operationContextScope = new OperationContextScope((IContextChannel) agent);
                                    UserNamePasswordHeader.addToMessageHeader(operationContextScope,
                                        new UserNamePasswordHeader(path.agent.UserName, path.agent.Password));
                                }
                                IAsyncResult taskResult = agent.BeginRename(packList.Id, fileSystemRequestEnumerateFileSystemEntries,
                                    null
                                    , null);
                                taskResult.AsyncWaitHandle.WaitOne();
                                FileSystemRequestResult result = agent.EndRename(taskResult);
                                if (operationContextScope != null) operationContextScope.Dispose();
                                string resultDetail = "";
                                if (result.Item!=null)
                                {
                                    using (StringWriter resultWriter = new StringWriter())
                                    {
                                        new XmlSerializer(typeof(RenameDetail), new[] { typeof(directory), typeof(file) }).Serialize(resultWriter,
                                            result.Item.ResultDetail);
                                        resultDetail = resultWriter.ToString();
                                    }
                                }
                                if (result.Item.State == FileSystemRequestResultState.Success)
                                {
                                    completeScenario(packList.Id, resultDetail, packList.JobType);
                                }
                                else
                                    failScenario(packList.Id, resultDetail, packList.JobType, false);
                            }
                            catch (Exception ex)
                            {
                                failScenario(packList.Id, ex.ToString(), packList.JobType, false);
                            }
                            finally
                            {
                                semaphoreSlim.Release();
                                semaphoreSlim.Dispose();
                            }
                        };
                        action3.BeginInvoke(action3.EndInvoke, null);
                        semaphoreSlim.Wait();
                        semaphoreSlim.Dispose();
                        return ProcessResultEnum.Success;
                    }
                    case JobTypes.Browse:
                    {
                        pack path = packList.Packs.Single(o => o.key == pack.PackKey.Path);
                        setAgentForRunningJobRequest(runningJobRequest,
                            ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.metaAgent, JobTypes.Browse);
                        if (path.tape != null) setTapeForRunningJobRequest(runningJobRequest, path.tape.TapeName);
                        preScenario(runningJobRequest.RunningJobRequestId, packList.JobType);

                        SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0);
                        Action action4 = () =>
                        {
                            try
                            {
                                FileSystemRequestBrowse fileSystemRequestBrowse = (FileSystemRequestBrowse) (FileSystemRequest.deserialize(new StringReader(runningJobRequest.FileSystemJob.JobRequest)).Item);
                                IFileSystemInterface agent =
                                    ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.agent;
                                OperationContextScope operationContextScope = null;
                                if (path.agent.UserName != null && path.agent.Password != null)
                                {
                                    operationContextScope = new OperationContextScope((IContextChannel) agent);
                                    UserNamePasswordHeader.addToMessageHeader(operationContextScope, new UserNamePasswordHeader(path.agent.UserName, path.agent.Password));
                                }
                                // Browse always records its result through failScenario, whether
                                // or not the browse succeeded.
                                IAsyncResult taskResult = agent.BeginppAsync_Browse(packList.Id,fileSystemRequestBrowse,null,null);
                                taskResult.AsyncWaitHandle.WaitOne();
                                FileSystemRequestResult result = agent.EndppAsync_Browse(taskResult);
                                if (operationContextScope != null) operationContextScope.Dispose();
                                string resultDetail = "";
                                if (result.Item != null)
                                {
                                    using (StringWriter resultWriter = new StringWriter())
                                    {
                                        new XmlSerializer(typeof(BrowseDetail), new[] { typeof(directory), typeof(file) }).Serialize(resultWriter,
                                            ((BrowseDetail)result.Item.ResultDetail));
                                        resultDetail = resultWriter.ToString();
                                    }
                                }
                                failScenario(packList.Id, resultDetail, packList.JobType, false);
                            }
                            catch (Exception ex)
                            {
                                failScenario(packList.Id, ex.ToString(), packList.JobType, false);
                            }
                            finally
                            {
                                semaphoreSlim.Release();
                                semaphoreSlim.Dispose();
                            }
                        };
                        action4.BeginInvoke(action4.EndInvoke, null);
                        semaphoreSlim.Wait();
                        semaphoreSlim.Dispose();
                        return ProcessResultEnum.Success;
                    }
                    case JobTypes.ApplyMetaData:
                        // ApplyMetaData is rejected here with an exception rather than dispatched.
                        throw new NotSupportedException();
                    case JobTypes.GetCurrentTape:
                    {
                        FileSystemRequestCurrentTape fileSystemRequestEnumerateFileSystemEntries = (FileSystemRequestCurrentTape)(FileSystemRequest.deserialize(new StringReader(runningJobRequest.FileSystemJob.JobRequest)).Item);
                        pack path = packList.Packs.Single(o=>o.key==pack.PackKey.Path);
                        setAgentForRunningJobRequest(runningJobRequest, ((InnerResourceCollection)packList.ChosenResourceCollection).jmu.metaAgent,JobTypes.GetCurrentTape);
                        if (path.tape != null) setTapeForRunningJobRequest(runningJobRequest, path.tape.TapeName);
                        preScenario(runningJobRequest.RunningJobRequestId, packList.JobType);

                        SemaphoreSlim semaphoreSlim=new SemaphoreSlim(0);
                        Action action5 = new Action(() =>
                        {
                            try
                            {
                                IFileSystemInterface agent = ((InnerResourceCollection) packList.ChosenResourceCollection).jmu.agent;
                                OperationContextScope operationContextScope = null;
                                if (path.agent.UserName != null && path.agent.Password != null)
                                {
                                    operationContextScope = new OperationContextScope((IContextChannel) agent);
                                    UserNamePasswordHeader.addToMessageHeader(operationContextScope, new UserNamePasswordHeader(path.agent.UserName, path.agent.Password));
                                }
                                IAsyncResult taskResult = agent.BeginGetCurrentTape(packList.Id,fileSystemRequestEnumerateFileSystemEntries, null, null);
                                taskResult.AsyncWaitHandle.WaitOne();
                                FileSystemRequestResult result = agent.EndGetCurrentTape(taskResult);
                                if (operationContextScope != null) operationContextScope.Dispose();

                                // A null Item or a non-success state are both treated as failures,
                                // so this branch never dereferences a null Item.
                                if (result.Item != null && result.Item.State== FileSystemRequestResultState.Success)
                                {
                                    TapeInfo tapeInfo = (TapeInfo) result.Item.ResultDetail;
                                    using (BackupSolutionEntities tapeEntities =
                                        new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Settings.Default.connectionString)))
                                    {
                                        // The loaded tape is matched by barcode against TapeName.
                                        // An unknown barcode still completes the job, but no tape
                                        // is updated.
                                        Tape tape =
                                            tapeEntities.Tape.SingleOrDefault(
                                                c => c.TapeName == tapeInfo.TapeBarcode);
                                        if (tape != null)
                                        {
                                            backupServiceNotificator.registerOneTimeBroker(tapeEntities);
                                            XmlSerializer tapeInfoSer =
                                                new XmlSerializer(typeof (TapeInfo));
                                            StringBuilder tapeInfoSb = new StringBuilder();
                                            tapeInfoSer.Serialize(new StringWriter(tapeInfoSb),
                                                tapeInfo);

                                            tape.Info = tapeInfoSb.ToString();
                                            // Remaining is divided by 1024 before it is stored.
                                            // For example, 2097152 becomes 2048, and any remainder
                                            // is discarded by integer division.
                                            tape.TapeRemaining = tapeInfo.Remaining/1024;
                                            setTapeParameters(tape);
                                        }
                                        // SaveChanges runs even when no tape matched; in that case
                                        // there is nothing to write.
                                        tapeEntities.SaveChanges();
                                    }
                                    completeScenario(packList.Id, "cucul",packList.JobType);
                                }
                                else
                                {
                                    failScenario(packList.Id,"cucul", packList.JobType, false);
                                }
                            }
                            catch (Exception ex)
                            {
                                failScenario(packList.Id,ex.ToString(), packList.JobType, false);
                            }
                            finally
                            {
                                semaphoreSlim.Release();
                                semaphoreSlim.Dispose();
                            }
                        });
                        action5.BeginInvoke(action5.EndInvoke, null);
                        semaphoreSlim.Wait();
                        semaphoreSlim.Dispose();
                        return ProcessResultEnum.Success;
                    }
                    default:
                        // Job types not handled above throw here. This happens before preScenario,
                        // so no state has been changed for the job.
                        throw new Exception("Unknown type of request");
                }
            }
        }
    }
}
