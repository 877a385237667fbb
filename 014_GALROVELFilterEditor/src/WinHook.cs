using System;
using System.Windows.Forms;

namespace GALROVEL.FilterEditor
{
    /// <summary>
    /// Ends an in-place edit when the user presses a mouse button on another control of the same
    /// window. Clicks inside the editor and in pop-ups (drop downs, calendars) keep it open.
    /// </summary>
    internal class WinHook : IMessageFilter
    {
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_MBUTTONDOWN = 0x0207;
        private const int WM_NCLBUTTONDOWN = 0x00A1;

        private Control _control;
        private Action _endEdit;

        public WinHook()
        {
            Application.AddMessageFilter(this);
        }

        /// <summary>
        /// Watches the given editor in place of the previous one.
        /// </summary>
        public void AssignControl(Control control, Action endEdit)
        {
            _control = control;
            _endEdit = endEdit;
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (_control == null) return false;
            if (m.Msg != WM_LBUTTONDOWN && m.Msg != WM_RBUTTONDOWN && m.Msg != WM_MBUTTONDOWN && m.Msg != WM_NCLBUTTONDOWN) return false;

            if (_control.IsDisposed || !_control.Visible)
            {
                _control = null;
                return false;
            }

            var target = Control.FromChildHandle(m.HWnd);
            if (target == null || target == _control || _control.Contains(target)) return false;
            if (target.TopLevelControl != _control.TopLevelControl) return false;

            var endEdit = _endEdit;
            _control = null;
            _endEdit = null;
            endEdit();
            return false;
        }
    }
}
