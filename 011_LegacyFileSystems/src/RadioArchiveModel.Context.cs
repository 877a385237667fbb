/*
 * Object context for a radio archive store that exposes one entity set, Archive. Each constructor
 * enables lazy loading before calling the partial OnContextCreated hook, so the hook sees that
 * setting already applied. The set is created on first access and cached in its field, so repeated
 * reads return the same ObjectSet.
 */
namespace LegacyFileSystems
{
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.EntityClient;
    
    public partial class RadioArchiveEntities : ObjectContext
    {
        public RadioArchiveEntities()
            : base("name=RadioArchiveEntities", "RadioArchiveEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }
    
        public RadioArchiveEntities(string connectionString)
            : base(connectionString, "RadioArchiveEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }
    
        public RadioArchiveEntities(EntityConnection connection)
            : base(connection, "RadioArchiveEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }
    
        partial void OnContextCreated();

        public ObjectSet<Archive> Archive
        {
            // The null-coalescing assignment builds the set on first read; later reads reuse the
            // cached instance.
            get { return _Archive  ?? (_Archive = CreateObjectSet<Archive>("Archive")); }
        }
        private ObjectSet<Archive> _Archive;

        #region AddTo Methods
    
        /// <summary>
        /// Deprecated Method for adding a new object to the Archive EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToArchive(Archive archive)
        {
            // Adds the entity to the Archive set in the Added state; nothing is written until the
            // context saves.
            base.AddObject("Archive", archive);
        }

        #endregion

    }
}
