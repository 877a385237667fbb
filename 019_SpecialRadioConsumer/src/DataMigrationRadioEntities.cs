namespace SpecialRadioConsumer
{
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Core.Objects;

    /// <summary>
    /// The radio tape migration database (container DataMigrationRadioEntities, model DataMigrationRadioModel): which
    /// tapes were scanned, how far, and the file headers found on them. The radio twin of 020's DataMigrationEntities.
    /// </summary>
    public class DataMigrationRadioEntities : ObjectContext
    {
        public DataMigrationRadioEntities()
            : base("name=DataMigrationRadioEntities", "DataMigrationRadioEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        public DataMigrationRadioEntities(string connectionString)
            : base(connectionString, "DataMigrationRadioEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        public DataMigrationRadioEntities(EntityConnection connection)
            : base(connection, "DataMigrationRadioEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        public ObjectSet<Tape_FilesArchive> Tape_FilesArchive
        {
            get { return _Tape_FilesArchive ?? (_Tape_FilesArchive = base.CreateObjectSet<Tape_FilesArchive>("Tape_FilesArchive")); }
        }
        private ObjectSet<Tape_FilesArchive> _Tape_FilesArchive;

        public ObjectSet<Tape_Media> Tape_Media
        {
            get { return _Tape_Media ?? (_Tape_Media = base.CreateObjectSet<Tape_Media>("Tape_Media")); }
        }
        private ObjectSet<Tape_Media> _Tape_Media;
    }
}
