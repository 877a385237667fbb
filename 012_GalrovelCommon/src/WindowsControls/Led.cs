/*
 * A WinForms icon control that shows an off, green or red LED image and can blink. Status picks
 * the icon. While Blink is on, a timer ticks every BlinkDuration milliseconds, 500 unless changed,
 * and alternates between the status icon and the gray one; it does nothing while the status is
 * Off.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Galrovel.Common.Properties;
using System.Drawing;

namespace Galrovel.Common.WindowsControls
{
  public class Led : IconUI
  {
    private Timer timer1;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      // 
      // timer1
      // 
      this.timer1.Interval = 500;
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
      // 
      // Led
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Name = "Led";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.ComponentModel.IContainer components = null;

    private LedStatus status = LedStatus.Off;
    private bool blink = false;
    private bool blinkIsOff = false;

    public bool Blink
    {
      get
      {
        return blink;
      }
      set
      {
        blink = value;
        // Enabling blink starts the timer directly; the Tick handler does the toggling.
        timer1.Enabled = value;
      }
    }

    public int BlinkDuration
    {
      get
      {
        return timer1.Interval;
      }
      set
      {
        timer1.Interval = value;
      }
    }

    public LedStatus Status
    {
      get
      {
        return status;
      }
      set
      {
        status = value;

        switch (status)
        {
          case LedStatus.Off: this.Icon = Resources.LEDGray; break;
          case LedStatus.Green: this.Icon = Resources.LEDGreen; break;
          case LedStatus.Red: this.Icon = Resources.LEDRed; break;
        }
      }
    }

    public Led()
    {
      InitializeComponent();
      Icon = Resources.LEDGray;
    }

    [System.ComponentModel.DefaultValue(500)]
    private void timer1_Tick(object sender, EventArgs e)
    {
      if (status == LedStatus.Off)
        return;

      // Reassigning Status to itself reloads the colored icon; e.g. Green at 500 ms shows green,
      // then gray 500 ms later, and so on.
      if (blinkIsOff)
        Status = status;
      else
        Icon = Resources.LEDGray;


      blinkIsOff = !blinkIsOff;
    }
  }
}
