using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.IO;
using System.Security.AccessControl;

namespace EmbededFileSystemHsmClient
{
    /// <summary>
    /// Values mirror the Win32 file access rights, so the bits must stay exact. Several names share
    /// a bit because one right means different things for files, directories and pipes. A combined
    /// value cannot tell them apart, so ToString shows only one of the shared names.
    /// </summary>
    [Flags]
    enum DesiredAccess : uint
    {
        /// <summary>
        /// For a directory, the right to list the contents of the directory.
        /// </summary>
        FileListDirectory = 0x0001,

        /// <summary>
        /// For a file object, the right to read the corresponding file data.
        /// </summary>
        FileReadData = 0x0001,

        /// <summary>
        /// For a directory, the right to create a file in the directory.
        /// </summary>
        FileAddFile = 0x0002,

        /// <summary>
        /// For a file object, the right to write data to the file. (The write can still
        /// enlarge the file on operations other than write, such as the setfilepointer function.)
        /// </summary>
        FileWriteData = 0x0002,

        /// <summary>
        /// For a directory, the right to create a subdirectory.
        /// </summary>
        FileAddSubdirectory = 0x0004,

        /// <summary>
        /// For a file object, the right to append data to the file.(For local files, write
        /// operations will not overwrite existing data if this flag is specified without
        /// FileWriteData.)
        /// </summary>
        FileAppendData = 0x0004,

        /// <summary>
        /// For a named pipe, the right to create a pipe.
        /// </summary>
        FileCreatePipeInstance = 0x0004,

        /// <summary>
        /// For a file object, the right to read extended file attributes.
        /// </summary>
        FileReadEa = 0x0008,

        /// <summary>
        /// For a file object, the right to write extended file attributes.
        /// </summary>
        FileWriteEa = 0x0010,

        /// <summary>
        /// For a file, the right to execute the file.
        /// </summary>
        FileExecute = 0x0020,

        /// <summary>
        /// For a directory, the right to traverse the directory. By default, users are
        /// assigned the BYPASS_TRAVERSE_CHECKING privilege, which ignores the FILE_TRAVERSE
        /// access right. See the remarks in File Security and Access Rights for more information.
        /// </summary>
        FileTraverse = 0x0020,

        /// <summary>
        /// For a directory, the right to delete a directory and all the files it contains,
        /// including read-only files.
        /// </summary>
        FileDeleteChild = 0x0040,

        /// <summary>
        /// For a file object, the right to read file attributes.
        /// </summary>
        FileReadAttributes = 0x0080,

        /// <summary>
        /// For a file object, the right to write file attributes.
        /// </summary>
        FileWriteAttributes = 0x0100,

        /// <summary>
        /// Required to read information in the security descriptor for an object, without
        /// considering whether the system access control list (SACL) contains an access
        /// control entry (ACE) that grants the caller the right to read the information in
        /// the discretionary access control list (DACL). For more information, see Access
        /// Rights and Access Tokens. This flag is required to access the security descriptor
        /// for an object.
        /// </summary>
        StandardRightsRead = 0x00020000,

        /// <summary>
        /// Required to modify the DACL in the security descriptor for an object. For more
        /// information, see Access Rights and Access Tokens.
        /// </summary>
        StandardRightsWrite = 0x00020000,

        /// <summary>
        /// All possible access rights for a file.
        /// </summary>
        FileAllAccess = 0x001F01FF,
    }

    /// <summary>
    /// These are sequential codes, not bits, so combining them with | gives another code. For
    /// example, CreateNew | CreateAlways is 3, which is OpenExisting. Pass exactly one member. The
    /// Win32 parameter is a 32-bit value, so widen this when passing it.
    /// </summary>
    [Flags]
    enum CreateDisposition : ushort
    {
        /// <summary>
        /// Creates a new file. The function fails if a specified file exists.
        /// </summary>
        CreateNew = 1,

        /// <summary>
        /// Creates a new file, always.
        /// If a file exists, the function overwrites the file, clears the existing attributes, combines the specified file attributes,
        /// and flags with FILE_ATTRIBUTE_ARCHIVE, but does not set the security descriptor that the SECURITY_ATTRIBUTES structure specifies.
        /// </summary>
        CreateAlways = 2,

        /// <summary>
        /// Opens a file. The function fails if the file does not exist.
        /// </summary>
        OpenExisting = 3,

        /// <summary>
        ///  Opens a file, always. 
        /// If a file does not exist, the function creates a file as if dwCreationDisposition is CREATE_NEW.
        /// </summary>
        OpenAlways = 4,

