/*
 * Binds an input expression to a named, typed variable and that variable's reference expression.
 * Filter, project, join, skip and sort nodes use it as their input or sides.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbExpressionBinding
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
        /// A LINQ parameter held only in memory. IgnoreDataMember keeps it out of the serialized
        /// form, so it is null on an instance that has just been deserialized.
        /// </summary>
        [IgnoreDataMember]
        public ParameterExpression ParameterExpression { get; set; }
    }
}
