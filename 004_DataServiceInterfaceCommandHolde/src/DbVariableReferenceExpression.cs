/*
 * A command-tree node that refers to a variable by name; Accept calls the visitor overload for
 * this type, so visitors need no type checks.
 */
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbVariableReferenceExpression : DbExpression
    {
        #region Public Properties

        [DataMember]
        public string VariableName { get; set; }

        #endregion

        #region Public Methods

        public override T Accept<T>(DbExpressionVisitor<T> dbExpressionVisitor)
        {
            return dbExpressionVisitor.Visit(this);
        }

        #endregion
    }
}
