using System.Drawing;

namespace FantasyMaps.Filters
{
    /// <summary>
    /// Stamps a small picture (the stroke buffer, 32bpp ARGB rows as LockBits returns them) centred
    /// on every pixel of the source that is not fully transparent. The result holds only the
    /// stamps and is larger than the source by half the stamp on each side, so source pixel (x, y)
    /// is the stamp centre at (x + width/2, y + height/2). Where stamps overlap, the most opaque
    /// stamp pixel wins.
    /// </summary>
    class F_GenericStrokeFilter : F_GenericFilter
    {
        protected byte[] m_aStrokeBuffer;
        protected int m_iStrokeWidth;
        protected int m_iStrokeHeight;

        public override string GetName()
        {
            return "Generic Stroke Filter";
        }

        public void setStrokeBuffer(byte[] buffer, int width, int height)
        {
            m_aStrokeBuffer = buffer;
            m_iStrokeWidth = width;
            m_iStrokeHeight = height;
        }

        public override Bitmap ApplyFilter(DrawingObject obj, Bitmap srcBitmap)
        {
            if (!m_bActive || m_aStrokeBuffer == null)
                return srcBitmap;

            int srcStride;
            byte[] srcPixels = GetPixels(srcBitmap, out srcStride);

            int halfW = m_iStrokeWidth / 2;
            int halfH = m_iStrokeHeight / 2;
            int dstWidth = srcBitmap.Width + 2 * halfW;
            int dstHeight = srcBitmap.Height + 2 * halfH;
            int dstStride = dstWidth * 4;
            byte[] dstPixels = new byte[dstStride * dstHeight];
            int bufStride = m_aStrokeBuffer.Length / m_iStrokeHeight;

            for (int y = 0; y < srcBitmap.Height; y++)
            {
                for (int x = 0; x < srcBitmap.Width; x++)
                {
                    if (srcPixels[y * srcStride + x * 4 + 3] == 0)
                        continue;

                    // The stamp's top-left corner lands on (x, y) of the larger result.
                    for (int j = 0; j < m_iStrokeHeight; j++)
                    {
                        int d = (y + j) * dstStride + x * 4;
                        int s = j * bufStride;
                        for (int i = 0; i < m_iStrokeWidth; i++, d += 4, s += 4)
                        {
                            if (m_aStrokeBuffer[s + 3] > dstPixels[d + 3])
                            {
                                dstPixels[d] = m_aStrokeBuffer[s];
                                dstPixels[d + 1] = m_aStrokeBuffer[s + 1];
                                dstPixels[d + 2] = m_aStrokeBuffer[s + 2];
                                dstPixels[d + 3] = m_aStrokeBuffer[s + 3];
                            }
                        }
                    }
                }
            }

            return BitmapFromPixels(dstPixels, dstWidth, dstHeight);
        }
    }
}
