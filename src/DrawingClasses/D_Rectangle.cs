/*
 * Defines a rectangle map drawing that stores a top-left corner plus width and height, and keeps
 * those normalized when the second corner is set during placement. Hit testing undoes the shape's
 * rotation and then tests the point against the positive rectangle. Rendering creates a bitmap the
 * size of the rectangle and fills it through DRW_FillConfig. It then draws the border as four
 * D_Line sides that stop short of the corners, and fills each corner separately with radial
 * quarter discs when LineStartStyle is Rounded, or with linear-gradient squares otherwise. A
 * border fade is applied last, when one is set.
 */
using System;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using System.Windows.Forms;


using FantasyMaps.MapClasses;
using FantasyMaps.DragManagementEngine;

namespace FantasyMaps.DrawingClasses
{
    /// <summary>
    /// Rectangle drawing whose size lives in m_iWidth and m_iHeight, with the base map coordinates
    /// as its top-left corner.
    /// </summary>
    public class D_Rectangle : D_Generic
    {
        /// <summary>
        /// Parameterless form leaves position and size at their base defaults, so
        /// UpdateRenderBitmap resets the bitmap until a non-zero size is set.
        /// </summary>
        public D_Rectangle()
        {
            m_sName = "Rectangle";
            m_oGME = new INS_Rectangle(this);
            m_oDME = new GRB_Rectangle(this, true);
        }

        /// <summary>
        /// Both constructors attach the same m_oGME and m_oDME helpers; HitTest calls m_oDME while
        /// the shape is selected.
        /// </summary>
        public D_Rectangle(int X, int Y, int Width, int Height)
            : base(X, Y)
        {
            m_sName = "Rectangle";
            m_iWidth = Width;
            m_iHeight = Height;
            m_oGME = new INS_Rectangle(this);
            m_oDME = new GRB_Rectangle(this, true);
        }

        /// <summary>
        /// Treats MapPoint as the corner opposite the stored origin and rewrites both so the origin
        /// is always the minimum corner and the sizes are non-negative.
        /// </summary>
        public override void SetXY2(Point MapPoint)
        {
            // Each size must be taken before its coordinate is overwritten by Min; e.g. origin
            // (10,20) and point (4,30) give width 6, X 4, height 10, Y 20.
            m_iWidth = Math.Abs(MapPoint.X - m_iMapX);
            m_iMapX = Math.Min(m_iMapX, MapPoint.X);
            m_iHeight = Math.Abs(MapPoint.Y - m_iMapY);
            m_iMapY = Math.Min(m_iMapY, MapPoint.Y);
            OnChangeXY2();
        }

        /// <summary>
        /// Adds the coordinate, border, fill, filter and effect panels to whatever the base class
        /// already shows.
        /// </summary>
        public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            return base.GetPropertyPanelVisible(id) ||
                    id == PropertyPanel_Id.COORDS ||
                    id == PropertyPanel_Id.BORDER ||
                    id == PropertyPanel_Id.FILL ||
                    id == PropertyPanel_Id.FILTERS ||
                    id == PropertyPanel_Id.EFFECTS;
        }

        /// <summary>
        /// Invisible shapes never hit, even on their m_oDME handles.
        /// </summary>
        public override bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            if (m_bInvisible) return false;
            Point p1 = new Point(MapX, MapY);

            // Maps the click back into the shape's unrotated frame so a plain axis-aligned
            // rectangle test works for rotated shapes.
            Point UnrotatedP1 = GetUnrotatedPoint(p1);

            Rectangle rect = GetPositiveRectangle();

            if (DrawTrasformation.InsideRectangle(UnrotatedP1, rect)) return true;

