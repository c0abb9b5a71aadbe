using System.Drawing;

namespace FantasyMaps.Filters
{
    /// <summary>
    /// A glow inside the shape along its outline: the glow colour is laid over the shape's own
    /// colours, strongest on the outline and fading to nothing at the glow size. Pixels outside
    /// the shape and all alpha values stay as they are.
    /// </summary>
    class F_InnerGlowFilter : F_GenericFilter
    {
        public override string GetName()
        {
            return "Inner Glow Filter";
        }

        public F_InnerGlowFilter()
        {
            ResetProperties(2);

            m_iProperties[0] = 5;
            m_sPropertiesNames[0] = "Glow Size (pixel)";
            m_ePropertiesType[0] = FilterPropertyType.NUMERIC;

            m_sPropertiesNames[1] = "Glow Color";
            m_ePropertiesType[1] = FilterPropertyType.COLOR;
            m_cPropertiesColors[1] = Color.White;
        }

        /// <summary>
        /// The size is the stroke radius, which cannot be negative.
        /// </summary>
        public override void CheckProperties()
        {
            if (m_iProperties[0] < 0)
                m_iProperties[0] = 0;
        }

        public override Bitmap ApplyFilter(DrawingObject obj, Bitmap srcBitmap)
        {
            if (!m_bActive)
                return srcBitmap;

            int radius = m_iProperties[0];

            F_FindEdgesFilter fEdges = new F_FindEdgesFilter();

            F_StrokeFilter fStroke = new F_StrokeFilter();
            fStroke.SetProperty(0, radius);
            fStroke.SetProperty(1, m_cPropertiesColors[1]);
            fStroke.SetProperty(2, Color.Transparent);

            // The glow is the same radial stroke as the glow shadow, but only the part that falls
            // on the shape is kept. The stroke bitmap is larger by radius on each side.
            Bitmap edges = fEdges.ApplyFilter(null, srcBitmap);
            Bitmap glow = fStroke.ApplyFilter(null, edges);
            if (edges != srcBitmap && edges != glow)
                edges.Dispose();

            int stride, glowStride;
            byte[] pixels = GetPixels(srcBitmap, out stride);
            byte[] glowPixels = GetPixels(glow, out glowStride);
            glow.Dispose();

            for (int y = 0; y < srcBitmap.Height; y++)
            {
                for (int x = 0; x < srcBitmap.Width; x++)
                {
                    int k = y * stride + x * 4;
                    if (pixels[k + 3] == 0)
                        continue;

                    int g = (y + radius) * glowStride + (x + radius) * 4;
                    int a = glowPixels[g + 3];
                    for (int c = 0; c < 3; c++)
                        pixels[k + c] = (byte)((glowPixels[g + c] * a + pixels[k + c] * (255 - a)) / 255);
                }
            }

            return BitmapFromPixels(pixels, srcBitmap.Width, srcBitmap.Height);
        }
    }
}
