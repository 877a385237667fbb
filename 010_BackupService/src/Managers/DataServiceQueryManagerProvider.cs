/*
 * Builds per-user data sessions and encrypts secrets stored on entities. GetNewQueryManager opens
 * an entity context on the configured connection string for a named user and wraps it in a
 * QueryManager. It hands that context to the DataToBusinessSynthesizer, adds an authorization
 * filterer and a file-system filterer, and returns everything behind the nested
 * DataServiceQueryManager, which forwards its data calls to that QueryManager. DataSecurityAware
 * is one shared instance that registers with a synthesizer and, when Agent, AgentResource,
 * CommandAgent or User entities are added or changed, replaces one secret field with TripleDES
 * ciphertext in Base64. Its static and instance helpers encrypt or decrypt such strings with the
 * same IV and key.
 */
using BackupService.AgentNamespace;
using BackupService.Data;
using BackupService.ExpressionFilterer;
using BackupService.Properties;
using DataService;
using DataServiceInterface;
using QueryManagerCacheAndNotification;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;

namespace BackupService.Managers
{

    /// <summary>
    /// Holds the collaborators shared by every session that GetNewQueryManager builds; it keeps no
    /// per-session state, so each call returns an independent session with its own context and
    /// connection.
    /// </summary>
    public class DataServiceQueryManagerProvider : IQueryManagerProvider
    {
        private readonly AgentManager _agentManager;
        private readonly DataToBusinessSynthesizer.DataToBusinessSynthesizer _dataToBusinessSynthesizer;
        private readonly AuthorizationManager _authorizationManager;
        
        public DataServiceQueryManagerProvider(AgentManager agentManager, DataToBusinessSynthesizer.DataToBusinessSynthesizer dataToBusinessSynthesizer, AuthorizationManager authorizationManager)
        {
            _agentManager = agentManager;
            _dataToBusinessSynthesizer = dataToBusinessSynthesizer;
            _authorizationManager = authorizationManager;
        }

        /// <summary>
        /// Adapter exposing a QueryManager through IDataServiceQueryManager and carrying the
        /// caller's name and password; it owns the wrapped QueryManager and disposes it in Dispose.
        /// </summary>
        private class DataServiceQueryManager : IDataServiceQueryManager
        {

            public IQueryable<T> GetIQueryable<T>(string[] includes) where T : class
            {
                return _queryManager.GetIQueryable<T>(includes);
            }

            /// <summary>
            /// Forwarded straight to the QueryManager, so setting it here changes the wrapped
            /// manager's notification behaviour; GetNewQueryManager sets it to true on every new
            /// session.
            /// </summary>
            public bool DontSendNotify { 
                get { return _queryManager.DontSendNotify; }
                set { _queryManager.DontSendNotify = value; }
            }

            public void SendNotifyNow()
            {
                _queryManager.SendNotifyNow();
            }

            public int ExecuteNonQuery(string text, ServiceParameter[] dbParameters)
            {
                // Names and other metadata of each ServiceParameter are dropped; only the Values
                // reach the QueryManager, in array order. A null dbParameters array makes Select
                // throw ArgumentNullException.
                return _queryManager.ExecuteNonQuery(text, dbParameters.Select(parameter => (object)parameter.Value).ToArray());
            }

            public Guid? TransactionId { get; set; }

            public string User
            {
                get { return _user; }
            }

            public string UserImp { get; set; }

            public string PassImper { get; set; }

            public string Pass
            {
                get { return _pass; }
            }
            public string Domain { get; set; }
            public bool RunWithImpersonation { get; set; }
            public bool Disposed { get; set; }

            public IEnumerable ExecuteStoredQuery(string text, ServiceParameter[] dbParameters, out Type type)
            {
                // Uses the same parameter projection as ExecuteNonQuery; the element type of the
                // returned sequence comes back from the QueryManager through the out parameter.
                return _queryManager.ExecuteStoredQuery(text, dbParameters.Select(parameter => (object)parameter.Value).ToArray(), out type);
            }

