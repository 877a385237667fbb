using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Linq;
using DataServiceInterface;

namespace GALROVEL.ServiceDataProvider
{
    // http://msdn.microsoft.com/en-us/library/system.data.common.dbdatareader.aspx
    /// <summary>
    /// ServiceDataReader provides implementation for the DbDataReader
    /// </summary>
    public class ServiceDataReader : DbDataReader
    {
        /// <summary>
        /// The connection is kept as a DbConnection but every remote call casts it to
        /// ServiceConnection, so it must be one or each such member throws InvalidCastException.
        /// </summary>
        private readonly DbConnection _dbConnection;
        /// <summary>
        /// Initializes a new instance of the ServiceDataReader class
        /// </summary>
        /// <param name="dbConnection"> connection to be passed  </param>
        public ServiceDataReader(DbConnection dbConnection)
        {
            // Handle is not set here; the creator must assign it before any member is used, since
            // nearly every member dereferences it.
            _dbConnection = dbConnection;
        }

        /// <summary>
        /// Gets a handle for the DataReader
        /// </summary>
        public DataReaderInfo Handle { get; set; }

        /// <summary>
        /// Closes the ServiceDataReader
        /// </summary>
        public override void Close()
        {
            ((ServiceConnection)_dbConnection).DataServiceClient.Close(Handle.Handle);
        }

        /// <summary>
        /// Gets the depth of the ServiceDataReader
        /// </summary>
        public override int Depth
        {
            // Members like this one make a service round trip on each access, while the typed
            // getters read the row cached in Handle.Current without calling the service.
            get { return ((ServiceConnection)_dbConnection).DataServiceClient.GetDepth(Handle.Handle); }
        }

        /// <summary>
        /// Gets a count of the number of cloumns in the ServiceDataReader
        /// </summary>
        public override int FieldCount
        {
            get
            {
                // Column count comes from the locally held reader info, so it reflects the value
                // sent when Handle was last replaced.
                return Handle.FieldCount;
            }
        }

        /// <summary>
        /// Gets a boolean value from the ServiceDataReader
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <returns></returns>
        public override bool GetBoolean(int ordinal)
        {
            // Typed getters unbox the cached row value directly, so the stored type must match
            // exactly; a boxed int read through GetInt64 throws InvalidCastException.
            return (bool)((object[])Handle.Current)[ordinal];
        }

        /// <summary>
        /// Gets a byte value from the ServiceDataReader
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <returns></returns>
        public override byte GetByte(int ordinal)
        {
            return (byte)((object[])Handle.Current)[ordinal];
        }

        /// <summary>
        /// Gets a batch of bytes of specified length from the ServiceDataReader
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <param name="dataOffset">dataoffset inthe passed handle</param>
        /// <param name="buffer">buffer to be passed</param>
        /// <param name="bufferOffset">buffer offset inthe passed handle</param>
        /// <param name="length">at which to end copying data</param>
        /// <returns></returns>
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {

            // The whole column value is already local as a byte array.
            return CopyColumn((byte[])((object[])Handle.Current)[ordinal], dataOffset, buffer, bufferOffset, length);
        }

        /// <summary>
        /// Copies from a column value held whole: a null buffer yields its length, and a copy
        /// running past its end is truncated to the elements available, whose count is returned.
        /// </summary>
        private static long CopyColumn<T>(T[] data, long dataOffset, T[] buffer, int bufferOffset, int length)
        {
            if (buffer == null) return data.Length;
            long available = Math.Min(length, data.Length - dataOffset);
            if (available <= 0) return 0;
            Array.Copy(data, dataOffset, buffer, bufferOffset, available);
            return available;
        }

        /// <summary>
        /// Gets a character value from the ServiceDataReader
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <returns></returns>
        public override char GetChar(int ordinal)
        {
            return (char)((object[])Handle.Current)[ordinal];
        }

        /// <summary>
        /// Gets a batch of characters of specified length from the ServiceDataReader
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <param name="dataOffset">dataoffset inthe passed handle</param>
        /// <param name="buffer">buffer to be passed</param>
        /// <param name="bufferOffset">buffer offset inthe passed handle</param>
        /// <param name="length">at which to end copying data</param>
        /// <returns></returns>
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            // Same as GetBytes: the column must be held as a char array.
            return CopyColumn((char[])((object[])Handle.Current)[ordinal], dataOffset, buffer, bufferOffset, length);
        }

        /// <summary>
        /// Gets a name of data type of the column from the ServiceDataReader
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <returns></returns>
        public override string GetDataTypeName(int ordinal)
        {
            return ((ServiceConnection)_dbConnection).DataServiceClient.GetDataTypeName(ordinal, Handle.Handle);
        }

        /// <summary>
        /// Gets a DateTime object
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <returns></returns>
        public override DateTime GetDateTime(int ordinal)
        {
            return (DateTime)((object[])Handle.Current)[ordinal];
        }

        /// <summary>
        /// Gets Decimal value
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <returns></returns>
        public override decimal GetDecimal(int ordinal)
        {
            return (decimal)((object[])Handle.Current)[ordinal];
        }

        /// <summary>
        /// Gets Double value
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <returns></returns>
        public override double GetDouble(int ordinal)
        {
            return (double)((object[])Handle.Current)[ordinal];
        }

        /// <summary>
        /// Gets an IEnumerator
        /// </summary>
        /// <returns>returns the IEnumerator</returns>
        public override IEnumerator GetEnumerator()
        {
            return ((ServiceConnection)_dbConnection).DataServiceClient.GetEnumerator(Handle.Handle);
        }

