/*
 * Runs a non-query command text and its parameters through the query manager as soon as it is
 * constructed, and keeps the row count.
 */
using DataServiceInterface;

namespace DataService.CommandResolver
{
    class ServiceDataExecutor
    {
        public ServiceDataExecutor(string commandText, ServiceParameter[] dbParameterCollection, IDataServiceQueryManager dataServiceQueryManager)
        {
            RowsAffected = dataServiceQueryManager.ExecuteNonQuery(commandText, dbParameterCollection);
        }

        public int RowsAffected { get; set; }
    }
}
