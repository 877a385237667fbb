/*
 * Drives the console's main form end to end against a running server to check the file-system jobs
 * it builds from menu clicks and from drag and drop. Each test starts ServerParts and a
 * ConsoleSession, then moves through the lists with Open and GoDown. Click selects one row on the
 * left list and clicks an item of a context menu, and Confirm waits for the dialog that follows,
 * fills it on its UI thread and presses OK. Request then polls the console's database for the
 * saved job and deserializes its XML request, and Runs counts the job's run requests, so the
 * assertions see what was actually stored. DragToTheRight reaches Mono's X11 drag-and-drop state
 * through reflection to start a drag on the left list and drop it on the right one.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BackupSolutionSharedLib;
using QueryManagerCacheAndNotification;
using Xunit;

namespace HSMControlApplication.Tests
{
    /// <summary>
    /// The file-system jobs the console builds: a menu item of a list is clicked with a row
    /// selected, the job form (and the run form) are filled and confirmed as a user does, and the
    /// job with its XML request, and on run now its run request, are read back from the server.
    /// </summary>
    public class JobBuilderTests : IDisposable
    {
        /// <summary>
        /// The console saves its open tabs in Customs.xml on closing; a console started on the
        /// deep tabs these tests leave does not come up, so each test's layout goes with it.
        /// </summary>
        public void Dispose()
        {
            // The layout file lies beside the console's assembly, so its path is built from
            // HsmCommander's assembly location; File.Delete does not throw when the file is
            // absent, so a test that never saved a layout still disposes.
            File.Delete(Path.Combine(Path.GetDirectoryName(typeof(HsmCommander).Assembly.Location), "Customs.xml"));
        }

        /// <summary>
        /// A raw copy run at once, a format of the resulting tape row run at once, then a load and
        /// an eject that are only saved.
        /// </summary>
        [Fact]
        public void RawCopyFormatMountAndUnmountOnATapeResource()
        {
            using (new ServerParts())
            using (var console = new ConsoleSession(ServerParts.User, ServerParts.Password))
            {
                // This is done before Agents is opened, so the lists loaded next already read
                // resource1 with its new type and metadata.
                MakeTapeResource(console);
                console.Open("Agents");
                console.GoDown("agent1");
                Click(console, "copycontextMenuStrip1", "twoCopyToolStripMenuItem", "resource1");
                // RunNow true makes a RunForm follow the job form, which is why a second Confirm
                // comes next; the mount loop below sets it false and confirms no RunForm.
                Confirm<FileSystemJobForm>(form => { Set(form, "nameTextBox", "raw1"); form.RunNow = true; });
                Confirm<RunForm>(form => { });
                // Request waits until a job of this name is saved; Item is the typed request,
                // which here must be a raw copy asking for 2 copies.
                Assert.Equal(2, ((FileSystemRequestRawCopy)Request(console, "raw1").Item).NumberOfCopies);
                // The run request is polled rather than read once, because it may appear only
                // after the forms have closed.
                Assert.True(ConsoleSession.WaitFor(() => Runs(console, "raw1") == 1));

                // This goes from agent1's rows into resource1, whose list holds only tape1.
                console.GoDown("resource1");
                Assert.Equal(new[] { "tape1" }, console.Rows());

                Click(console, "FormatcontextMenuStrip1", "formatToolStripMenuItem", "tape1");
                Confirm<FileSystemJobForm>(form => { Set(form, "nameTextBox", "format1"); form.RunNow = true; });
                Confirm<RunForm>(form => { });
                var format = (FileSystemRequestFormat)Request(console, "format1").Item;
                Assert.Equal("backup://agent1/resource1/tape1", format.newName);
                Assert.Equal(FormatEnum.LTFSLimited, format.format);
                Assert.True(ConsoleSession.WaitFor(() => Runs(console, "format1") == 1));

                // The true pass clicks load and the false pass clicks eject; "mount" + true gives
                // the job name "mountTrue", and the false pass gives "mountFalse".
                foreach (var mount in new[] { true, false })
                {
                    Click(console, "FormatcontextMenuStrip1", mount ? "loadToolStripMenuItem" : "ejectToolStripMenuItem", "tape1");
                    Confirm<FileSystemJobForm>(form => { Set(form, "nameTextBox", "mount" + mount); form.RunNow = false; });
                    var current = (FileSystemRequestCurrentTape)Request(console, "mount" + mount).Item;
                    Assert.Equal("backup://agent1/resource1/tape1", current.path);
                    // MountUnMount carries the pass's flag: true for the load, false for the
                    // eject.
                    Assert.Equal(mount, current.MountUnMount);
                    // With RunNow false the job is only saved, so its run count must stay 0.
                    Assert.Equal(0, Runs(console, "mount" + mount));
                }
            }
        }

        /// <summary>
        /// Entries of tape1 are renamed twice, synced, and given a new directory path, and each
        /// saved request is checked.
        /// </summary>
        [Fact]
        public void RenameMoveSyncAndCreateDirectoryOnATapesEntries()
        {
            using (new ServerParts())
            using (var console = new ConsoleSession(ServerParts.User, ServerParts.Password))
            {
                MakeTapeResource(console);
                console.Open("Agents");
                // Going down agent1, then resource1, then tape1 ends on the tape's entries.
                foreach (var row in new[] { "agent1", "resource1", "tape1" })
                    console.GoDown(row);
                Assert.Equal(new[] { "entry1" }, console.Rows());

                // Both this item and renameToolStripMenuItem1 below build a
                // FileSystemRequestRename. This one is run at once, and the next one is only
                // saved.
                Click(console, "metadatecontextMenuStrip1", "renameToolStripMenuItem", "entry1");
                // NewPath is set through the form's property, while the job name goes through its
                // text box.
                Confirm<FileSystemJobForm>(form => { Set(form, "nameTextBox", "move1"); form.NewPath = "dir/renamed"; form.RunNow = true; });
                Confirm<RunForm>(form => { });
                var move = (FileSystemRequestRename)Request(console, "move1").Item;
                // Only the prefix of OldName is checked: it must lie under the tape's path.
                Assert.StartsWith("backup://agent1/resource1/tape1", move.OldName);
                Assert.Equal("dir/renamed", move.NewName);
                Assert.True(ConsoleSession.WaitFor(() => Runs(console, "move1") == 1));

                Click(console, "metadatecontextMenuStrip1", "renameToolStripMenuItem1", "entry1");
                Confirm<FileSystemJobForm>(form => { Set(form, "nameTextBox", "rename1"); form.NewPath = "moved"; form.RunNow = false; });
                Assert.Equal("moved", ((FileSystemRequestRename)Request(console, "rename1").Item).NewName);

                // Syncing the entry saves an enumerate request for the entry's full path, and this
                // job is not run.
                Click(console, "metadatecontextMenuStrip1", "syncToolStripMenuItem", "entry1");
                Confirm<FileSystemJobForm>(form => { Set(form, "nameTextBox", "sync1"); form.RunNow = false; });
                var sync = (FileSystemRequestEnumerateFileSystemEntries)Request(console, "sync1").Item;
                Assert.Equal("backup://agent1/resource1/tape1/entry1", sync.path);
                Assert.Equal(0, Runs(console, "sync1"));

                // a directory made on the tape: its entries, each under the one before
                console.On(f => { ConsoleSession.Field<ToolStripButton>(f, "addButton1").PerformClick(); return 0; });
                // The name "a/b" makes two entries, a and b, one nested in the other.
                Confirm<CreateDirectoryForm>(form => form.DirectoryName = "a/b");
                FileSystemEntry b = null;
                // The lambda assigns b as it polls, so the entry found is kept once it appears
                // after the form closes.
                Assert.True(ConsoleSession.WaitFor(() => (b = StateLessQueryManager.Create(Provider(console)).GetIQueryable<FileSystemEntry>().FirstOrDefault(o => o.FileSystemEntryName == "b")) != null));
                // Single requires exactly one entry named a; a second one, or none, fails the test
                // here.
                var a = StateLessQueryManager.Create(Provider(console)).GetIQueryable<FileSystemEntry>().Single(o => o.FileSystemEntryName == "a");
                Assert.Equal(a.FileSystemEntryId, b.ParentId);
                // The first part of the path is top-level (no parent), b hangs under a, and both
                // lie on the same tape.
                Assert.Null(a.ParentId);
                Assert.Equal(a.TapeId, b.TapeId);
            }
        }

        /// <summary>
        /// An entry of tape1 dragged onto resource1 makes a copy job, first through the job form
        /// and then through the metadata form alone.
        /// </summary>
        [Fact]
        public void CopyByDragAndDropFromATapeToAResource()
        {
            using (new ServerParts())
            using (var console = new ConsoleSession(ServerParts.User, ServerParts.Password))
            {
                // the right pane shows resource1's files, the left one tape1's
                console.On(f =>
                {
                    // The combo box sets what the right pane lists; the item chosen is the one
                    // whose DisplayName is "Agents".
                    var box = ConsoleSession.Field<ToolStripComboBox>(f, "selectionComboBox2");
                    box.SelectedIndex = box.Items.Cast<TabPageControlBackWardNavigationInfo>().ToList().FindIndex(o => o.DisplayName == "Agents");
                    return 0;
                });
                // Double-clicking agent1 and then resource1 in the right list leaves that pane
                // showing resource1's files.
                foreach (var row in new[] { "agent1", "resource1" })
                    console.On(f =>
                    {
                        var list = ConsoleSession.Descendant<BindableListView>(RightList(f));
                        var bounds = list.Items.Cast<ListViewItem>().Single(o => o.Text == row).Bounds;
                        // OnMouseDoubleClick is protected, so it is invoked through reflection, at
                        // a point 2 pixels inside the row's bounds so the click lands on that row.
                        typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 2, bounds.X + 2, bounds.Y + 2, 0) });
                        return 0;
                    });
                // The left pane lists tape1's entries, the source of the drag.
                console.Open("Tapes");
                console.GoDown("tape1");

                DragToTheRight(console, "entry1");
                Confirm<FileSystemJobForm>(form => { Set(form, "nameTextBox", "copy1"); form.RunNow = true; });
                Confirm<RunForm>(form => { });
                var copy = (FileSystemRequestCopy)Request(console, "copy1").Item;
                // The dropped entry is copied to the same name under resource1's path.
                Assert.Equal(new[] { "backup://agent1/resource1/entry1" }, copy.CopyItem.Single().to);
                Assert.True(ConsoleSession.WaitFor(() => Runs(console, "copy1") == 1));

                // with the job form off and the metadata form on, the job is made from the last
                // one's settings and carries the metadata entered
                console.On(f =>
                {
                    ConsoleSession.Field<ToolStripMenuItem>(f, "showFileSystemJobFormToolStripMenuItem").Checked = false;
                    ConsoleSession.Field<ToolStripMenuItem>(f, "showMetaDataToolStripMenuItem").Checked = true;
                    return 0;
                });
                DragToTheRight(console, "entry1");
                // The new metadata row gives the category, the name and the value as "Default",
                // "Owner" and "me".
                Confirm<MetaDataForm>(form => ConsoleSession.Field<DataGridView>(form, "metaDataGridView").Rows.Add("Default", "Owner", "me"));
                FileSystemJob job = null;
                // No name is typed for this job, so it is found by its request XML containing
                // "Owner", polled until it is saved.
                Assert.True(ConsoleSession.WaitFor(() => (job = StateLessQueryManager.Create(Provider(console)).GetIQueryable<FileSystemJob>().FirstOrDefault(o => o.JobRequest.Contains("Owner"))) != null));
                var item = ((FileSystemRequestCopy)FileSystemRequest.deserialize(new StringReader(job.JobRequest)).Item).CopyItem.Single();
                Assert.Equal("me", item.MetaData.Single(o => o.MetaDataName == "Owner").MetaDataValue);
                // The run is looked up under the name the console gave the job.
                Assert.True(ConsoleSession.WaitFor(() => Runs(console, job.FileSystemJobName) == 1));
            }
        }

        /// <summary>
        /// Starts a drag of one row of the left list and drops its data on the right list, leaving
        /// the console's own ItemDrag and DragDrop handlers to build the job.
        /// </summary>
        private static void DragToTheRight(ConsoleSession console, string row)
        {
            // the row is dragged: while Mono's drag loop runs, the dragged data is dropped on
            // the right list and the drag ends (Xvfb has no pointer to release)
            var last = Dnd() == null ? null : Dnd().GetType().GetField("drag_data", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Dnd());
            if (last != null)
                last.GetType().GetField("Data").SetValue(last, null);
            // BeginInvoke queues the drag without waiting, because the drag loop keeps the UI
            // thread busy until the drag ends, and the test thread must stay free to end it.
            console.Form.BeginInvoke(new Action(() =>
            {
                var source = console.CurrentList();
                foreach (ListViewItem item in ConsoleSession.Descendant<BindableListView>(source).Items)
                    item.Selected = item.Text == row;
                // The private ItemDrag handler is called directly, with the left list as its
                // sender.
                typeof(HsmCommander).GetMethod("bindableListView_ItemDrag", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(console.Form, new object[] { source, new ItemDragEventArgs(MouseButtons.Left) });
            }));
            // Data in the drag state shows that the drag loop has started.
            Assert.True(ConsoleSession.WaitFor(() => DragData() != null), "no drag");
            // This second queued call runs while the drag loop is still pumping messages, so the
            // drop happens inside the drag.
            console.Form.BeginInvoke(new Action(() =>
            {
                var dnd = Dnd();
                var data = DragData();
                // Clearing tracking lets the drag loop return once the drop has been handled.
                dnd.GetType().GetField("tracking", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dnd, false);
                // The drag data is wrapped in a new DataObject, and the right list is passed as
                // the sender, with Copy as the effect.
                typeof(HsmCommander).GetMethod("bindableListView_DragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(console.Form, new object[] { RightList(console.Form), new DragEventArgs(new DataObject(data), 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy) });
            }));
        }

        private static ListContainer RightList(HsmCommander form)
        {
            // The right pane is the selected tab of tabControl2, which must hold exactly one
            // ListContainer.
            return ConsoleSession.Field<TabControl>(form, "tabControl2").SelectedTab.Controls.OfType<ListContainer>().Single();
        }

        /// <summary>Mono's X11 drag and drop, and the data of the drag it runs.</summary>
        private static object Dnd()
        {
            // XplatUI's static driver field holds the platform driver, whose Dnd field carries the
            // drag state.
            var driver = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetField("driver", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // Both Static and Instance are given, so the field is found either way it is declared.
            return driver.GetType().GetField("Dnd", BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic).GetValue(driver);
        }

        /// <summary>
        /// Each step returns null when a part is missing, so this can be polled before any drag has
        /// started.
        /// </summary>
        private static object DragData()
        {
            var dnd = Dnd();
            var dragData = dnd == null ? null : dnd.GetType().GetField("drag_data", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dnd);
            return dragData == null ? null : dragData.GetType().GetField("Data").GetValue(dragData);
        }

        /// <summary>resource1 becomes a tape device that takes tapes of format 1, as tape1.</summary>
        private static void MakeTapeResource(ConsoleSession console)
        {
            // The change goes through the console's own object context, so the console's later
            // queries see it.
            using (var queryManager = new QueryManager(Provider(console).GetObjectContext()))
            {
                var resource = queryManager.GetIQueryable<AgentResource>().Single(o => o.AgentResourceName == "resource1");
                resource.ResourceType = 3;
                // SupportingFormats "1" is stored as metadata of the resource.
                queryManager.Add(new AgentResourceMetaData { AgentResourceId = resource.AgentResourceId, MetadataName = "SupportingFormats", MetadataValue = "1" });
                // A single SaveChanges1 writes both the new resource type and the metadata row.
                queryManager.SaveChanges1();
            }
        }

        /// <summary>
        /// Reads the console's private provider, so the test's queries use the same connection as
        /// the console.
        /// </summary>
        internal static ObjectContextProvider Provider(ConsoleSession console)
        {
            return ConsoleSession.Field<ObjectContextProvider>(console.Form, "_objectContextProvider");
        }

        /// <summary>Shows a context menu of the console on the left pane's list with the given row selected, and clicks its item.</summary>
        internal static void Click(ConsoleSession console, string menu, string item, string row)
        {
            console.On(f =>
            {
                var list = console.CurrentList();
                // Only the row whose text equals row ends up selected; every other row is
                // deselected.
                foreach (ListViewItem listItem in ConsoleSession.Descendant<BindableListView>(list).Items)
                    listItem.Selected = listItem.Text == row;
                // a right click shows the menu and names the list as its source (Mono's Show alone leaves SourceControl empty)
                var strip = ConsoleSession.Field<ContextMenuStrip>(f, menu);
                strip.GetType().GetMethod("SetSourceControl", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(strip, new object[] { list });
                strip.Show(list, new System.Drawing.Point(1, 1));
                // The click goes to the menu item field of the form, after the menu is shown for
                // the list.
                ConsoleSession.Field<ToolStripMenuItem>(f, item).PerformClick();
                return 0;
            });
        }

        /// <summary>Waits for the dialog, fills it on its own thread and presses its OK button.</summary>
        internal static void Confirm<T>(Action<T> fill) where T : Form
        {
            T form = null;
            // The first visible form of type T is taken; on a timeout the message lists every open
            // form's type with its visibility.
            Assert.True(ConsoleSession.WaitFor(() => (form = ConsoleSession.OpenForms().OfType<T>().FirstOrDefault(o => o.Visible)) != null), typeof(T).Name + " not shown; open: " + string.Join(",", ConsoleSession.OpenForms().Select(o => o.GetType().Name + o.Visible)));
            // Invoke runs the fill and the OK click on the form's thread and returns once both are
            // done.
            form.Invoke(new Action(() =>
            {
                fill(form);
                // Single requires exactly one button labelled "OK" anywhere in the form.
                Descendants(form).OfType<Button>().Single(o => o.Text == "OK").PerformClick();
            }));
            // A form counts as closed once it is either disposed or hidden.
            Assert.True(ConsoleSession.WaitFor(() => form.IsDisposed || !form.Visible), typeof(T).Name + " not closed");
        }

        /// <summary>
        /// Walks the controls depth first, yielding each parent before its children.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        internal static void Set(Form form, string field, string text)
        {
            // The control is found by field name, and its Text is set as typing would set it.
            ConsoleSession.Field<Control>(form, field).Text = text;
        }

        /// <summary>The request of the saved file-system job of that name, read from its XML.</summary>
        internal static FileSystemRequest Request(ConsoleSession console, string name)
        {
            FileSystemJob job = null;
            // The job is polled by name, since the save may come after the dialog closes; the
            // message names the missing job.
            Assert.True(ConsoleSession.WaitFor(() => (job = StateLessQueryManager.Create(Provider(console)).GetIQueryable<FileSystemJob>().FirstOrDefault(o => o.FileSystemJobName == name)) != null), name + " not saved");
            return FileSystemRequest.deserialize(new StringReader(job.JobRequest));
        }

        internal static int Runs(ConsoleSession console, string name)
        {
            // Counts the RunningJobRequest rows whose job has that name; it is 0 when there are
            // none.
            return StateLessQueryManager.Create(Provider(console)).GetIQueryable<RunningJobRequest>().Count(o => o.FileSystemJob.FileSystemJobName == name);
        }
    }
}
