namespace ApplicationServer.Data.Archive
{
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.EntityClient;
    
    public partial class ArchiveDBEntities : ObjectContext
    {
        /// <summary>
        /// Looks up the named connection string "ArchiveDBEntities" in the application
        /// configuration; the second argument is the default container name used to resolve entity
        /// set names.
        /// </summary>
        public ArchiveDBEntities()
            : base("name=ArchiveDBEntities", "ArchiveDBEntities")
        {
            // Lazy loading is switched on in every constructor so the context behaves the same
            // however it was built.
            this.ContextOptions.LazyLoadingEnabled = true;
            // OnContextCreated runs last, after options are set, so a partial implementation sees
            // the final configuration. With no implementation the call is removed at compile time.
            OnContextCreated();
        }
    
        /// <summary>
        /// The string may be a full entity connection string or a "name=..." reference to
        /// configuration.
        /// </summary>
        public ArchiveDBEntities(string connectionString)
            : base(connectionString, "ArchiveDBEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }
    
        /// <summary>
        /// The context does not own the connection passed in here; the caller keeps it alive for as
        /// long as the context is used.
        /// </summary>
        public ArchiveDBEntities(EntityConnection connection)
            : base(connection, "ArchiveDBEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }
    
        partial void OnContextCreated();

        public ObjectSet<Tape_FilesArchive> Tape_FilesArchive
        {
            // The set is created on first access and cached, so repeated property reads return the
            // same ObjectSet instance.
            get { return _Tape_FilesArchive  ?? (_Tape_FilesArchive = CreateObjectSet<Tape_FilesArchive>("Tape_FilesArchive")); }
        }
        private ObjectSet<Tape_FilesArchive> _Tape_FilesArchive;

        public ObjectSet<Tape_Inbox> Tape_Inbox
        {
            get { return _Tape_Inbox  ?? (_Tape_Inbox = CreateObjectSet<Tape_Inbox>("Tape_Inbox")); }
        }
        private ObjectSet<Tape_Inbox> _Tape_Inbox;

        public ObjectSet<Tape_Media> Tape_Media
        {
            get { return _Tape_Media  ?? (_Tape_Media = CreateObjectSet<Tape_Media>("Tape_Media")); }
        }
        private ObjectSet<Tape_Media> _Tape_Media;

        #region AddTo Methods
    
        /// <summary>
        /// Deprecated Method for adding a new object to the Tape_FilesArchive EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToTape_FilesArchive(Tape_FilesArchive tape_FilesArchive)
        {
            // The entity set name must match the container's set name exactly; a mismatch fails at
            // runtime, not at compile time.
            base.AddObject("Tape_FilesArchive", tape_FilesArchive);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the Tape_Inbox EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToTape_Inbox(Tape_Inbox tape_Inbox)
        {
            base.AddObject("Tape_Inbox", tape_Inbox);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the Tape_Media EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToTape_Media(Tape_Media tape_Media)
        {
            base.AddObject("Tape_Media", tape_Media);
        }

        #endregion

    }
}
