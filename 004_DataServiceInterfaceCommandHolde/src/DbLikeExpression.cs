/*
 * A pattern-match node holding three expressions: Argument, Pattern and Escape. Each is itself a
 * full DbExpression, so any of them can be a constant, a parameter reference or a computed value.
 * Accept dispatches to the visitor.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    public class DbLikeExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }

        [DataMember]
        public DbExpression Escape { get; set; }

        [DataMember]
        public DbExpression Argument { get; set; }

        [DataMember]
        public DbExpression Pattern { get; set; }
    }
}
