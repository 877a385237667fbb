namespace QueryManagerCacheAndNotification
{
    /// <summary>
    /// AgentResource.ResourceType: a local folder, an FTP site, a shared folder (reached as
    /// "sharing://", named differently by each client) or a tape device (3).
    /// </summary>
    public enum ResourceType
    {
        Local = 0,
        Ftp = 1,
        SmbSharing = 2,
        LocalShared = 2,
        SharePath = 2,
        Tape = 3,
        TAPEDEVICE = 3,
    }
}
