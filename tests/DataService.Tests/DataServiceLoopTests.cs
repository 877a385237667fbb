/*
 * Runs Entity Framework queries and saves through client contexts opened by the Loop fixture, and
 * checks what the server returns or refuses. xUnit creates one Loop for the class and passes it to
 * each test, which opens its own contexts with Client, by user name and optionally a password. The
 * tests rely on the seeded users admin and guest, admin's pool0 and the fixture's AdminId. Most
 * tests open a new context for each step, so every check reads from the server, not from a
 * context's tracked objects.
 */
using System;
using System.Linq;
using BackupService.Data;
using Xunit;

namespace DataService.Tests
{
    /// <summary>
    /// A client's context on the GALROVEL.ServiceDataProvider provider, against the server's SQLite database
    /// through the hosted DataService.
    /// </summary>
    public class DataServiceLoopTests : IClassFixture<Loop>
    {
        /// <summary>
        /// The shared fixture, given by xUnit through the constructor.
        /// </summary>
        private readonly Loop _loop;

        public DataServiceLoopTests(Loop loop)
        {
            _loop = loop;
        }

        /// <summary>
        /// Joins the messages along the InnerException chain, ending with an empty string at null.
        /// For example, outer "A" with inner "B" gives "A | B | ". The asserted text may sit on any
        /// level of a wrapped fault.
        /// </summary>
        private static string Messages(Exception exception)
        {
            return exception == null ? "" : exception.Message + " | " + Messages(exception.InnerException);
        }

        [Fact]
        public void ClientContextQueriesInsertsUpdatesAndDeletesServerRows()
        {
            // Both pools are inserted in one SaveChanges.
            using (var context = _loop.Client("admin"))
            {
                context.TapePool.AddObject(new TapePool { TapePoolName = "job1", UserId = _loop.AdminId });
                context.TapePool.AddObject(new TapePool { TapePoolName = "job2", UserId = _loop.AdminId });
                context.SaveChanges();
            }
            // A new context, so the query below reads from the server rather than from tracked
            // objects.
            using (var context = _loop.Client("admin"))
            {
                var adminId = _loop.AdminId;
                // Descending by name gives job2, job1; Skip(1).Take(1) keeps job1. Its length is
                // 4, joined to admin, which gives "job1 admin 4". This covers join, filter, order,
                // paging and a computed column in one query.
                var page = (from pool in context.TapePool
                            join user in context.User on pool.UserId equals user.UserId
                            where pool.UserId == adminId && pool.TapePoolName.StartsWith("job")
                            orderby pool.TapePoolName descending
                            select new { pool.TapePoolName, user.UserName, pool.TapePoolName.Length }).Skip(1).Take(1).ToList();
                Assert.Equal("job1 admin 4", string.Join(",", page.Select(o => o.TapePoolName + " " + o.UserName + " " + o.Length)));

                // An update and a delete are sent in the same SaveChanges.
                context.TapePool.Single(o => o.TapePoolName == "job1").TapePoolDescription = "changed";
                context.TapePool.DeleteObject(context.TapePool.Single(o => o.TapePoolName == "job2"));
                context.SaveChanges();
            }
            using (var context = _loop.Client("admin"))
            {
                // A third context confirms that both changes reached the server: job2 is gone and
                // job1 has the new description.
                var pools = context.TapePool.Where(o => o.TapePoolName.StartsWith("job")).ToList();
                Assert.Equal("job1 changed", string.Join(",", pools.Select(o => o.TapePoolName + " " + o.TapePoolDescription)));
            }
        }

        [Fact]
        public void ChangesInsideATransactionAreSeenInItAndRolledBackOrCommitted()
        {
            using (var context = _loop.Client("admin"))
            {
                // The connection is opened by hand so that the transaction and the queries inside
                // it use the same connection.
                context.Connection.Open();
                var inside = new TapePool { TapePoolName = "inside", UserId = _loop.AdminId };
                using (var transaction = context.Connection.BeginTransaction())
                {
                    context.TapePool.AddObject(inside);
                    context.SaveChanges();
                    // The uncommitted insert is visible to queries on the same connection inside
                    // the transaction.
                    Assert.Equal(1, context.TapePool.Count(o => o.TapePoolName == "inside"));
                    transaction.Rollback();
                }
                Assert.Equal(0, context.TapePool.Count(o => o.TapePoolName == "inside"));

                // The same connection (one server session) inserts again: the store hands out the
                // rolled-back row's key once more.
                context.Detach(inside);
                // The Detach above is needed: inside stays tracked with its key after the
                // rollback. Since the store hands that key out again, the new row would clash with
                // it in the context.
                using (var transaction = context.Connection.BeginTransaction())
                {
                    context.TapePool.AddObject(new TapePool { TapePoolName = "committed", UserId = _loop.AdminId });
                    context.SaveChanges();
                    transaction.Commit();
                }
            }
            // Only the committed row is found; the rolled-back one is absent.
            using (var context = _loop.Client("admin"))
                Assert.Equal("committed", string.Join(",", context.TapePool.Where(o => o.TapePoolName == "inside" || o.TapePoolName == "committed").Select(o => o.TapePoolName)));
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            // The failure is expected at the first query, not when the context is created.
            // Messages is searched because the text may be on an inner exception.
            using (var context = _loop.Client("admin", "wrong"))
                Assert.Contains("Authentication failed", Messages(Assert.ThrowsAny<Exception>(() => context.TapePool.ToList())));
        }

