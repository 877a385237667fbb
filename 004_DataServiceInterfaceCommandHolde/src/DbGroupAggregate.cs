/*
 * A DbAggregate subtype with no members of its own, told apart only by its runtime type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbGroupAggregate : DbAggregate
    {
    }
}
