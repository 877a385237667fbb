using System;
using System.ComponentModel;

namespace GALROVEL.FilterEditor.Library.DropDownPanelLibrary
{
    /// <summary>
    /// Carries the value chosen in a drop down; null when the choice was cancelled.
    /// </summary>
    public class DropDownValueChangedEventArgs : EventArgs
    {
        public DropDownValueChangedEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    public class DropDownClosedEventArgs : EventArgs
    {
    }

    public class DropDownCancelEventArgs : CancelEventArgs
    {
    }

    /// <summary>
    /// A control that can be shown inside a drop down panel and reports its value to it.
    /// </summary>
    public interface IDropDownAware
    {
        event DropDownValueChangedEventHandler FinishEditing;
        event DropDownValueChangedEventHandler ValueChanged;
        object Value { get; set; }
    }

    /// <summary>
    /// An item found by its id, such as a tree node the panel selects by SetValue.
    /// </summary>
    public interface ILookupItem<T>
    {
        T Id { get; }
    }
}
