/*
 * Context-menu handlers of the main form create rename and move jobs, open jobs for editing,
 * navigate a tab along a path, refresh a list, and import or export tape catalogues. A rename or
 * move job is built from the single selected entry and serialized to XML. It is saved, then
 * optionally queued as a pending running request. Import reads a Tape array with
 * DataContractSerializer and merges each tape, entry and metadata item into the database, reusing
 * rows that match by name and parent. Export writes the same array shape back from the selected
 * tapes. Slow work runs through Action.BeginInvoke while a modal progress or wait form stays open,
 * and the worker closes that form through Invoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;
using DataToBusinessSynthesizer;
using DevExpress.XtraEditors;
using HSMControlApplication.MetaData;
using HSMControlApplication.Setting;
using BrinoDor;
using System.Data.Entity;
using BackupSolutionSharedLib;
using QueryManagerCacheAndNotification;
using GALROVEL.Utility.Collections;
using HSMControlApplication;

namespace HSMControlApplication
{
	public partial class HsmCommander : XtraForm, BrinoDor.DataServiceNotificatorInterface
	{
        /// <summary>
        /// Builds a rename (renameOrMove true) or move (false) job for the single selected entry,
        /// saves it and can queue it to run. The work runs on a thread-pool delegate, not the UI
        /// thread.
        /// </summary>
        private void RenameOrMove(object sender, bool renameOrMove)
        {
            try
            {
                // The list is found through the context menu that was opened on it, so this
                // handler only works when invoked from a ToolStripMenuItem of a ContextMenuStrip
                // attached to a ListContainer.
                var container = (ListContainer)((ContextMenuStrip)((ToolStripMenuItem)sender).GetCurrentParent()).SourceControl;
                var selectedItem = container.SelectedItems.FirstOrDefault();
                // The tab page's Tag holds the navigation trail, whose first element says whether
                // the user is browsing by agents or by agent pools; the path built below depends
                // on it.
                var navigationInfo =
                    container.Parent.Tag as TabPageControlBackWardNavigationInfo;

                // Selection is read on the UI thread before the worker starts; anything other than
                // exactly one selected item stops here.
                if (container.SelectedItems.Count() != 1)
                {
                    MessageBox.Show("Please select one tape", "Warning", MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    return;
                }

                // Everything inside this delegate runs on a thread-pool thread, so its own catch
                // reports failures; the outer catch only sees errors raised before it starts.
                var f = new Action(() =>
                {
                    try
                    {
                        // Notifications are turned off on this context, and the query manager's
                        // added, changed and deleted events are routed to the form's handlers
                        // instead.
                        var objectContext = _objectContextProvider.GetObjectContext();
                        objectContext.DontSendNotify = true;

                        using (var queryManager = new QueryManager(objectContext))
                        {
                            queryManager.entityAdded += onEntityAdded;
                            queryManager.entityChanged += onEntityChanged;
                            queryManager.entityDeleted += onEntityDeleted;
                            var job = new FileSystemJob();
                            // At least one Job row must already exist before a file system job may
                            // be created.
                            if (queryManager.GetIQueryable<Job>().FirstOrDefault() == null)
                            {
                                MessageBox.Show("First make a job", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            var runJob = false;

                            var req = new FileSystemRequest();
                            // The request and its rename item are linked to the job now and filled
                            // in after the dialog returns, so the XML written below reflects the
                            // final names.
                            var m = new FileSystemRequestRename();
                            req.Item = m;
                            job.FileSystemRequest = req;

                            string dir;
                            var entry = selectedItem as FileSystemEntry;
                            FileSystemRequestCopyMetaData[] metadata;
                            bool deleteafter;
                            ExistanceActionEnum onExistanceAction;
                            var priority = -1;
                            bool beingcopiedupdating;
                            // Nothing is built or saved unless this returns true; it supplies the
                            // target text in dir and whether to queue the job in runJob.
                            if (showFileSystemJobForm(ref job, out runJob, out dir, out metadata,
                                JobTypes.ItemRename, out deleteafter, out onExistanceAction, out priority, out beingcopiedupdating))
                            {


                                // The target must be non-empty and contain no backslash. A rename
                                // also rejects '/', so a rename can only change the name within the
                                // entry's own directory.
                                if (string.IsNullOrEmpty(dir) || dir.Contains('\\') || renameOrMove && dir.Contains('/'))
                                    throw new Exception("invalid path");
                                var navigationList = navigationInfo.GetList();
                                if ((Selections)navigationList.First().Obj == Selections.Agents)
                                {
                                    // Collects agent and resource names from the trail in order,
                                    // each followed by '/', e.g. agent A1 then resource R1 gives
                                    // "A1/R1/".
                                    var p = "";
                                    foreach (var pp in navigationList.Skip(1))
                                    {
                                        if (pp.Obj is Agent)
                                            p += ((Agent)pp.Obj).AgentName + "/";
                                        if (pp.Obj is AgentResource)
                                            p += ((AgentResource)pp.Obj).AgentResourceName + "/";
                                    }
                                    if (entry != null)
                                    {
                                        m.OldName = "backup://" + p + entry.Tape.TapeName +
                                                    entry.Linage2 + entry.FileSystemEntryName;
                                        // A target ending in '/' names a directory, so the entry
                                        // keeps its own name inside it: "c/d/" with name "x"
                                        // becomes "c/d/x". This can only apply when renameOrMove
                                        // is false, because the check above rejects '/' when it is
                                        // true.
                                        if (dir.EndsWith("/"))
                                            dir += entry.FileSystemEntryName;
                                        // When true, the new name stays in the entry's directory:
                                        // Linage2 "/a/" and target "y" give "a/y". When false, the
                                        // trimmed target is the whole new path.
                                        if (renameOrMove)
                                            m.NewName = (entry.Linage2 + dir).Trim('/');
                                        else
                                            m.NewName = dir.Trim('/');
                                    }
                                    else
                                    {
                                        MessageBox.Show("no selection");
                                        return;
                                    }

                                }
                                else if ((Selections)navigationList.First().Obj == Selections.AgentPools)
                                {
                                    // The job is aimed at an agent pool from the trail; if the
                                    // trail holds several, the last one wins.
                                    foreach (var pp in navigationList.Skip(1))
                                    {
                                        if (pp.Obj is AgentPool)
                                            job.JobTargetedAgentPoolId = ((AgentPool)pp.Obj).AgentPoolId;
                                    }
                                    m.OldName = "tape://" + entry.Tape.TapeName + entry.Linage2 +
                                                entry.FileSystemEntryName;
                                    // In the pool branch the target is always taken as the full
                                    // new path, whatever renameOrMove is.
                                    m.NewName = dir.Trim('/');
                                }
                                else
                                    throw new NotSupportedException();

                                // The whole request, including the rename item, is stored on the
                                // job as XML text.
                                var sb = new StringBuilder();
                                var xs = new XmlSerializer(typeof(FileSystemRequest));
                                TextWriter sww = new StringWriter(sb);
                                xs.Serialize(sww, req);
                                job.JobRequest = sb.ToString();
                                queryManager.Add(job);
                                // Saving the job first gives it its stored FileSystemJobId, which
                                // the running request copies below.
                                queryManager.SaveChanges1();
                                if (runJob)
                                {
                                    var running = new RunningJobRequest();
                                    // Formatting and parsing again drops the fractional seconds,
                                    // so 12:00:05.734 becomes 12:00:05.
                                    running.ScheduledIn = DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
                                    running.ScheduleOut = null;
                                    // When this setting is on, the user picks the schedule;
                                    // cancelling leaves the job saved but not queued.
                                    if (this._customs.ShowFileSystemJobForm)
                                    {
                                        var runForm = new RunForm();
                                        runForm.StartPosition = FormStartPosition.CenterParent;
                                        if (runForm.ShowDialog() != DialogResult.OK)
                                            return;
                                        running.ScheduledIn = runForm.ScheduledIn;
                                        running.ScheduleOut = runForm.ScheduleOut;
                                        running.PromptExpirationTimeSpan = runForm.PromptExpirationTimeSpan;
                                    }

                                    running.FileSystemJobId = job.FileSystemJobId;
                                    running.Progress = 0;
                                    // The queued request starts as Pending with zero progress and,
                                    // unless scheduled otherwise, no end time.
                                    running.Status = (int)RunningJobStatus.Pending;
                                    queryManager.Add(running);
                                    try
                                    {
                                        // A failure here is reported on its own; the job saved
                                        // above stays in the database.
                                        queryManager.SaveChanges1();
                                    }
                                    catch (Exception ddd)
                                    {
                                        ExceptionSpecialHandler(ddd, "running job failed");
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception ee)
                    {
                        ExceptionSpecialHandler(ee, "making job failed");
                    }
                });
                // Runs the delegate on the thread pool, with EndInvoke as the completion callback
                // so the asynchronous call is finished.
                f.BeginInvoke(f.EndInvoke, null);

            }
            catch (Exception dd)
            {
                ExceptionSpecialHandler(dd, "making job failed");
            }
        }

        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RenameOrMove(sender, false);
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Every branch below resolves a FileSystemJob and edits it; any other selected
                // type is ignored.
                var container = (ListContainer)((ContextMenuStrip)((ToolStripDropDownItem)sender).GetCurrentParent())
                    .SourceControl;
                var current = container.SelectedItems.FirstOrDefault();
                if (current == null) return;
                if (current is RunningJobRequest)
                {
                    // For a running request, the job comes from its navigation property; a null
                    // job does nothing.
                    var currentJob = ((RunningJobRequest)current).FileSystemJob;
                    if (currentJob != null)
                    {
                        // UpdateItem runs on its own single-threaded-apartment thread so that
                        // Windows Forms UI it creates has the apartment state that Windows Forms
                        // requires.
                        var myThread = new Thread(
                            delegate () { UpdateItem(new object[] { currentJob }.ToList()); });
                        myThread.SetApartmentState(ApartmentState.STA);
                        myThread.Start();
                    }

                }
                else if (current is Report)
                {
                    // A report holds only the job id, so the job is loaded with a fresh query;
                    // Single throws when no job matches, and the catch reports it.
                    var currentJob =
                        StateLessQueryManager.Create(_objectContextProvider)
                        .GetIQueryable<FileSystemJob>()
                        .Single(o => o.FileSystemJobId == ((Report)current).FileSystemJobId);
                    if (currentJob != null)
                    {
                        var myThread = new Thread(
                            delegate () { UpdateItem(new object[] { currentJob }.ToList()); });
                        myThread.SetApartmentState(ApartmentState.STA);
                        myThread.Start();
                    }
                }
                else if (current is FileSystemJob)
                {
                    var job = (FileSystemJob)current;
                    if (job != null)
                    {
                        var myThread = new Thread(
                            delegate () { UpdateItem(new object[] { job }.ToList()); });
                        myThread.SetApartmentState(ApartmentState.STA);
                        myThread.Start();
                    }
                }
            }
            catch (Exception ee)
            {
                ExceptionSpecialHandler(ee, "Update failed");
            }
        }

        /// <summary>
        /// Opens a new agents tab and walks it along a slash-separated path, one level per
        /// segment (agent, resource, tape, then entries). It marshals itself to the UI thread
        /// first. Empty segments are ignored, so "//A/R/" is the same as "A/R".
        /// </summary>
        internal void GotoPlace(string f, TabControl tabControl)
        {
            // Called from other threads as well, so it re-enters itself on the UI thread and
            // returns.
            if (InvokeRequired)
            {
                Invoke(new Action<string, TabControl>(delegate (string s, TabControl t) { GotoPlace(s, t); }), f,
                    tabControl);
                return;
            }
            try
            {
                // For example, "A1/R1/T1" gives three segments: agent A1, resource R1 and tape T1.
                var g = f.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                // Needs exactly one saved root view that shows agents. If none exists, Clone
                // is called on null and the catch below reports the failure.
                var newView =
                    (TabPageControlBackWardNavigationInfo)
                        _customs.TabPageControlBackWardNavigationInfos.SingleOrDefault(
                            o =>
                            o.GetList().Count == 1 &&
                            (Selections)o.GetList().Single().Obj == Selections.Agents)
                            .Clone();
                // Creates the tab page that shows newView; its only control is the first list.
                var tabPage = BeforeComboSelection(tabControl, newView, true, true);
                ListContainer i = null;
                for (var k = 0; k < g.Length; k++)
                {
                    var gg = g[k];
                    string filteringInfo;
                    Type t = null;
                    object iii = null;
                    // The first segment always filters the agents list; later segments take the
                    // list's element type from the generic argument of its DataSource type.
                    if (i == null)
                    {
                        t = typeof(Agent);
                        i = (ListContainer)tabPage.Controls.OfType<Control>().Single();

                    }
                    else
                    {
                        t = i.DataSource.GetType().GetGenericArguments().Single();
                    }
                    // Each level filters its list with an expression equivalent to x => x.Name ==
                    // segment; SingleOrDefault gives null when nothing matches and throws when
                    // several do.
                    if (t == typeof(Agent))
                    {
                        var p = Expression.Parameter(typeof(Agent));
                        var exp = Expression.Lambda(Expression.Equal(Expression.PropertyOrField(p, "AgentName"),
                            Expression.Constant(gg)),
                            p);
                        ((IFilterable)i.DataSource).ApplyFilter(exp);
                        iii = ((IEnumerable<Agent>)i.DataSource).SingleOrDefault();
                    }
                    else if (t == typeof(AgentResource))
                    {
                        var p = Expression.Parameter(typeof(AgentResource));
                        var exp = Expression.Lambda(Expression.Equal(Expression.PropertyOrField(p, "AgentResourceName"),
                            Expression.Constant(gg)),
                            p);
                        ((IFilterable)i.DataSource).ApplyFilter(exp);
                        iii = ((IEnumerable<AgentResource>)i.DataSource).SingleOrDefault();
                    }
                    else if (t == typeof(Tape))
                    {
                        var p = Expression.Parameter(typeof(Tape));
                        var exp = Expression.Lambda(Expression.Equal(Expression.PropertyOrField(p, "TapeName"),
                            Expression.Constant(gg)),
                            p);
                        ((IFilterable)i.DataSource).ApplyFilter(exp);
                        iii = ((IEnumerable<Tape>)i.DataSource).SingleOrDefault();
                    }
                    else if (t == typeof(FileSystemEntry))
                    {
                        var p = Expression.Parameter(typeof(FileSystemEntry));
                        var exp = Expression.Lambda(
                            Expression.Equal(Expression.PropertyOrField(p, "FileSystemEntryName"), Expression.Constant(gg)), p);
                        // Entries are filtered at the source only when the name column allows it,
                        // and then every row is selected; otherwise the entry is searched in
                        // memory without changing the list.
                        if (((IDisplayInfoProvider)i.DataSource).DisplayInfos.Single(info => info.DataMember == "FileSystemEntryName").Filterable)
                        {
                            ((IFilterable)i.DataSource).ApplyFilter(exp);
                            iii = ((IEnumerable<FileSystemEntry>)i.DataSource).SingleOrDefault();
                            i.SelectAll();
                        }
                        else
                        {
                            iii =
                                ((IEnumerable<FileSystemEntry>)i.DataSource).SingleOrDefault(
                                    entry => entry.FileSystemEntryName == gg);
                        }




                    }
                    else
                        throw new NotSupportedException();
                    // Shows the filter icon on the header because a filter may now be applied.
                    if (i.SupportFiltering)
                        i.HeaderControl.SetFilterButtonImageList(HeaderControl.Filtering.filter);

                    // Only segments before the last are descended into; the last one leaves its
                    // list filtered and on screen.
                    if (k != g.Length - 1)
                    {
                        // A missing intermediate segment ends navigation with
                        // DirectoryNotFoundException, which the catch reports.
                        if (iii == null)
                            throw new DirectoryNotFoundException();
                        i = GoDown(iii, tabPage, out filteringInfo);
                        // When GoDown returns null, i is unchanged, so the next segment is matched
                        // at the same level.
                        if (i == null) continue;
                        // The tab keeps a single list control: the old list is replaced, and the
                        // step is recorded in the tab's navigation info with the item and its
                        // filter.
                        tabPage.Controls.Clear();
                        ((TabPageControlBackWardNavigationInfo)tabPage.Tag).Forward(iii, filteringInfo, i);
                        tabPage.Controls.Add(i);

                        i.Focus();
                    }
                }
            }
            catch (Exception ee)
            {
                ExceptionSpecialHandler(ee, "Operation failed ");
            }
        }

        private void toolStripMenuItem6_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // Opened without owner or modality, so the main form stays usable while it is
                // open.
                var form = new GlobalMetadataForm(_objectContextProvider);
                form.StartPosition = FormStartPosition.CenterParent;
                form.Show();
            }
            catch (Exception ee)
            {
                ExceptionSpecialHandler(ee, "Operation failed ");
            }
        }

        private void renameToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            RenameOrMove(sender, true);

        }

        private void toolStripMenuItem8_Click(object sender, EventArgs e)
        {
            var container = ((ContextMenuStrip)((ToolStripDropDownItem)sender).GetCurrentParent()).SourceControl;
            ((ListContainer)container).HeaderControl.SetUpAvailability(false);
            var mm = new Action(delegate
            {
                try
                {
                    ((IEnhancedObservable)(((ListContainer)container).DataSource)).Refresh();
                }
                catch (Exception eee)
                {
                    ExceptionSpecialHandler(eee, "refresh failed");

                }
                ((ListContainer)container).HeaderControl.SetUpAvailability(true);

            });
            mm.BeginInvoke(mm.EndInvoke, null);
        }

        private void importToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var o = new OpenFileDialog();
            ProgressForm1 pf;
            if (o.ShowDialog() == DialogResult.OK)
            {
                pf = new ProgressForm1();
                pf.StartPosition = FormStartPosition.CenterParent;
                var k = new Action(
                    delegate
                    {
                        try
                        {
                            import(o.OpenFile(), pf);
                        }
                        catch (Exception eee)
                        {
                            ExceptionSpecialHandler(eee, "delete failed");
                        }
                        // Closing goes through Invoke because the progress form belongs to the UI
                        // thread.
                        pf.Invoke(new Action(pf.Close));
                    }
                    );
                // The worker starts from Shown, so the form's handle exists before the worker
                // calls Invoke on it.
                pf.Shown += delegate { k.BeginInvoke(k.EndInvoke, null); };
                // Shown modally; the import starts once it is shown, and the worker closes it when
                // the import ends.
                pf.ShowDialog();
            }
        }

        private FileSystemEntry DirectoryLoader1(long tapeid, FileSystemEntry obj,
            BackupSolutionEntities backupSolutionEntities)
        {
            // Forwards to filesystementryMaking, which calls back here to resolve parents, so the
            // two recurse up an entry's ancestor chain.
            return filesystementryMaking(tapeid, obj, backupSolutionEntities);
        }
        /// <summary>
        /// Finds or creates the stored entry on tape tapeid that matches an imported entry,
        /// attaching it under the matching stored parent and replacing its metadata.
        /// </summary>
        private FileSystemEntry filesystementryMaking(long tapeid, FileSystemEntry obj,
            BackupSolutionEntities backupSolutionEntities)
        {
            var name = obj.FileSystemEntryName;
            // A stored parent is one whose lineage plus name plus '/' equals the imported entry's
            // lineage; for example, an entry with Linage2 "/a/b/" matches a stored entry with
            // Linage2 "/a/" and name "b".
            var parent = backupSolutionEntities.FileSystemEntry
                .SingleOrDefault(
                    entry =>
                    entry.TapeId == tapeid && (entry.Linage2 + entry.FileSystemEntryName + "/") == obj.Linage2);
            FileSystemEntry res;
            // With no stored parent, a root entry (null ParentId) is looked up when the imported
            // entry has no parent; otherwise the parent chain is resolved or created recursively
            // first.
            if (parent == null)
            {
                if (obj.FileSystemEntry2 == null)
                {
                    res =
                        backupSolutionEntities.FileSystemEntry.SingleOrDefault(
                            o => o.TapeId == tapeid && o.FileSystemEntryName == name && o.ParentId == null);
                }
                else
                {
                    // A parent created here is added but not saved, so the query that follows
                    // cannot find a child under it and a new child is created.
                    parent = DirectoryLoader1(tapeid, obj.FileSystemEntry2, backupSolutionEntities);
                    res =
                        backupSolutionEntities.FileSystemEntry.SingleOrDefault(
                            o => o.TapeId == tapeid && o.FileSystemEntryName == name && o.ParentId == parent.FileSystemEntryId);
                }
            }
            else
            {
                res =
                    backupSolutionEntities.FileSystemEntry.SingleOrDefault(
                        o => o.TapeId == tapeid && o.FileSystemEntryName == name && o.ParentId == parent.FileSystemEntryId);
            }
            if (res == null)
            {

                // New entries keep their names, flags and times. A directory's size is always 0,
                // whatever the imported size is.
                res = new FileSystemEntry()
                {
                    FileSystemEntry2 = parent,
                    FileSystemEntryName = obj.FileSystemEntryName,
                    IsDirectoryOrFile = obj.IsDirectoryOrFile,
                    Linage = "/",
                    TapeId = tapeid,
                    Size = obj.IsDirectoryOrFile ? 0 : obj.Size,
                    BackupTime = obj.BackupTime,
                    AccessTime = obj.AccessTime,
                    ChangeTime = obj.ChangeTime,
                    CreateTime = obj.CreateTime
                };
                backupSolutionEntities.AddToFileSystemEntry(res);
                metadataloader(res, obj.FileSystemEntry_FileSystemEntryMetaData, backupSolutionEntities);
            }
            else
            {
                // ToArray copies the links first because deleting them changes the collection
                // being enumerated; afterwards the entry's metadata is rebuilt from the imported
                // links only.
                foreach (var o in res.FileSystemEntry_FileSystemEntryMetaData.ToArray())
                    ((ObjectContext)backupSolutionEntities).DeleteObject(o);
                metadataloader(res, obj.FileSystemEntry_FileSystemEntryMetaData, backupSolutionEntities);
            }

            return res;
        }

        /// <summary>
        /// Merges imported metadata into an entry. Each definition is matched by name and group,
        /// and a null group matches a stored null or empty group. Missing definitions, links and
        /// string values are added, and an existing equal value is not added twice.
        /// </summary>
        private void metadataloader(FileSystemEntry fileSystemEntry, EntityCollection<FileSystemEntry_FileSystemEntryMetaData> extendedattributes,
            BackupSolutionEntities backupSolutionEntities)
        {
            // A null collection adds nothing.
            if (extendedattributes != null)
                foreach (var metaData in extendedattributes)
                {
                    var foundOrAdd = metaData.FileSystemEntryMetaData.MetaDataName;
                    var group = metaData.FileSystemEntryMetaData.MetadataGroup;
                    var resmetaData =
                        backupSolutionEntities.FileSystemEntryMetaData.FirstOrDefault(
                            o => o.MetaDataName == foundOrAdd && ((group) == null ? string.IsNullOrEmpty(o.MetadataGroup) : o.MetadataGroup == group));

                    if (resmetaData == null)
                    {
                        // Definitions created on import are always typed as string.
                        resmetaData = new FileSystemEntryMetaData()
                        {
                            MetaDataType = (int)MetaDataType.@string,
                            MetaDataName = foundOrAdd,
                            MetadataGroup = group
                        };
                        backupSolutionEntities.FileSystemEntryMetaData.AddObject(resmetaData);
                    }
                    // Reuses the entry's link to this definition when it has one, so values from
                    // repeated links collect on one link.
                    var res = fileSystemEntry.FileSystemEntry_FileSystemEntryMetaData.FirstOrDefault(
                        o => o.FileSystemEntryMetaData == resmetaData);
                    if (res == null)
                    {
                        res = new FileSystemEntry_FileSystemEntryMetaData()
                        {
                            FileSystemEntryMetaData = resmetaData,
                            FileSystemEntry = fileSystemEntry
                        };
                        fileSystemEntry.FileSystemEntry_FileSystemEntryMetaData.Add(res);
                    }

                    // Null string values are skipped.
                    foreach (var value in metaData.FileSystemEntryMetadataValue)
                        if (value.MetaDataStringValue != null)
                        {
                            var foundOrAdd2 = value.MetaDataStringValue;
                            var resmetaValue =
                                res.
                                FileSystemEntryMetadataValue.FirstOrDefault(kk => kk.MetaDataStringValue == foundOrAdd2);

                            if (resmetaValue == null)
                            {
                                resmetaValue = new FileSystemEntryMetadataValue()
                                {
                                    MetaDataStringValue = value.MetaDataStringValue
                                };
                                res.FileSystemEntryMetadataValue.Add(resmetaValue);
                            }
                        }
                }
        }
        private void import(Stream fileName, ProgressForm1 pf)
        {
            // Reads the same Tape array shape that export writes.
            var ds = new DataContractSerializer(typeof(Tape[]));

            var tapes = (Tape[])ds.ReadObject(fileName);
            fileName.Close();
            // The progress maximum is the total number of entries over all tapes, and it advances
            // once per entry.
            pf.Max = tapes.Sum(tape => tape.FileSystemEntry.Count);
            using (var backupSolutionEntities = (BackupSolutionEntities)_objectContextProvider.GetObjectContext())
            {
                foreach (var tape in tapes)
                {
                    var newtape = tape.CleanClone();
                    // Tapes are matched by name only; an existing tape with that name is reused,
                    // and its entries are merged into it.
                    var foundOrAdd = backupSolutionEntities.Tape.SingleOrDefault(tape1 => tape.TapeName == tape1.TapeName);
                    if (foundOrAdd == null)
                    {
                        // A new tape belongs to the user named in the settings; Single throws when
                        // no such user exists.
                        newtape.UserId =
                            backupSolutionEntities.User.Single(o => o.UserName == Setting.Setting.Settings.UserName).UserId;
                        backupSolutionEntities.Tape.AddObject(newtape);

                        ((ObjectContext)backupSolutionEntities).SaveChanges(SaveOptions.AcceptAllChangesAfterSave);
                    }
                    else
                    {
                        newtape = foundOrAdd;
                    }
                    foreach (var entry in tape.FileSystemEntry)
                    {
                        // Each entry is saved right after it is resolved, so parents created for
                        // earlier entries can be found by the queries for later ones.
                        DirectoryLoader1(newtape.TapeId, entry, backupSolutionEntities);

                        ((ObjectContext)backupSolutionEntities).SaveChanges(SaveOptions.AcceptAllChangesAfterSave);
                        pf.Current++;
                    }
                }
            }
        }

        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The list is found through the context menu that was opened on it.
            var ss = ((ContextMenuStrip)((ToolStripDropDownItem)sender).GetCurrentParent()).SourceControl;
            var sfd = new SaveFileDialog();

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                // Only selected tapes are exported; other selected items are skipped, and their
                // ids are read on the UI thread before the worker starts.
                var tapes =
                    ((ListContainer)ss).SelectedItems.OfType<Tape>().Select(tape => tape.TapeId).ToArray();
                var ddd = new DevExpress.XtraWaitForm.DemoWaitForm();
                ddd.StartPosition = FormStartPosition.CenterParent;
                var k = new Action(
                    delegate
                    {
                        try
                        {
                            export(sfd.OpenFile(), tapes);

                        }
                        catch (Exception eee)
                        {
                            ExceptionSpecialHandler(eee, "delete failed");
                        }
                        // Closing goes through Invoke because the wait form belongs to the UI
                        // thread.
                        ddd.Invoke((new Action(
                            delegate
                                {
                                    ddd.Close();
                                })));
                    });
                // The export starts from Shown, so the wait form's handle exists before the worker
                // calls Invoke on it.
                ddd.Shown += delegate { k.BeginInvoke(k.EndInvoke, null); };
                ddd.ShowDialog();
            }
        }
        private void export(Stream fileName, long[] tapes)
        {
            // Notifications are off. Lazy loading is also off, so the serializer writes only the
            // graph loaded through the include paths below and loads nothing more.
            var backupSolutionEntities = _objectContextProvider.GetObjectContext();
            backupSolutionEntities.DontSendNotify = true;
            backupSolutionEntities.ContextOptions.LazyLoadingEnabled = false;
            Tape[] q;
            using (var queryManager = new QueryManager(backupSolutionEntities))
            {

                // Loads the chosen tapes with their entries, each entry's metadata links, and each
                // link's definition and values, which is exactly what import reads back.
                q = queryManager.GetIQueryable<Tape>("FileSystemEntry", "FileSystemEntry.FileSystemEntry_FileSystemEntryMetaData",
                    "FileSystemEntry.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData",
                    "FileSystemEntry.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue")
                    .Where(tape => tapes.Any(tape1 => tape.TapeId == tape1))
                    .ToArray();

                var serializer = new DataContractSerializer(typeof(Tape[]));
                // The stream is closed right after the array is written; when no tape ids are
                // selected, the query matches no tapes and an empty array is written.
                serializer.WriteObject(fileName, q);
                fileName.Close();
            }
        }
    }
}
