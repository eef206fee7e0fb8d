// Stand-in for the Access database engine's OLE DB provider (see OleDbConnection.cs): an Excel
// workbook opened with "Extended Properties=excel 8.0". Each sheet, read with ExcelDataReader, is a
// table named "<sheet>$" in an in-memory SQLite database, its first row naming the columns (the
// provider's HDR=Yes); the caller's SQL runs on those tables.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExcelDataReader;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal static class JetWorkbook
    {
        internal static SqliteConnection Open(string path)
        {
            var connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
            using (FileStream stream = File.OpenRead(path))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        for (int i = 0; i < values.Length; i++)
                            values[i] = reader.GetValue(i);
                        rows.Add(values);
                    }
                    if (rows.Count > 0)
                        AddSheet(connection, reader.Name + "$", rows);
                }
                while (reader.NextResult());
            }
            return connection;
        }

        /// <summary>A column's type is the one its values share: number, date, Yes/No, else text.</summary>
        private static void AddSheet(SqliteConnection connection, string sheet, List<object[]> rows)
        {
            var columns = new List<string>();
            for (int i = 0; i < rows[0].Length; i++)
            {
                List<object> values = rows.Skip(1).Select(r => r[i]).Where(v => v != null).ToList();
                Type type = values.Count > 0 && values.All(v => v.GetType() == values[0].GetType()) ? values[0].GetType() : typeof(string);
                string declared = type == typeof(double) ? "DOUBLE" : type == typeof(DateTime) ? "DATETIME" : type == typeof(bool) ? "BOOLEAN" : "TEXT COLLATE NOCASE";
                columns.Add("[" + (Convert.ToString(rows[0][i]) is string name && name != "" ? name : "F" + (i + 1)) + "] " + declared);
            }
            new SqliteCommand("CREATE TABLE [" + sheet + "] (" + string.Join(", ", columns) + ")", connection).ExecuteNonQuery();
            string markers = string.Join(", ", rows[0].Select(v => "?"));
            foreach (object[] row in rows.Skip(1))
            {
                var insert = new SqliteCommand("INSERT INTO [" + sheet + "] VALUES (" + markers + ")", connection);
                foreach (object value in row)
                    insert.Parameters.Add(new SqliteParameter { Value = columns[insert.Parameters.Count].EndsWith("NOCASE") && value != null ? Convert.ToString(value) : JetValues.ToSqlite(value) });
                insert.ExecuteNonQuery();
            }
        }
    }
}
