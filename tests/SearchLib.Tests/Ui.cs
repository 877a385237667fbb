/*
 * Helpers for the WinForms tests: they host a control in a shown form, search a control tree by
 * type, supply the Name and Size field definitions, and simulate typing into a value editor. Type
 * calls the protected event methods through reflection and pumps the message queue at the end, so
 * the editor's handlers have run before the test reads its state.
 */
namespace SearchLib.Tests {
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using GALROVEL.FilterEditor;
    using GALROVEL.FilterEditor.Library.ConditionInfo;
    using Xunit;

    // WinForms under Mono: one test at a time.
    [CollectionDefinition("ui", DisableParallelization = true)]
    public class UiCollection { }

    static class Ui {
        /// <summary>
        /// The caller disposes the returned form, which also disposes the control it now holds.
        /// </summary>
        public static Form Show(Control control) {
            var form = new Form();
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Walks depth first and yields a match before searching inside it, so a match nested in
        /// another match is returned too.
        /// </summary>
        public static IEnumerable<T> Find<T>(Control root) where T : Control {
            foreach (Control child in root.Controls) {
                if (child is T) yield return (T)child;
                foreach (var found in Find<T>(child)) yield return found;
            }
        }

        /// <summary>The two fields of the editor tests: Name (text) and Size (number).</summary>
        public static List<ConditionInfo> Fields() {
            return new List<ConditionInfo> {
                new ConditionInfo(new ListItem("NAME", "Name") { PropertyName = "Name" }, DataType.SimpleString),
                new ConditionInfo(new ListItem("SIZE", "Size") { PropertyName = "Size" }, DataType.SimpleNumeric)
            };
        }

        /// <summary>Clicks the value link of the editor, types the text and presses the key.</summary>
        public static void Type(EditableLink editor, string text, Keys key) {
            // The click is raised on the first link and must leave exactly one text box visible,
            // or Single throws.
            var link = editor.Controls.OfType<LinkLabel>().First();
            Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0], MouseButtons.Left));
            var box = editor.Controls.OfType<TextBox>().Single(o => o.Visible);
            box.Text = text;
            Raise(box, "OnKeyDown", new KeyEventArgs(key));
            Application.DoEvents();
        }

        /// <summary>
        /// Looks up the non-public instance method that takes the argument's own runtime type and
        /// invokes it with that argument.
        /// </summary>
        static void Raise(Control control, string method, object args) {
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)
                .Invoke(control, new[] { args });
        }
    }
}
