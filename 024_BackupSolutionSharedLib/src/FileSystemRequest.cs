using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace BackupSolutionSharedLib
{
    /// <summary>
    /// A job's request as stored in FileSystemJob.JobRequest: the clients (009, 007, 001, 019,
    /// 020) write it, the server's JobManager (010) reads it back and picks the job by the type
    /// of Item. Writers that use a plain XmlSerializer of this type write the same text.
    /// </summary>
    public class FileSystemRequest
    {
        [XmlElement(typeof(FileSystemRequestCopy))]
        [XmlElement(typeof(FileSystemRequestDelete))]
        [XmlElement(typeof(FileSystemRequestFormat))]
        [XmlElement(typeof(FileSystemRequestRawCopy))]
        [XmlElement(typeof(FileSystemRequestCurrentTape))]
        [XmlElement(typeof(FileSystemRequestEnumerateFileSystemEntries))]
        [XmlElement(typeof(FileSystemRequestGetSize))]
        [XmlElement(typeof(FileSystemRequestRename))]
        [XmlElement(typeof(FileSystemRequestBrowse))]
        public object Item { get; set; }

        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(FileSystemRequest));

        public static void serialize(TextWriter writer, FileSystemRequest fileSystemRequest)
        {
            Serializer.Serialize(writer, fileSystemRequest);
        }

        public static FileSystemRequest deserialize(TextReader reader)
        {
            return (FileSystemRequest)Serializer.Deserialize(reader);
        }
    }

    public class FileSystemRequestCopy
    {
        public FileSystemRequestCopy()
        {
            // Callers add items to a fresh request without creating the list.
            CopyItem = new List<CopyItem>();
        }

        [XmlElement("CopyItem")]
        public List<CopyItem> CopyItem { get; set; }

        public ExistanceActionEnum ExistanceAction { get; set; }

        public int MetaDataLevel { get; set; }

        // Set to false by 001 and 019: no start or end offset is given. Nothing reads an offset
        // from the request (010 copies whole files), so only the flags exist.
        [XmlIgnore]
        public bool startOfFileSpecified { get; set; }

        [XmlIgnore]
        public bool endOfFileSpecified { get; set; }
    }

    public class CopyItem
    {
        public CopyItem()
        {
            // 009 and 019 set to[0] on a fresh item; 010 uses only the first destination.
            to = new string[1];
        }

        public string from { get; set; }

        [XmlElement("to")]
        public string[] to { get; set; }

        [XmlElement("MetaData")]
        public FileSystemRequestCopyMetaData[] MetaData { get; set; }

        public bool IsIncludeMetaData { get; set; }
    }

    /// <summary>
    /// One metadata value given with a copied file. The clients name the members MetaDataName and
    /// MetaDataValue, the server reads Name and Value: both pairs stand for the same two values.
    /// </summary>
    public class FileSystemRequestCopyMetaData
    {
        public string Name { get; set; }

        public string Value { get; set; }

        [XmlIgnore]
        public string MetaDataName
        {
            get { return Name; }
            set { Name = value; }
        }

        [XmlIgnore]
        public string MetaDataValue
        {
            get { return Value; }
            set { Value = value; }
        }

        // No client sets these. The server maps them by name onto HSMMetaData's enums, whose
        // members are the same.
        [XmlIgnore]
        public FileSystemRequestCopyMetaDataType Type { get; set; }

        [XmlIgnore]
        public FileSystemRequestCopyMetaDataMode Mode { get; set; }
    }

    public enum FileSystemRequestCopyMetaDataType
    {
        Text,
    }

    public enum FileSystemRequestCopyMetaDataMode
    {
        Set,
    }

    public class FileSystemRequestDelete
    {
        public string from { get; set; }

        public bool selectByArchiveBit { get; set; }

        [XmlIgnore]
        public bool selectByArchiveBitSpecified { get; set; }

        public DateTime selectByNotAccessedFrom { get; set; }

        [XmlIgnore]
        public bool selectByNotAccessedFromSpecified { get; set; }
    }

    /// <summary>Formats the tape named by newName; Item is the request the server runs on it.</summary>
    public class FileSystemRequestFormat
    {
        public string newName { get; set; }

        public FormatEnum format { get; set; }

        [XmlElement(typeof(FileSystemRequestMakeDirectory))]
        [XmlElement(typeof(FileSystemRequestDelete))]
        public object Item { get; set; }
    }

    public class FileSystemRequestMakeDirectory
    {
    }

    public class FileSystemRequestRawCopy
    {
        public string From { get; set; }

        public int NumberOfCopies { get; set; }
    }

    /// <summary>Mounts (MountUnMount true) or unmounts the tape at path.</summary>
    public class FileSystemRequestCurrentTape
    {
        public string path { get; set; }

        public bool MountUnMount { get; set; }
    }

    public class FileSystemRequestEnumerateFileSystemEntries
    {
        public string path { get; set; }

        public string searchPattern { get; set; }

        /// <summary>A System.IO.SearchOption member name, such as "AllDirectories".</summary>
        public string searchOption { get; set; }

        public int MetaDataLevel { get; set; }

        public DateTime selectByNotAccessedFrom { get; set; }

        [XmlIgnore]
        public bool selectByNotAccessedFromSpecified { get; set; }

        public DateTime selectByModifiedAfter { get; set; }

        [XmlIgnore]
        public bool selectByModifiedAfterSpecified { get; set; }

        public DateTime selectByCreateAfter { get; set; }

        [XmlIgnore]
        public bool selectByCreateAfterSpecified { get; set; }

        public bool selectByArchiveBit { get; set; }

        [XmlIgnore]
        public bool selectByArchiveBitSpecified { get; set; }
    }

    public class FileSystemRequestGetSize
    {
        public string path { get; set; }
    }

    public class FileSystemRequestRename
    {
        public string OldName { get; set; }

        public string NewName { get; set; }
    }

    public class FileSystemRequestBrowse
    {
    }
}
