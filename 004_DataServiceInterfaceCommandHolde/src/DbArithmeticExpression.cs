/*
 * An expression node with no data of its own. Accept calls the visitor's overload for this type.
 */
namespace DataServiceInterface.CommandHolders
{
    public class DbArithmeticExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }
    }
}
