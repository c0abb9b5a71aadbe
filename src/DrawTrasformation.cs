using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FantasyMaps
{
    /// <summary>
    /// Map to screen transformation of one view: the map point m_pDrawCenter is shown at the
    /// centre of the panel, scaled by m_iZoom percent. MtS_* go from map to screen, StM_* back.
    /// The static members are the geometry and handle drawing helpers shared by the objects and
    /// their drag engines.
    /// </summary>
    public class DrawTrasformation
    {
        /// <summary>
        /// Half side of the square handles in screen pixels: a handle covers the point +-4, and
        /// a click within the same +-4 hits it.
        /// </summary>
        private const int SELECTION_SQUARE_HALF = 4;

        /// <summary>
        /// Radius in screen pixels of the round (rotation) handle.
        /// </summary>
        private const int SELECTION_CIRCLE_RADIUS = 5;

        private const int MIN_ZOOM = 10;
        private const int MAX_ZOOM = 800;

        /// <summary>
        /// ShuffleSegment stops splitting after this many levels, whatever the threshold.
        /// </summary>
        private const int SHUFFLE_MAX_DEPTH = 10;

        protected Size m_oPanelSize = new Size(0, 0);
        protected Size m_oDocumentSize = new Size(0, 0);
        protected Point m_pDrawCenter = new Point(0, 0);
        protected int m_iZoom = 100;

        public DrawTrasformation()
        {
        }

        // VIEW ----------------------------------------------------------------------------------

        public void SetPanelSize(Size s)
        {
            m_oPanelSize = s;
        }

        public void SetDocumentSize(Size s)
        {
            m_oDocumentSize = s;
        }

        public Size GetDocumentSize()
        {
            return m_oDocumentSize;
        }

        public void SetDrawCenter(int x, int y)
        {
            m_pDrawCenter = new Point(x, y);
        }

        public void SetDrawCenter(Point p)
        {
            m_pDrawCenter = p;
        }

        public void SetDrawCenterX(int x)
        {
            m_pDrawCenter.X = x;
        }

        public void SetDrawCenterY(int y)
        {
            m_pDrawCenter.Y = y;
        }

        public int GetDrawCenterX()
        {
            return m_pDrawCenter.X;
        }

        public int GetDrawCenterY()
        {
            return m_pDrawCenter.Y;
        }

        /// <summary>
        /// Draw centre X as a percentage of the document width, so it can be restored after a
        /// resize with SetDrawCenterPercent.
        /// </summary>
        public float GetDrawCenterXPerc()
        {
            return m_pDrawCenter.X * 100f / m_oDocumentSize.Width;
        }

        public float GetDrawCenterYPerc()
        {
            return m_pDrawCenter.Y * 100f / m_oDocumentSize.Height;
        }

        public void SetDrawCenterPercent(float x, float y)
        {
            m_pDrawCenter.X = (int)Math.Round(x * m_oDocumentSize.Width / 100f);
            m_pDrawCenter.Y = (int)Math.Round(y * m_oDocumentSize.Height / 100f);
        }

        public void CenterDrawCenter()
        {
            m_pDrawCenter = new Point(m_oDocumentSize.Width / 2, m_oDocumentSize.Height / 2);
        }

        // ZOOM ----------------------------------------------------------------------------------

        public void SetZoom(int zoom)
        {
            m_iZoom = zoom;
        }

        public int GetZoom()
        {
            return m_iZoom;
        }

        /// <summary>
        /// Zoom as a scale factor: 100% gives 1.0.
        /// </summary>
        public float GetZoomF()
        {
            return m_iZoom / 100f;
        }

        /// <summary>
        /// Steps of 10% up to 100% and of 50% above it, never past MAX_ZOOM; DecreaseZoom walks
        /// the same steps back, so one wheel notch in and one out return to the same zoom.
        /// </summary>
        public void IncreaseZoom()
        {
            m_iZoom += (m_iZoom < 100) ? 10 : 50;
            if (m_iZoom > MAX_ZOOM)
            {
                m_iZoom = MAX_ZOOM;
            }
        }

        public void DecreaseZoom()
        {
            m_iZoom -= (m_iZoom <= 100) ? 10 : 50;
            if (m_iZoom < MIN_ZOOM)
            {
                m_iZoom = MIN_ZOOM;
            }
        }

        // MAP TO SCREEN -------------------------------------------------------------------------

        public int MtS_X(int x)
        {
            return (int)Math.Round((x - m_pDrawCenter.X) * (double)m_iZoom / 100.0) + m_oPanelSize.Width / 2;
        }

        public int MtS_Y(int y)
        {
            return (int)Math.Round((y - m_pDrawCenter.Y) * (double)m_iZoom / 100.0) + m_oPanelSize.Height / 2;
        }

        public Point MtS_P(Point p)
        {
            return new Point(MtS_X(p.X), MtS_Y(p.Y));
        }

        public Point MtS_P(int x, int y)
        {
            return new Point(MtS_X(x), MtS_Y(y));
        }

        /// <summary>
        /// Both corners are transformed, so a rectangle with a negative width or height keeps
        /// its sign.
        /// </summary>
        public Rectangle MtS_R(Rectangle r)
        {
            int x1 = MtS_X(r.X);
            int y1 = MtS_Y(r.Y);
            int x2 = MtS_X(r.X + r.Width);
            int y2 = MtS_Y(r.Y + r.Height);
            return new Rectangle(x1, y1, x2 - x1, y2 - y1);
        }

        public int MtS_Distance(int d)
        {
            return (int)Math.Round(d * (double)m_iZoom / 100.0);
        }

        // SCREEN TO MAP -------------------------------------------------------------------------

        public int StM_X(int x)
        {
            return (int)Math.Round((x - m_oPanelSize.Width / 2) * 100.0 / m_iZoom) + m_pDrawCenter.X;
        }

        public int StM_Y(int y)
        {
            return (int)Math.Round((y - m_oPanelSize.Height / 2) * 100.0 / m_iZoom) + m_pDrawCenter.Y;
        }

        public Point StM_P(Point p)
        {
            return new Point(StM_X(p.X), StM_Y(p.Y));
        }

        public Rectangle StM_R(Rectangle r)
        {
            int x1 = StM_X(r.X);
            int y1 = StM_Y(r.Y);
            int x2 = StM_X(r.X + r.Width);
            int y2 = StM_Y(r.Y + r.Height);
            return new Rectangle(x1, y1, x2 - x1, y2 - y1);
        }

        public int StM_Distance(int d)
        {
            return (int)Math.Round(d * 100.0 / m_iZoom);
        }

        // DISTANCES AND ANGLES ------------------------------------------------------------------

        /// <summary>
        /// Distance rounded to whole units.
        /// </summary>
        public static int P2P_Distance(Point a, Point b)
        {
            return (int)Math.Round(P2P_DistanceD(a, b));
        }

        private static double P2P_DistanceD(Point a, Point b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Direction from a to b in radians, 0 to 2*PI, growing clockwise on screen (y down).
        /// </summary>
        public static double P2P_Angle(Point a, Point b)
        {
            double ang = Math.Atan2(b.Y - a.Y, b.X - a.X);
            if (ang < 0)
            {
                ang += 2 * Math.PI;
            }
            return ang;
        }

        /// <summary>
        /// Angle of the vector (dx, dy) in degrees, -180 to 180 (Atan2 order: dy first).
        /// </summary>
        public static double P2P_AngleDeg(int dy, int dx)
        {
            return Math.Atan2(dy, dx) * 180.0 / Math.PI;
        }

        /// <summary>
        /// Distance from p to the segment s1-s2 (to the nearer end when the foot of the
        /// perpendicular falls outside the segment).
        /// </summary>
        public static double P2S_Distance(Point p, Point s1, Point s2)
        {
            double sx = s2.X - s1.X;
            double sy = s2.Y - s1.Y;
            double len2 = sx * sx + sy * sy;
            if (len2 == 0)
            {
                return P2P_DistanceD(p, s1);
            }
            double t = ((p.X - s1.X) * sx + (p.Y - s1.Y) * sy) / len2;
            if (t < 0)
            {
                t = 0;
            }
            if (t > 1)
            {
                t = 1;
            }
            double fx = s1.X + t * sx - p.X;
            double fy = s1.Y + t * sy - p.Y;
            return Math.Sqrt(fx * fx + fy * fy);
        }

        public static Point NearestPointin3(Point p, Point a, Point b, Point c)
        {
            Point nearest = a;
            double d = P2P_DistanceD(p, a);
            if (P2P_DistanceD(p, b) < d)
            {
                nearest = b;
                d = P2P_DistanceD(p, b);
            }
            if (P2P_DistanceD(p, c) < d)
            {
                nearest = c;
            }
            return nearest;
        }

        // RECTANGLES AND CENTRES ----------------------------------------------------------------

        /// <summary>
        /// Rectangle with positive size spanned by two corners given in any order.
        /// </summary>
        public static Rectangle P2P_Rectangle(Point a, Point b)
        {
            return new Rectangle(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y));
        }

        public static Rectangle GetPositiveRectangle(Rectangle r)
        {
            return P2P_Rectangle(new Point(r.X, r.Y), new Point(r.X + r.Width, r.Y + r.Height));
        }

        public static Point GetCenterPoint(Rectangle r)
        {
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        public static Point GetCenterPoint(Point a, Point b)
        {
            return new Point((a.X + b.X) / 2, (a.Y + b.Y) / 2);
        }

        public static PointF GetCenterPointF(Rectangle r)
        {
            return new PointF(r.X + r.Width / 2f, r.Y + r.Height / 2f);
        }

        // ROTATIONS -----------------------------------------------------------------------------

        private static Point RotateAround(double x, double y, double cx, double cy, double angle)
        {
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            double dx = x - cx;
            double dy = y - cy;
            return new Point((int)Math.Round(cx + dx * cos - dy * sin), (int)Math.Round(cy + dx * sin + dy * cos));
        }

        /// <summary>
        /// Turns p about center by angle radians, clockwise on screen like
        /// Graphics.RotateTransform, so the point (center.X + r, center.Y) turned by a lands at
        /// P2P_AngleDeg = a in degrees.
        /// </summary>
        public static Point GetRotatedPoint(Point p, Point center, double angle)
        {
            return RotateAround(p.X, p.Y, center.X, center.Y, angle);
        }

        /// <summary>
        /// The four corners of r (upper-left, upper-right, lower-right, lower-left) turned about
        /// the centre of r by angle radians.
        /// </summary>
        public static Point[] GetRotatedPolygon(Rectangle r, double angle)
        {
            double cx = r.X + r.Width / 2.0;
            double cy = r.Y + r.Height / 2.0;
            Point[] pts = new Point[4];
            pts[0] = RotateAround(r.X, r.Y, cx, cy, angle);
            pts[1] = RotateAround(r.X + r.Width, r.Y, cx, cy, angle);
            pts[2] = RotateAround(r.X + r.Width, r.Y + r.Height, cx, cy, angle);
            pts[3] = RotateAround(r.X, r.Y + r.Height, cx, cy, angle);
            return pts;
        }

        /// <summary>
        /// The band around the segment start-end reaching width units on each side of it (the
        /// ends are not extended).
        /// </summary>
        public static Point[] GetRotatedRectangle(Point start, Point end, int width)
        {
            double len = P2P_DistanceD(start, end);
            double nx = 0;
            double ny = 0;
            if (len > 0)
            {
                nx = -(end.Y - start.Y) / len * width;
                ny = (end.X - start.X) / len * width;
            }
            Point[] pts = new Point[4];
            pts[0] = new Point((int)Math.Round(start.X + nx), (int)Math.Round(start.Y + ny));
            pts[1] = new Point((int)Math.Round(end.X + nx), (int)Math.Round(end.Y + ny));
            pts[2] = new Point((int)Math.Round(end.X - nx), (int)Math.Round(end.Y - ny));
            pts[3] = new Point((int)Math.Round(start.X - nx), (int)Math.Round(start.Y - ny));
            return pts;
        }

        /// <summary>
        /// Focus of the ellipse inscribed in r (a positive rectangle), on its longer axis: the
        /// left or upper one when first is true. The sum of the distances to the two foci is the
        /// longer side.
        /// </summary>
        public static Point GetEllipseFocus(Rectangle r, bool first)
        {
            double a = Math.Max(r.Width, r.Height) / 2.0;
            double b = Math.Min(r.Width, r.Height) / 2.0;
            double c = Math.Sqrt(a * a - b * b);
            if (!first)
            {
                c = -c;
            }
            double cx = r.X + r.Width / 2.0;
            double cy = r.Y + r.Height / 2.0;
            if (r.Width >= r.Height)
            {
                return new Point((int)Math.Round(cx - c), (int)Math.Round(cy));
            }
            return new Point((int)Math.Round(cx), (int)Math.Round(cy - c));
        }

        // INSIDE TESTS --------------------------------------------------------------------------

        /// <summary>
        /// True when v lies between a and b, ends included, in either order.
        /// </summary>
        public static bool Inside(int v, int a, int b)
        {
            return v >= Math.Min(a, b) && v <= Math.Max(a, b);
        }

        /// <summary>
        /// r may have a negative size (a selection dragged up or left); edges count as inside.
        /// </summary>
        public static bool InsideRectangle(Point p, Rectangle r)
        {
            return Inside(p.X, r.X, r.X + r.Width) && Inside(p.Y, r.Y, r.Y + r.Height);
        }

        /// <summary>
        /// Even-odd rule; the polygon is closed implicitly (a repeated first point does no harm).
        /// </summary>
        public static bool InsidePolygon(Point[] poly, Point p)
        {
            bool inside = false;
            int n = poly.Length;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                if ((poly[i].Y > p.Y) != (poly[j].Y > p.Y))
                {
                    double xCross = poly[j].X + (double)(p.Y - poly[j].Y) * (poly[i].X - poly[j].X) / (poly[i].Y - poly[j].Y);
                    if (p.X < xCross)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }

        /// <summary>
        /// Inside when the distances from p to the two foci add up to at most distance.
        /// </summary>
        public static bool InsideEllipse(Point p, Point f1, Point f2, float distance)
        {
            return P2P_DistanceD(p, f1) + P2P_DistanceD(p, f2) <= distance;
        }

        /// <summary>
        /// True when r (any sign) shares a point with the ellipse inscribed in ellipseBound:
        /// the point of r nearest to the ellipse centre is tested against the ellipse.
        /// </summary>
        public static bool RectangleHitsEllipse(Rectangle r, Rectangle ellipseBound)
        {
            Rectangle pr = GetPositiveRectangle(r);
            Rectangle eb = GetPositiveRectangle(ellipseBound);
            double cx = eb.X + eb.Width / 2.0;
            double cy = eb.Y + eb.Height / 2.0;
            double a = eb.Width / 2.0;
            double b = eb.Height / 2.0;
            double nx = Math.Max(pr.Left, Math.Min(cx, pr.Right));
            double ny = Math.Max(pr.Top, Math.Min(cy, pr.Bottom));
            double ex = (nx - cx) / a;
            double ey = (ny - cy) / b;
            return ex * ex + ey * ey <= 1.0;
        }

        // HIT TESTS ON SCREEN -------------------------------------------------------------------

        public static bool HitTestLine(Point p, Point a, Point b, int tolerance)
        {
            return P2S_Distance(p, a, b) <= tolerance;
        }

        public static bool HitTestSelectionSquare(Point p, Point square)
        {
            return HitTestSelectionSquare(p.X, p.Y, square.X, square.Y);
        }

        /// <summary>
        /// True when (x, y) lies on the handle square drawn by DrawSelectionSquare at (sx, sy).
        /// </summary>
        public static bool HitTestSelectionSquare(int x, int y, int sx, int sy)
        {
            return Math.Abs(x - sx) <= SELECTION_SQUARE_HALF && Math.Abs(y - sy) <= SELECTION_SQUARE_HALF;
        }

        public static bool HitTestSelectionCircle(Point p, Point c)
        {
            return HitTestSelectionCircle(p.X, p.Y, c.X, c.Y);
        }

        public static bool HitTestSelectionCircle(int x, int y, int cx, int cy)
        {
            int dx = x - cx;
            int dy = y - cy;
            return dx * dx + dy * dy <= SELECTION_CIRCLE_RADIUS * SELECTION_CIRCLE_RADIUS;
        }

        // RANDOM SHAPES -------------------------------------------------------------------------

        /// <summary>
        /// p moved by a random offset in [-dx/2, dx/2) and [-dy/2, dy/2).
        /// </summary>
        public static Point RandomizePoint(Point p, int dx, int dy, MyRandom rnd)
        {
            return new Point(p.X + rnd.Next(dx) - dx / 2, p.Y + rnd.Next(dy) - dy / 2);
        }

        /// <summary>
        /// Midpoint displacement: a segment longer than threshold is split at its middle, moved
        /// sideways by up to amplitude percent of its length, and both halves are split again.
        /// Returns the points from a to b, both included.
        /// </summary>
        public static List<Point> ShuffleSegment(Point a, Point b, int threshold, int amplitude, int depth, MyRandom rnd)
        {
            List<Point> result = new List<Point>();
            double len = P2P_DistanceD(a, b);
            if (len <= threshold || len < 2 || depth >= SHUFFLE_MAX_DEPTH)
            {
                result.Add(a);
                result.Add(b);
                return result;
            }

            double shift = (rnd.NextDouble() * 2 - 1) * len * amplitude / 100.0;
            // unit normal of the segment
            double nx = -(b.Y - a.Y) / len;
            double ny = (b.X - a.X) / len;
            Point mid = new Point((int)Math.Round((a.X + b.X) / 2.0 + nx * shift), (int)Math.Round((a.Y + b.Y) / 2.0 + ny * shift));

            List<Point> first = ShuffleSegment(a, mid, threshold, amplitude, depth + 1, rnd);
            List<Point> second = ShuffleSegment(mid, b, threshold, amplitude, depth + 1, rnd);
            result.AddRange(first);
            // mid closes the first half and opens the second
            second.RemoveAt(0);
            result.AddRange(second);
            return result;
        }

        // DRAWING -------------------------------------------------------------------------------

        public static void DrawSelectionSquare(Graphics g, Point p)
        {
            DrawSelectionSquare(g, p, Color.White);
        }

        /// <summary>
        /// Square handle filled with c and outlined in black, covering p +- SELECTION_SQUARE_HALF.
        /// </summary>
        public static void DrawSelectionSquare(Graphics g, Point p, Color c)
        {
            Rectangle r = new Rectangle(p.X - SELECTION_SQUARE_HALF, p.Y - SELECTION_SQUARE_HALF, 2 * SELECTION_SQUARE_HALF, 2 * SELECTION_SQUARE_HALF);
            using (Brush b = new SolidBrush(c))
            {
                g.FillRectangle(b, r);
            }
            using (Pen pen = new Pen(Color.Black))
            {
                g.DrawRectangle(pen, r);
            }
        }

        /// <summary>
        /// Round handle (rotation) of radius SELECTION_CIRCLE_RADIUS centred on p.
        /// </summary>
        public static void DrawSelctionCircle(Graphics g, Point p)
        {
            Rectangle r = new Rectangle(p.X - SELECTION_CIRCLE_RADIUS, p.Y - SELECTION_CIRCLE_RADIUS, 2 * SELECTION_CIRCLE_RADIUS, 2 * SELECTION_CIRCLE_RADIUS);
            using (Brush b = new SolidBrush(Color.Yellow))
            {
                g.FillEllipse(b, r);
            }
            using (Pen pen = new Pen(Color.Black))
            {
                g.DrawEllipse(pen, r);
            }
        }

        /// <summary>
        /// Small diagonal cross of colour c centred on p.
        /// </summary>
        public static void DrawLocationCross(Graphics g, Point p, Color c)
        {
            using (Pen pen = new Pen(c))
            {
                g.DrawLine(pen, p.X - 3, p.Y - 3, p.X + 3, p.Y + 3);
                g.DrawLine(pen, p.X - 3, p.Y + 3, p.X + 3, p.Y - 3);
            }
        }

        private static Pen CreateBulkPen(Brush b, int size, bool roundedStart, bool roundedEnd)
        {
            Pen pen = new Pen(b, size);
            pen.StartCap = roundedStart ? LineCap.Round : LineCap.Flat;
            pen.EndCap = roundedEnd ? LineCap.Round : LineCap.Flat;
            return pen;
        }

        /// <summary>
        /// Fills the band of width size along start-end with b; a rounded end gets a half disc
        /// of diameter size.
        /// </summary>
        public static void DrawBulkRect(Graphics g, Point start, Point end, int size, Brush b, bool roundedStart, bool roundedEnd)
        {
            using (Pen pen = CreateBulkPen(b, size, roundedStart, roundedEnd))
            {
                g.DrawLine(pen, start, end);
            }
        }

        /// <summary>
        /// Makes the same band as DrawBulkRect fully transparent.
        /// </summary>
        public static void EraseBulkRect(Graphics g, Point start, Point end, int size, bool roundedStart, bool roundedEnd)
        {
            CompositingMode oldMode = g.CompositingMode;
            g.CompositingMode = CompositingMode.SourceCopy;
            using (Brush b = new SolidBrush(Color.Transparent))
            {
                using (Pen pen = CreateBulkPen(b, size, roundedStart, roundedEnd))
                {
                    g.DrawLine(pen, start, end);
                }
            }
            g.CompositingMode = oldMode;
        }

        /// <summary>
        /// Draws src onto dst centred on origin, turned by angle degrees and scaled by scale.
        /// origin and center are in the same (map) coordinates, center being the point that
        /// falls at the middle of dst.
        /// </summary>
        public static void DrawBitmapInGraphics(Bitmap dst, Point center, Bitmap src, Point origin, int angle, float scale)
        {
            using (Graphics g = Graphics.FromImage(dst))
            {
                g.TranslateTransform(origin.X - center.X + dst.Width / 2f, origin.Y - center.Y + dst.Height / 2f);
                g.RotateTransform(angle);
                g.ScaleTransform(scale, scale);
                g.DrawImage(src, -src.Width / 2f, -src.Height / 2f, src.Width, src.Height);
            }
        }
    }
}
