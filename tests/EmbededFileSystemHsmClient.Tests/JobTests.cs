using System;
using System.IO;
using System.Linq;
using BackupSolutionSharedLib;
using EmbededFileSystemHsmClient;
using Xunit;

namespace HsmClientTests
{
    /// <summary>The client's jobs through its HsmHelper against the server's data service.</summary>
    public class JobTests : IDisposable
    {
        private readonly TestServer _server = new TestServer();

        public void Dispose()
        {
            _server.Dispose();
        }

        private static HsmHelper Helper()
        {
            return new HsmHelper("HsmClient", "HsmClient", new ObjectContextProvider(true));
        }

        private string WatchedFile(string relative, string text)
        {
            var path = Path.Combine(_server.Watched, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void BackupPutsACopyJobToTheTapePoolOnTheServer()
        {
            var path = WatchedFile("Pool1/a/x.txt", "data");
                        Helper().MakebackupJob(new JobUnit { FileAddress = path, JobType = JobType.Backup });
            using (var context = TestServer.Context())
            {
                var job = context.FileSystemJob.Include("RunningJobRequest").Single();
                Assert.Equal("backup:Pool1/a/x.txt", job.FileSystemJobName);
                Assert.Equal(context.TapePool.Single(o => o.TapePoolName == "Pool1").TapePoolId, job.JobTargetedTapePoolId);
                Assert.Equal(0, job.RunningJobRequest.Single().Status);
                var copy = (FileSystemRequestCopy)FileSystemRequest.deserialize(new StringReader(job.JobRequest)).Item;
                Assert.Equal(ExistanceActionEnum.ForceBackup, copy.ExistanceAction);
                Assert.Equal("sharing://HsmClient/Pool1/a/x.txt", copy.CopyItem.Single().from);
                Assert.Equal(new[] { "tape://a/x.txt" }, copy.CopyItem.Single().to);
                var metaData = copy.CopyItem.Single().MetaData.Single();
                Assert.Equal("OriginalFileNameInAddress", metaData.MetaDataName);
                Assert.Equal("x.txt", metaData.MetaDataValue);
            }
        }
    }
}
