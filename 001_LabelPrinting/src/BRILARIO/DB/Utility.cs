using System;
using System.Data;

namespace BRILARIO.DB
{
	public class Utility
	{
		/// <summary>
		/// 将 DataTable 的记录逐条填入报表的明细网格 (字段按列名)
		/// </summary>
		public static void FillRecordToReport(grproLib.GridppReport Report, DataTable dt)
		{
			foreach (DataRow dr in dt.Rows)
			{
				Report.DetailGrid.Recordset.Append();
				foreach (DataColumn dc in dt.Columns)
				{
					Report.FieldByName(dc.ColumnName).Value = dr[dc];
				}
				Report.DetailGrid.Recordset.Post();
			}
		}
	}
}
