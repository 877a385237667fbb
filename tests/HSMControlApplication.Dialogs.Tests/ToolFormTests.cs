/*
 * Drives three of the console's tool dialogs against the in-process server. It saves the left
 * pane's current place as a named custom view and reopens it. It opens a file-system job's XML
 * request in a text dialog. It adds a global metadata row and reads it back from the server.
 * Dispose deletes the Customs.xml beside the console's assembly, so a view saved here does not
 * carry into a later test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QueryManagerCacheAndNotification;
using Xunit;

namespace HSMControlApplication.Tests
{
    /// <summary>The console's tool dialogs: a custom view, a job's request text, the global metadata.</summary>
    public class ToolFormTests : IDisposable
    {
        public void Dispose()
        {
            // File.Delete does not throw when the file is absent, so this also passes when no view
            // was saved.
            File.Delete(Path.Combine(Path.GetDirectoryName(typeof(HsmCommander).Assembly.Location), "Customs.xml"));
        }

        [Fact]
        public void CustomViewRequestTextAndGlobalMetadata()
        {
            using (new ServerParts())
            using (var console = new ConsoleSession(ServerParts.User, ServerParts.Password))
            {
                // the place the left pane shows is kept as a view under the name asked for
                console.Open("Agents");
                // The pane now shows agent1's resources, and that place is what the menu item
                // saves.
                console.GoDown("agent1");
                // BeginInvoke only posts the click, so this thread stays free to answer the
                // CustomQuery dialog while the handler is still running; Invoke would wait for the
                // handler to return.
                console.Form.BeginInvoke(new Action(() => ConsoleSession.Field<ToolStripMenuItem>(console.Form, "toolStripMenuItem1").PerformClick()));
                JobBuilderTests.Confirm<CustomQuery>(form => form.NewName = "agent1 resources");
                // Switching to another view first makes the next Open really change the pane, so
                // the check proves the saved view restores agent1's resources.
                console.Open("Tapes");
                console.Open("agent1 resources");
                Assert.Equal(new[] { "resource1" }, console.Rows());

                // a file-system job's XML request, shown as text
                console.Open("FileSystemJobs");
                JobBuilderTests.Click(console, "runcontextMenuStrip1", "xmlToolStripMenuItem", "fileSystemJob1");
                TapeInfoForm info = null;
                // The dialog may belong to any thread, so it is looked for among all open forms,
                // for up to 30 seconds; the assignment inside the lambda keeps the form it finds.
                Assert.True(ConsoleSession.WaitFor(() => (info = ConsoleSession.OpenForms().OfType<TapeInfoForm>().FirstOrDefault()) != null));
                // The text box is read through info.Invoke because its controls belong to the
                // dialog's thread; the expected text is the JobRequest that ServerParts seeds.
                Assert.Contains("<FileSystemRequest />", (string)info.Invoke(new Func<string>(() => ConsoleSession.Field<TextBox>(info, "infoTextBox").Text)));

                // a metadata added to the global list is saved on the server
                console.On(f =>
                {
                    // The handler is private, so it is called by reflection with a null sender,
                    // inside On so it runs on the console's UI thread.
                    typeof(HsmCommander).GetMethod("toolStripMenuItem6_DoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { null, EventArgs.Empty });
                    var form = ConsoleSession.OpenForms().OfType<GlobalMetadataForm>().Single();
                    ConsoleSession.Field<Button>(form, "addButton").PerformClick();
                    var grid = ConsoleSession.Field<DataGridView>(form, "metaDataGridView");
                    // Index 0 is taken to be the row addButton just added, so the grid must start
                    // with no rows.
                    grid.Rows[0].Cells[0].Value = "Owner";
                    grid.Rows[0].Cells[1].Value = "Default";
                    grid.Rows[0].Cells[2].Value = 1;
                    ConsoleSession.Field<Button>(form, "saveButton").PerformClick();
                    return 0;
                });
                // The value is read from the server through a fresh query manager rather than from
                // the dialog, so it proves the save reached the server.
                Assert.Equal("Default", StateLessQueryManager.Create(JobBuilderTests.Provider(console)).GetIQueryable<FileSystemEntryMetaData>().Single(o => o.MetaDataName == "Owner").MetadataGroup);
                Assert.Empty(console.Errors);
            }
        }
    }
}
