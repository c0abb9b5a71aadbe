/*
 * Handles selection, resizing, moving and rotating of a shape described by a bounding box. Four
 * square handles sit at the midpoints of the on-screen box's edges, and a circle handle sits at
 * its centre. StartDrag picks an edge mode, ROTATE or MOVE from where the pointer is. Drag then
 * turns pointer movement into changes of the first corner, Width, Height or Angle. Edge modes
 * measure movement from m_iLastDragX/Y and move only the grabbed edge, keeping the opposite edge
 * fixed. The same four midpoint formulas appear in HitTest, DrawSelection and StartDrag, and they
 * must stay in step.
 */
namespace FantasyMaps.DragManagementEngine
{
    using FantasyMaps.DrawingClasses;
    using FantasyMaps.MapClasses;
    using System;
    using System.Drawing;

    internal class GRB_Ellipse : GRB_Generic
    {
        /// <summary>
        /// Tells callers that ROTATE mode can change this shape's Angle.
        /// </summary>
        public override bool RotationSupported
        {
            get
            {
                return true;
            }
        }

        public GRB_Ellipse(DrawingObject o) : base(o)
        {
        }

        public override bool HitTest(DrawTrasformation DT, Rectangle mapRectangle)
        {
            // A positive width selects when RectangleHitsEllipse reports contact. Otherwise the
            // whole bounding box must lie inside the rectangle once it is made positive.
            if (mapRectangle.Width > 0)
            {
                return DrawTrasformation.RectangleHitsEllipse(mapRectangle, m_DO.GetPositiveRectangle());
            }

            return DrawTrasformation.GetPositiveRectangle(mapRectangle).Contains(m_DO.GetPositiveRectangle());
        }

        public override bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            Point PonMap = new Point(MapX, MapY);
            Point PonScreen = DT.MtS_P(PonMap);

            Rectangle bound = m_DO.GetPositiveRectangle();
            Rectangle rectInScreen = DT.MtS_R(bound);

            // Only the four edge handles count as hits; the centre rotation circle and the
            // interior do not.
            if (DrawTrasformation.HitTestSelectionSquare(PonScreen, new Point(rectInScreen.X + rectInScreen.Width / 2, rectInScreen.Y)))
            {
                return true;
            }

            if (DrawTrasformation.HitTestSelectionSquare(PonScreen, new Point(rectInScreen.X + rectInScreen.Width / 2, rectInScreen.Y + rectInScreen.Height)))
            {
                return true;
            }

            if (DrawTrasformation.HitTestSelectionSquare(PonScreen, new Point(rectInScreen.X + rectInScreen.Width, rectInScreen.Y + rectInScreen.Height / 2)))
            {
                return true;
            }

            if (DrawTrasformation.HitTestSelectionSquare(PonScreen, new Point(rectInScreen.X, rectInScreen.Y + rectInScreen.Height / 2)))
            {
                return true;
            }

            return false;
        }

        public override void DrawSelection(DrawTrasformation DT, Graphics graphicsObj)
        {
            if (m_DO == null)
            {
                return;
            }

            Rectangle bound = m_DO.GetPositiveRectangle();
            Rectangle rectInScreen = DT.MtS_R(bound);

            Point PonMap = DrawTrasformation.GetCenterPoint(bound);

            // The dashed outline of the bounds is drawn only when Angle is non-zero.
            if (m_DO.Angle != 0)
            {
                Pen rectpen = new Pen(Color.Gray);
                rectpen.DashPattern = new float[] { 4, 2 };
                graphicsObj.DrawRectangle(rectpen, rectInScreen);
            }

            DrawTrasformation.DrawSelectionSquare(graphicsObj, new Point(rectInScreen.X + rectInScreen.Width / 2, rectInScreen.Y));
            DrawTrasformation.DrawSelectionSquare(graphicsObj, new Point(rectInScreen.X + rectInScreen.Width / 2, rectInScreen.Y + rectInScreen.Height));
            DrawTrasformation.DrawSelectionSquare(graphicsObj, new Point(rectInScreen.X + rectInScreen.Width, rectInScreen.Y + rectInScreen.Height / 2));
            DrawTrasformation.DrawSelectionSquare(graphicsObj, new Point(rectInScreen.X, rectInScreen.Y + rectInScreen.Height / 2));

            DrawTrasformation.DrawSelctionCircle(graphicsObj, DT.MtS_P(PonMap));
        }

