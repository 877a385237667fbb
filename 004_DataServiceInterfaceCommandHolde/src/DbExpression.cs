/*
 * The abstract base of the serializable expression tree. Every node shares two data members, its
 * kind and its result type, stored in plain backing fields. The KnownType list names the node
 * classes and the aggregate classes so that the DataContractSerializer can rebuild the right
 * subclass wherever a member is declared as DbExpression. Consumers walk the tree through the
 * abstract Accept method rather than by type checks.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [KnownType(typeof(DbVariableReferenceExpression))]
    [KnownType(typeof(DbScanExpression))]
    [KnownType(typeof(DbPropertyExpression))]
    [KnownType(typeof(DbProjectExpression))]
    [KnownType(typeof(DbNewInstanceExpression))]
    [KnownType(typeof(DbJoinExpression))]
    [KnownType(typeof(DbComparisonExpression))]
    [KnownType(typeof(DbFilterExpression))]
    [KnownType(typeof(DbParameterReferenceExpression))]
    [KnownType(typeof(DbCastExpression))]
    [KnownType(typeof(DbElementExpression))]
    [KnownType(typeof(DbGroupByExpression))]
    [KnownType(typeof(DbAggregate))]
    [KnownType(typeof(DbFunctionAggregate))]
    [KnownType(typeof(DbGroupAggregate))]
    [KnownType(typeof(DbAndExpression))]
    [KnownType(typeof(DbConstantExpression))]
    [KnownType(typeof(DbLimitExpression))]
    [KnownType(typeof(DbIsNullExpression))]
    [KnownType(typeof(DbSkipExpression))]
    [KnownType(typeof(DbOrExpression))]
    [KnownType(typeof(DbNullExpression))]
    [KnownType(typeof(DbDistinctExpression))]
    [KnownType(typeof(DbUnionAllExpression))]
    [KnownType(typeof(DbSortExpression))]
    [KnownType(typeof(DbCaseExpression))]
    [KnownType(typeof(DbLikeExpression))]
    [KnownType(typeof(DbNotExpression))]
    [KnownType(typeof(DbIsEmptyExpression))]
    [KnownType(typeof(DbFunctionExpression))]
    [KnownType(typeof(DbApplyExpression))]

    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    public abstract class DbExpression
    {
        // These backing fields have no DataMember attribute, so serialization reaches them only
        // through the two properties below.
        DbExpressionKind _kind;
        TypeUsage _type;

        [DataMember]
        public DbExpressionKind ExpressionKind
        {
            get { return _kind; }
            set { _kind = value; }
        }

        [DataMember]
        public TypeUsage ResultType
        {
            get { return _type; }
            set { _type = value; }
        }

        // Each concrete subclass implements this as dbExpressionVisitor.Visit(this). There, this
        // is statically the subclass, so overload resolution picks that node's Visit at compile
        // time, and T is whatever result the visitor builds. As an example, a DbFilterExpression
        // reaches Visit(DbFilterExpression).
        public abstract T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor);
    }
}
