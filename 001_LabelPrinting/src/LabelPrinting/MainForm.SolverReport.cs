/*
 * Reads the part grid (sourceGrid) and the two other input grids (InfoGrid, InputGrid) into solver
 * arrays, and builds a printable FlexCell report from the filled-in grids. LoadSolverInput fills
 * Groups, sourceSegments and orderLines, stores the row counts in cuttingOrder and Data, and then
 * empties columns 5 and 6 of all three grids. BuildReportGrid2 reads those grids again, now
 * expecting a count in column 5 and a percentage in column 6. It also uses sourceGrid2, RowMembers
 * and DrawChart to lay out a title, a summary line, a usage table, a three-group part list and one
 * drawn image per stock. The report sizes its part list from cuttingOrder[0], so LoadSolverInput
 * must have run first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using FlexCell;
using Microsoft.VisualBasic;
using CutPlanner.Engine;
using Resources2;

namespace LabelPrinting
{
    partial class MainForm
    {
        /// <summary>
        /// Running total of the Quantity values read by LoadSolverInput; that method adds to it and
        /// never resets it.
        /// </summary>
        private int loadedPartQuantity;
        /// <summary>
        /// Builds a new report Grid and returns it without printing. It fills rows downward using
        /// k2 as the next free row and i8 as a running count of rows used, which later sizes the
        /// grid.
        /// </summary>
        private Grid BuildReportGrid2()
        {
            Font printFont = new Font(
                StringTable.GetString(35480), 9, 
                FontStyle.Regular);
            SolidBrush myBrush = new SolidBrush(Color.Black);

            // Two named schemes set PrimaryBrush and SecondaryBrush, and any other value gets the
            // last pair. These shared brushes are not used again in this method.
            if (ColorScheme == StringTable.GetString(35488))
            {
                PrimaryBrush = new SolidBrush(Color.White);
                SecondaryBrush = new SolidBrush(Color.Azure);
            }
            else
            {
                if (ColorScheme == StringTable.GetString(35498))
                {
                    PrimaryBrush = new SolidBrush(Color.LightBlue);
                    SecondaryBrush = new SolidBrush(Color.Azure);
                }
                else
                {
                    PrimaryBrush = new SolidBrush(Color.LightCyan);
                    SecondaryBrush = new SolidBrush(Color.Silver);
                }
            }
            // Default bitmap size in pixels, kept when the layout number matches none of the
            // switch cases below.
            int[] imageSize = { 500, 200 };
            Grid grid1 = new Grid();
            // Column 0 and row 0 get zero size, so visible content starts at cell (1,1).
            grid1.Column(0).Width = 0;
            grid1.Row(0).Height = 0;
            grid1.DefaultFont = new Font(StringTable.GetString(35508), 10.5f, FontStyle.Regular);
            PageSetup pageSetup1 = grid1.PageSetup;
            pageSetup1.LeftMargin = 1;
            pageSetup1.RightMargin = 0;
            pageSetup1.TopMargin = 1.2f;
            pageSetup1.BottomMargin = 1;
            pageSetup1.HeaderMargin = 0.8f;
            pageSetup1.FooterMargin = 0.7f;
            // Twelve print columns match the two six-column halves used for side-by-side images;
            // layout 2 narrows this to 9.
            pageSetup1.PrintColumns = 12;
            pageSetup1.CenterHorizontally = true;

            grid1.Rows = 3;
            grid1.Cols = 13;
            grid1.Cell(1, 1).Text = StringTable.GetString(35516);
            grid1.Cell(1, 1).Alignment = AlignmentEnum.GeneralCenter;
            grid1.Cell(1, 1).FontSize = 16;
            grid1.Cell(1, 1).FontBold = true;
            grid1.Row(1).Height = 30;
            // Summary line built from the form's header, cost and utilization labels plus
            // Data.StockCount, merged across columns 1 to 8.
            grid1.Cell(2, 1).Text = StringTable.GetString(35532) + FirstHeaderLabel.Text + StringTable.GetString(35554) + CostTotalLabel.Text +
                                     StringTable.GetString(35578) + UtilizationLabel.Text +
                                     StringTable.GetString(35594) +
                                     Data.StockCount;
            grid1.Range(2, 1, 2, 8).MergeCells = true;
            // AddItem appends the header as row 3. The double tab leaves an empty field so the
            // headers line up with the merged two-column size cell below them.
            grid1.AddItem(
                StringTable.GetString(35612) + '\t' + StringTable.GetString(35624) + '\t' + '\t' + StringTable.GetString(35636) +
                '\t' + StringTable.GetString(35648) + '\t' + StringTable.GetString(35664) + '\t' + StringTable.GetString(35680) + '\t' + StringTable.GetString(35690), true);
            grid1.Range(3, 2, 3, 3).MergeCells = true;
            // Growing to five rows makes row 4 the first data row, which is where k2 starts.
            grid1.Rows = 5;
            int i8 = 4;
            int k2 = 4;
           
            // Scans from row 0 and stops at the first empty column 2. Only rows checked in column
            // 7 with a positive column 5 count are listed.
            for (int j8 = 0; j8 < InfoGrid.Rows; j8++)
            {
                if (InfoGrid.Cell(j8, 2).Text == "") break;
                if (InfoGrid.Cell(j8, 7).BooleanValue == true && Convert.ToInt32(InfoGrid.Cell(j8, 5).Text) > 0)
                {
                    grid1.Cell(k2, 1).Text = InfoGrid.Cell(j8, 1).Text;
                    grid1.Cell(k2, 2).Text = InfoGrid.Cell(j8, 2).Text  + StringTable.GetString(35702) + InfoGrid.Cell(j8, 3).Text ;
                    grid1.Range(k2, 2, k2, 3).MergeCells = true;
                    grid1.Cell(k2, 4).Text = InfoGrid.Cell(j8, 5).Text;
                    // Area is width × height × count / 1,000,000. For example, 2440, 1220 and 5
                    // give 14.884 before formatting.
                    grid1.Cell(k2, 5).Text = (float.Parse(InfoGrid.Cell(j8, 2).Text) * float.Parse(InfoGrid.Cell(j8, 3).Text) * float.Parse(InfoGrid.Cell(j8, 5).Text)/1000000).ToString(StringTable.GetString(35708));
                    // Reads back the already formatted area from column 5, so any rounding in that
                    // format carries into this product. For example, 14.88 with "85%" gives 14.88
                    // × 85 / 100 = 12.648.
                    grid1.Cell(k2, 6).Text = (float.Parse(grid1.Cell(k2, 5).Text) * (float.Parse(InfoGrid.Cell(j8, 6).Text.Trim('%')))/100).ToString(StringTable.GetString(35716));
                    grid1.Cell(k2, 7).Text = InfoGrid.Cell(j8, 6).Text;
                    // Each blank appended row keeps a free row ready beyond k2 for the next entry.
                    grid1.AddItem("", true);
                    k2++;
                    i8++;
                }
            }

            // Same listing for InputGrid, with extra text appended to the name in column 1.
            for (int j8 = 0; j8 < InputGrid.Rows; j8++)
            {
                if (InputGrid.Cell(j8, 2).Text == "") break;
                if (InputGrid.Cell(j8, 7).BooleanValue == true && Convert.ToInt32(InputGrid.Cell(j8, 5).Text) > 0)
                {
                    grid1.Cell(k2, 1).Text = InputGrid.Cell(j8, 1).Text + StringTable.GetString(35724);
                    grid1.Cell(k2, 2).Text = InputGrid.Cell(j8, 2).Text + StringTable.GetString(35734) + InputGrid.Cell(j8, 3).Text;
                    grid1.Range(k2, 2, k2, 3).MergeCells = true;
                    grid1.Cell(k2, 4).Text = InputGrid.Cell(j8, 5).Text;
                    grid1.Cell(k2, 5).Text = (float.Parse(InputGrid.Cell(j8, 2).Text) * float.Parse(InputGrid.Cell(j8, 3).Text) * float.Parse(InputGrid.Cell(j8, 5).Text) / 1000000).ToString(StringTable.GetString(35740));
                    grid1.Cell(k2, 6).Text = (float.Parse(grid1.Cell(k2, 5).Text) * (float.Parse(InputGrid.Cell(j8, 6).Text.Trim('%'))) / 100).ToString(StringTable.GetString(35748));
                    grid1.Cell(k2, 7).Text = InputGrid.Cell(j8, 6).Text;
                    grid1.AddItem("", true);
                    k2++;
                    i8++;
                }
            }

            {
                // Adds a gap row and a caption row at k2 + 1 before the part list.
                grid1.Rows = grid1.Rows + 2;
                grid1.Cell(k2 + 1, 1).Text = StringTable.GetString(35756) + FirstValueLabel.Text +
                    StringTable.GetString(35772);
                grid1.Range(k2 + 1, 1, k2 + 1, 3).MergeCells = true;
                // pn is the number of rows per column group, because parts are split into three
                // groups of three grid columns. For example, 7 parts give pn = 3: indices 0–2 use
                // columns 1–3, indices 3–5 use columns 4–6, and index 6 uses columns 7–9 (ux = 3,
                // 6, 9).
                int pn = Convert.ToInt32(Math.Ceiling(cuttingOrder[0] / 3.0));
                i8 = i8 + pn + 1;
                // Grows the grid by i8 + 1 rows so the part list and the image rows after it have
                // room.
                grid1.Rows = grid1.Rows + i8 + 1;
                int startRow = k2 + 2;

                int ux = 0;
                for (int j8 = 0; j8 < cuttingOrder[0]; j8++)
                {
                    // Stops at the first part with an empty column 3. A part with an empty column
                    // 5 is skipped but still uses its index, so a new column group starts by
                    // source index and a skipped part leaves a gap in its group.
                    if (sourceGrid.Cell(j8 + 1, 3).Text == "")
                        break;
                    if (sourceGrid.Cell(j8 + 1,5).Text=="")
                        continue;
                    if (j8 % pn == 0)
                    {
                        ux = ux + 3;
                        k2 = startRow;
                    }
                    // Columns ux-2 and ux-1 are merged for the label, and column ux takes the
                    // value from column 4.
                    grid1.Range(k2, ux - 1, k2, ux - 2).MergeCells = true;

                    grid1.Cell(k2, ux - 2).Text = (j8 + 1).ToString() + StringTable.GetString(35790) + sourceGrid.Cell(j8 + 1, 1).Text +
                                                   StringTable.GetString(35796) + sourceGrid.Cell(j8 + 1, 2).Text +
                                                   StringTable.GetString(35802) + sourceGrid.Cell(j8 + 1, 3).Text;
                    
                    grid1.Cell(k2, ux).Text = sourceGrid.Cell(j8 + 1, 4).Text;
                    k2++;
                }

                SelectedLayout = LayoutSelector.Text;
                // The layout number is the LayoutSelector text after its first two characters;
                // int.Parse throws if that remainder is not an integer.
                int layout = int.Parse(SelectedLayout.Substring(2));
                int imageOffset = 120;
                // The default assumes two images per band with three rows each, using integer
                // division. For example, StockCount 5 gives 5 / 2 * 3 = 6.
                int extraRows = Data.StockCount / 2 * 3;
                // Each case sets the bitmap size, the pixel width kept free on the right for text
                // (imageOffset), column widths and orientation. Layouts 1 and 2 place one image
                // per band, hence StockCount * 3 rows.
                switch (layout)
                {
                    case 1:
                        Console.WriteLine(StringTable.GetString(35808));
                        imageSize = new int[] { 960, 600 };
                        grid1.Column(6).Width = 120;
                        grid1.Column(12).Width = 120;
                        imageOffset = 180;
                        pageSetup1.Landscape = true;
                        extraRows = Data.StockCount * 3;
                        pageSetup1.PrintColumns = 12;
                        printFont = new Font(StringTable.GetString(35824), 10, FontStyle.Regular);
                        break;
                    case 2:
                        imageSize = new int[] { 820, 370 };
                        imageOffset = 210;
                        grid1.Column(9).Width = 120;
                        pageSetup1.Landscape = false;
                        extraRows = Data.StockCount * 3;
                        pageSetup1.PrintColumns = 9;
                        printFont = new Font(StringTable.GetString(35832), 10, FontStyle.Regular);
                        pageSetup1.LeftMargin = 0.7f;
                        pageSetup1.RightMargin = 0;
                        break;
                    case 4:
                        imageSize = new int[] { 500, 290 };
                        imageOffset = 150;
                        grid1.Column(6).Width = 120;
                        grid1.Column(12).Width = 120;
                        pageSetup1.Landscape = true;
                        break;
                    case 6:
                        imageSize = new int[] { 500, 190 };
                        grid1.Column(6).Width = 120;
                        grid1.Column(12).Width = 120;
                        pageSetup1.TopMargin = 1.2f;
                        pageSetup1.BottomMargin = 1.5f;
                        pageSetup1.Landscape = true;
                        break;
                    case 10:
                        imageSize = new int[] { 450, 200 };
                        grid1.Column(6).Width = 50;
                        grid1.Column(12).Width = 50;
                        pageSetup1.TopMargin = 1.5f;
                        pageSetup1.BottomMargin = 1.5f;
                        pageSetup1.LeftMargin = 0.7f;
                        pageSetup1.RightMargin = 0;
                        pageSetup1.Landscape = false;
                        pageSetup1.Zoom = 83;
                        break;
                }

                // The first image band starts with its caption on row i8 + 2 and its image on row
                // i8 + 3.
                grid1.Rows = grid1.Rows + extraRows + 1;
                k2 = i8 + 3;

                for (int j8 = 0; j8 < Data.StockCount; j8++)
                {
                    Bitmap image = new Bitmap(imageSize[0], imageSize[1]);
                    Graphics gra = Graphics.FromImage(image);
                    gra.Clear(Color.White);

                    // Column 1 holds the size as width×height split on '×'. The scale fits that
                    // size into the bitmap minus imageOffset and a 5-pixel margin. For example,
                    // 500×200 with offset 120 and 2440×1220 gives min(380/2440, 195/1220) ≈
                    // 0.1557, so wx ≈ 380.
                    string[] t = sourceGrid2.Cell(j8 + 1, 1).Text.Split('×');
                    double pwidth = Math.Min((image.Width - 
                        imageOffset) / float.Parse(t[0]),
                                         (image.Height - 5) / float.Parse(t[1]));
                    float wx = (float)(float.Parse(t[0]) * pwidth);
                    float hy = 2;

                    // Text is drawn to the right of the chart, only for even-indexed stocks unless
                    // Data.Mode is 5. Each line sits 12 pixels lower. RowMembers[j8] is paired by
                    // index with the space-separated column 3 entries, so column 3 needs at least
                    // as many entries.
                    if (Data.Mode == 5 || j8 % 2 == 0)
                    {
                        gra.DrawString((j8 + 1) + StringTable.GetString(35840) + sourceGrid2.Cell(j8 + 1, 1).Text + StringTable.GetString(35850),
                       new Font(StringTable.GetString(35856), 9,
                        FontStyle.Bold), myBrush, wx + 5, hy);
                        List<int> bnm6 = RowMembers[j8];
                        String[] pid = sourceGrid2.Cell(j8 + 1, 3).Text.Split(' ');
                        for (int i3 = 0; i3 < bnm6.Count; i3++)
                        {
                            hy += 12;
                            gra.DrawString(bnm6[i3] + StringTable.GetString(35864) + pid[i3], printFont,
                               myBrush, wx + 5, hy);

                        }
                    }

                    // DrawChart draws into the left part of the same bitmap. The Graphics is
                    // disposed before the bitmap is stored under the key j8, which SetImage uses
                    // below.
                    DrawChart(gra, image.Height - 5, image.Width - imageOffset, j8 + 1);
                    gra.Dispose();
                    grid1.Images.Add(image, j8.ToString());
                    // Layouts below 3 give each image a full-width band: a caption row at k2-1 and
                    // the image at k2, then k2 moves 3 rows on. Otherwise even indices fill
                    // columns 1–6 without advancing and odd indices fill columns 7–12 and then
                    // advance, so pairs share one band.
                    if (layout < 3)
                    {
                        grid1.Cell(k2 - 1, 1).Text = (j8 + 1).ToString() + StringTable.GetString(35870) + sourceGrid2.Cell(j8 + 1, 1).Text + StringTable.GetString(35886) + sourceGrid2.Cell(j8 + 1, 2).Text;
                        grid1.Range(k2 - 1, 1, k2 - 1, 12).MergeCells = true;
                        grid1.Range(k2, 1, k2, 12).MergeCells = true;
                        grid1.Cell(k2, 1).SetImage(j8.ToString());
                        grid1.Cell(k2, 1).Alignment = AlignmentEnum.CenterCenter;
                        // Row height is the bitmap's pixel height, cast to short.
                        grid1.Row(k2).Height = (short)image.Height;
                        k2 += 3;
                    }
                    else if (j8 % 2 == 0)
                    {
                        grid1.Cell(k2 - 1, 1).Text = (j8 + 1).ToString() + StringTable.GetString(35900) + sourceGrid2.Cell(j8 + 1, 1).Text + StringTable.GetString(35916) + sourceGrid2.Cell(j8 + 1, 2).Text;
                        grid1.Range(k2 - 1, 1, k2 - 1, 6).MergeCells = true;
                        grid1.Range(k2, 1, k2, 6).MergeCells = true;
                        grid1.Cell(k2, 1).SetImage(j8.ToString());
                        grid1.Cell(k2, 1).Alignment = AlignmentEnum.CenterCenter;
                        grid1.Row(k2).Height = (short)image.Height;
                    }
                    else
                    {
                        grid1.Cell(k2 - 1, 7).Text = (j8 + 1).ToString() + StringTable.GetString(35930) + sourceGrid2.Cell(j8 + 1, 1).Text + StringTable.GetString(35946) + sourceGrid2.Cell(j8 + 1, 2).Text;
                        grid1.Range(k2 - 1, 7, k2 - 1, 12).MergeCells = true;
                        grid1.Range(k2, 7, k2, 12).MergeCells = true;
                        grid1.Cell(k2, 7).SetImage(j8.ToString());
                        grid1.Cell(k2, 7).Alignment = AlignmentEnum.CenterCenter;
                        grid1.Row(k2).Height = (short)image.Height;
                        k2 += 3;
                    }
                }
            }

            // The title is merged across whatever PrintColumns the layout left (12 or 9).
            grid1.Range(1, 1, 1, pageSetup1.PrintColumns).MergeCells = true;
            // Printing ends one row past the last band written.
            pageSetup1.PrintRows = k2 + 1;
            pageSetup1.CenterFooter = StringTable.GetString(35960);
            pageSetup1.LeftFooter = StringTable.GetString(35990);
            pageSetup1.LeftFooterFont = new Font(StringTable.GetString(36002), 12,
                                                 FontStyle.Italic | FontStyle.Bold);

            pageSetup1.PrintGridLines = false;

            return grid1;
        }

        /// <summary>
        /// Early returns leave the arrays allocated but only partly filled, and they skip the
        /// clearing of columns 5 and 6 at the end.
        /// </summary>
        private void LoadSolverInput()
        {
            // Each array is sized by its grid's row count, so the rows actually read never exceed
            // its length.
            Groups = new CutData.PieceInfo[sourceGrid.Rows];
            sourceSegments = new CutData.PartInfo[InfoGrid.Rows];
            orderLines = new CutData.StockInfo[InputGrid.Rows];
            cuttingOrder = new int[3];

            // Only a null text here stops the load. Empty text passes this check and is caught
            // after the loop, when imgCount is 0.
            if (sourceGrid.Cell(1, 1).Text == null)
            {
                Interaction.MsgBox(StringTable.GetString(36036),
                                   MsgBoxStyle.Exclamation, 
                                   StringTable.GetString(36062));
                return;
            }
            int imgCount = 0;
            imgCount = 0;
            // Data starts at grid row 1. Conversion.Val reads a leading number and yields 0 for
            // non-numeric text. Quantity is rounded half to even, so "2.6" gives 3 and "2.5" gives
            // 2.
            for (imgCount = 0; imgCount < sourceGrid.Rows; imgCount++)
            {
                if (sourceGrid.Cell(imgCount + 1, 1) == null || sourceGrid.Cell(imgCount + 1, 1).Text == "")
                    break;
                Groups[imgCount].Id = imgCount + 1;
                Groups[imgCount].Width = (float)Conversion.Val(sourceGrid.Cell(imgCount + 1, 1).Text);
                Groups[imgCount].Height = (float)Conversion.Val(sourceGrid.Cell(imgCount + 1, 2).Text);
                Groups[imgCount].Quantity = (int)Math.Round(
                    Conversion.Val(sourceGrid.Cell(imgCount + 1, 3).Text));
                Groups[imgCount].Text = sourceGrid.Cell(imgCount + 1, 4).Text;
                Groups[imgCount].Sequence = 0;
                Groups[imgCount].CanRotate = sourceGrid.Cell(imgCount + 1, 7).BooleanValue;
                // Keeps a text copy of each part row, with a fixed fifth field and the raw column
                // 7 text last.
                ItemRows.Add(new List<string>
                               {
                                   Groups[imgCount].Width.ToString(), 
                                   Groups[imgCount].Height.ToString(), 
                                   Groups[imgCount].Quantity.ToString(), 
                                   Groups[imgCount].Text.ToString(), 
                                   StringTable.GetString(36074), 
                                   sourceGrid.Cell(imgCount + 1, 7).Text
                               });
                loadedPartQuantity = loadedPartQuantity + Groups[imgCount].Quantity;
            }
            if (imgCount == 0)
            {
                Interaction.MsgBox(StringTable.GetString(36080),
                                   MsgBoxStyle.Exclamation,
                                   StringTable.GetString(36098));
                return;
            }
            // The number of part rows read is stored here; BuildReportGrid2 uses it to size the
            // part list.
            cuttingOrder[0] = imgCount;
            int tempInt32 = 0;
            imgCount = 0;
            for (imgCount = 0; imgCount < InfoGrid.Rows; imgCount++)
            {
                // Scanning stops at the first empty column 2. Unchecked rows leave their slot at
                // its default value but still add to imgCount.
                if ((InfoGrid.Cell(imgCount + 1, 2)) == null | InfoGrid.Cell(imgCount + 1, 2).Text == "")
                    break;
                if (InfoGrid.Cell(imgCount + 1, 7).BooleanValue)
                {
                    // Column 4 holding one particular marker text maps to a fixed number from the
                    // string table. Any other text goes through Convert.ToInt32, which throws on
                    // non-integer text, unlike Val.
                    tempInt32 = InfoGrid.Cell(imgCount + 1, 4).Text ==
                                StringTable.GetString(36110)
                                    ? Convert.ToInt32(StringTable.GetString(36118))
                                    : Convert.ToInt32(InfoGrid.Cell(imgCount + 1, 4).Text);
                    sourceSegments[imgCount].Rotation = imgCount + 1;
                    sourceSegments[imgCount].Name = InfoGrid.Cell(imgCount + 1, 1).Text;
                    sourceSegments[imgCount].Width = (float)Conversion.Val(InfoGrid.Cell(imgCount + 1, 2).Text);
                    sourceSegments[imgCount].Height = (float)Conversion.Val(InfoGrid.Cell(imgCount + 1, 3).Text);
                    sourceSegments[imgCount].Number = tempInt32;
                    sourceSegments[imgCount].UnitPrice = (float)Conversion.Val(InfoGrid.Cell(imgCount + 1, 8).Text);
                    sourceSegments[imgCount].Label = InfoGrid.Cell(imgCount + 1, 7).BooleanValue.ToString();
                    PrimaryRows.Add(new List<string>
                                   {
                                       InfoGrid.Cell(imgCount + 1, 1).Text, 
                                       InfoGrid.Cell(imgCount + 1, 2).Text, 
                                       InfoGrid.Cell(imgCount + 1, 3).Text, 
                                       tempInt32.ToString(), 
                                       InfoGrid.Cell(imgCount + 1, 8).Text, 
                                       StringTable.GetString(36132)
                                   });
                }
            }
            // This fires only when the first row is empty. Rows that are present but all unchecked
            // pass this check.
            if (imgCount == 0)
            {
                Interaction.MsgBox(StringTable.GetString(36138),
                                   MsgBoxStyle.Exclamation,
                                   StringTable.GetString(36166));
                return;
            }
            // The count includes unchecked rows, because it is the scan position and not the
            // number of filled slots.
            cuttingOrder[1] = imgCount;
            imgCount = 0;
            // Same scan for InputGrid, except the count uses Val with rounding. There is no
            // empty-grid check after this loop.
            for (imgCount = 0; imgCount < InputGrid.Rows; imgCount++)
            {
                if ((InputGrid.Cell(imgCount + 1, 2)) == null | InputGrid.Cell(imgCount + 1, 2).Text == "")
                    break;
                if (InputGrid.Cell(imgCount + 1, 7).BooleanValue)
                {
                    orderLines[imgCount].Index = imgCount + 1;
                    orderLines[imgCount].X = (float)Conversion.Val(InputGrid.Cell(imgCount + 1, 2).Text);
                    orderLines[imgCount].Y = (float)Conversion.Val(InputGrid.Cell(imgCount + 1, 3).Text);
                    orderLines[imgCount].Number = (int)Math.Round(
                        Conversion.Val(InputGrid.Cell(imgCount + 1, 4).Text));
                    orderLines[imgCount].Offset = 0;
                    orderLines[imgCount].UnitPrice = (float)Conversion.Val(InputGrid.Cell(imgCount + 1, 8).Text);
                    orderLines[imgCount].Label = InputGrid.Cell(imgCount + 1, 7).BooleanValue.ToString();
                    SecondaryRows.Add(new List<string>
                                   {
                                       InputGrid.Cell(imgCount + 1, 1).Text, 
                                       InputGrid.Cell(imgCount + 1, 2).Text,
                                       InputGrid.Cell(imgCount + 1, 3).Text, 
                                       orderLines[imgCount].Number.ToString(), 
                                       InputGrid.Cell(imgCount + 1, 8).Text, 
                                       StringTable.GetString(36178)
                                   });
                }
            }
            cuttingOrder[2] = imgCount;
            // Spacing and Trim both receive the part row count, as written.
            Data.Spacing = cuttingOrder[0];
            Data.Stocks = cuttingOrder[1];
            Data.Pieces = cuttingOrder[2];
            Data.Trim = cuttingOrder[0];
            //清理切割优化
            sourceGrid.Range(1, 5, sourceGrid.Rows - 1, 6).ClearText();
            InfoGrid.Range(1, 5, InfoGrid.Rows - 1, 6).ClearText();
            InputGrid.Range(1, 5, InputGrid.Rows - 1, 6).ClearText();
        }
    }
}