            private readonly string _user;
            private QueryManager _queryManager;
            private readonly string _pass;

            /// <summary>
            /// The password is only stored for the Pass property; nothing here uses it to open the
            /// connection.
            /// </summary>
            public DataServiceQueryManager(QueryManager queryManager, string user, string pass)
            {
                Disposed = false;
                this._queryManager = queryManager;
                this._user = user;
                _pass = pass;
            }

            public IQueryable<T> GetIQueryable<T>() where T : class
            {
                return _queryManager.GetIQueryable<T>();
            }

            public IQueryable<T> GetIQueryable<T>(BaseQueryManager.BaseParameterExpressionAndMergeOption baseParameterExpressionAndMergeOption) where T : class
            {
                return _queryManager.GetIQueryable<T>(baseParameterExpressionAndMergeOption);
            }

            public void Add(object addedObject)
            {
                _queryManager.Add(addedObject);
            }

            public int SaveChanges()
            {
                int returndValue = _queryManager.SaveChanges();
                return returndValue;
            }

            public void Delete(object deletedObject)
            {
                _queryManager.Delete(deletedObject);
            }

            public Type GetTypeFromObjectContextAssembly(string typeName)
            {
                return _queryManager.GetTypeFromObjectContextAssembly(typeName);
            }

            public Expression GetExpression(Type type)
            {
                // Calls the parameterless generic GetIQueryable for a type known only at run time:
                // GetMethod with an empty Type array picks the overload with no parameters,
                // MakeGenericMethod closes it over type, and Invoke runs it on _queryManager.
                // Example: type typeof(Agent) runs GetIQueryable<Agent>() and returns the root
                // Expression of that query.
                return
                    ((IQueryable)
                     (typeof (QueryManager).GetMethod("GetIQueryable", new Type[] {}).MakeGenericMethod(new Type[] {type}).
                          Invoke(_queryManager, null))).Expression;
            }

            /// <summary>
            /// CreateQuery and Execute pass expression trees, such as ones built on GetExpression's
            /// root, to the QueryManager unchanged.
            /// </summary>
            public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
            {
                return _queryManager.CreateQuery<TElement>(expression);
            }

            public IQueryable CreateQuery(Expression expression)
            {
                return _queryManager.CreateQuery(expression);
            }

            public TResult Execute<TResult>(Expression expression)
            {
                return _queryManager.Execute<TResult>(expression);
            }

            public object Execute(Expression expression)
            {
                return _queryManager.Execute(expression);
            }


            public void Dispose()
            {
                // Disposed is set only when a QueryManager is present; _queryManager is not
                // cleared afterwards, so a second call forwards Dispose again.
                if (_queryManager != null)
                {
                    Disposed = true;
                    _queryManager.Dispose();
                }
            }

        }

        /// <summary>
        /// Order matters here: the context's connection is opened, the context goes to the
        /// synthesizer, and then the filterers are attached before the caller receives the session.
        /// </summary>
        public IDataServiceQueryManager GetNewQueryManager(string name, string pass)
        {
            // Each call builds a fresh context and connection from
            // Settings.Default.connectionString; the ServiceUserIdentityProvider ties the context
            // to name, not to pass.
            BackupSolutionEntities dataEntities = new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Settings.Default.connectionString), new ServiceUserIdentityProvider(name));
            // SQLite: the session's commands and its transaction run on one connection, open for the session.
            dataEntities.Connection.Open();

            QueryManager result = new QueryManager(dataEntities);

            // Hands the new context to the shared synthesizer before any query runs on it.
            _dataToBusinessSynthesizer.registerNewDataChangesBroker(dataEntities);
            // Both filterers receive the same QueryManager and context they are attached to; they
            // are registered in this order, authorization first.
            result.RegisterQueryFilterer(new AuthorizationExpressionFilterer(result, _authorizationManager, dataEntities));
            result.RegisterQueryFilterer(new AnotherFileSystemExpressionFilterer(result, _agentManager, _authorizationManager, dataEntities));
            
