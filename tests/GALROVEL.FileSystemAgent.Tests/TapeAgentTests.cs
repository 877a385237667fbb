/*
 * Runs a tape slot end to end over WCF. The test hosts TapeServerSide as the server's service,
 * starts the agent with one LTFS drive resource, and then uses server.Agent, which only Login
 * sets. Through that client it formats, writes, unmounts, remounts by barcode and reads back. The
 * agent reports each mount to Mounted and asks for tapes through PromptNeeded, which always
 * answers Completed with whatever Answer holds at that moment. The test class makes a fresh temp
 * folder with library.txt for each test and deletes it in Dispose.
 */
namespace GALROVEL.FileSystemAgent.Tests {
    using System;
    using System.IdentityModel.Selectors;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using GALROVEL.FileSystem;
    using GALROVEL.FileSystem.Index;
    using GALROVEL.FileSystemAgent.Properties;
    using GALROVEL.FileSystemImplement.Tests;
    using HostUtilities;
    using Xunit;

    /// <summary>The server's side for a tape slot: logs the agent in and answers its prompts.</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class TapeServerSide : UserNamePasswordValidator, IFileSystemCallBacks {
        /// <summary>
        /// Client back to the agent. It stays null until Login runs, and every call in the test
        /// goes through it.
        /// </summary>
        public IFileSystemInterface Agent;
        /// <summary>
        /// Last mount report as "name path", e.g. name "one" and path "tape1/drive" give "one
        /// tape1/drive". The test sets it to null between mounts so an old value cannot satisfy the
        /// next assert.
        /// </summary>
        public string MountedAs;
        /// <summary>
        /// Info returned to every prompt. An empty value is what Format runs with here;
        /// "tape1/drive/one?barcode=TAPE01" names the volume and the barcode for a Mount.
        /// </summary>
        public string Answer = "";

        /// <summary>
        /// Accepts only user tape1 with the shared test password; any other pair throws, which
        /// rejects the call.
        /// </summary>
        public override void Validate(string userName, string password) {
            if (userName != "tape1" || password != AgentTests.Password) throw new Exception("authentication failed");
        }

        /// <summary>
        /// The agent passes its own name and endpoint; the client authenticates back under that
        /// name with the same password, with both numeric limits at long.MaxValue.
        /// </summary>
        public void Login(string name, string serviceAddress) {
            Agent = ServiceClientProvider.serviceClientInitiator<IFileSystemInterface>(name, AgentTests.Password,
                serviceAddress, new FileSystemServiceClientProvider(), long.MaxValue, long.MaxValue);
        }

        public void Mounted(string name, string path) { MountedAs = name + " " + path; }

        /// <summary>
        /// Ignores userState, message and path, so every prompt gets the same answer without
        /// waiting.
        /// </summary>
        public PromptAnswer PromptNeeded(long userState, string promptMessage, string path) {
            return new PromptAnswer { PromptResult = PromptResult.Completed, Info = Answer };
        }
    }

    public class TapeAgentTests : IDisposable {
        /// <summary>
        /// A new GUID per test instance, so each test gets its own folder.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "tapeagent-" + Guid.NewGuid().ToString("N"));

        public TapeAgentTests() {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "library.txt"), "transport 0\nslot 4096\ndrive 256 TAPE01L4\n");
            // Points the process-wide TAPE_STANDIN_DIR at the folder holding library.txt:
            // transport 0, an empty slot 4096 and drive 256 holding TAPE01L4.
            Environment.SetEnvironmentVariable("TAPE_STANDIN_DIR", _folder);
        }

        public void Dispose() {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ServerFormatsWritesRemountsByBarcodeAndReadsATapeSlotThroughTheAgent() {
            var server = new TapeServerSide();
            // Two separate free ports: one for the server the agent logs into, and one for the
            // agent's own endpoint.
            string serverAddress = "http://127.0.0.1:" + FtpServerFixture.FreePort() + "/AgentManager";
            string agentAddress = "http://127.0.0.1:" + FtpServerFixture.FreePort() + "/tape1";
            using (var serverHost = new ServiceProvider()) {
                // The same object is both the service instance and the user-name validator.
                serverHost.Service(serverAddress, server, server, null);
                using (Program.Start(serverAddress, new[] { new FileSystemSetting {
                    Name = "tape1", Password = AgentTests.Password, ServiceAddress = agentAddress, Resources = new[] { new FileSystemSetting {
                    // BaseAddress joins the tape device and the changer device with ';'.
                    Name = "drive", FileSystemType = FileSystemType.LTFS, BaseAddress = @"\\.\Tape0;\\.\Changer0", WriteByMinOrMax = true } } } })) {
                    var agent = server.Agent;
                    // Format mounts the new tape as volume one, and the agent reports this through
                    // Mounted; the returned tape info includes partition b.
                    var info = agent.Format("tape1/drive/one", FileSystemType.LTFS, false, 0);
                    Assert.Contains(info.TapeInfo, o => o.Partition == "b");
                    Assert.Equal("one tape1/drive", server.MountedAs);
                    agent.CreateDirectory("tape1/drive/one/d", 0, null, null);
                    FileSystemHelpers.WriteText(agent, "tape1/drive/one/d/a.txt", ActionOnExist.NotOverWrite, "over wcf");
                    agent.UnMount("tape1/drive/one");
                    server.MountedAs = null;

                    // TAPE01 is the barcode of the tape sitting in drive 256 (TAPE01L4 in
                    // library.txt).
                    server.Answer = "tape1/drive/one?barcode=TAPE01";
                    agent.Mount("tape1/drive/one", 0);
                    Assert.Equal("one tape1/drive", server.MountedAs);
                    var file = FileSystemHelpers.List(agent, "tape1/drive/one", SearchOption.AllDirectories).OfType<file>().Single();
                    Assert.Equal("a.txt", file.name);
                    Assert.Equal("d", file.Parent.name);
                    // Read counts the bytes on the agent; a tape reads whole blocks only.
                    long handle = agent.OpenFile("tape1/drive/one/d/a.txt", null, null, 0, ActionOnExist.Append, FileShare.Read, FileAccess.Read, null);
                    // The 64 KiB buffer gets only the 8 UTF-8 bytes of "over wcf".
                    Assert.Equal(8u, agent.Read(handle, new byte[1 << 16], 0, 1 << 16));
                    agent.Close(handle, false);
                }
            }
        }
    }
}
