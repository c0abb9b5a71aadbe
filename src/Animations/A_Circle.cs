/*
 * Draws a blinking ring around the animation's center point. Each Draw call first advances the
 * base step counter, then paints the ring only on every other call. With ten steps the animation
 * reports Ended after ten Draw calls.
 */
using System.Drawing;

namespace FantasyMaps.Animations
{
    public class A_Circle : A_Generic
    {
        private int StartSize = 40;
        private static Pen CirclePen = new Pen(Color.PaleVioletRed, 5);

        /// <summary>
        /// Starts true, so Draw calls 1, 3, 5, 7 and 9 paint the ring and the even calls paint
        /// nothing.
        /// </summary>
        private bool Visible = true;

        public A_Circle(Point cp)
            :
            base(cp)
        {
            m_nSteps = 10;
        }

        public A_Circle()
        {
            m_nSteps = 10;
        }

        public A_Circle(string sPlayerName)
            :
            base(sPlayerName)
        {
            m_nSteps = 10;
        }

        public override void Draw(DrawTrasformation DT, Graphics g)
        {
            base.Draw(DT, g);

            if (Visible)
            {
                Point p1 = DT.MtS_P(m_pCenterPoint);
                // StartSize is the radius in screen pixels, so the ring spans 80 pixels across.
                g.DrawEllipse(CirclePen, p1.X - StartSize, p1.Y - StartSize, 2 * StartSize, 2 * StartSize);
            }

            Visible = !Visible;


        }
    }
}
