using System;
using System.Collections.Generic;
using System.IdentityModel.Selectors;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;
using System.Threading;
using GALROVEL.FileSystem;
using GALROVEL.FileSystemImplement;
using GALROVEL.FileSystemAgent.Properties;
using HostUtilities;

namespace GALROVEL.FileSystemAgent
{
    /// <summary>
    /// The agent: for each agent in its settings, creates the file systems of its resources, serves
    /// them as one file system named as the agent on its WCF address and logs it in to the server's
    /// agent endpoint, with that agent's service password.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            using (Start(Settings.Default.ServerAddress, Settings.Default.FileSystems))
            {
                Console.WriteLine("agent started");
                new ManualResetEvent(false).WaitOne();
            }
        }

        public static ServiceProvider Start(string serverAddress, IEnumerable<FileSystemSetting> fileSystems)
        {
            var serviceProvider = new ServiceProvider();
            foreach (var setting in fileSystems)
            {
                var callBacks = ServiceClientProvider.serviceClientInitiator(setting.Name, setting.Password,
                    serverAddress, new CallBacksClientProvider());
                var agent = new AgentFileSystem(setting.Name, callBacks);
                foreach (var resource in setting.Resources ?? new FileSystemSetting[0])
                    agent.AddResource(FileSystemFactory.BuildFileSystem(resource.Name, agent, callBacks,
                        resource.FileSystemType, resource.BaseAddress, resource.UserName, resource.UserPassword,
                        resource.WriteByMinOrMax, resource.LtfsIndexWritesPeriods,
                        resource.Encoding.HasValue ? Encoding.GetEncoding(resource.Encoding.Value) : null));
                serviceProvider.Service(setting.ServiceAddress, agent,
                    new AgentValidator(setting.Name, setting.Password), null);
                try
                {
                    callBacks.Login(setting.Name, setting.ServiceAddress);
                }
                catch (Exception ex)
                {
                    // The file system stays served; the server takes it at its next login.
                    Console.WriteLine("login of " + setting.Name + " failed: " + ex.Message);
                }
            }
            return serviceProvider;
        }

        /// <summary>Accepts the calls of the server, which signs in with the agent's name and password.</summary>
        private class AgentValidator : UserNamePasswordValidator
        {
            private readonly string _name;
            private readonly string _password;

            public AgentValidator(string name, string password)
            {
                _name = name;
                _password = password;
            }

            public override void Validate(string userName, string password)
            {
                if (userName != _name || password != _password)
                    throw new Exception("authentication failed");
            }
        }

        private class CallBacksClientProvider : IServiceClientProvider<IFileSystemCallBacks>
        {
            public IFileSystemCallBacks GetClient(Binding binding, EndpointAddress endpointAddress, IEndpointBehavior endpointBehavior)
            {
                var factory = new ChannelFactory<IFileSystemCallBacks>(binding, endpointAddress);
                factory.Endpoint.Behaviors.Add(endpointBehavior);
                return factory.CreateChannel();
            }
        }
    }
}
