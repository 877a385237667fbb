using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using SampleEntityFrameworkProvider;

namespace GALROVEL.ServiceDataProvider
{
    /// <summary>
    /// Entity Framework services of the provider: a store command tree becomes a ServiceCommand
    /// holding its command holder tree, with one parameter per tree parameter.
    /// </summary>
    public class ServiceProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "GALROVEL.ServiceDataProvider";

        private const string ManifestToken = "2008";

        public static readonly ServiceProviderServices Instance = new ServiceProviderServices();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new ServiceCommand(providerManifest, new CommandBuilder().BuildCommand(commandTree), StoreVersion.Sql10);
            // A function tree travels as an empty holder: the server runs the command text as a
            // stored query.
            if (commandTree is DbFunctionCommandTree functionTree)
                command.CommandText = functionTree.EdmFunction.CommandTextAttribute ?? functionTree.EdmFunction.Name;
            foreach (var parameter in commandTree.Parameters)
                command.Parameters.Add(new ServiceDbParameter { ParameterName = parameter.Key });
            return CreateCommandDefinition(command);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return ManifestToken;
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new ServiceProviderManifest();
        }
    }
}
