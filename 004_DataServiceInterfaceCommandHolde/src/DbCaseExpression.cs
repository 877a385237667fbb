/*
 * A conditional node holding a When list, a Then list and a single Else expression. The lists are
 * serialized as concrete List instances. Accept dispatches to the visitor's overload for
 * DbCaseExpression.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbCaseExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }

        [DataMember]
        public DbExpression Else { get; set; }

        [DataMember]
        public List<DbExpression> Then { get; set; }

        [DataMember]
        public List<DbExpression> When { get; set; }
    }
}
