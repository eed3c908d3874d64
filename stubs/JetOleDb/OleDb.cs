// Stand-in for Jet OLE DB (System.Data.OleDb), which Mono does not implement and which cannot be
// had on this machine: the connection opens the Data Source file as an SQLite database through
// Mono.Data.Sqlite and runs the same SQL with the same positional parameters. Only the members
// that VCTBiz calls are here.
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType { Integer = 3, Double = 5, Char = 129 }

    public class OleDbParameter
    {
        public OleDbType OleDbType { get; set; }
        public object Value { get; set; }
    }

    public class OleDbParameterCollection
    {
        private readonly List<OleDbParameter> m_Items = new List<OleDbParameter>();
        public OleDbParameter this[int index] { get { return m_Items[index]; } }
        public OleDbParameter Add(OleDbParameter value) { m_Items.Add(value); return value; }
        public void Clear() { m_Items.Clear(); }
        internal IEnumerable<OleDbParameter> Items { get { return m_Items; } }
    }

    public class OleDbConnection : IDisposable
    {
        private readonly SqliteConnection m_Connection;

        public OleDbConnection(string connectionString)
        {
            string dataSource = null;
            foreach (string part in connectionString.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                    dataSource = part.Substring(eq + 1).Trim();
            }
            if (dataSource == null) throw new ArgumentException("Data Source missing", "connectionString");
            // Backslashes are path separators, as on Windows; SQLite creates the file when missing.
            m_Connection = new SqliteConnection("Data Source=" + dataSource.Replace('\\', '/') + ";Version=3");
        }

        public void Open() { m_Connection.Open(); }
        public void Close() { m_Connection.Close(); }
        public void Dispose() { m_Connection.Dispose(); }
        public OleDbCommand CreateCommand() { return new OleDbCommand(m_Connection); }
    }

    public class OleDbCommand
    {
        private readonly SqliteConnection m_Connection;
        private readonly OleDbParameterCollection m_Parameters = new OleDbParameterCollection();

        internal OleDbCommand(SqliteConnection connection) { m_Connection = connection; }

        public string CommandText { get; set; }
        public OleDbParameterCollection Parameters { get { return m_Parameters; } }
        public OleDbParameter CreateParameter() { return new OleDbParameter(); }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = m_Connection.CreateCommand())
            {
                command.CommandText = CommandText;
                // The '?' markers are bound by position, in the order the parameters were added.
                if (CommandText.IndexOf('?') >= 0)
                {
                    foreach (OleDbParameter p in m_Parameters.Items)
                    {
                        command.Parameters.Add(new SqliteParameter() { Value = p.Value ?? DBNull.Value });
                    }
                }
                return command.ExecuteNonQuery();
            }
        }
    }
}
