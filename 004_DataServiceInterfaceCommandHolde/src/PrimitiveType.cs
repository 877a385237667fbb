/*
 * An EdmType for a primitive type, identified only by the Type string.
 */
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class PrimitiveType : EdmType
    {
        #region Public Properties

        [DataMember]
        public string Type { get; set; }
        #endregion
    }
}
