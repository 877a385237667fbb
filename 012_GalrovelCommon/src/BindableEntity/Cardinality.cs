/*
 * Names three relationship shapes: one-to-one, many-to-one, and a list container.
 */
namespace Galrovel.Common.BindableEntity
{
    public enum Cardinality
    {
        OneToOne,
        ManyToOne,
        ToListContainer
    }
}
