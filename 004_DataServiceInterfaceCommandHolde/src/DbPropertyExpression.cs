/*
 * A member-access node. Instance is the expression being read, and EdmMemberName names the member
 * as a plain string rather than a metadata object. Accept dispatches to the visitor.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    public class DbPropertyExpression : DbExpression
    {
        [DataMember]
        public DbExpression Instance { get; set; }

        [DataMember]
        public string EdmMemberName { get; set; }

        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }
    }
}
