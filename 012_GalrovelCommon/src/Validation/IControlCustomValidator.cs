/*
 * Disposable validator bound to one WinForms control through SetControl, with a settable rule set
 * and on-demand ForceValidate.
 */
using System;
using System.Windows.Forms;

namespace Galrovel.Common.Validation
{
    public interface IControlCustomValidator : IDisposable
    {
        void SetControl(Control c);
        Control Control { get; }
        ControlValidationResults ForceValidate();
        string RuleSet { get; set; }
    }
}
