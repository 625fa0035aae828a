// Stand-in for System.Data.SQLite: the connection, command and exception types that the project
// calls, handing on to Mono.Data.Sqlite. As in the package, load_extension is refused until
// EnableExtensions(true) is called on the open connection. A column declared REAL is read as
// Double, as the package reads it (Mono.Data.Sqlite reads it as Single).
using System.Data.Common;
using System.Reflection;
using System.Runtime.InteropServices;
using Mono.Data.Sqlite;

namespace System.Data.SQLite
{
    /// <summary>
    /// A connection to an SQLite database.
    /// </summary>
    public class SQLiteConnection : DbConnection
    {
        private readonly SqliteConnection _inner;

        /// <summary>
        /// Sets Mono.Data.Sqlite's entry for the declared type REAL (Single there) to Double.
        /// </summary>
        static SQLiteConnection()
        {
            var names = (Array)typeof(SqliteConnection).Assembly.GetType("Mono.Data.Sqlite.SqliteConvert").GetField("_typeNames", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Func<DbType, object> real = dataType => Activator.CreateInstance(names.GetType().GetElementType(),
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { "REAL", dataType }, null);
            names.SetValue(real(DbType.Double), Array.IndexOf(names, real(DbType.Single)));
        }

        public SQLiteConnection(string connectionString)
        {
            _inner = new SqliteConnection(connectionString);
        }

        public override string ConnectionString
        {
            get { return _inner.ConnectionString; }
            set { _inner.ConnectionString = value; }
        }

        public override string Database { get { return _inner.Database; } }

        public override string DataSource { get { return _inner.DataSource; } }

        public override string ServerVersion { get { return _inner.ServerVersion; } }

        public override ConnectionState State { get { return _inner.State; } }

        public override void ChangeDatabase(string databaseName)
        {
            _inner.ChangeDatabase(databaseName);
        }

        public override void Close()
        {
            _inner.Close();
        }

        public override void Open()
        {
            _inner.Open();
        }

        /// <summary>
        /// Allows or refuses load_extension on the open database.
        /// </summary>
        public void EnableExtensions(bool enable)
        {
            var sql = typeof(SqliteConnection).GetField("_sql", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_inner);
            var handle = sql.GetType().GetField("_sql", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sql);
            var db = (IntPtr)handle.GetType().GetField("handle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(handle);
            sqlite3_enable_load_extension(db, enable ? 1 : 0);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return _inner.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SQLiteCommand(_inner.CreateCommand());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }

        [DllImport("sqlite3")]
        private static extern int sqlite3_enable_load_extension(IntPtr db, int onoff);
    }

    /// <summary>
    /// A command on an SQLite connection; failures are raised as SQLiteException.
    /// </summary>
    public class SQLiteCommand : DbCommand
    {
        private readonly SqliteCommand _inner;

        internal SQLiteCommand(SqliteCommand inner)
        {
            _inner = inner;
        }

        public override string CommandText
        {
            get { return _inner.CommandText; }
            set { _inner.CommandText = value; }
        }

        public override int CommandTimeout
        {
            get { return _inner.CommandTimeout; }
            set { _inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return _inner.CommandType; }
            set { _inner.CommandType = value; }
        }

        public override bool DesignTimeVisible
        {
            get { return _inner.DesignTimeVisible; }
            set { _inner.DesignTimeVisible = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return _inner.UpdatedRowSource; }
            set { _inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return _inner.Connection; }
            // Assigning a connection throws here, while System.Data.SQLite lets this setter move a
            // command to another connection.
            set { throw new NotSupportedException("A command stays on the connection that created it."); }
        }

        protected override DbParameterCollection DbParameterCollection { get { return _inner.Parameters; } }

        protected override DbTransaction DbTransaction
        {
            get { return _inner.Transaction; }
            set { _inner.Transaction = (SqliteTransaction)value; }
        }

        public override void Cancel()
        {
            _inner.Cancel();
        }

        public override void Prepare()
        {
            Run(() => { _inner.Prepare(); return 0; });
        }

        protected override DbParameter CreateDbParameter()
        {
            // This hands out Mono.Data.Sqlite's SqliteParameter, not the package's
            // SQLiteParameter.
            return _inner.CreateParameter();
        }

        public override int ExecuteNonQuery()
        {
            return Run(_inner.ExecuteNonQuery);
        }

        public override object ExecuteScalar()
        {
            return Run(_inner.ExecuteScalar);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // The reader returned is Mono.Data.Sqlite's SqliteDataReader, not an SQLiteDataReader.
            // Only the execute call itself goes through Run, so errors raised later while rows are
            // read still come out as SqliteException.
            return Run(() => _inner.ExecuteReader(behavior));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }

        private static T Run<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (SqliteException ex)
            {
                throw new SQLiteException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// An error reported by SQLite.
    /// </summary>
    public class SQLiteException : DbException
    {
        /// <summary>
        /// Unlike the package's SQLiteException, this one carries no SQLite result code, only the
        /// message and the inner exception.
        /// </summary>
        public SQLiteException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
