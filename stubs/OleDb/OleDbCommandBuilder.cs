// Stands in for System.Data.OleDb.OleDbCommandBuilder (Mono's throws "OleDb is not implemented." and its finalizer ends the
// process): builds the insert, update and delete commands of an adapter over one table with a primary key, handing on to
// Mono.Data.Sqlite's command builder. Compiled into LabelPrinting itself so that the program's System.Data.OleDb names bind to it.
using System;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal sealed class OleDbCommandBuilder : IDisposable
	{
		private readonly SqliteCommandBuilder builder;

		public OleDbCommandBuilder(OleDbDataAdapter adapter)
		{
			this.builder = new SqliteCommandBuilder(adapter.adapter);
		}

		public OleDbCommand GetDeleteCommand()
		{
			return new OleDbCommand(this.builder.GetDeleteCommand());
		}

		public OleDbCommand GetUpdateCommand()
		{
			return new OleDbCommand(this.builder.GetUpdateCommand());
		}

		public OleDbCommand GetInsertCommand()
		{
			return new OleDbCommand(this.builder.GetInsertCommand());
		}

		public void Dispose()
		{
			this.builder.Dispose();
		}
	}
}
