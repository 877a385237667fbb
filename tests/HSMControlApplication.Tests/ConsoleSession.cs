/*
 * Runs the console's main form on an STA thread of its own and gives the tests ways to drive it.
 * The constructor points the static settings at the test server and a fixed callback address, then
 * starts the thread. On that thread a 50 ms timer answers each login form with the given
 * credentials and records and closes each error form. The constructor returns once the form is
 * shown or the thread ends. On marshals work onto the UI thread, and Open, Rows, GoDown and GoUp
 * all go through it, reaching private members by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace HSMControlApplication.Tests
{
    /// <summary>
    /// The console started the way Program.Main starts it, on its own UI thread: the login form is
    /// answered with the given user and password, error forms are read and closed.
    /// </summary>
    public sealed class ConsoleSession : IDisposable
    {
        public const string ClientAddress = "http://127.0.0.1:47312/HsmCommander/";

        private readonly Thread _thread;
        /// <summary>
        /// Set on Shown, on FormClosed, and in the finally block, so the constructor's wait also
        /// ends when construction or the message loop fails.
        /// </summary>
        private readonly ManualResetEventSlim _shownOrFailed = new ManualResetEventSlim();
        /// <summary>
        /// Each entry is the error form's SimpleText and detail joined by ": ", which is the shape
        /// the login test matches.
        /// </summary>
        public readonly List<string> Errors = new List<string>();
        public HsmCommander Form { get; private set; }

        public ConsoleSession(string user, string password)
        {
            Setting.Setting.Settings.ServerIp = ServerParts.DataServiceAddress;
            Setting.Setting.Settings.ClientAddress = ClientAddress;
            Setting.Setting.Settings.EnableNotification = true;
            _thread = new Thread(() =>
            {
                WindowsFormsSynchronizationContext.AutoInstall = false; // as Program.Main
                // Started before HsmCommander is built, so a login form opened during construction
                // is answered as soon as this thread pumps messages.
                var answer = new System.Windows.Forms.Timer { Interval = 50 };
                answer.Tick += (s, e) =>
                {
                    foreach (var login in OpenForms().OfType<LoginForm>())
                    {
                        login.UserName = user;
                        login.Password = password;
                        // Setting DialogResult on a form shown with ShowDialog closes it with that
                        // result.
                        login.DialogResult = DialogResult.OK;
                    }
                    foreach (var error in OpenForms().OfType<ErrorForm>())
                    {
                        lock (Errors)
                            Errors.Add(error.SimpleText + ": " + error.detail);
                        error.Close();
                    }
                };
                answer.Start();
                try
                {
                    Form = new HsmCommander();
                    Form.Shown += (s, e) => _shownOrFailed.Set();
                    Form.FormClosed += (s, e) => _shownOrFailed.Set();
                    // Any exception from construction or Run is swallowed. A failed login then
                    // shows only as IsOpen being false, with its message in Errors.
                    Application.Run(Form);
                }
                catch (Exception)
                {
                }
                finally
                {
                    answer.Dispose();
                    _shownOrFailed.Set();
                }
            });
            // Windows Forms needs a single-threaded apartment.
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
            // After 60 seconds with neither event, the local Assert throws a TimeoutException.
            Assert(_shownOrFailed.Wait(TimeSpan.FromSeconds(60)), "the console neither showed nor failed");
        }

        public bool IsOpen
        {
            // The checks before Invoke keep it off a form with no handle or one already disposed;
            // Visible is read on the UI thread.
            get { return Form != null && Form.IsHandleCreated && !Form.IsDisposed && (bool)Form.Invoke(new Func<bool>(() => Form.Visible)); }
        }

        public T On<T>(Func<HsmCommander, T> action)
        {
            // Invoke blocks until the action has run on the UI thread and hands back its result;
            // callers that need no value return 0.
            return (T)Form.Invoke(new Func<T>(() => action(Form)));
        }

        public static T Field<T>(object owner, string name)
        {
            // Only fields declared on the owner's runtime type are searched. A name that is not
            // found, or a private field of a base class, gives null from GetField, and the call
            // then throws.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>Chooses a root view of the left pane's selection box, as the user does.</summary>
        public void Open(string view)
        {
            On(f =>
            {
                var box = Field<ToolStripComboBox>(f, "selectionComboBox1");
                // FindIndex gives -1 when no item has that DisplayName, and SelectedIndex -1
                // leaves the box with no selection.
                box.SelectedIndex = box.Items.Cast<TabPageControlBackWardNavigationInfo>().ToList().FindIndex(o => o.DisplayName == view);
                return 0;
            });
        }

        public ListContainer CurrentList()
        {
            return On(f => Field<TabControl>(f, "tabControl1").SelectedTab.Controls.OfType<ListContainer>().Single());
        }

        /// <summary>The first column's text of each row the left pane shows.</summary>
        public string[] Rows()
        {
            // CurrentList calls On again from inside On; Invoke from the thread that owns the form
            // runs the delegate at once, so this does not deadlock.
            return On(f => Descendant<BindableListView>(CurrentList()).Items.Cast<ListViewItem>().Select(o => o.Text).ToArray());
        }

        /// <summary>Opens the row with the given text by a double click on it.</summary>
        public void GoDown(string row)
        {
            On(f =>
            {
                var list = Descendant<BindableListView>(CurrentList());
                // Single requires exactly one row with that text; the double click lands 2 pixels
                // inside its top-left corner.
                var bounds = list.Items.Cast<ListViewItem>().Single(o => o.Text == row).Bounds;
                // OnMouseDoubleClick is protected, so it is reached by reflection; the click count
                // of 2 marks the event as a double click.
                typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 2, bounds.X + 2, bounds.Y + 2, 0) });
                return 0;
            });
        }

        /// <summary>Goes back by the Up button of the list's header.</summary>
        public void GoUp()
        {
            On(f =>
            {
                Descendant<HeaderControl>(CurrentList()).Controls.OfType<Button>().Single(o => o.Text == "Up").PerformClick();
                return 0;
            });
        }

        /// <summary>
        /// Depth-first in Controls order, returning the first match; the given control itself is
        /// not tested, and the result is null when nothing matches.
        /// </summary>
        public static T Descendant<T>(Control control) where T : Control
        {
            foreach (Control child in control.Controls)
            {
                if (child is T)
                    return (T)child;
                var found = Descendant<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>The open forms of all threads, read while the console's dialog threads open and close theirs.</summary>
        public static Form[] OpenForms()
        {
            // Another thread opening or closing a form during the copy throws
            // InvalidOperationException; the copy is retried until one completes.
            while (true)
            {
                try
                {
                    return Application.OpenForms.Cast<Form>().ToArray();
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        public static bool WaitFor(Func<bool> condition)
        {
            // Polls the condition and gives false if it has not held within 30 seconds.
            return SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(30));
        }

        private static void Assert(bool condition, string message)
        {
            if (!condition)
                throw new TimeoutException(message);
        }

        public void Dispose()
        {
            // The close is only posted. The Join is bounded, so after 30 seconds Dispose returns
            // even if the UI thread is still running.
            if (Form != null && Form.IsHandleCreated && !Form.IsDisposed)
                Form.BeginInvoke(new Action(Form.Close));
            _thread.Join(TimeSpan.FromSeconds(30));
        }
    }
}
