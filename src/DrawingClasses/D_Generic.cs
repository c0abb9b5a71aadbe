using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

using FantasyMaps.DragManagementEngine;
using FantasyMaps.Filters;

namespace FantasyMaps.DrawingClasses
{
    /// <summary>
    /// Base of the shapes: border and fill settings, the filter list, and the render cache. A
    /// subclass draws its shape once into m_oRenderBitmap (UpdateRenderBitmap, unrotated, centred
    /// on GetCenter); the active filters turn it into the final bitmap, which Draw paints at the
    /// object's centre, turned by Angle and scaled by the view zoom.
    /// </summary>
    public abstract class D_Generic : DrawingObject
    {
        #region Fields
        // border
        protected Color m_cBorderColorStart = Color.Black;
        protected Color m_cBorderColorEnd = Color.Black;
        protected LINE_STYLE m_eBorderLineStyle = LINE_STYLE.Solid;
        protected int m_iBorderThickness = 2;
        /// <summary>
        /// Share of the border, in percent, over which the edges fade to transparent (ApplyFade).
        /// </summary>
        protected int m_iBorderFadePercent = 0;
        protected LINE_STARTEND_STYLE m_eLineStartStyle = LINE_STARTEND_STYLE.Square;
        protected LINE_STARTEND_STYLE m_eLineEndStyle = LINE_STARTEND_STYLE.Square;

        // fill
        protected Color m_cBackColorStart = Color.White;
        protected Color m_cBackColorEnd = Color.White;
        protected FILL_STYLE m_eFillStyle = FILL_STYLE.Solid;
        /// <summary>
        /// Meaning depends on the style: centre share in percent for Shaded, cell size for the
        /// grids, band width for walls and filled lines.
        /// </summary>
        protected int m_iFillSize = 10;
        protected HatchStyle m_eFillHatchStyle = HatchStyle.Horizontal;
        /// <summary>
        /// Shared, never changed in place: copies of the drawing properties point to the same
        /// bitmap, and every change puts a new one here.
        /// </summary>
        protected Bitmap m_oTexture = null;
        protected int m_iTextureZoom = 100;
        protected TextureAlignType m_eTextureHAlign = TextureAlignType.Stretched;
        protected TextureAlignType m_eTextureVAlign = TextureAlignType.Stretched;

        // render cache
        protected Bitmap m_oRenderBitmap = null;
        /// <summary>
        /// The render with the active filters applied, and the render it was made from: a
        /// subclass that puts a new bitmap in m_oRenderBitmap makes it stale.
        /// </summary>
        protected Bitmap m_oFinalRenderBitmap = null;
        private Bitmap m_oFinalSourceBitmap = null;

        protected bool m_bLightImmune = false;
        /// <summary>
        /// Opaque black silhouette of the final render, drawn into the map's light-immune image.
        /// </summary>
        protected Bitmap m_oLightImmuneBitmap = null;

        protected List<F_GenericFilter> m_lFilters = new List<F_GenericFilter>();
        /// <summary>
        /// Size last reported to the filters, so a plain move does not make them lay out again.
        /// </summary>
        private Size m_oFilterShapeSize = new Size(0, 0);

        /// <summary>
        /// The object a cluster repeats.
        /// </summary>
        protected DrawingObject m_oMasterObject = null;

        /// <summary>
        /// True between the start and the end of a drag.
        /// </summary>
        protected bool m_bDragged = false;
        #endregion

        #region Constructors
        protected D_Generic()
        {
        }

        protected D_Generic(int X, int Y) : base(X, Y)
        {
        }
        #endregion

        #region Border
        public int BorderThickness
        {
            get { return m_iBorderThickness; }
            set { m_iBorderThickness = value; ResetRenderBitmap(); }
        }

        public int BorderFadePercent
        {
            get { return m_iBorderFadePercent; }
            set { m_iBorderFadePercent = value; ResetRenderBitmap(); }
        }

        public LINE_STYLE LineStyle
        {
            get { return m_eBorderLineStyle; }
            set { m_eBorderLineStyle = value; ResetRenderBitmap(); }
        }

        public LINE_STARTEND_STYLE LineStartStyle
        {
            get { return m_eLineStartStyle; }
            set { m_eLineStartStyle = value; ResetRenderBitmap(); }
        }

