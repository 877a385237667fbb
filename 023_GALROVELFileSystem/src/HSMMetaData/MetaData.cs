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

    /// <summary>The server maps these by member name from BackupSolutionSharedLib's enums of the same members.</summary>
    public enum MetaDataMetaDataItemType
    {
        Text,
    }

    public enum MetaDataMode
    {
        Set,
    }
}
