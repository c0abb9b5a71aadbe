/*
 * Panel that draws a caption at its right edge above a 3-pixel dark blue line, stretches to its
 * parent's width on each paint, and grows in height to fit controls added to it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace FantasyMaps
{
	/*
	 * 
	 * Questa è una classe di supporto grafico
	 *
	 */
	class VerticalSeparator : Panel
	{
		
		protected string m_sTesto;
		protected Size m_TextSize;
		protected Font m_fTextFont = new Font("Arial", 8);
		
		public VerticalSeparator(string Testo)
		{
			m_sTesto = Testo;
			this.Paint += new PaintEventHandler(VerticalSeparator_Paint);
			m_TextSize = TextRenderer.MeasureText(m_sTesto, m_fTextFont);
			// The extra 5 pixels keep the caption off the right edge.
			m_TextSize.Width+=5;
			this.Height = m_TextSize.Height+5;
		}

		void VerticalSeparator_Paint(object sender, PaintEventArgs e)
		{
			this.Width = this.Parent.Width;
			Graphics g = e.Graphics;
			g.DrawString(m_sTesto,m_fTextFont,new SolidBrush(Color.Black),new Point(this.Width-m_TextSize.Width,0));
			g.FillRectangle(new SolidBrush(Color.DarkBlue),0,m_TextSize.Height+2,this.Width,3);
		}

		
		public void AddControl(Control c, Point location)
		{
			this.Controls.Add(c);
			c.Location = location;
			// Height only grows: at Height 20, a 25-pixel control at Y=30 gives max(20, 57) = 57.
			this.Size = new Size(this.Width,Math.Max(this.Height,location.Y+c.Size.Height+2));
		}
	}
}