        public LINE_STARTEND_STYLE LineEndStyle
        {
            get { return m_eLineEndStyle; }
            set { m_eLineEndStyle = value; ResetRenderBitmap(); }
        }

        public Color GetBorderColorStart()
        {
            return m_cBorderColorStart;
        }

        public Color GetBorderColorEnd()
        {
            return m_cBorderColorEnd;
        }

        /// <summary>
        /// Sets the whole border at once; rounded gives both ends (and the rectangle corners) the
        /// Rounded style, otherwise Square.
        /// </summary>
        public void CompleteSetBorderData(Color start, Color end, int thickness, LINE_STYLE style, int fadePercent, bool rounded)
        {
            m_cBorderColorStart = start;
            m_cBorderColorEnd = end;
            m_iBorderThickness = thickness;
            m_eBorderLineStyle = style;
            m_iBorderFadePercent = fadePercent;
            m_eLineStartStyle = rounded ? LINE_STARTEND_STYLE.Rounded : LINE_STARTEND_STYLE.Square;
            m_eLineEndStyle = m_eLineStartStyle;
            ResetRenderBitmap();
        }
        #endregion

        #region Fill
        public FILL_STYLE FillStyle
        {
            get { return m_eFillStyle; }
            set { m_eFillStyle = value; ResetRenderBitmap(); }
        }

        public int FillSize
        {
            get { return m_iFillSize; }
            set { m_iFillSize = value; ResetRenderBitmap(); }
        }

        public HatchStyle FillHatchStyle
        {
            get { return m_eFillHatchStyle; }
        }

        /// <summary>
        /// Texture scale in percent (100: one texture pixel per map unit).
        /// </summary>
        public int TextureZoom
        {
            get { return m_iTextureZoom; }
        }

        public Color GetBackColorStart()
        {
            return m_cBackColorStart;
        }

        public Color GetBackColorEnd()
        {
            return m_cBackColorEnd;
        }

        public void SetBackColorStart(Color c)
        {
            m_cBackColorStart = c;
            ResetRenderBitmap();
        }

        public void SetBackColorEnd(Color c)
        {
            m_cBackColorEnd = c;
            ResetRenderBitmap();
        }

        /// <summary>
        /// Sets the whole fill at once, in the order of the fill panel: the vertical alignment
        /// comes before the horizontal one.
        /// </summary>
        public void CompleteSetFillData(FILL_STYLE style, int size, Color start, Color end, TextureAlignType vAlign, TextureAlignType hAlign, HatchStyle hatch, int zoom)
        {
            m_eFillStyle = style;
            m_iFillSize = size;
            m_cBackColorStart = start;
            m_cBackColorEnd = end;
            m_eTextureVAlign = vAlign;
            m_eTextureHAlign = hAlign;
            m_eFillHatchStyle = hatch;
            m_iTextureZoom = zoom;
            ResetRenderBitmap();
        }

        /// <summary>
        /// Keeps a copy of b, so the caller may change or dispose its bitmap afterwards; null
        /// removes the texture.
        /// </summary>
        public void SetTexture(Bitmap b, int zoom)
        {
            m_oTexture = (b == null) ? null : new Bitmap(b);
            m_iTextureZoom = zoom;
            ResetRenderBitmap();
        }

        public Bitmap GetTexture()
        {
            return m_oTexture;
        }

        public void RemoveTexture()
        {
            m_oTexture = null;
            ResetRenderBitmap();
        }

        /// <summary>
        /// Scales the texture to the object's size and sets the zoom to 100, so one texture covers
        /// the object exactly.
        /// </summary>
        public void ResizeTextureToCurrentDim()
        {
            if (m_oTexture == null || m_iWidth == 0 || m_iHeight == 0)
                return;
            m_oTexture = new Bitmap(m_oTexture, new Size(Math.Abs(m_iWidth), Math.Abs(m_iHeight)));
            m_iTextureZoom = 100;
            ResetRenderBitmap();
        }

        public void SetTextureHAlign(TextureAlignType t)
        {
            m_eTextureHAlign = t;
            ResetRenderBitmap();
        }

        public void SetTextureVAlign(TextureAlignType t)
        {
            m_eTextureVAlign = t;
            ResetRenderBitmap();
        }

        public TextureAlignType GetTextureHAlign()
        {
            return m_eTextureHAlign;
        }

        public TextureAlignType GetTextureVAlign()
        {
            return m_eTextureVAlign;
        }
        #endregion

