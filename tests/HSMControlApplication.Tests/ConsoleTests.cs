/*
 * Checks the console against a running server: login and its refusal, each root list's rows with
 * one step down and back, a change pushed through the notification callback, an agent saved the
 * way the console saves it, and a saved view under Prompts. Most tests start ServerParts with a
 * ConsoleSession and compare the rows shown. The assembly attribute runs tests one at a time, so
 * tests that share the server parts, the client address and Customs.xml never overlap.
 */
using System.Collections.Generic;
using System.Linq;
using DataServiceNotificatorInterface.Client;
using GALROVEL.Utility.Collections;
using HostUtilities;
using QueryManagerCacheAndNotification;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HSMControlApplication.Tests
{
    public class ConsoleTests
    {
        [Fact]
        public void LogsInAndShowsTheAgents()
        {
            using (new ServerParts())
            using (var console = new ConsoleSession(ServerParts.User, ServerParts.Password))
            {
                // If the console fails to open, its errors are joined into the failure message.
                Assert.True(console.IsOpen, string.Join("; ", console.Errors));
                console.Open("Agents");
                Assert.Equal(new[] { "agent1" }, console.Rows());
            }
        }

        [Fact]
        public void EachListOpensWithItsRowsAndGoesBack()
        {
            // Each root list, paired with the single row it shows.
            var roots = new Dictionary<string, string>
            {
                { "Agents", "agent1" }, { "AgentPools", "pool1" }, { "Tapes", "tape1" }, { "TapePools", "tapePool1" },
                { "Jobs", "default" }, { "FileSystemJobs", "fileSystemJob1" }, { "RunningJobs", "0" }, { "Reports", "fileSystemJob1" },
                { "Prompt", "prompt1" },
            };
            // a row of a root list, and what opening it shows
            var below = new Dictionary<string, string> { { "Agents", "resource1" }, { "Tapes", "entry1" } };
            using (new ServerParts())
            using (var console = new ConsoleSession(ServerParts.User, ServerParts.Password))
            {
                foreach (var root in roots)
                {
                    console.Open(root.Key);
                    Assert.Equal(new[] { root.Value }, console.Rows());
                    // Only Agents and Tapes are opened a level down; going up must show the root's
                    // single row again.
                    if (below.ContainsKey(root.Key))
                    {
                        console.GoDown(root.Value);
                        Assert.Equal(new[] { below[root.Key] }, console.Rows());
                        console.GoUp();
                        Assert.Equal(new[] { root.Value }, console.Rows());
                    }
                }
            }
        }

        [Fact]
        public void ARowChangedOnTheServerIsShownThroughANotification()
        {
            using (var server = new ServerParts())
            using (var console = new ConsoleSession(ServerParts.User, ServerParts.Password))
            {
                console.Open("Agents");
                // RenameAgent changes the name on the server and returns the key that the
                // notification carries.
                var agentId = server.RenameAgent("agent1", "agent1 renamed");
                // a caller without the session's password is refused
                var stranger = ServiceClientProvider.serviceClientInitiator(ServerParts.User, "wrong",
                    ConsoleSession.ClientAddress, new DataServiceNotificatorClientProvider());
                // Any exception counts as a refusal, and the row must keep its old name.
                Assert.ThrowsAny<System.Exception>(() => stranger.onEntityChanged(new[] { new KeyValuePair<string, object>("AgentId", agentId) }, "Agent", "server"));
                Assert.Equal(new[] { "agent1" }, console.Rows());
                // the server's notificator calls the client back on the address its connection named
                var callback = ServiceClientProvider.serviceClientInitiator(ServerParts.User, ServerParts.Password,
                    ConsoleSession.ClientAddress, new DataServiceNotificatorClientProvider());
                // The callback names the entity type "Agent" and its key AgentId, so the console
                // reloads that row.
                callback.onEntityChanged(new[] { new KeyValuePair<string, object>("AgentId", agentId) }, "Agent", "server");
                // The rows are polled until the new name shows; on a timeout the message lists
                // what is shown.
                Assert.True(ConsoleSession.WaitFor(() => console.Rows().SequenceEqual(new[] { "agent1 renamed" })), string.Join(",", console.Rows()));
            }
        }

        [Fact]
        public void AnAgentTheConsoleAddsShowsInItsOpenAgentsList()
        {
            using (new ServerParts())
            {
                // These settings point the ObjectContextProvider created next at the test server
                // and user.
                Setting.Setting.Settings.ServerIp = ServerParts.DataServiceAddress;
                Setting.Setting.Settings.UserName = ServerParts.User;
                Setting.Setting.Settings.PlainPassword = ServerParts.Password;
                var provider = new ObjectContextProvider();
                // the Agents list and the save as the console makes them (HsmCommander.ComboBoxesSelectedChanged and Add)
                var agents = new EnhancedObservable<Agent>(StateLessQueryManager.Create(provider).GetIQueryable<Agent>(), new[] { typeof(Agent).GetProperty("AgentId") },
                    new[] { new DisplayInfo(20) { DataMember = "AgentName", OrderByInfos = new DisplayInfo.OrderByInfo { AscOrDesc = true, Position = 0 } } }, showOnlyFromUi: true);
                var context = provider.GetObjectContext();
                // With notifications turned off, the entityAdded handler is what brings the new
                // agent into the list.
                context.DontSendNotify = true;
                using (var queryManager = new QueryManager(context))
                {
                    queryManager.entityAdded += (o, type, user) => agents.Add(o);
                    var agent = new Agent { AgentName = "agent9", AgentServiceHostUserName = "", AgentServiceHostPassword = "", AgentMaximumActiveJobs = 1,
                        User = queryManager.GetIQueryable<User>().Single(o => o.UserName == ServerParts.User) };
                    queryManager.Add(agent);
                    queryManager.SaveChanges1();
                    // agent9 sorts after agent1 by name.
                    Assert.Equal(new[] { "agent1", "agent9" }, agents.Select(o => o.AgentName));
                    // The last row holds the id that the save gave the new agent.
                    Assert.Equal(agent.AgentId, agents.Last().AgentId);
                }
            }
        }

        [Fact]
        public void RefusesAWrongPasswordWithAMessage()
        {
            using (new ServerParts())
            using (var console = new ConsoleSession(ServerParts.User, "wrong"))
            {
                // the console may show before the Close() that follows its error message takes effect
                Assert.True(ConsoleSession.WaitFor(() => !console.IsOpen), "the console stays open after a refused login");
                // The error must carry the "login failed: " prefix and the server's authentication
                // message.
                Assert.Contains(console.Errors, o => o.StartsWith("login failed: ") && o.Contains("Authentication failed"));
            }
        }

        [Fact]
        public void AViewOfTheUsersOwnUnderPromptsLeavesThePromptTabToOpen()
        {
            // This is the same layout file that the console writes beside its assembly.
            var customs = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(HsmCommander).Assembly.Location), "Customs.xml");
            using (new ServerParts())
            {
                // The first session is opened and closed only so that Customs.xml gets written.
                using (new ConsoleSession(ServerParts.User, ServerParts.Password)) { }
                // A saved view named "my prompts" whose path ends at Prompt is inserted before the
                // <ShowBar> element.
                System.IO.File.WriteAllText(customs, System.IO.File.ReadAllText(customs).Replace("<ShowBar>",
                    "<TabPageControlBackWardNavigationInfos><DisplayName>my prompts</DisplayName><FilterString>x</FilterString><Path><Obj xsi:type=\"xsd:int\">7</Obj><Display>Prompt</Display></Path></TabPageControlBackWardNavigationInfos><ShowBar>"));
                // The second console loads the edited layout and must open it without any error.
                using (var console = new ConsoleSession(ServerParts.User, ServerParts.Password))
                    Assert.Empty(console.Errors);
            }
            // The edited layout is removed, so later consoles do not load it.
            System.IO.File.Delete(customs);
        }
    }
}
