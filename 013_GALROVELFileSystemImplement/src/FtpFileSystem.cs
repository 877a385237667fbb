/*
 * Exposes an FTP server as one named file system root: paths of the form "name/rest" are rewritten
 * to URLs below a base address and served with FtpWebRequest calls. Opening a file allocates a
 * GCHandle to a Request record and hands out its pointer value as a long handle, which Read,
 * Write, GetFileTimeUtc and Close turn back into the record. Open records also sit in _rq under
 * lock(this), so Cancel-mode writes can pick names that no other open write uses. Directory
 * listings run LIST and feed the reply stream to a nested enumerator that parses each `ls -l` line
 * into a file or directory entry. Between calls that enumerator is held by a GCHandle, and for
 * AllDirectories it walks into subdirectories. Existence, size, timestamps, deletion and directory
 * creation each issue one or more standalone FTP commands and abort the request on failure.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Globalization;
using GALROVEL.FileSystem;
using GALROVEL.FileSystem.Index;

namespace GALROVEL.FileSystemImplement
{
    /// <summary>
    /// One instance serves every caller and its methods may run concurrently, which is why the
    /// handle table is only touched under lock(this).
    /// </summary>
    [System.ServiceModel.ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.Single, ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public class FtpFileSystem : IFileSystemInterface
    {
        /// <summary>
        /// Open file requests keyed by the pointer value of the GCHandle that keeps each Request
        /// alive; entries are added in OpenFile and removed by Close or by OpenFile's failure path.
        /// </summary>
        private readonly Dictionary<long, Request> _rq = new Dictionary<long, Request>();


        /// <summary>
        /// Base FTP URL that the root segment maps to; ReWritePath trims its trailing slash before
        /// appending the rest of a path.
        /// </summary>
        private string _domain;


        private readonly string _userName;

        /// <summary>
        /// Root segment that every path must start with; it also names the connection group of
        /// every FTP request, and Close uses it to rebuild a path from a URL.
        /// </summary>
        private string _name;

        private readonly IFileSystemInterface _parent;

        private readonly IFileSystemCallBacks _fileSystemCallBacks;


        private string _password;

        /// <summary>
        /// Decodes the bytes of each listing line; UTF-8 when the constructor is given null.
        /// </summary>
        private Encoding _encoding;


        /// <summary>
        /// Stores the settings only; no connection is made until a method issues an FTP command.
        /// </summary>
        public FtpFileSystem(string name, IFileSystemInterface parent, IFileSystemCallBacks fileSystemCallBacks, string baseAddress, string userName, string password,Encoding encoding)
        {
            _name = name;
            _parent = parent;
            _fileSystemCallBacks = fileSystemCallBacks;
            _domain = baseAddress;
            _userName = userName;
            _password = password;
            _encoding = encoding ?? Encoding.UTF8;
        }


        /// <summary>
        /// Maps a file system path to an FTP URL by replacing the root segment with the base
        /// address and keeping the remaining segments.
        /// </summary>
        private string ReWritePath(string path)
        {
            // Leading and trailing slashes are dropped first, so "/fs/a" and "fs/a/" split the
            // same way.
            var items = path.Trim('/').Split('/');
            if (!items.Any())
                throw new DirectoryNotFoundException();
            // The first segment must equal the root name; "/other/a" throws
            // DirectoryNotFoundException.
            if (items[0] != _name)
                throw new DirectoryNotFoundException();
            IEnumerable<string> restOfItems = null;
            // Joining a single empty segment keeps a trailing slash on the base address, so the
            // root URL is read as a directory; so is a path given with a trailing slash.
            if (items.Length == 1)
                restOfItems = new[] { "" };
            else
                restOfItems = items.Skip(1);
            return string.Join("/", new[] { _domain.TrimEnd('/') }.Concat(restOfItems)) + (items.Length > 1 && path.EndsWith("/") ? "/" : "");

        }


        /// <summary>
        /// Turns a long handle back into its Request; the handle must come from GetHandleOfRequest
        /// and must not yet have been freed by Close.
        /// </summary>
        private Request GetRequestByHandle(long handle)
        {
            return (Request)GCHandle.FromIntPtr(new IntPtr(handle)).Target;
        }
        /// <summary>
        /// Allocates a normal GCHandle so the Request stays reachable while the caller holds only
        /// its pointer value; Close or OpenFile's catch must free it.
        /// </summary>
        private long GetHandleOfRequest(Request request)
        {

            return GCHandle.ToIntPtr(GCHandle.Alloc(request)).ToInt64();
        }
        /// <summary>
        /// Reads straight from the stream opened by OpenFile; the result is the number of bytes
        /// read, 0 at the end of a download.
        /// </summary>
        public uint Read(long streamHandle, byte[] array, uint offset, uint count)
        {
            return (uint)GetRequestByHandle(streamHandle).FileStream.Read(array, (int)offset, (int)count);
        }
        /// <summary>
        /// Writes all count bytes to the upload stream and reports count; the transfer only
        /// completes when Close gets the response.
        /// </summary>
        public uint Write(long streamHandle, byte[] array, uint offset, uint count)
        {
            GetRequestByHandle(streamHandle).FileStream.Write(array, (int)offset, (int)count);
            return count;
        }

        /// <summary>
        /// Resolves the path, prepares the remote target under lock(this), then opens a download or
        /// upload stream and returns the handle of its Request. For writes in Cancel mode,
        /// FindNewAddress picks a free name, and a parent that Exists does not report as a
        /// directory is created first. Any failure aborts the request, drops the table entry and
        /// frees the handle before rethrowing.
        /// </summary>
        public long OpenFile(string path, ulong? startIndex, ulong? endIndex, long userState,
            ActionOnExist fileMode, FileShare fileShare, FileAccess fileAccess, HSMMetaData.MetaData metaData)
        {

            var request = new Request() { MetaData = metaData, ActionOnExist = fileMode, FileAccess = fileAccess, RawPath = path };
            // The handle is allocated before the try, so the catch can always free it.
            var requestHandle = GetHandleOfRequest(request);



            FtpWebRequest ftpWebRequest = null;
            try
            {
                request.Path = ReWritePath(path);

                // The existence checks, the renaming and the table insert run under one lock, so
                // two concurrent Cancel-mode writes to the same path see each other's entry and
                // get different names.
                lock (this)
                {
                    if (fileAccess != FileAccess.Read)
                    {

                        if (fileMode == ActionOnExist.Overwrite)
                        {
                            if (Exists(path, false))
                            {
                                throw new IOException("Already Exists");
                            }
                        }
                        else if (fileMode == ActionOnExist.Append)
                        {
                        }
                        else if (fileMode == ActionOnExist.Cancel)
                        {
                            // FindNewAddress excludes this request's own handle, which is not yet
                            // in _rq at this point; the chosen path is resolved to a URL again.
                            var newPath = FindNewAddress(path, requestHandle);
                            request.Path = ReWritePath(newPath);
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }
                        //create directory
                        var itemOfPath = path.Split('/');
                        // Drops the last segment: "/fs/a/b.txt" gives "/fs/a".
                        var parentPath = string.Join("/", itemOfPath.Take(itemOfPath.Length - 1).ToArray());
                        
                        // Exists with true reports only directories, so a missing parent is built
                        // level by level by CreateDirectory.
                        if (!Exists(parentPath, true))
                        {

                            CreateDirectory(parentPath, 0, null, null);
                            

                        }


                    }

                    // Read requests are registered too, so every handle this method returns stays
                    // in _rq until Close.
                    _rq.Add(requestHandle, request);

                }



                ftpWebRequest = (FtpWebRequest)WebRequest.Create(request.Path);
                request.FtpWebRequest = ftpWebRequest;
                // startIndex becomes the REST offset of the transfer, so the data starts at that
                // byte.
                if(startIndex.HasValue)
                    ftpWebRequest.ContentOffset = (long)startIndex.Value;
                // Read access downloads the file; any other access uploads it.
                ftpWebRequest.Method = fileAccess == FileAccess.Read ? WebRequestMethods.Ftp.DownloadFile : WebRequestMethods.Ftp.UploadFile;
                // Raises the per-server connection limit to 1000, since open file streams and
                // listings each hold their own connection at the same time.
                ftpWebRequest.ServicePoint.ConnectionLimit = 1000;
                ftpWebRequest.Timeout = 60000;
                ftpWebRequest.UsePassive = true;
                ftpWebRequest.KeepAlive = true;
                ftpWebRequest.Credentials = new NetworkCredential(_userName, _password);
                ftpWebRequest.ConnectionGroupName = _name;
                ftpWebRequest.UseBinary = true;

                // A download needs the response before data can be read; an upload writes into the
                // request stream and gets its response only in Close.
                if (fileAccess == FileAccess.Read)
                {
                    request.FtpWebResponse = (FtpWebResponse)ftpWebRequest.GetResponse();
                    request.FileStream = ftpWebRequest.GetResponse().GetResponseStream();
                }
                else
                    request.FileStream = ftpWebRequest.GetRequestStream();

                return requestHandle;
            }
            catch (Exception ex)
            {

                // Aborting releases the FTP connection held by a half-opened request.
                if (ftpWebRequest != null)
                {
                    ftpWebRequest.Abort();
                }
                // The dictionary entry is removed under the lock that guards _rq, and the GCHandle
                // allocated above is freed.
                lock (this)
                    _rq.Remove(requestHandle);
                GCHandle.FromIntPtr(new IntPtr(requestHandle)).Free();
                throw;
            }

        }

        /// <summary>
        /// Appends "(1)", "(2)" and so on to the file name until the server has no file there and
        /// no other open write request targets that URL. Example: for "/fs/d/a.txt", with a.txt
        /// present and a(1).txt being written through another handle, the result is
        /// "/fs/d/a(2).txt".
        /// </summary>
        private string FindNewAddress(string path, long requestHandle)
        {
            var ext = System.IO.Path.GetExtension(path);
            if (ext != null) ext = ext.Replace('\\', '/');
            var fileName = System.IO.Path.GetFileNameWithoutExtension(path);
            if (fileName != null) fileName = fileName.Replace('\\', '/');
            var directory = System.IO.Path.GetDirectoryName(path);
            // GetDirectoryName can return '\\' separators on Windows, so they are turned back into
            // '/' like the name and extension above.
            if (directory != null) directory = directory.Replace('\\', '/');

            int i = 1;
            var temp = fileName;
            // Only write requests count, compared by resolved URL; the caller holds the lock over
            // _rq.
            while (Exists(directory + "/" + temp + ext, false) || _rq.Any(
                    o => o.Key != requestHandle && o.Value.FileAccess == FileAccess.Write &&
                         o.Value.Path == ReWritePath(directory + '/' + temp + ext)))
            {
                temp = fileName + '(' + (i++) + ')';
            }
            return directory + '/' + temp + ext;
        }

        /// <summary>
        /// With directoryOrFile false, true means a SIZE command succeeded and returned a number,
        /// so the path is a file. With true, the path is also listed as a directory, and the result
        /// is true only when that listing succeeds and SIZE failed, so a file never counts as a
        /// directory.
        /// </summary>
        public bool Exists(string path, bool directoryOrFile)
        {

            string url = ReWritePath(path);

            bool isFile = false;
            FtpWebRequest ftpWebRequest = null;
            try
            {

                ftpWebRequest =
                    (FtpWebRequest)WebRequest.Create(new Uri(ReWritePath(path)));

                ftpWebRequest.Method = WebRequestMethods.Ftp.GetFileSize;
                ftpWebRequest.UseBinary = true;
                ftpWebRequest.ServicePoint.ConnectionLimit = 1000;
                ftpWebRequest.Credentials = new NetworkCredential(_userName, _password);
                ftpWebRequest.UseBinary = true;
                ftpWebRequest.UsePassive = true;
                ftpWebRequest.Timeout = 60000;
                ftpWebRequest.KeepAlive = true;
                ftpWebRequest.ConnectionGroupName = _name;
                ftpWebRequest.ServicePoint.CloseConnectionGroup(_name);

                FtpWebResponse apb = (FtpWebResponse)ftpWebRequest.GetResponse();
                // The SIZE reply reads like "213 <bytes>"; if the second token does not parse as a
                // number, the catch below treats the path as not a file.
                var x = Convert.ToUInt64(apb.StatusDescription.Split(' ')[1]);

                apb.Close();
                ftpWebRequest.Abort();
                isFile = true;
            }
            catch (Exception ex)
            {

                if (ftpWebRequest != null)
                {
                    ftpWebRequest.Abort();
                }
                // Any failure, such as an error reply for a directory or a missing path, means not
                // a file.
                isFile = false;
            }

            if (directoryOrFile)
            {
                ftpWebRequest = null;
                try
                {

                    // Listed with a trailing slash, the path is entered first, so a missing
                    // directory fails even on a server that lists a missing name empty.
                    ftpWebRequest =
                        (FtpWebRequest)WebRequest.Create(new Uri(ReWritePath(path.TrimEnd('/') + "/")));
                    ftpWebRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                    ftpWebRequest.UseBinary = true;
                    ftpWebRequest.ServicePoint.ConnectionLimit = 1000;
                    ftpWebRequest.Credentials = new NetworkCredential(_userName, _password);
                    ftpWebRequest.UsePassive = true;
                    ftpWebRequest.Timeout = 60000;
                    ftpWebRequest.KeepAlive = true;
                    ftpWebRequest.ConnectionGroupName = _name;
                    var response = (FtpWebResponse)ftpWebRequest.GetResponse();
                    // The listing is read to the end so the command completes; only its success
                    // decides the result.
                    var xx = new StreamReader(response.GetResponseStream()).ReadToEnd();
                    response.Close();
                    ftpWebRequest.Abort();


                    // A name that answered SIZE is a file, so it is not reported as a directory
                    // even if listing it worked.
                    return (!isFile);
                }
                catch (Exception ex)
                {

                    if (ftpWebRequest != null)
                    {
                        ftpWebRequest.Abort();
                    }
                    // A failed listing means no directory.
                    return false;
                }
            }
            else
            {
                return isFile;
            }


        }



        /// <summary>
        /// Finishes the stream of a handle, removes it from _rq and frees its GCHandle, after which
        /// the handle is invalid. For uploads, the request stream is closed before GetResponse,
        /// which collects the server's final reply to the transfer; deleteOnClose then removes the
        /// uploaded file.
        /// </summary>
        public void Close(long streamHandle, bool deleteOnClose)
        {
            var r = GetRequestByHandle(streamHandle);
            if (r.FileStream != null)
            {
                if (r.FileAccess == FileAccess.Write)
                {
                    r.FileStream.Close();
                    r.FtpWebRequest.GetResponse().Close();
                    r.FtpWebRequest.Abort();

                    if (deleteOnClose)
                    {
                        // r.Path is the resolved URL (a Cancel-mode write may have renamed it); it
                        // is turned back into the path below this file system's root.
                        Delete(_name + r.Path.Substring(_domain.TrimEnd('/').Length), 0);
                    }
                }
                else
                {
                    r.FileStream.Close();
                    r.FtpWebResponse.Close();
                    r.FtpWebRequest.Abort();
                }
            }
            // Removal happens under the same lock that OpenFile and FindNewAddress use.
            lock (this)
                _rq.Remove(streamHandle);
            var res = GCHandle.FromIntPtr(new IntPtr(streamHandle));

            res.Free();
        }







        /// <summary>
        /// Returns null in every case. If listing the path fails, it sends MKD for each prefix of
        /// the path in order, then lists the full path again and throws if that still fails.
        /// </summary>
        public directory CreateDirectory(string path, long userState, DirectoryConfig config, HSMMetaData.MetaData metaData)
        {
            var iPath = ReWritePath(path);

            bool flag = false;
            try
            {
                
                object obj;
                // Listing the directory is used as the existence test. If it succeeds, nothing is
                // created. Listed as a directory, a missing one fails (a server may list it empty).
                EnumerateFileSystemEntries(true, null, out obj, path.TrimEnd('/') + "/", "*", 0, SearchOption.TopDirectoryOnly, null, null, null, null, 1);
                flag = true;
            }
            catch (Exception)
            {
                flag = false;
            }

            if (!flag)
            {

                var items = path.Split('/');

                // Index 0 is skipped, whether it is the root name or, with a leading slash, an
                // empty segment; empty segments from doubled or trailing slashes are skipped too.
                // Example "/fs/a/b": the prefixes "/fs/", "/fs/a/" and "/fs/a/b/" are made in
                // turn, and the first of them resolves to the base URL itself.
                for (int i = 1; i < items.Length; i++)
                {
                    path = "";

                    if (items[i] != "")
                    {

                        // Each prefix ends with '/', so ReWritePath keeps the trailing slash on
                        // the URL.
                        for (int k = 0; k <= i; k++)
                            path += items[k] + "/";
                        FtpWebRequest ftpWebRequest = null;

                        try
                        {

                            ftpWebRequest =
                                (FtpWebRequest)WebRequest.Create(new Uri(ReWritePath(path)));

                            ftpWebRequest.Method = WebRequestMethods.Ftp.MakeDirectory;
                            ftpWebRequest.UseBinary = true;
                            ftpWebRequest.ServicePoint.ConnectionLimit = 1000;
                            ftpWebRequest.Credentials = new NetworkCredential(_userName, _password);
                            ftpWebRequest.UsePassive = true;
                            ftpWebRequest.KeepAlive = true;
                            ftpWebRequest.Timeout = 60000;
                            ftpWebRequest.ConnectionGroupName = _name;
                            ftpWebRequest.GetResponse().Close();
                            ftpWebRequest.Abort();
                        }
                        catch (Exception ex)
                        {

                            // Errors are swallowed because MKD fails on a level that already
                            // exists; the final listing decides success.
                            if (ftpWebRequest != null)
                            {
                                ftpWebRequest.Abort();

                            }


                        }


                    }






                }

                try
                {
                    object obj;
                    // string.Join rebuilds the original path from items, because the loop
                    // overwrote the path variable.
                    EnumerateFileSystemEntries(true, null, out obj, string.Join("/",items), "*", 0, SearchOption.TopDirectoryOnly, null, null, null, null, 1);

                }
                catch (Exception)
                {
                    throw new Exception("there is is some problem in creating directories");
                }

                return null;
            }
            else
            {
                return null;
            }




        }

      

        /// <summary>
        /// Always returns 0.
        /// </summary>
        public ulong GetRemainingBytes(string path)
        {
            string url = ReWritePath(GetName());

            return 0;
        }

        public void MountAsRaw(string path, long userState)
        {
            throw new NotImplementedException();
        }

        public DestinationInfo FormatAsRaw(string path, FileSystemType fileSystemType, bool enableCompression, long userState)
        {
            throw new NotImplementedException();
        }

        public void Finalizer()
        {
        }

        /// <summary>
        /// Sends MDTM for the handle's resolved URL and returns the one modification time that FTP
        /// gives as creation, change and access time.
        /// </summary>
        public void GetFileTimeUtc(long handle, out DateTime create, out DateTime change, out DateTime access)
        {



            if (handle == 0)
            {
                throw new Exception("invalid handle");

            }
            var r = GetRequestByHandle(handle);

            if (r != null)
            {

                FtpWebRequest ftpWebRequest = null;
                try
                {
                    ftpWebRequest =
                        (FtpWebRequest)WebRequest.Create(new Uri(r.Path));

                    ftpWebRequest.Method = WebRequestMethods.Ftp.GetDateTimestamp;
                    ftpWebRequest.UseBinary = true;
                    ftpWebRequest.ServicePoint.ConnectionLimit = 1000;
                    ftpWebRequest.Credentials = new NetworkCredential(_userName, _password);
                    ftpWebRequest.UsePassive = true;
                    ftpWebRequest.KeepAlive = true;
                    ftpWebRequest.Timeout = 60000;
                    ftpWebRequest.ConnectionGroupName = _name;
                    var response = (FtpWebResponse)ftpWebRequest.GetResponse();

                    // The reply is a status code followed by a 14-digit yyyyMMddHHmmss stamp;
                    // trailing CR/LF is trimmed and the second space-separated token is parsed.
                    var lastModified = DateTime.ParseExact(response.StatusDescription.Trim('\r', '\n').Split(' ')[1], "yyyyMMddHHmmss", null);
                    response.Close();
                    ftpWebRequest.Abort();
                    access = lastModified;
                    create = lastModified;
                    change = lastModified;

                }
                catch (Exception ex)
                {

                    if (ftpWebRequest != null)
                    {
                        ftpWebRequest.Abort();

                    }
                    throw;
                }

            }
            else
            {
                throw new Exception("Invalid handle");
            }
        }

        /// <summary>
        /// Validates the handle and otherwise does nothing; no FTP command is sent.
        /// </summary>
        public void SetFileTimeUtc(long handle, DateTime create, DateTime change, DateTime access)
        {



            if (handle == 0)
            {
                throw new Exception("invalid handle");

            }
            var r = GetRequestByHandle(handle);

            if (r != null)
            {
                /*  Doesn't Supported By FTP */
            }
            else
            {
                throw new Exception("Invalid handle");
            }
        }

        public DestinationInfo GetTapeInfo(string path)
        {
            return null;
        }



        /// <summary>
        /// Works as a paged cursor. Without a handle, it starts a LIST on the path, wraps the reply
        /// stream in an FtpFileSystemEnumerator and returns the first entry through fileSystemEntry
        /// plus a handle to the paused enumerator. With a handle, it advances that enumerator. When
        /// no entry is left, the enumerator is disposed, its GCHandle freed, fileSystemEntry set to
        /// null and a holder without a handle returned, so a caller stops at the first empty holder
        /// or else disposes the enumerator itself.
        /// </summary>
        public EnumerationResultHolder EnumerateFileSystemEntries(bool withParentium, long? handle, out object fileSystemEntry,
            string path, string searchPattern, long userState, SearchOption searchOption, DateTime? selectByNotAccessedFrom, DateTime? selectByModifiedAfterDateTime, DateTime? selectByCreateAfterDateTime, bool? selectByArchiveBit, int level)
        {


            if (!handle.HasValue)
            {
            var url = ReWritePath(path);

            var req = new Uri(url);
            FtpWebRequest ftpWebRequest = null;
            try
            {

                ftpWebRequest =
                    (FtpWebRequest)WebRequest.Create(req);
                ftpWebRequest.UseBinary = true;
                ftpWebRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                ftpWebRequest.ServicePoint.ConnectionLimit = 1000;
                ftpWebRequest.Credentials = new NetworkCredential(_userName, _password);
                ftpWebRequest.UsePassive = true;
                ftpWebRequest.KeepAlive = true;
                ftpWebRequest.ConnectionGroupName = _name;
                ftpWebRequest.Timeout = 60000;
                var response = (FtpWebResponse)ftpWebRequest.GetResponse();

                var responseStream = response.GetResponseStream();

                var enumerator = new FtpFileSystemEnumerator(ftpWebRequest, responseStream, this, path, searchPattern,
           userState, searchOption, selectByNotAccessedFrom, selectByModifiedAfterDateTime,
           selectByCreateAfterDateTime, selectByArchiveBit);

                if (enumerator.MoveNext())
                {
                    fileSystemEntry = enumerator.Current;
                    // The GCHandle keeps the enumerator, and with it the open reply stream, alive
                    // between calls; its pointer value is the cursor handle.
                    var enumeratorGcHandle = GCHandle.Alloc(enumerator, GCHandleType.Normal);
                    return new EnumerationResultHolder() { handle = ((IntPtr)enumeratorGcHandle).ToInt64() };
                }
                fileSystemEntry = null;
                enumerator.Dispose();
                return new EnumerationResultHolder();

            }
            catch (Exception ex)
            {

                // The request is aborted on any failure before the first entry is handed out, and
                // the exception is rethrown.
                if (ftpWebRequest != null)
                {
                    ftpWebRequest.Abort();

                }
                throw;
            }

            }

            else
            {

                // The handle must come from an earlier call whose holder still carried it; after
                // the empty result, the GCHandle has been freed.
                var gHandle = GCHandle.FromIntPtr(new IntPtr(handle.Value));
                var enumerator = (FtpFileSystemEnumerator)gHandle.Target;
                if (enumerator.MoveNext())
                {
                    fileSystemEntry = enumerator.Current;
                    return new EnumerationResultHolder() { handle = ((IntPtr)gHandle).ToInt64() };
                }
                else
                {
                    gHandle.Free();
                    enumerator.Dispose();
                    fileSystemEntry = null;
                    return new EnumerationResultHolder();
                }





            }


        }

        /// <summary>
        /// Sends SIZE for a path that Exists reports as a file and returns the second token of the
        /// reply as the byte count; any other path yields 0.
        /// </summary>
        public ulong GetSize(string path)
        {
            var url = ReWritePath(path);

            ulong retValue;

            
            if (Exists(path, false))
            {

                FtpWebRequest ftpWebRequest = null;
                try
                {

                    ftpWebRequest =
                        (FtpWebRequest)WebRequest.Create(new Uri(ReWritePath(path)));

                    ftpWebRequest.Method = WebRequestMethods.Ftp.GetFileSize;
                    ftpWebRequest.UseBinary = true;
                    ftpWebRequest.ServicePoint.ConnectionLimit = 1000;
                    ftpWebRequest.Credentials = new NetworkCredential(_userName, _password);
                    ftpWebRequest.UsePassive = true;
                    ftpWebRequest.KeepAlive = true;
                    ftpWebRequest.ConnectionGroupName = _name;
                    ftpWebRequest.Timeout = 60000;
                    var response = (FtpWebResponse)ftpWebRequest.GetResponse();
                    var length = Convert.ToUInt64(response.StatusDescription.Split(' ')[1]);
                    response.Close();
                    ftpWebRequest.Abort();
                    retValue = length;

                }
                catch (Exception ex)
                {

                    if (ftpWebRequest !=null)
                    {
                        ftpWebRequest.Abort();

                    }

                    throw;
                }



            }
            else
            {
                Exists(path, true);
                return 0;


            }
            return retValue;

        }

        public string GetName()
        {
            return _name;
        }

        /// <summary>
        /// Throws unless Exists reports the root name as a directory; no state is kept.
        /// </summary>
        public void Mount(string path, long userState)
        {

            if (!Exists(_name, true))
            {
                throw new Exception("Not EXists");
            }
        }

        public void UnMount(string path)
        {
            throw new NotSupportedException();
        }

        public CopyResult Copy(List<CopyRequestUnit> copyRequestUnits, ActionOnExist actionOnExist, long userState, ulong? startOfFile,
           ulong? endOfFile, int metadataLevel)
        {

            throw new NotImplementedException();

        }

        /// <summary>
        /// Sends DELE for the path; any error is rethrown after the request is aborted.
        /// </summary>
        public void Delete(string path, long userState)
        {

            FtpWebRequest ftpWebRequest = null;
            try
            {

                ftpWebRequest =
                    (FtpWebRequest)WebRequest.Create(new Uri(ReWritePath(path)));
                ftpWebRequest.Method = WebRequestMethods.Ftp.DeleteFile;
                ftpWebRequest.UseBinary = true;
                ftpWebRequest.ServicePoint.ConnectionLimit = 1000;
                ftpWebRequest.Credentials = new NetworkCredential(_userName, _password);
                ftpWebRequest.UsePassive = true;
                ftpWebRequest.KeepAlive = true;
                ftpWebRequest.Timeout = 60000;
                ftpWebRequest.ConnectionGroupName = _name;
                ftpWebRequest.GetResponse().Close();
                ftpWebRequest.Abort();
            }
            catch (Exception ex)
            {

                if (ftpWebRequest != null)
                {
                    ftpWebRequest.Abort();
                }
                throw;
            }

        }




        public void CheckOperationStatus(long userState, ref StatusInfo statusInfo)
        {
            throw new NotImplementedException();
        }


        public DestinationInfo Format(string path, FileSystemType fileSystemType, bool enableCompression, long userState)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Maps each metadata item to one text extended attribute, with the item's name as key and
        /// its value as the single text entry; null metadata gives null.
        /// </summary>
        private extendedattributes MetaDataToExtendedAttribute(HSMMetaData.MetaData metaData)
        {
            if (metaData is null)
            {

                return null;
            }
            else
            {
                return new extendedattributes()
                {
                    xattr = metaData.MetaDataItem.Select(o =>
                    new extendedattributesXattr() { key = o.Name, value = new extendedattributesXattrValue() { Text = new[] { o.Value }, type = extendedattributesXattrValueType.text, typeSpecified = true } }).ToArray()
                };
            }
        }

        public object GetRequestFileSystemEntryInfo(string path, long handle = 0)
        {
            return null;
        }

        /// <summary>
        /// Validates the handle only; a running transfer is not interrupted.
        /// </summary>
        public void CancelIo(long handle)
        {
            if (handle == 0)
            {
                throw new Exception("invalid handle");

            }
            var r = GetRequestByHandle(handle);

            if (r != null)
            {
                /*  Doesn't Supported By FTP */
            }
            else
            {
                throw new Exception("Invalid handle");
            }
        }

        public long OpenTicket(string path)
        {
            return 1;//dummy value
        }

        public void CloseTicket(string path, long ticket)
        {
        }


        public ulong GetCapacity(string path)
        {
            string url = ReWritePath(GetName());

            return 0;
        }


        public IFileSystemInterface GetParentFileSystem()
        {

            throw new NotImplementedException();
        }




        public int GetCountOfActiveOperation(string path)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// ReWritePath throws unless the path starts with the root name; otherwise the path is
        /// returned unchanged.
        /// </summary>
        public string GetAddressInLastFileSystem(string path)
        {
            ReWritePath(path);
            return path;
        }

        /// <summary>
        /// True when the root can be listed; any exception from resolving or listing gives false.
        /// </summary>
        public bool IsValid()
        {

            

            try
            {
                object obj;
                // Only whether the call throws is used. A listing that yields an entry is released
                // at once.
                var result = EnumerateFileSystemEntries(true, null, out obj, _name, "j", 0, SearchOption.TopDirectoryOnly, null, null, null, null, 1);
                if (result.handle.HasValue)
                {
                    var gHandle = GCHandle.FromIntPtr(new IntPtr(result.handle.Value));
                    ((FtpFileSystemEnumerator)gHandle.Target).Dispose();
                    gHandle.Free();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void SyncIndexes()
        {
          // ftp does not support it
        }

        public object Move(string oldPath, string newPath, bool overwrite, long userState)
        {
            throw new NotImplementedException();
        }
        public void Dispose()
        {
        }




        /// <summary>
        /// Reads one CRLF-terminated line of the LIST reply per step, parses it into a file or
        /// directory object and applies the filters. In AllDirectories mode, after a directory is
        /// returned, the following calls drain a nested enumeration of that directory, obtained
        /// through the owning file system's cursor API, before this listing's next line is read.
        /// </summary>
        private class FtpFileSystemEnumerator : IEnumerator<object>
        {
            private readonly FtpWebRequest _ftpWebRequest;
            private readonly Stream _stream;
            private readonly FtpFileSystem _ftpFileSystem;
            private readonly string _path;
            private readonly string _searchPattern;
            private readonly long _userState;
            private readonly SearchOption _searchOption;
            private readonly DateTime? _selectByNotAccessedFrom;
            private readonly DateTime? _selectByModifiedAfterDateTime;
            private readonly DateTime? _selectByCreateAfterDateTime;
            private readonly bool? _selectByArchiveBit;
            /// <summary>
            /// Set while a subdirectory's entries are being returned; null means the next entry
            /// comes from this listing's own stream.
            /// </summary>
            ParentItem parentItem;
            /// <summary>
            /// Buffer for the bytes of the current line, cleared and reused for each line.
            /// </summary>
            private List<byte> _bytes;

            public FtpFileSystemEnumerator(
                FtpWebRequest ftpWebRequest, 
                Stream stream, FtpFileSystem ftpFileSystem,
                string path, string searchPattern, long userState, SearchOption searchOption,
                DateTime? selectByNotAccessedFrom, DateTime? selectByModifiedAfterDateTime, DateTime? selectByCreateAfterDateTime, bool? selectByArchiveBit)
            {

                _ftpWebRequest = ftpWebRequest;
                _stream = stream;
                _ftpFileSystem = ftpFileSystem;
                _path = path;
                _searchPattern = searchPattern;
                _userState = userState;
                _searchOption = searchOption;
                _selectByNotAccessedFrom = selectByNotAccessedFrom;
                _selectByModifiedAfterDateTime = selectByModifiedAfterDateTime;
                _selectByCreateAfterDateTime = selectByCreateAfterDateTime;
                _selectByArchiveBit = selectByArchiveBit;
                _bytes = new List<byte>();
            }
            



            public object Current { get; private set; }

            /// <summary>
            /// Closes the LIST data stream and aborts the request to free its connection.
            /// </summary>
            public void Dispose()
            {
                _stream.Close();
                _ftpWebRequest.Abort();

            }

            public bool MoveNext()
            {
                if (parentItem == null)
                {
                    /* Read From Stream */
                    _bytes.Clear();
                    int z;
                    do
                    {
                        // Bytes are read one at a time until a CR LF pair ends the line; the end
                        // of the stream ends the enumeration, and any unterminated last line is
                        // dropped.
                        z = _stream.ReadByte();
                        if (z == -1)
                        {
                            return false;
                        }
                        _bytes.Add((byte)z);
                    } while (_bytes[_bytes.Count - 1] != 10 || _bytes[_bytes.Count - 2] != 13);

                    if (_bytes.Count == 0)
                        return false;
                    // The whole line, CR LF included, is decoded with the file system's encoding
                    // and then trimmed.
                    var readText = _ftpFileSystem._encoding.GetString(_bytes.ToArray());
                    bool success = false;
                    var item = readText.Trim();
                    ListUnit listUnit = null;
                    try
                    {
                        listUnit = new UnixListUnit(item);
                        success = true;
                    }
                    catch (Exception ex)
                    {

                    }

                    // Both parsers are tried; when both accept a line, the later result replaces
                    // the first.
                    try
                    {
                        listUnit = new DosListUnit(item);
                        success = true;
                    }
                    catch (Exception ex)
                    {

                    }

                    // The "total" header of an `ls -l` listing is no entry and is skipped; any other
                    // line that no parser reads fails the listing.
                    if (!success)
                    {
                        if (item.StartsWith("total "))
                            return MoveNext();
                        throw new Exception("any valid finded");
                    }

                    if (!listUnit.isDirectory())
                    { /*   File  */
                        // Filtering by archive bit or creation time throws, since a listing line
                        // carries only one timestamp.
                        if (_selectByArchiveBit.HasValue)
                        {
                            throw new Exception("Not Supported");
                        }
                        else if (_selectByCreateAfterDateTime.HasValue)
                        {
                            throw new Exception("Not Supported");
                        }
                        else if (_selectByModifiedAfterDateTime.HasValue)
                        {
                            // A file whose listed time is at or after the cutoff is returned;
                            // otherwise the next line is tried.
                            if (listUnit.isModifiedAfter(_selectByModifiedAfterDateTime.Value))
                            {
                                Current = new file()
                                {
                                    modifytime = listUnit.changeTime,
                                    creationtime = listUnit.changeTime,
                                    accesstime = listUnit.changeTime,
                                    changetime = listUnit.changeTime,
                                    backuptime = listUnit.changeTime,
                                    name = listUnit.getName(),
                                    length = listUnit.size.ToString()
                                };
                                return true;
                            }
                            else
                            {
                                return MoveNext();
                            }

                        }
                        else
                        {
                            // Without filters, every file is returned; the one listed timestamp
                            // fills all five time fields.
                            Current = new file()
                            {
                                modifytime = listUnit.changeTime,
                                creationtime = listUnit.changeTime,
                                accesstime = listUnit.changeTime,
                                backuptime = listUnit.changeTime,
                                changetime = listUnit.changeTime,
                                name = listUnit.getName(),
                                length = listUnit.size.ToString()
                            };
                            return true;

                        }



                    }
                    else
                    {
                        /*  Direactory   */
                        if (_searchOption == SearchOption.TopDirectoryOnly)
                        {
                            Current = new directory
                            {
                                contents = new List<object>(),
                                modifytime = listUnit.changeTime,
                                creationtime = listUnit.changeTime,
                                changetime = listUnit.changeTime,
                                backuptime = listUnit.changeTime,
                                accesstime = listUnit.changeTime,
                                name = listUnit.getName()
                            };
                            return true;
                        }
                        else if (_searchOption == SearchOption.AllDirectories)
                        {
                            // The child path is this listing's path plus the name and a trailing
                            // slash, so "/fs/a" and "b" give "/fs/a/b/".
                            var filePath = _path.TrimEnd('/') + '/' + listUnit.getName() + '/';


                            var r = new directory
                            {
                                contents = new List<object>(),
                                modifytime = listUnit.changeTime,
                                creationtime = listUnit.changeTime,
                                accesstime = listUnit.changeTime,
                                backuptime = listUnit.changeTime,
                                changetime = listUnit.changeTime,
                                name = listUnit.getName()
                            };
                            // The directory itself is returned first; the next MoveNext calls
                            // start listing its contents.
                            parentItem = new ParentItem()
                            {
                                Directory = r,
                                path = filePath
                            };

                            Current = r;
                            return true;


                        }
                        else
                        {
                            throw new NotSupportedException();
                        }
                    }

                }
                else
                {
                    object objectOfChild = null;
                    // The first call for this directory opens the nested cursor, and later calls
                    // advance it with the stored handle. The nested listing also uses
                    // AllDirectories and the modified-after filter, so the walk is depth-first.
                    if (parentItem.Handle == null)
                    {
                        var ddk = _ftpFileSystem.EnumerateFileSystemEntries(true, null, out objectOfChild, parentItem.path, string.Empty, 0, SearchOption.AllDirectories, null, _selectByModifiedAfterDateTime, null, null, 1);

                        parentItem.Handle = ddk.handle;
                    }
                    else
                    {
                        _ftpFileSystem.EnumerateFileSystemEntries(true, parentItem.Handle, out objectOfChild, parentItem.path, string.Empty, 0, SearchOption.AllDirectories, null, _selectByModifiedAfterDateTime, null, null, 1);
                    }



                    if (objectOfChild is directory)
                    {
                        // Only entries without a parent are linked, so deeper entries keep the
                        // subdirectory that their own nested enumerator set.
                        if (((directory)objectOfChild).Parent == null)
                        {
                            ((directory)objectOfChild).Parent = parentItem.Directory;
                        }
                        Current = objectOfChild;
                        return true;

                    }
                    else if (objectOfChild is file)
                    {

                        if (((file)objectOfChild).Parent == null)
                        {
                            ((file)objectOfChild).Parent = parentItem.Directory;
                        }
                        Current = objectOfChild;
                        return true;
                    }
                    else
                    {
                        // A null entry means the nested cursor ended and freed its handle; reading
                        // resumes from this listing's stream.
                        parentItem = null;
                        return MoveNext();
                    }

                }



            }



            public void Reset()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Cursor state for one subdirectory being walked: the directory object already
            /// returned, its path, and the nested handle once it is opened.
            /// </summary>
            private class ParentItem
            {
                public long? Handle;
                public directory Directory;
                public string path;
            }
        }

        /// <summary>
        /// State of one open file handle: the caller's path, the resolved URL, access and mode, and
        /// the FTP request and stream; FtpWebResponse is set only for downloads.
        /// </summary>
        private class Request
        {
            public ActionOnExist ActionOnExist { get;set; }
            public Stream FileStream { get; set; }
            /// <summary>
            /// Resolved URL, which for a Cancel-mode write may differ from RawPath by a "(n)"
            /// suffix.
            /// </summary>
            public string Path { get; set; }

            public string RawPath { get; set; }

            public FileAccess FileAccess { get; set; }

            public HSMMetaData.MetaData MetaData { get; set; }

            public FtpWebRequest FtpWebRequest { get; set; }
            public FtpWebResponse FtpWebResponse { get; set; }
        }

        /// <summary>
        /// Parsed form of one listing line; changeTime is text that isModifiedAfter parses back
        /// into a DateTime.
        /// </summary>
        private abstract class ListUnit
        {
            public abstract bool isDirectory();

            public abstract bool isModifiedAfter(DateTime dateTime);

            public abstract string getName();

            public abstract string changeTime { get; }

            public abstract long size { get; }


        }


        /// <summary>
        /// Splits a Unix `ls -l` listing line into its fields with one regex and derives type,
        /// name, size and time from them.
        /// </summary>
        private class UnixListUnit : ListUnit
        {
            private string _dir;
            /// <summary>
            /// Matches one `ls -l` line, for example "-rw-r--r-- 1 u g 120 Mar 5 12:30 a.txt". The
            /// owner and group are any text without spaces, such as "www-data". A line that does not
            /// match, such as the "total" header, throws.
            /// </summary>
            private static Regex _regex = new Regex(@"^(?<dir>[\-ld])(?<permission>[\-rwx]{9})\s+(?<filecode>\d+)\s+(?<owner>\S+)\s+(?<group>\S+)\s+(?<size>\d+)\s+(?<month>\w{3})\s+(?<day>\d{1,2})\s+(?<timeyear>[\d:]{4,5})\s+(?<filename>(.*))$");
            private string _permission;
            private string _filecode;
            private string _owner;
            private string _group;
            private string _size;
            private string _month;
            private string _timeYear;
            private string _day;
            private string _filename;

            public UnixListUnit(string p)
            {

                // A line that does not match throws FormatException, which the enumerator catches.
                var x = _regex.Match(p);
                if (!x.Success)
                    throw new FormatException(p);
                _dir = x.Groups["dir"].ToString();
                _permission = x.Groups["permission"].ToString();
                _filecode = x.Groups["filecode"].ToString();
                _owner = x.Groups["owner"].ToString();
                _group = x.Groups["group"].ToString();
                _size = x.Groups["size"].ToString();
                _month = x.Groups["month"].ToString();
                _timeYear = x.Groups["timeyear"].ToString();
                _day = x.Groups["day"].ToString();
                _filename = x.Groups["filename"].ToString();
            }

            public override bool isDirectory()
            {
                // Only a leading 'd' marks a directory; '-' files and 'l' links both count as
                // files.
                return (!string.IsNullOrWhiteSpace(_dir) && _dir.Equals("D", StringComparison.InvariantCultureIgnoreCase));
            }
            /// <summary>
            /// Equal times count as modified after, because the cutoff is compared with &lt;=.
            /// </summary>
            public override bool isModifiedAfter(DateTime dateTime)
            {
                if (dateTime <= DateTime.Parse(this.changeTime))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            public override string getName()
            {
                return _filename;
            }

            /// <summary>
            /// Builds the listed time as text. A year in the time column gives midnight of that
            /// day; an "hh:mm" column gives that time in the current year, because such lines omit
            /// the year. Example: "Mar 5 12:30" gives month 3, day 5 at 12:30 of the current year.
            /// </summary>
            public override string changeTime
            {
                get
                {
                    int month ;

                    // Month names are parsed with the invariant culture, so English abbreviations
                    // such as "Mar" are expected.
                    month = DateTime.ParseExact(_month, "MMM", CultureInfo.InvariantCulture).Month;
                    if (!this._timeYear.Contains(":"))
                    {
                        int year = 0;
                        int.TryParse(_timeYear, out year);

                        int day = 0;
                        int.TryParse(_day, out day);

                        var dateTimee = new DateTime(year, month, day);
                        // The format writes seven fraction digits followed by the literal "00Z",
                        // so the text ends in nine fraction digits and "Z".
                        return dateTimee.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                    }
                    else
                    {
                        string[] parts = this._timeYear.Split(new[] { ":" },
                                                              StringSplitOptions.RemoveEmptyEntries);
                        // A colon value that does not split into exactly two parts, such as "12:",
                        // keeps only the date.
                        if (parts.Count() == 2)
                        {

                            int hour = 0;
                            int.TryParse(parts[0], out hour);

                            int minute = 0;
                            int.TryParse(parts[1], out minute);

                            int day = 0;
                            int.TryParse(_day, out day);

                            var dateTimee = DateTime.Now;
                            // The year comes from the local clock.
                            dateTimee = new DateTime(dateTimee.Year, month, day, hour, minute, 0);



                            return dateTimee.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");


                        }
                        else
                        {
                            int day = 0;
                            int.TryParse(_day, out day);

                            var dateTimee = DateTime.Now;
                            dateTimee = new DateTime(dateTimee.Year, month, day);


                            return dateTimee.ToString("yyyy-MM-ddTHH:mm:ss.fffffff00Z");
                        }

                    }

                }
            }


            /// <summary>
            /// Digits too large for a long leave the size at 0.
            /// </summary>
            public override long size
            {
                get
                {
                    long availableSize = 0;
                    long.TryParse(_size, out availableSize);
                    return availableSize;
                }
            }
        }
        /// <summary>
        /// Alternative listing parser whose answers come from four string slots: "&lt;DIR&gt;" in
        /// any slot marks a directory, the last slot is the name, and the first two slots together
        /// form the date that isModifiedAfter compares.
        /// </summary>
        private class DosListUnit : ListUnit
        {
            private static Regex _regex
    = new Regex(@"^(?<dir>[\-ld])(?<permission>[\-rwx]{9})\s+(?<filecode>\d+)\s+(?<owner>\w+)\s+(?<group>\w+)\s+(?<size>\d+)\s+(?<month>\w{3})\s+(?<day>\d{1,2})\s+(?<timeyear>[\d:]{4,5})\s+(?<filename>(.*))$");
            private string[] temp = new string[4];

            public DosListUnit(string p)
            {
                throw new Exception();
            }

            public override bool isDirectory()
            {
                return temp.Contains("<DIR>");
            }

            public override bool isModifiedAfter(DateTime dateTime)
            {
                if (dateTime <= DateTime.Parse(temp[0] + " " + temp[1]))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            public override string getName()
            {
                return temp.Last();
            }

            public override string changeTime => throw new NotImplementedException();

            public override long size => throw new NotImplementedException();
        }
    }
}
