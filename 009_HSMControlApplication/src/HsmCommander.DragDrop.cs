/*
 * Handles drops onto a list view tab, where the dragged holder carries a query manager and a
 * payload. For a list of JobInfo items, the tab's navigation trail (kept in the TabPage Tag) is
 * walked backward to build each item's destination path and target pool ids. MakeCopyJobs then
 * turns the items into FileSystemJob rows whose copy request is stored as serialized XML, either
 * as one job for all items or as one job per item. An Agent or Tape dropped onto a matching pool
 * tab is linked to that pool instead. The drop handler only captures the data and queues
 * BindableListViewDragDrop, which owns the query manager and disposes it when done.
 */
using BackupSolutionSharedLib;
using DevExpress.XtraEditors;
using QueryManagerCacheAndNotification;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace HSMControlApplication
{
    public partial class HsmCommander : XtraForm, BrinoDor.DataServiceNotificatorInterface
    {
        #region DragDrop

        /// <summary>
        /// Runs on the UI thread. It takes the drop payload and the modifier keys now, because the
        /// drag data and ModifierKeys reflect the drop only at this moment. The real work is then
        /// queued to run later on the UI thread.
        /// </summary>
        private void bindableListView_DragDrop(object sender, DragEventArgs e)
        {
            // The sender is cast to ListContainer and its Parent to TabPage. Any other sender or
            // parent makes these casts throw before anything is queued.
            var listContainer = (ListContainer) sender;
            var panelContent = (TabPage) listContainer.Parent;
            var formats = e.Data.GetFormats(true);
            // Single throws unless the data object reports exactly one format. The result is then
            // cast to DragDropHolder below, so only a payload built as a single DragDropHolder
            // gets through.
            var dataObject = e.Data.GetData(formats.Single());
            var keyState = ModifierKeys;

            Action<QueryManager, TabPage, object, Keys> invoker =
                BindableListViewDragDrop;
            // Control.BeginInvoke queues BindableListViewDragDrop on the UI thread, so it runs
            // after this handler returns. The holder's QueryManager goes to that call, which
            // disposes it in its finally block.
            BeginInvoke(invoker, ((DragDropHolder) dataObject).QueryManager, panelContent,
                ((DragDropHolder) dataObject).Data, keyState);
        }

        /// <summary>
        /// Runs queued on the UI thread with the captured payload. A job list gets a destination
        /// path per item and then becomes copy jobs. An Agent or Tape becomes a pool membership row
        /// when the tab's last navigation object is a matching pool. On every path, including the
        /// early return for a rejected target, the finally block disposes the query manager.
        /// </summary>
        private void BindableListViewDragDrop(QueryManager queryManager, TabPage tabPage, object datas,
            Keys keyState)
        {
            try
            {
                if (datas is List<JobInfo>)
                {
                    // Per-item failures are collected rather than thrown, so one bad item does not
                    // stop the rest. Only the last exception is kept for the report after the
                    // loop.
                    bool exceptionHappened = false;
                    Exception ex = null;
                    foreach (JobInfo jobInfo in (List<JobInfo>) datas)
                    {
                        try
                        {
                            Object draggedItem = jobInfo.FileSystemEntry;
                            // The first and last objects of the tab's navigation list decide
                            // whether this target accepts the dragged entry; see CheckDragDrop.
                            if (CheckDragDrop(
                                ((TabPageControlBackWardNavigationInfo) tabPage.Tag).GetList().First().Obj,
                                ((TabPageControlBackWardNavigationInfo) tabPage.Tag).GetList().Last().Obj, draggedItem))
                            {
                                // Walks the navigation trail from GetBackwardObject(1) outward,
                                // prepending one path part per object until GetBackwardObject
                                // returns null. i always points one step past the object being
                                // handled, and GetLastSelection starts from that index when it
                                // looks for the nearest Selections further back.
                                var backwardObject = ((TabPageControlBackWardNavigationInfo) tabPage.Tag).GetBackwardObject(1);
                                int i = 2;
                                // The path starts as "/" and each part is prepended as "/" + name,
                                // so the result always ends in a slash and can take the file name
                                // directly.
                                string dragDroppingTo = "/";
                                while (true)
                                {
                                    if (backwardObject is FileSystemEntry)
                                    {
                                        dragDroppingTo = "/" + ((FileSystemEntry) backwardObject).FileSystemEntryName +
                                                         dragDroppingTo;
                                    }
                                    else if (backwardObject == null)
                                    {
                                        break;
                                    }
                                    else if (backwardObject is Selections)
                                    {
                                        // Only a Selections value adds a scheme prefix. The walk
                                        // does not stop here, so objects further back are still
                                        // handled until null. Values not listed throw, and the
                                        // per-item catch records that.
                                        switch ((Selections) backwardObject)
                                        {
                                            case Selections.AgentPools:
                                            case Selections.Jobs:
                                            case Selections.RunningJobs:
                                            case Selections.FileSystemJobs:
                                                break;
                                            case Selections.Agents:
                                                dragDroppingTo = "backup:/" + dragDroppingTo;
                                                break;
                                            case Selections.Tapes:
                                                dragDroppingTo = "Tape:/" + dragDroppingTo;
                                                break;
                                            case Selections.TapePools:
                                                dragDroppingTo = "Tape:/" + dragDroppingTo;
                                                break;
                                            default:
                                                throw new ArgumentOutOfRangeException();
                                        }
                                    }
                                    else if (backwardObject is Agent)
                                    {
                                        // An Agent's name is added only when the nearest earlier
                                        // selection is Agents; under any other selection the Agent
                                        // adds nothing. In the Agents case any pool id already set
                                        // on the item is cleared.
                                        var beforSelection = GetLastSelection((TabPageControlBackWardNavigationInfo)tabPage.Tag, i);
                                        if (beforSelection != null)
                                        {
                                            if (beforSelection.Value == Selections.Agents)
                                            {
                                                if (jobInfo.JobTargetedAgentPoolId != null)
                                                    jobInfo.JobTargetedAgentPoolId = null;
                                                dragDroppingTo = "/" +
                                                                 ((Agent)backwardObject).AgentName +
                                                                 dragDroppingTo;
                                            }
                                        }
                                    }
                                    else if (backwardObject is AgentResource)
                                    {
                                        var beforSelection = GetLastSelection((TabPageControlBackWardNavigationInfo)tabPage.Tag, i);
                                        if (beforSelection != null && beforSelection.Value == Selections.AgentPools)
                                        {
                                            switch ((ResourceType) Enum.ToObject(typeof(ResourceType),
                                                ((AgentResource) backwardObject).ResourceType))
                                            {
                                                case ResourceType.Ftp:
                                                    dragDroppingTo = "ftp://" +
                                                                     ((AgentResource) backwardObject).AgentResourceName +
                                                                     dragDroppingTo;
                                                    break;
                                                case ResourceType.LocalShared:
                                                    dragDroppingTo = "sharing://" +
                                                                     ((AgentResource) backwardObject).AgentResourceName +
                                                                     dragDroppingTo;
                                                    break;
                                                case ResourceType.Tape:
                                                    dragDroppingTo = "tape://" + dragDroppingTo;
                                                    break;
                                                default:
                                                    throw new ArgumentOutOfRangeException();
                                            }
                                        }
                                        else
                                            dragDroppingTo = "/" +
                                                     ((AgentResource) backwardObject).AgentResourceName +
                                                     dragDroppingTo;
                                    }
                                    else if (backwardObject is AgentPool)
                                    {
                                        // Pool objects add no path part. They only set the target
                                        // pool id that MakeCopyJobs copies onto the job.
                                        jobInfo.JobTargetedAgentPoolId = ((AgentPool) backwardObject).AgentPoolId;
                                    }
                                    else if (backwardObject is Tape)
                                    {
                                        // A Tape under a TapePools selection adds no path part.
                                        // Under Agents, any other selection, or no selection, its
                                        // name is added.
                                        var beforSelection =
                                            GetLastSelection((TabPageControlBackWardNavigationInfo) tabPage.Tag, i);
                                        if (beforSelection != null && (beforSelection.Value == Selections.TapePools || beforSelection.Value == Selections.Agents))
                                        {
                                            if (beforSelection.Value == Selections.Agents)
                                                dragDroppingTo = "/" + ((Tape) backwardObject).TapeName + dragDroppingTo;
                                        }
                                            
                                        else
                                            dragDroppingTo = "/" + ((Tape) backwardObject).TapeName + dragDroppingTo;
                                    }
                                    else if (backwardObject is TapePool)
                                    {
                                        jobInfo.JobTargetedTapePoolId = ((TapePool) backwardObject).TapePoolId;
                                    }
                                    else if (backwardObject is RunningJobRequest)
                                    {
                                    }
                                    else if (backwardObject is FileSystemJob)
                                    {
                                    }

                                    else
                                    {
                                        // Any other object type in the trail is not supported. The
                                        // exception abandons only this item, through the per-item
                                        // catch.
                                        throw new NotSupportedException();
                                    }

                                    // Step one object further back. i then moves ahead so it stays
                                    // one past the current object.
                                    backwardObject = ((TabPageControlBackWardNavigationInfo) tabPage.Tag).GetBackwardObject(i);
                                    i++;
                                }

                                // Entries on a TV or Radio tape are named from their FileAddress
                                // instead of FileSystemEntryName. The address's folders are saved
                                // as InnerHierarchy for MakeCopyJobs.
                                if (jobInfo.FileSystemEntry.Tape != null)
                                {
                                    if (jobInfo.FileSystemEntry.Tape.TapeFormat == (int)FormatEnum.TV || jobInfo.FileSystemEntry.Tape.TapeFormat == (int)FormatEnum.Radio)
                                    {
                                        string sddc = "";
                                        // With an empty FileAddress the entry name is used and
                                        // InnerHierarchy is left untouched. continue skips the
                                        // general assignment below.
                                        if (jobInfo.FileSystemEntry.FileAddress == "")
                                        {
                                            sddc = jobInfo.FileSystemEntry.FileSystemEntryName;
                                            jobInfo.To = dragDroppingTo + sddc + (jobInfo.FileSystemEntry.IsDirectoryOrFile ? "/" : "");
                                            continue;
                                        }
                                        sddc = jobInfo.FileSystemEntry.FileAddress;
                                        // Splits on both slash kinds, drops empty parts and strips
                                        // colons. For "C:\media\clip.mxf" the parts are C, media
                                        // and clip.mxf, so InnerHierarchy becomes "C/media/" and
                                        // the destination ends in clip.mxf. A trailing "/" is
                                        // added whenever IsDirectoryOrFile is true.
                                        string[] splits = sddc.Split(new char[] { '\\', '/' },
                                            StringSplitOptions.RemoveEmptyEntries).Select(o => o.Replace(":", "")).ToArray();
                                        jobInfo.InnerHierarchy = string.Join("/", splits.Take(splits.Length - 1)) + "/";
                                        string fileName = splits.Last();
                                        jobInfo.To = dragDroppingTo + fileName + (jobInfo.FileSystemEntry.IsDirectoryOrFile ? "/" : "");
                                        continue;
                                    }
                                }
                                // Default case: the destination folder plus the entry's own name,
                                // with a trailing slash when IsDirectoryOrFile is true.
                                jobInfo.To = dragDroppingTo + jobInfo.FileSystemEntry.FileSystemEntryName +
                                             (jobInfo.FileSystemEntry.IsDirectoryOrFile ? "/" : "");
                            }
                            else
                            {
                                // A rejected target ends the whole drop, not just this item. No
                                // copy jobs are made even for items already processed, and the
                                // finally block still disposes the query manager.
                                return;
                            }
                        }
                        catch (Exception gettException)
                        {
                            exceptionHappened = true;
                            ex = gettException;
                        }
                    }

                    // The comparison is exact, so Control must be the only modifier held. With
                    // Control plus another key, or with none, the items go to MakeCopyJobs. Items
                    // whose processing threw are still in the list passed on.
                    if (keyState == Keys.Control)
                    {
                        MessageBox.Show("123");
                    }
                    else
                    {
                        MakeCopyJobs(datas as List<JobInfo>, queryManager);
                    }
                    // The collected failure is reported after the copy jobs, so the other items
                    // still get jobs.
                    if(exceptionHappened)
                        ExceptionSpecialHandler(ex, "some of requests are failed");
                }
                
                else if (datas is Agent)
                {
                    var lostList = ((TabPageControlBackWardNavigationInfo) tabPage.Tag).GetList();
                    // An Agent is linked only when the tab's last navigation object is an
                    // AgentPool. Any other target leaves the drop without effect or message.
                    if (lostList.Last().Obj is AgentPool)
                    {
                        Agent_AgentPool agent_AgentPool = new Agent_AgentPool
                        {
                            AgentPoolId = ((AgentPool) lostList.Last().Obj).AgentPoolId,
                            AgentId = ((Agent) datas).AgentId
                        };
                        queryManager.Add(agent_AgentPool);
                        try
                        {
                            // A failing save is reported here with its own message, so it does not
                            // reach the outer catch.
                            queryManager.SaveChanges1();
                        }
                        catch (Exception ex)
                        {
                            ExceptionSpecialHandler(ex, "Already added or fail to connect to server");
                        }
                    }
                }
                else if (datas is Tape)
                {
                    var lostList = ((TabPageControlBackWardNavigationInfo) tabPage.Tag).GetList();
                    // Same pattern for a Tape dropped onto a TapePool: a Tape_TapePool row is
                    // added and saved, and failures are reported here.
                    if (lostList.Last().Obj is TapePool)
                    {
                        Tape_TapePool tape_TapePool = new Tape_TapePool
                        {
                            TapePoolId = ((TapePool) lostList.Last().Obj).TapePoolId,
                            TapeId = ((Tape) datas).TapeId
                        };
                        queryManager.Add(tape_TapePool);
                        try
                        {
                            queryManager.SaveChanges1();
                        }
                        catch (Exception ex)
                        {
                            ExceptionSpecialHandler(ex, "Already added or fail to connect to server");
                        }
                    }
                }
                else
                {
                    // Payloads other than a JobInfo list, an Agent or a Tape are refused with a
                    // message.
                    MessageBox.Show("Dropping here not supported");
                }
            }

            catch (Exception exception)
            {
                // Anything thrown outside the per-item and save handlers ends here, such as a
                // failed cast of the Tag in the Agent or Tape branches.
                ExceptionSpecialHandler(exception, "There is an error in dragdrop");
            }
            finally
            {
                // The query manager handed over by the drop handler is disposed on every path,
                // including early returns.
                queryManager.Dispose();
            }
        }

        /// <summary>
        /// Turns prepared JobInfo items into FileSystemJob rows through the given query manager,
        /// after asking the user for job settings. When copiy comes back true, a single job lists
        /// every item. Otherwise each item gets its own job and its own SaveChanges1 call. Each
        /// job's request is a FileSystemRequest serialized to XML into JobRequest.
        /// </summary>
        private void MakeCopyJobs(List<JobInfo> jobInfos, QueryManager queryManager)
        {
            // At least one Job row must exist before copy jobs are made. The check uses a separate
            // stateless query rather than the passed query manager.
            if (StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<Job>().FirstOrDefault() == null)
            {
                MessageBox.Show("First make a job", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            FileSystemJob fileSystemJob = new FileSystemJob();
            bool makeRun;
            string exludbeFromMetadata;
            FileSystemRequestCopyMetaData[] metaDatas;
            bool copiy;
            ExistanceActionEnum existanceAction;
            int level = -1;
            bool uzeInnerHierarchy;
            // The dialog fills the template job and the settings used below; if it returns false,
            // nothing is created. exludbeFromMetadata is a path whose segments are inserted into
            // each destination. uzeInnerHierarchy replaces that path with each item's own
            // InnerHierarchy.
            if (!showFileSystemJobForm(ref fileSystemJob, out makeRun, out exludbeFromMetadata, out metaDatas,
                    JobTypes.Copy, out copiy,
                    out existanceAction, out level, out uzeInnerHierarchy)) return;

            string fileSystemJobName = fileSystemJob.FileSystemJobName;
            bool exceptionHappened = false;
            Exception ex = null;
            // dummyJob is a clone, so the dialog's template stays unchanged and can be cloned
            // again for each item in the per-item branch. Its request starts with one empty
            // CopyItem, which the per-item branch fills in.
            FileSystemJob dummyJob = fileSystemJob.Clone();

            FileSystemRequestCopy fileSystemRequestCopy = new FileSystemRequestCopy();
            fileSystemRequestCopy.CopyItem.Add(new CopyItem());
            dummyJob.FileSystemRequest = new FileSystemRequest {Item = fileSystemRequestCopy};
            // With copiy true, all items go into one job with one CopyItem each, saved in a single
            // SaveChanges1 call.
            if (copiy)
            {
                List<CopyItem> copyItems = new List<CopyItem>();
                RunningJobRequest runningJobRequest = null;
                for (var i = 0; i < jobInfos.Count; i++)
                {
                    try
                    {
                        // Items whose destination equals their source are skipped.
                        if (jobInfos[i].To == jobInfos[i].From)
                            continue;
                        // With uzeInnerHierarchy, the item's InnerHierarchy replaces the dialog's
                        // path for this item.
                        if (uzeInnerHierarchy)
                        {
                            exludbeFromMetadata = jobInfos[i].InnerHierarchy;
                        }

                        if (!string.IsNullOrWhiteSpace(exludbeFromMetadata))
                        {
                            if (jobInfos.Count > 1)
                            {
                                var toSplitted = jobInfos[i].To.Split(new char[] {'/'});
                                if (toSplitted.Last() == string.Empty)
                                    jobInfos[i].To = string.Join("/", toSplitted
                                        .Take(toSplitted.Length - 2)
                                        .Concat(exludbeFromMetadata.Split(new char[] {'/'},
                                            StringSplitOptions.RemoveEmptyEntries))
                                        .Concat(toSplitted.Skip(toSplitted.Length - 2)));
                                else
                                    jobInfos[i].To = string.Join("/", toSplitted
                                        .Take(toSplitted.Length - 1)
                                        .Concat(exludbeFromMetadata.Split(new char[] {'/'},
                                            StringSplitOptions.RemoveEmptyEntries))
                                        .Concat(toSplitted.Skip(toSplitted.Length - 1)));
                            }
                            else
                            {
                                // With a single item, the path's empty parts are kept at first. A
                                // trailing slash then shows up as an empty last element, and that
                                // decides whether the path is a folder to insert or replaces the
                                // item's name.
                                string[] fromPath =
                                    exludbeFromMetadata.TrimStart(new char[] {'/'}).Split(new char[] {'/'});
                                string[] toPath = jobInfos[i].To.Split(new char[] {'/'});
                                if (toPath.Last() == string.Empty)
                                {
                                    if (fromPath.Last() == string.Empty)
                                        jobInfos[i].To = string.Join("/", toPath
                                            .Take(toPath.Length - 2)
                                            .Concat(fromPath.Where(o => o != string.Empty))
                                            .Concat(toPath.Skip(toPath.Length - 2)));
                                    else
                                        jobInfos[i].To = string.Join("/", toPath
                                            .Take(toPath.Length - 2)
                                            .Concat(fromPath)
                                            .Concat(new string[] {""}));
                                }
                                else
                                {
                                    // For a destination without a trailing slash, a path ending in
                                    // a slash is inserted before the name. Otherwise the path's
                                    // segments replace the name, so "/R/clip.mxf" with "x/new.mxf"
                                    // becomes "/R/x/new.mxf".
                                    if (fromPath.Last() == string.Empty)
                                        jobInfos[i].To = string.Join("/", toPath
                                            .Take(toPath.Length - 1)
                                            .Concat(fromPath.Where(o => o != string.Empty))
                                            .Concat(toPath.Skip(toPath.Length - 1)));
                                    else
                                        jobInfos[i].To = string.Join("/", toPath
                                            .Take(toPath.Length - 1)
                                            .Concat(fromPath.Where(o => o != string.Empty)));
                                }
                            }
                        }

                        // All items in one job must share an agent pool. A non-null pool id that
                        // differs from the one left by the previous item throws, and the catch
                        // leaves that item out. The pool ids then take the current item's values,
                        // so the job ends with the pools of the last item that got this far, null
                        // included.
                        if (dummyJob.JobTargetedAgentPoolId != null && jobInfos[i].JobTargetedAgentPoolId != null)
                            if (dummyJob.JobTargetedAgentPoolId != jobInfos[i].JobTargetedAgentPoolId)
                                throw new Exception("Some of copies are in deferent pools");
                        dummyJob.JobTargetedAgentPoolId = jobInfos[i].JobTargetedAgentPoolId;
                        dummyJob.JobTargetedTapePoolId = jobInfos[i].JobTargetedTapePoolId;
                        var copyItem = new CopyItem
                        {
                            from = jobInfos[i].From,
                            to = new string[] {jobInfos[i].To}
                        };

                        // Without metadata from the dialog, the item gets an empty array and
                        // IsIncludeMetaData false. Otherwise every item shares the same metadata
                        // array.
                        if (metaDatas == null)
                        {
                            copyItem.MetaData = new FileSystemRequestCopyMetaData[0];
                            copyItem.IsIncludeMetaData = false;
                        }
                        else
                        {
                            copyItem.MetaData = metaDatas;
                            copyItem.IsIncludeMetaData = true;
                        }
                        copyItems.Add(copyItem);
                    }

                    catch (Exception e)
                    {
                        exceptionHappened = true;
                        ex = e;
                    }
                }

                // The collected CopyItems replace the placeholder list. The dialog's existence
                // action and metadata level apply to the whole request.
                try
                {
                    ((FileSystemRequestCopy) dummyJob.FileSystemRequest.Item).ExistanceAction = existanceAction;
                    ((FileSystemRequestCopy) dummyJob.FileSystemRequest.Item).MetaDataLevel = level;
                    ((FileSystemRequestCopy) dummyJob.FileSystemRequest.Item).CopyItem = copyItems.ToList();

                    // The request is serialized with XmlSerializer into JobRequest. The job name
                    // comes from the template value read before cloning.
                    StringWriter sw = new StringWriter();
                    XmlSerializer writer =
                        new XmlSerializer(typeof(FileSystemRequest));

                    writer.Serialize(sw, dummyJob.FileSystemRequest);
                    dummyJob.JobRequest = sw.GetStringBuilder().ToString();
                    dummyJob.FileSystemJobName = fileSystemJobName;
                    queryManager.Add(dummyJob);
                    // When the dialog asked for a run, a RunningJobRequest scheduled for now is
                    // linked to the job. If RunForm is enabled and cancelled, the method returns
                    // before SaveChanges1 runs and without any report.
                    if (makeRun)
                    {
                            runningJobRequest = new RunningJobRequest();
                            runningJobRequest.ScheduledIn = DateTime.Now;
                            if (_customs.ShowFileSystemJobForm)
                            {
                                RunForm runForm = new RunForm();
                                runForm.StartPosition = FormStartPosition.CenterParent;
                                if (runForm.ShowDialog() != DialogResult.OK)
                                    return;
                                runningJobRequest.ScheduledIn =
                                    runForm.ScheduledIn;
                                runningJobRequest.ScheduleOut =
                                    runForm.ScheduleOut;
                                runningJobRequest.PromptExpirationTimeSpan =
                                    runForm.PromptExpirationTimeSpan;
                            }
                            runningJobRequest.FileSystemJob = dummyJob;
                            queryManager.Add(runningJobRequest);
                        
                    }

                    // One save covers the job and its run request. A failure is recorded with the
                    // item errors and reported once below.
                    queryManager.SaveChanges1();
                }
                catch (Exception e)
                {
                    exceptionHappened = true;
                    ex = e;
                }

                if (exceptionHappened)
                {
                    ExceptionSpecialHandler(ex, "some of requests are failed");
                    return;
                }
            }
            else
            {
                // With copiy false, each item becomes its own job with its own SaveChanges1 call.
                // runningJobRequest is kept across items so later items reuse the schedule picked
                // for the first.
                RunningJobRequest runningJobRequest = null;
                for (var i = 0; i < jobInfos.Count; i++)
                {
                    try
                    {
                        // Items whose destination equals their source add nothing, though
                        // SaveChanges1 below still runs for them.
                        if (jobInfos[i].To != jobInfos[i].From)
                        {
                            if (uzeInnerHierarchy)
                            {
                                exludbeFromMetadata = jobInfos[i].InnerHierarchy;
                            }

                            if (!string.IsNullOrWhiteSpace(exludbeFromMetadata))
                            {
                                if (jobInfos.Count > 1)
                                {
                                    var toSplitted = jobInfos[i].To.Split(new char[] {'/'});
                                    if (toSplitted.Last() == string.Empty)
                                        jobInfos[i].To = string.Join("/", toSplitted
                                            .Take(toSplitted.Length - 2)
                                            .Concat(exludbeFromMetadata.Split(new char[] {'/'},
                                                StringSplitOptions.RemoveEmptyEntries))
                                            .Concat(toSplitted.Skip(toSplitted.Length - 2)));
                                    else
                                        jobInfos[i].To = string.Join("/", toSplitted
                                            .Take(toSplitted.Length - 1)
                                            .Concat(exludbeFromMetadata.Split(new char[] {'/'},
                                                StringSplitOptions.RemoveEmptyEntries))
                                            .Concat(toSplitted.Skip(toSplitted.Length - 1)));
                                }
                                else
                                {
                                    string[] fromPath =
                                        exludbeFromMetadata.TrimStart(new char[] {'/'}).Split(new char[] {'/'});
                                    string[] toPath = jobInfos[i].To.Split(new char[] {'/'});
                                    if (toPath.Last() == string.Empty)
                                    {
                                        if (fromPath.Last() == string.Empty)
                                            jobInfos[i].To = string.Join("/", toPath
                                                .Take(toPath.Length - 2)
                                                .Concat(fromPath.Where(o => o != string.Empty))
                                                .Concat(toPath.Skip(toPath.Length - 2)));
                                        else
                                            jobInfos[i].To = string.Join("/", toPath
                                                .Take(toPath.Length - 2)
                                                .Concat(fromPath)
                                                .Concat(new string[] {""}));
                                    }
                                    else
                                    {
                                        if (fromPath.Last() == string.Empty)
                                            jobInfos[i].To = string.Join("/", toPath
                                                .Take(toPath.Length - 1)
                                                .Concat(fromPath.Where(o => o != string.Empty))
                                                .Concat(toPath.Skip(toPath.Length - 1)));
                                        else
                                            jobInfos[i].To = string.Join("/", toPath
                                                .Take(toPath.Length - 1)
                                                .Concat(fromPath.Where(o => o != string.Empty)));
                                    }
                                }
                            }

                            // Pool ids, source, destination and the shared dialog settings go into
                            // the single CopyItem of this item's job. Pool ids are taken per item
                            // here, without the cross-item check of the single-job branch.
                            dummyJob.JobTargetedAgentPoolId = jobInfos[i].JobTargetedAgentPoolId;
                            dummyJob.JobTargetedTapePoolId = jobInfos[i].JobTargetedTapePoolId;
                            ((FileSystemRequestCopy) dummyJob.FileSystemRequest.Item).CopyItem[0].to[0] =
                                jobInfos[i].To;
                            ((FileSystemRequestCopy) dummyJob.FileSystemRequest.Item).CopyItem[0].from =
                                jobInfos[i].From;
                            ((FileSystemRequestCopy) dummyJob.FileSystemRequest.Item).ExistanceAction = existanceAction;
                            ((FileSystemRequestCopy) dummyJob.FileSystemRequest.Item).MetaDataLevel = level;
                            if(metaDatas == null)
                            {
                                ((FileSystemRequestCopy)dummyJob.FileSystemRequest.Item).CopyItem[0].MetaData =
                                    new FileSystemRequestCopyMetaData[0];
                                ((FileSystemRequestCopy)dummyJob.FileSystemRequest.Item).CopyItem[0].IsIncludeMetaData = false;
                            }
                            else
                            {
                                ((FileSystemRequestCopy) dummyJob.FileSystemRequest.Item).CopyItem[0].MetaData =
                                    metaDatas;
                                ((FileSystemRequestCopy) dummyJob.FileSystemRequest.Item).CopyItem[0].IsIncludeMetaData =
                                    true;
                            }

                            StringWriter sw = new StringWriter();
                            XmlSerializer writer =
                                new XmlSerializer(typeof(FileSystemRequest));

                            writer.Serialize(sw, dummyJob.FileSystemRequest);
                            dummyJob.JobRequest = sw.GetStringBuilder().ToString();

                            // With several items, each job name gets the item's source appended in
                            // parentheses, so a name "Copy" and source "X" give "Copy(X)". A
                            // single item keeps the dialog's name.
                            if (jobInfos.Count > 1)
                            {
                                dummyJob.FileSystemJobName = fileSystemJobName + "(" +
                                                             ((FileSystemRequestCopy) dummyJob.FileSystemRequest.Item)
                                                             .CopyItem[0].from + ")";
                            }
                            queryManager.Add(dummyJob);
                            if (makeRun)
                            {
                                // The first run request may show RunForm, and cancelling it
                                // returns at once. By then earlier items have already gone through
                                // SaveChanges1, and this item's job has not. Later items get a
                                // fresh request starting now, with the previous request's
                                // ScheduleOut and PromptExpirationTimeSpan. A ScheduledIn chosen
                                // in RunForm is not carried over.
                                if (runningJobRequest == null)
                                {
                                    runningJobRequest = new RunningJobRequest();
                                    runningJobRequest.ScheduledIn = DateTime.Now;
                                    if (_customs.ShowFileSystemJobForm)
                                    {
                                        RunForm runForm = new RunForm();
                                        runForm.StartPosition = FormStartPosition.CenterParent;
                                        if (runForm.ShowDialog() != DialogResult.OK)
                                            return;
                                        runningJobRequest.ScheduledIn =
                                            runForm.ScheduledIn;
                                        runningJobRequest.ScheduleOut =
                                            runForm.ScheduleOut;
                                        runningJobRequest.PromptExpirationTimeSpan =
                                            runForm.PromptExpirationTimeSpan;
                                    }
                                }
                                else
                                {
                                    runningJobRequest = new RunningJobRequest
                                    {
                                        ScheduledIn = DateTime.Now,
                                        ScheduleOut = runningJobRequest.ScheduleOut,
                                        PromptExpirationTimeSpan = runningJobRequest.PromptExpirationTimeSpan
                                    };
                                }



                                runningJobRequest.FileSystemJob = dummyJob;
                                queryManager.Add(runningJobRequest);
                            }
                        }

                        // Saving per item means a failure here is recorded for this item only, and
                        // the loop goes on to the next one.
                        queryManager.SaveChanges1();

                        // With several items, a fresh clone and request replace dummyJob, so the
                        // next item is added as a new job instead of changing the one just saved.
                        // If this item threw before reaching here, the reset is skipped and the
                        // next item reuses the same dummyJob.
                        if (jobInfos.Count > 1)
                        {
                            dummyJob = fileSystemJob.Clone();
                            FileSystemRequestCopy fileSystemRequestCopy1 = new FileSystemRequestCopy();
                            fileSystemRequestCopy1.CopyItem.Add(new CopyItem());
                            dummyJob.FileSystemRequest = new FileSystemRequest {Item = fileSystemRequestCopy1};
                        }
                    }

                    catch (Exception e)
                    {
                        exceptionHappened = true;
                        ex = e;
                    }
                }

                // Only the last failure is reported, after all items were tried.
                if (exceptionHappened)
                    ExceptionSpecialHandler(ex, "some of requests are failed");
            }
        }

        #endregion  
        /// <summary>
        /// Decides whether a tab whose navigation list starts with first and ends with last can
        /// take draggedItem. The list must start with a Selections value. Agents and AgentPools
        /// accept a Tape, a non-tape AgentResource or a FileSystemEntry as last. Tapes and
        /// TapePools accept a Tape or a FileSystemEntry. A drop back onto the entry's own tape or
        /// resource is refused.
        /// </summary>
        private bool CheckDragDrop(object first, object last , object draggedItem)
        {
            if (first is Selections)
            {
                if (((Selections) first == Selections.Agents &&
                     (last is Tape || (last is AgentResource && ((AgentResource) last).ResourceType != (int) ResourceType.Tape) || last is FileSystemEntry)) ||
                    ((Selections) first == Selections.Tapes && (last is Tape || last is FileSystemEntry)) ||
                    ((Selections) first == Selections.AgentPools && ((last is Tape || (last is AgentResource && ((AgentResource) last).ResourceType != (int) ResourceType.Tape)) || last is FileSystemEntry)) ||
                    ((Selections) first == Selections.TapePools && (last is Tape || last is FileSystemEntry)))
                {
                    // Refuses a drop onto the tape the entry already lives on.
                    if (last is Tape && draggedItem is FileSystemEntry)
                    {
                        if (((Tape) last).TapeId == ((FileSystemEntry) draggedItem).TapeId)
                            return false;
                    }

                    // Between two entries, equal non-null TapeIds mean the same tape, so the drop
                    // is refused. A null on either side is not a match.
                    if (last is FileSystemEntry && draggedItem is FileSystemEntry)
                    {
                        if (((FileSystemEntry) last).TapeId != null && ((FileSystemEntry) draggedItem).TapeId != null)
                            if (((FileSystemEntry) last).TapeId == ((FileSystemEntry) draggedItem).TapeId)
                                return false;
                    }

                    // Refuses a drop onto the resource the entry already belongs to.
                    if (last is AgentResource && draggedItem is FileSystemEntry)
                    {
                        if (((AgentResource) last).AgentResourceId == ((FileSystemEntry) draggedItem).ResourceId)
                            return false;
                    }

                    // Same rule for resources: two entries with equal non-null ResourceIds are on
                    // the same resource.
                    if (last is FileSystemEntry && draggedItem is FileSystemEntry)
                    {
                        if (((FileSystemEntry) last).ResourceId != null &&
                            ((FileSystemEntry) draggedItem).ResourceId != null)
                            if (((FileSystemEntry) last).ResourceId == ((FileSystemEntry) draggedItem).ResourceId)
                                return false;
                    }

                    // Any allowed pair not caught by those checks is accepted.
                    return true;
                }
            }

            // A navigation list not starting with a Selections value, or a pair not listed above,
            // is refused.
            return false;
        }
        /// <summary>
        /// Looks back through the navigation trail from index and returns the first Selections
        /// value found, or null once GetBackwardObject returns null.
        /// </summary>
        private Selections? GetLastSelection(TabPageControlBackWardNavigationInfo tabPageControlBackWardNavigationInfo,
            int index)
        {
            var i = index;
            var backwardObject = tabPageControlBackWardNavigationInfo.GetBackwardObject(i);
            while (true)
            {
                if (backwardObject is Selections)
                {
                    return ((Selections) backwardObject);
                }

                if (backwardObject == null)
                {
                    break;
                }

                // The object at index is read once before the loop and again on the first pass,
                // before i advances. The search therefore covers index twice, then index+1 and
                // onward.
                backwardObject = tabPageControlBackWardNavigationInfo.GetBackwardObject(i);
                i++;
            }

            return null;
        }
    }
}
