using HostUtilities;
using DataServiceInterface;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace GALROVEL.ServiceDataProvider
{
    /// <summary>
    /// Gives callers an IDataService client built from a binding and address they supply.
    /// </summary>
    public class DataServiceClientProvider : IServiceClientProvider<IDataService>
    {
        public IDataService GetClient(Binding binding, EndpointAddress endpointAddress, IEndpointBehavior endpointBehavior)
        {
            // Each call builds a new client, so the caller owns and closes it. The behaviour goes on
            // the client's endpoint.
            return new DataSeviceClientBase(binding, endpointAddress, endpointBehavior);
        }
    }
}
