/*
 * Defines a stroke filter with three properties: radius (default 5), centre colour (red) and
 * border colour (transparent). On each application it paints a square stamp of side 2*radius+1
 * holding a circular radial gradient, copies its 32-bit ARGB pixels into a byte array, and hands
 * that buffer and its size to the base stroke filter, which does the actual processing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace FantasyMaps.Filters
{
    class F_StrokeFilter : F_GenericStrokeFilter
    {
        public override string GetName()
        {
            return "Stroke Filter";
        }

        public F_StrokeFilter()
        {
            ResetProperties(3);

            m_iProperties[0] = 5;
            m_sPropertiesNames[0] = "Radius";
            m_ePropertiesType[0] = FilterPropertyType.NUMERIC;

            m_sPropertiesNames[1] = "Color Center";
            m_ePropertiesType[1] = FilterPropertyType.COLOR;
            m_cPropertiesColors[1] = Color.Red;

            m_sPropertiesNames[2] = "Color Border";
            m_ePropertiesType[2] = FilterPropertyType.COLOR;
            m_cPropertiesColors[2] = Color.Transparent;
        }

        byte[] prepareStrokeBuffer()
        {
            int radius = m_iProperties[0];

            // Radius 5 gives an 11x11 stamp, with the odd side putting one pixel exactly at the
            // centre.
            Bitmap bmp = new Bitmap(2 * radius + 1, 2 * radius + 1);
            Graphics g = Graphics.FromImage(bmp);
            Rectangle rect = new Rectangle(0, 0, 2 * radius + 1, 2 * radius + 1);

            using (GraphicsPath grPath = new GraphicsPath())
            {
                grPath.AddEllipse(rect);

                using (PathGradientBrush Br = new PathGradientBrush(grPath))
                {
                    Br.CenterPoint = new PointF(rect.Width / 2f, rect.Height / 2f);
                    Br.CenterColor = m_cPropertiesColors[1];
                    Br.SurroundColors = new Color[] { m_cPropertiesColors[2] };
                    // Zero focus scales run the gradient from the single centre point out to the
                    // ellipse edge; the path brush leaves the corners outside the ellipse
                    // unpainted.
                    Br.FocusScales = new PointF(0, 0);

                    g.FillRectangle(Br, rect);
                }
            }

            g.Dispose();

            BitmapData srcBitmapData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            // The buffer holds stride times height bytes; an 11x11 stamp at 4 bytes per pixel
            // gives a stride of 44 and 484 bytes.
            byte[] srcBuffer = new byte[srcBitmapData.Stride * srcBitmapData.Height];

            Marshal.Copy(srcBitmapData.Scan0, srcBuffer, 0, srcBuffer.Length);

            bmp.UnlockBits(srcBitmapData);

            return srcBuffer;
        }

        public override Bitmap ApplyFilter(DrawingObject obj, Bitmap srcBitmap)
        {
            int radius = m_iProperties[0];
            // The stamp is rebuilt on every call, so changes to the radius or colours take effect
            // on the next application.
            setStrokeBuffer(prepareStrokeBuffer(), radius * 2 + 1, radius * 2 + 1);
            return base.ApplyFilter(obj, srcBitmap);
        }
    }
}
