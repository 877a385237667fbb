/*
 * Drives the console's search form twice, once as a list filter and once as a file search, and
 * checks the rows it leaves in the current list. A second tape is added straight to the database
 * so the filter has something to remove. Find waits for a visible search form that hosts the given
 * search control, types into it, starts the search and closes the form. The layout file is deleted
 * after the test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QueryManagerCacheAndNotification;
using Xunit;

namespace HSMControlApplication.Tests
{
    /// <summary>The list filter and the file search, both through the console's search form.</summary>
    public class SearchFormTests : IDisposable
    {
        public void Dispose()
        {
            File.Delete(Path.Combine(Path.GetDirectoryName(typeof(HsmCommander).Assembly.Location), "Customs.xml"));
        }

        [Fact]
        public void FiltersTheTapesAndSearchesTheirFiles()
        {
            using (new ServerParts())
            using (var console = new ConsoleSession(ServerParts.User, ServerParts.Password))
            {
                // Single requires exactly one user; the new tape is given that user's id.
                using (var queryManager = new QueryManager(JobBuilderTests.Provider(console).GetObjectContext()))
                {
                    var userId = queryManager.GetIQueryable<User>().Single().UserId;
                    queryManager.Add(new Tape { TapeName = "tape2", TapeCapacity = 100, TapeRemaining = 100, TapeFormat = 1, UserId = userId });
                    queryManager.SaveChanges1();
                }
                console.Open("Tapes");
                // Both tapes must be listed before filtering, so that a one-row result shows the
                // filter worked.
                Assert.True(ConsoleSession.WaitFor(() => console.Rows().Length == 2));

                // the filter button of the list's header: tapes whose name holds "2"
                console.Form.BeginInvoke(new Action(() => ConsoleSession.Field<Button>(ConsoleSession.Descendant<HeaderControl>(console.CurrentList()), "_filterButton").PerformClick()));
                Find<SimpleSearchControls.TapeSimpleSearchControl>("2");
                Assert.True(ConsoleSession.WaitFor(() => console.Rows().SequenceEqual(new[] { "tape2" })), string.Join(",", console.Rows()));

                // the search button: the files on the tapes whose name holds "entry"
                console.Form.BeginInvoke(new Action(() => ConsoleSession.Field<ToolStripButton>(console.Form, "searchButton1").PerformClick()));
                // Searching for "entry" must leave only entry1 in the list.
                Find<SimpleSearchControls.FileSystemEntrySimpleSearchControl>("entry");
                Assert.True(ConsoleSession.WaitFor(() => console.Rows().SequenceEqual(new[] { "entry1" })), string.Join(",", console.Rows()));
                Assert.Empty(console.Errors);
            }
        }

        /// <summary>Types the text into the search control the shown search form holds, presses its search button and closes the form.</summary>
        private static void Find<T>(string text) where T : Control
        {
            SearchForm form = null;
            // The filter and the search both use SearchForm, so the form is told apart by the
            // search control it hosts.
            Assert.True(ConsoleSession.WaitFor(() => (form = ConsoleSession.OpenForms().OfType<SearchForm>().FirstOrDefault(o => o.Visible && ConsoleSession.Descendant<T>(o) != null)) != null), typeof(T).Name + " not shown");
            form.Invoke(new Action(() =>
            {
                // The text goes into a TextBox found inside the hosted search control.
                ConsoleSession.Descendant<TextBox>(ConsoleSession.Descendant<T>(form)).Text = text;
                ((Button)ConsoleSession.Descendant<SearchLib.SearchControl>(form).SearchButton).PerformClick();
                // The form is closed in the same call, right after the search button is pressed.
                form.Close();
            }));
        }
    }
}
