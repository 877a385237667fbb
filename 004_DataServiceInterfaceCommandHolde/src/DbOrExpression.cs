/*
 * A logical OR node holding Left and Right operand expressions, shaped like DbAndExpression.
 * Accept dispatches to the visitor's overload for DbOrExpression.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    public class DbOrExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }

        [DataMember]
        public DbExpression Left { get; set; }

        [DataMember]
        public DbExpression Right { get; set; }
    }
}
