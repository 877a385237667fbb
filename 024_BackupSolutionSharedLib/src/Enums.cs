using System;

namespace BackupSolutionSharedLib
{
    /// <summary>
    /// Kinds of job. Where the server names one request kind twice (its two readers of the
    /// request type against its dispatcher, which switches on the other name), both names are
    /// one value, so a Format request is dispatched as Create, an enumeration as Scan, a current
    /// tape request as GetCurrentTape and a raw copy as RawCopy.
    /// </summary>
    public enum JobTypes
    {
        NonSpecific,
        Copy,
        Delete,
        Format,
        Create = Format,
        FormatLocalReq,
        RawCopy,
        CopyTape = RawCopy,
        Enumerate,
        EnumerateFileSystemEntries = Enumerate,
        Scan = Enumerate,
        CurrentTape,
        GetCurrentTape = CurrentTape,
        GetSize,
        Rename,
        Browse,
        ApplyMetaData,
        EjectTape,
        MOVE,
        HSM_PROCESS_TYPE,
        ServerStarted,
        // Kinds named by the admin console's job form (009). It passes Syncing for a sync job
        // and keeps the metadata level for Synchronize: the same job.
        Synchronize,
        Syncing = Synchronize,
        ItemRename,
        ReceyclingCopy,
        CurrentJob,
    }

    /// <summary>What a copy does when the target exists. The admin console stores it as an int.</summary>
    public enum ExistanceActionEnum
    {
        Overwrite,
        Skip,
        CopyAndOverwrite,
        Force,
        ForceBackup,
        ForceRestoreNotOnHsm,
        ReRun,
    }

    /// <summary>Tape formats; the values are those of Tape.TapeFormat (the TV migrator writes 2).</summary>
    public enum FormatEnum
    {
        LTFS = 0,
        LTFSLimited = 1,
        TV = 2,
        Radio = 3,
        Windows = 4,
    }

    /// <summary>AgentResource.ResourceType of a tape drive.</summary>
    public enum DeviceTypeFlags
    {
        Tape = 3,
    }

    // RunningJobRequest.Status, written and read by several parts under these names:
    // 0 waiting (a new request), 1 running, 2 failed or cancelled (the server writes a bare 2).

    public enum RunningJobRequestStatusEnum
    {
        Waiting = 0,
        UnderProccess = 1,
    }

    public enum RunningJobRequestStates
    {
        Waiting = 0,
        Running = 1,
    }

    public enum JobExecutionStatus
    {
        JobPreRunning = 0,
        JobRunning = 1,
    }

    public enum FileSystemJobStatus
    {
        Waiting = 0,
    }

    /// <summary>The admin console gives new requests Started, and removes Cancelled ones with the failed (2) ones.</summary>
    public enum JobStatus
    {
        Started = 0,
        Cancelled = 2,
    }

    public enum RunningJobStatus
    {
        Pending = 0,
    }

    public enum RequestStatus
    {
        NEW = 0,
    }

    /// <summary>The name users see for an enum member.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDisplayAttribute : Attribute
    {
        public EnumDisplayAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
