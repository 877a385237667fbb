/*
 * Refers to a command parameter by name. The name can be matched against the keys of
 * DbCommandTree.Parameters. Accept dispatches to the visitor's overload for this type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    public class DbParameterReferenceExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }

        [DataMember]
        public string ParameterName { get; set; }
    }
}
