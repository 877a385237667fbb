/*
 * Checks the client's prompt window end to end. A prompt is saved in the server database under the
 * seeded job, and the server's notification for that row is then sent to the client's notification
 * address. The window should list the message and, when Yes is clicked, write the answer back to
 * the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BackupService.Data;
using Form2 = EmbededFileSystemHsmClient.Form2;
using HsmHelper = EmbededFileSystemHsmClient.HsmHelper;
using ObjectContextProvider = EmbededFileSystemHsmClient.ObjectContextProvider;
using HostUtilities;
using Xunit;

namespace HsmClientTests
{
    public class MessageConsumerTests : IDisposable
    {
        private readonly TestServer _server = new TestServer();

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>
        /// The message consumer's window receives the server's notification that a prompt was
        /// added for one of the client's jobs, shows it, and saves the answer given with Yes.
        /// </summary>
        [Fact]
        public void PromptFromTheServerIsShownAndAnswered()
        {
            long promptId;
            using (var context = TestServer.Context())
            {
                // The seeded HsmClient job is the only job, so Single finds it.
                var job = context.Job.Single();
                // The prompt, its running request and a new file-system job form one object graph;
                // the single SaveChanges below inserts all three together.
                var prompt = new Prompt
                {
                    PromptMessage = "Insert tape T02", AgentIsWaiting = true,
                    RunningJobRequest = new RunningJobRequest
                    {
                        ScheduledIn = DateTime.Now,
                        FileSystemJob = new BackupService.Data.FileSystemJob { Job = job, FileSystemJobName = "backup:Pool1/x.txt", JobRequest = "", JobCreationDate = DateTime.Now }
                    }
                };
                context.Prompt.AddObject(prompt);
                context.SaveChanges();
                // PromptId gets its value only when SaveChanges runs, and it is then sent as the
                // key of the added row.
                promptId = prompt.PromptId;
            }

            var helper = new HsmHelper("HsmClient", "HsmClient", new ObjectContextProvider(false));
            using (var form = new Form2(helper))
            {
                form.Show();
                // What the server's notificator sends to the client's address once the prompt is saved.
                var server = ServiceClientProvider.serviceClientInitiator(TestServer.User, TestServer.Password,
                    EmbededFileSystemHsmClient.Setting.Setting.Settings.GetNotificationAddress(false),
                    new DataServiceNotificatorInterface.Client.DataServiceNotificatorClientProvider());
                // The key list holds one pair, the new prompt's id, together with the entity set
                // name Prompt and the user it concerns.
                server.onEntityAdded(new[] { new KeyValuePair<string, object>("PromptId", promptId) }, "Prompt", TestServer.User);

                var list = Ui.Find<ListBox>(form);
                // Until pumps window messages while it waits, so the form can handle the incoming
                // notification; the test fails if no item shows within 30 seconds.
                Assert.True(Ui.Until(() => list.Items.Count == 1));
                Assert.Equal("Insert tape T02", list.Items[0]);
                Ui.Find<FlowLayoutPanel>(form).Controls.OfType<Button>().Single(o => o.Text == "Yes").PerformClick();
                // After the answer the list is empty again, so the answered prompt has been
                // removed from the window.
                Assert.Equal(0, list.Items.Count);
                form.Close();
            }
            using (var context = TestServer.Context())
                Assert.True(context.Prompt.Single().PromptAnswer);
        }
    }
}
