/*
 * A serializable snapshot of a data reader. It holds a Guid handle, the current row as an object
 * array, two field counts and one DataRecordInfo per column. DateTimeOffset is registered as a
 * known type so that such values can travel inside the object array.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface
{
    [DataContract]
    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    [KnownType(typeof(DateTimeOffset))]
    public class DataReaderInfo
    {
        [DataMember]
        public Guid Handle { get; set; }

        [DataMember]
        public object[] Current { get; set; }

        [DataMember]
        public int FieldCount { get; set; }

        [DataMember]
        public int VisibleFieldCount { get; set; }

        [DataMember]
        public DataRecordInfo[] DataRecordInfos { get; set; }
    }
}
