/*
 * Channel sink provider that wraps the sink built by the next provider in a
 * ServerExceptionPolicySink. The constructor ignores the properties and provider data it receives.
 */
using System.Collections;
using System.Runtime.Remoting.Channels;

namespace Galrovel.Common.Remoting
{
    public class ServerExceptionPolicySinkProvider : IServerChannelSinkProvider
    {
        private IServerChannelSinkProvider nextProvider;

        public IServerChannelSinkProvider Next
        {
            get { return nextProvider; }
            set { nextProvider = value; }
        }

        public ServerExceptionPolicySinkProvider(IDictionary properties, ICollection providerData)
        {
            
        }

        public IServerChannelSink CreateSink(IChannelReceiver channel)
        {
            // Next must be assigned before this runs.
            IServerChannelSink next = nextProvider.CreateSink(channel);
            return new ServerExceptionPolicySink(next);
        }

        public void GetChannelData(IChannelDataStore channelData)
        {
        }
    }
}
