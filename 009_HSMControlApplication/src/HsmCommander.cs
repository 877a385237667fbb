/*
 * Hosts the main two-pane window. The constructor shows a splash screen and a login dialog, stores
 * the entered credentials in the shared Setting.Settings, wires tab and menu events, and calls
 * LoadCustoms. LoadCustoms restores the saved layout from Customs.xml or builds a default one,
 * then reopens the saved tabs through BeforeComboSelection. On Load, the form opens a data
 * context, reads connection details by reflection, registers with a DataServiceNotificator when
 * notifications are enabled, and opens the Prompt tab if prompts are pending. The _customs
 * ViewState is the state every handler shares: view mode, bar visibility and the stored tabs
 * listed in both selection combo boxes.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataToBusinessSynthesizer;
using BackupSolutionSharedLib;
using QueryManagerCacheAndNotification;
using SearchLib;
using HSMControlApplication.Setting;
using SearchLib;
using DataToBusinessSynthesizer;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.Linq.Expressions;

namespace HSMControlApplication
{
    public partial class HsmCommander : DevExpress.XtraEditors.XtraForm, BrinoDor.DataServiceNotificatorInterface
    {
        /// <summary>
        /// Created in HsmCommander_Load only when notifications are enabled and stays null
        /// otherwise, so the load error path and the Disposed handler both check for null before
        /// disposing it.
        /// </summary>
        private DataServiceNotificator _dataServiceNotificator;
        /// <summary>
        /// Built in the constructor from the designer's image lists, with imageList2 as the large
        /// list, imageList1 as the small list and a new empty list for states.
        /// </summary>
        private ImageListProvider _imageListProvider;
        /// <summary>
        /// Layout state that LoadCustoms either deserializes or builds. The view, bar and tab
        /// handlers read and write it, so it must be assigned before ViewMenuItemClicked or
        /// BarVisibilityButtonCheckedChanged runs.
        /// </summary>
        internal ViewState _customs;
        private bool _draggingCheck = false;
        /// <summary>
        /// Created in the constructor before LoadCustoms, because the default branch of LoadCustoms
        /// queries Job rows through it; HsmCommander_Load uses it again to open its data context.
        /// </summary>
        private ObjectContextProvider _objectContextProvider;
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel2;
        private TabControl tabControl2;
        private ImageList imageList1;
        private ImageList imageList2;
        private ToolStrip lefttoolStrip2;
        private ToolStripComboBox selectionComboBox1;
        private ToolStripButton addButton1;
        private ToolStripButton delButton1;
        private ToolStripButton editButton1;
        private ToolStrip righttoolStrip3;
        private ToolStripComboBox selectionComboBox2;
        private ToolStripButton addButton2;
        private ToolStripButton delButton2;
        private ToolStripButton editButton2;
        private ToolStripButton toolStripButton1;
        private ToolStripButton searchButton1;
        private ToolStripButton searchButton2;
        private ToolStripButton toolStripButton2;
        private ToolStripButton toolStripButton3;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem customsToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem addRightAddressToolStripMenuItem;
        private ToolStripMenuItem removeToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator6;
        private ContextMenuStrip FormatcontextMenuStrip1;
        private ToolStripMenuItem formatToolStripMenuItem;
        private ContextMenuStrip runcontextMenuStrip1;
        private ToolStripMenuItem runToolStripMenuItem;
        private ContextMenuStrip answercontextMenuStrip1;
        private ToolStripMenuItem answerToolStripMenuItem;
        private ContextMenuStrip copycontextMenuStrip1;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ContextMenuStrip refreshcontextMenuStrip1;
        private ToolStripMenuItem refreshtoolStripMenuItem5;
        private ContextMenuStrip goTo;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem syncToolStripMenuItem;
        private TabControl tabControl1;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem barVisibilityButton;
        private ToolStripMenuItem deleteFileSystemJobToolStripMenuItem;
        private ToolStripMenuItem showFileSystemJobFormToolStripMenuItem;
        private ToolStripMenuItem twoCopyToolStripMenuItem;
        private ToolStripMenuItem threeCopyToolStripMenuItem;
        private ToolStripMenuItem loadToolStripMenuItem;
        private ToolStripMenuItem ejectToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem showMetaDataToolStripMenuItem;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private MenuStrip menuStrip2;
        private ContextMenuStrip metadatecontextMenuStrip1;
        private ToolStripMenuItem metaDataToolStripMenuItem;
        private ToolStripMenuItem xmlToolStripMenuItem;
        private ToolStripMenuItem renameToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem6;
        private ToolStripMenuItem refreshToolStripMenuItem2;
        private ToolStripMenuItem refreshToolStripMenuItem;
        private ToolStripMenuItem refreshToolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem7;
        private StatusStrip statusStrip1;
        private ToolStripMenuItem syncToolStripMenuItem1;
        private ToolStripMenuItem renameToolStripMenuItem1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem toolStripMenuItem8;
        private ToolStripMenuItem importToolStripMenuItem;
        private ToolStripMenuItem exportToolStripMenuItem;
        /// <summary>
        /// Login comes first. Stored settings pre-fill the dialog. A cancelled dialog throws out of
        /// the constructor, so no form is created; an error after OK is reported and rethrown.
        /// </summary>
        public HsmCommander()
        {
            InitializeComponent();
            Load += HsmCommander_Load;
            // ss stays null when construction throws NotImplementedException, which is why both
            // branches below close it with the null-conditional operator.
            SplashScreen ss = null;
            try { ss = new SplashScreen("HSM.png"); ss.Show(false); } catch (NotImplementedException) { ss = null; } // no WPF under Mono: the start goes on without the splash
            LoginForm loginForm = new LoginForm();
            // The stored password is copied into the dialog only when RememberMe is on; the user
            // name and server address are pre-filled in both cases.
            if (Setting.Setting.Settings.RememberMe)
            {
                loginForm.UserName = Setting.Setting.Settings.UserName;
                loginForm.Password = Setting.Setting.Settings.PlainPassword;
                loginForm.ServerIp = Setting.Setting.Settings.ServerIp;
                loginForm.RememberMe = true;
            }
            else
            {
                loginForm.UserName = Setting.Setting.Settings.UserName;
                loginForm.ServerIp = Setting.Setting.Settings.ServerIp;
                loginForm.RememberMe = false;
            }
            loginForm.StartPosition = FormStartPosition.CenterScreen;
            if (loginForm.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The dialog's values overwrite the shared settings here, but they are written
                    // to disk only by Setting.Settings.Save at the end of HsmCommander_Load, after
                    // a data context has been opened without error.
                    Setting.Setting.Settings.UserName = loginForm.UserName;
                    Setting.Setting.Settings.PlainPassword = loginForm.Password;
                    Setting.Setting.Settings.ClientAddress = loginForm.ClientIp;
                    Setting.Setting.Settings.ServerIp = loginForm.ServerIp;
                    Setting.Setting.Settings.RememberMe = loginForm.RememberMe;
                    // Both tab controls share one Selected handler, which compares the sender with
                    // tabControl1 to decide which pane's toolbar buttons it updates.
                    tabControl1.Selected += tabControl1_Selected;
                    tabControl2.Selected += tabControl1_Selected;
                    // This must exist before LoadCustoms below, whose default branch runs Job
                    // queries through this provider.
                    _objectContextProvider = new ObjectContextProvider();
                    _imageListProvider = new ImageListProvider() { LargeImageList = imageList2, SmallImageList = imageList1, StateImageList = new ImageList() };
                    Disposed += HsmCommanderDisposed;
                    // The Details item starts checked and is the fallback when the saved ShowMode
                    // matches no item's Tag.
                    ToolStripMenuItem defaultViewLarge = new ToolStripMenuItem("Details") { Tag = ViewType.Details, Checked = true };
                    viewToolStripMenuItem.DropDownItems.Add(defaultViewLarge);
                    viewToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("LargeIcon") { Tag = ViewType.LargeIcon });
                    viewToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("List") { Tag = ViewType.List });
                    viewToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("SmallIcon") { Tag = ViewType.SmallIcon });
                    viewToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("Tile") { Tag = ViewType.Tile });
                    viewToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("Grid") { Tag = ViewType.Grid });
                    viewToolStripMenuItem.DropDownItemClicked += new ToolStripItemClickedEventHandler(ViewMenuItemClicked);
                    // Hooked before LoadCustoms, so when LoadCustoms sets
                    // barVisibilityButton.Checked from the saved ShowBar and the value changes,
                    // the handler shows or hides both tool strips.
                    barVisibilityButton.CheckedChanged += BarVisibilityButtonCheckedChanged;
                    LoadCustoms();
                    // Both combo boxes hold the same TabPageControlBackWardNavigationInfo objects,
                    // which lets the Remove menu handler built in LoadCustoms drop an entry from
                    // each by reference.
                    selectionComboBox1.Items.AddRange(_customs.TabPageControlBackWardNavigationInfos.ToArray());
                    selectionComboBox2.Items.AddRange(_customs.TabPageControlBackWardNavigationInfos.ToArray());

                    // The Tag is cast with as ViewType? so items carrying any other Tag compare as
                    // null and never match the saved mode.
                    var selectedShowMode = viewToolStripMenuItem.DropDownItems.OfType<ToolStripMenuItem>().SingleOrDefault(item => (item.Tag as ViewType?) == _customs.ShowMode);

                    // Calling the click handler directly checks the matching item, writes the mode
                    // back into _customs and applies it to every open list, just as a user click
                    // would.
                    if (selectedShowMode == null)
                    {
                        ViewMenuItemClicked(this, new ToolStripItemClickedEventArgs(defaultViewLarge));
                    }
                    else
                    {
                        ViewMenuItemClicked(this, new ToolStripItemClickedEventArgs(selectedShowMode));
                    }
                }
                catch (Exception ex)
                {
                    // The error is shown and then rethrown, so a failed setup still aborts
                    // construction; the finally block closes the splash on both the success and
                    // failure paths.
                    ExceptionSpecialHandler(ex, "login failed");
                    throw;
                }
                finally
                {
                    ss?.Close(TimeSpan.Zero);
                }
            }
            else
            {
                ss?.Close(TimeSpan.Zero);
                // Throwing here keeps the caller from showing the main window to a user who did
                // not log in.
                throw new Exception("Login Canceled");
            }
        }
        /// <summary>
        /// Opens one data context to read pending prompts and the connection details. Any failure
        /// disposes a notificator that may already exist, reports "login failed" and closes the
        /// form.
        /// </summary>
        private void HsmCommander_Load(object sender, EventArgs e)
        {
            try
            {
                using (ObjectContextAware context = _objectContextProvider.GetObjectContext())
                {
                    // ToArray materializes the prompts, so the count below is taken from memory
                    // rather than from a query on a disposed context.
                    var prom = ((BackupSolutionEntities)context).Prompt.ToArray();
                    // The store connection's properties are read by name through reflection. If a
                    // name is missing, GetProperty returns null and the GetValue call throws into
                    // the catch; a null value makes ToString throw the same way.
                    var addr = ((System.Data.Entity.Core.EntityClient.EntityConnection)((System.Data.Entity.Core.Objects.ObjectContext)context).Connection).StoreConnection.GetType().GetProperty("ClientAddress").GetValue(((System.Data.Entity.Core.EntityClient.EntityConnection)((System.Data.Entity.Core.Objects.ObjectContext)context).Connection).StoreConnection, null).ToString();
                    var cer = ((System.Data.Entity.Core.EntityClient.EntityConnection)((System.Data.Entity.Core.Objects.ObjectContext)context).Connection).StoreConnection.GetType().GetProperty("CertificationSerial").GetValue(((System.Data.Entity.Core.EntityClient.EntityConnection)((System.Data.Entity.Core.Objects.ObjectContext)context).Connection).StoreConnection, null).ToString();
                    var una = ((System.Data.Entity.Core.EntityClient.EntityConnection)((System.Data.Entity.Core.Objects.ObjectContext)context).Connection).StoreConnection.GetType().GetProperty("User").GetValue(((System.Data.Entity.Core.EntityClient.EntityConnection)((System.Data.Entity.Core.Objects.ObjectContext)context).Connection).StoreConnection, null).ToString();
                    var unp = ((System.Data.Entity.Core.EntityClient.EntityConnection)((System.Data.Entity.Core.Objects.ObjectContext)context).Connection).StoreConnection.GetType().GetProperty("Pass").GetValue(((System.Data.Entity.Core.EntityClient.EntityConnection)((System.Data.Entity.Core.Objects.ObjectContext)context).Connection).StoreConnection, null).ToString();
                    var all = ((BackupSolutionEntities)context).User.ToArray();
                    // The notificator gets the user, password, client address and certification
                    // serial read above, and this form is added to its Notified list as a
                    // receiver.
                    if(Setting.Setting.Settings.EnableNotification)
                    {
                        _dataServiceNotificator = new DataServiceNotificator(una, unp, addr, cer);
                        _dataServiceNotificator.Notified.Add(this);
                    }
                    // Any pending prompt opens the Prompt tab right after login, through the same
                    // TabOpenOnNotify path.
                    if (prom.Count() > 0)
                    {
                        TabOpenOnNotify(typeof(Prompt).Name);
                    }
                }
                // Settings, including the credentials just entered, are saved only once the
                // context work above has finished without error.
                Setting.Setting.Settings.Save();
            }
            catch (Exception ex)
            {
                if (_dataServiceNotificator != null)
                {
                    _dataServiceNotificator.Dispose();
                    _dataServiceNotificator = null;
                }
                ExceptionSpecialHandler(ex, "login failed");
                Close();
            }
        }
        /// <summary>
        /// Syncs a pane's toolbar with the ListContainer on the newly selected tab. Add, delete,
        /// edit and search are enabled from its Support flags, and the search button is tinted
        /// while that list is in search mode.
        /// </summary>
        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            try
            {
                TabControl tbc = (TabControl)sender;
                if (e.TabPage == null)
                    return;
                // Only pages holding exactly one control are handled, and only on selection;
                // Single then requires that control to be a ListContainer, and any other control
                // ends in the catch below.
                if (e.TabPage.Controls.Count == 1 && e.Action == TabControlAction.Selected)
                {
                    ListContainer curLc = e.TabPage.Controls.OfType<ListContainer>().Single();
                    // The header control can be null; filter and up-navigation availability are
                    // set only when it exists.
                    var hc = curLc.HeaderControl;
                    if (hc != null)
                    {
                        hc.SetFilterAvailability(curLc.SupportFiltering);
                        hc.SetUpAvailability(curLc.SupportUpGoing);
                    }
                    // A reference comparison with tabControl1 picks the left pane's buttons; any
                    // other sender drives the right pane's buttons.
                    if (tbc == tabControl1)
                    {
                        addButton1.Enabled = curLc.SupportAdding;
                        delButton1.Enabled = curLc.SupportDeleting;
                        editButton1.Enabled = curLc.SupportEditing;
                        searchButton1.Enabled = curLc.SupportSearching;

                        if (curLc.IsInSearch)
                        {
                            // A colour with alpha 50 over the light blue 51,153,255 gives a faint
                            // highlight; ResetBackColor removes it once the list leaves search
                            // mode.
                            searchButton1.BackColor = Color.FromArgb(50, Color.FromArgb(51, 153, 255));
                        }
                        else
                        {
                            searchButton1.ResetBackColor();
                        }
                    }
                    else
                    {
                        addButton2.Enabled = curLc.SupportAdding;
                        delButton2.Enabled = curLc.SupportDeleting;
                        editButton2.Enabled = curLc.SupportEditing;
                        searchButton2.Enabled = curLc.SupportSearching;

                        if (curLc.IsInSearch)
                        {
                            searchButton2.BackColor = Color.FromArgb(50, Color.FromArgb(51, 153, 255));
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
        /// Applies a view mode from the View menu. Items without a Tag are ignored. Otherwise only
        /// the clicked item stays checked, its ViewType is saved in _customs.ShowMode, and the mode
        /// is pushed to every ListContainer in both panes.
        /// </summary>
        private void ViewMenuItemClicked(object sender, ToolStripItemClickedEventArgs args)
        {
            if (args.ClickedItem.Tag != null)
            {
                // Each drop-down item is cast to ToolStripMenuItem, so the View menu must hold
                // only menu items for this loop to run.
                foreach (var item in viewToolStripMenuItem.DropDownItems)
                {
                    if (item != args.ClickedItem)
                    {
                        ((ToolStripMenuItem)item).Checked = false;
                    }
                    else
                    {
                        ((ToolStripMenuItem)item).Checked = true;
                        _customs.ShowMode = (ViewType)args.ClickedItem.Tag;
                        // Union merges the left and right tab pages. Each page's Tag must be a
                        // TabPageControlBackWardNavigationInfo, or the casts below throw.
                        foreach (TabPage tp in tabControl1.TabPages.OfType<TabPage>().Union(tabControl2.TabPages.OfType<TabPage>()))
                        {
                            var curLc = tp.Controls.OfType<ListContainer>().SingleOrDefault();
                            // The page's current list is set here only if it is not part of the
                            // page's navigation history. History entries are all updated by the
                            // next loop, so each list gets the new view once.
                            if (!((TabPageControlBackWardNavigationInfo)tp.Tag).GetList().Any(info => info.ListContainer == curLc))
                            {
                                if (curLc != null)
                                    curLc.View = (ViewType)args.ClickedItem.Tag;
                            }
                            foreach (var info in ((TabPageControlBackWardNavigationInfo)tp.Tag).GetList())
                            {
                                // Null history entries are skipped; every other entry's
                                // ListContainer takes the new view.
                                if (info != null)
                                {
                                    info.ListContainer.View = (ViewType)args.ClickedItem.Tag;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Stores the check state in _customs.ShowBar and shows or hides both pane tool strips
        /// together.
        /// </summary>
        private void BarVisibilityButtonCheckedChanged(object sender, EventArgs e)
        {
            _customs.ShowBar = barVisibilityButton.Checked;
            lefttoolStrip2.Visible = barVisibilityButton.Checked;
            righttoolStrip3.Visible = barVisibilityButton.Checked;
        }
        /// <summary>
        /// For the Prompt type name, opens the built-in Prompt tab in the right pane and adds a
        /// "Prompt" attention label to the status strip; any other value opens nothing.
        /// </summary>
        private void TabOpenOnNotify(string value1)
        {
            // When called off the UI thread, it posts itself back with BeginInvoke and returns at
            // once, so the work runs later on the thread that owns tabControl2.
            if (tabControl2.InvokeRequired)
            {
                tabControl2.BeginInvoke(new Action<string>(TabOpenOnNotify), new object[] { value1 });
                return;
            }
            try
            {
                if (value1 == typeof(Prompt).Name)
                {
                    // Single requires exactly one built-in stored tab, a one-step path to
                    // Selections.Prompt with no filter; the default layout adds one, and a saved
                    // layout without it makes this throw into the catch below.
                    TabPage p = BeforeComboSelection(tabControl2, _customs.TabPageControlBackWardNavigationInfos.Single(o => (Selections)o.Path.First().Obj == Selections.Prompt && o.GetList().Count == 1 && string.IsNullOrEmpty(o.FilterString)), false, false);
                    AttentionLabel l = new AttentionLabel();
                    l.Text = "Prompt";
                    l.Dock = DockStyle.Fill;
                    l.TextAlign = ContentAlignment.MiddleCenter;
                    ToolStripControlHost tsh = new ToolStripControlHost(l);
                    tsh.Dock = DockStyle.Fill;
                    // Each prompt notification adds another status item; each one removes and
                    // disposes itself once its action sees the Prompt list (under Mono, an item
                    // left to the finalizer disposes its label there and crashes the process).
                    statusStrip1.Items.Add(tsh);
                    // The action reads each pane's selected tab through Invoke. If either pane
                    // shows the one-step Prompt path, the status item is removed and disposed on
                    // the UI thread and the action returns true; otherwise it returns false.
                    l.Action = new Func<bool>(() =>
                    {
                        var tbTag1 = (TabPageControlBackWardNavigationInfo)tabControl1.Invoke(new Func<TabPageControlBackWardNavigationInfo>(() =>
                        {
                            if (tabControl1.SelectedTab != null && tabControl1.SelectedTab.Tag != null)
                            {
                                return tabControl1.SelectedTab.Tag as TabPageControlBackWardNavigationInfo;
                            }
                            return null;
                        }));
                        var tbTag2 = (TabPageControlBackWardNavigationInfo)tabControl2.Invoke(new Func<TabPageControlBackWardNavigationInfo>(() =>
                        {
                            if (tabControl2.SelectedTab != null && tabControl2.SelectedTab.Tag != null)
                            {
                                return tabControl2.SelectedTab.Tag as TabPageControlBackWardNavigationInfo;
                            }
                            return null;
                        }));
                        if (tbTag1 != null)
                        {
                            var list = tbTag1.GetList();
                            // The GetType check comes before the cast, so a first step holding
                            // another kind of object is passed over instead of throwing
                            // InvalidCastException.
                            if (list.Count == 1 && list[0].Obj.GetType() == typeof(Selections) && (Selections)list[0].Obj == Selections.Prompt)
                            {
                                statusStrip1.Invoke(new Action(() => { statusStrip1.Items.Remove(tsh); tsh.Dispose(); }));
                                return true;
                            }
                        }
                        if (tbTag2 != null)
                        {
                            var list = tbTag2.GetList();
                            if (list.Count == 1 && list[0].Obj.GetType() == typeof(Selections) && (Selections)list[0].Obj == Selections.Prompt)
                            {
                                statusStrip1.Invoke(new Action(() => { statusStrip1.Items.Remove(tsh); tsh.Dispose(); }));
                                return true;
                            }
                        }
                        return false;
                    });
                }
            }
            catch (Exception ex)
            {
                // A missing built-in Prompt entry or a failing BeforeComboSelection ends here,
                // with the error reported and no status item added.
                ExceptionSpecialHandler(ex, "error in openning tab");
            }
        }
        /// <summary>
        /// Fills _customs from Customs.xml in the executable's folder; a missing or unreadable file
        /// falls through to the catch, which builds defaults. Either way it then applies the
        /// toggles, builds the Remove menu and reopens the saved right-pane tabs before the
        /// left-pane ones.
        /// </summary>
        private void LoadCustoms()
        {
            try
            {
                // The file name is joined to the folder with a backslash. A missing file is turned
                // into an exception, so missing and malformed files both reach the same default
                // branch.
                if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Customs.xml"))
                {
                    using (FileStream read = File.OpenRead(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Customs.xml"))
                    {
                        XmlSerializer path = new XmlSerializer(typeof(ViewState));
                        _customs = (ViewState)path.Deserialize(read);
                    }
                }
                else
                {
                    throw new Exception("custom file not found");
                }
            }
            catch (Exception)
            {
                // The defaults are ExistanceAction 0, MetadataLevel -1, the Details view with the
                // bar shown, the file-system-job form on and the metadata form off.
                _customs = new ViewState();
                _customs.ExistanceAction = 0;
                _customs.MetadataLevel = -1;
                // The default FileSystemJob is attached to the Job named "default", or to the
                // first Job of any name when that one is absent; when there are no jobs at all,
                // Job stays null.
                var file = new FileSystemJob()
                {
                    FileSystemJobName = "",
                    Completable = true,
                    DeleteOnComplete = true,
                    Job = QueryManagerCacheAndNotification.StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<Job>().FirstOrDefault(job => job.JobName == "default"),
                    PriorityInJob = 0,
                    JobCreationDate = DateTime.Now
                };
                if (file.Job == null)
                {
                    file.Job = QueryManagerCacheAndNotification.StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<Job>().FirstOrDefault();
                }

                _customs.FillWithInnerHierarchy = false;
                _customs.RunNow = true;
                _customs.ShowBar = true;
                _customs.ShowMode = HSMControlApplication.ViewType.Details;
                _customs.ShowFileSystemJobForm = true;
                _customs.ShowMetaDataForm = false;
                _customs.FileSystemJob = file;

                // Nine built-in tabs, each a one-step path with no filter. This shape is what the
                // Remove menu below leaves out and what TabOpenOnNotify searches for under Prompt.
                _customs.TabPageControlBackWardNavigationInfos.Add(new TabPageControlBackWardNavigationInfo() { DisplayName = "Agents", Path = new List<TabPageControlBackWardNavigationInfo.NavigationUnitInfo>() { new TabPageControlBackWardNavigationInfo.NavigationUnitInfo() { Display = "Agents", Obj = Selections.Agents } } });
                _customs.TabPageControlBackWardNavigationInfos.Add(new TabPageControlBackWardNavigationInfo() { DisplayName = "AgentPools", Path = new List<TabPageControlBackWardNavigationInfo.NavigationUnitInfo>() { new TabPageControlBackWardNavigationInfo.NavigationUnitInfo() { Display = "AgentPools", Obj = Selections.AgentPools } } });
                _customs.TabPageControlBackWardNavigationInfos.Add(new TabPageControlBackWardNavigationInfo() { DisplayName = "FileSystemJobs", Path = new List<TabPageControlBackWardNavigationInfo.NavigationUnitInfo>() { new TabPageControlBackWardNavigationInfo.NavigationUnitInfo() { Display = "FileSystemJobs", Obj = Selections.FileSystemJobs } } });
                _customs.TabPageControlBackWardNavigationInfos.Add(new TabPageControlBackWardNavigationInfo() { DisplayName = "Jobs", Path = new List<TabPageControlBackWardNavigationInfo.NavigationUnitInfo>() { new TabPageControlBackWardNavigationInfo.NavigationUnitInfo() { Display = "Jobs", Obj = Selections.Jobs } } });
                _customs.TabPageControlBackWardNavigationInfos.Add(new TabPageControlBackWardNavigationInfo() { DisplayName = "Prompt", Path = new List<TabPageControlBackWardNavigationInfo.NavigationUnitInfo>() { new TabPageControlBackWardNavigationInfo.NavigationUnitInfo() { Display = "Prompt", Obj = Selections.Prompt } } });
                _customs.TabPageControlBackWardNavigationInfos.Add(new TabPageControlBackWardNavigationInfo() { DisplayName = "Reports", Path = new List<TabPageControlBackWardNavigationInfo.NavigationUnitInfo>() { new TabPageControlBackWardNavigationInfo.NavigationUnitInfo() { Display = "Reports", Obj = Selections.Reports } } });
                _customs.TabPageControlBackWardNavigationInfos.Add(new TabPageControlBackWardNavigationInfo() { DisplayName = "RunningJobs", Path = new List<TabPageControlBackWardNavigationInfo.NavigationUnitInfo>() { new TabPageControlBackWardNavigationInfo.NavigationUnitInfo() { Display = "RunningJobs", Obj = Selections.RunningJobs } } });
                _customs.TabPageControlBackWardNavigationInfos.Add(new TabPageControlBackWardNavigationInfo() { DisplayName = "TapePools", Path = new List<TabPageControlBackWardNavigationInfo.NavigationUnitInfo>() { new TabPageControlBackWardNavigationInfo.NavigationUnitInfo() { Display = "TapePools", Obj = Selections.TapePools } } });
                _customs.TabPageControlBackWardNavigationInfos.Add(new TabPageControlBackWardNavigationInfo() { DisplayName = "Tapes", Path = new List<TabPageControlBackWardNavigationInfo.NavigationUnitInfo>() { new TabPageControlBackWardNavigationInfo.NavigationUnitInfo() { Display = "Tapes", Obj = Selections.Tapes } } });
            }
            barVisibilityButton.Checked = _customs.ShowBar;
            showFileSystemJobFormToolStripMenuItem.Checked = _customs.ShowFileSystemJobForm;
            showMetaDataToolStripMenuItem.Checked = _customs.ShowMetaDataForm;
            // Only user-made tabs, meaning those with a multi-step path or a filter, get a Remove
            // entry. Clicking an entry removes it from the menu, from _customs and from both combo
            // boxes, matched through the object held in Tag.
            removeToolStripMenuItem.DropDownItems.AddRange(_customs.TabPageControlBackWardNavigationInfos.Where(o => o.GetList().Count != 1 || !string.IsNullOrEmpty(o.FilterString)).Select(o =>
            {
                ToolStripMenuItem t = new ToolStripMenuItem() { Text = o.DisplayName, Tag = o };
                t.Click += (sender, args) =>
                {
                    removeToolStripMenuItem.DropDownItems.Remove((ToolStripItem)sender);
                    _customs.TabPageControlBackWardNavigationInfos.Remove((TabPageControlBackWardNavigationInfo)((ToolStripItem)sender).Tag);
                    selectionComboBox1.Items.Remove(((ToolStripItem)sender).Tag);
                    selectionComboBox2.Items.Remove(((ToolStripItem)sender).Tag);
                };
                return t;
            }).ToArray());
            // Each saved tab is reopened separately. A failure reports "Cannot fetch data" and the
            // loop moves on, so the last tab that opens ends up selected in its pane.
            foreach (var item in _customs.TabPageControlBackWardNavigationInfosRightTabs)
            {
                try
                {
                    TabPage tp = BeforeComboSelection(tabControl2, item, true, false);
                    tabControl2.SelectedTab = tp;
                }
                catch (Exception ex)
                {
                    ExceptionSpecialHandler(ex, "Cannot fetch data");
                }
            }
            foreach (var item in _customs.TabPageControlBackWardNavigationInfosLeftTabs)
            {
                try
                {
                    TabPage tp = BeforeComboSelection(tabControl1, item, true, false);
                    tabControl1.SelectedTab = tp;
                }
                catch (Exception ex)
                {
                    ExceptionSpecialHandler(ex, "Cannot fetch data");
                }
            }
        }
        /// <summary>
        /// Releases the notificator when the form is disposed; it is null when notifications were
        /// off or the load failed.
        /// </summary>
        private void HsmCommanderDisposed(object sender, EventArgs e)
        {
            if (_dataServiceNotificator != null)
            {
                _dataServiceNotificator.Dispose();
            }
        }
    }
}
