/*
 * Declares a visitor that returns a T for each command-holder expression type. A concrete subclass
 * must implement all 42 abstract Visit overloads, from the base DbExpression through
 * DbVariableReferenceExpression, and may override the lambda overload. The overload that runs is
 * fixed at compile time from the argument's declared type. An object held in a DbExpression
 * variable therefore reaches Visit(DbExpression), even when it is a DbFilterExpression, unless the
 * call is made from code typed to the concrete class.
 */
using System;

namespace DataServiceInterface.CommandHolders
{
    /// <summary>
    /// Double dispatch over the command holders, the way EF's visitor is shaped.
    /// </summary>
    public abstract class DbExpressionVisitor<T>
    {
        /// <summary>
        /// This is the catch-all for arguments typed as the base class, and the subclass decides
        /// what it returns for them.
        /// </summary>
        public abstract T Visit(DbExpression expression);
        public abstract T Visit(DbAndExpression expression);
        public abstract T Visit(DbApplyExpression expression);
        public abstract T Visit(DbArithmeticExpression expression);
        public abstract T Visit(DbCaseExpression expression);
        public abstract T Visit(DbCastExpression expression);
        public abstract T Visit(DbComparisonExpression expression);
        public abstract T Visit(DbConstantExpression expression);
        public abstract T Visit(DbCrossJoinExpression expression);
        public abstract T Visit(DbDerefExpression expression);
        public abstract T Visit(DbDistinctExpression expression);
        public abstract T Visit(DbElementExpression expression);
        public abstract T Visit(DbEntityRefExpression expression);
        public abstract T Visit(DbExceptExpression expression);
        public abstract T Visit(DbFilterExpression expression);
        public abstract T Visit(DbFunctionExpression expression);
        public abstract T Visit(DbGroupByExpression expression);
        public abstract T Visit(DbIntersectExpression expression);
        public abstract T Visit(DbIsEmptyExpression expression);
        public abstract T Visit(DbIsNullExpression expression);
        public abstract T Visit(DbIsOfExpression expression);
        public abstract T Visit(DbJoinExpression expression);
        public abstract T Visit(DbLikeExpression expression);
        public abstract T Visit(DbLimitExpression expression);
        public abstract T Visit(DbNewInstanceExpression expression);
        public abstract T Visit(DbNotExpression expression);
        public abstract T Visit(DbNullExpression expression);
        public abstract T Visit(DbOfTypeExpression expression);
        public abstract T Visit(DbOrExpression expression);
        public abstract T Visit(DbParameterReferenceExpression expression);
        public abstract T Visit(DbProjectExpression expression);
        public abstract T Visit(DbPropertyExpression expression);
        public abstract T Visit(DbQuantifierExpression expression);
        public abstract T Visit(DbRefExpression expression);
        public abstract T Visit(DbRefKeyExpression expression);
        public abstract T Visit(DbRelationshipNavigationExpression expression);
        public abstract T Visit(DbScanExpression expression);
        public abstract T Visit(DbSkipExpression expression);
        public abstract T Visit(DbSortExpression expression);
        public abstract T Visit(DbTreatExpression expression);
        public abstract T Visit(DbUnionAllExpression expression);
        public abstract T Visit(DbVariableReferenceExpression expression);

        /// <summary>
        /// This is the only overload with a body: a subclass that does not override it throws
        /// NotSupportedException whenever a lambda expression is passed in.
        /// </summary>
        public virtual T Visit(DbLambdaExpression expression)
        {
            throw new NotSupportedException();
        }
    }
}
