/*
 * Plain brush settings (size, fade, circular shape, colour) handed to stroke-finalizing methods.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps.DrawingClasses
{
    public class D_Brush
    {
        public int Size;
        public int FadePercent;
        public bool Circular;
        public Color ForeColor;
    }
}
