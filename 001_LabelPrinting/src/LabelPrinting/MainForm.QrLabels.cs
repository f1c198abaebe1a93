using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using Gma.QrCodeNet.Encoding;
using FlexCell;
using Microsoft.VisualBasic;

namespace LabelPrinting
{
    internal partial class MainForm : Form
    {
        private void GenerateLabels2(object sender, EventArgs e)
        {
            progressBar.Maximum = 100;
            int labelTotal = (int)Conversion.Val(FirstValueLabel.Text);
            int rowCount = sourceGrid2.Rows - 2;
            if (rowCount < 1 || labelTotal == 0)
            {
                MessageBox.Show(Resources2.StringTable.GetString(39468));
                return;
            }
            SetupPrintGrid(false);
            Dictionary<int, int> counters = new Dictionary<int, int>();
            string title = titleTextBox.Text;
            int labelIndex = 0;
            int block = 0;
            int col = 0;
            int breaks = 0;
            string sizeText = "";
            string counterText = "";
            string rowText = "";
            if (ReportRadioButton1.Checked)
            {
                for (int row = 1; row < sourceGrid2.Rows - 1; row++)
                {
                    if (ReportMode == 0)
                    {
                        Model.Candidate candidate = (Model.Candidate)groupList[row - 1];
                        rowText = Resources2.StringTable.GetString(39504) + row.ToString();
                        int elementCount = candidate.GetElements().Count;
                        if (sourceGrid2.Cell(row, 3).Text != Resources2.StringTable.GetString(39512))
                        {
                            for (int elementIndex = 0; elementIndex < elementCount; elementIndex++)
                            {
                                Parts.Item item = (Parts.Item)candidate.GetElements()[elementIndex];
                                Parts.ConsumableItem consumable = (Parts.ConsumableItem)itemList[item.GetId() - 1];
                                if (!counters.ContainsKey(item.GetId()))
                                {
                                    counters.Add(item.GetId(), 0);
                                }
                                sizeText = item.GetLength() + Resources2.StringTable.GetString(39522) + item.GetWidth();
                                int quantity = item.GetCount() * candidate.SheetCount();
                                for (int copy = 1; copy <= quantity; copy++)
                                {
                                    counters[item.GetId()] = counters[item.GetId()] + 1;
                                    counterText = Resources2.StringTable.GetString(39528) + counters[item.GetId()] + Resources2.StringTable.GetString(39534) + consumable.GetConsumed() + Resources2.StringTable.GetString(39540);
                                    if (!ReportCheckBox2.Checked)
                                    {
                                        rowText = "";
                                    }
                                    if (labelIndex % 3 == 0)
                                    {
                                        col = 0;
                                        block++;
                                        if (labelIndex % 30 == 0)
                                        {
                                            breaks++;
                                            outputGrid.HPageBreaks.Add(block * 5 + 1 - breaks);
                                        }
                                        outputGrid.Row(block * 5 + 1 - breaks).Height = 26;
                                        outputGrid.Row(block * 5 + 2 - breaks).Height = 19;
                                        outputGrid.Row(block * 5 + 3 - breaks).Height = 19;
                                        outputGrid.Row(block * 5 + 4 - breaks).Height = 28;
                                        outputGrid.Row(block * 5 + 5 - breaks).Height = 19;
                                        outputGrid.Range(block * 5 + 1 - breaks, 1, block * 5 + 1 - breaks, 8).Font = headerFont;
                                        outputGrid.Range(block * 5 + 1 - breaks, 1, block * 5 + 1 - breaks, 8).ForeColor = errorColor;
                                        outputGrid.Range(block * 5 + 4 - breaks, 1, block * 5 + 4 - breaks, 8).CellType = FlexCell.CellTypeEnum.Barcode;
                                        outputGrid.Range(block * 5 + 4 - breaks, 1, block * 5 + 4 - breaks, 8).BarcodeType = BarcodeTypeEnum.QR;
                                    }
                                    outputGrid.Range(block * 5 + 1 - breaks, col * 3 + 1, block * 5 + 1 - breaks, col * 3 + 2).MergeCells = true;
                                    outputGrid.Range(block * 5 + 3 - breaks, col * 3 + 1, block * 5 + 3 - breaks, col * 3 + 2).MergeCells = true;
                                    outputGrid.Range(block * 5 + 4 - breaks, col * 3 + 1, block * 5 + 4 - breaks, col * 3 + 2).MergeCells = true;
                                    outputGrid.Cell(block * 5 + 1 - breaks, col * 3 + 1).Text = title;
                                    outputGrid.Cell(block * 5 + 2 - breaks, col * 3 + 1).Text = sizeText;
                                    outputGrid.Cell(block * 5 + 2 - breaks, col * 3 + 2).Text = counterText + rowText;
                                    if (ReportCheckBox3.Checked)
                                    {
                                        outputGrid.Cell(block * 5 + 3 - breaks, col * 3 + 1).Text = consumable.GetLabel();
                                    }
                                    if (ReportCheckBox4.Checked)
                                    {
                                        outputGrid.Cell(block * 5 + 4 - breaks, col * 3 + 1).Text = item.GetLength() + Resources2.StringTable.GetString(39546) + item.GetWidth();
                                    }
                                    labelIndex++;
                                    col++;
                                    progressBar.Value = (int)((100.0 / labelTotal) * labelIndex);
                                }
                            }
                        }
                    }
                    else if (ReportMode == 2)
                    {
                        rowText = Resources2.StringTable.GetString(39552) + row.ToString();
                        List<int> members = RowMembers[row - 1];
                        if (sourceGrid2.Cell(row, 3).Text != Resources2.StringTable.GetString(39560))
                        {
                            string[] parts = sourceGrid2.Cell(row, 3).Text.Split(' ');
                            for (int memberIndex = 0; memberIndex < members.Count; memberIndex++)
                            {
                                if (!counters.ContainsKey(members[memberIndex]))
                                {
                                    counters.Add(members[memberIndex], 0);
                                }
                                string[] fields = parts[memberIndex].Split('×');
                                sizeText = fields[0] + Resources2.StringTable.GetString(39570) + fields[1];
                                for (int copy = 1; copy <= int.Parse(fields[2]); copy++)
                                {
                                    counters[members[memberIndex]] = counters[members[memberIndex]] + 1;
                                    counterText = Resources2.StringTable.GetString(39576) + counters[members[memberIndex]] + Resources2.StringTable.GetString(39582) + ItemRows[members[memberIndex] - 1][2] + Resources2.StringTable.GetString(39588);
                                    if (!ReportCheckBox2.Checked)
                                    {
                                        rowText = "";
                                    }
                                    if (labelIndex % 3 == 0)
                                    {
                                        col = 0;
                                        block++;
                                        if (labelIndex % 30 == 0)
                                        {
                                            breaks++;
                                            outputGrid.HPageBreaks.Add(block * 5 + 1 - breaks);
                                        }
                                        outputGrid.Row(block * 5 + 1 - breaks).Height = 26;
                                        outputGrid.Row(block * 5 + 2 - breaks).Height = 19;
                                        outputGrid.Row(block * 5 + 3 - breaks).Height = 19;
                                        outputGrid.Row(block * 5 + 4 - breaks).Height = 28;
                                        outputGrid.Row(block * 5 + 5 - breaks).Height = 19;
                                        outputGrid.Range(block * 5 + 1 - breaks, 1, block * 5 + 1 - breaks, 8).Font = headerFont;
                                        outputGrid.Range(block * 5 + 1 - breaks, 1, block * 5 + 1 - breaks, 8).ForeColor = errorColor;
                                        outputGrid.Range(block * 5 + 4 - breaks, 1, block * 5 + 4 - breaks, 8).CellType = FlexCell.CellTypeEnum.Barcode;
                                        outputGrid.Range(block * 5 + 4 - breaks, 1, block * 5 + 4 - breaks, 8).BarcodeType = BarcodeTypeEnum.QR;
                                    }
                                    outputGrid.Range(block * 5 + 1 - breaks, col * 3 + 1, block * 5 + 1 - breaks, col * 3 + 2).MergeCells = true;
                                    outputGrid.Range(block * 5 + 3 - breaks, col * 3 + 1, block * 5 + 3 - breaks, col * 3 + 2).MergeCells = true;
                                    outputGrid.Range(block * 5 + 4 - breaks, col * 3 + 1, block * 5 + 4 - breaks, col * 3 + 2).MergeCells = true;
                                    outputGrid.Cell(block * 5 + 1 - breaks, col * 3 + 1).Text = title;
                                    outputGrid.Cell(block * 5 + 2 - breaks, col * 3 + 1).Text = sizeText;
                                    outputGrid.Cell(block * 5 + 2 - breaks, col * 3 + 2).Text = counterText + rowText;
                                    if (ReportCheckBox3.Checked)
                                    {
                                        outputGrid.Cell(block * 5 + 3 - breaks, col * 3 + 1).Text = ItemRows[members[memberIndex] - 1][3];
                                    }
                                    if (ReportCheckBox4.Checked)
                                    {
                                        outputGrid.Cell(block * 5 + 4 - breaks, col * 3 + 1).Text = ItemRows[members[memberIndex] - 1][0] + Resources2.StringTable.GetString(39594) + ItemRows[members[memberIndex] - 1][1];
                                    }
                                    labelIndex++;
                                    col++;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (layoutList.Count == 0)
                        {
                            return;
                        }
                        if (sourceGrid2.Cell(row, 3).Text != Resources2.StringTable.GetString(39600))
                        {
                            string[] rowFields = sourceGrid2.Cell(row, 1).Text.Split('×');
                            layoutList.CurrentLayout = row - 1;
                            Dictionary<int, int> itemCounts = PageItemIndex[row - 1];
                            rowText = Resources2.StringTable.GetString(39610) + row.ToString();
                            foreach (KeyValuePair<int, int> entry in itemCounts)
                            {
                                if (!counters.ContainsKey(entry.Key + 1))
                                {
                                    counters.Add(entry.Key + 1, 0);
                                }
                                sizeText = ItemRows[entry.Key][0] + Resources2.StringTable.GetString(39618) + ItemRows[entry.Key][1];
                                for (int copy = 1; copy <= entry.Value * int.Parse(rowFields[2]); copy++)
                                {
                                    counters[entry.Key + 1] = counters[entry.Key + 1] + 1;
                                    counterText = Resources2.StringTable.GetString(39624) + counters[entry.Key + 1] + Resources2.StringTable.GetString(39630) + ItemRows[entry.Key][4] + Resources2.StringTable.GetString(39636);
                                    if (!ReportCheckBox2.Checked)
                                    {
                                        rowText = "";
                                    }
                                    if (labelIndex % 3 == 0)
                                    {
                                        col = 0;
                                        block++;
                                        if (labelIndex % 30 == 0)
                                        {
                                            breaks++;
                                            outputGrid.HPageBreaks.Add(block * 5 + 1 - breaks);
                                        }
                                        outputGrid.Row(block * 5 + 1 - breaks).Height = 26;
                                        outputGrid.Row(block * 5 + 2 - breaks).Height = 19;
                                        outputGrid.Row(block * 5 + 3 - breaks).Height = 19;
                                        outputGrid.Row(block * 5 + 4 - breaks).Height = 28;
                                        outputGrid.Row(block * 5 + 5 - breaks).Height = 19;
                                        outputGrid.Range(block * 5 + 1 - breaks, 1, block * 5 + 1 - breaks, 8).Font = headerFont;
                                        outputGrid.Range(block * 5 + 1 - breaks, 1, block * 5 + 1 - breaks, 8).ForeColor = errorColor;
                                        outputGrid.Range(block * 5 + 4 - breaks, 1, block * 5 + 4 - breaks, 8).CellType = FlexCell.CellTypeEnum.Barcode;
                                        outputGrid.Range(block * 5 + 4 - breaks, 1, block * 5 + 4 - breaks, 8).BarcodeType = BarcodeTypeEnum.QR;
                                    }
                                    outputGrid.Range(block * 5 + 1 - breaks, col * 3 + 1, block * 5 + 1 - breaks, col * 3 + 2).MergeCells = true;
                                    outputGrid.Range(block * 5 + 3 - breaks, col * 3 + 1, block * 5 + 3 - breaks, col * 3 + 2).MergeCells = true;
                                    outputGrid.Range(block * 5 + 4 - breaks, col * 3 + 1, block * 5 + 4 - breaks, col * 3 + 2).MergeCells = true;
                                    outputGrid.Cell(block * 5 + 1 - breaks, col * 3 + 1).Text = title;
                                    outputGrid.Cell(block * 5 + 2 - breaks, col * 3 + 1).Text = sizeText;
                                    outputGrid.Cell(block * 5 + 2 - breaks, col * 3 + 2).Text = counterText + rowText;
                                    if (ReportCheckBox3.Checked)
                                    {
                                        outputGrid.Cell(block * 5 + 3 - breaks, col * 3 + 1).Text = ItemRows[entry.Key][3];
                                    }
                                    if (ReportCheckBox4.Checked)
                                    {
                                        outputGrid.Cell(block * 5 + 4 - breaks, col * 3 + 1).Text = ItemRows[entry.Key][0] + Resources2.StringTable.GetString(39642) + ItemRows[entry.Key][1];
                                    }
                                    labelIndex++;
                                    col++;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // each row keeps its part's number through the sort
                for (int row = 1; row < SplitGrid.Rows; row++)
                {
                    if (SplitGrid.Cell(row, 0).Text == "")
                    {
                        SplitGrid.Cell(row, 0).Text = row.ToString();
                    }
                }
                if (SplitGrid.Rows > 2)
                {
                    SplitGrid.Range(1, 1, SplitGrid.Rows - 1, SplitGrid.Cols - 1).SelectCells();
                    SplitGrid.Selection.Sort(4, SortTypeEnum.Numeric, SortEnum.Ascending);
                    SplitGrid.Selection.Sort(3, SortTypeEnum.Numeric, SortEnum.Ascending);
                    SplitGrid.Selection.Sort(2, SortTypeEnum.Numeric, SortEnum.Ascending);
                    SplitGrid.Cell(0, 0).SetFocus();
                }
                GenerateLabelsFromGrid();
            }
            outputGrid.Row(1).Delete();
            outputGrid.Row(1).Delete();
            outputGrid.Row(1).Delete();
            outputGrid.Row(1).Delete();
            outputGrid.AutoRedraw = true;
            outputGrid.Refresh();
            progressBar.Value = 100;
        }
        private void GenerateLabelsFromGrid()
        {
            int labelIndex = 0;
            int block = 0;
            int col = 0;
            int breaks = 0;
            string sizeText = "";
            string counterText = "";
            string pieceText = "";
            Dictionary<int, int> counters = new Dictionary<int, int>();
            string title = titleTextBox.Text;
            progressBar.Maximum = 100;
            int labelTotal = (int)Conversion.Val(FirstValueLabel.Text);
            for (int row = 1; row < SplitGrid.Rows; row++)
            {
                if (SplitGrid.Cell(row, 2).Text != "")
                {
                    try
                    {
                        string[] pieces = SplitGrid.Cell(row, 4).Text.Split(' ');
                        int pieceCount = pieces.Length;
                        int quantity = int.Parse(SplitGrid.Cell(row, 3).Text);
                        int itemIndex = int.Parse(SplitGrid.Cell(row, 0).Text) - 1;
                        sizeText = SplitGrid.Cell(row, 1).Text + Resources2.StringTable.GetString(39648) + SplitGrid.Cell(row, 2).Text;
                        for (int pieceIndex = 0; pieceIndex < pieceCount - 1; pieceIndex++)
                        {
                            if (!counters.ContainsKey(itemIndex))
                            {
                                counters.Add(itemIndex, 0);
                            }
                            string[] pieceFields = pieces[pieceIndex].Split('×');
                            int copies = int.Parse(pieceFields[1]);
                            pieceText = Resources2.StringTable.GetString(39654) + pieceFields[0].Replace(Resources2.StringTable.GetString(39662), "");
                            for (int copy = 1; copy <= copies; copy++)
                            {
                                counters[itemIndex] = counters[itemIndex] + 1;
                                counterText = Resources2.StringTable.GetString(39668) + counters[itemIndex] + Resources2.StringTable.GetString(39674) + quantity + Resources2.StringTable.GetString(39680);
                                if (!ReportCheckBox2.Checked)
                                {
                                    pieceText = "";
                                }
                                if (labelIndex % 3 == 0)
                                {
                                    col = 0;
                                    block++;
                                    if (labelIndex % 30 == 0)
                                    {
                                        breaks++;
                                        outputGrid.HPageBreaks.Add(block * 5 + 1 - breaks);
                                    }
                                    outputGrid.Row(block * 5 + 1 - breaks).Height = 26;
                                    outputGrid.Row(block * 5 + 2 - breaks).Height = 19;
                                    outputGrid.Row(block * 5 + 3 - breaks).Height = 19;
                                    outputGrid.Row(block * 5 + 4 - breaks).Height = 28;
                                    outputGrid.Row(block * 5 + 5 - breaks).Height = 19;
                                    outputGrid.Range(block * 5 + 1 - breaks, 1, block * 5 + 1 - breaks, 8).Font = headerFont;
                                    outputGrid.Range(block * 5 + 1 - breaks, 1, block * 5 + 1 - breaks, 8).ForeColor = errorColor;
                                    outputGrid.Range(block * 5 + 4 - breaks, 1, block * 5 + 4 - breaks, 8).CellType = FlexCell.CellTypeEnum.Barcode;
                                    outputGrid.Range(block * 5 + 4 - breaks, 1, block * 5 + 4 - breaks, 8).BarcodeType = BarcodeTypeEnum.QR;
                                }
                                outputGrid.Range(block * 5 + 1 - breaks, col * 3 + 1, block * 5 + 1 - breaks, col * 3 + 2).MergeCells = true;
                                outputGrid.Range(block * 5 + 3 - breaks, col * 3 + 1, block * 5 + 3 - breaks, col * 3 + 2).MergeCells = true;
                                outputGrid.Range(block * 5 + 4 - breaks, col * 3 + 1, block * 5 + 4 - breaks, col * 3 + 2).MergeCells = true;
                                outputGrid.Cell(block * 5 + 1 - breaks, col * 3 + 1).Text = title;
                                outputGrid.Cell(block * 5 + 2 - breaks, col * 3 + 1).Text = sizeText;
                                outputGrid.Cell(block * 5 + 2 - breaks, col * 3 + 2).Text = counterText + pieceText;
                                if (ReportCheckBox4.Checked)
                                {
                                    outputGrid.Cell(block * 5 + 4 - breaks, col * 3 + 1).Text = sizeText.Replace(Resources2.StringTable.GetString(39686), Resources2.StringTable.GetString(39692));
                                }

                                if (ReportMode == 0)
                                {
                                    Parts.ConsumableItem consumable = (Parts.ConsumableItem)itemList[itemIndex];
                                    if (ReportCheckBox3.Checked)
                                    {
                                        outputGrid.Cell(block * 5 + 3 - breaks, col * 3 + 1).Text = consumable.GetLabel();
                                    }
                                }
                                else if (ReportMode == 2)
                                {
                                    if (ReportCheckBox3.Checked)
                                    {
                                        outputGrid.Cell(block * 5 + 3 - breaks, col * 3 + 1).Text = ItemRows[itemIndex][3];
                                    }
                                }
                                else if (ReportCheckBox3.Checked)
                                {
                                    outputGrid.Cell(block * 5 + 3 - breaks, col * 3 + 1).Text = ItemRows[itemIndex][3];
                                }
                                labelIndex++;
                                col++;
                                progressBar.Value = (int)(100.0 / labelTotal * labelIndex);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                }
            }

        }
    }
}
