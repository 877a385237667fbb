/*
 * A projection node. Input binds the source to a variable, and Projection is the expression built
 * from that variable. Accept dispatches to the visitor's overload for DbProjectExpression.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    public class DbProjectExpression : DbExpression
    {
        [DataMember]
        public DbExpressionBinding Input { get; set; }

        [DataMember]
        public DbExpression Projection { get; set; }

        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }
    }
}
