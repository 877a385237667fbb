using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using BackupService.Data;
using Form2 = EmbededFileSystemHsmClient.Form2;
using HsmHelper = EmbededFileSystemHsmClient.HsmHelper;
using MainForm = EmbededFileSystemHsmClient.MainForm;
using ObjectContextProvider = EmbededFileSystemHsmClient.ObjectContextProvider;
using HostUtilities;
using QueryManagerCacheAndNotification;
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
        /// While the main window runs, the MesssageConsumer start hands its verb to it and the main
        /// window opens the prompt window on its own helper. The server's notification that a prompt
        /// was added for one of the client's jobs, sent to the address of the client's latest call,
        /// shows the prompt there, and Yes saves the answer.
        /// </summary>
        [Fact]
        public void PromptFromTheServerIsShownAndAnswered()
        {
            long promptId;
            using (var context = TestServer.Context())
            {
                var job = context.Job.Single();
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
                promptId = prompt.PromptId;
            }

            // As Program.Main starts the main window.
            var helper = new HsmHelper("HsmClient", "HsmClient", new ObjectContextProvider(true));
            using (var caller = new DataServiceNotificator(TestServer.User, TestServer.Password,
                EmbededFileSystemHsmClient.Setting.Setting.Settings.GetNotificationAddress(true), ""))
            using (var main = new MainForm(helper))
            {
                caller.Notified.Add(helper);
                main.Show();
                var second = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(MainForm).Assembly.Location + "\" MesssageConsumer") { UseShellExecute = false });
                Form2 form = null;
                Assert.True(Ui.Until(() => (form = Application.OpenForms.OfType<Form2>().SingleOrDefault()) != null));
                Assert.True(second.WaitForExit(10000));
                Assert.Equal(0, second.ExitCode);

                // What the server's notificator sends once the prompt is saved.
                var server = ServiceClientProvider.serviceClientInitiator(TestServer.User, TestServer.Password, _server.ClientAddress.ToString(),
                    new DataServiceNotificatorInterface.Client.DataServiceNotificatorClientProvider());
                server.onEntityAdded(new[] { new KeyValuePair<string, object>("PromptId", promptId) }, "Prompt", TestServer.User);

                var list = Ui.Find<ListBox>(form);
                Assert.True(Ui.Until(() => list.Items.Count == 1));
                Assert.Equal("Insert tape T02", list.Items[0]);
                Ui.Find<FlowLayoutPanel>(form).Controls.OfType<Button>().Single(o => o.Text == "Yes").PerformClick();
                Assert.Equal(0, list.Items.Count);
                form.Close();
                main.Close();
            }
            using (var context = TestServer.Context())
                Assert.True(context.Prompt.Single().PromptAnswer);
        }
    }
}
