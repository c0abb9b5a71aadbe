/*
 * Inserts a circle with two clicks: the first fixes the centre, and the second sets the radius as
 * the distance from the centre. Both the second click and each mouse move store the circle as a
 * square bounding box around that centre.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps.DrawingClasses
{
    class INS_Circle : INS_Generic
    {
        /// <summary>
        /// The centre from the first click is kept here because the object's first corner later
        /// moves off the centre.
        /// </summary>
        private int m_iCenterX;
        private int m_iCenterY;

        public INS_Circle(DrawingObject o)
            : base(o)
        {
        }

        public INS_Circle()
            : base(null)
        {
        }

        public override bool OnAddPoint(int map_x, int map_y, bool ForceFinish)
        {
            Point p = new Point(map_x, map_y);

            p = GetSnapCoord(p);

            finished = false;

            if (m_nNumPoints == 0)
            {
                m_iCenterX = p.X;
                m_iCenterY = p.Y;

                m_DO.SetXY1(p);

                m_bCanDraw = true;
                m_nNumPoints++;

                return false;
            }

            double dist = DrawTrasformation.P2P_Distance(p,new Point(m_iCenterX,m_iCenterY));

            // The radius is truncated to whole units. Example: centre (50,50) and pointer (53,54)
            // give 5, so the box starts at (45,45) with Width and Height of 10.
            int distance = (int) dist;

            m_DO.SetXY1(m_iCenterX - distance, m_iCenterY - distance);
            m_DO.Width = 2 * distance;
            m_DO.Height = 2 * distance;

            finished = true;

            if (m_DO != null)
            {
                m_DO.OnEndInsertion();
            }

            m_nNumPoints++;

            return true;
        }

        public override void OnMouseMove(int map_x, int map_y, MouseButtons mb)
        {
            if (m_DO == null)
            {
                return;
            }

            Point p = new Point(map_x, map_y);

            p = GetSnapCoord(p);

            double dist = DrawTrasformation.P2P_Distance(p, new Point(m_iCenterX, m_iCenterY));

            int distance = (int)dist;

            m_DO.SetXY1(m_iCenterX - distance, m_iCenterY - distance);
            m_DO.Width = 2 * distance;
            m_DO.Height = 2 * distance;
        }
    }
}
