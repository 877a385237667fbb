/*
 * Hosts service objects over unsecured, streamed BasicHttpBinding endpoints and keeps each opened
 * host until disposal. Each Service call builds one ServiceHost around the given instance and
 * raises throttling and message limits to int.MaxValue. It caps both timeouts through
 * ServiceClientProvider.Timeout, exposes the first service-contract interface at the base address,
 * and opens the host. Dispose closes every host that was opened.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Policy;
using System.IdentityModel.Selectors;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.Linq;

namespace HostUtilities
{
    public class ServiceProvider : IDisposable
    {
        /// <summary>
        /// Holds only hosts whose Open succeeded, and Dispose walks this list.
        /// </summary>
        private List<ServiceHost> hosts = new List<ServiceHost>();
        public ServiceProvider()
        {
        }

        /// <summary>
        /// Timeouts are in ticks. The default long.MaxValue is cut by ServiceClientProvider.Timeout
        /// to int.MaxValue milliseconds, which is 21474836470000 ticks or about 24.86 days.
        /// </summary>
        public void Service(string address, object single, UserNamePasswordValidator userNamePasswordValidator, string certificationSerialNumber, long ReceiveTimeout = 9223372036854775807, long SendTimeout = 9223372036854775807)
        {
            Uri _address = new Uri(address);
            ServiceHost host = new ServiceHost(single, _address);

            ServiceMetadataBehavior behavior = new ServiceMetadataBehavior
            {
                HttpGetEnabled = false
            };
            host.Description.Behaviors.Add(behavior);

            ServiceThrottlingBehavior myThrottle = new ServiceThrottlingBehavior();
            myThrottle.MaxConcurrentCalls = int.MaxValue;
            myThrottle.MaxConcurrentInstances = int.MaxValue;
            myThrottle.MaxConcurrentSessions = int.MaxValue;

            host.Description.Behaviors.Add(myThrottle);
            host.ManualFlowControlLimit = int.MaxValue;
            BasicHttpBinding binding = new BasicHttpBinding();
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
            binding.ReceiveTimeout = ServiceClientProvider.Timeout(ReceiveTimeout);
            binding.SendTimeout = ServiceClientProvider.Timeout(SendTimeout);
            // With a null validator no AuthHeaderServiceBehavior is added to the description.
            if (userNamePasswordValidator != null)
            {
                host.Description.Behaviors.Add(new AuthHeaderServiceBehavior(userNamePasswordValidator));
            }
            // The contract is the first interface of the instance's type that carries
            // ServiceContractAttribute, and First throws InvalidOperationException if none does.
            // The "/" address places the endpoint at the base address.
            ServiceEndpoint endpoint = host.AddServiceEndpoint(single.GetType().GetInterfaces().Where(o => o.GetCustomAttributes(typeof(ServiceContractAttribute), false).Count() != 0).First().UnderlyingSystemType, binding, "/");
            ServiceKnownTypes.Fill(endpoint.Contract);

            // Under Mono, Open leaves a transaction of its own as this thread's ambient transaction, into
            // which the caller's later database work would enlist and never commit: the caller's is put back.
            var ambient = System.Transactions.Transaction.Current;
            host.Open();
            System.Transactions.Transaction.Current = ambient;
            // If Open throws, the host never reaches the list.
            hosts.Add(host);
        }

        public void Dispose()
        {
            foreach (var host in hosts)
            {
                host.Close();
                ((IDisposable)host).Dispose();
            }
        }
    }
}
