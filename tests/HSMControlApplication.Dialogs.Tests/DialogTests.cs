using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// each test starts the server's parts and a console on the same addresses and database
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HSMControlApplication.Tests
{
    /// <summary>
    /// The console's entity dialogs, prompt and about box, opened by its own buttons and menus and
    /// driven as a user does: fields set, then OK (or Yes) pressed on the dialog's own thread.
    /// </summary>
    public class DialogTests : IDisposable
    {
        /// <summary>
        /// The console keeps its views in Customs.xml next to it when it closes, and refuses an
        /// eleventh tab: each test starts and leaves without one.
        /// </summary>
        private static readonly string Customs = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(HsmCommander).Assembly.Location), "Customs.xml");

        public DialogTests()
        {
            System.IO.File.Delete(Customs);
        }

        public void Dispose()
        {
            System.IO.File.Delete(Customs);
        }

        [Fact]
        public void AddsEditsAndDeletesEachKindAndRefusesAnEmptyName()
        {
            // view, row opened below it (or null), dialog, its name box
            var kinds = new[]
            {
                Tuple.Create("Agents", (string)null, typeof(AgentForm), "agentNameTextBox"),
                Tuple.Create("AgentPools", (string)null, typeof(AgentPoolForm), "agentPoolNameTextBox"),
                Tuple.Create("Jobs", (string)null, typeof(JobForm), "jobIdTextBox"),
                Tuple.Create("Agents", "agent1", typeof(AgentResourceForm), "agentResourceNameTextBox"),
                Tuple.Create("Tapes", (string)null, typeof(TapeForm), "tapeNameTextBox"),
                Tuple.Create("TapePools", (string)null, typeof(TapePoolForm), "tapePoolNameTextBox"),
            };
            using (new ServerParts())
            using (var console = new ConsoleSession(ServerParts.User, ServerParts.Password))
            {
                foreach (var kind in kinds)
                {
                    console.Open(kind.Item1);
                    if (kind.Item2 != null)
                        console.GoDown(kind.Item2);
                    var rows = console.Rows();

                    Click(console, "addButton1");
                    var form = Dialog(kind.Item3);
                    OnDialog(form, () => Button(form, "okButton").PerformClick());
                    Assert.True(OnDialog(form, () => form.Visible && form.DialogResult == DialogResult.None), kind.Item3.Name + " took an empty name");
                    // the error mark leaves the name box in its label's row
                    Assert.Contains("Name", OnDialog(form, () =>
                    {
                        var table = (TableLayoutPanel)Box(form, kind.Item4).Parent;
                        return At(table, 0, table.GetPositionFromControl(Box(form, kind.Item4)).Row)?.Text;
                    }));
                    var typed = OnDialog(form, () =>
                    {
                        // each box as the user finds it, beside its label
                        foreach (var box in Beside(form))
                            box.Value.Text = box.Key + " typed";
                        Box(form, kind.Item4).Text = "new one";
                        if (form is AgentResourceForm)
                            Box(form, "addressTextBox").Text = "ftp://127.0.0.1/new";
                        var texts = Typed(form);
                        Button(form, "okButton").PerformClick();
                        return texts;
                    });
                    Closed(form);
                    Assert.True(RowsShow(console, o => o.Contains("new one")), kind.Item3.Name + " add: " + string.Join(",", console.Rows()) + string.Join("; ", console.Errors));

                    Select(console, "new one");
                    Click(console, "editButton1");
                    form = Dialog(kind.Item3);
                    Assert.Equal("new one", OnDialog(form, () => Box(form, kind.Item4).Text));
                    Assert.Equal(typed, OnDialog(form, () => Typed(form)));
                    OnDialog(form, () =>
                    {
                        Box(form, kind.Item4).Text = "renamed";
                        Button(form, "okButton").PerformClick();
                    });
                    Closed(form);
                    Assert.True(RowsShow(console, o => o.Contains("renamed")), kind.Item3.Name + " edit: " + string.Join(",", console.Rows()) + string.Join("; ", console.Errors));

                    Select(console, "renamed");
                    console.Form.BeginInvoke(new Action(() => ConsoleSession.Field<ToolStripButton>(console.Form, "delButton1").PerformClick()));
                    var question = Dialog(typeof(Form), o => o.GetType().Name == "MessageBoxForm");
                    OnDialog(question, () => question.DialogResult = DialogResult.Yes);
                    Assert.True(RowsShow(console, o => o.SequenceEqual(rows)), kind.Item3.Name + " delete: " + string.Join(",", console.Rows()) + string.Join("; ", console.Errors));
                }
                Assert.Empty(console.Errors);
            }
        }

        [Fact]
        public void AnswersAPromptOnTheServer()
        {
            using (new ServerParts())
            using (var console = new ConsoleSession(ServerParts.User, ServerParts.Password))
            {
                console.Open("Prompt");
                Select(console, "prompt1");
                ContextMenu(console, "Answer");
                var form = Dialog(typeof(PromptForm), null, console);
                OnDialog(form, () => Button(form, "yesButton").PerformClick());
                Closed(form);
                using (var context = (BackupSolutionEntities)new ObjectContextProvider().GetObjectContext())
                    Assert.True(ConsoleSession.WaitFor(() => context.Prompt.Where(o => o.PromptMessage == "prompt1").Select(o => o.PromptAnswer).Single() == true));
                Assert.Empty(console.Errors);
            }
        }

        [Fact]
        public void AboutNamesTheConsole()
        {
            using (new ServerParts())
            using (var console = new ConsoleSession(ServerParts.User, ServerParts.Password))
            {
                console.Form.BeginInvoke(new Action(() => ConsoleSession.Field<ToolStripMenuItem>(console.Form, "toolStripMenuItem5").PerformClick()));
                var form = Dialog(typeof(AboutForm));
                Assert.Contains("HSMControlApplication", OnDialog(form, () => form.Controls.Find("productLabel", true)[0].Text));
                OnDialog(form, () => form.AcceptButton.PerformClick());
                Closed(form);
            }
        }

        private static void Click(ConsoleSession console, string button)
        {
            console.On(f =>
            {
                ConsoleSession.Field<ToolStripButton>(f, button).PerformClick();
                return 0;
            });
        }

        /// <summary>Opens the list's menu as a right click does and chooses its item.</summary>
        private static void ContextMenu(ConsoleSession console, string item)
        {
            console.On(f =>
            {
                var list = console.CurrentList();
                var message = Message.Create(list.Handle, 0x7B /* WM_CONTEXTMENU */, list.Handle, IntPtr.Zero);
                typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(list, new object[] { message });
                list.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(o => o.Text == item).PerformClick();
                list.ContextMenuStrip.Close();
                return 0;
            });
        }

        /// <summary>
        /// The rows after the list's Refresh: the console's own saves are not notified back to it (it
        /// leaves that to the server's notifications, which the test's server parts don't send).
        /// </summary>
        private static bool RowsShow(ConsoleSession console, Func<string[], bool> condition)
        {
            return ConsoleSession.WaitFor(() =>
            {
                if (condition(console.Rows()))
                    return true;
                // the refresh runs on a worker; the list's Up button is off until it ends
                ContextMenu(console, "Refresh");
                ConsoleSession.WaitFor(() => console.On(f => console.CurrentList().HeaderControl.GetGoUPAvailability()));
                return condition(console.Rows());
            });
        }

        private static void Select(ConsoleSession console, string row)
        {
            console.On(f =>
            {
                foreach (ListViewItem item in ConsoleSession.Descendant<BindableListView>(console.CurrentList()).Items)
                    item.Selected = item.Text == row;
                return 0;
            });
        }

        /// <summary>Waits for the console to show a dialog of the type, on whichever thread it opens it.</summary>
        private static Form Dialog(Type type, Func<Form, bool> match = null, ConsoleSession console = null)
        {
            Form form = null;
            Assert.True(ConsoleSession.WaitFor(() => (form = ConsoleSession.OpenForms()
                .FirstOrDefault(o => type.IsInstanceOfType(o) && (match == null || match(o)) && o.IsHandleCreated && o.Visible)) != null), type.Name + " not shown " + (console == null ? "" : string.Join("; ", console.Errors)));
            return form;
        }

        private static void Closed(Form form)
        {
            Assert.True(ConsoleSession.WaitFor(() => !ConsoleSession.OpenForms().Contains(form)), form.GetType().Name + " stays open");
        }

        private static void OnDialog(Form form, Action action)
        {
            form.Invoke(action);
        }

        private static T OnDialog<T>(Form form, Func<T> action)
        {
            return (T)form.Invoke(action);
        }

        private static Button Button(Form form, string name)
        {
            return (Button)form.Controls.Find(name, true).Single();
        }

        /// <summary>The text boxes of an entity dialog's table, each by the label beside it.</summary>
        private static IEnumerable<KeyValuePair<string, TextBox>> Beside(Form form)
        {
            var table = form.Controls.OfType<TableLayoutPanel>().Single();
            return table.Controls.OfType<Label>().Select(o => new KeyValuePair<string, TextBox>(o.Text,
                At(table, 1, table.GetPositionFromControl(o).Row) as TextBox)).Where(o => o.Value != null).ToArray();
        }

        /// <summary>What the boxes beside their labels hold, as "label=text; ...".</summary>
        private static string Typed(Form form)
        {
            return string.Join("; ", Beside(form).Select(o => o.Key + "=" + o.Value.Text));
        }

        /// <summary>The control laid out at the cell (Mono's GetControlFromPosition finds only controls placed at a cell).</summary>
        private static Control At(TableLayoutPanel table, int column, int row)
        {
            return table.Controls.Cast<Control>().FirstOrDefault(o => table.GetPositionFromControl(o) == new TableLayoutPanelCellPosition(column, row));
        }

        private static TextBox Box(Form form, string name)
        {
            // the dialog's own field, or a box of a control it hosts
            var field = form.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            return field != null ? (TextBox)field.GetValue(form) : (TextBox)form.Controls.Find(name, true).Single();
        }
    }
}
