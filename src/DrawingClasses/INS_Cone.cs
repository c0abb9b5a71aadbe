/*
 * Inserts a three-point shape with three clicks and updates the status message after each one. The
 * shape becomes drawable after the second click. It is finished on the third, when OnEndInsertion
 * is called and true is returned.
 */
namespace FantasyMaps.DrawingClasses
{
    using System.Drawing;
    using System.Windows.Forms;

    internal class INS_Cone : INS_Generic
    {
        public INS_Cone(DrawingObject o) : base(o)
        {
        }

        public INS_Cone() : base(null)
        {
        }

        public override bool OnAddPoint(int map_x, int map_y, bool ForceFinish)
        {
            Point p = new Point(map_x, map_y);

            p = GetSnapCoord(p);

            finished = false;

            if (m_nNumPoints == 0)
            {
                // handle first point
                m_DO.SetFirstPoint(p);
                m_nNumPoints = m_nNumPoints + 1;
                Program.MF.SetMessage("Insert Second Pie Point");
                return false;
            }

            if (m_nNumPoints == 1)
            {
                // handle second point
                m_DO.SetSecondPoint(p);
                // Drawing is enabled only once two points exist.
                m_bCanDraw = true;
                m_nNumPoints = m_nNumPoints + 1;
                Program.MF.SetMessage("Insert Last Pie Point");
                return false;
            }

            // handle last point
            m_DO.SetThirdPoint(p);

            Program.MF.SetMessage("");
            finished = true;
            if (m_DO != null)
            {
                m_DO.OnEndInsertion();
            }

            m_nNumPoints = m_nNumPoints + 1;

            return true; //finished
        }

        public override void OnMouseMove(int map_x, int map_y, System.Windows.Forms.MouseButtons mb)
        {
            if (m_DO == null)
            {
                return;
            }

            Point mapP = new Point(map_x, map_y);
            mapP = GetSnapCoord(mapP);

            // Every move places the third point at the snapped pointer, so the last point previews
            // live. The first two points are set only by clicks.
            m_DO.SetThirdPoint(mapP);
        }
    }
}
