/*
 * Holds wall drawing settings in public fields: texture, wall and border widths, border presence
 * and rounding, and border colour.
 */
using System.Drawing;

namespace FantasyMaps.DrawingClasses
{
    public class D_WallConfiguration
    {

        // Configurazione
        public Bitmap m_oWallTexture = null;

        public int m_iWallWidth = 10;
        public int m_iBorderWidth = 1;

        public bool m_bBorderPresent = true;
        public bool m_bBorderRounded = true;

        public Color m_cBorderColor = Color.Red;

    }
}
