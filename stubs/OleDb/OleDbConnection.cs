// Stands in for System.Data.OleDb.OleDbConnection (Mono's throws "OleDb is not implemented." and its finalizer ends the
// process): opens the file that the Jet connection string's "Data Source" names as an SQLite database, through Mono.Data.Sqlite.
// Compiled into LabelPrinting itself so that the program's System.Data.OleDb names bind to it.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal sealed class OleDbConnection : IDisposable
	{
		internal readonly SqliteConnection connection = new SqliteConnection();

		/// <summary>The Jet connection string ("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=...").</summary>
		public string ConnectionString { get; set; }

		public ConnectionState State
		{
			get { return this.connection.State; }
		}

		/// <summary>Opens the Data Source file (which must exist, as Jet's must); a Windows path's '\' are read as '/'.</summary>
		public void Open()
		{
			DbConnectionStringBuilder jet = new DbConnectionStringBuilder();
			jet.ConnectionString = this.ConnectionString;
			object dataSource;
			if (!jet.TryGetValue("Data Source", out dataSource) || string.IsNullOrEmpty(dataSource as string))
			{
				throw new InvalidOperationException("The connection string names no Data Source.");
			}
			SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
			sqlite.DataSource = ((string)dataSource).Replace('\\', '/');
			sqlite.FailIfMissing = true;
			this.connection.ConnectionString = sqlite.ConnectionString;
			this.connection.Open();
		}

		public OleDbTransaction BeginTransaction(IsolationLevel isolationLevel)
		{
			return new OleDbTransaction(this.connection.BeginTransaction(isolationLevel));
		}

		public void Close()
		{
			this.connection.Close();
		}

		public void Dispose()
		{
			this.connection.Dispose();
		}
	}
}
