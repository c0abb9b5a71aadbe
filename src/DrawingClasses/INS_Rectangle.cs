/*
 * Inserts a rectangle with two clicks. The first snapped click fixes one corner, mouse moves
 * resize the object from that corner to the cursor, and the second click sets the opposite corner
 * and ends insertion.
 */
using System.Windows.Forms;

using System.Drawing;

namespace FantasyMaps.DrawingClasses
{
    class INS_Rectangle : INS_Generic
    {
        public INS_Rectangle(DrawingObject o) : base(o){}
        public INS_Rectangle() : base(){ }

        public override bool OnAddPoint(int map_x, int map_y, bool ForceFinish)
        {
            Point p = new Point(map_x, map_y);
            p = GetSnapCoord(p);
            
            finished = false;

            //first point
            if(m_nNumPoints == 0)
            {
                m_DO.SetXY1(p);
                m_bCanDraw = true;
                m_nNumPoints++;
                return false;
            }
            
            //second point is fixed
            m_DO.SetXY2(p);
            finished = true;
            if (m_DO != null)
                m_DO.OnEndInsertion();
            m_nNumPoints++;
            return true;
        }

        public override void OnMouseMove(int map_x, int map_y, MouseButtons mb)
        {
            if (m_DO == null)
                return;

            Point p = new Point(map_x, map_y);
            p = GetSnapCoord(p);

            // Width and height go negative when the cursor is above or to the left of the first
            // corner.
            m_DO.Width = p.X - m_DO.GetX1();
            m_DO.Height = p.Y - m_DO.GetY1();
        }
    }
}
