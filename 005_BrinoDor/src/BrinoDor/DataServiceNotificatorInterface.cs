/*
 * Declares a WCF service contract of four void notification operations. Each takes a key as an
 * array of name and object pairs, a type string and a user identifier string.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace BrinoDor
{
    [ServiceContract]
    public interface DataServiceNotificatorInterface
    {
        /// <summary>
        /// All four operations share one parameter list, so the client's asynchronous contract
        /// mirrors each with one Begin and End pair.
        /// </summary>
        [OperationContract]
        void onEntityAdded(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier);

        [OperationContract]
        void onEntityDeleted(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier);

        [OperationContract]
        void onEntityChanged(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier);

        [OperationContract]
        void onEntityMaterialized(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier);
    }
}
