/*
 * A tool strip button that works as a dialog button: when clicked, it sets its DialogResult on the
 * form that holds its tool strip, then raises the usual click.
 */
using System.Windows.Forms;

namespace HSMControlApplication
{
    class DialogResultToolStripButton : ToolStripButton, IButtonControl
    {
        private DialogResult _dialogResult;
        private bool _isDefault;

        public DialogResult DialogResult
        {
            get
            {
                return _dialogResult;
            }
            set
            {
                // Values outside the DialogResult enum are ignored, so the earlier result stays.
                if (System.Enum.IsDefined(typeof(DialogResult), value))
                {
                    _dialogResult = value;
                }
            }
        }

        public void NotifyDefault(bool value)
        {
            if (_isDefault != value)
            {
                _isDefault = value;
            }
        }

        protected override void OnClick(System.EventArgs e)
        {
            Form form = Owner != null ? Owner.FindForm() : null;
            // None is skipped, so clicking leaves the form's result untouched.
            if (form != null && DialogResult != DialogResult.None)
            {
                form.DialogResult = DialogResult;
            }
            // Click handlers run after the form's result is set, so they can read it.
            base.OnClick(e);
        }

        void IButtonControl.PerformClick()
        {
            PerformClick();
        }
    }
}
