// Stand-in for the Access database engine's OLE DB provider (see OleDbConnection.cs): brings the Jet
// SQL the library sends to SQLite. TOP n, #date# and {guid} literals, a date written as text in
// the current culture (Access reads it as a date; stored as ISO text), bare Yes/No/True/False,
// DELETE <columns> FROM, a number run into a keyword ("=12and"), alias.Table.Column, a derived
// table's alias inside its parentheses, Jet column types in CREATE and ALTER TABLE (text compares
// ignoring case, a Text(n) refuses longer text, COUNTER numbers rows), and the ALTER TABLE forms
// SQLite lacks (ALTER COLUMN, ADD/DROP CONSTRAINT, AUTOINCREMENT columns, several columns at
// once), done by rebuilding the table.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal static class JetSql
    {
        static JetSql()
        {
            SqliteFunction.RegisterFunction(typeof(CStrFunction));
        }

        /// <summary>Jet's CStr: a value as text in the current culture.</summary>
        [SqliteFunction(Name = "CStr", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class CStrFunction : SqliteFunction
        {
            public override object Invoke(object[] args) => Convert.ToString(args[0], CultureInfo.CurrentCulture);
        }

        /// <summary>The file's path with '\\' as '/', each part found ignoring case, as Windows finds it.</summary>
        internal static string ActualPath(string path)
        {
            path = path.Replace('\\', '/');
            string folder = Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(folder))
                return path;
            folder = ActualPath(folder);
            string name = Path.GetFileName(path);
            string found = Directory.Exists(folder) ? Directory.GetFileSystemEntries(folder).FirstOrDefault(e => string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase)) : null;
            return found ?? Path.Combine(folder, name);
        }

        internal static SqliteConnection Open(string path)
        {
            var connection = new SqliteConnection("Data Source=" + path + ";BinaryGUID=False;Journal Mode=WAL;Default Timeout=3");
            connection.Open();
            return connection;
        }

        internal static string IsoDate(DateTime date) => date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        internal static List<string> TableNames(SqliteConnection connection)
        {
            var names = new List<string>();
            using (var reader = new SqliteCommand("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' ORDER BY name", connection).ExecuteReader())
                while (reader.Read())
                    names.Add(reader.GetString(0));
            return names;
        }

        /// <summary>The columns of a table with their declared types, in order.</summary>
        internal static List<KeyValuePair<string, string>> Columns(SqliteConnection connection, string table)
        {
            var columns = new List<KeyValuePair<string, string>>();
            using (var reader = new SqliteCommand("PRAGMA table_info([" + table + "])", connection).ExecuteReader())
                while (reader.Read())
                    columns.Add(new KeyValuePair<string, string>(Convert.ToString(reader["name"]), Convert.ToString(reader["type"])));
            return columns;
        }

        /// <summary>
        /// Access keeps any nonzero number written to a Yes/No column as -1 (True): after an INSERT
        /// or UPDATE, so do the Yes/No columns of the table written.
        /// </summary>
        internal static void StoreYesNo(string sql, SqliteConnection connection)
        {
            // Only statements that begin with INSERT INTO or UPDATE are looked at. The fix runs on
            // every row of the table after the write, whereas Access turns a nonzero number into
            // -1 as each value is stored.
            Match table = Regex.Match(sql ?? "", @"^\s*(?:INSERT\s+INTO|UPDATE)\s+\[?(\w+)", RegexOptions.IgnoreCase);
            if (table.Success)
                foreach (KeyValuePair<string, string> column in Columns(connection, table.Groups[1].Value))
                    if (JetValues.FieldType(column.Value) == typeof(bool))
                        new SqliteCommand("UPDATE [" + table.Groups[1].Value + "] SET [" + column.Key + "] = -1 WHERE typeof([" + column.Key + "]) IN ('integer', 'real') AND [" + column.Key + "] NOT IN (0, -1)", connection).ExecuteNonQuery();
        }

        internal static List<string> PrimaryKey(SqliteConnection connection, string table)
        {
            var keys = new SortedList<long, string>();
            using (var reader = new SqliteCommand("PRAGMA table_info([" + table + "])", connection).ExecuteReader())
                while (reader.Read())
                    if (Convert.ToInt64(reader["pk"]) > 0)
                        keys.Add(Convert.ToInt64(reader["pk"]), Convert.ToString(reader["name"]));
            return keys.Values.ToList();
        }

        // ---- tokens ----

        private static readonly Regex TokenPattern = new Regex(
            @"--[^\n]*|/\*.*?\*/|'(?:[^']|'')*'?|""[^""]*""?|\[[^\]]*\]?|#[^#']*#|\{[0-9A-Fa-f-]{36}\}|\d+(?:\.\d+)?|[A-Za-z_@$][\w$]*|<>|<=|>=|!=|\s+|.",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>The tokens of the text, comments left out.</summary>
        internal static List<string> Tokenize(string sql) =>
            TokenPattern.Matches(sql).Cast<Match>().Select(m => m.Value).Where(t => !t.StartsWith("--") && !t.StartsWith("/*")).ToList();

        internal static bool IsWord(string token, string word) => string.Equals(token, word, StringComparison.OrdinalIgnoreCase);

        private static bool IsSpace(string token) => char.IsWhiteSpace(token[0]);

        /// <summary>The statement as one or more SQLite statements.</summary>
        internal static List<string> Translate(string sql, SqliteConnection connection)
        {
            List<string> tokens = Tokenize((sql ?? "").Trim().TrimEnd(';'));
            Literals(tokens);
            var words = tokens.Where(t => !IsSpace(t)).ToList();
            if (words.Count > 2 && IsWord(words[0], "CREATE") && IsWord(words[1], "TABLE"))
                return new List<string> { CreateTable(tokens) };
            if (words.Count > 3 && IsWord(words[0], "ALTER") && IsWord(words[1], "TABLE"))
                return AlterTable(words, connection);
            int from = tokens.FindIndex(t => IsWord(t, "FROM"));
            if (words.Count > 1 && IsWord(words[0], "DELETE") && !IsWord(words[1], "FROM") && from > 0)
            {
                tokens.RemoveRange(1, from - 1);
                tokens.Insert(1, " ");
            }
            Top(tokens);
            DerivedTables(tokens);
            return new List<string> { string.Concat(tokens) };
        }

        /// <summary>Rewrites the literals and words Access takes and SQLite does not.</summary>
        private static void Literals(List<string> tokens)
        {
            string previous = "";
            for (int i = 0; i < tokens.Count; i++)
            {
                // In the chain below, only a Yes, True, No or False right after =, <>, a comma or
                // an opening parenthesis becomes -1 or 0, while Access reads True and False as
                // those constants anywhere in an expression.
                string token = tokens[i];
                if (token.Length > 2 && token[0] == '#' && DateTime.TryParse(token.Trim('#'), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                    tokens[i] = "'" + IsoDate(date) + "'";
                else if (token[0] == '\'' && DateTime.TryParseExact(token.Trim('\'').Trim(), "G", CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                    tokens[i] = "'" + IsoDate(date) + "'";
                else if (token[0] == '{')
                    tokens[i] = "'" + token.Trim('{', '}') + "'"; // as a GUID column holds it: text without braces
                else if (char.IsDigit(token[0]) && i + 1 < tokens.Count && char.IsLetter(tokens[i + 1][0]))
                    tokens[i] = token + " ";
                else if ((IsWord(token, "Yes") || IsWord(token, "True") || IsWord(token, "No") || IsWord(token, "False"))
                         && (previous == "=" || previous == "<>" || previous == "," || previous == "("))
                    tokens[i] = IsWord(token, "Yes") || IsWord(token, "True") ? "-1" : "0";
                if (!IsSpace(token))
                    previous = token;
            }
            // Access reads a derived table's column "Table.Column" as alias.Table.Column.
            for (int i = 0; i + 4 < tokens.Count; i++)
                if (IsName(tokens[i]) && tokens[i + 1] == "." && IsName(tokens[i + 2]) && tokens[i + 3] == "." && IsName(tokens[i + 4]))
                    tokens.RemoveRange(i + 1, 2);
        }

        internal static bool IsName(string token) => token[0] == '[' || char.IsLetter(token[0]) || token[0] == '_';

        /// <summary>SELECT TOP n ... becomes SELECT ... LIMIT n, at the end of that SELECT's parentheses.</summary>
        private static void Top(List<string> tokens)
        {
            for (int i = 0; i < tokens.Count; i++)
            {
                if (!IsWord(tokens[i], "TOP"))
                    continue;
                int n = i + 1;
                while (n < tokens.Count && IsSpace(tokens[n]))
                    n++;
                if (n == tokens.Count || !char.IsDigit(tokens[n][0]))
                    continue;
                // LIMIT n gives at most n rows, while Access's TOP n also returns every row tied
                // with the last one on the ORDER BY columns.
                string limit = " LIMIT " + tokens[n];
                tokens.RemoveRange(i, n - i + 1);
                int depth = 0, end = i;
                for (; end < tokens.Count; end++)
                {
                    if (tokens[end] == "(")
                        depth++;
                    else if (tokens[end] == ")" && depth-- == 0)
                        break;
                }
                tokens.Insert(end, limit);
            }
        }

        /// <summary>The index of the next token that is not white space, or -1.</summary>
        private static int Next(List<string> tokens, int i)
        {
            for (i++; i < tokens.Count; i++)
                if (!IsSpace(tokens[i]))
                    return i;
            return -1;
        }

        /// <summary>
        /// "((SELECT ...) As Alias)" becomes "(SELECT ...) As Alias": SQLite loses an alias written
        /// inside parentheses on the right of a join, which Access takes.
        /// </summary>
        private static void DerivedTables(List<string> tokens)
        {
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i] != "(")
                    continue;
                int inner = Next(tokens, i), select = inner < 0 ? -1 : Next(tokens, inner);
                if (select < 0 || tokens[inner] != "(" || !IsWord(tokens[select], "SELECT"))
                    continue;
                int close = inner, depth = 0;
                for (; close < tokens.Count; close++)
                    if (tokens[close] == "(")
                        depth++;
                    else if (tokens[close] == ")" && --depth == 0)
                        break;
                int word = close < tokens.Count ? Next(tokens, close) : -1;
                int alias = word < 0 ? -1 : Next(tokens, word);
                int end = alias < 0 ? -1 : Next(tokens, alias);
                if (end < 0 || !IsWord(tokens[word], "AS") || tokens[end] != ")")
                    continue;
                tokens.RemoveAt(end);
                tokens.RemoveAt(i);
            }
        }

        // ---- DDL ----

        /// <summary>Splits at the commas outside parentheses.</summary>
        internal static List<string> SplitTopLevel(string text)
        {
            var parts = new List<string>();
            var part = new StringBuilder();
            int depth = 0;
            foreach (string token in Tokenize(text))
            {
                if (token == "(")
                    depth++;
                else if (token == ")")
                    depth--;
                if (token == "," && depth == 0)
                {
                    parts.Add(part.ToString().Trim());
                    part.Clear();
                }
                else
                    part.Append(token);
            }
            if (part.ToString().Trim().Length > 0)
                parts.Add(part.ToString().Trim());
            return parts;
        }

        internal static bool IsConstraint(string definition) =>
            Regex.IsMatch(definition, @"^(CONSTRAINT|PRIMARY|UNIQUE|CHECK|FOREIGN)\b", RegexOptions.IgnoreCase);

        internal static string ColumnName(string definition) => Tokenize(definition)[0].Trim('[', ']', '"');

        private static bool IsCounter(string definition) =>
            Regex.IsMatch(definition, @"^\S+\s+(COUNTER|AUTOINCREMENT|AUTONUMBER|INT\s+IDENTITY)\b", RegexOptions.IgnoreCase);

        /// <summary>A Jet column definition in SQLite's declared types (see JetValues).</summary>
        private static string Column(string definition)
        {
            Match m = Regex.Match(definition, @"^(\[[^\]]+\]|""[^""]+""|\S+)\s+(\w+)(?:\s*\(\s*(\d+)\s*(?:,\s*\d+\s*)?\))?(.*)$", RegexOptions.Singleline);
            if (!m.Success || IsConstraint(definition))
                return definition;
            string name = m.Groups[1].Value, size = m.Groups[3].Value, rest = Regex.Replace(m.Groups[4].Value, @"^\s*IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", "", RegexOptions.IgnoreCase);
            string type;
            switch (m.Groups[2].Value.ToUpperInvariant())
            {
                case "COUNTER": case "AUTOINCREMENT": case "AUTONUMBER": case "LONG": case "INTEGER": case "INT": case "SHORT": case "SMALLINT": case "BYTE":
                    type = "INTEGER"; break;
                case "NUMBER": case "DOUBLE": case "FLOAT": case "SINGLE": case "REAL": case "NUMERIC": case "DECIMAL":
                    type = "DOUBLE"; break;
                case "CURRENCY": case "MONEY":
                    type = "CURRENCY"; break;
                case "YESNO": case "LOGICAL": case "BIT": case "BOOLEAN":
                    type = "BOOLEAN DEFAULT 0"; break;
                case "DATE": case "DATETIME": case "TIME": case "TIMESTAMP":
                    type = "DATETIME"; break;
                case "GUID": case "UNIQUEIDENTIFIER":
                    type = "GUID COLLATE NOCASE"; break;
                case "TEXT": case "MEMO": case "LONGTEXT": case "NTEXT": case "VARCHAR": case "NVARCHAR": case "CHAR": case "NCHAR": case "STRING": case "ALPHANUMERIC":
                    if (size == "" && Regex.IsMatch(m.Groups[2].Value, "^(TEXT|MEMO|LONGTEXT|NTEXT)$", RegexOptions.IgnoreCase))
                        type = "TEXT COLLATE NOCASE";
                    else
                    {
                        size = size == "" ? "255" : size;
                        type = "VARCHAR(" + size + ") COLLATE NOCASE CHECK(length(" + name + ") <= " + size + ")";
                    }
                    break;
                default:
                    return definition;
            }
            return name + " " + type + rest;
        }

        /// <summary>The table's definitions; a COUNTER column becomes the AutoNumber key when the table has no other key.</summary>
        private static List<string> Definitions(IEnumerable<string> jetDefinitions, bool keyed = false)
        {
            List<string> definitions = jetDefinitions.ToList();
            // A COUNTER column only numbers rows when it can become SQLite's AUTOINCREMENT key,
            // that is when no other primary key exists. Otherwise it becomes a plain INTEGER that
            // new rows leave empty, whereas Access numbers an AutoNumber column whether or not it
            // is the key.
            bool otherKey = keyed || definitions.Any(d => !IsCounter(d) && Regex.IsMatch(d, @"\bPRIMARY\s+KEY\b", RegexOptions.IgnoreCase));
            for (int i = 0; i < definitions.Count; i++)
            {
                bool counter = IsCounter(definitions[i]);
                definitions[i] = Column(definitions[i]);
                if (!counter || otherKey)
                    continue;
                if (Regex.IsMatch(definitions[i], @"\bPRIMARY\s+KEY\b", RegexOptions.IgnoreCase))
                    definitions[i] = Regex.Replace(definitions[i], @"\bPRIMARY\s+KEY\b", "PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
                else
                    definitions[i] += " PRIMARY KEY AUTOINCREMENT";
            }
            return definitions;
        }

        private static string CreateTable(List<string> tokens)
        {
            string sql = string.Concat(tokens);
            int open = sql.IndexOf('('), close = sql.LastIndexOf(')');
            return sql.Substring(0, open + 1) + string.Join(", ", Definitions(SplitTopLevel(sql.Substring(open + 1, close - open - 1)))) + sql.Substring(close);
        }

        /// <summary>The definitions of an existing table, read back from its CREATE TABLE text.</summary>
        internal static List<string> Existing(SqliteConnection connection, string table, out string name, string schema = "main")
        {
            using (var reader = new SqliteCommand("SELECT name, sql FROM [" + schema + "].sqlite_master WHERE type = 'table' AND name = @t COLLATE NOCASE", connection) { Parameters = { new SqliteParameter("@t", table) } }.ExecuteReader())
            {
                if (!reader.Read())
                    throw new SqliteException((int)SQLiteErrorCode.Error, "no such table: " + table);
                name = reader.GetString(0);
                string sql = reader.GetString(1);
                int open = sql.IndexOf('('), close = sql.LastIndexOf(')');
                return SplitTopLevel(sql.Substring(open + 1, close - open - 1));
            }
        }

        /// <summary>Rebuilds the table with new definitions, keeping the rows of the columns that stay and the AutoNumber counter.</summary>
        internal static List<string> Rebuild(string table, List<string> oldDefinitions, List<string> definitions, string schema = "main")
        {
            var kept = definitions.Where(d => !IsConstraint(d)).Select(ColumnName)
                .Where(c => oldDefinitions.Any(d => !IsConstraint(d) && string.Equals(ColumnName(d), c, StringComparison.OrdinalIgnoreCase)))
                .Select(c => "[" + c + "]").ToList();
            string columns = string.Join(", ", kept);
            string counter = definitions.Any(d => Regex.IsMatch(d, @"\bAUTOINCREMENT\b", RegexOptions.IgnoreCase))
                ? "INSERT INTO [" + schema + "].sqlite_sequence (name, seq) SELECT name || '__rebuild', seq FROM [" + schema + "].sqlite_sequence WHERE name = '" + table.Replace("'", "''") + "'"
                : "SELECT 0";
            // The old table is dropped, so indexes made by separate CREATE INDEX statements go
            // with it and are not made again, whereas Access keeps a table's other indexes through
            // ALTER TABLE.
            return new List<string>
            {
                "CREATE TABLE [" + schema + "].[" + table + "__rebuild] (" + string.Join(", ", definitions) + ")",
                counter,
                "INSERT INTO [" + schema + "].[" + table + "__rebuild] (" + columns + ") SELECT " + columns + " FROM [" + schema + "].[" + table + "]",
                "DROP TABLE [" + schema + "].[" + table + "]",
                "ALTER TABLE [" + schema + "].[" + table + "__rebuild] RENAME TO [" + table + "]",
            };
        }

        private static List<string> AlterTable(List<string> words, SqliteConnection connection)
        {
            string table = words[2].Trim('[', ']');
            string action = words[3].ToUpperInvariant();
            bool constraint = words.Count > 4 && IsWord(words[4], "CONSTRAINT");
            int start = 4;
            if (words.Count > start && (IsWord(words[start], "COLUMN") || (action == "DROP" && constraint)))
                start++;
            string rest = string.Join(" ", words.Skip(start));
            List<string> old = Existing(connection, table, out string name);
            var definitions = new List<string>(old);
            if (action == "ADD" && constraint)
            {
                Match key = Regex.Match(rest, @"PRIMARY\s+KEY\s*\(([^)]*)\)", RegexOptions.IgnoreCase);
                List<string> columns = key.Groups[1].Value.Split(',').Select(c => c.Trim().Trim('[', ']')).ToList();
                if (key.Success && PrimaryKey(connection, name).SequenceEqual(columns, StringComparer.OrdinalIgnoreCase))
                    return new List<string> { "SELECT 0" };
                definitions.Add(Column(rest));
            }
            else if (action == "ADD")
            {
                List<string> added = SplitTopLevel(rest);
                bool keyed = PrimaryKey(connection, name).Any();
                if (!(added.Any(IsCounter) && !keyed) && !added.Any(d => Regex.IsMatch(d, @"\b(PRIMARY|UNIQUE)\b", RegexOptions.IgnoreCase)))
                    return Definitions(added, keyed).Select(d => "ALTER TABLE [" + name + "] ADD COLUMN " + d).ToList();
                definitions.AddRange(Definitions(added, keyed));
            }
            else if (action == "ALTER")
            {
                string column = ColumnName(rest);
                int i = definitions.FindIndex(d => !IsConstraint(d) && string.Equals(ColumnName(d), column, StringComparison.OrdinalIgnoreCase));
                if (i < 0)
                    throw new SqliteException((int)SQLiteErrorCode.Error, "no such column: " + column);
                definitions[i] = Column(rest);
            }
            else if (action == "DROP" && constraint)
            {
                // Access names a table's key "PrimaryKey" when no name was given.
                string named = "CONSTRAINT\\s+\\[?" + Regex.Escape(rest.Trim('[', ']')) + "\\]?\\s+";
                if (string.Equals(rest.Trim('[', ']'), "PrimaryKey", StringComparison.OrdinalIgnoreCase))
                    named = "(" + named + ")?(?=PRIMARY)";
                int removed = definitions.RemoveAll(d => Regex.IsMatch(d, "^" + named, RegexOptions.IgnoreCase));
                for (int i = 0; i < definitions.Count && removed == 0; i++)
                {
                    string without = Regex.Replace(definitions[i], @"\s+" + named + @"(PRIMARY\s+KEY(\s+AUTOINCREMENT)?|UNIQUE)", "", RegexOptions.IgnoreCase);
                    removed = without == definitions[i] ? 0 : 1;
                    definitions[i] = without;
                }
                if (removed == 0)
                    throw new SqliteException((int)SQLiteErrorCode.Error, "no such constraint: " + rest);
            }
            else if (action == "DROP")
            {
                foreach (string column in SplitTopLevel(rest).Select(c => c.Trim('[', ']')))
                    if (definitions.RemoveAll(d => !IsConstraint(d) && string.Equals(ColumnName(d), column, StringComparison.OrdinalIgnoreCase)) == 0)
                        throw new SqliteException((int)SQLiteErrorCode.Error, "no such column: " + column);
            }
            else
                throw new SqliteException((int)SQLiteErrorCode.Error, "syntax error in ALTER TABLE");
            return Rebuild(name, old, definitions);
        }
    }
}
