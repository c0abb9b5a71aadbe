/*
 * Turns a drawing object's fill settings into GDI+ brushes and paints them into bitmaps. GetBrush
 * builds each brush for a given size with its pattern anchored at (0,0). FillEllipse and
 * FillRectangle shift gradient and texture brushes to the target rectangle's position so the
 * pattern lines up with the shape, fill it, and dispose the brush and Graphics. GetBrushBitmap
 * paints the same unshifted brush over a new bitmap. A None fill style makes every method do
 * nothing or return null.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using FantasyMaps.DrawingClasses;
using FantasyMaps.Filters;

namespace FantasyMaps.MapClasses
{
    class DRW_FillConfig
    {
        //Eliptical Fill
        public static void FillEllipse(D_Generic o,Rectangle rect, Bitmap renderImg)
        {
            if (o == null) return ;
            if (renderImg == null) return ;

            DrawingObject.FILL_STYLE fillStyle = o.FillStyle;
            if (fillStyle == DrawingObject.FILL_STYLE.None) return ;

            Size size = rect.Size ;
             Graphics grobj= Graphics.FromImage(renderImg);
             Brush oBrush= GetBrush(o, size) ;
             // Translating the path-gradient and texture brushes moves their pattern from (0,0)
             // onto rect; solid and hatch brushes are used as built.
             if (oBrush is PathGradientBrush ) ((PathGradientBrush)oBrush ).TranslateTransform (rect.X ,rect.Y); 
             if (oBrush is TextureBrush) ((TextureBrush)oBrush).TranslateTransform(rect.X, rect.Y);
            
            if (oBrush != null)
            {
                grobj.FillEllipse(oBrush, rect);
                oBrush.Dispose ();  
            }
            oBrush = null;

            grobj.Dispose(); grobj = null;
        }
        //Rectangular Fill
        public static void FillRectangle(D_Generic o, Rectangle rect,  Bitmap renderImg)
        {
            if (o == null) return ;
             DrawingObject.FILL_STYLE fillStyle = o.FillStyle;
            if (fillStyle == DrawingObject.FILL_STYLE.None) return;

             Size size = rect.Size;
             Graphics grobj= Graphics.FromImage(renderImg);
             Brush oBrush = GetBrush(o, size);
             // Here it is the linear gradient, not the path gradient, that is shifted to rect's
             // position, along with texture brushes.
             if (oBrush is LinearGradientBrush) ((LinearGradientBrush)oBrush).TranslateTransform(rect.X, rect.Y);
             if (oBrush is TextureBrush) ((TextureBrush)oBrush).TranslateTransform(rect.X, rect.Y);

            if (oBrush != null)
            {
                grobj.FillRectangle(oBrush, rect);
                oBrush.Dispose();
            }
            oBrush = null;
            grobj.Dispose(); grobj = null;
        }
        //Create Bitmap identical to what FillRectangle and FillEllipse fills up
        public static Bitmap GetBrushBitmap(D_Generic o, Size bitmapSize)
        {
            if (o == null) return null;
            DrawingObject.FILL_STYLE fillStyle = o.FillStyle;
            if (fillStyle == DrawingObject.FILL_STYLE.None) return null;

            Brush oBrush = GetBrush(o, bitmapSize);
            if (oBrush == null) return null;

            // The caller owns the returned bitmap. The brush is not translated, so the image
            // matches a fill whose rectangle starts at (0,0).
            Bitmap retVal = new Bitmap(bitmapSize.Width, bitmapSize.Height); 
            Graphics g = Graphics.FromImage(retVal ); 
            g.FillRectangle (oBrush , 0,0,bitmapSize.Width ,bitmapSize.Height );
            g.Dispose (); g=null;
            oBrush.Dispose();
            return retVal; 
        }
        /// <summary>
        /// Returns a new brush sized to bitmapSize for the caller to dispose. It returns null for a
        /// null object, a None style, an unmatched style or a texture that could not be built.
        /// </summary>
        public static Brush GetBrush(D_Generic o,Size bitmapSize)
        {
            if (o == null) return null;
            DrawingObject.FILL_STYLE fillStyle = o.FillStyle;
            if (fillStyle == DrawingObject.FILL_STYLE.None) return null ;

            if (fillStyle == DrawingObject.FILL_STYLE.Solid)
            {
                return  new SolidBrush(o.GetBackColorStart());
            }


            if (fillStyle == DrawingObject.FILL_STYLE.Texture)
            {
                // The texture is zoomed and repeated to bitmapSize first, and the intermediate
                // bitmap is disposed once the brush has been made from it.
                Bitmap texM = F_GenericFilter.CreateTextureZoomAndReplica(o.GetTexture(),
                                                                          o.GetTextureHAlign(),
                                                                          o.GetTextureVAlign(),
                                                                          o.TextureZoom,
                                                                         bitmapSize);
                if (texM == null) return null; 
                TextureBrush texBrush = new TextureBrush(texM);
                texM.Dispose();
                return texBrush;
            }

           if (fillStyle == DrawingObject.FILL_STYLE.Shaded)
            {
           if (o is D_Ellipse)
           {
        //center color for gradient paint to relocate according points size and objects position               
               Rectangle rct = new Rectangle(0, 0, bitmapSize.Width, bitmapSize.Height);
               GraphicsPath p = new GraphicsPath();
               p.AddEllipse(rct);

               PathGradientBrush retVal=new PathGradientBrush(p);
               retVal.CenterPoint = DrawTrasformation.GetCenterPointF(rct);
               retVal.CenterColor = o.GetBackColorStart();
               Color[] colors = { o.GetBackColorEnd() };
               retVal.SurroundColors = colors;
               // FocusScales sets how much of the ellipse keeps the solid center color. FillSize
               // 40 gives 0.4, so the blend toward the end color starts 40% of the way out.
               retVal.FocusScales = new PointF(o.FillSize / 100.0f, o.FillSize / 100.0f);

               return retVal; 
              }  
            
                // Other shapes get a vertical gradient from bottom to top, with the start color in
                // the middle and the end color at both the top and bottom edges. The
                // InterpolationColors blend overrides the two colors passed to the constructor.
                ColorBlend cb = new ColorBlend();
                cb.Positions = new[] { 0.0f, 0.5f, 1.0f };
                cb.Colors = new[] { o.GetBackColorEnd(), o.GetBackColorStart(),o.GetBackColorEnd() };

                LinearGradientBrush retVal1 = new LinearGradientBrush(new Point(bitmapSize.Width  / 2, bitmapSize.Height),
                                                                     new Point(bitmapSize.Width  / 2, 0),
                                                                     o.GetBackColorStart(), o.GetBackColorEnd());
                retVal1.InterpolationColors = cb  ;
                return retVal1; 

            }

        if (fillStyle == DrawingObject.FILL_STYLE.Hatched)
            {
              // The hatch style comes from the object, with the start color as foreground and the
              // end color as background.
              return new HatchBrush(o.FillHatchStyle, o.GetBackColorStart(), o.GetBackColorEnd()); 
            }

        if (fillStyle == DrawingObject.FILL_STYLE.RectGrid || fillStyle == DrawingObject.FILL_STYLE.ExGrid)
            {
                // Grid fills draw one square or hex grid over the whole size, using the start
                // color and FillSize, and then wrap that bitmap in a texture brush.
                Bitmap pBitmap = new Bitmap(bitmapSize.Width, bitmapSize.Height);
                if (pBitmap == null) return null;

                Graphics pGr = Graphics.FromImage(pBitmap);
                if (fillStyle == DrawingObject.FILL_STYLE.RectGrid)
                    D_Grid.DrawSquareGrid(pGr, bitmapSize.Width, bitmapSize.Height, o.GetBackColorStart(), o.FillSize, 1);
                else D_Grid.DrawHexGrid(pGr, bitmapSize.Width, bitmapSize.Height, o.GetBackColorStart(), o.FillSize, 1);

                pGr.Dispose();
                TextureBrush gridBrush = new TextureBrush(pBitmap);
                pBitmap.Dispose();
                return gridBrush;
            }
            return null;
        }
    }
}
