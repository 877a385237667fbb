/*
 * Adds a default value and a nullability flag to a named, typed member; RowType holds its columns
 * as these.
 */
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class EdmProperty : EdmMemeber
    {
        #region Public Properties

        [DataMember]
        public object DefaultValue { get; set; }

        [DataMember]
        public bool Nullable { get; set; }
        #endregion
    }
}