        #region Filters
        /// <summary>
        /// Appends f; the filter gets this object as its parent.
        /// </summary>
        public void AddFilter(F_GenericFilter f)
        {
            f.SetParentObject(this);
            m_lFilters.Add(f);
            FilterInvalidation();
        }

        public void RemoveFilter(int i)
        {
            if (i < 0 || i >= m_lFilters.Count)
                return;
            m_lFilters.RemoveAt(i);
            FilterInvalidation();
        }

        /// <summary>
        /// Filters run in list order, so moving one changes the result.
        /// </summary>
        public void MoveFilterUp(int i)
        {
            if (i < 1 || i >= m_lFilters.Count)
                return;
            F_GenericFilter f = m_lFilters[i];
            m_lFilters[i] = m_lFilters[i - 1];
            m_lFilters[i - 1] = f;
            FilterInvalidation();
        }

        public void MoveFilterDown(int i)
        {
            if (i < 0 || i >= m_lFilters.Count - 1)
                return;
            F_GenericFilter f = m_lFilters[i];
            m_lFilters[i] = m_lFilters[i + 1];
            m_lFilters[i + 1] = f;
            FilterInvalidation();
        }

        public void ToggleFilter(int i)
        {
            F_GenericFilter f = GetFilterAt(i);
            if (f == null)
                return;
            f.SetActive(!f.GetActive());
            FilterInvalidation();
        }

        public void ActivateFilter(int i)
        {
            F_GenericFilter f = GetFilterAt(i);
            if (f == null)
                return;
            f.SetActive(true);
            FilterInvalidation();
        }

        public void DeactivateFilter(int i)
        {
            F_GenericFilter f = GetFilterAt(i);
            if (f == null)
                return;
            f.SetActive(false);
            FilterInvalidation();
        }

        /// <summary>
        /// Null when i is out of range (the filter panel passes -1 when no row is selected).
        /// </summary>
        public F_GenericFilter GetFilterAt(int i)
        {
            if (i < 0 || i >= m_lFilters.Count)
                return null;
            return m_lFilters[i];
        }

        public int GetNumOfFilters()
        {
            return m_lFilters.Count;
        }

        /// <summary>
        /// Drops the filtered bitmap after a filter changed; the render itself stays.
        /// </summary>
        public void FilterInvalidation()
        {
            m_oFinalRenderBitmap = null;
            m_oFinalSourceBitmap = null;
            ResetLightImmuneBitmap();
        }

        /// <summary>
        /// Replaces this object's filters with copies of src's filters (src may be this object).
        /// </summary>
        public void CopyFilters(D_Generic src)
        {
            List<F_GenericFilter> lFilters = new List<F_GenericFilter>();
            foreach (F_GenericFilter f in src.m_lFilters)
            {
                F_GenericFilter c = f.Clone();
                c.SetParentObject(this);
                lFilters.Add(c);
            }
            m_lFilters = lFilters;
            FilterInvalidation();
        }
        #endregion

        #region Render cache
        /// <summary>
        /// Draws the shape into m_oRenderBitmap; a bitmap of the size the shape needs, unrotated,
        /// its centre on GetCenter. The base draws nothing.
        /// </summary>
        public virtual void UpdateRenderBitmap()
        {
        }

        /// <summary>
        /// Drops the render and everything made from it; the next draw renders again.
        /// </summary>
        public void ResetRenderBitmap()
        {
            m_oRenderBitmap = null;
            FilterInvalidation();
        }

        public void ResetLightImmuneBitmap()
        {
            if (m_oLightImmuneBitmap != null)
                m_oLightImmuneBitmap.Dispose();
            m_oLightImmuneBitmap = null;
        }

        /// <summary>
        /// The unfiltered render, made first if needed; null when the shape has nothing to draw.
        /// </summary>
        public Bitmap GetRenderBitmap()
        {
            if (m_oRenderBitmap == null)
                UpdateRenderBitmap();
            return m_oRenderBitmap;
        }

        /// <summary>
        /// The render after the active filters, computed once per render and filter change.
        /// </summary>
        public override Bitmap GetFinalRenderBitmap()
        {
            Bitmap src = GetRenderBitmap();
            if (src == null)
                return null;

            Bitmap final = m_oFinalRenderBitmap;
            if (final != null && m_oFinalSourceBitmap == src)
                return final;

            final = ApplyFiltersWorker(src);
            ResetLightImmuneBitmap();
            m_oFinalRenderBitmap = final;
            m_oFinalSourceBitmap = src;
            return final;
        }

