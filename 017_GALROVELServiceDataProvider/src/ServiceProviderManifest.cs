/*
 * Maps Entity Framework conceptual primitive types to the provider's store types and back, reading
 * the store type definitions from an XML resource embedded in the assembly. GetEdmType turns a
 * store type usage into the EDM primitive of the same kind. It carries over MaxLength, Unicode and
 * FixedLength for strings, MaxLength and FixedLength for binaries, and Precision and Scale for
 * decimals. GetStoreType picks a store name from a fixed table per kind, then resolves it through
 * the base class's name lookup. The helpers read facets so that a missing or unbounded length
 * selects the overload without a length.
 */
using System;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Xml;

namespace GALROVEL.ServiceDataProvider
{
    /// <summary>
    /// Store types of the provider (ServiceProviderManifest.xml) and their conceptual types. The
    /// server matches columns by name, so a store type only has to carry its primitive kind.
    /// </summary>
    public class ServiceProviderManifest : DbXmlEnabledProviderManifest
    {
        /// <summary>
        /// The resource name must match the embedded XML; for a wrong name
        /// GetManifestResourceStream returns null and XmlReader.Create then throws.
        /// </summary>
        public ServiceProviderManifest()
            : base(XmlReader.Create(typeof(ServiceProviderManifest).Assembly.GetManifestResourceStream("GALROVEL.ServiceDataProvider.ServiceProviderManifest.xml")))
        {
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // Any request for store schema or mapping information fails here, and the message
            // names the requested information type.
            throw new ProviderIncompatibleException("No store schema information: " + informationType);
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            // The store type's kind is reused as it is, e.g. a store int gives EDM Int32; a store
            // type that isn't primitive fails this cast.
            var kind = ((PrimitiveType)storeType.EdmType).PrimitiveTypeKind;
            var edmType = PrimitiveType.GetEdmPrimitiveType(kind);
            switch (kind)
            {
                case PrimitiveTypeKind.String:
                    // For example, nvarchar with MaxLength 50 and a true Unicode facet gives a
                    // Unicode string of length 50; without a bounded MaxLength the length is left
                    // unset.
                    return MaxLength(storeType) is int stringLength
                        ? TypeUsage.CreateStringTypeUsage(edmType, Flag(storeType, "Unicode"), Flag(storeType, "FixedLength"), stringLength)
                        : TypeUsage.CreateStringTypeUsage(edmType, Flag(storeType, "Unicode"), Flag(storeType, "FixedLength"));
                case PrimitiveTypeKind.Binary:
                    return MaxLength(storeType) is int binaryLength
                        ? TypeUsage.CreateBinaryTypeUsage(edmType, Flag(storeType, "FixedLength"), binaryLength)
                        : TypeUsage.CreateBinaryTypeUsage(edmType, Flag(storeType, "FixedLength"));
                case PrimitiveTypeKind.Decimal:
                    // Precision and Scale are read as present on every decimal store type; the
                    // facet indexer throws if one is missing.
                    return TypeUsage.CreateDecimalTypeUsage(edmType, Convert.ToByte(storeType.Facets["Precision"].Value), Convert.ToByte(storeType.Facets["Scale"].Value));
                default:
                    // Other kinds carry no facets over, so the EDM type's defaults apply.
                    return TypeUsage.CreateDefaultTypeUsage(edmType);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var primitiveType = (PrimitiveType)edmType.EdmType;
            string name;
            switch (primitiveType.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: name = "bit"; break;
                case PrimitiveTypeKind.Byte: name = "tinyint"; break;
                case PrimitiveTypeKind.Int16: name = "smallint"; break;
                case PrimitiveTypeKind.Int32: name = "int"; break;
                case PrimitiveTypeKind.Int64: name = "bigint"; break;
                case PrimitiveTypeKind.Single: name = "real"; break;
                case PrimitiveTypeKind.Double: name = "float"; break;
                case PrimitiveTypeKind.Decimal: name = "decimal"; break;
                case PrimitiveTypeKind.DateTime: name = "datetime"; break;
                case PrimitiveTypeKind.Time: name = "time"; break;
                case PrimitiveTypeKind.DateTimeOffset: name = "datetimeoffset"; break;
                case PrimitiveTypeKind.Guid: name = "uniqueidentifier"; break;
                // Only strings choose their name by a facet: Unicode true gives nvarchar, anything
                // else varchar.
                case PrimitiveTypeKind.String: name = Flag(edmType, "Unicode") ? "nvarchar" : "varchar"; break;
                case PrimitiveTypeKind.Binary: name = "varbinary"; break;
                // Kinds without a name here, such as SByte, are rejected.
                default: throw new NotSupportedException(primitiveType.PrimitiveTypeKind.ToString());
            }
            // The name must be defined in the XML manifest, or this dictionary lookup throws.
            var storeType = StoreTypeNameToStorePrimitiveType[name];
            switch (storeType.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    // MaxLength comes from the EDM side, e.g. 100 gives varchar(100), but Unicode
                    // comes from the store type's default facet value. Store strings and binaries
                    // are always created with FixedLength false.
                    return MaxLength(edmType) is int stringLength
                        ? TypeUsage.CreateStringTypeUsage(storeType, Flag(storeType, "Unicode"), false, stringLength)
                        : TypeUsage.CreateStringTypeUsage(storeType, Flag(storeType, "Unicode"), false);
                case PrimitiveTypeKind.Binary:
                    return MaxLength(edmType) is int binaryLength
                        ? TypeUsage.CreateBinaryTypeUsage(storeType, false, binaryLength)
                        : TypeUsage.CreateBinaryTypeUsage(storeType, false);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(storeType);
            }
        }

        private static int? MaxLength(TypeUsage typeUsage)
        {
            // Gives a length only when the facet exists, is bounded and holds a value; Max and an
            // unset value both give null.
            return typeUsage.Facets.TryGetValue("MaxLength", false, out Facet facet) && !facet.IsUnbounded && facet.Value != null
                ? Convert.ToInt32(facet.Value)
                : (int?)null;
        }

        private static bool Flag(TypeUsage typeUsage, string facetName)
        {
            // True only for a facet that is present and holds true; a missing facet or a null
            // value counts as false.
            return typeUsage.Facets.TryGetValue(facetName, false, out Facet facet) && facet.Value is bool value && value;
        }

        private static bool Flag(PrimitiveType storeType, string facetName)
        {
            // Reads the default value from the store type's facet descriptions, because a
            // PrimitiveType has no facet values of its own; an absent facet gives false.
            foreach (var description in storeType.FacetDescriptions)
                if (description.FacetName == facetName)
                    return description.DefaultValue is bool value && value;
            return false;
        }
    }
}
