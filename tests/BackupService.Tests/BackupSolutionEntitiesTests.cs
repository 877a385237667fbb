/*
 * These tests drive the entity context against a database that TestDatabase.Fresh resets at the
 * start of each test. The first checks that every entity set starts empty, then saves a small
 * graph and reads it back with its relations and the AuthorizationCheck function. The second and
 * third register save handlers under business object names on a DataToBusinessSynthesizer and
 * check which handlers run, in what order, and how often. The last runs queries, adds and deletes
 * through a QueryManager whose queries pass an AuthorizationExpressionFilterer.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;
using BackupService.Data;
using BackupService.ExpressionFilterer;
using BackupService.Managers;
using QueryManagerCacheAndNotification;
using Xunit;

namespace BackupService.Tests
{
    public class BackupSolutionEntitiesTests
    {
        [Fact]
        public void SchemaScriptAndModelAgree()
        {
            TestDatabase.Fresh();
            long userId;
            using (var context = TestDatabase.Context("admin"))
            {
                // Reflection picks every property whose type is a closed ObjectSet<T>, so a set
                // added to the model is checked without editing this test. Enumerating each set
                // runs a query on its table, so a table or column that differs from the model
                // fails here.
                foreach (var set in typeof(BackupSolutionEntities).GetProperties().Where(o => o.PropertyType.IsGenericType && o.PropertyType.GetGenericTypeDefinition() == typeof(ObjectSet<>)))
                    Assert.Empty(((System.Collections.IEnumerable)set.GetValue(context)).Cast<object>().ToList());

                var user = TestDatabase.User("admin");
                // These flags decide what AuthorizationCheck returns in the second context. For
                // Tape, Materializing gives the single value allowOthers and Adding gives nothing.
                // Agent is never granted, so it gives nothing either.
                TestDatabase.Grant(context, user, "Tape", true, false, true);
                var tape = TestDatabase.Tape("T1", user);
                var now = DateTime.Now;
                // The root is never added on its own; it is saved because the child below points
                // at it through FileSystemEntry2. The second context reads its name back through
                // that same navigation.
                var root = new FileSystemEntry { FileSystemEntryName = "/", Tape = tape, BackupTime = now, AccessTime = now, ChangeTime = now, CreateTime = now };
                context.FileSystemEntry.AddObject(new FileSystemEntry { FileSystemEntryName = "a.txt", IsDirectoryOrFile = true, Tape = tape, FileSystemEntry2 = root, BackupTime = now, AccessTime = now, ChangeTime = now, CreateTime = now });
                // The FileSystemJob and its Job also enter the save only through the
                // RunningJobRequest added next.
                var fileSystemJob = new FileSystemJob { Job = new Job { JobName = "default", User = user }, FileSystemJobName = "copy", JobRequest = "<FileSystemRequest/>", JobCreationDate = now };
                context.RunningJobRequest.AddObject(new RunningJobRequest { FileSystemJob = fileSystemJob, Tape = tape, ScheduledIn = now });
                context.SaveChanges();
                // The key exists only after SaveChanges, and the second context needs it for
                // AuthorizationCheck.
                userId = user.UserId;
            }
            // A new context makes the reads come from the database rather than from objects the
            // first context still tracks.
            using (var context = TestDatabase.Context("admin"))
            {
                var file = context.FileSystemEntry.Single(o => o.FileSystemEntryName == "a.txt");
                Assert.Equal("/", file.FileSystemEntry2.FileSystemEntryName);
                Assert.Equal("admin", file.Tape.User.UserName);
                // Include loads the request's FileSystemJob and that job's Job, so the job name
                // can be read without further loading.
                Assert.Equal("default", context.RunningJobRequest.Include("FileSystemJob.Job").Single().FileSystemJob.Job.JobName);
                Assert.Equal(new[] { "allowOthers" }, context.AuthorizationCheck("Tape", userId, "Materializing").Select(o => o.Value).ToArray());
                Assert.Empty(context.AuthorizationCheck("Tape", userId, "Adding"));
                Assert.Empty(context.AuthorizationCheck("Agent", userId, "Materializing"));
            }
        }

        /// <summary>
        /// 006's job in the server: BackupServiceBuilder's ordering decides the order of the handlers,
        /// whatever the order they were registered in ("ing" events in the save, "ed" events after it).
        /// </summary>
        [Fact]
        public void SaveEventsReachHandlersInTheBuildersOrder()
        {
            TestDatabase.Fresh();
            var synthesizer = new DataToBusinessSynthesizer.DataToBusinessSynthesizer(TestDatabase.BuilderConfig());
            var calls = new List<string>();
            // The names are registered in an order unlike the expected lists, so any order seen
            // there comes from the builder configuration. The configuration also selects: all four
            // names register each event, yet Adding on Agent calls only AuthorizationManager and
            // DataSecurityAware.
            foreach (var name in new[] { "JobManager", "BackupServiceNotificator", "DataSecurityAware", "AuthorizationManager" })
            {
                var businessObject = name;
                // Adding records AgentId, expected to be 0 because the insert has not assigned a
                // key yet. Added records whether AgentId is above 0, expected to be True once the
                // row exists.
                synthesizer.registerDelegatorForAddingOnEntity("Agent", (value, type, user) => calls.Add("Adding " + type + " " + businessObject + " " + user + " " + ((Agent)value).AgentId), businessObject);
                synthesizer.registerDelegatorForAddedOnEntity("Agent", (value, type, user) => calls.Add("Added " + type + " " + businessObject + " " + user + " " + (((Agent)value).AgentId > 0)), businessObject);
                synthesizer.registerDelegatorForDeletingOnEntity("RunningJobRequest", (value, type, user) => calls.Add("Deleting " + type + " " + businessObject), businessObject);
                synthesizer.registerDelegatorForDeletedOnEntity("RunningJobRequest", (value, type, user) => calls.Add("Deleted " + type + " " + businessObject), businessObject);
            }
            using (var context = TestDatabase.Context("operator"))
            {
                // The broker is attached before any change, so this SaveChanges raises the events.
                // The user passed to each handler is operator, the name the context was opened
                // with.
                synthesizer.registerNewDataChangesBroker(context);
                var user = TestDatabase.User("operator");
                context.Agent.AddObject(new Agent { AgentName = "agent1", AgentServiceHostUserName = "agent1", AgentServiceHostPassword = "-", User = user });
                var request = new RunningJobRequest
                {
                    FileSystemJob = new FileSystemJob { Job = new Job { JobName = "default", User = user }, FileSystemJobName = "copy", JobRequest = "-", JobCreationDate = DateTime.Now },
                    ScheduledIn = DateTime.Now
                };
                context.RunningJobRequest.AddObject(request);
                context.SaveChanges();
                // Only Agent events appear, because the RunningJobRequest saved alongside has no
                // Adding or Added handlers.
                Assert.Equal(new[]
                {
                    "Adding Agent AuthorizationManager operator 0", "Adding Agent DataSecurityAware operator 0",
                    "Added Agent BackupServiceNotificator operator True", "Added Agent JobManager operator True"
                }, calls);

                // The list is cleared so the next assertion sees only the delete's events.
                calls.Clear();
                context.RunningJobRequest.DeleteObject(request);
                context.SaveChanges();
                Assert.Equal(new[]
                {
                    "Deleting RunningJobRequest AuthorizationManager", "Deleting RunningJobRequest JobManager",
                    "Deleted RunningJobRequest JobManager", "Deleted RunningJobRequest BackupServiceNotificator"
                }, calls);
            }
        }

        [Fact]
        public void ASaveThatFailsAndIsRetriedReportsEachAddOnce()
        {
            TestDatabase.Fresh();
            var synthesizer = new DataToBusinessSynthesizer.DataToBusinessSynthesizer(TestDatabase.BuilderConfig());
            var added = 0;
            // This is the only handler, so added counts Added calls for Agent alone.
            synthesizer.registerDelegatorForAddedOnEntity("Agent", (value, type, user) => added++, "JobManager");
            // The database refuses this one name.
            using (var connection = new System.Data.SQLite.SQLiteConnection(new System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder(TestDatabase.ConnectionString).ProviderConnectionString))
            {
                connection.Open();
                new System.Data.SQLite.SQLiteCommand("CREATE TRIGGER refuse BEFORE INSERT ON Agent WHEN NEW.AgentName = 'refused' BEGIN SELECT RAISE(ABORT, 'refused'); END", connection).ExecuteNonQuery();
            }
            using (var context = TestDatabase.Context("operator"))
            {
                synthesizer.registerNewDataChangesBroker(context);
                var agent = new Agent { AgentName = "refused", AgentServiceHostUserName = "agent1", AgentServiceHostPassword = "-", User = TestDatabase.User("operator") };
                context.Agent.AddObject(agent);
                // The failed save throws, and the agent remains in the context, so the next
                // SaveChanges tries the insert again.
                Assert.ThrowsAny<Exception>(() => context.SaveChanges());

                // Renaming lets the trigger pass. A count of one means the failed attempt and the
                // retry together produced a single Added call.
                agent.AgentName = "agent1";
                context.SaveChanges();
                Assert.Equal(1, added);
            }
        }

        /// <summary>
        /// The per-client query manager of the server: its queries pass the authorization filterer
        /// (alice may read her own tapes only), and it adds, saves and deletes through its context.
        /// </summary>
        [Fact]
        public void QueryManagerFiltersQueriesAndSavesChanges()
        {
            TestDatabase.Fresh();
            long aliceId;
            using (var context = TestDatabase.Context("setup"))
            {
                var alice = TestDatabase.User("alice");
                // alice gets rights on Tape. The filterer below still limits her to the tapes she
                // owns.
                TestDatabase.Grant(context, alice, "Tape", true, true, false);
                context.Tape.AddObject(TestDatabase.Tape("A1", alice));
                // bob's tape exists so that the filter has a row to exclude.
                context.Tape.AddObject(TestDatabase.Tape("B1", TestDatabase.User("bob")));
                context.SaveChanges();
                aliceId = alice.UserId;
            }
            var authorizationManager = new AuthorizationManager(new DataToBusinessSynthesizer.DataToBusinessSynthesizer(TestDatabase.BuilderConfig()));
            var entities = TestDatabase.Context("alice");
            using (var queryManager = new QueryManager(entities))
            {
                // From here on, every GetIQueryable result passes through the filterer. That is
                // why A1 alone is returned, although B1 is in the table.
                queryManager.RegisterQueryFilterer(new AuthorizationExpressionFilterer(queryManager, authorizationManager, entities));
                Assert.Equal(new[] { "A1" }, queryManager.GetIQueryable<Tape>().Select(o => o.TapeName).ToArray());

                queryManager.Add(new Tape { TapeName = "A2", UserId = aliceId });
                // The expected 1 is the single tape added just before.
                Assert.Equal(1, queryManager.SaveChanges());
                // The count of 2 is A1 and A2; B1 stays hidden.
                Assert.Equal(2, queryManager.GetIQueryable<Tape>().Count());

                queryManager.Delete(queryManager.GetIQueryable<Tape>().Single(o => o.TapeName == "A2"));
                queryManager.SaveChanges();
                // This overload takes include paths, here User, and its result is filtered all the
                // same.
                Assert.Equal(new[] { "A1" }, queryManager.GetIQueryable<Tape>(new[] { "User" }).Select(o => o.TapeName).ToArray());
            }
            // A separate context with no filterer shows that A2 is gone from the database and B1
            // is still there, so the filter only hid B1.
            using (var context = TestDatabase.Context("check"))
                Assert.Equal(new[] { "A1", "B1" }, context.Tape.OrderBy(o => o.TapeName).Select(o => o.TapeName).ToArray());
        }
    }
}
