/*
 * Describes one column by ordinal, name and type name as a string, for
 * DataReaderInfo.DataRecordInfos. Unlike its neighbours it has no DataContract attribute.
 */
using System.Diagnostics.CodeAnalysis;

namespace DataServiceInterface
{
    [SuppressMessage("Ignore", "S101: Types should be named in PascalCase")]
    public class DataRecordInfo
    {
        public int Ordinal { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }
    }
}
