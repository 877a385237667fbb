namespace HSMMetaData
{
    /// <summary>Metadata given with a file; stored as the entry's extended attributes.</summary>
    public class MetaData
    {
        public MetaDataMetaDataItem[] MetaDataItem { get; set; }
    }

    public class MetaDataMetaDataItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public MetaDataMetaDataItemType Type { get; set; }
        public MetaDataMode Mode { get; set; }
    }

    /// <summary>The callers map these by member name; no file names a member yet.</summary>
    public enum MetaDataMetaDataItemType
    {
    }

    public enum MetaDataMode
    {
    }
}
