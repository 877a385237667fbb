using System;
using System.Data.Entity.Core.EntityClient;
using System.IdentityModel.Selectors;
using System.IO;
using System.Linq;
using BackupService.Data;
using BackupService.Managers;
using DataService;
using DataService.Tests;
using DataToBusinessSynthesizer;
using HostUtilities;

namespace HSMControlApplication.Tests
{
    /// <summary>
    /// The server's side, started in the test process behind its licence check as the data-service
    /// tests start it (their Loop; 010's DataServiceQueryManagerProvider with no agent manager, which needs the licence): a new SQLite database, the synthesizer
    /// with the authorization manager, 003's data service on the server's query managers, served over
    /// WCF by 008 on 127.0.0.1. The console's user holds every right on the rows the console lists.
    /// </summary>
    public sealed class ServerParts : IDisposable
    {
        public const string DataServiceAddress = "http://127.0.0.1:47311/DataService/";
        public const string User = "admin";
        public const string Password = "secret";

        private static readonly string[] Rights =
        {
            "Agent", "AgentPool", "Agent_AgentPool", "AgentResource", "Tape", "TapePool", "Tape_TapePool", "FileSystemEntry",
            "Job", "FileSystemJob", "RunningJobRequest", "SuccessFulJobRequest", "FailedJobRequest", "Prompt", "User",
            "AgentResourceMetaData", "FileSystemEntryMetaData",
        };

        private readonly ServiceProvider _host = new ServiceProvider();

        public ServerParts()
        {
            foreach (var file in new[] { "BackupSolution.db", "BackupSolution.db-wal", "BackupSolution.db-shm" })
                File.Delete(file);
            BackupSolutionDatabase.CreateIfMissing(Loop.ServerConnection);
            Seed();
            var synthesizer = new DataToBusinessSynthesizer.DataToBusinessSynthesizer(Orders());
            var queryManagers = new DataServiceQueryManagerProvider(null, synthesizer, new AuthorizationManager(synthesizer));
            OnOwnThread(() => _host.Service(DataServiceAddress, new DataService.DataService(queryManagers), new PasswordCheck(), ""));
        }

        private static BackupSolutionEntities Context()
        {
            return new BackupSolutionEntities(new EntityConnection(Loop.ServerConnection), new ServiceUserIdentityProvider("server"));
        }

        /// <summary>Renames an agent in the server's database; gives its key.</summary>
        public long RenameAgent(string name, string newName)
        {
            using (var context = Context())
            {
                var agent = context.Agent.Single(o => o.AgentName == name);
                agent.AgentName = newName;
                context.SaveChanges();
                return agent.AgentId;
            }
        }

        /// <summary>One row of each kind the console lists, owned by the console's user.</summary>
        private static void Seed()
        {
            using (var context = Context())
            {
                var user = new User { UserName = User, UserPassword = Password, Active = true };
                var role = new Role { RoleName = "Administrators" };
                context.User_Role.AddObject(new User_Role { User = user, Role = role });
                foreach (var name in Rights)
                    context.Role_ServiceFunction.AddObject(new Role_ServiceFunction { Role = role, ServiceFunction = new ServiceFunction { ServiceFunctionName = name }, IsAllowOrDeny = true, Adding = true, Deleting = true, Changing = true, Materializing = true, OtherUsers = true });
                var agent = new Agent { AgentName = "agent1", AgentServiceHostUserName = "", AgentServiceHostPassword = "", User = user, AgentMaximumActiveJobs = 1 };
                context.AgentResource.AddObject(new AgentResource { AgentResourceName = "resource1", AgentResourceAddressInProtocol = "ftp://127.0.0.1/", AgentResourceUsername = "", AgentResourcePassword = "", Agent = agent, ResourceType = 1 });
                context.Agent_AgentPool.AddObject(new Agent_AgentPool { Agent = agent, AgentPool = new AgentPool { AgentPoolName = "pool1", User = user } });
                var tape = new Tape { TapeName = "tape1", TapeCapacity = 100, TapeRemaining = 100, TapeFormat = 1, User = user };
                context.FileSystemEntry.AddObject(new FileSystemEntry { FileSystemEntryName = "entry1", Tape = tape, BackupTime = DateTime.Now, AccessTime = DateTime.Now, ChangeTime = DateTime.Now, CreateTime = DateTime.Now });
                context.Tape_TapePool.AddObject(new Tape_TapePool { Tape = tape, TapePool = new TapePool { TapePoolName = "tapePool1", User = user } });
                var fileSystemJob = new FileSystemJob { FileSystemJobName = "fileSystemJob1", JobRequest = "<FileSystemRequest />", JobCreationDate = DateTime.Now, Job = new Job { JobName = "default", User = user, IsActive = true } };
                var running = new RunningJobRequest { FileSystemJob = fileSystemJob, ScheduledIn = DateTime.Now };
                context.Prompt.AddObject(new Prompt { PromptMessage = "prompt1", RunningJobRequest = running });
                context.SuccessFulJobRequest.AddObject(new SuccessFulJobRequest { FileSystemJob = fileSystemJob, ScheduledIn = DateTime.Now, StartTime = DateTime.Now, EndTime = DateTime.Now, Result = "done1" });
                context.SaveChanges();
            }
        }

        /// <summary>The authorization manager takes part in every event of the rows the console lists.</summary>
        private static DataToBusinessSynthesizerInvokingOrders Orders()
        {
            DataToBusinessSynthesizerInvokingOrdersEntity[] Entities()
            {
                return Array.ConvertAll(Rights, name => new DataToBusinessSynthesizerInvokingOrdersEntity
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

        public void Dispose()
        {
            OnOwnThread(_host.Dispose);
        }

        /// <summary>
        /// Mono's service host leaves a transaction scope on the thread that opens and closes it,
        /// which breaks the next database connection on that thread: the host is handled on a
        /// thread of its own.
        /// </summary>
        private static void OnOwnThread(Action action)
        {
            Exception failure = null;
            var thread = new System.Threading.Thread(() =>
            {
                try { action(); }
                catch (Exception e) { failure = e; }
            });
            thread.Start();
            thread.Join();
            if (failure != null)
                throw failure;
        }

        /// <summary>Accepts a user of the database with the password stored for it.</summary>
        private class PasswordCheck : UserNamePasswordValidator
        {
            public override void Validate(string userName, string password)
            {
                using (var context = Context())
                    if (!context.User.Any(o => o.UserName == userName && o.UserPassword == password))
                        throw new Exception("Authentication failed");
            }
        }
    }
}
