/*
 * Provides the base for drawable parts: shared static pens, brushes and font, the part's position,
 * and two helpers that put text inside a scaled rectangle. Subclasses implement Draw and call
 * NewPaintText. PaintText fits a single string inside an inset box, and NewPaintText places three
 * captions around the rectangle's edges.
 */
using System;
using System.Drawing;
using System.Text;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;


namespace VelvoLix
{
    [Serializable]
    public abstract class Part_Base
    {
        /// <summary>
        /// These are static, so every part shares one set of drawing objects. Static fields are not
        /// serialized anyway, whether or not they carry the attribute.
        /// </summary>
        [NonSerialized]
        public static Pen fTextPen = new Pen(Color.Black);
        [NonSerialized]
        public static Pen fRectPen = new Pen(Color.Navy);
        [NonSerialized]
        public static SolidBrush fTextBrush = new SolidBrush(Color.Black);
        /// <summary>
        /// This brush is shared by all instances, so whichever constructor or Draw assigned it last
        /// decides the colour. Part_Rect.Draw sets it again just before filling.
        /// </summary>
        [NonSerialized]
        protected static SolidBrush fRectBrush = new SolidBrush(Color.White);
        [NonSerialized]
        public static SolidBrush fRectBrushPart = new SolidBrush(Color.White);
        [NonSerialized]
        public static SolidBrush fRectBrushWaste = new SolidBrush(Color.White);
        /// <summary>
        /// The font family name comes from the resource table, at size 9.
        /// </summary>
        [NonSerialized]
        public static Font fFont = new Font(Resources2.StringTable.GetString(48712), 9);
        //普通变量初始化尽量在定义的时候声明
        //NonSerialized并不会影响初始化
        public bool fIsWaste;
        /// <summary>
        /// Position in layout units. Draw multiplies it by the scale.
        /// </summary>
        protected double fX;
        protected double fY;

        public abstract void Draw(double aScale, Graphics aCanvas, SolidBrush BrushWaste, SolidBrush BrushPart);

        /// <summary>
        /// Picks the fill brush by waste flag. At construction both static choices are still the
        /// white brushes declared above.
        /// </summary>
        public Part_Base(bool aIsWaste)
        {
            fIsWaste = aIsWaste;
            if (fIsWaste)
                fRectBrush = fRectBrushWaste;
            else
                fRectBrush = fRectBrushPart;
        }

        /// <summary>
        /// Sequential layout with four ints in Win32 RECT order. The constructor rounds the
        /// corners, so (10.4, 5.6, 20.3, 7) gives 10, 6, 31, 13.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct TextRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public TextRect(float aLeft, float aTop, float aWidth, float alenth) {
                Left = (int)Math.Round(aLeft);
                Top = (int)Math.Round(aTop);
                Right = (int)Math.Round(aLeft + aWidth);
                Bottom = (int)Math.Round(aTop + alenth);
            }
        }

        [DllImport("user32.dll")]
        private static extern int DrawText(IntPtr hdc, string text, int length, ref TextRect pRect, uint flags);

        [DllImport("gdi32.dll")]
        private static extern int SetTextColor(IntPtr hdc, Int32 color);

        [DllImport("gdi32.dll")]
        private static extern int SetBkColor(IntPtr hdc, Int32 color);

        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        private static extern IntPtr SelectObject(IntPtr hdc, IntPtr h);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr h);

        /// <summary>
        /// Insets the box by 3 on the left and 2 at the top, and shrinks it by 6 and 4, so a 40 ×
        /// 20 box becomes 34 × 16. The text is skipped entirely when its measured size does not
        /// fit.
        /// </summary>
        protected void PaintText(Graphics aCanvas, string aText, float aX, float aY, float aWidth,float aLength) {
            // user32's DrawText and gdi32 are not there under Mono: the text is measured and drawn with GDI+, as DrawText
            // did it, only where it fits, in the text colour on the rectangle's colour
            aX = aX + 3;
            aY = aY + 2;
            aWidth = aWidth - 6;
            aLength = aLength - 4;
            SizeF Rect = aCanvas.MeasureString(aText, fFont);
            if (Rect.Height <= aLength && Rect.Width <= aWidth)
            {
                using (SolidBrush TextBrush = new SolidBrush(fTextPen.Color))
                {
                    // The background is filled only over the text's own measured size, not the
                    // whole box.
                    aCanvas.FillRectangle(fRectBrush, aX, aY, Rect.Width, Rect.Height);
                    aCanvas.DrawString(aText, fFont, TextBrush, aX, aY);
                }
            }
        }

       /// <summary>
       /// Expects an array of at least three captions. Entry 0 goes at the bottom left, entry 1 is
       /// centred at the top, and entry 2 runs vertically along the right edge.
       /// </summary>
       protected void NewPaintText(Graphics aCanvas, string[] fCaption1, float aX, float aY, float aWidth, float aLength)
        {
            RectangleF Rect;
            SizeF theSize = aCanvas.MeasureString(fCaption1[0], fFont);
            StringFormat sf = new StringFormat();
            SolidBrush TextRedBrush = new SolidBrush(Color.Black);
            // When the first caption matches that resource string, all three captions are drawn in
            // red, not just the first.
            if (fCaption1[0] == Resources2.StringTable.GetString(48704)) {
                TextRedBrush = new SolidBrush(Color.Red); 
            }
            sf.Alignment = StringAlignment.Center;
            //一站式尺寸
            Rect = new RectangleF(aX + 3, aY + aLength - theSize.Height - 3, theSize.Width, theSize.Height);
            aCanvas.DrawString(fCaption1[0], fFont, TextRedBrush, Rect, sf);

            //图号
            theSize = aCanvas.MeasureString(fCaption1[1], fFont);
            // Centred horizontally, 1 below the top edge.
            Rect = new RectangleF(aX + aWidth / 2 - theSize.Width / 2, aY + 1, theSize.Width, theSize.Height);
            aCanvas.DrawString(fCaption1[1], fFont, TextRedBrush, Rect, sf);

            //排数
            theSize = aCanvas.MeasureString(fCaption1[2], fFont);
            // Width and height are swapped because this text runs vertically. The vertical flag is
            // set only after the first two captions are drawn, so moving this line earlier would
            // also turn those captions.
            Rect = new RectangleF(aX + aWidth - theSize.Height - 1, aY + aLength / 2 - theSize.Width / 2, theSize.Height, theSize.Width);
            sf.FormatFlags = StringFormatFlags.DirectionVertical;
            aCanvas.DrawString(fCaption1[2], fFont, TextRedBrush, Rect, sf);
        }

    }
}
