/*
 * Runs a file-system agent end to end over WCF, with the test playing the server. Server is hosted
 * with a validator that accepts only "ftp1"; Program.Start then starts an agent with that name,
 * whose one resource "pub" is an FTP share on the fixture's server. The agent logs in, and
 * Server's Login opens a client back to the agent's address. The test drives that client with
 * paths of the form agent/resource/path, checking directory creation, writing, reading, listing, a
 * fault for a missing file and the refusal of a wrong password.
 */
namespace GALROVEL.FileSystemAgent.Tests {
    using System;
    using System.IdentityModel.Selectors;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using GALROVEL.FileSystem;
    using GALROVEL.FileSystem.Index;
    using GALROVEL.FileSystemAgent.Properties;
    using GALROVEL.FileSystemImplement.Tests;
    using HostUtilities;
    using Xunit;

    /// <summary>
    /// The server's side of an agent login, as its AgentManager does it: on Login it makes a
    /// client back to the agent's address with the agent's name and password.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class Server : IFileSystemCallBacks {
        /// <summary>
        /// Name and Agent are set by Login; the test reads them right after Program.Start returns
        /// and asserts the login has already happened.
        /// </summary>
        public string Name;
        public IFileSystemInterface Agent;

        public void Login(string name, string serviceAddress) {
            Name = name;
            // Calls back to the agent with the name it gave and the shared Password, so the
            // agent's own check of its configured password must pass.
            Agent = ServiceClientProvider.serviceClientInitiator<IFileSystemInterface>(name, AgentTests.Password,
                serviceAddress, new FileSystemServiceClientProvider(), long.MaxValue, long.MaxValue);
        }

        public void Mounted(string name, string path) { }

        /// <summary>
        /// Every prompt the agent raises is answered with Cancel.
        /// </summary>
        public PromptAnswer PromptNeeded(long userState, string promptMessage, string path) {
            return new PromptAnswer { PromptResult = PromptResult.Cancel };
        }
    }

    class FileSystemServiceClientProvider : IServiceClientProvider<IFileSystemInterface> {
        public IFileSystemInterface GetClient(Binding binding, EndpointAddress endpointAddress, IEndpointBehavior endpointBehavior) {
            // A new factory is made for each client, and the provider's endpoint behavior is added
            // before the channel is created so the behavior applies to it.
            var factory = new ChannelFactory<IFileSystemInterface>(binding, endpointAddress);
            factory.Endpoint.Behaviors.Add(endpointBehavior);
            return factory.CreateChannel();
        }
    }

    class AgentPasswordValidator : UserNamePasswordValidator {
        public override void Validate(string userName, string password) {
            // Any other name or password throws, which fails authentication on the server host.
            if (userName != "ftp1" || password != AgentTests.Password) throw new Exception("authentication failed");
        }
    }

    public class AgentTests : IClassFixture<FtpServerFixture> {
        public const string Password = "agent-secret";
        readonly FtpServerFixture _ftp;

        public AgentTests(FtpServerFixture ftp) { _ftp = ftp; }

        [Fact]
        public void ServerListsWritesAndReadsThroughTheAgent() {
            var server = new Server();
            // Each address takes its own free port from the fixture.
            string serverAddress = "http://127.0.0.1:" + FtpServerFixture.FreePort() + "/AgentManager";
            string agentAddress = "http://127.0.0.1:" + FtpServerFixture.FreePort() + "/ftp1";
            using (var serverHost = new ServiceProvider()) {
                serverHost.Service(serverAddress, server, new AgentPasswordValidator(), null);
                // Disposing the value Start returns shuts the agent down before the server host is
                // closed.
                using (Program.Start(serverAddress, new[] { new FileSystemSetting {
                    Name = "ftp1", Password = Password, ServiceAddress = agentAddress, Resources = new[] { new FileSystemSetting {
                    Name = "pub", FileSystemType = FileSystemType.DOTNETFX_WALKTHROUGH_FS_FTP,
                    BaseAddress = _ftp.BaseAddress, UserName = "anonymous", UserPassword = "agent@" } } } })) {
                    Assert.Equal("ftp1", server.Name);
                    var agent = server.Agent;
                    agent.CreateDirectory("ftp1/pub/w/x", 0, null, null);
                    FileSystemHelpers.WriteText(agent, "ftp1/pub/w/x/over.txt", ActionOnExist.Cancel, "over wcf");
                    // Reading the file straight from the fixture's Pub directory shows that
                    // "ftp1/pub" maps to the FTP share's root.
                    Assert.Equal("over wcf", File.ReadAllText(Path.Combine(_ftp.Pub, "w", "x", "over.txt")));
                    // Read counts the bytes on the agent; the buffer is an in-parameter, so the
                    // bytes themselves do not travel back.
                    long handle = agent.OpenFile("ftp1/pub/w/x/over.txt", null, null, 0, ActionOnExist.Append, FileShare.Read, FileAccess.Read, null);
                    // "over wcf" is 8 ASCII bytes, so the count is 8 even though the buffer holds
                    // 64.
                    Assert.Equal(8u, agent.Read(handle, new byte[64], 0, 64));
                    agent.Close(handle, false);
                    var entries = FileSystemHelpers.List(agent, "ftp1/pub", SearchOption.AllDirectories);
                    var file = entries.OfType<file>().Single(f => f.name == "over.txt");
                    // Listed lengths come back as strings, and the Parent chain rebuilds the
                    // nesting x under w.
                    Assert.Equal("8", file.length);
                    Assert.Equal("x", file.Parent.name);
                    Assert.Equal("w", file.Parent.Parent.name);

                    // A missing file comes back as a fault; a wrong password is refused.
                    Assert.ThrowsAny<FaultException>(() => agent.OpenFile("ftp1/pub/w/missing.txt", null, null, 0, ActionOnExist.Append, FileShare.Read, FileAccess.Read, null));
                    var intruder = ServiceClientProvider.serviceClientInitiator<IFileSystemInterface>("ftp1", "wrong", agentAddress, new FileSystemServiceClientProvider());
                    // The wrongly authenticated call faults, and the agent client afterwards still
                    // answers, so the refusal leaves the existing session working.
                    Assert.ThrowsAny<FaultException>(() => intruder.GetName());
                    Assert.Equal("ftp1", agent.GetName());
                }
            }
        }
    }
}
