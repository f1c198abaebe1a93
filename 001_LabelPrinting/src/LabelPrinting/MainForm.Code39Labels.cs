using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace LabelPrinting {
    partial class MainForm : Form {
        private void FillLabelsFromRows() {
            Int32 labelCount = 0, blockRow = 0, column = 0, pageCount = 0;
            String sizeText = "", counterText = "", suffixText = "";
            var counters = new Dictionary<Int32, Int32>();
            var title = titleTextBox.Text;
            progressBar.Maximum = 100;
            var total = (Int32) Microsoft.VisualBasic.Conversion.Val(FirstValueLabel.Text);
            for (Int32 row = 1; row < SplitGrid.Rows; row++) {
                if (SplitGrid.Cell(row, 2).Text == "~") continue;
                var partsText = SplitGrid.Cell(row, 4).Text;
                var parts = partsText.Split(' ');
                var partCount = parts.Length;
                var quantity = Int32.Parse(SplitGrid.Cell(row, 3).Text);
                var index = Int32.Parse(SplitGrid.Cell(row, 0).Text) - 1;
                sizeText = SplitGrid.Cell(row, 1).Text + ":" + SplitGrid.Cell(row, 2).Text;
                for (Int32 i = 0; i < partCount - 1; i++) {
                    if (!counters.ContainsKey(index)) counters.Add(index, 0);
                    var part = parts[i];
                    var fields = part.Split(Convert.ToChar("×"));
                    var repeat = Int32.Parse(fields[1]);
                    suffixText = " #" + fields[0].Replace("*", "");
                    for (Int32 n = 1; n <= repeat; n++) {
                        counters[index]++;
                        counterText = "(" + counters[index] + "/" + quantity + ")";
                        if (ReportCheckBox2.Checked == false)  suffixText = "";
                        if (labelCount % 3 == 0) {
                            column = 0;
                            blockRow++;
                            if (labelCount % 24 == 0) {
                                pageCount++;
                                outputGrid.HPageBreaks.Add(blockRow * 6 + 1 - pageCount);
                            }
                            outputGrid.Row(blockRow * 6 + 1 - pageCount).Height = 26;
                            outputGrid.Row(blockRow * 6 + 5 - pageCount).Height = 30;
                            outputGrid.Range(blockRow * 6 + 1 - pageCount, 1, blockRow * 6 + 1 - pageCount, 8).Font = headerFont;
                            outputGrid.Range(blockRow * 6 + 1 - pageCount, 1, blockRow * 6 + 1 - pageCount, 8).ForeColor = errorColor;
                            outputGrid.Range(blockRow * 6 + 5 - pageCount, 1, blockRow * 6 + 5 - pageCount, 8).CellType = FlexCell.CellTypeEnum.Barcode;
                            outputGrid.Range(blockRow * 6 + 5 - pageCount, 1, blockRow * 6 + 5 - pageCount, 8).BarcodeType = FlexCell.BarcodeTypeEnum.Code39;
                        }
                        outputGrid.Range(blockRow * 6 + 1 - pageCount, column * 3 + 1, blockRow * 6 + 1 - pageCount, column * 3 + 2).MergeCells = true;
                        outputGrid.Range(blockRow * 6 + 2 - pageCount, column * 3 + 1, blockRow * 6 + 2 - pageCount, column * 3 + 2).MergeCells = true;
                        outputGrid.Range(blockRow * 6 + 3 - pageCount, column * 3 + 1, blockRow * 6 + 3 - pageCount, column * 3 + 2).MergeCells = true;
                        outputGrid.Range(blockRow * 6 + 4 - pageCount, column * 3 + 1, blockRow * 6 + 4 - pageCount, column * 3 + 2).MergeCells = true;
                        outputGrid.Range(blockRow * 6 + 5 - pageCount, column * 3 + 1, blockRow * 6 + 5 - pageCount, column * 3 + 2).MergeCells = true;
                        outputGrid.Cell(blockRow * 6 + 1 - pageCount, column * 3 + 1).Text = title;
                        outputGrid.Cell(blockRow * 6 + 2 - pageCount, column * 3 + 1).Text = sizeText;
                        outputGrid.Cell(blockRow * 6 + 4 - pageCount, column * 3 + 1).Text = counterText + suffixText;
                        if (ReportCheckBox4.Checked) outputGrid.Cell(blockRow * 6 + 5 - pageCount, column * 3 + 1).Text = sizeText.Replace(":", "@");
                        if (ReportMode == 0) {
                            var item = (Parts.ConsumableItem) itemList[index];
                            if (ReportCheckBox3.Checked) outputGrid.Cell(blockRow * 6 + 3 - pageCount, column * 3 + 1).Text = item.GetLabel();
                        } else if (ReportMode == 2) {
                            if (ReportCheckBox3.Checked) outputGrid.Cell(blockRow * 6 + 3 - pageCount, column * 3 + 1).Text = ItemRows[index][3];
                        } else {
                            if (ReportCheckBox3.Checked) outputGrid.Cell(blockRow * 6 + 3 - pageCount, column * 3 + 1).Text = ItemRows[index][3];
                        }
                        labelCount++;
                        column++;
                        progressBar.Value = (Int32) (100.0 / total * labelCount);
                    }
                }
            }
        }
        private void OnGenerateClick(object sender, System.EventArgs e) {
            progressBar.Maximum = 100;
            var total = (Int32) Microsoft.VisualBasic.Conversion.Val(FirstValueLabel.Text);
            var rowCount = sourceGrid2.Rows - 2;
            if (rowCount < 1 || total == 0) {
                MessageBox.Show("定額配置も部品リストも入力して下さい。");
                return;
            }
            SetupPrintGrid(true);
            var counters = new Dictionary<Int32, Int32>();
            var title = titleTextBox.Text;
            if (ReportRadioButton1.Checked) {
                Int32 labelCount = 0, blockRow = 0, column = 0, pageCount = 0;
                String sizeText = "", counterText = "", suffixText = "";
                for (Int32 row = 1; row < sourceGrid2.Rows - 1; row++) {
                    if (ReportMode == 0) {
                        var candidate = (Model.Candidate) groupList[row - 1];
                        suffixText = " Ln:" + row;
                        var elementCount = candidate.GetElements().Count;
                        for (Int32 i = 0; i < elementCount; i++) {
                            var element = (Parts.Item) candidate.GetElements()[i];
                            var consumable = (Parts.ConsumableItem) itemList[element.GetId() - 1];
                            if (counters.ContainsKey(element.GetId()) == false) counters.Add(element.GetId(), 0);
                            sizeText = element.GetLength() + "×" + element.GetWidth();
                            var repeat = element.GetCount() * candidate.SheetCount();
                            for (Int32 n = 1; n <= repeat; n++) {
                                counters[element.GetId()]++;
                                counterText = "[" + counters[element.GetId()] + "(" + consumable.GetConsumed() + ")]";
                                if (ReportCheckBox2.Checked == false)  suffixText = "";
                                if (labelCount % 3 == 0) {
                                    column = 0;
                                    blockRow++;
                                    if (labelCount % 24 == 0) {
                                        pageCount++;
                                        outputGrid.HPageBreaks.Add(blockRow * 6 + 1 - pageCount);
                                    }
                                    outputGrid.Row(blockRow * 6 + 1 - pageCount).Height = 26;
                                    outputGrid.Row(blockRow * 6 + 5 - pageCount).Height = 30;
                                    outputGrid.Range(blockRow * 6 + 1 - pageCount, 1, blockRow * 6 + 1 - pageCount, 8).Font = headerFont;
                                    outputGrid.Range(blockRow * 6 + 1 - pageCount, 1, blockRow * 6 + 1 - pageCount, 8).ForeColor = errorColor;
                                    outputGrid.Range(blockRow * 6 + 5 - pageCount, 1, blockRow * 6 + 5 - pageCount, 8).CellType = FlexCell.CellTypeEnum.Barcode;
                                    outputGrid.Range(blockRow * 6 + 5 - pageCount, 1, blockRow * 6 + 5 - pageCount, 8).BarcodeType = FlexCell.BarcodeTypeEnum.Code39;
                                }
                                outputGrid.Range(blockRow * 6 + 1 - pageCount, column * 3 + 1, blockRow * 6 + 1 - pageCount, column * 3 + 2).MergeCells = true;
                                outputGrid.Range(blockRow * 6 + 2 - pageCount, column * 3 + 1, blockRow * 6 + 2 - pageCount, column * 3 + 2).MergeCells = true;
                                outputGrid.Range(blockRow * 6 + 3 - pageCount, column * 3 + 1, blockRow * 6 + 3 - pageCount, column * 3 + 2).MergeCells = true;
                                outputGrid.Range(blockRow * 6 + 4 - pageCount, column * 3 + 1, blockRow * 6 + 4 - pageCount, column * 3 + 2).MergeCells = true;
                                outputGrid.Range(blockRow * 6 + 5 - pageCount, column * 3 + 1, blockRow * 6 + 5 - pageCount, column * 3 + 2).MergeCells = true;
                                outputGrid.Cell(blockRow * 6 + 1 - pageCount, column * 3 + 1).Text = title;
                                outputGrid.Cell(blockRow * 6 + 2 - pageCount, column * 3 + 1).Text = sizeText;
                                if (ReportCheckBox3.Checked) outputGrid.Cell(blockRow * 6 + 3 - pageCount, column * 3 + 1).Text = consumable.GetLabel();
                                outputGrid.Cell(blockRow * 6 + 4 - pageCount, column * 3 + 1).Text = counterText + suffixText;
                                if (ReportCheckBox4.Checked) outputGrid.Cell(blockRow * 6 + 5 - pageCount, column * 3 + 1).Text = element.GetLength() + ":" + element.GetWidth();
                                labelCount++;
                                column++;
                                progressBar.Value = (Int32) (100.0 / total * labelCount);
                            }
                        }
                    } else if (ReportMode == 2) {
                        suffixText = " Ln:" + row;
                        var members = RowMembers[row - 1];
                        if (Data.Mode == 5 || row % 2 == 1) {
                            var parts = sourceGrid2.Cell(row, 3).Text.Split(' ');
                            for (Int32 i = 0; i < members.Count; i++) {
                                if (counters.ContainsKey(members[i]) == false) counters.Add(members[i], 0);
                                var fields = parts[i].Split('×');
                                sizeText = fields[0] + ":" + fields[1];
                                for (Int32 n = 1; n <= Int32.Parse(fields[2]); n++) {
                                    counters[members[i]]++;
                                    counterText = "{" + counters[members[i]] + "(" + ItemRows[members[i] - 1][2] + ")}";
                                    if (ReportCheckBox2.Checked == false)  suffixText =  "";
                                    if (labelCount % 3 == 0) {
                                        column = 0;
                                        blockRow++;
                                        if (labelCount % 24 == 0) {
                                            pageCount++;
                                            outputGrid.HPageBreaks.Add(blockRow * 6 + 1 - pageCount);
                                        }
                                        outputGrid.Row(blockRow * 6 + 1 - pageCount).Height = 26;
                                        outputGrid.Row(blockRow * 6 + 5 - pageCount).Height = 30;
                                        outputGrid.Range(blockRow * 6 + 1 - pageCount, 1, blockRow * 6 + 1 - pageCount, 8).Font = headerFont;
                                        outputGrid.Range(blockRow * 6 + 1 - pageCount, 1, blockRow * 6 + 1 - pageCount, 8).ForeColor = errorColor;
                                        outputGrid.Range(blockRow * 6 + 5 - pageCount, 1, blockRow * 6 + 5 - pageCount, 8).CellType = FlexCell.CellTypeEnum.Barcode;
                                        outputGrid.Range(blockRow * 6 + 5 - pageCount, 1, blockRow * 6 + 5 - pageCount, 8).BarcodeType = FlexCell.BarcodeTypeEnum.Code39;
                                    }
                                    outputGrid.Range(blockRow * 6 + 1 - pageCount, column * 3 + 1, blockRow * 6 + 1 - pageCount, column * 3 + 2).MergeCells = true;
                                    outputGrid.Range(blockRow * 6 + 2 - pageCount, column * 3 + 1, blockRow * 6 + 2 - pageCount, column * 3 + 2).MergeCells = true;
                                    outputGrid.Range(blockRow * 6 + 3 - pageCount, column * 3 + 1, blockRow * 6 + 3 - pageCount, column * 3 + 2).MergeCells = true;
                                    outputGrid.Range(blockRow * 6 + 4 - pageCount, column * 3 + 1, blockRow * 6 + 4 - pageCount, column * 3 + 2).MergeCells = true;
                                    outputGrid.Range(blockRow * 6 + 5 - pageCount, column * 3 + 1, blockRow * 6 + 5 - pageCount, column * 3 + 2).MergeCells = true;
                                    outputGrid.Cell(blockRow * 6 + 1 - pageCount, column * 3 + 1).Text = title;
                                    outputGrid.Cell(blockRow * 6 + 2 - pageCount, column * 3 + 1).Text = sizeText;
                                    if (ReportCheckBox3.Checked) outputGrid.Cell(blockRow * 6 + 3 - pageCount, column * 3 + 1).Text = ItemRows[members[i] - 1][3];
                                    outputGrid.Cell(blockRow * 6 + 4 - pageCount, column * 3 + 1).Text = counterText + suffixText;
                                    if (ReportCheckBox4.Checked) outputGrid.Cell(blockRow * 6 + 5 - pageCount, column * 3 + 1).Text = ItemRows[members[i] - 1][0] + ":" + ItemRows[members[i] - 1][1];

                                    labelCount++;
                                    column++;
                                }
                            }
                        }
                    } else {
                        if (layoutList.Count == 0) return;
                        var fields = sourceGrid2.Cell(row, 1).Text.Split(Convert.ToChar("×"));
                        layoutList.CurrentLayout = row - 1;
                        var pageItems = PageItemIndex[row - 1];
                        suffixText = " Ln:" + row;
                        foreach (var entry in pageItems) {
                            if (counters.ContainsKey(entry.Key + 1) == false) {
                                counters.Add(entry.Key + 1, 0);
                            }
                            sizeText = ItemRows[entry.Key][0] + ":" + ItemRows[entry.Key][1];
                            for (Int32 n = 1; n <= entry.Value * (Int32) Int32.Parse(fields[2]); n++) {
                                counters[entry.Key + 1]++;
                                counterText = "〈" + counters[entry.Key + 1] + "(" + ItemRows[entry.Key][4] + ")〉";
                                if (ReportCheckBox2.Checked == false)  suffixText = "";
                                if (labelCount % 3 == 0) {
                                    column = 0;
                                    blockRow++;
                                    if (labelCount % 24 == 0) {
                                        pageCount++;
                                        outputGrid.HPageBreaks.Add(blockRow * 6 + 1 - pageCount);
                                    }
                                    outputGrid.Row(blockRow * 6 + 1 - pageCount).Height = 26;
                                    outputGrid.Row(blockRow * 6 + 5 - pageCount).Height = 30;
                                    outputGrid.Range(blockRow * 6 + 1 - pageCount, 1, blockRow * 6 + 1 - pageCount, 8).Font = headerFont;
                                    outputGrid.Range(blockRow * 6 + 1 - pageCount, 1, blockRow * 6 + 1 - pageCount, 8).ForeColor = errorColor;
                                    outputGrid.Range(blockRow * 6 + 5 - pageCount, 1, blockRow * 6 + 5 - pageCount, 8).CellType = FlexCell.CellTypeEnum.Barcode;
                                    outputGrid.Range(blockRow * 6 + 5 - pageCount, 1, blockRow * 6 + 5 - pageCount, 8).BarcodeType = FlexCell.BarcodeTypeEnum.Code39;
                                }
                                outputGrid.Range(blockRow * 6 + 1 - pageCount, column * 3 + 1, blockRow * 6 + 1 - pageCount, column * 3 + 2).MergeCells = true;
                                outputGrid.Range(blockRow * 6 + 2 - pageCount, column * 3 + 1, blockRow * 6 + 2 - pageCount, column * 3 + 2).MergeCells = true;
                                outputGrid.Range(blockRow * 6 + 3 - pageCount, column * 3 + 1, blockRow * 6 + 3 - pageCount, column * 3 + 2).MergeCells = true;
                                outputGrid.Range(blockRow * 6 + 4 - pageCount, column * 3 + 1, blockRow * 6 + 4 - pageCount, column * 3 + 2).MergeCells = true;
                                outputGrid.Range(blockRow * 6 + 5 - pageCount, column * 3 + 1, blockRow * 6 + 5 - pageCount, column * 3 + 2).MergeCells = true;
                                outputGrid.Cell(blockRow * 6 + 1 - pageCount, column * 3 + 1).Text = title;
                                outputGrid.Cell(blockRow * 6 + 2 - pageCount, column * 3 + 1).Text = sizeText;
                                if (ReportCheckBox3.Checked) outputGrid.Cell(blockRow * 6 + 3 - pageCount, column * 3 + 1).Text = ItemRows[entry.Key][3];
                                outputGrid.Cell(blockRow * 6 + 4 - pageCount, column * 3 + 1).Text = counterText + suffixText;
                                if (ReportCheckBox4.Checked) outputGrid.Cell(blockRow * 6 + 5 - pageCount, column * 3 + 1).Text = ItemRows[entry.Key][0] + ":" + ItemRows[entry.Key][1];

                                labelCount++;
                                column++;
                            }
                        }
                    }
                }
            } else {
                // each row keeps its part's number through the sort
                for (Int32 row = 1; row < SplitGrid.Rows; row++) if (SplitGrid.Cell(row, 0).Text == "") SplitGrid.Cell(row, 0).Text = row.ToString();
                if (SplitGrid.Rows > 2) {
                    SplitGrid.Range(1, 1, SplitGrid.Rows - 1, SplitGrid.Cols - 1).SelectCells();
                    SplitGrid.Selection.Sort(4, FlexCell.SortTypeEnum.Numeric, FlexCell.SortEnum.Ascending);
                    SplitGrid.Selection.Sort(3, FlexCell.SortTypeEnum.Numeric, FlexCell.SortEnum.Ascending);
                    SplitGrid.Selection.Sort(2, FlexCell.SortTypeEnum.Numeric, FlexCell.SortEnum.Ascending);
                    SplitGrid.Cell(0, 0).SetFocus();
                }
                FillLabelsFromRows();
            }
            outputGrid.Row(1).Delete();
            outputGrid.Row(1).Delete();
            outputGrid.Row(1).Delete();
            outputGrid.Row(1).Delete();
            outputGrid.Row(1).Delete();
            outputGrid.AutoRedraw = true;
            outputGrid.Refresh();
        }
        private void SetupPrintGrid(bool forLabels = false) {
            var count = (Int32) Microsoft.VisualBasic.Conversion.Val(FirstValueLabel.Text);
            outputGrid.DefaultFont = bodyFont;
            outputGrid.Rows = 1;
            outputGrid.Rows = (Int32) (Math.Ceiling((Double) count / 3) * 5) - (Int32) Math.Ceiling((Double) count / 30) + 6;
            outputGrid.Cols = 9;
            outputGrid.Column(1).Width = 108;
            outputGrid.Column(2).Width = 108;
            outputGrid.Column(4).Width = 108;
            outputGrid.Column(5).Width = 108;
            outputGrid.Column(7).Width = 108;
            outputGrid.Column(8).Width = 108;
            outputGrid.Column(3).Width = 29;
            outputGrid.Column(6).Width = 29;
            outputGrid.Row(1).Height = 26;
            outputGrid.Row(2).Height = 19;
            outputGrid.Row(3).Height = 19;
            outputGrid.Row(4).Height = 28;
            outputGrid.Row(5).Height = 19;
            outputGrid.Range(1, 1, 1, 8).Font = headerFont;
            var pageSetup = outputGrid.PageSetup;
            pageSetup.LeftMargin = 0.8f;
            pageSetup.RightMargin = 0.8f;
            pageSetup.TopMargin = 0.4f;
            pageSetup.BottomMargin = 0.4f;
            pageSetup.HeaderMargin = 0.8f;
            pageSetup.FooterMargin = 0.7f;
            pageSetup.PrintColumns = 12;
            if (forLabels) {
                outputGrid.DefaultFont = bodyFont;
                outputGrid.DefaultRowHeight = 19;
                outputGrid.Rows = (Int32) (Math.Ceiling((Double) count / 3) * 6) - (Int32) Math.Ceiling((Double) count / 24) + 8;
                outputGrid.Row(1).Height = 26;
                outputGrid.Row(5).Height = 30;
                outputGrid.Row(6).Height = 20;
                outputGrid.Range(1, 1, 1, 8).Font = headerFont;
                pageSetup.LeftMargin = 1f;
                pageSetup.RightMargin = 1f;
                pageSetup.TopMargin = 1f;
                pageSetup.BottomMargin = 1f;
                pageSetup.HeaderMargin = 1f;
                pageSetup.FooterMargin = 1f;
                pageSetup.PrintColumns = 12;
            }
            outputGrid.Range(4, 1, 4, 8).CellType = FlexCell.CellTypeEnum.Barcode;
            outputGrid.Range(4, 1, 4, 8).BarcodeType = FlexCell.BarcodeTypeEnum.Code39;
            outputGrid.Range(1, 1, outputGrid.Rows - 1, outputGrid.Cols - 1).Alignment = FlexCell.AlignmentEnum.GeneralLeft;
            pageSetup.CenterHorizontally = true;
            outputGrid.AutoRedraw = false;
        }
        private void OnBodyFontClick(object sender, System.EventArgs e) {
            var dialog = new System.Windows.Forms.FontDialog();
            dialog.ShowColor = true;
            dialog.Font = new System.Drawing.Font("MS UI Gothic", 10.5f, System.Drawing.FontStyle.Regular);
            dialog.Color = System.Drawing.Color.Black;
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel) {
                bodyFont = dialog.Font;
                bodyColor = dialog.Color;
            }
        }
        private void OnPreviewClick(object sender, System.EventArgs e) {
            if (configValues[6] == "free") {
                System.Windows.Forms.MessageBox.Show
                    ("【Quarifen 2Dカッター】\r\n" +
                     "──────\r\n" +
                     "アンロック・キーファイル（.key）を取得して下さい。\r\n\r\n" +
                     "XXXX年XX月XX日まで無料で使用できます。\r\n" +
                     "http://downloads.example/?cmd=sdownload", "規則外の操作",
                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }
            outputGrid.PrintPreview();
        }
        private void OnHeaderFontClick(object sender, System.EventArgs e) {
            var dialog = new System.Windows.Forms.FontDialog();
            dialog.ShowColor = true;
            dialog.Font = new System.Drawing.Font("Arial", 12f, System.Drawing.FontStyle.Bold);
            dialog.Color = System.Drawing.Color.Red;
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel) {
                headerFont = dialog.Font;
                errorColor = dialog.Color;
            }
        }
    }
}
