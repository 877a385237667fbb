/*
 * An apply node made of two expression bindings, Input and Apply, each with its own expression and
 * variable. Accept dispatches to the matching visitor overload.
 */
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbApplyExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }

        [DataMember]
        public DbExpressionBinding Apply { get; set; }

        [DataMember]
        public DbExpressionBinding Input { get; set; }
    }
}
