// Stands in for FlexCell.Grid (a commercial grid control, not served): export to Excel (through ClosedXML),
// to PDF (the printed pages, through PdfSharpCore), and grid/template files in a plain XML format of its own.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ClosedXML.Excel;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace FlexCell
{
    public partial class Grid
    {
        /// <summary>Writes the cells to an xlsx file; an empty fileName asks for one. False if nothing was written.</summary>
        public bool ExportToExcel(string fileName, bool exportFixedRow, bool exportFixedCol)
        {
            this.CommitEdit();
            fileName = fileName == "" ? AskFileName("Excel (*.xlsx)|*.xlsx") : fileName;
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            int firstRow = exportFixedRow ? 0 : 1, firstCol = exportFixedCol ? 0 : 1;
            using (XLWorkbook book = new XLWorkbook())
            {
                IXLWorksheet sheet = book.Worksheets.Add("Sheet1");
                for (int c = firstCol; c < this.Cols; c++)
                {
                    sheet.Column(c - firstCol + 1).Width = this.columnList[c].Width / 7.0;
                }
                for (int r = firstRow; r < this.Rows; r++)
                {
                    sheet.Row(r - firstRow + 1).Height = this.RowHeight(r) * 0.75;
                    for (int c = firstCol; c < this.Cols; c++)
                    {
                        this.ExportCell(sheet, sheet.Cell(r - firstRow + 1, c - firstCol + 1), r, c);
                    }
                }
                foreach (Rectangle m in this.merges.Where(m => m.Top >= firstRow && m.Left >= firstCol))
                {
                    sheet.Range(m.Top - firstRow + 1, m.Left - firstCol + 1, m.Bottom - firstRow, m.Right - firstCol).Merge();
                }
                using (FileStream stream = File.Create(fileName))
                {
                    book.SaveAs(stream);   // the program's own filter names .xls files; the workbook is written whatever the name
                }
            }
            return true;
        }

        private void ExportCell(IXLWorksheet sheet, IXLCell target, int row, int col)
        {
            CellData data = this.Data(row, col);
            if (data == null)
            {
                return;
            }
            double number;
            CellTypeEnum type = this.CellTypeOf(row, col);
            if (type == CellTypeEnum.Barcode || data.ImageKey != null && this.Images[data.ImageKey] != null)
            {
                Rectangle m = this.MergeAt(row, col);
                Rectangle size = new Rectangle(0, 0, this.ColLeft(m.Right) - this.ColLeft(m.Left), this.RowTop(m.Bottom) - this.RowTop(m.Top));
                if (size.Width > 0 && size.Height > 0)
                {
                    using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
                    using (MemoryStream stream = new MemoryStream())
                    {
                        using (Graphics g = Graphics.FromImage(bitmap))
                        {
                            this.PaintCell(g, size, row, col, Color.White, false);
                        }
                        bitmap.Save(stream, ImageFormat.Png);
                        stream.Position = 0;
                        sheet.AddPicture(stream).MoveTo(target);
                    }
                }
                return;
            }
            if (double.TryParse(data.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
            {
                target.Value = number;
            }
            else
            {
                target.SetValue(data.Text);
            }
            Font font = this.FontOf(row, col);
            target.Style.Font.Bold = font.Bold;
            target.Style.Font.FontSize = font.Size;
            target.Style.Font.FontName = font.Name;
            if (!data.ForeColor.IsEmpty)
            {
                target.Style.Font.FontColor = XLColor.FromColor(data.ForeColor);
            }
            target.Style.Alignment.WrapText = data.WrapText;
            switch (this.AlignmentOf(row, col))
            {
                case AlignmentEnum.TopLeft:
                    target.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
                    target.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                    break;
                case AlignmentEnum.GeneralLeft:
                case AlignmentEnum.LeftCenter:
                    target.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                    break;
                case AlignmentEnum.CenterCenter:
                    target.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    break;
                case AlignmentEnum.CenterAcrossSelection:
                    target.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.CenterContinuous;
                    break;
                case AlignmentEnum.RightCenter:
                    target.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                    break;
            }
            if (target.Style.Alignment.Vertical != XLAlignmentVerticalValues.Top)
            {
                target.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
            }
        }

        /// <summary>Writes the printed pages (as PageSetup lays them out) to a PDF file, A4.</summary>
        public bool ExportToPDF(string fileName)
        {
            this.CommitEdit();
            fileName = fileName == "" ? AskFileName("PDF (*.pdf)|*.pdf") : fileName;
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            const int dpi = 150;
            Size page = this.PageSetup.Landscape ? new Size(1169, 827) : new Size(827, 1169);
            using (PdfDocument document = new PdfDocument())
            {
                foreach (int[] span in this.Paginate(page))
                {
                    byte[] png;
                    using (Bitmap bitmap = new Bitmap(page.Width * dpi / 100, page.Height * dpi / 100))
                    using (MemoryStream stream = new MemoryStream())
                    {
                        bitmap.SetResolution(dpi, dpi);
                        using (Graphics g = Graphics.FromImage(bitmap))
                        {
                            g.Clear(Color.White);
                            g.ScaleTransform(dpi / 100f, dpi / 100f);
                            this.DrawPage(g, new Rectangle(Point.Empty, page), span);
                        }
                        bitmap.Save(stream, ImageFormat.Png);
                        png = stream.ToArray();
                    }
                    PdfPage pdfPage = document.AddPage();
                    pdfPage.Width = XUnit.FromInch(page.Width / 100.0);
                    pdfPage.Height = XUnit.FromInch(page.Height / 100.0);
                    using (XGraphics graphics = XGraphics.FromPdfPage(pdfPage))
                    using (XImage image = XImage.FromStream(() => new MemoryStream(png)))
                    {
                        graphics.DrawImage(image, 0, 0, pdfPage.Width.Point, pdfPage.Height.Point);
                    }
                }
                document.Save(fileName);
            }
            return true;
        }

        private static string AskFileName(string filter)
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = filter })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }

        /// <summary>Loads a grid or label template written by SaveFile: cells, sizes, formats, merges, images, page setup.</summary>
        public bool OpenFile(string fileName)
        {
            XElement root = XDocument.Load(fileName).Root;
            bool saved = this.autoRedraw;
            this.autoRedraw = false;
            this.rowList.Clear();
            this.columnList.Clear();
            this.merges.Clear();
            this.Cols = Int(root, "Cols");
            this.Rows = Int(root, "Rows");
            this.defaultRowHeight = Int(root, "DefaultRowHeight");
            foreach (XElement e in root.Elements("Column"))
            {
                ColumnData column = this.columnList[Int(e, "Index")];
                column.Width = Int(e, "Width");
                column.Alignment = Enum<AlignmentEnum>(e, "Alignment").Value;
                column.CellType = Enum<CellTypeEnum>(e, "CellType").Value;
                column.Mask = Enum<MaskEnum>(e, "Mask").Value;
                column.DecimalLength = Int(e, "DecimalLength");
            }
            foreach (XElement e in root.Elements("Row"))
            {
                this.rowList[Int(e, "Index")].Height = Int(e, "Height");
            }
            foreach (XElement e in root.Elements("Cell"))
            {
                CellData data = this.DataForWrite(Int(e, "Row"), Int(e, "Col"));
                data.Text = (string)e.Attribute("Text") ?? "";
                data.Alignment = Enum<AlignmentEnum>(e, "Alignment");
                data.CellType = Enum<CellTypeEnum>(e, "CellType");
                data.BarcodeType = Enum<BarcodeTypeEnum>(e, "BarcodeType");
                data.FontBold = (bool?)e.Attribute("FontBold");
                data.FontSize = (float?)e.Attribute("FontSize");
                data.WrapText = (bool?)e.Attribute("WrapText") ?? false;
                data.ImageKey = (string)e.Attribute("Image");
                data.ForeColor = e.Attribute("ForeColor") == null ? Color.Empty : Color.FromArgb(Int(e, "ForeColor"));
                if (e.Attribute("FontName") != null)
                {
                    data.Font = new Font((string)e.Attribute("FontName"), (float)e.Attribute("FontPoints"), (FontStyle)Int(e, "FontStyle"));
                }
            }
            foreach (XElement e in root.Elements("Merge"))
            {
                this.merges.Add(Rectangle.FromLTRB(Int(e, "Col1"), Int(e, "Row1"), Int(e, "Col2") + 1, Int(e, "Row2") + 1));
            }
            foreach (XElement e in root.Elements("Image"))
            {
                this.Images.Add(Image.FromStream(new MemoryStream(Convert.FromBase64String(e.Value))), (string)e.Attribute("Key"));
            }
            XElement page = root.Element("PageSetup");
            if (page != null)
            {
                foreach (System.Reflection.PropertyInfo property in typeof(PageSetup).GetProperties())
                {
                    XAttribute value = page.Attribute(property.Name);
                    if (value != null && property.PropertyType != typeof(Font))
                    {
                        property.SetValue(this.PageSetup, Convert.ChangeType(value.Value, property.PropertyType, CultureInfo.InvariantCulture));
                    }
                }
            }
            this.activeRow = this.anchorRow = Math.Min(1, this.Rows - 1);
            this.activeCol = this.anchorCol = Math.Min(1, this.Cols - 1);
            this.autoRedraw = saved;
            this.Redraw();
            return true;
        }

        /// <summary>Writes the grid to a file that OpenFile reads back.</summary>
        public bool SaveFile(string fileName)
        {
            this.CommitEdit();
            XElement root = new XElement("FlexCellGrid", new XAttribute("Rows", this.Rows), new XAttribute("Cols", this.Cols),
                new XAttribute("DefaultRowHeight", this.defaultRowHeight));
            for (int c = 0; c < this.Cols; c++)
            {
                ColumnData column = this.columnList[c];
                root.Add(new XElement("Column", new XAttribute("Index", c), new XAttribute("Width", column.Width),
                    new XAttribute("Alignment", column.Alignment), new XAttribute("CellType", column.CellType),
                    new XAttribute("Mask", column.Mask), new XAttribute("DecimalLength", column.DecimalLength)));
            }
            for (int r = 0; r < this.Rows; r++)
            {
                if (this.rowList[r].Height >= 0)
                {
                    root.Add(new XElement("Row", new XAttribute("Index", r), new XAttribute("Height", this.rowList[r].Height)));
                }
                for (int c = 0; c < this.Cols; c++)
                {
                    CellData d = this.Data(r, c);
                    if (d != null)
                    {
                        root.Add(new XElement("Cell", new XAttribute("Row", r), new XAttribute("Col", c), new XAttribute("Text", d.Text),
                            d.Alignment.HasValue ? new XAttribute("Alignment", d.Alignment) : null,
                            d.CellType.HasValue ? new XAttribute("CellType", d.CellType) : null,
                            d.BarcodeType.HasValue ? new XAttribute("BarcodeType", d.BarcodeType) : null,
                            d.FontBold.HasValue ? new XAttribute("FontBold", d.FontBold) : null,
                            d.FontSize.HasValue ? new XAttribute("FontSize", d.FontSize) : null,
                            d.WrapText ? new XAttribute("WrapText", true) : null,
                            d.ImageKey != null ? new XAttribute("Image", d.ImageKey) : null,
                            d.ForeColor.IsEmpty ? null : new XAttribute("ForeColor", d.ForeColor.ToArgb()),
                            d.Font == null ? null : new object[] { new XAttribute("FontName", d.Font.Name),
                                new XAttribute("FontPoints", d.Font.Size), new XAttribute("FontStyle", (int)d.Font.Style) }));
                        Image image = d.ImageKey != null ? this.Images[d.ImageKey] : null;
                        if (image != null && !root.Elements("Image").Any(e => (string)e.Attribute("Key") == d.ImageKey))
                        {
                            using (MemoryStream stream = new MemoryStream())
                            {
                                image.Save(stream, ImageFormat.Png);
                                root.Add(new XElement("Image", new XAttribute("Key", d.ImageKey), Convert.ToBase64String(stream.ToArray())));
                            }
                        }
                    }
                }
            }
            foreach (Rectangle m in this.merges)
            {
                root.Add(new XElement("Merge", new XAttribute("Row1", m.Top), new XAttribute("Col1", m.Left),
                    new XAttribute("Row2", m.Bottom - 1), new XAttribute("Col2", m.Right - 1)));
            }
            root.Add(new XElement("PageSetup", typeof(PageSetup).GetProperties().Where(p => p.PropertyType != typeof(Font))
                .Select(p => new XAttribute(p.Name, Convert.ToString(p.GetValue(this.PageSetup), CultureInfo.InvariantCulture)))));
            new XDocument(root).Save(fileName);
            return true;
        }

        private static int Int(XElement e, string name)
        {
            return int.Parse((string)e.Attribute(name), CultureInfo.InvariantCulture);
        }

        private static T? Enum<T>(XElement e, string name) where T : struct
        {
            XAttribute value = e.Attribute(name);
            return value == null ? (T?)null : (T)System.Enum.Parse(typeof(T), value.Value);
        }
    }
}
