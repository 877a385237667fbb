/*
 * A command-tree node joining the rows of its Left and Right child expressions; Accept calls the
 * visitor's overload for this exact node type.
 */
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbUnionAllExpression : DbExpression
    {
        [DataMember]
        public DbExpression Left { get; set; }

        [DataMember]
        public DbExpression Right { get; set; }

        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }
    }
}
