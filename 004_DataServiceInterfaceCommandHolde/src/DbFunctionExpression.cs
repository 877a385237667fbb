/*
 * A function-call node naming an EdmFunction and a list of argument expressions. Accept dispatches
 * to the visitor's matching overload.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbFunctionExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }

        [DataMember]
        public EdmFunction EdmFunc { get; set; }

        [DataMember]
        public IList<DbExpression> Arguments { get; set; }

        /// <summary>
        /// Marked IgnoreDataMember, so this LINQ expression never crosses the wire. It is null
        /// after deserialization.
        /// </summary>
        [IgnoreDataMember]
        public Expression SourceExpression { get; set; }
    }
}
