/*
 * Implements a rectangular part, either a labelled piece or waste, that remembers its position and
 * size and up to three captions. Constructors swap the dimensions when the part is rotated and
 * fill the captions by rules that differ between the two overloads. Draw scales the rectangle,
 * fills it, outlines it and passes the captions to NewPaintText.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace VelvoLix
{
    [Serializable]
    public class Part_Rect: Part_Base
    {
        public string partid;
        public double fWidth;
        public double fHeight;
        private string data = "";//打印日志数据
        /// <summary>
        /// Passed as-is to NewPaintText. Slots that no rule below fills stay null.
        /// </summary>
        private string[] fCaption1 = new String[3];//打印数据
        /// <summary>
        /// id needs at least three entries, and id[0] must parse as an int, or int.Parse throws.
        /// </summary>
        public Part_Rect(double aX, double aY, double aWidth, double aLength, bool aIsWaste, bool aRotated,string[] id) : base(aIsWaste)
        {
            fX = aX;
            fY = aY;
            partid = id[0];
            // This is the number one above id[0], so "4" becomes "5".
            string pai = (int.Parse(id[0]) + 1).ToString();
            // Rotation swaps the sides, so 300 × 500 becomes a width of 500 and a height of 300.
            if (aRotated)
            {
                fWidth = aLength;
                fHeight = aWidth;
                data = string.Format(Resources2.StringTable.GetString(48726), fWidth, fHeight);
                fCaption1[0] = pai + Resources2.StringTable.GetString(48762) + id[1];//打印一站式打印的内容
            }
            else
            {
                fWidth = aWidth;
                fHeight = aLength;
                data = string.Format(Resources2.StringTable.GetString(48770), fWidth, fHeight);
                fCaption1[0] = pai + Resources2.StringTable.GetString(48796) + id[1];//打印一站式打印的内容
            }
            // The size captions are filled only when id[2] equals that resource string.
            if (id[2] == Resources2.StringTable.GetString(48804))
            {
                fCaption1[1] = fWidth.ToString();//打印一站式打印的内容
                fCaption1[2] = fHeight.ToString();
            }
        }
        /// <summary>
        /// In this overload the message is formatted from the arguments as given, before any swap.
        /// </summary>
        public Part_Rect(double aX, double aY, double aWidth, double aLength, bool aIsWaste, bool aRotated) : base(aIsWaste)
        {
            fX = aX;
            fY = aY;
            if (aRotated)
            {
                fWidth = aLength;
                fHeight = aWidth;
                data = string.Format(Resources2.StringTable.GetString(48810), aWidth, aLength);
            }
            else
            {
                fWidth = aWidth;
                fHeight = aLength;
                data = string.Format(Resources2.StringTable.GetString(48846), aWidth, aLength);
            }
            // Size captions appear only when both sides exceed 250 layout units, so a 300 × 200
            // piece of waste gets none.
            if (fWidth > 250 && fHeight > 250)
            {
                fCaption1[0] = Resources2.StringTable.GetString(48872);//打印一站式打印的内容
                fCaption1[1] = fWidth.ToString();//打印一站式打印的内容
                fCaption1[2] = fHeight.ToString();
            }
        }
        public override void Draw(double aScale, Graphics aCanvas, SolidBrush fRectBrushWaste, SolidBrush fRectBrushPart)
        {
            float X = (float)(fX * aScale);
            float Y = (float)(fY * aScale);
            float Width = (float)(fWidth * aScale);
            float Length = (float)(fHeight * aScale);
            // The brushes passed in here override the one chosen in the constructor, because the
            // shared static brush may have been changed by other parts since then.
            if (fIsWaste)
                fRectBrush = fRectBrushWaste;
            else
                fRectBrush = fRectBrushPart;
            aCanvas.FillRectangle(fRectBrush, X, Y, Width, Length);
            aCanvas.DrawRectangle(fRectPen, X, Y, Width, Length);
            // Captions come after the fill and the outline, so they stay visible on top of them.
            NewPaintText(aCanvas, fCaption1, X, Y, Width, Length);
        }
    }
}
