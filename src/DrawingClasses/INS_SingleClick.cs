/*
 * Places a fixed-size object centred on the snapped cursor. Mouse moves keep it centred under the
 * cursor. Insertion ends once the point counter goes above 1. ResetInsertion sets the counter to
 * 1, so the next click places the object and finishes. SetPreviewInsert sets it to 0, so the first
 * click only positions the object and a second click is needed.
 */
using System.Windows.Forms;

using System.Drawing;

namespace FantasyMaps.DrawingClasses
{
    class INS_SingleClick : INS_Generic
    {
        public INS_SingleClick(DrawingObject o) : base(o){}
        public INS_SingleClick() : base(){ }

        public void SetPreviewInsert()
        {
            m_nNumPoints = 0;
        }

        public override void ResetInsertion()
        {
            m_nNumPoints = 1;
            m_bCanDraw = true;
        }

        public override bool OnAddPoint(int map_x, int map_y, bool ForceFinish)
        {
            finished = false;

            Point p = GetSnapCoord(new Point(map_x, map_y));

            //center an object -- it was first point
            m_DO.SetXY1(p.X - m_DO.Width / 2, p.Y - m_DO.Height / 2);
            m_nNumPoints++;
            m_bCanDraw = true;

            if ((m_DO != null) && (m_nNumPoints > 1))
            {
                finished =true;
                m_DO.OnEndInsertion();
                return true;
            }
            return false;
        }

        public override void OnMouseMove(int map_x, int map_y, MouseButtons mb)
        {
            if (m_DO == null)
                return;

            Point p = GetSnapCoord(new Point(map_x, map_y));

            m_DO.SetXY1(p.X - m_DO.Width / 2, p.Y - m_DO.Height / 2);
        }
    }
}
