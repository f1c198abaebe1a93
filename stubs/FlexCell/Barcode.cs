// Stands in for FlexCell.Grid (a commercial grid control, not served): barcode cells, encoded by ZXing.Net.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using ZXing;
using ZXing.Common;

namespace FlexCell
{
    internal static class BarcodePainter
    {
        /// <summary>Draws text as a barcode as large as rect allows, each module whole pixels of the device (the screen, a
        /// bitmap, or a printer with dots pixels a page unit), with a quiet zone of one module; Code39 gets its text under the bars.</summary>
        public static void Draw(Graphics g, Rectangle rect, string text, BarcodeTypeEnum type, float dots)
        {
            if (string.IsNullOrEmpty(text) || rect.Width < 4 || rect.Height < 4)
            {
                return;
            }
            BitMatrix matrix;
            try
            {
                matrix = new MultiFormatWriter().encode(type == BarcodeTypeEnum.QR ? text : text.ToUpperInvariant(),
                    type == BarcodeTypeEnum.QR ? BarcodeFormat.QR_CODE : BarcodeFormat.CODE_39, 0, 0,
                    new Dictionary<EncodeHintType, object> { { EncodeHintType.MARGIN, 1 } });
            }
            catch (Exception ex) when (ex is ArgumentException || ex is WriterException)
            {
                g.DrawString(text, SystemFonts.DefaultFont, Brushes.Red, rect);
                return;
            }
            Font font = SystemFonts.DefaultFont;
            float textHeight = type != BarcodeTypeEnum.QR && rect.Height > 30 ? font.GetHeight(g) : 0;
            PointF[] corners = { new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Bottom - textHeight) };
            using (Matrix transform = g.Transform)
            {
                transform.Scale(dots, dots, MatrixOrder.Append);
                transform.TransformPoints(corners);
            }
            Rectangle device = Rectangle.FromLTRB((int)Math.Ceiling(corners[0].X), (int)Math.Ceiling(corners[0].Y), (int)corners[1].X, (int)corners[1].Y);
            int module = Math.Max(1, Math.Min(device.Width / matrix.Width, type == BarcodeTypeEnum.QR ? device.Height / matrix.Height : int.MaxValue));
            int x0 = device.Left + (device.Width - module * matrix.Width) / 2;
            int y0 = type == BarcodeTypeEnum.QR ? device.Top + (device.Height - module * matrix.Height) / 2 : device.Top;
            GraphicsState state = g.Save();
            g.ResetTransform();
            g.PageUnit = GraphicsUnit.Pixel;
            for (int y = 0; y < matrix.Height; y++)
            {
                for (int x = 0; x < matrix.Width; x++)
                {
                    if (matrix[x, y])
                    {
                        g.FillRectangle(Brushes.Black, x0 + x * module, y0 + y * module, module, type == BarcodeTypeEnum.QR ? module : device.Height);
                    }
                }
            }
            g.Restore(state);
            if (textHeight > 0)
            {
                using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center })
                {
                    g.DrawString(text, font, Brushes.Black, new RectangleF(rect.Left, rect.Bottom - textHeight, rect.Width, textHeight), format);
                }
            }
        }
    }
}
