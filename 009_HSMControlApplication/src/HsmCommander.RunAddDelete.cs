/*
 * Creates, schedules and deletes data entities from this form, and keeps the lists on both tab
 * controls in step with the changes the data layer reports. Add, CreatePromptForm, JobRun and
 * DeleteAsync set up the same way: each takes a fresh context from _objectContextProvider, sets
 * DontSendNotify, wraps the context in a QueryManager and hooks its added, changed and deleted
 * events to this form's handlers before doing any work. onEntityChanged and onEntityDeleted are
 * two of those handlers, and they push a replaced or removed object into every observable list
 * reachable from the open tab pages. Delete asks the user to confirm and then runs DeleteAsync on
 * a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrinoDor;
using System.ServiceModel;
using DataToBusinessSynthesizer;
using QueryManagerCacheAndNotification;
using GALROVEL.Utility.Collections;
using GALROVEL.Utility;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.SqlClient;
using System.Xml.Serialization;


namespace HSMControlApplication
{
    public partial class HsmCommander : DevExpress.XtraEditors.XtraForm, BrinoDor.DataServiceNotificatorInterface
    {
        /// <summary>
        /// Shows the prompt passed in as tag, with the prompt reloaded through its own context, and
        /// stores the user's yes or no answer. A null tag does nothing.
        /// </summary>
        private void CreatePromptForm(object tag)
        {
            try
            {
                var context = _objectContextProvider.GetObjectContext();
                // Every method here sets this flag on its new context before wrapping it in a
                // QueryManager, so that the surrounding pattern stays the same in each method.
                context.DontSendNotify = true;
                using (var queryManager = new QueryManager(context))
                {
                    // These subscriptions last only as long as this QueryManager, and the using
                    // block disposes of it when the method ends.
                    queryManager.entityAdded += onEntityAdded;
                    queryManager.entityChanged += onEntityChanged;
                    queryManager.entityDeleted += onEntityDeleted;
                    if (tag != null)
                    {
                        // Single throws if no prompt with this id exists, and the outer catch
                        // reports it under "CreatePromptForm". The tag must be a Prompt, because
                        // the cast is not checked.
                        // The key is read before the query: Entity Framework can't translate the
                        // cast of the object-typed tag inside it.
                        var promptId = (tag as Prompt).PromptId;
                        var prompt = queryManager.GetIQueryable<Prompt>().Single(prompt1 => prompt1.PromptId == promptId);


                        // The dialog edits the prompt loaded by this context, not the tag object,
                        // so the answer below is saved through this query manager.
                        var result = new PromptForm(prompt) { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent }.ShowDialog();
                        // Only Yes and No are saved. Closing the dialog any other way leaves
                        // PromptAnswer unchanged and saves nothing.
                        if (result == System.Windows.Forms.DialogResult.Yes)
                        {
                            prompt.PromptAnswer = true;
                            try
                            {
                                
                                // A failed save is reported here with its own message and does not
                                // reach the outer catch.
                                queryManager.SaveChanges1(); 
                            }
                            catch (Exception e)
                            {
                                ExceptionSpecialHandler(e, "there is an error in creating prompt form");
                            }
                        }
                        else if (result == System.Windows.Forms.DialogResult.No)
                        {
                            prompt.PromptAnswer = false;
                            try
                            {

                                queryManager.SaveChanges1();
                            }
                            catch (Exception e)
                            {
                                ExceptionSpecialHandler (e , "failed to connect to server");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionSpecialHandler (e, "CreatePromptForm");
            }
        }

        /// <summary>
        /// Handler for the query manager's entityChanged event. Every tab page's Tag must be a
        /// TabPageControlBackWardNavigationInfo, or the cast throws. Each step of each page's
        /// navigation Path contributes its list's DataSource. Only sources that implement
        /// IEnhancedObservable are kept, and Union removes duplicates, so a list that is shared by
        /// both tab controls or by several steps is updated once.
        /// </summary>
        public void onEntityChanged(object old,object obj , string type, string user)
        {
            foreach (var cont in tabControl1.TabPages.OfType<TabPage>().SelectMany(o => (((TabPageControlBackWardNavigationInfo)o.Tag).Path.Select(p => p.ListContainer.DataSource)).OfType<IEnhancedObservable>()).Union(tabControl2.TabPages.OfType<TabPage>().SelectMany(o => (((TabPageControlBackWardNavigationInfo)o.Tag).Path.Select(p => p.ListContainer.DataSource)).OfType<IEnhancedObservable>())))
            {
                // Swaps the old instance for the new one in each list. What happens when a list
                // does not hold old depends on the unshown IEnhancedObservable implementation.
                cont.Replace(old, obj);
            }
        }
        

        /// <summary>
        /// Asks once for the schedule in a RunForm and then queues one RunningJobRequest for each
        /// selected object. Each object can be a FileSystemJob, a Report or a RunningJobRequest,
        /// and all three yield a FileSystemJobId.
        /// </summary>
        private void JobRun(List<Object> objs)
        {
            try
            {
                var context = _objectContextProvider.GetObjectContext();
                context.DontSendNotify = true;
                using (var queryManager = new QueryManager(context))
                {
                    queryManager.entityAdded += onEntityAdded;
                    queryManager.entityChanged += onEntityChanged;
                    queryManager.entityDeleted += onEntityDeleted;
                    var form = new RunForm();
                    form.StartPosition = FormStartPosition.CenterParent;
                    // Any result other than OK cancels the whole batch before anything is added.
                    if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        foreach (var item in objs)
                        {
                            long? id = null;
                            if (item is FileSystemJob)
                            {
                                id = (item as FileSystemJob).FileSystemJobId;
                            }
                            else if(item is Report)
                            {
                                id = (item as Report).FileSystemJobId;
                            }
                            else if (item is RunningJobRequest)
                            {
                                id = (item as RunningJobRequest).FileSystemJobId;
                            }
                            else
                            {
                                MessageBox.Show("");
                                return;
                            }
                            

                            // Every request in the batch gets the same ScheduledIn, ScheduleOut
                            // and PromptExpirationTimeSpan from the one dialog, and starts with
                            // Progress and Status at 0.
                            RunningJobRequest runningJobRequest = new RunningJobRequest();
                            runningJobRequest.ScheduledIn = form.ScheduledIn;
                            runningJobRequest.ScheduleOut = form.ScheduleOut;
                            runningJobRequest.PromptExpirationTimeSpan = form.PromptExpirationTimeSpan;
                            runningJobRequest.FileSystemJobId = id.Value;
                            runningJobRequest.Progress = 0;
                            runningJobRequest.Status = 0;
                            queryManager.Add(runningJobRequest);
                            try
                            {
                                // Each request is saved on its own, so a failure affects only that
                                // object and the loop goes on with the next one.
                                queryManager.SaveChanges1();
                            }
                            catch(Exception e)
                            {
                                // A request that fails to save would otherwise stay in the Added
                                // state in this context, and the next iteration's SaveChanges1
                                // would try to insert it again. Detaching it drops it.
                                context.Detach(runningJobRequest);
                                ExceptionSpecialHandler(e, "error in connecting to server or in schedulein");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionSpecialHandler (e, "JobRun");
            }
        }

        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so clearing the combo box does not
            // start navigation.
            if (selectionComboBox2.SelectedIndex != -1)
            {
                // Passes tabControl2 and the navigation info stored as the selected item to
                // BeforeComboSelection.
                BeforeComboSelection(tabControl2, selectionComboBox2.Items[selectionComboBox2.SelectedIndex] as TabPageControlBackWardNavigationInfo, true, false);    
            }
            
        }

        /// <summary>
        /// Creates a new entity chosen by backwardObject. backwardObject is either a Selections
        /// value, which names a top-level list, or an entity instance, which is the parent the new
        /// item is added under. The branches are tested in order, and the entity checks use exact
        /// type equality, so an object of a derived type matches none of them and reaches the final
        /// message. This method has no outer catch, so a failure in a dialog or in the user lookups
        /// reaches the caller.
        /// </summary>
        private void Add(object backwardObject)
        {
            var context = _objectContextProvider.GetObjectContext();
            context.DontSendNotify = true;
            using (var queryManager = new QueryManager(context))
            {
                queryManager.entityAdded += onEntityAdded;
                queryManager.entityChanged += onEntityChanged;
                queryManager.entityDeleted += onEntityDeleted;
                System.Windows.Forms.DialogResult result;

                // The return comes after the event subscriptions, but the using block still
                // disposes of the query manager.
                if (backwardObject == null)
                {
                    return;
                }
                else if (backwardObject.Equals(Selections.Agents))
                {
                    var agent = new Agent();
                    result = new AgentForm(agent) { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent }.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        // Single requires exactly one User whose UserName equals the configured
                        // setting. With none or with several it throws, and this method does not
                        // catch that.
                        agent.User = queryManager.GetIQueryable<User>().Single(o => o.UserName == Setting.Setting.Settings.UserName);
                        agent.IsOnline = false;
                        queryManager.Add(agent);
                        try
                        {
                            
                            queryManager.SaveChanges1();
                        }
                        catch (Exception e)
                        {
                            ExceptionSpecialHandler(e, "connection failed or somthing wrong in agent values");
                        }
                    }
                }
                else if (backwardObject.Equals(Selections.AgentPools))
                {
                    var agentPool = new AgentPool();
                    result = new AgentPoolForm(agentPool) { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent }.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        agentPool.User = queryManager.GetIQueryable<User>().Single(o => o.UserName == Setting.Setting.Settings.UserName); 
                        agentPool.OnlyForMe = false;
                        queryManager.Add(agentPool);
                        try
                        {
                            
                            queryManager.SaveChanges1();
                        }
                        catch (Exception e)
                        {
                            ExceptionSpecialHandler(e, "connection failed or somthing wrong in Agentpool values");
                        }
                    }
                }
                else if (backwardObject.GetType().Equals(typeof(AgentPool)))
                {
                    // Parent is an agent pool: a new agent is created and linked to that pool in
                    // the same save.
                    var agent = new Agent();
                    result = new AgentForm(agent) { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent }.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        agent.User = queryManager.GetIQueryable<User>().Single(o => o.UserName == Setting.Setting.Settings.UserName);
                        agent.IsOnline = false;
                        // The join row references the new agent object rather than an id, because
                        // the agent has no key until it is saved. Both rows go to the database in
                        // one SaveChanges1 call, and the pool side is set by AgentPoolId.
                        var joinSpec = new Agent_AgentPool();
                        joinSpec.Agent = agent;
                        joinSpec.AgentPoolId = (backwardObject as AgentPool).AgentPoolId;
                        queryManager.Add(agent);
                        queryManager.Add(joinSpec);

                        try
                        {
                            
                            queryManager.SaveChanges1();
                        }
                        catch (Exception e)
                        {
                            ExceptionSpecialHandler(e, "connection failed or in agent already exists");
                        }
                    }

                }

                else if (backwardObject.Equals(Selections.Jobs))
                {
                    var job = new Job();
                    // JobForm and AgentResourceForm also get the query manager, so anything they
                    // load or attach belongs to this same context.
                    result = new JobForm(job, queryManager) { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent }.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        job.User = queryManager.GetIQueryable<User>().Single(o => o.UserName == Setting.Setting.Settings.UserName);
                        queryManager.Add(job);
                        try
                        {
                            
                            queryManager.SaveChanges1();
                        }
                        catch (Exception e)
                        {
                            ExceptionSpecialHandler(e, "connection failed or somthing wrong in job values");
                        }
                    }
                }
                else if (backwardObject.GetType().Equals(typeof(Agent)))
                {
                    var agentResource = new AgentResource();
                    result = new AgentResourceForm(agentResource, queryManager) { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent }.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        // Parent is an agent: the new resource is tied to it by id, with the
                        // nullable or wider AgentId cast to long.
                        agentResource.AgentId = (long)(backwardObject as Agent).AgentId;
                        queryManager.Add(agentResource);
                        try
                        {
                            
                            queryManager.SaveChanges1();
                        }
                        catch (Exception e)
                        {
                            ExceptionSpecialHandler(e, "connection failed or somthing wrong in agent resource values");
                        }
                    }
                }
                else if (backwardObject.Equals(Selections.Tapes))
                {
                    var tape = new Tape();
                    result = new TapeForm(tape) { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent }.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        tape.User = queryManager.GetIQueryable<User>().Single(o => o.UserName == Setting.Setting.Settings.UserName); 
                        tape.OnlyForMe = false;
                        queryManager.Add(tape);
                        try
                        {
                            
                            queryManager.SaveChanges1();
                        }
                        catch (Exception e)
                        {
                            ExceptionSpecialHandler(e, "connection failed or tape already exists");
                        }
                    }
                }
                else if (backwardObject.Equals(Selections.TapePools))
                {
                    var tapePool = new TapePool();
                    result = new TapePoolForm(tapePool) { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent }.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        tapePool.User = queryManager.GetIQueryable<User>().Single(o => o.UserName == Setting.Setting.Settings.UserName); 
                        tapePool.OnlyForMe = false;
                        queryManager.Add(tapePool);
                        try
                        {
                            
                            queryManager.SaveChanges1();
                        }
                        catch (Exception e)
                        {
                            ExceptionSpecialHandler(e, "connection failed or somthing wrong in tape pool values");
                        }
                    }
                }
                    
                else if (backwardObject.GetType().Equals(typeof(TapePool)))
                {
                    var tape = new Tape();
                    result = new TapeForm(tape) { StartPosition = System.Windows.Forms.FormStartPosition.CenterParent }.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        tape.User = queryManager.GetIQueryable<User>().Single(o => o.UserName == Setting.Setting.Settings.UserName); 
                        tape.OnlyForMe = false;
                        // Same pattern as the agent pool branch: the new tape and its
                        // Tape_TapePool link are saved together, with the link pointing at the
                        // tape object.
                        var joinSpec = new Tape_TapePool();
                        joinSpec.TapePoolId = (backwardObject as TapePool).TapePoolId;
                        joinSpec.Tape = tape;
                        queryManager.Add(tape);
                        queryManager.Add(joinSpec);
                        try
                        {
                            
                            queryManager.SaveChanges1();
                        }
                        catch (Exception e)
                        {
                            ExceptionSpecialHandler(e, "connection failed or tape already exists");
                        }
                    }
                }
                else if (backwardObject.GetType().Equals(typeof(FileSystemEntry)) || backwardObject.GetType().Equals(typeof(Tape)))
                {
                    CreateDirectoryForm form = new CreateDirectoryForm();
                    form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        if (!String.IsNullOrEmpty(form.DirectoryName))
                        {
                            // Under a tape the first level has no parent entry. Under a directory
                            // it nests inside that directory.
                            var parent = backwardObject.GetType().Equals(typeof(Tape)) ? null : (backwardObject as FileSystemEntry);
                            // Splitting on '/' with RemoveEmptyEntries ignores doubled, leading
                            // and trailing slashes. For example, "a//b/" gives two levels, "a" and
                            // then "b" inside "a".
                            foreach (var name in form.DirectoryName.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                // IsDirectoryOrFile true marks a directory, which matches how
                                // DeleteAsync treats the flag. ParentId is null only for the first
                                // level under a tape, and every level inherits the TapeId of its
                                // first parent. All four timestamps are local DateTime.Now values.
                                var entry = new FileSystemEntry() { FileSystemEntryName = name, IsDirectoryOrFile = true, ParentId = parent != null ? (long?)parent.FileSystemEntryId : null, TapeId = parent == null ? (backwardObject as Tape).TapeId : parent.TapeId, BackupTime = DateTime.Now, AccessTime = DateTime.Now, ChangeTime = DateTime.Now, CreateTime = DateTime.Now };
                                queryManager.Add(entry);
                                try
                                {
                                    // Each level is saved before the next one is built, so its
                                    // FileSystemEntryId is available when it becomes the parent
                                    // below.
                                    queryManager.SaveChanges1();
                                }
                                catch (Exception e)
                                {
                                    ExceptionSpecialHandler (e, "connection failed or directory already exists");
                                    // Stops at the first failed level. Levels that were already
                                    // saved stay in place.
                                    return;
                                }
                                parent = entry;
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Adding this item not supported");
                }
            }
        }

        /// <summary>
        /// delete method with deleteingObject dynamically casted and handled
        /// </summary>
        /// <param name="backwardObject"></param>
        /// <param name="deletingObject"></param>
        private void Delete(Object backwardObject, Object[] deletingObject)
        {
            // Only an explicit Yes goes on to delete. Anything else returns with nothing changed.
            if (MessageBox.Show("You are about to deleting an object ,are you sure?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                return;
            }
            var deleteasync = new Action<object, object[]>(DeleteAsync);
            
            // BeginInvoke runs DeleteAsync on a thread-pool thread and returns at once. EndInvoke
            // is passed as the completion callback, so the call is closed when DeleteAsync
            // finishes. DeleteAsync catches its own exceptions.
            deleteasync.BeginInvoke(backwardObject, deletingObject, deleteasync.EndInvoke  , null);
        }

        /// <summary>
        /// Deletes each object in deletingObject, and what it deletes depends on backwardObject,
        /// the list or parent the objects were shown under. Each object gets its own SaveChanges1,
        /// so one failure does not undo the deletes already saved.
        /// </summary>
        private void DeleteAsync(object backwardObject , object[] deletingObject)
        {
            try
            {
                var context = _objectContextProvider.GetObjectContext();
                context.DontSendNotify = true;
                using (var queryManager = new QueryManager(context))
                {
                    queryManager.entityAdded += onEntityAdded;
                    queryManager.entityChanged += onEntityChanged;
                    queryManager.entityDeleted += onEntityDeleted;
                    if (backwardObject == null)
                    {
                        return;
                    }
                    bool error = false;
                    Exception failEx=null;
                    // A failure on one object is remembered, and the loop goes on. Only the last
                    // exception is reported, once, after the loop.
                    foreach (var item in deletingObject)
                    {
                        try
                        {
                            // Under the Reports list, deleting a report removes every
                            // RunningJobRequest for the same FileSystemJobId whose Status is 2.
                            // Requests with any other status are kept.
                            if (backwardObject is Selections && (Selections)backwardObject == Selections.Reports)
                            {
                                if (item is Report)
                                {
                                    var runningJobRequest = item as Report;
                                    foreach (var reports in queryManager.GetIQueryable<RunningJobRequest>().Where(o => o.FileSystemJobId == runningJobRequest.FileSystemJobId && o.Status == 2))
                                        queryManager.Delete(reports);
                                }

                            }
                            else if (backwardObject is AgentPool)
                            {
                                if (item is Agent)
                                {
                                    // Under an agent pool only the Agent_AgentPool link row is
                                    // deleted, and the agent itself stays. SingleOrDefault returns
                                    // null when there is no link, and then nothing is deleted. It
                                    // throws when there is more than one link.
                                    var ag_apj = queryManager.GetIQueryable<Agent_AgentPool>().SingleOrDefault(o => o.AgentId == (item as Agent).AgentId && o.AgentPoolId == (backwardObject as AgentPool).AgentPoolId);
                                    if (ag_apj != null)
                                        queryManager.Delete(ag_apj);
                                }
                            }
                            else if (backwardObject is TapePool)
                            {
                                if (item is Tape)
                                {
                                    // Same rule for tapes under a tape pool: only the
                                    // Tape_TapePool link row is removed.
                                    var ta_tpj = queryManager.GetIQueryable<Tape_TapePool>().SingleOrDefault(o => o.TapeId == (item as Tape).TapeId && o.TapePoolId == (backwardObject as TapePool).TapePoolId);
                                    if (ta_tpj != null)
                                        queryManager.Delete(ta_tpj);
                                }
                            }
                            else if (backwardObject is FileSystemJob)
                            {
                                // Under a file system job nothing is deleted, and only a message
                                // is shown.
                                MessageBox.Show("impossible");
                            }
                            else if (item is FileSystemEntry)
                            {

                                if (!(item as FileSystemEntry).IsDirectoryOrFile)
                                {
                                    // The item comes from a list bound to another context.
                                    // GetObjectByKey returns this context's own instance, which
                                    // the query manager can delete, and it throws if the row no
                                    // longer exists.
                                    var fileObject = context.GetObjectByKey((item as FileSystemEntry).EntityKey);
                                    queryManager.Delete(fileObject as EntityObject);
                                }
                                else
                                {
                                    //delete children it self

                                    var dir = (FileSystemEntry)context.GetObjectByKey((item as FileSystemEntry).EntityKey);
                                    //one large query to get the files
                                    foreach (var entry in queryManager.GetIQueryable<FileSystemEntry>().Where(entry => entry.TapeId == dir.TapeId && entry.Linage2.StartsWith(dir.Linage2 + dir.FileSystemEntryName + "/")))
                                        queryManager.Delete(entry);
                                    // The directory itself is deleted after its contents, and all
                                    // of these deletes are saved by the single SaveChanges1 below.
                                    queryManager.Delete(dir);
                                }
                            }
                            else
                            {
                                // Any other item must be an EntityObject. It is reloaded by key
                                // into this context and deleted.
                                var deleteObj = context.GetObjectByKey((item as EntityObject).EntityKey);
                                queryManager.Delete(deleteObj as EntityObject);

                            }
                            // This save also runs when a branch deleted nothing, for example when
                            // no link row was found.
                            queryManager.SaveChanges1();
                        }
                        catch (Exception e)
                        {
                            // AcceptAllChanges marks the failed deletes as done in this context,
                            // so the next item's save does not send them again. The database rows
                            // stay as they were.
                            context.AcceptAllChanges();
                            failEx = e;
                            error = true;
                        }
                    }
                    if (error)
                        ExceptionSpecialHandler(failEx, "some of deletes wasnt succeeded");
                }
            }
            catch (Exception e)
            {
                // Only errors from outside the per-object loop reach this point, such as getting
                // the context. The FileSystemJobs selection gets its own message.
                if (backwardObject is Selections && (Selections)backwardObject == Selections.FileSystemJobs)
                {
                    
                    ExceptionSpecialHandler(e, "There are RunningJobs in the queue , delete them first or cannot connect to database");
                }
                else
                {
                    ExceptionSpecialHandler (e, "error in delete");
                }
            }
        }

        /// <summary>
        /// Handler for the query manager's entityDeleted event. It collects lists the same way as
        /// onEntityChanged, so the same Tag cast rule and duplicate removal apply.
        /// </summary>
        public void onEntityDeleted(object obj, string type, string user)
        {
            foreach (var cont in tabControl1.TabPages.OfType<TabPage>().SelectMany(o => (((TabPageControlBackWardNavigationInfo)o.Tag).Path.Select(p => p.ListContainer.DataSource)).OfType<IEnhancedObservable>()).Union(tabControl2.TabPages.OfType<TabPage>().SelectMany(o => (((TabPageControlBackWardNavigationInfo)o.Tag).Path.Select(p => p.ListContainer.DataSource)).OfType<IEnhancedObservable>())))
            {
                // Removes the deleted object from each distinct observable list found on either
                // tab control.
                cont.Remove(obj);
            }
        }

    }
}
