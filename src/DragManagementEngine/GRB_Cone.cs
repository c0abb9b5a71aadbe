/*
 * Handles selection and dragging of a three-point shape. The first point is drawn as a circle
 * handle, and the second and third as square handles. Point hits and StartDrag test only the
 * second and third handles. StartDrag stores which one was grabbed in m_bGrabMode, and falls back
 * to MOVE when neither is hit or a move is forced. Drag then acts on that mode.
 */
namespace FantasyMaps.DragManagementEngine
{
    using FantasyMaps.DrawingClasses;
    using FantasyMaps.MapClasses;
    using System.Drawing;

    internal class GRB_Cone : GRB_Generic
    {
        public GRB_Cone(DrawingObject o) : base(o)
        {
        }

        public override bool HitTest(DrawTrasformation DT, Rectangle mapRectangle)
        {
            Point P1 = m_DO.GetFirstPoint();
            Point P2 = m_DO.GetSecondPoint();
            Point P3 = m_DO.GetThirdPoint();

            // A positive width selects when any one point is inside; otherwise all three points
            // must be inside.
            if (mapRectangle.Width > 0)
            {
                return (DrawTrasformation.InsideRectangle(P1, mapRectangle) || DrawTrasformation.InsideRectangle(P2, mapRectangle) || DrawTrasformation.InsideRectangle(P3, mapRectangle));
            }
            else
            {
                return (DrawTrasformation.InsideRectangle(P1, mapRectangle) && DrawTrasformation.InsideRectangle(P2, mapRectangle) && DrawTrasformation.InsideRectangle(P3, mapRectangle));
            }
        }

        public override bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            Point pMap = new Point(MapX, MapY);
            Point pScreen = DT.MtS_P(pMap);

            Point P1 = m_DO.GetFirstPoint();
            Point P2 = m_DO.GetSecondPoint();
            Point P3 = m_DO.GetThirdPoint();

            // The first point has no hit handle here, so clicking on it alone does not count as a
            // hit on the shape.
            if (DrawTrasformation.HitTestSelectionSquare(pScreen, DT.MtS_P(P2)))
            {
                return true;
            }

            if (DrawTrasformation.HitTestSelectionSquare(pScreen, DT.MtS_P(P3)))
            {
                return true;
            }

            return false;
        }

        public override void DrawSelection(DrawTrasformation DT, Graphics graphicsObj)
        {
            Point P1 = m_DO.GetFirstPoint();
            Point P2 = m_DO.GetSecondPoint();
            Point P3 = m_DO.GetThirdPoint();

            DrawTrasformation.DrawSelctionCircle(graphicsObj, DT.MtS_P(P1));
            DrawTrasformation.DrawSelectionSquare(graphicsObj, DT.MtS_P(P2));
            DrawTrasformation.DrawSelectionSquare(graphicsObj, DT.MtS_P(P3));
        }

        public override void StartDrag(DrawTrasformation DT, int MapX, int MapY, bool bForceMove)
        {
            // The mode chosen below is assigned after the base call, so it is the mode Drag sees.
            base.StartDrag(DT, MapX, MapY, bForceMove);

            Point pMap = new Point(MapX, MapY);
            Point pScreen = DT.MtS_P(pMap);

            Point P2 = m_DO.GetSecondPoint();
            Point P3 = m_DO.GetThirdPoint();
            // The second handle is tested before the third, so where the two overlap on screen the
            // second one is grabbed.
            if (DrawTrasformation.HitTestSelectionSquare(pScreen, DT.MtS_P(P2)))
            {
                m_bGrabMode = GrabMode.P2;
            }
            else
            {
                if (DrawTrasformation.HitTestSelectionSquare(pScreen, DT.MtS_P(P3)))
                {
                    m_bGrabMode = GrabMode.P3;
                }
                else
                {
                    m_bGrabMode = GrabMode.MOVE;
                }
            }

            // A forced move overrides any handle hit.
            if (bForceMove == true)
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
                    // MOVE subtracts the grab offsets so the first point keeps its distance from
                    // the pointer, then snaps the result to the grid.
                    Point NewPoint1 = new Point(MapX - m_iFirstX1Offset, MapY - m_iFirstY1Offset);
                    NewPoint1 = currentCanvas.SnaptoGrid(NewPoint1);
                    bDirty = m_DO.GetXY1() != NewPoint1;
                    m_DO.SetFirstPoint(NewPoint1);
                    break;

                case GrabMode.P2:
                    // Handle drags put the point exactly at the snapped pointer with no offset, so
                    // the point jumps under the pointer on the first move.
                    Point NewPoint2 = new Point(MapX, MapY);
                    NewPoint2 = currentCanvas.SnaptoGrid(NewPoint2);
                    bDirty = m_DO.GetSecondPoint() != NewPoint2;
                    m_DO.SetSecondPoint(NewPoint2);
                    break;

                case GrabMode.P3:
                    Point NewPoint3 = new Point(MapX, MapY);
                    NewPoint3 = currentCanvas.SnaptoGrid(NewPoint3);
                    bDirty = m_DO.GetThirdPoint() != NewPoint3;
                    m_DO.SetThirdPoint(NewPoint3);
                    break;
            }

            return bDirty;
        }
    }
}
