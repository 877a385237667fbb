/*
 * Nested helper types for the HsmCommander form: a row shape for job reports, a holder for drag
 * and drop, a job description, and two IFilterPreprationAware implementations that act once the
 * search form has prepared a filter. FilterFilterPreprationAware applies that filter to the data
 * source of a list that is already shown, on an asynchronous delegate, and updates the header's
 * filter icon. SearchFilterPreprationAware builds a FileSystemEntry query scoped by the object the
 * tab was opened on, combines it with the filter, and replaces the selected tab's contents with a
 * read-only result list. An empty filter instead rebuilds the tab's normal view. Both rely on
 * state owned by the form: its tab controls, search buttons, object context provider and context
 * menu.
 */
#region "Includes"

using System;
using System.Windows.Forms;

using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Drawing;
using Microsoft.Win32;
using QueryManagerCacheAndNotification;

using System.Security;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Reflection;
#endregion

namespace HSMControlApplication
{
    public partial class HsmCommander : DevExpress.XtraEditors.XtraForm, BrinoDor.DataServiceNotificatorInterface
    {
        #region "Data Members"

        #region "Multiple Selection Handling"

        /// <summary>
        /// Row shape for a job report; ScheduledIn always holds a value, while ScheduledOut,
        /// StartTime and EndTime are nullable and may be absent.
        /// </summary>
        private class Report
        {
            public long JobId { get; set; }
            public long Id { get; set; }
            public long FileSystemJobId { get; set; }
            public string FileSystemJobName { get; set; }
            public string ImageKey { get; set; }
            public int ColorId { get; set; }
            public string Message { get; set; }
            public DateTime ScheduledIn { get; set; }
            public DateTime? ScheduledOut { get; set; }
            public DateTime? StartTime { get; set; }
            public DateTime? EndTime { get; set; }
            public int Progress { get; set; }
        }
        #endregion
        #region "Drag Drop"

        /// <summary>
        /// Carries the query manager, the dragged object and its data together; Dragged and Data
        /// are untyped, so whoever reads them must cast to the expected type.
        /// </summary>
        private class DragDropHolder
        {
            public QueryManager QueryManager { get; set; }
            public object Dragged { get; set; }
            public object Data { get; set; }
        }

        #endregion
        #region "Search"
        /// <summary>
        /// Filters a list view that is already displayed, in place, instead of replacing it with a
        /// new query.
        /// </summary>
        private class FilterFilterPreprationAware : IFilterPreprationAware
        {
            HsmCommander _hsmCommander;
            SearchForm _searchForm;
            ListContainer _bindableListView;

            /// <summary>
            /// Keeps the owning form for error reporting, the search form that produces the filter
            /// and the list whose data source receives it.
            /// </summary>
            public FilterFilterPreprationAware(HsmCommander hsmCommander, SearchForm searchForm, ListContainer bindableListView)
            {
                _hsmCommander = hsmCommander;
                _searchForm = searchForm;
                _bindableListView = bindableListView;
            }

            /// <summary>
            /// Loads the filter text into the search form before calling OnFIlterPrePaired on it,
            /// so that call sees the loaded filter.
            /// </summary>
            public void FillForm(string s)
            {
                _searchForm.LoadFilter(s);
                _searchForm.OnFIlterPrePaired();
            }

            public void FilterPrepaired()
            {
                Action act = () =>
                {
                    try
                    {
                        // GetFilter is generic and is called through reflection because the
                        // element type is only known at run time, from the data source's single
                        // generic argument. For an EnhancedObservable<FileSystemEntry> this calls
                        // GetFilter<FileSystemEntry>. Single throws if the data source does not
                        // have exactly one type argument. A null result means no filter, and it is
                        // still passed to ApplyFilter.
                        var filter = _searchForm.GetType().GetMethod("GetFilter").MakeGenericMethod(_bindableListView.DataSource.GetType().GetGenericArguments().Single()).Invoke(_searchForm, null) as Expression;
                        ((GALROVEL.Utility.Collections.IFilterable)(_bindableListView.DataSource)).ApplyFilter((LambdaExpression)filter);
                        // The header icon mirrors the outcome: the empty image when no filter is
                        // set, and the filter image otherwise.
                        var headerControl = _bindableListView.HeaderControl;
                        if (filter == null)
                            headerControl.SetFilterButtonImageList(HeaderControl.Filtering.empty);
                        else
                            headerControl.SetFilterButtonImageList(HeaderControl.Filtering.filter);

                    }
                    catch (Exception ee)
                    {
                        // Any failure in reflection, casting or filtering is reported through the
                        // form's handler instead of escaping the delegate.
                        _hsmCommander.ExceptionSpecialHandler(ee, "filtering failed");
                    }
                };
                // Runs the delegate asynchronously; the callback calls EndInvoke to complete the
                // asynchronous call. Exceptions are already caught inside, so EndInvoke has
                // nothing to rethrow.
                act.BeginInvoke(x => act.EndInvoke(x), null);
            }


        }

