/*
 * Lists the kinds of change tracked for an association: none, deleted, added.
 */
namespace Galrovel.Common.BindableEntity
{
    public enum AssociationChange
    {
        None,
        Deleted,
        Added
    }
}
