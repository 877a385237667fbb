using System;
using System.Data.Entity.Core.EntityClient;
using System.Data.SQLite;
using System.IdentityModel.Selectors;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ApplicationServer;
using ApplicationServer.Controller;
using BackupService.Data;
using BackupService.Managers;
using DataToBusinessSynthesizer;
using HostUtilities;

namespace ApplicationServer.Tests
{
    /// <summary>
    /// 001 as its Program starts it, against the backup system as 010 sets it up after its licence check:
    /// a fresh server database with the seed 001 needs (its user, the two jobs, an agent pool with an
    /// agent and its FTP resource, a tape pool), 003's DataService on the query manager provider of
    /// DataService.Tests (what 010's does) hosted by 008 on 127.0.0.1, a fresh archive database from 001's schema script, and Settings.xml next to
    /// ApplicationServer.exe. As behind the server's licence check (BackupService.Tests' test licence), 010's
    /// BackupServiceNotificator hears of each user's call and sends that user's notifications to the address
    /// the call hands it. The controller runs with the window as its view.
    /// </summary>
    public sealed class ArchiveServer : IDisposable
    {
        public const string User = "archive";
        public const string Password = "secret";
        public const string Name = "AS1";
        public const string ArchiveFile = "Archive.db";
        // The producer writes Windows paths (001 compares results with "\\"-joined paths).
        public const string ResourceAddress = @"\\srv\media";
        private static readonly string ServerConnection = DataService.Tests.Loop.ServerConnection;
        private static readonly string[] Types = { "User", "Job", "AgentPool", "TapePool", "Agent", "Agent_AgentPool", "AgentResource", "FileSystemJob", "RunningJobRequest", "SuccessFulJobRequest", "FailedJobRequest", "FileSystemEntry", "Tape", "Tape_TapePool" };

        private readonly ServiceProvider _serviceProvider = new ServiceProvider();
        internal readonly ApplicationServerForm Form;
        internal readonly MainController Controller;
        /// <summary>The server's notificator, which 010's job manager tells of the results it saves.</summary>
        internal readonly BackupServiceNotificator Notificator;

        public ArchiveServer()
        {
            // The window is made on this thread, which runs no message loop (Program.Main runs one and starts the
            // controller on a thread-pool thread): a WinForms synchronization context installed here would be handed
            // Mono's HttpWebRequest continuations behind each data-service call this thread waits on, and never run them.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Form = new ApplicationServerForm();
            BackupService.Tests.TestLicence.Install(1, 5);
            foreach (var file in new[] { "BackupSolution.db", "BackupSolution.db-wal", "BackupSolution.db-shm" })
                File.Delete(file);
            BackupSolutionDatabase.CreateIfMissing(ServerConnection);
            Seed();
            var synthesizer = new DataToBusinessSynthesizer.DataToBusinessSynthesizer(new DataToBusinessSynthesizerInvokingOrders
            {
                Adding = Orders(), Deleting = Orders(), Changing = Orders(), Materializing = Orders(), Added = Orders(), Deleted = Orders(), Changed = Orders(), Materialized = Orders()
            });
            var authorizationManager = new AuthorizationManager(synthesizer);
            Notificator = new BackupServiceNotificator(synthesizer, authorizationManager);
            var dataService = new DataService.DataService(new DataServiceQueryManagerProvider(null, synthesizer, authorizationManager));
            // As the builder's RunHostsAsNonDuplex wires them.
            dataService.ClientConnected += Notificator.OnClientConnected;
            var address = "http://127.0.0.1:" + FreePort() + "/DataService";
            _serviceProvider.Service(address, dataService, new PasswordValidator(), "", long.MaxValue, long.MaxValue);

            File.Delete(ArchiveFile);
            using (var connection = new SQLiteConnection("data source=" + ArchiveFile))
            {
                connection.Open();
                new SQLiteCommand(File.ReadAllText("Archive.sql"), connection).ExecuteNonQuery();
            }

            File.WriteAllText(Path.Combine(Path.GetDirectoryName(typeof(MainController).Assembly.Location), "Settings.xml"),
                "<Settings><IsEncrypted>false</IsEncrypted><ServerBackup>" + address + "</ServerBackup>" +
                "<ClientAddress>http://127.0.0.1:" + FreePort() + "/ApplicationServer/</ClientAddress><UserBackup>" + User + "</UserBackup>" +
                "<PasswordBackup>" + Password + "</PasswordBackup><BackupJobName>ArchiveBackup</BackupJobName><RestoreJobName>ArchiveRestore</RestoreJobName>" +
                "<RestoreAgentPoolName>agents</RestoreAgentPoolName><ServerArchive>" + ArchiveFile + "</ServerArchive>" +
                "<ApplicationServerName>" + Name + "</ApplicationServerName><CertificationSerial></CertificationSerial></Settings>");

            Controller = new MainController(Form);
            Controller.Start();
        }

