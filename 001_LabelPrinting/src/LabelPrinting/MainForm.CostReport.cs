/*
 * Computes cost, area and unit-price figures for part entries and then for stock entries, and
 * writes them to the grids, the log box and, optionally, the database. The two passes mirror each
 * other. The part pass sums LineCells rows whose column 2002 marker is not 5, and the stock pass
 * sums rows where it is 5. Both feed shared totals and append a line to ReportText, which is
 * logged after a header. When saving is enabled, ReportFields, PrimaryRows and SecondaryRows are
 * escaped and joined into one command for Database.ExecuteCommand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Configuration;
using Microsoft.VisualBasic.CompilerServices;

namespace LabelPrinting
{
	internal partial class MainForm : Form
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildCostReport()
		{
			float totalArea = 0f;
			float totalCost = 0f;
			int totalQuantity = 0;
			// ReportText is rebuilt from empty on each call; both loops append to it and it is
			// logged near the end.
			this.ReportText = "";
			int partCount = this.Data.Columns - 1;
			for (int i = 0; i <= partCount; i++)
			{
				float cost = 0f;
				float area = 0f;
				// Quantity is the column 4 grid count minus the entry's Number: for example, 10
				// minus 3 gives 7. Convert.ToInt32 throws if that cell text is not numeric.
				// Rotation serves as the grid row and, minus 1, as the AltPartInfos index.
				int quantity = Convert.ToInt32(this.InfoGrid.Cell(this.Data.PartInfos[i].Rotation, 4).Text) - this.Data.PartInfos[i].Number;
				this.InfoGrid.Cell(this.Data.PartInfos[i].Rotation, 5).Text = quantity.ToString();
				int lineCount = this.Data.StockCount - 1;
				for (int j = 0; j <= lineCount; j++)
				{
					// A row counts only if its column 2001 value, taken as a 1-based PartInfos
					// index, resolves to an entry with the same Rotation. Several PartInfos
					// sharing a Rotation therefore collect the same rows.
					if (this.Data.LineCells[j, 2002].Quantity != 5 && this.Data.PartInfos[this.Data.LineCells[j, 2001].Quantity - 1].Rotation == this.Data.PartInfos[i].Rotation)
					{
						// Each matching row adds Width times Height times the row's Id and Rate,
						// divided by 1E+08.
						cost = checked(this.Data.AltPartInfos[this.Data.PartInfos[i].Rotation - 1].Width * this.Data.AltPartInfos[this.Data.PartInfos[i].Rotation - 1].Height) * this.Data.LineCells[j, 2000].Id * this.Data.LineCells[j, 2003].Rate / 1E+08f + cost;
					}
				}
				// Example: 7 items of 500 by 400 give 7 * 500 * 400 / 1,000,000 = 1.4. The value
				// is computed in double, then narrowed to float.
				area = (float)((double)quantity * (double)this.Data.AltPartInfos[this.Data.PartInfos[i].Rotation - 1].Width * this.Data.AltPartInfos[this.Data.PartInfos[i].Rotation - 1].Height / 1000000.0);
				// Unit price is cost over area. Because this is float division, a zero area yields
				// infinity or NaN rather than an exception.
				this.InfoGrid.Cell(this.Data.PartInfos[i].Rotation, 6).Text = (cost / area).ToString(Resources2.StringTable.GetString(36996));
				// Slots 4 and 5 of PrimaryRows[i] are filled here, so the database command built
				// later carries the unit price and quantity.
				this.PrimaryRows[i][4] = (cost / area).ToString(Resources2.StringTable.GetString(37004));
				this.PrimaryRows[i][5] = this.InfoGrid.Cell(this.Data.PartInfos[i].Rotation, 5).Text;
				this.Data.PartInfos[i].UnitPrice = cost / area;
				totalArea += area;
				totalQuantity += quantity;
				totalCost += cost;
				this.ReportText = string.Concat(new object[]
				{
					this.ReportText,
					this.Data.AltPartInfos[this.Data.PartInfos[i].Rotation - 1].Width.ToString(),
					Resources2.StringTable.GetString(37012),
					this.Data.AltPartInfos[this.Data.PartInfos[i].Rotation - 1].Height.ToString(),
					Resources2.StringTable.GetString(37018),
					quantity,
					Resources2.StringTable.GetString(37024),
					area.ToString(Resources2.StringTable.GetString(37032)),
					Resources2.StringTable.GetString(37040)
				});
			}
			int stockTypeCount = this.Data.StockInfoCount - 1;
			for (int k = 0; k <= stockTypeCount; k++)
			{
				float stockCost = 0f;
				float stockArea = 0f;
				// The stock pass mirrors the part pass, using Index as the InputGrid row and X by
				// Y from AltStockInfos.
				int stockQuantity = Convert.ToInt32(this.InputGrid.Cell(this.Data.StockInfos[k].Index, 4).Text) - this.Data.StockInfos[k].Number;
				this.InputGrid.Cell(this.Data.StockInfos[k].Index, 5).Text = stockQuantity.ToString();
				int lineCount = this.Data.StockCount - 1;
				for (int l = 0; l <= lineCount; l++)
				{
					// Only rows marked 5 in column 2002 count here, the complement of the part
					// pass's test, so no row feeds both passes.
					if (this.Data.LineCells[l, 2002].Quantity == 5 && this.Data.StockInfos[this.Data.LineCells[l, 2001].Quantity - 1].Index == this.Data.StockInfos[k].Index)
					{
						stockCost = this.Data.AltStockInfos[this.Data.StockInfos[k].Index - 1].X * this.Data.AltStockInfos[this.Data.StockInfos[k].Index - 1].Y * this.Data.LineCells[l, 2000].Id * this.Data.LineCells[l, 2003].Rate / 1E+08f + stockCost;
					}
				}
				stockArea = (float)((double)stockQuantity * (double)this.Data.AltStockInfos[this.Data.StockInfos[k].Index - 1].X * this.Data.AltStockInfos[this.Data.StockInfos[k].Index - 1].Y / 1000000.0);
				this.InputGrid.Cell(this.Data.StockInfos[k].Index, 6).Text = (stockCost / stockArea).ToString(Resources2.StringTable.GetString(37050));
				this.ReportText = string.Concat(new object[]
				{
					this.ReportText,
					this.Data.AltStockInfos[this.Data.StockInfos[k].Index - 1].X.ToString(),
					Resources2.StringTable.GetString(37058),
					this.Data.AltStockInfos[this.Data.StockInfos[k].Index - 1].Y.ToString(),
					Resources2.StringTable.GetString(37064),
					stockQuantity,
					Resources2.StringTable.GetString(37070),
					stockArea.ToString(Resources2.StringTable.GetString(37078)),
					Resources2.StringTable.GetString(37086)
				});
				totalArea += stockArea;
				totalCost += stockCost;
				totalQuantity += stockQuantity;
			}
			// The summary pairs the combined part and stock quantity with StockCount. It is copied
			// into ReportFields[16] before those fields are serialized.
			this.summaryLabel.Text = totalQuantity.ToString() + Resources2.StringTable.GetString(37108) + this.Data.StockCount.ToString();
			this.ReportFields[16] = this.summaryLabel.Text;
			// Each call appends one row to sourceGrid2, with columns 1 to 3 merged to hold the
			// wrapped totals text.
			this.sourceGrid2.Rows++;
			this.sourceGrid2.Range(this.sourceGrid2.Rows - 1, 1, this.sourceGrid2.Rows - 1, 3).Merge();
			this.sourceGrid2.Cell(this.sourceGrid2.Rows - 1, 1).Text = string.Format(Resources2.StringTable.GetString(37114), new object[]
			{
				this.Data.StockCount,
				totalQuantity,
				totalArea.ToString(Resources2.StringTable.GetString(37206)),
				totalCost.ToString(Resources2.StringTable.GetString(37214)),
				(totalCost / totalArea).ToString(Resources2.StringTable.GetString(37222))
			});
			this.sourceGrid2.Cell(this.sourceGrid2.Rows - 1, 1).WrapText = true;
			this.ReportMode = 2;
			string text = this.TitlePrefixLabel.Text;
			string text2 = this.QuantityLabel.Text;
			string text3 = Resources2.StringTable.GetString(37230);
			DateTime now = DateTime.Now;
			string text4 = text + text2 + text3 + now.ToLongTimeString().ToString();
			string text5 = string.Concat(new string[]
			{
				Resources2.StringTable.GetString(37236),
				this.FirstValueLabel.Text,
				Resources2.StringTable.GetString(37250),
				this.FirstHeaderLabel.Text,
				Resources2.StringTable.GetString(37268),
				Conversions.ToString(totalQuantity),
				Resources2.StringTable.GetString(37286),
				this.CostTotalLabel.Text,
				Resources2.StringTable.GetString(37304)
			});
			// The extra red line is written only when logBox already holds text, so the first
			// report starts at the top.
			if (this.logBox.TextLength > 0)
			{
				this.AppendColored(Color.Red, Resources2.StringTable.GetString(37322));
			}
			this.AppendColored(Color.Blue, text4);
			this.AppendColored(Color.Red, Resources2.StringTable.GetString(37412));
			this.AppendColored(Color.Black, text5);
			// Here the colour is set directly and the text appended without going through
			// AppendColored.
			this.logBox.SelectionColor = Color.Blue;
			this.logBox.AppendText(this.UtilizationLabel.Text + Resources2.StringTable.GetString(37424) + this.Data.StockCount);
			this.AppendColored(Color.Black, this.ReportText);
			// Saving requires a non-empty QuantityLabel, which int.Parse reads below and throws on
			// if it is not an integer.
			if (this.QuantityLabel.Text != "" && this.SaveDetailsCheckBox.Checked)
			{
				string text6 = string.Join(Resources2.StringTable.GetString(37438), Array.ConvertAll(this.ReportFields, EscapeSqlText));
				StringBuilder stringBuilder = new StringBuilder();
				StringBuilder stringBuilder2 = new StringBuilder();
				for (int m = 0; m < this.PrimaryRows.Count; m++)
				{
					string row = string.Join(Resources2.StringTable.GetString(37444), this.PrimaryRows[m].ConvertAll(EscapeSqlText));
					stringBuilder.Append(row);
					stringBuilder.Append(Resources2.StringTable.GetString(37450));
				}
				for (int n = 0; n < this.SecondaryRows.Count; n++)
				{
					string row2 = string.Join(Resources2.StringTable.GetString(37456), this.SecondaryRows[n].ConvertAll(EscapeSqlText));
					stringBuilder2.Append(row2);
					stringBuilder2.Append(Resources2.StringTable.GetString(37462));
				}
				string formatString = Resources2.StringTable.GetString(37468);
				// Placeholders 0 to 3 receive the primary rows, the secondary rows, the joined
				// report fields and the parsed quantity.
				object[] array = new object[4]
				{
					stringBuilder,
					stringBuilder2,
					text6,
					int.Parse(this.QuantityLabel.Text)
				};
				string text7 = string.Format(formatString, array);
				// A failed command only shows a message box; execution continues to the
				// PrintCounter reset.
				if (!Database.ExecuteCommand(text7))
				{
					MessageBox.Show(Resources2.StringTable.GetString(37620), Resources2.StringTable.GetString(37648));
				}
			}
			this.PrintCounter = 0;
		}
	}
}
