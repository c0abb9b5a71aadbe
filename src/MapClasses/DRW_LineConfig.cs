/*
 * Builds a GDI+ pen from a drawing object's line style, using its border start color and
 * thickness, for the caller to dispose.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using FantasyMaps.DrawingClasses;

namespace FantasyMaps.MapClasses
{
    class DRW_LineConfig
    {

    /// <summary>
    /// o must not be null, because LineStyle is read without a check. None or any unmatched style
    /// gives null, so callers must handle a missing pen.
    /// </summary>
    public static Pen GetPen(D_Generic o, Size bitmapSize)
        {
           DrawingObject.LINE_STYLE lineStyle=o.LineStyle;
         if (lineStyle == DrawingObject.LINE_STYLE.None) return null ; 
            
        if (lineStyle == DrawingObject.LINE_STYLE.Solid)
            {
                return new Pen(o.GetBorderColorStart(), o.BorderThickness);
            }
          if (lineStyle == DrawingObject.LINE_STYLE.Dotted)
            {
              Pen p = new Pen(o.GetBorderColorStart(), o.BorderThickness);
              // Dotted, dashed and dash-dotted pens differ from a solid pen only in their
              // DashStyle.
              p.DashStyle=System.Drawing.Drawing2D.DashStyle.Dot ; 
                return p ; 
            }
        if (lineStyle == DrawingObject.LINE_STYLE.Dashed)
            {
              Pen p = new Pen(o.GetBorderColorStart(), o.BorderThickness);
              p.DashStyle=System.Drawing.Drawing2D.DashStyle.Dash ; 
                return p ; 
            }
          if (lineStyle == DrawingObject.LINE_STYLE.DashDotted)
            {
              Pen p = new Pen(o.GetBorderColorStart(), o.BorderThickness);
              p.DashStyle=System.Drawing.Drawing2D.DashStyle.DashDot; 
                return p ; 
            }
            return null;
        }
    }
}
