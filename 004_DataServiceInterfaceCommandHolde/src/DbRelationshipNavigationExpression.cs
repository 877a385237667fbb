/*
 * An expression node with no members of its own. Accept dispatches to the visitor's matching
 * overload.
 */
namespace DataServiceInterface.CommandHolders
{
    public class DbRelationshipNavigationExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }
    }
}
