// Stand-in for the Access database engine's OLE DB provider (see OleDbConnection.cs): commands,
// parameters, readers and the data adapter, over Mono.Data.Sqlite.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbParameter
    {
        public OleDbParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    /// <summary>Parameters bind by position to the "?" markers, as with the Access provider.</summary>
    public sealed class OleDbParameterCollection : List<OleDbParameter>
    {
        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            var parameter = new OleDbParameter(parameterName, value);
            Add(parameter);
            return parameter;
        }
    }

    public sealed class OleDbCommand : IDisposable
    {
        public OleDbCommand()
        {
        }

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public string CommandText { get; set; }
        public OleDbConnection Connection { get; set; }
        public OleDbTransaction Transaction { get; set; }
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public void Dispose()
        {
        }

        /// <summary>
        /// Runs the statement and hands the last step's SQLite command to <paramref name="run"/>;
        /// a Jet statement may take several SQLite steps (a table rebuild for ALTER TABLE).
        /// </summary>
        private T Run<T>(Func<SqliteCommand, T> run)
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command requires an open and available Connection. The connection's current state is closed.");
            OleDbTransaction transaction = Transaction != null && !Transaction.Completed ? Transaction : null;
            if (transaction != Connection.pending)
                throw new InvalidOperationException("The command requires a transaction when the connection assigned to it is in a pending local transaction, and only that one.");
            try
            {
                List<string> steps = Connection.Server ? TSql.Translate(CommandText, Connection) : JetSql.Translate(CommandText, Connection.sqlite);
                for (int i = 0; ; i++)
                {
                    var command = new SqliteCommand(steps[i], Connection.sqlite);
                    if (i < steps.Count - 1)
                    {
                        command.ExecuteNonQuery();
                        continue;
                    }
                    foreach (OleDbParameter parameter in Parameters)
                        command.Parameters.Add(new SqliteParameter { Value = JetValues.ToSqlite(parameter.Value) });
                    return run(command);
                }
            }
            catch (SqliteException ex)
            {
                throw OleDbException.From(ex);
            }
        }

        public int ExecuteNonQuery() => Run(command =>
        {
            int rows = command.ExecuteNonQuery();
            if (!Connection.Server)
                JetSql.StoreYesNo(CommandText, Connection.sqlite);
            return rows;
        });

        public object ExecuteScalar()
        {
            using (OleDbDataReader reader = ExecuteReader())
                return reader.FieldCount > 0 && reader.Read() ? reader[0] : null;
        }

        /// <summary>
        /// A table another connection has changed since this one last read shows its new columns,
        /// as with Access: a read of sqlite_master first lets SQLite reload the schema (a "SELECT *"
        /// prepared on the old schema would keep the old columns).
        /// </summary>
        public OleDbDataReader ExecuteReader() => new OleDbDataReader(Run(command =>
        {
            new SqliteCommand("SELECT 1 FROM sqlite_master LIMIT 1", command.Connection).ExecuteScalar();
            return command.ExecuteReader();
        }));

        /// <summary>
        /// The behavior is ignored in this stub, unlike the real provider, which honors it. For
        /// example, CloseConnection does not close the connection when the reader closes, and
        /// SingleRow does not stop after one row.
        /// </summary>
        public OleDbDataReader ExecuteReader(CommandBehavior behavior) => ExecuteReader();
    }

    public sealed class OleDbDataReader : IDisposable
    {
        private readonly SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        internal int FieldCount => reader.FieldCount;

        /// <summary>The column's name; SQLite numbers a name repeated inside a nested join ("PropertyID:1"), Access does not.</summary>
        internal string GetName(int i) => Regex.Replace(reader.GetName(i), @":\d+$", "");

        internal string DeclaredType(int i) => reader.GetDataTypeName(i);

        public bool Read()
        {
            try
            {
                return reader.Read();
            }
            catch (SqliteException ex)
            {
                throw OleDbException.From(ex);
            }
        }

        public object this[int i] => JetValues.Get(reader, i);

        public object this[string name]
        {
            get
            {
                for (int i = 0; i < reader.FieldCount; i++)
                    if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase))
                        return this[i];
                throw new IndexOutOfRangeException(name);
            }
        }

        public void Close() => reader.Close();

        public void Dispose() => reader.Dispose();

        /// <summary>One row per column: its name, ordinal, size (the declared length for text) and type.</summary>
        public DataTable GetSchemaTable()
        {
            // The real provider's schema table has many more columns, such as IsKey, AllowDBNull
            // and IsUnique. This stub gives only these four, so a caller that reads any other
            // column finds it missing.
            var schema = new DataTable("SchemaTable");
            schema.Columns.Add("ColumnName");
            schema.Columns.Add("ColumnOrdinal", typeof(int));
            schema.Columns.Add("ColumnSize", typeof(int));
            schema.Columns.Add("DataType", typeof(Type));
            for (int i = 0; i < reader.FieldCount; i++)
            {
                string declared = reader.GetDataTypeName(i);
                schema.Rows.Add(GetName(i), i, JetValues.ColumnSize(declared), JetValues.FieldType(declared));
            }
            return schema;
        }
    }

    public sealed class OleDbDataAdapter : IDisposable
    {
        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            SelectCommand = new OleDbCommand(selectCommandText, selectConnection);
        }

        public OleDbCommand SelectCommand { get; set; }

        public void Dispose()
        {
        }

        /// <summary>Runs the select on the connection, opening and closing it when it was closed, as the adapter does.</summary>
        private T WithConnection<T>(Func<T> work)
        {
            OleDbConnection connection = SelectCommand.Connection;
            bool wasClosed = connection.State == ConnectionState.Closed;
            if (wasClosed)
                connection.Open();
            try
            {
                return work();
            }
            finally
            {
                if (wasClosed)
                    connection.Close();
            }
        }

        /// <summary>Adds the result's rows to the table, adding the columns it lacks (a repeated name gets a number, as the adapter does).</summary>
        public int Fill(DataTable dataTable) => WithConnection(() =>
        {
            using (OleDbDataReader reader = SelectCommand.ExecuteReader())
            {
                var rows = new List<object[]>();
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    for (int i = 0; i < values.Length; i++)
                        values[i] = reader[i];
                    rows.Add(values);
                }
                DataColumn[] columns = AddColumns(dataTable, reader, rows);
                dataTable.BeginLoadData();
                foreach (object[] values in rows)
                {
                    DataRow row = dataTable.NewRow();
                    for (int i = 0; i < values.Length; i++)
                        row[columns[i]] = values[i];
                    dataTable.Rows.Add(row);
                }
                dataTable.EndLoadData();
                dataTable.AcceptChanges();
                return rows.Count;
            }
        });

        private static DataColumn[] AddColumns(DataTable dataTable, OleDbDataReader reader, List<object[]> rows)
        {
            var columns = new DataColumn[reader.FieldCount];
            var taken = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < columns.Length; i++)
            {
                string name = reader.GetName(i);
                for (int n = 1; !taken.Add(name); n++)
                    name = reader.GetName(i) + n;
                columns[i] = dataTable.Columns[name];
                if (columns[i] == null)
                {
                    Type type = JetValues.FieldType(reader.DeclaredType(i));
                    if (reader.DeclaredType(i) == "")
                        type = rows.Find(r => !(r[i] is DBNull))?[i].GetType() ?? typeof(string);
                    columns[i] = dataTable.Columns.Add(name, type);
                }
            }
            return columns;
        }

        /// <summary>Adds the result's columns and sets the table's primary key to the source table's.</summary>
        public DataTable[] FillSchema(DataTable dataTable, SchemaType schemaType) => WithConnection(() =>
        {
            // The schema type is ignored here. Apart from the primary key, no column settings such
            // as AllowDBNull, MaxLength or AutoIncrement are set, though the real adapter's
            // FillSchema takes them from the source.
            using (OleDbDataReader reader = SelectCommand.ExecuteReader())
            {
                DataColumn[] columns = AddColumns(dataTable, reader, new List<object[]>());
                Match from = Regex.Match(SelectCommand.CommandText, @"\bfrom\s+\[?(\w+)", RegexOptions.IgnoreCase);
                var keys = new List<DataColumn>();
                foreach (string key in JetSql.PrimaryKey(SelectCommand.Connection.sqlite, from.Groups[1].Value))
                    keys.Add(Array.Find(columns, c => string.Equals(c.ColumnName, key, StringComparison.OrdinalIgnoreCase)));
                dataTable.PrimaryKey = keys.ToArray();
                return new[] { dataTable };
            }
        });
    }
}
