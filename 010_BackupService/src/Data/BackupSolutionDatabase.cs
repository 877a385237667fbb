namespace BackupService.Data
{
    using System.Data.Entity.Core.EntityClient;
    using System.Data.SQLite;
    using System.IO;

    /// <summary>
    /// Creates the server's SQLite database: when the file that an entity connection string names does
    /// not exist, it is created and the schema script shipped in this assembly (Data/BackupSolution.sql)
    /// runs on it, in one transaction.
    /// </summary>
    public static class BackupSolutionDatabase
    {
        public static void CreateIfMissing(string entityConnectionString)
        {
            var store = new SQLiteConnectionStringBuilder(new EntityConnectionStringBuilder(entityConnectionString).ProviderConnectionString);
            if (File.Exists(store.DataSource))
                return;
            string script;
            using (var stream = typeof(BackupSolutionDatabase).Assembly.GetManifestResourceStream("Data.BackupSolution.sql"))
            using (var reader = new StreamReader(stream))
                script = reader.ReadToEnd();
            using (var connection = new SQLiteConnection(store.ConnectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                using (var command = new SQLiteCommand(script, connection, transaction))
                {
                    command.ExecuteNonQuery();
                    transaction.Commit();
                }
            }
        }
    }
}
