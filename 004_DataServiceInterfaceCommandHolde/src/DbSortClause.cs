/*
 * One sort key in a serialized command tree: the expression to order by, its direction and a
 * collation name.
 */
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbSortClause
    {
        #region Fields

        [DataMember]
        public bool Ascending { get; set; }
        [DataMember]
        public string Collation { get; set; }
        [DataMember]
        public DbExpression Expression { get; set; }

        #endregion
    }
}
