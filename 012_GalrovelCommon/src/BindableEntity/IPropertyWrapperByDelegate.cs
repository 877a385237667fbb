/*
 * Internal contract for wrappers that return a property's current value as an object.
 */
namespace Galrovel.Common.BindableEntity
{
    interface IPropertyWrapperByDelegate
    {
        object GetCurrentValue();
    }
}
