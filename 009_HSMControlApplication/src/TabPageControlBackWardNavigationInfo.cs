/*
 * Keeps one tab's navigation history as a list of NavigationUnitInfo entries, where the last entry
 * is the current view. Forward appends an entry and Backward removes entries, disposing the list
 * container that is left. GetFilterForm and GetSearchForm lazily create the last entry's forms and
 * pick a search control from the type of that entry's object. Controls for file system entries get
 * their Source from metadata read through the query manager. Any call that reads Path.Last() needs
 * a non-empty path, because Last throws InvalidOperationException on an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using HSMControlApplication.SimpleSearchControls;
using Selections = HSMControlApplication.HsmCommander.Selections;
using QueryManagerCacheAndNotification;

using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace HSMControlApplication
{
    [Serializable]
    public class TabPageControlBackWardNavigationInfo: ICloneable, IDisposable, IFilterPreprationAware
    {
        /// <summary>
        /// Set by FilterPrepaired from the last entry's filter form, and carried over by Clone.
        /// </summary>
        [XmlElement]
        public string FilterString { get; set; }

        [NonSerialized] [XmlIgnore] private TabPage _tabPage;
        /// <summary>
        /// The initializer runs for both constructors, so a new instance starts with an empty list.
        /// XML serialization reads and writes this list through the Path property.
        /// </summary>
        [NonSerialized] private List<NavigationUnitInfo> _path = new List<NavigationUnitInfo>();
        /// <summary>
        /// Set only by the three-argument constructor. It is needed whenever a form getter fills a
        /// metadata-driven Source.
        /// </summary>
        private readonly StateLessQueryManager _queryManager;
        private readonly ISoundProvider _soundProvider;
        [NonSerialized] private string _displayName;

        /// <summary>
        /// Leaves the tab page and query manager unset, so SetTabPage must be called before
        /// Forward, which writes the tab caption.
        /// </summary>
        public TabPageControlBackWardNavigationInfo()
        {
        }

        public TabPageControlBackWardNavigationInfo(TabPage tabPage, StateLessQueryManager queryManager, ISoundProvider soundProvider = null)
        {
            this._tabPage = tabPage;
            _queryManager = queryManager;
            _soundProvider = soundProvider;
        }

        /// <summary>
        /// The form is registered for filter callbacks only when it is created, so each form is
        /// registered once. Metadata controls get a fresh Source on every call, while a tape
        /// control is created once and then kept.
        /// </summary>
        public SearchForm GetFilterForm()
        {
            if (Path.Last().FilterForm == null)
            {
                Path.Last().FilterForm = new SearchForm();
                Path.Last().FilterForm.AddFilterPreprationAware(this);
            }

            if ((Path.Last().Obj is FileSystemEntry) || 
                (Path.Last().Obj is Tape))
            {
                if (Path.Last().FilterForm.SearchControl == null ||
                    !(Path.Last().FilterForm.SearchControl is FileSystemEntrySimpleSearchControl))
                {
                    var searchControl = new FileSystemEntrySimpleSearchControl();
                    // Timestamp metadata is skipped. Group "Audio" with name "Length" gives
                    // "Audio_Length", and a null group with name "Owner" gives "Default_Owner".
                    // Together they join as "Audio_Length;Default_Owner".
                    searchControl.Source = string.Join(";", _queryManager.GetIQueryable<FileSystemEntryMetaData>().Where(o => o.MetaDataType != (int)FileSystemEntryMetaDataType.Timestamp).Select(o => (o.MetadataGroup != null ? o.MetadataGroup + "_" : "Default_") + o.MetaDataName));
                    Path.Last().FilterForm.SearchControl = searchControl;
                }
                else
                {
                    ((FileSystemEntrySimpleSearchControl)Path.Last().FilterForm.SearchControl).Source = string.Join(";", _queryManager.GetIQueryable<FileSystemEntryMetaData>().Where(o => o.MetaDataType != (int)FileSystemEntryMetaDataType.Timestamp).Select(o => (o.MetadataGroup != null ? o.MetadataGroup + "_" : "Default_") + o.MetaDataName));
                }
            }
            else if ((Path.Last().Obj is AgentResource && ((AgentResource) Path.Last().Obj).ResourceType == (int)ResourceType.TAPEDEVICE) ||
                     (Path.Last().Obj is Selections && (Selections) Path.Last().Obj == Selections.Tapes))
            {
                if (Path.Last().FilterForm.SearchControl == null ||
                    !(Path.Last().FilterForm.SearchControl is TapeSimpleSearchControl))
                {
                    var searchControl = new TapeSimpleSearchControl();
                    searchControl.TabIndex = 0;
                    Path.Last().FilterForm.SearchControl = searchControl;
                }
            }
            else
            {
                // Any other kind of object gets no search control, and an existing control is
                // dropped.
                Path.Last().FilterForm.SearchControl = null;
            }

            return Path.Last().FilterForm;
        }

        /// <summary>
        /// Puts file system entries, tapes, tape pools, tape devices and the Tapes selection under
        /// the same metadata control. Unlike the filter form, this form is not registered for
        /// filter callbacks.
        /// </summary>
        public SearchForm GetSearchForm()
        {
            if (Path.Last().SearchForm == null)
            {
                Path.Last().SearchForm = new SearchForm();
            }
            if ((Path.Last().Obj is FileSystemEntry) ||
                (Path.Last().Obj is TapePool) ||
                 (Path.Last().Obj is Selections && (Selections)Path.Last().Obj == Selections.Tapes) ||
                (Path.Last().Obj is Tape) || (Path.Last().Obj is AgentResource && ((AgentResource)Path.Last().Obj).ResourceType == (int)ResourceType.TAPEDEVICE))
            {
                if (Path.Last().SearchForm.SearchControl == null ||
                    !(Path.Last().SearchForm.SearchControl is FileSystemEntrySimpleSearchControl))
                {
                    var searchControl = new FileSystemEntrySimpleSearchControl();
                    searchControl.Source = string.Join(";", _queryManager.GetIQueryable<FileSystemEntryMetaData>().
                           Where(o => o.MetaDataType != (int)FileSystemEntryMetaDataType.Timestamp).Select(o => (o.MetadataGroup != null ? o.MetadataGroup + "_" : "Default_") + o.MetaDataName));
                    Path.Last().SearchForm.SearchControl = searchControl;
                }
                else
                {
                    ((FileSystemEntrySimpleSearchControl)Path.Last().SearchForm.SearchControl).Source = string.Join(";",
                        _queryManager.GetIQueryable<FileSystemEntryMetaData>().
                            Where(o => o.MetaDataType != (int) FileSystemEntryMetaDataType.Timestamp).
                            Select(
                                o =>
                                    (o.MetadataGroup != null ? o.MetadataGroup + "_" : "Default_") + o.MetaDataName));
                }
            }
            else
            {
                Path.Last().SearchForm.SearchControl = null;
            }
            return Path.Last().SearchForm;
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers that change it change the history.
        /// </summary>
        public List<NavigationUnitInfo> GetList()
        {
            return Path;
        }

        public void Forward(object obj, string pathFragment, ListContainer listContainer, SearchForm filter = null,
            SearchForm search = null)
        {
            // Null forms are allowed here, because the form getters create them on demand.
            Path.Add(new NavigationUnitInfo
            {
                Display = pathFragment,
                Obj = obj,
                ListContainer = listContainer,
                FilterForm = filter,
                SearchForm = search
            });
            // The caption always shows the first entry's fragment, not the newest one.
            _tabPage.Text = _path.First().Display;
        }

        /// <summary>
        /// With path [A,B,C], disposes C's container, removes C, then removes B and returns it. The
        /// caller is left to push B again with Forward. With only [A] it returns null and changes
        /// nothing.
        /// </summary>
        public NavigationUnitInfo Backward()
        {
            if (Path.Count == 1)
            {
                return null;
            }
            Path.Last().ListContainer.Dispose();
            Path.RemoveAt(Path.Count - 1);
            var result = Path.Last();
            Path.RemoveAt(Path.Count - 1);
            return result;
        }

        /// <summary>
        /// Counts from the end. With three entries, i=1 gives Path[2] and i=3 gives Path[0], while
        /// i=4 returns null. Any i below 1 throws.
        /// </summary>
        public object GetBackwardObject(int i)
        {
            if (i < 1)
            {
                throw new ArgumentException();
            }

            if ((Path.Count - i) < 0)
            {
                return null;
            }

            return Path[Path.Count - i].Obj;
        }

        public override string ToString()
        {
            return DisplayName;
        }

        [XmlElement]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Display fragments "Agents" and "Agent1" give "Agents/Agent1".
        /// </summary>
        public string GetPath()
        {
            return string.Join("/", Path.Select(o => o.Display));
        }

        /// <summary>
        /// The setter replaces the whole list, which is how XML deserialization restores the
        /// history.
        /// </summary>
        [XmlElement]
        public List<NavigationUnitInfo> Path
        {
            get { return _path; }
            set { _path = value; }
        }

        /// <summary>
        /// Unlike Dispose, this leaves the entries' list containers undisposed.
        /// </summary>
        internal void Clear()
        {
            Path.Clear();
        }

        /// <summary>
        /// Only the list is new. Each entry is copied shallowly, so the clone shares each entry's
        /// Obj, ListContainer and forms, as well as the tab page and services. Disposing either
        /// instance disposes containers the other still holds.
        /// </summary>
        public object Clone()
        {
            return new TabPageControlBackWardNavigationInfo(_tabPage, _queryManager, _soundProvider)
            {
                _path = _path.Select(o => (NavigationUnitInfo)o.Clone()).ToList(),
                DisplayName = DisplayName,
                FilterString = FilterString
            };
        }

        public void SetTabPage(TabPage tabPage)
        {
            _tabPage = tabPage;
        }

        public TabPage TabPage
        {
            get { return _tabPage; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is not read. Every entry must have a ListContainer here, or the loop throws
        /// NullReferenceException.
        /// </summary>
        private void Dispose(bool b)
        {
            _tabPage = null;
            foreach (var navigationUnitInfo in GetList())
            {
                navigationUnitInfo.ListContainer.Dispose();
            }
        }

        /// <summary>
        /// Called back by a filter form registered in GetFilterForm. It reads whatever filter form
        /// the current last entry holds.
        /// </summary>
        public void FilterPrepaired()
        {
            FilterString = Path.Last().FilterForm.GetFilterString();
        }

        /// <summary>
        /// The XmlInclude list names the concrete types that Obj may hold, so XmlSerializer can
        /// write and read the object-typed property. Only Obj and Display are serialized, so the
        /// container and forms are null after deserialization.
        /// </summary>
        [Serializable]
        [XmlInclude(typeof(Agent))]
        [XmlInclude(typeof(AgentResource))]
        [XmlInclude(typeof(AgentPool))]
        [XmlInclude(typeof(Tape))]
        [XmlInclude(typeof(TapePool))]
        [XmlInclude(typeof(Agent_AgentPool))]
        [XmlInclude(typeof(Tape_TapePool))]
        [XmlInclude(typeof(RunningJobRequest))]
        [XmlInclude(typeof(FileSystemEntry))]
        [XmlInclude(typeof(FileSystemEntryMetaData))]
        [XmlInclude(typeof(FileSystemJob))]
        [XmlInclude(typeof(Job))]
        public class NavigationUnitInfo: ICloneable
        {
            [XmlElement]
            public object Obj { get; set; }

            [XmlElement]
            public string Display { get; set; }

            [XmlIgnore]
            public ListContainer ListContainer { get; set; }

            [XmlIgnore]
            public SearchForm SearchForm { get; set; }

            [XmlIgnore]
            public SearchForm FilterForm { get; set; }

            #region Implementation of ICloneable

            /// <summary>
            /// Creates a new object that is a copy of the current instance.
            /// </summary>
            /// <returns>
            /// A new object that is a copy of this instance.
            /// </returns>
            public object Clone()
            {
                // A shallow copy, so the copy shares Obj, ListContainer, SearchForm and FilterForm
                // with the original.
                return MemberwiseClone();
            }

            #endregion
        }
    }
}
