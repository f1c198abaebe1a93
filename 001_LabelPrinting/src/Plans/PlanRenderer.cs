/*
 * Draws one layout plan into a caller-supplied Graphics, scaled uniformly so the whole sheet fits
 * the given width and height. All drawing happens in the constructor: the sheet border, then each
 * element's grid of repeated pieces with a label and, for the first cell, its dimensions, then
 * each segment, shaded by whether it reaches the size given in @as. AdjustHeight flips every Y
 * value, so model Y grows upward with the sheet's bottom edge at the base of the drawn sheet. The
 * constructor also creates a blank Bitmap of the target size, which GetImage returns. The setters
 * only change fields and do not redraw anything.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Resources2;




namespace Plans
{
    class PlanRenderer
    {
        /// <summary>
        /// These defaults are replaced by the constructor's size arguments before anything is
        /// drawn.
        /// </summary>
        double Width = 300;
        double Height = 200;
        /// <summary>
        /// All labels use this font during construction, so calling SetFont afterwards does not
        /// change the drawing.
        /// </summary>
        Font f = new Font(StringTable.Get(47842), 10);
        Image img;

        /// <summary>  
        /// 构造方法  
        /// </summary>  
        /// <param name="b">排样方案</param>
        /// <param name="g">绘图Graphics对象</param>
        /// <param name="o">图片宽度</param>
        /// <param name="r">图片高度</param>
        /// <param name="as">扫描位的长度和宽度</param>
        internal PlanRenderer(Model.Candidate b, Graphics g, double o, double r, float[] @as)
        {

            Width = o;
            Height = r;
            StringFormat sf = new StringFormat();
            SolidBrush sdb = new SolidBrush(Color.Black);
            // Vertical text is used for the dimension written along the right side of a piece or
            // segment.
            sf.FormatFlags = StringFormatFlags.DirectionVertical;     //将各字符垂直写

            RectangleF rf;
            string s = "";
            double mw = b.GetSheet().GetWidth();
            double mh = b.GetSheet().GetHeight();
            // Both offsets stay 0, so pieces are placed from the sheet origin with no margin.
            int mx = 0, my = 0;
            // Taking the smaller ratio keeps the aspect ratio. Example: a 300×200 canvas and a
            // 1500×500 sheet give min(0.2, 0.4) = 0.2, so the sheet is drawn 300×100.
            double mr = Math.Min(Width / mw, Height / mh);           //缩放比例


            // Fractional sizes are truncated when the bitmap is created.
            img = new Bitmap((int)Width, (int)Height);

            /*清空背景*/
            g.FillRectangle(System.Drawing.Brushes.White, 0, 0, img.Width, img.Height);

            /*整纸边框*/
            PointF[] polypoints ={   
                    new PointF(0,0),   
                    new PointF((float)(mw*mr),0),   
                    new PointF((float)(mw*mr),(float)(mh*mr)),   
                    new PointF(0,(float)(mh*mr)),   
                    new PointF(0,0)   
            };
            // The flip uses the scaled sheet height. With a 100-pixel tall sheet, a model Y of 20
            // becomes screen Y 80.
            AdjustHeight(ref polypoints, (float)(mh * mr));
            g.DrawLines(Pens.Navy, polypoints);  //添加整张胚布边框


            /*面布画布*/
            SizeF s1 = g.MeasureString(StringTable.Get(47850), this.f);
            // The line height of a sample string is used as a fixed inset from the right edge for
            // the vertical labels.
            float s2 = s1.Height;

            /*画面布*/                    //从Layout的参数绘制面布
            for (int i0 = 0; i0 < b.GetElements().Count; i0++)
            {
                // Each element is cast to Parts.Item; an element of any other type throws here.
                Parts.Item dc = (Parts.Item)b.GetElements()[i0];
                double[] f2 = new double[8];
                // Each item stands for a grid of identical pieces, columns along X and rows along
                // Y.
                int x0 = dc.GetColumns();
                int y0 = dc.GetRows();

                /*循环画每个丝网的方格*/
                for (int y = 0; y <= y0 - 1; y++)
                    for (int x = 0; x <= x0 - 1; x++)
                    {
                        // When rotated, width runs along X and length along Y; otherwise the two
                        // swap. Each cell's pitch is size plus kerf, and its far edge subtracts
                        // one kerf. Example: X 0, size 100, kerf 5 gives column 1 the span 105 to
                        // 205.
                        if (dc.GetRotated())
                        {
                            f2[0] = dc.GetX() + x * (dc.GetWidth() + b.GetSheet().GetKerf());
                            f2[1] = dc.GetY() + y * (dc.GetLength() + b.GetSheet().GetKerf());
                            f2[2] = dc.GetX() + (x + 1) * (dc.GetWidth() + b.GetSheet().GetKerf()) - b.GetSheet().GetKerf();
                            f2[3] = dc.GetY() + y * (dc.GetLength() + b.GetSheet().GetKerf());
                            f2[4] = dc.GetX() + (x + 1) * (dc.GetWidth() + b.GetSheet().GetKerf()) - b.GetSheet().GetKerf();
                            f2[5] = dc.GetY() + (y + 1) * (dc.GetLength() + b.GetSheet().GetKerf()) - b.GetSheet().GetKerf();
                            f2[6] = dc.GetX() + x * (dc.GetWidth() + b.GetSheet().GetKerf());
                            f2[7] = dc.GetY() + (y + 1) * (dc.GetLength() + b.GetSheet().GetKerf()) - b.GetSheet().GetKerf();
                        }
                        else
                        {
                            f2[0] = dc.GetX() + x * (dc.GetLength() + b.GetSheet().GetKerf());
                            f2[1] = dc.GetY() + y * (dc.GetWidth() + b.GetSheet().GetKerf());
                            f2[2] = dc.GetX() + (x + 1) * (dc.GetLength() + b.GetSheet().GetKerf()) - b.GetSheet().GetKerf();
                            f2[3] = dc.GetY() + y * (dc.GetWidth() + b.GetSheet().GetKerf());
                            f2[4] = dc.GetX() + (x + 1) * (dc.GetLength() + b.GetSheet().GetKerf()) - b.GetSheet().GetKerf();
                            f2[5] = dc.GetY() + (y + 1) * (dc.GetWidth() + b.GetSheet().GetKerf()) - b.GetSheet().GetKerf();
                            f2[6] = dc.GetX() + x * (dc.GetLength() + b.GetSheet().GetKerf());
                            f2[7] = dc.GetY() + (y + 1) * (dc.GetWidth() + b.GetSheet().GetKerf()) - b.GetSheet().GetKerf();
                        }



                        // The four corners go around the cell, and the fifth repeats the first so
                        // DrawLines closes the outline.
                        polypoints[0] = new PointF((float)(mx + f2[0] * mr), (float)(my + f2[1] * mr));
                        polypoints[1] = new PointF((float)(mx + f2[2] * mr), (float)(my + f2[3] * mr));
                        polypoints[2] = new PointF((float)(mx + f2[4] * mr), (float)(my + f2[5] * mr));
                        polypoints[3] = new PointF((float)(mx + f2[6] * mr), (float)(my + f2[7] * mr));
                        polypoints[4] = new PointF((float)(mx + f2[0] * mr), (float)(my + f2[1] * mr));


                        // The array is refilled with model coordinates just above, so flipping
                        // again here does not double-flip.
                        AdjustHeight(ref polypoints, (float)(mh * mr));
                        g.DrawLines(Pens.Navy, polypoints);                 //添加丝网边框

                        string s0;
                        // The separator between id and label depends on rotation, and the text
                        // sits just above corner 0, the cell's lower-left corner after the flip.
                        if (!dc.GetRotated())
                            s = dc.GetId() + StringTable.Get(47858) + dc.GetLabel();
                        else
                            s = dc.GetId() + StringTable.Get(47866) + dc.GetLabel();
                        s1 = g.MeasureString(s, this.f);
                        rf = new RectangleF(polypoints[0].X + 1, polypoints[0].Y - s1.Height - 1, s1.Width, s1.Height);
                        g.DrawString(s, this.f, sdb, rf);              //标记丝网的刀模号和颜色

                        // Dimensions are written only on the grid's first cell so that repeated
                        // pieces are not cluttered.
                        if (y == 0 && x == 0)                             //添加丝网的长度和宽度
                        {

                            if (!dc.GetRotated())
                            {
                                s = dc.GetLength().ToString();
                                s0 = dc.GetWidth().ToString();
                            }
                            else
                            {
                                s = dc.GetWidth().ToString();
                                s0 = dc.GetLength().ToString();
                            }

                            s1 = g.MeasureString(s, this.f);
                            // The first dimension is centred between corners 3 and 2, just inside
                            // the top edge. The second is placed left of the right edge and
                            // centred vertically, with width and height swapped for vertical text.
                            rf = new RectangleF(polypoints[3].X + (polypoints[2].X - polypoints[3].X) / 2 - s1.Width / 2, polypoints[2].Y + 1, s1.Width, s1.Height);
                            g.DrawString(s, this.f, sdb, rf);
                            s1 = g.MeasureString(s0, this.f);
                            rf = new RectangleF(polypoints[2].X - s2 - 1, polypoints[2].Y + (polypoints[1].Y - polypoints[2].Y) / 2 - s1.Height - 1, s1.Height, s1.Width);
                            g.DrawString(s0, this.f, sdb, rf, sf);


                        }
                    }
            }


            // Segments are drawn after the pieces, so their fills paint over any piece lines they
            // overlap. They use no kerf and no offset.
            for (int i0 = 0; i0 < b.GetSegments().Count; i0++)
            {
                Geometry.Unit gc = (Geometry.Unit)b.GetSegments()[i0];

                polypoints[0] = new PointF((float)(gc.GetX() * mr), (float)(gc.GetY() * mr));
                polypoints[1] = new PointF((float)((gc.GetX() + gc.GetWidth()) * mr), (float)(gc.GetY() * mr));
                polypoints[2] = new PointF((float)((gc.GetX() + gc.GetWidth()) * mr), (float)((gc.GetY() + gc.GetHeight()) * mr));
                polypoints[3] = new PointF((float)(gc.GetX() * mr), (float)((gc.GetY() + gc.GetHeight()) * mr));
                polypoints[4] = new PointF((float)(gc.GetX() * mr), (float)(gc.GetY() * mr));

                AdjustHeight(ref polypoints, (float)(mh * mr));
                // Both sides must reach the sizes in @as to get the Azure fill and red labels.
                // Example: with @as {50, 30}, a 60×20 segment fails on height and is filled Silver
                // with no labels.
                if (gc.GetWidth() >= @as[0] && gc.GetHeight() >= @as[1])//判断该覆膜区的长度是否小于扫描位的长度和宽度
                {
                    // Corner 3 becomes the top-left corner after the flip, so it anchors the fill
                    // rectangle.
                    g.FillRectangle(new SolidBrush(Color.Azure), new RectangleF(polypoints[3].X, polypoints[3].Y, gc.GetWidth() * (float)mr, gc.GetHeight() * (float)mr));

                    /*标记覆膜区的长度和宽度*/
                    s1 = g.MeasureString(StringTable.Get(47874), this.f);

                    //horizontal
                    s = StringTable.Get(47882);
                    rf = new RectangleF(polypoints[0].X + 1, polypoints[0].Y - s1.Height - 1, s1.Width, s1.Height);
                    g.DrawString(s, this.f, new SolidBrush(Color.Red), rf);
                    s1 = g.MeasureString(gc.GetWidth().ToString(), this.f);
                    rf = new RectangleF(polypoints[3].X + (polypoints[2].X - polypoints[3].X) / 2 - s1.Width / 2, polypoints[2].Y + 1, s1.Width, s1.Height);
                    // The drawn values are rounded to whole numbers.
                    g.DrawString(Math.Round((double)gc.GetWidth()).ToString(), this.f, new SolidBrush(Color.Red), rf);

                    //vertical 
                    s1 = g.MeasureString(gc.GetHeight().ToString(), this.f);
                    rf = new RectangleF(polypoints[2].X - s2 - 1, polypoints[2].Y + (polypoints[1].Y - polypoints[2].Y) / 2 - s1.Height - 1, s1.Height, s1.Width);
                    g.DrawString(Math.Round((double)gc.GetHeight()).ToString(), this.f, new SolidBrush(Color.Red), rf, sf);
                }
                else
                    g.FillRectangle(new SolidBrush(Color.Silver), new RectangleF(polypoints[3].X, polypoints[3].Y, gc.GetWidth() * (float)mr, gc.GetHeight() * (float)mr));

                // The outline is drawn after the fill so that it stays visible.
                g.DrawLines(System.Drawing.Pens.Blue, polypoints);

            }
        }


        /// <summary>  
        /// 因屏幕坐标与绘图坐标的转换的Y坐标的调整  
        /// </summary>  
        /// <param name="b">坐标数组</param>  
        /// <param name="p">新画布高度</param> 
        void AdjustHeight(ref PointF[] b, float p)
        {
            // Each Y is mirrored in place as p − y, so 0 maps to p and p maps to 0.
            for (int y = 0; y < b.Length; y++)
                b[y].Y = p - b[y].Y;
        }
        /// <summary>  
        /// 获取画布的宽度  
        /// </summary>  
        internal double GetWidth()
        {
            return this.Width;
        }

        /// <summary>  
        /// 设置画布的宽度  
        /// </summary>  
        internal void SetWidth(double value)
        {
            // This changes the stored width only; the drawing made in the constructor stays as it
            // was.
            this.Width = value;
        }

        /// <summary>  
        /// 获取画布的高度  
        /// </summary>  
        internal double GetHeight()
        {
            return this.Height;
        }

        /// <summary>  
        /// 设置画布的高度  
        /// </summary>  
        internal void SetHeight(double value)
        {
            this.Height = value;
        }


        /// <summary>  
        /// 获取文字标记的字体  
        /// </summary>  
        internal Font GetFont()
        {
            return this.f;
        }

        /// <summary>  
        /// 设置文字标记的字体  
        /// </summary>  
        internal void SetFont(Font value)
        {
            this.f = value;
        }


        /// <summary>  
        /// 返回绘的图片  
        /// </summary>  
        internal Bitmap GetImage()
        {
            // Returns the bitmap allocated in the constructor, cast back from Image.
            return (Bitmap)this.img;
        }
    }
}
