using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FantasyMaps.MapClasses;
using FantasyMaps.DragManagementEngine;

namespace FantasyMaps.DrawingClasses
{
    public class D_Line : D_Generic
    {
        public D_Line() : base()
        {
            m_sName = "Line";
            m_oGME = new INS_Rectangle(this);
            m_oDME = new GRB_Line(this);
        }

        public D_Line(int X, int Y, int Width, int Height) : base(X, Y)
        {
            m_sName = "Line";
            m_iWidth = Width;
            m_iHeight = Height;
            m_oGME = new INS_Rectangle(this);
            m_oDME = new GRB_Line(this);
        }


        public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            Canvas cnv = Program.MF.GetCurrentCanvas();
            if (cnv is Map)
            {
                return base.GetPropertyPanelVisible(id) ||
                        id == PropertyPanel_Id.COORDS ||
                        id == PropertyPanel_Id.BORDER ||
                        id == PropertyPanel_Id.FILTERS;
            }
            else if (cnv is Terrain)
            {
                return base.GetPropertyPanelVisible(id) ||
                        id == PropertyPanel_Id.COORDS ||
                        id == PropertyPanel_Id.TERRAIN_OBJECT;
            }
            return false;
        }
        /// <summary>
        /// Hit test along the line using a band of half-width border+4; when the line is selected
        /// the grab handles are also tested.
        /// </summary>
        public override Boolean HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            if (m_bInvisible) return false;
            Point Pstart = new Point();
            Point Pend = new Point();

            //
            //L'uso dei punti pstart e pend servono per percorrere la line in senso
            //corretto; infatti il trucco era fatto per ottenere il corretto
            //identikit dell'ultimo pixel della line per le successive operazioni di
            //rendering.
            //
            if (m_iWidth > 0)
            {
                Pstart.X = m_iMapX;
                Pstart.Y = m_iMapY;

                Pend.X = m_iMapX + m_iWidth;
                Pend.Y = m_iMapY + m_iHeight;
            }
            else
            {
                Pstart.X = m_iMapX + m_iWidth;
                Pstart.Y = m_iMapY + m_iHeight;

                Pend.X = m_iMapX;
                Pend.Y = m_iMapY;
            }


