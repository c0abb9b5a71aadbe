using System;
using System.Drawing;
using System.Linq;

namespace FantasyMaps.DragManagementEngine
{
    /// <summary>
    /// GRB for rectangle type objects
    /// </summary>
    internal class GRB_Rectangle : GRB_Generic
    {
        protected bool m_bEnableRot;

        public override bool RotationSupported
        {
            get { return true; }
        }

        public GRB_Rectangle(DrawingObject o,bool EnableRotation = true)
            : base(o)
        {
            m_bEnableRot = EnableRotation;
        }

        /// <summary>
        /// Hit testing is done in screen coordinates, so the handle size stays the same at any
        /// zoom. It returns 0 to 3 for upper-left, upper-right, lower-right and lower-left, or -1
        /// when no handle is hit.
        /// </summary>
        public override int HitTestPoint(DrawTrasformation DT, int MapX, int MapY)
        {
            //--- Get the Handler in Screen
            Point P = new Point(MapX, MapY);
            Point mP = DT.MtS_P(P);
            Rectangle r = m_DO.GetPositiveRectangle();
            Rectangle mr = DT.MtS_R(r); //--- Mapped rectangle

            if (DrawTrasformation.HitTestSelectionSquare(mP, new Point(mr.X, mr.Y)))
                return 0;

            if (DrawTrasformation.HitTestSelectionSquare(mP, new Point(mr.X + mr.Width, mr.Y)))
                return 1;

            if (DrawTrasformation.HitTestSelectionSquare(mP, new Point(mr.X + mr.Width, mr.Y + mr.Height)))
                return 2;

            if (DrawTrasformation.HitTestSelectionSquare(mP, new Point(mr.X, mr.Y + mr.Height)))
                return 3;

            return -1;
        }

        /// <summary>
        /// Do the hit Test on handles
        /// </summary>
        /// <param name="DT">Drawing Trasformation</param>
        /// <param name="MapX">Map X to hit test</param>
        /// <param name="MapY">Map Y to hit test</param>
        /// <returns>True of point has Hitted the handler</returns>
        public override bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            return HitTestPoint(DT, MapX, MapY) == -1 ? false : true;            
        }

        /// <summary>
        /// Do the hit test on the selection
        /// </summary>
        /// <param name="DT">Drawing trasformation</param>
        /// <param name="mapRectangle">The region to hit test(in Map Coordinate)</param>
        /// <returns>True of region has hitted the object</returns>
        public override bool HitTest(DrawTrasformation DT, Rectangle mapRectangle)
        {
            Rectangle r = m_DO.GetPositiveRectangle();
            //--- Tutte le coordinate della select rect sono - - !!!!
            if (mapRectangle.Width>0)
                return mapRectangle.IntersectsWith(r);

            return DrawTrasformation.GetPositiveRectangle(mapRectangle).Contains(r);            
        }

