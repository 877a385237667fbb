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
            binding.ReceiveTimeout = new TimeSpan(ReceiveTimeout);
            binding.SendTimeout = new TimeSpan(SendTimeout);

            AddressHeader addressHeaderUsername = AddressHeader.CreateAddressHeader("UserName", "Auth", username);
            AddressHeader addressHeaderPassword = AddressHeader.CreateAddressHeader("Password", "Auth", password);

            AddressHeaderCollection addressHeaderCollection = new AddressHeaderCollection(new AddressHeader[] { addressHeaderUsername, addressHeaderPassword });

            EndpointAddress endpointAddress = new EndpointAddress(_address, EndpointIdentity.CreateDnsIdentity(_address.Host), addressHeaderCollection);

            return serviceClientProvider.GetClient(binding, endpointAddress, null);
        }
    }
}
