using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Imaging;

namespace FantasyMaps.GameSession
{
    /// <summary>
    /// One sight source: centre, radius in pixels, and an optional wall-clipped polygon.
    /// </summary>
    class PointAndSize
    {
        public Point p;
        public Int32 s;
        public Point[] sightpoly;
    }
    /// <summary>
    /// Builds the map image a player sees: colour where a sight source reaches, greyscale
    /// elsewhere, with sight outlines drawn in red. The composed bitmap is cached until
    /// ResetPlayersights.
    /// </summary>
    class PlayerMapFilter
    {
        private Size m_sMapSize;
       
        //sfondo OG 
        private Bitmap m_bmpMapBitmapOriginal;

        /// <summary>
        /// copia di mappa colore .. 
        /// </summary>
        private Bitmap m_bmpMapBitmap;


        //Copia di sfondo B/W .. per la nebbia di guerra fissa 
        private Bitmap m_bmpMapBitmapBW;


        //copia di area cieca.. 
        private Bitmap m_bmpSightBrush;

        //mappa con punti visibili  + immagine di base ...
        private Bitmap m_bmpPlayerSight;


        //giocatore selezionato in ordine di "sight".. 
        // in certi casi potrebbe servire anche il punto.. per calcolare la nebbia di guerra vera ... (bitmap.. )
        List<PointAndSize> PlayerSightPoints = new List<PointAndSize>();


        public PlayerMapFilter(Size MapSize, Bitmap MapBitmap)
        {
            m_sMapSize = MapSize;
            SetBackground(MapBitmap);
        }

        public void SetSize(Size MapSize)
        {
            m_sMapSize = MapSize;
            ResetBackgorundBitmaps();
        }

        public void SetBackground(Bitmap MapBitmap)
        {
            // A private copy is kept and the previous one disposed, so the caller may dispose its
            // bitmap.
            if (m_bmpMapBitmapOriginal != null) m_bmpMapBitmapOriginal.Dispose();
            m_bmpMapBitmapOriginal = null;

            // se non mi passano una mappa ... uso quella corrente ... 
            if (MapBitmap != null)
                m_bmpMapBitmapOriginal = new Bitmap(MapBitmap);

            ResetBackgorundBitmaps();

        }

        /// <summary>
        /// Rebuilds the scaled colour and greyscale backgrounds for the current size; with no map
        /// it uses a blank bitmap of the same size so later steps always have bitmaps.
        /// </summary>
        protected void ResetBackgorundBitmaps()
        {
            if (m_bmpMapBitmap != null) m_bmpMapBitmap.Dispose();
            m_bmpMapBitmap = null;

            if (m_bmpMapBitmapBW != null) m_bmpMapBitmapBW.Dispose();
            m_bmpMapBitmapBW = null;

            if (m_bmpMapBitmapOriginal != null)
            {
                //scalo C & BW 
                m_bmpMapBitmap = new Bitmap(m_bmpMapBitmapOriginal,m_sMapSize);
                m_bmpMapBitmapBW = Filters.F_GenericFilter.Convert_GY(m_bmpMapBitmap);
            }
            else
            {
                //token NULL 
                m_bmpMapBitmap = new Bitmap(m_sMapSize.Width, m_sMapSize.Height);
                m_bmpMapBitmapBW = Filters.F_GenericFilter.Convert_GY(m_bmpMapBitmap);
            }
        }

        /// <summary>
        /// preparo i playersight ... cancellando quello vecchio ??? 
        /// </summary>
        public void ResetPlayersights()
        {
            // Clears the sources and both cached bitmaps so the next GetFinalPlayerFilter rebuilds
            // them.
            PlayerSightPoints.Clear();
            if (m_bmpPlayerSight != null) m_bmpPlayerSight.Dispose();
            m_bmpPlayerSight = null;

            if (m_bmpSightBrush != null) m_bmpSightBrush.Dispose();
            m_bmpSightBrush = null;

        }

        /// <summary>
        /// nuovo punto di visione 
        /// </summary>
        /// <param name="p"></param>
        /// <param name="Sight"></param>
        public void AddPlayerSight(Point p, Int32 Sight, Bitmap Walls, CampaignMap.VISION_TYPE vt)
        {
            PointAndSize o = new PointAndSize();

            o.p = p;
            o.s = Sight;
            // se mi sono passate le pareti, e la modalità è quella corretta disegno anche la polylyne 
            if (Walls != null && vt == CampaignMap.VISION_TYPE.FOW_RAY)
            {
                o.sightpoly = Filters.F_GenericFilter.FindBlackCountour(o.p, o.s, Walls, o.s / 5);
            }
            PlayerSightPoints.Add(o);
        }

