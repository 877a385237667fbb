using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace HostUtilities
{
    public static class ServiceClientProvider
    {
        public static T serviceClientInitiator<T>(string username, string password, string address, IServiceClientProvider<T> serviceClientProvider, long ReceiveTimeout = 9223372036854775807, long SendTimeout = 9223372036854775807)
        {
            BasicHttpBinding binding = new BasicHttpBinding();
            Uri _address = new Uri(address);
            binding.Security.Mode = BasicHttpSecurityMode.None;
            binding.TransferMode = TransferMode.Streamed;
            binding.MaxBufferPoolSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            binding.ReaderQuotas.MaxDepth = int.MaxValue;
            binding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReceiveTimeout = Timeout(ReceiveTimeout);
            binding.SendTimeout = Timeout(SendTimeout);

            // The credentials travel as UserName/Password headers (namespace Auth), put on each
            // request by the behaviour that the provider adds to its endpoint.
            EndpointAddress endpointAddress = new EndpointAddress(_address, EndpointIdentity.CreateDnsIdentity(_address.Host));

            return serviceClientProvider.GetClient(binding, endpointAddress, new AuthHeaderClientBehavior(username, password));
        }

        /// <summary>
        /// Mono turns a send timeout into HttpWebRequest.Timeout (int milliseconds) and throws
        /// beyond it, so longer timeouts are cut to int.MaxValue milliseconds.
        /// </summary>
        internal static TimeSpan Timeout(long ticks)
        {
            return new TimeSpan(Math.Min(ticks, TimeSpan.FromMilliseconds(int.MaxValue).Ticks));
        }
    }
}
