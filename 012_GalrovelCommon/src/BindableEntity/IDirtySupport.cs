/*
 * Contract for objects that report their dirty state, reset it, and list association changes.
 */
namespace Galrovel.Common.BindableEntity
{
    public interface IDirtySupport
    {
        DirtyState DirtyState { get; }

        bool IsDirty { get; }

        void ResetState(bool allHierarchy);

        DirtyAssociationCollection GetAssociationChanges();
    }
}
