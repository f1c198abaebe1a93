// Stands in for Microsoft.Office.Interop.Excel (Excel, a host program): a plain Application whose active workbook is
// the .xlsx file named by the environment variable LABELPRINTING_EXCEL_WORKBOOK, read through ClosedXML, and whose
// selection is the used range of that workbook's first sheet. Only what MainForm.ExcelImport.cs calls.
using System;
using System.IO;
using System.Runtime.InteropServices;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
	/// <summary>Found by Interaction.GetObject(null, "Excel.Application") through its ProgId.</summary>
	[ProgId("Excel.Application")]
	public class Application
	{
		public const string WorkbookVariable = "LABELPRINTING_EXCEL_WORKBOOK";

		/// <summary>"Attaches to a running Excel": fails, as GetObject does, when no workbook is open (named).</summary>
		public Application()
		{
			string path = Environment.GetEnvironmentVariable(WorkbookVariable);
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				throw new COMException("Excel has no open workbook (set " + WorkbookVariable + " to an .xlsx file).");
			}
			this.ActiveWorkbook = new Workbook(path);
		}

		public Workbook ActiveWorkbook { get; private set; }

		public bool Visible { get; set; }

		/// <summary>The selected range: the used range of the active sheet.</summary>
		public object Selection
		{
			get { return ((Worksheet)this.ActiveWorkbook.ActiveSheet).UsedRange; }
		}
	}

	public class Workbook
	{
		private readonly Worksheet activeSheet;

		internal Workbook(string path)
		{
			this.FullName = path;
			using (XLWorkbook book = new XLWorkbook(path))
			{
				this.activeSheet = new Worksheet(book.Worksheet(1));
			}
		}

		public string FullName { get; private set; }

		public object ActiveSheet
		{
			get { return this.activeSheet; }
		}
	}

	public class Worksheet
	{
		internal Worksheet(IXLWorksheet sheet)
		{
			this.Name = sheet.Name;
			IXLRange used = sheet.RangeUsed();
			object[,] values = new object[used == null ? 0 : used.RowCount(), used == null ? 0 : used.ColumnCount()];
			for (int r = 0; r < values.GetLength(0); r++)
			{
				for (int c = 0; c < values.GetLength(1); c++)
				{
					object value = used.Cell(r + 1, c + 1).Value;
					// Excel gives null for an empty cell
					values[r, c] = value is string && (string)value == "" ? null : value;
				}
			}
			this.UsedRange = new Range(values, 0, 0, values.GetLength(0), values.GetLength(1), 0);
		}

		public string Name { get; private set; }

		public Range UsedRange { get; private set; }
	}

	/// <summary>A block of a sheet's values; Cells, Rows and Columns are the same block counted by cell, row or column.</summary>
	public class Range
	{
		private readonly object[,] values;
		private readonly int top;
		private readonly int left;
		private readonly int rows;
		private readonly int columns;
		// 0: counts cells, 1: rows, 2: columns
		private readonly int countBy;

		internal Range(object[,] values, int top, int left, int rows, int columns, int countBy)
		{
			this.values = values;
			this.top = top;
			this.left = left;
			this.rows = rows;
			this.columns = columns;
			this.countBy = countBy;
		}

		public Range Cells
		{
			get { return new Range(this.values, this.top, this.left, this.rows, this.columns, 0); }
		}

		public Range Rows
		{
			get { return new Range(this.values, this.top, this.left, this.rows, this.columns, 1); }
		}

		public Range Columns
		{
			get { return new Range(this.values, this.top, this.left, this.rows, this.columns, 2); }
		}

		public int Count
		{
			get { return this.countBy == 1 ? this.rows : this.countBy == 2 ? this.columns : this.rows * this.columns; }
		}

		/// <summary>The one-cell range at (row, column), counted from 1 within this range.</summary>
		public object this[object row, object column]
		{
			get { return new Range(this.values, this.top + Convert.ToInt32(row) - 1, this.left + Convert.ToInt32(column) - 1, 1, 1, 0); }
		}

		/// <summary>The value of the range's first cell (null when empty or outside the used range).</summary>
		public object Value
		{
			get
			{
				bool inside = this.top >= 0 && this.left >= 0 && this.top < this.values.GetLength(0) && this.left < this.values.GetLength(1);
				return inside ? this.values[this.top, this.left] : null;
			}
		}
	}
}