        public override void DrawSelection(DrawTrasformation DT, Graphics graphicsObj)
        {
            if (m_DO == null) return;

            Rectangle r = m_DO.GetPositiveRectangle();
            Rectangle mr = DT.MtS_R(r);

            // The dashed outline is drawn only for rotated objects, where the rotated shape no
            // longer shows the bounding box.
            if (m_DO.Angle != 0)
            {
                Pen p = new Pen(Color.Gray);
                //---DashStyle
                p.DashPattern = new float[] { 4.0F, 2.0F };
                graphicsObj.DrawRectangle(p, mr);
            }
            
            DrawTrasformation.DrawSelectionSquare(graphicsObj, new Point(mr.X, mr.Y));
            DrawTrasformation.DrawSelectionSquare(graphicsObj, new Point(mr.X + mr.Width, mr.Y));
            DrawTrasformation.DrawSelectionSquare(graphicsObj, new Point(mr.X + mr.Width, mr.Y + mr.Height));
            DrawTrasformation.DrawSelectionSquare(graphicsObj, new Point(mr.X, mr.Y + mr.Height));

            //---- Disegno Rotazione al centro
            if (m_bEnableRot)
            {
                Point rt = DrawTrasformation.GetCenterPoint(r);
                DrawTrasformation.DrawSelctionCircle(graphicsObj, DT.MtS_P(rt));
            }
        }
        /// <summary>
        /// Start dragging
        /// </summary>
        /// <param name="DT">Drawing Trasformation</param>
        /// <param name="MapX">Map X to start dragging</param>
        /// <param name="MapY">Map Y to start dragging</param>
        /// <param name="bForceMove">Force trasformazione in move</param>
        public override void StartDrag(DrawTrasformation DT, int MapX, int MapY, bool bForceMove)
        {
            //---Recupero l'offset del utente per avere un drag fluido su un singolo punto
            base.StartDrag(DT, MapX, MapY, bForceMove);

            //--- Recupero le posizioni nella finestra
            Point mP = new Point(MapX, MapY);
            Point sP = DT.MtS_P(mP);
            Rectangle wR = m_DO.GetPositiveRectangle();
            Rectangle siwR = DT.MtS_R(wR);
            //--- recupero il centro
            Point center = DrawTrasformation.GetCenterPoint(siwR);

            if (DrawTrasformation.HitTestSelectionSquare(sP, new Point(siwR.X, siwR.Y)))
                m_bGrabMode = GrabMode.UL_CORNER;
            else if (DrawTrasformation.HitTestSelectionSquare(sP, new Point(siwR.X + siwR.Width, siwR.Y)))
                m_bGrabMode = GrabMode.UR_CORNER;
            else if (DrawTrasformation.HitTestSelectionSquare(sP, new Point(siwR.X + siwR.Width, siwR.Y + siwR.Height)))
                m_bGrabMode = GrabMode.LR_CORNER;
            else if (DrawTrasformation.HitTestSelectionSquare(sP, new Point(siwR.X, siwR.Y + siwR.Height)))
                m_bGrabMode = GrabMode.LL_CORNER;
            else if (DrawTrasformation.HitTestSelectionCircle(sP.X, sP.Y, center.X, center.Y) && m_bEnableRot)
                m_bGrabMode = GrabMode.ROTATE;
            else
                m_bGrabMode = GrabMode.MOVE;

            if (bForceMove)
                m_bGrabMode = GrabMode.MOVE;
        }

