/*
 * Holds the toolbar and context-menu handlers of the main form for its two tab panes, the left one
 * (tabControl1) and the right one (tabControl2). Each tab page's Tag holds a
 * TabPageControlBackWardNavigationInfo, which supplies the navigation object through
 * GetBackwardObject(1), the search and filter forms, and the state saved as a custom query. Each
 * tab page also holds a single ListContainer, whose selected items are the targets of add, delete,
 * edit, format, run and answer. Editing runs UpdateItem on a new STA thread. UpdateItem reloads
 * the item through its own QueryManager, shows an editor dialog, then saves on OK or reloads store
 * values otherwise. On closing, the open tabs and custom queries in _customs are written to
 * Customs.xml beside the executable.
 */
using BackupSolutionSharedLib;
using DataToBusinessSynthesizer;
using DevExpress.XtraEditors;
using BrinoDor;
using QueryManagerCacheAndNotification;
using GALROVEL.Utility.Collections;
using SearchLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity.Core.Objects;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using GALROVEL.Utility;

namespace HSMControlApplication
{
    using ThreadExceptionEventHandler = System.Threading.ThreadExceptionEventHandler;

    public partial class HsmCommander : XtraForm, BrinoDor.DataServiceNotificatorInterface
    {
        /// <summary>
        /// Edits exactly one listed entity. Single throws if the list is empty or has several
        /// items, and the outer catch reports that as "update failed". All loading, editing and
        /// saving go through one QueryManager, which is disposed when the using block ends, so the
        /// dialog must close before that.
        /// </summary>
        private void UpdateItem(List<object> iEnumerable)
        {
            try
            {
                var objectContextAware = _objectContextProvider.GetObjectContext();
                // The flag is set on the context before the QueryManager is built from it, so the
                // manager starts with this setting already in place.
                objectContextAware.DontSendNotify = true;

                using (var queryManager = new QueryManager(objectContextAware))
                {
                    // The manager's add, change and delete events are routed to this form's
                    // handlers for as long as the using block lives.
                    queryManager.entityAdded += new DataToBusinessAddDelegate(onEntityAdded);
                    queryManager.entityChanged += new DataToBusinessChangeDelegate(onEntityChanged);
                    queryManager.entityDeleted += new DataToBusinessDeleteDelegate(onEntityDeleted);

                    var o = iEnumerable.Single();

                    Form form = null;

                    // Each branch replaces o with the instance loaded through queryManager by its
                    // id, so the dialog edits an entity tracked by this manager. The predicate
                    // reads o when Single executes, which is before the assignment, so it still
                    // uses the listed item's id. Single throws if that id is no longer found. A
                    // type matching no branch leaves form null, so nothing is shown or saved.
                    if (o is Agent)
                    {
                        o = queryManager.GetIQueryable<Agent>().Single(agent => agent.AgentId == ((Agent)o).AgentId);

                        form = new AgentForm(o as Agent);
                    }
                    else if (o is AgentPool)
                    {
                        o = queryManager.GetIQueryable<AgentPool>().Single(agent => agent.AgentPoolId == ((AgentPool)o).AgentPoolId);

                        form = new AgentPoolForm(o as AgentPool);
                    }
                    else if (o is Job)
                    {
                        o = queryManager.GetIQueryable<Job>().Single(agent => agent.JobId == ((Job)o).JobId);

                        // Unlike most other editors, JobForm also receives the query manager.
                        form = new JobForm(o as Job, queryManager);
                    }
                    else if (o is Tape)
                    {
                        o = queryManager.GetIQueryable<Tape>().Single(agent => agent.TapeId == ((Tape)o).TapeId);

                        form = new TapeForm(o as Tape);
                    }
                    else if (o is TapePool)
                    {
                        o = queryManager.GetIQueryable<TapePool>().Single(agent => agent.TapePoolId == ((TapePool)o).TapePoolId);

                        form = new TapePoolForm(o as TapePool);
                    }
                    else if (o is FileSystemJob)
                    {
                        // The job keeps its request as serialized text in JobRequest. It is
                        // deserialized here so the dialog can be seeded from it, and the runtime
                        // type of Item picks Copy, Rename or ReceyclingCopy mode.
                        o = queryManager.GetIQueryable<FileSystemJob>().Single(agent => agent.FileSystemJobId == ((FileSystemJob)o).FileSystemJobId);

                        ((FileSystemJob)o).FileSystemRequest = FileSystemRequest.deserialize(new StringReader(((FileSystemJob)o).JobRequest));
                        
                        if (((FileSystemJob)o).FileSystemRequest.Item is FileSystemRequestCopy)
                        {
                            // Only the first CopyItem's MetaData seeds the dialog, together with
                            // the request-wide ExistanceAction and MetaDataLevel. CopyItem must
                            // have at least one entry for the index to succeed.
                            FileSystemRequestCopy requestItem = (FileSystemRequestCopy) ((FileSystemJob) o).FileSystemRequest.Item;

                            form = new FileSystemJobForm(o as FileSystemJob, _objectContextProvider, JobTypes.Copy,
                                requestItem.CopyItem[0].MetaData, requestItem.ExistanceAction,
                                requestItem.MetaDataLevel);
                        }
                        else if (((FileSystemJob)o).FileSystemRequest.Item is FileSystemRequestRename)
                        {
                            FileSystemRequestRename requestItem = (FileSystemRequestRename)((FileSystemJob)o).FileSystemRequest.Item;

                            // Rename mode gets no metadata, ExistanceActionEnum.Skip and level -1.
                            form = new FileSystemJobForm(o as FileSystemJob, _objectContextProvider, JobTypes.Rename,
                                null, ExistanceActionEnum.Skip,
                                -1);
                        }
                        else
                        {
                            // Any other request item is opened in ReceyclingCopy mode with the
                            // same fixed values as rename.
                            form = new FileSystemJobForm(o as FileSystemJob, _objectContextProvider,
                                                         JobTypes.ReceyclingCopy, null, ExistanceActionEnum.Skip,
                                                         -1);
                        }
                    }
                    else if (o is AgentResource)
                    {
                        o = queryManager.GetIQueryable<AgentResource>().Single(agent => agent.AgentResourceId == ((AgentResource)o).AgentResourceId);

                        // AgentResourceForm also receives the query manager.
                        form = new AgentResourceForm(o as AgentResource, queryManager);
                    }

                    if (form != null)
                    {
                        form.StartPosition = FormStartPosition.CenterParent;
                        // ShowDialog blocks this worker thread until the dialog closes. OK writes
                        // the results back and saves them. Any other result reloads o from the
                        // store over the in-memory edits, so tracked changes are not left behind
                        // in the manager.
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            // For file system jobs, the dialog's values are merged into the
                            // deserialized request object. The request is then serialized back
                            // into JobRequest, because only that text is part of the saved entity.
                            if (o is FileSystemJob)
                            {
                                if (((FileSystemJob)o).FileSystemRequest.Item is FileSystemRequestCopy)
                                {
                                    FileSystemRequestCopy mergedFileSystemRequestPartCopy = (FileSystemRequestCopy)
                                        ((FileSystemJob)o).FileSystemRequest.Item;

                                    // Every CopyItem gets the same metadata array from the form.
                                    // For example, if the form returns two entries, each copy item
                                    // gets those two entries and IsIncludeMetaData becomes true.
                                    // An empty array clears MetaData and sets the flag false.
                                    foreach (var copyItem in mergedFileSystemRequestPartCopy.CopyItem)
                                    {
                                        if (((FileSystemJobForm)form).FileSystemRequestCopyMetaDatas.Length > 0)
                                        {
                                            copyItem.MetaData
                                                = ((FileSystemJobForm)form).FileSystemRequestCopyMetaDatas;
                                            copyItem.IsIncludeMetaData = true;
                                        }
                                        else
                                        {
                                            copyItem.MetaData = null;
                                            copyItem.IsIncludeMetaData = false;
                                        }
                                    }
                                    // ExistanceAction and MetaDataLevel are request-wide, so they
                                    // are set once after the loop rather than per item.
                                    mergedFileSystemRequestPartCopy.ExistanceAction
                                            = ((FileSystemJobForm)form).ExistanceActionEnum;
                                    mergedFileSystemRequestPartCopy.MetaDataLevel
                                        = ((FileSystemJobForm)form).MetaDataLevel;
                                }
                                else if (((FileSystemJob)o).FileSystemRequest.Item is FileSystemRequestRename)
                                {
                                    FileSystemRequestRename mergedFileSystemRequestPartCopy = (FileSystemRequestRename)
                                    ((FileSystemJob)o).FileSystemRequest.Item;

                                    // In rename mode, the form's NewPath becomes the request's
                                    // NewName.
                                    mergedFileSystemRequestPartCopy.NewName = ((FileSystemJobForm)form).NewPath;
                                }

                                var stringBuilder = new StringBuilder();

                                // The StringWriter writes into stringBuilder, and the resulting
                                // text replaces JobRequest before the save below.
                                FileSystemRequest.serialize(new StringWriter(stringBuilder),
                                    ((FileSystemJob)o).FileSystemRequest);

                                ((FileSystemJob)o).JobRequest = stringBuilder.ToString();
                            }

                            // The save has its own try, so a failed save is reported without
                            // leaving the using block through the outer catch.
                            try
                            {
                                if (o != null)
                                    queryManager.SaveChanges1();
                            }
                            catch (Exception updException)
                            {
                                this.ExceptionSpecialHandler(updException, "update failed");
                            }
                        }
                        else
                        {
                            // RefreshMode.StoreWins overwrites the entity's current values with
                            // the database values, discarding what the cancelled dialog changed.
                            queryManager.Refresh(RefreshMode.StoreWins, o);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                this.ExceptionSpecialHandler(exception, "update failed");
            }
        }
        
        /// <summary>
        /// Adds under the left pane's current navigation object. Add runs on a new thread, so this
        /// handler returns immediately. The try covers reading the tab state and starting the
        /// thread.
        /// </summary>
        private void addButton1_Click(object sender, EventArgs e)
        {
            try
            {
                var tabPageControlBackWardNavigationInfo = (TabPageControlBackWardNavigationInfo)tabControl1.SelectedTab.Tag;
                var form = tabPageControlBackWardNavigationInfo.GetBackwardObject(1);

                var t = new Thread(() =>
                {
                    Add(form);
                });
                // The apartment state must be set before Start; afterwards SetApartmentState
                // throws. Windows Forms dialogs opened by Add need an STA thread.
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
            }
            catch (Exception exception)
            {
                this.ExceptionSpecialHandler(exception, "Adding failed");
            }
        }

        /// <summary>
        /// Deletes the selected items of the left tab's ListContainer under its navigation object,
        /// synchronously on the UI thread. Single throws if the tab holds zero or several
        /// ListContainers, which is reported as "delete failed".
        /// </summary>
        private void delButton1_Click(object sender, EventArgs e)
        {
            try
            {
                var tabPageControlBackWardNavigationInfo = (TabPageControlBackWardNavigationInfo)tabControl1.SelectedTab.Tag;
                var navigationUnitObject = tabPageControlBackWardNavigationInfo.GetBackwardObject(1);

                Delete(navigationUnitObject, tabControl1.SelectedTab.Controls.OfType<ListContainer>().Single().SelectedItems.ToArray());
            }
            catch (Exception exception)
            {
                this.ExceptionSpecialHandler(exception, "delete failed");
            }
        }

        /// <summary>
        /// Edits only when the left tab has a navigation object and exactly one selected item.
        /// Otherwise it returns silently.
        /// </summary>
        private void editButton1_Click(object sender, EventArgs e)
        {
            try
            {
                var navigationUnitObject = ((TabPageControlBackWardNavigationInfo)tabControl1.SelectedTab.Tag).GetBackwardObject(1);
                // The selection is copied to an array here, so the worker thread gets a snapshot
                // instead of reading the control.
                var listViewItems = tabControl1.SelectedTab.Controls.OfType<ListContainer>().Single().SelectedItems.ToArray();

                if (navigationUnitObject == null || listViewItems.Count() != 1)
                {
                    return;
                }

                // UpdateItem shows its dialog with ShowDialog, so it runs on its own STA thread
                // rather than the UI thread.
                var t = new Thread(() =>
                {
                    UpdateItem(listViewItems.ToList());
                });
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
            }
            catch (Exception exception)
            {
                this.ExceptionSpecialHandler(exception, "edit failed");
            }
        }

        /// <summary>
        /// Right-pane counterpart of addButton1_Click. It reads the navigation object from
        /// tabControl2 and runs Add on a new STA thread.
        /// </summary>
        private void addButton2_Click(object sender, EventArgs e)
        {
            try
            {
                var tabPageControlBackWardNavigationInfo = (TabPageControlBackWardNavigationInfo)tabControl2.SelectedTab.Tag;
                var form = tabPageControlBackWardNavigationInfo.GetBackwardObject(1);

                var t = new Thread(() =>
                {
                    Add(form);
                });
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
            }
            catch (Exception exception)
            {
                this.ExceptionSpecialHandler(exception, "adding failed");
            }
        }

        /// <summary>
        /// Right-pane counterpart of delButton1_Click. It deletes the tabControl2 selection
        /// synchronously.
        /// </summary>
        private void delButton2_Click(object sender, EventArgs e)
        {
            try
            {
                var tabPageControlBackWardNavigationInfo = (TabPageControlBackWardNavigationInfo)tabControl2.SelectedTab.Tag;
                var navigationUnitObject = tabPageControlBackWardNavigationInfo.GetBackwardObject(1);

                Delete(navigationUnitObject, tabControl2.SelectedTab.Controls.OfType<ListContainer>().Single().SelectedItems.ToArray());
            }
            catch (Exception exception)
            {
                this.ExceptionSpecialHandler(exception, "deleting failed");
            }
        }

        /// <summary>
        /// Right-pane counterpart of editButton1_Click. It requires a navigation object and exactly
        /// one selected item before starting UpdateItem on an STA thread.
        /// </summary>
        private void editButton2_Click(object sender, EventArgs e)
        {
            try
            {
                var navigationUnitObject = ((TabPageControlBackWardNavigationInfo)tabControl2.SelectedTab.Tag).GetBackwardObject(1);
                var enumerable = tabControl2.SelectedTab.Controls.OfType<ListContainer>().Single().SelectedItems.ToArray();

                if (navigationUnitObject == null || enumerable.Count() != 1)
                {
                    return;
                }

                var t = new Thread(() =>
                {

                    UpdateItem(enumerable.ToList());
                });

                t.SetApartmentState(ApartmentState.STA);
                t.Start();
            }
            catch (Exception exception)
            {
                this.ExceptionSpecialHandler(exception, "edit failed");
            }
        }

        /// <summary>
        /// Opens the search dialog for the left pane.
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            Search(tabControl1);
        }

        /// <summary>
        /// Acts only when a tab is selected and it holds one ListContainer; SingleOrDefault throws
        /// if there are several. The tab is searchable when its navigation list contains an
        /// AgentResource whose ResourceType is 3, or when the first list entry is Selections.Tapes
        /// or Selections.TapePools. Every other tab gets a message box.
        /// </summary>
        private void Search(TabControl tabControl)
        {
            if (tabControl.SelectedTab != null && tabControl.SelectedTab.Controls.OfType<ListContainer>().
                SingleOrDefault() != null)
            {
                if (((TabPageControlBackWardNavigationInfo)tabControl.SelectedTab.Tag).GetList().Any(o => o.Obj is AgentResource
                                                                                                           &&
                                                                                                           ((AgentResource)
                                                                                                               o.Obj)
                                                                                                               .ResourceType
                                                                                                           == 3)
                    || (((TabPageControlBackWardNavigationInfo)tabControl.SelectedTab.Tag).GetList().First().Obj is Selections
                    && (Selections)((TabPageControlBackWardNavigationInfo)tabControl.SelectedTab.Tag).GetList().First().Obj == Selections.Tapes)
                    ||
                    (((TabPageControlBackWardNavigationInfo)tabControl.SelectedTab.Tag).GetList().First().Obj is Selections
                    && (Selections)((TabPageControlBackWardNavigationInfo)tabControl.SelectedTab.Tag).GetList().First().Obj == Selections.TapePools))
                {
                    var backwardObject = ((TabPageControlBackWardNavigationInfo)tabControl.SelectedTab.Tag).GetBackwardObject(1);
                    var form = ((TabPageControlBackWardNavigationInfo)tabControl.SelectedTab.Tag).GetSearchForm();

                    form.StartPosition = FormStartPosition.CenterParent;

                    // The search conditions are fixed, not taken from the list's columns. Name is
                    // a member path, dotted through the file system entry's metadata relations for
                    // the last two conditions. Text is the caption and Type is the value type.
                    form.FilterConditionInfos = new[]
                                          {
                                              new FilterConditionInfo { Name = "FileSystemEntryName", Text = "File Name", Type = typeof(string) },
                                              new FilterConditionInfo { Name = "Size", Text = "Size", Type = typeof(long?)},
                                              new FilterConditionInfo { Name = "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData.MetaDataName", Text = "Metadata", Type = typeof(string) },
                                              new FilterConditionInfo { Name = "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue.MetaDataStringValue", Text = "Value", Type = typeof(string) }
                                          }.ToList();
                    // The preparation object receives this form, the tab control, the search form
                    // and the backward object. It is attached to the search form before the dialog
                    // opens.
                    var searchFilterPreprationAware = new SearchFilterPreprationAware(this, tabControl, form, backwardObject);
                    form.FilterPreprationAwareOneTime = searchFilterPreprationAware;

                    form.ShowDialog();
                }
                else
                {
                    MessageBox.Show("Not Searchable");
                }
            }
        }

        private void searchButton2_Click(object sender, EventArgs e)
        {
            Search(tabControl2);
        }

        /// <summary>
        /// Builds a filter dialog for a tab whose list's DataSource implements IFilterable. It
        /// returns the preparation object whether or not the dialog was shown, and null when there
        /// is no tab, no ListContainer, or the source is not filterable. With Show false, a caller
        /// gets the prepared object without any dialog.
        /// </summary>
        private FilterFilterPreprationAware Filter(TabPage tabPage, bool Show)
        {
            if (tabPage != null)
            {
                var listContainer = tabPage.Controls.OfType<ListContainer>().
                    SingleOrDefault();
                if (listContainer != null && listContainer.DataSource is IFilterable)
                {
                    var tabPageControlBackWardNavigationInfo = (TabPageControlBackWardNavigationInfo)tabPage.Tag;
                    var backwardObject = tabPageControlBackWardNavigationInfo.GetBackwardObject(1);
                    var form = tabPageControlBackWardNavigationInfo.GetFilterForm();

                    form.StartPosition = FormStartPosition.CenterParent;
                    // The DataSource is cast to IDisplayInfoProvider, and this cast throws if the
                    // type does not implement it. One condition is made per DisplayInfo marked
                    // Filterable, keeping that info's DataMember, column text and type.
                    form.FilterConditionInfos = ((IDisplayInfoProvider) listContainer.DataSource).DisplayInfos.Where(
                        o => o.Filterable).Select(o =>
                                                  {
                                                      var filterConditionInfo = new FilterConditionInfo();
                                                      filterConditionInfo.Name = o.DataMember;
                                                      // bool columns get the fixed choices "True" and
                                                      // "False". All other types get null Objects.
                                                      filterConditionInfo.Objects = o.Type == typeof(bool) ? 
                                                          new List<object>(new string[] { "True", "False"}) : null;
                                                      filterConditionInfo.Text = o.DisplayColumnText;
                                                      filterConditionInfo.Type = o.Type;
                                                      return filterConditionInfo;
                                                  }
                        ).ToList();

                    // The preparation object is attached to the form before the optional
                    // ShowDialog, so it is in place when the dialog runs.
                    var filterFilterPreprationAware = new FilterFilterPreprationAware(this, form, listContainer);
                    form.FilterPreprationAwareOneTime = filterFilterPreprationAware;

                    if (Show)
                    {
                        form.ShowDialog();
                    }

                    return filterFilterPreprationAware;
                }
            }

            return null;
        }

        /// <summary>
        /// Closes the selected right tab and disposes its navigation info, then keeps the same
        /// index selected when it still exists. For example, with three tabs and index 2 selected,
        /// removing it leaves two tabs; 2 &lt; 3, so index 1 is selected. Removing index 0 of three
        /// selects index 0, the former second tab. With no tabs left, the index becomes -1.
        /// </summary>
        private void toolStripButton2_Click_2(object sender, EventArgs e)
        {
            var selectedIndex = tabControl2.SelectedIndex;

            if (tabControl2.SelectedTab != null && tabControl2.TabPages.Count > 0)
            {
                var tabPage = tabControl2.SelectedTab;
                
                // The page is removed before its Tag is disposed, so the control no longer shows a
                // page whose navigation state is disposed.
                tabControl2.TabPages.Remove(tabPage);
                if (tabPage.Tag != null)
                    ((TabPageControlBackWardNavigationInfo)tabPage.Tag).Dispose();
            }

            if (tabControl2.TabCount < selectedIndex + 1)
            {
                tabControl2.SelectedIndex = tabControl2.TabCount - 1;
            }
            else
            {
                tabControl2.SelectedIndex = selectedIndex;
            }
        }

        /// <summary>
        /// Left-pane counterpart of toolStripButton2_Click_2, with the same index rule applied to
        /// tabControl1.
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            var selectedIndex = tabControl1.SelectedIndex;

            if (tabControl1.SelectedTab != null && tabControl1.TabPages.Count > 0)
            {
                var tabPage = tabControl1.SelectedTab;
                
                tabControl1.TabPages.Remove(tabPage);
                if (tabPage.Tag != null)
                    ((TabPageControlBackWardNavigationInfo)tabPage.Tag).Dispose();
            }

            if (tabControl1.TabCount < selectedIndex + 1)
            {
                tabControl1.SelectedIndex = tabControl1.TabCount - 1;
            }
            else
            {
                tabControl1.SelectedIndex = selectedIndex;
            }
        }

