/*
 * Gives each use its own temporary folder as |DataDirectory| and builds one SQLite file per name
 * from the matching .sql script in the test's base directory. Dispose clears the SQLite connection
 * pools so no pooled connection still holds a file, then deletes the folder.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace LegacyFileSystems.Tests
{
    /// <summary>
    /// A fresh folder for the |DataDirectory| of the connection strings, with the databases made from the shipped schema scripts.
    /// </summary>
    public sealed class Databases : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "legacy-db-" + Guid.NewGuid().ToString("N"));

        public Databases(params string[] names)
        {
            Directory.CreateDirectory(Folder);
            // Must be set before any entity context opens a connection string that uses
            // |DataDirectory|.
            AppDomain.CurrentDomain.SetData("DataDirectory", Folder + Path.DirectorySeparatorChar);
            foreach (var name in names)
                using (var connection = new SQLiteConnection("data source=" + Path.Combine(Folder, name + ".sqlite")))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        // The whole script runs as one command, so it can hold several statements.
                        command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".sql"));
                        command.ExecuteNonQuery();
                    }
                }
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            Directory.Delete(Folder, true);
        }
    }
}
