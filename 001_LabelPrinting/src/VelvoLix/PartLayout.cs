/*
 * Groups the rectangles of one stock layout with its stock count, size and a caption. Parts are
 * added either as labelled pieces or as waste, and Draw passes one scale and the two brushes to
 * every part.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

namespace VelvoLix
{
    [Serializable]
    public class PartLayout
    {
        public List<Part_Base> fParts_List = new List<Part_Base>();
        public int fStockCount;
        public double fWidth;
        public double fLength;
        public string fCaption="";

        public PartLayout(int aStockCount, double aWidth, double aLength)
        {
            fStockCount = aStockCount;
            fWidth = aWidth;
            fLength = aLength;
            // The caption is built from a resource format string filled with the stock count,
            // width and length.
            fCaption = string.Format(Resources2.StringTable.GetString(48880), fStockCount, fWidth, fLength);
        }

        public void AddRectPart(double aX, double aY, double aWidth, double aLength, bool aRotated,string[] id)
        {
            // Normal parts use the constructor that takes the id array, which also fills the
            // printed captions.
            fParts_List.Add(new Part_Rect(aX, aY, aWidth, aLength, false, aRotated, id));
        }
        public void AddRectWastePart(double aX, double aY, double aWidth, double aLength)
        {
            // Waste parts use the constructor without ids. It marks them as waste and never
            // rotates them.
            fParts_List.Add(new Part_Rect(aX, aY, aWidth, aLength, true, false));
        }

        public void Draw(double aScale, Graphics aCanvas, SolidBrush fRectBrushWaste, SolidBrush fRectBrushPart)
        {
            // Parts are drawn in insertion order, so a later part paints over an earlier one where
            // they overlap.
            for (int I = 0; I < fParts_List.Count; I++)
                fParts_List[I].Draw(aScale, aCanvas, fRectBrushWaste, fRectBrushPart);
        }
    }
}
