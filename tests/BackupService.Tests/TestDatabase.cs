using System;
using System.Configuration;
using System.Data.Entity.Core.EntityClient;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using BackupService.Data;
using BackupService.Managers;
using DataToBusinessSynthesizer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackupService.Tests
{
    /// <summary>
    /// The tests' database is the file that App.config's connection string names (the server's own
    /// settings read the same entry); each test starts from a new file made by the server's code path.
    /// </summary>
    static class TestDatabase
    {
        public static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["BackupSolutionEntities"].ConnectionString; }
        }

        public static void Fresh()
        {
            // The server's connections keep the file in WAL mode: SQLite would apply a -wal left behind to the new file.
            var file = new SQLiteConnectionStringBuilder(new EntityConnectionStringBuilder(ConnectionString).ProviderConnectionString).DataSource;
            foreach (var suffix in new[] { "", "-wal", "-shm" })
                File.Delete(file + suffix);
            BackupSolutionDatabase.CreateIfMissing(ConnectionString);
        }

        public static BackupSolutionEntities Context(string user)
        {
            return new BackupSolutionEntities(new EntityConnection(ConnectionString), new ServiceUserIdentityProvider(user));
        }

        /// <summary>
        /// The ordering config the way BackupServiceBuilder reads it: its PositionOfOrdering text through XmlSerializer.
        /// </summary>
        public static DataToBusinessSynthesizerInvokingOrders BuilderConfig()
        {
            var xml = (string)typeof(BackupService.Managers.BackupServiceBuilder)
                .GetField("PositionOfOrdering", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return (DataToBusinessSynthesizerInvokingOrders)new XmlSerializer(typeof(DataToBusinessSynthesizerInvokingOrders))
                .Deserialize((TextReader)new StringReader(xml));
        }

        public static User User(string name)
        {
            return new User { UserName = name, UserPassword = "-", Active = true };
        }

        public static Tape Tape(string name, User owner)
        {
            return new Tape { TapeName = name, User = owner, TapeCapacity = 100, TapeRemaining = 100 };
        }

        /// <summary>
        /// A role holding one rule row for the service function.
        /// </summary>
        public static void Grant(BackupSolutionEntities context, User user, string serviceFunction, bool materializing, bool adding, bool otherUsers)
        {
            var role = new Role { RoleName = serviceFunction + " for " + user.UserName };
            context.User_Role.AddObject(new User_Role { User = user, Role = role });
            context.Role_ServiceFunction.AddObject(new Role_ServiceFunction
            {
                Role = role,
                ServiceFunction = new ServiceFunction { ServiceFunctionName = serviceFunction },
                IsAllowOrDeny = true, Materializing = materializing, Adding = adding, Deleting = adding, OtherUsers = otherUsers
            });
        }
    }
}
