/*
 * A scan node. It identifies its source by the string TargetKey and also holds an in-memory LINQ
 * parameter. Accept dispatches to the visitor's overload for DbScanExpression.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    public class DbScanExpression : DbExpression
    {
        [DataMember]
        public string TargetKey { get; set; }

        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }
        /// <summary>
        /// Excluded from serialization by IgnoreDataMember, so it is null on a deserialized node.
        /// </summary>
        [IgnoreDataMember]
        public ParameterExpression ParameterExpression { get; set; }
    }
}
