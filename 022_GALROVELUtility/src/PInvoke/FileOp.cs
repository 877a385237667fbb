using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace GALROVEL.Utility.PInvoke
{
    /// <summary>
    /// Win32 file calls that System.IO lacks. Under Mono they go to stubs/kernel32 through
    /// GALROVEL.Utility.dll.config.
    /// </summary>
    public static class FileOp
    {
        [DllImport("kernel32.dll", SetLastError = true, EntryPoint = "SetFileTime")]
        private static extern bool SetFileTimeNative(SafeFileHandle hFile, ref long lpCreationTime, ref long lpLastAccessTime,
            ref long lpLastWriteTime);

        /// <summary>Sets the three times of an open file.</summary>
        public static void SetFileTime(SafeFileHandle handle, DateTime create, DateTime access, DateTime write)
        {
            long c = create.ToFileTime(), a = access.ToFileTime(), w = write.ToFileTime();
            if (!SetFileTimeNative(handle, ref c, ref a, ref w))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }
    }
}
