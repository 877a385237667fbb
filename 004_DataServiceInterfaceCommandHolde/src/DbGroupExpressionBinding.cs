/*
 * The group-by counterpart of DbExpressionBinding. Besides the input expression and its variable,
 * it names a second group variable with its own reference expression and type, plus one
 * DbAggregate for the group. DbGroupByExpression uses it as its Input.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbGroupExpressionBinding
    {
        [DataMember]
        public DbExpression Expression { get; set; }

        [DataMember]
        public string VariableName { get; set; }

        [DataMember]
        public TypeUsage VariableType { get; set; }
        [DataMember]
        public DbVariableReferenceExpression Variable { get; set; }
        /// <summary>
        /// An untyped in-memory slot marked IgnoreDataMember. It is null after deserialization.
        /// </summary>
        [IgnoreDataMember]
        public object obj { get; set; }

        [DataMember]
        public string GroupVariableName { get; set; }

        [DataMember]
        public DbVariableReferenceExpression GroupVariable { get; set; }

        [DataMember]
        public DbAggregate GroupAggregate { get; set; }

        [DataMember]
        public TypeUsage GroupVariableType { get; set; }
    }
}
