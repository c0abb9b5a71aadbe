/*
 * Handles dragging of map characters. A move is only previewed while dragging, and corner and
 * rotate drags go to the base rectangle handler. In MOVE mode, Drag records the latest map point.
 * DrawDrag draws a line from the object's center to that point, green or red according to
 * CanMoveTo, and shows the CalculateDistance value in a boxed label. StopDrag recenters the
 * character on the recorded point only when CanMoveTo allows it, then calls the base StopDrag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FantasyMaps.MapClasses;
using FantasyMaps.GameSession;


namespace FantasyMaps.DragManagementEngine
{
    class GRB_Character : GRB_Rectangle
    {


        public GRB_Character(DrawingObject o)
            : base(o, true)
        { }

        static public Pen GreenPen = new Pen(Color.Green, 2);
        static public Pen RedPen = new Pen(Color.Red, 2);
        static public Pen BorderdPen = new Pen(Color.Black, 4);
        static public Pen BorderdRectPen = new Pen(Color.Black, 2);
        static public Brush FillRectBrush = new SolidBrush(Color.LightSalmon);
        static public Brush FontBrush = new SolidBrush(Color.Black);
        

        public override void DrawDrag(DrawTrasformation DT, Graphics g)
        {
            if (m_bGrabMode != GrabMode.MOVE)
                return;
            Point center = DrawTrasformation.GetCenterPoint(m_DO.GetPositiveRectangle());
            Point dst = new Point(m_iLastDragX, m_iLastDragY);
            Point stcCenter = DT.MtS_P(center);
            Point stcDst = DT.MtS_P(dst);

            if (!(m_DO is CharacterInMap))
                return;
            CharacterInMap c = (CharacterInMap)m_DO;
            
            // disegna distanza
            g.DrawLine(BorderdPen, stcCenter, stcDst);
            // The 4-pixel black line drawn just before shows as a dark border around this 2-pixel
            // colored line.
            if(c.CanMoveTo(dst))
                g.DrawLine(GreenPen, stcCenter, stcDst);
            else
                g.DrawLine(RedPen, stcCenter, stcDst);
            Point middle = DrawTrasformation.GetCenterPoint(stcCenter, stcDst);
            Font f = new Font("Arial", 8);
            // Keeps up to two decimals and drops trailing zeros, so 3.14159 becomes "3.14" and 5.0
            // becomes "5".
            String str = String.Format("{0:0.##}", c.CalculateDistance(dst) );
            Size textDim = TextRenderer.MeasureText(str, f);
            // The label box is anchored by its top-left corner at the screen-space middle point
            // and sized to the measured text.
            g.FillRectangle(FillRectBrush, middle.X, middle.Y, textDim.Width, textDim.Height);
            g.DrawRectangle(BorderdRectPen, middle.X, middle.Y, textDim.Width, textDim.Height);
            g.DrawString(str, f, FontBrush, middle);
        } 


        /// <summary>
        /// Returns true for MOVE and for any mode not listed; only corner and rotate drags take the
        /// base result.
        /// </summary>
        public override bool Drag(Canvas currentCanvas, int MapX, int MapY)
        {
            
            switch (m_bGrabMode)
            {
                case GrabMode.MOVE:
                    m_iLastDragX = MapX;
                    m_iLastDragY = MapY;
                    break;
                case GrabMode.UL_CORNER:
                case GrabMode.UR_CORNER:
                case GrabMode.LR_CORNER:
                case GrabMode.LL_CORNER:
                case GrabMode.ROTATE:
                    return base.Drag(currentCanvas, MapX, MapY);
            }
            return true;
        }

        public override void StopDrag()
        { 
            if (m_bGrabMode != GrabMode.MOVE)
            {
                base.StopDrag();
                return;
            }
            Point dst = new Point(m_iLastDragX, m_iLastDragY);
            if (!(m_DO is CharacterInMap))
                return;
            CharacterInMap c = (CharacterInMap)m_DO;
            // A disallowed destination leaves the character where it was, but base.StopDrag still
            // runs.
            if(c.CanMoveTo(dst) )
                m_DO.CenterOn(dst);
            base.StopDrag();
        }
    }
}
