using System;
using System.Linq;
using System.Windows.Forms;

namespace HsmClientTests
{
    static class Ui
    {
        public static T Find<T>(Control root) where T : Control
        {
            return root.Controls.OfType<T>().FirstOrDefault() ??
                   root.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(o => o != null);
        }

        /// <summary>Pumps messages until the condition holds or 30 seconds pass.</summary>
        public static bool Until(Func<bool> condition)
        {
            var until = DateTime.Now.AddSeconds(30);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>
        /// Runs action, during which dialogs open modally; handle is called on the message loop
        /// with each dialog that opens.
        /// </summary>
        public static void WithDialogs(Action action, Action<Form> handle)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.Visible && o.Modal && o.Tag == null);
                if (dialog == null)
                    return;
                dialog.Tag = "handled";
                handle(dialog);
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
        }
    }
}