        /// <summary>A context on the server's own database.</summary>
        public BackupSolutionEntities Server()
        {
            return new BackupSolutionEntities(new EntityConnection(ServerConnection));
        }

        public Data.Archive.ArchiveDBEntities Archive()
        {
            return new Data.Archive.ArchiveDBEntities(Setting.Settings.Setting.ArchiveString);
        }

        /// <summary>Adds an inbox row as the outside producer does, and returns its id.</summary>
        internal long Request(BackupRestoreTypeEnum type, string fileName, string sets, string fileId = null, string statusMessage = null)
        {
            using (var archive = Archive())
            {
                var row = new Data.Archive.Tape_Inbox { Type = (int)type, Status = (int)InboxStatus.Waiting, FileName = fileName, Sets = sets, FileID = fileId, Title = "title " + fileName, StatusMessage = statusMessage };
                archive.Tape_Inbox.AddObject(row);
                archive.SaveChanges();
                return row.Id;
            }
        }

        /// <summary>The row once the controller has moved it on from the given state (the poll sleeps 10 s when idle).</summary>
        internal Data.Archive.Tape_Inbox WaitWhile(long id, InboxStatus status)
        {
            for (var i = 0; i < 300; i++)
            {
                using (var archive = Archive())
                {
                    var row = archive.Tape_Inbox.Single(o => o.Id == id);
                    if (row.Status != (int)status)
                        return row;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("inbox row " + id + " stayed " + status);
        }

        private static void Seed()
        {
            using (var context = new BackupSolutionEntities(new EntityConnection(ServerConnection)))
            {
                var user = new User { UserName = User, Active = true };
                var role = new Role { RoleName = "Archive" };
                context.User.AddObject(user);
                context.Role.AddObject(role);
                context.SaveChanges();
                context.User_Role.AddObject(new User_Role { UserId = user.UserId, RoleId = role.RoleId });
                foreach (var name in Types)
                {
                    var function = new ServiceFunction { ServiceFunctionName = name };
                    context.ServiceFunction.AddObject(function);
                    context.SaveChanges();
                    context.Role_ServiceFunction.AddObject(new Role_ServiceFunction { RoleId = role.RoleId, ServiceFunctionId = function.ServiceFunctionId, IsAllowOrDeny = true, Adding = true, Deleting = true, Changing = true, Materializing = true, OtherUsers = true });
                }
                context.Job.AddObject(new Job { JobName = "ArchiveBackup", UserId = user.UserId, IsActive = true });
                context.Job.AddObject(new Job { JobName = "ArchiveRestore", UserId = user.UserId, IsActive = true });
                var pool = new AgentPool { AgentPoolName = "agents", UserId = user.UserId };
                var agent = new Agent { AgentName = "agent1", AgentServiceHostUserName = "agent1", AgentServiceHostPassword = "", UserId = user.UserId };
                context.AgentPool.AddObject(pool);
                context.Agent.AddObject(agent);
                context.TapePool.AddObject(new TapePool { TapePoolName = "tapes", UserId = user.UserId });
                context.SaveChanges();
                context.Agent_AgentPool.AddObject(new Agent_AgentPool { AgentId = agent.AgentId, AgentPoolId = pool.AgentPoolId });
                context.AgentResource.AddObject(new AgentResource { AgentId = agent.AgentId, AgentResourceName = "media", AgentResourceAddressInProtocol = ResourceAddress, AgentResourceUsername = "", AgentResourcePassword = "", ResourceType = 1 });
                context.SaveChanges();
            }
        }

        /// <summary>The authorization manager takes part in every event of the types 001 uses.</summary>
        private static DataToBusinessSynthesizerInvokingOrdersEntity[] Orders()
        {
            return Array.ConvertAll(Types, name => new DataToBusinessSynthesizerInvokingOrdersEntity
            {
                entityName = name,
                BusinessObjectName = new[] { new DataToBusinessSynthesizerInvokingOrdersEntityBusinessObjectName { name = "AuthorizationManager" } }
            });
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Accepts the test password only (010's validator is nested in its builder).</summary>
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
            Controller.Dispose();
            // The controller's inbox thread stops at its next check; the data service stays up until it has,
            // so that no call of that thread waits on a closed host.
            ((Thread)typeof(MainController).GetField("_inboxConsumerThread", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(Controller))?.Join(TimeSpan.FromSeconds(30));
            Form.Dispose();
            _serviceProvider.Dispose();
            Notificator.Dispose();
            BackupService.Tests.TestLicence.Remove();
        }
    }
}
