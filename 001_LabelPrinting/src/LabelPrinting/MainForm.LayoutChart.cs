/*
 * Draws one result row of a cutting layout onto a Graphics surface and starts the background
 * calculation that produces those rows. DrawChart reads the shared Data object: LineCells holds
 * the placed pieces of each row, EdgeCells the leftover areas, and PartInfos or StockInfos the
 * sheet size. Each is scaled to fit the drawing area. StartCalculation replaces Data, resets the
 * solver settings and per-run arrays, clears AltLineCells, and then runs SolveWorker behind a
 * progress window. TransformTextBoxes passes five input boxes through ToHalfWidth so that their
 * text is rewritten in place.
 */
namespace LabelPrinting;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CutPlanner.Engine;
using VelvoLix;
using Microsoft.VisualBasic.CompilerServices;

internal partial class MainForm : Form
{
    /// <summary>
    /// Renders row r (1-based; 0 draws nothing) into a box o wide and g high. It draws the sheet
    /// outline, the leftover areas, and then each placed piece with its labels. Any exception
    /// raised while drawing is caught and ignored, so the chart just stops where it failed. This
    /// includes a bad index or unparsable threshold text.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void DrawChart(Graphics b, int g, int o, int r)
    {
        Pen pen = new(Color.Navy, 1f);
        Pen pen2 = new(Color.Blue, 1f);
        SolidBrush solidBrush = new(Color.Red);
        Font font = new(Resources2.StringTable.GetString(36258), 10f);
        Font font2 = new(Resources2.StringTable.GetString(36266), 14.5f);
        SolidBrush brush = new(Color.Black);
        SolidBrush solidBrush2 = new(Color.Magenta);
        // These hold the scaled sheet width and height. They stay 0 when column 0 of the row has
        // no positive quantity, so the outline and every stock-mode rectangle collapse to zero
        // size.
        float num = 0f;
        float num2 = 0f;
        try
        {
            if (r != 0)
            {
                // This is the uniform scale that fits the sheet into the o by g box without
                // distortion. Column 2001 holds a 1-based index into PartInfos. For example, with
                // o=400, g=300 and a 2000×1000 part, min(0.2, 0.3)=0.2 gives a 400×200 outline.
                double num3 = Math.Min((double)o / (double)Data.PartInfos[Data.LineCells[r - 1, 2001].Quantity - 1].Width, (double)g / (double)Data.PartInfos[Data.LineCells[r - 1, 2001].Quantity - 1].Height);
                // A value of 5 in column 2002 marks a row laid out on a stock sheet. That row
                // takes its size from StockInfos X/Y instead of PartInfos Width/Height.
                if (Data.LineCells[r - 1, 2002].Quantity != 5)
                {
                    if (Data.LineCells[r - 1, 0].Quantity > 0)
                    {
                        num = (float)num3 * Data.PartInfos[checked(Data.LineCells[r - 1, 2001].Quantity - 1)].Width;
                        num2 = (float)num3 * Data.PartInfos[checked(Data.LineCells[r - 1, 2001].Quantity - 1)].Height;
                    }
                }
                else if (Data.LineCells[r - 1, 0].Quantity > 0)
                {
                    // The stock row recomputes the scale from the stock sheet's X and Y, which
                    // replaces the value computed from PartInfos above.
                    num3 = Math.Min((double)o / (double)Data.StockInfos[Data.LineCells[r - 1, 2001].Quantity - 1].X, (double)g / (double)Data.StockInfos[Data.LineCells[r - 1, 2001].Quantity - 1].Y);
                    num = (float)num3 * Data.StockInfos[checked(Data.LineCells[r - 1, 2001].Quantity - 1)].X;
                    num2 = (float)num3 * Data.StockInfos[checked(Data.LineCells[r - 1, 2001].Quantity - 1)].Y;
                }
                // The outline is anchored at the top-left origin. Everything below is placed
                // inside the rectangle from 0,0 to num,num2.
                b.DrawRectangle(pen2, 0f, 0f, num, num2);
                // Odd rows are always drawn, and even rows only when Data.Mode is 5. Otherwise the
                // else branch writes a single message in place of the layout.
                if (Data.Mode == 5 || r % 2 == 1)
                {
                    StringFormat stringFormat = new();
                    // This is the height of one measured sample line. It is used to keep labels
                    // that sit near the bottom or right edge inside their rectangle.
                    float height = b.MeasureString(Resources2.StringTable.GetString(36282), font).Height;
                    stringFormat.FormatFlags = StringFormatFlags.DirectionVertical;
                    // The layout is drawn when config value 6 is set or the row is odd. For an
                    // even row to get this far, Data.Mode must already be 5.
                    if (Convert.ToBoolean(configValues[6]) || r % 2 == 1)
                    {
                        // This pass covers the leftover areas, indices 0 to 21. They are drawn
                        // first, so the pieces drawn afterwards paint over any overlap.
                        for (int i = 0; i <= 21; i = checked(i + 1))
                        {
                            if (Data.LineCells[r - 1, 2002].Quantity != 5)
                            {
                                // Cell 1's Value acts as a row-wide switch for all edge cells, not
                                // only cell 1. Each cell must also have Active set to 1.
                                if (Data.EdgeCells[r - 1, 1].Value > 0f && Data.EdgeCells[r - 1, i].Active == 1)
                                {
                                    float num4 = (float)(Data.EdgeCells[r - 1, i].X * num3);
                                    // Layout coordinates grow upward from the bottom-left, while
                                    // GDI+ y grows downward. The top edge is therefore num2 minus
                                    // (Y + Height) scaled. For example, with num2=200, scale 0.2,
                                    // Y=100 and Height=300, the top is 200-20-60=120.
                                    float num5 = (float)checked(num2 - (double)Data.EdgeCells[r - 1, i].Y * num3 - (double)Data.EdgeCells[r - 1, i].Height * num3);
                                    float num6 = (float)((double)Data.EdgeCells[r - 1, i].Width * num3);
                                    float num7 = (float)((double)Data.EdgeCells[r - 1, i].Height * num3);
                                    b.FillRectangle(SecondaryBrush, num4, num5, num6, num7);
                                    b.DrawRectangle(pen2, num4, num5, num6, num7);
                                    // The threshold is re-parsed from ThresholdTextBox for every
                                    // cell. Areas smaller than it in either dimension get no
                                    // labels, and non-numeric text throws and ends drawing through
                                    // the catch.
                                    if (Data.EdgeCells[r - 1, i].Width >= float.Parse(ThresholdTextBox.Text) && Data.EdgeCells[r - 1, i].Height >= float.Parse(ThresholdTextBox.Text))
                                    {
                                        // The marker goes at the bottom-left, the width near the
                                        // top, and the height as vertical text near the right
                                        // edge. The sizes here are rounded to whole units, while
                                        // the stock branch below prints them unrounded.
                                        b.DrawString(Resources2.StringTable.GetString(36290), font, solidBrush, (float)((double)num4 + 3.0), (float)((double)num5 + (double)num7 - (double)height - 2.0));
                                        b.DrawString(Math.Round(Data.EdgeCells[r - 1, i].Width).ToString(), font, solidBrush, (float)((double)num4 + (double)num6 / 3.0), (float)((double)num5 + (double)num7 / 30.0));
                                        b.DrawString(Math.Round(Data.EdgeCells[r - 1, i].Height).ToString(), font, solidBrush, (float)((double)num4 + (double)num6 - (double)height - 2.0), (float)((double)num5 + (double)num7 / 3.0), stringFormat);
                                    }
                                }
                            }
                            else if (Data.EdgeCells[r - 1, 1].Value > 0f && Data.EdgeCells[r - 1, i].Active == 1)
                            {
                                float num4 = (float)(Data.EdgeCells[r - 1, i].X * num3);
                                float num5 = (float)checked(num2 - (double)Data.EdgeCells[r - 1, i].Y * num3 - (double)Data.EdgeCells[r - 1, i].Height * num3);
                                float num6 = (float)((double)Data.EdgeCells[r - 1, i].Width * num3);
                                float num7 = (float)((double)Data.EdgeCells[r - 1, i].Height * num3);
                                b.FillRectangle(SecondaryBrush, num4, num5, num6, num7);
                                b.DrawRectangle(pen2, num4, num5, num6, num7);
                                if (Data.EdgeCells[r - 1, i].Width >= float.Parse(ThresholdTextBox.Text) && Data.EdgeCells[r - 1, i].Height >= float.Parse(ThresholdTextBox.Text))
                                {
                                    b.DrawString(Resources2.StringTable.GetString(36298), font, solidBrush, (float)((double)num4 + (double)num6 / 3.0), (float)((double)num5 + (double)num7 - (double)height - 2.0));
                                    b.DrawString(Conversions.ToString(Data.EdgeCells[r - 1, i].Width), font, solidBrush, (float)((double)num4 + (double)num6 / 3.0), (float)((double)num5 + (double)num7 / 30.0));
                                    b.DrawString(Conversions.ToString(Data.EdgeCells[r - 1, i].Height), font, solidBrush, (float)((double)num4 + (double)num6 - (double)height - 2.0), (float)((double)num5 + (double)num7 / 3.0), stringFormat);
                                }
                            }
                        }
                        // This dictionary is keyed by 0-based piece index. Each distinct piece
                        // gets its width and height labels only at its first placement in the row,
                        // while repeated placements show just the id label.
                        Dictionary<int, int> dictionary = new Dictionary<int, int>();
                        string text = "";
                        for (int i = 0; i <= 2000; i = checked(i + 1))
                        {
                            // A zero or negative quantity means the cell is empty. The loop skips
                            // it and keeps scanning all 2001 columns instead of stopping.
                            if (Data.LineCells[r - 1, i].Quantity <= 0)
                            {
                                continue;
                            }
                            // In non-stock rows, each cell's Quantity is a 1-based index into both
                            // ActivePieces and Groups. Placement uses the single scale num3.
                            if (Data.LineCells[r - 1, 2002].Quantity != 5)
                            {
                                // StartSide 0 draws the piece as width by height. StartSide 1,
                                // below, swaps the two dimensions to draw it rotated, and any
                                // other value draws nothing.
                                if (Data.LineCells[r - 1, i].StartSide == 0)
                                {
                                    // This chooses one of two marker strings. The choice depends
                                    // on whether the piece's width still equals its group's width.
                                    // The chosen marker is kept in text and reused in the label.
                                    if (Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Width == Groups[Data.LineCells[r - 1, i].Quantity - 1].Width)
                                    {
                                        text = Resources2.StringTable.GetString(36306);
                                    }
                                    else
                                    {
                                        text = Resources2.StringTable.GetString(36314);
                                    }
                                    float num4 = (float)(Data.LineCells[r - 1, i].X * num3);
                                    // The y flip works as for the edge cells, but it uses the
                                    // piece's own height from ActivePieces rather than a stored
                                    // cell height.
                                    float num5 = (float)checked(num2 - (double)Data.LineCells[r - 1, i].Y * num3 - (double)Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Height * num3);
                                    float num6 = (float)((double)Data.ActivePieces[checked(Data.LineCells[r - 1, i].Quantity - 1)].Width * num3);
                                    float num7 = (float)((double)Data.ActivePieces[checked(Data.LineCells[r - 1, i].Quantity - 1)].Height * num3);
                                    b.FillRectangle(PrimaryBrush, num4, num5, num6, num7);
                                    b.DrawRectangle(pen, num4, num5, num6, num7);
                                    // The main label is id, marker and text joined together. It
                                    // sits 2 units in from the left and 2 up from the bottom,
                                    // measured so it stays inside the rectangle.
                                    string s = Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Id + text + Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Text;
                                    SizeF sizeF = b.MeasureString(s, font);
                                    b.DrawString(s, font, brush, num4 + 2f, (float)((double)num5 + (double)num7 - (double)sizeF.Height - 2.0));
                                    if (!dictionary.ContainsKey(Data.LineCells[r - 1, i].Quantity - 1))
                                    {
                                        s = Data.ActivePieces[checked(Data.LineCells[r - 1, i].Quantity - 1)].Width.ToString();
                                        sizeF = b.MeasureString(s, font);
                                        // The width is centred horizontally, 1 unit below the top
                                        // edge of the piece.
                                        RectangleF layoutRectangle = new(num4 + num6 / 2f - sizeF.Width / 2f, num5 + 1f, sizeF.Width, sizeF.Height);
                                        b.DrawString(s, font, brush, layoutRectangle);
                                        s = Data.ActivePieces[checked(Data.LineCells[r - 1, i].Quantity - 1)].Height.ToString();
                                        sizeF = b.MeasureString(s, font);
                                        // This layout rectangle has width and height swapped to
                                        // fit the vertical string. It is centred vertically
                                        // against the right edge.
                                        layoutRectangle = new RectangleF(num4 + num6 - sizeF.Height - 1f, num5 + num7 / 2f - sizeF.Width / 2f, sizeF.Height, sizeF.Width);
                                        b.DrawString(s, font, brush, layoutRectangle, stringFormat);
                                        dictionary.Add(Data.LineCells[r - 1, i].Quantity - 1, i);
                                    }
                                }
                                else if (Data.LineCells[r - 1, i].StartSide == 1)
                                {
                                    // The rotated case compares the piece's Height with the
                                    // group's Width, because the dimensions are swapped on the
                                    // sheet.
                                    if (Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Height == Groups[Data.LineCells[r - 1, i].Quantity - 1].Width)
                                    {
                                        text = Resources2.StringTable.GetString(36322);
                                    }
                                    else
                                    {
                                        text = Resources2.StringTable.GetString(36330);
                                    }
                                    float num4 = (float)(Data.LineCells[r - 1, i].X * num3);
                                    // When rotated, the piece's Width becomes the drawn height.
                                    // That Width is what gets subtracted when flipping y.
                                    float num5 = (float)checked(num2 - (double)Data.LineCells[r - 1, i].Y * num3 - (double)Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Width * num3);
                                    float num6 = (float)((double)Data.ActivePieces[checked(Data.LineCells[r - 1, i].Quantity - 1)].Height * num3);
                                    float num7 = (float)((double)Data.ActivePieces[checked(Data.LineCells[r - 1, i].Quantity - 1)].Width * num3);
                                    b.FillRectangle(PrimaryBrush, num4, num5, num6, num7);
                                    b.DrawRectangle(pen, num4, num5, num6, num7);
                                    string s = Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Id + text + Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Text;
                                    SizeF sizeF = b.MeasureString(s, font);
                                    b.DrawString(s, font, brush, (float)((double)num4 + 2.0), (float)((double)num5 + (double)num7 - (double)sizeF.Height - 2.0));
                                    if (!dictionary.ContainsKey(Data.LineCells[r - 1, i].Quantity - 1))
                                    {
                                        s = Data.ActivePieces[checked(Data.LineCells[r - 1, i].Quantity - 1)].Height.ToString();
                                        sizeF = b.MeasureString(s, font);
                                        RectangleF layoutRectangle = new(num4 + num6 / 2f - sizeF.Width / 2f, num5 + 1f, sizeF.Width, sizeF.Height);
                                        b.DrawString(s, font, brush, layoutRectangle);
                                        s = Data.ActivePieces[checked(Data.LineCells[r - 1, i].Quantity - 1)].Width.ToString();
                                        sizeF = b.MeasureString(s, font);
                                        layoutRectangle = new RectangleF(num4 + num6 - sizeF.Height - 1f, num5 + num7 / 2f - sizeF.Width / 2f, sizeF.Height, sizeF.Width);
                                        b.DrawString(s, font, brush, layoutRectangle, stringFormat);
                                        dictionary.Add(Data.LineCells[r - 1, i].Quantity - 1, i);
                                    }
                                }
                                continue;
                            }
                            // Stock rows take no dictionary check, so every placement gets its
                            // dimension labels.
                            if (Data.LineCells[r - 1, i].StartSide == 0)
                            {
                                if (Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Width == Groups[Data.LineCells[r - 1, i].Quantity - 1].Width)
                                {
                                    text = Resources2.StringTable.GetString(36338);
                                }
                                else
                                {
                                    text = Resources2.StringTable.GetString(36346);
                                }
                                // Positions are scaled as coordinate × num / stock X (or num2 /
                                // stock Y). This equals coordinate × num3 while num is non-zero.
                                // For example, with X=500, num=400 and stock X=2000, the result is
                                // 100.
                                float num4 = Data.LineCells[r - 1, i].X * num / Data.StockInfos[Data.LineCells[r - 1, 2001].Quantity - 1].X;
                                float num5 = num2 - Data.LineCells[r - 1, i].Y * num2 / Data.StockInfos[Data.LineCells[r - 1, 2001].Quantity - 1].Y - Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Height * num2 / Data.StockInfos[Data.LineCells[r - 1, 2001].Quantity - 1].Y;
                                float num6 = Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Width * num / Data.StockInfos[Data.LineCells[r - 1, 2001].Quantity - 1].X;
                                float num7 = Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Height * num2 / Data.StockInfos[Data.LineCells[r - 1, 2001].Quantity - 1].Y;
                                b.FillRectangle(PrimaryBrush, num4, num5, num6, num7);
                                b.DrawRectangle(pen, num4, num5, num6, num7);
                                string s = Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Id + text + Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Text;
                                SizeF sizeF = b.MeasureString(s, font);
                                b.DrawString(s, font, brush, num4 + 2f, (float)((double)num5 + (double)num7 - (double)sizeF.Height - 2.0));
                                // These dimension labels reuse the fixed offsets of the edge-cell
                                // labels (one third across, one thirtieth down) rather than
                                // centring on measured text.
                                b.DrawString(Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Width.ToString(), font, brush, (float)((double)num4 + (double)num6 / 3.0), (float)((double)num5 + (double)num7 / 30.0));
                                b.DrawString(Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Height.ToString(), font, brush, num4 + num6 - height - 2f, (float)((double)num5 + (double)num7 / 3.0), stringFormat);
                            }
                            else
                            {
                                // Cells whose StartSide is neither 0 nor 1 are skipped in stock
                                // rows.
                                if (Data.LineCells[r - 1, i].StartSide != 1)
                                {
                                    continue;
                                }
                                if (Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Height == Groups[Data.LineCells[r - 1, i].Quantity - 1].Width)
                                {
                                    text = Resources2.StringTable.GetString(36354);
                                }
                                else
                                {
                                    text = Resources2.StringTable.GetString(36362);
                                }
                                float num4 = Data.LineCells[r - 1, i].X * num / Data.StockInfos[Data.LineCells[r - 1, 2001].Quantity - 1].X;
                                float num5 = num2 - Data.LineCells[r - 1, i].Y * num2 / Data.StockInfos[Data.LineCells[r - 1, 2001].Quantity - 1].Y - Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Width * num2 / Data.StockInfos[Data.LineCells[r - 1, 2001].Quantity - 1].Y;
                                float num6 = Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Height * num / Data.StockInfos[Data.LineCells[r - 1, 2001].Quantity - 1].X;
                                float num7 = Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Width * num2 / Data.StockInfos[Data.LineCells[r - 1, 2001].Quantity - 1].Y;
                                b.FillRectangle(PrimaryBrush, num4, num5, num6, num7);
                                b.DrawRectangle(pen, num4, num5, num6, num7);
                                string s = Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Id + text + Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Text;
                                SizeF sizeF = b.MeasureString(s, font);
                                b.DrawString(s, font, brush, num4 + 2f, (float)((double)num5 + (double)num7 - (double)sizeF.Height - 2.0));
                                b.DrawString(Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Height.ToString(), font, brush, (float)((double)num4 + (double)num6 / 3.0), (float)((double)num5 + (double)num7 / 30.0));
                                b.DrawString(Data.ActivePieces[Data.LineCells[r - 1, i].Quantity - 1].Width.ToString(), font, brush, num4 + num6 - height - 2f, (float)((double)num5 + (double)num7 / 3.0), stringFormat);
                            }
                        }
                    }
                }
                else
                {
                    // This is the branch for even rows when Data.Mode is not 5. A single magenta
                    // message in the larger font is drawn at 20,30 instead of the layout.
                    b.DrawString(Resources2.StringTable.GetString(36370), font2, solidBrush2, 20f, 30f);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Each of the five boxes is read, passed through ToHalfWidth, and written back. They are
    /// handled independently, so the order does not matter.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void TransformTextBoxes()
    {
        string text = OffsetTextBox.Text;
        string text2 = ToHalfWidth(text);
        OffsetTextBox.Text = text2;
        text = DepthTextBox.Text;
        text2 = ToHalfWidth(text);
        DepthTextBox.Text = text2;
        text = BottomTextBox.Text;
        text2 = ToHalfWidth(text);
        BottomTextBox.Text = text2;
        text = MarginTextBox.Text;
        text2 = ToHalfWidth(text);
        MarginTextBox.Text = text2;
        text = HeightTextBox2.Text;
        text2 = ToHalfWidth(text);
        HeightTextBox2.Text = text2;
    }

    /// <summary>
    /// Resets all solver state and starts SolveWorker. The worker is only started when it is not
    /// already running, because BackgroundWorker.RunWorkerAsync throws if called while busy.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void StartCalculation()
    {
        // A fresh CutData is assigned before the busy check. A call made while the worker is
        // running therefore still replaces Data, then returns without starting anything.
        Data = new CutData();
        if (SolveWorker.IsBusy)
        {
            return;
        }
        Data.Gap = 1;
        minOffcutSize = 0f;
        Data.Priority = 0;
        // The avoidLeftoverRange flag is turned into a 1 or 0 in leftoverRangeCheck.
        if (avoidLeftoverRange)
        {
            leftoverRangeCheck = 1;
        }
        else
        {
            leftoverRangeCheck = 0;
        }
        // Mode is set to 0 first and then overwritten: 0 when fitToPage is set, 1 otherwise.
        Mode = 0f;
        OffcutAreaDivisor = 2.5f;
        if (fitToPage)
        {
            Mode = 0f;
        }
        else
        {
            Mode = 1f;
        }
        // A zero leftoverRangeMin is replaced with 0.1. Any other value, including negatives, is
        // kept.
        if (leftoverRangeMin == 0f)
        {
            leftoverRangeMin = 0.1f;
        }
        // Every per-run array is reallocated with 22 zeroed slots, so nothing from a previous run
        // carries over.
        CandidateSheetPartArea = new float[22];
        CandidatePartArea = new float[22];
        Counts = new int[22];
        CandidateSheetYield = new float[22];
        CandidateSheetArea = new float[22];
        Totals = new float[22];
        CandidatePartAndOffcutArea = new float[22];
        pieceOrder = new int[22];
        CandidateNetPartArea = new float[22];
        CandidateNetSheetArea = new float[22];
        barScales = new float[22];
        // AltLineCells is cleared only after LoadSolverInput has run.
        LoadSolverInput();
        // Rows are scanned until the first one whose column 2001 quantity is zero or negative,
        // which marks the end of the used rows. At most 1000 rows are checked.
        for (int i = 0; i <= 999; i = checked(i + 1))
        {
            if (Data.AltLineCells[i, 2001].Quantity <= 0)
            {
                break;
            }
            // Columns 0 to 1999 are zeroed up to the first non-positive quantity. This assumes a
            // row's placements are packed from column 0.
            for (int j = 0; j <= 1999; j = checked(j + 1))
            {
                if (Data.AltLineCells[i, j].Quantity <= 0)
                {
                    break;
                }
                Data.AltLineCells[i, j].Quantity = 0;
            }
            // The Id of columns 2001 to 2499 is cleared, which is 499 cells.
            for (int j = 0; j <= 498; j = checked(j + 1))
            {
                Data.AltLineCells[i, checked(j + 2001)].Id = 0;
            }
            // The quantities of columns 2000 to 2008 are cleared. This includes column 2001, which
            // is the end marker tested above, so a cleared row no longer counts as used.
            for (int j = 2000; j <= 2008; j = checked(j + 1))
            {
                Data.AltLineCells[i, j].Quantity = 0;
            }
        }
        bestLastSheetWaste = 0f;
        layoutProgress = new progress();
        // Button1 on the progress window is disabled before the worker starts.
        layoutProgress.Button1.Enabled = false;
        // The worker starts before the progress window is shown modeless and owned by this form.
        SolveWorker.RunWorkerAsync();
        layoutProgress.Show(this);
        // Data.Mode is set to 5 only after the worker has been started. DrawChart reads this value
        // to decide whether even rows get a full layout.
        if (Convert.ToBoolean(configValues[6]))
        {
            Data.Mode = 5;
        }
    }
}
