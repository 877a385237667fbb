/*
 * Manages the list views shown in two tab controls and builds tape format jobs from them.
 * createBindableListView wires each list header's Up, Expand and Filter buttons to handlers that
 * find the list and its tab page by walking up the header's parents. Expand runs on a thread-pool
 * thread, with Up disabled until it finishes. onEntityAdded pushes new entities into every open
 * list. showFileSystemJobForm either applies the job template saved in _customs without asking, or
 * shows a form and saves the user's choices back into _customs. PrepareFormatJob uses it, then
 * saves the job and optionally a running request; errors go to ExceptionSpecialHandler.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BackupSolutionSharedLib;
using DataToBusinessSynthesizer;
using DevExpress.XtraEditors;
using BrinoDor;
using QueryManagerCacheAndNotification;
using GALROVEL.Utility;
using GALROVEL.Utility.Collections;
using SearchLib;

namespace HSMControlApplication
{
    public partial class HsmCommander : XtraForm, BrinoDor.DataServiceNotificatorInterface
    {
        /// <summary>
        /// Shows a modal error form with the short text and, as detail, the message of the
        /// innermost link of the exception chain. dynamic is used because a
        /// FaultException&lt;ExceptionDetail&gt; is replaced by its Detail, an ExceptionDetail,
        /// which is not an Exception but also has Message and InnerException; both are then read
        /// the same way. Example: a fault whose detail wraps an inner detail saying "timeout"
        /// yields detail "timeout". If ex is null, detail stays empty.
        /// </summary>
        internal void ExceptionSpecialHandler(Exception ex, String simple)
        {
            dynamic test = ex;
            String detail = "";

            while (test != null)
            {
                if (test is System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail>)
                {
                    test = ((System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail>)test).Detail;
                }

                // Only the last link sets detail, so outer messages are dropped.
                if (test.InnerException == null)
                {
                    detail = test.Message;
                }
                test = test.InnerException;
            }

            new ErrorForm() { SimpleText = simple, detail = detail }.ShowDialog();
        }

        /// <summary>
        /// Takes the data source of every navigation unit on every tab page of both tab controls,
        /// keeps those that are IEnhancedObservable, and adds obj to each. Union drops sources that
        /// compare equal, so a list open in both controls gets obj once. Every tab page's Tag must
        /// be a TabPageControlBackWardNavigationInfo, or the cast throws.
        /// </summary>
        public void onEntityAdded(object obj, String type, string user)
        {

            foreach (IEnhancedObservable iEnhancedObservable in
                tabControl1.TabPages
                .OfType<TabPage>()
                .SelectMany(o => ((TabPageControlBackWardNavigationInfo)o.Tag).Path.Select(p => p.ListContainer.DataSource).OfType<IEnhancedObservable>())
                .Union(
                       tabControl2.TabPages
                        .OfType<TabPage>()
                        .SelectMany(o => ((TabPageControlBackWardNavigationInfo)o.Tag).Path.Select(p => p.ListContainer.DataSource).OfType<IEnhancedObservable>())
                       )
                )
            {
                iEnhancedObservable.Add(obj);
            }
        }

        /// <summary>
        /// Replaces the page's content with the previous navigation unit; pages without a Tag are
        /// ignored.
        /// </summary>
        private void GoUp(TabPage tabPage)
        {
            if (tabPage.Tag != null)
            {
                var selectedTabPageControlBackWardNavigationInfo = tabPage.Tag as TabPageControlBackWardNavigationInfo;

                TabPageControlBackWardNavigationInfo.NavigationUnitInfo navigationUnitInfo = selectedTabPageControlBackWardNavigationInfo.Backward();

                // With nothing to go back to, the root unit (first on the path) is used and the
                // path emptied, so Up at the root reloads the root.
                if (navigationUnitInfo == null)
                {
                    navigationUnitInfo = selectedTabPageControlBackWardNavigationInfo.GetList().First();
                    selectedTabPageControlBackWardNavigationInfo.GetList().Clear();
                }

                // Forward pushes the chosen unit again so it is current on the path; its
                // ListContainer becomes the page's only control and takes focus.
                tabPage.Controls.Clear();

                (tabPage.Tag as TabPageControlBackWardNavigationInfo).Forward(navigationUnitInfo.Obj, navigationUnitInfo.Display, navigationUnitInfo.ListContainer, navigationUnitInfo.FilterForm, navigationUnitInfo.SearchForm);
                tabPage.Controls.Add(navigationUnitInfo.ListContainer);
                navigationUnitInfo.ListContainer.Focus();
            }
        }


        /// <summary>
        /// Builds a ListContainer that fills its parent and shows bindingSource, with path as the
        /// header label. The header handlers reach the list and tab page by fixed parent counts, so
        /// the header must stay at that depth.
        /// </summary>
        private ListContainer createBindableListView<T>(EnhancedObservable<T> bindingSource, String path, String name, TabPageControlBackWardNavigationInfo tabPageControlBackWardNavigationInfo)
        {
            var ll = new ListContainer()
            {
                DataSource = bindingSource,
                Dock = System.Windows.Forms.DockStyle.Fill,
            };

            ll.HeaderControl.SetLabelText(path);
            ll.HeaderControl.SetLabelBackColor(System.Drawing.Color.BurlyWood);
            ll.HeaderControl.Dock = DockStyle.Fill;



            ll.HeaderControl.UpButtonClick += UpButtonClick;

            ll.HeaderControl.ExpandButtonClick += ExpandButtonClick;
            ll.HeaderControl.FilterButtonClick += FilterButtonClick;

            ll.Name = name;
            ll.AllowDrop = true;
            ll.Font = this.Font;
            ll.ImageProvider = _imageListProvider;
            ll.ItemColorProvider = new ItemColorProvider();
            ll.ShowItemToolTips = true;
            ll.ToolTipStringProvider = new ToolTipStringProvider();
            ll.MouseDoubleClick += bindableListView_MouseDoubleClick;
            ll.ItemDrag += bindableListView_ItemDrag;
            ll.DragEnter += bindableListView_DragEnter;
            ll.DragDrop += bindableListView_DragDrop;
            // The view type is the Tag of the checked View menu item; Single throws unless exactly
            // one item is checked.
            ll.View = (ViewType)this.viewToolStripMenuItem.DropDownItems.OfType<ToolStripMenuItem>().Single(o => o.Checked).Tag;
            return ll;
        }

        /// <summary>
        /// The header's third parent is its TabPage, whose parent is the TabControl; that control's
        /// selected tab is filtered.
        /// </summary>
        private void FilterButtonClick(object sender, EventArgs e)
        {
            var tabControl = ((sender as HeaderControl).Parent.Parent.Parent as TabPage).Parent as TabControl;
            Filter(tabControl.SelectedTab, true);
        }


        /// <summary>
        /// Runs on a thread-pool thread, started by ExpandButtonClick. Failures of Expand are shown
        /// through ExceptionSpecialHandler instead of reaching EndInvoke.
        /// </summary>
        private void Expand(IEnhancedObservable listContainer, HeaderControl headerControl)
        {
            try
            {
                listContainer.Expand();
            }
            catch (Exception ex)
            {
                ExceptionSpecialHandler(ex, "Error in expanding");
            }

            // Runs even when Expand failed, so the Up button is always enabled again after an
            // expand attempt. A list closed while it expanded has lost its header; the Invoke then
            // throws, and on this pool thread EndInvoke would rethrow it unhandled.
            try
            {
                headerControl.SetUpAvailability(true);
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// The header's second parent is the ListContainer whose DataSource is expanded. Up is
        /// switched off first, so UpButtonClick ignores clicks until Expand switches it back on.
        /// The delegate's BeginInvoke runs Expand on a pool thread, and passing EndInvoke as the
        /// callback completes the asynchronous call.
        /// </summary>
        private void ExpandButtonClick(object sender, EventArgs e)
        {
            var listContainer = ((sender as HeaderControl).Parent.Parent as ListContainer).DataSource;
            (sender as HeaderControl).SetUpAvailability(false);
            Action action = () => { Expand((IEnhancedObservable)listContainer, (sender as HeaderControl)); };
            action.BeginInvoke(action.EndInvoke, null);
        }


        /// <summary>
        /// Navigates only when the header allows it, which is not the case while an expand runs.
        /// </summary>
        private void UpButtonClick(object sender, EventArgs e)
        {
            if ((sender as HeaderControl).GetGoUPAvailability())
            {
                GoUp(((sender as HeaderControl).Parent.Parent.Parent as TabPage));
            }
        }

        /// <summary>
        /// Returns whether the caller should go on. The silent path applies when the form is off, a
        /// template exists and the request is not a rename; it replaces fileSystemJob with a copy
        /// of the template. Otherwise the form is shown and, on OK, its choices become the
        /// template. Every out value is assigned on each path, with defaults (Overwrite, level -1,
        /// no metadata) where nothing applies.
        /// </summary>
        internal Boolean showFileSystemJobForm(ref FileSystemJob fileSystemJob, out Boolean runnow, out String newPath, out FileSystemRequestCopyMetaData[] metaDatas, BackupSolutionSharedLib.JobTypes types, out Boolean allTogether, out ExistanceActionEnum existanceAction, out Int32 metadataLevel, out Boolean innerHierarchy)
        {
            newPath = "";

            if (!_customs.ShowFileSystemJobForm && _customs.FileSystemJob != null
                && (fileSystemJob.FileSystemRequest == null || !(fileSystemJob.FileSystemRequest.Item is FileSystemRequestRename)))
            {
                // The template's own flags are kept, while the pool targets and request come from
                // the incoming job; a fresh GUID gives a unique name.
                var fileSystemJob1 = _customs.FileSystemJob.Clone();
                fileSystemJob1.JobTargetedAgentPoolId = fileSystemJob.JobTargetedAgentPoolId;
                fileSystemJob1.JobTargetedTapePoolId = fileSystemJob.JobTargetedTapePoolId;
                fileSystemJob1.FileSystemJobName = Guid.NewGuid().ToString();
                fileSystemJob1.FileSystemRequest = fileSystemJob.FileSystemRequest;
                if (types == JobTypes.Copy)
                {
                    if (_customs.ShowMetaDataForm)
                    {
                        // Names are grouped and split on '_': "Audio_Codec" gives group "Audio"
                        // and name "Codec", "Codec" gives no group, "a_b_c" keeps "a" and "b", and
                        // a name with no parts throws. The source array is empty, so the form
                        // opens with no entries.
                        var myoBJecttoShowInDataGridViewALL = new FileSystemRequestCopyMetaData[] { }.GroupBy(o => o.MetaDataName).Select(o =>
                        {
                            var infAll = o.Key.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

                            String aans = null;
                            String bans = null;
                            if (infAll.Length == 1)
                            {
                                bans = infAll[0];

                            }
                            else if (infAll.Length > 1)
                            {
                                aans = infAll[0];
                                bans = infAll[1];
                            }
                            else
                            {
                                throw new NotSupportedException();
                            }
                            return new MetaDataForm.MetaDataEntry
                            {
                                GroupName = aans,
                                MetaDataName = bans,
                                FileSystemEntryMetadataValue = new BindingList<MetaDataForm.MetaDataEntryValue>(o.Select(p => new MetaDataForm.MetaDataEntryValue { MetaDataStringValue = p.MetaDataValue }).ToList()),
                            };
                        }).ToList();

                        var newFormm = new MetaDataForm(myoBJecttoShowInDataGridViewALL, _objectContextProvider) { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent };
                        if (newFormm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            metaDatas = null;
                        }
                        else
                        {
                            // Entries with at least one value are flattened to one
                            // FileSystemRequestCopyMetaData per value; the group is not carried
                            // over. Cancelling gives null metadata but the method still returns
                            // true.
                            metaDatas = myoBJecttoShowInDataGridViewALL.Where(o => o.FileSystemEntryMetadataValue.Count != 0).SelectMany(o => o.FileSystemEntryMetadataValue, (o, p) => new FileSystemRequestCopyMetaData() { MetaDataName = o.MetaDataName, MetaDataValue = p.MetaDataStringValue }).ToArray();
                        }
                    }
                    else
                    {
                        metaDatas = null;
                    }


                    if (_customs.FillWithInnerHierarchy)
                    {
                        innerHierarchy = true;
                    }
                    else
                    {
                        innerHierarchy = false;
                    }
                    // ExistanceAction is stored as an integer and converted back to the enum.
                    existanceAction = (ExistanceActionEnum)Enum.ToObject(typeof(ExistanceActionEnum), _customs.ExistanceAction);
                    metadataLevel = _customs.MetadataLevel;
                }
                else
                {
                    innerHierarchy = false;
                    metaDatas = null;
                    existanceAction = ExistanceActionEnum.Overwrite;
                    metadataLevel = -1;

                }
                fileSystemJob = fileSystemJob1;
                runnow = _customs.RunNow;
                allTogether = true;
                return true;
            }
            else
            {
                // The template's completion, delete and retry flags are copied onto the incoming
                // job before it is handed to the form.
                if (_customs.FileSystemJob != null)
                {
                    fileSystemJob.Completable = _customs.FileSystemJob.Completable;
                    fileSystemJob.DeleteOnComplete = _customs.FileSystemJob.DeleteOnComplete;
                    fileSystemJob.RetryOnFail = _customs.FileSystemJob.RetryOnFail;
                }

                var goForm = new FileSystemJobForm(fileSystemJob, _objectContextProvider, types, new FileSystemRequestCopyMetaData[] { }, (ExistanceActionEnum)Enum.ToObject(typeof(ExistanceActionEnum), _customs.ExistanceAction), _customs.MetadataLevel);
                goForm.StartPosition = FormStartPosition.CenterParent;

                goForm.RunNow = _customs.RunNow;
                goForm.FillWithInnerHierarchy = _customs.FillWithInnerHierarchy;
                // On cancel all outputs get defaults and fileSystemJob is left as passed, apart
                // from the three flags copied above.
                if (goForm.ShowDialog() != DialogResult.OK)
                {
                    existanceAction = ExistanceActionEnum.Overwrite;
                    metadataLevel = -1;
                    innerHierarchy = false;
                    allTogether = false;
                    metaDatas = null;
                    runnow = false;
                    return false;
                }
                else
                {
                    innerHierarchy = goForm.FillWithInnerHierarchy;

                    allTogether = goForm.AllTogether;
                    // Pool targets and request are cleared in the template, since the silent path
                    // takes them from each incoming job.
                    var fileSystemJobTemp = fileSystemJob.Clone();
                    fileSystemJobTemp.JobTargetedAgentPoolId = null;
                    fileSystemJobTemp.JobTargetedTapePoolId = null;

                    // The existence action is saved only for Copy and the metadata level for Copy
                    // and Synchronize; other job types keep the saved values.
                    if (types == JobTypes.Copy)
                    {
                        _customs.ExistanceAction = (Int32)goForm.ExistanceActionEnum;
                    }

                    if (types == JobTypes.Copy || types == JobTypes.Synchronize)
                    {
                        _customs.MetadataLevel = goForm.MetaDataLevel;
                    }

                    fileSystemJobTemp.FileSystemRequest = null;
                    _customs.FileSystemJob = fileSystemJobTemp;
                    newPath = goForm.NewPath;
                    runnow = goForm.RunNow;

                    _customs.FillWithInnerHierarchy = goForm.FillWithInnerHierarchy;

                    _customs.RunNow = runnow;
                    metaDatas = goForm.FileSystemRequestCopyMetaDatas;
                    existanceAction = goForm.ExistanceActionEnum;
                    metadataLevel = goForm.MetaDataLevel;
                    return true;
                }
            }
        }

        /// <summary>
        /// Creates and saves a format job for a tape, then optionally a running request for it. The
        /// root unit of the tab's path tells which tree the tape was reached through; later units
        /// give the target.
        /// </summary>
        private void PrepareFormatJob(object item, TabPageControlBackWardNavigationInfo tabPageControlBackWardNavigationInfo)
        {
            try
            {
                Tape tape = item as Tape;

                var objectContext1 = _objectContextProvider.GetObjectContext();
                // The query manager's entity events go to this form's handlers while it lives.
                objectContext1.DontSendNotify = true;
                using (QueryManager queryManager = new QueryManager(objectContext1))
                {
                    queryManager.entityAdded += onEntityAdded;
                    queryManager.entityChanged += onEntityChanged;
                    queryManager.entityDeleted += onEntityDeleted;


                    // A format job is made only when at least one Job already exists.
                    if (queryManager.GetIQueryable<Job>().FirstOrDefault() == null)
                    {
                        System.Windows.Forms.MessageBox.Show("First make a job", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    var fileSystemJob1 = new FileSystemJob();

                    var fileSystemRequest1 = new BackupSolutionSharedLib.FileSystemRequest();

                    // item1 is filled in only after the form returns; the XML below is written
                    // from fileSystemRequest1, so those settings still reach JobRequest.
                    BackupSolutionSharedLib.FileSystemRequestFormat item1 = new FileSystemRequestFormat();
                    fileSystemRequest1.Item = item1;
                    fileSystemJob1.FileSystemRequest = fileSystemRequest1;

                    bool runNow;
                    string tapeFormatPath;
                    FileSystemRequestCopyMetaData[] metaDatasss;
                    Boolean allTogetherr;
                    ExistanceActionEnum eaaText;
                    Int32 metadataLeveljjj = -1;
                    Boolean innerHierarchieenee;
                    if (showFileSystemJobForm(ref fileSystemJob1, out runNow, out tapeFormatPath, out metaDatasss, JobTypes.Format, out allTogetherr, out eaaText, out metadataLeveljjj, out innerHierarchieenee) == true)
                    {

                        var objsInTheWay = tabPageControlBackWardNavigationInfo.GetList();

                        if ((Selections)objsInTheWay.First().Obj == Selections.Agents)
                        {
                            string finnalyPath = "";
                            foreach (var vz in objsInTheWay.Skip(1))
                            {
                                if (vz.Obj is Agent)
                                {
                                    finnalyPath += (vz.Obj as Agent).AgentName + "/";
                                }
                                if (vz.Obj is AgentResource)
                                {
                                    finnalyPath += (vz.Obj as AgentResource).AgentResourceName + "/";
                                }
                            }

                            item1.format = (FormatEnum)Enum.ToObject(typeof(FormatEnum), tape.TapeFormat);
                            item1.newName = "backup://" + finnalyPath + tape.TapeName;
                        }
                        else if ((Selections)objsInTheWay.First().Obj == Selections.AgentPools)
                        {

                            foreach (var vz in objsInTheWay.Skip(1))
                            {
                                if (vz.Obj is AgentPool)
                                {
                                    fileSystemJob1.JobTargetedAgentPoolId = (vz.Obj as AgentPool).AgentPoolId;
                                }
                            }

                            item1.format = (FormatEnum)Enum.ToObject(typeof(FormatEnum), tape.TapeFormat);
                            item1.newName = "tape://" + tape.TapeName;
                        }

                        // The whole request, format settings included, is stored as XML text in
                        // JobRequest.
                        var stringBuilder1 = new System.Text.StringBuilder();
                        var xxx = new System.Xml.Serialization.XmlSerializer(typeof(BackupSolutionSharedLib.FileSystemRequest));
                        var sw = new System.IO.StringWriter(stringBuilder1);
                        xxx.Serialize(sw, fileSystemRequest1);


                        fileSystemJob1.JobRequest = stringBuilder1.ToString();

                        ((BaseQueryManager)queryManager).Add(fileSystemJob1);


                        try
                        {
                            // The job is saved before the running request is built, and its
                            // FileSystemJobId is read only after this save.
                            queryManager.SaveChanges1();

                            if (runNow == true)
                            {
                                var runningJobRequest1 = new RunningJobRequest();
                                // Formatting the time and parsing it back drops the fraction of a
                                // second: 10:15:30.742 becomes 10:15:30.
                                runningJobRequest1.ScheduledIn = (System.DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")));
                                runningJobRequest1.ScheduleOut = null;
                                // With the job form enabled, RunForm sets the schedule; cancelling
                                // it leaves the job saved but not started.
                                if (_customs.ShowFileSystemJobForm == true)
                                {
                                    var rh = new RunForm();
                                    rh.StartPosition = FormStartPosition.CenterParent;
                                    if (rh.ShowDialog() != DialogResult.OK)
                                    {
                                        return;
                                    }
                                    runningJobRequest1.ScheduledIn = rh.ScheduledIn;
                                    runningJobRequest1.ScheduleOut = rh.ScheduleOut;
                                    runningJobRequest1.PromptExpirationTimeSpan = rh.PromptExpirationTimeSpan;

                                }
                                runningJobRequest1.FileSystemJobId = fileSystemJob1.FileSystemJobId;
                                runningJobRequest1.Progress = 0;
                                runningJobRequest1.Status = (Int32)RequestStatus.NEW;
                                ((BaseQueryManager)queryManager).Add(runningJobRequest1);
                                try
                                {
                                    queryManager.SaveChanges1();
                                }
                                catch (Exception ex)
                                {
                                    // This failure is reported on its own; the job saved earlier
                                    // stays saved.
                                    ExceptionSpecialHandler(ex, "Connecting to server is failed or Run job in the same schedulein");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ExceptionSpecialHandler(ex, "Connecting to server is failed or make job with the same name");
                        }
                    }
                    else
                    {
                        return;
                    }


                }
            }
            catch (Exception ex)
            {
                ExceptionSpecialHandler(ex, "Connecting to server is failed or make job with the same name");
            }
        }

        private void bindableListView_DragEnter(object sender, DragEventArgs e)
        {
            // Drag data that holds no DragDropHolder, such as text or files from another
            // application, is refused.
            DragDropHolder dragDropHolder = e.Data.GetData(typeof(DragDropHolder)) as DragDropHolder;
            if (dragDropHolder == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            // Dropping onto the list the drag came from is refused; any other list accepts every
            // effect.
            if (dragDropHolder.Dragged == sender)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            e.Effect = DragDropEffects.All;
        }
    }
}
