/*
 * Copies a 3- or 4-column Excel selection from a running Excel instance into sourceGrid, one row
 * per selected row, and marks each imported row in column 7. Each row's first two columns,
 * tab-joined, form a key checked for duplicates. After the loop the user is asked whether to
 * continue, which clicks ViewButton7.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Office.Interop.Excel;
using Microsoft.VisualBasic;
using Excel = Microsoft.Office.Interop.Excel;

namespace LabelPrinting
{
	internal partial class MainForm : System.Windows.Forms.Form
	{
		private void ImportSelection(object b, System.EventArgs g)
		{
			Excel.Application epxl = null;
			Excel.Workbook ebook = null;
			try {
				// Attaches to an Excel instance that is already running; if none is found, the
				// catch block starts a new one instead.
				epxl = (Excel.Application)Interaction.GetObject(null, "Excel.Application");
			} catch {
				try {
					// A freshly started Excel has no open data yet, so the handler shows it and
					// returns without importing.
					Type type = Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"));
					epxl = (Excel.Application)Activator.CreateInstance(type);
					epxl.Visible = true;
					Interaction.MsgBox("Khởi động modul Excel", MsgBoxStyle.Exclamation, "Kiểm tra dữ liệu chuẩn bị xuất danh sách đơn hàng");
					return;
				} catch {
					Interaction.MsgBox("Không mở được modul Excel.", MsgBoxStyle.Exclamation, "Kiểm tra dữ liệu chuẩn bị xuất danh sách đơn hàng");
					return;
				}
			}
			ebook = epxl.ActiveWorkbook;
			if (ebook == null) {
				Interaction.MsgBox("Chưa có bảng tính nào được mở trong Excel.", MsgBoxStyle.Exclamation, "Kiểm tra dữ liệu chuẩn bị xuất danh sách đơn hàng");
				return;
			}
			Worksheet esheet = (Worksheet)ebook.ActiveSheet;
			// The selection comes from the application, not from esheet, so it is whatever range
			// is selected on the active sheet.
			Range esel = (Range)epxl.Selection;
			int ncol = esel.Columns.Count;
			if (ncol != 3 && ncol != 4) {
				Interaction.MsgBox("Đề nghị chọn đúng vùng dữ liệu import. (3 hoặc 4 cột)", MsgBoxStyle.Exclamation, "Kiểm tra dữ liệu chuẩn bị xuất danh sách đơn hàng");
				return;
			}
			Range ecell = (Range)esel.Cells[1, 1];
			double d = 0;
			// The first selected cell must parse as a nonzero number under the current culture;
			// text, blank or 0 stops the import.
			if (!double.TryParse(System.Convert.ToString(ecell.Value), NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out d) || System.Convert.ToDouble(ecell.Value) == 0)
			{
				System.Windows.Forms.MessageBox.Show("Chưa có tên SP ở dòng đầu tiên (1)", "Kiểm tra danh sách sản phẩm");
				return;
			}
			int nrow = esel.Rows.Count;
			bool dup = false;
			Dictionary<string, float[]> apcode = new Dictionary<string, float[]>();
			string sppcode = "";
			// Mở rộng diện tích bảng dữ liệu
			sourceGrid.InsertRow(1, nrow - sourceGrid.Rows + 2);
			try {
				for (int r = 1; r <= nrow; r++) {
					ecell = (Range)esel.Cells[r, 1];
					// An empty first-column cell ends the import at that row, so blank rows at the
					// bottom of the selection are skipped.
					if (ecell.Value == null || ecell.Value.ToString() == "") {
						break;
					}
					sourceGrid.Cell(r, 1).Text = ecell.Value.ToString();
					ecell = (Range)esel.Cells[r, 2];
					sourceGrid.Cell(r, 2).Text = ecell.Value.ToString();
					ecell = (Range)esel.Cells[r, 3];
					// Convert.ToInt32 rounds a fractional quantity, so 2.7 is stored as 3.
					sourceGrid.Cell(r, 3).Text = System.Convert.ToInt32(ecell.Value).ToString();
					sourceGrid.Cell(r, 7).Text = "Sẵn có";
					sppcode = sourceGrid.Cell(r, 1).Text.Trim() + '\t' + sourceGrid.Cell(r, 2).Text.Trim();
					float cx = float.Parse(sourceGrid.Cell(r, 3).Text);
					// Kiểm tra tính duy nhất của mã SP mã KT
					if (apcode.ContainsKey(sppcode)) {
						dup = true;
					} else {
						// float.Parse throws on non-numeric text in column 1 or 2, which jumps to
						// the catch block.
						apcode.Add(sppcode, new float[] {float.Parse(sourceGrid.Cell(r, 1).Text),
							float.Parse(sourceGrid.Cell(r, 2).Text),
							cx});
					}
					if (ncol == 4) {
						ecell = (Range)esel.Cells[r, 4];
						if (ecell.Value != null) {
							sourceGrid.Cell(r, 4).Text = ecell.Value.ToString();
						}
					}
				}
				if (dup) {
					if (System.Windows.Forms.MessageBox.Show("Mã SP bị trùng\r\n Bạn có muốn Nhập luôn không?", "Kiểm tra dữ liệu nhập", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.Yes) {
						ViewButton7.PerformClick();
					}
				}
			} catch {
				// Rows written before the failure stay in the grid.
				System.Windows.Forms.MessageBox.Show("Nhập và kiểm tra không thành công!", "Import PreCheck", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}
	}
}
