/*
 * Lowers the opacity of a whole bitmap by scaling each pixel's alpha by the share left after the
 * set percentage. The source is read once into a byte array and edited there. The result is
 * written into a fresh bitmap of the same size, so the caller's bitmap is left unchanged whenever
 * the filter is active.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace FantasyMaps
{
    namespace Filters
    {
        class F_TrasparencyFilter : F_GenericFilter
        {
            public override string GetName()
            {
                return "Transparency Filter";
            }

            public F_TrasparencyFilter()
            {
                ResetProperties(1);
                m_iProperties[0] = 50;
                m_sPropertiesNames[0] = "Trasparency Level (%)";
                m_ePropertiesType[0] = FilterPropertyType.PERCENTAGE;
            }

            public override void CheckProperties()
            {
                // Clamping to 0..100 keeps the factor 100 minus the level between 0 and 100, so
                // the scaled alpha always fits in a byte.
                if (m_iProperties[0] < 0)
                    m_iProperties[0] = 0;
                if (m_iProperties[0] > 100)
                    m_iProperties[0] = 100;
            }

            public override Bitmap ApplyFilter(DrawingObject obj, Bitmap srcBitmap)
            {
                if (!m_bActive)
                    return srcBitmap;

                // lock bits once
                BitmapData srcData = srcBitmap.LockBits(new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                // copy them once
                byte[] rgbValues = new byte[srcData.Stride * srcData.Height];
                Marshal.Copy(srcData.Scan0, rgbValues, 0, rgbValues.Length);
                srcBitmap.UnlockBits(srcData);

                // pixel level management...
                for (int x = 0; x < srcBitmap.Width; x++)
                {
                    for (int y = 0; y < srcBitmap.Height; y++)
                    {
                        // In Format32bppArgb memory each pixel's bytes run blue, green, red,
                        // alpha, so offset 3 is the alpha and the colour bytes stay as they are.
                        // The float result is truncated, so alpha 255 at 50% becomes 127.
                        byte A = rgbValues[y * srcData.Stride + x * 4 + 3];

                        // The setting is the share of alpha taken away: 50% turns alpha 200 into
                        // 100, and 100% makes the pixel fully transparent.
                        rgbValues[y * srcData.Stride + x * 4 + 3] = (byte)((float)A*(float)(100 - m_iProperties[0])/100f);
                    }
                }

                // apply pixel changes...
                Bitmap bitmap = new Bitmap(srcBitmap.Width, srcBitmap.Height);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                // The copy reuses the source's stride, which fits because the new bitmap is also
                // 32-bit ARGB at the same width.
                Marshal.Copy(rgbValues, 0, bitmapData.Scan0, rgbValues.Length);
                bitmap.UnlockBits(bitmapData);

                return bitmap;
            }
        }
    }
}
