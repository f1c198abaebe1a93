/*
 * Builds a printable FlexCell report grid from the form's current state and returns it without
 * showing it. The grid holds a title, a summary line and a header row. Below them come computed
 * rows copied from InfoGrid and, unless ReportMode is 1, from InputGrid. Next is a three-column
 * list of item rows taken from sourceGrid. Last, one generated bitmap per layoutList entry is
 * embedded, and the layout number parsed from LayoutSelector picks the page orientation, margins
 * and image sizes. It reads many form fields and also sets PrimaryBrush, SecondaryBrush and
 * SelectedLayout as side effects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FlexCell;

namespace LabelPrinting
{
    partial class MainForm : Form
    {
        /// <summary>
        /// Fills the grid top to bottom using a running row index. contentRows counts the rows used
        /// by the text sections, so the image section can start a fixed gap below them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Grid BuildReportGrid()
        {
            // This is the default font for item lines drawn beside each shape; layouts 1 and 2
            // replace it with a 10-point font.
            Font itemFont = new Font(Resources2.StringTable.GetString(0x8832), 9f, FontStyle.Regular);
            SolidBrush textBrush = new SolidBrush(Color.Black);
            // Picks the pair of brushes passed to layoutList.Draw. They are stored in form fields,
            // so they stay set after this method returns.
            if (ColorScheme == Resources2.StringTable.GetString(0x883A))
            {
                PrimaryBrush = new SolidBrush(Color.White);
                SecondaryBrush = new SolidBrush(Color.Azure);
            }
            else if (ColorScheme == Resources2.StringTable.GetString(0x8844))
            {
                PrimaryBrush = new SolidBrush(Color.LightBlue);
                SecondaryBrush = new SolidBrush(Color.Azure);
            }
            else
            {
                PrimaryBrush = new SolidBrush(Color.LightCyan);
                SecondaryBrush = new SolidBrush(Color.Silver);
            }
            SolidBrush placeholderBrush = new SolidBrush(Color.Magenta);
            Font placeholderFont = new Font(Resources2.StringTable.GetString(0x884E), 14.5f);
            new Font(Resources2.StringTable.GetString(0x8856), 12f);
            // Width and height in pixels of each generated bitmap; the layout switch below
            // overrides this default for layouts 1, 2, 4, 6 and 10.
            int[] imageSize = new int[2] { 500, 200 };
            Grid grid = new Grid();
            // Column 0 and row 0 get zero size so the visible report starts at cell (1,1).
            grid.Column(0).Width = 0;
            grid.Row(0).Height = 0;
            grid.DefaultFont = new Font(Resources2.StringTable.GetString(0x885E), 10.5f);
            PageSetup pageSetup = grid.PageSetup;
            pageSetup.LeftMargin = 1f;
            pageSetup.RightMargin = 0f;
            pageSetup.TopMargin = 1.2f;
            pageSetup.BottomMargin = 1f;
            pageSetup.HeaderMargin = 0.8f;
            pageSetup.FooterMargin = 0.7f;
            pageSetup.PrintColumns = 12;
            // Rows 1 and 2 hold the title and the summary; AddItem then appends the header as row
            // 3.
            grid.Rows = 3;
            grid.Cols = 13;
            grid.Cell(1, 1).Text = Resources2.StringTable.GetString(0x8866);
            grid.Cell(1, 1).Alignment = AlignmentEnum.CenterAcrossSelection;
            grid.Cell(1, 1).FontSize = 16f;
            grid.Cell(1, 1).FontBold = true;
            grid.Row(1).Height = 30;
            grid.Cell(2, 1).Text = Resources2.StringTable.GetString(0x8876) + FirstHeaderLabel.Text + Resources2.StringTable.GetString(0x888C) + CostTotalLabel.Text + Resources2.StringTable.GetString(0x88A4) + UtilizationLabel.Text + Resources2.StringTable.GetString(0x88B4) + summaryLabel.Text;
            grid.Range(2, 1, 2, 8).MergeCells = true;
            // Fields are tab-separated; the empty field between the second and third headings
            // keeps the headings aligned with data rows, where columns 2 and 3 are merged.
            grid.AddItem(Resources2.StringTable.GetString(0x88CA) + '\t' + Resources2.StringTable.GetString(0x88D6) + '\t' + '\t' + Resources2.StringTable.GetString(0x88E2) + '\t' + Resources2.StringTable.GetString(0x88EE) + '\t' + Resources2.StringTable.GetString(0x88FE) + '\t' + Resources2.StringTable.GetString(0x890E) + '\t' + Resources2.StringTable.GetString(0x8918), true);
            grid.Range(3, 2, 3, 3).MergeCells = true;
            // Grows the grid so row 4, the first data row, exists before cells are written to it.
            grid.Rows = 5;
            // Starts at 4 to account for rows 0 to 3 above the data. It grows with each data row
            // and with the item list, and later fixes where the images begin.
            int contentRows = 4;
            int row = 4;
            // Stops at the first row whose column 2 is empty. Rows are copied only when column 7
            // is checked and column 5 has text.
            for (int infoRow = 0; infoRow < InfoGrid.Rows; infoRow++)
            {
                if (InfoGrid.Cell(infoRow, 2).Text == "")
                {
                    break;
                }
                if (InfoGrid.Cell(infoRow, 7).BooleanValue && InfoGrid.Cell(infoRow, 5).Text != "")
                {
                    grid.Cell(row, 1).Text = InfoGrid.Cell(infoRow, 1).Text;
                    grid.Cell(row, 2).Text = InfoGrid.Cell(infoRow, 2).Text + Resources2.StringTable.GetString(0x8924) + InfoGrid.Cell(infoRow, 3).Text;
                    grid.Range(row, 2, row, 3).MergeCells = true;
                    grid.Cell(row, 4).Text = InfoGrid.Cell(infoRow, 5).Text;
                    // Column 5 is the product of source columns 2, 3 and 5 divided by one million.
                    // For example, 1000, 500 and 4 give 1000*500*4/1000000 = 2. Any non-numeric
                    // cell makes float.Parse throw, which aborts the whole build.
                    grid.Cell(row, 5).Text = (float.Parse(InfoGrid.Cell(infoRow, 2).Text) * float.Parse(InfoGrid.Cell(infoRow, 3).Text) * float.Parse(InfoGrid.Cell(infoRow, 5).Text) / 1000000f).ToString(Resources2.StringTable.GetString(0x892A));
                    // Column 6 re-parses the already formatted column 5 text, so any rounding from
                    // that format carries into this value. It is multiplied by the percentage from
                    // column 6 with '%' stripped: 2 with "25%" gives 0.5.
                    grid.Cell(row, 6).Text = (float.Parse(grid.Cell(row, 5).Text) * float.Parse(InfoGrid.Cell(infoRow, 6).Text.Trim(new char[1] { '%' })) / 100f).ToString(Resources2.StringTable.GetString(0x8932));
                    grid.Cell(row, 7).Text = InfoGrid.Cell(infoRow, 6).Text;
                    // Appends a spare row each time, so the next data row always exists before it
                    // is written.
                    grid.AddItem("", true);
                    row++;
                    contentRows++;
                }
            }
            // When ReportMode is 1, only the InfoGrid rows appear.
            if (ReportMode != 1)
            {
                // Same selection and computation as the InfoGrid loop above, applied to InputGrid
                // and continuing at the current row.
                for (int inputRow = 0; inputRow < InputGrid.Rows; inputRow++)
                {
                    if (InputGrid.Cell(inputRow, 2).Text == "")
                    {
                        break;
                    }
                    if (InputGrid.Cell(inputRow, 7).BooleanValue && InputGrid.Cell(inputRow, 5).Text != "")
                    {
                        grid.Cell(row, 1).Text = InputGrid.Cell(inputRow, 1).Text;
                        grid.Cell(row, 2).Text = InputGrid.Cell(inputRow, 2).Text + Resources2.StringTable.GetString(0x893A) + InputGrid.Cell(inputRow, 3).Text;
                        grid.Range(row, 2, row, 3).MergeCells = true;
                        grid.Cell(row, 4).Text = InputGrid.Cell(inputRow, 5).Text;
                        grid.Cell(row, 5).Text = (float.Parse(InputGrid.Cell(inputRow, 2).Text) * float.Parse(InputGrid.Cell(inputRow, 3).Text) * float.Parse(InputGrid.Cell(inputRow, 5).Text) / 1000000f).ToString(Resources2.StringTable.GetString(0x8940));
                        grid.Cell(row, 6).Text = (float.Parse(grid.Cell(row, 5).Text) * float.Parse(InputGrid.Cell(inputRow, 6).Text.Trim(new char[1] { '%' })) / 100f).ToString(Resources2.StringTable.GetString(0x8948));
                        grid.Cell(row, 7).Text = InputGrid.Cell(inputRow, 6).Text;
                        grid.AddItem("", true);
                        row++;
                        contentRows++;
                    }
                }
            }
            // Leaves the row after the data blank, then writes a summary line using
            // FirstValueLabel in the row below it.
            grid.Rows += 2;
            grid.Cell(row + 1, 1).Text = Resources2.StringTable.GetString(0x8950) + FirstValueLabel.Text + Resources2.StringTable.GetString(0x8960);
            grid.Range(row + 1, 1, row + 1, 3).MergeCells = true;
            // Splits ItemRows into three columns of equal height, rounding up: 7 items give 3 rows
            // per column. With no items the value is 0, but the loop below then never runs, so the
            // modulo never divides by zero.
            int rowsPerColumn = Convert.ToInt32(Math.Ceiling((double)ItemRows.Count / 3d));
            grid.Rows += rowsPerColumn + 2;
            contentRows += rowsPerColumn + 1;
            int listStartRow = row + 2;
            int column = 0;
            int itemIndex = 0;
            while (itemIndex < ItemRows.Count)
            {
                // sourceGrid rows are read at itemIndex + 1. The list ends early at the first row
                // whose column 3 is empty.
                if (sourceGrid.Cell(itemIndex + 1, 3).Text == "")
                {
                    break;
                }
                // Every rowsPerColumn items, the list moves three columns right and returns to its
                // first row. With 7 items, items 0 to 2 use columns 1 and 3, items 3 to 5 use
                // columns 4 and 6, and item 6 uses columns 7 and 9. Each item's text goes two
                // columns left of its value.
                if (itemIndex % rowsPerColumn == 0)
                {
                    column += 3;
                    row = listStartRow;
                }
                grid.Range(row, column - 1, row, column - 2).MergeCells = true;
                grid.Cell(row, column - 2).Text = string.Concat(new string[7]
                {
                    (itemIndex + 1).ToString(),
                    Resources2.StringTable.GetString(0x8972),
                    sourceGrid.Cell(itemIndex + 1, 1).Text,
                    Resources2.StringTable.GetString(0x8978),
                    sourceGrid.Cell(itemIndex + 1, 2).Text,
                    Resources2.StringTable.GetString(0x897E),
                    sourceGrid.Cell(itemIndex + 1, 3).Text
                });
                grid.Cell(row, column).Text = sourceGrid.Cell(itemIndex + 1, 4).Text;
                row++;
                itemIndex++;
            }
            // Pixels kept free on the right of each bitmap for the caption and item lines; the
            // shape itself is scaled into the remaining width.
            int textWidth = 120;
            // By default images sit two per band of three grid rows, so 5 entries give 5/2*3 = 6
            // rows through integer division. Layouts 1 and 2 place one image per band.
            int imageRows = layoutList.Count / 2 * 3;
            SelectedLayout = LayoutSelector.Text;
            // The layout number is the text after the selector's first two characters; non-numeric
            // text makes int.Parse throw. The switch on number minus one handles layouts 1, 2, 4
            // and 6, and the default branch handles only layout 10. Any other number keeps the
            // defaults set above.
            int layoutNumber = int.Parse(SelectedLayout.Substring(2));
            switch (layoutNumber - 1)
            {
                case 0:
                    Console.WriteLine(Resources2.StringTable.GetString(0x8984));
                    imageSize = new int[2] { 960, 600 };
                    grid.Column(6).Width = 120;
                    grid.Column(12).Width = 120;
                    textWidth = 180;
                    pageSetup.Landscape = true;
                    imageRows = layoutList.Count * 3;
                    pageSetup.PrintColumns = 12;
                    itemFont = new Font(Resources2.StringTable.GetString(0x8994), 10f, FontStyle.Regular);
                    break;
                case 1:
                    imageSize = new int[2] { 820, 370 };
                    textWidth = 210;
                    grid.Column(9).Width = 120;
                    pageSetup.Landscape = false;
                    imageRows = layoutList.Count * 3;
                    pageSetup.PrintColumns = 9;
                    itemFont = new Font(Resources2.StringTable.GetString(0x899C), 10f, FontStyle.Regular);
                    pageSetup.LeftMargin = 0.7f;
                    pageSetup.RightMargin = 0f;
                    break;
                case 3:
                    imageSize = new int[2] { 500, 290 };
                    textWidth = 150;
                    grid.Column(6).Width = 120;
                    grid.Column(12).Width = 120;
                    pageSetup.Landscape = true;
                    break;
                case 5:
                    imageSize = new int[2] { 500, 190 };
                    grid.Column(6).Width = 120;
                    grid.Column(12).Width = 120;
                    pageSetup.TopMargin = 1.2f;
                    pageSetup.BottomMargin = 1.5f;
                    pageSetup.Landscape = true;
                    break;
                default:
                    if (layoutNumber == 10)
                    {
                        imageSize = new int[2] { 450, 200 };
                        grid.Column(6).Width = 50;
                        grid.Column(12).Width = 50;
                        pageSetup.TopMargin = 1.5f;
                        pageSetup.BottomMargin = 1.5f;
                        pageSetup.LeftMargin = 0.7f;
                        pageSetup.RightMargin = 0f;
                        pageSetup.Landscape = false;
                        pageSetup.Zoom = 83;
                    }
                    break;
            }
            grid.Rows += imageRows + 1;
            // Each image takes a caption at row - 1 and the picture at row, starting three rows
            // below the counted text content.
            row = contentRows + 3;
            for (int layoutIndex = 0; layoutIndex < layoutList.Count; layoutIndex++)
            {
                Bitmap bitmap = new Bitmap(imageSize[0], imageSize[1]);
                Graphics graphics = Graphics.FromImage(bitmap);
                // The size text is split on '×'. The first two parts are the dimensions being
                // scaled, and the third multiplies each item count in the drawn lines. Fewer than
                // three parts makes indexing throw.
                string[] sizeParts = sourceGrid2.Cell(layoutIndex + 1, 1).Text.Split(new char[1] { '×' });
                // Scales the shape to fit the drawing area while keeping its proportions. Example:
                // a 500x200 bitmap with textWidth 120 and size 1000×500 gives min(380/1000,
                // 195/500) = 0.38.
                double scale = Math.Min((bitmap.Width - textWidth) / float.Parse(sizeParts[0]), (bitmap.Height - 5) / float.Parse(sizeParts[1]));
                // Odd-indexed entries get a full drawing only when configValues[6] is true;
                // otherwise they get a bordered white box with a placeholder message.
                if (Convert.ToBoolean(configValues[6]) || layoutIndex % 2 == 0)
                {
                    // Text starts 5 pixels right of the scaled shape's width. Each item line is
                    // drawn 12 pixels below the one before.
                    float textX = (float)(float.Parse(sizeParts[0]) * scale);
                    float textY = 2f;
                    graphics.DrawString((layoutIndex + 1).ToString() + Resources2.StringTable.GetString(0x89A4) + sourceGrid2.Cell(layoutIndex + 1, 1).Text + Resources2.StringTable.GetString(0x89AE), new Font(Resources2.StringTable.GetString(0x89B4), 9f, FontStyle.Bold), textBrush, textX + 5f, textY);
                    // Each pair maps an item index in ItemRows to a count. The printed count is
                    // that value times the third size part.
                    foreach (KeyValuePair<int, int> item in PageItemIndex[layoutIndex])
                    {
                        string line = (item.Key + 1) + Resources2.StringTable.GetString(0x89BC) + ItemRows[item.Key][0] + Resources2.StringTable.GetString(0x89C4) + ItemRows[item.Key][1] + Resources2.StringTable.GetString(0x89CA) + item.Value * int.Parse(sizeParts[2]);
                        textY += 12f;
                        graphics.DrawString(line, itemFont, textBrush, textX + 5f, textY);
                    }
                    // CurrentLayout must be set before Draw so that this entry is the one rendered
                    // into the bitmap.
                    layoutList.CurrentLayout = layoutIndex;
                    layoutList.Draw(graphics, bitmap.Width - textWidth, bitmap.Height - 5, SecondaryBrush, PrimaryBrush);
                }
                else
                {
                    graphics.FillRectangle(new SolidBrush(Color.White), new RectangleF(0f, 0f, (float)(float.Parse(sizeParts[0]) * scale), (float)(float.Parse(sizeParts[1]) * scale)));
                    graphics.DrawRectangle(Pens.Navy, 0f, 0f, (float)(float.Parse(sizeParts[0]) * scale), (float)(float.Parse(sizeParts[1]) * scale));
                    graphics.DrawString(Resources2.StringTable.GetString(0x89D0), placeholderFont, placeholderBrush, 20f, 30f);
                }
                // The Graphics object is released before the bitmap is added. The bitmap's key is
                // its index as text, which SetImage uses below.
                graphics.Dispose();
                grid.Images.Add(bitmap, layoutIndex.ToString());
                // Layout numbers below 3 place one image across all 12 columns and advance three
                // rows each time. Higher layouts put even entries in columns 1 to 6 without
                // advancing, and the following odd entry in columns 7 to 12 of the same row, which
                // then advances.
                if (layoutNumber < 3)
                {
                    grid.Cell(row - 1, 1).Text = string.Concat(new string[5]
                    {
                        (layoutIndex + 1).ToString(),
                        Resources2.StringTable.GetString(0x89F2),
                        sourceGrid2.Cell(layoutIndex + 1, 1).Text,
                        Resources2.StringTable.GetString(0x8A02),
                        sourceGrid2.Cell(layoutIndex + 1, 2).Text
                    });
                    grid.Range(row - 1, 1, row - 1, 12).MergeCells = true;
                    grid.Range(row, 1, row, 12).MergeCells = true;
                    grid.Cell(row, 1).SetImage(layoutIndex.ToString());
                    grid.Cell(row, 1).Alignment = AlignmentEnum.TopLeft;
                    // The row height is set to the bitmap height so the whole image is visible.
                    grid.Row(row).Height = (short)bitmap.Height;
                    row += 3;
                }
                else if (layoutIndex % 2 == 0)
                {
                    grid.Cell(row - 1, 1).Text = string.Concat(new string[5]
                    {
                        (layoutIndex + 1).ToString(),
                        Resources2.StringTable.GetString(0x8A10),
                        sourceGrid2.Cell(layoutIndex + 1, 1).Text,
                        Resources2.StringTable.GetString(0x8A20),
                        sourceGrid2.Cell(layoutIndex + 1, 2).Text
                    });
                    grid.Range(row - 1, 1, row - 1, 6).MergeCells = true;
                    grid.Range(row, 1, row, 6).MergeCells = true;
                    grid.Cell(row, 1).SetImage(layoutIndex.ToString());
                    grid.Cell(row, 1).Alignment = AlignmentEnum.TopLeft;
                    grid.Row(row).Height = (short)bitmap.Height;
                }
                else
                {
                    grid.Cell(row - 1, 7).Text = string.Concat(new string[5]
                    {
                        (layoutIndex + 1).ToString(),
                        Resources2.StringTable.GetString(0x8A2E),
                        sourceGrid2.Cell(layoutIndex + 1, 1).Text,
                        Resources2.StringTable.GetString(0x8A3E),
                        sourceGrid2.Cell(layoutIndex + 1, 2).Text
                    });
                    grid.Range(row - 1, 7, row - 1, 12).MergeCells = true;
                    grid.Range(row, 7, row, 12).MergeCells = true;
                    grid.Cell(row, 7).SetImage(layoutIndex.ToString());
                    grid.Cell(row, 7).Alignment = AlignmentEnum.TopLeft;
                    grid.Row(row).Height = (short)bitmap.Height;
                    row += 3;
                }
            }
            // The title is merged only at the end because the layout switch may have changed
            // PrintColumns (9 for layout 2).
            grid.Range(1, 1, 1, pageSetup.PrintColumns).MergeCells = true;
            // Printing covers every row up to one past the last image row.
            pageSetup.PrintRows = row + 1;
            pageSetup.CenterFooter = Resources2.StringTable.GetString(0x8A4C);
            pageSetup.LeftFooter = Resources2.StringTable.GetString(0x8A6A);
            pageSetup.LeftFooterFont = new Font(Resources2.StringTable.GetString(0x8A76), 12f, FontStyle.Bold | FontStyle.Italic);
            pageSetup.PrintGridLines = false;
            return grid;
        }
    }
}
