/*
 * Fills the solver's CutData from the form's state before a cutting run. It reads the counts from
 * cuttingOrder, sizes every working array to those counts and copies pieces and stock parts in
 * from Groups, sourceSegments and orderLines. In mode 0 it also adds margins from form fields and
 * text boxes to their sizes. It then ranks the pieces into orderings by area, by width and by
 * height, with reversed copies of the last two, all stored on Data; the rankCount field is scratch
 * state reused by every ranking loop.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CutPlanner.Engine;

namespace LabelPrinting
{
	internal partial class MainForm : Form
	{
		internal void PrepareSolverData()
		{
			int num = 0;
			// cuttingOrder must hold at least three entries. Trim is set equal to Spacing, so
			// every piece array below is sized to the piece count plus one spare slot.
			this.Data.Spacing = this.cuttingOrder[0];
			this.Data.Stocks = this.cuttingOrder[1];
			this.Data.Pieces = this.cuttingOrder[2];
			this.Data.Trim = this.Data.Spacing;
			// CopyArray keeps the elements the old array already held, as ReDim Preserve does, so
			// only slots beyond the old length start at their default.
			this.Data.ActivePieces = (CutData.PieceInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.ActivePieces, new CutData.PieceInfo[checked(this.Data.Trim + 1)]);
			this.Data.BottomPieces = (CutData.PieceInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.BottomPieces, new CutData.PieceInfo[checked(this.Data.Trim + 1)]);
			this.Data.UnplacedPieces = (CutData.PieceInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.UnplacedPieces, new CutData.PieceInfo[checked(this.Data.Trim + 1)]);
			this.Data.PlacedPieces = new CutData.PieceInfo[checked(this.Data.Trim + 1)];
			// Groups must hold at least Trim + 1 elements, or Array.Copy throws ArgumentException;
			// sourceSegments and orderLines below have the same requirement for Stocks + 1 and
			// Pieces + 1.
			Array.Copy(this.Groups, this.Data.PlacedPieces, this.Data.PlacedPieces.Length);
			this.Data.AltIndexGrid = new CutData.IndexPair[checked(this.Data.Trim + 1), checked(this.Data.Trim + 1)];
			this.Data.IndexGrid = new CutData.IndexPair[checked(this.Data.Trim + 1), checked(this.Data.Trim + 1)];
			this.Data.StockPieces = (CutData.PieceInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.StockPieces, new CutData.PieceInfo[checked(this.Data.Trim + 1)]);
			this.Data.WastePieces = (CutData.PieceInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.WastePieces, new CutData.PieceInfo[checked(this.Data.Trim + 1)]);
			this.Data.FixedPieces = (CutData.PieceInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.FixedPieces, new CutData.PieceInfo[checked(this.Data.Trim + 1)]);
			this.Data.FreePieces = (CutData.PieceInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.FreePieces, new CutData.PieceInfo[checked(this.Data.Trim + 1)]);
			this.Data.RotatedPieces = (CutData.PieceInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.RotatedPieces, new CutData.PieceInfo[checked(this.Data.Trim + 1)]);
			this.Data.UnrotatedPieces = (CutData.PieceInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.UnrotatedPieces, new CutData.PieceInfo[checked(this.Data.Trim + 1)]);
			this.Data.LeftPieces = (CutData.PieceInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.LeftPieces, new CutData.PieceInfo[checked(this.Data.Trim + 1)]);
			this.Data.RightPieces = (CutData.PieceInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.RightPieces, new CutData.PieceInfo[checked(this.Data.Trim + 1)]);
			this.Data.TopPieces = (CutData.PieceInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.TopPieces, new CutData.PieceInfo[checked(this.Data.Trim + 1)]);
			this.Data.AltPartInfos = new CutData.PartInfo[checked(this.Data.Stocks + 1)];
			Array.Copy(this.sourceSegments, this.Data.AltPartInfos, this.Data.AltPartInfos.Length);
			this.Data.AltStockInfos = new CutData.StockInfo[checked(this.Data.Pieces + 1)];
			Array.Copy(this.orderLines, this.Data.AltStockInfos, this.Data.AltStockInfos.Length);
			this.Data.BackPartInfos = (CutData.PartInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.BackPartInfos, new CutData.PartInfo[checked(this.Data.Stocks + 1)]);
			this.Data.BackStockInfos = (CutData.StockInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.BackStockInfos, new CutData.StockInfo[checked(this.Data.Pieces + 1)]);
			if (this.Data.Mode == 0)
			{
				num = 0;
				// This loop covers every slot of PlacedPieces, including the spare one at index
				// Trim.
				while (num < Enumerable.Count<CutData.PieceInfo>(this.Data.PlacedPieces))
				{
					this.Data.PlacedPieces[num].Width = this.Data.PlacedPieces[num].Width + this.leftMargin;
					this.Data.PlacedPieces[num].Height = this.Data.PlacedPieces[num].Height + this.panOffsetX;

					// Rotatable pieces are turned so Width is never below Height, judged on the
					// sizes after the margins were added; for example, 30 x 50 becomes 50 x 30.
					if (this.Data.PlacedPieces[num].CanRotate)
					{
						if (this.Data.PlacedPieces[num].Width < this.Data.PlacedPieces[num].Height)
						{
							double previousX = (double)this.Data.PlacedPieces[num].Width;
							this.Data.PlacedPieces[num].Width = this.Data.PlacedPieces[num].Height;
							this.Data.PlacedPieces[num].Height = (float)previousX;
						}
					}
					num = checked(num + 1);
				}
				int num2 = checked(this.Data.Stocks - 1);
				num = 0;
				while (num <= num2)
				{
					// The text boxes are parsed again on each pass, so non-numeric text throws
					// FormatException here. Only the first Stocks parts are padded and the spare
					// slot is left as is.
					this.Data.AltPartInfos[num].Width = this.Data.AltPartInfos[num].Width + Convert.ToSingle(this.MarginTextBox.Text) + Convert.ToSingle(this.DepthTextBox.Text);
					this.Data.AltPartInfos[num].Height = this.Data.AltPartInfos[num].Height + Convert.ToSingle(this.HeightTextBox2.Text) + Convert.ToSingle(this.BottomTextBox.Text);
					num = checked(num + 1);
				}
			}
			int num4 = 0;
			int num5 = checked(this.Data.Spacing - 1);
			// Spacing equals Trim, so only indices 0 to Trim - 1 are filled and slot Trim of both
			// arrays keeps its earlier contents.
			for (num = num4; num <= num5; num = checked(num + 1))
			{
				this.Data.ActivePieces[num] = this.Data.PlacedPieces[num];
				this.Data.UnplacedPieces[num] = this.Data.PlacedPieces[num];
			}
			int num6 = 0;
			int num7 = checked(this.Data.Trim - 1);
			num = num6;
			// This is a rank-based sort, descending by area: each piece's rank counts the pieces
			// that are larger, plus equal pieces that come earlier. Ties are broken by index, so
			// the ranks form a permutation of 0 to Trim - 1 and no slot is written twice. For
			// example, areas 6, 10, 6 get ranks 1, 0, 2, giving TopPieces = p1, p0, p2.
			while (num <= num7)
			{
				this.rankCount = 0;
				int num8 = 0;
				int num9 = checked(this.Data.Trim - 1);
				int num10 = num8;
				while (num10 <= num9)
				{
					if (this.Data.ActivePieces[num10].Width * this.Data.ActivePieces[num10].Height > this.Data.ActivePieces[num].Width * this.Data.ActivePieces[num].Height)
					{
						this.rankCount = checked(this.rankCount + 1);
					}
					else if (this.Data.ActivePieces[num10].Width * this.Data.ActivePieces[num10].Height == this.Data.ActivePieces[num].Width * this.Data.ActivePieces[num].Height & num10 < num)
					{
						this.rankCount = checked(this.rankCount + 1);
					}
					num10 = checked(num10 + 1);
				}
				this.Data.TopPieces[this.rankCount] = this.Data.ActivePieces[num];
				num = checked(num + 1);
			}
			int num11 = 0;
			int num12 = checked(this.Data.Trim - 1);
			num = num11;
			// This uses the same ranking as above, descending by Width, so equal widths keep their
			// original order.
			while (num <= num12)
			{
				this.rankCount = 0;
				int num13 = 0;
				int num14 = checked(this.Data.Trim - 1);
				int num15 = num13;
				while (num15 <= num14)
				{
					if (this.Data.ActivePieces[num15].Width > this.Data.ActivePieces[num].Width)
					{
						this.rankCount = checked(this.rankCount + 1);
					}
					else if (this.Data.ActivePieces[num15].Width == this.Data.ActivePieces[num].Width & num15 < num)
					{
						this.rankCount = checked(this.rankCount + 1);
					}
					num15 = checked(num15 + 1);
				}
				this.Data.RotatedPieces[this.rankCount] = this.Data.ActivePieces[num];
				num = checked(num + 1);
			}
			int num16 = 0;
			int num17 = checked(this.Data.Trim - 1);
			num = num16;
			// This reverses the width order, so UnrotatedPieces runs from narrowest to widest and
			// equal widths appear in reverse index order.
			while (num <= num17)
			{
				this.Data.UnrotatedPieces[num] = this.Data.RotatedPieces[checked(this.Data.Trim - 1 - num)];
				num = checked(num + 1);
			}
			int num18 = 0;
			int num19 = checked(this.Data.Trim - 1);
			num = num18;
			// This uses the same ranking again, descending by Height, to fill LeftPieces.
			while (num <= num19)
			{
				this.rankCount = 0;
				int num20 = 0;
				int num21 = checked(this.Data.Trim - 1);
				int num22 = num20;
				while (num22 <= num21)
				{
					if (this.Data.ActivePieces[num22].Height > this.Data.ActivePieces[num].Height)
					{
						this.rankCount = checked(this.rankCount + 1);
					}
					else if (this.Data.ActivePieces[num22].Height == this.Data.ActivePieces[num].Height & num22 < num)
					{
						this.rankCount = checked(this.rankCount + 1);
					}
					num22 = checked(num22 + 1);
				}
				this.Data.LeftPieces[this.rankCount] = this.Data.ActivePieces[num];
				num = checked(num + 1);
			}
			int num23 = 0;
			int num24 = checked(this.Data.Trim - 1);
			num = num23;
			// RightPieces is LeftPieces reversed, so it runs from shortest to tallest. As in every
			// ranked array here, slot Trim is not written.
			while (num <= num24)
			{
				this.Data.RightPieces[num] = this.Data.LeftPieces[checked(this.Data.Trim - 1 - num)];
				num = checked(num + 1);
			}
		}
	}
}