        /// <summary>
        /// Gets a type object
        /// </summary>
        /// <param name="ordinal">ordinal value</param>
        /// <returns>returns the FieldType object</returns>
        public override Type GetFieldType(int ordinal)
        {
            return ((ServiceConnection)_dbConnection).DataServiceClient.GetFieldType(ordinal, Handle.Handle);
        }

        /// <summary>
        /// Gets Float value
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <returns></returns>
        public override float GetFloat(int ordinal)
        {
            return (float)((object[])Handle.Current)[ordinal];
        }

        /// <summary>
        /// Gets Guid value
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <returns></returns>
        public override Guid GetGuid(int ordinal)
        {
            return (Guid)((object[])Handle.Current)[ordinal];
        }

        /// <summary>
        /// Gets Int16 value
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <returns></returns>
        public override short GetInt16(int ordinal)
        {
            return (short)((object[])Handle.Current)[ordinal];
        }

        /// <summary>
        /// Gets Int32 value
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <returns></returns>
        public override int GetInt32(int ordinal)
        {
            return (int)((object[])Handle.Current)[ordinal];
        }

        /// <summary>
        /// Gets Int64 value
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <returns></returns>
        public override long GetInt64(int ordinal)
        {
            return (long)((object[])Handle.Current)[ordinal];
        }

        /// <summary>
        /// Gets name from the NameOrdinalMap
        /// </summary>
        /// <param name="ordinal">ordinal value</param>
        /// <returns>returns the Name</returns>
        public override string GetName(int ordinal)
        {
            // Names come from the cached record infos indexed by position, so the ordinal must be
            // within that list.
            return Handle.DataRecordInfos[ordinal].Name;
        }

        /// <summary>
        /// Gets ordinal from the NameOrdinalMap
        /// </summary>
        /// <param name="name">name value</param>
        /// <returns>returns the ordinal</returns>
        public override int GetOrdinal(string name)
        {
            // Single throws when no column or more than one column has this name; matching is
            // case-sensitive ordinal string equality.
            return Handle.DataRecordInfos.Single(o => o.Name == name).Ordinal;
        }

        /// <summary>
        /// Gets a Schema table object
        /// </summary>
        /// <returns>returns the SchemaTable</returns>
        public override DataTable GetSchemaTable()
        {
            return ((ServiceConnection)_dbConnection).DataServiceClient.GetSchemaTable(Handle.Handle);
        }

        /// <summary>
        /// Gets string value
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <returns></returns>
        public override string GetString(int ordinal)
        {
            return (string)((object[])Handle.Current)[ordinal];
        }

        /// <summary>
        /// Gets object value
        /// </summary>
        /// <param name="ordinal">ordinal inthe passed handle</param>
        /// <returns></returns>
        public override object GetValue(int ordinal)
        {
            return ((object[])Handle.Current)[ordinal];
        }

        /// <summary>
        /// Gets the ServiceDataReader columns with the passed values
        /// </summary>
        /// <param name="values">parameter value inthe passed handle</param>
        /// <returns></returns>
        public override int GetValues(object[] values)
        {
            ((object[])Handle.Current).CopyTo(values, 0);
            // Returns the field count rather than the values length; CopyTo throws if values is
            // shorter than the cached row.
            return Handle.FieldCount;
        }

        /// <summary>
        /// Specifies whether the ServiceDataReader has rows
        /// </summary>
        public override bool HasRows
        {
            get { return ((ServiceConnection)_dbConnection).DataServiceClient.GetHasRows(Handle.Handle); }
        }

        /// <summary>
        /// Specifies whether the ServiceDataReader is closed
        /// </summary>
        public override bool IsClosed
        {
            get { return ((ServiceConnection)_dbConnection).DataServiceClient.GetIsClosed(Handle.Handle); }
        }

        /// <summary>
        /// Specifies the DBNull value
        /// </summary>
        /// <param name="ordinal"> ordinal inthe passed handle</param>
        /// <returns></returns>
        public override bool IsDBNull(int ordinal)
        {
            // A null in the cached row is treated as a database null; a DBNull.Value entry is not
            // null and so reports false here.
            return ((object[])Handle.Current)[ordinal] == null;
        }

        /// <summary>
        /// Advances the ServiceDataReader over the next result set
        /// </summary>
        /// <returns></returns>
        public override bool NextResult()
        {
            return ((ServiceConnection)_dbConnection).DataServiceClient.NextResult(Handle.Handle);
        }

        /// <summary>
        /// Advances the ServiceDataReader over the next record
        /// </summary>
        /// <returns></returns>
        public override bool Read()
        {
            // The service returns a fresh reader info carrying the next row in Current.
            bool reurnVariable = ((ServiceConnection)_dbConnection).DataServiceClient.Read(Handle.Handle, out var handle);
            // Handle is replaced only when a row was read, so after the last row Current still
            // holds the final row.
            if (reurnVariable)
            {
                Handle = handle;
            }
            return reurnVariable;
        }

        /// <summary>
        /// Gets the no of Records affected
        /// </summary>
        public override int RecordsAffected
        {
            get { return ((ServiceConnection)_dbConnection).DataServiceClient.GetRecordsAffected(Handle.Handle); }
        }

        /// <summary>
        /// Gets the object value
        /// </summary>
        /// <param name="name"> parameter name </param>
        /// <returns></returns>
        public override object this[string name]
        {
            // Indexers go to the service instead of the cached row, so they cost a round trip per
            // access.
            get { return ((ServiceConnection)_dbConnection).DataServiceClient.GetThisByName(name, Handle.Handle); }
        }

        /// <summary>
        /// Gets the object value
        /// </summary>
        /// <param name="ordinal"> parameter value</param>
        /// <returns></returns>
        public override object this[int ordinal]
        {
            get { return ((ServiceConnection)_dbConnection).DataServiceClient.GetThisByOrdinal(ordinal, Handle.Handle); }
        }
    }
}
