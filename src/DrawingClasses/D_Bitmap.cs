using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

using FantasyMaps.DragManagementEngine;

namespace FantasyMaps.DrawingClasses
{
    /// <summary>
    /// Object whose picture is a bitmap painted with a brush (m_oStrokeBitmap), one bitmap pixel
    /// per map unit, its top-left corner on (X, Y). Strokes, erasing, embedding and carving work
    /// in map coordinates; with AutoResize the bitmap grows to take paint outside it, otherwise
    /// paint outside is dropped. DirectDraw paints the stroke bitmap itself, without the render
    /// and filter pipeline (the fog layers, which are large and change often).
    /// </summary>
    public class D_Bitmap : D_Generic
    {
        protected Bitmap m_oStrokeBitmap = null;
        protected bool m_bStrokeInProgress = false;
        protected bool m_bAutoResize = true;
        protected bool m_bDirectDraw = false;
        /// <summary>
        /// Area of the stroke bitmap changed since the last StartStroke, in bitmap pixels.
        /// </summary>
        protected Rectangle m_rLastStrokeRect = Rectangle.Empty;
        // Last brush position of the current stroke: each call paints the segment from it.
        protected Point m_pLastStrokePoint;
        protected bool m_bHasLastStrokePoint = false;
        /// <summary>
        /// Held while the stroke bitmap is changed or copied, so another thread (the network)
        /// can take a copy of it.
        /// </summary>
        protected readonly object m_oStrokeLock = new object();
        // The picture before a series of rescales (see OnChangeXY2); dropped by any change.
        private Bitmap m_oResizeSource = null;

        public D_Bitmap()
        {
            m_sName = "Bitmap";
            m_oDME = new GRB_Rectangle(this, true);
        }

        /// <summary>
        /// Starts with a transparent Width x Height bitmap at (X, Y).
        /// </summary>
        public D_Bitmap(int X, int Y, int Width, int Height) : base(X, Y)
        {
            m_sName = "Bitmap";
            m_oDME = new GRB_Rectangle(this, true);
            m_iWidth = Width;
            m_iHeight = Height;
            if (Width > 0 && Height > 0)
                m_oStrokeBitmap = new Bitmap(Width, Height);
        }

        /// <summary>
        /// Takes src as the stroke bitmap (not a copy), at (0, 0).
        /// </summary>
        public D_Bitmap(Bitmap src)
        {
            m_sName = "Bitmap";
            m_oDME = new GRB_Rectangle(this, true);
            SetStrokeBitmap(src);
        }

        public bool AutoResize
        {
            get { return m_bAutoResize; }
            set { m_bAutoResize = value; }
        }

        public bool DirectDraw
        {
            get { return m_bDirectDraw; }
            set { m_bDirectDraw = value; }
        }

        public Rectangle LastStrokeRect
        {
            get { return m_rLastStrokeRect; }
        }

        public Bitmap GetStrokeBitmap()
        {
            return m_oStrokeBitmap;
        }

        /// <summary>
        /// Takes b (not a copy) as the picture; the object keeps its corner and takes b's size.
        /// Null leaves an empty object of the same size.
        /// </summary>
        public void SetStrokeBitmap(Bitmap b)
        {
            lock (m_oStrokeLock)
            {
                m_oResizeSource = null;
                m_oStrokeBitmap = b;
                if (b != null)
                {
                    m_iWidth = b.Width;
                    m_iHeight = b.Height;
                }
            }
            ResetRenderBitmap();
        }

        public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            return base.GetPropertyPanelVisible(id) ||
                    id == PropertyPanel_Id.COORDS ||
                    id == PropertyPanel_Id.FILTERS;
        }

