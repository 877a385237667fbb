using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using EmbededFileSystemHsmClient;
using Xunit;

namespace HsmClientTests
{
    public class ForwardingTests
    {
        /// <summary>
        /// A second start of the program with the verb Search, run in a folder, hands the verb and
        /// the folder to the running main window through Local\jj1; the window runs the search on
        /// that folder (outside the watched folder here, so the search refuses and says so).
        /// </summary>
        [Fact]
        public void SearchFromASecondProcessReachesTheMainWindow()
        {
            var folder = Path.Combine(Path.GetTempPath(), "hsm-forward-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var helper = (HsmHelper)FormatterServices.GetUninitializedObject(typeof(HsmHelper));
            using (var form = new MainForm(helper))
            {
                form.Show();
                var exe = typeof(MainForm).Assembly.Location;
                using (var second = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" Search")
                           { WorkingDirectory = folder, UseShellExecute = false }))
                {
                    var grid = Find<DataGridView>(form);
                    var until = DateTime.Now.AddSeconds(30);
                    while (grid.RowCount == 0 && DateTime.Now < until)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                    Assert.True(second.WaitForExit(10000));
                    Assert.Equal(0, second.ExitCode);
                    Assert.Equal(1, grid.RowCount);
                    Assert.Equal("Search: Not In Filtered Area", grid.Rows[0].Cells[0].Value);
                    Assert.Equal("error", grid.Rows[0].ErrorText);
                }
                form.Close();
            }
            Directory.Delete(folder);
        }

        private static T Find<T>(Control root) where T : Control
        {
            return root.Controls.OfType<T>().FirstOrDefault() ??
                   root.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(o => o != null);
        }
    }
}
