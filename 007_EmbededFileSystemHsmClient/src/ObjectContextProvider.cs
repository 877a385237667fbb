using System.Data.Entity.Core.EntityClient;
using DataToBusinessSynthesizer;
using QueryManagerCacheAndNotification;

namespace EmbededFileSystemHsmClient
{
    public class ObjectContextProvider : IObjectContextProvider
    {
        private readonly bool _firstOrsecond;
        
        /// <summary>
        /// Main passes true for the main window and false for the message consumer. Each value
        /// selects its own connection string.
        /// </summary>
        public ObjectContextProvider(bool firstOrsecond)
        {
            _firstOrsecond = firstOrsecond;
        }
        
        public ObjectContextAware GetObjectContext()
        {
            // Each call builds a new connection and context, and the caller owns and disposes
            // them.
            return new BackupSolutionEntities(
                new EntityConnection(Setting.Setting.Settings.GetEntityConnectionStr(_firstOrsecond)), new UserIdentityProvider());
        }
    }
}
