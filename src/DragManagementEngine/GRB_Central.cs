/*
 * Lets an object be selected and dragged by one square handle at the centre of its bounding box,
 * with no resizing. StartDrag always sets MOVE mode, and Drag then places the object's first
 * corner at the pointer minus the grab offset, snapped to the grid. Constructor flags can turn
 * dragging off or add a dashed outline of the bounds to the selection drawing.
 */
namespace FantasyMaps.DragManagementEngine
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using FantasyMaps.DrawingClasses;
    using FantasyMaps.MapClasses;

    internal class GRB_Central : GRB_Generic
    {
        /// <summary>
        /// When false, StartDrag skips the base call, and Drag changes nothing and reports not
        /// dirty.
        /// </summary>
        private bool m_bGrapEnable = true;
        private bool m_bDrawRectangle = false;

        public GRB_Central(DrawingObject o, bool GrapEnable = true, bool DrawRectangle = false)
            : base(o)
        {
            m_bDrawRectangle = DrawRectangle;
            m_bGrapEnable = GrapEnable;
        }

        public override bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            return HitTestPoint(DT, MapX, MapY) == -1 ? false : true;
        }

        public override int HitTestPoint(DrawTrasformation DT, int MapX, int MapY)
        {
            // The only handle is the centre of GetPositiveRectangle, compared with the pointer in
            // screen coordinates.
            Rectangle bound = m_DO.GetPositiveRectangle();
            Point PonMap = DrawTrasformation.GetCenterPoint(bound);
            Point PonScreen = DT.MtS_P(PonMap);

            int ScreenX = DT.MtS_X(MapX);
            int ScreenY = DT.MtS_Y(MapY);

            if (DrawTrasformation.HitTestSelectionSquare(ScreenX, ScreenY, PonScreen.X, PonScreen.Y))
            {
                // Index 0 is the single handle; -1 means a miss.
                return 0;
            }

            return -1;
        }

        public override bool HitTest(DrawTrasformation DT, Rectangle mapRectangle)
        {
            Rectangle objBound = m_DO.GetPositiveRectangle();

            // A positive width selects on any overlap. A zero or negative width requires the whole
            // bound to lie inside the rectangle once that rectangle is made positive.
            if (mapRectangle.Width > 0)
            {
                return mapRectangle.IntersectsWith(objBound);
            }

            return DrawTrasformation.GetPositiveRectangle(mapRectangle).Contains(objBound);
        }

        public override void StartDrag(DrawTrasformation DT, int MapX, int MapY, bool bForceMove)
        {
            if (m_bGrapEnable)
                base.StartDrag(DT, MapX, MapY, bForceMove);

            // This mode is set even when grabbing is disabled, but Drag returns early in that
            // case.
            m_bGrabMode = GrabMode.MOVE;
        }

        public override bool Drag(Canvas currentCanvas, int MapX, int MapY)
        {
            if (!m_bGrapEnable)
                return false;

            bool bDirty = false;

            Point NewPoint = new Point(MapX - m_iFirstX1Offset, MapY - m_iFirstY1Offset);
            NewPoint = currentCanvas.SnaptoGrid(NewPoint);
            // Dirty only when the snapped position differs from the current first corner, so
            // movement that stays inside one grid cell reports no change.
            bDirty = m_DO.GetXY1() != NewPoint;
            m_DO.SetXY1(NewPoint);

            return bDirty;
        }

        public override void DrawSelection(DrawTrasformation DT, Graphics graphicsObj)
        {
            Rectangle bound = m_DO.GetPositiveRectangle();

            Point PonMap = DrawTrasformation.GetCenterPoint(bound);
            Point PonScreen = DT.MtS_P(PonMap);

            DrawTrasformation.DrawSelectionSquare(graphicsObj, PonScreen);

            if (m_bDrawRectangle)
            {
                Rectangle rectInScreen = DT.MtS_R(bound);
                Pen rectpen = new Pen(Color.Gray);

                rectpen.DashPattern = new float[] { 4, 2 };

                graphicsObj.DrawRectangle(rectpen, rectInScreen);
            }
        }
    }
}