        /// <summary>
        /// disegna poligoni di visibilità .. 
        /// </summary>
        /// <param name="g"></param>
        public void DrawSightPoly(Graphics g, CampaignMap.VISION_TYPE vt)
        {
            foreach (var v in PlayerSightPoints)
            {
                if (vt == CampaignMap.VISION_TYPE.FOW_RAY && v.sightpoly != null)
                    g.DrawPolygon(new Pen(Color.Red), v.sightpoly);

                if (vt == CampaignMap.VISION_TYPE.FOW_DISTANCE)
                    g.DrawEllipse(new Pen(Color.Red), v.p.X - v.s, v.p.Y - v.s, 2 * v.s, 2 * v.s);
            }
        }

        /// <summary>
        /// Preparo la la configurazione dei pixel "visibili" in mascherare .. 
        /// </summary>
        protected void PrepareSightBrush(CampaignMap.VISION_TYPE vt, Bitmap Walls = null)
        {
            // visibile di default e zona di visione'
            m_bmpSightBrush = new Bitmap(m_sMapSize.Width, m_sMapSize.Height);


            // The brush bitmap starts fully transparent; opaque black marks visible pixels.
            Graphics g = Graphics.FromImage(m_bmpSightBrush);
            Brush FofBrush = new SolidBrush(Color.Black);

            foreach (var v in PlayerSightPoints)
            {
                if (v.sightpoly != null)
                    g.FillPolygon(FofBrush, v.sightpoly);
                else
                    g.FillEllipse(FofBrush, v.p.X - v.s, v.p.Y - v.s, 2 * v.s, 2 * v.s);
            }
            g.Dispose();
        }

        /// <summary>
        /// la posizione è visibile ???  
        /// </summary>
        /// <param name="MapPoint"></param>
        /// <returns></returns>
        public bool VisiblePos(CampaignMap.VISION_TYPE vt, Bitmap bmpFOW, Point MapPoint)
        {
            // In FOW mode the bitmap marks hidden areas in opaque black, which is the reverse of
            // the sight brush used for the ray and distance modes.
            if (vt == CampaignMap.VISION_TYPE.OPEN)
                return true;

            if (vt == CampaignMap.VISION_TYPE.FOW)
            {
                if (bmpFOW == null) // se non c'è la FOW 
                    return true;

                Color c = bmpFOW.GetPixel(MapPoint.X, MapPoint.Y);
                return !(c.R == 0 && c.G == 0 && c.B == 0 && c.A==255);
            }

            //
            // per i players ... estraggo il pixel dal background...
            //
            if (m_bmpSightBrush == null) 
                return false; // nessun punto visibile .. 

            Color c2 = m_bmpSightBrush.GetPixel(MapPoint.X, MapPoint.Y);
                return (c2.R == 0 && c2.G == 0 && c2.B == 0 && c2.A==255);
        }

        /// <summary>
        /// metodo chiave ... prepara la bitmap finale per l'utente ...
        /// </summary>
        /// <returns></returns>
        public Bitmap GetFinalPlayerFilter(CampaignMap.VISION_TYPE vt, Bitmap bmpFOW)
        {
            // Composed once and cached; later calls return the same instance even if the vision
            // type differs.
            if (m_bmpPlayerSight == null)
                PrepareFinalPlayerbitmap(vt, bmpFOW);

            return m_bmpPlayerSight;
        }

        /// <summary>
        /// Preparo la bitmap ... 
        /// </summary>
        protected void PrepareFinalPlayerbitmap(CampaignMap.VISION_TYPE vt, Bitmap bmpFOW)
        {
            if (vt == CampaignMap.VISION_TYPE.OPEN)
            {
                //mostro tutto .. non uso sightbrush
                m_bmpPlayerSight = new Bitmap(m_bmpMapBitmap);
                return;
            }

            if (vt == CampaignMap.VISION_TYPE.FOW)
            {
                m_bmpPlayerSight = new Bitmap(m_bmpMapBitmap);
            }

            if (vt == CampaignMap.VISION_TYPE.FOW_DISTANCE || vt == CampaignMap.VISION_TYPE.FOW_RAY)
            {
                m_bmpPlayerSight = new Bitmap(m_bmpMapBitmapBW);
            }

            // The colour map, masked by sight, is drawn over the base so visible areas show colour
            // and the rest stays grey.
            if (m_bmpSightBrush == null)
                PrepareSightBrush(vt, bmpFOW);


            Graphics g = Graphics.FromImage(m_bmpPlayerSight);

            // applica la maschera 
            Bitmap newbitmap = Filters.F_GenericFilter.MaskBitmap(m_bmpMapBitmap, m_bmpSightBrush); 

            g.DrawImage(newbitmap, 0, 0);
            newbitmap.Dispose();

            // disegna collisioni strutture .. 
            DrawSightPoly(g, vt);
            g.Dispose();
        }
    }
}
