/*
 * A data-contract type derived from EdmType that adds one serialized member, a TypeUsage, to
 * whatever the base class carries.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    public class CollectionType : EdmType
    {
        public CollectionType() { }

        [DataMember]
        public TypeUsage TypeUsage { get; set; }
    }
}
