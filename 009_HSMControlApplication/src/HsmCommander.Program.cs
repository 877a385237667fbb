using BackupSolutionSharedLib;
using System;
using System.Data.Entity;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BrinoDor;
using DataToBusinessSynthesizer;
using System.Threading;

namespace HSMControlApplication
{
    public partial class HsmCommander : DevExpress.XtraEditors.XtraForm, BrinoDor.DataServiceNotificatorInterface
    {
        public enum Selections { Agents, AgentPools, Jobs, RunningJobs, FileSystemJobs, Tapes, TapePools, Prompt, Reports }
    }

    internal class UserIdentityProvider : IUserIdentityProvider
    {
        public string GetUserIdentity() { return string.Empty; }
    }

    internal class SoundProvider : ISoundProvider
    {
        public void Play(object obj)
        {
            // Only the Prompt selection beeps; any other value, or a non-Selections object, plays
            // nothing.
            if (obj is HsmCommander.Selections && (HsmCommander.Selections)obj == HsmCommander.Selections.Prompt)
                System.Media.SystemSounds.Beep.Play();
        }
    }

    internal static class Program
    {
        /// <summary>The main entry point for the application.</summary>
        [STAThread]
        static void Main()
        {
            // Subscribed before the try so failures on other threads are also logged.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            try
            {
                // Batch mode lets the collector run blocking collections freely, favouring
                // throughput over UI pause times.
                System.Runtime.GCSettings.LatencyMode = System.Runtime.GCLatencyMode.Batch;
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // Under Mono a WCF call made on a thread that holds the WinForms synchronization
                // context waits forever for a reply posted to that same thread.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                var uiThread = System.Threading.Thread.CurrentThread;
                // The replacement DateTimeFormatInfo only sets FullDateTimePattern, so "F"
                // formatting gives e.g. 2024/03/05 02:07:09 PM, while other patterns take
                // invariant defaults.
                var CultureInfoEnUs = new System.Globalization.CultureInfo("en-US") { DateTimeFormat = new System.Globalization.DateTimeFormatInfo { FullDateTimePattern = "yyyy/MM/dd hh:mm:ss tt" } };
                // This one assignment sets both the formatting culture and the UI resource culture
                // to the en-US instance.
                uiThread.CurrentUICulture = uiThread.CurrentCulture = CultureInfoEnUs;
                Application.Run(new HsmCommander());
            }
            catch (Exception) { }
        }
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The file name is relative, so the log lands in the process working directory and
            // grows with each crash, since text is appended.
            System.IO.File.AppendAllText("jj", e.ExceptionObject.ToString());
        }
    }
}
