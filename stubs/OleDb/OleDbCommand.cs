// Stands in for System.Data.OleDb.OleDbCommand (Mono's throws "OleDb is not implemented." and its finalizer ends the process):
// runs the program's Access SQL on SQLite through Mono.Data.Sqlite, "SELECT @@IDENTITY" read as last_insert_rowid().
// Compiled into LabelPrinting itself so that the program's System.Data.OleDb names bind to it.
using System;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal sealed class OleDbCommand : IDisposable
	{
		private static readonly Regex identity = new Regex(@"@@IDENTITY\b", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

		internal readonly SqliteCommand command;

		private string commandText;

		public OleDbCommand()
		{
			this.command = new SqliteCommand();
		}

		public OleDbCommand(string cmdText, OleDbConnection connection) : this()
		{
			this.CommandText = cmdText;
			this.Connection = connection;
		}

		internal OleDbCommand(SqliteCommand command)
		{
			this.command = command;
			this.commandText = command.CommandText;
		}

		public OleDbConnection Connection { get; set; }

		/// <summary>The Access SQL; what SQLite runs has Access's @@IDENTITY (the last AutoNumber given) as last_insert_rowid().</summary>
		public string CommandText
		{
			get { return this.commandText; }
			set
			{
				this.commandText = value;
				this.command.CommandText = value == null ? null : OleDbCommand.identity.Replace(value, "last_insert_rowid()");
			}
		}

		public int ExecuteNonQuery()
		{
			return this.Bind().ExecuteNonQuery();
		}

		public object ExecuteScalar()
		{
			return this.Bind().ExecuteScalar();
		}

		public OleDbDataReader ExecuteReader()
		{
			return new OleDbDataReader(this.Bind().ExecuteReader());
		}

		public void Dispose()
		{
			this.command.Dispose();
		}

		internal SqliteCommand Bind()
		{
			if (this.Connection != null)
			{
				this.command.Connection = this.Connection.connection;
			}
			return this.command;
		}
	}
}
