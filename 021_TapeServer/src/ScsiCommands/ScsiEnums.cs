namespace TapeServer.ScsiCommands
{
    /// <summary>
    /// SMC element type codes, ORed into byte 1 of READ ELEMENT STATUS and read from byte 0 of
    /// each element status page.
    /// </summary>
    public enum ElementTypeCode : byte
    {
        all = 0,
        mediumTransportElement = 1,
        storageElement = 2,
        importExportElement = 3,
        dataTransferElement = 4
    }

    /// <summary>
    /// Page control of MODE SENSE, already shifted into the top two bits of the page code byte.
    /// </summary>
    public enum PageControl : byte
    {
        Current = 0x00,
        Changeable = 0x40,
        Default = 0x80,
        Saved = 0xC0
    }

    /// <summary>
    /// The FORMAT field of FORMAT MEDIUM (CDB byte 2).
    /// </summary>
    public enum FormatEnum : byte
    {
        DestroyParitionTable = 0,
        Partition = 1,
        FormatIfRequiredBasedOnParitionScheme = 2
    }

    /// <summary>
    /// Bits 0-1 of the flags byte of a MAM attribute record.
    /// </summary>
    public enum MamAttributeFormat : byte
    {
        Binary = 0,
        ASCII = 1,
        Text = 2
    }

    /// <summary>
    /// Value of the medium type attribute (0x0408). Int-based, as callers unbox it as int.
    /// </summary>
    public enum MediumType
    {
        Data = 0,
        Cleaning = 1,
        WORM = 0x80
    }

    /// <summary>
    /// Designator types of a designation descriptor; constants because they are compared with a
    /// byte field.
    /// </summary>
    public static class DesignatorTypeEnum
    {
        public const byte VendorSpecific = 0;
        public const byte T10VendorIdentification = 1;
    }

    public enum EmptyElementSelector
    {
        anyEmptyDataTransferElement
    }

    public enum CleaningVolumeSelector
    {
        anyCleaningVolume
    }

    public enum MediaChangerObjectDescriptorCode
    {
        emptyElement,
        cleaningVolume
    }

    /// <summary>
    /// Where a locate goes: every name is a logical object (block or filemark) within a partition.
    /// </summary>
    public enum DestType
    {
        LogicalObjectIdentifier = 0,
        LogicalObject = 0,
        Lbaid = 0,
        Block = 0,
        PartOfAndPartAndLogical = 0,
        Data = 0,
        Tape = 0
    }

    /// <summary>
    /// The CODE field of SPACE: what is counted.
    /// </summary>
    public enum Code
    {
        SpaceFileMarks = 1,
        Filemarks = 1,
        SpaceEndOfData = 3,
        SpaceToEndOfTapeForward = 3
    }
}
