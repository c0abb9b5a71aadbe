/*
 * An ellipse drawing object that does its point tests with the two-foci rule: a point is judged
 * against the larger absolute side, which is the major-axis length and so the focal-distance sum
 * on the rim. GetFocus builds each focus on the unrotated rectangle and then turns it by the
 * object's rotation, so PointInside and HitTest work on the rotated shape. UpdateRenderBitmap
 * draws into a bitmap of the absolute width and height. It paints a gradient border ring, clears
 * the inside, fills it through DRW_FillConfig, and finally calls ApplyFade when a border fade is
 * set.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FantasyMaps.MapClasses;

namespace FantasyMaps.DrawingClasses
{
    class D_Ellipse : D_Generic
    {
        public D_Ellipse()
        {
            m_sName = "Ellipse";
            m_oGME = new INS_Rectangle(this);
            m_oDME = new DragManagementEngine.GRB_Ellipse(this);
        }

        public D_Ellipse(int X, int Y, int Width, int Height) : base(X, Y)
        {
            m_sName = "Ellipse";
            m_iWidth = Width;
            m_iHeight = Height;
            m_oGME = new INS_Rectangle(this);
            m_oDME = new DragManagementEngine.GRB_Ellipse(this);
        }

        /// <summary>
        /// Major-axis length: a 100 by 60 object gives 100, and negative (flipped) sizes count by
        /// their magnitude.
        /// </summary>
        float GetEllipseDistance()
        {
            return Math.Max(Math.Abs(m_iWidth), Math.Abs(m_iHeight));
        }

        /// <summary>
        /// F1 picks one focus and false picks the other; the angle is stored in degrees and turned
        /// to radians, so 90 becomes π/2.
        /// </summary>
        Point GetFocus(bool F1)
        {
            Point focus = DrawTrasformation.GetEllipseFocus(GetPositiveRectangle(), F1);
            return DrawTrasformation.GetRotatedPoint(focus, GetCenterPoint(), m_iRotAngle * Math.PI / 180);
        }

        override public bool PointInside(Point p)
        {
            Point F1 = GetFocus(true);
            Point F2 = GetFocus(false);
            return DrawTrasformation.InsideEllipse(p, F1, F2, GetEllipseDistance());
        }
        /// <summary>
        /// Invisible objects never hit; a visible one hits inside the ellipse, or, while selected,
        /// wherever the drag engine's own hit test reports a hit.
        /// </summary>
        override public bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            if (m_bInvisible == true)
                return false;
            Point p = new Point(MapX, MapY);
            DT.MtS_P(p);
            Rectangle s = GetPositiveRectangle();
            DT.MtS_R(s);
            Point F1 = GetFocus(true);
            Point F2 = GetFocus(false);
            if (DrawTrasformation.InsideEllipse(p, F1, F2, GetEllipseDistance()) == true)
                return true;
            if (m_bSelected == true && m_oDME.HitTest(DT, MapX, MapY) == true)
                return true;
            return false;
        }

        /// <summary>
        /// Adds the coordinate, border, fill, filter and effect panels to whatever the base class
        /// shows.
        /// </summary>
        override public bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            return base.GetPropertyPanelVisible(id) ||
                    id == PropertyPanel_Id.COORDS ||
                    id == PropertyPanel_Id.BORDER ||
                    id == PropertyPanel_Id.FILL ||
                    id == PropertyPanel_Id.FILTERS ||
                    id == PropertyPanel_Id.EFFECTS;
        }

        override public void UpdateRenderBitmap()
        {
            // A side under 2 pixels clears the render bitmap instead of drawing a degenerate
            // ellipse.
            if (Math.Abs(m_iWidth) < 2 || Math.Abs(m_iHeight) < 2)
            {
                ResetRenderBitmap();
                return;
            }
            int bthd = m_iBorderThickness / 2;
            m_oRenderBitmap = new Bitmap(Math.Abs(m_iWidth), Math.Abs(m_iHeight));
            Graphics thegraphics = Graphics.FromImage(m_oRenderBitmap);
            // One pixel less than the bitmap, so the ellipse's right and bottom edges stay inside
            // it; for a 100x60 bitmap this is 99x59.
            Rectangle positiveRectOuter = new Rectangle(0, 0, m_oRenderBitmap.Width - 1, m_oRenderBitmap.Height - 1);
            Rectangle positiveRectInner = new Rectangle(positiveRectOuter.X, positiveRectOuter.Y, positiveRectOuter.Width, positiveRectOuter.Height);
            // Shrinks each side by the border thickness: with thickness 10 the 99x59 outer becomes
            // (10,10) 79x39, and the mid rectangle below becomes (5,5) 89x49.
            positiveRectInner.Inflate(new Size(-1 * m_iBorderThickness, -1 * m_iBorderThickness));
            Rectangle positiveRectMid = new Rectangle(positiveRectOuter.X, positiveRectOuter.Y, positiveRectOuter.Width, positiveRectOuter.Height);
            positiveRectMid.Inflate(new Size(-1 * bthd, -1 * bthd));
            // A collapsed mid rectangle is held at width or height 1 before its centre is taken
            // for the gradient.
            if (positiveRectMid.Width == 0)
                positiveRectMid.Width = 1;
            if (positiveRectMid.Height == 0)
                positiveRectMid.Height = 1;
            if (this.LineStyle != LINE_STYLE.None)
            {
                GraphicsPath gp = new GraphicsPath();
                gp.AddEllipse(positiveRectOuter);
                // The gradient runs from the start colour at the centre to the end colour at the
                // rim; FocusScales set to the inner/outer ratio keeps the start colour over the
                // inner area, so the colour change happens across the border ring.
                PathGradientBrush pgb = new PathGradientBrush(gp);
                pgb.CenterPoint = new PointF((float)positiveRectMid.X + (float)positiveRectMid.Width / 2.0f, (float)positiveRectMid.Y + (float)positiveRectMid.Height / 2.0f);
                pgb.CenterColor = m_cBorderColorStart;
                pgb.SurroundColors = new Color[] { m_cBorderColorEnd };
                pgb.FocusScales = new PointF(((float)positiveRectInner.Width / (float)positiveRectOuter.Width), (float)positiveRectInner.Height / (float)positiveRectOuter.Height);
                thegraphics.FillEllipse(pgb, positiveRectOuter);
                // SourceCopy makes the fully transparent brush overwrite the gradient inside the
                // ring; under the normal SourceOver an alpha-0 fill would leave it unchanged.
                Brush by = new SolidBrush(Color.FromArgb(0, 0, 0, 0));
                thegraphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                thegraphics.FillEllipse(by, positiveRectInner);
                // Blending is restored so the fill below draws over the cleared area normally.
                thegraphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                by.Dispose();
            }
            //fill it up
            DRW_FillConfig.FillEllipse(this, positiveRectInner, m_oRenderBitmap);
            if (m_iBorderFadePercent > 0)
            {
                ApplyFade(m_oRenderBitmap, true, true);
            }
        }
        /// <summary>
        /// Works on the raw bytes of a 32bpp ARGB copy, using foci of the unrotated bitmap
        /// rectangle. Only the alpha byte changes, by a linear ramp across the outer part of the
        /// border.
        /// </summary>
        override public void ApplyFade(Bitmap srcBitmap, bool VerticalFade, bool HorizontalFade)
        {
            if (srcBitmap == null)
                return;
            Point F1 = DrawTrasformation.GetEllipseFocus(new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height), true);
            Point F2 = DrawTrasformation.GetEllipseFocus(new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height), false);
            BitmapData srcData = srcBitmap.LockBits(new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            byte[] srcDataUnsafe = new byte[srcData.Stride * srcData.Height];
            Marshal.Copy(srcData.Scan0, srcDataUnsafe, 0, srcDataUnsafe.Length);
            // The fade band lies between dimThd and dim: with dim 100, thickness 10 and fade 50,
            // dimThd is 95, so pixels whose focal sum is from 95 up to 100 fade out.
            float dim = (float)Math.Max((float)srcBitmap.Width, (float)srcBitmap.Height);
            float dimThd = dim - (float)m_iBorderThickness * (float)m_iBorderFadePercent / (float)100.0f;
            for (int x = 0; x < srcBitmap.Width; x++)
            {
                for (int y = 0; y < srcBitmap.Height; y++)
                {
                    // Each pixel takes 4 bytes in blue, green, red, alpha order, and each row
                    // starts Stride bytes after the one before.
                    byte blue = srcDataUnsafe[y * srcData.Stride + x * 4 + 0];
                    byte green = srcDataUnsafe[y * srcData.Stride + x * 4 + 1];
                    byte red = srcDataUnsafe[y * srcData.Stride + x * 4 + 2];
                    byte alpha = srcDataUnsafe[y * srcData.Stride + x * 4 + 3];
                    int newAlpha = 255;
                    Point p = new Point(x, y);
                    float dc1 = DrawTrasformation.P2P_Distance(F1, p);
                    float dc2 = DrawTrasformation.P2P_Distance(F2, p);
                    float d = dc1 + dc2;
                    // The dim > dimThd check keeps a zero thickness or zero percent from dividing
                    // by zero; in that case the pixel keeps newAlpha 255.
                    if (d >= dimThd && dim > dimThd)
                    {
                        // Points outside the ellipse have d above dim and would go negative here,
                        // so the value is held at 0.
                        newAlpha = Math.Max(0, 255 - (int)(((float)255 * (d - dimThd) / (dim - dimThd))));
                    }
                    // Scales the pixel's existing alpha: with d 97.5 in the example band, newAlpha
                    // is 255 - 127 = 128, so an alpha of 200 becomes 100.
                    srcDataUnsafe[y * srcData.Stride + x * 4 + 3] = (byte)((float)alpha * (float)newAlpha / (float)255);
                }
            }
            // The edited bytes must go back before UnlockBits, or the bitmap keeps its old alpha
            // values.
            Marshal.Copy(srcDataUnsafe, 0, srcData.Scan0, srcDataUnsafe.Length);
            srcBitmap.UnlockBits(srcData);
        }
    }
}
