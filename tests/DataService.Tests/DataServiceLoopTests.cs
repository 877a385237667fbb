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
        private readonly Loop _loop;

        public DataServiceLoopTests(Loop loop)
        {
            _loop = loop;
        }

        private static string Messages(Exception exception)
        {
            return exception == null ? "" : exception.Message + " | " + Messages(exception.InnerException);
        }

        [Fact]
        public void ClientContextQueriesInsertsUpdatesAndDeletesServerRows()
        {
            using (var context = _loop.Client("admin"))
            {
                context.TapePool.AddObject(new TapePool { TapePoolName = "job1", UserId = _loop.AdminId });
                context.TapePool.AddObject(new TapePool { TapePoolName = "job2", UserId = _loop.AdminId });
                context.SaveChanges();
            }
            using (var context = _loop.Client("admin"))
            {
                var adminId = _loop.AdminId;
                var page = (from pool in context.TapePool
                            join user in context.User on pool.UserId equals user.UserId
                            where pool.UserId == adminId && pool.TapePoolName.StartsWith("job")
                            orderby pool.TapePoolName descending
                            select new { pool.TapePoolName, user.UserName, pool.TapePoolName.Length }).Skip(1).Take(1).ToList();
                Assert.Equal("job1 admin 4", string.Join(",", page.Select(o => o.TapePoolName + " " + o.UserName + " " + o.Length)));

                context.TapePool.Single(o => o.TapePoolName == "job1").TapePoolDescription = "changed";
                context.TapePool.DeleteObject(context.TapePool.Single(o => o.TapePoolName == "job2"));
                context.SaveChanges();
            }
            using (var context = _loop.Client("admin"))
            {
                var pools = context.TapePool.Where(o => o.TapePoolName.StartsWith("job")).ToList();
                Assert.Equal("job1 changed", string.Join(",", pools.Select(o => o.TapePoolName + " " + o.TapePoolDescription)));
            }
        }

        [Fact]
        public void ChangesInsideATransactionAreSeenInItAndRolledBackOrCommitted()
        {
            using (var context = _loop.Client("admin"))
            {
                context.Connection.Open();
                using (var transaction = context.Connection.BeginTransaction())
                {
                    context.TapePool.AddObject(new TapePool { TapePoolName = "inside", UserId = _loop.AdminId });
                    context.SaveChanges();
                    Assert.Equal(1, context.TapePool.Count(o => o.TapePoolName == "inside"));
                    transaction.Rollback();
                }
                Assert.Equal(0, context.TapePool.Count(o => o.TapePoolName == "inside"));
            }
            using (var context = _loop.Client("admin"))
            {
                context.Connection.Open();
                using (var transaction = context.Connection.BeginTransaction())
                {
                    context.TapePool.AddObject(new TapePool { TapePoolName = "committed", UserId = _loop.AdminId });
                    context.SaveChanges();
                    transaction.Commit();
                }
            }
            using (var context = _loop.Client("admin"))
                Assert.Equal(1, context.TapePool.Count(o => o.TapePoolName == "committed"));
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            using (var context = _loop.Client("admin", "wrong"))
                Assert.Contains("Authentication failed", Messages(Assert.ThrowsAny<Exception>(() => context.TapePool.ToList())));
        }

        [Fact]
        public void AUserWithoutTheServiceFunctionGetsNoRowsAndCannotSave()
        {
            using (var context = _loop.Client("admin"))
                Assert.Contains("pool0", context.TapePool.Select(o => o.TapePoolName).ToList());
            using (var context = _loop.Client("guest"))
            {
                Assert.Empty(context.TapePool.ToList());
                context.TapePool.AddObject(new TapePool { TapePoolName = "guest", UserId = _loop.AdminId });
                // The server's refusal comes back as a fault carrying its message.
                Assert.Contains("Access Denied", Messages(Assert.ThrowsAny<Exception>(() => context.SaveChanges())));
            }
        }

        [Fact]
        public void AnExpressionKindWithoutAHolderIsRefusedByTheClient()
        {
            using (var context = _loop.Client("admin"))
                Assert.Contains("NotSupportedException", Assert.ThrowsAny<Exception>(() => context.TapePool.Select(o => o.TapePoolId + 1).ToList()).ToString());
        }
    }
}
