/*
 * Groups what a job holds for one agent: its file-system interface and callbacks, the Agent
 * record, and a session id.
 */
using BackupService.Data;
using GALROVEL.FileSystem;

namespace BackupService.Managers
{
    public class JobManagementUnit
    {
        public IFileSystemCallBacks agentCallback { get; set; }

        public IFileSystemInterface agent { get; set; }

        public Agent metaAgent { get; set; }

        public string sessionId { get; set; }
    }
}
