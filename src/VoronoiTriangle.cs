using System;
using System.Drawing;
using System.Xml;

using FantasyMaps.DragManagementEngine;

namespace FantasyMaps
{
    /// <summary>
    /// One face of the terrain mesh between three height points. Heights inside the face are
    /// interpolated linearly from the corners; the face keeps its unit normal N (Z up) and a
    /// cached rendering of its pixels, both rebuilt when a corner changes.
    /// </summary>
    public class VoronoiTriangle : DrawingObject
    {
        public VoronoiPoint p1;
        public VoronoiPoint p2;
        public VoronoiPoint p3;
        public Vector3 N = new Vector3(0, 0, 1);

        protected TerrainVoronoiDiagram m_pParent;
        // Point ids read from a file, resolved into p1..p3 by Correlate.
        protected int m_iIdP1;
        protected int m_iIdP2;
        protected int m_iIdP3;
        // Rendering of the bounding box, pixels outside the face left transparent.
        protected Bitmap m_oRenderedBitmap;
        // Counts the resets of the rendering, so one made while the corners changed is not kept.
        protected int m_iRenderVersion;

        public VoronoiTriangle(TerrainVoronoiDiagram parent)
        {
            m_pParent = parent;
            m_sName = "VT";
            m_oGME = null;
            // Handle at the centre only, no dragging; rubber bands test the bounding box.
            m_oDME = new GRB_Central(this, false, false);
        }

        public VoronoiTriangle(TerrainVoronoiDiagram parent, VoronoiPoint a, VoronoiPoint b, VoronoiPoint c)
            : this(parent)
        {
            p1 = a;
            p2 = b;
            p3 = c;
            m_iIdP1 = a.id;
            m_iIdP2 = b.id;
            m_iIdP3 = c.id;
            p1.RegisterTriangle(this);
            p2.RegisterTriangle(this);
            p3.RegisterTriangle(this);
            OnChangeVP();
        }

        /// <summary>
        /// Resolves the point ids read by Read into the parent's points and registers this face
        /// on them, so later height changes reach OnChangeVP.
        /// </summary>
        public void Correlate(TerrainVoronoiDiagram parent)
        {
            m_pParent = parent;
            p1 = parent.GetVoronoiPointById(m_iIdP1);
            p2 = parent.GetVoronoiPointById(m_iIdP2);
            p3 = parent.GetVoronoiPointById(m_iIdP3);
            p1.RegisterTriangle(this);
            p2.RegisterTriangle(this);
            p3.RegisterTriangle(this);
            OnChangeVP();
        }

        /// <summary>
        /// Called when a corner's height changes: the bounding box and the normal are computed
        /// again, the cached rendering is dropped and the parent's painter is woken to render again.
        /// </summary>
        public void OnChangeVP()
        {
            int minX = Math.Min(p1.GetX1(), Math.Min(p2.GetX1(), p3.GetX1()));
            int minY = Math.Min(p1.GetY1(), Math.Min(p2.GetY1(), p3.GetY1()));
            int maxX = Math.Max(p1.GetX1(), Math.Max(p2.GetX1(), p3.GetX1()));
            int maxY = Math.Max(p1.GetY1(), Math.Max(p2.GetY1(), p3.GetY1()));
            m_iMapX = minX;
            m_iMapY = minY;
            m_iWidth = maxX - minX;
            m_iHeight = maxY - minY;

            // Cross product of the two edges from p1, heights scaled as the 3D view scales them.
            double ux = p2.GetX1() - p1.GetX1();
            double uy = p2.GetY1() - p1.GetY1();
            double uz = (p2.Height - p1.Height) * TreDRenderer.ZScale;
            double vx = p3.GetX1() - p1.GetX1();
            double vy = p3.GetY1() - p1.GetY1();
            double vz = (p3.Height - p1.Height) * TreDRenderer.ZScale;
            double nx = uy * vz - uz * vy;
            double ny = uz * vx - ux * vz;
            double nz = ux * vy - uy * vx;
            if (nz < 0)
            {
                nx = -nx;
                ny = -ny;
                nz = -nz;
            }
            double len = Math.Sqrt(nx * nx + ny * ny + nz * nz);
            if (len > 0)
                N = new Vector3(nx / len, ny / len, nz / len);
            else
                N = new Vector3(0, 0, 1);

            ResetRenderedBitmap();
            m_pParent?.UpdateBitmap(); // stand-alone triangles (no diagram) have no painter
        }

        public void ResetRenderedBitmap()
        {
            m_oRenderedBitmap = null;
            m_iRenderVersion++;
        }

        /// <summary>
        /// Vertical component of the unit normal: 1 on flat ground, towards 0 on a wall.
        /// </summary>
        public double GetNormalHeight()
        {
            return N.Z;
        }

        /// <summary>
        /// Steepness on the 0..255 scale of TerrainRenderer.CliffThreshold: 0 when flat, 255 for
        /// a vertical face.
        /// </summary>
        public double GetCliffFactor()
        {
            return (1.0 - N.Z) * 255.0;
        }

