/*
 * Endpoint behaviour that, once applied, registers itself as an input session shutdown handler. On
 * a client it goes into the callback dispatch runtime, and on a service it goes into the
 * endpoint's dispatch runtime. Both handler callbacks are empty, so fault and end-of-receive
 * notifications are taken and ignored. Binding parameters and validation add nothing.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace HostUtilities
{
    class CustomEndPointBehavior : IEndpointBehavior, IInputSessionShutdown
    {
        void IInputSessionShutdown.ChannelFaulted(IDuplexContextChannel channel)
        {
        }

        void IInputSessionShutdown.DoneReceiving(IDuplexContextChannel channel)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.CallbackDispatchRuntime.InputSessionShutdownHandlers.Add(this);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.InputSessionShutdownHandlers.Add(this);
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
