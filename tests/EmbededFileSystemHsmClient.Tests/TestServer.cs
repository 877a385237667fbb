/*
 * Stands up the server's data service inside the test process and gives the client tests a
 * database and settings to match. The constructor deletes the SQLite file and recreates the
 * schema, then seeds one user whose role holds every right on every entity set, along with a job,
 * an agent pool and tape pool "Pool1" holding tape "T01". It then builds the synthesizer from the
 * builder's ordering and registers it with DataSecurityAware before the authorization manager is
 * made from it. It hosts the data service at a fixed address and remembers the address each client
 * hands over when it connects. Finally it rewrites the client's shared settings to point at this
 * server and at a fresh watched folder. AddEntry lets a test add file versions on T01 later, and
 * Dispose closes the host, then the data service, then deletes the folder.
 */
using System;
using System.Data.Entity.Core.EntityClient;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using BackupService.Data;
using BackupService.Managers;
using HostUtilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HsmClientTests
{
    /// <summary>
    /// The server's data service in the test process, built the way BackupServiceBuilder builds it
    /// after its licence check (the check itself is never passed), over a new database with the
    /// client's user, job, agent pool, agent resource and the tape pool "Pool1" with tape "T01".
    /// The client's settings point at it and at a new watched folder.
    /// </summary>
    sealed class TestServer : IDisposable
    {
        /// <summary>
        /// The fixed ports in ServerAddress and the client address are the reason the assembly
        /// turns off test parallelization: two fixtures at once would collide on them.
        /// </summary>
        public const string User = "hsmclient";
        public const string Password = "secret";
        private readonly ServiceProvider _host = new ServiceProvider();
        private readonly DataService.DataService _dataService;

        public TestServer()
        {
            // As Program.Main starts the client.
            System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
            // Unwraps the Entity Framework string to its provider part and takes the SQLite Data
            // Source, so the file that gets deleted is the one CreateIfMissing then rebuilds
            // empty.
            var database = new SQLiteConnectionStringBuilder(new EntityConnectionStringBuilder(ConnectionString).ProviderConnectionString).DataSource;
            File.Delete(database);
            BackupSolutionDatabase.CreateIfMissing(ConnectionString);
            // Seed runs before createInstance and uses a context that is never registered with a
            // synthesizer, so it stores the password already passed through SEncryptString itself.
            Seed();

            // GetRawConstantValue reads the literal of a const field; the XML is deserialized into
            // the invoking orders the synthesizer runs on.
            var ordering = (string)typeof(BackupServiceBuilder).GetField("PositionOfOrdering", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
            var synthesizer = new DataToBusinessSynthesizer.DataToBusinessSynthesizer((DataToBusinessSynthesizer.DataToBusinessSynthesizerInvokingOrders)
                new XmlSerializer(typeof(DataToBusinessSynthesizer.DataToBusinessSynthesizerInvokingOrders)).Deserialize(new StringReader(ordering)));
            DataSecurityAware.GetMethod("createInstance").Invoke(null, new object[] { synthesizer });
            var authorizationManager = new AuthorizationManager(synthesizer);
            // The agent manager reads the licence's agent cap and cannot be built here; the data
            // service needs it only for queries on agents' file systems.
            _dataService = new DataService.DataService(new DataServiceQueryManagerProvider(null, synthesizer, authorizationManager));
            _host.Service(ServerAddress, _dataService, new BackupServiceBuilder.BackupServiceUsernamePasswordValidator(), "", int.MaxValue, int.MaxValue);
            // As the server's notificator keeps it (one session per user).
            _dataService.ClientConnected += (s, e) => ClientAddress = e.Uri;

            Watched = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "hsm-watched-" + Guid.NewGuid().ToString("N"))).FullName;
            // These are the client's process-wide settings object, changed in memory only; every
            // client type in the test reads the same instance.
            var settings = EmbededFileSystemHsmClient.Setting.Setting.Settings;
            settings.ServerAddress = ServerAddress;
            settings.UserName = User;
            settings.Password = Password;
            // With IsEncrypted false the client sends Password as written, and the validator
            // checks it against the encrypted value seeded above.
            settings.IsEncrypted = false;
            settings.ClientAddress = "http://127.0.0.1:18733/HsmClient/";
            settings.FilteredDirectory = Watched;
            settings.AskMetaDataForBackupOrNot = false;
            settings.AskVersionForRestoreOrRestoreLast = false;
        }

        /// <summary>The server's own connection string (its settings).</summary>
        public static string ConnectionString
        {
            get
            {
                // Read by reflection from the server assembly's Settings.Default, so the tests use
                // whatever connection string that assembly is configured with.
                var settings = typeof(BackupServiceBuilder).Assembly.GetType("BackupService.Properties.Settings").GetProperty("Default").GetValue(null);
                return (string)settings.GetType().GetProperty("connectionString").GetValue(settings);
            }
        }

        public static string ServerAddress
        {
            get { return "http://127.0.0.1:18731/DataService/"; }
        }

        /// <summary>The address the client's latest call handed the server: where the server sends the user's notifications.</summary>
        public Uri ClientAddress { get; private set; }

        /// <summary>The watched folder; its first-level folder Pool1 is the tape pool's.</summary>
        public string Watched { get; private set; }

        private static Type DataSecurityAware
        {
            get { return typeof(BackupServiceBuilder).Assembly.GetType("BackupService.Managers.DataSecurityAware"); }
        }

        public static BackupSolutionEntities Context()
        {
            // Each call opens a new connection acting as the test user; callers own the context
            // and dispose it.
            return new BackupSolutionEntities(new EntityConnection(ConnectionString), new ServiceUserIdentityProvider(User));
        }

        private static void Seed()
        {
            using (var context = Context())
            {
                var password = (string)DataSecurityAware.GetMethod("SEncryptString").Invoke(null, new object[] { Password });
                var user = new User { UserName = User, UserPassword = password, Active = true };
                var role = new Role { RoleName = "client" };
                context.User_Role.AddObject(new User_Role { User = user, Role = role });
                // Adds one ServiceFunction per base entity set of the conceptual model, named
                // after its element type, with every flag set, so the client's role may read and
                // change everything.
                foreach (var entitySet in context.MetadataWorkspace.GetEntityContainer(context.DefaultContainerName, System.Data.Entity.Core.Metadata.Edm.DataSpace.CSpace).BaseEntitySets)
                    context.Role_ServiceFunction.AddObject(new Role_ServiceFunction
                    {
                        Role = role, ServiceFunction = new ServiceFunction { ServiceFunctionName = entitySet.ElementType.Name },
                        IsAllowOrDeny = true, Adding = true, Deleting = true, Changing = true, Materializing = true, OtherUsers = true
                    });
                // The user, role, pool and tape are reached only through navigation properties;
                // adding the link and owner objects brings the whole graph in, and the single
                // SaveChanges writes it all.
                context.Job.AddObject(new Job { JobName = "HsmClient", User = user, IsActive = true, JobPriority = 1 });
                context.AgentPool.AddObject(new AgentPool { AgentPoolName = "HsmClient", User = user });
                var pool = new TapePool { TapePoolName = "Pool1", User = user };
                var tape = new Tape { TapeName = "T01", User = user, TapeCapacity = 100, TapeRemaining = 100 };
                context.Tape_TapePool.AddObject(new Tape_TapePool { Tape = tape, TapePool = pool });
                context.SaveChanges();
            }
        }

        /// <summary>
        /// A file version on T01 in folder linage (such as "/a/", its folder entries added once) with its
        /// original name stored under OriginalFileNameInAddress and, if given, one more metadata value.
        /// </summary>
        public static void AddEntry(string linage, string name, DateTime create, DateTime change, string metaDataName = null, string metaDataValue = null)
        {
            using (var context = Context())
            {
                long tapeId = Single(context.Tape, "T01");
                FileSystemEntry parent = null;
                // The lineage is split with empty parts dropped, so "/a/b/" gives "a" then "b";
                // each folder becomes the parent of the next, and the file goes under the last
                // one.
                foreach (var folder in linage.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                    parent = Folder(context, folder) ?? Entry(tapeId, parent, folder, true, DateTime.Now, DateTime.Now);
                var entry = Entry(tapeId, parent, name, false, create, change);
                AddMetaData(context, entry, "OriginalFileNameInAddress", name);
                if (metaDataName != null)
                    AddMetaData(context, entry, metaDataName, metaDataValue);
                context.SaveChanges();
            }
        }

        private static FileSystemEntry Entry(long tapeId, FileSystemEntry parent, string name, bool folder, DateTime create, DateTime change)
        {
            return new FileSystemEntry
            {
                FileSystemEntry2 = parent, FileSystemEntryName = name, IsDirectoryOrFile = folder, BackupTime = DateTime.Now,
                AccessTime = change, ChangeTime = change, CreateTime = create, TapeId = tapeId
            };
        }

        /// <summary>
        /// Matches a directory by name alone, whatever its parent, and scans only saved rows, so a
        /// folder made earlier in the same unsaved call is not found.
        /// </summary>
        private static FileSystemEntry Folder(BackupSolutionEntities context, string name)
        {
            foreach (var entry in context.FileSystemEntry)
                if (entry.IsDirectoryOrFile && entry.FileSystemEntryName == name)
                    return entry;
            return null;
        }

        /// <summary>
        /// A linear scan by name; a missing tape throws with that name as the message.
        /// </summary>
        private static long Single(System.Data.Entity.Core.Objects.ObjectSet<Tape> tapes, string name)
        {
            foreach (var tape in tapes)
                if (tape.TapeName == name)
                    return tape.TapeId;
            throw new InvalidOperationException(name);
        }

        private static void AddMetaData(BackupSolutionEntities context, FileSystemEntry entry, string name, string value)
        {
            FileSystemEntryMetaData metaData = null;
            // Reuses a saved metadata definition with this name (the last one if several match),
            // so repeated names share one definition.
            foreach (var existing in context.FileSystemEntryMetaData)
                if (existing.MetaDataName == name)
                    metaData = existing;
            metaData = metaData ?? new FileSystemEntryMetaData { MetaDataName = name, MetaDataType = 1 };
            var link = new FileSystemEntry_FileSystemEntryMetaData { FileSystemEntry = entry, FileSystemEntryMetaData = metaData };
            // Adding the value brings in the link, the entry and any new definition with it;
            // nothing is written until the caller's SaveChanges.
            context.FileSystemEntryMetadataValue.AddObject(new FileSystemEntryMetadataValue { FileSystemEntry_FileSystemEntryMetaData = link, MetaDataStringValue = value });
        }

        public void Dispose()
        {
            // The host is closed before the data service is disposed, and the watched folder is
            // deleted recursively with whatever the test left in it.
            _host.Dispose();
            _dataService.Dispose();
            Directory.Delete(Watched, true);
        }
    }
}
