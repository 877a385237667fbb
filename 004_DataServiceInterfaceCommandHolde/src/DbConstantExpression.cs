/*
 * A literal node whose Value is typed as object. DBNull is a known type, so a database null can be
 * carried as the constant. Accept dispatches to the visitor's matching overload.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [KnownType(typeof(DBNull))]
    public class DbConstantExpression : DbExpression
    {
        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }

        [DataMember]
        public object Value { get; set; }
    }
}
