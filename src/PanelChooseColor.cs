/*
 * Draws a clickable colour swatch that holds a start and an end colour and shows them as one solid
 * colour, a horizontal gradient or two halves. Only one of the fade and bi-colour modes can be on
 * at a time, because each setter clears the other flag. A left click opens a ColorPickerDialog for
 * the region clicked. A right click swaps the two colours. Both paths repaint and then call the
 * optional callback given to the constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FantasyMaps.ColorPicker;

namespace FantasyMaps
{
	internal class PanelChooseColor : Panel
	{
		Color m_oSelectedColorStart;
		Color m_oSelectedColorEnd;
		/// <summary>
		/// Optional; invoked after a colour is swapped or picked, not after the SetColor methods.
		/// </summary>
		Action m_aCallBackAction;
		bool m_bEnableFade;
		bool m_bEnableBiColor;

		public PanelChooseColor():base()
		{
			this.MouseUp += OnMouseUp;
			this.Paint += ColorChoosePanel_Paint;
			BorderStyle = BorderStyle.FixedSingle;
			m_oSelectedColorStart = Color.Red;
			m_oSelectedColorEnd = Color.Brown;
		}	
		
		public PanelChooseColor(Action OnChangeColorCallback):this()
		{
			m_aCallBackAction = OnChangeColorCallback;
		}
		
		public void SetEnableFade(bool bEnable)
		{
			m_bEnableFade = bEnable;
			m_bEnableBiColor = false;
			this.Invalidate();
		}
		
		public void SetEnableBiColor(bool bEnable)
		{
			m_bEnableBiColor = bEnable;
			m_bEnableFade = false;
			this.Invalidate();
		}
		
		public void SetMonoColor()
		{
			m_bEnableFade = false;
			m_bEnableBiColor = false;
			
			this.Invalidate();
		}
		
		void FillRectangle(Graphics g, Brush b, Rectangle rect)
		{
			
			// A fully transparent solid colour is drawn as white with a red diagonal, so "no
			// colour" stays visible. Gradient brushes skip this check.
			if(b.GetType() == typeof(SolidBrush))
			{
				SolidBrush sb = (SolidBrush) b;
				if(sb.Color.A == 0)
				{
					g.FillRectangle(new SolidBrush(Color.White), rect);
					g.DrawLine(new Pen(Color.Red, 2) , rect.X, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
					return ;
				}
			}
			
			g.FillRectangle(b, rect);
				
		}
		
		void ColorChoosePanel_Paint(object sender, PaintEventArgs e)
		{
			if(m_bEnableFade)
			{
				LinearGradientBrush b = new LinearGradientBrush(this.ClientRectangle, m_oSelectedColorStart, m_oSelectedColorEnd, 0f);
								
				FillRectangle(e.Graphics, b, this.ClientRectangle);
			}
			
			if(m_bEnableBiColor)
			{
				SolidBrush b1 = new SolidBrush(m_oSelectedColorStart);
				SolidBrush b2 = new SolidBrush(m_oSelectedColorEnd);
				
				Rectangle r1 = this.ClientRectangle;
				// Integer halving: a width of 101 gives two 50-pixel halves.
				r1 = new Rectangle(r1.X, this.ClientRectangle.Y, this.ClientRectangle.Width/2, this.ClientRectangle.Height);
				Rectangle r2 = this.ClientRectangle;
				r2 = new Rectangle(r2.X + this.ClientRectangle.Width/2, this.ClientRectangle.Y, this.ClientRectangle.Width/2, this.ClientRectangle.Height);
				
				
				FillRectangle(e.Graphics, b1, r1);
				FillRectangle(e.Graphics, b2, r2);
			}			
			
			if((!m_bEnableFade)&&(!m_bEnableBiColor))
			{
				SolidBrush b = new SolidBrush(m_oSelectedColorStart);
				FillRectangle(e.Graphics, b, this.ClientRectangle);
			}
			
			Pen p = new Pen(Color.Black);
			e.Graphics.DrawRectangle(p, this.ClientRectangle);
			
			// These lines mark the click zones that OnMouseUp uses: left of 20% picks the start,
			// right of 80% picks the end, and the middle picks both.
			if(m_bEnableFade)
			{
				e.Graphics.DrawLine(p, new Point((int)(this.ClientRectangle.Width * 0.2f), 0), new Point((int)(this.ClientRectangle.Width * 0.2f), this.ClientRectangle.Height));
				e.Graphics.DrawLine(p, new Point((int)(this.ClientRectangle.Width * 0.8f), 0), new Point((int)(this.ClientRectangle.Width * 0.8f), this.ClientRectangle.Height));
			}
			
			if(m_bEnableBiColor)
			{
				e.Graphics.DrawLine(p, new Point((int)(this.ClientRectangle.Width * 0.5f), 0), new Point((int)(this.ClientRectangle.Width * 0.5f), this.ClientRectangle.Height));
			}
		}
		
		public void SetColor(Color newColor)
		{
			// Setting both keeps a later right-click swap from changing the shown colour.
			m_oSelectedColorStart = newColor;
			m_oSelectedColorEnd = newColor;
			
			this.Invalidate();
		}
		
		public void SetColorStart(Color newColor)
		{
			m_oSelectedColorStart = newColor;			
			this.Invalidate();
		}
		
		public void SetColorEnd(Color newColor)
		{
			m_oSelectedColorEnd = newColor;			
			this.Invalidate();
		}
		
		public void OnMouseUp(object sender, MouseEventArgs e)
		{
			if(!this.Enabled)
				return ;
			
			// The swap also runs in mono mode, where it shows the former end colour, since only
			// the start is painted.
			if(e.Button == MouseButtons.Right)
			{
				Color temp = m_oSelectedColorStart;
				m_oSelectedColorStart = m_oSelectedColorEnd;
				m_oSelectedColorEnd = temp;
				this.Invalidate();
				if(m_aCallBackAction != null)
					m_aCallBackAction();
				return;
				
			}
			
			ColorPickerDialog cpd = new ColorPickerDialog();
			bool bSelectStart = false;
			bool bSelectEnd = false;
			bool bSelectBoth = false;
			
			if(m_bEnableFade)
			{
				// Example with width 100: x=10 edits the start, x=90 the end, and x=50 both.
				if(e.X < (int)(this.ClientRectangle.Width * 0.2f))
					bSelectStart = true;
				else if(e.X > (int)(this.ClientRectangle.Width * 0.8f))
					bSelectEnd = true;
				else
					bSelectBoth = true;
			}
			
			if(m_bEnableBiColor)
			{
				if(e.X < (int)(this.ClientRectangle.Width * 0.5f))
					bSelectStart = true;
				else
					bSelectEnd = true;
				
				// Bi-colour mode never edits both halves at once.
				bSelectBoth = false;
			}
			
			if((!m_bEnableFade)&&(!m_bEnableBiColor))
			{
				bSelectBoth = true;
				bSelectStart = false;
				bSelectEnd = false;
			}
			
			// Seeds the dialog with the colour being edited. The end colour is used only when the
			// end alone is selected.
			if(bSelectStart || bSelectBoth)
				cpd.Color = m_oSelectedColorStart;
			if(bSelectEnd)
				cpd.Color = m_oSelectedColorEnd;
			
			if(cpd.ShowDialog() == DialogResult.OK)
			{				
				if(bSelectStart || bSelectBoth)
					m_oSelectedColorStart = cpd.Color;
				// In "both" mode the chosen colour overwrites the start and the end.
				if(bSelectEnd || bSelectBoth)
					m_oSelectedColorEnd = cpd.Color;
				
				this.Invalidate();
							
				if(m_aCallBackAction != null)
					m_aCallBackAction();
			}
		}
		
		public Color GetColor()
		{			
			// Returns the start colour, which is the one painted in mono mode.
			return m_oSelectedColorStart;
		}
		
		public Color GetColorStart()
		{
			return m_oSelectedColorStart;
		}
		
		public Color GetColorEnd()
		{
			return m_oSelectedColorEnd;
		}
	}
}