        [Fact]
        public void AUserWithoutTheServiceFunctionGetsNoRowsAndCannotSave()
        {
            // Admin sees pool0, so guest's empty result below comes from its rights, not from an
            // empty table.
            using (var context = _loop.Client("admin"))
                Assert.Contains("pool0", context.TapePool.Select(o => o.TapePoolName).ToList());
            using (var context = _loop.Client("guest"))
            {
                Assert.Empty(context.TapePool.ToList());
                // The row itself is otherwise valid, so the refusal at SaveChanges can only come
                // from the missing rights.
                context.TapePool.AddObject(new TapePool { TapePoolName = "guest", UserId = _loop.AdminId });
                // The server's refusal comes back as a fault carrying its message.
                Assert.Contains("Access Denied", Messages(Assert.ThrowsAny<Exception>(() => context.SaveChanges())));
            }
        }

        /// <summary>
        /// Expression kinds beyond the plain filtered, sorted and paged join: each query's result as the
        /// server computes it from the seeded users admin and guest and admin's pool0.
        /// </summary>
        [Fact]
        public void QueryExpressionKindsAreConvertedAndRun()
        {
            using (var context = _loop.Client("admin"))
            {
                var names = new[] { "guest", "nobody" };
                // A local array's Contains becomes a membership test on the server; only guest is
                // in both lists.
                Assert.Equal(new[] { "guest" }, context.User.Where(o => names.Contains(o.UserName)).Select(o => o.UserName.ToLower()).ToList());
                // Negation combined with OR. Expecting only guest means admin's stored password is
                // not null.
                Assert.Equal(new[] { "guest" }, context.User.Where(o => !(o.UserName == "admin") || o.UserPassword == null).Select(o => o.UserName).ToList());
                Assert.True(context.User.Any(o => o.UserName == "guest"));
                // Guest's id is AdminId + 1, the highest seeded user id.
                Assert.Equal(_loop.AdminId + 1, context.User.Max(o => o.UserId));
                // Both users are active, so there is one group: key True, count 2, max AdminId +
                // 1.
                Assert.Equal("True 2 " + (_loop.AdminId + 1), string.Join(",", context.User.GroupBy(o => o.Active).Select(o => new { o.Key, Count = o.Count(), Max = o.Max(u => u.UserId) }).ToList().Select(o => o.Key + " " + o.Count + " " + o.Max)));
                // A left join: guest has no pool0 row, so its pool name comes back null and prints
                // as "guest " with a trailing space.
                Assert.Equal("admin pool0,guest ", string.Join(",", (from user in context.User
                                                                       join pool in context.TapePool.Where(o => o.TapePoolName == "pool0") on user.UserId equals pool.UserId into pools
                                                                       from pool in pools.DefaultIfEmpty()
                                                                       orderby user.UserName
                                                                       select new { user.UserName, pool.TapePoolName }).ToList().Select(o => o.UserName + " " + o.TapePoolName)));
                // A conditional expression inside the projection, ordered by id: admin maps to a,
                // guest to b.
                Assert.Equal(new[] { "a", "b" }, context.User.OrderBy(o => o.UserId).Select(o => o.UserName == "admin" ? "a" : "b").ToList());
                // Two different sources are concatenated into one string list and then sorted.
                Assert.Equal(new[] { "admin", "guest", "pool0" }, context.User.Select(o => o.UserName).Concat(context.TapePool.Where(o => o.TapePoolName == "pool0").Select(o => o.TapePoolName)).OrderBy(o => o).ToList());
                // Both users share Active true, so Distinct leaves one value.
                Assert.Equal(new[] { true }, context.User.Select(o => o.Active).Distinct().ToList());
                Assert.Equal("guest", context.User.OrderByDescending(o => o.UserId).First().UserName);
            }
        }

        /// <summary>Query parameters reach the server with their values, a null one included.</summary>
        [Fact]
        public void QueryParametersIncludingANullOneReachTheServer()
        {
            using (var context = _loop.Client("admin"))
            {
                // pool0 is returned only if its stored description equals the null sent, so the
                // null parameter has to reach the server as a null.
                string name = "pool0", description = null;
                Assert.Equal(new[] { "pool0" }, context.TapePool.Where(o => o.TapePoolName == name && o.TapePoolDescription == description).Select(o => o.TapePoolName).ToList());
            }
        }

        /// <summary>EF sets a query's values on a clone of its cached command.</summary>
        [Fact]
        public void EachCloneOfACommandKeepsItsOwnParameterValues()
        {
            var prototype = new GALROVEL.ServiceDataProvider.ServiceCommand();
            prototype.Parameters.Add(new GALROVEL.ServiceDataProvider.ServiceDbParameter { ParameterName = "p" });
            var first = (GALROVEL.ServiceDataProvider.ServiceCommand)prototype.Clone();
            var second = (GALROVEL.ServiceDataProvider.ServiceCommand)prototype.Clone();
            first.Parameters[0].Value = 1L;
            second.Parameters[0].Value = 2L;
            // If the clones shared one parameter object, all three would read 2L. The prototype
            // keeps null, and each clone keeps its own value.
            Assert.Equal(new object[] { null, 1L, 2L }, new[] { prototype, first, second }.Select(o => o.Parameters[0].Value));
        }

        [Fact]
        public void AnExpressionKindWithoutAHolderIsRefusedByTheClient()
        {
            // The arithmetic projection is refused before it reaches the server. ToString includes
            // inner exceptions, so the type name is found even when it is wrapped.
            using (var context = _loop.Client("admin"))
                Assert.Contains("NotSupportedException", Assert.ThrowsAny<Exception>(() => context.TapePool.Select(o => o.TapePoolId + 1).ToList()).ToString());
        }
    }
}
