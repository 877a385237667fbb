/*
 * An entity's edit status: unchanged, newly created, or modified since reset.
 */
namespace Galrovel.Common.BindableEntity
{
    public enum DirtyState
    {
        NonDirty,
        New,
        Modified
    }
}
