// Stand-in for Mono.Data.Sqlite: hands on to Microsoft.Data.Sqlite, translating Mono's connection string ("URI=file:...").
using System.Collections;
using System.Data.Common;
using System.Text;
using MS = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
	public class SqliteConnection : MS.SqliteConnection
	{
		public SqliteConnection(string connectionString) : base(Translate(connectionString)) { }

		// Mono's keys (URI=file:, Data Source=, Version=, UTF8Encoding=...) become Microsoft's; without pooling, as in Mono, a closed connection leaves no file open.
		static string Translate(string mono)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string part in mono.Split(';'))
			{
				int eq = part.IndexOf('=');
				// Keys other than uri, data source and read only are dropped, so Mono options such
				// as Journal Mode have no effect here.
				if (eq < 0) continue;
				string key = part.Substring(0, eq).Trim().ToLowerInvariant(), value = part.Substring(eq + 1).Trim();
				// Example: "URI=file:save.db;Version=3" becomes "Data
				// Source=save.db;Pooling=False", since "file:" is cut off and the Version part
				// matches no branch.
				if (key == "uri")
					sb.Append("Data Source=").Append(value.StartsWith("file:") ? value.Substring(5) : value).Append(';');
				else if (key == "data source")
					sb.Append("Data Source=").Append(value).Append(';');
				else if (key == "read only" && value.ToLowerInvariant() == "true")
					sb.Append("Mode=ReadOnly;");
			}
			return sb.Append("Pooling=False").ToString();
		}

		public new SqliteCommand CreateCommand() => new SqliteCommand { Connection = this };
		protected override DbCommand CreateDbCommand() => CreateCommand();
	}

	public class SqliteCommand : MS.SqliteCommand
	{
		public SqliteCommand() { }
		public SqliteCommand(string commandText, SqliteConnection connection) : base(commandText, connection) { }

		public new SqliteDataReader ExecuteReader() => new SqliteDataReader(base.ExecuteReader());
		protected override DbDataReader ExecuteDbDataReader(System.Data.CommandBehavior behavior) => new SqliteDataReader(base.ExecuteReader(behavior));
	}

	public class SqliteParameter : MS.SqliteParameter
	{
		public SqliteParameter(string parameterName, object value) : base(parameterName, value) { }
	}

	public class SqliteDataReader : DbDataReader
	{
		readonly MS.SqliteDataReader m_Reader;

		internal SqliteDataReader(MS.SqliteDataReader reader) { m_Reader = reader; }

		public override object this[int ordinal] => m_Reader[ordinal];
		public override object this[string name] => m_Reader[name];
		public override int Depth => m_Reader.Depth;
		public override int FieldCount => m_Reader.FieldCount;
		public override bool HasRows => m_Reader.HasRows;
		public override bool IsClosed => m_Reader.IsClosed;
		public override int RecordsAffected => m_Reader.RecordsAffected;
		public override bool GetBoolean(int ordinal) => m_Reader.GetBoolean(ordinal);
		public override byte GetByte(int ordinal) => m_Reader.GetByte(ordinal);
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => m_Reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
		public override char GetChar(int ordinal) => m_Reader.GetChar(ordinal);
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => m_Reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
		public override string GetDataTypeName(int ordinal) => m_Reader.GetDataTypeName(ordinal);
		public override System.DateTime GetDateTime(int ordinal) => m_Reader.GetDateTime(ordinal);
		public override decimal GetDecimal(int ordinal) => m_Reader.GetDecimal(ordinal);
		public override double GetDouble(int ordinal) => m_Reader.GetDouble(ordinal);
		public override IEnumerator GetEnumerator() => m_Reader.GetEnumerator();
		public override System.Type GetFieldType(int ordinal) => m_Reader.GetFieldType(ordinal);
		public override float GetFloat(int ordinal) => m_Reader.GetFloat(ordinal);
		public override System.Guid GetGuid(int ordinal) => m_Reader.GetGuid(ordinal);
		public override short GetInt16(int ordinal) => m_Reader.GetInt16(ordinal);
		public override int GetInt32(int ordinal) => m_Reader.GetInt32(ordinal);
		public override long GetInt64(int ordinal) => m_Reader.GetInt64(ordinal);
		public override string GetName(int ordinal) => m_Reader.GetName(ordinal);
		public override int GetOrdinal(string name) => m_Reader.GetOrdinal(name);
		public override string GetString(int ordinal) => m_Reader.GetString(ordinal);
		public override object GetValue(int ordinal) => m_Reader.GetValue(ordinal);
		public override int GetValues(object[] values) => m_Reader.GetValues(values);
		public override bool IsDBNull(int ordinal) => m_Reader.IsDBNull(ordinal);
		public override bool NextResult() => m_Reader.NextResult();
		public override bool Read() => m_Reader.Read();
		public override void Close() => m_Reader.Close();
		protected override void Dispose(bool disposing) { if (disposing) m_Reader.Dispose(); base.Dispose(disposing); }
	}
}
