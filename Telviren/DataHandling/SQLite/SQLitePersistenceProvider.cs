/*
 * Opens a SQLite connection and prepares it for spatial queries: Open turns on foreign keys, loads
 * mod_spatialite, then creates spatial metadata if the database has no schema objects yet. The
 * connection is held in the inherited Connection property, which Dispose releases and clears.
 * Query building goes to an SQLiteSQLBuilder bound to this provider, and inserted ids come from
 * last_insert_rowid.
 */
using System.Data.Common;

namespace Telviren.DataHandling.SQLite
{
    using System;
    using System.Data.SQLite;
    using SQL;
    using SQL.Queries;

    public class SQLitePersistenceProvider : SQLPersistenceProvider<SQLiteSqlDialectProvider>
    {
        public void Open(string path)
        {
            Connection = new SQLiteConnection("Data Source=" + path);
            Connection.Open();

            // SQLite keeps foreign key enforcement off per connection, so it has to be turned on
            // after each open.
            ExecuteNonQuery("PRAGMA foreign_keys = ON");

            LoadAvailableExtensions();
            // Must run after LoadAvailableExtensions, because InitSpatialMetadata is a SpatiaLite
            // function.
            InitializeSpatialite();
        }

        public void OpenInMemory()
        {
            // The ":memory:" data source gives a private database that disappears when the
            // connection closes.
            Open(":memory:");
        }

        private void LoadAvailableExtensions()
        {
            try
            {
                ((SQLiteConnection)Connection).EnableExtensions(true);
                ExecuteNonQuery("select load_extension('mod_spatialite.dll')");
            }
            catch (SQLiteException ex)
            {
                throw new SQLiteException("Could not load extension mod_spatialite. Please ensure it is available in "
                                          + System.Environment.CurrentDirectory, ex);
            }
        }

        private void InitializeSpatialite()
        {
            using (var cmd = Connection.CreateCommand())
            {
                cmd.CommandText = "SELECT Count(*) FROM sqlite_master;";
                // An empty sqlite_master means a new database, so the metadata tables are created
                // once and an existing file keeps its own.
                if ((long)cmd.ExecuteScalar() == 0)
                {
                    using (var cmd2 = Connection.CreateCommand())
                    {
                        cmd2.CommandText = "SELECT InitSpatialMetadata();";
                        cmd2.ExecuteNonQuery();
                    }
                }
            }
        }

        public override void Dispose()
        {
            if (Connection != null)
            {
                Connection.Dispose();
                // Clearing the property makes a second Dispose call do nothing.
                Connection = null;
            }
        }

        protected override SQLBuilder GetSqlBuilder()
        {
            return new SQLiteSQLBuilder(this);
        }

        protected DbCommand GetLastInsertedIdCommand<T>()
        {
            var command = Connection.CreateCommand();
            command.CommandText = "select last_insert_rowid();";
            return command;
        }

        public override long GetLastInsertedId<T>()
        {
            return (long)ExecuteScalar("select last_insert_rowid();");
        }
    }
}
