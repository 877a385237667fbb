/*
 * A node that builds a value from an ordered list of argument expressions. The constructed type
 * can come only from the inherited ResultType. Accept dispatches to the visitor.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbNewInstanceExpression : DbExpression
    {
        [DataMember]
        public IList<DbExpression> Arguments { get; set; }
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }
    }
}
