// Stand-in for System.Data.OleDb and the Microsoft Jet engine: Mono's OleDb is not implemented and Jet
// does not exist on Linux. These types, with only the members that the blog calls, hand on to Debian's
// Mono.Data.Sqlite, opening the file named by "Data Source=" in the Jet connection string. They give the
// Jet behaviour that the code relies on: SELECT TOP n, #date# literals, NOW(), DATEDIFF, DATEPART,
// positional parameters converted by their OleDbType, and no 64-bit integers.
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        SmallInt = 2,
        Integer = 3,
        Date = 7,
        TinyInt = 16,
        BigInt = 20,
        VarChar = 200,
        LongVarChar = 201,
        VarWChar = 202,
        LongVarWChar = 203
    }

    public class OleDbConnection
    {
        internal SqliteConnection Inner;
        private string dataSource = "";

        static OleDbConnection()
        {
            SqliteFunction.RegisterFunction(typeof(JetNow));
            SqliteFunction.RegisterFunction(typeof(JetDateDiff));
            SqliteFunction.RegisterFunction(typeof(JetDatePart));
        }

        public OleDbConnection(string connectionString)
        {
            foreach (string part in connectionString.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim().ToLower() == "data source")
                    dataSource = part.Substring(eq + 1).Trim();
            }
            Inner = new SqliteConnection("Data Source=" + dataSource);
        }

        public ConnectionState State
        {
            get { return Inner.State; }
        }

        public void Open()
        {
            if (!System.IO.File.Exists(dataSource))
                throw new System.IO.FileNotFoundException("Could not find file '" + dataSource + "'.");
            Inner.Open();
        }

        public void Close()
        {
            Inner.Close();
        }
    }

    public class OleDbParameter
    {
        private string name;
        private OleDbType type;
        private object value;

        public OleDbParameter(string name, OleDbType type)
        {
            this.name = name;
            this.type = type;
        }

        public string ParameterName
        {
            get { return name; }
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>The value converted by its OleDbType, as OLE DB does before Jet sees it.</summary>
        internal object JetValue()
        {
            if (value == null || value is DBNull)
                return DBNull.Value;
            string s = Convert.ToString(value);
            switch (type)
            {
                case OleDbType.Date: return DateTime.Parse(s);
                case OleDbType.TinyInt: return byte.Parse(s);
                case OleDbType.SmallInt: return short.Parse(s);
                case OleDbType.Integer: return int.Parse(s);
                case OleDbType.BigInt: return long.Parse(s);
                default: return s;
            }
        }
    }

    public class OleDbParameterCollection : IEnumerable
    {
        private ArrayList list = new ArrayList();

        public OleDbParameter Add(string name, OleDbType type)
        {
            OleDbParameter p = new OleDbParameter(name, type);
            list.Add(p);
            return p;
        }

        public int Count
        {
            get { return list.Count; }
        }

        public void Clear()
        {
            list.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    public class OleDbCommand
    {
        private OleDbParameterCollection parameters = new OleDbParameterCollection();
        private OleDbConnection connection;
        private string commandText = "";

        public OleDbParameterCollection Parameters
        {
            get { return parameters; }
        }

        public OleDbConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        public string CommandText
        {
            get { return commandText; }
            set { commandText = value; }
        }

        internal SqliteCommand ToSqlite()
        {
            SqliteCommand cmd = connection.Inner.CreateCommand();
            cmd.CommandText = JetSql.Translate(commandText);
            foreach (OleDbParameter p in parameters)
            {
                SqliteParameter sp = new SqliteParameter();
                sp.Value = p.JetValue();
                cmd.Parameters.Add(sp);
            }
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = ToSqlite())
                return cmd.ExecuteNonQuery();
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(ToSqlite().ExecuteReader());
        }
    }

    public class OleDbDataReader
    {
        private SqliteDataReader inner;

        internal OleDbDataReader(SqliteDataReader inner)
        {
            this.inner = inner;
        }

        public bool HasRows
        {
            get { return inner.HasRows; }
        }

        public bool IsClosed
        {
            get { return inner.IsClosed; }
        }

        public bool Read()
        {
            return inner.Read();
        }

        public void Close()
        {
            inner.Close();
        }

        public object this[string name]
        {
            get { return JetSql.JetValue(inner[name]); }
        }
    }

    public class OleDbDataAdapter
    {
        private OleDbCommand command;

        public OleDbDataAdapter(OleDbCommand command)
        {
            this.command = command;
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            // A new table is always added here, so filling a DataSet that already holds a table of
            // this name throws, unlike ADO.NET, which adds the rows to the existing table.
            DataTable table = new DataTable(srcTable);
            dataSet.Tables.Add(table);
            return Fill(table);
        }

        public int Fill(DataTable table)
        {
            int rows = 0;
            using (SqliteCommand cmd = command.ToSqlite())
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                // Columns are always added here, so filling a table again adds a second, suffixed
                // set, where ADO.NET puts the rows into the matching existing columns.
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string name = reader.GetName(i);
                    for (int n = 1; table.Columns.Contains(name); n++)
                        name = reader.GetName(i) + n;
                    Type type = reader.GetFieldType(i);
                    table.Columns.Add(name, type == typeof(long) ? typeof(int) : type);
                }
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    for (int i = 0; i < values.Length; i++)
                        values[i] = JetSql.JetValue(reader.GetValue(i));
                    table.Rows.Add(values);
                    rows++;
                }
            }
            return rows;
        }
    }

    /// <summary>Jet's SQL dialect turned into SQLite's, and Jet's value types.</summary>
    internal static class JetSql
    {
        private static readonly Regex Top = new Regex(@"^\s*SELECT\s+TOP\s+(\d+)\s", RegexOptions.IgnoreCase);

        internal static string Translate(string sql)
        {
            StringBuilder sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                int end = c == '#' && !quoted ? sql.IndexOf('#', i + 1) : -1;
                if (end > i)
                {
                    sb.Append('\'').Append(DateTime.Parse(sql.Substring(i + 1, end - i - 1)).ToString("yyyy-MM-dd HH:mm:ss")).Append('\'');
                    i = end;
                    continue;
                }
                if (c == '\'')
                    quoted = !quoted;
                sb.Append(c);
            }
            sql = sb.ToString();
            Match top = Top.Match(sql);
            if (top.Success)
                sql = "SELECT " + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
            return sql;
        }

        /// <summary>Jet has no 64-bit integer: its counters and COUNT(*) are Int32.</summary>
        internal static object JetValue(object value)
        {
            return value is long ? (object)Convert.ToInt32((long)value) : value;
        }

        internal static DateTime ToDate(object value)
        {
            return value is DateTime ? (DateTime)value : DateTime.Parse(Convert.ToString(value), CultureInfo.InvariantCulture);
        }
    }

    [SqliteFunction(Name = "NOW", Arguments = 0, FuncType = FunctionType.Scalar)]
    internal class JetNow : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }

    /// <summary>DATEDIFF(interval, a, b): calendar boundaries crossed from a to b, as Access counts them.</summary>
    [SqliteFunction(Name = "DATEDIFF", Arguments = 3, FuncType = FunctionType.Scalar)]
    internal class JetDateDiff : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[1] == null || args[1] is DBNull || args[2] == null || args[2] is DBNull)
                return DBNull.Value;
            DateTime a = JetSql.ToDate(args[1]), b = JetSql.ToDate(args[2]);
            // Only the yyyy, m and d intervals work in this stub; Access also accepts q, y, w, ww,
            // h, n and s, which throw here.
            switch (Convert.ToString(args[0]).ToLower())
            {
                case "yyyy": return b.Year - a.Year;
                case "m": return (b.Year - a.Year) * 12 + b.Month - a.Month;
                case "d": return (int)(b.Date - a.Date).TotalDays;
                default: throw new ArgumentException("Invalid procedure call: DATEDIFF interval " + args[0]);
            }
        }
    }

    [SqliteFunction(Name = "DATEPART", Arguments = 2, FuncType = FunctionType.Scalar)]
    internal class JetDatePart : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[1] == null || args[1] is DBNull)
                return DBNull.Value;
            DateTime d = JetSql.ToDate(args[1]);
            // As with DATEDIFF, any interval other than yyyy, m or d throws here, though Access
            // accepts more.
            switch (Convert.ToString(args[0]).ToLower())
            {
                case "yyyy": return d.Year;
                case "m": return d.Month;
                case "d": return d.Day;
                default: throw new ArgumentException("Invalid procedure call: DATEPART interval " + args[0]);
            }
        }
    }
}
