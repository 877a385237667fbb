/*
 * Declares the handler signature, taking a sender and EditableLinkEventArgs, for value-change
 * notifications.
 */
namespace GALROVEL.FilterEditor
{
    public delegate void EditableLinkValueChanged(object sender, EditableLinkEventArgs e);
}
