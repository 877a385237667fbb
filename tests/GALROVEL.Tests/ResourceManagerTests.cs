/*
 * Checks how ResourceManager schedules requests, using small implementations of its interfaces.
 * Drive is a resource taken or freed through its Busy flag. Pool holds drives plus its own
 * priority-ordered queue of requests. Request takes the first free drive of the collection it is
 * run on. Runs and failures go to one shared log under a lock, and the tests poll that log with
 * WaitFor before asserting, because requests are expected to start after AddRequest has returned.
 */
namespace GALROVEL.Tests {
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using GALROVEL.ResourceManager;
    using GALROVEL.Utility.Collections;
    using Xunit;

    public class ResourceManagerTests {
        class Drive : IResource {
            public int Type { get; set; }
            public string Name { get; set; }
            public int Group { get; set; }
            public bool Busy;
            public bool IsAvalable() { return !Busy; }
            /// <summary>
            /// Equality and the hash code go by Name only, so a Pool's HashSet keeps at most one
            /// drive of each name.
            /// </summary>
            public bool Equals(IResource other) { return other != null && other.Name == Name; }
            public override int GetHashCode() { return Name.GetHashCode(); }
        }

        class Pool : IResourceCollection {
            public Pool(params Drive[] drives) {
                Resources = new HashSet<IResource>(drives);
                ResourceManagementUnits = new OrderedFastList<IResourceManagementUnit>();
                // The pool's queue is sorted by request Priority; the first test expects priority
                // 5 to be served before 3, and 3 before 1.
                ResourceManagementUnits.Orders.Add(new Order<IResourceManagementUnit> { AscOrDesc = false, Expression = unit => unit.Priority });
            }
            public HashSet<IResource> Resources { get; }
            public HashSet<IResource> NotAvailableResources { get; } = new HashSet<IResource>();
            /// <summary>
            /// Replaceable so that a test can make GetResourceCollectionOrdinal throw, as the
            /// broken pool does.
            /// </summary>
            public Func<int> Ordinal = () => 0;
            public int GetResourceCollectionOrdinal() { return Ordinal(); }
            public bool IsAvailable() {
                // A pool counts as available while any of its drives is not busy.
                foreach (Drive drive in Resources) if (drive.IsAvalable()) return true;
                return false;
            }
            public int ResourceManagementUnitsOrdinals { get; set; }
            public OrderedFastList<IResourceManagementUnit> ResourceManagementUnits { get; }
        }

        class Request : IResourceManagementUnit {
            public Request(int id, int priority, List<string> log, params IResourceCollection[] pools) {
                Id = id; Priority = priority; Log = log;
                ResourceCollection = new List<IResourceCollection>(pools);
            }
            public readonly List<string> Log;
            public long Id { get; set; }
            public int Priority { get; }
            public List<IResourceCollection> ResourceCollection { get; }
            public IResourceCollection ChosenResourceCollection { get; private set; }
            public Exception Failure;
            /// <summary>
            /// Takes the first free drive found and marks it busy so that no later request gets it,
            /// then logs "id:drive". When every drive is busy it logs nothing and returns false.
            /// </summary>
            public bool Run(IResourceCollection collection) {
                foreach (Drive drive in collection.Resources) {
                    if (drive.IsAvalable()) {
                        drive.Busy = true;
                        ChosenResourceCollection = collection;
                        // The log is shared between the test thread and the thread that runs the
                        // request, so every read and write locks it.
                        lock (Log) Log.Add(Id + ":" + drive.Name);
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// Keeps the exception for the test's assertions and logs "id:failed" under the same
            /// lock that successful runs use.
            /// </summary>
            public void Failed(Exception exception) { lock (Log) { Failure = exception; Log.Add(Id + ":failed"); } }
        }

        static void WaitFor(List<string> log, int count) {
            // Polls every 100 ms for at most 100 rounds, about ten seconds, and returns without
            // asserting; the caller's next assertion reports a timeout.
            for (int i = 0; i < 100 && Count(log) < count; i++) Thread.Sleep(100);
        }

        static int Count(List<string> log) { lock (log) return log.Count; }

        [Fact]
        public void EachRequestGetsAFreeDriveInPriorityOrder() {
            Drive drive1 = new Drive { Name = "drive1" }, drive2 = new Drive { Name = "drive2" };
            Pool pool = new Pool(drive1, drive2), waiting = new Pool(new Drive { Name = "drive3", Busy = true });
            List<string> log = new List<string>();
            using (ResourceManager manager = new ResourceManager(new Order<IResourceManagementUnit>[0])) {
                manager.AddRequest(new Request(4, 2, log, waiting));
                manager.AddRequest(new Request(1, 1, log, pool));
                manager.AddRequest(new Request(2, 5, log, pool));
                manager.AddRequest(new Request(3, 3, log, pool));
                // Only two drives are free, so two of the three pool requests start. The 1.5 s
                // pause gives the third request time to start wrongly before the log is checked.
                WaitFor(log, 2);
                Thread.Sleep(1500);
                Assert.Equal(new[] { "2:drive1", "3:drive2" }, log);
                // Freeing drive1 lets the remaining priority-1 request take it.
                drive1.Busy = false;
                WaitFor(log, 3);
                Assert.Equal(new[] { "2:drive1", "3:drive2", "1:drive1" }, log);
                Assert.Equal(0, pool.ResourceManagementUnitsOrdinals);
                // A collection keeps its own requests' weight (priority plus one) while others' requests start.
                Assert.Equal(3, waiting.ResourceManagementUnitsOrdinals);
            }
        }
        [Fact]
        public void AFailingCollectionFailsTheRequestsQueuedOnlyOnIt() {
            // The broken pool's drive is free, but reading the pool's ordinal throws, so requests
            // queued only on it are expected to fail with that exception.
            Pool broken = new Pool(new Drive { Name = "broken" }) { Ordinal = () => throw new InvalidOperationException("no ordinal") };
            // good's only drive is busy, so a request sent there stays queued.
            Pool good = new Pool(new Drive { Name = "good", Busy = true });
            List<string> log = new List<string>();
            Request onlyBroken1 = new Request(1, 0, log, broken), onlyBroken2 = new Request(2, 0, log, broken);
            Request both = new Request(3, 0, log, broken, good);
            using (ResourceManager manager = new ResourceManager(new Order<IResourceManagementUnit>[0])) {
                manager.AddRequest(onlyBroken1);
                manager.AddRequest(onlyBroken2);
                manager.AddRequest(both);
                // Only requests 1 and 2 are expected in the log; request 3 can still go to good,
                // so it is neither failed nor logged.
                WaitFor(log, 2);
                Assert.Equal(new[] { "1:failed", "2:failed" }, log);
                Assert.Equal("no ordinal", onlyBroken1.Failure.Message);
                Assert.Null(both.Failure);
                // Assert.Single also returns the one queued unit, which must be request 3 itself.
                Assert.Same(both, Assert.Single(good.ResourceManagementUnits));
            }
        }
    }
}
