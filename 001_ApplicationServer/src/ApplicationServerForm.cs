using System;
using System.Drawing;
using System.Windows.Forms;
using ApplicationServer.Controller;

namespace ApplicationServer
{
    /// <summary>
    /// The server's window: the controller's last status on top, its messages and errors below, and
    /// the two actions on one inbox row (check it again, mark it failed), enabled once the controller
    /// has registered. The controller reports from worker threads; each report is passed to the
    /// window's thread.
    /// </summary>
    public class ApplicationServerForm : Form, IView
    {
        private readonly Label _status = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft, Text = "starting" };
        private readonly ListBox _log = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };
        private readonly NumericUpDown _inboxId = new NumericUpDown { Maximum = long.MaxValue, Width = 120 };
        private readonly Button _check = new Button { Text = "Check", Enabled = false, AutoSize = true };
        private readonly Button _fail = new Button { Text = "Mark failed", Enabled = false, AutoSize = true };
        private IInboxStateAware _inboxStateAware;

        public ApplicationServerForm()
        {
            Text = "Application Server";
            ClientSize = new Size(640, 400);
            var actions = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32 };
            actions.Controls.Add(new Label { Text = "Inbox row", AutoSize = true, Padding = new Padding(0, 6, 0, 0) });
            actions.Controls.AddRange(new Control[] { _inboxId, _check, _fail });
            Controls.Add(_log);
            Controls.Add(_status);
            Controls.Add(actions);
            _check.Click += (sender, e) => Act(aware => aware.Check((long)_inboxId.Value));
            _fail.Click += (sender, e) => Act(aware => aware.FailReported((long)_inboxId.Value));
        }

        /// <summary>The status line: the controller's last message.</summary>
        public string Status
        {
            get { return _status.Text; }
        }

        public void ReportError(Exception exception)
        {
            OnWindowThread(() =>
            {
                _status.Text = "error: " + exception.Message;
                _log.Items.Add(DateTime.Now + " error: " + exception);
            });
        }

        public void ReportInfo(string info)
        {
            OnWindowThread(() =>
            {
                _status.Text = info;
                _log.Items.Add(DateTime.Now + " " + info);
            });
        }

        public void RegisterInboxStateAware(IInboxStateAware inboxStateAware)
        {
            _inboxStateAware = inboxStateAware;
            OnWindowThread(() => _check.Enabled = _fail.Enabled = true);
        }

        // The controller's calls retry until they succeed, so they run off the window's thread.
        private void Act(Action<IInboxStateAware> action)
        {
            var aware = _inboxStateAware;
            if (aware != null)
                new Action(() => action(aware)).BeginInvoke(null, null);
        }

        private void OnWindowThread(Action action)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }
    }
}
