/*
 * Remote ADO.NET-style data access exposed as a WCF service contract, with connection, command,
 * transaction and data-reader calls as separate operations. Connections, transactions and readers
 * are named by Guid values passed on each call rather than by object references, because a service
 * call carries only serialized data. Commands arrive as text plus a DbCommandTree built from the
 * CommandHolders data-contract classes, which is what lets the tree cross the wire.
 */
using DataServiceInterface.CommandHolders;
using System;
using System.Collections;
using System.Data;
using System.ServiceModel;

namespace DataServiceInterface
{
    /// <summary>
    /// CLSCompliant(true) asks the compiler to warn about non-CLS types in public signatures, so
    /// new operations should keep to CLS types like those used here.
    /// </summary>
    [CLSCompliant(true)]
    [ServiceContract]
    public interface IDataService
    {
        [OperationContract]
        Guid OpenConnection();

        [OperationContract]
        void CloseConnection(Guid guid);

        [OperationContract]
        DataReaderInfo CreateDataReader(string command, ref ServiceParameter[] dbParameterCollection, CommandBehavior behavior, DbCommandTree dbCommandTree, string clientAddress, Guid connection);

        [OperationContract]
        int ExecuteNonQuery(string commandText, ref ServiceParameter[] dbParameterCollection, DbCommandTree dbCommandTree, string clientAddress, Guid connection);

        /// <summary>
        /// The caller supplies the transaction Guid instead of receiving one, and later passes that
        /// same Guid to Commit or RollBack.
        /// </summary>
        [OperationContract]
        void BeginTransaction(Guid transactionId, Guid connectionId);

        [OperationContract]
        void Commit(Guid transactionId);

        [OperationContract]
        void RollBack(Guid transactionId);

        [OperationContract]
        void Close(Guid handle);

        [OperationContract]
        DataTable GetSchemaTable(Guid handle);

        [OperationContract]
        bool NextResult(Guid handle);

        [OperationContract]
        bool Read(Guid handle, out DataReaderInfo dataReaderInfo);

        [OperationContract]
        void Dispose(Guid transactionId);

        [OperationContract]
        String GetName(int ordinal, Guid handle);

        /// <summary>
        /// ref makes the filled array travel back to the caller; without it the service's writes
        /// into the array would stay on the service side.
        /// </summary>
        [OperationContract]
        int GetValues(Guid handle, ref Object[] values);

        [OperationContract]
        bool IsDbNull(int ordinal, Guid handle);

        [OperationContract]
        int GetOrdinal(string name, Guid handle);

        [OperationContract]
        String GetDataTypeName(int ordinal, Guid handle);

        [OperationContract]
        Type GetFieldType(int ordinal, Guid handle);

        [OperationContract]
        Object GetValue(int ordinal, Guid handle);

        [OperationContract]
        IEnumerator GetEnumerator(Guid handle);

        [OperationContract]
        bool GetBoolean(int ordinal, Guid handle);

        [OperationContract]
        byte GetByte(int ordinal, Guid handle);

        [OperationContract]
        long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length, Guid handle);

        [OperationContract]
        char GetChar(int ordinal, Guid handle);

        [OperationContract]
        long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length, Guid handle);

        [OperationContract]
        Guid GetGuid(int ordinal, Guid handle);

        [OperationContract]
        short GetInt16(int ordinal, Guid handle);

        [OperationContract]
        int GetInt32(int ordinal, Guid handle);

        [OperationContract]
        long GetInt64(int ordinal, Guid handle);

        [OperationContract]
        Type GetProviderSpecificFieldType(int ordinal, Guid handle);

        [OperationContract]
        object GetProviderSpecificValue(int ordinal, Guid handle);

        [OperationContract]
        int GetProviderSpecificValues(object[] values, Guid handle);

        [OperationContract]
        String GetString(int ordinal, Guid handle);

        /// <summary>
        /// Reader properties such as Depth, IsClosed and RecordsAffected appear as Get methods,
        /// since a service contract exposes only methods as operations.
        /// </summary>
        [OperationContract]
        int GetDepth(Guid handle);

        [OperationContract]
        bool GetIsClosed(Guid handle);

        [OperationContract]
        int GetRecordsAffected(Guid handle);

        [OperationContract]
        int GetVisibleFieldCount(Guid handle);

        [OperationContract]
        DateTime GetDateTime(int ordinal, Guid handle);

        [OperationContract]
        decimal GetDecimal(int ordinal, Guid handle);

        [OperationContract]
        double GetDouble(int ordinal, Guid handle);

        [OperationContract]
        Single GetFloat(int ordinal, Guid handle);

        [OperationContract]
        int GetFieldCount(Guid handle);

        /// <summary>
        /// Stands in for the reader's indexer by ordinal; GetThisByName below covers the indexer by
        /// column name.
        /// </summary>
        [OperationContract]
        object GetThisByOrdinal(int ordinal, Guid handle);

        [OperationContract]
        object GetThisByName(string name, Guid handle);

        [OperationContract]
        bool GetHasRows(Guid handle);

    }
}
