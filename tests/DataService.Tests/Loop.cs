using System;
using System.Data.Entity.Core.EntityClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Xml.Serialization;
using BackupService.Data;
using BackupService.Managers;
using DataToBusinessSynthesizer;
using HostUtilities;

namespace DataService.Tests
{
    /// <summary>
    /// The server's side of the loop as 010's BackupServiceBuilder sets it up after its licence check: a fresh
    /// SQLite database at the server's connection string (its settings, from App.config), the synthesizer on the
    /// builder's ordering, DataSecurityAware and the authorization manager, 003's DataService on 010's
    /// DataServiceQueryManagerProvider, hosted by 008 on 127.0.0.1 with the builder's password validator.
    /// Clients reach it through the GALROVEL.ServiceDataProvider provider with the server's own context classes
    /// and a model whose SSDL names that provider.
    /// </summary>
    public sealed class Loop : IDisposable
    {
        public const string Password = "secret";

        private static readonly Type Settings = typeof(BackupServiceBuilder).Assembly.GetType("BackupService.Properties.Settings");

        /// <summary>The server's connection string, read from its settings as the provider and validator read it.</summary>
        public static readonly string ServerConnection = Setting("connectionString");

        /// <summary>A value of the server's settings (its App.config, else the default).</summary>
        public static string Setting(string name) => (string)Settings.GetProperty(name).GetValue(Settings.GetProperty("Default").GetValue(null));

        private readonly ServiceProvider _serviceProvider = new ServiceProvider();
        private readonly string _address;
        private readonly string _metadata;

        private static readonly string[] AdminRights = { "TapePool", "User" };

        public long AdminId { get; }
        public DataToBusinessSynthesizer.DataToBusinessSynthesizer Synthesizer { get; }
        public AuthorizationManager AuthorizationManager { get; }

        public Loop() : this(null, true, AdminRights)
        {
        }

        /// <summary>A loop whose service listens at this address (a test fixture has one public constructor).</summary>
        public static Loop At(string address) => new Loop(address, true, AdminRights);

        /// <summary>
        /// The database, the synthesizer and the authorization manager, admin holding every right on these
        /// service functions, and no host: the caller joins the server's other parts and hosts the data
        /// service at this address as the builder does.
        /// </summary>
        public static Loop Unhosted(string address, params string[] rights) => new Loop(address, false, rights);

        /// <param name="address">The service's address; a free port on 127.0.0.1 when null.</param>
        private Loop(string address, bool host, string[] rights)
        {
            foreach (var file in new[] { "BackupSolution.db", "BackupSolution.db-wal", "BackupSolution.db-shm" })
                File.Delete(file);
            BackupSolutionDatabase.CreateIfMissing(ServerConnection);

            var xml = (string)typeof(BackupServiceBuilder).GetField("PositionOfOrdering", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var synthesizer = Synthesizer = new DataToBusinessSynthesizer.DataToBusinessSynthesizer(
                (DataToBusinessSynthesizerInvokingOrders)new XmlSerializer(typeof(DataToBusinessSynthesizerInvokingOrders)).Deserialize(new StringReader(xml)));
            // DataSecurityAware is one a process, bound to the first synthesizer: a new loop (a new server) drops it.
            var dataSecurityAware = typeof(BackupServiceBuilder).Assembly.GetType("BackupService.Managers.DataSecurityAware");
            dataSecurityAware.GetField("dsa", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            dataSecurityAware.GetMethod("createInstance").Invoke(null, new object[] { synthesizer });
            // The first users are written before the authorization manager takes part (no user holds a right
            // yet); DataSecurityAware encrypts their passwords on adding, as the server stores them.
            AdminId = Seed(synthesizer, rights);
            var authorizationManager = AuthorizationManager = new AuthorizationManager(synthesizer);

            if ((_address = address) == null)
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                _address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/DataService";
                listener.Stop();
            }
            // AgentManager reads the licence's "Agents" value. The provider needs it only in
            // AnotherFileSystemExpressionFilterer, for the one agent-directory listing query shape,
            // which the data-service tests do not send: it gets null.
            if (host)
                _serviceProvider.Service(_address, new DataService(new DataServiceQueryManagerProvider(null, synthesizer, authorizationManager)),
                    new BackupServiceBuilder.BackupServiceUsernamePasswordValidator(), "", long.MaxValue, long.MaxValue);
            // Opening the host leaves an ambient transaction on this thread.
            System.Transactions.Transaction.Current = null;

            // The client's model: the server's files, the SSDL naming the client's provider.
            var directory = Path.Combine(Path.GetTempPath(), "DataServiceTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            foreach (var extension in new[] { "csdl", "ssdl", "msl" })
            {
                using (var stream = typeof(BackupSolutionEntities).Assembly.GetManifestResourceStream("Data.BackupSolution." + extension))
                using (var reader = new StreamReader(stream))
                    File.WriteAllText(Path.Combine(directory, "BackupSolution." + extension), reader.ReadToEnd()
                        .Replace("Provider=\"System.Data.SQLite.EF6\" ProviderManifestToken=\"ISO8601\"", "Provider=\"GALROVEL.ServiceDataProvider\" ProviderManifestToken=\"2008\""));
            }
            _metadata = string.Join("|", Array.ConvertAll(new[] { "csdl", "ssdl", "msl" }, extension => Path.Combine(directory, "BackupSolution." + extension)));
        }

        /// <summary>A client's context, connected through the data service as this user.</summary>
        public BackupSolutionEntities Client(string user, string password = Password, string clientAddress = "http://127.0.0.1/Client")
        {
            return new BackupSolutionEntities(new EntityConnection("metadata=" + _metadata + ";provider=GALROVEL.ServiceDataProvider;provider connection string=\"Server="
                + _address + ";User=" + user + ";Pass=" + password + ";ClientAddress=" + clientAddress + ";CertificationSerial=\""));
        }

        /// <summary>
        /// Users admin (role with every right on the given service functions) and guest (no role), and one tape pool of admin.
        /// </summary>
        private static long Seed(DataToBusinessSynthesizer.DataToBusinessSynthesizer synthesizer, string[] rights)
        {
            using (var context = new BackupSolutionEntities(new EntityConnection(ServerConnection), new ServiceUserIdentityProvider("admin")))
            {
                synthesizer.registerNewDataChangesBroker(context);
                var admin = new User { UserName = "admin", UserPassword = Password, Active = true };
                context.User.AddObject(admin);
                context.User.AddObject(new User { UserName = "guest", UserPassword = Password, Active = true });
                var role = new Role { RoleName = "Administrators" };
                context.Role.AddObject(role);
                context.SaveChanges();
                context.User_Role.AddObject(new User_Role { UserId = admin.UserId, RoleId = role.RoleId });
                foreach (var name in rights)
                {
                    var function = new ServiceFunction { ServiceFunctionName = name };
                    context.ServiceFunction.AddObject(function);
                    context.SaveChanges();
                    context.Role_ServiceFunction.AddObject(new Role_ServiceFunction { RoleId = role.RoleId, ServiceFunctionId = function.ServiceFunctionId, IsAllowOrDeny = true, Adding = true, Deleting = true, Changing = true, Materializing = true, OtherUsers = true });
                }
                context.TapePool.AddObject(new TapePool { TapePoolName = "pool0", UserId = admin.UserId });
                context.SaveChanges();
                return admin.UserId;
            }
        }

        public void Dispose()
        {
            _serviceProvider.Dispose();
        }
    }
}
