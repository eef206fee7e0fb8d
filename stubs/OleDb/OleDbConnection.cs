// Stand-in for the Access database engine's OLE DB provider, which these machines lack: the
// System.Data.OleDb classes with only the members the library calls. Each .mdb path is an SQLite 3
// file opened through Mono.Data.Sqlite; JetSql brings the Jet SQL the library sends to SQLite and
// JetValues gives the values back typed as the Access provider gives them.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : IDisposable
    {
        internal SqliteConnection sqlite;
        internal OleDbTransaction pending;

        /// <summary>True on SQL Server (the TSql stand-in), false on an Access file or workbook.</summary>
        internal bool Server { get; private set; }

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }

        public ConnectionState State => sqlite == null ? ConnectionState.Closed : ConnectionState.Open;

        /// <summary>A keyword of the connection string ("Data Source", "Extended Properties" ...), or null.</summary>
        internal string Setting(string keyword)
        {
            foreach (string part in (ConnectionString ?? "").Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && string.Equals(part.Substring(0, eq).Trim(), keyword, StringComparison.OrdinalIgnoreCase))
                    return part.Substring(eq + 1).Trim();
            }
            return null;
        }

        public void Open()
        {
            if (sqlite != null)
                throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
            Server = TSql.IsServer(Setting("Provider"));
            if (Server)
            {
                sqlite = TSql.Open(Setting("Initial Catalog"));
                TSql.Register(this);
                return;
            }
            string source = Setting("Data Source") ?? "";
            string path = JetSql.ActualPath(source);
            if (!File.Exists(path))
                throw new OleDbException("Could not find file '" + source + "'.", OleDbException.E_FAIL);
            bool workbook = (Setting("Extended Properties") ?? "").IndexOf("excel", StringComparison.OrdinalIgnoreCase) >= 0;
            sqlite = workbook ? JetWorkbook.Open(path) : JetSql.Open(path);
        }

        public void Close()
        {
            pending?.Rollback();
            sqlite?.Dispose();
            sqlite = null;
        }

        public void Dispose() => Close();

        public OleDbTransaction BeginTransaction()
        {
            if (sqlite == null)
                throw new InvalidOperationException("BeginTransaction requires an open and available Connection.");
            if (pending != null)
                throw new InvalidOperationException("OleDbConnection does not support parallel transactions.");
            pending = new OleDbTransaction(this, sqlite.BeginTransaction(IsolationLevel.ReadCommitted));
            return pending;
        }

        /// <summary>
        /// Closed connections let go of their files: a closed SQLite connection holds its file (and
        /// its -wal) until the commands run on it are finalized, as a pooled connection does.
        /// </summary>
        public static void ReleaseObjectPool()
        {
            // Unlike the real method, which only marks the provider's pool for release, this stub
            // forces a full garbage collection and waits for finalizers.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public DataTable GetSchema(string collectionName) => GetSchema(collectionName, null);

        /// <summary>The "Tables" and "Columns" schema rows, filtered by table (and column) name as the restrictions give.</summary>
        public DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            // Only the table name (index 2) and, for Columns, the column name (index 3) restrict
            // the rows. The real provider also filters on catalog and schema, and for Tables reads
            // index 3 as the table type, which this stub ignores.
            string table = restrictionValues != null && restrictionValues.Length > 2 ? restrictionValues[2] : null;
            string column = restrictionValues != null && restrictionValues.Length > 3 ? restrictionValues[3] : null;
            var result = new DataTable(collectionName);
            foreach (string name in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME" })
                result.Columns.Add(name);
            // Any collection name other than Columns gets the Tables shape here, where the real
            // connection throws ArgumentException for an unknown name. Both shapes also lack most
            // of the real columns.
            bool columns = string.Equals(collectionName, "Columns", StringComparison.OrdinalIgnoreCase);
            if (columns)
            {
                result.Columns.Add("COLUMN_NAME");
                result.Columns.Add("ORDINAL_POSITION", typeof(long));
                result.Columns.Add("DATA_TYPE", typeof(int));
                result.Columns.Add("CHARACTER_MAXIMUM_LENGTH", typeof(long));
            }
            else
                result.Columns.Add("TABLE_TYPE");
            foreach (string name in JetSql.TableNames(sqlite))
            {
                if (table != null && !string.Equals(name, table, StringComparison.OrdinalIgnoreCase))
                    continue;
                if (!columns)
                {
                    result.Rows.Add(null, null, name, "TABLE");
                    continue;
                }
                int ordinal = 0;
                foreach (KeyValuePair<string, string> col in JetSql.Columns(sqlite, name))
                {
                    ordinal++;
                    if (column != null && !string.Equals(col.Key, column, StringComparison.OrdinalIgnoreCase))
                        continue;
                    Type type = JetValues.FieldType(col.Value);
                    object length = type == typeof(string) ? (object)JetValues.ColumnSize(col.Value) : DBNull.Value;
                    result.Rows.Add(null, null, name, col.Key, ordinal, JetValues.OleDbTypeCode(type), length);
                }
            }
            return result;
        }
    }

    public sealed class OleDbTransaction : IDisposable
    {
        private readonly OleDbConnection connection;
        private readonly SqliteTransaction transaction;

        internal OleDbTransaction(OleDbConnection connection, SqliteTransaction transaction)
        {
            this.connection = connection;
            this.transaction = transaction;
        }

        internal bool Completed => connection.pending != this;

        public void Commit()
        {
            if (Completed)
                throw new InvalidOperationException("This OleDbTransaction has completed; it is no longer usable.");
            try
            {
                transaction.Commit();
            }
            catch (SqliteException ex)
            {
                throw OleDbException.From(ex);
            }
            connection.pending = null;
        }

        public void Rollback()
        {
            if (Completed)
                throw new InvalidOperationException("This OleDbTransaction has completed; it is no longer usable.");
            connection.pending = null;
            transaction.Rollback();
        }

        public void Dispose()
        {
            if (!Completed)
                Rollback();
        }
    }

    /// <summary>
    /// Derives straight from ExternalException, not from DbException as the real class does, so a
    /// catch of DbException misses it. There is no Errors collection either.
    /// </summary>
    public sealed class OleDbException : ExternalException
    {
        internal const int E_FAIL = -2147467259;
        internal const int DB_E_ERRORSINCOMMAND = -2147217900;
        internal const int DB_E_DATAOVERFLOW = -2147217833;
        internal const int DB_E_PARAMNOTOPTIONAL = -2147217904;
        internal const int DB_E_NOTABLE = -2147217865;

        internal OleDbException(string message, int errorCode) : base(message, errorCode)
        {
        }

        /// <summary>The error the Access provider gives for what SQLite reports.</summary>
        internal static OleDbException From(SqliteException ex)
        {
            string message = ex.Message;
            int code = DB_E_ERRORSINCOMMAND;
            if (message.Contains("CHECK constraint failed"))
                code = DB_E_DATAOVERFLOW;
            else if (message.Contains("UNIQUE constraint failed") || message.Contains("database is locked"))
                code = E_FAIL;
            else if (message.Contains("no such column"))
                code = DB_E_PARAMNOTOPTIONAL;
            else if (message.Contains("no such table"))
                code = DB_E_NOTABLE;
            return new OleDbException(message, code);
        }
    }
}
