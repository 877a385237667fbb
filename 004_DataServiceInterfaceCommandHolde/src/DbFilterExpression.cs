/*
 * A filter node that pairs an Input binding with a Predicate expression. The Predicate is free to
 * reference the binding's variable. Accept dispatches to the visitor's overload for
 * DbFilterExpression.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    public class DbFilterExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }

        [DataMember]
        public DbExpressionBinding Input { get; set; }

        [DataMember]
        public DbExpression Predicate { get; set; }
    }
}
