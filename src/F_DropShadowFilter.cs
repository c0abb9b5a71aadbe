/*
 * Builds a drop shadow for a drawing. The source's edges are found, then stamped with a small
 * gradient line that points in the shadow direction, then blurred. Finally the source is drawn
 * back on top, shifted by the offset in both axes. The four settings from the constructor feed
 * both the stroke pattern and that final shift, and CheckProperties clamps only the two
 * percentages.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace FantasyMaps
{
    namespace Filters
    {
        class F_DropShadowFilter : F_GenericFilter
        {
            public override string GetName()
            {
                return "Drop Shadow Filter";
            }

            public F_DropShadowFilter()
            {
                ResetProperties(4);
                //0
                m_iProperties[0] = 0;
                m_sPropertiesNames[0] = "Trasparency Start Level (%)";
                m_ePropertiesType[0] = FilterPropertyType.PERCENTAGE;
                //1
                m_iProperties[1] = 10;
                m_sPropertiesNames[1] = "Shadow Offset (pixel)";
                m_ePropertiesType[1] = FilterPropertyType.NUMERIC;
                //2
                m_iProperties[2] = -45;
                m_sPropertiesNames[2] = "Shadow Direction (0/360°)";
                m_ePropertiesType[2] = FilterPropertyType.ANGLE;
                //3
                m_iProperties[3] = 20;
                m_sPropertiesNames[3] = "Shadow Light (%)";
                m_ePropertiesType[3] = FilterPropertyType.PERCENTAGE;
            }

            public override void CheckProperties()
            {
                if (m_iProperties[0] < 0)
                    m_iProperties[0] = 0;
                if (m_iProperties[0] > 100)
                    m_iProperties[0] = 100;

                if (m_iProperties[3] < 0)
                    m_iProperties[3] = 0;
                if (m_iProperties[3] > 100)
                    m_iProperties[3] = 100;

            }

            private byte[] prepareStrokeBuffer()
            {
                // Shadow light maps 0..100% to a gray level of 0..255; the default 20% gives
                // 20*255/100 = 51 after the byte cast truncates.
                byte bShadowColor = (byte)((double)m_iProperties[3] *  0xFF / 100);
                // The start alpha is inverted: 0% transparency gives 255, which is opaque, and
                // 100% gives 0, so by default the gradient starts fully opaque.
                byte bStartTrans = (byte)(0xFF - (double)m_iProperties[0] *  0xFF / 100);
                int iSize = m_iProperties[1];
                Point basePoint = new Point(iSize, iSize);
                // The end point starts on the centre row at the right edge and is turned around
                // the centre by the direction, converted from degrees to radians; the default
                // offset 10 gives a 21 by 21 buffer centred at (10,10).
                Point outPoint = DrawTrasformation.GetRotatedPoint(new Point(2 * iSize + 1, iSize), basePoint, Math.PI * 2 * m_iProperties[2] / 360);

                Bitmap buffer = new Bitmap(2 * iSize + 1, 2 * iSize + 1);
                Graphics gBuffer = Graphics.FromImage(buffer);
                
                using (Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(basePoint, outPoint, Color.FromArgb(bStartTrans, bShadowColor, bShadowColor, bShadowColor), Color.Transparent))
                {
                    using(Pen pen = new Pen(brush))
                        gBuffer.DrawLine(pen, basePoint, outPoint);
                }

                // Locking as Format32bppArgb yields four bytes per pixel, and these raw rows
                // become the pattern the stroke filter stamps.
                BitmapData dataBuffer = buffer.LockBits(new Rectangle(0, 0, buffer.Width, buffer.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                byte[] rgbValuesTemp = new byte[dataBuffer.Stride * dataBuffer.Height];
                Marshal.Copy(dataBuffer.Scan0, rgbValuesTemp, 0, rgbValuesTemp.Length);
                buffer.UnlockBits(dataBuffer);


                return rgbValuesTemp;
            }

            public override Bitmap ApplyFilter(DrawingObject obj, Bitmap srcBitmap)
            {
                if (!m_bActive)
                    return srcBitmap;

                F_FindEdgesFilter fEdges = new F_FindEdgesFilter();

                F_BlurFilter fBlur = new F_BlurFilter();
                fBlur.SetProperty(0, 2);
                fBlur.SetProperty(1, 1);
                fBlur.SetProperty(2, 0);

                int iSize = m_iProperties[1];

                F_GenericStrokeFilter fCentralStrokeFilter = new F_GenericStrokeFilter();
                // The width and height passed here must match the buffer size made in
                // prepareStrokeBuffer, which is 2*offset+1 on each side.
                fCentralStrokeFilter.setStrokeBuffer(this.prepareStrokeBuffer(), 2*iSize + 1, 2 * iSize + 1);


                Bitmap edges = fEdges.ApplyFilter(null, srcBitmap);
                Bitmap stroke = fCentralStrokeFilter.ApplyFilter(null, edges);
                Bitmap  process = fBlur.ApplyFilter(null, stroke);
                // An intermediate bitmap is freed only when it is neither the result nor the
                // caller's source, because a filter may hand its input back unchanged.
                if (stroke != process && stroke != srcBitmap)
                    stroke.Dispose();
                if (edges != process && edges != stroke && edges != srcBitmap)
                    edges.Dispose();

                Graphics gTemp = Graphics.FromImage(process);
                // The blurred stroke stays visible only where the shifted original does not cover
                // it.
                gTemp.DrawImage(srcBitmap, m_iProperties[1], m_iProperties[1]);
                gTemp.Dispose();

                return process;
            }
        }
    }
}
