/*
 * Maps the LTFS volume label XML onto classes for XmlSerializer. Each public field becomes a child
 * element of the same name, and version becomes an attribute of the root.
 */
using System.Xml.Serialization;

namespace GALROVEL.FileSystem.Label
{
    /// <summary>The LTFS 2.x volume label written at the start of each partition.</summary>
    [XmlRoot("ltfslabel", Namespace = "", IsNullable = false)]
    public class ltfslabel
    {
        [XmlAttribute]
        public version version;
        public string creator;
        public string formattime;
        public string volumeuuid;
        public ltfslabelLocation location;
        public ltfslabelPartitions partitions;
        public string blocksize;
        public bool compression;
    }

    /// <summary>
    /// Only the texts "2.0.0" and "2.0" read into this enum; XmlSerializer rejects any other
    /// version attribute.
    /// </summary>
    public enum version
    {
        [XmlEnum("2.0.0")] Item20,
        [XmlEnum("2.0")] Item20_0_0
    }

    public class ltfslabelLocation
    {
        public string partition;
    }

    public class ltfslabelPartitions
    {
        public string index;
        public string data;
    }
}
