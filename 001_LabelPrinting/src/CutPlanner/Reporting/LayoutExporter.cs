/*
 * Flattens a CutData into per-stock lists that can be serialized or reported. For each of the
 * first StockCount rows, it builds one list of cut lines and one list of edges, in that order, so
 * index i of CutLineRows and index i of EdgeRows describe the same stock. The part, stock, piece
 * and label arrays are taken over by reference rather than copied.
 */
using System;
using System.Collections.Generic;
using CutPlanner.Engine;

namespace CutPlanner.Reporting
{
    //整垛数据
    [Serializable]
    class LayoutExporter
    {
        /// <summary>
        /// One inner list per stock row. Each list starts with the four fixed columns, followed by
        /// the positive-quantity entries.
        /// </summary>
        public List<List<CutData.CutLine>> CutLineRows;
        public List<List<CutData.CutEdge>> EdgeRows;
        public CutData.PieceInfo[] ActivePieces;
        public CutData.PartInfo[] PartInfos;
        public CutData.StockInfo[] StockInfos;
        public CutData.PartInfo[] AltPartInfos;
        public CutData.StockInfo[] AltStockInfos;
        public String[] Labels;

        public LayoutExporter()
        {
            CutLineRows = new List<List<CutData.CutLine>>();
            EdgeRows = new List<List<CutData.CutEdge>>();
        }

        public LayoutExporter(CutData data, float minSize)
            : this()
        {
            for (int i = 0; i < data.StockCount; i++)
            {
                //生产指令数据
                List<CutData.CutLine> new_data = new List<CutData.CutLine>();
                //库存数据
                new_data.Add(data.LineCells[i, 2000]);
                // Columns 2000 to 2003 lead every row in that order, and they are added even when
                // their Quantity is zero.
                new_data.Add(data.LineCells[i, 2001]);
                new_data.Add(data.LineCells[i, 2002]);
                new_data.Add(data.LineCells[i, 2003]);

                //生产订单
                for (int j = 0; j <= 1999; j++)
                {
                    // Columns are scanned in ascending order, so kept entries keep their column
                    // order. A row with three positive entries ends up with 4 + 3 = 7 lines.
                    if (data.LineCells[i, j].Quantity > 0)
                    {
                        // All nine CutLine fields are copied, so the result equals the source
                        // struct.
                        CutData.CutLine line = new CutData.CutLine();
                        line.StartSide = data.LineCells[i, j].StartSide;
                        line.EndSide = data.LineCells[i, j].EndSide;
                        line.Rate = data.LineCells[i, j].Rate;
                        line.Quantity = data.LineCells[i, j].Quantity;
                        line.Id = data.LineCells[i, j].Id;
                        line.Length = data.LineCells[i, j].Length;
                        line.Offset = data.LineCells[i, j].Offset;
                        line.X = data.LineCells[i, j].X;
                        line.Y = data.LineCells[i, j].Y;
                        new_data.Add(line);
                    }
                }
                CutLineRows.Add(new_data);//首层生产指令数据列表
                //切嘎后方格子
                List<CutData.CutEdge> edges = new List<CutData.CutEdge>();
                for (int k = 0; k < 22; k++)
                {
                    // The entry 1 Value gate applies to the whole row. When it fails, the list
                    // stays empty but is still added, so EdgeRows stays aligned with CutLineRows.
                    if (data.EdgeCells[i, 1].Value > 0 && data.EdgeCells[i, k].Active == 1)
                    {
                        // CutEdge is a struct, so this is a copy, and overwriting Value below
                        // leaves data.EdgeCells unchanged.
                        CutData.CutEdge edge = data.EdgeCells[i, k];

                        // Both sides must reach minSize. With a minSize of 50, a 60 × 40 edge is
                        // dropped and a 50 × 50 edge is kept.
                        if (edge.Width >= minSize && edge.Height >= minSize)
                        {
                            // Value is replaced by the Id of the stock's column-2000 line,
                            // converted from int to float.
                            edge.Value = data.LineCells[i, 2000].Id;
                            edges.Add(edge);
                        }
                    }
                }
                EdgeRows.Add(edges);
            }

            // These are the same array instances as in data, so later changes to those arrays show
            // up here too.
            ActivePieces = data.ActivePieces;
            PartInfos = data.PartInfos;
            StockInfos = data.StockInfos;
            AltPartInfos = data.AltPartInfos;
            AltStockInfos = data.AltStockInfos;
            Labels = data.Labels;
        }

    }
}
