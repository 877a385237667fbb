/*
 * Wraps the Krypton date-time picker, re-raising its ValueChanged as SelectedDateTimeChanged with
 * this control as sender and exposing the current Value read-only as SelectedDateTime.
 */
namespace GALROVEL.FilterEditor
{
	using System;
	using System.Windows.Forms;
	using ComponentFactory.Krypton.Toolkit;
	
	public class DateTimePicker : KryptonDateTimePicker
	{
		public event EventHandler SelectedDateTimeChanged;
		
		public DateTimePicker()
		{
            ValueChanged += DateTimePicker_ValueChanged;
		}

	    protected virtual void DateTimePicker_ValueChanged(object sender, EventArgs e)
	    {
            // Skipped when nothing has subscribed.
            if (SelectedDateTimeChanged != null) SelectedDateTimeChanged(this, e);
	    }
        
        public DateTime SelectedDateTime
        {
            get { return Value; }
        }
	}
}
