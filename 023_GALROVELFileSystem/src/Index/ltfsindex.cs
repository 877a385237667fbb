using System.Collections.Generic;
using System.Xml.Serialization;

namespace GALROVEL.FileSystem.Index
{
    /// <summary>
    /// The LTFS 2.x index (the XML written to tape) as the file systems read and write it. The
    /// same classes travel over WCF as listed entries: Parent is left out of the XML but carried
    /// over WCF.
    /// </summary>
    [XmlRoot("ltfsindex", Namespace = "", IsNullable = false)]
    public class ltfsindex
    {
        [XmlAttribute]
        public version version;
        public string creator;
        public string comment;
        public string volumeuuid;
        public string generationnumber;
        public string updatetime;
        public tapeposition location;
        public tapeposition previousgenerationlocation;
        public bool allowpolicyupdate;
        public policy dataplacementpolicy;
        public string highestfileuid;
        public directory directory;

        /// <summary>Sets each entry's Parent to the directory holding it (Parent is not in the XML).</summary>
        public void ReinitParents()
        {
            if (directory != null)
            {
                directory.Parent = null;
                ReinitParents(directory);
            }
        }

        private static void ReinitParents(directory dir)
        {
            foreach (var item in dir.contents)
            {
                if (item is directory child)
                {
                    child.Parent = dir;
                    ReinitParents(child);
                }
                else if (item is file f)
                {
                    f.Parent = dir;
                }
            }
        }
    }

    public enum version
    {
        [XmlEnum("2.0.0")] Item20,
        [XmlEnum("2.1.0")] Item21,
        [XmlEnum("2.0")] Item20_0_0
    }

    public class tapeposition
    {
        public string partition;
        public string startblock;
    }

    public class policy
    {
        public policyIndexpartitioncriteria indexpartitioncriteria;
    }

    public class policyIndexpartitioncriteria
    {
        public string size;
        [XmlElement("name")]
        public string[] name;
    }

    public class directory
    {
        public string name;
        public string creationtime;
        public string changetime;
        public string modifytime;
        public string accesstime;
        public string backuptime;
        public string fileuid;
        public bool @readonly;
        public extendedattributes extendedattributes;
        [XmlArrayItem("directory", typeof(directory))]
        [XmlArrayItem("file", typeof(file))]
        public List<object> contents;
        [XmlIgnore]
        public directory Parent;

        public directory()
        {
            contents = new List<object>();
        }

        /// <summary>A copy of the entry itself, with an empty contents list of its own.</summary>
        public object CloneWithNoContents()
        {
            var clone = (directory)MemberwiseClone();
            clone.contents = new List<object>();
            return clone;
        }
    }

    public class file
    {
        public string name;
        public string length;
        public string creationtime;
        public string changetime;
        public string modifytime;
        public string accesstime;
        public string backuptime;
        public string fileuid;
        public bool @readonly;
        public extendedattributes extendedattributes;
        public fileExtentinfo extentinfo;
        public string symlink;
        [XmlIgnore]
        public directory Parent;

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>A file holds no contents: the same as Clone.</summary>
        public object CloneWithNoContents()
        {
            return MemberwiseClone();
        }
    }

    public class fileExtentinfo
    {
        [XmlElement("extent")]
        public fileExtentinfoExtent[] extent;
    }

    public class fileExtentinfoExtent
    {
        public string fileoffset;
        public string partition;
        public string startblock;
        public string byteoffset;
        public string bytecount;
    }

    public class extendedattributes
    {
        [XmlElement("xattr")]
        public extendedattributesXattr[] xattr;
    }

    public class extendedattributesXattr
    {
        public string key;
        public extendedattributesXattrValue value;
    }

    public class extendedattributesXattrValue
    {
        [XmlAttribute]
        public extendedattributesXattrValueType type;
        [XmlIgnore]
        public bool typeSpecified;
        [XmlText]
        public string[] Text;
    }

    public enum extendedattributesXattrValueType
    {
        text,
        base64,
        @string
    }
}
