// Stand-in for the Access database engine's OLE DB provider (see OleDbConnection.cs): values come
// back typed as Access gives them, by the column's declared type: Long and AutoNumber as Int32,
// Double as Double, Yes/No as Boolean (stored -1/0), Date as DateTime, Currency as Decimal,
// GUID as Guid, Text and Memo as String.
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal static class JetValues
    {
        internal static Type FieldType(string declared)
        {
            string type = Regex.Match(declared ?? "", @"^\w*").Value.ToUpperInvariant();
            switch (type)
            {
                case "INTEGER": case "INT": case "LONG": return typeof(int);
                case "DOUBLE": case "REAL": case "FLOAT": return typeof(double);
                case "BOOLEAN": return typeof(bool);
                case "DATETIME": return typeof(DateTime);
                case "CURRENCY": return typeof(decimal);
                case "GUID": return typeof(Guid);
                default: return typeof(string);
            }
        }

        /// <summary>The declared length of a text column; a Memo reports the Access maximum.</summary>
        internal static int ColumnSize(string declared)
        {
            Match size = Regex.Match(declared ?? "", @"\(\s*(\d+)\s*\)");
            if (size.Success)
                return int.Parse(size.Groups[1].Value);
            Type type = FieldType(declared);
            return type == typeof(string) ? 536870910 : type == typeof(bool) ? 2 : type == typeof(int) ? 4 : 8;
        }

        internal static int OleDbTypeCode(Type type)
        {
            return type == typeof(int) ? 3 : type == typeof(double) ? 5 : type == typeof(bool) ? 11 : type == typeof(DateTime) ? 7 : type == typeof(decimal) ? 6 : type == typeof(Guid) ? 72 : 130;
        }

        internal static object Get(SqliteDataReader reader, int i)
        {
            if (reader.IsDBNull(i))
                return DBNull.Value;
            Type type = FieldType(reader.GetDataTypeName(i));
            try
            {
                if (type == typeof(DateTime))
                    return ToDate(reader.GetString(i));
                object value = reader.GetValue(i);
                if (type == typeof(double))
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (type == typeof(int) || value is long)
                {
                    long number = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    return number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;
                }
                return type == typeof(bool) ? Convert.ToBoolean(value) : value;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException)
            {
                return type == typeof(double) ? ToDouble(reader.GetString(i)) : (object)reader.GetString(i);
            }
        }

        private static double ToDouble(string text)
        {
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                return number;
            return double.Parse(text, NumberStyles.Float, CultureInfo.CurrentCulture);
        }

        private static DateTime ToDate(string text)
        {
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                return date;
            return DateTime.Parse(text, CultureInfo.CurrentCulture);
        }

        /// <summary>A parameter value as Access stores it: Yes/No as -1/0, dates as ISO text.</summary>
        internal static object ToSqlite(object value)
        {
            if (value is bool flag)
                return flag ? -1 : 0;
            if (value is DateTime date)
                return JetSql.IsoDate(date);
            return value ?? DBNull.Value;
        }
    }
}
