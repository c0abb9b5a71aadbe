using System;
using System.Drawing;

namespace FantasyMaps.DrawingClasses
{
    /// <summary>
    /// Free-hand picture: the result of the paint tool and of merging objects, painted in the
    /// brush colour and shown as painted.
    /// </summary>
    public class D_FreeBitmap : D_Bitmap
    {
        public D_FreeBitmap()
        {
            m_sName = "Free Bitmap";
        }

        public D_FreeBitmap(int X, int Y, int Width, int Height) : base(X, Y, Width, Height)
        {
            m_sName = "Free Bitmap";
        }

        public D_FreeBitmap(Bitmap src) : base(src)
        {
            m_sName = "Free Bitmap";
        }

        /// <summary>
        /// The free paint and the erase tools work on it.
        /// </summary>
        public override bool SupportGuiMode(PanelToolBox.GuiMode eGuiMode)
        {
            return eGuiMode == PanelToolBox.GuiMode.PAINT || eGuiMode == PanelToolBox.GuiMode.ERASE;
        }

        public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            return base.GetPropertyPanelVisible(id) || id == PropertyPanel_Id.COLORREPLACE;
        }

        /// <summary>
        /// Every visible pixel whose red, green and blue each lie within tolerance of from gets
        /// the colour to; its alpha is scaled by to's alpha, so a transparent to cuts the colour
        /// out and an opaque one keeps soft edges soft.
        /// </summary>
        public void ReplaceColor(Color from, int tolerance, Color to)
        {
            lock (m_oStrokeLock)
            {
                if (m_oStrokeBitmap == null)
                    return;
                Rectangle r = new Rectangle(0, 0, m_oStrokeBitmap.Width, m_oStrokeBitmap.Height);
                int[] px = ReadPixels(m_oStrokeBitmap, r);
                for (int k = 0; k < px.Length; k++)
                {
                    Color c = Color.FromArgb(px[k]);
                    if (c.A == 0)
                        continue;
                    if (Math.Abs(c.R - from.R) <= tolerance &&
                        Math.Abs(c.G - from.G) <= tolerance &&
                        Math.Abs(c.B - from.B) <= tolerance)
                    {
                        px[k] = Color.FromArgb(c.A * to.A / 255, to).ToArgb();
                    }
                }
                WritePixels(m_oStrokeBitmap, r, px);
            }
            ResetRenderBitmap();
        }
    }
}
