using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FantasyMaps.MapClasses;

namespace FantasyMaps.DrawingClasses
{
    /// <summary>
    /// A line drawn as a filled band FillSize thick, with an optional border of width
    /// m_iBorderThickness around it.
    /// </summary>
    class D_FilledLine : D_Line
    {
        public bool m_bContinueFrom;
        public bool m_bContinueTo;

        public double m_dStartingAngle = 45;
        public double m_dEndingAngle = 45;

        public D_FilledLine() : base()
        {
            m_sName = "Filled Line";
            this.FillSize = 5; // default
        }
        public D_FilledLine(int X, int Y, int Width, int Height) : base(X,Y,Width,Height)
        {
            m_sName = "Filled Line";
            this.FillSize = 5; // default
        }

        /// <summary>
        /// Does not call the base, so the terrain panel shown by D_Line is never offered here.
        /// </summary>
        public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            return (
                id == PropertyPanel_Id.COORDS ||
                id == PropertyPanel_Id.BORDER ||
                id == PropertyPanel_Id.FILTERS ||
                id == PropertyPanel_Id.FILL ||
                id == PropertyPanel_Id.EFFECTS);
        }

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


            if (m_iWidth == 0)
            {
                // caso verticale
                //
                float xdist = System.Math.Abs(MapX - m_iMapX);
                // Uses the fill size rather than the border thickness as the half-width of the hit
                // band.
                if (DrawTrasformation.Inside(MapY, Pend.Y, Pstart.Y) &&
                    xdist < m_iFillSize + 4)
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
                Point[] rect = DrawTrasformation.GetRotatedRectangle(Pstart, Pend, m_iFillSize + 4);
                if (DrawTrasformation.InsidePolygon(rect, new Point(MapX, MapY)))
                {
                    return true;
                }
            }
            return (m_bSelected && m_oDME.HitTest(DT, MapX, MapY));
        }

        public override DrawingObject ConvertToUnFillableObject()
        {
            D_Line newObj = new D_Line();
            newObj.CopyDrawingProperties(this);
            newObj.CopyCoords(this);
            newObj.CopyFilters(this);
            return newObj;
        }


        public override void UpdateRenderBitmap()
        {
            if (m_iWidth == 0 && m_iHeight == 0)
            {
                ResetRenderBitmap();
                return;
            }
            //
            // La fill size e' solo di spessore; la line che andra a riempiere sara
            // lunga quanto la sua width e m_iBorderThickness e' la distanza tra fill e line
            // che quindi aumenterà la sua dimensione backgorund bitmap; pari a m_iBorderThickness.
            //   
            float lineLength = (int)(System.Math.Sqrt(m_iWidth * m_iWidth + m_iHeight * m_iHeight));
            // Padding on each side is half the fill plus the border; for example fill 5, border 2
            // and length 50 give a width of 50+4.5+4.5=59 and a height of 9.
            float min_extrawidth = m_iFillSize / 2.0f + m_iBorderThickness;
            float max_extrawidth = min_extrawidth;

            float width = lineLength + min_extrawidth + max_extrawidth;
            float height = m_iFillSize + 2 * m_iBorderThickness;

            Point start = new Point((int)min_extrawidth, (int)(height / 2.0f));
            Point stop = new Point((int)(width - max_extrawidth), (int)(height / 2.0f));

            m_oRenderBitmap = new Bitmap((int)width, (int)height);

            Graphics grp = Graphics.FromImage(m_oRenderBitmap);

            // Both ends use the start style, so the end style does not affect how this line is
            // drawn.
            bool rounded = (LineStartStyle == DrawingObject.LINE_STARTEND_STYLE.Rounded);

            // The border is drawn as a wider band and its inside is erased, leaving a ring of
            // border thickness; the fill then goes into the erased area.
            if (m_iBorderThickness != 0 && m_eBorderLineStyle != LINE_STYLE.None)
            {
                Brush borderBrush = new SolidBrush(GetBorderColorStart());

                DrawTrasformation.DrawBulkRect(grp, start, stop, m_iFillSize + 2 * m_iBorderThickness,
                    borderBrush, rounded, rounded);

                DrawTrasformation.EraseBulkRect(grp, start, stop, m_iFillSize,
                    rounded, rounded);
            }
            // GetBrush may return null, in which case only the border is drawn.
            Brush fillBrush = DRW_FillConfig.GetBrush(this, m_oRenderBitmap.Size);
            if (fillBrush != null)
            {
                    DrawTrasformation.DrawBulkRect(grp, start, stop, m_iFillSize,
                        fillBrush, rounded, rounded);
            }

            if (m_iBorderFadePercent > 0)
            {
                this.ApplyFade(m_oRenderBitmap, true, this.LineStartStyle == DrawingObject.LINE_STARTEND_STYLE.Rounded);
            }

            Angle = (int)DrawTrasformation.P2P_AngleDeg(this.Height, this.Width);
        }
    }
}
