/*
 * Shows one grid row's cutting step. It fills TargetTextBox with the selected part's or stock's
 * dimensions and id, then clears ThirdPanel and redraws it through DrawChart. In frame-stock mode
 * or on odd rows, it also writes a heading and one line per row member to the right of the scaled
 * drawing. Data.LineCells, sourceGrid2 and RowMembers are all read for the one-based row i.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Linq;

namespace LabelPrinting
{
    internal partial class MainForm : System.Windows.Forms.Form
    {
        internal void DrawStep(int s)
        {
            // s is zero-based and i is the one-based grid row, so LineCells and RowMembers are
            // read at i - 1; checked makes s = int.MaxValue throw instead of wrapping.
            int i = checked(s + 1);
            if (i > 0)
            {
                if (Data.LineCells[i - 1, 2001].Quantity > 0)
                {
                    // The column-2001 Quantity is a one-based index into PartInfos, or into
                    // StockInfos when column 2002 holds 5; zero or less leaves the text box
                    // unchanged.
                    if (Data.LineCells[i - 1, 2002].Quantity != 5)
                    {

                        TargetTextBox.Text = Data.PartInfos[Data.LineCells[i - 1, 2001].Quantity - 1].Width.ToString() + " × " + Data.PartInfos[Data.LineCells[i - 1, 2001].Quantity - 1].Height.ToString() + "   " + Data.LineCells[i - 1, 2000].Id.ToString();
                    }
                    else
                    {
                        TargetTextBox.Text = Data.StockInfos[Data.LineCells[i - 1, 2001].Quantity - 1].X.ToString() + " × " + Data.StockInfos[Data.LineCells[i - 1, 2001].Quantity - 1].Y.ToString() + "   " + Data.LineCells[i - 1, 2000].Id.ToString() + "本";
                    }
                }
                var g = ThirdPanel.CreateGraphics();
                g.Clear(ThirdPanel.BackColor);

                DrawChart(g, checked(ThirdPanel.Height - 55), checked(ThirdPanel.Width - 100), i);

                if (Data.Mode == 5 || i % 2 == 1) // フレームストック、または、奇数行の場合だけ表示する
                {
                    System.Drawing.Font myFont = new System.Drawing.Font("Meiryo UI", 9, System.Drawing.FontStyle.Regular);
                    System.Drawing.SolidBrush drawBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

                    // 材料の長さ×材料の幅 の文字列を "×" で分割する
                    string[] str_Grid21_Cell = sourceGrid2.Cell(i, 1).Text.Split('×');
                    // パネルの描画領域に収まる、図面の縮尺を計算
                    double gg = Math.Min((ThirdPanel.Width - 120) / float.Parse(str_Grid21_Cell[0]), (ThirdPanel.Height - 5) / float.Parse(str_Grid21_Cell[1]));
                    // Cell (i,1) must read "length×width", and the scale takes the tighter fit: a
                    // 620×205 panel with 2000×500 gives min(500/2000, 200/500) = 0.25, so a = 500
                    // and text starts at x = 505.
                    float a = (float)(float.Parse(str_Grid21_Cell[0]) * gg);
                    float d = 2;

                    g.DrawString(i + "行目　" + sourceGrid2.Cell(i, 1).Text + "　の切断パターン", new System.Drawing.Font("Meiryo UI", 9, System.Drawing.FontStyle.Bold), drawBrush, (float)(a + 5), (float)(d));

                    List<int> wk = RowMembers[i - 1];
                    // 3列目の入力タイトルを空白で分割する
                    string[] strcell = sourceGrid2.Cell(i, 3).Text.Split(' ');
                    // Cell (i,3) needs at least as many space-separated tokens as the row has
                    // members; each line sits 12 pixels below the previous one.
                    for (int j = 0; j < wk.Count; j = j + 1)
                    {
                        d = d + 12;
                        // 号車
                        g.DrawString(wk[j] + "号車　" + strcell[j], myFont, drawBrush, (float)(a + 5), (float)(d));
                    }
                }
            }
        }
    }
}
