/*
 * A pie (circle sector) drawing object. Its centre is the first point, and the shape is set by a
 * radius and two angles in degrees rather than by width and height. Setting the second point fixes
 * angle 1 and the radius; setting the third fixes angle 2, lifted by 360 when needed so it is not
 * below angle 1, and the radius again. Getting either point rebuilds it by rotating a point one
 * radius along +X about the centre. The angles and radius are saved as truncated integers, the
 * angles in tenths of a degree. Rendering draws a gradient border, two guide lines for the
 * straight edges, and either a fill or a transparent interior.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using FantasyMaps.MapClasses;

namespace FantasyMaps.DrawingClasses
{
    class D_Pie : D_Generic
    {
        protected double m_fAngle1; //in deg
        protected double m_fAngle2; //in deg
        /// <summary>
        /// The distance from the centre to whichever of the second or third point was set last;
        /// both setters overwrite it.
        /// </summary>
        protected double m_fRadius;

        override public void SetSecondPoint(Point p)
        {
            Point p1 = GetFirstPoint();
            // Passes the Y difference first and then the X difference.
            m_fAngle1 = DrawTrasformation.P2P_AngleDeg(p.Y - p1.Y, p.X - p1.X);
            m_fRadius = DrawTrasformation.P2P_Distance(p, p1);
            OnChangeXY2();
        }

        override public Point GetSecondPoint()
        {
            Point p = GetFirstPoint();
            // The radius is truncated before rotating, so a radius of 5.7 about (10,10) starts
            // from (15,10) and is then turned by angle 1 in radians.
            return DrawTrasformation.GetRotatedPoint(new Point(p.X + (int)m_fRadius, p.Y), p, m_fAngle1 * Math.PI / 180);
        }

        override public Point GetThirdPoint()
        {
            Point p = GetFirstPoint();
            return DrawTrasformation.GetRotatedPoint(new Point(p.X + (int)m_fRadius, p.Y), p, m_fAngle2 * Math.PI / 180);

        }

        override public void SetThirdPoint(Point p)
        {
            Point p1 = GetFirstPoint();
            m_fAngle2 = DrawTrasformation.P2P_AngleDeg(p.Y - p1.Y, p.X - p1.X);
            // keep the second angle past the first one
            if (m_fAngle2 < m_fAngle1)
                m_fAngle2 += 360;
            m_fRadius = DrawTrasformation.P2P_Distance(p, p1);
            OnChangeXY2();
        }

        public double GetAngle1()
        {
            return m_fAngle1;
        }

        public double GetAngle2()
        {
            return m_fAngle2;
        }

        public D_Pie()
        {
            m_sName = "Pie";
            m_oGME = new INS_Cone(this);
            m_oDME = new DragManagementEngine.GRB_Cone(this);
        }

        public D_Pie(int X, int Y) : base(X, Y)
        {
            m_sName = "Pie";
            m_iWidth = 0;
            m_iHeight = 0;
            m_oGME = new INS_Cone(this);
            m_oDME = new DragManagementEngine.GRB_Cone(this);
        }

        public D_Pie(int X, int Y, int Width, int Height) : base(X, Y)
        {
            m_sName = "Pie";
            m_iWidth = Width;
            m_iHeight = Height;
            m_oGME = new INS_Cone(this);
            m_oDME = new DragManagementEngine.GRB_Cone(this);
        }

        /// <summary>
        /// Angles and radius are copied only from another pie; from any other source they keep
        /// their current values.
        /// </summary>
        public override void CopyDrawingProperties(DrawingObject src)
        {
            base.CopyDrawingProperties(src);
            if (src is D_Pie)
            {
                m_fAngle1 = ((D_Pie)src).m_fAngle1;
                m_fAngle2 = ((D_Pie)src).m_fAngle2;
                m_fRadius = ((D_Pie)src).m_fRadius;
            }
        }

        override public void SaveXML_body(Sequencer seq, string Filename, XmlWriter writer)
        {
            base.SaveXML_body(seq, Filename, writer);
            // Stored as whole tenths of a degree, so 45.67° is written as 456 and reads back as
            // 45.6; the radius drops its fraction.
            writer.WriteElementString("Angle1", ((int)(m_fAngle1 * 10)).ToString());
            writer.WriteElementString("Angle2", ((int)(m_fAngle2 * 10)).ToString());
            writer.WriteElementString("Radius", ((int)m_fRadius).ToString());
        }

        override public void ReadXML_Body(Sequencer seq, string Filename, XmlReader reader)
        {
            base.ReadXML_Body(seq, Filename, reader);
            // Each element is read only if the reader is on it. Reading moves past the element, so
            // the checks must follow the save order, and a missing element leaves its field
            // unchanged.
            if (reader.Name == "Angle1")
                m_fAngle1 = ((double)reader.ReadElementContentAsInt("Angle1", ""))/10;
            if (reader.Name == "Angle2")
                m_fAngle2 = ((double)reader.ReadElementContentAsInt("Angle2", ""))/10;
            if (reader.Name == "Radius")
                m_fRadius = reader.ReadElementContentAsInt("Radius", "");
        }

        override public bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            if (m_bInvisible == true)
                return false;
            Point p = new Point(MapX, MapY);
            DT.MtS_P(p);
            // Tests the distance from GetCenterPoint against the radius, while the angle below is
            // measured from the first point.
            if (DrawTrasformation.P2P_Distance(GetCenterPoint(), p) <= m_fRadius)
            {
                Point p1 = GetFirstPoint();
                double angle = DrawTrasformation.P2P_AngleDeg(MapY - p1.Y, MapX - p1.X);
                double Ang1 = GetAngle1();
                double Ang2 = GetAngle2();
                if (angle <= Ang2 && angle >= Ang1)
                    return true;
                // A negative angle gets a second try after adding 360, so -60 counts as 300 and
                // matches a sector from 250 to 320.
                if (angle < 0)
                    angle += 360;
                if (angle <= Ang2 && angle >= Ang1)
                    return true;
            }
            // While selected, a hit on the drag engine also counts.
            if (m_bSelected == true && m_oDME.HitTest(DT, MapX, MapY) == true)
                return true;
            return false;
        }

        /// <summary>
        /// Same sector test as HitTest, but with the distance taken from the first point and with
        /// no visibility or selection check.
        /// </summary>
        override public bool PointInside(Point p)
        {
            Point p1 = GetFirstPoint();
            if (DrawTrasformation.P2P_Distance(p1, p) <= m_fRadius)
            {
                double angle = DrawTrasformation.P2P_AngleDeg(p.Y - p1.Y, p.X - p1.X);
                double Ang1 = GetAngle1();
                double Ang2 = GetAngle2();
                // Lifts angle 2 above angle 1 here as well, in case the fields were set without
                // SetThirdPoint, for example by ReadXML_Body.
                if (Ang2 < Ang1)
                    Ang2 += 360;
                if (angle <= Ang2 && angle >= Ang1)
                    return true;
                if (angle < 0)
                    angle += 360;
                if (angle <= Ang2 && angle >= Ang1)
                    return true;
            }
            return false;
        }

        override public bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            return base.GetPropertyPanelVisible(id) |
                    id == PropertyPanel_Id.COORDS ||
                    id == PropertyPanel_Id.BORDER ||
                    id == PropertyPanel_Id.FILL ||
                    id == PropertyPanel_Id.FILTERS ||
                    id == PropertyPanel_Id.EFFECTS;
        }

        /// <summary>
        /// A square of side twice the truncated radius, centred on the first point: centre (50,40)
        /// and radius 20 give (30,20,40,40).
        /// </summary>
        override public Rectangle GetContainingRectangle()
        {
            Point p = GetFirstPoint();
            int radius = (int)GetRadius();
            return new Rectangle(p.X - radius, p.Y - radius, 2 * radius, 2 * radius);
        }

        override public void UpdateRenderBitmap()
        {
            // A radius under 2 clears the render bitmap.
            if (m_fRadius < 2)
            {
                ResetRenderBitmap();
                return;
            }
            int bthd = m_iBorderThickness / 2;
            // The side is twice the radius plus half the border thickness: radius 30 and thickness
            // 8 give 64x64, an outer rectangle of 63x63, an inner one of (8,8) 47x47 and a mid one
            // of (4,4) 55x55.
            m_oRenderBitmap = new Bitmap((int)(2 * GetRadius()) + bthd, (int)(2 * GetRadius()) + bthd);
            Graphics thegraphics = Graphics.FromImage(m_oRenderBitmap);
            Rectangle positiveRectOuter = new Rectangle(0, 0, m_oRenderBitmap.Width-1, m_oRenderBitmap.Height-1);
            Rectangle positiveRectInner = new Rectangle(positiveRectOuter.X, positiveRectOuter.Y, positiveRectOuter.Width, positiveRectOuter.Height);
            positiveRectInner.Inflate(new Size(-1 * m_iBorderThickness, -1 * m_iBorderThickness));
            Rectangle positiveRectMid = new Rectangle(positiveRectOuter.X, positiveRectOuter.Y, positiveRectOuter.Width, positiveRectOuter.Height);
            positiveRectMid.Inflate(new Size(-1 * bthd, -1 * bthd));
            // The gradient centre comes from the mid rectangle's size only; in the example above
            // it is (27.5,27.5).
            PointF p0 = new PointF((float)positiveRectMid.Width / 2.0f, (float)positiveRectMid.Height / 2.0f);
            double Ang1 = GetAngle1();
            double Ang2 = GetAngle2();
            // The sweep is angle 1 minus angle 2, wrapped into positive: angles of 30 and 120 give
            // -90 and then 270.
            double width_angle_deg = Ang1 - Ang2;
            if (width_angle_deg < 0)
                width_angle_deg += 360;
            if (positiveRectMid.Width == 0)
                positiveRectMid.Width = 1;
            if (positiveRectMid.Height == 0)
                positiveRectMid.Height = 1;
            Point p1 = GetFirstPoint();
            Point p2 = GetSecondPoint();
            Point p3 = GetThirdPoint();
            if (this.LineStyle != LINE_STYLE.None)
            {
                // A local transformation, sized to the bitmap, centred on it and set to zoom 100,
                // lets the guide lines draw in bitmap pixel coordinates.
                DrawTrasformation r = new DrawTrasformation();
                r.SetPanelSize(m_oRenderBitmap.Size);
                r.SetDrawCenter(m_oRenderBitmap.Width / 2, m_oRenderBitmap.Height / 2);
                r.SetZoom(100);
                GraphicsPath gp = new GraphicsPath();
                // Without rotation the gradient follows the mid ellipse; with rotation it follows
                // an arc of the outer rectangle over the sweep.
                if (m_iRotAngle == 0)
                    gp.AddEllipse(positiveRectMid);
                else
                    gp.AddArc(positiveRectOuter, (float)Ang1, (float)width_angle_deg);
                PathGradientBrush pgb = new PathGradientBrush(gp);
                pgb.CenterPoint = p0;
                pgb.CenterColor = m_cBorderColorStart;
                pgb.SurroundColors = new Color[] { m_cBorderColorEnd };
                pgb.FocusScales = new PointF(((float)positiveRectInner.Width / (float)positiveRectOuter.Width), (float)positiveRectInner.Height / (float)positiveRectOuter.Height);
                // A sweep of 0 fills the whole ellipse; otherwise a pie starting at angle 2 is
                // filled.
                if (width_angle_deg == 0)
                    thegraphics.FillEllipse(pgb, positiveRectOuter);
                else
                    thegraphics.FillPie(pgb, positiveRectOuter, (float)Ang2, (float)width_angle_deg);
                // The straight edges are drawn only for a partial sector. One line object is drawn
                // from the bitmap centre along the centre-to-second-point vector, then its size is
                // changed to the centre-to-third-point vector and it is drawn again.
                if (width_angle_deg != 0 && width_angle_deg != 360)
                {
                    D_Line GuideLine1 = new D_Line(m_oRenderBitmap.Width / 2, m_oRenderBitmap.Height / 2, p2.X - p1.X, p2.Y - p1.Y);
                    GuideLine1.CopyDrawingProperties(this);
                    GuideLine1.LineStartStyle = DrawingObject.LINE_STARTEND_STYLE.Square;
                    GuideLine1.LineEndStyle = DrawingObject.LINE_STARTEND_STYLE.Square;
                    // The line gets no fade of its own, because fading is applied once to the
                    // whole bitmap at the end.
                    GuideLine1.BorderFadePercent = 0;
                    GuideLine1.Draw(r, thegraphics, false);
                    GuideLine1.Width = p3.X - p1.X;
                    GuideLine1.Height = p3.Y - p1.Y;
                    GuideLine1.Draw(r, thegraphics, false);
                }
            }
            if (this.FillStyle == DrawingObject.FILL_STYLE.None)
            {
                // SourceCopy lets the transparent brush clear the inner sector; under SourceOver
                // an alpha-0 fill would change nothing.
                Brush by = new SolidBrush(Color.FromArgb(0, 0, 0, 0));
                thegraphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                thegraphics.FillPie(by, positiveRectInner, (float)Ang2, (float)width_angle_deg);
                thegraphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            }
            else
            {
                Brush brBack = DRW_FillConfig.GetBrush(this, m_oRenderBitmap.Size);
                if (brBack != null)
                    thegraphics.FillPie(brBack, positiveRectInner, (float)Ang1, -1 * (float)width_angle_deg);
            }
            if (m_iBorderFadePercent > 0)
            {
                ApplyFade(m_oRenderBitmap, true, true);
            }
            thegraphics.Dispose();
        }
    }
}
