using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Linq;
using Xunit;

namespace SpecialRadioConsumer.Tests
{
    public class ServerModelTests
    {
        /// <summary>
        /// The migrators' own connection to the server goes through 017's provider (GetUserId reads its ServiceConnection):
        /// their BackupSolutionModel files must compile queries for it, without a server to send them to.
        /// </summary>
        [Fact]
        public void TheMigratorsServerModelCompilesQueriesForTheServiceProvider()
        {
            const string model = "res://SpecialRadioConsumer/BackupSolutionModel";
            using (var server = new BackupSolutionEntities($"metadata={model}.csdl|{model}.ssdl|{model}.msl;provider=GALROVEL.ServiceDataProvider;provider connection string=\"Server=net.tcp://127.0.0.1:1/DataService;User=operator;Pass=secret\""))
            {
                ((ObjectQuery)server.FileSystemEntry.Where(o => o.FileSystemEntryName == "41" && o.Tape.TapeName == "RADIO01")).ToTraceString();
                var store = server.MetadataWorkspace.GetItems<EntityType>(DataSpace.SSpace);
                Assert.Equal(32, store.Count);
                Assert.Equal("GALROVEL.ServiceDataProvider", ((StoreItemCollection)server.MetadataWorkspace.GetItemCollection(DataSpace.SSpace)).ProviderInvariantName);
            }
        }
    }
}
