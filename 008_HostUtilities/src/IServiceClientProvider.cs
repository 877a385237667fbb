/*
 * Factory that builds a client of type T from the binding, address and endpoint behaviour that
 * ServiceClientProvider prepares.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel;

namespace HostUtilities
{
    public interface IServiceClientProvider<T>
    {
        T GetClient(Binding binding, EndpointAddress endpointAddress, IEndpointBehavior endpointBehavior);
    }
}
