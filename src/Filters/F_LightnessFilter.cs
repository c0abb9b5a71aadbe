using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;

namespace FantasyMaps.Filters
{
    class F_LightnessFilter : F_GenericFilter
    {
        override public string GetName()
        {
            return "Lightness Filter";
        }

        public F_LightnessFilter() : base()
        {
            ResetProperties(1);

            m_iProperties[0] = -50;
            m_sPropertiesNames[0] = "Lightness Level (%)";
            m_ePropertiesType[0] = F_GenericFilter.FilterPropertyType.PERCENTAGE_NEG;
        }

        override public void CheckProperties()
        {
            // Keeps the level in -100..100 so the factor stays between 0 and 2 and never turns
            // negative.
            if (m_iProperties[0] < -100)
                m_iProperties[0] = -100;
            if (m_iProperties[0] > 100)
                m_iProperties[0] = 100;
        }

        override public Bitmap ApplyFilter(DrawingObject obj, Bitmap srcBitmap)
        {
            // if the filter isn't active -> return the initial bitmap
            if (m_bActive == false)
                return (srcBitmap);

            BitmapData bmpData;
            // stores the pixels datas of the bitmap in an array
            bmpData = srcBitmap.LockBits(new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // Stride can exceed Width*4 because of row padding, so every offset uses Stride rather
            // than the width.
            int byteCount = bmpData.Stride * bmpData.Height;
            byte[] pixels = new byte[byteCount];
            IntPtr ptrFirstPixel = bmpData.Scan0;
            Marshal.Copy(ptrFirstPixel, pixels, 0, pixels.Length);
            // Pixels are edited in the managed copy, so the source can be unlocked at once; Stride
            // and Height stay readable from bmpData.
            srcBitmap.UnlockBits(bmpData);

            // analyses every pixels and scales the colors by the lightness level
            for (int x = 0; x < srcBitmap.Width; x++)
            {
                for (int y = 0; y < srcBitmap.Height; y++)
                {
                    byte B = 0, G = 0, R = 0;
                    B = pixels[y * bmpData.Stride + x * 4 + 0];
                    G = pixels[y * bmpData.Stride + x * 4 + 1];
                    R = pixels[y * bmpData.Stride + x * 4 + 2];

                    // All three colour bytes get the same factor; byte 3 (alpha) is never touched.
                    // Factor is 1 + level/100: at -50, 200 becomes 100; at 100, 200 becomes 400
                    // and is clamped to 255; at -100 every channel becomes 0.
                    R = (byte)Math.Min(255, Math.Max(0, R * (1.0f + (m_iProperties[0] / 100.0f))));
                    B = (byte)Math.Min(255, Math.Max(0, B * (1.0f + (m_iProperties[0] / 100.0f))));
                    G = (byte)Math.Min(255, Math.Max(0, G * (1.0f + (m_iProperties[0] / 100.0f))));

                    pixels[y * bmpData.Stride + x * 4 + 0] = B;
                    pixels[y * bmpData.Stride + x * 4 + 1] = G;
                    pixels[y * bmpData.Stride + x * 4 + 2] = R;
                }
            }

            // creates a new bitmap with the modified values of the initial bitmap
            Bitmap dstBitmap = new Bitmap(srcBitmap.Width, srcBitmap.Height);
            BitmapData dstBmpData = dstBitmap.LockBits(new Rectangle(0, 0, dstBitmap.Width, dstBitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            // The destination has the same size and 32bpp ARGB layout, so the whole buffer,
            // padding included, fits its locked area.
            Marshal.Copy(pixels, 0, dstBmpData.Scan0, byteCount);
            dstBitmap.UnlockBits(dstBmpData);

            return (dstBitmap);
        }
    }
}
