// Stand-in for Microsoft.Office.Interop.Access.Dao (the Access database engine's DAO), which these
// machines lack. Only the members the library calls: it opens the database file (an SQLite file
// here, as for the OleDb stand-in), finds the table and the field, and fails as DAO does when one
// is missing. Field properties such as DisplayControl only change how Access shows a column, so
// appending one changes nothing here.
using System;
using System.Runtime.InteropServices;
using Mono.Data.Sqlite;

namespace Microsoft.Office.Interop.Access.Dao
{
    public enum DataTypeEnum { dbInteger = 3 }

    public interface DBEngine
    {
        Database OpenDatabase(string Name, object Options = null, object ReadOnly = null, object Connect = null);
    }

    public class DBEngineClass : DBEngine
    {
        public virtual Database OpenDatabase(string Name, object Options = null, object ReadOnly = null, object Connect = null)
        {
            string path = System.Data.OleDb.JetSql.ActualPath(Name);
            if (!System.IO.File.Exists(path))
                throw new COMException("Could not find file '" + Name + "'.", unchecked((int)0x800A0BBD));
            return new Database(path);
        }
    }

    public class Database
    {
        internal readonly string path;

        internal Database(string path)
        {
            this.path = path;
            TableDefs = new TableDefs(this);
        }

        public TableDefs TableDefs { get; }

        /// <summary>
        /// The rows of a query on the file, read with a short-lived connection opened as the OleDb
        /// stand-in opens it (a plain open would switch the journal mode and find the file locked
        /// while the library's own connection is open).
        /// </summary>
        internal bool Has(string sql, string name)
        {
            using (var conn = System.Data.OleDb.JetSql.Open(path))
            {
                using (var cmd = new SqliteCommand(sql, conn))
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                        if (string.Equals(Convert.ToString(reader["name"]), name, StringComparison.OrdinalIgnoreCase))
                            return true;
            }
            return false;
        }

        internal static COMException NotFound() => new COMException("Item not found in this collection.", unchecked((int)0x800A0CC1));
    }

    public class TableDefs
    {
        private readonly Database db;

        internal TableDefs(Database db) => this.db = db;

        public TableDef this[object Item]
        {
            get
            {
                string name = Convert.ToString(Item);
                if (!db.Has("SELECT name FROM sqlite_master WHERE type = 'table'", name))
                    throw Database.NotFound();
                return new TableDef(db, name);
            }
        }
    }

    public class TableDef
    {
        internal TableDef(Database db, string name) => Fields = new Fields(db, name);

        public Fields Fields { get; }
    }

    public class Fields
    {
        private readonly Database db;
        private readonly string table;

        internal Fields(Database db, string table)
        {
            this.db = db;
            this.table = table;
        }

        public Field this[object Item]
        {
            get
            {
                string name = Convert.ToString(Item);
                if (!db.Has("PRAGMA table_info([" + table + "])", name))
                    throw Database.NotFound();
                return new Field();
            }
        }
    }

    public class Field
    {
        public Properties Properties { get; } = new Properties();

        public Property CreateProperty(object Name = null, object Type = null, object Value = null, object DDL = null) => new Property();
    }

    public class Properties
    {
        public void Append(object Object)
        {
        }
    }

    public class Property
    {
    }
}
