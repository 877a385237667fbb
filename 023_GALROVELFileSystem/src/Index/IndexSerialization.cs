namespace GALROVEL.FileSystem
{
    /// <summary>Imported with "using static" by the raw tape file system, which takes no member from it.</summary>
    public static class IndexSerialization
    {
    }
}
