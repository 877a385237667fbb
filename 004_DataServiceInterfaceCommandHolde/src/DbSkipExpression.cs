/*
 * A skip node. Input binds the source to a variable, SortOrder holds the sort clauses, and Count
 * is an expression rather than a fixed number. Accept dispatches to the visitor's overload for
 * DbSkipExpression.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    public class DbSkipExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }

        [DataMember]
        public DbExpression Count { get; set; }

        [DataMember]
        public DbExpressionBinding Input { get; set; }

        /// <summary>
        /// An array of DbSortClause, the same shape DbSortExpression uses. The two nodes can
        /// therefore share the code that handles ordering.
        /// </summary>
        [DataMember]
        public DbSortClause[] SortOrder { get; set; }
    }
}
