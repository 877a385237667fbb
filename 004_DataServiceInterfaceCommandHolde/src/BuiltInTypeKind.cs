/*
 * Lists forty metadata kinds. Only the first has an explicit value, so each member's number is its
 * position, from AssociationEndMember at 0 to TypeUsage at 39.
 */
namespace DataServiceInterface.CommandHolders
{
    /// <summary>
    /// EF's built-in metadata kinds, by EF's numbers (the client converts them by number).
    /// </summary>
    public enum BuiltInTypeKind
    {
        /// <summary>
        /// Inserting or reordering a member renumbers every later one, so a number the client
        /// already holds would then name a different kind.
        /// </summary>
        AssociationEndMember = 0,
        AssociationSetEnd,
        AssociationSet,
        AssociationType,
        EntitySetBase,
        EntityTypeBase,
        CollectionType,
        CollectionKind,
        ComplexType,
        Documentation,
        OperationAction,
        EdmType,
        EntityContainer,
        EntitySet,
        EntityType,
        EnumType,
        EnumMember,
        Facet,
        EdmFunction,
        FunctionParameter,
        GlobalItem,
        MetadataProperty,
        NavigationProperty,
        MetadataItem,
        EdmMember,
        ParameterMode,
        PrimitiveType,
        PrimitiveTypeKind,
        EdmProperty,
        ProviderManifest,
        ReferentialConstraint,
        RefType,
        RelationshipEndMember,
        RelationshipMultiplicity,
        RelationshipSet,
        RelationshipType,
        RowType,
        SimpleType,
        StructuralType,
        TypeUsage
    }
}