        /// <summary>
        /// Saves a clone of the left tab's navigation state as a named custom query, so the tab's
        /// own instance is not stored. A navigation list with a single entry and no filter string
        /// is refused. On OK, the clone is added to _customs, to both selection combo boxes, and as
        /// an entry under removeToolStripMenuItem.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            var tabPageControlBackWardNavigationInfo = (TabPageControlBackWardNavigationInfo)
                ((TabPageControlBackWardNavigationInfo)tabControl1.SelectedTab.Tag).Clone();
            if (tabPageControlBackWardNavigationInfo != null)
            {
                if( tabPageControlBackWardNavigationInfo.GetList().Count==1
                    && String.IsNullOrEmpty(tabPageControlBackWardNavigationInfo.FilterString) )
                {
                    MessageBox.Show("Couldnt be added");
                    return;
                }
                
                var customQuery = new CustomQuery();
                customQuery.StartPosition = FormStartPosition.CenterParent;
                if(customQuery.ShowDialog()==DialogResult.OK)
                {
                    tabPageControlBackWardNavigationInfo.DisplayName = customQuery.NewName;
                    _customs.TabPageControlBackWardNavigationInfos.Add(tabPageControlBackWardNavigationInfo);
                    selectionComboBox1.Items.Add(tabPageControlBackWardNavigationInfo);
                    selectionComboBox2.Items.Add(tabPageControlBackWardNavigationInfo);
                    var toolStripMenuItem = new ToolStripMenuItem(tabPageControlBackWardNavigationInfo.DisplayName);
                    toolStripMenuItem.Tag = tabPageControlBackWardNavigationInfo;

                    // Clicking the remove entry takes it out of the menu, and removes its Tag, the
                    // same instance added above, from _customs and both combo boxes. This keeps
                    // all the lists in step.
                    toolStripMenuItem.Click += (o, args) =>
                                                   {
                                                       removeToolStripMenuItem.DropDownItems.Remove((ToolStripItem)o);
                                                       _customs.TabPageControlBackWardNavigationInfos.Remove((TabPageControlBackWardNavigationInfo)((ToolStripItem)o).Tag);
                                                       selectionComboBox1.Items.Remove(((ToolStripItem)o).Tag);
                                                       selectionComboBox2.Items.Remove(((ToolStripItem)o).Tag);
                                                   };
                    
                    removeToolStripMenuItem.DropDownItems.Add(toolStripMenuItem);
                }
            }
        }

