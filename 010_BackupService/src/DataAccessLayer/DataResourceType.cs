namespace BackupService.DataAccessLayer
{
    /// <summary>
    /// AgentResource.ResourceType of the resources an agent serves as folders; its values are those
    /// the other parts store in that column (0 local, 1 FTP, 2 shared folder; 3 is a tape drive).
    /// </summary>
    public enum DataResourceType
    {
        NETWORK_DRIVE = 0,
        FTP_NETWORK = 1,
        MOUNRAIND_SHARED_FOLDER = 2,
    }
}
