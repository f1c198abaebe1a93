// Stands in for System.Data.OleDb.OleDbTransaction (Mono has no working OleDb): an SQLite transaction through Mono.Data.Sqlite.
// Compiled into LabelPrinting itself so that the program's System.Data.OleDb names bind to it.
using System;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal sealed class OleDbTransaction : IDisposable
	{
		private readonly SqliteTransaction transaction;

		internal OleDbTransaction(SqliteTransaction transaction)
		{
			this.transaction = transaction;
		}

		public void Commit()
		{
			this.transaction.Commit();
		}

		/// <summary>Rolls back what is not committed.</summary>
		public void Dispose()
		{
			this.transaction.Dispose();
		}
	}
}
