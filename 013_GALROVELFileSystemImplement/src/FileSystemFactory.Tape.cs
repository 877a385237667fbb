using System.Collections.Generic;
using GALROVEL.FileSystem;
using TapeServer;

namespace GALROVEL.FileSystemImplement
{
    /// <summary>
    /// The tape half of the factory. A tape file system given a name is the agent's slot
    /// (MountableFileSystem, base address "drive[;changer]"); without a name it is the file system
    /// the slot mounts on the drive.
    /// </summary>
    public static partial class FileSystemFactory
    {
        static partial void BuildTapeFileSystem(string name, IFileSystemInterface parent,
            IFileSystemCallBacks fileSystemCallBacks, FileSystemType fileSystemType, string baseAddress, string userName,
            string password, bool writeByMinOrMax, ulong ltfsIndexWritesPeriods, ref IFileSystemInterface result)
        {
            // Shares are no tape: no file system of this assembly serves them.
            if (fileSystemType == FileSystemType.DOTNETFX_WALKTHROUGH_FS || fileSystemType == FileSystemType.DOTNETFX_WALKTHROUGH_FS_SHARED)
            {
                return;
            }
            if (name != null)
            {
                result = new MountableFileSystem(name, parent, fileSystemCallBacks, baseAddress, userName, password,
                    writeByMinOrMax, ltfsIndexWritesPeriods);
                return;
            }
            string drive = baseAddress.Split(';')[0];
            switch (fileSystemType)
            {
                case FileSystemType.Null:
                case FileSystemType.Raw:
                case FileSystemType.PartitionedRaw:
                    result = new RawTapeFileSystem(GetTapeServer(drive), parent, fileSystemCallBacks, writeByMinOrMax);
                    break;
                case FileSystemType.LTFS:
                    result = new LinearTapeFileSystem(GetTapeServer(drive), drive, parent, fileSystemCallBacks, writeByMinOrMax);
                    break;
                case FileSystemType.LTFSLimited:
                    result = new LinearTapeFileSystemLimited(GetTapeServer(drive), drive, parent, fileSystemCallBacks, writeByMinOrMax);
                    break;
                case FileSystemType.TV:
                    result = new TvFileSystem(GetTapeServer(drive), drive, parent, fileSystemCallBacks);
                    break;
            }
        }

        /// <summary>The candidates for a tape in the drive, built one at a time as the slot tries them.</summary>
        public static IEnumerable<IFileSystemInterface> BuildFileSystemFromParent(IFileSystemInterface parent,
            IFileSystemCallBacks fileSystemCallBacks, string baseAddress, string userName, string password,
            bool writeByMinOrMax, ulong ltfsIndexWritesPeriods)
        {
            foreach (var fileSystemType in new[] { FileSystemType.LTFS, FileSystemType.LTFSLimited, FileSystemType.TV })
            {
                yield return BuildFileSystem(null, parent, fileSystemCallBacks, fileSystemType, baseAddress, userName,
                    password, writeByMinOrMax, ltfsIndexWritesPeriods, null);
            }
        }

        public static IEnumerable<IFileSystemInterface> BuildRawFileSystemFromParent(IFileSystemInterface parent,
            IFileSystemCallBacks fileSystemCallBacks, string baseAddress, string userName, string password,
            bool writeByMinOrMax, ulong ltfsIndexWritesPeriods)
        {
            yield return BuildFileSystem(null, parent, fileSystemCallBacks, FileSystemType.Raw, baseAddress, userName,
                password, writeByMinOrMax, ltfsIndexWritesPeriods, null);
        }

        public static TapeServerLTO34 GetTapeServer(string address)
        {
            return new TapeServerLTO34(address, true, true);
        }

        public static ChangerServer GetSCSIChanger(string address)
        {
            return new ChangerServer(address);
        }

        public static FileBaseChanger GetFileBaseChanger(string address)
        {
            return new FileBaseChanger(address);
        }
    }
}
