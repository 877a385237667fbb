using System;
using System.Collections;
using System.Configuration;
using System.Data.Entity.Core.EntityClient;
using System.Data.SQLite;
using System.IdentityModel.Selectors;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using BackupService.Data;
using BackupService.Managers;
using DataService;
using DataServiceInterface;
using HostUtilities;
using QueryManagerCacheAndNotification;

namespace HSMControlApplication.Tests
{
    /// <summary>
    /// The server's side, started in the test process behind its licence check: its database (a new
    /// SQLite file made by the server's code), 003's data service on its query managers, served over
    /// WCF by 008 on 127.0.0.1.
    /// </summary>
    public sealed class ServerParts : IDisposable
    {
        public const string DataServiceAddress = "http://127.0.0.1:47311/DataService/";
        public const string User = "admin";
        public const string Password = "secret";

        private readonly ServiceProvider _host = new ServiceProvider();

        public ServerParts()
        {
            File.Delete(new SQLiteConnectionStringBuilder(new EntityConnectionStringBuilder(ConnectionString).ProviderConnectionString).DataSource);
            BackupSolutionDatabase.CreateIfMissing(ConnectionString);
            Seed();
            OnOwnThread(() => _host.Service(DataServiceAddress, new DataService.DataService(new QueryManagers()), new PasswordCheck(), ""));
        }

        public static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["BackupSolutionEntities"].ConnectionString; }
        }

        public static BackupSolutionEntities Context()
        {
            return new BackupSolutionEntities(new EntityConnection(ConnectionString), new ServiceUserIdentityProvider("server"));
        }

        /// <summary>One row of each kind the console lists, owned by the console's user.</summary>
        private static void Seed()
        {
            using (var context = Context())
            {
                var user = new User { UserName = User, UserPassword = Password, Active = true };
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

        /// <summary>A query manager on a new context of the server's database for each session.</summary>
        private class QueryManagers : IQueryManagerProvider
        {
            public IDataServiceQueryManager GetNewQueryManager(string user, string pass)
            {
                return new SessionQueryManager(new BackupSolutionEntities(new EntityConnection(ConnectionString), new ServiceUserIdentityProvider(user)), user, pass);
            }
        }

        private class SessionQueryManager : QueryManager, IDataServiceQueryManager
        {
            public SessionQueryManager(BackupSolutionEntities context, string user, string pass) : base(context)
            {
                User = user;
                Pass = pass;
            }

            public Expression GetExpression(Type type)
            {
                return ((IQueryable)typeof(BaseQueryManager).GetMethod("GetIQueryable", Type.EmptyTypes).MakeGenericMethod(type).Invoke(this, null)).Expression;
            }

            public int ExecuteNonQuery(string text, ServiceParameter[] dbParameters)
            {
                return ExecuteNonQuery(text, dbParameters.Select(o => o.Value).ToArray());
            }

            public IEnumerable ExecuteStoredQuery(string text, ServiceParameter[] dbParameters, out Type type)
            {
                return ExecuteStoredQuery(text, dbParameters.Select(o => o.Value).ToArray(), out type);
            }

            public Guid? TransactionId { get; set; }
            public string User { get; }
            public string Pass { get; }
            public string UserImp { get; set; }
            public string PassImper { get; set; }
            public string Domain { get; set; }
            public bool RunWithImpersonation { get; set; }
            public bool Disposed { get; set; }
        }
    }
}
