/*
 * Gives the tape tests a common base: each test gets its own temporary folder, optionally with a
 * library.txt in it, and the folder's path is published in the TAPE_STANDIN_DIR environment
 * variable before any file system is built. Build asks FileSystemFactory for a file system of the
 * given type on the fixed drive path. ReadBytes, Write and Names then drive that file system
 * through open, transfer and close. Operator records the prompts and mounts the file system
 * reports back. Because the environment variable is process-wide, tests that depend on it must not
 * run at the same time.
 */
namespace GALROVEL.FileSystemImplement.Tests {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using GALROVEL.FileSystem;
    using GALROVEL.FileSystem.Index;
    using HSMMetaData;
    using Xunit;

    /// <summary>The tape tests share the stand-in's folder, read from the environment: one at a time.</summary>
    [CollectionDefinition("tape", DisableParallelization = true)]
    public class TapeCollection { }

    /// <summary>
    /// Points the kernel32 stand-in at a fresh folder for each test, with an optional library.
    /// </summary>
    public abstract class TapeStandIn : IDisposable {
        protected readonly string Folder;
        protected const string Drive = @"\\.\Tape0";
        /// <summary>
        /// 200000 bytes, each the index times 7 truncated to a byte: index 37 gives 259, which is
        /// stored as 3, and the pattern repeats every 256 bytes.
        /// </summary>
        protected static readonly byte[] Big = Enumerable.Range(0, 200000).Select(i => (byte)(i * 7)).ToArray();

        protected TapeStandIn(string library = null) {
            Folder = Path.Combine(Path.GetTempPath(), "tapefs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            if (library != null) File.WriteAllText(Path.Combine(Folder, "library.txt"), library);
            // Set last, so the folder and any library file already exist when a file system built
            // afterwards reads the variable; Dispose does not reset it.
            Environment.SetEnvironmentVariable("TAPE_STANDIN_DIR", Folder);
        }

        protected static IFileSystemInterface Build(FileSystemType type, IFileSystemCallBacks callBacks = null) {
            return FileSystemFactory.BuildFileSystem(null, null, callBacks, type, Drive, null, null, true, 0, null);
        }

        /// <summary>Reads a file whole; a tape file system reads only into buffers of a block or more.</summary>
        protected static byte[] ReadBytes(IFileSystemInterface fs, string path) {
            long handle = fs.OpenFile(path, null, null, 0, ActionOnExist.Append, FileShare.Read, FileAccess.Read, null);
            var result = new MemoryStream();
            // 1 MiB per call, which is at least a block; the loop ends at the first Read that
            // returns 0.
            var buffer = new byte[1 << 20];
            uint read;
            while ((read = fs.Read(handle, buffer, 0, (uint)buffer.Length)) > 0) result.Write(buffer, 0, (int)read);
            fs.Close(handle, false);
            return result.ToArray();
        }

        protected static string ReadAll(IFileSystemInterface fs, string path) {
            return System.Text.Encoding.UTF8.GetString(ReadBytes(fs, path));
        }

        protected static void Write(IFileSystemInterface fs, string path, ActionOnExist action, byte[] bytes, MetaData metaData = null) {
            // FileShare.None with FileAccess.Write; the whole array goes in one Write call before
            // the handle is closed.
            long handle = fs.OpenFile(path, null, null, 0, action, FileShare.None, FileAccess.Write, metaData);
            fs.Write(handle, bytes, 0, (uint)bytes.Length);
            fs.Close(handle, false);
        }

        protected static void Write(IFileSystemInterface fs, string path, ActionOnExist action, string text) {
            Write(fs, path, action, Encoding.UTF8.GetBytes(text));
        }

        protected static string[] Names(IFileSystemInterface fs, string path) {
            // A file renders as parent/name:length, for example "docs/a.txt:5", and a directory as
            // its name alone; ordinal sorting keeps the order independent of culture, so uppercase
            // names sort before lowercase ones.
            return FileSystemHelpers.List(fs, path, SearchOption.AllDirectories)
                .Select(o => o is file f ? f.Parent.name + "/" + f.name + ":" + f.length : ((directory)o).name)
                .OrderBy(o => o, StringComparer.Ordinal).ToArray();
        }

        public void Dispose() {
            // Removes the folder and everything written into it; the environment variable still
            // points at the deleted path.
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>The server's side of the callbacks: answers prompts as told and records them.</summary>
    public class Operator : IFileSystemCallBacks {
        /// <summary>
        /// A public field, so a test can swap the answer before a prompt arrives; the same instance
        /// is returned for every prompt.
        /// </summary>
        public PromptAnswer Answer = new PromptAnswer { PromptResult = PromptResult.Completed, Info = "" };
        public readonly List<string> Prompts = new List<string>();
        public readonly List<string> Mounts = new List<string>();

        public void Login(string name, string serviceAddress) { }

        public void Mounted(string name, string path) { Mounts.Add(name + " " + path); }

        public PromptAnswer PromptNeeded(long userState, string promptMessage, string path) {
            // Stored as the message and path joined by a space, in the order the prompts arrive.
            Prompts.Add(promptMessage + " " + path);
            return Answer;
        }
    }
}
