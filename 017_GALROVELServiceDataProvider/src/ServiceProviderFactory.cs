/*
 * Hands out the provider's connection, command, parameter and permission types. Through
 * IServiceProvider it also returns the Entity Framework services singleton, and null for any other
 * service type.
 */
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Security;
using System.Security.Permissions;

namespace GALROVEL.ServiceDataProvider
{
    /// <summary>
    /// The ADO.NET factory registered under the invariant name GALROVEL.ServiceDataProvider.
    /// </summary>
    public class ServiceProviderFactory : DbProviderFactory, IServiceProvider
    {
        /// <summary>
        /// The single shared instance; ServiceConnection.DbProviderFactory returns it.
        /// </summary>
        public static readonly ServiceProviderFactory Instance = new ServiceProviderFactory();

        public override DbConnection CreateConnection()
        {
            return new ServiceConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new ServiceCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new ServiceDbParameter();
        }

        public override CodeAccessPermission CreatePermission(PermissionState state)
        {
            return new ServicePermission(state);
        }

        public object GetService(Type serviceType)
        {
            // Entity Framework asks for its provider services through this call:
            // typeof(DbProviderServices) yields ServiceProviderServices.Instance, and any other
            // type yields null.
            return serviceType == typeof(DbProviderServices) ? ServiceProviderServices.Instance : null;
        }
    }
}
