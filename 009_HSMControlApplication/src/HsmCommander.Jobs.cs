/*
 * Creates, runs and deletes backup jobs, and handles keyboard, context-menu and splitter-drag
 * input for the HsmCommander form. Each tab page carries a TabPageControlBackWardNavigationInfo
 * whose first entry is a Selections root (Agents, AgentPools, Reports) and whose later entries are
 * the objects the user opened. The job builders read that path to fill a FileSystemJob, save it
 * through a QueryManager, and can then queue a RunningJobRequest. Most slow work, such as
 * refreshes, deletes and sync-job creation, runs through delegate BeginInvoke with EndInvoke as
 * the callback. Those paths, and each job or delete path, report failures through
 * ExceptionSpecialHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Text;
using System.Windows.Forms;
using BackupSolutionSharedLib;
using BrinoDor;
using QueryManagerCacheAndNotification;
using DevExpress.XtraEditors;
using System.IO;
using System.ServiceModel;
using Microsoft.Win32;
using GALROVEL.Utility.Collections;
using GALROVEL.Utility;
using GALROVEL.FileSystem;
using SearchLib;
using DataToBusinessSynthesizer;
using System.Data;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Core.EntityClient;


namespace HSMControlApplication
{
    public partial class HsmCommander : DevExpress.XtraEditors.XtraForm, BrinoDor.DataServiceNotificatorInterface
    {

        #region DataBindings


        /// <summary>
        /// Builds a raw-copy FileSystemJob for a tape resource and shows FileSystemJobForm, then
        /// saves the job. If the dialog asks to run now, it also saves a RunningJobRequest. Every
        /// exception, including the deliberate throw for a wrong tag type, ends in the outer catch
        /// and is reported as "PrepareCopyJob".
        /// </summary>
        private void PrepareCopyJob(
                TabPageControlBackWardNavigationInfo tabPageControlBackWardNavigationInfo,
                object tag, int numberOfCopies)
        {
            try
            {
                // The context is marked DontSendNotify before the QueryManager is built over it,
                // and the using block disposes the manager on every exit path, including the early
                // returns.
                ObjectContextAware objectContext = _objectContextProvider.GetObjectContext();
                objectContext.DontSendNotify = true;
                using (QueryManager qm = new QueryManager(objectContext))
                {
                    // The handlers are attached before any Add or SaveChanges1 call, so entity
                    // events raised by this manager reach the form's onEntity handlers.
                    qm.entityAdded += new DataToBusinessAddDelegate(onEntityAdded);
                    qm.entityChanged += new DataToBusinessChangeDelegate(onEntityChanged);
                    qm.entityDeleted += new DataToBusinessDeleteDelegate(onEntityDeleted);
                    // The raw-copy request is kept in its own variable so NumberOfCopies can be
                    // set on it after the dialog, while it is already attached as the request's
                    // Item.
                    FileSystemJob fileSystemJob = new FileSystemJob();
                    fileSystemJob.FileSystemRequest = new FileSystemRequest();
                    var fileSystemRequestRawCopy = new FileSystemRequestRawCopy();
                    fileSystemJob.FileSystemRequest.Item = fileSystemRequestRawCopy;
                    // Only an AgentResource whose ResourceType is Tape gets past this check; any
                    // other resource type shows a message and returns before anything is saved.
                    if (tag is AgentResource)
                    {
                        if (((AgentResource)tag).ResourceType != (int)DeviceTypeFlags.Tape)
                        {
                            MessageBox.Show("Not Possible");
                            return;
                        }
                    }
                    else
                    {
                        // A tag that is not an AgentResource at all throws here and is reported by
                        // the outer catch.
                        throw new Exception();
                    }
                    // if no job exist
                    if (qm.GetIQueryable<Job>().FirstOrDefault() == null)
                    {
                        // Any single Job row satisfies the check; with none, the method returns
                        // before the dialog opens.
                        MessageBox.Show("First make a job", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // The dialog receives the job object itself, the RawCopy job type,
                    // CopyAndOverwrite as the existence action and -1 as the last argument.
                    FileSystemJobForm dlg = new FileSystemJobForm(fileSystemJob, _objectContextProvider,
                        JobTypes.RawCopy, null, ExistanceActionEnum.CopyAndOverwrite, -1);
                    dlg.StartPosition = FormStartPosition.CenterParent;

                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        // NumberOfCopies is written only after OK, so a cancelled dialog leaves
                        // nothing saved.
                        fileSystemRequestRawCopy.NumberOfCopies = numberOfCopies;
                        List<TabPageControlBackWardNavigationInfo.NavigationUnitInfo> li
                            = tabPageControlBackWardNavigationInfo.GetList();
                        // The first navigation entry is the Selections root that decides how the
                        // rest of the path is read.
                        if ((Selections)li.First().Obj == Selections.Agents)
                        {
                            String script = "";
                            foreach (TabPageControlBackWardNavigationInfo.NavigationUnitInfo obj in li.Skip(1))
                            {
                                if (obj.Obj is Agent)
                                {
                                    script += ((Agent)obj.Obj).AgentName + @"/";
                                }
                                if (obj.Obj is AgentResource)
                                {
                                    script += ((AgentResource)obj.Obj).AgentResourceName + @"/";
                                }
                            }
                        }
                        else
                        {
                            if ((Selections)li.First().Obj == Selections.AgentPools)
                            {
                                // Every AgentPool in the path overwrites the target pool id, so
                                // the last pool opened wins.
                                foreach (TabPageControlBackWardNavigationInfo.NavigationUnitInfo obj in li.Skip(1))
                                {
                                    if (obj.Obj is AgentPool)
                                    {
                                        fileSystemJob.JobTargetedAgentPoolId = ((AgentPool)obj.Obj).AgentPoolId;
                                    }
                                }

                            }
                        }
                        // Serialization must come after all request fields are set, because
                        // JobRequest stores a text snapshot and later changes to the request
                        // object are not reflected in it.
                        StringBuilder sb = new StringBuilder();
                        FileSystemRequest.serialize(new StringWriter(sb), fileSystemJob.FileSystemRequest);
                        fileSystemJob.JobRequest = sb.ToString();

                        qm.Add(fileSystemJob);
                        try
                        {
                            // A save failure is reported here, and the method still goes on to the
                            // run-now step.
                            qm.SaveChanges1();
                        }
                        catch (Exception ex)
                        {
                            ExceptionSpecialHandler(ex, "making job failed");
                        }

                        // RunNow comes from the job dialog; the run request is only created when
                        // it is set.
                        if (dlg.RunNow)
                        {
                            RunningJobRequest request = new RunningJobRequest();
                            // Formatting and re-parsing the current time drops the fractional
                            // seconds, e.g. 10:15:42.738 becomes 10:15:42; RunForm's values
                            // replace this when it returns OK.
                            request.ScheduledIn = DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
                            request.ScheduleOut = null;

                            RunForm runDlg = new RunForm();
                            runDlg.StartPosition = FormStartPosition.CenterParent;
                            // If RunForm is cancelled, the job stays saved but no run request is
                            // queued.
                            if (runDlg.ShowDialog() == DialogResult.OK)
                            {
                                request.ScheduledIn = runDlg.ScheduledIn;
                                request.ScheduleOut = runDlg.ScheduleOut;
                                request.PromptExpirationTimeSpan = runDlg.PromptExpirationTimeSpan;
                                // The job id is read after the job's SaveChanges1, so the key
                                // assigned by that save is used.
                                request.FileSystemJobId = fileSystemJob.FileSystemJobId;
                                request.Progress = 0;
                                request.Status = (int)JobStatus.Started;
                                qm.Add(request);
                                try
                                {
                                    qm.SaveChanges1();
                                }
                                catch (Exception ex)
                                {
                                    ExceptionSpecialHandler(ex, "connection failed or error in running job");
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches the deliberate throw above and any failure outside the inner save
                // blocks.
                ExceptionSpecialHandler(ex, "PrepareCopyJob");
            }
        }

        /// <summary>
        /// Refreshes the list that opened the context menu. The menu item's owning ContextMenuStrip
        /// gives the SourceControl, which is cast to ListContainer.
        /// </summary>
        private void refreshtoolStripMenuItem5_Click(object sender, EventArgs e)
        {
            Control sc1 = (Control)((ContextMenuStrip)((ToolStripDropDownItem)sender).GetCurrentParent()).SourceControl;
            ((ListContainer)sc1).HeaderControl.SetUpAvailability(false);
            Action action = new Action(() =>
            {
                try
                {
                    ((IEnhancedObservable)((ListContainer)sc1).DataSource).Refresh();
                }
                catch (Exception ex)
                {
                    ExceptionSpecialHandler(ex, "refresh failed");
                }
                ((ListContainer)sc1).HeaderControl.SetUpAvailability(true);
            });
            // BeginInvoke runs the lambda on a thread-pool thread; passing EndInvoke as the
            // callback completes the asynchronous call.
            action.BeginInvoke(action.EndInvoke, null);
            return;
        }

        /// <summary>
        /// Sends the key to the focused ListContainer in the selected tab of each of the two tab
        /// controls.
        /// </summary>
        private void HsmCommander_KeyDown(object sender, KeyEventArgs e)
        {
            if (tabControl1.SelectedTab != null)
            {
                TabPage tabPage = tabControl1.SelectedTab;
                // Only ListContainers that are direct children of the tab page are searched; when
                // none holds focus, the key is ignored for that tab control.
                ListContainer listContainer = tabPage.Controls.OfType<ListContainer>()
                    .FirstOrDefault(o => o!=null && o.ContainsFocus == true);
                if (listContainer != null)
                {
                    KeyPressed(tabPage, listContainer, e);
                }
            }
            if (tabControl2.SelectedTab != null)
            {
                TabPage tabPage = tabControl2.SelectedTab;
                ListContainer listContainer = tabPage.Controls.OfType<ListContainer>()
                        .FirstOrDefault(o =>
                            o != null && o.ContainsFocus == true);

                if (listContainer != null)
                {

                    KeyPressed(tabPage, listContainer, e);
                }

            }
        }

        /// <summary>
        /// Dispatches a key to list actions. The branch order matters: Shift+Delete is tested
        /// before plain Delete, and Ctrl+A, Ctrl+S and Ctrl+F are tested by key plus modifier. Any
        /// exception thrown while dispatching is reported as "delete failed", whatever the key was.
        /// </summary>
        private void KeyPressed(TabPage tabPage, ListContainer listContainer, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Back)
                {
                    // Backspace navigates up only when the header reports that going up is
                    // currently allowed.
                    if (listContainer.HeaderControl.GetGoUPAvailability())
                    {
                        GoUp(tabPage);
                    }
                }
                else if (e.KeyCode == Keys.F5)
                {
                    ListContainer lcInternal = listContainer;
                    // F5 runs the same disable, refresh and re-enable sequence as the refresh menu
                    // item, on a background thread.
                    lcInternal.HeaderControl.SetUpAvailability(false);
                    if (lcInternal != null)
                    {
                        Action action = new Action(() =>
                        {
                            try
                            {
                                ((IEnhancedObservable)lcInternal.DataSource).Refresh();
                            }
                            catch (Exception exx)
                            {
                                ExceptionSpecialHandler(exx, "error in expanding");
                            }
                            lcInternal.HeaderControl.SetUpAvailability(true);

                        });
                        action.BeginInvoke(action.EndInvoke, null);
                    }
                }
                else if (e.KeyCode == Keys.Delete && e.Shift == true)
                {
                    // Shift+Delete treats the selection as jobs and sends it to
                    // DeleteFileSystemJob instead of the generic Delete.
                    ListContainer lcInternal = listContainer;
                    if (lcInternal != null)
                    {
                        // The selection is copied to an array before the background call, so later
                        // selection changes in the UI do not change what gets deleted.
                        object[] objs = lcInternal.SelectedItems.ToArray();
                        Action action = new Action(() =>
                        {
                            DeleteFileSystemJob(objs);
                        });
                        action.BeginInvoke(action.EndInvoke, null);
                    }
                }
                else if (e.KeyCode == Keys.Delete)
                {
                    ListContainer lcInternal = listContainer;
                    if (lcInternal != null)
                    {
                        // The tab's navigation info is read here on the UI thread and captured by
                        // the lambdas below.
                        TabPageControlBackWardNavigationInfo backwardObject = (TabPageControlBackWardNavigationInfo)tabPage.Tag;
                        if (lcInternal.SupportDeleting == true)
                        {
                            object[] objs = lcInternal.SelectedItems.ToArray();
                            Action action = new Action(() =>
                            {
                                // Generic deletion receives the navigation entry returned by
                                // GetBackwardObject(1) together with the selected objects.
                                Delete(backwardObject.GetBackwardObject(1), objs);
                            });
                            action.BeginInvoke(action.EndInvoke, null);
                        }
                        // The Reports branch is independent of the SupportDeleting branch, so a
                        // list that supports deleting under the Reports root runs both.
                        if (backwardObject.GetList().First().Obj is Selections
                            && (Selections)backwardObject.GetList().First().Obj == Selections.Reports)
                        {
                            object[] listViewItems = lcInternal.SelectedItems.ToArray();
                            Action action = new Action(() =>
                            {
                                try
                                {
                                    ObjectContextAware objectContext = _objectContextProvider.GetObjectContext();
                                    objectContext.DontSendNotify = true;
                                    using (QueryManager qm = new QueryManager(objectContext))
                                    {
                                        qm.entityAdded += new DataToBusinessAddDelegate(onEntityAdded);
                                        qm.entityChanged += new DataToBusinessChangeDelegate(onEntityChanged);
                                        qm.entityDeleted += new DataToBusinessDeleteDelegate(onEntityDeleted);
                                        foreach (object obj in listViewItems)
                                        {
                                            if (obj is Report)
                                            {
                                                Report selectedReport = obj as Report;
                                                // For each selected Report, only the
                                                // RunningJobRequests of its job whose status is
                                                // Cancelled are removed; requests in any other
                                                // status stay.
                                                IQueryable<RunningJobRequest> requests = qm.GetIQueryable<RunningJobRequest>().Where(o => o.FileSystemJobId == selectedReport.FileSystemJobId && o.Status == (int)JobStatus.Cancelled);
                                                foreach (RunningJobRequest request in requests)
                                                {
                                                    qm.Delete(request);
                                                }
                                            }
                                        }
                                        // One SaveChanges1 commits every deletion from all
                                        // selected reports together.
                                        qm.SaveChanges1();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ExceptionSpecialHandler(ex, "delete failed");
                                }
                            });
                            action.BeginInvoke(action.EndInvoke, null);
                        }
                    }
                }
                else if (e.KeyCode == Keys.A && e.Control)
                {
                    // Ctrl+A selects every item in the focused list.
                    ListContainer lcInternal = listContainer;
                    if (lcInternal != null)
                    {
                        lcInternal.SelectAll();
                    }
                }
                else if (e.KeyCode == Keys.Add)
                {
                    // The numeric-keypad plus key expands the list's data source in the
                    // background; the header is disabled first and passed along with the data
                    // source to Expand.
                    object ieo = listContainer.DataSource;
                    listContainer.HeaderControl.SetUpAvailability(false);
                    Action action = new Action(() =>
                        {
                            Expand((IEnhancedObservable)ieo, listContainer.HeaderControl);
                        });
                    action.BeginInvoke(action.EndInvoke, null);
                }
                else if (e.KeyCode == Keys.S && e.Control)
                {
                    ListContainer lcInternal = listContainer;
                    // Ctrl+S opens search only for lists that support it, and passes the tab
                    // page's parent TabControl.
                    if (lcInternal != null && lcInternal.SupportSearching == true)
                    {
                        Search(tabPage.Parent as TabControl);
                    }
                }
                else if (e.KeyCode == Keys.F && e.Control)
                {
                    ListContainer lcInternal = listContainer;
                    // Ctrl+F filters the selected tab of the parent TabControl; the second
                    // argument is true.
                    if (lcInternal != null && lcInternal.SupportFiltering == true)
                    {
                        Filter(((TabControl)tabPage.Parent).SelectedTab,true);
                    }
                }
                else if (e.KeyCode == Keys.Return)
                {
                    ListContainer lcInternal = listContainer;
                    if (lcInternal != null)
                    {

                        // Enter opens the first selected item. GoDown returns the child list and
                        // its header, or null when the item cannot be opened, in which case
                        // nothing changes.
                        Object objl = lcInternal.SelectedItems.FirstOrDefault();
                        if (objl != null)
                        {
                            String header;
                            ListContainer i = GoDown(objl, tabPage, out header);

                            if (i != null)
                            {
                                // The tab's controls are replaced and the step is recorded with
                                // Forward, so Backspace can return to this level later.
                                tabPage.Controls.Clear();
                                (tabPage.Tag as TabPageControlBackWardNavigationInfo).Forward(objl, header, i);
                                tabPage.Controls.Add(i);
                                i.Focus();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionSpecialHandler(ex, "delete failed");
            }
        }

        /// <summary>
        /// Opens a new tab positioned at the folder that contains the selected file entry. It
        /// rebuilds the current path in that tab down to the tape level, then walks the entry's
        /// ancestors in the database and opens them in order from the top.
        /// </summary>
        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            ListContainer itemIn = (ListContainer)((ContextMenuStrip)((ToolStripDropDownItem)sender).GetCurrentParent()).SourceControl;
            object item = itemIn.SelectedItems.FirstOrDefault();
            if (item != null)
            {
                // The selected item is cast to FileSystemEntry, so this menu handles file entries
                // only.
                FileSystemEntry finalItem = (FileSystemEntry)item;
                TabPage tabPage = ((TabPage)itemIn.Parent);
                TabPageControlBackWardNavigationInfo tabPageControlBackWardNavigationInfo = (TabPageControlBackWardNavigationInfo)tabPage.Tag;
                {
                    if (finalItem != null)
                    {
                        // The template is the single stored navigation info that has one entry,
                        // its root, equal as an int to the current tab's root; it is cloned so the
                        // stored template is not changed by the Forward calls below.
                        TabPageControlBackWardNavigationInfo newTabPageControlBackWard = (TabPageControlBackWardNavigationInfo)
                            _customs.TabPageControlBackWardNavigationInfos.
                                SingleOrDefault(o => o.GetList().Count == 1
                                                    && (int)o.GetList().Single().Obj
                                                    == (int)tabPageControlBackWardNavigationInfo.GetList().First().Obj).Clone();
                        // BeforeComboSelection receives the parent TabControl and the cloned
                        // navigation info; the tab page it returns is t, where the path is
                        // rebuilt.
                        TabPage t = BeforeComboSelection(tabPage.Parent as TabControl, newTabPageControlBackWard, true, true);

                        TabPageControlBackWardNavigationInfo.NavigationUnitInfo li
                            = newTabPageControlBackWard.GetList().Single();
                        // Replays each step of the current path after the root into t, stopping
                        // before the first Tape. li ends on that Tape's entry, or on the last step
                        // when the path has no Tape.
                        for (int i = 1; i < tabPageControlBackWardNavigationInfo.GetList().Count; i++)
                        {
                            li = tabPageControlBackWardNavigationInfo.GetList()[i];
                            if (li.Obj is Tape)
                                break;
                            String header;
                            ListContainer comboTypeLC = GoDown(li.Obj, t, out header);
                            if (comboTypeLC != null)
                            {
                                t.Controls.Clear();
                                (t.Tag as TabPageControlBackWardNavigationInfo).Forward(li.Obj, header, comboTypeLC);
                                t.Controls.Add(comboTypeLC);
                                t.Focus();
                            }

                        }
                        // Walks upward from the selected entry, collecting each parent. The walk
                        // stops when the parent is li's object or a Tape; any other type throws.
                        List<object> containingFiles = new List<object>();
                        {
                            object parent = finalItem;
                            while (li.Obj != parent)
                            {
                                if (parent is FileSystemEntry)
                                {
                                    // Each lookup uses a new stateless query manager and finds the
                                    // parent directory by ParentId.
                                    FileSystemEntry parentDir = QueryManagerCacheAndNotification.StateLessQueryManager.Create(_objectContextProvider)
                                        .GetIQueryable<FileSystemEntry>().SingleOrDefault(o => o.FileSystemEntryId == ((FileSystemEntry)parent).ParentId);

                                    if (parentDir == null)
                                    {
                                        // With no parent directory, the entry is top-level and its
                                        // parent is the Tape found by TapeId; that Tape is added,
                                        // and the next pass stops the walk.
                                        parent = QueryManagerCacheAndNotification.StateLessQueryManager.Create(_objectContextProvider)
                                            .GetIQueryable<Tape>().SingleOrDefault(o => o.TapeId == ((FileSystemEntry)parent).TapeId);
                                    }
                                    else
                                    {
                                        parent = parentDir;
                                    }
                                    containingFiles.Add(parent);
                                }
                                else
                                {
                                    if (parent is Tape)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        throw new Exception("go to containning has a problem");
                                    }
                                }
                            }
                        }

                        // The ancestors were collected from the bottom up, and reversing them
                        // opens them from the top down. For example, for file F in D2 under D1 on
                        // tape T, the collected order D2, D1, T becomes T, D1, D2, which ends with
                        // D2's contents shown.
                        containingFiles.Reverse();
                        foreach (object obj in containingFiles)
                        {
                            String header;
                            ListContainer comboTypeLC = GoDown(obj, t, out header);
                            if (comboTypeLC != null)
                            {
                                t.Controls.Clear();
                                (t.Tag as TabPageControlBackWardNavigationInfo).Forward(obj, header, comboTypeLC);
                                t.Controls.Add(comboTypeLC);
                                comboTypeLC.Focus();
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Starts sync-job creation for the first selected item, on a background thread, with the
        /// navigation info of the tab that holds the list.
        /// </summary>
        private void syncToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ListContainer bindableListView = (ListContainer)((ContextMenuStrip)((ToolStripDropDownItem)sender).GetCurrentParent()).SourceControl;
            object selectedItem = bindableListView.SelectedItems.FirstOrDefault();
            if (selectedItem != null)
            {
                Action action = new Action(() =>
                {
                    PrepareSyncJob(bindableListView.Parent.Tag as TabPageControlBackWardNavigationInfo, selectedItem);
                });
                action.BeginInvoke(action.EndInvoke, null);
            }
        }

        private void PrepareSyncJob(TabPageControlBackWardNavigationInfo tabPageControlBackWardNavigationInfo, object tag)
        {
            try
            {
                Boolean showCancel;
                ObjectContextAware objectContext = _objectContextProvider.GetObjectContext();
                objectContext.DontSendNotify = true;
                using (QueryManager qm = new QueryManager(objectContext))
                {
                    qm.entityAdded += new DataToBusinessAddDelegate(onEntityAdded);
                    qm.entityChanged += new DataToBusinessChangeDelegate(onEntityChanged);
                    qm.entityDeleted += new DataToBusinessDeleteDelegate(onEntityDeleted);
                    FileSystemJob fileSystemJob = new FileSystemJob();
                    // At least one Job row must exist; otherwise the method returns before the
                    // dialog opens.
                    if (qm.GetIQueryable<Job>().FirstOrDefault() == null)
                    {
                        MessageBox.Show("First make a job", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    Boolean runNow = false;
                    FileSystemRequest request = new FileSystemRequest();
                    FileSystemRequestEnumerateFileSystemEntries requestEnumerateFileSystemEntries =
                        new FileSystemRequestEnumerateFileSystemEntries();
                    request.Item = requestEnumerateFileSystemEntries;
                    fileSystemJob.FileSystemRequest = request;
                    string panelCaption;
                    FileSystemRequestCopyMetaData[] fileSystemRequestCopyMetaDatas;
                    ExistanceActionEnum confirmationCriteria;
                    Int32 metaDataLevel = -1;
                    Boolean smartCopying;
                    // The dialog may replace fileSystemJob through ref; of its outputs, runNow and
                    // metaDataLevel are used below.
                    bool ok =
                        showFileSystemJobForm(ref fileSystemJob, out runNow, out panelCaption, out fileSystemRequestCopyMetaDatas,
                        JobTypes.Syncing, out showCancel, out confirmationCriteria, out metaDataLevel, out smartCopying);
                    if (ok)
                    {
                        List<TabPageControlBackWardNavigationInfo.NavigationUnitInfo> li
                            = tabPageControlBackWardNavigationInfo.GetList();
                        if ((Selections)li.First().Obj == Selections.Agents)
                        {
                            String script = "";
                            foreach (TabPageControlBackWardNavigationInfo.NavigationUnitInfo obj in li.Skip(1))
                            {
                                if (obj.Obj is Agent)
                                {
                                    script += ((Agent)obj.Obj).AgentName + @"/";
                                }
                                if (obj.Obj is AgentResource)
                                {
                                    script += ((AgentResource)obj.Obj).AgentResourceName + @"/";
                                }
                                if (obj.Obj is Tape)
                                {
                                    script += ((Tape)obj.Obj).TapeName + @"/";
                                }
                                if (obj.Obj is FileSystemEntry)
                                {
                                    script += ((FileSystemEntry)obj.Obj).FileSystemEntryName + @"/";
                                }
                            }
                            requestEnumerateFileSystemEntries.MetaDataLevel = metaDataLevel;
                            requestEnumerateFileSystemEntries.path = "backup://"
                                + script 
                                + (tag is Tape ? ((Tape)tag).TapeName : ((FileSystemEntry)tag).FileSystemEntryName);
                        }
                        else
                        {
                            if ((Selections)li.First().Obj == Selections.AgentPools)
                            {
                                String script = "";
                                foreach (TabPageControlBackWardNavigationInfo.NavigationUnitInfo obj in li.Skip(1))
                                {
                                    if (obj.Obj is AgentPool)
                                    {
                                        fileSystemJob.JobTargetedAgentPoolId = ((AgentPool)obj.Obj).AgentPoolId;
                                    }

                                    if (obj.Obj is Tape)
                                    {
                                        script += ((Tape)obj.Obj).TapeName + @"/";
                                    }
                                    if (obj.Obj is FileSystemEntry)
                                    {
                                        script += ((FileSystemEntry)obj.Obj).FileSystemEntryName + @"/";
                                    }
                                }
                                requestEnumerateFileSystemEntries.MetaDataLevel = metaDataLevel;
                                requestEnumerateFileSystemEntries.path = "tape://" + script
                                    + (tag is Tape ? ((Tape)tag).TapeName : ((FileSystemEntry)tag).FileSystemEntryName);
                            }
                            else
                            {
                                throw new NotSupportedException();
                            }
                        }
                        // The pattern "*" with AllDirectories asks for every entry beneath the
                        // path, at every depth.
                        requestEnumerateFileSystemEntries.searchPattern = "*";
                        requestEnumerateFileSystemEntries.searchOption = "AllDirectories";

                        StringBuilder sb = new StringBuilder();
                        
                        // The request is serialized only after path, MetaDataLevel and search
                        // fields are set, because JobRequest keeps the XML text, not the object.
                        var serializer = new XmlSerializer(typeof(FileSystemRequest));

                        serializer.Serialize(new StringWriter(sb), request);


                        fileSystemJob.JobRequest = sb.ToString();
                        qm.Add(fileSystemJob);
                        // This save is not wrapped locally, so a failure skips the run step and is
                        // reported by the outer catch as "making job failed".
                        qm.SaveChanges1();

                        if (runNow)
                        {
                            RunningJobRequest request1 = new RunningJobRequest();
                            // Drops the fractional seconds from the current time. It is the start
                            // time used when RunForm is not shown.
                            request1.ScheduledIn = DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
                            request1.ScheduleOut = null;
                            // The menu option ShowFileSystemJobForm decides whether RunForm asks
                            // for a schedule. When it is off, the request starts now and has no
                            // ScheduleOut.
                            if (_customs.ShowFileSystemJobForm == true)
                            {
                                RunForm runDlg = new RunForm();
                                runDlg.StartPosition = FormStartPosition.CenterParent;
                                if (runDlg.ShowDialog() != DialogResult.OK)
                                {
                                    // Cancelling RunForm leaves the saved job in place without a
                                    // run request.
                                    return;
                                }
                                request1.ScheduledIn = runDlg.ScheduledIn;
                                request1.ScheduleOut = runDlg.ScheduleOut;
                                request1.PromptExpirationTimeSpan = runDlg.PromptExpirationTimeSpan;
                            }
                            // FileSystemJobId is read after the job's SaveChanges1, so the request
                            // refers to the saved job's key.
                            request1.FileSystemJobId = fileSystemJob.FileSystemJobId;
                            request1.Progress = 0;
                            request1.Status = (int)JobStatus.Started;
                            qm.Add(request1);
                            try
                            {
                                qm.SaveChanges1();
                            }
                            catch (Exception ex)
                            {
                                ExceptionSpecialHandler(ex, "running job failed");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionSpecialHandler(ex, "making job failed");
            }
        }

        /// <summary>
        /// Deletes jobs from a mixed selection of RunningJobRequest, Report and FileSystemJob
        /// objects. Each item is saved separately, so one failure does not stop the rest. Only the
        /// last caught exception is reported, once, after the loop.
        /// </summary>
        private void DeleteFileSystemJob(Object[] items)
        {
            try
            {
                ObjectContextAware objectContext = _objectContextProvider.GetObjectContext();
                objectContext.DontSendNotify = true;
                using (QueryManager qm = new QueryManager(objectContext))
                {
                    qm.entityAdded += new DataToBusinessAddDelegate(onEntityAdded);
                    qm.entityChanged += new DataToBusinessChangeDelegate(onEntityChanged);
                    qm.entityDeleted += new DataToBusinessDeleteDelegate(onEntityDeleted);
                    Boolean hasException = false;
                    Exception exce = null;
                    foreach (Object item in items)
                    {
                        try
                        {
                            // The first null item ends the whole method, which skips the remaining
                            // items and the error report.
                            if (item == null)
                                return;
                            if (item is RunningJobRequest)
                            {
                                RunningJobRequest request = item as RunningJobRequest;
                                FileSystemJob fileSystemJob = request.FileSystemJob;
                                // The job and request are looked up by EntityKey in this context,
                                // so the objects deleted belong to the context this manager saves.
                                EntityObject fileSystemJobEntity = (EntityObject)objectContext.GetObjectByKey(fileSystemJob.EntityKey);
                                EntityObject requestEntity = (EntityObject)objectContext.GetObjectByKey(request.EntityKey);
                                // The request is deleted before its job in the same save.
                                qm.Delete(requestEntity);
                                if (fileSystemJob != null)
                                {
                                    qm.Delete(fileSystemJobEntity);
                                }
                            }
                            else if (item is Report)
                            {

                                Report selectedReport = item as Report;

                                // A Report is linked by FileSystemJobId; if no job matches,
                                // nothing is deleted for it.
                                FileSystemJob fileSystemJob = qm.GetIQueryable<FileSystemJob>()
                                    .SingleOrDefault(o => o.FileSystemJobId == selectedReport.FileSystemJobId);
                                if (fileSystemJob != null)
                                {
                                    qm.Delete(fileSystemJob);
                                }

                            }
                            else if (item is FileSystemJob)
                            {
                                FileSystemJob fileSystemJob = item as FileSystemJob;
                                object fileSystemJobEntity = objectContext.GetObjectByKey(fileSystemJob.EntityKey);
                                qm.Delete(fileSystemJobEntity);
                            }
                            // Items of any other type delete nothing; the save still runs.
                            qm.SaveChanges1();
                        }
                        catch (Exception ex)
                        {
                            exce = ex;
                            hasException = true;
                        }
                    }
                    if (hasException == true)
                    {
                        ExceptionSpecialHandler(exce, "some of the request failed");
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when the context or manager cannot be created or disposed, outside the
                // per-item handling.
                ExceptionSpecialHandler(ex, "There are RunningJobs in the queue , delete them first or cannot connect to database");
            }
        }






        private void deleteFileSystemJobToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The list is taken from the SourceControl of the ContextMenuStrip that raised the
            // click.
            ListContainer itemIn = (ListContainer)((ContextMenuStrip)((ToolStripDropDownItem)sender).GetCurrentParent()).SourceControl;
            // Nulls are removed here, so DeleteFileSystemJob's early return on a null item never
            // fires from this path.
            Object[] objects = itemIn.SelectedItems.Where(o => o != null).ToArray();
            Action action = new Action(() =>
            {
                DeleteFileSystemJob(objects);
            });
            action.BeginInvoke(action.EndInvoke, null);
        }


        /// <summary>
        /// Stores the menu check state in _customs.ShowFileSystemJobForm, which PrepareSyncJob
        /// reads to decide whether RunForm is shown.
        /// </summary>
        private void showFileSystemJobFormToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            _customs.ShowFileSystemJobForm =
                showFileSystemJobFormToolStripMenuItem.Checked;
        }


        /// <summary>
        /// Starts a splitter drag when the left button goes down near the border of column 0, whose
        /// width is a percentage of the panel.
        /// </summary>
        private void tableLayoutPanel2_MouseDown(object sender, MouseEventArgs e)
        {
            Action action = new Action(() =>
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        // Border x = panel width × column 0 percent / 100. For a 1000-pixel panel
                        // at 30%, the border is at 300; a press at x=290 gives 10 < 20 and starts
                        // a drag, and any press to the right of 300 gives a negative value and
                        // also qualifies.
                        if (((int)(tableLayoutPanel2.Width * (tableLayoutPanel2.ColumnStyles[0].Width / 100d)) - e.X) < 20)
                        {
                            _draggingCheck = true;
                        }
                        else
                        {
                            _draggingCheck = false;
                        }
                    }
                });
            action.BeginInvoke(action.EndInvoke, null);
        }

        private void tableLayoutPanel2_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the mouse clears the flag, so later moves stop resizing.
            _draggingCheck = false;
        }

        /// <summary>
        /// While the drag flag is set, each move passes the share of panel width to the right of
        /// the pointer, as a percentage, to tablelayoutSize.
        /// </summary>
        private void tableLayoutPanel2_MouseMove(object sender, MouseEventArgs e)
        {
            Action action = new Action(() =>
            {
                if (_draggingCheck == true)
                {
                    // Share = (width − x) / width × 100, truncated to an int. For a 1000-pixel
                    // panel and x=700, this gives 300 / 1000 × 100 = 30.
                    Int32 res = (Int32)((double)(tableLayoutPanel2.Width - e.X) / (double)(tableLayoutPanel2.Width) * 100);
                    tablelayoutSize(res);
                }
            });
            action.BeginInvoke(action.EndInvoke, null);
        }
        #endregion



    }
}
