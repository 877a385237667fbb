/*
 * Declares the flag enumerations, driver state values and event delegate types used by code that
 * passes a CallbackFilter as each delegate's first parameter. The members of the two flag enums
 * are distinct powers of two, so they can be OR-ed together, and each negative Clear member has
 * every bit set. Most operations have a pair of delegates. The C form passes ref parameters that a
 * handler can overwrite, usually including a ProcessRequest switch. The N form receives plain
 * copies of the values.
 */
using System;
using System.Runtime.InteropServices;
namespace CbFlt
{
	/// <summary>
	/// Each member is its own bit, so 1 | 4 = 5 means ReadOnly plus DeleteProtect; ClearAccessFlags
	/// is -1, which as a 32-bit int has all bits set and so overlaps every other member.
	/// </summary>
	public enum CbFltAccessFlags
	{
		ReadOnly = 1,
		WriteOnly = 2,
		DeleteProtect = 4,
		ClearAccessFlags = -1
	}
	/// <summary>
	/// Notify members occupy bits 0 to 11 (1 through 2048) and Callback members bits 16 to 31, so
	/// masking with 0xFFFF keeps only the notify half and masking with ~0xFFFF keeps only the
	/// callback half.
	/// </summary>
	public enum CbFltCallbackFlags
	{
		ReadNotify = 1,
		WriteNotify = 2,
		CreateNotify = 4,
		RenameNotify = 8,
		SetSizesNotify = 16,
		DeleteNotify = 32,
		SetBasicInfoNotify = 64,
		EnumerateDirectoryNotify = 128,
		OpenNotify = 256,
		CloseNotify = 512,
		SetSecurityNotify = 1024,
		GetSizesNotify = 2048,
		/// <summary>
		/// Callback flags start at bit 16 (65536 = 1 &lt;&lt; 16), which keeps them apart from the
		/// notify range below.
		/// </summary>
		ReadCallback = 65536,
		WriteCallback = 131072,
		CreateCallback = 262144,
		RenameCallback = 524288,
		SetSizesCallback = 1048576,
		DeleteCallback = 2097152,
		SetBasicInfoCallback = 4194304,
		EnumerateDirectoryCallback = 8388608,
		OpenCallback = 16777216,
		CloseCallback = 33554432,
		SetSecurityCallback = 67108864,
		PostReadCallback = 134217728,
		PostWriteCallback = 536870912,
		ReparseFileNameCallback = 1073741824,
		/// <summary>
		/// Bit 31 is the sign bit of the int underlying type, so 1 &lt;&lt; 31 appears here as
		/// -2147483648.
		/// </summary>
		GetSizesCallback = -2147483648,
		/// <summary>
		/// All 32 bits set, so AND-ing any combination against it leaves the combination unchanged,
		/// including GetSizesCallback's sign bit.
		/// </summary>
		ClearCallbackFlags = -1
	}
	/// <summary>
	/// Only the first member has an explicit value and the rest count up by one, so RUNNING is 4,
	/// PAUSED is 7, and 0 is no named state.
	/// </summary>
	public enum CbFltDriverState
	{
		CBFLT_SERVICE_STOPPED = 1,
		CBFLT_SERVICE_START_PENDING,
		CBFLT_SERVICE_STOP_PENDING,
		CBFLT_SERVICE_RUNNING,
		CBFLT_SERVICE_CONTINUE_PENDING,
		CBFLT_SERVICE_PAUSE_PENDING,
		CBFLT_SERVICE_PAUSED
	}
	/// <summary>
	/// DeleteFile, UserContext and ProcessRequest are ref, so a handler's assignments to them are
	/// seen by the caller after it returns; the N form below receives only the name.
	/// </summary>
	public delegate void CbFltCanFileBeDeletedEventC(CallbackFilter Sender, string FileName, ref bool DeleteFile, ref IntPtr UserContext, ref bool ProcessRequest);
	public delegate void CbFltCanFileBeDeletedEventN(CallbackFilter Sender, string FileName);
	/// <summary>
	/// EnumerationContext is passed by value here, so a handler cannot replace it, unlike in
	/// CbFltEnumerateDirectoryEventC.
	/// </summary>
	public delegate void CbFltCloseEnumerationEvent(CallbackFilter Sender, string DirectoryName, IntPtr EnumerationContext);
	public delegate void CbFltCloseFileEventC(CallbackFilter Sender, string FileName, ref IntPtr UserContext);
	public delegate void CbFltCloseFileEventN(CallbackFilter Sender, string FileName);
	public delegate void CbFltCreateFileEventC(CallbackFilter Sender, string FileName, ref uint DesiredAccess, ref ushort FileAttributes, ref ushort ShareMode, ref uint CreateOptions, ref ushort CreateDisposition, ref bool ProcessRequest);
	public delegate void CbFltCreateFileEventN(CallbackFilter Sender, string FileName, uint DesiredAccess, ushort FileAttributes, ushort ShareMode, uint CreateOptions, ushort CreateDisposition);
	/// <summary>
	/// The entry's times, sizes, id and attributes are ref, as are both contexts and FileFound, so
	/// a handler can overwrite any of them; FileName is by value and cannot be changed.
	/// </summary>
	public delegate void CbFltEnumerateDirectoryEventC(CallbackFilter Sender, string DirectoryName, string FileName, ref DateTime CreationTime, ref DateTime LastAccessTime, ref DateTime LastWriteTime, ref long EndOfFile, ref long AllocationSize, ref long FileId, ref uint FileAttributes, ref IntPtr UserContext, ref IntPtr EnumerationContext, ref bool FileFound);
	public delegate void CbFltEnumerateDirectoryEventN(CallbackFilter Sender, string DirectoryName, string FileName, DateTime CreationTime, DateTime LastAccessTime, DateTime LastWriteTime, long EndOfFile, long AllocationSize, long FileId, uint FileAttributes);
	public delegate void CbFltFilterAttachEvent(CallbackFilter Sender);
	public delegate void CbFltFilterAttachToFsVolumeEvent(CallbackFilter Sender, string VolumeName);
	public delegate void CbFltFilterDetachEvent(CallbackFilter Sender);
	public delegate void CbFltFilterDetachFromFsVolumeEvent(CallbackFilter Sender, string VolumeName);
	public delegate void CbFltGetFileSizesEventN(CallbackFilter Sender, string FileName, long EndOfFile, long AllocationSize);
	/// <summary>
	/// Unlike the create delegate, the final ref flag here is RequestAccepted rather than
	/// ProcessRequest.
	/// </summary>
	public delegate void CbFltOpenFileEventC(CallbackFilter Sender, string FileName, ref uint DesiredAccess, ref ushort FileAttributes, ref ushort ShareMode, ref uint CreateOptions, ref ushort CreateDisposition, ref bool RequestAccepted);
	public delegate void CbFltOpenFileEventN(CallbackFilter Sender, string FileName, uint DesiredAccess, ushort FileAttributes, ushort ShareMode, uint CreateOptions, ushort CreateDisposition);
	public delegate void CbFltPostCanFileBeDeletedEventC(CallbackFilter Sender, string FileName, ref bool DeleteFile, ref IntPtr UserContext, ref bool ProcessRequest);
	/// <summary>
	/// The create parameters arrive by value, so UserContext is the only value a handler can
	/// change.
	/// </summary>
	public delegate void CbFltPostCreateFileEventC(CallbackFilter Sender, string FileName, uint DesiredAccess, ushort FileAttributes, ushort ShareMode, uint CreateOptions, ushort CreateDisposition, ref IntPtr UserContext);
	public delegate void CbFltPostGetFileSizesEventC(CallbackFilter Sender, string FileName, ref long EndOfFile, ref long AllocationSize, ref IntPtr UserContext);
	public delegate void CbFltPostOpenFileEventC(CallbackFilter Sender, string FileName, uint DesiredAccess, ushort FileAttributes, ushort ShareMode, uint CreateOptions, ushort CreateDisposition, ref IntPtr UserContext);
	/// <summary>
	/// Cached is marshalled as a one-byte value when this delegate crosses to unmanaged code;
	/// Position and BytesToRead are by value here, unlike in the pre-read delegate.
	/// </summary>
	public delegate void CbFltPostReadFileEventC(CallbackFilter Sender, string FileName, long Position, byte[] Buffer, int BytesToRead, [MarshalAs(UnmanagedType.U1)] bool Cached, ref IntPtr UserContext, ref bool ProcessRequest);
	public delegate void CbFltPostRenameOrMoveFileEventC(CallbackFilter Sender, string FileName, string NewFileName, ref IntPtr UserContext, ref bool ProcessRequest);
	public delegate void CbFltPostWriteFileEventC(CallbackFilter Sender, string FileName, long Position, byte[] Buffer, int BytesToWrite, [MarshalAs(UnmanagedType.U1)] bool Cached, ref IntPtr UserContext, ref bool ProcessRequest);
	/// <summary>
	/// Position and BytesToRead are ref, so a handler can change where and how much is read; Buffer
	/// is an array reference, so writes to its elements reach the caller without ref.
	/// </summary>
	public delegate void CbFltReadFileEventC(CallbackFilter Sender, string FileName, ref long Position, byte[] Buffer, ref int BytesToRead, [MarshalAs(UnmanagedType.U1)] bool Cached, ref IntPtr UserContext, ref bool ProcessRequest);
	public delegate void CbFltReadFileEventN(CallbackFilter Sender, string FileName, long Position, int BytesToRead);
	public delegate void CbFltRenameOrMoveFileEventC(CallbackFilter Sender, string FileName, string NewFileName, ref IntPtr UserContext, ref bool ProcessRequest);
	public delegate void CbFltRenameOrMoveFileEventN(CallbackFilter Sender, string FileName, string NewFileName);
	/// <summary>
	/// NewFileName and its separate length NewFileNameLength are both ref, and UseNewFileName is
	/// the ref flag a handler sets alongside them.
	/// </summary>
	public delegate void CbFltReparseFileNameEvent(CallbackFilter Sender, string FileName, string ReparsedFileName, ref string NewFileName, ref uint NewFileNameLength, ref bool UseNewFileName);
	public delegate void CbFltSetAllocationSizeEventC(CallbackFilter Sender, string FileName, ref long AllocationSize, ref IntPtr UserContext, ref bool ProcessRequest);
	public delegate void CbFltSetAllocationSizeEventN(CallbackFilter Sender, string FileName, long AllocationSize);
	public delegate void CbFltSetEndOfFileEventC(CallbackFilter Sender, string FileName, ref long EndOfFile, ref IntPtr UserContext, ref bool ProcessRequest);
	public delegate void CbFltSetEndOfFileEventN(CallbackFilter Sender, string FileName, long EndOfFile);
	public delegate void CbFltSetFileAttributesEventC(CallbackFilter Sender, string FileName, ref DateTime CreationTime, ref DateTime LastAccessTime, ref DateTime LastWriteTime, ref int FileAttributes, ref IntPtr UserContext, ref bool ProcessRequest);
	/// <summary>
	/// Even this N form takes the three times by ref, while FileAttributes is by value.
	/// </summary>
	public delegate void CbFltSetFileAttributesEventN(CallbackFilter Sender, string FileName, ref DateTime CreationTime, ref DateTime LastAccessTime, ref DateTime LastWriteTime, int FileAttributes);
	/// <summary>
	/// SecurityDescriptor is a raw pointer whose size is in Length; it is passed by value, so a
	/// handler can read through it but not replace it.
	/// </summary>
	public delegate void CbFltSetFileSecurityEventC(CallbackFilter Sender, string FileName, uint SecurityInformation, IntPtr SecurityDescriptor, uint Length, ref bool ProcessRequest);
	public delegate void CbFltSetFileSecurityEventN(CallbackFilter Sender, string FileName, uint SecurityInformation, IntPtr SecurityDescriptor, uint Length);
	/// <summary>
	/// Mirrors the read delegate: Position and BytesToWrite are ref, and the data being written is
	/// in Buffer.
	/// </summary>
	public delegate void CbFltWriteFileEventC(CallbackFilter Sender, string FileName, ref long Position, byte[] Buffer, ref int BytesToWrite, [MarshalAs(UnmanagedType.U1)] bool Cached, ref IntPtr UserContext, ref bool ProcessRequest);
	public delegate void CbFltWriteFileEventN(CallbackFilter Sender, string FileName, long Position, int BytesToWrite);
}
