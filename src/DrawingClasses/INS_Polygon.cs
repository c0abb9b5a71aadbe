/*
 * Inserts a multi-point object with the mouse. The first click attaches the same snapped point
 * twice: one copy stays fixed and the other follows the cursor. Later clicks add vertices. Moving
 * the mouse moves the last vertex, and dragging with the left button adds points instead.
 * Insertion ends on ForceFinish, when Ctrl is held, or when a click hits the first point, and the
 * closing click is snapped onto that point.
 */
using System.Windows.Forms;

using System.Drawing;

namespace FantasyMaps.DrawingClasses
{
    internal class INS_Polygon : INS_Generic
    {

        public INS_Polygon(DrawingObject o) : base(o) { }
        public INS_Polygon() : base() { }

        /// <summary>
        /// Hides the base member and counts the points actually stored in the object, not the
        /// insertion counter; it returns 0 when the object holds no point list.
        /// </summary>
        protected new int NumPoints
        {
            get
            {
                if (m_DO is D_MultiplePointObject)
                    return ((D_MultiplePointObject)m_DO).GetNumOfPoints();
                else
                    return 0;
            }
        }

        /// <summary>
        /// Null when the object is not a D_MultiplePointObject; the methods below call it without
        /// checking.
        /// </summary>
        private D_MultiplePointObject MPO
        {
            get
            {
                if (m_DO is D_MultiplePointObject)
                    return (D_MultiplePointObject)m_DO;
                else
                    return null;
            }
        }

        public override bool OnAddPoint(int map_x, int map_y, bool ForceFinish)
        {
            finished = false;

            bool finish = ForceFinish || MainForm.IsControlDown();

            Point p = new Point(map_x, map_y);
            p = GetSnapCoord(p);

            //first point, i use two since i need to be able to drag
            if (NumPoints == 0)
            {
                MPO.AttachPoint(p);
                m_nNumPoints++;

                Program.MF.SetMessage("Press CTRL For Last Point, or click on First one");

                MPO.AttachPoint(p);

                return false;
            }

            Point fp = m_DO.GetFirstPoint();
            // A click inside the first point's selection square closes the shape exactly on the
            // first point.
            if (DrawTrasformation.HitTestSelectionSquare(p, fp))
            {
                p = fp;
                finish = true;
            }

            // The object itself can refuse more points, and in that case the click adds nothing.
            bool CanInsertLastPoint = MPO.CanInsertLastPoint();
            //normal condition
            if ((CanInsertLastPoint) && (!finish) && (!ForceFinish))
            {
                MPO.AttachPoint(p);
                m_bCanDraw = true;
            }

            //special Conditions
            if (finish)
            {
                Program.MF.SetMessage("");
                if (m_DO != null)
                    m_DO.OnEndInsertion();
                finished = true;
            }

            return finish;
        }

        public override void OnMouseMove(int map_x, int map_y, MouseButtons mb)
        {
            if (m_DO == null)
                return;
            
            Point p = new Point(map_x, map_y);
            p = GetSnapCoord(p);

            Point fp = m_DO.GetFirstPoint();
            // A first point of (-1,-1) means no point has been placed yet, so movement is ignored
            // until the first click.
            if ((fp.X == -1) && (fp.Y == -1))
                return;

            //first two Insert
            if (mb == MouseButtons.Left)
            {
                Point lp = m_DO.GetLastPoint();
                // Freehand drawing: each new point is added only after the cursor has moved more
                // than 5 units from the last one, which keeps the point count down.
                if (DrawTrasformation.P2P_Distance(lp, p) > 5.0)
                {
                    MPO.AttachPoint(p);
                    m_bCanDraw = true;
                }
            }
            else
            {              
                // With no button held, the cursor vertex placed by the first click or by the last
                // added point is moved instead of adding a new one.
                MPO.UpdateLastInsertedPoint(p);
                m_bCanDraw = true;
            }
        }
    }
}
