/*
 * Event data that carries an array of selected values, stored as given.
 */
using System;

namespace GALROVEL.FilterEditor
{
    public class EditableLinkEventArgs : EventArgs
    {
        public EditableLinkEventArgs(object[] values)
        {
            SelectedValues = values;
        }

        public object[] SelectedValues { get; set; }
    }
}
