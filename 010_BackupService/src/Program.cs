using System;
using System.Windows.Forms;
using BackupService.Data;
using BackupService.Managers;
using BackupService.Properties;

namespace HSMService
{
    static class Program
    {
        /// <summary>
        /// Starts the server: the builder checks the licence, then builds the server's parts; the
        /// hosts run until the window closes. A refused licence, or a hard failure later, is shown
        /// and ends the program.
        /// </summary>
        [STAThread]
        static int Main()
        {
            Application.EnableVisualStyles();
            var form1 = new Form1();
            BackupServiceBuilder builder;
            try
            {
                BackupSolutionDatabase.CreateIfMissing(Settings.Default.connectionString);
                builder = new BackupServiceBuilder(form1);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("The server cannot start: " + ex.Message);
                return 1;
            }
            using (builder)
            {
                builder.Failed += (sender, e) =>
                {
                    Console.Error.WriteLine(e.Exception.Message);
                    if (e.HardOrSoft)
                        form1.BeginInvoke(new Action(form1.Close));
                };
                builder.RunHostsAsNonDuplex();
                Application.Run(form1);
            }
            return 0;
        }
    }
}
