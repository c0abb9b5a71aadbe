using System;
using System.Drawing;
using System.Xml;

using FantasyMaps.DragManagementEngine;

namespace FantasyMaps.DrawingClasses
{
    /// <summary>
    /// Rectangle showing a square or hexagonal grid in its border colour and thickness. The static
    /// painters are shared with the canvas grid and the grid fills; all work in map pixels from
    /// the origin of the area they cover.
    /// </summary>
    public class D_Grid : D_Generic
    {
        /// <summary>
        /// Order fixed by the style combo of the grid panel (index cast).
        /// </summary>
        public enum GridStyle
        {
            Square,
            Exagon
        }

        protected int m_iGridSize = 30;
        protected GridStyle m_eGridStyle = GridStyle.Square;

        public D_Grid()
        {
            m_sName = "Grid";
            m_oGME = new INS_Rectangle(this);
            m_oDME = new GRB_Rectangle(this, true);
        }

        public int GridSize
        {
            get { return m_iGridSize; }
            set { m_iGridSize = value; ResetRenderBitmap(); }
        }

        public GridStyle GetGridStyle()
        {
            return m_eGridStyle;
        }

        public void CompleteSetGridData(Color c, int gridSize, int lineSize, GridStyle style)
        {
            m_cBorderColorStart = c;
            m_iGridSize = gridSize;
            m_iBorderThickness = lineSize;
            m_eGridStyle = style;
            ResetRenderBitmap();
        }

        /// <summary>
        /// Same normalisation as a rectangle: dragging left or up still gives a positive size.
        /// </summary>
        public override void SetXY2(Point MapPoint)
        {
            m_iWidth = Math.Abs(MapPoint.X - m_iMapX);
            m_iMapX = Math.Min(m_iMapX, MapPoint.X);
            m_iHeight = Math.Abs(MapPoint.Y - m_iMapY);
            m_iMapY = Math.Min(m_iMapY, MapPoint.Y);
            OnChangeXY2();
        }

        public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            return base.GetPropertyPanelVisible(id) ||
                    id == PropertyPanel_Id.COORDS ||
                    id == PropertyPanel_Id.GRID ||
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

        public override void UpdateRenderBitmap()
        {
            if (m_iWidth == 0 || m_iHeight == 0)
            {
                ResetRenderBitmap();
                return;
            }
            m_oRenderBitmap = new Bitmap(Math.Abs(m_iWidth), Math.Abs(m_iHeight));
            using (Graphics g = Graphics.FromImage(m_oRenderBitmap))
            {
                if (m_eGridStyle == GridStyle.Square)
                    DrawSquareGrid(g, m_oRenderBitmap.Width, m_oRenderBitmap.Height, m_cBorderColorStart, m_iGridSize, m_iBorderThickness);
                else
                    DrawHexGrid(g, m_oRenderBitmap.Width, m_oRenderBitmap.Height, m_cBorderColorStart, m_iGridSize, m_iBorderThickness);
            }
        }

        public override void SaveXML_body(Sequencer seq, string Filename, XmlWriter writer)
        {
            base.SaveXML_body(seq, Filename, writer);
            writer.WriteElementString("GridSize", m_iGridSize.ToString());
            writer.WriteElementString("GridStyle", ((int)m_eGridStyle).ToString());
        }

        public override void ReadXML_Body(Sequencer seq, string Filename, XmlReader reader)
        {
            base.ReadXML_Body(seq, Filename, reader);
            m_iGridSize = reader.ReadElementContentAsInt("GridSize", "");
            m_eGridStyle = (GridStyle)reader.ReadElementContentAsInt("GridStyle", "");
        }

        /// <summary>
        /// Lines every size pixels from 0, both ways, up to width and height inclusive.
        /// </summary>
        public static void DrawSquareGrid(Graphics g, int width, int height, Color c, int size, int thickness)
        {
            if (size < 1) return;
            using (Pen p = new Pen(c, thickness))
            {
                for (int x = 0; x <= width; x += size)
                    g.DrawLine(p, x, 0, x, height);
                for (int y = 0; y <= height; y += size)
                    g.DrawLine(p, 0, y, width, y);
            }
        }

        /// <summary>
        /// Flat-topped hexagons size pixels high (flat to flat), laid out in the columns of
        /// GetHexCenter, so snapping lands on the drawn centres.
        /// </summary>
        public static void DrawHexGrid(Graphics g, int width, int height, Color c, int size, int thickness)
        {
            if (size < 1) return;
            double radius = size / 2.0;
            double side = radius / 0.866025;
            using (Pen p = new Pen(c, thickness))
            {
                // a column starts (its left corner) 1.5 sides after the previous one
                for (int col = 0; col * 1.5 * side < width; col++)
                {
                    // Row -1 covers the top edge left open by the shifted odd columns.
                    for (int row = -1; ; row++)
                    {
                        Point ctr = GetHexCenter(col, row, side, radius);
                        if (ctr.Y - radius > height) break;
                        PointF[] hex =
                        {
                            new PointF((float)(ctr.X - side), ctr.Y),
                            new PointF((float)(ctr.X - side / 2), (float)(ctr.Y - radius)),
                            new PointF((float)(ctr.X + side / 2), (float)(ctr.Y - radius)),
                            new PointF((float)(ctr.X + side), ctr.Y),
                            new PointF((float)(ctr.X + side / 2), (float)(ctr.Y + radius)),
                            new PointF((float)(ctr.X - side / 2), (float)(ctr.Y + radius))
                        };
                        g.DrawPolygon(p, hex);
                    }
                }
            }
        }

        /// <summary>
        /// Centre of the flat-topped hexagon at (column, row): radius is the apothem (half the
        /// flat-to-flat height), sideLength the side. Column 0 row 0 touches the origin; columns
        /// are 1.5 sides apart and odd columns sit half a hexagon lower. Negative indices follow
        /// the same rule.
        /// </summary>
        public static Point GetHexCenter(int column, int row, double sideLength, double radius)
        {
            double x = sideLength + column * 1.5 * sideLength;
            double y = radius + row * 2 * radius;
            if ((column & 1) == 1)
                y += radius;
            return new Point((int)Math.Round(x), (int)Math.Round(y));
        }
    }
}
