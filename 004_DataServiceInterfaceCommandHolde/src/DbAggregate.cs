/*
 * The base for aggregates in a serialized command tree: a result type plus a list of argument
 * expressions. DbFunctionAggregate and DbGroupAggregate extend it.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbAggregate
    {
        [DataMember]
        public TypeUsage ResultType { get; set; }
        [DataMember]
        public IList<DbExpression> Arguments { get; set; }
    }
}
