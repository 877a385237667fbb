/*
 * Declares P/Invoke entry points for Win32 named shared memory. A caller creates or opens a
 * mapping by name, maps a view to get an address, and when done unmaps that view before closing
 * the mapping handle. Each call sets the last error, which Marshal.GetLastWin32Error reads after a
 * failure.
 */
using System;
using System.Runtime.InteropServices;

namespace GALROVEL.Utility.PInvoke
{
    /// <summary>
    /// Win32 named file mappings (shared memory between processes). Under Mono the calls go to
    /// stubs/kernel32 through GALROVEL.Utility.dll.config.
    /// </summary>
    public static class FileMapping
    {
        [Flags]
        public enum FileMapAccess : uint
        {
            FileMapCopy = 0x0001,
            FileMapWrite = 0x0002,
            FileMapRead = 0x0004,
            FileMapAllAccess = 0x001f,
        }

        [Flags]
        public enum FileMapProtection : uint
        {
            PageReadonly = 0x02,
            PageReadWrite = 0x04,
        }

        /// <summary>The file handle that backs a mapping with the page file.</summary>
        public static readonly IntPtr InvalidHandleValue = new IntPtr(-1);

        /// <summary>
        /// The maximum size is a 64-bit count split into two halves: 5 GiB (0x140000000) passes
        /// high 1 and low 0x40000000. If the name already exists, the existing mapping is returned.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr CreateFileMapping(IntPtr hFile, IntPtr lpFileMappingAttributes, FileMapProtection flProtect,
            uint dwMaximumSizeHigh, uint dwMaximumSizeLow, string lpName);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr OpenFileMapping(FileMapAccess dwDesiredAccess, bool bInheritHandle, string lpName);

        /// <summary>
        /// Returns IntPtr.Zero on failure; a byte count of zero maps up to the end of the mapping.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, FileMapAccess dwDesiredAccess, uint dwFileOffsetHigh,
            uint dwFileOffsetLow, UIntPtr dwNumberOfBytesToMap);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);
    }
}
