/*
 * An EdmType describing a row as an ordered list of properties, each named, typed and flagged
 * nullable.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class RowType : EdmType
    {
        #region Public Properties

        [DataMember]
        public List<EdmProperty> EdmProperties { get; set; }

        #endregion
    }
}
