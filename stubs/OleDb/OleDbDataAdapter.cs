// Stands in for System.Data.OleDb.OleDbDataAdapter (Mono's throws "OleDb is not implemented." and its finalizer ends the
// process): fills and updates DataSet tables from SQLite, handing on to Mono.Data.Sqlite's adapter.
// Compiled into LabelPrinting itself so that the program's System.Data.OleDb names bind to it.
using System;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal sealed class OleDbDataAdapter : IDisposable
	{
		internal readonly SqliteDataAdapter adapter;

		private OleDbCommand deleteCommand;

		private OleDbCommand updateCommand;

		private OleDbCommand insertCommand;

		public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
		{
			this.adapter = new SqliteDataAdapter(new OleDbCommand(selectCommandText, selectConnection).Bind());
		}

		public OleDbCommand DeleteCommand
		{
			get { return this.deleteCommand; }
			set { this.deleteCommand = value; this.adapter.DeleteCommand = value == null ? null : value.Bind(); }
		}

		public OleDbCommand UpdateCommand
		{
			get { return this.updateCommand; }
			set { this.updateCommand = value; this.adapter.UpdateCommand = value == null ? null : value.Bind(); }
		}

		public OleDbCommand InsertCommand
		{
			get { return this.insertCommand; }
			set { this.insertCommand = value; this.adapter.InsertCommand = value == null ? null : value.Bind(); }
		}

		public int Fill(DataSet dataSet, string srcTable)
		{
			return this.adapter.Fill(dataSet, srcTable);
		}

		/// <summary>Writes the table's added, changed and deleted rows back through the insert, update and delete commands.</summary>
		public int Update(DataTable dataTable)
		{
			return this.adapter.Update(dataTable);
		}

		public void Dispose()
		{
			this.adapter.Dispose();
		}
	}
}
