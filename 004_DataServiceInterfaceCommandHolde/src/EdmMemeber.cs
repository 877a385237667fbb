/*
 * A named member with its own TypeUsage; deriving from EdmType lets it be sent wherever an EdmType
 * is declared.
 */
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class EdmMemeber : EdmType
    {
        #region Public Properties

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public TypeUsage TypeUsage { get; set; }
        #endregion 
    }
}
