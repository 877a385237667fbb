using System;
using System.Text;
using GALROVEL.FileSystem;

namespace GALROVEL.FileSystemImplement
{
    /// <summary>
    /// Creates the file systems of this assembly (several are internal) for the agent and for the
    /// tape slot. The tape kinds are built by BuildTapeFileSystem, which comes with the tape drive.
    /// </summary>
    public static partial class FileSystemFactory
    {
        public static IFileSystemInterface BuildFileSystem(string name, IFileSystemInterface parent,
            IFileSystemCallBacks fileSystemCallBacks, FileSystemType fileSystemType, string baseAddress, string userName,
            string password, bool writeByMinOrMax, ulong ltfsIndexWritesPeriods, Encoding encoding)
        {
            if (fileSystemType == FileSystemType.DOTNETFX_WALKTHROUGH_FS_FTP)
            {
                return new FtpFileSystem(name, parent, fileSystemCallBacks, baseAddress, userName, password, encoding);
            }
            IFileSystemInterface result = null;
            BuildTapeFileSystem(name, parent, fileSystemCallBacks, fileSystemType, baseAddress, userName, password,
                writeByMinOrMax, ltfsIndexWritesPeriods, ref result);
            if (result == null)
            {
                throw new NotSupportedException(fileSystemType.ToString());
            }
            return result;
        }

        static partial void BuildTapeFileSystem(string name, IFileSystemInterface parent,
            IFileSystemCallBacks fileSystemCallBacks, FileSystemType fileSystemType, string baseAddress, string userName,
            string password, bool writeByMinOrMax, ulong ltfsIndexWritesPeriods, ref IFileSystemInterface result);
    }
}
