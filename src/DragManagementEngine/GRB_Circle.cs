/*
 * Provides drag handles for a round drawing object: one at its centre and one on its right edge,
 * level with the centre. Hit tests turn both handles and the cursor into screen coordinates
 * through the transformation, so the grab tolerance is measured in screen pixels. StartDrag
 * chooses resize mode when the edge handle is grabbed and move mode otherwise, and a forced move
 * overrides that choice. Drag then applies the chosen mode: a move snaps the new top-left corner,
 * while a resize keeps the centre fixed and makes the bounds a square of twice the snapped cursor
 * distance.
 */
using System;
using System.Drawing;
using FantasyMaps.MapClasses;

namespace FantasyMaps.DragManagementEngine
{
    class GRB_Circle : GRB_Generic
    {
        public GRB_Circle(DrawingObject o) : base(o)
        {
        }
        protected Point GetCenterPoint()
        {
            // Centre is the top-left plus half the size, using integer division; X1=10 and
            // Width=21 give 10+10=20.
            return new Point(m_DO.GetX1() + m_DO.Width / 2, m_DO.GetY1() + m_DO.Height / 2);
        }
        protected Point GetRadiusPoint()
        {
            Point pt = GetCenterPoint();
            // The radius comes from the width alone, so on a non-square object the edge handle
            // follows the width.
            double dist = m_DO.Width / 2.0;

            return new Point((int)(pt.X + dist), pt.Y);
        }
        public override bool HitTest(DrawTrasformation DT, Rectangle mapRectangle)
        {
            // A positive width selects the object when its centre lies inside the rectangle. A
            // zero or negative width instead requires the whole normalised object rectangle to fit
            // inside the normalised selection.
            if (mapRectangle.Width > 0)
            {
                return DrawTrasformation.InsideRectangle(GetCenterPoint(), mapRectangle);
            }
            else
            { 
                return DrawTrasformation.GetPositiveRectangle(mapRectangle).Contains(m_DO.GetPositiveRectangle());
            }
        }
        public override bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            Point pt = DT.MtS_P(GetCenterPoint());
            Point pr = DT.MtS_P(GetRadiusPoint());            

            int screenX = DT.MtS_X(MapX);
            int screenY = DT.MtS_Y(MapY);

            // Only the two handle squares count as hits; a click elsewhere inside the circle does
            // not.
            if (DrawTrasformation.HitTestSelectionSquare(screenX, screenY, pt.X, pt.Y)) return true;
            if (DrawTrasformation.HitTestSelectionSquare(screenX, screenY, pr.X, pr.Y)) return true;

            return false;
        }
        public override void StartDrag(DrawTrasformation DT, int MapX, int MapY, bool bForceMove)
        {
            // The base call runs first; the move branch of Drag reads m_iFirstX1Offset and
            // m_iFirstY1Offset, which this class never sets itself.
            base.StartDrag(DT, MapX, MapY, bForceMove);
            Point pt = DT.MtS_P(GetCenterPoint());
            Point pr = DT.MtS_P(GetRadiusPoint());

            int screenX = DT.MtS_X(MapX);
            int screenY = DT.MtS_Y(MapY);

            // Only the edge handle selects resize; the centre handle or any other point gives a
            // move.
            if (DrawTrasformation.HitTestSelectionSquare(screenX, screenY, pr.X, pr.Y))
            {
                m_bGrabMode = GrabMode.P1;
            }
            else
            {
                m_bGrabMode = GrabMode.MOVE;
            }

            if (bForceMove)
            {
                m_bGrabMode = GrabMode.MOVE;
            }
        }
        public override bool Drag(Canvas currentCanvas, int MapX, int MapY)
        {
            bool bDirty = false;

            switch (m_bGrabMode)
            {
                case GrabMode.MOVE:
                    Point npos = new Point(MapX - m_iFirstX1Offset, MapY - m_iFirstY1Offset);
                    npos = currentCanvas.SnaptoGrid(npos);
                    // The result is dirty only when the snapped corner actually changes, so motion
                    // within one grid cell reports nothing.
                    bDirty = (m_DO.GetXY1() != npos);
                    m_DO.SetXY1(npos);
                    break;
                case GrabMode.P1:
                    Point npos1 = new Point(MapX, MapY);
                    npos1 = currentCanvas.SnaptoGrid(npos1);

                    // The centre is read from the old bounds before they change, so it stays put;
                    // centre (50,50) and snapped cursor (53,54) give distance 5, corner (45,45)
                    // and size 10x10.
                    Point pt = GetCenterPoint();
                    double distance = DrawTrasformation.P2P_Distance(npos1, pt);

                    m_DO.SetXY1(pt.X - (int)distance, pt.Y - (int)distance);
                    m_DO.Width = (int)(distance * 2);
                    m_DO.Height = (int)(distance * 2);
                    bDirty = true;
                    break;
            }
            return bDirty;
        }

        public override void DrawSelection(DrawTrasformation DT, Graphics graphicsObj)
        {
            Point pt = DT.MtS_P(GetCenterPoint());
            Point pr = DT.MtS_P(GetRadiusPoint());

            DrawTrasformation.DrawSelectionSquare(graphicsObj, pt);
            DrawTrasformation.DrawSelectionSquare(graphicsObj, pr);
        }
    }
}
