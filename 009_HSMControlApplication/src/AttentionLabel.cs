/*
 * A Label that blinks while a supplied condition is false: setting Action starts a background loop
 * that toggles the colors on the UI thread every 800 ms until the condition returns true or Invoke
 * fails.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace HSMControlApplication
{
  public class AttentionLabel : Label
  {
    private IContainer components;
    private Action _blinkLoop;
    private Func<bool> _action;
    private Color _backColor;

    public Func<bool> Action
    {
      get => this._action;
      set
      {
        this._action = value;
        // The loop reads the _action field on each pass, so a later assignment changes the
        // condition for loops already running as well as the new one.
        this._blinkLoop = (Action) (() =>
        {
          // Do-while means at least one toggle happens before the condition is first checked.
          do
          {
            Thread.Sleep(800 /*0x0320*/);
            try
            {
              if (this.IsHandleCreated)
                this.Invoke((Delegate) new Action(() =>
                {
                  this.BackColor = Color.Red == this.BackColor ? this._backColor : Color.Red;
                  this.ForeColor = this.ForeColor == Color.Black ? Color.Red : Color.Black;
                }));
            }
            catch (InvalidOperationException)
            {
              // Invoke throws this if the handle goes away after the check, which ends the loop.
              return;
            }
          }
          while (!(bool) this._action.DynamicInvoke());
        });
        this._blinkLoop.BeginInvoke(new AsyncCallback(this._blinkLoop.EndInvoke), null);
      }
    }

    public AttentionLabel()
    {
      this.InitializeComponent();
      // Saved so the blink can switch back from red to the original background.
      this._backColor = this.BackColor;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent() => this.components = (IContainer) new Container();
  }
}