            // A vertical line is handled apart, testing only the x distance against the y range.
            if (m_iWidth == 0)
            {
                // caso verticale
                //
                float xdist = System.Math.Abs(MapX - m_iMapX);
                if (DrawTrasformation.Inside(MapY, Pend.Y, Pstart.Y) &&
                    xdist < m_iBorderThickness + 4)
                {
                    return true;
                }
            }
            else
            {
                //
                //nel caso in cui sia selezionato faccio anche il check sulle linee
                //selezionate per fare un hitest su di un point anche se a priori
                //dovrei avendolo selezionato averlo gia fatto visto la line e graficamente
                //visibile.
                //
                Point[] rect = DrawTrasformation.GetRotatedRectangle(Pstart, Pend, m_iBorderThickness + 4);
                if (DrawTrasformation.InsidePolygon(rect, new Point(MapX, MapY)))
                {
                    return true;
                }
            }
            return (m_bSelected && m_oDME.HitTest(DT, MapX, MapY));
        }

        

        public override DrawingObject ConvertToFillableObject()
        {
            D_FilledLine newObj = new D_FilledLine();
            newObj.CopyDrawingProperties(this);
            newObj.CopyCoords(this);
            newObj.CopyFilters(this);
            return newObj;
        }



        public override void DrawOnTerrain(DrawTrasformation DT, Graphics graphicsObj)
                {
                    if (m_bInvisible) return;

                    DrawTerrainObjectLLine(DT, graphicsObj,
                        GetXY1(), GetXY2());
                }

        public override double GetDistanceFromVoronoiPoint(VoronoiPoint vp)
        {
            return DrawTrasformation.P2S_Distance(vp.GetXY1(), GetXY1(), GetXY2());
        }


        public override void UpdateRenderBitmap()
        {
            // A line of zero length gets no bitmap.
            if (m_iWidth == 0 && m_iHeight == 0)
            {
                ResetRenderBitmap();
                return;
            }
            // The thickness is raised to 1 when 0, because both the pen and the bitmap height need
            // at least one pixel; note that this writes to the field itself.
            if (m_iBorderThickness == 0) m_iBorderThickness ++;
            // The bitmap is drawn horizontally with the line's length and rotated later by Angle;
            // for example 30 by 40 gives 50.
            int w = (int)(System.Math.Sqrt(m_iWidth * m_iWidth + m_iHeight * m_iHeight));
            int min_extrawidth = 0;
            int max_extrawidth = 0;
            if (LineStartStyle == DrawingObject.LINE_STARTEND_STYLE.Rounded)
            {
                // Se star o end rounded a seconda di cosa devo aumentare m_oRenderBitmap.Width
                // poiche poi ci disegnero i cerchioni sopra che di per se son due quarti di cerchio.
                // m_iBorderThickness/2 sta a significare che il cerchio e incluso per meta nella
                // bitmap e la sua larghezza e di m_iBorderThickness anche se ne vedo meno metà.
                // Il suo raggio e di m_iBorderThickness/2 quindi per almeno il cerchione extra width
                // per il rounded sara di m_iBorderThickness/2 e non piu m_iBorderThickness come avevo ipotizato
                // in antecedenza.
                //
                min_extrawidth = m_iBorderThickness/2;
                max_extrawidth = m_iBorderThickness / 2;
            }

            int width = w+min_extrawidth+max_extrawidth;
            m_oRenderBitmap = new Bitmap(width, m_iBorderThickness);
            Graphics grp = Graphics.FromImage(m_oRenderBitmap);

            Pen p = new Pen(m_cBorderColorStart, m_iBorderThickness);
            float[] dashValues;
            if (m_eBorderLineStyle == LINE_STYLE.Dashed)
            {

                dashValues = new float[2] { 5, 5 };
                p.DashPattern = dashValues;
            }
            if (m_eBorderLineStyle == LINE_STYLE.Dotted)
            {
                dashValues = new float[2] { 1, 1 };
                p.DashPattern = dashValues;
            }
            if (m_eBorderLineStyle == LINE_STYLE.DashDotted)
            {
                dashValues = new float[4] { 1, 1, 5, 5 };
                p.DashPattern = dashValues;
            }
            
            /*
             * end -> start al 50% -> end
             */
            ColorBlend cblend = new ColorBlend();
            float[] fblend = new float[3] { 0.0f, 0.5f, 1.0f };
            cblend.Colors = new Color[3]
            {
                m_cBorderColorEnd,
                m_cBorderColorStart,
                m_cBorderColorEnd
            };
            cblend.Positions = fblend;


            // A vertical gradient vector, so the color varies across the line and not along it.
            LinearGradientBrush brush = new LinearGradientBrush(new Point(width/2, m_iBorderThickness),
                                                                 new Point(width/2, 0),
                    m_cBorderColorStart, m_cBorderColorEnd);
            brush.InterpolationColors = cblend;


            int start = 0;
            int stop =  width ;
            //
            //cerchioni nei limiti della localita
            //
            if (LineStartStyle == DrawingObject.LINE_STARTEND_STYLE.Rounded)
            {
                // Clipping keeps only the outer half of each circle, so the half-disc caps join
                // the flat stroke with no overlap.
                using (Region rgn = new Region(new Rectangle(0, 0, m_iBorderThickness/2, m_iBorderThickness))) grp.Clip = rgn;
                grp.FillEllipse(brush, new Rectangle( 0, 0, m_iBorderThickness, m_iBorderThickness));
                grp.ResetClip();
                start = m_iBorderThickness/2;
            }
            if (LineEndStyle == DrawingObject.LINE_STARTEND_STYLE.Rounded)
            {
                using (Region rgn = new Region(new Rectangle(width-m_iBorderThickness/2, 0, m_iBorderThickness/2, m_iBorderThickness))) grp.Clip = rgn;
                grp.FillEllipse(brush, new Rectangle(width - m_iBorderThickness, 0, m_iBorderThickness, m_iBorderThickness));
                grp.ResetClip();
                stop = width - m_iBorderThickness/2;
            }

            // The brush replaces the pen's solid color, so DrawLine uses the gradient while
            // keeping the dash pattern.
            p.Brush = brush;
            //
            //rendering della line
            //
            grp.DrawLine(p, new Point(start, m_iBorderThickness / 2),
                        new Point(stop, m_iBorderThickness / 2));
            grp.Dispose();
            p.Dispose();
            brush.Dispose();


            if (m_iBorderFadePercent > 0)
            {
                this.ApplyFade(m_oRenderBitmap, true, this.LineStartStyle == DrawingObject.LINE_STARTEND_STYLE.Rounded);
            }


            // Height comes before Width in this call; the angle is stored so the horizontal bitmap
            // can be rotated into place.
            Angle = (int)DrawTrasformation.P2P_AngleDeg(this.Height, this.Width);
        }
    }
}
