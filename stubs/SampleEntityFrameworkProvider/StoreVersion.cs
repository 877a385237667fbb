// STAND-IN: the store version enum of the Entity Framework sample provider, which 017's ServiceCommand
// keeps beside its command tree and never reads. Only the type is needed.
namespace SampleEntityFrameworkProvider
{
    public enum StoreVersion
    {
        Sql9 = 90,
        Sql10 = 100
    }
}