        /// <summary>
        /// Turns a prepared filter into a search over file system entries, limited to the scope
        /// object held in _backwardObject1 for the given tab control.
        /// </summary>
        private class SearchFilterPreprationAware : IFilterPreprationAware
        {
            HsmCommander _hsmCommander;
            TabControl _tabControl;
            SearchForm _searchForm;
            object _backwardObject1;

            /// <summary>
            /// The tab control identifies which of the form's two panes and search buttons to
            /// update, and the scope object decides which entries the search covers.
            /// </summary>
            public SearchFilterPreprationAware(HsmCommander hsmCommander, TabControl tabControl, SearchForm searchForm, object backwardObject1)
            {
                _hsmCommander = hsmCommander;
                _tabControl = tabControl;
                _searchForm = searchForm;
                _backwardObject1 = backwardObject1;
            }

            public void FilterPrepaired()
            {
                try
                {
                    // Unlike the filter variant, the element type is fixed to FileSystemEntry,
                    // since search results are always entries.
                    var filter = _searchForm.GetType().GetMethod("GetFilter").MakeGenericMethod(typeof(FileSystemEntry)).Invoke(_searchForm, null) as Expression;
                    // A null filter means the search was cleared: the pane's search button loses
                    // its highlight and the tab goes back to its normal view.
                    if (filter == null)
                    {
                        if (_hsmCommander.tabControl1 == _tabControl)
                        {
                            _hsmCommander.searchButton1.ResetBackColor();
                        }
                        if (_hsmCommander.tabControl2 == _tabControl)
                        {
                            _hsmCommander.searchButton2.ResetBackColor();
                        }
                        // GoUp leaves the search view, then GoDown re-enters the scope object and
                        // returns the list control and its path. If GoDown returns null, the tab
                        // stays as GoUp left it.
                        _hsmCommander.GoUp(_tabControl.SelectedTab);
                        string path;
                        var lv1 = _hsmCommander.GoDown(_backwardObject1, _tabControl.SelectedTab, out path);
                        if (lv1 != null)
                        {
                            // The old controls are cleared before Forward records the navigation
                            // step, and only then is the new list added and focused.
                            _tabControl.SelectedTab.Controls.Clear();
                            (_tabControl.SelectedTab.Tag as TabPageControlBackWardNavigationInfo).Forward(_backwardObject1, path, lv1);
                            _tabControl.SelectedTab.Controls.Add(lv1);
                            lv1.Focus();
                        }
                        return;
                    }
                    // A non-empty filter tints the matching pane's search button a translucent
                    // blue (alpha 50) to show that a search is active.
                    if (_hsmCommander.tabControl1 == _tabControl)
                    {
                        _hsmCommander.searchButton1.BackColor = Color.FromArgb(50, 51, 153, 255);
                    }
                    if (_hsmCommander.tabControl2 == _tabControl)
                    {
                        _hsmCommander.searchButton2.BackColor = Color.FromArgb(50, 51, 153, 255);
                    }
                    GALROVEL.Utility.Collections.EnhancedObservable<FileSystemEntry> bindingList = null;
                    // Columns for the result list. File name is the first ordering key (Position
                    // 0). The visible size column uses DisplayableSize and cannot be filtered or
                    // ordered, while a hidden column binds the raw Size. Two hidden columns bind
                    // metadata names and values through the include paths loaded below.
                    var displayInfos = new[]
                {
                    new GALROVEL.Utility.Collections.DisplayInfo(10)
                    {
                        DataMember = "FileSystemEntryName",
                        DisplayColumnText = "File Name",
                        Type = typeof (string),
                        OrderByInfos = new GALROVEL.Utility.Collections.DisplayInfo.OrderByInfo
                        {
                            AscOrDesc = true,
                            Position = 0
                        }

                    },
                    new GALROVEL.Utility.Collections.DisplayInfo(8)
                    {
                        DisplayColumnText = "Size",
                        DataMember = "DisplayableSize",
                        Type = typeof (long?),
                        Filterable = false,
                        Orderable = false,
                    },
                    new GALROVEL.Utility.Collections.DisplayInfo(8)
                    {
                        DisplayColumnText = "Size",
                        DataMember = "Size",
                        Visible = false,
                        Type = typeof (long?),
                    },
                    new GALROVEL.Utility.Collections.DisplayInfo(10)
                    {
                        DisplayColumnText = "Metadata",
                        Visible = false,
                        DataMember =
                            "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData.MetaDataName",
                        Type = typeof (string),
                    },
                    new GALROVEL.Utility.Collections.DisplayInfo(10)
                    {
                        DisplayColumnText = "Value",
                        Visible = false,
                        DataMember =
                            "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue.MetaDataStringValue",
                        Type = typeof (string),
                    }
                };

                    if (_backwardObject1 is FileSystemEntry)
                    {
                        // Linage holds the ids of ancestor entries as text ("/6/12/"), so Contains
                        // on the id between slashes selects every entry below this folder, and 12
                        // does not match 112.
                        var id = "/" + (_backwardObject1 as FileSystemEntry).FileSystemEntryId + "/";
                        // Each branch loads the same includes, uses FileSystemEntryId as the key
                        // property, and then applies the user's filter after the scope condition.
                        bindingList =
                            new GALROVEL.Utility.Collections.EnhancedObservable<FileSystemEntry>(
                                StateLessQueryManager.Create(_hsmCommander._objectContextProvider).GetIQueryable<FileSystemEntry>("Tape", "FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue").Where(o => o.Linage.Contains(id)).Where(
                                    filter as Expression<Func<FileSystemEntry, bool>>), new PropertyInfo[] { typeof(FileSystemEntry).GetProperty("FileSystemEntryId") }, displayInfos, true);

                    }
                    else if (_backwardObject1 is TapePool)
                    {
                        // Scope is a tape pool: only entries whose tape is linked to that pool's
                        // TapePoolId.
                        bindingList =
                            new GALROVEL.Utility.Collections.EnhancedObservable<FileSystemEntry>(
                                StateLessQueryManager.Create(_hsmCommander._objectContextProvider).GetIQueryable<FileSystemEntry>("Tape", "FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue").Where(o => o.Tape.Tape_TapePool.Any(pool => pool.TapePoolId == (_backwardObject1 as TapePool).TapePoolId)).Where(
                                    filter as Expression<Func<FileSystemEntry, bool>>), new PropertyInfo[] { typeof(FileSystemEntry).GetProperty("FileSystemEntryId") }, displayInfos, true);
                    }
                    else if (_backwardObject1 is Selections && (Selections)_backwardObject1 == Selections.Tapes)
                    {
                        // Scope is the tapes root: no scope condition, so only the user's filter
                        // limits the results.
                        bindingList =
                            new GALROVEL.Utility.Collections.EnhancedObservable<FileSystemEntry>(
                                StateLessQueryManager.Create(_hsmCommander._objectContextProvider).GetIQueryable<FileSystemEntry>("Tape", "FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue").Where(
                                    filter as Expression<Func<FileSystemEntry, bool>>), new PropertyInfo[] { typeof(FileSystemEntry).GetProperty("FileSystemEntryId") }, displayInfos, true);
                    }
                    else if (_backwardObject1 is Tape)
                    {
                        // Scope is a single tape: only entries whose TapeId matches it.
                        bindingList =
                            new GALROVEL.Utility.Collections.EnhancedObservable<FileSystemEntry>(
                                StateLessQueryManager.Create(_hsmCommander._objectContextProvider).GetIQueryable<FileSystemEntry>("Tape", "FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue").Where(o => o.TapeId == (_backwardObject1 as Tape).TapeId).Where(
                                    filter as Expression<Func<FileSystemEntry, bool>>), new PropertyInfo[] { typeof(FileSystemEntry).GetProperty("FileSystemEntryId") }, displayInfos, true);
                    }
                    else if (_backwardObject1 is AgentResource)
                    {
                        // Scope is an agent resource. Its SupportingFormats metadata values are
                        // parsed as integers and materialised into an array; entries then match
                        // when their tape's format is in that array. First throws if the resource
                        // is not found, and int.Parse throws on a non-numeric value.
                        var supportedFormats =
                                            StateLessQueryManager.Create(_hsmCommander._objectContextProvider).GetIQueryable<AgentResource>("AgentResourceMetaData").First(resource => resource.AgentResourceId == (_backwardObject1 as AgentResource).AgentResourceId).AgentResourceMetaData.Where(data => data.MetadataName == "SupportingFormats").Select(data => int.Parse(data.MetadataValue)).ToArray();

                        bindingList =
                            new GALROVEL.Utility.Collections.EnhancedObservable<FileSystemEntry>(
                                StateLessQueryManager.Create(_hsmCommander._objectContextProvider).GetIQueryable<FileSystemEntry>("Tape", "FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue").Where(
                                    o => supportedFormats.Any(i => i == o.Tape.TapeFormat)).Where(
                                    filter as Expression<Func<FileSystemEntry, bool>>), new PropertyInfo[] { typeof(FileSystemEntry).GetProperty("FileSystemEntryId") }, displayInfos, true);
                    }
                    else
                    {
                        // Any other scope type is rejected. The exception is caught below and
                        // reported as a failed search.
                        throw new NotSupportedException();
                    }
                    _tabControl.SelectedTab.Controls.Clear();
                    // The new list is named after the tab plus "ListView" and takes its path and
                    // navigation info from the tab's Tag.
                    var lv = _hsmCommander.createBindableListView(bindingList, (_tabControl.SelectedTab.Tag as TabPageControlBackWardNavigationInfo).GetPath(), _tabControl.SelectedTab.Name + "ListView", _tabControl.SelectedTab.Tag as TabPageControlBackWardNavigationInfo);
                    // Search results are read-only: no adding, deleting, editing, filtering or
                    // dropping. Expanding, searching and going up stay on, and the goTo menu is
                    // attached.
                    lv.SupportAdding = false;
                    lv.SupportDeleting = false;
                    lv.SupportEditing = false;

                    lv.SupportExpand = true;
                    lv.SupportFiltering = false;
                    lv.SupportSearching = true;
                    lv.SupportUpGoing = true;
                    lv.IsInSearch = true;
                    lv.AllowDrop = false;
                    lv.ContextMenuStrip = _hsmCommander.goTo;
                    lv.Cursor = Cursors.Hand;

                    _tabControl.SelectedTab.Controls.Add(lv);

                }
                catch (Exception ee)
                {
                    // Errors here go to the static ExceptionHelper, not to the form's handler used
                    // by the filter variant.
                    ExceptionHelper.ExceptionSpecialHandler(ee, "Search Failed");
                }
            }
        }

        #endregion

        #region "Jobs"

        /// <summary>
        /// Describes a job to create: the source entry, optional target agent pool and tape pool
        /// ids, and From/To text.
        /// </summary>
        private class JobInfo
        {
            private string _innerHierarchy;
            public long? JobTargetedAgentPoolId { get; set; }
            public FileSystemEntry FileSystemEntry { get; set; }
            public long? JobTargetedTapePoolId { get; set; }

            /// <summary>
            /// Plain pass-through to the backing field, with no validation or conversion.
            /// </summary>
            public string InnerHierarchy
            {
                get
                {
                    return _innerHierarchy;
                }
                set { _innerHierarchy = value; }
            }

            public string From { get; set; }
            public string To { get; set; }
        }

        #endregion

        #endregion
    }
}
