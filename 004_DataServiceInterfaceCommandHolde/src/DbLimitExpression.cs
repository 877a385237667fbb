/*
 * A limit node. It holds an Argument expression, a Limit expression rather than a fixed integer,
 * and a WithTies flag. Accept dispatches to the visitor's overload for DbLimitExpression.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    public class DbLimitExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }

        [DataMember]
        public DbExpression Argument { get; set; }

        [DataMember]
        public DbExpression Limit { get; set; }

        [DataMember]
        public bool WithTies { get; set; }
    }
}