        /// <summary>
        /// Runs the active filters in list order over src and returns the result (src itself
        /// when none is active). Called on a pool thread by the asynchronous renderer too.
        /// </summary>
        public Bitmap ApplyFiltersWorker(Bitmap src)
        {
            Bitmap b = src;
            foreach (F_GenericFilter f in m_lFilters.ToArray())
            {
                if (f.GetActive())
                    b = f.ApplyFilter(this, b);
            }
            return b;
        }

        /// <summary>
        /// Stores a filtered bitmap computed elsewhere for the current render.
        /// </summary>
        public void SetFinalRenderBitmap(Bitmap b)
        {
            m_oFinalSourceBitmap = m_oRenderBitmap;
            m_oFinalRenderBitmap = b;
            ResetLightImmuneBitmap();
        }

        /// <summary>
        /// Paints the final bitmap centred on the object's centre, turned by Angle. With
        /// bDrawEmbeddedObject (the lights pass) only the embedded object is drawn.
        /// </summary>
        public override void Draw(DrawTrasformation DT, Graphics graphicsObj, bool bDrawEmbeddedObject = false)
        {
            if (bDrawEmbeddedObject)
            {
                base.Draw(DT, graphicsObj, true);
                return;
            }
            if (m_bInvisible)
                return;

            // rendered before reading the angle: lines compute it while rendering
            Bitmap b = GetFinalRenderBitmap();
            if (b == null)
                return;

            Point c = DT.MtS_P(GetCenter());
            float zoom = DT.GetZoomF();
            GraphicsState state = graphicsObj.Save();
            graphicsObj.TranslateTransform(c.X, c.Y);
            graphicsObj.RotateTransform(Angle);
            graphicsObj.ScaleTransform(zoom, zoom);
            graphicsObj.DrawImage(b, -b.Width / 2, -b.Height / 2, b.Width, b.Height);
            graphicsObj.Restore(state);
        }

        /// <summary>
        /// Scales the alpha of the pixels near the edges of srcBitmap, in place: over a band of
        /// half the border thickness times BorderFadePercent, from almost transparent at the edge
        /// to unchanged inside. VerticalFade fades the top and bottom edges, HorizontalFade the
        /// left and right ones.
        /// </summary>
        public virtual void ApplyFade(Bitmap srcBitmap, bool VerticalFade, bool HorizontalFade)
        {
            if (srcBitmap == null)
                return;
            float band = m_iBorderThickness * m_iBorderFadePercent / 200.0f;
            if (band <= 0)
                return;

            int w = srcBitmap.Width;
            int h = srcBitmap.Height;
            BitmapData data = srcBitmap.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[data.Stride * data.Height];
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);

            for (int y = 0; y < h; y++)
            {
                float fy = VerticalFade ? FadeFactor(Math.Min(y, h - 1 - y), band) : 1.0f;
                for (int x = 0; x < w; x++)
                {
                    float f = fy;
                    if (HorizontalFade)
                        f *= FadeFactor(Math.Min(x, w - 1 - x), band);
                    if (f < 1.0f)
                    {
                        int k = y * data.Stride + x * 4 + 3;
                        pixels[k] = (byte)(pixels[k] * f);
                    }
                }
            }

            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            srcBitmap.UnlockBits(data);
        }

        /// <summary>
        /// Alpha factor of a pixel d pixels in from the edge: with a band of 2 the edge pixel keeps
        /// a quarter, the next three quarters, the rest all of it.
        /// </summary>
        private static float FadeFactor(int d, float band)
        {
            return Math.Min(1.0f, (d + 0.5f) / band);
        }
        #endregion

        #region Shape and position changes
        /// <summary>
        /// Size or second point changed (Width/Height setters, SetXY2, CompleteSetCoords).
        /// </summary>
        protected override void OnChangeXY2()
        {
            base.OnChangeXY2();
            OnChangeShape();
        }

        /// <summary>
        /// The points or the bounds changed: the render is made again, and the filters are told
        /// when the size changed, so those that lay items over the shape lay them out again.
        /// </summary>
        protected void OnChangeShape()
        {
            ResetRenderBitmap();
            Size s = new Size(m_iWidth, m_iHeight);
            if (s == m_oFilterShapeSize)
                return;
            m_oFilterShapeSize = s;
            foreach (F_GenericFilter f in m_lFilters)
                f.OnChangeObjectShape();
        }

