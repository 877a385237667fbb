namespace GALROVEL.FilterEditor.Library.DropDownPanelLibrary
{
    /// <summary>
    /// Occurs when a user has canceled closing of a drop down panel
    /// that has been automaticaly reopen.
    /// </summary>
    public delegate void DropDownCancelEventHandler(object sender, DropDownCancelEventArgs e);
}
