using System.Drawing;

namespace FantasyMaps.Filters
{
    /// <summary>
    /// Keeps only the outline of the shape: a pixel that is not fully transparent stays when one
    /// of its four neighbours is fully transparent or lies outside the bitmap; every other pixel
    /// becomes transparent. The size does not change.
    /// </summary>
    class F_FindEdgesFilter : F_GenericFilter
    {
        public override string GetName()
        {
            return "Find Edges Filter";
        }

        public override Bitmap ApplyFilter(DrawingObject obj, Bitmap srcBitmap)
        {
            if (!m_bActive)
                return srcBitmap;

            int width = srcBitmap.Width;
            int height = srcBitmap.Height;
            int stride;
            byte[] srcPixels = GetPixels(srcBitmap, out stride);
            byte[] dstPixels = new byte[srcPixels.Length];

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int k = y * stride + x * 4;
                    if (srcPixels[k + 3] == 0)
                        continue;

                    bool edge = x == 0 || y == 0 || x == width - 1 || y == height - 1 ||
                                srcPixels[k - 4 + 3] == 0 ||
                                srcPixels[k + 4 + 3] == 0 ||
                                srcPixels[k - stride + 3] == 0 ||
                                srcPixels[k + stride + 3] == 0;
                    if (edge)
                    {
                        dstPixels[k] = srcPixels[k];
                        dstPixels[k + 1] = srcPixels[k + 1];
                        dstPixels[k + 2] = srcPixels[k + 2];
                        dstPixels[k + 3] = srcPixels[k + 3];
                    }
                }
            }

            return BitmapFromPixels(dstPixels, width, height);
        }
    }
}
