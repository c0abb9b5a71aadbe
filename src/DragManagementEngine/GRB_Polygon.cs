/*
 * Handles selection and editing of a shape made of a list of vertices. It tracks two indexes. One
 * is the vertex grabbed for dragging, set by StartDrag and read by Drag. The other is a single
 * selected vertex, set by clicking or by stepping through vertices, which DrawSelection
 * highlights. A shape counts as closed when its first and last vertices are equal. Closed shapes
 * are hit-tested by area and open ones by their segments, and dragging vertex 0 of a closed shape
 * also moves the last vertex. While Shift is held, a dragged vertex can snap into line with its
 * neighbours through GetSnapPoint.
 */
namespace FantasyMaps.DragManagementEngine
{
    using FantasyMaps.DrawingClasses;
    using FantasyMaps.MapClasses;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    internal class GRB_Polygon : GRB_Generic
    {
        /// <summary>
        /// Index of the vertex being dragged in PX mode; StartDrag sets it to -1 for a forced move.
        /// </summary>
        private int m_iGrabNode;
        /// <summary>
        /// The single selected vertex, or -1 for none.
        /// </summary>
        private int m_iSelectedNode = -1;

        public GRB_Polygon(DrawingObject o) : base(o)
        {
        }

        public bool IsClosed()
        {
            try
            {
                // Any exception while reading the points counts as an open shape.
                return m_DO.GetFirstPoint() == m_DO.GetLastPoint();
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override bool Select(DrawTrasformation DT, Rectangle mapRectangle)
        {
            // Rectangle selection only clears the single-vertex selection. The result says whether
            // a vertex had been selected.
            bool bChanged = m_iSelectedNode != -1;

            m_iSelectedNode = -1;

            return bChanged;
        }

        public override bool Select(DrawTrasformation DT, int MapX, int MapY)
        {
            Point pMap = new Point(MapX, MapY);
            Point pScreen = DT.MtS_P(pMap);
            int OldSelectedNode = m_iSelectedNode;

            m_iSelectedNode = -1;

            int numPoints = m_DO.GetNumOfPoints();
            // There is no break, so when several handles overlap, the highest index wins.
            for (int i = 0; i < numPoints; i++)
            {
                Point p = DT.MtS_P(m_DO.GetXY_N(i));

                if (DrawTrasformation.HitTestSelectionSquare(pScreen.X, pScreen.Y, p.X, p.Y))
                {
                    m_iSelectedNode = i;
                }
            }

            return (OldSelectedNode != m_iSelectedNode);
        }

        public override bool HitTest(DrawTrasformation DT, Rectangle mapRectangle)
        {
            // A negative width means every vertex must be inside; otherwise one vertex is enough.
            // With no vertices AllHits stays true, so the all-inside test passes and the
            // any-vertex test fails.
            bool bAllIn = (mapRectangle.Width < 0);

            int numPoints = m_DO.GetNumOfPoints();

            bool AllHits = true;
            bool AtLeastOneHit = false;
            for (int i = 0; i < numPoints; i++)
            {
                Point p = m_DO.GetXY_N(i);

                bool bIn = DrawTrasformation.InsideRectangle(p, mapRectangle);

                AllHits = AllHits && bIn;
                AtLeastOneHit = AtLeastOneHit || bIn;
            }

            if (bAllIn == true)
            {
                return AllHits;
            }

            return AtLeastOneHit;
        }

        public override bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            Point pMap = new Point(MapX, MapY);
            Point pScreen = DT.MtS_P(pMap);

            if (HitTestPoint(DT, MapX, MapY) != -1)
            {
                return true;
            }

            if (IsClosed())
            {
                // Closed shapes are tested by their area, in map coordinates.
                return (DrawTrasformation.InsidePolygon(m_DO.GetPointVector(), pMap));
            }

            bool saveFirstPoint = false;
            Point pt = new Point();

            // For open shapes, each pair of consecutive vertices forms a segment. Each segment is
            // tested in screen coordinates with a tolerance of 5.
            foreach (Point p in m_DO.GetPointVector())
            {
                if (saveFirstPoint == false)
                {
                    pt = DT.MtS_P(p);
                    saveFirstPoint = true;
                    continue;
                }

                Point npt = DT.MtS_P(p);

                if (DrawTrasformation.HitTestLine(pScreen, pt, npt, 5))
                {
                    return true;
                }

                pt = npt;
            }

            return false;
        }

        public override int HitTestPoint(DrawTrasformation DT, int MapX, int MapY)
        {
            Point pMap = new Point(MapX, MapY);
            Point pScreen = DT.MtS_P(pMap);

            int numPoints = m_DO.GetNumOfPoints();
            for (int i = 0; i < numPoints; i++)
            {
                Point p = m_DO.GetXY_N(i);
                Point pP = DT.MtS_P(p);

                // Returns the lowest matching index, unlike Select, which keeps the highest.
                if (DrawTrasformation.HitTestSelectionSquare(pScreen.X, pScreen.Y, pP.X, pP.Y))
                {
                    return i;
                }
            }

            return -1;
        }

        public override void DrawSelection(DrawTrasformation DT, Graphics graphicsObj)
        {
            int numPoints = m_DO.GetNumOfPoints();

            for (int i = 0; i < numPoints; i++)
            {
                Point p = DT.MtS_P(m_DO.GetXY_N(i));

                // The selection colour takes precedence; after that the first vertex is green and
                // the last red. On a closed shape both sit at the same place, and the red square
                // is drawn later, on top.
                if (i == m_iSelectedNode)
                {
                    DrawTrasformation.DrawSelectionSquare(graphicsObj, p, Color.Blue);
                    continue;
                }

                if (i == 0)
                {
                    DrawTrasformation.DrawSelectionSquare(graphicsObj, p, Color.Green);
                    continue;
                }

                if (i == numPoints - 1)
                {
                    DrawTrasformation.DrawSelectionSquare(graphicsObj, p, Color.Red);
                    continue;
                }

                DrawTrasformation.DrawSelectionSquare(graphicsObj, p);
            }
        }

        public override void StartDrag(DrawTrasformation DT, int MapX, int MapY, bool bForceMove)
        {
            base.StartDrag(DT, MapX, MapY, bForceMove);

            Point pMap = new Point(MapX, MapY);
            Point pScreen = DT.MtS_P(pMap);

            // A forced move also clears the single-vertex selection.
            if (bForceMove == true)
            {
                m_bGrabMode = GrabMode.MOVE;
                m_iGrabNode = -1;

                UnselectSinglePoint();

                return;
            }

            int NumPoints = m_DO.GetNumOfPoints();
            // The lowest-index vertex under the pointer is grabbed; if no vertex is hit, the whole
            // shape moves.
            for (int i = 0; i < NumPoints; i++)
            {
                Point pP = DT.MtS_P(m_DO.GetXY_N(i));
                if (DrawTrasformation.HitTestSelectionSquare(pScreen, pP))
                {
                    m_bGrabMode = GrabMode.PX;
                    m_iGrabNode = i;
                    return;
                }
            }

            m_bGrabMode = GrabMode.MOVE;
        }

        public override int GetDraggedPoint()
        {
            return m_iGrabNode;
        }

        /// <summary>
        /// Returns the candidate nearest to SourcePoint when it lies closer than 5 map units, and
        /// SourcePoint otherwise. Candidates pair one coordinate of the vertex's stored position
        /// with one coordinate of a neighbour, plus the two corners formed by the neighbours
        /// themselves. Neighbours wrap, so vertex 0 uses the last vertex and the last vertex uses
        /// the first. Example: previous (0,0), vertex (10,12), next (20,0) and source (2,13);
        /// (0,12) is about 2.24 away and is returned.
        /// </summary>
        public Point GetSnapPoint(Point SourcePoint, int pointN)
        {
            int NumPoints = m_DO.GetNumOfPoints();

            if (pointN < 0)
            {
                return SourcePoint;
            }

            if (pointN >= NumPoints)
            {
                return SourcePoint;
            }

            Point thisPoint = m_DO.GetXY_N(pointN);
            List<Point> snapPointsList = new List<Point>();

            Point prevPoint = new Point(0, 0);
            if (pointN > 0)
            {
                prevPoint = m_DO.GetXY_N(pointN - 1);
                snapPointsList.Add(new Point(prevPoint.X, thisPoint.Y));
                snapPointsList.Add(new Point(thisPoint.X, prevPoint.Y));
            }
            else
            {
                prevPoint = m_DO.GetLastPoint();  // last point in a close polygon
                snapPointsList.Add(new Point(prevPoint.X, thisPoint.Y));
                snapPointsList.Add(new Point(thisPoint.X, prevPoint.Y));
            }

            Point nextPoint = new Point(0, 0);
            if (pointN < NumPoints - 1)
            {
                nextPoint = m_DO.GetXY_N(pointN + 1);
                snapPointsList.Add(new Point(nextPoint.X, thisPoint.Y));
                snapPointsList.Add(new Point(thisPoint.X, nextPoint.Y));
            }
            else
            {
                nextPoint = m_DO.GetFirstPoint();  // first point in a close polygon
                snapPointsList.Add(new Point(nextPoint.X, thisPoint.Y));
                snapPointsList.Add(new Point(thisPoint.X, nextPoint.Y));
            }

            if (nextPoint != prevPoint)
            {
                snapPointsList.Add(new Point(nextPoint.X, prevPoint.Y));
                snapPointsList.Add(new Point(prevPoint.X, nextPoint.Y));
            }

            if (snapPointsList.Count == 0)
            {
                return SourcePoint;
            }

            Point bestCandidate = snapPointsList[0];
            float dist = DrawTrasformation.P2P_Distance(bestCandidate, SourcePoint);

            for (int i = 1; i < snapPointsList.Count; i++)
            {
                if (DrawTrasformation.P2P_Distance(snapPointsList[i], SourcePoint) < dist)
                {
                    bestCandidate = snapPointsList[i];
                    dist = DrawTrasformation.P2P_Distance(bestCandidate, SourcePoint);
                }
            }

            if (dist < 5)
            {
                return bestCandidate;
            }
            else
            {
                return SourcePoint;
            }
        }

        public override bool Drag(Canvas currentCanvas, int MapX, int MapY)
        {
            Point mouseLocation = new Point(MapX, MapY);
            Point pointLocation = currentCanvas.SnaptoGrid(mouseLocation);

            // This must be exactly Shift, with no other modifier. The alignment snap then replaces
            // the grid-snapped position of a dragged vertex.
            if ((m_bGrabMode == GrabMode.PX) && Control.ModifierKeys == Keys.Shift)
            {
                pointLocation = GetSnapPoint(pointLocation, m_iGrabNode);
            }


            bool bDirty = false;

            switch (m_bGrabMode)
            {
                case GrabMode.MOVE:
                    // The first vertex follows the pointer by the grab offset and snaps to the
                    // grid, so a shape drawn on the grid stays on it.
                    Point fp = m_DO.GetFirstPoint();
                    Point np = currentCanvas.SnaptoGrid(new Point(MapX - m_iFirstX1Offset + fp.X - m_DO.GetX1(), MapY - m_iFirstY1Offset + fp.Y - m_DO.GetY1()));
                    m_DO.Move(np.X - fp.X, np.Y - fp.Y);
                    bDirty = np != fp;
                    break;

                case GrabMode.PX:
                    {
                        // The closed state is read before the move. Once vertex 0 moves, the first
                        // and last points differ and IsClosed would report open.
                        bool bClosed = IsClosed();
                        bDirty = m_DO.SetXY_N(m_iGrabNode, pointLocation);

                        // For a closed shape the last point duplicates the first, so moving vertex
                        // 0 also moves the copy to keep it closed.
                        if ((m_iGrabNode == 0) && bClosed)
                        {
                            bDirty |= m_DO.SetXY_N(m_DO.GetNumOfPoints() - 1, pointLocation);
                        }
                    }
                    break;
            }

            // The last drag position becomes the snapped or aligned pointer position, in MOVE mode
            // as well.
            m_iLastDragX = pointLocation.X;
            m_iLastDragY = pointLocation.Y;

            return bDirty;
        }

        public override int GetSelectedPoint()
        {
            return m_iSelectedNode;
        }

        public override void UnselectSinglePoint()
        {
            m_iSelectedNode = -1;
        }

        public override void SelectNextPoint()
        {
            int numPoints = m_DO.GetNumOfPoints();
            // From -1 the next step selects vertex 0; stepping stops at the last vertex.
            if (m_iSelectedNode < numPoints - 1)
            {
                m_iSelectedNode = m_iSelectedNode + 1;
            }
        }

        public override void SelectPrevPoint()
        {
            // Stepping stops at vertex 0; with nothing selected it stays -1.
            if (m_iSelectedNode > 0)
            {
                m_iSelectedNode = m_iSelectedNode - 1;
            }
        }
    }
}
