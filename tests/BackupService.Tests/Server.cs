/*
 * Builds a whole server for the job tests. It installs a licence, writes a tape library directory
 * and formats two tapes, then creates the notificator, agent manager, job manager and schedule
 * manager over the Loop's synthesizer. Those parts are set into an uninitialized
 * BackupServiceBuilder by reflection and its hosts are started. Through admin's client it then
 * saves agents, an FTP resource, two drive resources and two tapes, and finally starts an agent
 * that logs in at AgentManagerAddress. Dispose tears these down from the agent back to the licence
 * and the tape directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;
using BackupService.AgentNamespace;
using BackupService.Data;
using BackupService.Managers;
using BackupSolutionSharedLib;
using DataService.Tests;
using GALROVEL.FileSystem;
using GALROVEL.FileSystemAgent.Properties;
using GALROVEL.FileSystemImplement;
using GALROVEL.FileSystemImplement.Tests;
using HostUtilities;
using QueryManagerCacheAndNotification;

namespace BackupService.Tests
{
    /// <summary>
    /// The server behind its licence check, its parts built and joined as BackupServiceBuilder does after
    /// the check and hosted by the builder's own RunHostsAsNonDuplex on the addresses of its settings
    /// (App.config); an agent (026) serving a tape slot on the tape stand-in, whose FTP folder (vsftpd) the
    /// server adds; admin holding the rights on the rows the jobs use. The licence allows one agent. Its
    /// drive1 has a changer and holds tape TAPE01 (barcode TAPE01); drive2 has none and holds TAPE02, so the
    /// agent asks for it with a prompt that a client answers.
    /// </summary>
    public sealed class Server : IDisposable
    {
        public const string AgentPassword = "agent-secret";
        public const string AgentAddress = "http://127.0.0.1:47333/agent1";
        /// <summary>Where the tests' clients take the server's notifications.</summary>
        public const string NotificationAddress = "http://127.0.0.1:47334/admin";
        /// <summary>
        /// Read from the application settings. Both the agent started in the constructor and
        /// CallBacks use this address.
        /// </summary>
        public static readonly string AgentManagerAddress = Loop.Setting("agentManagerService");

        /// <summary>
        /// These are the entity sets the jobs read or write. Loop.Unhosted receives them together
        /// with the notificator address.
        /// </summary>
        private static readonly string[] Rights =
        {
            "Agent", "AgentResource", "AgentResourceMetaData", "Tape", "FileSystemEntry", "Job", "FileSystemJob",
            "RunningJobRequest", "SuccessFulJobRequest", "FailedJobRequest", "Prompt", "ScheduleUnit", "ScheduleUnitType",
            "ScheduleUnitCalendar", "User", "AgentPool", "Agent_AgentPool", "TapePool", "Tape_TapePool", "FileSystemEntryMetaData",
            "FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntryMetadataValue",
        };

        /// <summary>
        /// A fresh directory name for each instance keeps tape files apart between runs. Dispose
        /// deletes it recursively.
        /// </summary>
        private readonly string _tapes = Path.Combine(Path.GetTempPath(), "hsmtapes" + Guid.NewGuid().ToString("N"));
        private readonly BackupServiceBuilder _builder;
        private readonly ServiceProvider _agent;
        private readonly DataServiceNotificator _notificator;

        public Loop Loop { get; }
        public FtpServerFixture Ftp { get; } = new FtpServerFixture();
        public AgentManager AgentManager { get; }
        /// <summary>What admin's notification listener receives; it listens for the fixture's life, so the server keeps admin's session.</summary>
        public Notifications Notified { get; } = new Notifications();

        public Server()
        {
            // This licence is what makes the server refuse agent2 in the cap test. Dispose calls
            // TestLicence.Remove.
            TestLicence.Install(1, 5);
            Directory.CreateDirectory(_tapes);
            // The library description has two slot lines and two drive lines carrying TAPE01L4 and
            // TAPE02L4. Its directory is published through the TAPE_STANDIN_DIR environment
            // variable before the tapes are formatted.
            File.WriteAllText(Path.Combine(_tapes, "library.txt"), "transport 0\nslot 4096\nslot 4097\ndrive 256 TAPE01L4\ndrive 257 TAPE02L4\n");
            Environment.SetEnvironmentVariable("TAPE_STANDIN_DIR", _tapes);
            // Tape0 receives TAPE01 and Tape1 receives TAPE02. The same device names appear below
            // as the addresses of drive1, paired with Changer0, and of drive2.
            Format(@"\\.\Tape0", "TAPE01");
            Format(@"\\.\Tape1", "TAPE02");

            Loop = Loop.Unhosted(Loop.Setting("hostAddressOfNotificator"), Rights);
            var notificator = new BackupServiceNotificator(Loop.Synthesizer, Loop.AuthorizationManager);
            AgentManager = new AgentManager(Loop.Synthesizer, notificator);
            var jobManager = new JobManager(AgentManager, new CommandAgentManager(), notificator, Loop.Synthesizer);
            // The schedule manager is created by its type name through Activator, with the job
            // manager and synthesizer as constructor arguments. It is kept only as an object for
            // the builder's field.
            var scheduleManager = Activator.CreateInstance(typeof(JobManager).Assembly.GetType("BackupService.Managers.ScheduleManager"), jobManager, Loop.Synthesizer);
            // Start runs on a thread of its own so that the constructor can continue.
            new Thread(jobManager.Start).Start();
            // GetUninitializedObject creates the builder without running its constructor. Its
            // private fields are then filled by name. If a field is renamed, GetField returns null
            // and SetValue throws a NullReferenceException.
            _builder = (BackupServiceBuilder)FormatterServices.GetUninitializedObject(typeof(BackupServiceBuilder));
            foreach (var part in new Dictionary<string, object>
            {
                { "_dataToBusinessSynthesizer", Loop.Synthesizer }, { "_authorizationManager", Loop.AuthorizationManager },
                { "_backupServiceNotificator", notificator }, { "_agentManager", AgentManager }, { "_jobManager", jobManager },
                { "_scheduleManager", scheduleManager },
            })
                typeof(BackupServiceBuilder).GetField(part.Key, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_builder, part.Value);
            // This starts the builder's service hosts on the addresses in its settings.
            _builder.RunHostsAsNonDuplex();
            // admin's listener stays open until Dispose, so Notified collects notifications for
            // every test that shares this instance.
            _notificator = new DataServiceNotificator("admin", Loop.Password, NotificationAddress, "");
            _notificator.Notified.Add(Notified);

            using (var client = Client())
            {
                // agent2 is saved too, so the cap test has a known second agent to log in with.
                // Both agents get AgentPassword and at most 2 active jobs.
                foreach (var name in new[] { "agent1", "agent2" })
                    client.Agent.AddObject(new Agent { AgentName = name, AgentServiceHostUserName = "", AgentServiceHostPassword = AgentPassword, UserId = Loop.AdminId, AgentMaximumActiveJobs = 2 });
                client.SaveChanges();
                // The key is read back after the first save because the resources below need it.
                long agentId = client.Agent.Single(o => o.AgentName == "agent1").AgentId;
                client.AgentResource.AddObject(new AgentResource { AgentResourceName = "ftp1", AgentResourceAddressInProtocol = Ftp.BaseAddress, AgentResourceUsername = "anonymous", AgentResourcePassword = "agent@", ResourceType = 1, AgentId = agentId });
                // drive1's address joins a tape device and a changer with a semicolon, while
                // drive2 has only a tape device. The agent's settings below use the same pairs.
                foreach (var slot in new[] { Tuple.Create("drive1", @"\\.\Tape0;\\.\Changer0"), Tuple.Create("drive2", @"\\.\Tape1") })
                {
                    var drive = new AgentResource { AgentResourceName = slot.Item1, AgentResourceAddressInProtocol = slot.Item2, AgentResourceUsername = "", AgentResourcePassword = "", ResourceType = 3, AgentId = agentId };
                    // Each drive advertises LTFS as a supported format, stored as the enum's
                    // integer value in text.
                    drive.AgentResourceMetaData.Add(new AgentResourceMetaData { MetadataName = "SupportingFormats", MetadataValue = ((int)FormatEnum.LTFS).ToString() });
                    client.AgentResource.AddObject(drive);
                }
                // Only TAPE01 has a barcode. Each tape starts with a remaining space equal to its
                // capacity of 100.
                client.Tape.AddObject(new Tape { TapeName = "TAPE01", TapeBarcode = "TAPE01", TapeFormat = (int)FormatEnum.LTFS, TapeCapacity = 100, TapeRemaining = 100, UserId = Loop.AdminId });
                client.Tape.AddObject(new Tape { TapeName = "TAPE02", TapeFormat = (int)FormatEnum.LTFS, TapeCapacity = 100, TapeRemaining = 100, UserId = Loop.AdminId });
                client.SaveChanges();
            }
            // The agent starts last, after its rows exist. Its name, password, service address and
            // drive addresses match what was saved above.
            _agent = GALROVEL.FileSystemAgent.Program.Start(AgentManagerAddress, new[] { new FileSystemSetting
            {
                Name = "agent1", Password = AgentPassword, ServiceAddress = AgentAddress, Resources = new[]
                {
                    new FileSystemSetting { Name = "drive1", FileSystemType = FileSystemType.LTFS, BaseAddress = @"\\.\Tape0;\\.\Changer0", WriteByMinOrMax = true },
                    new FileSystemSetting { Name = "drive2", FileSystemType = FileSystemType.LTFS, BaseAddress = @"\\.\Tape1", WriteByMinOrMax = true },
                }
            } });
        }

        /// <summary>admin's context through the data service, taking notifications at NotificationAddress.</summary>
        public BackupSolutionEntities Client() => Loop.Client("admin", Loop.Password, NotificationAddress);

        /// <summary>Formats the tape in the stand-in's drive as LTFS, named so.</summary>
        private static void Format(string drive, string tape)
        {
            // The file system is mounted under the name slot, so its paths begin with slot/.
            // MountAnswer answers every prompt with Ok, so formatting never waits for a reply.
            using (var slot = FileSystemFactory.BuildFileSystem("slot", null, new MountAnswer(), FileSystemType.LTFS, drive, null, null, true, 0, null))
            {
                // The tape is unmounted again before the using block disposes the slot.
                slot.Format("slot/" + tape, FileSystemType.LTFS, false, 0);
                slot.UnMount("slot/" + tape);
            }
        }

        /// <summary>The server's call-backs as an agent of this name calls them.</summary>
        public static IFileSystemCallBacks CallBacks(string agent)
        {
            // This returns a channel to the server's agent call-backs, logged in with the given
            // agent name and the shared AgentPassword. Tests use it to act as agent1 or agent2.
            return ServiceClientProvider.serviceClientInitiator(agent, AgentPassword, AgentManagerAddress, new CallBacksClientProvider());
        }

        public void Dispose()
        {
            // Teardown runs in the reverse order of setup: the agent, then the listener, the
            // hosts, the Loop, the FTP server, the licence, and finally the tape directory.
            _agent.Dispose();
            _notificator.Dispose();
            _builder.Dispose();
            Loop.Dispose();
            Ftp.Dispose();
            TestLicence.Remove();
            Directory.Delete(_tapes, true);
        }

        /// <summary>A client's notifications, as its listener passes them on: kind, entity set and key.</summary>
        public class Notifications : BrinoDor.DataServiceNotificatorInterface
        {
            /// <summary>
            /// Access is locked because notifications can arrive while a test is reading or
            /// clearing the list.
            /// </summary>
            private readonly List<Tuple<string, string, KeyValuePair<string, object>[]>> _calls = new List<Tuple<string, string, KeyValuePair<string, object>[]>>();

            private void Add(string kind, string type, KeyValuePair<string, object>[] key)
            {
                lock (_calls)
                    _calls.Add(Tuple.Create(kind, type, key));
            }

            /// <summary>
            /// userUniqueIdentifier is ignored. Each call is stored as its kind, its entity set and
            /// the key pairs.
            /// </summary>
            public void onEntityAdded(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier) => Add("Added", typeOfValue, key);

            public void onEntityDeleted(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier) => Add("Deleted", typeOfValue, key);

            public void onEntityChanged(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier) => Add("Changed", typeOfValue, key);

            public void onEntityMaterialized(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier) => Add("Materialized", typeOfValue, key);

            public void Clear()
            {
                lock (_calls)
                    _calls.Clear();
            }

            /// <summary>The key value of the first notification of this kind on this entity set, null while there is none.</summary>
            public object Key(string kind, string type, string keyName)
            {
                lock (_calls)
                    return _calls.Where(o => o.Item1 == kind && o.Item2 == type).Select(o => o.Item3.Single(k => k.Key == keyName).Value).FirstOrDefault();
            }
        }

        /// <summary>Answers a slot's prompt for a tape: it is in the drive.</summary>
        private class MountAnswer : IFileSystemCallBacks
        {
            public void Login(string name, string serviceAddress)
            {
            }

            public void Mounted(string name, string path)
            {
            }

            public PromptAnswer PromptNeeded(long userState, string promptMessage, string path)
            {
                // Every prompt gets Ok with an empty Info, which stands for the tape being in the
                // drive.
                return new PromptAnswer { PromptResult = PromptResult.Ok, Info = "" };
            }
        }

        private class CallBacksClientProvider : IServiceClientProvider<IFileSystemCallBacks>
        {
            public IFileSystemCallBacks GetClient(Binding binding, EndpointAddress endpointAddress, IEndpointBehavior endpointBehavior)
            {
                var factory = new ChannelFactory<IFileSystemCallBacks>(binding, endpointAddress);
                // The behaviour is added to the endpoint before CreateChannel, so the returned
                // channel uses it.
                factory.Endpoint.Behaviors.Add(endpointBehavior);
                return factory.CreateChannel();
            }
        }
    }
}
