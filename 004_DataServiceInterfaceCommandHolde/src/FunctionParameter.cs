/*
 * One function parameter sent with an EdmFunction: its name and the TypeUsage describing its type.
 */
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class FunctionParameter
    {
        #region Public Properties

        [DataMember]
        public TypeUsage TypeUsage { get; set; }

        [DataMember]
        public string Name { get; set; }

        #endregion
    }
}