        /// <summary>
        /// Tells OnChangePosition when the corner really moved.
        /// </summary>
        public override void SetXY1(Point MapPoint)
        {
            bool bMoved = (MapPoint.X != m_iMapX || MapPoint.Y != m_iMapY);
            base.SetXY1(MapPoint);
            if (bMoved)
                OnChangePosition();
        }

        /// <summary>
        /// Called after the object was placed elsewhere (through SetXY1); nothing to do here, the
        /// render does not depend on the position.
        /// </summary>
        public virtual void OnChangePosition()
        {
        }

        public override void CopyCoords(DrawingObject src)
        {
            base.CopyCoords(src);
            ResetRenderBitmap();
        }

        public override void StartDrag(DrawTrasformation DT, int MapX, int MapY, bool bForceMove)
        {
            base.StartDrag(DT, MapX, MapY, bForceMove);
            m_bDragged = true;
        }

        public override void StopDrag()
        {
            m_bDragged = false;
            base.StopDrag();
        }

        public void SetDME(GRB_Generic dme)
        {
            m_oDME = dme;
        }
        #endregion

        #region Geometry
        /// <summary>
        /// p turned back by Angle around the centre: a point of the rotated shape falls in the
        /// unrotated rectangle.
        /// </summary>
        public Point GetUnrotatedPoint(Point p)
        {
            return DrawTrasformation.GetRotatedPoint(p, GetCenter(), -m_iRotAngle * Math.PI / 180.0);
        }

        /// <summary>
        /// (X, Y, Width, Height) as stored, sizes possibly negative.
        /// </summary>
        public Rectangle GetRectangle()
        {
            return new Rectangle(m_iMapX, m_iMapY, m_iWidth, m_iHeight);
        }

        /// <summary>
        /// The second corner (for lines, the end point).
        /// </summary>
        public Point GetXY2()
        {
            return new Point(m_iMapX + m_iWidth, m_iMapY + m_iHeight);
        }

        public virtual bool ContainsObject(DrawingObject o)
        {
            return o == this;
        }

        /// <summary>
        /// One segment of a terrain object on the terrain view: a translucent band as wide as the
        /// reach of the object (TerrainObjectSize on each side), brown when it raises the ground,
        /// blue when it lowers it, and the segment itself over it.
        /// </summary>
        protected void DrawTerrainObjectLLine(DrawTrasformation DT, Graphics g, Point p1, Point p2)
        {
            Point s1 = DT.MtS_P(p1);
            Point s2 = DT.MtS_P(p2);
            Color c = (m_iTerrainObjectHeight >= 0) ? Color.SaddleBrown : Color.Blue;

            int reach = Math.Max(1, DT.MtS_Distance(2 * m_iTerrainObjectSize));
            using (Pen band = new Pen(Color.FromArgb(60, c), reach))
            {
                band.StartCap = LineCap.Round;
                band.EndCap = LineCap.Round;
                g.DrawLine(band, s1, s2);
            }
            using (Pen line = new Pen(c, 1))
            {
                g.DrawLine(line, s1, s2);
            }
        }
        #endregion

        #region Light immunity
        public virtual void SetLightImmune(bool li)
        {
            m_bLightImmune = li;
            ResetLightImmuneBitmap();
        }

        public bool GetLightImmune()
        {
            return m_bLightImmune;
        }

        /// <summary>
        /// A light-immune object puts its silhouette, opaque black, into dst (one pixel per map
        /// unit, shifted by offX/offY) where the object is drawn; lights leave those pixels alone.
        /// </summary>
        public override void DrawLightImmuneBitmap(Bitmap dst, int offX, int offY)
        {
            if (m_bInvisible || !m_bLightImmune)
                return;
            Bitmap b = GetFinalRenderBitmap();
            if (b == null)
                return;
            if (m_oLightImmuneBitmap == null)
                m_oLightImmuneBitmap = F_GenericFilter.Convert_BW(b, false);

            Point c = GetCenter();
            using (Graphics g = Graphics.FromImage(dst))
            {
                g.TranslateTransform(c.X + offX, c.Y + offY);
                g.RotateTransform(m_iRotAngle);
                g.DrawImage(m_oLightImmuneBitmap, -b.Width / 2, -b.Height / 2, b.Width, b.Height);
            }
        }
        #endregion

