/*
 * Handles the form's context-menu actions on list containers and the data-change notifications for
 * the form. Copy and current-tape items take the first selected item and the navigation info
 * stored in the parent tab's Tag, then run PrepareCopyJob or PrepareCurrentJob through an
 * asynchronous delegate. PrepareCurrentJob shows the job form, fills a current-tape request,
 * serializes it to XML in a FileSystemJob, saves the job, and can then queue a RunningJobRequest.
 * The onEntity handlers build a key-only entity by reflection and push add, remove or replace into
 * each observable list source along the navigation paths of both tab controls, and
 * PrepareCurrentJob's query manager feeds those same handlers. The properties, metadata and XML
 * items show text in a TapeInfoForm.
 */
using DataToBusinessSynthesizer;
using DevExpress.XtraEditors;
using GALROVEL.FileSystem;
using GALROVEL.Utility.Collections;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace HSMControlApplication
{
    public partial class HsmCommander : DevExpress.XtraEditors.XtraForm, BrinoDor.DataServiceNotificatorInterface
    {


        /// <summary>
        /// Sets the split between the two columns of tableLayoutPanel2, with i as the percentage
        /// width of the second column. A call from another thread is sent again to the UI thread.
        /// Values outside 10 to 90 are ignored, and any exception from the column styles is
        /// swallowed.
        /// </summary>
        private void tablelayoutSize(int i)
        {


            // BeginInvoke queues the same method on the panel's thread and returns at once, so the
            // resizing below only ever runs on the UI thread.
            if ((tableLayoutPanel2).InvokeRequired)
            {
                (tableLayoutPanel2).BeginInvoke(new Action<int>((o) =>
                {
                    tablelayoutSize(o);
                }), i);
                return;
            }
            try
            {
                // This keeps both columns at least 10 wide. For example, i = 95 or i = 5 leaves
                // the layout as it is.
                if (i > 90 || i < 10)
                {
                    return;
                }
                // The two widths always add up to 100. For example, i = 30 gives the first column
                // 70 and the second 30.
                tableLayoutPanel2.ColumnStyles[0].Width = 100 - i;
                tableLayoutPanel2.ColumnStyles[1].Width = i;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Starts a copy job for the first selected item of the list container that opened the
        /// context menu. Nothing happens when the menu was not opened from a ListContainer or when
        /// nothing is selected.
        /// </summary>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int indexOnExternalNavigationBar;
            ListContainer listContainer = (((sender as ToolStripMenuItem).GetCurrentParent() as ContextMenuStrip).SourceControl as ListContainer);
            if (listContainer != null)
            {
                // The value is the clicked item's position in its menu, counted from 1. For
                // example, the third entry gives 3, and this is passed on as
                // indexOnExternalNavigationBar.
                indexOnExternalNavigationBar = (sender as ToolStripMenuItem).GetCurrentParent().Items.IndexOf(sender as ToolStripMenuItem) + 1;
                // The container's parent tab page keeps the navigation trail in its Tag, and the
                // job uses it to work out where the selection sits.
                TabPageControlBackWardNavigationInfo tabPageControlBackWardNavigationInfo = listContainer.Parent.Tag as TabPageControlBackWardNavigationInfo;
                object tag = listContainer.SelectedItems.FirstOrDefault();
                if (tag != null)
                {
                    Action x = new Action(() => PrepareCopyJob(tabPageControlBackWardNavigationInfo, tag, indexOnExternalNavigationBar));
                    // The delegate's BeginInvoke runs the job preparation on a thread-pool thread,
                    // and EndInvoke is passed as the completion callback to finish the
                    // asynchronous call.
                    x.BeginInvoke(x.EndInvoke, null);
                }
            }

        }

        /// <summary>
        /// Shared click handler for the current-tape menu items. It passes true for MountUnMount
        /// only when the sender is loadToolStripMenuItem, and any other item wired to this handler
        /// passes false.
        /// </summary>
        private void currentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ListContainer listContainer = (((sender as ToolStripMenuItem).GetCurrentParent() as ContextMenuStrip).SourceControl as ListContainer);
            TabPageControlBackWardNavigationInfo tabPageControlBackWardNavigationInfo = listContainer.Parent.Tag as TabPageControlBackWardNavigationInfo;
            object tag = listContainer.SelectedItems.FirstOrDefault();
            if (tag != null)
            {
                Action x = new Action(() => PrepareCurrentJob(tabPageControlBackWardNavigationInfo, tag, (sender == loadToolStripMenuItem)));
                x.BeginInvoke(x.EndInvoke, null);
            }
        }

        /// <summary>
        /// Builds and saves a current-tape FileSystemJob. A Job must already exist and the job form
        /// must be confirmed. The request target comes from the navigation root: a backup path for
        /// Agents, or a tape path with a target pool for AgentPools. Exceptions that are not
        /// otherwise handled are reported as "making job failed".
        /// </summary>
        private void PrepareCurrentJob(TabPageControlBackWardNavigationInfo tabPageControlBackWardNavigationInfo, object tag, bool MountUnMount)
        {
            try
            {
                ObjectContextAware objectContextAware = _objectContextProvider.GetObjectContext();
                // The flag is set on the context before the query manager is built around it.
                objectContextAware.DontSendNotify = true;
                using (QueryManagerCacheAndNotification.QueryManager queryManager = new QueryManagerCacheAndNotification.QueryManager(objectContextAware))
                {
                    // These subscriptions route entity events from this query manager to the same
                    // handlers the form uses for notifications.
                    queryManager.entityAdded += new DataToBusinessAddDelegate(onEntityAdded);
                    queryManager.entityChanged += new DataToBusinessChangeDelegate(onEntityChanged);
                    queryManager.entityDeleted += new DataToBusinessDeleteDelegate(onEntityDeleted);

                    FileSystemJob fileSystemJob = new FileSystemJob();
                    // Only checks that at least one Job exists. The Job that was found is not used
                    // further.
                    Job job1 = queryManager.GetIQueryable<Job>().FirstOrDefault();
                    if (job1 == null)
                    {
                        MessageBox.Show("First make a job", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    bool doUseScheduler = false;

                    BackupSolutionSharedLib.FileSystemRequest fileSystemRequest = new BackupSolutionSharedLib.FileSystemRequest();
                    BackupSolutionSharedLib.FileSystemRequestCurrentTape current = new BackupSolutionSharedLib.FileSystemRequestCurrentTape();
                    // The request holds the current object itself, so its path and MountUnMount,
                    // set after the form closes, are part of what gets serialized.
                    fileSystemRequest.Item = current;

                    fileSystemJob.FileSystemRequest = fileSystemRequest;
                    string missedFileLogPath;
                    BackupSolutionSharedLib.FileSystemRequestCopyMetaData[] selectedFileSystemRequestCopyMetaDatas;
                    bool allowCompress;
                    BackupSolutionSharedLib.ExistanceActionEnum existanceAction;
                    int maxSchedulingDelay = -1;
                    bool emailOn;
                    // If the form returns false, nothing is saved. Of the out values, only
                    // doUseScheduler is used later in this method.
                    if (showFileSystemJobForm(ref fileSystemJob, out doUseScheduler, out missedFileLogPath, out selectedFileSystemRequestCopyMetaDatas, BackupSolutionSharedLib.JobTypes.CurrentJob, out allowCompress, out existanceAction, out maxSchedulingDelay, out emailOn))
                    {

                        Tape tape = tag as Tape;
                        var tabNavigationUnitInfos = tabPageControlBackWardNavigationInfo.GetList();
                        // The first navigation unit holds the root Selections value, and the rest
                        // trace the drill-down below it. Any root other than Agents or AgentPools
                        // throws NotSupportedException, which the outer catch reports.
                        if ((Selections)tabNavigationUnitInfos.First().Obj == Selections.Agents)
                        {
                            string path = "";
                            foreach (TabPageControlBackWardNavigationInfo.NavigationUnitInfo tabNavigationUnitInfo in tabNavigationUnitInfos.Skip(1))
                            {
                                if (tabNavigationUnitInfo.Obj is Agent)
                                    path = path + (tabNavigationUnitInfo.Obj as Agent).AgentName + "/";
                                if (tabNavigationUnitInfo.Obj is AgentResource)
                                    path = path + (tabNavigationUnitInfo.Obj as AgentResource).AgentResourceName + "/";
                            }
                            // Without a selected tape, "no selection" is shown and the method
                            // returns before anything is saved.
                            if (tape != null)
                                current.path = "backup://" + path + tape.TapeName;
                            else
                            {
                                System.Windows.Forms.MessageBox.Show("no selection");
                                return;
                            }
                        }
                        else if ((Selections)tabNavigationUnitInfos.First().Obj == Selections.AgentPools)
                        {
                            // If the trail contains several pools, the last AgentPool becomes the
                            // job's target pool.
                            foreach (TabPageControlBackWardNavigationInfo.NavigationUnitInfo tabNavigationUnitInfo in tabNavigationUnitInfos.Skip(1))
                            {
                                if (tabNavigationUnitInfo.Obj is AgentPool)
                                    fileSystemJob.JobTargetedAgentPoolId = (tabNavigationUnitInfo.Obj as AgentPool).AgentPoolId;
                            }

                            current.path = "tape://" + tape.TapeName;
                        }
                        else
                            throw new NotSupportedException();

                        current.MountUnMount = MountUnMount;

                        StringBuilder stringBuilder = new StringBuilder();
                        // The whole request, including its current-tape item, is written as XML
                        // text into JobRequest. The XML menu item later shows this same text.
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(BackupSolutionSharedLib.FileSystemRequest));
                        StringWriter xmlStringWriter = new StringWriter(stringBuilder);
                        xmlSerializer.Serialize(xmlStringWriter, fileSystemRequest);
                        fileSystemJob.JobRequest = stringBuilder.ToString();

                        queryManager.Add(fileSystemJob);

                        // The job is saved before the running request is built, and that request
                        // then reads fileSystemJob.FileSystemJobId.
                        queryManager.SaveChanges1();

                        if (doUseScheduler)
                        {
                            RunningJobRequest runningJobRequest = new RunningJobRequest();
                            // Formatting and parsing again drops the fraction of a second. For
                            // example, 12:30:45.678 becomes 12:30:45.
                            runningJobRequest.ScheduledIn = System.DateTime.Parse(System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
                            runningJobRequest.ScheduleOut = null;

                            // When the run form is enabled, cancelling it returns early. The job
                            // saved above stays in place, but no running request is added for it.
                            if (_customs.ShowFileSystemJobForm)
                            {
                                RunForm runForm = new RunForm();
                                runForm.StartPosition = FormStartPosition.CenterParent;
                                if (runForm.ShowDialog() != DialogResult.OK)
                                    return;

                                runningJobRequest.ScheduledIn = runForm.ScheduledIn;
                                runningJobRequest.ScheduleOut = runForm.ScheduleOut;
                                runningJobRequest.PromptExpirationTimeSpan = runForm.PromptExpirationTimeSpan;
                            }
                            runningJobRequest.FileSystemJobId = fileSystemJob.FileSystemJobId;
                            // A new running request starts with progress 0 and status 0.
                            runningJobRequest.Progress = 0;
                            runningJobRequest.Status = 0;

                            queryManager.Add(runningJobRequest);
                            // A failure in this second save is reported on its own as "running job
                            // failed". The job row from the first save is still stored.
                            try
                            {
                                queryManager.SaveChanges1();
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
                // Any other failure, including a missing tape in the AgentPools case or an
                // unsupported root, ends up here.
                ExceptionSpecialHandler(ex, "making job failed");
            }

        }

        private void toolStripMenuItem5_Click(object sender, EventArgs e)
        {
            // Shows the about dialog modally, centred on this form.
            AboutForm aboutForm = new AboutForm();
            aboutForm.StartPosition = FormStartPosition.CenterParent;
            aboutForm.ShowDialog();
        }

        private void showMetaDataToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // Stores the menu item's check state in _customs.ShowMetaDataForm.
            _customs.ShowMetaDataForm = this.showMetaDataToolStripMenuItem.Checked;
        }

        #region DataServiceNotificatorInterface
        /// <summary>
        /// Builds an instance of the named type that carries only its key values. Each
        /// IEnhancedObservable data source in both tab controls gets that instance added.
        /// TabOpenOnNotify runs first, and the other two handlers do not call it. A failure in one
        /// observable is swallowed so the rest still get the update, and any other failure silently
        /// drops the notification.
        /// </summary>
        public void onEntityAdded(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
            try
            {
                TabOpenOnNotify(typeOfValue);
                Type type = QueryManagerCacheAndNotification.StateLessQueryManager.Create(_objectContextProvider).GetTypeFromObjectContextAssembly(typeOfValue);
                // Requires a public parameterless constructor. Every property except the key
                // properties keeps its default value.
                object obj = type.GetConstructor(System.Type.EmptyTypes).Invoke(null);
                foreach (KeyValuePair<string, object> keyValuePair in key)
                {
                    type.GetProperty(keyValuePair.Key).SetValue(obj, keyValuePair.Value, null);
                }

                // Every tab page's Tag must be a TabPageControlBackWardNavigationInfo. A page with
                // any other Tag makes the cast throw, and the outer catch then drops the whole
                // notification.
                var listContainerObservables = tabControl1.TabPages.OfType<TabPage>().SelectMany(o => ((TabPageControlBackWardNavigationInfo)o.Tag).Path.Select(p => p.ListContainer.DataSource).OfType<IEnhancedObservable>());
                var listContainerObservables1 = tabControl2.TabPages.OfType<TabPage>().SelectMany(o => ((TabPageControlBackWardNavigationInfo)o.Tag).Path.Select(p => p.ListContainer.DataSource).OfType<IEnhancedObservable>());

                // Union removes repeated references, so a data source reached through both tab
                // controls gets the call only once.
                foreach (IEnhancedObservable enhancedObservable in listContainerObservables.Union(listContainerObservables1))
                {
                    try
                    {
                        enhancedObservable.Add(obj);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Builds the same kind of key-only instance as onEntityAdded and asks each observable to
        /// remove it. Failures are swallowed in the same two places.
        /// </summary>
        public void onEntityDeleted(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
            try
            {
                Type type = QueryManagerCacheAndNotification.StateLessQueryManager.Create(_objectContextProvider).GetTypeFromObjectContextAssembly(typeOfValue);
                object obj = type.GetConstructor(System.Type.EmptyTypes).Invoke(null);
                foreach (KeyValuePair<string, object> keyValuePair in key)
                {
                    type.GetProperty(keyValuePair.Key).SetValue(obj, keyValuePair.Value, null);
                }

                var listContainerObservables = tabControl1.TabPages.OfType<TabPage>().SelectMany(o => ((TabPageControlBackWardNavigationInfo)o.Tag).Path.Select(p => p.ListContainer.DataSource).OfType<IEnhancedObservable>());
                var listContainerObservables1 = tabControl2.TabPages.OfType<TabPage>().SelectMany(o => ((TabPageControlBackWardNavigationInfo)o.Tag).Path.Select(p => p.ListContainer.DataSource).OfType<IEnhancedObservable>());

                foreach (IEnhancedObservable enhancedObservable in listContainerObservables.Union(listContainerObservables1))
                {
                    try
                    {
                        enhancedObservable.Remove(obj);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// For each observable, this handler opens its own context and loads the current entity by
        /// key. It then replaces the key-only instance with the loaded one. If the entity is not
        /// found, that observable is left unchanged.
        /// </summary>
        public void onEntityChanged(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
            try
            {
                Type type = QueryManagerCacheAndNotification.StateLessQueryManager.Create(_objectContextProvider).GetTypeFromObjectContextAssembly(typeOfValue);
                object obj = type.GetConstructor(System.Type.EmptyTypes).Invoke(null);
                foreach (KeyValuePair<string, object> keyValuePair in key)
                {
                    type.GetProperty(keyValuePair.Key).SetValue(obj, keyValuePair.Value, null);
                }

                var listContainerObservables = tabControl1.TabPages.OfType<TabPage>().SelectMany(o => ((TabPageControlBackWardNavigationInfo)o.Tag).Path.Select(p => p.ListContainer.DataSource).OfType<IEnhancedObservable>());
                var listContainerObservables1 = tabControl2.TabPages.OfType<TabPage>().SelectMany(o => ((TabPageControlBackWardNavigationInfo)o.Tag).Path.Select(p => p.ListContainer.DataSource).OfType<IEnhancedObservable>());

                foreach (IEnhancedObservable enhancedObservable in listContainerObservables.Union(listContainerObservables1))
                {
                    try
                    {
                        // Each observable gets its own context, which is disposed after the
                        // lookup.
                        using (ObjectContextAware objectContextAware = _objectContextProvider.GetObjectContext())
                        {
                            object ob = null;
                            // The entity set name is the container name and the type name joined
                            // by a dot. For example, container Model and type Tape give
                            // "Model.Tape", with the notification's key pairs as the key members.
                            objectContextAware.TryGetObjectByKey(new System.Data.Entity.Core.EntityKey(objectContextAware.DefaultContainerName + "." + typeOfValue, key.Select(o => { return new KeyValuePair<string, object>(o.Key, (object)o.Value); })), out ob);
                            if (ob != null)
                                enhancedObservable.Replace(obj, ob);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Materialization notifications are received but ignored.
        /// </summary>
        public void onEntityMaterialized(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
        }

        #endregion

        /// <summary>
        /// Shows tape details for the first selected item. A tape with Info shows its parsed
        /// partition values, and a Windows-format tape without Info shows the total size of its
        /// files. Other selections show nothing, and errors are reported as "cannot show value".
        /// </summary>
        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ListContainer listContainer = (((sender as ToolStripMenuItem).GetCurrentParent() as ContextMenuStrip).SourceControl as ListContainer);
                object o = listContainer.SelectedItems.FirstOrDefault();
                if (o is Tape && (o as Tape).Info != null)
                {
                    Tape tape = o as Tape;
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<TapeInfo>));
                    // Info is deserialized as a list of TapeInfo. The character reference "&#x0;"
                    // is removed first because XML does not allow the NUL character and the
                    // serializer would reject it.
                    List<TapeInfo> tapeInfos = (List<TapeInfo>)xmlSerializer.Deserialize(new StringReader(tape.Info.Replace("&#x0;", "")));
                    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

                    // Output is grouped by partition. For example, it produces "Partition 0"
                    // followed by lines indented with five spaces, such as "     Name : Value".
                    foreach (var g in tapeInfos.GroupBy(o1 => o1.Partition))
                    {
                        stringBuilder.AppendLine("Partition " + g.Key);
                        foreach (TapeInfo ti in g)
                        {
                            stringBuilder.AppendLine("     " + ti.Name + " : " + ti.Value);
                        }
                    }
                    TapeInfoForm tapeInfoForm = new TapeInfoForm(stringBuilder.ToString());
                    tapeInfoForm.StartPosition = FormStartPosition.CenterParent;
                    tapeInfoForm.Show();
                }
                else if (o is Tape && (o as Tape).TapeFormat == (int)BackupSolutionSharedLib.FormatEnum.Windows)
                {
                    long? totalSize = null;
                    Tape tape = o as Tape;
                    ObjectContextAware objectContextAware = _objectContextProvider.GetObjectContext();
                    objectContextAware.DontSendNotify = true;
                    // Only file entries are summed (IsDirectoryOrFile == false), limited to the
                    // selected tape's TapeId.
                    using (QueryManagerCacheAndNotification.QueryManager queryManager = new QueryManagerCacheAndNotification.QueryManager(objectContextAware))
                        totalSize = queryManager.GetIQueryable<FileSystemEntry>().Where(fse => fse.TapeId == tape.TapeId && fse.IsDirectoryOrFile == false).Sum(fse => fse.Size);

                    StringBuilder sb = new StringBuilder();
                    // Totals above 1073741824 bytes are shown in GB, and other totals in MB, each
                    // with three decimals. For example, 2147483648 gives "2.000 GB", exactly
                    // 1073741824 gives "1024.000 MB", and a sum without a value gives "0".
                    sb.AppendLine("Size = " + (totalSize.HasValue ? totalSize > 1073741824 ? string.Format("{0:0.000}", (double)(((double)totalSize.Value) / (1024 * 1024 * 1024))) + " GB" : string.Format("{0:0.000}", (double)(((double)totalSize.Value) / (1024 * 1024))) + " MB" : "0"));
                    TapeInfoForm tapeInfoForm = new TapeInfoForm(sb.ToString());
                    tapeInfoForm.StartPosition = FormStartPosition.CenterParent;
                    tapeInfoForm.Show();

                }

            }
            catch (Exception ex)
            {
                ExceptionSpecialHandler(ex, "cannot show value");
            }
        }

        /// <summary>
        /// Shows the tooltip text of the selected FileSystemEntry, with a line break placed before
        /// each "&lt;" and after each "&gt;". For example, "&lt;a&gt;x&lt;/a&gt;" is shown with
        /// each tag and the x on its own line.
        /// </summary>
        private void metaDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ListContainer listContainer = (((sender as ToolStripMenuItem).GetCurrentParent() as ContextMenuStrip).SourceControl as ListContainer);
                object o = listContainer.SelectedItems.FirstOrDefault();
                if (o is FileSystemEntry)
                {
                    FileSystemEntry fileSystemEntry = o as FileSystemEntry;

                    TapeInfoForm tapeInfoForm = new TapeInfoForm(listContainer.ToolTipStringProvider.GetToolTipString(fileSystemEntry).Replace("<", "\r\n<").Replace(">", ">\r\n"));
                    tapeInfoForm.StartPosition = FormStartPosition.CenterParent;
                    tapeInfoForm.Show();

                }
            }
            catch (Exception ex)
            {
                ExceptionSpecialHandler(ex, "cannot show value");
            }
        }


        /// <summary>
        /// Shows the stored request XML for the selected item, with the same line-break expansion
        /// around angle brackets. A RunningJobRequest shows the XML of its FileSystemJob, a
        /// FileSystemJob shows its own, and any other selection shows nothing.
        /// </summary>
        private void xmlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ListContainer listContainer = (((sender as ToolStripMenuItem).GetCurrentParent() as ContextMenuStrip).SourceControl as ListContainer);
                object o = listContainer.SelectedItems.FirstOrDefault();
                if (o is RunningJobRequest)
                {
                    RunningJobRequest runningJobRequest = o as RunningJobRequest; ;
                    // A running request that has no loaded FileSystemJob shows nothing.
                    if (runningJobRequest.FileSystemJob != null)
                    {
                        TapeInfoForm tapeInfoForm = new TapeInfoForm(runningJobRequest.FileSystemJob.JobRequest.Replace("<", "\r\n<").Replace(">", ">\r\n"));
                        tapeInfoForm.StartPosition = FormStartPosition.CenterParent;
                        tapeInfoForm.Show();
                    }
                }
                else if (o is FileSystemJob)
                {
                    FileSystemJob fileSystemJob = o as FileSystemJob; ;

                    TapeInfoForm tapeInfoForm = new TapeInfoForm(fileSystemJob.JobRequest.Replace("<", "\r\n<").Replace(">", ">\r\n"));
                    tapeInfoForm.StartPosition = FormStartPosition.CenterParent;
                    tapeInfoForm.Show();

                }
            }
            catch (Exception ex)
            {
                ExceptionSpecialHandler(ex, "cannot show value");
            }
        }
    }
}
