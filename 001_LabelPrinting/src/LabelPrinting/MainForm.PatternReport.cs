/*
 * Builds a printable FlexCell grid report from the form's current state: a title, a header line
 * built from four labels, a part table from the checked rows of InfoGrid, a total line, a
 * three-column sheet list from sourceGrid, and then one drawn bitmap per entry of groupList. The
 * page setup, bitmap size and image placement all depend on a layout number parsed from
 * LayoutSelector. The method also assigns the PrimaryBrush, SecondaryBrush and SelectedLayout
 * fields as side effects. Row positions are tracked by hand, so each section starts below the rows
 * the previous one added.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using FlexCell;
using Parts;
using Model;
using Plans;

namespace LabelPrinting
{
	internal partial class MainForm : System.Windows.Forms.Form
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private FlexCell.Grid BuildReport()
		{
			Font font = new Font("Microsoft Sans Serif", 9.00f, FontStyle.Regular);
			SolidBrush sb_pen = new SolidBrush(Color.Black);
			// Only the two brush fields are set here; nothing in this method draws with them.
			if (ColorScheme == "Cutting Diagram")
			{
				PrimaryBrush = new SolidBrush(Color.White);
				SecondaryBrush = new SolidBrush(Color.Azure);
			}
			else if (ColorScheme == "Material Requirement")
			{
				PrimaryBrush = new SolidBrush(Color.LightBlue);
				SecondaryBrush = new SolidBrush(Color.Azure);
			}
			else
			{
				PrimaryBrush = new SolidBrush(Color.LightCyan);
				SecondaryBrush = new SolidBrush(Color.Silver);
			}
			SolidBrush sb_pen2 = new SolidBrush(Color.Magenta);
			Font font1 = new Font("Microsoft Sans Serif", 14.50f);

			// This is the default size of each drawn bitmap in pixels, kept for any layout number
			// the switch below does not list.
			int[] bitmapSize = new int[] { 500, 200 };

			FlexCell.Grid grid = new FlexCell.Grid();

			// Hiding column 0 and row 0 makes the visible report start at cell (1,1).
			grid.Column(0).Width = 0;
			grid.Row(0).Height = 0;

			grid.DefaultFont = new Font("Arial", 10.5f, FontStyle.Regular);
			PageSetup pageSetup = grid.PageSetup;

			pageSetup.LeftMargin = 1;
			pageSetup.RightMargin = 0;

			pageSetup.TopMargin = 1.2f;
			pageSetup.BottomMargin = 1;
			pageSetup.HeaderMargin = 0.8f;
			pageSetup.FooterMargin = 0.7f;

			pageSetup.PrintColumns = 12;
			pageSetup.CenterHorizontally = true;

			// Row 0 is hidden, row 1 holds the title and row 2 the header line; column 0 is
			// hidden, leaving 12 visible columns to match PrintColumns.
			grid.Rows = 3;
			grid.Cols = 13;

			grid.Cell(1, 1).Text = "DETAILS OF CUTTING INDENT";
			grid.Cell(1, 1).Alignment = FlexCell.AlignmentEnum.GeneralCenter;
			grid.Cell(1, 1).FontSize = 16f;
			grid.Cell(1, 1).FontBold = true;
			grid.Row(1).Height = 30;

			grid.Cell(2, 1).Text = " Cutting Code:" + FirstHeaderLabel.Text + " , Sheet Location:" + CostTotalLabel.Text + " , Thickness:" + UtilizationLabel.Text + " , Material:" + summaryLabel.Text;
			grid.Range(2, 1, 2, 8).MergeCells = true;
			// AddItem appends row 3 from tab-separated text; the empty field between Length and
			// Width leaves column 3 blank so that Length spans columns 2 and 3 after the merge
			// below.
			grid.AddItem("Part_No" + "\t" + "Length" + "\t" + "\t" + "Width" + "\t" + "Qty" + "\t" + "Weight" + "\t" + "Description" + "\t" + "Remarks", true);

			grid.Range(3, 2, 3, 3).MergeCells = true;
			// After AddItem there are 4 rows; raising the count to 5 creates row 4, the first data
			// row.
			grid.Rows = 5;

			int h;
			int r1;

			h = 4;
			r1 = 4;

			// Reading stops at the first InfoGrid row whose column 2 is empty, and a row is copied
			// only when column 7 is ticked and column 5 has text.
			for (int j = 0; j < InfoGrid.Rows; j++)
			{
				if (InfoGrid.Cell(j, 2).Text == "")
				{
					break;
				}
				if (InfoGrid.Cell(j, 7).BooleanValue && InfoGrid.Cell(j, 5).Text != "")
				{
					grid.Cell(r1, 1).Text = InfoGrid.Cell(j, 1).Text;
					grid.Cell(r1, 2).Text = InfoGrid.Cell(j, 2).Text + " x " + InfoGrid.Cell(j, 3).Text;
					grid.Range(r1, 2, r1, 3).MergeCells = true;

					grid.Cell(r1, 4).Text = InfoGrid.Cell(j, 5).Text;

					// This is length times width times quantity over one million, e.g. 2000 x 1000
					// x 3 / 1000000 = 6.00; column 6 then takes a percentage of it, e.g. "25%"
					// gives 6.00 x 25 / 100 = 1.5. float.Parse throws on non-numeric text.
					grid.Cell(r1, 5).Text = ((float.Parse(InfoGrid.Cell(j, 2).Text)) * (float.Parse(InfoGrid.Cell(j, 3).Text)) * (float.Parse(InfoGrid.Cell(j, 5).Text)) / (1000000)).ToString("f2");
					grid.Cell(r1, 6).Text = ((float.Parse(grid.Cell(r1, 5).Text)) * (float.Parse((InfoGrid.Cell(j, 6).Text).Trim('%'))) / 100).ToString("");

					grid.Cell(r1, 7).Text = InfoGrid.Cell(j, 6).Text;

					// Each copied row appends one grid row, so row r1 + 1 exists for the next one.
					grid.AddItem("", true);
					r1 = r1 + 1;
					h = h + 1;
				}
			}
			// Row r1 stays blank and row r1 + 1 gets the total line.
			grid.Rows = grid.Rows + 2;
			grid.Cell(r1 + 1, 1).Text = "Total " + FirstValueLabel.Text + " Cutting Patterns";
			grid.Range(r1 + 1, 1, r1 + 1, 3).MergeCells = true;

			// y is the number of sheet-list rows per column group; for example, 7 items give
			// ceil(7 / 3) = 3.
			int y = Convert.ToInt32(Math.Ceiling(itemList.Count / 3d));

			grid.Rows = grid.Rows + y + 2;
			h = h + y + 1;

			int r = r1 + 2;
			int col = 0;
			for (int n = 0; n < itemList.Count; n++)
			{
				if (sourceGrid.Cell(n + 1, 3).Text == "")
				{
					break;
				}
				if (sourceGrid.Cell(n + 1, 5).Text != "")
				{
					// Every y-th index starts a new group three columns to the right (col 3, 6, 9)
					// back at the top row. With y = 3, indexes 0 to 2 fill group 3 and 3 to 5 fill
					// group 6. Skipped rows still count in n.
					if (n % y == 0)
					{
						col = col + 3;
						r = r1 + 2;
					}
					grid.Range(r, col - 1, r, col - 2).MergeCells = true;

					grid.Cell(r, col - 2).Text = (n + 1) + ")Sheet No: " + sourceGrid.Cell(n + 1, 1).Text + "X" + sourceGrid.Cell(n + 1, 2).Text + " - " + sourceGrid.Cell(n + 1, 3).Text;
					grid.Cell(r, col).Text = sourceGrid.Cell(n + 1, 4).Text;
					r = r + 1;
				}
			}

			int option = 0;

			int pagewidth = 120;
			// The default height assumes two images share a row band; layouts 1 and 2 below use
			// one band per image instead.
			int pageheight = (groupList.Count / 2) * 3;

			SelectedLayout = LayoutSelector.Text;
			// The layout number is the text from the third character on; a shorter or non-numeric
			// text throws.
			option = (int.Parse(SelectedLayout.Substring(2)));
			switch (option)
			{
				case 1:
					Console.WriteLine("A4");
					bitmapSize = new int[] { 960, 600 };
					grid.Column(6).Width = 120;
					grid.Column(12).Width = 120;
					// pagewidth is the strip of pixels kept free on the right of each bitmap for
					// text; here the drawing area is 960 - 180 = 780 by 600 - 5 = 595.
					pagewidth = 180;
					pageSetup.Landscape = true;
					pageheight = (groupList.Count) * 3;
					pageSetup.PrintColumns = 12;
					font = new System.Drawing.Font("Microsoft Sans Serif", 10f);
					break;

				case 2:
					bitmapSize = new int[] { 820, 370 };
					pagewidth = 210;
					grid.Column(9).Width = 120;
					pageSetup.Landscape = false;
					pageheight = (groupList.Count) * 3;
					pageSetup.PrintColumns = 9;
					font = new Font("Microsoft Sans Serif", 10f);
					pageSetup.LeftMargin = 0.7f;
					pageSetup.RightMargin = 0.0f;
					break;
				case 4:
					bitmapSize = new int[] { 500, 290 };
					pagewidth = 150;
					grid.Column(6).Width = 120;
					grid.Column(12).Width = 120;
					pageSetup.Landscape = true;
					break;

				case 6:
					bitmapSize = new int[] { 500, 190 };
					grid.Column(6).Width = 120;
					grid.Column(12).Width = 120;
					pageSetup.TopMargin = 1.2f;
					pageSetup.BottomMargin = 1.5f;
					pageSetup.Landscape = true;
					break;
				case 10:
					bitmapSize = new int[] { 450, 200 };
					grid.Column(6).Width = 50;
					grid.Column(12).Width = 50;
					pageSetup.TopMargin = 1.5f;
					pageSetup.BottomMargin = 1.5f;
					pageSetup.LeftMargin = 0.7f;
					pageSetup.RightMargin = 0;
					pageSetup.Landscape = false;
					pageSetup.Zoom = 83;
					break;
			}
			grid.Rows = grid.Rows + pageheight + 1;
			// Each image goes in row i, with its caption in row i - 1.
			int i = h + 3;
			for (int k = 0; k < groupList.Count; k++)
			{
				Bitmap pictureBox2 = new Bitmap(bitmapSize[0], bitmapSize[1]);
				Graphics bmp_g = Graphics.FromImage(pictureBox2);
				float[] paneladj = new float[] { float.Parse(ThresholdTextBox.Text), float.Parse(HeightTextBox.Text) };
				PlanRenderer renderer = new PlanRenderer((Candidate)groupList[k], bmp_g, bitmapSize[0] - pagewidth, bitmapSize[1] - 5, paneladj);
				renderer.GetImage();
				Candidate candidate =
					(Candidate)groupList[k];
				double width = candidate.GetSheet().GetWidth();
				double height = candidate.GetSheet().GetHeight();
				// This scale fits the whole sheet into the drawing area; a 2440 x 1220 sheet in
				// 780 x 595 gives min(0.3197, 0.4877) = 0.3197, so the text starts at x = 780.
				double ratio = Math.Min(((double)(pictureBox2.Width - pagewidth) / width), ((double)(pictureBox2.Height - 5) / height));
				float textX = (float)(width * ratio);
				float textY = 2f;
				string sizeText = string.Concat(new object[]
				{
					width,
					"x",
					height,
					" #",
					candidate.SheetCount()
				});
				// When configValues[6] is true every bitmap gets the part list; otherwise odd
				// indexes have the rendered plan covered by a white box and an "Independent Piece"
				// label.
				if (Convert.ToBoolean(configValues[6]) || k % 2 == 0)
				{
					bmp_g.DrawString(((k + 1)).ToString() + ")" + sizeText + "(Length - Width)",
						new Font("Arial", 9f, FontStyle.Bold),
						sb_pen, textX + 5f, textY);
					for (int i2 = 0; i2 < candidate.GetElements().Count; i2 = i2 + 1)
					{
						Item single =
							(Item)
								candidate.GetElements()[i2];
						// The last figure is the piece count per sheet times the number of sheets,
						// e.g. 4 x 5 = 20.
						string itemText = ((((single.GetId() + "-" +
							single.GetLength()) + "-" +
												 single.GetWidth()) + "-") +
										   (single.GetCount() *
							candidate.SheetCount()));
						// Each part line is drawn 12 pixels below the one before.
						textY = textY + 12f;

						bmp_g.DrawString(itemText, font, sb_pen,
							textX + 5f, textY);
					}
				}
				else
				{
					bmp_g.FillRectangle(new SolidBrush(Color.White),
						new RectangleF(0f, 0f, (float)(width * ratio),
							(float)(height * ratio)));
					bmp_g.DrawRectangle(Pens.Navy, 0f, 0f,
						(float)(width * ratio), (float)(height * ratio));
					bmp_g.DrawString("Independent Piece", font1, sb_pen2, 20f, 30f);
				}
				bmp_g.Dispose();
				// The image is stored under the key k, which SetImage uses below to place it in a
				// cell.
				grid.Images.Add(pictureBox2, k.ToString());
				// Layouts below 3 give each image its own band across columns 1 to 12. Other
				// layouts put even indexes in columns 1 to 6 without moving down and odd indexes
				// in columns 7 to 12, then move down, so pairs share a band.
				if (option < 3)
				{
					grid.Cell(i - 1, 1).Text = (k + 1) + ") Nest of " + sourceGrid2.Cell(k + 1, 1).Text + " , Piece Qty = " + sourceGrid2.Cell(k + 1, 2).Text;
					grid.Range(i - 1, 1, i - 1, 12).MergeCells = true;
					grid.Range(i, 1, i, 12).MergeCells = true;
					grid.Cell(i, 1).SetImage(k.ToString());
					grid.Cell(i, 1).Alignment = AlignmentEnum.CenterCenter;
					// Row height is the bitmap height in pixels, narrowed to short.
					grid.Row(i).Height = (short)pictureBox2.Height;
					i = i + 3;
				}
				else if (k % 2 == 0)
				{
					grid.Cell(i - 1, 1).Text = (k + 1) + ") Nest of " + sourceGrid2.Cell(k + 1, 1).Text + " , Piece Qty = " + sourceGrid2.Cell(k + 1, 2).Text;
					grid.Range(i - 1, 1, i - 1, 6).MergeCells = true;
					grid.Range(i, 1, i, 6).MergeCells = true;
					grid.Cell(i, 1).SetImage(k.ToString());
					grid.Cell(i, 1).Alignment = AlignmentEnum.CenterCenter;
					grid.Row(i).Height = (short)pictureBox2.Height;
				}
				else
				{
					grid.Cell(i - 1, 7).Text = (k + 1) + ") Nest of " + sourceGrid2.Cell(k + 1, 1).Text + " , Piece Qty = " + sourceGrid2.Cell(k + 1, 2).Text;
					grid.Range(i - 1, 7, i - 1, 12).MergeCells = true;
					grid.Range(i, 7, i, 12).MergeCells = true;
					grid.Cell(i, 7).SetImage(k.ToString());
					grid.Cell(i, 7).Alignment = AlignmentEnum.CenterCenter;
					grid.Row(i).Height = (short)pictureBox2.Height;
					i = i + 3;
				}
			}
			// The title is merged across the printed width, which is 12 or 9 columns depending on
			// the layout.
			grid.Range(1, 1, 1, pageSetup.PrintColumns).MergeCells = true;
			// i has already moved past the last band, so this covers every placed image.
			pageSetup.PrintRows = i + 1;
			pageSetup.CenterFooter = "";

			pageSetup.LeftFooter = "This Document is computer Generated and Does not need any signature ~ Sample Works ~ The Netherlands";
			pageSetup.LeftFooterFont = new System.Drawing.Font("Arial", 12f, FontStyle.Italic | FontStyle.Bold);
			pageSetup.PrintGridLines = false;

			return grid;
		}
	}
}
