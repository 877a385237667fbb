/*
 * A logical AND node holding Left and Right operand expressions. Accept passes the node to the
 * visitor's Visit overload for DbAndExpression.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbAndExpression : DbExpression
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
