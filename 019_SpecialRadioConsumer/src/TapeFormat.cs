namespace SpecialRadioConsumer
{
    /// <summary>
    /// Values of Tape.TapeFormat (the order of BackupSolutionSharedLib.FormatEnum: LTFS 0, LTFSLimited 1, TV 2, Radio 3,
    /// Windows 4). A migrated radio tape is the Radio format.
    /// </summary>
    public enum TapeFormat
    {
        TAR4MULTIPART = 3
    }
}
