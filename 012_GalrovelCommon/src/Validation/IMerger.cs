namespace Galrovel.Common.Validation
{
    /// <summary>
    /// Internal node holding a type name, a name and a parent, forming an upward chain.
    /// </summary>
    internal interface IMerger
    {
        string TypeName { get; }
        string Name { get; }
        IMerger Parent { get; }
    }
}
