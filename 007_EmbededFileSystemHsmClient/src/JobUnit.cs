/*
 * Plain record carrying one job item: a JobType, two address strings and three timestamps, without
 * logic.
 */
using System;

namespace EmbededFileSystemHsmClient
{
    public class JobUnit
    {
        public string FileAddress { get; set; }
        public JobType JobType { get; set; }
        public string RealAddress { get; set; }
        public DateTime LastWriteTime { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime LastAccess { get; set; }
    }
}
