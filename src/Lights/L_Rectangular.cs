/*
 * Defines a rectangular map light that reports whether a map point hits it, works out how it tints
 * a map pixel, and draws an editor outline of its area. HitTest and ActivateLight both use the
 * normalized rectangle from GetPositiveRectangle. Draw maps the stored position and size through
 * DT.MtS_R as they are. An invisible light is skipped by all three.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using FantasyMaps.MapClasses;
using FantasyMaps.DrawingClasses;
using FantasyMaps.DragManagementEngine;
using FantasyMaps.Filters; 

namespace FantasyMaps.Lights
{
    class L_Rectangular : L_Generic
    {
        /// <summary>
        /// Sets the display name and hands this light to the INS_Rectangle and GRB_Rectangle
        /// objects held in m_oGME and m_oDME.
        /// </summary>
        public L_Rectangular()
        {
            m_sName="Rectangular Light";
            m_oGME=new INS_Rectangle(this );            
            m_oDME=new GRB_Rectangle(this , false); 
        }

        public override bool HitTest(DrawTrasformation DT,int MapX,int MapY)
        {
            if (m_bInvisible) return false;
              Point p=new Point(MapX, MapY);
              Rectangle r= GetPositiveRectangle() ; 

                if (DrawTrasformation.InsideRectangle(p, r))  return true; 

                // Outside the rectangle, only a selected light gets a second test through m_oDME,
                // so an unselected light misses there.
                return m_bSelected && m_oDME.HitTest(DT,MapX, MapY);
        }

        public override Color ActivateLight(int MapX, int MapY, Color originalColor)
        {
        if (m_bInvisible) return originalColor;
        // Work in the normalized rectangle, as HitTest does, so a light dragged to a negative
        // width or height still covers its area.
        Rectangle pr = GetPositiveRectangle();
        int left = pr.X, top = pr.Y, width = pr.Width, height = pr.Height;

        // x and y are offsets from the rectangle's top-left corner. With the inclusive bounds
        // checks below, they run from 0 to width and from 0 to height.
        int x = MapX-left;
        int y = MapY-top;

        if ((MapX<left) || (MapX>left+width)) return originalColor;
        if ((MapY<top) || (MapY>top+height)) return originalColor;

         int fade;
         float min_distance,min1,min2;
         // min1 is the distance to the nearer left or right edge, min2 the distance to the nearer
         // top or bottom edge, and min_distance the distance to the nearest edge; points deeper
         // than the fade band keep full intensity.
         min1=System .Math.Min (x,width-x);
         min2 =System.Math.Min(y, height - y);
         min_distance = System.Math.Min(min1, min2);

                float Intensity = m_iIntensity;

         // The band is m_iFade percent of half the shorter side, so it has the same depth on all
         // four edges. For 200 by 100 with m_iFade 50, the horizontal branch runs and fade =
         // (int)(100 / 2.0 * 50 / 100.0) = 25.
         if (width < height)
         {
        //vertical
        fade= (int)(width / 2.0 * m_iFade / 100.0);

        if (min_distance <= fade)
        {
            //top left corner
        if ((x<fade) && (y<fade))
        {
        // Corner squares fade radially from a point fade units in from both edges, which rounds
        // the corners. With fade 25, offset (20,20) lies about 7.07 from (25,25), giving about
        // 0.72 of full intensity. Offset (5,5) lies about 28.3 away, which goes negative and is
        // clamped to 0.
        Intensity =((fade- DrawTrasformation.P2P_Distance(new Point(x, y),new Point(fade,fade))) * m_iIntensity/ fade);
        } 
        //bottom left corner 
        else if ((x<fade) && (y>height-fade))
        {
        Intensity =((fade- DrawTrasformation.P2P_Distance(new Point(x, y),new Point(fade,height-fade))) * m_iIntensity/ fade);
        }
        //bottom right corner
        else if ((x>width  -fade) && (y>height-fade))
        {
        Intensity =((fade- DrawTrasformation.P2P_Distance(new Point(x, y),new Point(width  -fade, height-fade))) * m_iIntensity/ fade);
        }
            //top right corner
         else if ((x>width  -fade) && (y<fade))
        {
        Intensity =((fade- DrawTrasformation.P2P_Distance(new Point(x, y),new Point(width  -fade, fade))) * m_iIntensity/ fade);
        } 
         else if ((x<fade)||(x>width  -fade))
        {
        // Along a side band, intensity grows linearly with distance from the nearer edge: min1 =
        // 10 with fade 25 gives 0.4 of full intensity.
        Intensity =(( min1) * m_iIntensity/ fade);
        }
         else if ((y<fade)||(y>height-fade))
        {
            //center
        Intensity =((  min2) * m_iIntensity/ fade);
        }
            if (Intensity<0) Intensity=0;
        }
        }
         else
         {
            //horizontal
        fade= (int)(height / 2.0 * m_iFade / 100.0);

        if (min_distance <= fade)
        {
        //top left corner
        if ((x<fade) && (y<fade))
        {
        Intensity =((fade- DrawTrasformation.P2P_Distance(new Point(x, y),new Point(fade,fade))) * m_iIntensity/ fade);
        } 
        //top right corner
         else if ((x>width  -fade) && (y<fade))
        {
        Intensity =((fade- DrawTrasformation.P2P_Distance(new Point(x, y),new Point(width  -fade, fade))) * m_iIntensity/ fade);
        } 
        //bottom left corner 
         else if ((x<fade) && (y>height-fade))
        {
        Intensity =((fade- DrawTrasformation.P2P_Distance(new Point(x, y),new Point(fade,height-fade))) * m_iIntensity/ fade);
        } 

        //bottom right corner
        else if ((x>width  -fade) && (y>height-fade))
        {
        Intensity =((fade- DrawTrasformation.P2P_Distance(new Point(x, y),new Point(width  -fade, height-fade))) * m_iIntensity/ fade);
        } 
        else if ((y<fade)||(y>height-fade))
        {
        Intensity =(( min2) * m_iIntensity/ fade);
        }
        else if ((x<fade)||(x>width  -fade))
        {

        Intensity =(( min1) * m_iIntensity/ fade);
        }

        if (Intensity<0) Intensity=0;
            }
         }

        // Intensity is truncated to an int before it becomes the blend amount between the light
        // color and the pixel's original color.
        return F_GenericFilter.MergeColors(m_cLightColor, originalColor, (int)Intensity);
        }  
   
        public override void Draw(DrawTrasformation DT,Graphics graphicsObj, bool bDrawEmbeddedObject=false)
        {
            if (m_bInvisible) return;

            base.Draw(DT, graphicsObj, bDrawEmbeddedObject);

            //filling
            Brush hatch=new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal, m_cLightColor, Color.Transparent); 
             Rectangle l = new Rectangle(m_iMapX, m_iMapY, m_iWidth , m_iHeight);
             graphicsObj.FillRectangle(hatch, DT.MtS_R(l)); ;
             graphicsObj.DrawRectangle(new Pen(m_cLightColor), DT.MtS_R(l));
        }   
    }
}
