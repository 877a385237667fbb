using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using HSMMetaData;
using GALROVEL.FileSystem.Index;

namespace GALROVEL.FileSystem
{
    /// <summary>
    /// What every file system of an agent offers, and what the server calls over WCF. Listed
    /// entries travel as object, so the index classes are known types.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType(typeof(directory))]
    [ServiceKnownType(typeof(file))]
    public interface IFileSystemInterface : IDisposable
    {
        [OperationContract]
        uint Read(long streamHandle, byte[] array, uint offset, uint count);

        [OperationContract]
        uint Write(long streamHandle, byte[] array, uint offset, uint count);

        [OperationContract]
        long OpenFile(string path, ulong? startIndex, ulong? endIndex, long userState, ActionOnExist fileMode,
            FileShare fileShare, FileAccess fileAccess, MetaData metaData);

        [OperationContract]
        bool Exists(string path, bool directoryOrFile);

        [OperationContract]
        void Close(long streamHandle, bool deleteOnClose);

        [OperationContract]
        directory CreateDirectory(string path, long userState, DirectoryConfig config, MetaData metaData);

        [OperationContract]
        ulong GetRemainingBytes(string path);

        [OperationContract]
        ulong GetSize(string path);

        [OperationContract]
        ulong GetCapacity(string path);

        [OperationContract]
        void Mount(string path, long userState);

        [OperationContract]
        void MountAsRaw(string path, long userState);

        [OperationContract]
        void UnMount(string path);

        [OperationContract]
        DestinationInfo Format(string path, FileSystemType fileSystemType, bool enableCompression, long userState);

        [OperationContract]
        DestinationInfo FormatAsRaw(string path, FileSystemType fileSystemType, bool enableCompression, long userState);

        [OperationContract]
        DestinationInfo GetTapeInfo(string path);

        [OperationContract]
        void GetFileTimeUtc(long handle, out DateTime create, out DateTime change, out DateTime access);

        [OperationContract]
        void SetFileTimeUtc(long handle, DateTime create, DateTime change, DateTime access);

        [OperationContract]
        EnumerationResultHolder EnumerateFileSystemEntries(bool withParentium, long? handle, out object fileSystemEntry,
            string path, string searchPattern, long userState, SearchOption searchOption, DateTime? selectByNotAccessedFrom,
            DateTime? selectByModifiedAfterDateTime, DateTime? selectByCreateAfterDateTime, bool? selectByArchiveBit, int level);

        [OperationContract]
        CopyResult Copy(List<CopyRequestUnit> copyRequestUnits, ActionOnExist actionOnExist, long userState,
            ulong? startOfFile, ulong? endOfFile, int metadataLevel);

        [OperationContract]
        void Delete(string path, long userState);

        [OperationContract]
        void CheckOperationStatus(long userState, ref StatusInfo statusInfo);

        [OperationContract]
        object GetRequestFileSystemEntryInfo(string path, long handle = 0);

        [OperationContract]
        void CancelIo(long handle);

        [OperationContract]
        long OpenTicket(string path);

        [OperationContract]
        void CloseTicket(string path, long ticket);

        [OperationContract]
        string GetName();

        /// <summary>Local only: a file system object cannot travel over WCF.</summary>
        IFileSystemInterface GetParentFileSystem();

        [OperationContract]
        int GetCountOfActiveOperation(string path);

        [OperationContract]
        string GetAddressInLastFileSystem(string path);

        [OperationContract]
        bool IsValid();

        [OperationContract]
        void SyncIndexes();

        [OperationContract]
        void Finalizer();

        [OperationContract]
        object Move(string oldPath, string newPath, bool overwrite, long userState);
    }

    /// <summary>What an agent calls on the server: login, mount reports and operator prompts.</summary>
    [ServiceContract]
    public interface IFileSystemCallBacks
    {
        [OperationContract]
        void Login(string name, string serviceAddress);

        [OperationContract]
        void Mounted(string name, string path);

        [OperationContract]
        PromptAnswer PromptNeeded(long userState, string promptMessage, string path);
    }
}
