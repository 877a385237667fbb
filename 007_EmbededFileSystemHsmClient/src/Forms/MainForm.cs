using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using static GALROVEL.Utility.PInvoke.FileMapping;

namespace EmbededFileSystemHsmClient
{
    /// <summary>
    /// The client's main window: it creates the shared buffer Local\jj1 that Program forwards
    /// verbs into ("verb" "path" CRLF, UTF-16), takes each command off it, empties it for the next
    /// forwarding process and runs the verb on the HsmHelper: Search opens the search of a folder;
    /// Backup, Restore and Flush make that job for a file; MesssageConsumer opens the prompt window
    /// (Form2) on this window's helper. Results and errors go to the message list.
    /// </summary>
    public class MainForm : XtraForm
    {
        private const int BufferSize = 1024;
        private readonly HsmHelper _hsmHelper;
        private readonly MessageBoxXtraUserControl _messages = new MessageBoxXtraUserControl { Dock = DockStyle.Fill };
        private readonly Timer _timer = new Timer { Interval = 100 };
        private IntPtr _mapping;
        private IntPtr _view;

        public MainForm(HsmHelper hsmHelper)
        {
            _hsmHelper = hsmHelper;
            Text = "HSM client: " + Setting.Setting.Settings.FilteredDirectory;
            Width = 600;
            Height = 400;
            Controls.Add(_messages);
            _mapping = CreateFileMapping(InvalidHandleValue, IntPtr.Zero, FileMapProtection.PageReadWrite, 0, BufferSize, "Local\\jj1");
            if (_mapping == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error());
            _view = MapViewOfFile(_mapping, FileMapAccess.FileMapAllAccess, 0, 0, (UIntPtr)BufferSize);
            if (_view == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error());
            Marshal.Copy(new byte[BufferSize], 0, _view, BufferSize);
            _timer.Tick += (s, e) => ReadCommand();
            _timer.Start();
        }

        private void ReadCommand()
        {
            var command = Marshal.PtrToStringUni(_view);
            if (string.IsNullOrEmpty(command) || !command.EndsWith("\r\n"))
                return;
            Marshal.Copy(new byte[BufferSize], 0, _view, BufferSize);
            var parts = command.TrimEnd('\r', '\n').Split(new[] { "\" \"" }, 2, StringSplitOptions.None);
            if (parts.Length != 2)
            {
                _messages.AddMessage(1, command, "Unknown command: " + command);
                return;
            }
            _timer.Stop();
            try
            {
                Execute(parts[0].TrimStart('"'), parts[1].TrimEnd('"'));
            }
            finally
            {
                _timer.Start();
            }
        }

        /// <summary>Runs one verb on a path and reports the outcome in the message list.</summary>
        public void Execute(string verb, string path)
        {
            try
            {
                switch (verb)
                {
                    case "Search":
                        _hsmHelper.Search(path);
                        break;
                    case "Backup":
                        _hsmHelper.MakebackupJob(new JobUnit { FileAddress = path, JobType = JobType.Backup });
                        break;
                    case "Restore":
                        _hsmHelper.MakeRestoreJob(new JobUnit { FileAddress = path, JobType = JobType.Restore });
                        break;
                    case "Flush":
                        _hsmHelper.Flush(path);
                        break;
                    case "MesssageConsumer":
                        new Form2(_hsmHelper).Show();
                        break;
                    default:
                        throw new NotSupportedException("Unknown verb: " + verb);
                }
                _messages.AddMessage(0, path, verb + ": " + path);
            }
            catch (Exception e)
            {
                _messages.AddMessage(1, path, verb + ": " + e.Message);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _timer.Stop();
            if (_view != IntPtr.Zero)
                UnmapViewOfFile(_view);
            if (_mapping != IntPtr.Zero)
                CloseHandle(_mapping);
            _view = _mapping = IntPtr.Zero;
            base.OnFormClosed(e);
        }
    }
}
