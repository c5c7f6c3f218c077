// Stand-in for the Jet OLE DB provider, which is Windows only (Mono's System.Data.OleDb is not implemented).
// It defines the System.Data.OleDb members that the program calls and hands them on to SQLite through
// Mono.Data.Sqlite: the file that the connection string's Data Source names is an SQLite file here.
using System;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal readonly SqliteConnection sqlite;

        public OleDbConnection(string connectionString)
        {
            string file = "";
            foreach (string part in connectionString.Split(';'))
            {
                string[] pair = part.Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                    file = pair[1].Trim();
            }
            sqlite = new SqliteConnection("Data Source=" + file + ";Version=3;FailIfMissing=True");
        }

        public void Open() { sqlite.Open(); }

        public void Close() { sqlite.Close(); }
    }

    public class OleDbCommand
    {
        readonly SqliteCommand sqlite;

        public OleDbCommand(string query, OleDbConnection connection)
        {
            sqlite = new SqliteCommand(query, connection.sqlite);
            Parameters = new OleDbParameterCollection(sqlite);
        }

        public OleDbParameterCollection Parameters { get; private set; }

        public OleDbDataReader ExecuteReader() { return new OleDbDataReader(sqlite.ExecuteReader()); }

        // Jet gives a COUNT (and any Long Integer) as Int32; SQLite gives Int64.
        public object ExecuteScalar()
        {
            object value = sqlite.ExecuteScalar();
            return value is long ? (object)Convert.ToInt32(value) : value;
        }
    }

    public class OleDbParameterCollection
    {
        readonly SqliteCommand sqlite;

        internal OleDbParameterCollection(SqliteCommand command) { sqlite = command; }

        // Jet's ? parameters bind in the order they are added, whatever their names.
        public void AddWithValue(string name, object value)
        {
            SqliteParameter parameter = sqlite.CreateParameter();
            parameter.Value = value;
            sqlite.Parameters.Add(parameter);
        }
    }

    public class OleDbDataReader
    {
        readonly SqliteDataReader sqlite;

        bool row;

        internal OleDbDataReader(SqliteDataReader reader) { sqlite = reader; }

        public bool Read() { return row = sqlite.Read(); }

        public void Close() { sqlite.Close(); }

        // Jet has no value to give without a current row; SQLite would give DBNull.
        public object this[int i]
        {
            get
            {
                if (!row) { throw new InvalidOperationException("No data exists for the row/column."); }
                return sqlite.GetValue(i);
            }
        }

        public int GetInt32(int i) { return sqlite.GetInt32(i); }
    }
}