        /// <summary>
        /// Applies the pointer movement since the last event according to the grab mode, snapping
        /// to the grid. It returns true when the object changed and needs a redraw.
        /// </summary>
        public override bool Drag(FantasyMaps.MapClasses.Canvas currentCanvas, int MapX, int MapY)
        {
            int dx = MapX - m_iLastDragX;
            int dy = MapY - m_iLastDragY;

            Point or = new Point(m_DO.GetX1(), m_DO.GetY1());
            Point p = new Point();

            bool bRefresh = false;

            switch (m_bGrabMode)
            {
                case GrabMode.MOVE:
                    {
                        // The object's centre is snapped, not its corner, so objects of any size
                        // centre on grid points. For example, a snapped centre of (100,100) with
                        // width 40 and height 20 sets X1/Y1 to (80,90).
                        p = new Point(MapX - m_iFirstX1Offset, MapY - m_iFirstY1Offset);
                        //----- Determino il punto effettivo di mezzo
                        Point re = new Point(p.X + m_DO.Width / 2, p.Y + m_DO.Height / 2);
                        //---- Controllo che il punto di mezzo sia cambiato in modo da generare refresh...
                        Point or2 = new Point(m_DO.GetX1() + m_DO.Width / 2, m_DO.GetY1() + m_DO.Height / 2);
                        bRefresh = re != or2;
                        p = currentCanvas.SnaptoGrid(re);
                        or2 = new Point(p.X - m_DO.Width / 2, p.Y - m_DO.Height / 2);
                        m_DO.SetXY1(or2.X, or2.Y);
                        break;
                    }
                // The upper-left handle. Moving it shifts X1/Y1 and shrinks the size by the
                // same amount so the opposite corner stays fixed; for example, X1 going from 10 to
                // 20 with width 50 gives width 40.
                case GrabMode.UL_CORNER:
                    {
                        //Primo punto a sinistra o top in alto tutti e due i punti vanno mossi
                        p = new Point(or.X + dx, or.Y + dy);
                        p = currentCanvas.SnaptoGrid(p);

                        if (p.X != or.X)
                        {
                            int finalx = or.X + m_DO.Width;
                            bRefresh = true;
                            SetX1(p.X);
                            SetWidth(finalx - p.X);
                            // The last drag position advances only when the snapped value changes.
                            // Movement smaller than a grid step keeps adding up in dx/dy until it
                            // crosses to the next point.
                            m_iLastDragX = p.X;
                        }

                        if (p.Y != or.Y)
                        {
                            int finaly = or.Y + m_DO.Height;
                            bRefresh = true;
                            SetY1(p.Y);
                            SetHeight(finaly - p.Y);
                            m_iLastDragY = p.Y;
                        }

                        break;
                    }

                // The upper-right handle changes the width on the right and the top
                // edge, keeping the bottom fixed.
                case GrabMode.UR_CORNER:
                    {
                        //Secondo punto a destra o top in basso tutti e due i punti vanno mossi
                        p = new Point(or.X + dx + m_DO.Width, or.Y + dy);
                        p = currentCanvas.SnaptoGrid(p);

                        if (p.X != or.X + m_DO.Width)
                        {
                            SetWidth(p.X - or.X);
                            m_iLastDragX = p.X;
                            bRefresh = true;
                        }

                        if (p.Y != or.Y)
                        {
                            int finaly = or.Y + m_DO.Height;
                            bRefresh = true;
                            SetY1(p.Y);
                            SetHeight(finaly - p.Y);
                            m_iLastDragY = p.Y;
                        }
                        break;
                    }

                // The lower-right handle: X1/Y1 stay fixed and only the size changes.
                case GrabMode.LR_CORNER:
                    {
                        //Terzo punto a destra o top in basso tutti e due i punti vanno mossi
                        p = new Point(or.X + dx + m_DO.Width, or.Y + dy + m_DO.Height);
                        p = currentCanvas.SnaptoGrid(p);

                        if (p.X != or.X + m_DO.Width)
                        {
                            SetWidth(p.X - or.X);
                            m_iLastDragX = p.X;
                            bRefresh = true;
                        }

                        if (p.Y != or.Y + m_DO.Height)
                        {
                            SetHeight(p.Y - or.Y);
                            m_iLastDragY = p.Y;
                            bRefresh = true;
                        }
                        break;
                    }
                // LL_CORNER is the lower-left handle: the left edge moves with X1 while the bottom
                // changes through the height.
                case GrabMode.LL_CORNER:
                    {
                        //Quarto punto a sinistra o top in basso tutti e due i punti vanno mossi
                        p = new Point(or.X + dx, or.Y + dy + m_DO.Height);
                        p = currentCanvas.SnaptoGrid(p);

                        if (p.X != or.X)
                        {
                            int finalx = or.X + m_DO.Width;
                            bRefresh = true;
                            SetX1(p.X);
                            SetWidth(finalx - p.X);
                            m_iLastDragX = p.X;
                        }

                        if (p.Y != or.Y + m_DO.Height)
                        {
                            SetHeight(p.Y - or.Y);
                            m_iLastDragY = p.Y;
                            bRefresh = true;
                        }
                        break;
                    }
                // Rotation uses the horizontal movement only, one angle unit per map unit of dx.
                // Vertical movement is ignored and the last Y is not updated.
                case GrabMode.ROTATE:
                    {
                        bRefresh = dx != 0;
                        m_DO.Angle += dx;
                        m_iLastDragX = MapX;
                        break;
                    }
                default:
                    break;
            }


            return bRefresh;
        }


    }//------ Class GRB_Rectangle
}