        public override bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            if (m_bInvisible) return false;
            Point UnrotatedP1 = GetUnrotatedPoint(new Point(MapX, MapY));
            if (DrawTrasformation.InsideRectangle(UnrotatedP1, GetPositiveRectangle())) return true;
            if (m_bSelected && m_oDME.HitTest(DT, MapX, MapY)) return true;
            return false;
        }

        /// <summary>
        /// The render is the stroke bitmap itself (a copy); nothing when there is none.
        /// </summary>
        public override void UpdateRenderBitmap()
        {
            if (m_oStrokeBitmap == null)
            {
                m_oRenderBitmap = null;
                return;
            }
            m_oRenderBitmap = new Bitmap(m_oStrokeBitmap);
        }

        public override void Draw(DrawTrasformation DT, Graphics graphicsObj, bool bDrawEmbeddedObject = false)
        {
            if (!m_bDirectDraw || bDrawEmbeddedObject)
            {
                base.Draw(DT, graphicsObj, bDrawEmbeddedObject);
                return;
            }
            Bitmap b = m_oStrokeBitmap;
            if (m_bInvisible || b == null)
                return;
            graphicsObj.DrawImage(b, DT.MtS_R(new Rectangle(m_iMapX, m_iMapY, b.Width, b.Height)));
        }

        /// <summary>
        /// A new size (handles, coordinates panel) rescales the picture to it, so the bitmap
        /// always matches the object's rectangle. While the size keeps changing without any
        /// painting in between (a handle drag), every rescale starts from the picture as it was
        /// before the first one, so the steps do not blur it.
        /// </summary>
        protected override void OnChangeXY2()
        {
            lock (m_oStrokeLock)
            {
                int w = Math.Abs(m_iWidth);
                int h = Math.Abs(m_iHeight);
                if (m_oStrokeBitmap != null && w > 0 && h > 0 &&
                    (m_oStrokeBitmap.Width != w || m_oStrokeBitmap.Height != h))
                {
                    if (m_oResizeSource == null)
                        m_oResizeSource = m_oStrokeBitmap;
                    m_oStrokeBitmap = new Bitmap(m_oResizeSource, new Size(w, h));
                }
            }
            base.OnChangeXY2();
        }

        #region Strokes
        public override void StartStroke()
        {
            m_bStrokeInProgress = true;
            m_bHasLastStrokePoint = false;
            m_rLastStrokeRect = Rectangle.Empty;
        }

        public override bool Stroke(int MapX, int MapY, D_Brush b, bool SourceCopy = false)
        {
            // Only between StartStroke and EndStroke (the button held): pointer moves call it too.
            if (!m_bStrokeInProgress) return false;
            FinalizeStroke(MapX, MapY, b, SourceCopy);
            return true;
        }

        /// <summary>
        /// Paints the brush from the previous point of the stroke to (MapX, MapY) in its
        /// ForeColor: b.Size is the diameter (side for a square brush), and over the outer
        /// FadePercent of the radius the colour fades out. SourceCopy replaces the pixels with the
        /// brush colour; otherwise the brush is blended over them.
        /// </summary>
        public virtual void FinalizeStroke(int MapX, int MapY, D_Brush b, bool SourceCopy = false)
        {
            Color c = b.ForeColor;
            PaintBrush(MapX, MapY, b, true, delegate (int dst, double f)
            {
                int a = (int)(c.A * f);
                if (SourceCopy)
                    return Color.FromArgb(a, c).ToArgb();
                return BlendOver(Color.FromArgb(a, c), dst);
            });
        }

        /// <summary>
        /// Takes the brush's share of alpha away along the same path a stroke would paint; the
        /// bitmap never grows for it.
        /// </summary>
        public override bool Erase(int MapX, int MapY, D_Brush b)
        {
            if (!m_bStrokeInProgress) return false;
            PaintBrush(MapX, MapY, b, false, delegate (int dst, double f)
            {
                Color d = Color.FromArgb(dst);
                return Color.FromArgb((int)(d.A * (1.0 - f)), d).ToArgb();
            });
            return true;
        }

        public override void EndStroke()
        {
            m_bStrokeInProgress = false;
            m_bHasLastStrokePoint = false;
            ResetRenderBitmap();
        }

        private delegate int PixelOp(int dst, double factor);

        /// <summary>
        /// Applies op to every pixel under the brush on the segment from the previous point of
        /// the stroke to (MapX, MapY), with the brush factor (1 inside, falling to 0 over the fade
        /// band). Circular brushes measure the distance to the segment, square ones the larger of
        /// its x and y parts. bGrow lets an AutoResize bitmap grow to take the whole path.
        /// </summary>
        private void PaintBrush(int MapX, int MapY, D_Brush b, bool bGrow, PixelOp op)
        {
            Point p = GetUnrotatedPoint(new Point(MapX, MapY));
            Point from = m_bHasLastStrokePoint ? m_pLastStrokePoint : p;
            m_pLastStrokePoint = p;
            m_bHasLastStrokePoint = true;

            double r = b.Size / 2.0;
            double fadeStart = r * (100 - b.FadePercent) / 100.0;
            int ir = (int)Math.Ceiling(r);
            Rectangle area = Rectangle.FromLTRB(Math.Min(from.X, p.X) - ir, Math.Min(from.Y, p.Y) - ir,
                                                Math.Max(from.X, p.X) + ir + 1, Math.Max(from.Y, p.Y) + ir + 1);

            lock (m_oStrokeLock)
            {
                Rectangle local = PrepareArea(area, bGrow);
                if (local.IsEmpty)
                    return;

                int[] px = ReadPixels(m_oStrokeBitmap, local);
                double sx = p.X - from.X;
                double sy = p.Y - from.Y;
                double len2 = sx * sx + sy * sy;
                for (int y = 0; y < local.Height; y++)
                {
                    for (int x = 0; x < local.Width; x++)
                    {
                        double mx = local.X + x + m_iMapX;
                        double my = local.Y + y + m_iMapY;
                        double t = (len2 == 0) ? 0 : ((mx - from.X) * sx + (my - from.Y) * sy) / len2;
                        t = Math.Max(0, Math.Min(1, t));
                        double dx = Math.Abs(mx - (from.X + t * sx));
                        double dy = Math.Abs(my - (from.Y + t * sy));
                        double d = b.Circular ? Math.Sqrt(dx * dx + dy * dy) : Math.Max(dx, dy);
                        if (d > r)
                            continue;
                        double f = (d <= fadeStart) ? 1.0 : (r - d) / (r - fadeStart);
                        int k = y * local.Width + x;
                        px[k] = op(px[k], f);
                    }
                }
                WritePixels(m_oStrokeBitmap, local, px);
                m_rLastStrokeRect = m_rLastStrokeRect.IsEmpty ? local : Rectangle.Union(m_rLastStrokeRect, local);
            }
            ResetRenderBitmap();
        }
        #endregion

        #region Embedding and carving
        /// <summary>
        /// Another object's final render is painted over the bitmap at its centre and angle.
        /// </summary>
        public override bool MergeObject(DrawingObject dro)
        {
            Bitmap b = dro.GetFinalRenderBitmap();
            if (b == null)
                return false;
            EmbedBitmap(b, dro.GetCenter(), dro.Angle, false);
            return true;
        }

        /// <summary>
        /// Another object's final render is cut out of the bitmap at its centre and angle.
        /// </summary>
        public override bool CarveObject(DrawingObject dro)
        {
            Bitmap b = dro.GetFinalRenderBitmap();
            if (b == null)
                return false;
            CarveBitmap(b, dro.GetCenter(), dro.Angle);
            return true;
        }

        /// <summary>
        /// Paints b centred on the map point center, turned by angle degrees. SourceCopy replaces
        /// the pixels b covers (its transparent pixels leave the bitmap alone); otherwise b is
        /// blended over them. LastStrokeRect becomes the area changed (sent to the players after
        /// a fog merge).
        /// </summary>
        public void EmbedBitmap(Bitmap b, Point center, int angle, bool SourceCopy)
        {
            lock (m_oStrokeLock)
            {
                Rectangle local = PrepareArea(GetPlacedBounds(b, center, angle), true);
                if (local.IsEmpty)
                    return;
                Bitmap placed = PlaceBitmap(b, center, angle);
                int[] src = ReadPixels(placed, local);
                int[] dst = ReadPixels(m_oStrokeBitmap, local);
                for (int k = 0; k < dst.Length; k++)
                {
                    Color s = Color.FromArgb(src[k]);
                    if (s.A == 0)
                        continue;
                    dst[k] = SourceCopy ? src[k] : BlendOver(s, dst[k]);
                }
                WritePixels(m_oStrokeBitmap, local, dst);
                m_rLastStrokeRect = local;
                placed.Dispose();
            }
            ResetRenderBitmap();
        }

        /// <summary>
        /// Cuts b, centred on the map point center and turned by angle degrees, out of the
        /// bitmap: each pixel loses the share of alpha that b has there. The bitmap never grows.
        /// LastStrokeRect becomes the area changed.
        /// </summary>
        public void CarveBitmap(Bitmap b, Point center, int angle)
        {
            lock (m_oStrokeLock)
            {
                Rectangle local = PrepareArea(GetPlacedBounds(b, center, angle), false);
                if (local.IsEmpty)
                    return;
                Bitmap placed = PlaceBitmap(b, center, angle);
                int[] src = ReadPixels(placed, local);
                int[] dst = ReadPixels(m_oStrokeBitmap, local);
                for (int k = 0; k < dst.Length; k++)
                {
                    int sa = Color.FromArgb(src[k]).A;
                    if (sa == 0)
                        continue;
                    Color d = Color.FromArgb(dst[k]);
                    dst[k] = Color.FromArgb(d.A * (255 - sa) / 255, d).ToArgb();
                }
                WritePixels(m_oStrokeBitmap, local, dst);
                m_rLastStrokeRect = local;
                placed.Dispose();
            }
            ResetRenderBitmap();
        }

        /// <summary>
        /// Map rectangle covered by b centred on center and turned by angle (this object's own
        /// angle taken off, as for every point painted here).
        /// </summary>
        private Rectangle GetPlacedBounds(Bitmap b, Point center, int angle)
        {
            Point c = GetUnrotatedPoint(center);
            double rad = (angle - m_iRotAngle) * Math.PI / 180.0;
            double cos = Math.Abs(Math.Cos(rad));
            double sin = Math.Abs(Math.Sin(rad));
            int w = (int)Math.Ceiling(b.Width * cos + b.Height * sin);
            int h = (int)Math.Ceiling(b.Width * sin + b.Height * cos);
            return new Rectangle(c.X - w / 2 - 1, c.Y - h / 2 - 1, w + 2, h + 2);
        }

        /// <summary>
        /// b drawn, at its place, into a transparent bitmap of the stroke bitmap's size.
        /// </summary>
        private Bitmap PlaceBitmap(Bitmap b, Point center, int angle)
        {
            Point c = GetUnrotatedPoint(center);
            Bitmap placed = new Bitmap(m_oStrokeBitmap.Width, m_oStrokeBitmap.Height);
            using (Graphics g = Graphics.FromImage(placed))
            {
                g.TranslateTransform(c.X - m_iMapX, c.Y - m_iMapY);
                g.RotateTransform(angle - m_iRotAngle);
                g.DrawImage(b, -b.Width / 2, -b.Height / 2, b.Width, b.Height);
            }
            return placed;
        }
        #endregion

        #region Pixel helpers
        /// <summary>
        /// Makes sure the map rectangle area can be painted (growing the bitmap when AutoResize
        /// and bGrow allow it, creating it when there is none) and returns the part of it inside
        /// the bitmap, in bitmap pixels; empty when nothing can be painted.
        /// </summary>
        private Rectangle PrepareArea(Rectangle area, bool bGrow)
        {
            m_oResizeSource = null;
            if (bGrow && m_bAutoResize)
            {
                Rectangle cur = (m_oStrokeBitmap == null) ? Rectangle.Empty :
                    new Rectangle(m_iMapX, m_iMapY, m_oStrokeBitmap.Width, m_oStrokeBitmap.Height);
                if (!cur.Contains(area))
                {
                    Rectangle n = cur.IsEmpty ? area : Rectangle.Union(cur, area);
                    Bitmap nb = new Bitmap(n.Width, n.Height);
                    if (m_oStrokeBitmap != null)
                    {
                        WritePixels(nb, new Rectangle(cur.X - n.X, cur.Y - n.Y, cur.Width, cur.Height),
                                    ReadPixels(m_oStrokeBitmap, new Rectangle(0, 0, cur.Width, cur.Height)));
                        m_rLastStrokeRect.Offset(cur.X - n.X, cur.Y - n.Y);
                    }
                    // kept in place on screen: the corner moves, the centre follows the size
                    m_iMapX = n.X;
                    m_iMapY = n.Y;
                    m_iWidth = n.Width;
                    m_iHeight = n.Height;
                    m_oStrokeBitmap = nb;
                }
            }
            else if (m_oStrokeBitmap == null)
            {
                if (m_iWidth <= 0 || m_iHeight <= 0)
                    return Rectangle.Empty;
                m_oStrokeBitmap = new Bitmap(m_iWidth, m_iHeight);
            }

            Rectangle local = new Rectangle(area.X - m_iMapX, area.Y - m_iMapY, area.Width, area.Height);
            local.Intersect(new Rectangle(0, 0, m_oStrokeBitmap.Width, m_oStrokeBitmap.Height));
            return local;
        }

        /// <summary>
        /// Colour s blended over the pixel dst (both straight alpha).
        /// </summary>
        private static int BlendOver(Color s, int dst)
        {
            Color d = Color.FromArgb(dst);
            double sa = s.A / 255.0;
            double da = d.A / 255.0;
            double oa = sa + da * (1 - sa);
            if (oa <= 0)
                return 0;
            int r = (int)Math.Round((s.R * sa + d.R * da * (1 - sa)) / oa);
            int g = (int)Math.Round((s.G * sa + d.G * da * (1 - sa)) / oa);
            int bl = (int)Math.Round((s.B * sa + d.B * da * (1 - sa)) / oa);
            return Color.FromArgb((int)Math.Round(oa * 255), r, g, bl).ToArgb();
        }

        // The whole bitmap is locked and r is reached by offset: under Mono a lock on a part that
        // does not start at (0, 0) reads and writes the wrong pixels.
        protected static int[] ReadPixels(Bitmap b, Rectangle r)
        {
            BitmapData data = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int[] px = new int[r.Width * r.Height];
            for (int y = 0; y < r.Height; y++)
                Marshal.Copy(data.Scan0 + (r.Y + y) * data.Stride + r.X * 4, px, y * r.Width, r.Width);
            b.UnlockBits(data);
            return px;
        }

        protected static void WritePixels(Bitmap b, Rectangle r, int[] px)
        {
            BitmapData data = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            for (int y = 0; y < r.Height; y++)
                Marshal.Copy(px, y * r.Width, data.Scan0 + (r.Y + y) * data.Stride + r.X * 4, r.Width);
            b.UnlockBits(data);
        }
        #endregion

        #region Copy and XML
        /// <summary>
        /// Also brings back the picture (a copy, so the snapshot stays as it was) and the two
        /// switches.
        /// </summary>
        public override void Unclone(DrawingObject src)
        {
            base.Unclone(src);
            D_Bitmap s = src as D_Bitmap;
            if (s == null)
                return;
            m_bAutoResize = s.m_bAutoResize;
            m_bDirectDraw = s.m_bDirectDraw;
            lock (m_oStrokeLock)
            {
                m_oResizeSource = null;
                m_oStrokeBitmap = (s.m_oStrokeBitmap == null) ? null : new Bitmap(s.m_oStrokeBitmap);
            }
            ResetRenderBitmap();
        }

        /// <summary>
        /// The picture goes to a side-car png numbered by seq ("maps\\cave.xml", 3 gives
        /// "maps\\cave\\3.png"); -1 when there is none.
        /// </summary>
        public override void SaveXML_body(Sequencer seq, string Filename, XmlWriter writer)
        {
            base.SaveXML_body(seq, Filename, writer);

            if (m_oStrokeBitmap == null)
            {
                writer.WriteElementString("StrokeBitmap", "-1");
                return;
            }
            int iRefer = seq.GetNextFileReference();
            m_oStrokeBitmap.Save(GetSideCarName(Filename, iRefer), ImageFormat.Png);
            writer.WriteElementString("StrokeBitmap", iRefer.ToString());
        }

        public override void ReadXML_Body(Sequencer seq, string Filename, XmlReader reader)
        {
            base.ReadXML_Body(seq, Filename, reader);

            int iRefer = reader.ReadElementContentAsInt("StrokeBitmap", "");
            if (iRefer == -1)
            {
                SetStrokeBitmap(null);
                return;
            }
            // the copy releases the file, which a Bitmap built from a path keeps open
            using (Bitmap b = new Bitmap(GetSideCarName(Filename, iRefer)))
            {
                SetStrokeBitmap(new Bitmap(b));
            }
        }

        private static string GetSideCarName(string Filename, int iRefer)
        {
            string path = Path.GetDirectoryName(Filename);
            string filename_only = Path.GetFileNameWithoutExtension(Filename);
            return path + Path.DirectorySeparatorChar + filename_only + Path.DirectorySeparatorChar + iRefer.ToString() + ".png";
        }
        #endregion
    }
}
