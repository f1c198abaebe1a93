using System;
using System.Windows.Forms;

namespace quavotra.Repprt
{
	public partial class Report3
	{
		/// <summary>
		/// 打印预览: grpFilename 报表模板文件名 (程序目录下), datatable 报表记录
		/// </summary>
		public Report3(string grpFilename, System.Data.DataTable datatable)
		{
			InitializeComponent();
			GrpFilename = grpFilename;
			DatatableName = datatable;
		}

		private void Report3_Load(object sender, System.EventArgs e)
		{
			Report = new grproLib.GridppReport();
			Report.LoadFromFile(Application.StartupPath + GrpFilename);
			InitializeReport();
			Report.FetchRecord += new grproLib._IGridppReportEvents_FetchRecordEventHandler(FillReport);
			GRPViewer.Report = Report;
			GRPViewer.Start();
		}
	}
}
