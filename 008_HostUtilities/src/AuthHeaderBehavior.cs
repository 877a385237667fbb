/*
 * Passes a user name and password from WCF clients to services as two SOAP headers in the Auth
 * namespace. On the client, an endpoint behavior registers itself as a message inspector and adds
 * both headers to each outgoing request. On the host, a service behavior registers itself on every
 * endpoint dispatcher, reads the headers back from each incoming request and hands them to its
 * UserNamePasswordValidator. Both inspectors return null as correlation state, and their reply
 * hooks do nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.IdentityModel.Selectors;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace HostUtilities
{
    /// <summary>
    /// Client side of the user/password check: puts the UserName and Password headers (namespace
    /// Auth) on every request. Mono does not send headers put on an EndpointAddress.
    /// </summary>
    public class AuthHeaderClientBehavior : IEndpointBehavior, IClientMessageInspector
    {
        private readonly string _username;
        private readonly string _password;

        public AuthHeaderClientBehavior(string username, string password)
        {
            _username = username;
            _password = password;
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // The header names and the Auth namespace must match the FindHeader calls in
            // AuthHeaderServiceBehavior exactly, or the service cannot find them.
            request.Headers.Add(MessageHeader.CreateHeader("UserName", "Auth", _username));
            request.Headers.Add(MessageHeader.CreateHeader("Password", "Auth", _password));
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
            // Besides adding the headers, this behavior also fills the contract's known types
            // through ServiceKnownTypes when the binding is built.
            ServiceKnownTypes.Fill(endpoint.Contract);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }

    /// <summary>
    /// Server side of the user/password check: reads the two Auth headers of each request and
    /// calls the validator; a refusal goes back to the caller as a fault. Mono has no
    /// ServiceAuthenticationManager.
    /// </summary>
    public class AuthHeaderServiceBehavior : IServiceBehavior, IDispatchMessageInspector
    {
        private readonly UserNamePasswordValidator _validator;

        public AuthHeaderServiceBehavior(UserNamePasswordValidator validator)
        {
            _validator = validator;
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            try
            {
                // FindHeader returns -1 for a missing header, and GetHeader then throws. That
                // error, like a validator refusal, is turned into a fault below.
                int headerIndex = request.Headers.FindHeader("UserName", "Auth");
                string username = request.Headers.GetHeader<string>(headerIndex);
                headerIndex = request.Headers.FindHeader("Password", "Auth");
                string password = request.Headers.GetHeader<string>(headerIndex);
                _validator.Validate(username, password);
            }
            catch (Exception e) when (!(e is FaultException))
            {
                // A FaultException from the validator passes through unchanged. Any other
                // exception is rewrapped, so only its message reaches the caller and the operation
                // is not invoked.
                throw new FaultException(e.Message);
            }
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers)
            {
                foreach (EndpointDispatcher endpointDispatcher in channelDispatcher.Endpoints)
                {
                    // Every endpoint of every channel dispatcher gets this same instance, so one
                    // validator checks the requests on all of them.
                    endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
                }
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }
}
