// Stands in for FlexCell.Grid (a commercial grid control, not served): page setup, page breaks, images, and
// printing through Windows Forms (a PrintDocument that draws the cells, shown in a PrintPreviewDialog).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace FlexCell
{
    /// <summary>How the grid goes on paper. Margins are in centimetres, Zoom in percent.</summary>
    public class PageSetup
    {
        public bool Landscape { get; set; }
        /// <summary>Last column printed (0: all).</summary>
        public int PrintColumns { get; set; }
        /// <summary>Last row printed (0: all).</summary>
        public int PrintRows { get; set; }
        public bool PrintGridLines { get; set; } = true;
        public int Zoom { get; set; } = 100;
        public float TopMargin { get; set; } = 2.5f;
        public float BottomMargin { get; set; } = 2.5f;
        public float LeftMargin { get; set; } = 2f;
        public float RightMargin { get; set; } = 2f;
        public float HeaderMargin { get; set; } = 1.3f;
        public float FooterMargin { get; set; } = 1.3f;
        public bool CenterHorizontally { get; set; }
        public string CenterFooter { get; set; } = "";
        public string LeftFooter { get; set; } = "";
        public Font LeftFooterFont { get; set; }
    }

    /// <summary>Rows that start a new printed page; a break stays with its row when rows above it are inserted or deleted.</summary>
    public class PageBreaks
    {
        private readonly Grid grid;

        internal PageBreaks(Grid grid)
        {
            this.grid = grid;
        }

        public void Add(int row)
        {
            if (row > 0 && row < this.grid.Rows)
            {
                this.grid.rowList[row].PageBreak = true;
            }
        }
    }

    /// <summary>Images that cells show by key (Cell.SetImage).</summary>
    public class ImageCollection
    {
        private readonly Dictionary<string, Image> images = new Dictionary<string, Image>();

        public void Add(Image image, string key)
        {
            this.images[key] = image;
        }

        internal Image this[string key]
        {
            get { Image image; return this.images.TryGetValue(key, out image) ? image : null; }
        }
    }

    public partial class Grid
    {
        /// <summary>Device pixels a page unit: the printer's dots a hundredth of an inch while a page prints, else 1.</summary>
        private float printerDots = 1;

        /// <summary>Shows the printed pages in a preview window, from which they can be printed.</summary>
        public void PrintPreview()
        {
            this.CommitEdit();
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                this.ShowPages();
                return;
            }
            using (PrintDocument document = this.CreatePrintDocument())
            using (PrintPreviewDialog dialog = new PrintPreviewDialog())
            {
                dialog.Document = document;
                dialog.WindowState = FormWindowState.Maximized;
                dialog.ShowDialog(this.FindForm());
            }
        }

        /// <summary>Where no printer is installed (Windows Forms then refuses to preview): the A4 pages in a plain window.</summary>
        private void ShowPages()
        {
            Size page = this.PageSetup.Landscape ? new Size(1169, 827) : new Size(827, 1169);
            using (Form window = new Form { Text = "Print preview", WindowState = FormWindowState.Maximized })
            {
                FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = SystemColors.AppWorkspace };
                window.Controls.Add(panel);
                foreach (int[] span in this.Paginate(page))
                {
                    Bitmap bitmap = new Bitmap(page.Width, page.Height);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(Color.White);
                        this.DrawPage(g, new Rectangle(Point.Empty, page), span);
                    }
                    panel.Controls.Add(new PictureBox { Image = bitmap, Size = page, Margin = new Padding(10) });
                }
                window.ShowDialog(this.FindForm());
                foreach (PictureBox box in panel.Controls)
                {
                    box.Image.Dispose();
                }
            }
        }

        internal PrintDocument CreatePrintDocument()
        {
            PrintDocument document = new PrintDocument();
            document.DefaultPageSettings.Landscape = this.PageSetup.Landscape;
            List<int[]> pages = null;
            int page = 0;
            document.BeginPrint += (s, e) => { pages = null; page = 0; };
            document.PrintPage += (s, e) =>
            {
                if (pages == null)
                {
                    pages = this.Paginate(e.PageBounds.Size);
                }
                this.printerDots = e.Graphics.DpiX / 100f;
                this.DrawPage(e.Graphics, e.PageBounds, pages[page]);
                this.printerDots = 1;
                page++;
                e.HasMorePages = page < pages.Count;
            };
            return document;
        }

        private static float Hundredths(float cm)
        {
            return cm / 2.54f * 100f;
        }

        /// <summary>Pixels to hundredths of an inch, with the zoom.</summary>
        private float PrintScale
        {
            get { return 100f / 96f * Math.Max(this.PageSetup.Zoom, 10) / 100f; }
        }

        private int LastPrintRow
        {
            get { return this.PageSetup.PrintRows > 0 ? Math.Min(this.PageSetup.PrintRows, this.Rows - 1) : this.Rows - 1; }
        }

        private int LastPrintCol
        {
            get { return this.PageSetup.PrintColumns > 0 ? Math.Min(this.PageSetup.PrintColumns, this.Cols - 1) : this.Cols - 1; }
        }

        /// <summary>Lays the printed cells (not the fixed row and column) out on pages of pageSize (hundredths of an inch),
        /// down, then across: {first row, last row, first column, last column} each.</summary>
        internal List<int[]> Paginate(Size pageSize)
        {
            PageSetup setup = this.PageSetup;
            List<int[]> rows = Split(this.LastPrintRow, r => this.RowHeight(r),
                (pageSize.Height - Hundredths(setup.TopMargin) - Hundredths(setup.BottomMargin)) / this.PrintScale, r => this.rowList[r].PageBreak);
            List<int[]> cols = Split(this.LastPrintCol, c => this.columnList[c].Width,
                (pageSize.Width - Hundredths(setup.LeftMargin) - Hundredths(setup.RightMargin)) / this.PrintScale, c => false);
            return cols.SelectMany(c => rows.Select(r => new[] { r[0], r[1], c[0], c[1] })).ToList();
        }

        /// <summary>Splits 1..last into runs {first, last} of sizes adding up to room at most (one at least), a run also
        /// starting where startsRun says.</summary>
        private static List<int[]> Split(int last, Func<int, int> size, float room, Func<int, bool> startsRun)
        {
            List<int[]> runs = new List<int[]>();
            int first = 1, used = 0;
            for (int i = 1; i <= last; i++)
            {
                if (i > first && (used + size(i) > room || startsRun(i)))
                {
                    runs.Add(new[] { first, i - 1 });
                    first = i;
                    used = 0;
                }
                used += size(i);
            }
            runs.Add(new[] { first, last });
            return runs;
        }

        /// <summary>Draws one page (rows span[0]..span[1], columns span[2]..span[3]) into bounds, given in hundredths of an inch.</summary>
        internal void DrawPage(Graphics g, Rectangle bounds, int[] span)
        {
            PageSetup setup = this.PageSetup;
            float left = bounds.Left + Hundredths(setup.LeftMargin);
            float top = bounds.Top + Hundredths(setup.TopMargin);
            float width = bounds.Width - Hundredths(setup.LeftMargin) - Hundredths(setup.RightMargin);
            int lastCol = this.LastPrintCol;
            int pageLeft = this.ColLeft(span[2]);
            int tableWidth = this.ColLeft(span[3] + 1) - pageLeft;
            if (setup.CenterHorizontally && tableWidth * this.PrintScale < width)
            {
                left += (width - tableWidth * this.PrintScale) / 2;
            }
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            g.TranslateTransform(left, top);
            g.ScaleTransform(this.PrintScale, this.PrintScale);
            int pageTop = this.RowTop(span[0]);
            int pageHeight = this.RowTop(span[1] + 1) - pageTop;
            g.SetClip(new Rectangle(0, 0, tableWidth + 1, pageHeight + 1));
            HashSet<Rectangle> drawn = new HashSet<Rectangle>();
            for (int r = span[0]; r <= span[1]; r++)
            {
                for (int c = span[2]; c <= span[3]; c++)
                {
                    Rectangle m = this.MergeAt(r, c);
                    if (drawn.Add(m))
                    {
                        Rectangle rect = new Rectangle(this.ColLeft(m.Left) - pageLeft, this.RowTop(m.Top) - pageTop,
                            this.ColLeft(Math.Min(m.Right, lastCol + 1)) - this.ColLeft(m.Left), this.RowTop(m.Bottom) - this.RowTop(m.Top));
                        this.PaintCell(g, rect, m.Top, m.Left, Color.White, setup.PrintGridLines);
                    }
                }
            }
            g.Restore(state);
            float footerY = bounds.Bottom - Hundredths(setup.FooterMargin);
            Font footerFont = setup.LeftFooterFont ?? this.DefaultFont;
            if (!string.IsNullOrEmpty(setup.LeftFooter))
            {
                g.DrawString(setup.LeftFooter, footerFont, Brushes.Black, bounds.Left + Hundredths(setup.LeftMargin), footerY - footerFont.GetHeight(g));
            }
            if (!string.IsNullOrEmpty(setup.CenterFooter))
            {
                using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center })
                {
                    g.DrawString(setup.CenterFooter, this.DefaultFont, Brushes.Black,
                        bounds.Left + bounds.Width / 2f, footerY - this.DefaultFont.GetHeight(g), format);
                }
            }
        }
    }
}
