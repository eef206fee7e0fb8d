// Stand-in for SQL Server, reached through the OLE DB provider the settings name (SQLProvider) when
// UseSQLLibrary is set (see OleDbConnection.cs). No server is called: each catalog is an SQLite
// file "<catalog>.mdf" in the folder that the appSetting "SQLServerStandInFolder" names (a
// connection without a catalog is on "master"), and the other catalogs there are attached to
// every connection under their names. Takes the T-SQL the library sends in that mode: N'...'
// literals, [catalog].dbo.table names, sys.databases, CREATE, DROP and ALTER DATABASE,
// SELECT * INTO and ALTER TABLE ... ADD DEFAULT ... FOR; it refuses True and False, which T-SQL
// lacks, and the rest goes on as Jet SQL does.
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal static class TSql
    {
        internal static bool IsServer(string provider) => Regex.IsMatch(provider ?? "", @"^\s*(SQLOLEDB|MSOLEDBSQL|SQLNCLI)", RegexOptions.IgnoreCase);

        /// <summary>The folder of the catalogs, read from the program's configuration file as it is now.</summary>
        private static string Folder => ConfigurationManager.OpenMappedExeConfiguration(
            new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile },
            ConfigurationUserLevel.None).AppSettings.Settings["SQLServerStandInFolder"]?.Value;

        private static string FilePath(string catalog) => Path.Combine(Folder, catalog + ".mdf");

        private static List<string> Catalogs() => Directory.GetFiles(Folder, "*.mdf").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToList();

        /// <summary>The sessions open in this process, so that a rename can end their hold on the catalog.</summary>
        private static readonly List<WeakReference<OleDbConnection>> sessions = new List<WeakReference<OleDbConnection>>();

        private static List<OleDbConnection> Sessions()
        {
            sessions.RemoveAll(s => !s.TryGetTarget(out OleDbConnection session) || session.sqlite == null);
            return sessions.Select(s => s.TryGetTarget(out OleDbConnection session) ? session : null).Where(s => s != null).ToList();
        }

        internal static void Register(OleDbConnection session)
        {
            Sessions();
            sessions.Add(new WeakReference<OleDbConnection>(session));
        }

        private static bool IsMaster(string catalog) => string.IsNullOrEmpty(catalog) || string.Equals(catalog, "master", StringComparison.OrdinalIgnoreCase);

        internal static SqliteConnection Open(string catalog)
        {
            if (string.IsNullOrEmpty(Folder) || !Directory.Exists(Folder))
                throw new OleDbException("SQL Server does not exist or access denied.", OleDbException.E_FAIL);
            if (!IsMaster(catalog) && !File.Exists(FilePath(catalog)))
                throw new OleDbException("Cannot open database \"" + catalog + "\" requested by the login. The login failed.", OleDbException.E_FAIL);
            SqliteConnection connection = JetSql.Open(IsMaster(catalog) ? ":memory:" : FilePath(catalog));
            foreach (string other in Catalogs().Where(c => !string.Equals(c, catalog, StringComparison.OrdinalIgnoreCase)))
                Attach(connection, other);
            return connection;
        }

        private static void Attach(SqliteConnection connection, string catalog)
        {
            var attach = new SqliteCommand("ATTACH DATABASE @file AS [" + catalog + "]", connection);
            attach.Parameters.Add(new SqliteParameter("@file", FilePath(catalog)));
            attach.ExecuteNonQuery();
        }

        private static string Unbracket(string name) => name.Trim('[', ']');

        private static SqliteException Error(string message) => new SqliteException((int)SQLiteErrorCode.Error, message);

        internal static List<string> Translate(string sql, OleDbConnection connection)
        {
            string own = connection.Setting("Initial Catalog");
            List<string> tokens = JetSql.Tokenize((sql ?? "").Trim().TrimEnd(';'));
            for (int i = 0; i < tokens.Count; i++)
            {
                if (JetSql.IsWord(tokens[i], "N") && i + 1 < tokens.Count && tokens[i + 1][0] == '\'')
                    tokens.RemoveAt(i);
                else if (i + 3 < tokens.Count && JetSql.IsName(tokens[i]) && tokens[i + 1] == "." && JetSql.IsWord(tokens[i + 2], "dbo") && tokens[i + 3] == ".")
                {
                    tokens[i] = string.Equals(Unbracket(tokens[i]), own, StringComparison.OrdinalIgnoreCase) ? "main" : "[" + Unbracket(tokens[i]) + "]";
                    tokens.RemoveRange(i + 1, 2);
                }
                else if (i + 2 < tokens.Count && JetSql.IsWord(tokens[i], "sys") && tokens[i + 1] == "." && JetSql.IsWord(tokens[i + 2], "databases"))
                {
                    List<string> names = Catalogs().Prepend("master").ToList();
                    tokens[i] = "(" + string.Join(" UNION ALL ", names.Select((n, id) => "SELECT '" + n.Replace("'", "''") + "' AS name, " + (id + 1) + " AS database_id")) + ")";
                    tokens.RemoveRange(i + 1, 2);
                }
            }
            List<string> words = tokens.Where(t => !char.IsWhiteSpace(t[0])).ToList();
            string literal = words.Where((w, k) => k > 0 && (JetSql.IsWord(w, "True") || JetSql.IsWord(w, "False")) && new[] { "=", "<>", ",", "(" }.Contains(words[k - 1])).FirstOrDefault();
            if (literal != null)
                throw Error("Invalid column name '" + literal + "'."); // T-SQL has no True or False
            if (words.Count > 2 && JetSql.IsWord(words[1], "DATABASE"))
                return Database(words, connection);
            int into = words.FindIndex(w => JetSql.IsWord(w, "INTO"));
            if (into > 1 && JetSql.IsWord(words[0], "SELECT"))
                return SelectInto(words, into, connection.sqlite);
            Match addDefault = Regex.Match(string.Join(" ", words), @"^ALTER TABLE (.+) ADD DEFAULT (.+) FOR (\S+)$", RegexOptions.IgnoreCase);
            if (addDefault.Success)
                return AddDefault(addDefault.Groups[1].Value, addDefault.Groups[2].Value, Unbracket(addDefault.Groups[3].Value), connection.sqlite);
            return JetSql.Translate(string.Concat(tokens), connection.sqlite);
        }

        /// <summary>CREATE, DROP and ALTER DATABASE: the catalog's file is made, removed or renamed.</summary>
        private static List<string> Database(List<string> words, OleDbConnection session)
        {
            SqliteConnection connection = session.sqlite;
            string name = Unbracket(words[2]);
            bool exists = File.Exists(FilePath(name));
            bool attached = Attached(connection).Contains(name, StringComparer.OrdinalIgnoreCase);
            switch (words[0].ToUpperInvariant())
            {
                case "CREATE":
                    if (exists)
                        throw Error("Database '" + name + "' already exists. Choose a different database name.");
                    File.WriteAllBytes(FilePath(name), new byte[0]);
                    Attach(connection, name);
                    break;
                case "DROP":
                    if (!exists)
                        throw Error("Cannot drop the database '" + name + "', because it does not exist.");
                    if (attached)
                        new SqliteCommand("DETACH DATABASE [" + name + "]", connection).ExecuteNonQuery();
                    File.Delete(FilePath(name));
                    break;
                case "ALTER":
                    Match rename = Regex.Match(string.Join(" ", words), @"MODIFY NAME = (.+)$", RegexOptions.IgnoreCase);
                    if (!exists)
                        throw Error("Database '" + name + "' does not exist.");
                    if (rename.Success)
                    {
                        string newName = Unbracket(rename.Groups[1].Value);
                        if (File.Exists(FilePath(newName)))
                            throw Error("The database name '" + newName + "' already exists. Specify a unique database name.");
                        // As SINGLE_USER WITH ROLLBACK IMMEDIATE: the sessions in the catalog are ended,
                        // closed ones let go of its file, the others find it under its new name.
                        var staying = new List<SqliteConnection> { connection };
                        foreach (OleDbConnection other in Sessions().Where(s => s != session))
                            if (string.Equals(other.Setting("Initial Catalog"), name, StringComparison.OrdinalIgnoreCase))
                                other.Close();
                            else if (Attached(other.sqlite).Contains(name, StringComparer.OrdinalIgnoreCase))
                            {
                                Detach(other.sqlite, name);
                                staying.Add(other.sqlite);
                            }
                        OleDbConnection.ReleaseObjectPool();
                        if (attached)
                            Detach(connection, name);
                        File.Move(FilePath(name), FilePath(newName));
                        staying.ForEach(c => Attach(c, newName));
                    }
                    break;
            }
            return new List<string> { "SELECT 0" };
        }

        /// <summary>Lets go of an attached catalog; the rows still in its -wal file go into the .mdf first.</summary>
        private static void Detach(SqliteConnection connection, string name) =>
            new SqliteCommand("PRAGMA [" + name + "].wal_checkpoint(TRUNCATE); DETACH DATABASE [" + name + "]", connection).ExecuteNonQuery();

        private static List<string> Attached(SqliteConnection connection)
        {
            var names = new List<string>();
            using (var reader = new SqliteCommand("PRAGMA database_list", connection).ExecuteReader())
                while (reader.Read())
                    names.Add(Convert.ToString(reader["name"]));
            return names;
        }

        private static string[] Table(string qualified)
        {
            string[] parts = qualified.Split('.').Select(p => p.Trim()).ToArray();
            return parts.Length == 2 ? new[] { Unbracket(parts[0]), Unbracket(parts[1]) } : new[] { "main", Unbracket(parts[0]) };
        }

        /// <summary>SELECT * INTO a new table: the source's columns without their defaults, and the rows the query selects.</summary>
        private static List<string> SelectInto(List<string> words, int into, SqliteConnection connection)
        {
            int from = words.FindIndex(w => JetSql.IsWord(w, "FROM"));
            int where = words.FindIndex(w => JetSql.IsWord(w, "WHERE"));
            string target = string.Concat(words.Skip(into + 1).Take(from - into - 1));
            string[] source = Table(string.Concat(words.Skip(from + 1).Take((where < 0 ? words.Count : where) - from - 1)));
            List<string> definitions = JetSql.Existing(connection, source[1], out string name, source[0])
                .Select(d => Regex.Replace(d, @"\s+DEFAULT\s+('[^']*'|\S+)", "", RegexOptions.IgnoreCase)).ToList();
            return new List<string>
            {
                "CREATE TABLE " + target + " (" + string.Join(", ", definitions) + ")",
                "INSERT INTO " + target + " " + string.Join(" ", words.Take(into)) + " " + string.Join(" ", words.Skip(from)),
            };
        }

        /// <summary>ALTER TABLE ... ADD DEFAULT value FOR column, by rebuilding the table.</summary>
        private static List<string> AddDefault(string qualified, string value, string column, SqliteConnection connection)
        {
            string[] table = Table(qualified);
            List<string> old = JetSql.Existing(connection, table[1], out string name, table[0]);
            int i = old.FindIndex(d => !JetSql.IsConstraint(d) && string.Equals(JetSql.ColumnName(d), column, StringComparison.OrdinalIgnoreCase));
            if (i < 0)
                throw Error("Invalid column name '" + column + "'.");
            var definitions = new List<string>(old);
            definitions[i] = Regex.Replace(old[i], @"\s+DEFAULT\s+('[^']*'|\S+)", "", RegexOptions.IgnoreCase) + " DEFAULT " + value;
            return JetSql.Rebuild(name, old, definitions, table[0]);
        }
    }
}
