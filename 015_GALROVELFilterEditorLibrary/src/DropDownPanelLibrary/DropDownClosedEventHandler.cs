namespace GALROVEL.FilterEditor.Library.DropDownPanelLibrary
{
    /// <summary>
    /// Occurs when an drop down panel is closed.
    /// </summary>
    public delegate void DropDownClosedEventHandler(object sender, DropDownClosedEventArgs e);
}
