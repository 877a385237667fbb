/*
 * Resolves a command-tree type description to a CLR type and its primitive flag.
 */
using DataServiceInterface.CommandHolders;

namespace DataService.CommandResolver
{
    public interface IAssemblyTypesAware
    {
        GeneratedTypeInfo GetTypeFromObjectContextAssembly(TypeUsage typeUsage);
    }
}
