using System;

namespace TapeServer
{
    /// <summary>
    /// What GetTapePosition reports. Every kind gives the logical position (partition and logical
    /// object number, filemarks counted), the one that SetTapePosition goes back to.
    /// </summary>
    public enum PositionType
    {
        HardwareCurrentPosition,
        TapePosition,
        WithBlockNumber,
        Long
    }

    public enum PrepareTapeOperation
    {
        Load,
        Unload,
        LoadThread,
        LoadThreadReverseScreen,
        Unthread,
        Rewind,
        Eject
    }

    /// <summary>
    /// GET/SET_TAPE_MEDIA_INFORMATION (0) and GET/SET_TAPE_DRIVE_INFORMATION (1).
    /// </summary>
    public enum SetAndGetTapeParametersOperationTypes
    {
        Media = 0,
        MEDIA = 0,
        Standard = 0,
        Drive = 1,
        DRIVE = 1
    }

    /// <summary>
    /// TAPE_FILEMARKS of WriteTapemark.
    /// </summary>
    public enum TapemarkType
    {
        FileMarks = 1,
        Filemarks = 1,
        FileType = 1
    }

    /// <summary>
    /// TAPE_ERASE_SHORT (0) or TAPE_ERASE_LONG (1); both erase from the position to the end.
    /// </summary>
    public enum EraseType
    {
        EraseAsSoonAsPossible = 0,
        Quick = 0,
        EraseRemainingMedium = 1
    }

    public class TapeSetMediaParameters
    {
        public ulong BlockSize;
    }

    public class TapeSetDriveParameters
    {
        public byte Compression;
    }

    public class GetTapeMediaParameters
    {
        public long Capacity;
        public long Remaining;
        public uint BlockSize;
        public uint PartitionCount;
        public bool WriteProtected;
    }

    public class GetTapeDriveParameters
    {
        public bool Compression;
        public uint DefaultBlockSize;
        public uint MaximumBlockSize;
        public uint MinimumBlockSize;
        public uint MaximumPartitionCount;
    }

    /// <summary>
    /// The drive lost its position (bus reset, or a read that keeps failing), so the reader must
    /// start again from a known place.
    /// </summary>
    [Serializable]
    public class ExceptionHardReset : Exception
    {
        public ExceptionHardReset()
            : base("tape drive was reset")
        { }
    }
}
