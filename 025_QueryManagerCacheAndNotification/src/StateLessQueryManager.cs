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

        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<IObjectContextProvider, StateLessQueryManager> Managers =
            new System.Runtime.CompilerServices.ConditionalWeakTable<IObjectContextProvider, StateLessQueryManager>();

        /// <summary>
        /// One manager a provider, so that queries made by separate calls (a Union of two sources)
        /// are bound by the same manager.
        /// </summary>
        public static StateLessQueryManager Create(IObjectContextProvider objectContextProvider)
        {
            return Managers.GetValue(objectContextProvider, o => new StateLessQueryManager(o));
        }

        protected override ObjectContextAware ContextForQuery()
        {
            return _objectContextProvider.GetObjectContext();
        }
    }
}
