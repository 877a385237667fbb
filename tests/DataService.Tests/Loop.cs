using System;
using System.Data.Entity.Core.EntityClient;
using System.IdentityModel.Selectors;
using System.IO;
using System.Net;
using System.Net.Sockets;
using BackupService.Data;
using BackupService.Managers;
using DataToBusinessSynthesizer;
using HostUtilities;

namespace DataService.Tests
{
    /// <summary>
    /// The server's side of the loop as 010's builder sets it up after its licence check: a fresh SQLite
    /// database, the synthesizer with the authorization manager, 003's DataService on 010's query manager
    /// provider, hosted by 008 on 127.0.0.1. Clients reach it through the GALROVEL.ServiceDataProvider
    /// provider with the server's own context classes and a model whose SSDL names that provider.
    /// </summary>
    public sealed class Loop : IDisposable
    {
        public const string Password = "secret";

        /// <summary>
        /// The server's connection string, as in this project's App.config. The database runs in WAL mode:
        /// the authorization manager reads through connections of its own while a session writes.
        /// </summary>
        public const string ServerConnection = "metadata=res://BackupService/Data.BackupSolution.csdl|res://BackupService/Data.BackupSolution.ssdl|res://BackupService/Data.BackupSolution.msl;provider=System.Data.SQLite.EF6;provider connection string=\"data source=BackupSolution.db;journal mode=Wal\"";

        private readonly ServiceProvider _serviceProvider = new ServiceProvider();
        private readonly string _address;
        private readonly string _metadata;

        public long AdminId { get; }

        public Loop()
        {
            foreach (var file in new[] { "BackupSolution.db", "BackupSolution.db-wal", "BackupSolution.db-shm" })
                File.Delete(file);
            BackupSolutionDatabase.CreateIfMissing(ServerConnection);
            AdminId = Seed();

            var synthesizer = new DataToBusinessSynthesizer.DataToBusinessSynthesizer(Orders("TapePool", "User"));
            var authorizationManager = new AuthorizationManager(synthesizer);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/DataService";
            listener.Stop();
            _serviceProvider.Service(_address, new DataService(new QueryManagerProvider(synthesizer, authorizationManager)),
                new PasswordValidator(), "", long.MaxValue, long.MaxValue);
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
        public BackupSolutionEntities Client(string user, string password = Password)
        {
            return new BackupSolutionEntities(new EntityConnection("metadata=" + _metadata + ";provider=GALROVEL.ServiceDataProvider;provider connection string=\"Server="
                + _address + ";User=" + user + ";Pass=" + password + ";ClientAddress=http://127.0.0.1/Client;CertificationSerial=\""));
        }

        /// <summary>
        /// Users admin (role with every right on TapePool and User) and guest (no role), and one tape pool of admin.
        /// </summary>
        private static long Seed()
        {
            using (var context = new BackupSolutionEntities(new EntityConnection(ServerConnection)))
            {
                var admin = new User { UserName = "admin", Active = true };
                context.User.AddObject(admin);
                context.User.AddObject(new User { UserName = "guest", Active = true });
                var role = new Role { RoleName = "Administrators" };
                context.Role.AddObject(role);
                context.SaveChanges();
                context.User_Role.AddObject(new User_Role { UserId = admin.UserId, RoleId = role.RoleId });
                foreach (var name in new[] { "TapePool", "User" })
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

        /// <summary>The authorization manager takes part in every event of these entity types.</summary>
        private static DataToBusinessSynthesizerInvokingOrders Orders(params string[] entityNames)
        {
            DataToBusinessSynthesizerInvokingOrdersEntity[] Entities()
            {
                return Array.ConvertAll(entityNames, name => new DataToBusinessSynthesizerInvokingOrdersEntity
                {
                    entityName = name,
                    BusinessObjectName = new[] { new DataToBusinessSynthesizerInvokingOrdersEntityBusinessObjectName { name = "AuthorizationManager" } }
                });
            }
            return new DataToBusinessSynthesizerInvokingOrders
            {
                Adding = Entities(), Deleting = Entities(), Changing = Entities(), Materializing = Entities(),
                Added = Entities(), Deleted = Entities(), Changed = Entities(), Materialized = Entities()
            };
        }

        /// <summary>
        /// Accepts the test password only; 010's BackupServiceUsernamePasswordValidator is nested in the
        /// builder, which is not in the build yet.
        /// </summary>
        private class PasswordValidator : UserNamePasswordValidator
        {
            public override void Validate(string userName, string password)
            {
                if (password != Password)
                    throw new Exception("Authentication failed");
            }
        }

        public void Dispose()
        {
            _serviceProvider.Dispose();
        }
    }
}
