/*
 * Reports cluster geometry and byte counts for a path, using GetDiskFreeSpace and
 * GetDiskFreeSpaceEx from kernel32. Instances come only from GetInfo, because the constructor and
 * all setters are private. A null result means one of the native calls failed. The credential
 * overload opens a network connection first and then runs the same query.
 */
using System.Runtime.InteropServices;

namespace Galrovel.Common
{
    public class SharedPathInfo
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetDiskFreeSpaceEx(string lpDirectoryName,
            out ulong lpFreeBytesAvailable,
            out ulong lpTotalNumberOfBytes,
            out ulong lpTotalNumberOfFreeBytes);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetDiskFreeSpace(string lpRootPathName,
            out uint lpSectorsPerCluster,
            out uint lpBytesPerSector,
            out uint lpNumberOfFreeClusters,
            out uint lpTotalNumberOfClusters);

        /// <summary>
        /// Both calls must succeed. The first failure returns null before any object is built.
        /// </summary>
        public static SharedPathInfo GetInfo(string sharedPath)
        {
            uint lpSectorsPerCluster, lpBytesPerSector, lpNumberOfFreeClusters, lpTotalNumberOfClusters;
            if (!GetDiskFreeSpace(sharedPath, out lpSectorsPerCluster, out lpBytesPerSector, out lpNumberOfFreeClusters, out lpTotalNumberOfClusters))
                return null;

            ulong FreeBytesAvailable, TotalNumberOfBytes, TotalNumberOfFreeBytes;
            if (!GetDiskFreeSpaceEx(sharedPath, out FreeBytesAvailable, out TotalNumberOfBytes, out TotalNumberOfFreeBytes))
                return null;

            return new SharedPathInfo
            {
                SharedPath = sharedPath,
                SectorsPerCluster = lpSectorsPerCluster,
                BytesPerSector = lpBytesPerSector,
                NumberOfFreeClusters = lpNumberOfFreeClusters,
                TotalNumberOfClusters = lpTotalNumberOfClusters,
                TotalFreeSpace = TotalNumberOfFreeBytes,
                TotalNumberOfBytes = TotalNumberOfBytes,
                FreeBytesAvailable = FreeBytesAvailable
            };
        }

        public static SharedPathInfo GetInfo(string sharedPath, string username, string password, string domain)
        {
            // The connection result is ignored, so a failed login still runs the query, and a null
            // result is then the only sign of failure.
            ShareUtil.ConnectToSharedPath(sharedPath, username, password, domain);
            return GetInfo(sharedPath);
        }

        private SharedPathInfo() { }

        public string SharedPath { get; private set; }

        /// <summary>
        /// Multiplied by BytesPerSector, this gives the cluster size: 8 sectors of 512 bytes make
        /// 4096 bytes per cluster.
        /// </summary>
        public uint SectorsPerCluster { get; private set; }

        public uint BytesPerSector { get; private set; }

        public uint NumberOfFreeClusters { get; private set; }

        public uint TotalNumberOfClusters { get; private set; }
        /// <summary>
        /// Free space in byte unit
        /// </summary>
        public ulong TotalFreeSpace { get; private set; }

        /// <summary>
        /// Total capacity comes from GetDiskFreeSpaceEx, while the cluster counts come from
        /// GetDiskFreeSpace.
        /// </summary>
        public ulong TotalNumberOfBytes { get; private set; }

        /// <summary>
        /// Free bytes available to the calling user. This can be lower than TotalFreeSpace when
        /// quotas apply.
        /// </summary>
        public ulong FreeBytesAvailable { get; private set; }
    }
}
