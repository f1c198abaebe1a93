using System;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Resources2;
using Configuration;
using VelvoLix;
using quavotra.Repprt;

namespace LabelPrinting
{
	internal partial class MainForm : Form
	{
		private void ExportGridToReport(object sender, EventArgs e)
		{
			DataTable dataTable = new DataTable();
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43096));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43108));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43120));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43132));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43138));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43144));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43154));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43166));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43180));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43192));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43200));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43208));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43216));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43228));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43238));
			dataTable.Columns.Add(StringTable.S4wXiBrYAx(43246));
			for (int i = 0; i < HistoryGrid.Rows.Count; i++)
			{
				DataRow dataRow = dataTable.NewRow();
				dataRow[StringTable.S4wXiBrYAx(43254)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43266)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43286)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43298)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43320)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43332)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43350)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43356)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43370)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43376)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43390)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43400)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43420)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43432)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43444)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43458)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43480)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43492)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43500)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43508)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43524)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43532)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43548)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43556)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43568)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43580)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43592)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43602)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43612)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43620)].Value.ToString();
				dataRow[StringTable.S4wXiBrYAx(43630)] = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(43638)].Value.ToString();
				dataTable.Rows.Add(dataRow);
			}
			Report3 report = new Report3(StringTable.S4wXiBrYAx(43656), dataTable);
			report.ShowDialog();
			DialogResult dialogResult = MessageBox.Show(StringTable.S4wXiBrYAx(43680), StringTable.S4wXiBrYAx(43718), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
			if (dialogResult == DialogResult.Yes)
			{
				int num = 0;
				for (int j = 0; j < HistoryGrid.Rows.Count; j++)
				{
					string text = StringTable.S4wXiBrYAx(43730);
					object[] array = new object[7];
					object[] array2 = array;
					int num2 = 0;
					string text2;
					if (!(HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(43984)].Value.ToString() == ""))
					{
						text2 = HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(44006)].Value.ToString();
					}
					else
					{
						text2 = StringTable.S4wXiBrYAx(44028);
					}
					int num3 = int.Parse(text2);
					string text3;
					if (!(HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(44034)].Value.ToString() == ""))
					{
						text3 = HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(44042)].Value.ToString();
					}
					else
					{
						text3 = StringTable.S4wXiBrYAx(44050);
					}
					array2[num2] = num3 + int.Parse(text3);
					object[] array3 = array;
					int num4 = 1;
					string text4;
					if (!(HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(44056)].Value.ToString() == ""))
					{
						text4 = HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(44072)].Value.ToString();
					}
					else
					{
						text4 = StringTable.S4wXiBrYAx(44088);
					}
					array3[num4] = int.Parse(text4);
					object[] array4 = array;
					int num5 = 2;
					string text5;
					if (!(HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(44094)].Value.ToString() == ""))
					{
						text5 = HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(44108)].Value.ToString();
					}
					else
					{
						text5 = StringTable.S4wXiBrYAx(44122);
					}
					array4[num5] = int.Parse(text5);
					object[] array5 = array;
					int num6 = 3;
					string text6;
					if (!(HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(44128)].Value.ToString() == ""))
					{
						text6 = HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(44142)].Value.ToString();
					}
					else
					{
						text6 = StringTable.S4wXiBrYAx(44156);
					}
					array5[num6] = int.Parse(text6);
					object[] array6 = array;
					int num7 = 4;
					string text7;
					if (!(HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(44162)].Value.ToString() == ""))
					{
						text7 = HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(44182)].Value.ToString();
					}
					else
					{
						text7 = StringTable.S4wXiBrYAx(44202);
					}
					array6[num7] = int.Parse(text7);
					array[5] = HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(44208)].Value.ToString().Replace("'", "''");
					object[] array7 = array;
					int num8 = 6;
					string text8;
					if (!(HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(44220)].Value.ToString() == ""))
					{
						text8 = HistoryGrid.Rows[j].Cells[StringTable.S4wXiBrYAx(44242)].Value.ToString();
					}
					else
					{
						text8 = StringTable.S4wXiBrYAx(44264);
					}
					array7[num8] = int.Parse(text8);
					text = string.Format(text, array);
					num += Database.ExecuteUpdate(text);
				}
				if (num == HistoryGrid.Rows.Count)
				{
					MessageBox.Show(num.ToString() + StringTable.S4wXiBrYAx(44270), StringTable.S4wXiBrYAx(44296));
				}
			}
		}

		private void OpenCustomReport(object sender, EventArgs e)
		{
			CustomGridReport customGridReport = new CustomGridReport();
			customGridReport.ShowDialog();
		}

		private void OnGridCellClick(object sender, DataGridViewCellEventArgs e)
		{
			RecalculateRowTotals();
		}

		private void RecalculateRowTotals()
		{
			for (int i = 0; i < HistoryGrid.Rows.Count; i++)
			{
				string text;
				if (!(HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(44308)].Value.ToString() == ""))
				{
					text = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(44322)].Value.ToString();
				}
				else
				{
					text = StringTable.S4wXiBrYAx(44336);
				}
				float num = float.Parse(text);
				string text2;
				if (!(HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(44342)].Value.ToString() == ""))
				{
					text2 = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(44356)].Value.ToString();
				}
				else
				{
					text2 = StringTable.S4wXiBrYAx(44370);
				}
				float num2 = float.Parse(text2);
				string text3;
				if (!(HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(44376)].Value.ToString() == ""))
				{
					text3 = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(44384)].Value.ToString();
				}
				else
				{
					text3 = StringTable.S4wXiBrYAx(44392);
				}
				float num3 = float.Parse(text3);
				float num4 = num / 1000f * (num2 / 1000f) * num3;
				HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(44398)].Value = num4;
				string text4;
				if (!(HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(44414)].Value.ToString() == ""))
				{
					text4 = HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(44430)].Value.ToString();
				}
				else
				{
					text4 = StringTable.S4wXiBrYAx(44446);
				}
				float num5 = float.Parse(text4);
				float num6 = num4 * num5;
				HistoryGrid.Rows[i].Cells[StringTable.S4wXiBrYAx(44452)].Value = Math.Round(num6, 2);
			}
		}

		private void RefreshGrid()
		{
			RunCutting();
		}

		private void ReloadGrid()
		{
			AnimateProgress();
		}

		public class LocalTypeBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				return executingAssembly.GetType(typeName);
			}
		}
	}
}
