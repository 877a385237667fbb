namespace GALROVEL.FilterEditor.Library.DropDownPanelLibrary
{
    /// <summary>
    /// Occurs when the value of a drop down panel is changed.
    /// </summary>
    public delegate void DropDownValueChangedEventHandler(object sender, DropDownValueChangedEventArgs e);
}
