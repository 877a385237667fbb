/*
 * Drives tab-based browsing on the form: dragging selected list items, opening an item by
 * double-click, and opening or reusing tabs from a combo-box choice. Each tab page keeps a
 * TabPageControlBackWardNavigationInfo in its Tag that records the chain of objects the user
 * walked through. Dragging walks that chain backwards to rebuild a path string, an inner hierarchy
 * and a target pool. Double-click and tab creation push new levels onto the chain with Forward.
 * Whenever a ListContainer is swapped into a page, the page is cleared first, so
 * tabPage_ControlAdded sees a single control and sets the toolbar buttons for that list.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core.Objects;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataToBusinessSynthesizer;
using HSMControlApplication.Setting;
using BrinoDor;
using QueryManagerCacheAndNotification;
using System.ServiceModel;
using BackupSolutionSharedLib;


namespace HSMControlApplication
{
    // ReSharper disable once InconsistentNaming
    public partial class HsmCommander : XtraForm, BrinoDor.DataServiceNotificatorInterface
    {  
        /// <summary>
        /// Starts a drag from a list. Every selected FileSystemEntry is turned into a JobInfo by
        /// walking up from the entry to a Selections root. Parents come from the tab's backward
        /// history or, when the history slot does not match, from a query. The first selected Agent
        /// or Tape is dragged on its own. Any failure aborts the whole drag.
        /// </summary>
        private void bindableListView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            try
            {
                // One JobInfo per dragged entry; they are dropped together as one payload after
                // the loop.
                List<JobInfo> jobInfos = new List<JobInfo>();

                var objectContextAware = _objectContextProvider.GetObjectContext();
                // Notifications from this context are switched off. The query manager built on it
                // is handed to the drop target inside the DragDropHolder, with its add, change and
                // delete events wired to this form's handlers.
                objectContextAware.DontSendNotify = true;

                var queryManager = new QueryManager(objectContextAware);
                queryManager.entityAdded += onEntityAdded;
                queryManager.entityChanged += onEntityChanged;
                queryManager.entityDeleted += onEntityDeleted;

                // FileSystemEntry items accumulate. The first Agent or Tape starts its own drag
                // and ends the loop, and any other type also ends the loop, so items after it are
                // ignored.
                foreach (var sourceInfo in ((ListContainer)sender).SelectedItems)
                {
                    if (sourceInfo is FileSystemEntry)
                    {
                        var tabpage = (TabPage) ((ListContainer) sender).Parent;
                        // lastObject is the current node of the upward walk. indexInBackward is
                        // the 1-based history slot to look at next and advances only when that
                        // slot is consumed. toinfo is the path, built right to left by prefixing.
                        // cross holds only the file-system segments.
                        object lastObject = sourceInfo as FileSystemEntry;
                        int indexInBackward = 1;
                        string toinfo = "";
                        long? target = null;
                        string cross = "";
                        bool reachedRoot = false;

                        while (true)
                        {
                            if (lastObject is FileSystemEntry)
                            {
                                toinfo = @"/" + ((FileSystemEntry) lastObject).FileSystemEntryName + toinfo;
                                cross = toinfo;
                                // A top-level entry belongs either to a tape (TapeId set) or to an
                                // agent resource; both kinds are handled below.
                                if (((FileSystemEntry) lastObject).ParentId == null)
                                {
                                    if (((FileSystemEntry) lastObject).TapeId == null)
                                    {
                                        // The history slot must hold an AgentResource or a
                                        // FileSystemEntry; anything else makes the walk throw
                                        // NotSupportedException.
                                        var agent = ((TabPageControlBackWardNavigationInfo) tabpage.Tag).GetBackwardObject(indexInBackward) as AgentResource;
                                        if (agent == null)
                                        {
                                            var fileSystemEntry = ((TabPageControlBackWardNavigationInfo) tabpage.Tag).GetBackwardObject(indexInBackward) as FileSystemEntry;
                                            if (fileSystemEntry == null)
                                                throw new NotSupportedException();
                                            lastObject = fileSystemEntry;
                                            indexInBackward++;
                                        }
                                        else
                                        {
                                            lastObject = agent;
                                            indexInBackward++;
                                        }

                                    }
                                    else
                                    {
                                        // If the history slot is not a Tape, the tape is loaded by
                                        // TapeId without tracking. The index is not advanced, so
                                        // the same slot is examined again at the next level.
                                        // Single throws if no tape matches.
                                        var tape = ((TabPageControlBackWardNavigationInfo) tabpage.Tag).GetBackwardObject(indexInBackward) as Tape;
                                        if (tape == null)
                                        {
                                            long tapeId = ((FileSystemEntry) lastObject).TapeId.Value;
                                            tape = queryManager.GetIQueryable<Tape>(MergeOption.NoTracking).Single(o => o.TapeId == tapeId);

                                            lastObject = tape;
                                        }
                                        else
                                        {
                                            // A tape found in the history must be the entry's own
                                            // tape, otherwise the drag is rejected.
                                            if (tape.TapeId != ((FileSystemEntry) lastObject).TapeId)
                                                throw new NotSupportedException();
                                            lastObject = tape;
                                            indexInBackward++;
                                        }
                                    }
                                }
                                else
                                {
                                    // The history folder is used only when its id equals the
                                    // entry's ParentId. Otherwise the parent is queried by id and
                                    // the index stays put, so that slot can still match higher up
                                    // the tree.
                                    var folder = ((TabPageControlBackWardNavigationInfo) tabpage.Tag).GetBackwardObject(indexInBackward) as FileSystemEntry;

                                    if (folder == null)
                                    {
                                        long? parentId = ((FileSystemEntry) lastObject).ParentId;
                                        lastObject = queryManager.GetIQueryable<FileSystemEntry>().Single(o => o.FileSystemEntryId == parentId);
                                    }
                                    else
                                    {
                                        if (folder.FileSystemEntryId == ((FileSystemEntry) lastObject).ParentId)
                                        {
                                            lastObject = folder;
                                            indexInBackward++;
                                        }
                                        else
                                        {
                                            long? parentId = ((FileSystemEntry) lastObject).ParentId;
                                            lastObject = queryManager.GetIQueryable<FileSystemEntry>().Single(o => o.FileSystemEntryId == parentId);
                                        }
                                    }
                                }
                            }else if (lastObject == null)
                            {
                                // A null node, set by the Selections branch below or returned from
                                // the history, is the only exit that counts as success; every
                                // other exit leaves reachedRoot false.
                                reachedRoot = true;
                                break;
                            }else if (lastObject is Selections)
                            {
                                switch ((Selections) lastObject)
                                {
                                    case Selections.Agents:
                                        toinfo = @"backup:/" + toinfo;
                                        goto case Selections.AgentPools;
                                    case Selections.Tapes:
                                        toinfo = @"Tape:/" + toinfo;
                                        goto case Selections.AgentPools;
                                    case Selections.AgentPools:
                                    case Selections.Jobs:
                                    case Selections.RunningJobs:
                                    case Selections.FileSystemJobs:
                                    case Selections.TapePools:
                                        lastObject = null;
                                        indexInBackward++;
                                        break;
                                    default:
                                        // Selections values not listed throw, and the catch below
                                        // turns this into a failed drag.
                                        throw new ArgumentOutOfRangeException();
                                }
                            }
                            else if (lastObject is Agent)
                            {
                                // The agent's name enters the path only when the view was opened
                                // under the Agents root; otherwise this level adds no segment.
                                var lastSelection = GetLastSelection(((TabPageControlBackWardNavigationInfo)tabpage.Tag), indexInBackward);
                                if (lastSelection.HasValue
                                    && lastSelection.Value == Selections.Agents)
                                    toinfo = @"/" + ((Agent)lastObject).AgentName + toinfo;
                                lastObject = ((TabPageControlBackWardNavigationInfo)tabpage.Tag).GetBackwardObject(indexInBackward);
                                indexInBackward++;
                            }
                            else if (lastObject is AgentResource)
                            {
                                // Drops the last file-system segment and adds a trailing slash.
                                // "/a/b" becomes "a/", and a single segment "/b" becomes "/".
                                var crossParts = cross.Trim('/').Split('/');
                                cross = string.Join("/", crossParts.Take(crossParts.Length - 1)) + "/";
                                
                                var lastSelection = GetLastSelection(((TabPageControlBackWardNavigationInfo)tabpage.Tag), indexInBackward);
                                if (lastSelection.HasValue
                                    && lastSelection.Value == Selections.AgentPools)
                                {
                                    switch ((ResourceType)Enum.ToObject(typeof(ResourceType), ((AgentResource)lastObject).ResourceType))
                                    {
                                        case ResourceType.Local:
                                            break;
                                        case ResourceType.Ftp:
                                            toinfo = "ftp://" + ((AgentResource)lastObject).AgentResourceName + toinfo;
                                            break;
                                        case ResourceType.SmbSharing:
                                            toinfo = "sharing://" + ((AgentResource)lastObject).AgentResourceName + toinfo;
                                            break;
                                        default:
                                            throw new ArgumentOutOfRangeException();
                                    }
                                }
                                else
                                    toinfo = "/" + ((AgentResource) lastObject).AgentResourceName + toinfo;
                                lastObject = ((TabPageControlBackWardNavigationInfo)tabpage.Tag).GetBackwardObject(indexInBackward);
                                indexInBackward++;
                            }
                            else if (lastObject is AgentPool)
                            {
                                // Each AgentPool met overwrites target, so the one closest to the
                                // root wins; target stays null if none is passed.
                                target = ((AgentPool)lastObject).AgentPoolId;
                                lastObject = ((TabPageControlBackWardNavigationInfo)tabpage.Tag).GetBackwardObject(indexInBackward);
                                indexInBackward++;
                            }
                            else if (lastObject is Tape)
                            {
                                var lastSelection = GetLastSelection(((TabPageControlBackWardNavigationInfo) tabpage.Tag), indexInBackward);
                                if (lastSelection != null && (lastSelection == Selections.Tapes || lastSelection == Selections.Agents))
                                {
                                    var split = toinfo.Trim('/').Split('/');
                                    toinfo = "/" + ((Tape) lastObject).TapeName + toinfo;
                                }
                                else
                                {
                                    var split = toinfo.Trim('/').Split('/');
                                    toinfo = "Tape://" + ((Tape) lastObject).TapeName + toinfo;
                                }
                                
                                lastObject = ((TabPageControlBackWardNavigationInfo)tabpage.Tag).GetBackwardObject(indexInBackward);
                                indexInBackward++;
                            }
                            else if (lastObject is TapePool)
                            {
                                // Tape pools, running job requests and file-system jobs add
                                // nothing to the path; the walk only steps back one history slot.
                                lastObject = ((TabPageControlBackWardNavigationInfo)tabpage.Tag).GetBackwardObject(indexInBackward);
                                indexInBackward++;
                            }
                            else if (lastObject is RunningJobRequest)
                            {
                                lastObject = ((TabPageControlBackWardNavigationInfo)tabpage.Tag).GetBackwardObject(indexInBackward);
                                indexInBackward++;
                            }
                            else if (lastObject is FileSystemJob)
                            {
                                lastObject = ((TabPageControlBackWardNavigationInfo)tabpage.Tag).GetBackwardObject(indexInBackward);
                                indexInBackward++;
                            }
                            else
                                break;
                        }


                        // The walk ended on a node type with no branch above, so the path is
                        // incomplete and the drag is rejected.
                        if (!reachedRoot)
                            throw new NotSupportedException();

                        jobInfos.Add(new JobInfo
                        {
                            InnerHierarchy = cross,
                            JobTargetedAgentPoolId = target,
                            From = toinfo + ((sourceInfo as FileSystemEntry).IsDirectoryOrFile ? "/" : ""),
                            FileSystemEntry = (sourceInfo as FileSystemEntry)
                        });
                    }
                    else if (sourceInfo is Agent)
                    {
                        ((ListContainer)sender).DoDragDrop(new DragDropHolder { Data = sourceInfo, Dragged = (ListContainer)sender, QueryManager = queryManager }, DragDropEffects.All);
                        // An Agent is dragged as the bare object; remaining selected items are not
                        // processed.
                        break;
                    }
                    else if (sourceInfo is Tape)
                    {
                        ((ListContainer)sender).DoDragDrop(new DragDropHolder { Data = sourceInfo, Dragged = (ListContainer)sender, QueryManager = queryManager }, DragDropEffects.All);
                        break;
                    }
                    else
                        break;
                }

                // No drag starts when no entry was resolved, for example when the first selected
                // item is neither an entry, an Agent nor a Tape.
                if (jobInfos.Count > 0)
                {
                    ((ListContainer)sender).DoDragDrop(new DragDropHolder { Data = jobInfos, Dragged = (ListContainer)sender , QueryManager = queryManager}, DragDropEffects.All);
                }
            }
            catch (Exception exx)
            {
                // Failures from the walk, such as NotSupportedException,
                // ArgumentOutOfRangeException or a failed Single query, all end here and nothing
                // is dragged.
                ExceptionSpecialHandler(exx, "error in dragging");
            }

        }

        /// <summary>
        /// Opens the item under the cursor one level deeper in the same tab, recording it in the
        /// tab's history.
        /// </summary>
        private void bindableListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var clickedOne = ((ListContainer)sender).GetItemAt(e.X, e.Y);
            if (clickedOne == null)
                return;

            var tabpage = (TabPage)((ListContainer)sender).Parent;
            try
            {
                string summary;
                // GoDown returns null when the item cannot be opened; the tab is then left
                // unchanged.
                ListContainer listContainer = GoDown(clickedOne, tabpage, out summary);
                if (listContainer != null)
                {
                    // Clearing first means the Add below leaves exactly one control, which
                    // tabPage_ControlAdded needs to sync the buttons. Forward stores the clicked
                    // item and summary in between.
                    tabpage.Controls.Clear();
                    (tabpage.Tag as TabPageControlBackWardNavigationInfo).Forward(clickedOne, summary, listContainer);
                    tabpage.Controls.Add(listContainer);
                    listContainer.Focus();
                }
            }
            catch (Exception exx)
            {
                ExceptionSpecialHandler(exx, "Error in going down");
            }
        }

        /// <summary>
        /// Returns an existing tab showing the same single root with the same filter, unless newTab
        /// is set. Otherwise it builds a new tab, opens the root, and replays any deeper path
        /// levels by GoDown. At the ten-tab limit the returned page is never added to the control.
        /// </summary>
        private TabPage BeforeComboSelection(TabControl tabControl, TabPageControlBackWardNavigationInfo tabPageControlBackWardNavigationInfo, bool goToPage, bool newTab = false)
        {
            //// check for sameTab
            TabPageControlBackWardNavigationInfo sameTab = tabControl.TabPages.OfType<TabPage>().Select(o => o.Tag).OfType<TabPageControlBackWardNavigationInfo>()
                .FirstOrDefault(o =>
                    tabPageControlBackWardNavigationInfo.FilterString == o.FilterString &&
                    o.Path != null && o.Path.Count == 1 &&
                    tabPageControlBackWardNavigationInfo.Path.Count == 1 &&
                    (int)o.Path.Single().Obj == (int)tabPageControlBackWardNavigationInfo.Path.Single().Obj
                    );

            // The match needs single-level paths on both sides, equal filter strings and the same
            // root value compared as int.
            if (sameTab != null && !newTab)
            {
                if (goToPage)
                {
                    tabControl.SelectedIndex = tabControl.TabPages.IndexOf(sameTab.TabPage);
                }

                return sameTab.TabPage;
            }


            // ControlAdded is hooked before any list is inserted, so the first list already
            // updates the toolbar.
            var tabPage = new TabPage("New Tab");
            tabPage.ControlAdded += tabPage_ControlAdded;
            tabPage.BackColor = Color.White;
            tabPage.BackgroundImageLayout = ImageLayout.Center;

            // With ten or more tabs a message is shown and the new page is returned without being
            // added or given a Tag.
            if (tabControl.TabCount >= 10)
            {
                MessageBox.Show("only 10 tabs can be added");
            }
            else
            {
                tabControl.TabPages.Add(tabPage);
                // A one-level path whose object is an int or a Selections value is a root view and
                // is opened directly.
                if (tabPageControlBackWardNavigationInfo.GetList().Count == 1 && (tabPageControlBackWardNavigationInfo.GetList().First().Obj is int || tabPageControlBackWardNavigationInfo.GetList().First().Obj is Selections))
                {
                    tabPage.BackgroundImage = null;
                    if (tabPage.Tag != null)
                    {
                        ((TabPageControlBackWardNavigationInfo)tabPage.Tag).Dispose();
                        foreach (var control in tabPage.Controls.OfType<Control>())
                            control.Dispose();
                        tabPage.Controls.Clear();
                    }

                    tabPage.AllowDrop = true;
                    // Each new tab owns its own navigation info with a stateless query manager. A
                    // sound provider is created only when the EnableSound setting is on.
                    tabPage.Tag = new TabPageControlBackWardNavigationInfo(tabPage, StateLessQueryManager.Create(_objectContextProvider), Setting.Setting.Settings.EnableSound ? new SoundProvider() : null);
                    ((TabPageControlBackWardNavigationInfo)tabPage.Tag).DisplayName = tabPageControlBackWardNavigationInfo.DisplayName;

                    ListContainer dl = ComboBoxesSelectedChanged(tabPageControlBackWardNavigationInfo, tabPage, goToPage);
                    if (dl != null)
                    {
                        tabPage.Controls.Clear();
                        ((TabPageControlBackWardNavigationInfo)tabPage.Tag).Forward((Selections)tabPageControlBackWardNavigationInfo.GetList().Single().Obj, tabPageControlBackWardNavigationInfo.DisplayName, dl);
                        tabPage.Controls.Add(dl);
                        dl.Focus();
                    }
                }
                else
                {
                    // there is only one root
                    var newTabPageControlBackWardNavigationInfo = (TabPageControlBackWardNavigationInfo)tabPageControlBackWardNavigationInfo.Clone();

                    // The clone is cut down to its root entry so ComboBoxesSelectedChanged opens
                    // the root. The original's deeper entries are replayed afterwards.
                    var list = newTabPageControlBackWardNavigationInfo.GetList();
                    list.RemoveRange(1, list.Count - 1);

                    tabPage.BackgroundImage = null;
                    if (tabPage.Tag != null)
                    {
                        ((TabPageControlBackWardNavigationInfo)tabPage.Tag).Dispose();
                        foreach (var control in tabPage.Controls.OfType<Control>())
                            control.Dispose();
                        tabPage.Controls.Clear();
                    }

                    tabPage.AllowDrop = true;
                    tabPage.Tag = new TabPageControlBackWardNavigationInfo(tabPage, StateLessQueryManager.Create(_objectContextProvider), Setting.Setting.Settings.EnableSound ? new SoundProvider() : null);
                    ((TabPageControlBackWardNavigationInfo)tabPage.Tag).DisplayName = list.First().Display;
                    var listContainer = ComboBoxesSelectedChanged(newTabPageControlBackWardNavigationInfo, tabPage, true);
                    if (listContainer != null)
                    {
                        tabPage.Controls.Clear();
                        ((TabPageControlBackWardNavigationInfo)tabPage.Tag).Forward((Selections)newTabPageControlBackWardNavigationInfo.GetList().Single().Obj, newTabPageControlBackWardNavigationInfo.DisplayName, listContainer);
                        tabPage.Controls.Add(listContainer);
                        string exceptionSummery;
                        var x = tabPageControlBackWardNavigationInfo.GetList();
                        // Replays the saved levels from index 1. For a path [Agents, Agent1, R],
                        // Agent1 is opened from the root view, then R from Agent1's view. A level
                        // whose GoDown returns null is skipped, and later levels are tried from
                        // the current view.
                        for (int i = 1; i < x.Count; i++)
                        {
                            var nextOne = GoDown(x[i].Obj, tabPage, out exceptionSummery);
                            if (nextOne != null)
                            {
                                tabPage.Controls.Clear();
                                (tabPage.Tag as TabPageControlBackWardNavigationInfo).Forward(x[i].Obj, exceptionSummery, nextOne);
                                tabPage.Controls.Add(nextOne);
                                nextOne.Focus();
                            }
                        }
                    }

                }


                if (goToPage)
                {
                    tabControl.SelectedTab = tabPage;
                }

                // The Selected handler is called directly for the new page, whether or not it was
                // made the selected tab.
                tabControl1_Selected(tabControl, new TabControlEventArgs(tabPage, tabPage.TabIndex, TabControlAction.Selected));
                
                // A saved filter is filled into the new page's filter form so the restored view
                // shows the same filtered list.
                if (!string.IsNullOrEmpty(tabPageControlBackWardNavigationInfo.FilterString))
                {
                    Filter(tabPage, false).FillForm(tabPageControlBackWardNavigationInfo.FilterString);
                }
            }

            return tabPage;
        }

        /// <summary>
        /// Syncs the header and toolbar with the list just placed in a tab page.
        /// </summary>
        private void tabPage_ControlAdded(object sender, ControlEventArgs e)
        {
            try
            {
                var senderTabPage = (TabPage) sender;
                var senderParenTabControl = senderTabPage.Parent;
                // Acts only when the page holds exactly one control. Single throws if that control
                // is not a ListContainer, and the empty catch ignores that and any other failure
                // here.
                if (senderTabPage.Controls.Count == 1)
                {
                    var single = senderTabPage.Controls.OfType<ListContainer>().Single();
                  
                    var headerControl = ((single).HeaderControl);
                    if (headerControl != null)
                    {
                        headerControl.SetFilterAvailability(single.SupportFiltering);
                        headerControl.SetUpAvailability(single.SupportUpGoing);
                    }

                    // Lists in tabControl1 drive the "1" buttons; a page in any other tab control
                    // drives the "2" set.
                    if (senderParenTabControl == tabControl1)
                    {
                        addButton1.Enabled = single.SupportAdding;
                        delButton1.Enabled = single.SupportDeleting;
                        editButton1.Enabled = single.SupportEditing;

                        searchButton1.Enabled = single.SupportSearching;

                        if (single.IsInSearch)
                        {
                            // Translucent blue (alpha 50 of 255) marks a list that is in search
                            // mode; otherwise the default colour is restored.
                            searchButton1.BackColor = Color.FromArgb(50, 51, 153, 255);
                        }
                        else
                        {
                            searchButton1.ResetBackColor();
                        }

                    }
                    else
                    {
                        addButton2.Enabled = single.SupportAdding;
                        delButton2.Enabled = single.SupportDeleting;
                        editButton2.Enabled = single.SupportEditing;

                        searchButton2.Enabled = single.SupportSearching;

                        if (single.IsInSearch)
                        {
                            searchButton2.BackColor = Color.FromArgb(50, 51, 153, 255);
                        }
                        else
                        {
                            searchButton2.ResetBackColor();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the tab chosen in the first selection combo box, doing nothing while no item is
        /// selected.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (selectionComboBox1.SelectedIndex != -1)
            {
                var tabPageControlBackWardNavigationInfo =
                    (TabPageControlBackWardNavigationInfo)
                        selectionComboBox1.Items[selectionComboBox1.SelectedIndex];
                // newTab is left false, so a matching existing tab is reused and brought to the
                // front instead of a new one being created.
                BeforeComboSelection(tabControl1, tabPageControlBackWardNavigationInfo, true);
            }
        }
    }
}
