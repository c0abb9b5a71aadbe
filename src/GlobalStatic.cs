/*
 * Shared helpers: a routine that strips trailing digits from a string, a nine-value placement
 * enum, and a radio button that paints itself as a hatch-pattern swatch whose border shows whether
 * it is checked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps
{
    public class GlobalStatics
    {
        /// <summary>
        /// Walks back from the end while characters are digits and keeps the prefix, so "Layer12"
        /// gives "Layer", "123" gives "" and an empty string stays empty.
        /// </summary>
        public static string RemoveLastDigits(string input)
        {
            int index = input.Length;
            while(index>0 && Char.IsDigit(input[index-1]))
                index--;

            return input.Substring(0, index);
        }

        public enum RELOCATE_METHOD
        {
            UL, UC, UR,
            ML, MC, MR,
            BL, BC, BR
        }
    }

    public class HatchedButton : RadioButton
    {
        public System.Drawing.Drawing2D.HatchStyle m_iHatchStyle;
        public Color HatchForeColor;
        public Color HatchBackColor;

        public HatchedButton(System.Drawing.Drawing2D.HatchStyle style)
            : base()
        {
            this.m_iHatchStyle = style;
            this.ForeColor = Color.Black;
            this.BackColor = Color.White;
        }

        /// <summary>
        /// The base paint is not called, so the whole control is replaced by the hatch fill in
        /// ForeColor on BackColor plus a border.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics G;
            G = pevent.Graphics;

            System.Drawing.Drawing2D.HatchBrush HB;
            HB = new System.Drawing.Drawing2D.HatchBrush(this.m_iHatchStyle, this.ForeColor, this.BackColor);

            Rectangle R;
            // Width and height are one less than the control so the right and bottom border edges
            // stay inside the client area.
            R = new Rectangle(0, 0, this.Width - 1, this.Height - 1);

            G.FillRectangle(HB, R);

            // A checked button gets a 3-pixel green frame; an unchecked one gets a thin black
            // frame.
            if(this.Checked)
            {
                Pen p;
                p = new Pen(Color.Green, 3);
                G.DrawRectangle(p, R);
            }
            else
            {
                Pen p;
                p= new Pen(Color.Black, 1);
                G.DrawRectangle(p, R);
            }
        }
    }
}
