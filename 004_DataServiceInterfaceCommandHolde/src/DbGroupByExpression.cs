/*
 * A group-by node. It holds a group binding as Input, an array of key expressions and an array of
 * aggregates, all serialized. Accept dispatches to the visitor's overload for DbGroupByExpression.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbGroupByExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }

        [DataMember]
        public DbAggregate[] Aggregates { get; set; }

        [DataMember]
        public DbGroupExpressionBinding Input { get; set; }

        [DataMember]
        public DbExpression[] Keys { get; set; }
    }
}
