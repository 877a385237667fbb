/*
 * Wraps the handle-based IFileSystemInterface calls into one-call helpers for tests. Each helper
 * opens a handle, does its work and closes the handle with deleteOnClose false. List drives an
 * enumeration by passing each returned handle into the next call until a null handle comes back.
 */
namespace GALROVEL.FileSystemImplement.Tests {
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using GALROVEL.FileSystem;

    /// <summary>Writes, reads and lists through IFileSystemInterface as the server does.</summary>
    public static class FileSystemHelpers {
        internal static void WriteText(IFileSystemInterface fs, string path, ActionOnExist action, string text) {
            var bytes = Encoding.UTF8.GetBytes(text);
            // Opens for writing with no sharing; action decides what happens if the path already
            // exists.
            long handle = fs.OpenFile(path, null, null, 0, action, FileShare.None, FileAccess.Write, null);
            fs.Write(handle, bytes, 0, (uint)bytes.Length);
            fs.Close(handle, false);
        }

        internal static string ReadText(IFileSystemInterface fs, string path) {
            long handle = fs.OpenFile(path, null, null, 0, ActionOnExist.Append, FileShare.Read, FileAccess.Read, null);
            var result = new MemoryStream();
            // Reads in 4 KiB steps until Read returns 0. A 10000-byte file takes reads of 4096,
            // 4096 and 1808 bytes, then one more call that returns 0.
            var buffer = new byte[4096];
            uint read;
            while ((read = fs.Read(handle, buffer, 0, (uint)buffer.Length)) > 0) result.Write(buffer, 0, (int)read);
            fs.Close(handle, false);
            return Encoding.UTF8.GetString(result.ToArray());
        }

        internal static List<object> List(IFileSystemInterface fs, string path, SearchOption option, string pattern = "*") {
            var entries = new List<object>();
            long? handle = null;
            do {
                object entry;
                // A null handle starts the enumeration, the returned handle continues it, and a
                // null handle ends the loop.
                handle = fs.EnumerateFileSystemEntries(true, handle, out entry, path, pattern, 0, option, null, null, null, null, -1).handle;
                // A call may return no entry, for example the last one, and that call adds
                // nothing.
                if (entry != null) entries.Add(entry);
            } while (handle.HasValue);
            return entries;
        }
    }
}
