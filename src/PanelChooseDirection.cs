/*
 * Light-direction picker: a panel that shades a circle like a lit sphere, with the highlight at a
 * point the user drags. The point is stored normalized, with the centre at (0,0) and the circle's
 * edge at radius 1, and both the property setters and dragging reject points outside that disc.
 * Mouse down starts grabbing and mouse up or leaving the panel stops it. Each accepted move while
 * grabbing repaints and calls the optional constructor callback.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FantasyMaps
{
	class PanelChooseDirection : Panel
	{
		private float m_fLightX = 0.5f;
		private float m_fLightY = 0.5f;
		private bool m_bGrabbing;
		private Action m_aCallBackAction;
		
		public float LightX
		{
			get { return m_fLightX; }
			// A value that would put the point outside the unit disc is ignored silently, and the
			// setter never invokes the callback.
			set
			{
				if ((m_fLightY * m_fLightY) + (value * value) <= 1f)
				{
					m_fLightX = value;
					this.Invalidate();
				}
			}
		}

		public float LightY
		{
			get { return m_fLightY; }
			set
			{
				if ((m_fLightX * m_fLightX) + (value * value) <= 1f)
				{
					m_fLightY = value;
					this.Invalidate();
				}
			}
		}
		
		public PanelChooseDirection()
		{
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			this.MouseLeave += new EventHandler(this.PanelChooseDirection_MouseLeave);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelChooseDirection_MouseMove);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.DirectionChoosePanel_Paint);
			this.BorderStyle = BorderStyle.None;
		}

		public PanelChooseDirection(Action OnChangeDirectionCallback) : this()
		{
			this.m_aCallBackAction = OnChangeDirectionCallback;
		}

		private void DirectionChoosePanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics graph = e.Graphics;
			Rectangle rect;
			Color color;
			int ix, iy;
			
			rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
			graph.DrawEllipse(new Pen(Color.Black), rect);
			
			// Width / 2 is integer division, so on a panel 101 pixels wide a LightX of 0 maps to x
			// = 50.
			ix = (int)(((this.Width / 2) * (1 + m_fLightX)));
			iy = (int)(((this.Height / 2) * (1 + m_fLightY)));

			Rectangle objRect = new Rectangle(ix - 5, iy - 5, 10, 10);

			color = Color.FromArgb(150, 200, 200, 200);

			GraphicsPath cirlePath = new GraphicsPath();
			cirlePath.AddEllipse(rect);

			// The gradient runs from translucent light grey at the light point to black at the
			// circle's edge.
			PathGradientBrush lightBrush = new PathGradientBrush(cirlePath);
			lightBrush.CenterPoint = new PointF(ix, iy);
			lightBrush.CenterColor = color;
			lightBrush.SurroundColors = new Color[] { Color.Black };

			graph.FillPath(lightBrush, cirlePath);

			lightBrush.Dispose();
		}

		private void PanelChooseDirection_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (m_bGrabbing)
			{
				float ix, iy;

				// Maps the mouse into the same normalized space: on a panel 100 pixels wide, X =
				// 75 gives (75 - 50) / 50 = 0.5.
				ix = (e.X - this.Width / 2f) / (this.Width / 2f);
				iy = (e.Y - this.Height / 2f) / (this.Height / 2f);

				// Moves outside the disc are dropped, so the point stays at its last position
				// inside.
				if ((ix * ix) + (iy * iy) <= 1f)
				{
					m_fLightX = ix;
					m_fLightY = iy;
					this.Invalidate();

					if (m_aCallBackAction != null)
					{
						m_aCallBackAction();
					}
				}
			}
		}

		private void PanelChooseDirection_MouseLeave(object sender, System.EventArgs e)
		{
			m_bGrabbing = false;
		}

		public void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_bGrabbing = true;
		}

		public void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_bGrabbing = false;
		}
	}
}
