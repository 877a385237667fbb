using System;
using System.Collections.Generic;
using HSMMetaData;

namespace GALROVEL.FileSystem
{
    /// <summary>
    /// What to do when a file to be written exists. Each file system reads its own members:
    /// FTP Overwrite/Append/Cancel, LTFS NotOverWrite/OverWrite, LTFS on one partition
    /// DoNotOverwrite/Overwrite.
    /// </summary>
    public enum ActionOnExist
    {
        Overwrite,
        Append,
        Cancel,
        NotOverWrite,
        OverWrite,
        DoNotOverwrite
    }

    public enum FileSystemType
    {
        Null,
        Raw,
        PartitionedRaw,
        LTFS,
        LTFSLimited,
        TV,
        Radio,
        DOTNETFX_WALKTHROUGH_FS,
        DOTNETFX_WALKTHROUGH_FS_FTP,
        DOTNETFX_WALKTHROUGH_FS_SHARED
    }

    public enum PromptResult
    {
        Completed,
        Canceled,
        NotSupported,
        Ok = Completed,
        Cancel = Canceled
    }

    public class PromptAnswer
    {
        public PromptResult PromptResult { get; set; }
        public string Info { get; set; }
    }

    /// <summary>A root mount of an agent: an FTP server or a share, with its credentials.</summary>
    public class DirectoryConfig
    {
        public string Name { get; set; }
        public string Domain { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public FileSystemType FileSystemType { get; set; }
        public int? Encoding { get; set; }
    }

    public class TapeInfo
    {
        public string Partition { get; set; }
        public string Name { get; set; }
        public object Value { get; set; }
        public string TapeBarcode { get; set; }
        public long Remaining { get; set; }
    }

    public class DestinationInfo
    {
        public List<TapeInfo> TapeInfo { get; set; }
        public ulong Capacity { get; set; }
        public ulong Remaining { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A null handle tells that the listing is finished.</summary>
    public class EnumerationResultHolder
    {
        public long? handle { get; set; }
        public DestinationInfo DestinationInfo { get; set; }
        public string Name { get; set; }
    }

    public class CopyRequestUnit
    {
        public string From { get; set; }
        public string To { get; set; }
        public MetaData MetaData { get; set; }
    }

    public class CopyUnit
    {
        public bool Successful { get; set; }
        public object FileSystemEntry { get; set; }
        // Source and target as "agent/resource/path..."; Result: where the copy landed inside the target
        // resource, for a tape slot the tape's name and the path on it ("TAPE01/docs/x.txt", 001's FileID
        // "tape://" + Result), or why the unit failed.
        public string From { get; set; }
        public string To { get; set; }
        public string Result { get; set; }
    }

    public class CopyDetail
    {
        public List<CopyUnit> CopyUnits { get; set; }
    }

    public class CopyResult
    {
        public CopyDetail CopyDetail { get; set; }
        public DestinationInfo ToInfo { get; set; }
        public int ProgressPercent { get; set; }
    }

    public class StatusInfo
    {
        public int? Progress { get; set; }
        public bool Cancel { get; set; }
    }

    public class InvalidFileSystemException : Exception
    {
        public InvalidFileSystemException(string message) : base(message)
        {
        }
    }
}
