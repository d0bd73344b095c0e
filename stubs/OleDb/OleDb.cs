// Stand-in for System.Data.OleDb and the Jet/Access database engine behind it, which Mono does not
// implement. Only the members that the program calls, handing on to SQLite through Mono.Data.Sqlite.
// Integer values come back as Int32, as they do from Jet.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// Unlike System.Data.OleDb, this connection derives from no DbConnection and has no State, so
    /// it cannot be passed where a DbConnection or IDbConnection is expected.
    /// </summary>
    public sealed class OleDbConnection : IDisposable
    {
        internal readonly SqliteConnection Connection;

        public OleDbConnection(string connectionString)
        {
            // The connection string goes to SQLite unchanged, so it must be one that SQLite
            // accepts, whereas System.Data.OleDb needs a Provider keyword that names the OLE DB
            // provider.
            Connection = new SqliteConnection(connectionString);
        }

        public void Open() { Connection.Open(); }

        public void Close() { Connection.Close(); }

        public void Dispose() { Connection.Dispose(); }

        public OleDbCommand CreateCommand()
        {
            OleDbCommand command = new OleDbCommand();
            command.Connection = this;
            return command;
        }
    }

    public sealed class OleDbParameter
    {
        public object Value { get; set; }
    }

    public sealed class OleDbParameterCollection : List<OleDbParameter>
    {
    }

    public sealed class OleDbCommand
    {
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbConnection Connection { get; set; }

        public string CommandText { get; set; }

        public OleDbParameterCollection Parameters { get { return parameters; } }

        // Positional '?' parameters are bound in the order of the collection, as Jet binds them.
        private SqliteCommand Prepare()
        {
            SqliteCommand command = new SqliteCommand(CommandText, Connection.Connection);
            foreach (OleDbParameter parameter in parameters)
            {
                command.Parameters.Add(new SqliteParameter { Value = parameter.Value });
            }
            return command;
        }

        public OleDbDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }

        public OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OleDbDataReader(Prepare().ExecuteReader(behavior));
        }

        public object ExecuteScalar() { return OleDbDataReader.Jet(Prepare().ExecuteScalar()); }
    }

    public sealed class OleDbDataReader : DbDataReader
    {
        private readonly DbDataReader reader;

        internal OleDbDataReader(DbDataReader reader) { this.reader = reader; }

        internal static object Jet(object value)
        {
            if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
                return (int)(long)value;
            return value;
        }

        private static Type Jet(Type type) { return type == typeof(long) ? typeof(int) : type; }

        public override DataTable GetSchemaTable()
        {
            DataTable schema = reader.GetSchemaTable();
            foreach (DataRow row in schema.Rows)
            {
                row["DataType"] = Jet((Type)row["DataType"]);
            }
            return schema;
        }

        public override object GetValue(int ordinal) { return Jet(reader.GetValue(ordinal)); }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++) values[i] = GetValue(i);
            return count;
        }

        public override Type GetFieldType(int ordinal) { return Jet(reader.GetFieldType(ordinal)); }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override int Depth { get { return reader.Depth; } }
        public override int FieldCount { get { return reader.FieldCount; } }
        public override bool HasRows { get { return reader.HasRows; } }
        public override bool IsClosed { get { return reader.IsClosed; } }
        public override int RecordsAffected { get { return reader.RecordsAffected; } }
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return reader.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
        public override Guid GetGuid(int ordinal) { return reader.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
        public override string GetName(int ordinal) { return reader.GetName(ordinal); }
        public override int GetOrdinal(string name) { return reader.GetOrdinal(name); }
        public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal)); }
        public override bool IsDBNull(int ordinal) { return reader.IsDBNull(ordinal); }
        public override bool NextResult() { return reader.NextResult(); }
        public override bool Read() { return reader.Read(); }
        public override void Close() { reader.Close(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this, true); }
    }

    public sealed class OleDbDataAdapter
    {
        private readonly OleDbCommand selectCommand;

        public OleDbDataAdapter(OleDbCommand selectCommand) { this.selectCommand = selectCommand; }

        // Opens the connection for the query and closes it again, as a data adapter does.
        public int Fill(DataTable dataTable)
        {
            // This stub always opens and then closes the connection, whereas OleDbDataAdapter.Fill
            // opens it only when it is closed and then closes only a connection it opened itself.
            selectCommand.Connection.Open();
            try
            {
                using (OleDbDataReader reader = selectCommand.ExecuteReader())
                {
                    dataTable.Load(reader);
                }
            }
            finally
            {
                selectCommand.Connection.Close();
            }
            return dataTable.Rows.Count;
        }
    }
}
