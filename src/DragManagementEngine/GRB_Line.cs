/*
 * Handles selection and editing of a straight line stored as a start point (X1, Y1) plus a Width
 * and Height. The end point is therefore (X1 + Width, Y1 + Height), and Width or Height may be
 * negative. Each end has a square handle. StartDrag picks P1, P2 or MOVE, and Drag then moves that
 * end while the other stays put, or shifts the whole line.
 */
namespace FantasyMaps.DragManagementEngine
{
    using FantasyMaps.DrawingClasses;
    using FantasyMaps.MapClasses;
    using System.Drawing;

    internal class GRB_Line : GRB_Generic
    {
        public GRB_Line(DrawingObject o) : base(o)
        {
        }

        public override bool HitTest(DrawTrasformation DT, Rectangle mapRectangle)
        {
            Point P1 = new Point(m_DO.GetX1(), m_DO.GetY1());
            Point P2 = new Point(m_DO.GetX1() + m_DO.Width, m_DO.GetY1() + m_DO.Height);

            bool hitsP1 = DrawTrasformation.InsideRectangle(P1, mapRectangle);
            bool hitsP2 = DrawTrasformation.InsideRectangle(P2, mapRectangle);

            // A negative width needs both ends inside; a zero or positive width needs either end.
            if (mapRectangle.Width < 0)  // emulate inclusion
            {
                return hitsP1 & hitsP2;
            }
            else
            {
                return (hitsP1 || hitsP2);
            }
        }

        public override bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            Point P1Map = new Point(m_DO.GetX1(), m_DO.GetY1());
            Point P2Map = new Point(m_DO.GetX1() + m_DO.Width, m_DO.GetY1() + m_DO.Height);

            Point P1Screen = DT.MtS_P(P1Map);
            Point P2Screen = DT.MtS_P(P2Map);

            int X = DT.MtS_X(MapX);
            int Y = DT.MtS_Y(MapY);

            // Only the end handles are tested, not points along the line.
            if (DrawTrasformation.HitTestSelectionSquare(X, Y, P1Screen.X, P1Screen.Y))
            {
                return true;
            }

            if (DrawTrasformation.HitTestSelectionSquare(X, Y, P2Screen.X, P2Screen.Y))
            {
                return true;
            }

            return false;
        }

        public override void StartDrag(DrawTrasformation DT, int MapX, int MapY, bool bForceMove)
        {
            base.StartDrag(DT, MapX, MapY, bForceMove);

            Point P1Map = new Point(m_DO.GetX1(), m_DO.GetY1());
            Point P2Map = new Point(m_DO.GetX1() + m_DO.Width, m_DO.GetY1() + m_DO.Height);

            Point P1Screen = DT.MtS_P(P1Map);
            Point P2Screen = DT.MtS_P(P2Map);

            int X = DT.MtS_X(MapX);
            int Y = DT.MtS_Y(MapY);

            // P1 is tested first, so on a line short enough for both handles to overlap, the start
            // end is grabbed.
            if (DrawTrasformation.HitTestSelectionSquare(X, Y, P1Screen.X, P1Screen.Y))
            {
                m_bGrabMode = GrabMode.P1;
            }
            else
            {
                if (DrawTrasformation.HitTestSelectionSquare(X, Y, P2Screen.X, P2Screen.Y))
                {
                    m_bGrabMode = GrabMode.P2;
                }
                else
                {
                    m_bGrabMode = GrabMode.MOVE;
                }
            }

            if (bForceMove == true)
            {
                m_bGrabMode = GrabMode.MOVE;
            }
        }

        public override bool Drag(Canvas currentCanvas, int MapX, int MapY)
        {
            // Deltas are taken from m_iLastDragX/Y, which the P1 and P2 branches advance only on
            // an axis whose snapped value changed.
            int DeltaDragX = MapX - m_iLastDragX;
            int DeltaDragY = MapY - m_iLastDragY;

            bool bDirty = false;

            switch (m_bGrabMode)
            {
                case GrabMode.MOVE:
                    Point NewPoint = new Point(MapX - m_iFirstX1Offset, MapY - m_iFirstY1Offset);
                    NewPoint = currentCanvas.SnaptoGrid(NewPoint);
                    // Dirty only when the snapped corner differs from the current one.
                    bDirty = m_DO.GetXY1() != NewPoint;
                    m_DO.SetXY1(NewPoint);
                    break;

                case GrabMode.P1:
                    // X and Y are handled separately below, each only when its snapped value
                    // changed, and each keeps the end point fixed. Example: X1 = 10 and Width = 30
                    // put the end at 40, and a new X of 20 gives Width = 20 with the end still at
                    // 40.
                    NewPoint = new Point(m_DO.GetX1() + DeltaDragX, m_DO.GetY1() + DeltaDragY);
                    NewPoint = currentCanvas.SnaptoGrid(NewPoint);

                    if (NewPoint.X != m_DO.GetX1())
                    {
                        int rightEnd = m_DO.GetX1() + m_DO.Width;
                        m_DO.SetXY1(NewPoint.X, m_DO.GetY1());
                        SetWidth(rightEnd - NewPoint.X);
                        // The last drag position follows the snapped coordinate only on the axis
                        // that moved, so motion too small to snap on the other axis accumulates.
                        m_iLastDragX = NewPoint.X;
                        bDirty = true;
                    }

                    if (NewPoint.Y != m_DO.GetY1())
                    {
                        int bottomEnd = m_DO.GetY1() + m_DO.Height;
                        m_DO.SetXY1(m_DO.GetX1(), NewPoint.Y);
                        m_DO.Height = bottomEnd - NewPoint.Y;
                        m_iLastDragY = NewPoint.Y;
                        bDirty = true;
                    }
                    break;

                case GrabMode.P2:
                    // P2 snaps the end point and changes only Width and Height; X1 and Y1 are
                    // untouched.
                    NewPoint = new Point(m_DO.GetX1() + DeltaDragX + m_DO.Width, m_DO.GetY1() + DeltaDragY + m_DO.Height);
                    NewPoint = currentCanvas.SnaptoGrid(NewPoint);

                    if (NewPoint.X != m_DO.GetX1() + m_DO.Width)
                    {
                        SetWidth(NewPoint.X - m_DO.GetX1());
                        m_iLastDragX = NewPoint.X;
                        bDirty = true;
                    }

                    if (NewPoint.Y != m_DO.GetY1() + m_DO.Height)
                    {
                        SetHeight(NewPoint.Y - m_DO.GetY1());
                        m_iLastDragY = NewPoint.Y;
                        bDirty = true;
                    }
                    break;
            }

            return bDirty;
        }

        public override void DrawSelection(DrawTrasformation DT, Graphics graphicsObj)
        {
            Point P1Map = new Point(m_DO.GetX1(), m_DO.GetY1());
            Point P2Map = new Point(m_DO.GetX1() + m_DO.Width, m_DO.GetY1() + m_DO.Height);

            Point P1Screen = DT.MtS_P(P1Map);
            Point P2Screen = DT.MtS_P(P2Map);

            DrawTrasformation.DrawSelectionSquare(graphicsObj, P1Screen);
            DrawTrasformation.DrawSelectionSquare(graphicsObj, P2Screen);
        }
    }
}
