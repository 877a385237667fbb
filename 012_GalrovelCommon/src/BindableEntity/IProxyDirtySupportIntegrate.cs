/*
 * Extends IDirtySupport with the tracked dirty associations and a way to set the state directly.
 */
namespace Galrovel.Common.BindableEntity
{
    public interface IProxyDirtySupportIntegrate : IDirtySupport
    {
        DirtyAssociationCollection DirtyAssociations { get; }

        void SetState(DirtyState state);
    }
}
