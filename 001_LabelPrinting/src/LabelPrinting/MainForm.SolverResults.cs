/*
 * Fills the result grids and summary labels from a computed cutting layout held in Data.
 * RecalculateGrids walks each layout row once, writing its sheet size, repeat count, fill
 * percentage and placed pieces into sourceGrid2. Along the way it builds per-group usage in
 * SplitGrid, collects qualifying edge entries into ResultGrid, and sums used area, sheet area and
 * cost. It then writes per-group placed and remaining counts back to sourceGrid and ActivePieces,
 * and fills the summary labels and ReportFields. It also resets RowNavigator and PrintCounter for
 * stepping through the rows.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace LabelPrinting
{
    partial class MainForm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RecalculateGrids()
        {
            float usedArea;
            float stockArea;
            int totalPieces = 0;
            float totalCost;
            // Data.Trim sets the number of piece groups. Every 1-based group index read from
            // LineCells must be between 1 and this count, or the counter arrays and Groups lookups
            // go out of range.
            int groupCount = this.Data.Trim;
            int[] lineCounts = new int[groupCount];
            int[] totalCounts = new int[groupCount];
            System.Collections.Generic.List<CutPlanner.Engine.CutData.CutEdge> edges = new System.Collections.Generic.List<CutPlanner.Engine.CutData.CutEdge>();
            // Each grid is cut to the header row before being resized, which clears the data rows.
            // Later code appends to SplitGrid column 4 and checks SplitGrid column 1 for empty, so
            // it relies on this clearing.
            this.SplitGrid.Rows = 1;
            this.SplitGrid.Rows = groupCount + 1;
            this.sourceGrid2.Rows = 1;
            this.sourceGrid2.Rows = this.Data.StockCount + 1;
            usedArea = 0f;
            stockArea = 0f;
            totalCost = 0f;
            this.RowMembers = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
            // With no layout rows the method stops here, so RowMembers is empty and the labels,
            // ReportFields and navigator keep their previous contents.
            if (this.Data.StockCount == 0)
            {
                return;
            }
            for (int i = 0; i < this.Data.StockCount; i++)
            {
                // Column 2002 selects the sheet source: 5 means StockInfos, anything else means
                // PartInfos. Column 2001 is a 1-based index into that list, and column 2000 holds
                // the row's repeat count.
                if (this.Data.LineCells[i, 2002].Quantity != 5)
                {
                    FlexCell.Cell cell = this.sourceGrid2.Cell(i + 1, 1);
                    string text = Conversions.ToString(this.Data.PartInfos[this.Data.LineCells[i, 2001].Quantity - 1].Width) + Resources2.StringTable.GetString(36846) + Conversions.ToString(this.Data.PartInfos[this.Data.LineCells[i, 2001].Quantity - 1].Height);
                    string[] cellParts = new string[]
					{
						text,
						Resources2.StringTable.GetString(36852),
						Conversions.ToString(this.Data.LineCells[i, 2000].Id)
					};
                    cell.Text = string.Concat(cellParts);
                }
                else
                {
                    FlexCell.Cell cell = this.sourceGrid2.Cell(i + 1, 1);
                    string text2 = Conversions.ToString(this.Data.StockInfos[this.Data.LineCells[i, 2001].Quantity - 1].X) + Resources2.StringTable.GetString(36858) + Conversions.ToString(this.Data.StockInfos[this.Data.LineCells[i, 2001].Quantity - 1].Y);
                    string[] stockParts = new string[]
					{
						text2,
						Resources2.StringTable.GetString(36864),
						Conversions.ToString(this.Data.LineCells[i, 2000].Id)
					};
                    cell.Text = string.Concat(stockParts);
                }
                // The per-row counters are fresh for each row, while totalCounts keeps running
                // across all rows.
                lineCounts = new int[groupCount];
                float lineArea = 0f;
                // Columns 0 to 1999 hold the 1-based group index of each placed piece, and the
                // first zero ends the row. Each piece is weighted by the repeat count. For
                // example, with a repeat of 3, a group appearing twice adds 6 to its counter.
                for (int j = 0; j <= 1999; j++)
                {
                    if (this.Data.LineCells[i, j].Quantity == 0)
                    {
                        break;
                    }
                    lineCounts[this.Data.LineCells[i, j].Quantity - 1] += this.Data.LineCells[i, 2000].Id;
                    totalCounts[this.Data.LineCells[i, j].Quantity - 1] += this.Data.LineCells[i, 2000].Id;
                    lineArea = checked(this.Data.ActivePieces[this.Data.LineCells[i, j].Quantity - 1].Width * this.Data.ActivePieces[this.Data.LineCells[i, j].Quantity - 1].Height) * this.Data.LineCells[i, 2000].Id + lineArea;
                }
                float lineRate;
                // Fill percentage of a single sheet: the weighted area is divided back by the
                // repeat count, then by both sheet sides. For example, with a repeat of 2, two
                // 100×200 pieces on a 1000×500 sheet give a lineArea of 80000. Then 80000 / 2 /
                // 1000 / 500 × 100 = 8.
                if (this.Data.LineCells[i, 2002].Quantity != 5)
                {
                    lineRate = checked(lineArea / (float)this.Data.LineCells[i, 2000].Id / (float)this.Data.PartInfos[this.Data.LineCells[i, 2001].Quantity - 1].Width / (float)this.Data.PartInfos[this.Data.LineCells[i, 2001].Quantity - 1].Height * 100f);
                }
                else
                {
                    lineRate = checked(lineArea / (float)this.Data.LineCells[i, 2000].Id / (float)this.Data.StockInfos[this.Data.LineCells[i, 2001].Quantity - 1].X / (float)this.Data.StockInfos[this.Data.LineCells[i, 2001].Quantity - 1].Y * 100f);
                }
                // The rate is stored back into the layout data as well as shown in the grid.
                this.Data.LineCells[i, 2003].Rate = lineRate;
                this.sourceGrid2.Cell(i + 1, 2).Text = Strings.Format(lineRate, Resources2.StringTable.GetString(36870));
                System.Collections.Generic.List<int> members = new System.Collections.Generic.List<int>();
                // Groups with a nonzero count are listed in the row's parts cell. That row number
                // and count are also appended to the group's SplitGrid line, so a group used by
                // several rows collects one entry per row.
                for (int k = 0; k < groupCount; k++)
                {
                    if (lineCounts[k] > 0)
                    {
                        members.Add(k + 1);
                        FlexCell.Cell partsCell = this.sourceGrid2.Cell(i + 1, 3);
                        string[] groupParts = new string[7];
                        groupParts[0] = this.sourceGrid2.Cell(i + 1, 3).Text;
                        groupParts[1] = Conversions.ToString(this.Groups[k].Width);
                        groupParts[2] = Resources2.StringTable.GetString(36882);
                        groupParts[3] = Conversions.ToString(this.Groups[k].Height);
                        groupParts[4] = Resources2.StringTable.GetString(36888);
                        groupParts[5] = Conversions.ToString(lineCounts[k]);
                        groupParts[6] = Resources2.StringTable.GetString(36894);
                        partsCell.Text = string.Concat(groupParts);
                        FlexCell.Cell splitCell = this.SplitGrid.Cell(k + 1, 4);
                        string[] splitParts = new string[]
						{
							this.SplitGrid.Cell(k + 1, 4).Text,
							Conversions.ToString(i + 1),
							Resources2.StringTable.GetString(36900),
							Conversions.ToString(lineCounts[k]),
							Resources2.StringTable.GetString(36908)
						};
                        splitCell.Text = string.Concat(splitParts);
                        // A group's size is written only the first time the group appears in any
                        // row.
                        if (this.SplitGrid.Cell(k + 1, 1).Text == "")
                        {
                            this.SplitGrid.Cell(k + 1, 1).Text = this.Groups[k].Width.ToString();
                            this.SplitGrid.Cell(k + 1, 2).Text = this.Groups[k].Height.ToString();
                        }
                    }
                }
                // Outside mode 5, every second row (odd i) has its accumulated parts text replaced
                // by a fixed resource string.
                if (this.Data.Mode != 5 && i % 2 == 1)
                {
                    this.sourceGrid2.Cell(i + 1, 3).Text = Resources2.StringTable.GetString(36914);
                }
                // RowMembers maps the 0-based row index to the 1-based groups the row uses. It is
                // rebuilt on each call, so the key is always new here.
                if (!this.RowMembers.ContainsKey(i))
                {
                    this.RowMembers.Add(i, members);
                }
                usedArea += lineArea;
                // Sheet area and cost use the same sheet source and repeat count as the fill rate.
                // The cost multiplies area, repeat and unit price.
                if (this.Data.LineCells[i, 2002].Quantity != 5)
                {
                    stockArea += checked(this.Data.PartInfos[this.Data.LineCells[i, 2001].Quantity - 1].Height * this.Data.PartInfos[this.Data.LineCells[i, 2001].Quantity - 1].Width) * this.Data.LineCells[i, 2000].Id;
                    totalCost += checked(this.Data.PartInfos[this.Data.LineCells[i, 2001].Quantity - 1].Height * this.Data.PartInfos[this.Data.LineCells[i, 2001].Quantity - 1].Width * this.Data.LineCells[i, 2000].Id * this.Data.PartInfos[this.Data.LineCells[i, 2001].Quantity - 1].UnitPrice);
                }
                else
                {
                    stockArea += checked(this.Data.StockInfos[this.Data.LineCells[i, 2001].Quantity - 1].Y * this.Data.StockInfos[this.Data.LineCells[i, 2001].Quantity - 1].X) * this.Data.LineCells[i, 2000].Id;
                    totalCost += checked(this.Data.StockInfos[this.Data.LineCells[i, 2001].Quantity - 1].Y * this.Data.StockInfos[this.Data.LineCells[i, 2001].Quantity - 1].X * this.Data.LineCells[i, 2000].Id * this.Data.StockInfos[this.Data.LineCells[i, 2001].Quantity - 1].UnitPrice);
                }
                // Entries 0 to 21 of a row are considered only when entry 1 of that row has a
                // positive Value. An entry also needs Active equal to 1 and both sides at least
                // the threshold. ThresholdTextBox must hold text float.Parse accepts, or a
                // FormatException is raised.
                for (int l = 0; l <= 21; l++)
                {
                    if (this.Data.EdgeCells[i, 1].Value > 0f && this.Data.EdgeCells[i, l].Active == 1)
                    {
                        CutPlanner.Engine.CutData.CutEdge edge = this.Data.EdgeCells[i, l];
                        if (edge.Width >= float.Parse(this.ThresholdTextBox.Text) && edge.Height >= float.Parse(this.ThresholdTextBox.Text))
                        {
                            // Before collecting, the entry's Value is set to the row's repeat
                            // count, which becomes ResultGrid column 3.
                            edge.Value = this.Data.LineCells[i, 2000].Id;
                            edges.Add(edge);
                        }
                    }
                }
            }
            // ResultGrid grows one row at a time as needed but is never shrunk here, so rows past
            // edges.Count keep whatever they held before.
            for (int m = 0; m < edges.Count; m++)
            {
                if (m >= this.ResultGrid.Rows - 1)
                {
                    FlexCell.Grid grid = this.ResultGrid;
                    grid.Rows = grid.Rows + 1;
                }
                FlexCell.Cell widthCell = this.ResultGrid.Cell(m + 1, 1);
                float width = edges[m].Width;
                widthCell.Text = width.ToString(Resources2.StringTable.GetString(36924));
                FlexCell.Cell heightCell = this.ResultGrid.Cell(m + 1, 2);
                float height = edges[m].Height;
                heightCell.Text = height.ToString(Resources2.StringTable.GetString(36932));
                FlexCell.Cell valueCell = this.ResultGrid.Cell(m + 1, 3);
                float value = edges[m].Value;
                valueCell.Text = value.ToString();
            }
            // The rows present after SumRowsByKey are sorted as a block over columns 1 to 3.
            this.SumRowsByKey();
            if (this.ResultGrid.Rows > 1)
            {
                // The last pass, on column 1, sets the primary order. The earlier passes on
                // columns 3 and 2 affect only ties in column 1, and only if the grid's sort keeps
                // the order of equal rows.
                this.ResultGrid.Range(1, 1, this.ResultGrid.Rows - 1, 3).Sort(3, FlexCell.SortTypeEnum.Numeric, FlexCell.SortEnum.Descending);
                this.ResultGrid.Range(1, 1, this.ResultGrid.Rows - 1, 3).Sort(2, FlexCell.SortTypeEnum.Numeric, FlexCell.SortEnum.Descending);
                this.ResultGrid.Range(1, 1, this.ResultGrid.Rows - 1, 3).Sort(1, FlexCell.SortTypeEnum.Numeric, FlexCell.SortEnum.Descending);
            }
            this.sourceGrid2.Range(1, 3, this.sourceGrid2.Rows - 1, 3).WrapText = true;
            this.SplitGrid.Range(1, 4, this.SplitGrid.Rows - 1, 4).WrapText = true;
            // Column 6 is the ordered quantity minus the placed count, which goes negative when
            // more pieces are placed than ordered. The placed count is also stored in
            // ActivePieces[n].Sequence.
            for (int n = 0; n < totalCounts.Length; n++)
            {
                this.sourceGrid.Cell(n + 1, 5).Text = totalCounts[n].ToString();
                this.sourceGrid.Cell(n + 1, 6).Text = checked(this.Groups[n].Quantity - totalCounts[n]).ToString();
                this.SplitGrid.Cell(n + 1, 3).Text = this.Groups[n].Quantity.ToString();
                this.Data.ActivePieces[n].Sequence = totalCounts[n];
                totalPieces += totalCounts[n];
            }
            this.SplitGrid.Column(1).AutoFit();
            this.SplitGrid.Column(2).AutoFit();
            this.SplitGrid.Column(3).AutoFit();
            // Utilization is used area over total sheet area. The area and cost labels show their
            // totals divided by 1000 twice, that is, scaled down by a million.
            this.UtilizationLabel.Text = (usedArea / stockArea).ToString(Resources2.StringTable.GetString(36940));
            this.FirstValueLabel.Text = Conversions.ToString(totalPieces);
            this.FirstHeaderLabel.Text = Strings.Format(usedArea / 1000f / 1000f, Resources2.StringTable.GetString(36948));
            this.CostTotalLabel.Text = Strings.Format(stockArea / 1000f / 1000f, Resources2.StringTable.GetString(36962));
            this.ExtendedTotalLabel.Text = Strings.Format(totalCost / 1000f / 1000f, Resources2.StringTable.GetString(36976));
            this.summaryLabel.Text = this.Data.StockCount.ToString();
            // ReportFields 10 to 15 mirror the labels just set, along with PartsLabel6, which is
            // not updated in this method. Field 17 takes a fixed resource string.
            this.ReportFields[10] = this.UtilizationLabel.Text;
            this.ReportFields[11] = this.PartsLabel6.Text;
            this.ReportFields[12] = this.FirstValueLabel.Text;
            this.ReportFields[13] = this.FirstHeaderLabel.Text;
            this.ReportFields[14] = this.CostTotalLabel.Text;
            this.ReportFields[15] = this.ExtendedTotalLabel.Text;
            this.ReportFields[17] = Resources2.StringTable.GetString(36990);
            // After a recalculation the navigator spans all layout rows and is reset to the first
            // one, PrintCounter restarts at 1, and sourceGrid2 is locked.
            if (this.Data.StockCount > 0)
            {
                this.BuildCostReport();
                this.RowNavigator.Maximum = this.Data.StockCount;
                System.Windows.Forms.NumericUpDown navigator = this.RowNavigator;
                decimal firstRow = 1;
                navigator.Value = firstRow;
                this.PrintCounter = 1;
                this.sourceGrid2.Locked = true;
            }
        }
    }
}
