using System;
using System.Data.Entity.Core.EntityClient;
using System.Linq;
using BackupService.Data;
using BackupService.Managers;
using DataService.Tests;

namespace Migrators.Tests
{
    /// <summary>
    /// The server's data service in the test process (the data-service tests' Loop) at a fixed address, which the
    /// migrators' BackupSolutionEntities connection string names with user admin. Admin's role also gets every right
    /// on the rows the migrators read and write.
    /// </summary>
    public sealed class MigrationServer : IDisposable
    {
        private static readonly string[] Rights =
        {
            "Tape", "Job", "FileSystemEntry", "FileSystemJob", "RunningJobRequest",
            "FileSystemEntryMetaData", "FileSystemEntryMetadataValue", "FileSystemEntry_FileSystemEntryMetaData",
        };

        private readonly Loop _loop;

        public MigrationServer(string address)
        {
            _loop = Loop.At(address);
            using (var context = new BackupSolutionEntities(new EntityConnection(Loop.ServerConnection), new ServiceUserIdentityProvider("admin")))
            {
                var role = context.Role.Single();
                foreach (var name in Rights)
                    context.Role_ServiceFunction.AddObject(new Role_ServiceFunction { Role = role, ServiceFunction = new ServiceFunction { ServiceFunctionName = name }, IsAllowOrDeny = true, Adding = true, Deleting = true, Changing = true, Materializing = true, OtherUsers = true });
                context.SaveChanges();
            }
        }

        public void Dispose() => _loop.Dispose();
    }
}
