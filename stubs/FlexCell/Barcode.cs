// Stands in for FlexCell.Grid (a commercial grid control, not served): barcode cells, encoded by ZXing.Net.
using System;
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace FlexCell
{
    internal static class BarcodePainter
    {
        /// <summary>Draws text as a barcode filling rect; Code39 gets its text under the bars.</summary>
        public static void Draw(Graphics g, Rectangle rect, string text, BarcodeTypeEnum type)
        {
            if (string.IsNullOrEmpty(text) || rect.Width < 4 || rect.Height < 4)
            {
                return;
            }
            BitMatrix matrix;
            try
            {
                matrix = new MultiFormatWriter().encode(type == BarcodeTypeEnum.QR ? text : text.ToUpperInvariant(),
                    type == BarcodeTypeEnum.QR ? BarcodeFormat.QR_CODE : BarcodeFormat.CODE_39, 0, 0);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is WriterException)
            {
                g.DrawString(text, SystemFonts.DefaultFont, Brushes.Red, rect);
                return;
            }
            if (type == BarcodeTypeEnum.QR)
            {
                float module = Math.Min((float)rect.Width / matrix.Width, (float)rect.Height / matrix.Height);
                float x0 = rect.Left + (rect.Width - module * matrix.Width) / 2;
                float y0 = rect.Top + (rect.Height - module * matrix.Height) / 2;
                for (int y = 0; y < matrix.Height; y++)
                {
                    for (int x = 0; x < matrix.Width; x++)
                    {
                        if (matrix[x, y])
                        {
                            g.FillRectangle(Brushes.Black, x0 + x * module, y0 + y * module, module, module);
                        }
                    }
                }
                return;
            }
            Font font = SystemFonts.DefaultFont;
            float textHeight = rect.Height > 30 ? font.GetHeight(g) : 0;
            float bar = (float)rect.Width / matrix.Width;
            float barHeight = rect.Height - textHeight;
            for (int x = 0; x < matrix.Width; x++)
            {
                if (matrix[x, 0])
                {
                    g.FillRectangle(Brushes.Black, rect.Left + x * bar, rect.Top, bar, barHeight);
                }
            }
            if (textHeight > 0)
            {
                using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center })
                {
                    g.DrawString(text, font, Brushes.Black, new RectangleF(rect.Left, rect.Top + barHeight, rect.Width, textHeight), format);
                }
            }
        }
    }
}