        /// <summary>
        /// Opens a file and truncates it so that its size is 0 (zero) bytes. The function fails if the file does not exist.
        /// The calling process must open the file with the GENERIC_WRITE access right.
        /// </summary>
        TruncateExisting = 5,
    }
    /// <summary>
    /// These bits can be combined, for example FileShareRead | FileShareWrite is 3. All values fit
    /// in ushort.
    /// </summary>
    [Flags]
    enum ShareMode : ushort
    {
        /// <summary>
        /// Zero makes other opens of the file fail while this handle is open. Because it is zero,
        /// HasFlag(NoShare) is true for every value.
        /// </summary>
        NoShare = 0x00000000,
        FileShareDelete = 0x00000004,
        FileShareRead = 0x00000001,
        FileShareWrite = 0x00000002,
    }
    /// <summary>
    /// These sit in the high bits of the same flags-and-attributes word as FileAttribute and do not
    /// overlap it. After widening, both can be ORed into one uint.
    /// </summary>
    [Flags]
    enum Options: uint
    {

        /// <summary>
        ///  Write operations will not go through any intermediate cache, they will go directly to disk.
        /// </summary>
        FileFlagNoBuffering = 0x20000000,
        /// <summary>
        /// 0x80000000 needs the uint base; with an int base this value would not fit as a positive
        /// number.
        /// </summary>
        FileFlagWriteThrough = 0x80000000,

        /// <summary>
        /// Needed to open a handle to a directory, and it lets backup and restore privileges bypass
        /// file security checks.
        /// </summary>
        FileFlagBackupSemantics = 0x02000000,
        FileFlagDeleteOnClose = 0x04000000,
        /// <summary>
        /// Asks that file data kept in remote storage is not recalled. This matters for files
        /// marked FileAttributeOffline.
        /// </summary>
        FileFlagOpenNoRecall = 0x00100000,
        FileFlagOpenReparsePoint = 0x00200000,
        /// <summary>
        /// A handle opened with this flag must use asynchronous I/O with an OVERLAPPED structure
        /// for reads and writes.
        /// </summary>
        FileFlagOverlapped = 0x40000000,
        FileFlagPosixSemantics = 0x01000000,
        /// <summary>
        /// Hints that access is random, so the system cache does less read-ahead. Do not combine it
        /// with FileFlagSequentialScan, which hints the opposite.
        /// </summary>
        FileFlagRandomAccess = 0x10000000,
        FileFlagSessionAware = 0x00800000,
        FileFlagSequentialScan = 0x08000000,
    }

    /// <summary>
    /// The ushort base holds values up to 0xFFFF. The largest member, 0x4000, fits, but any
    /// attribute above 0xFFFF needs a wider base type.
    /// </summary>
    [Flags]
    enum FileAttribute : ushort
    {
        /// <summary>
        /// A file that is read-only. Applications can read the file, but cannot write to it or delete it.
        /// This attribute is not honored on directories.
        /// </summary>
        FileAttributeReadonly = 0x00000001,

        /// <summary>
        /// The file or directory is hidden. It is not included in an ordinary directory listing.
        /// </summary>
        FileAttributeHidden = 0x00000002,

        /// <summary>
        /// A file or directory that the operating system uses a part of, or uses exclusively.
        /// </summary>
        FileAttributeSystem = 0x00000004,

        /// <summary>
        /// A file or directory that is an archive file or directory.
        /// Applications typically use this attribute to mark files for backup or removal.
        /// </summary>
        FileAttributeArchive = 0x00000020,

        /// <summary>
        /// A file that does not have other attributes set. This attribute is valid only when used alone.
        /// </summary>
        FileAttributeNormal = 0x00000080,

        /// <summary>
        /// A file that is being used for temporary storage.
        /// File systems avoid writing data back to mass storage if sufficient cache memory is available, because typically, an application
        /// deletes a temporary file after the handle is closed.
        /// In that scenario, the system can entirely avoid writing the data. Otherwise, the data is written after the handle is closed.
        /// </summary>
        FileAttributeTemporary = 0x00000100,

        /// <summary>
        /// The data of a file is not immediately available.
        /// This attribute indicates that file data is physically moved to offline storage.
        /// This attribute is used by Remote Storage, the hierarchical storage management software.
        /// </summary>
        FileAttributeOffline = 0x00001000,

        /// <summary>
        /// A file or directory that is encrypted. For a file, all data streams in the file are encrypted.
        /// For a directory, encryption is the default for newly created files and subdirectories.
        /// </summary>
        FileAttributeEncrypted = 0x00004000,
    }

}