            // The m_oDME test receives the original, rotated map coordinates, not the unrotated
            // point.
            if (m_bSelected && m_oDME.HitTest(DT, MapX, MapY)) return true;
            return false;
        }

        /// <summary>
        /// Unlike HitTest, this applies no rotation, so p must already be in the shape's unrotated
        /// frame.
        /// </summary>
        public override bool PointInside(Point p)
        {
            return DrawTrasformation.InsideRectangle(p, GetPositiveRectangle());
        }

        /// <summary>
        /// Rebuilds m_oRenderBitmap from scratch at the rectangle's size: fill first, border and
        /// corners over it, fade last.
        /// </summary>
        public override void UpdateRenderBitmap()
        {
            // A zero width or height would make an empty Bitmap, so the cached bitmap is reset
            // instead.
            if (m_iWidth == 0 || m_iHeight == 0)
            {
                ResetRenderBitmap();
                return;
            }
            m_oRenderBitmap = new Bitmap(Math.Abs(m_iWidth), Math.Abs(m_iHeight));

            Graphics g = Graphics.FromImage(m_oRenderBitmap);

            int halfB = BorderThickness / 2;

            Rectangle r1 = new Rectangle(0, 0, m_oRenderBitmap.Width, m_oRenderBitmap.Height);

            Rectangle r1i = new Rectangle(r1.X, r1.Y, r1.Width, r1.Height);
            r1i.Inflate(new Size(-1 * m_iBorderThickness, -1 * m_iBorderThickness));

            Rectangle r1o = new Rectangle(r1.X, r1.Y, r1.Width - 1, r1.Height - 1);
            r1o.Inflate(new Size(-1 * halfB, -1 * halfB));

            // The fill covers the whole bitmap; the border below is painted over its outer edge.
            DRW_FillConfig.FillRectangle(this, r1, m_oRenderBitmap);

            // Border drawing is skipped when there is no line style or when the thickness is zero.
            if (m_eBorderLineStyle != LINE_STYLE.None && m_iBorderThickness != 0)
            {
                Rectangle rt = GetContainingRectangle();
                // A transformation at zoom 100, centred on half the containing rectangle, so the
                // D_Line coordinates below can be written in bitmap pixels.
                DrawTrasformation DT = new DrawTrasformation();
                DT.SetPanelSize(rt.Size);
                DT.SetDrawCenter(rt.Width / 2, rt.Height / 2);
                DT.SetZoom(100);

                g.InterpolationMode = InterpolationMode.Low;

                // Top side, starting a thickness in from the left and centred half a thickness
                // below the top edge; one D_Line is reused for all four sides and takes this
                // shape's border colours, thickness and style.
                D_Line dl = new D_Line(m_iBorderThickness, Math.Max(m_iBorderThickness / 2, 0), m_oRenderBitmap.Width - 2 * m_iBorderThickness, 0);
                dl.CopyDrawingProperties(this);
                dl.CompleteSetBorderData(m_cBorderColorStart, m_cBorderColorEnd, m_iBorderThickness, m_eBorderLineStyle, 0, false);
                dl.Draw(DT, g, false);

                // Right side; (t+1)/2 rounds up so odd thicknesses stay inside, e.g. t 5 on a
                // 100-wide bitmap puts the centre at x 97. Each side runs from t to size minus t,
                // leaving a t by t square free at each corner.
                dl.SetXY1(m_oRenderBitmap.Width - Math.Max((m_iBorderThickness + 1)/ 2, 1), m_iBorderThickness);
                dl.SetXY2(m_oRenderBitmap.Width - Math.Max((m_iBorderThickness + 1) / 2, 1), m_oRenderBitmap.Height - m_iBorderThickness);
                dl.Draw(DT, g, false);

                // Bottom side, placed the same rounded-up half thickness above the bottom edge.
                dl.SetXY1(m_iBorderThickness, m_oRenderBitmap.Height - Math.Max( ( m_iBorderThickness + 1) / 2, 1));
                dl.SetXY2(m_oRenderBitmap.Width - m_iBorderThickness, m_oRenderBitmap.Height - Math.Max((m_iBorderThickness + 1) / 2, 1));
                dl.Draw(DT, g, false);

                // Left side; t/2 rounds down, e.g. t 5 gives centre x 2, mirroring the right side.
                dl.SetXY1(m_iBorderThickness / 2, m_iBorderThickness);
                dl.SetXY2(m_iBorderThickness / 2, m_oRenderBitmap.Height - m_iBorderThickness);
                dl.Draw(DT, g, false);

                // Rounded corners: each corner gets a quarter of a 2t disc centred on the inner
                // corner point, so its arc joins the ends of the two sides it meets.
                if (LineStartStyle == LINE_STARTEND_STYLE.Rounded)
                {
                    // Factors 0, 1, 0 at positions 0, 0.75, 1 shape how far each point of the
                    // radial gradient moves from the surround colour toward the centre colour.
                    Blend blend = new Blend();
                    float[] relativeIntensities = { 0.00f, 1.0f, 0.00f };
                    float[] relativePositions = { 0.00f, 0.75f, 1.0f };

                    blend.Positions = relativePositions;
                    blend.Factors = relativeIntensities;

                    // Top-right corner; GDI+ pie angles run clockwise from the x axis, so 270 to
                    // 360 is the upper-right quarter. The other three corners use 0 (lower right),
                    // 90 (lower left) and 180 (upper left).
                    Rectangle r2 = new Rectangle(m_oRenderBitmap.Width - 2 * m_iBorderThickness, 0, 2 * m_iBorderThickness, 2 * m_iBorderThickness);
                    System.Drawing.Drawing2D.GraphicsPath gPath = new System.Drawing.Drawing2D.GraphicsPath();
                    gPath.AddEllipse(r2);
                    PathGradientBrush pgb = new PathGradientBrush(gPath);
                    pgb.CenterPoint = new PointF(r2.X + r2.Width / 2f, r2.Y + r2.Height / 2f);
                    pgb.CenterColor = m_cBorderColorStart;
                    pgb.SurroundColors = new Color[] { m_cBorderColorEnd };
                    pgb.FocusScales = new PointF(0, 0);
                    pgb.Blend = blend;
                    g.FillPie(pgb, r2, 270f, 90f);

                    r2 = new Rectangle(m_oRenderBitmap.Width - 2 * m_iBorderThickness, m_oRenderBitmap.Height - 2 * m_iBorderThickness, 2 * m_iBorderThickness, 2 * m_iBorderThickness);
                    gPath = new System.Drawing.Drawing2D.GraphicsPath();
                    gPath.AddEllipse(r2);
                    pgb = new PathGradientBrush(gPath);
                    pgb.CenterPoint = new PointF(r2.X + r2.Width / 2f, r2.Y + r2.Height / 2f);
                    pgb.CenterColor = m_cBorderColorStart;
                    pgb.SurroundColors = new Color[] { m_cBorderColorEnd };
                    pgb.FocusScales = new PointF(0, 0);
                    pgb.Blend = blend;
                    g.FillPie(pgb, r2, 0f, 90f);

                    r2 = new Rectangle(0, m_oRenderBitmap.Height - 2 * m_iBorderThickness, 2 * m_iBorderThickness, 2 * m_iBorderThickness);
                    gPath = new System.Drawing.Drawing2D.GraphicsPath();
                    gPath.AddEllipse(r2);
                    pgb = new PathGradientBrush(gPath);
                    pgb.CenterPoint = new PointF(r2.X + r2.Width / 2f, r2.Y + r2.Height / 2f);
                    pgb.CenterColor = m_cBorderColorStart;
                    pgb.SurroundColors = new Color[] { m_cBorderColorEnd };
                    pgb.FocusScales = new PointF(0, 0);
                    pgb.Blend = blend;
                    g.FillPie(pgb, r2, 90f, 90f);

                    r2 = new Rectangle(0, 0, 2 * m_iBorderThickness, 2 * m_iBorderThickness);
                    gPath = new System.Drawing.Drawing2D.GraphicsPath();
                    gPath.AddEllipse(r2);
                    pgb = new PathGradientBrush(gPath);
                    pgb.CenterPoint = new PointF(r2.X + r2.Width / 2f, r2.Y + r2.Height / 2f);
                    pgb.CenterColor = m_cBorderColorStart;
                    pgb.SurroundColors = new Color[] { m_cBorderColorEnd };
                    pgb.FocusScales = new PointF(0, 0);
                    pgb.Blend = blend;
                    g.FillPie(pgb, r2, 180f, 90f);
                }
                else
                {
                    // Square corners: colours go end, start, end across the band, so the start
                    // colour sits in the middle of the border's width.
                    ColorBlend cblend = new ColorBlend();

                    cblend.Colors = new Color[] { m_cBorderColorEnd, m_cBorderColorStart, m_cBorderColorEnd };
                    float[] relativePositions = { 0.00f, 0.5f, 1.0f };
                    cblend.Positions = relativePositions;

                    Point[] pArray = new Point[3];

                    // The gradient runs only vertically over the t pixels ending at the bottom
                    // edge. Outside that span the brush's default tiling repeats it.
                    LinearGradientBrush b = new LinearGradientBrush(new Point(m_oRenderBitmap.Width / 2, m_oRenderBitmap.Height - m_iBorderThickness), new Point(m_oRenderBitmap.Width / 2, m_oRenderBitmap.Height), m_cBorderColorEnd, m_cBorderColorStart);
                    b.InterpolationColors = cblend;

                    // Top-right t by t corner square, filled as two triangles that meet on the
                    // diagonal from the outer corner (W,0) to the inner corner (W-t,t).
                    pArray[0].X = m_oRenderBitmap.Width - m_iBorderThickness;
                    pArray[0].Y = 0;
                    pArray[1].X = m_oRenderBitmap.Width;
                    pArray[1].Y = 0;
                    pArray[2].X = m_oRenderBitmap.Width - m_iBorderThickness;
                    pArray[2].Y = m_iBorderThickness;
                    g.FillPolygon(b, pArray);

                    pArray[0].X = m_oRenderBitmap.Width;
                    pArray[0].Y = 0;
                    pArray[1].X = m_oRenderBitmap.Width;
                    pArray[1].Y = m_iBorderThickness;
                    pArray[2].X = m_oRenderBitmap.Width - m_iBorderThickness;
                    pArray[2].Y = m_iBorderThickness;
                    g.FillPolygon(b, pArray);


                    // Bottom-right corner square, split along the diagonal from (W-t,H-t) to
                    // (W,H).
                    pArray[0].X = m_oRenderBitmap.Width;
                    pArray[0].Y = m_oRenderBitmap.Height - m_iBorderThickness;
                    pArray[1].X = m_oRenderBitmap.Width;
                    pArray[1].Y = m_oRenderBitmap.Height;
                    pArray[2].X = m_oRenderBitmap.Width - m_iBorderThickness;
                    pArray[2].Y = m_oRenderBitmap.Height - m_iBorderThickness;
                    g.FillPolygon(b, pArray);

                    pArray[0].X = m_oRenderBitmap.Width - m_iBorderThickness;
                    pArray[0].Y = m_oRenderBitmap.Height - m_iBorderThickness;
                    pArray[1].X = m_oRenderBitmap.Width;
                    pArray[1].Y = m_oRenderBitmap.Height;
                    pArray[2].X = m_oRenderBitmap.Width - m_iBorderThickness;
                    pArray[2].Y = m_oRenderBitmap.Height;
                    g.FillPolygon(b, pArray);

                    // Bottom-left corner square, split along the diagonal from (0,H) to (t,H-t).
                    pArray[0].X = 0;
                    pArray[0].Y = m_oRenderBitmap.Height;
                    pArray[1].X = m_iBorderThickness;
                    pArray[1].Y = m_oRenderBitmap.Height - m_iBorderThickness;
                    pArray[2].X = m_iBorderThickness;
                    pArray[2].Y = m_oRenderBitmap.Height;
                    g.FillPolygon(b, pArray);


                    pArray[0].X = 0;
                    pArray[0].Y = m_oRenderBitmap.Height;
                    pArray[1].X = m_iBorderThickness;
                    pArray[1].Y = m_oRenderBitmap.Height - m_iBorderThickness;
                    pArray[2].X = 0;
                    pArray[2].Y = m_oRenderBitmap.Height - m_iBorderThickness;
                    g.FillPolygon(b, pArray);


                    // Top-left corner square, split along the diagonal from (0,0) to (t,t).
                    pArray[0].X = m_iBorderThickness;
                    pArray[0].Y = m_iBorderThickness;
                    pArray[1].X = 0;
                    pArray[1].Y = 0;
                    pArray[2].X = 0;
                    pArray[2].Y = m_iBorderThickness;
                    g.FillPolygon(b, pArray);


                    pArray[0].X = m_iBorderThickness;
                    pArray[0].Y = m_iBorderThickness;
                    pArray[1].X = 0;
                    pArray[1].Y = 0;
                    pArray[2].X = m_iBorderThickness;
                    pArray[2].Y = 0;
                    g.FillPolygon(b, pArray);

                }
            }
            // A fade is applied only for a positive percentage, and after the border, so it
            // affects the border as well as the fill.
            if (m_iBorderFadePercent > 0)
            {
                ApplyFade(m_oRenderBitmap, true, true);
            }

            // The Graphics wraps m_oRenderBitmap, so it is disposed here once every drawing step
            // above is done.
            g.Dispose();
            g = null;
        }
    }
}
