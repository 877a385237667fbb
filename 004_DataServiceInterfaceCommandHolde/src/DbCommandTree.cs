/*
 * The root of a serialized command: a dictionary from parameter name to TypeUsage. The five
 * command-tree subclasses are registered as known types, so any member typed DbCommandTree can
 * carry any of them across the wire.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [KnownType(typeof(DbQueryCommandTree))]
    [KnownType(typeof(DbInsertCommandTree))]
    [KnownType(typeof(DbUpdateCommandTree))]
    [KnownType(typeof(DbFunctionCommandTree))]
    [KnownType(typeof(DbDeleteCommandTree))]

    public class DbCommandTree
    {
        [DataMember]
        public System.Collections.Generic.Dictionary<string, TypeUsage> Parameters { get; set; }
    }
}