        public override void StartDrag(DrawTrasformation DT, int MapX, int MapY, bool bForceMove)
        {
            base.StartDrag(DT, MapX, MapY, bForceMove);

            Point pMap = new Point(MapX, MapY);
            Point pScreen = DT.MtS_P(pMap);

            Rectangle bound = m_DO.GetPositiveRectangle();
            Rectangle rectInScreen = DT.MtS_R(bound);
            Point PonMap = DrawTrasformation.GetCenterPoint(bound);

            if (DrawTrasformation.HitTestSelectionSquare(pScreen, new Point(rectInScreen.X + rectInScreen.Width / 2, rectInScreen.Y)))
            {
                // With a negative Height the two vertical handles swap roles. Example: Y1 = 100
                // and Height = -40 span 60..100. The on-screen top handle at 60 is then Y1 +
                // Height, which BOTTOM edits by changing Height alone.
                if (m_DO.Height < 0)
                {
                    m_bGrabMode = GrabMode.BOTTOM;
                }
                else
                {
                    m_bGrabMode = GrabMode.TOP;
                }
            }
            else
            {
                if (DrawTrasformation.HitTestSelectionSquare(pScreen, new Point(rectInScreen.X + rectInScreen.Width / 2, rectInScreen.Y + rectInScreen.Height)))
                {
                    if (m_DO.Height < 0)
                    {
                        m_bGrabMode = GrabMode.TOP;
                    }
                    else
                    {
                        m_bGrabMode = GrabMode.BOTTOM;
                    }
                }
                else
                {
                    if (DrawTrasformation.HitTestSelectionSquare(pScreen, new Point(rectInScreen.X + rectInScreen.Width, rectInScreen.Y + rectInScreen.Height / 2)))
                    {
                        // The horizontal handles swap in the same way when Width is negative.
                        if (m_DO.Width < 0)
                        {
                            m_bGrabMode = GrabMode.LEFT;
                        }
                        else
                        {
                            m_bGrabMode = GrabMode.RIGHT;
                        }
                    }
                    else
                    {
                        if (DrawTrasformation.HitTestSelectionSquare(pScreen, new Point(rectInScreen.X, rectInScreen.Y + rectInScreen.Height / 2)))
                        {
                            if (m_DO.Width < 0)
                            {
                                m_bGrabMode = GrabMode.RIGHT;
                            }
                            else
                            {
                                m_bGrabMode = GrabMode.LEFT;
                            }
                        }
                        else
                        {
                            // The centre circle is tested last, so an edge handle wins where the
                            // two overlap. A click anywhere else is a move.
                            if (DrawTrasformation.HitTestSelectionCircle(pScreen, DT.MtS_P(PonMap)))
                            {
                                m_bGrabMode = GrabMode.ROTATE;
                            }
                            else
                            {
                                m_bGrabMode = GrabMode.MOVE;
                            }
                        }
                    }
                }
            }

            if (bForceMove == true)
            {
                m_bGrabMode = GrabMode.MOVE;
            }
        }

        public override bool Drag(Canvas currentCanvas, int MapX, int MapY)
        {
            // Movement is measured since the last recorded drag position, in map units. Edge modes
            // advance that position only when the snapped edge actually moves, so small motions
            // add up instead of being dropped.
            int DeltaDragX = MapX - m_iLastDragX;
            int DeltaDragY = MapY - m_iLastDragY;

            bool bDirty = false;
            Point p1, p2;

            p1 = new Point(m_DO.GetX1(), m_DO.GetY1());
            Point New1Point;

            switch (m_bGrabMode)
            {
                case GrabMode.MOVE:
                    // The first corner follows the pointer minus the grab offset, snapped to the
                    // grid.
                    New1Point = new Point(MapX - m_iFirstX1Offset, MapY - m_iFirstY1Offset);
                    New1Point = currentCanvas.SnaptoGrid(New1Point);
                    bDirty = m_DO.GetXY1() != New1Point;
                    m_DO.SetXY1(New1Point);
                    break;

                case GrabMode.LEFT:
                    // LEFT moves X1 and changes Width by the opposite amount, keeping the right
                    // end fixed. Example: X1 = 10 and Width = 50, and a new X1 of 5 gives Width =
                    // 55, with the right end still at 60.
                    New1Point = new Point(p1.X + DeltaDragX, p1.Y + DeltaDragY);
                    New1Point = currentCanvas.SnaptoGrid(New1Point);

                    if (New1Point.X != p1.X)
                    {
                        int rightEnd = p1.X + m_DO.Width;
                        SetX1(New1Point.X);
                        SetWidth(rightEnd - New1Point.X);
                        m_iLastDragX = New1Point.X;
                        bDirty = true;
                    }
                    break;

                case GrabMode.TOP:
                    // Only the Y of the snapped point is used. Y1 and Height change together so
                    // the bottom edge stays where it was.
                    New1Point = new Point(p1.X + DeltaDragX + m_DO.Width, p1.Y + DeltaDragY);
                    New1Point = currentCanvas.SnaptoGrid(New1Point);

                    if (New1Point.Y != p1.Y)
                    {
                        int bottomEnd = p1.Y + m_DO.Height;
                        SetY1(New1Point.Y);
                        SetHeight(bottomEnd - New1Point.Y);
                        m_iLastDragY = New1Point.Y;
                        bDirty = true;
                    }
                    break;

                case GrabMode.RIGHT:
                    // RIGHT and BOTTOM snap the far corner and change only Width or Height,
                    // leaving X1 and Y1 in place.
                    p2 = new Point(p1.X + DeltaDragX + m_DO.Width, p1.Y + DeltaDragY + m_DO.Height);
                    New1Point = currentCanvas.SnaptoGrid(p2);

                    if (New1Point.X != p1.X + m_DO.Width)
                    {
                        SetWidth(New1Point.X - p1.X);
                        m_iLastDragX = New1Point.X;
                        bDirty = true;
                    }
                    break;

                case GrabMode.BOTTOM:
                    p2 = new Point(p1.X + DeltaDragX, p1.Y + DeltaDragY + m_DO.Height);
                    New1Point = currentCanvas.SnaptoGrid(p2);

                    if (New1Point.Y != p1.Y + m_DO.Height)
                    {
                        SetHeight(New1Point.Y - p1.Y);
                        m_iLastDragY = New1Point.Y;
                        bDirty = true;
                    }
                    break;

                case GrabMode.ROTATE:
                    // The angle grows by the horizontal pointer movement only; vertical movement
                    // is ignored. The last X recorded is the raw pointer X, not a snapped one.
                    m_DO.Angle = m_DO.Angle + DeltaDragX;
                    m_iLastDragX = MapX;
                    bDirty = !(DeltaDragX == 0);
                    break;
            }

            return bDirty;
        }
    }
}
