using System.Collections.Generic;
using System.Linq;
using BackupService.Data;
using DataServiceNotificatorInterface.Client;
using HostUtilities;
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
                Assert.True(console.IsOpen, string.Join("; ", console.Errors));
                console.Open("Agents");
                Assert.Equal(new[] { "agent1" }, console.Rows());
            }
        }

        [Fact]
        public void RefusesAWrongPasswordWithAMessage()
        {
            using (new ServerParts())
            using (var console = new ConsoleSession(ServerParts.User, "wrong"))
            {
                Assert.False(console.IsOpen);
                Assert.Contains(console.Errors, o => o.StartsWith("login failed: ") && o.Contains("Authentication failed"));
            }
        }
    }
}