            // Notifications start switched off for every session; callers can set DontSendNotify
            // back or call SendNotifyNow.
            return new DataServiceQueryManager(result, name, pass) { DontSendNotify = true };
        }
    }
    public class CommandAgentManager
    {
        public CommandAgentManager()
        {

        }

        internal void executePostCommand(RunningJobRequest item)
        {
            
        }

        internal void executeFailCommand(RunningJobRequest item)
        {
           
        }

        internal void executePreCommand(RunningJobRequest item)
        {
            
        }
    }
    /// <summary>
    /// Encrypts secret fields as entities pass through the synthesizer and offers helpers that
    /// encrypt and decrypt in the same way.
    /// </summary>
    internal class DataSecurityAware : QueryManagerCacheAndNotification.DataChangesAwareInterface
    {
        

        /// <summary>
        /// IV and key are shared by every encrypt and decrypt path in this class; changing either
        /// leaves values already stored with the old pair unreadable by these methods.
        /// </summary>
        private static byte[] IV = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
        private static byte[] key = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };

        DataToBusinessSynthesizer.DataToBusinessSynthesizer dataToBusinessSynthesizer;

        /// <summary>
        /// Holds the one instance handed out by createInstance.
        /// </summary>
        static DataSecurityAware dsa;

       
       

        /// <summary>
        /// The first call creates the instance and registers its handlers; later calls return that
        /// instance and ignore their argument, so the handlers are registered only once.
        /// </summary>
        public static DataSecurityAware createInstance(DataToBusinessSynthesizer.DataToBusinessSynthesizer dataToBusinessSynthesizer)
        {
            if (dsa != null)
            {
                return dsa;
            }
            return dsa = new DataSecurityAware(dataToBusinessSynthesizer);
        }
        /// <summary>
        /// Registers onAddingEntity and onChangingEntity for four entity names under the tag
        /// DataSecurityAware. The names must match the typeOfValue strings tested in those
        /// handlers, since a mismatch would leave that entity's field unencrypted.
        /// </summary>
        protected DataSecurityAware(DataToBusinessSynthesizer.DataToBusinessSynthesizer dataToBusinessSynthesizer)
        {
            this.dataToBusinessSynthesizer = dataToBusinessSynthesizer;
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("Agent", onAddingEntity, "DataSecurityAware");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("Agent", onChangingEntity, "DataSecurityAware");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("AgentResource", onAddingEntity, "DataSecurityAware");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("AgentResource", onChangingEntity, "DataSecurityAware");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("CommandAgent", onAddingEntity, "DataSecurityAware");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("CommandAgent", onChangingEntity, "DataSecurityAware");
            dataToBusinessSynthesizer.registerDelegatorForAddingOnEntity("User", onAddingEntity, "DataSecurityAware");
            dataToBusinessSynthesizer.registerDelegatorForChangingOnEntity("User", onChangingEntity, "DataSecurityAware");   
        }



        /// <summary>
        /// Reverses SEncryptString by Base64-decoding, decrypting with the shared IV and key, and
        /// reading UTF-8. Input that is not valid Base64 throws FormatException; ciphertext made
        /// with another key or IV normally fails padding removal with a CryptographicException.
        /// </summary>
        public static string SDecryptString(string str)
        {
            using (TripleDESCryptoServiceProvider desProvider = new TripleDESCryptoServiceProvider())
            {
                desProvider.IV = IV;
                desProvider.Key = key;

                ICryptoTransform desEncrypter = desProvider.CreateDecryptor();
                byte[] buffer = Convert.FromBase64String(str);
                buffer = desEncrypter.TransformFinalBlock(buffer, 0, buffer.Length);
                return Encoding.UTF8.GetString(buffer);
            }
        }
        /// <summary>
        /// Instance twin of SDecryptString with identical steps, so either one decrypts what the
        /// encrypt methods or the handlers produced.
        /// </summary>
        public string DecryptString(string str)
        {
            using (TripleDESCryptoServiceProvider desProvider = new TripleDESCryptoServiceProvider())
            {
                desProvider.IV = IV;
                desProvider.Key = key;

                ICryptoTransform desEncrypter = desProvider.CreateDecryptor();
                byte[] buffer = Convert.FromBase64String(str);
                buffer = desEncrypter.TransformFinalBlock(buffer, 0, buffer.Length);
                return Encoding.UTF8.GetString(buffer);
            }
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes in the provider's default CBC mode with PKCS7 padding and
        /// returns Base64. Example: a 10-byte password pads to 16 bytes of ciphertext, which Base64
        /// writes as 24 characters; a 5-byte one pads to 8 bytes and 12 characters.
        /// </summary>
        public string EncryptString(string str)
        {
            using (TripleDESCryptoServiceProvider desProvider = new TripleDESCryptoServiceProvider())
            {
                desProvider.IV = IV;
                desProvider.Key = key;

                ICryptoTransform desEncrypter = desProvider.CreateEncryptor();
                byte[] buffer = Encoding.UTF8.GetBytes(str);
                buffer = desEncrypter.TransformFinalBlock(buffer, 0, buffer.Length);
                return Convert.ToBase64String(buffer);
            }
        }

        /// <summary>
        /// Static twin of EncryptString; because the IV is fixed, the same plaintext always yields
        /// the same Base64 string.
        /// </summary>
        public static string SEncryptString(string str)
        {
            using (TripleDESCryptoServiceProvider desProvider = new TripleDESCryptoServiceProvider())
            {
                desProvider.IV = IV;
                desProvider.Key = key;

                ICryptoTransform desEncrypter = desProvider.CreateEncryptor();
                byte[] buffer = Encoding.UTF8.GetBytes(str);
                buffer = desEncrypter.TransformFinalBlock(buffer, 0, buffer.Length);
                return Convert.ToBase64String(buffer);
            }
        }

        /// <summary>
        /// Replaces the one secret field of a new entity with its Base64 ciphertext, mutating the
        /// object passed in; any other typeOfValue leaves the object untouched. A null field makes
        /// Encoding.UTF8.GetBytes throw ArgumentNullException.
        /// </summary>
        public void onAddingEntity(object value, string typeOfValue, string userUniqueIdentifier)
        {
            using (TripleDESCryptoServiceProvider desProvider = new TripleDESCryptoServiceProvider())
            {
                desProvider.IV = IV;
                desProvider.Key = key;

                var desEncrypter = desProvider.CreateEncryptor();
                // typeOfValue alone decides the cast, so a value whose runtime type does not match
                // that name throws InvalidCastException.
                if (typeOfValue == "Agent")
                {
                    byte[] buffer = Encoding.UTF8.GetBytes(((Agent)value).AgentServiceHostPassword);
                    buffer = desEncrypter.TransformFinalBlock(buffer, 0, buffer.Length);
                    ((Agent)value).AgentServiceHostPassword = Convert.ToBase64String(buffer);
                }
                else if (typeOfValue == "AgentResource")
                {
                    byte[] buffer = Encoding.UTF8.GetBytes(((AgentResource)value).AgentResourcePassword);
                    buffer = desEncrypter.TransformFinalBlock(buffer, 0, buffer.Length);
                    ((AgentResource)value).AgentResourcePassword = Convert.ToBase64String(buffer);
                }
                else if (typeOfValue == "CommandAgent")
                {
                    byte[] buffer = Encoding.UTF8.GetBytes(((CommandAgent)value).CommandAgentConnectionString);
                    buffer = desEncrypter.TransformFinalBlock(buffer, 0, buffer.Length);
                    ((CommandAgent)value).CommandAgentConnectionString = Convert.ToBase64String(buffer);
                }
                else if (typeOfValue == "User")
                {
                    byte[] buffer = Encoding.UTF8.GetBytes(((User)value).UserPassword);
                    buffer = desEncrypter.TransformFinalBlock(buffer, 0, buffer.Length);
                    ((User)value).UserPassword = Convert.ToBase64String(buffer);
                }

            }

        }

        /// <summary>
        /// Not registered in the constructor; calling it throws NotSupportedException, as do the
        /// other handlers below that are not registered.
        /// </summary>
        public void onDeletingEntity(object value, string typeOfValue, string userUniqueIdentifier)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Encrypts the field on currentValue only when it differs from oldValue, compared by
        /// string value. This keeps an unchanged field, already stored as ciphertext, from being
        /// encrypted a second time. Example: if old and current both hold the stored ciphertext,
        /// nothing runs; if current holds a newly typed password, it is replaced by its Base64
        /// ciphertext once.
        /// </summary>
        public void onChangingEntity(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {
            using (TripleDESCryptoServiceProvider desProvider = new TripleDESCryptoServiceProvider())
            {
                desProvider.IV = IV;
                desProvider.Key = key;

                var desEncrypter = desProvider.CreateEncryptor();
                if (typeOfValue == "Agent")
                {

                    if (((Agent)oldValue).AgentServiceHostPassword != ((Agent)currentValue).AgentServiceHostPassword)
                    {
                        byte[] buffer = Encoding.UTF8.GetBytes(((Agent)currentValue).AgentServiceHostPassword);
                        buffer = desEncrypter.TransformFinalBlock(buffer, 0, buffer.Length);
                        ((Agent)currentValue).AgentServiceHostPassword = Convert.ToBase64String(buffer);
                    }
                }
                else if (typeOfValue == "AgentResource")
                {

                    if (((AgentResource)oldValue).AgentResourcePassword != ((AgentResource)currentValue).AgentResourcePassword)
                    {
                        byte[] buffer = Encoding.UTF8.GetBytes(((AgentResource)currentValue).AgentResourcePassword);
                        buffer = desEncrypter.TransformFinalBlock(buffer, 0, buffer.Length);
                        ((AgentResource)currentValue).AgentResourcePassword = Convert.ToBase64String(buffer);
                    }
                }
                else if (typeOfValue == "CommandAgent")
                {
                    if (((CommandAgent)oldValue).CommandAgentConnectionString != ((CommandAgent)currentValue).CommandAgentConnectionString)
                    {
                        byte[] buffer = Encoding.UTF8.GetBytes(((CommandAgent)currentValue).CommandAgentConnectionString);
                        buffer = desEncrypter.TransformFinalBlock(buffer, 0, buffer.Length);
                        ((CommandAgent)currentValue).CommandAgentConnectionString = Convert.ToBase64String(buffer);
                    }
                }
                else if (typeOfValue == "User")
                {
                    if (((User)oldValue).UserPassword != ((User)currentValue).UserPassword)
                    {
                        byte[] buffer = Encoding.UTF8.GetBytes(((User)currentValue).UserPassword);
                        buffer = desEncrypter.TransformFinalBlock(buffer, 0, buffer.Length);
                        ((User)currentValue).UserPassword = Convert.ToBase64String(buffer);
                    }
                }

            }

        }

        public void onMaterializingEntity(object entity, string typeOfValue, string userUniqueIdentifier)
        {
            throw new NotSupportedException();
        }
        public void onEntityAdded(object value, string typeOfValue, string userUniqueIdentifier)
        {
            throw new NotSupportedException();
        }

        public void onEntityDeleted(object value, string typeOfValue, string userUniqueIdentifier)
        {
            throw new NotSupportedException();
        }

        public void onEntityChanged(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {
            throw new NotSupportedException();
        }

        public void onEntityMaterialized(object entity, string typeOfValue, string userUniqueIdentifier)
        {
            throw new NotSupportedException();
        }
    }
}
