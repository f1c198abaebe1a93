// Stands in for Grid++Report (grproLib.GridppReport, the report object, and its ActiveX controls
// AxgrproLib.AxGRPrintViewer and AxgrdesLib.AxGRDesigner): the report keeps the records the program hands it, and
// both controls are plain controls that list those records in a grid. Report templates (.grf) are not drawn; the
// controls' OcxState (the ActiveX state from the form's resources) is kept and not used.
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace grproLib
{
	public delegate void _IGridppReportEvents_FetchRecordEventHandler();

	public class GridppReport
	{
		public GridppReport()
		{
			this.Records = new DataTable("Records");
			this.DetailGrid = new GRDetailGrid(this);
		}

		/// <summary>Raised when a viewer asks for the records.</summary>
		public event _IGridppReportEvents_FetchRecordEventHandler FetchRecord;

		public string FileName { get; private set; }

		public GRDetailGrid DetailGrid { get; private set; }

		internal DataTable Records { get; private set; }

		internal DataRow CurrentRecord { get; set; }

		/// <summary>Takes the template's file name; false when there is no such file.</summary>
		public bool LoadFromFile(string fileName)
		{
			this.FileName = fileName;
			return File.Exists(fileName);
		}

		/// <summary>The field of the record being appended; a field is made on its first use.</summary>
		public GRField FieldByName(string name)
		{
			if (!this.Records.Columns.Contains(name))
			{
				this.Records.Columns.Add(name, typeof(object));
			}
			return new GRField(this, name);
		}

		internal void Fetch()
		{
			this.Records.Clear();
			if (this.FetchRecord != null)
			{
				this.FetchRecord();
			}
		}
	}

	public class GRDetailGrid
	{
		internal GRDetailGrid(GridppReport report)
		{
			this.Recordset = new GRRecordset(report);
		}

		public GRRecordset Recordset { get; private set; }
	}

	public class GRRecordset
	{
		private readonly GridppReport report;

		internal GRRecordset(GridppReport report)
		{
			this.report = report;
		}

		/// <summary>Starts a new record.</summary>
		public void Append()
		{
			this.report.CurrentRecord = this.report.Records.NewRow();
		}

		/// <summary>Adds the record started by Append.</summary>
		public void Post()
		{
			this.report.Records.Rows.Add(this.report.CurrentRecord);
			this.report.CurrentRecord = null;
		}
	}

	public class GRField
	{
		private readonly GridppReport report;
		private readonly string name;

		internal GRField(GridppReport report, string name)
		{
			this.report = report;
			this.name = name;
		}

		public object Value
		{
			get { return this.report.CurrentRecord[this.name]; }
			set { this.report.CurrentRecord[this.name] = value ?? DBNull.Value; }
		}
	}

	/// <summary>What the viewer and the designer share: a control that lists a report's records.</summary>
	public class GRReportView : Control, ISupportInitialize
	{
		private readonly DataGridView grid;

		public GRReportView()
		{
			this.grid = new DataGridView();
			this.grid.Dock = DockStyle.Fill;
			this.grid.ReadOnly = true;
			this.grid.AllowUserToAddRows = false;
			this.Controls.Add(this.grid);
		}

		public AxHost.State OcxState { get; set; }

		public GridppReport Report { get; set; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>Asks the report for its records and lists them.</summary>
		protected void ShowRecords()
		{
			this.Report.Fetch();
			this.grid.DataSource = this.Report.Records;
		}
	}
}

namespace AxgrproLib
{
	public class AxGRPrintViewer : grproLib.GRReportView
	{
		/// <summary>Shows the report's records.</summary>
		public void Start()
		{
			this.ShowRecords();
		}
	}
}

namespace AxgrdesLib
{
	public class AxGRDesigner : grproLib.GRReportView
	{
		/// <summary>Shows the report again after it was (re)loaded.</summary>
		public void Reload()
		{
			this.ShowRecords();
		}
	}
}
