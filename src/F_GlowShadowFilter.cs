/*
 * Surrounds a drawing with a glow. Its edges are found and passed to a stroke filter, which gets
 * the offset, the start colour and transparent as its three settings. The source is then drawn
 * back on top, shifted by that offset.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace FantasyMaps
{
    namespace Filters
    {
        class F_GlowShadowFilter : F_GenericFilter
        {
            public override string GetName()
            {
                return "Glow Shadow Filter";
            }

            public F_GlowShadowFilter()
            {
                ResetProperties(2);
                
                m_iProperties[0] = 5;
                m_sPropertiesNames[0] = "Shadow Offset (pixel)";
                m_ePropertiesType[0] = FilterPropertyType.NUMERIC;

                m_sPropertiesNames[1] = "Shadow Start Color";
                m_ePropertiesType[1] = FilterPropertyType.COLOR;
                m_cPropertiesColors[1] = Color.Black;
            }

            /// <summary>
            /// Nothing is clamped here; the offset reaches the stroke filter exactly as set.
            /// </summary>
            public override void CheckProperties()
            {
            }

            public override Bitmap ApplyFilter(DrawingObject obj, Bitmap srcBitmap)
            {
                if (!m_bActive)
                    return srcBitmap;

                F_FindEdgesFilter fEdges = new F_FindEdgesFilter();

                F_StrokeFilter fStroke = new F_StrokeFilter();
                fStroke.SetProperty(0, m_iProperties[0]);
                fStroke.SetProperty(1, m_cPropertiesColors[1]);
                fStroke.SetProperty(2, Color.Transparent);

                Bitmap edges = fEdges.ApplyFilter(null, srcBitmap);
                Bitmap process = fStroke.ApplyFilter(null, edges);
                // The edge bitmap is freed only when the stroke filter did not return it and it is
                // not the caller's source.
                if (edges != srcBitmap && edges != process)
                    edges.Dispose();

                Graphics gTemp = Graphics.FromImage(process);
                // The same offset moves the original in both x and y over the stroked edges.
                gTemp.DrawImage(srcBitmap, m_iProperties[0], m_iProperties[0]);
                gTemp.Dispose();
                gTemp = null;

                return process;

            }
        }
    }
}
