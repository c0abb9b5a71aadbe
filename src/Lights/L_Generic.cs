/*
 * Defines lights placed on the map as drawing objects: a base class holding color, intensity and
 * fade with copy and XML persistence, and circular and pie-shaped lights. For a map pixel,
 * ActivateLight returns the original color when the light is invisible or the pixel is outside its
 * radius; otherwise it blends the light color in through F_GenericFilter.MergeColors with an
 * intensity that drops linearly across an outer fade band. L_Pie keeps its shape as two angles in
 * degrees plus a radius and derives its second and third points from them. Each class writes its
 * XML fields after the base fields and reads them back in the same order.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using FantasyMaps.DragManagementEngine;
using FantasyMaps.DrawingClasses;
using FantasyMaps.Filters;

namespace FantasyMaps.Lights
{
    public class L_Generic : DrawingObject
    {
        protected Color m_cLightColor;
        protected int m_iIntensity;
        /// <summary>
        /// Percentage of the radius, measured inward from the edge, over which the light fades out;
        /// 100 ramps all the way from the center, 0 gives a hard edge.
        /// </summary>
        protected int m_iFade;

        public void SetIntensity(int Intensity)
        {
            this.m_iIntensity = Intensity;
        }
        public int GetIntensity()
        {
            return this.m_iIntensity;
        }
        public void SetLightColor(Color lightColor)
        {
            this.m_cLightColor = lightColor;
        }
        public Color GetLightcolor()
        {
            return this.m_cLightColor;
        }
        public void SetFade(int Fade)
        {
            this.m_iFade = Fade;
        }
        public int GetFade()
        {
            return this.m_iFade;
        }

        public L_Generic()
        {
            this.SetName("Light");
            this.m_cLightColor = Color.White;
            this.m_iIntensity = 50;
            this.m_iFade = 100;
        }

        /// <summary>
        /// Get The visibility of a specific property panel
        /// </summary>
        /// <param name="id">specify the property panel to query for its visibility</param>
        /// <returns></returns>
        public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            // Only the light property panel is shown for lights.
            return (id == PropertyPanel_Id.LIGHT);
        }

        #region Draw
        public override void Draw(DrawTrasformation DT, Graphics graphicsObj, bool bDrawEmbeddedObject = false)
        {
            base.Draw(DT, graphicsObj, bDrawEmbeddedObject);
        }
        #endregion

        #region Copy
        /// <summary>
        /// Copy Drawing Properties (no bitmap related info)
        /// </summary>
        /// <param name="src"></param>
        public override void CopyDrawingProperties(DrawingObject src)
        {
            // Base properties are copied first; a source that is not a light contributes only
            // those.
            base.CopyDrawingProperties(src);
            if (!(src is L_Generic))
                return;

            L_Generic src2 = (L_Generic)src;

            m_cLightColor = src2.m_cLightColor;
            m_iIntensity = src2.m_iIntensity;
            m_iFade = src2.m_iFade;
        }
        #endregion

        #region XML Load and Save
        /// <summary>
        /// Reads XML and generates the object
        /// </summary>
        /// <param name="reader"></param>
        public override void ReadXML_Body(Sequencer seq, string Filename, XmlReader reader)
        {
            // Elements must follow the base body in exactly the order SaveXML_body writes them;
            // ReadElementContentAsInt throws if the current element has a different name.
            base.ReadXML_Body(seq, Filename, reader);
            this.SetIntensity(reader.ReadElementContentAsInt("Intensity",""));
            this.SetFade(reader.ReadElementContentAsInt("Fade",""));
            // The color is stored as its 32-bit ARGB integer, so alpha survives the round trip.
            this.SetLightColor(Color.FromArgb(reader.ReadElementContentAsInt("Color","")));
        }

        public override void SaveXML_body(Sequencer seq, string Filename, XmlWriter writer)
        {
            base.SaveXML_body(seq, Filename, writer);
            writer.WriteElementString("Intensity", this.m_iIntensity.ToString());
            writer.WriteElementString("Fade", this.m_iFade.ToString());
            writer.WriteElementString("Color", this.m_cLightColor.ToArgb().ToString());
        }
        #endregion
    }

    class L_Circular : L_Generic
    {
        public L_Circular()
            : base()
        {
            this.m_sName = "Circular Light";
            this.m_oGME = new INS_Circle(this);
            this.m_oDME = new GRB_Circle(this);
        }

        #region Metrics
        public override double GetRadius()
        {
            // Width is the diameter, so a light 120 wide has radius 60.
            return (this.m_iWidth / 2.0);
        }
        #endregion

        #region Light Map
        public override Color ActivateLight(int MapX, int MapY, Color originalColor)
        {
            if (this.m_bInvisible)
                return originalColor;
            Point C = GetCenterPoint();
            int R = (int)GetRadius();
            // Start of the fade band: with R = 100 and fade 30, Fade = 100 - 30 = 70; with fade
            // 100 it is 0, with fade 0 it equals R.
            int Fade = (int)(R - R * this.m_iFade / 100f);

            float Distance = DrawTrasformation.P2P_Distance(new Point(MapX, MapY), C);
            // Pixels beyond the radius are untouched, which also keeps Fade - R from being zero in
            // the ramp below.
            if (Distance > R)
                return originalColor;
            int Intensity = this.m_iIntensity;
            // Linear ramp from full intensity at Fade to 0 at R: with R = 100, Fade = 70 and
            // intensity 50, a pixel at distance 85 gets 50 * (-15 / -30) = 25.
            if (Distance > Fade)
                Intensity = (int)(Intensity * ((Distance - R) / (Fade - R)));

            return F_GenericFilter.MergeColors(this.m_cLightColor, originalColor, Intensity);
        }
        #endregion

        #region Draw
        public override void Draw(DrawTrasformation DT, Graphics graphicsObj, bool bDrawEmbeddedObject = false)
        {
            if (this.m_bInvisible)
                return;
            base.Draw(DT, graphicsObj, bDrawEmbeddedObject);

            Brush B;
            // The transparent background lets the map show between the hatch stripes of the
            // preview.
            B = new HatchBrush(HatchStyle.LightDownwardDiagonal, this.m_cLightColor, Color.Transparent);
            int R = (int)GetRadius();
            // Here the map position is the top-left corner of the bounding square of side 2R; the
            // rectangle is converted through DT.MtS_R before drawing.
            Rectangle rect = new Rectangle(this.m_iMapX, this.m_iMapY, R * 2, R * 2);
            graphicsObj.FillEllipse(B, DT.MtS_R(rect));
            graphicsObj.DrawEllipse(new Pen(this.m_cLightColor), DT.MtS_R(rect));
        }
        #endregion
    }

    class L_Pie: L_Generic
    {
        /// <summary>
        /// Angles are in degrees and Angle2 is kept at or above Angle1, so the cone is the sweep
        /// from Angle1 to Angle2.
        /// </summary>
        private double m_fAngle1, m_fAngle2, m_fRadius;

        #region Metrics
        public override void CopyCoords(DrawingObject src)
        {
            base.CopyCoords(src);
            // Angles and radius are taken only from another pie light; other sources copy base
            // coordinates only.
            if (src is L_Pie)
            {
                this.m_fAngle1 = ((L_Pie)src).m_fAngle1;
                this.m_fAngle2 = ((L_Pie)src).m_fAngle2;
                this.m_fRadius = ((L_Pie)src).m_fRadius;
            }
        }

        public override void SaveXML_body(Sequencer seq, string Filename, XmlWriter writer)
        {
            base.SaveXML_body(seq, Filename, writer);
            // XmlConvert writes culture-independent text, matching the invariant-culture parsing
            // in ReadXML_Body.
            writer.WriteElementString("Angle1", XmlConvert.ToString(this.m_fAngle1));
            writer.WriteElementString("Angle2", XmlConvert.ToString(this.m_fAngle2));
            writer.WriteElementString("Radius", XmlConvert.ToString(this.m_fRadius));
        }

        public override void ReadXML_Body(Sequencer seq, string Filename, XmlReader reader)
        {
            base.ReadXML_Body(seq, Filename, reader);
            // Reset first so any element that is absent or unparsable leaves its value at zero.
            this.m_fAngle1 = 0;
            this.m_fAngle2 = 0;
            this.m_fRadius = 0;

            string tmp;

            try
            {
                // Each element is read only if the reader is positioned on it, so Angle1, Angle2
                // and Radius must appear in that order; any can be skipped.
                if (reader.Name == "Angle1")
                {
                    tmp = reader.ReadElementContentAsString();
                    // A failed TryParse sets the out value to 0.
                    Double.TryParse(tmp, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out this.m_fAngle1);
                }
            }
            catch { }

            try
            {
                if (reader.Name == "Angle2")
                {
                    tmp = reader.ReadElementContentAsString();
                    Double.TryParse(tmp, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out this.m_fAngle2);
                }
            }
            catch { }

            try
            {
                if (reader.Name == "Radius")
                {
                    tmp = reader.ReadElementContentAsString();
                    Double.TryParse(tmp, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out this.m_fRadius);
                }
            }
            catch { }
        }

        public override void SetSecondPoint(Point p)
        {
            Point Fp = GetFirstPoint();
            // The angle runs from the first point to p, with dy and dx passed in that order.
            this.m_fAngle1 = DrawTrasformation.P2P_AngleDeg(p.Y - Fp.Y, p.X - Fp.X);
            // Angle2 stays within one turn after the new Angle1, as SetThirdPoint keeps it.
            if (this.m_fAngle2 < this.m_fAngle1)
                this.m_fAngle2 += 360;
            // Example: Angle1 10 and a stored Angle2 of 380 gives Angle2 20; Angle1 350 and Angle2
            // 20 gives Angle2 380, a 30-degree sweep either way.
            if (this.m_fAngle2 >= this.m_fAngle1 + 360)
                this.m_fAngle2 -= 360;
            // Dragging either handle also resets the radius to that handle's distance from the
            // first point.
            this.m_fRadius = DrawTrasformation.P2P_Distance(p, Fp);
            OnChangeXY2();
        }

        public override Point GetSecondPoint()
        {
            Point Fp = GetFirstPoint();
            // Rotates the point one radius to the right of the first point by Angle1 about it; the
            // radius is truncated to whole pixels.
            return DrawTrasformation.GetRotatedPoint(new Point(Fp.X + (int)this.m_fRadius, Fp.Y), Fp, this.m_fAngle1 * Math.PI / 180.0);
        }

        public override Point GetThirdPoint()
        {
            Point Fp = GetFirstPoint();
            return DrawTrasformation.GetRotatedPoint(new Point(Fp.X + (int)this.m_fRadius, Fp.Y), Fp, this.m_fAngle2 * Math.PI / 180.0);
        }

        /// <summary>
        /// Set Third point in object coordinates
        /// </summary>
        /// <param name="p"></param>
        public override void SetThirdPoint(Point p)
        {
            Point Fp = GetFirstPoint();
            this.m_fAngle2 = DrawTrasformation.P2P_AngleDeg(p.Y - Fp.Y, p.X - Fp.X);
            // Only lifts Angle2 by one turn; unlike SetSecondPoint it does not bring a too-large
            // value back down.
            if (this.m_fAngle2 < this.m_fAngle1)
                this.m_fAngle2 += 360;
            this.m_fRadius = DrawTrasformation.P2P_Distance(p, Fp);
            OnChangeXY2();
        }

        public double GetAngle1()
        {
            return this.m_fAngle1;
        }

        public double GetAngle2()
        {
            return this.m_fAngle2;
        }

        #endregion

        public L_Pie()
            : base()
        {
            this.m_oGME = new INS_Cone(this);
            this.m_oDME= new GRB_Cone(this);
        }

        /// <summary>
        /// HitTest against disposition map
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public override bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            if (this.m_bInvisible)
                return false;

            Point P;
            P = new Point(MapX, MapY);
            DT.MtS_P(P);
            // Inside the radius, a point hits when its angle about the map position falls between
            // Angle1 and Angle2.
            if (DrawTrasformation.P2P_Distance(this.GetCenterPoint(), P) <= this.GetRadius())
            {
                double ang = DrawTrasformation.P2P_AngleDeg(MapY - this.m_iMapY, MapX - this.m_iMapX);
                // Lifted by 360 like Angle2, so a cone crossing 180 degrees is one range.
                if (ang < this.m_fAngle1) ang += 360;

                if (ang <= this.m_fAngle2)
                    return true;
            }

            // Outside the cone, a selected light still reports a hit wherever its m_oDME does.
            return (this.m_bSelected && this.m_oDME.HitTest(DT, MapX, MapY));
        }

        /// <summary>
        /// Calculate!
        /// </summary>
        public override Color ActivateLight(int MapX, int MapY, Color originalColor)
        {
            if (this.m_bInvisible)
                return originalColor;
            Point C = new Point(this.m_iMapX, this.m_iMapY);
            int R = (int)GetRadius();
            int Fade = (int)(R - R * this.m_iFade / 100f);

            float Distance = DrawTrasformation.P2P_Distance(new Point(MapX, MapY), C);
            if (Distance > R)
                return originalColor;

            // These angles are in radians from P2P_Angle, derived from the second and third points
            // rather than the stored degrees.
            double startAngle = DrawTrasformation.P2P_Angle(GetFirstPoint(), GetSecondPoint());
            double endAngle = DrawTrasformation.P2P_Angle(GetFirstPoint(), GetThirdPoint());
            // Example: start 5.5 and end 0.5 lift end to about 6.78; a pixel at 0.2 becomes about
            // 6.48 and so falls inside the cone.
            if (endAngle < startAngle) endAngle += (Math.PI * 2);

            double ang = DrawTrasformation.P2P_Angle(GetFirstPoint(), new Point(MapX, MapY));
            if (ang < startAngle) ang += Math.PI * 2;

            if (Distance <= R && ang >= startAngle && ang <= endAngle)
            {
                int Intensity = this.m_iIntensity;
                // Same linear fade ramp as the circular light, applied only inside the cone.
                if (Distance > Fade)
                    Intensity = (int)(Intensity * ((Distance - R) / (Fade - R)));

                return F_GenericFilter.MergeColors(this.m_cLightColor, originalColor, Intensity);
            }
            else
                return originalColor;
        }

        /// <summary>
        /// Draw the disposition
        /// </summary>
        /// <param name="DT"></param>
        public override void Draw(DrawTrasformation DT, Graphics graphicsObj, bool bDrawEmbeddedObject = false)
        {
            if (this.m_bInvisible)
                return;

            base.Draw(DT, graphicsObj, bDrawEmbeddedObject);

            Brush B;
            B = new HatchBrush(HatchStyle.LightDownwardDiagonal, this.m_cLightColor, Color.Transparent);
            double ang1 = GetAngle1();
            double ang2 = GetAngle2();
            double angle = ang1 - ang2;
            double R = GetRadius();
            // Unlike the circular light, the square is centered on the map position, with R
            // truncated to an integer.
            Rectangle rect = new Rectangle(this.m_iMapX - (int)R, this.m_iMapY - (int)R, 2 * (int)R, 2 * (int)R);
            // FillPie sweeps by Angle2 - Angle1 degrees starting at Angle1. The SetSecondPoint and
            // SetThirdPoint adjustments keep this sweep non-negative.
            graphicsObj.FillPie(B, DT.MtS_R(rect), (float)ang1, (float)(-1.0 * angle));

        }
    }
}
