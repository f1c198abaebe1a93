/*
 * Wraps one shared OleDb connection and runs SQL text through it, returning scalars, affected-row
 * counts, new identity values, readers or filled DataTables. Every query method calls
 * OpenConnection first, so connectionString must be set before the first query. The connection is
 * reopened only when it is Closed and is never closed here, so readers handed to callers share it.
 * Errors are handled differently per method: some return null or 0, some show a message box, some
 * let the exception reach the caller. Separately, a repeating timer looks up a top-level window by
 * caption and posts it a close message on each tick.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Timers;

namespace Configuration
{
	internal static class Database
	{
		/// <summary>
		/// Shared by every query method; its State decides whether OpenConnection reopens it.
		/// </summary>
		public static OleDbConnection connection = new OleDbConnection();
		/// <summary>
		/// Access connection string
		/// </summary>
		public static string connectionString;
		private static System.Timers.Timer timer;
		private static string windowCaption;
		
		[DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto)]
		private static extern IntPtr FindWindow(string className, string windowName);
		[DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto)]
		private static extern int PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Opens only from the Closed state, and connectionString is applied only then; in any
		/// other state the connection is returned as it is.
		/// </summary>
		public static OleDbConnection OpenConnection()
		{
			if (connection.State == System.Data.ConnectionState.Closed)
			{
				connection.ConnectionString = connectionString;
				connection.Open();
				return connection;
			}
			return connection;
		}
		/// <summary>
		/// Execution errors yield null, which callers cannot tell apart from a query that returns
		/// no rows; OpenConnection sits outside the try, so connection errors still propagate.
		/// </summary>
		public static object GetScalar(string sqlstr)
		{
			OleDbConnection conn = OpenConnection();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = sqlstr;
			object obj;
			try
			{
				obj = cmd.ExecuteScalar();
			}
			catch (Exception)
			{
				obj = null;
			}
			return obj;
		}

		/// <summary>
		/// Returns the affected-row count; on error it shows the message and returns 0, the same
		/// value as a statement that matched no rows.
		/// </summary>
		public static int ExecuteUpdate(string SQLString)
		{
			int cmdResult = 0;
			OleDbConnection conn = OpenConnection();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = SQLString;
			try
			{
				cmdResult = cmd.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				cmdResult = 0;
			}
			return cmdResult;
		}
		/// <summary>
		/// Returns true on success; any execution error is rethrown to the caller.
		/// </summary>
		public static bool ExecuteCommand(string SQLString)
		{
			OleDbConnection conn = OpenConnection();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = SQLString;
			bool flag;
			try
			{
				cmd.ExecuteNonQuery();
				flag = true;
			}
			catch (Exception e)
			{
				flag = false;
				throw e;
			}
			return flag;
		}
		public static int InsertAndGetId(string SQLString)
		{
			int cmdResult = 0;
			OleDbConnection conn = OpenConnection();
			try
			{
				OleDbTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted);
				OleDbCommand cmd = new OleDbCommand(SQLString, conn);
				trans.Commit();
				cmd.ExecuteNonQuery();
				cmd.CommandText = "SELECT @@IDENTITY";
				cmdResult = Convert.ToInt32(cmd.ExecuteScalar());
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
			return cmdResult;
		}
		/// <summary>
		/// ExecuteReader runs outside the try, so its errors reach the caller; the returned reader
		/// stays attached to the shared connection until the caller closes it.
		/// </summary>
		public static OleDbDataReader QueryReader(string strSQL)
		{
			OleDbConnection conn = OpenConnection();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = strSQL;
			OleDbDataReader tmpReader = cmd.ExecuteReader();
			OleDbDataReader result;
			try
			{
				result = tmpReader;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				result = tmpReader;
			}
			return result;
		}
		/// <summary>
		/// On error it shows the message and returns the initial empty DataTable, which has no
		/// columns.
		/// </summary>
		public static DataTable QueryTable(string strSQL,string tablename)
		{
			DataSet ds=new DataSet();
			DataTable dt=new DataTable();
            OleDbConnection conn = OpenConnection();
            try
            {
                OleDbDataAdapter myDa = new OleDbDataAdapter(strSQL, conn);
                myDa.Fill(ds,tablename);
                dt=ds.Tables[tablename];
                return dt;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return dt;
            }
        }
		
  /// <summary>
  /// «¿ÖÍµöÓÃ¶¨Ê±Æ÷
  /// </summary>
  /// <param name="p_interval">²úÉúÊÂ¼þµÄÊ±¼ä¼ä¸ô,µ¥Î»ÎªºÁÃë(ms)</param>
  /// <param name="p_fullWindowTextPartString">¶¥ÓÃ³ÌÐò£¬´Ù³·¶Ô»°¿òCaptionµÄ×Ö·û´®</param>
		public static void StartWindowTimer(int p_interval, string p_fullWindowTextPartString)
		{
			// Each call stores the caption in a static field and creates a new timer, overwriting
			// the previous reference; with AutoReset true it keeps firing every p_interval
			// milliseconds.
			windowCaption = p_fullWindowTextPartString;
			timer = new System.Timers.Timer();
			timer.AutoReset = true;
			timer.Interval = p_interval;
			timer.Enabled = true;
			timer.Elapsed += new ElapsedEventHandler(TimerElapsed);
		}
  //¶¨Ê±Æ÷Ö´ÐÐ¹ýÏß³Ì
  private static void TimerElapsed(object source, ElapsedEventArgs e)
  {
    // Runs on a thread-pool thread, not the UI thread, and reads the caption saved by
    // StartWindowTimer.
    CloseWindow(windowCaption);
  }
  /// <summary>
  /// ´Ù³·¶Ô»°¿ò
  /// </summary>
  /// <param name="p_fullWindowTextPartString">¶¥ÓÃ³ÌÐò£¬´Ù³·¶Ô»°¿òCaptionµÄ×Ö·û´®</param>
  private static void CloseWindow(string p_fullWindowTextPartString)
  {
    // A null class name matches any top-level window whose whole title equals the trimmed caption.
    IntPtr hwnd = FindWindow(null, p_fullWindowTextPartString.Trim());
    if (hwnd != IntPtr.Zero)
    {
      // 0x10 is WM_CLOSE; PostMessage queues it and returns without waiting for the window to
      // close.
      PostMessage(hwnd, 0X10, IntPtr.Zero, IntPtr.Zero);
    }
  }
	}
}