        /// <summary>
        /// Right-pane counterpart of toolStripMenuItem1_Click. It clones tabControl2's selected tab
        /// state, and the saved query appears in both combo boxes the same way.
        /// </summary>
        private void addRightAddressToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var tabPageControlBackWardNavigationInfo = (TabPageControlBackWardNavigationInfo)
                ((TabPageControlBackWardNavigationInfo)tabControl2.SelectedTab.Tag).Clone();
            if (tabPageControlBackWardNavigationInfo != null)
            {
                if (tabPageControlBackWardNavigationInfo.GetList().Count == 1
                    && String.IsNullOrEmpty(tabPageControlBackWardNavigationInfo.FilterString))
                {
                    MessageBox.Show("Couldnt be added");
                    return;
                }
                var customQuery = new CustomQuery();
                customQuery.StartPosition = FormStartPosition.CenterParent;
                if (customQuery.ShowDialog() == DialogResult.OK)
                {
                    tabPageControlBackWardNavigationInfo.DisplayName = customQuery.NewName;
                    _customs.TabPageControlBackWardNavigationInfos.Add(tabPageControlBackWardNavigationInfo);
                    selectionComboBox1.Items.Add(tabPageControlBackWardNavigationInfo);
                    selectionComboBox2.Items.Add(tabPageControlBackWardNavigationInfo);
                    var toolStripMenuItem = new ToolStripMenuItem(tabPageControlBackWardNavigationInfo.DisplayName);
                    toolStripMenuItem.Tag = tabPageControlBackWardNavigationInfo;

                    toolStripMenuItem.Click += (o, args) =>
                                                   {
                                                       removeToolStripMenuItem.DropDownItems.Remove((ToolStripItem)o);
                                                       _customs.TabPageControlBackWardNavigationInfos.Remove((TabPageControlBackWardNavigationInfo)((ToolStripItem)o).Tag);
                                                       selectionComboBox1.Items.Remove(((ToolStripItem)o).Tag);
                                                       selectionComboBox2.Items.Remove(((ToolStripItem)o).Tag);
                                                   };

                    removeToolStripMenuItem.DropDownItems.Add(toolStripMenuItem);
                }
            }
        }

        /// <summary>
        /// Rebuilds the saved left and right tab lists from the open tabs, in tab order. Pages
        /// whose Tag is not a navigation info are skipped by OfType, and navigation infos with an
        /// empty Path are not kept. It then serializes all of _customs as ViewState. Setting
        /// e.Cancel to false lets the close proceed.
        /// </summary>
        private void HsmCommander_FormClosed(object sender, FormClosingEventArgs e)
        {
            e.Cancel = false;

            _customs.TabPageControlBackWardNavigationInfosLeftTabs.Clear();
            foreach (var tabPageControlBackWardNavigationInfo in tabControl1.TabPages.OfType<TabPage>().Select(o => o.Tag).OfType<TabPageControlBackWardNavigationInfo>())
            {
                if(tabPageControlBackWardNavigationInfo.Path.Count!=0)
                    _customs.TabPageControlBackWardNavigationInfosLeftTabs.Add(tabPageControlBackWardNavigationInfo);
            }
            _customs.TabPageControlBackWardNavigationInfosRightTabs.Clear();
            foreach (var tabPageControlBackWardNavigationInfo in tabControl2.TabPages.OfType<TabPage>().Select(o => o.Tag).OfType<TabPageControlBackWardNavigationInfo>())
            {
                if (tabPageControlBackWardNavigationInfo.Path.Count != 0)
                    _customs.TabPageControlBackWardNavigationInfosRightTabs.Add(tabPageControlBackWardNavigationInfo);
            }

            // FileMode.Create overwrites any existing Customs.xml in the directory of the
            // executing assembly.
            using (var fileStream = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Customs.xml",
                                                               FileMode.Create))
            {
                var xmlSerializer = new XmlSerializer(typeof(ViewState));
                xmlSerializer.Serialize(fileStream, _customs);
                fileStream.Close();
            }
        }

        /// <summary>
        /// The ListContainer is found as the SourceControl of the context menu that owns the
        /// clicked item. Only the first selected item is used, and it is null when nothing is
        /// selected. PrepareFormatJob then runs on a thread-pool thread through BeginInvoke.
        /// </summary>
        private void formatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var listContainer = ((ListContainer) ((ContextMenuStrip) ((ToolStripDropDownItem) sender).GetCurrentParent()).SourceControl);
                var iEnumerable = listContainer.SelectedItems.FirstOrDefault();

                Action<object> action = objs =>
                {
                    // The `as` cast passes null when the list's parent Tag is not a navigation
                    // info.
                    PrepareFormatJob(objs, listContainer.Parent.Tag as TabPageControlBackWardNavigationInfo);
                };
                // EndInvoke is passed as the completion callback, so each asynchronous call is
                // ended once PrepareFormatJob returns.
                action.BeginInvoke(iEnumerable, action.EndInvoke, null);

            }
            catch (Exception exception)
            {
                this.ExceptionSpecialHandler(exception, "format failed");
            }
        }

        /// <summary>
        /// All selected items are copied into a list on the UI thread. JobRun then receives them
        /// asynchronously through BeginInvoke, with EndInvoke as the callback.
        /// </summary>
        private void runToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var listContainer = (ListContainer) ((ContextMenuStrip) ((ToolStripDropDownItem) sender).GetCurrentParent()).SourceControl;
            var iEnumerable =
                listContainer.SelectedItems.ToList();
            Action action = delegate { JobRun(iEnumerable); };
            action.BeginInvoke(action.EndInvoke, null);
        }

        /// <summary>
        /// Uses only the first selected item and does nothing when the selection is empty.
        /// CreatePromptForm runs asynchronously through BeginInvoke.
        /// </summary>
        private void answerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var listViewItem = ((ContextMenuStrip)((ToolStripDropDownItem)sender).GetCurrentParent()).SourceControl;
            var iEnumerable = ((ListContainer)listViewItem).SelectedItems.FirstOrDefault();

            if (iEnumerable != null)
            {
                Action action = delegate { CreatePromptForm(iEnumerable); };
                action.BeginInvoke(action.EndInvoke, null);
            }
        }
    }
}