        /// <summary>
        /// Height at p, interpolated linearly (barycentric weights) from the three corner heights;
        /// at a corner it is that corner's height.
        /// </summary>
        public int GetHeight(Point p)
        {
            double x1 = p1.GetX1(), y1 = p1.GetY1();
            double x2 = p2.GetX1(), y2 = p2.GetY1();
            double x3 = p3.GetX1(), y3 = p3.GetY1();
            double det = (y2 - y3) * (x1 - x3) + (x3 - x2) * (y1 - y3);
            double l1 = ((y2 - y3) * (p.X - x3) + (x3 - x2) * (p.Y - y3)) / det;
            double l2 = ((y3 - y1) * (p.X - x3) + (x1 - x3) * (p.Y - y3)) / det;
            double l3 = 1.0 - l1 - l2;
            return (int)Math.Round(l1 * p1.Height + l2 * p2.Height + l3 * p3.Height);
        }

        public bool Surround(VoronoiPoint p)
        {
            return Surround(p.GetXY1());
        }

        /// <summary>
        /// True when p lies inside the face or on its border.
        /// </summary>
        public bool Surround(Point p)
        {
            long d1 = Side(p, p1.GetXY1(), p2.GetXY1());
            long d2 = Side(p, p2.GetXY1(), p3.GetXY1());
            long d3 = Side(p, p3.GetXY1(), p1.GetXY1());
            bool hasNeg = (d1 < 0) || (d2 < 0) || (d3 < 0);
            bool hasPos = (d1 > 0) || (d2 > 0) || (d3 > 0);
            return !(hasNeg && hasPos);
        }

        private static long Side(Point p, Point a, Point b)
        {
            return (long)(p.X - b.X) * (a.Y - b.Y) - (long)(a.X - b.X) * (p.Y - b.Y);
        }

        public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            return id == PropertyPanel_Id.VORONOI;
        }

        public override bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            return Surround(new Point(MapX, MapY));
        }

        /// <summary>
        /// Paints the face in map pixels (g is the terrain bitmap). Each pixel takes the
        /// renderer's colour for its interpolated height and the face's cliff factor; above sea
        /// level it is then lit: DiffuseLight percent as ambient plus the rest scaled by the angle
        /// between N and the light direction (LightX, LightY in hundredths, Z completing the unit
        /// vector). The result is cached until a corner or the renderer changes.
        /// </summary>
        public void Draw(Graphics g, TerrainRenderer renderer)
        {
            int version = m_iRenderVersion;
            Bitmap bmp = m_oRenderedBitmap;
            // the corners may change on the UI thread while this runs on the painter's
            int x0 = m_iMapX, y0 = m_iMapY, w = m_iWidth, h = m_iHeight;
            if (bmp == null)
            {
                bmp = new Bitmap(w + 1, h + 1);
                int cliff = (int)GetCliffFactor();

                double lx = renderer.LightX / 100.0;
                double ly = renderer.LightY / 100.0;
                double lz = Math.Sqrt(Math.Max(0, 1.0 - lx * lx - ly * ly));
                double dot = Math.Max(0, N.X * lx + N.Y * ly + N.Z * lz);
                double light = (renderer.DiffuseLight + (100 - renderer.DiffuseLight) * dot) / 100.0;

                for (int y = 0; y <= h; y++)
                {
                    for (int x = 0; x <= w; x++)
                    {
                        Point p = new Point(x0 + x, y0 + y);
                        if (!Surround(p))
                            continue;
                        int ph = GetHeight(p);
                        Color c = renderer.GetColor(p.X, p.Y, ph, cliff);
                        if (ph >= 0)
                        {
                            c = Color.FromArgb(c.A,
                                Math.Min(255, (int)(c.R * light)),
                                Math.Min(255, (int)(c.G * light)),
                                Math.Min(255, (int)(c.B * light)));
                        }
                        bmp.SetPixel(x, y, c);
                    }
                }
                if (version == m_iRenderVersion)
                    m_oRenderedBitmap = bmp;
            }
            g.DrawImage(bmp, x0, y0, bmp.Width, bmp.Height);
        }

        public void Save(XmlWriter writer)
        {
            writer.WriteStartElement("VoronoiTriangle");
            writer.WriteElementString("P1", p1.id.ToString());
            writer.WriteElementString("P2", p2.id.ToString());
            writer.WriteElementString("P3", p3.id.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads only the point ids; Correlate links them to the points afterwards.
        /// </summary>
        public void Read(XmlReader reader)
        {
            reader.ReadStartElement("VoronoiTriangle");
            m_iIdP1 = reader.ReadElementContentAsInt("P1", "");
            m_iIdP2 = reader.ReadElementContentAsInt("P2", "");
            m_iIdP3 = reader.ReadElementContentAsInt("P3", "");
            reader.ReadEndElement();
        }
    }
}
