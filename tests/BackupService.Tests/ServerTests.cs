using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BackupService.AgentNamespace;
using BackupService.Data;
using BackupService.Managers;
using Xunit;

namespace BackupService.Tests
{
    /// <summary>
    /// The server's start and what runs behind its licence check. The parts are built the way
    /// BackupServiceBuilder builds them after its check; the check itself is never passed.
    /// </summary>
    public class ServerTests
    {
        [Fact]
        public void StartWithoutLicenceRefusesWithItsMessage()
        {
            var exe = Path.Combine(Path.GetDirectoryName(typeof(BackupServiceBuilder).Assembly.Location), "BackupService.exe");
            var workingDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "hsmserver" + Guid.NewGuid().ToString("N"))).FullName;
            var start = new ProcessStartInfo("mono", "\"" + exe + "\"")
            {
                WorkingDirectory = workingDirectory,
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                string error = process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(1, process.ExitCode);
                Assert.Contains("The server cannot start: License check failed", error);
            }
            Directory.Delete(workingDirectory, true);
        }

        /// <summary>
        /// The parts that read the licence's values (the client cap in BackupServiceNotificator, the
        /// agent cap in AgentManager) cannot be built while no licence is open, nor can the licence
        /// be started: the check stays in force behind the builder too.
        /// </summary>
        [Fact]
        public void PartsReadingLicenceValuesRefuseWithoutLicence()
        {
            TestDatabase.Fresh();
            var synthesizer = new DataToBusinessSynthesizer.DataToBusinessSynthesizer(TestDatabase.BuilderConfig());
            var authorizationManager = new AuthorizationManager(synthesizer);
            Assert.ThrowsAny<Exception>(() => new BackupServiceNotificator(synthesizer, authorizationManager));
            Assert.ThrowsAny<Exception>(() => new AgentManager(synthesizer, null));
            var refusal = Assert.ThrowsAny<Exception>(() => LicenseManager.Instance.Start("HSMServer.lic"));
            Assert.StartsWith("License check failed", refusal.Message);
        }

        [Fact]
        public void AgentValidatorRefusesAnUnknownAgentName()
        {
            TestDatabase.Fresh();
            var validator = new BackupServiceBuilder.AgentManagerUsernamePasswordValidator(null);
            Assert.Equal("authentication failed", Assert.Throws<Exception>(() => validator.Validate("ghost", "")).Message);
        }

        [Fact]
        public void QueuedRunsOfTwoJobsAtOneTimeCanBothBeRemoved()
        {
            var assembly = typeof(JobManager).Assembly;
            var scheduleManagerType = assembly.GetType("BackupService.Managers.ScheduleManager");
            var comparer = Activator.CreateInstance(scheduleManagerType.GetNestedType("Comparer", BindingFlags.NonPublic));
            var runType = assembly.GetType("BackupService.Scheduling.DateTimeJob");
            var at = DateTime.Now;
            var listType = typeof(System.Collections.Generic.SortedList<,>).MakeGenericType(runType, runType);
            var list = (IDictionary)Activator.CreateInstance(listType, comparer);
            var runs = new[] { 1L, 2L, 3L }.Select(id => Activator.CreateInstance(runType, at, at, new Job { JobId = id, JobPriority = 1 })).ToArray();
            foreach (var run in runs) list.Add(run, run);
            foreach (var run in runs) list.Remove(run);
            Assert.Equal(0, list.Count);
        }

        [Fact]
        public void GregorianUnitDueSoonIsQueuedAtItsMinute()
        {
            var due = DateTime.Now.AddMinutes(5);
            Assert.Equal(Minute(due), QueuedRun("Gregorian", new GregorianCalendar(), due));
        }

        [Fact]
        public void PersianUnitFallsOnTheRightDay()
        {
            var due = DateTime.Now.AddMinutes(5);
            Assert.Equal(Minute(due), QueuedRun("Persian", new PersianCalendar(), due));
        }

        static DateTime Minute(DateTime time)
        {
            return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0);
        }

        /// <summary>
        /// A job scheduled by Year, Month, Day In Month, Hour and Minute units written in the given
        /// calendar at the given time; returns the start of the run the schedule manager queues.
        /// </summary>
        static DateTime QueuedRun(string calendarName, Calendar calendar, DateTime due)
        {
            TestDatabase.Fresh();
            using (var context = TestDatabase.Context("admin"))
            {
                var user = TestDatabase.User("admin");
                var job = new Job { JobName = "nightly", User = user, IsActive = true, JobPriority = 1 };
                var unitCalendar = new ScheduleUnitCalendar { CalendarName = calendarName };
                ScheduleUnit parent = null;
                foreach (var unit in new[]
                {
                    Tuple.Create("Year", calendar.GetYear(due)), Tuple.Create("Month", calendar.GetMonth(due)),
                    Tuple.Create("Day In Month", calendar.GetDayOfMonth(due)), Tuple.Create("Hour", due.Hour), Tuple.Create("Minute", due.Minute)
                })
                {
                    var scheduleUnit = new ScheduleUnit
                    {
                        Job = job, ScheduleUnitCalendar = unitCalendar, ScheduleUnit2 = parent,
                        ScheduleUnitType = new ScheduleUnitType { ScheduleUnitTypeName = unit.Item1 },
                        ScheduleUnitStart = unit.Item2, ScheduleUnitEnd = unit.Item2
                    };
                    context.ScheduleUnit.AddObject(scheduleUnit);
                    parent = scheduleUnit;
                }
                context.SaveChanges();
            }

            var synthesizer = new DataToBusinessSynthesizer.DataToBusinessSynthesizer(TestDatabase.BuilderConfig());
            typeof(JobManager).Assembly.GetType("BackupService.Managers.DataSecurityAware").GetMethod("createInstance").Invoke(null, new object[] { synthesizer });
            new AuthorizationManager(synthesizer);
            // BackupServiceNotificator and AgentManager cannot be built without a licence (above), nor
            // therefore JobManager, which needs the agent manager: the schedule manager gets none, and
            // its queue is read before the run falls due and would be handed to the job manager.
            var scheduleManagerType = typeof(JobManager).Assembly.GetType("BackupService.Managers.ScheduleManager");
            using (var scheduleManager = (IDisposable)Activator.CreateInstance(scheduleManagerType, null, synthesizer))
            {
                var queue = (IDictionary)scheduleManagerType.GetField("_toAdd", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scheduleManager);
                var deadline = DateTime.Now.AddSeconds(30);
                while (DateTime.Now < deadline)
                {
                    lock (queue)
                        if (queue.Count > 0)
                        {
                            var run = queue.Keys.Cast<object>().First();
                            return (DateTime)run.GetType().GetProperty("scheduledin").GetValue(run);
                        }
                    System.Threading.Thread.Sleep(100);
                }
                throw new TimeoutException("nothing was queued");
            }
        }
    }
}
