using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using EmbededFileSystemHsmClient;
using Xunit;

namespace HsmClientTests
{
    public class ForwardingTests : IDisposable
    {
        private readonly TestServer _server = new TestServer();

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>
        /// A second start of the program with the verb Search, run in a pool's folder, hands the
        /// verb and the folder to the running main window through Local\jj1; the window opens the
        /// search of that folder (cancelled here) and reports it.
        /// </summary>
        [Fact]
        public void SearchFromASecondProcessOpensTheSearchInTheMainWindow()
        {
            var folder = Directory.CreateDirectory(Path.Combine(_server.Watched, "Pool1")).FullName;
            var helper = new HsmHelper("HsmClient", "HsmClient", new ObjectContextProvider(true));
            using (var form = new MainForm(helper))
            {
                form.Show();
                var grid = Ui.Find<DataGridView>(form);
                Form search = null;
                Process second = null;
                Ui.WithDialogs(() =>
                {
                    second = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(MainForm).Assembly.Location + "\" Search")
                        { WorkingDirectory = folder, UseShellExecute = false });
                    Ui.Until(() => grid.RowCount > 0);
                }, dialog =>
                {
                    search = dialog;
                    dialog.DialogResult = DialogResult.Cancel;
                });

                Assert.True(second.WaitForExit(10000));
                Assert.Equal(0, second.ExitCode);
                Assert.IsType<FilterXtraForm<SearchModel>>(search);
                Assert.Equal(1, grid.RowCount);
                Assert.Equal("Search: " + folder, grid.Rows[0].Cells[0].Value);
                Assert.Equal("", grid.Rows[0].ErrorText);
                form.Close();
            }
        }
    }
}