        #region Embedded and master objects
        /// <summary>
        /// Makes this object's embedded object a copy of src's (none when src has none), placed
        /// at the same offset from this object's centre as the original from src's centre.
        /// </summary>
        public void CopyEmbeddedObject(D_Generic src)
        {
            DrawingObject e = src.GetEmbeddedObject();
            DrawingObject copy = (e == null) ? null : e.Clone();
            Point srcCenter = src.GetCenter();

            RemoveEmbeddedObject();
            if (copy == null)
                return;
            Point center = GetCenter();
            copy.Move(center.X - srcCenter.X, center.Y - srcCenter.Y);
            AddEmbeddedObject(copy);
        }

        /// <summary>
        /// Sets the object a cluster repeats; it becomes a child of this one.
        /// </summary>
        public void SetMasterObject(DrawingObject o)
        {
            m_oMasterObject = o;
            if (o != null)
                o.ParentObject = this;
            ResetRenderBitmap();
        }

        public override DrawingObject GetMasterObject()
        {
            return m_oMasterObject;
        }
        #endregion

        #region Copy and undo
        /// <summary>
        /// Copies border, fill and texture (the texture bitmap is shared). Filters are not drawing
        /// properties: CopyFilters copies them.
        /// </summary>
        public override void CopyDrawingProperties(DrawingObject src)
        {
            base.CopyDrawingProperties(src);
            if (!(src is D_Generic))
                return;
            D_Generic g = (D_Generic)src;

            m_cBorderColorStart = g.m_cBorderColorStart;
            m_cBorderColorEnd = g.m_cBorderColorEnd;
            m_eBorderLineStyle = g.m_eBorderLineStyle;
            m_iBorderThickness = g.m_iBorderThickness;
            m_iBorderFadePercent = g.m_iBorderFadePercent;
            m_eLineStartStyle = g.m_eLineStartStyle;
            m_eLineEndStyle = g.m_eLineEndStyle;

            m_cBackColorStart = g.m_cBackColorStart;
            m_cBackColorEnd = g.m_cBackColorEnd;
            m_eFillStyle = g.m_eFillStyle;
            m_iFillSize = g.m_iFillSize;
            m_eFillHatchStyle = g.m_eFillHatchStyle;
            m_oTexture = g.m_oTexture;
            m_iTextureZoom = g.m_iTextureZoom;
            m_eTextureHAlign = g.m_eTextureHAlign;
            m_eTextureVAlign = g.m_eTextureVAlign;

            ResetRenderBitmap();
        }

        /// <summary>
        /// Also brings back the filters and the light immunity (Clone goes through here too).
        /// </summary>
        public override void Unclone(DrawingObject src)
        {
            base.Unclone(src);
            if (!(src is D_Generic))
                return;
            D_Generic g = (D_Generic)src;
            CopyFilters(g);
            SetLightImmune(g.m_bLightImmune);
        }
        #endregion

        #region XML load and save
        /// <summary>
        /// Border, fill, texture (a side-car png numbered by seq, -1 for none), light immunity
        /// and the filters, in the order ReadXML_Body reads them.
        /// </summary>
        public override void SaveXML_body(Sequencer seq, string Filename, XmlWriter writer)
        {
            base.SaveXML_body(seq, Filename, writer);

            writer.WriteElementString("BorderColorStart", m_cBorderColorStart.ToArgb().ToString());
            writer.WriteElementString("BorderColorEnd", m_cBorderColorEnd.ToArgb().ToString());
            writer.WriteElementString("BorderLineStyle", m_eBorderLineStyle.ToString());
            writer.WriteElementString("BorderThickness", m_iBorderThickness.ToString());
            writer.WriteElementString("BorderFadePercent", m_iBorderFadePercent.ToString());
            writer.WriteElementString("LineStartStyle", m_eLineStartStyle.ToString());
            writer.WriteElementString("LineEndStyle", m_eLineEndStyle.ToString());

            writer.WriteElementString("BackColorStart", m_cBackColorStart.ToArgb().ToString());
            writer.WriteElementString("BackColorEnd", m_cBackColorEnd.ToArgb().ToString());
            writer.WriteElementString("FillStyle", m_eFillStyle.ToString());
            writer.WriteElementString("FillSize", m_iFillSize.ToString());
            writer.WriteElementString("FillHatchStyle", m_eFillHatchStyle.ToString());
            writer.WriteElementString("TextureHAlign", m_eTextureHAlign.ToString());
            writer.WriteElementString("TextureVAlign", m_eTextureVAlign.ToString());
            writer.WriteElementString("TextureZoom", m_iTextureZoom.ToString());

            int iTexture = -1;
            if (m_oTexture != null)
            {
                iTexture = seq.GetNextFileReference();
                m_oTexture.Save(GetSideCarFileName(Filename, iTexture), ImageFormat.Png);
            }
            writer.WriteElementString("Texture", iTexture.ToString());

            writer.WriteElementString("LightImmune", m_bLightImmune.ToString());

            writer.WriteElementString("NumOfFilters", m_lFilters.Count.ToString());
            foreach (F_GenericFilter f in m_lFilters)
            {
                f.SaveXML(seq, Filename, writer);
            }
        }

