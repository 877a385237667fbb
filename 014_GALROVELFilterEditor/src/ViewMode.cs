/*
 * Two values, Simple and Advanced, naming the display modes a view can use.
 */
namespace GALROVEL.FilterEditor
{
    public enum ViewMode
    {
        Simple,
        Advanced
    }
}
