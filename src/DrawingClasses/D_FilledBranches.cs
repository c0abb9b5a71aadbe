/*
 * Draws a branch shape that also has a filled interior, defaulting to a solid black fill of size
 * 10 and editing through polygon insert and drag engines. It shows the fill property panel on top
 * of the base panels. It can turn into a polygon wall built from its points, or into a plain
 * unfilled branch object. It renders into a cached bitmap, drawing the border first and the
 * interior second, both offset by the corner of the enlarged containing rectangle.
 */
using System.Collections.Generic;
using System.Drawing;

using FantasyMaps.DragManagementEngine;
using FantasyMaps.MapClasses;

namespace FantasyMaps.DrawingClasses
{
    class D_FilledBranches : D_Branches
    {
        public D_FilledBranches()
        {
            m_sName = "Filled Branches";
            m_oGME = new INS_Polygon(this);
            m_oDME = new GRB_Polygon(this);

            FillStyle = FILL_STYLE.Solid;
            // The fill size is passed as the width to both the exterior and the interior drawing,
            // and it is added to the bitmap margin.
            m_iFillSize = 10;

            m_cBackColorStart = Color.Black;
            m_cBackColorEnd = Color.Black;
        }

        public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            return base.GetPropertyPanelVisible(id) || id == PropertyPanel_Id.FILL;
        }

        public override DrawingObject ConvertToPolyghonObject()
        {
            D_Wall OBJ = new D_Wall();

            List<Point> ls = new List<Point>();
            // Points are gathered recursively from the first point; with no first point the wall
            // is empty but still receives the copied properties and filters.
            if (m_pFirstPoint != null) m_pFirstPoint.ToPointArray_R(ls);

            foreach (Point p in ls)
            {
                OBJ.AddPoint(p);
            }

            OBJ.CopyDrawingProperties(this);
            OBJ.CopyFilters(this);

            return OBJ;
        }

        public override DrawingObject ConvertToUnFillableObject()
        {
            D_Branches OBJ = new D_Branches();

            OBJ.CopyDrawingProperties(this);
            // Unlike the polygon conversion, which rebuilds the points, the unfilled version
            // copies the coordinates directly.
            OBJ.CopyCoords(this);
            OBJ.CopyFilters(this);

            return OBJ;
        }
        public override void UpdateRenderBitmap()
        {
            Rectangle rect = GetContainingRectangle();
            // Inflate grows each side by border plus fill; a 100x50 rectangle with border 2 and
            // fill 10 becomes 124x74, and its corner moves 12 up and left.
            rect.Inflate(new Size(m_iBorderThickness + m_iFillSize, m_iBorderThickness + m_iFillSize));

            // A Bitmap cannot be created with a zero dimension, so each side is kept at least 1.
            if (rect.Width == 0) rect.Width = 1;
            if (rect.Height == 0) rect.Height = 1;

            m_oRenderBitmap = new Bitmap(rect.Width, rect.Height);

            Graphics GraphObj = Graphics.FromImage(m_oRenderBitmap);

            int left = rect.X;
            int top = rect.Y;

            bool roundedLines = (LineStartStyle == LINE_STARTEND_STYLE.Rounded);

            // Draw border
            Brush brushBorderv = new SolidBrush(GetBorderColorStart());

            // The border is skipped when its thickness is zero, its style is None, or there are no
            // points.
            if ((m_iBorderThickness != 0) && (m_eBorderLineStyle != LINE_STYLE.None) && (m_pFirstPoint != null))
            {
                m_pFirstPoint.DrawExterior_R(GraphObj, brushBorderv, left, top, m_iFillSize, m_iBorderThickness, roundedLines, roundedLines);
            }

            Brush brushInteriorv = MapClasses.DRW_FillConfig.GetBrush(this, m_oRenderBitmap.Size);

            // Without a fill brush, the bitmap keeps only the border.
            if (brushInteriorv == null)
            {
                GraphObj.Dispose();
                return;
            }

            // The interior is drawn after the border, so it covers the border wherever the two
            // overlap.
            if (m_pFirstPoint != null) m_pFirstPoint.DrawInterior_R(GraphObj, brushInteriorv, left, top, m_iFillSize, roundedLines, roundedLines);

            GraphObj.Dispose();
        }
    }
}
