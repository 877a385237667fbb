/*
 * An aggregate that adds an EdmFunction and a Distinct flag to DbAggregate's result type and
 * argument list.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbFunctionAggregate : DbAggregate
    {
        [DataMember]
        public bool Distinct { get; set; }

        [DataMember]
        public EdmFunction EdmFunction { get; set; }

        /// <summary>
        /// A LINQ expression excluded from serialization. It exists only in the process that set
        /// it.
        /// </summary>
        [IgnoreDataMember]
        public Expression SourceExpression { get; set; }
    }
}
