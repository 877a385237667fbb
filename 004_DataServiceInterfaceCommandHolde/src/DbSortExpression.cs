/*
 * A sort node. Input binds the source to a variable, and SortOrder is an array of sort clauses
 * whose order is preserved through serialization. Accept dispatches to the visitor.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    public class DbSortExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }

        [DataMember]
        public DbExpressionBinding Input { get; set; }

        [DataMember]
        public DbSortClause[] SortOrder { get; set; }
    }
}
