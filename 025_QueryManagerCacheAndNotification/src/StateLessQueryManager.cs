using DataToBusinessSynthesizer;

namespace QueryManagerCacheAndNotification
{
    /// <summary>
    /// Queries that keep no context between them: each query runs on a new context of the provider.
    /// </summary>
    public class StateLessQueryManager : BaseQueryManager
    {
        private readonly IObjectContextProvider _objectContextProvider;

        private StateLessQueryManager(IObjectContextProvider objectContextProvider)
        {
            _objectContextProvider = objectContextProvider;
        }

        public static StateLessQueryManager Create(IObjectContextProvider objectContextProvider)
        {
            return new StateLessQueryManager(objectContextProvider);
        }

        protected override ObjectContextAware ContextForQuery()
        {
            return _objectContextProvider.GetObjectContext();
        }
    }
}
