namespace ApplicationServer.Controller
{
    /// <summary>
    /// Request kinds; codes of Tape_Inbox.Type.
    /// </summary>
    enum BackupRestoreTypeEnum
    {
        Backup,
        Restore
    }
}
