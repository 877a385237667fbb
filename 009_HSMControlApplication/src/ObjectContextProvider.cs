using System.Data.Entity.Core.EntityClient;
using DataToBusinessSynthesizer;
using QueryManagerCacheAndNotification;

namespace HSMControlApplication
{
    public class ObjectContextProvider : IObjectContextProvider
    {
        /// <summary>
        /// Each call builds a new connection and context through the data service provider; the
        /// caller owns and disposes them.
        /// </summary>
        public ObjectContextAware GetObjectContext()
        {
            return new BackupSolutionEntities(
                new EntityConnection(Setting.Setting.Settings.EntityConnectionString), new UserIdentityProvider());
        }
    }
}
