/*
 * A join node. Left and Right are bindings, each giving its input a named variable, and
 * JoinCondition is an expression that can reference both variables. Accept dispatches to the
 * visitor's overload for this type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    public class DbJoinExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }

        [DataMember]
        public DbExpression JoinCondition { get; set; }

        [DataMember]
        public DbExpressionBinding Left { get; set; }

        [DataMember]
        public DbExpressionBinding Right { get; set; }
    }
}
