/*
 * Builds a report from the rows of HistoryGrid, can write values from each row back through
 * Database.ExecuteUpdate, and keeps two computed cells per row in step with that row's numeric
 * cells. ExportGridToReport copies the grid into a DataTable as text and shows it in a modal
 * Report3 window. It then asks for confirmation before issuing one update per row.
 * RecalculateRowTotals runs on any cell click and rewrites its derived cells in place, so later
 * reads of the grid see the results of the last click. Column names, cell names and message texts
 * all come from StringTable lookups by number.
 */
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
		/// <summary>
		/// Runs in three stages on the UI thread: build the table, show it modally, then optionally
		/// update. Each stage starts only after the one before it has finished.
		/// </summary>
		private void ExportGridToReport(object sender, EventArgs e)
		{
			// Sixteen text columns are added here, and the row loop below fills sixteen named
			// fields. Each name used there must match one of these columns, or the DataRow indexer
			// throws.
			DataTable dataTable = new DataTable();
			dataTable.Columns.Add(StringTable.GetString(43096));
			dataTable.Columns.Add(StringTable.GetString(43108));
			dataTable.Columns.Add(StringTable.GetString(43120));
			dataTable.Columns.Add(StringTable.GetString(43132));
			dataTable.Columns.Add(StringTable.GetString(43138));
			dataTable.Columns.Add(StringTable.GetString(43144));
			dataTable.Columns.Add(StringTable.GetString(43154));
			dataTable.Columns.Add(StringTable.GetString(43166));
			dataTable.Columns.Add(StringTable.GetString(43180));
			dataTable.Columns.Add(StringTable.GetString(43192));
			dataTable.Columns.Add(StringTable.GetString(43200));
			dataTable.Columns.Add(StringTable.GetString(43208));
			dataTable.Columns.Add(StringTable.GetString(43216));
			dataTable.Columns.Add(StringTable.GetString(43228));
			dataTable.Columns.Add(StringTable.GetString(43238));
			dataTable.Columns.Add(StringTable.GetString(43246));
			for (int i = 0; i < HistoryGrid.Rows.Count; i++)
			{
				// Every value is stored as the cell's ToString text, so the report table holds
				// strings whatever the grid cells contained.
				DataRow dataRow = dataTable.NewRow();
				dataRow[StringTable.GetString(43254)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43266)].Value.ToString();
				dataRow[StringTable.GetString(43286)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43298)].Value.ToString();
				dataRow[StringTable.GetString(43320)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43332)].Value.ToString();
				dataRow[StringTable.GetString(43350)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43356)].Value.ToString();
				dataRow[StringTable.GetString(43370)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43376)].Value.ToString();
				dataRow[StringTable.GetString(43390)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43400)].Value.ToString();
				dataRow[StringTable.GetString(43420)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43432)].Value.ToString();
				dataRow[StringTable.GetString(43444)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43458)].Value.ToString();
				dataRow[StringTable.GetString(43480)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43492)].Value.ToString();
				dataRow[StringTable.GetString(43500)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43508)].Value.ToString();
				dataRow[StringTable.GetString(43524)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43532)].Value.ToString();
				dataRow[StringTable.GetString(43548)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43556)].Value.ToString();
				dataRow[StringTable.GetString(43568)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43580)].Value.ToString();
				dataRow[StringTable.GetString(43592)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43602)].Value.ToString();
				dataRow[StringTable.GetString(43612)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43620)].Value.ToString();
				dataRow[StringTable.GetString(43630)] = HistoryGrid.Rows[i].Cells[StringTable.GetString(43638)].Value.ToString();
				dataTable.Rows.Add(dataRow);
			}
			// ShowDialog blocks until the report window closes, so the confirmation below appears
			// only afterwards.
			Report3 report = new Report3(StringTable.GetString(43656), dataTable);
			report.ShowDialog();
			// Only a Yes answer leads to any update; any other answer leaves the method without
			// calling Database.
			DialogResult dialogResult = MessageBox.Show(StringTable.GetString(43680), StringTable.GetString(43718), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
			if (dialogResult == DialogResult.Yes)
			{
				// num adds up the values returned by Database.ExecuteUpdate, one call per grid
				// row.
				int num = 0;
				for (int j = 0; j < HistoryGrid.Rows.Count; j++)
				{
					// The template is fetched again on each row because text is overwritten by its
					// formatted result at the end of every iteration.
					string text = StringTable.GetString(43730);
					// Seven format arguments are filled: slots 0 to 4 and slot 6 get integers, and
					// slot 5 gets text.
					object[] array = new object[7];
					object[] array2 = array;
					int num2 = 0;
					string text2;
					// Each numeric slot uses the same pattern. If the checked cell's text is
					// empty, a fallback string from the table is parsed instead. int.Parse throws
					// FormatException for text that is not a whole number, which ends the loop
					// with earlier rows already updated.
					if (!(HistoryGrid.Rows[j].Cells[StringTable.GetString(43984)].Value.ToString() == ""))
					{
						text2 = HistoryGrid.Rows[j].Cells[StringTable.GetString(44006)].Value.ToString();
					}
					else
					{
						text2 = StringTable.GetString(44028);
					}
					int num3 = int.Parse(text2);
					string text3;
					if (!(HistoryGrid.Rows[j].Cells[StringTable.GetString(44034)].Value.ToString() == ""))
					{
						text3 = HistoryGrid.Rows[j].Cells[StringTable.GetString(44042)].Value.ToString();
					}
					else
					{
						text3 = StringTable.GetString(44050);
					}
					// Slot 0 is the sum of two cells. For example, cells "3" and "4" give 7.
					array2[num2] = num3 + int.Parse(text3);
					object[] array3 = array;
					int num4 = 1;
					string text4;
					if (!(HistoryGrid.Rows[j].Cells[StringTable.GetString(44056)].Value.ToString() == ""))
					{
						text4 = HistoryGrid.Rows[j].Cells[StringTable.GetString(44072)].Value.ToString();
					}
					else
					{
						text4 = StringTable.GetString(44088);
					}
					array3[num4] = int.Parse(text4);
					object[] array4 = array;
					int num5 = 2;
					string text5;
					if (!(HistoryGrid.Rows[j].Cells[StringTable.GetString(44094)].Value.ToString() == ""))
					{
						text5 = HistoryGrid.Rows[j].Cells[StringTable.GetString(44108)].Value.ToString();
					}
					else
					{
						text5 = StringTable.GetString(44122);
					}
					array4[num5] = int.Parse(text5);
					object[] array5 = array;
					int num6 = 3;
					string text6;
					if (!(HistoryGrid.Rows[j].Cells[StringTable.GetString(44128)].Value.ToString() == ""))
					{
						text6 = HistoryGrid.Rows[j].Cells[StringTable.GetString(44142)].Value.ToString();
					}
					else
					{
						text6 = StringTable.GetString(44156);
					}
					array5[num6] = int.Parse(text6);
					object[] array6 = array;
					int num7 = 4;
					string text7;
					if (!(HistoryGrid.Rows[j].Cells[StringTable.GetString(44162)].Value.ToString() == ""))
					{
						text7 = HistoryGrid.Rows[j].Cells[StringTable.GetString(44182)].Value.ToString();
					}
					else
					{
						text7 = StringTable.GetString(44202);
					}
					array6[num7] = int.Parse(text7);
					// The text slot has each apostrophe doubled before formatting, so O'Neil
					// becomes O''Neil.
					array[5] = HistoryGrid.Rows[j].Cells[StringTable.GetString(44208)].Value.ToString().Replace("'", "''");
					object[] array7 = array;
					int num8 = 6;
					string text8;
					if (!(HistoryGrid.Rows[j].Cells[StringTable.GetString(44220)].Value.ToString() == ""))
					{
						text8 = HistoryGrid.Rows[j].Cells[StringTable.GetString(44242)].Value.ToString();
					}
					else
					{
						text8 = StringTable.GetString(44264);
					}
					array7[num8] = int.Parse(text8);
					// string.Format replaces the template's {0} to {6} placeholders with the seven
					// slot values.
					text = string.Format(text, array);
					num += Database.ExecuteUpdate(text);
				}
				// The count message appears only when the summed results equal the row count. For
				// example, five rows each returning 1 give 5 and show the message; any mismatch
				// ends without a message.
				if (num == HistoryGrid.Rows.Count)
				{
					MessageBox.Show(num.ToString() + StringTable.GetString(44270), StringTable.GetString(44296));
				}
			}
		}

		/// <summary>
		/// Shows CustomGridReport as a modal window; the handler returns only when that window
		/// closes.
		/// </summary>
		private void OpenCustomReport(object sender, EventArgs e)
		{
			CustomGridReport customGridReport = new CustomGridReport();
			customGridReport.ShowDialog();
		}

		/// <summary>
		/// Any cell click recomputes the derived cells of all rows, not only the clicked row.
		/// </summary>
		private void OnGridCellClick(object sender, DataGridViewCellEventArgs e)
		{
			RecalculateRowTotals();
		}

		/// <summary>
		/// For each row, (a/1000)*(b/1000)*c is stored in one cell, and that product times d,
		/// rounded to two decimals, is stored in another. For example, 500, 2000 and 3 give 0.5*2*3
		/// = 3.0, and with d = 4 the second cell gets 12.
		/// </summary>
		private void RecalculateRowTotals()
		{
			for (int i = 0; i < HistoryGrid.Rows.Count; i++)
			{
				string text;
				// An empty cell is replaced by a fallback string from the table before parsing.
				// float.Parse uses the current culture, so the decimal separator in the cell must
				// match that culture.
				if (!(HistoryGrid.Rows[i].Cells[StringTable.GetString(44308)].Value.ToString() == ""))
				{
					text = HistoryGrid.Rows[i].Cells[StringTable.GetString(44322)].Value.ToString();
				}
				else
				{
					text = StringTable.GetString(44336);
				}
				float num = float.Parse(text);
				string text2;
				if (!(HistoryGrid.Rows[i].Cells[StringTable.GetString(44342)].Value.ToString() == ""))
				{
					text2 = HistoryGrid.Rows[i].Cells[StringTable.GetString(44356)].Value.ToString();
				}
				else
				{
					text2 = StringTable.GetString(44370);
				}
				float num2 = float.Parse(text2);
				string text3;
				if (!(HistoryGrid.Rows[i].Cells[StringTable.GetString(44376)].Value.ToString() == ""))
				{
					text3 = HistoryGrid.Rows[i].Cells[StringTable.GetString(44384)].Value.ToString();
				}
				else
				{
					text3 = StringTable.GetString(44392);
				}
				float num3 = float.Parse(text3);
				float num4 = num / 1000f * (num2 / 1000f) * num3;
				HistoryGrid.Rows[i].Cells[StringTable.GetString(44398)].Value = num4;
				string text4;
				if (!(HistoryGrid.Rows[i].Cells[StringTable.GetString(44414)].Value.ToString() == ""))
				{
					text4 = HistoryGrid.Rows[i].Cells[StringTable.GetString(44430)].Value.ToString();
				}
				else
				{
					text4 = StringTable.GetString(44446);
				}
				float num5 = float.Parse(text4);
				float num6 = num4 * num5;
				// Math.Round receives the float widened to double, so this cell holds a double
				// while the earlier derived cell holds a float.
				HistoryGrid.Rows[i].Cells[StringTable.GetString(44452)].Value = Math.Round(num6, 2);
			}
		}

		/// <summary>
		/// Forwards directly to RunCutting.
		/// </summary>
		private void ExecuteEngine()
		{
			RunCutting();
		}

		/// <summary>
		/// Forwards directly to AnimateProgress.
		/// </summary>
		private void ShowEngineProgress()
		{
			AnimateProgress();
		}

		/// <summary>
		/// Resolves serialized type names only within the executing assembly and ignores
		/// assemblyName. Assembly.GetType returns null when no type with that name is found there.
		/// </summary>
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