        public override void ReadXML_Body(Sequencer seq, string Filename, XmlReader reader)
        {
            base.ReadXML_Body(seq, Filename, reader);

            m_cBorderColorStart = Color.FromArgb(reader.ReadElementContentAsInt("BorderColorStart", ""));
            m_cBorderColorEnd = Color.FromArgb(reader.ReadElementContentAsInt("BorderColorEnd", ""));
            m_eBorderLineStyle = EnumFromString<LINE_STYLE>(reader.ReadElementContentAsString("BorderLineStyle", ""));
            m_iBorderThickness = reader.ReadElementContentAsInt("BorderThickness", "");
            m_iBorderFadePercent = reader.ReadElementContentAsInt("BorderFadePercent", "");
            m_eLineStartStyle = EnumFromString<LINE_STARTEND_STYLE>(reader.ReadElementContentAsString("LineStartStyle", ""));
            m_eLineEndStyle = EnumFromString<LINE_STARTEND_STYLE>(reader.ReadElementContentAsString("LineEndStyle", ""));

            m_cBackColorStart = Color.FromArgb(reader.ReadElementContentAsInt("BackColorStart", ""));
            m_cBackColorEnd = Color.FromArgb(reader.ReadElementContentAsInt("BackColorEnd", ""));
            m_eFillStyle = EnumFromString<FILL_STYLE>(reader.ReadElementContentAsString("FillStyle", ""));
            m_iFillSize = reader.ReadElementContentAsInt("FillSize", "");
            m_eFillHatchStyle = EnumFromString<HatchStyle>(reader.ReadElementContentAsString("FillHatchStyle", ""));
            m_eTextureHAlign = EnumFromString<TextureAlignType>(reader.ReadElementContentAsString("TextureHAlign", ""));
            m_eTextureVAlign = EnumFromString<TextureAlignType>(reader.ReadElementContentAsString("TextureVAlign", ""));
            m_iTextureZoom = reader.ReadElementContentAsInt("TextureZoom", "");

            int iTexture = reader.ReadElementContentAsInt("Texture", "");
            m_oTexture = null;
            if (iTexture != -1)
            {
                // the copy releases the file, which a Bitmap built from a path keeps open
                using (Bitmap b = new Bitmap(GetSideCarFileName(Filename, iTexture)))
                {
                    m_oTexture = new Bitmap(b);
                }
            }

            m_bLightImmune = bool.Parse(reader.ReadElementContentAsString("LightImmune", ""));

            int num = reader.ReadElementContentAsInt("NumOfFilters", "");
            m_lFilters.Clear();
            for (int i = 0; i < num; i++)
            {
                F_GenericFilter f = F_GenericFilter.ReadXML(seq, Filename, reader);
                f.SetParentObject(this);
                m_lFilters.Add(f);
            }
            // the filters come with their own layout for this size
            m_oFilterShapeSize = new Size(m_iWidth, m_iHeight);

            ResetRenderBitmap();
        }

        /// <summary>
        /// Same layout as the other side-car images: "maps\\cave.xml" and reference 3 give
        /// "maps\\cave\\3.png".
        /// </summary>
        private static string GetSideCarFileName(string Filename, int iRefer)
        {
            string path = Path.GetDirectoryName(Filename);
            string filename_only = Path.GetFileNameWithoutExtension(Filename);
            return path + Path.DirectorySeparatorChar + filename_only + Path.DirectorySeparatorChar + iRefer.ToString() + ".png";
        }
        #endregion
    }
}
