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
    public class JobBuilderTests
    {
        [Fact]
        public void FormatMountAndUnmountATapeOfATapeResource()
        {
            using (new ServerParts())
            using (var console = new ConsoleSession(ServerParts.User, ServerParts.Password))
            {
                // resource1 becomes a tape device that takes tapes of format 1, as tape1
                using (var queryManager = new QueryManager(Provider(console).GetObjectContext()))
                {
                    var resource = queryManager.GetIQueryable<AgentResource>().Single(o => o.AgentResourceName == "resource1");
                    resource.ResourceType = 3;
                    queryManager.SaveChanges1();
                    queryManager.Add(new AgentResourceMetaData { AgentResourceId = resource.AgentResourceId, MetadataName = "SupportingFormats", MetadataValue = "1" });
                    queryManager.SaveChanges1();
                }
                console.Open("Agents");
                console.GoDown("agent1");
                console.GoDown("resource1");
                Assert.Equal(new[] { "tape1" }, console.Rows());

                Click(console, "FormatcontextMenuStrip1", "formatToolStripMenuItem", "tape1");
                Confirm<FileSystemJobForm>(form => { Set(form, "nameTextBox", "format1"); form.RunNow = true; });
                Confirm<RunForm>(form => { });
                var format = (FileSystemRequestFormat)Request(console, "format1").Item;
                Assert.Equal("backup://agent1/resource1/tape1", format.newName);
                Assert.Equal(FormatEnum.LTFSLimited, format.format);
                Assert.True(ConsoleSession.WaitFor(() => Runs(console, "format1") == 1));

                foreach (var mount in new[] { true, false })
                {
                    Click(console, "FormatcontextMenuStrip1", mount ? "loadToolStripMenuItem" : "ejectToolStripMenuItem", "tape1");
                    Confirm<FileSystemJobForm>(form => { Set(form, "nameTextBox", "mount" + mount); form.RunNow = false; });
                    var current = (FileSystemRequestCurrentTape)Request(console, "mount" + mount).Item;
                    Assert.Equal("backup://agent1/resource1/tape1", current.path);
                    Assert.Equal(mount, current.MountUnMount);
                    Assert.Equal(0, Runs(console, "mount" + mount));
                }
            }
        }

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
                foreach (ListViewItem listItem in ConsoleSession.Descendant<BindableListView>(list).Items)
                    listItem.Selected = listItem.Text == row;
                // a right click shows the menu and names the list as its source (Mono's Show alone leaves SourceControl empty)
                var strip = ConsoleSession.Field<ContextMenuStrip>(f, menu);
                strip.GetType().GetMethod("SetSourceControl", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(strip, new object[] { list });
                strip.Show(list, new System.Drawing.Point(1, 1));
                ConsoleSession.Field<ToolStripMenuItem>(f, item).PerformClick();
                return 0;
            });
        }

        /// <summary>Waits for the dialog, fills it on its own thread and presses its OK button.</summary>
        internal static void Confirm<T>(Action<T> fill) where T : Form
        {
            T form = null;
            Assert.True(ConsoleSession.WaitFor(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(o => o.Visible)) != null), typeof(T).Name + " not shown; open: " + string.Join(",", Application.OpenForms.Cast<Form>().Select(o => o.GetType().Name + o.Visible)));
            form.Invoke(new Action(() =>
            {
                fill(form);
                Descendants(form).OfType<Button>().Single(o => o.Text == "OK").PerformClick();
            }));
            Assert.True(ConsoleSession.WaitFor(() => form.IsDisposed || !form.Visible), typeof(T).Name + " not closed");
        }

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
            ConsoleSession.Field<Control>(form, field).Text = text;
        }

        /// <summary>The request of the saved file-system job of that name, read from its XML.</summary>
        internal static FileSystemRequest Request(ConsoleSession console, string name)
        {
            FileSystemJob job = null;
            Assert.True(ConsoleSession.WaitFor(() => (job = StateLessQueryManager.Create(Provider(console)).GetIQueryable<FileSystemJob>().FirstOrDefault(o => o.FileSystemJobName == name)) != null), name + " not saved");
            return FileSystemRequest.deserialize(new StringReader(job.JobRequest));
        }

        internal static int Runs(ConsoleSession console, string name)
        {
            return StateLessQueryManager.Create(Provider(console)).GetIQueryable<RunningJobRequest>().Count(o => o.FileSystemJob.FileSystemJobName == name);
        }
    }
}
