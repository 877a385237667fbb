/*
 * Base for serialized type descriptions; the KnownType list lets the data contract serializer
 * accept each listed subclass where EdmType is declared, so an unlisted subclass would fail to
 * deserialize.
 */
using System;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    [KnownType(typeof(EdmMemeber))]
    [KnownType(typeof(EdmProperty))]
    [KnownType(typeof(CollectionType))]
    [KnownType(typeof(PrimitiveType))]
    [KnownType(typeof(EntityType))]
    [KnownType(typeof(RowType))]
    public class EdmType
    {
    }

    [DataContract]
    public class EntityType : EdmType
    {
        [DataMember]
        public String Name { get; set; }
    }
}
