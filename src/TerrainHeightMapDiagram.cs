/*
 * Builds and draws a height map for a Terrain. Clear loads two mask images, TerrainMap.png and
 * MountainMap.png, scales them to the terrain size and precomputes distances against white for
 * each. GenerateRandomHeightMapPoints then fills m_HeightMap from fractal noise: negative on white
 * cells of the terrain mask, positive elsewhere, with extra height added on black cells of the
 * mountain mask. Draw renders the heights to a cached bitmap, rebuilt on first use after each
 * regeneration, and stretches it over the map area. Clear must run before generation, since
 * generation reads both masks and the array Clear creates.
 */
using System;
using System.Drawing;
using FantasyMaps.GameSession;
using System.Windows.Forms;
using FantasyMaps.Utility;

namespace FantasyMaps
{
    class TerrainHeightMapDiagram
    {
        protected Terrain m_pTerrain;
        /// <summary>
        /// One value per terrain cell, indexed [x, y]; negative values are drawn blue and the rest
        /// grey.
        /// </summary>
        protected int[,] m_HeightMap;

        protected BitmapArray m_bmpTerrainArray;
        protected BitmapArray m_bmpMountainArray;
        protected Bitmap m_bmpRenderBitmap;


        public TerrainHeightMapDiagram(Terrain pTerrain)
        {
            m_pTerrain = pTerrain;
            Clear();
            GenerateRandomHeightMapPoints(100,100, 4, 20, 50, new MyRandom());
        }

        public int GetMaxHeight()
        {
            return m_pTerrain.MaxHeight;
        }
        public int GetMinHeight()
        {
            return m_pTerrain.MinHeight;
        }
        public void Clear()
        {
            m_HeightMap = new int[m_pTerrain.GetWidth(), m_pTerrain.GetHeight()];
            for (int i = 0; i < m_pTerrain.GetWidth(); i++)
                for (int j = 0; j < m_pTerrain.GetHeight(); j++)
                {
                    m_HeightMap[i, j] = 0;
                }
            // Each image is scaled to one pixel per height map cell, so mask pixel (i, j) lines up
            // with m_HeightMap[i, j].
            Bitmap bmpGot =  new Bitmap(Program.GetFullFilePath("TerrainMap.png"));
            Bitmap bmpScaled = new Bitmap(bmpGot, m_pTerrain.GetWidth(), m_pTerrain.GetHeight());
            bmpGot.Dispose();
            m_bmpTerrainArray = new BitmapArray(bmpScaled);
            bmpScaled.Dispose();
            m_bmpTerrainArray.CalculateDistanced(System.Drawing.Color.White);

            bmpGot = new Bitmap(Program.GetFullFilePath("MountainMap.png"));
            bmpScaled = new Bitmap(bmpGot, m_pTerrain.GetWidth(), m_pTerrain.GetHeight());
            bmpGot.Dispose();
            m_bmpMountainArray = new BitmapArray(bmpScaled);
            bmpScaled.Dispose();
            m_bmpMountainArray.CalculateDistanced(System.Drawing.Color.White);
        }
        /// <summary>
        /// Heights come from three noise sources: r for cells that are white in the terrain mask,
        /// curRand for the other cells, and mountRand for the added mountain height.
        /// </summary>
        public void GenerateRandomHeightMapPoints(int startAmplitude, int startFrequency, int Octaves, int Lacunarity, int Persistence, MyRandom r)
        {
            MyRandom curRand = new MyRandom();
            MyRandom mountRand = new MyRandom();
            for (int i = 0; i < m_pTerrain.GetWidth(); i++)
            {
                for (int j = 0; j < m_pTerrain.GetHeight(); j++)
                {
                    Color bordColor = m_bmpTerrainArray.GetColor(i, j);
                    bool bIsBorder = (bordColor.ToArgb() == System.Drawing.Color.White.ToArgb());
                    
                    Color mountColor = m_bmpMountainArray.GetColor(i, j);
                    bool bIsMountain = (mountColor.ToArgb() == System.Drawing.Color.Black.ToArgb());

                    float x = (float)i / (float)(m_pTerrain.GetWidth());
                    float y = (float)j / (float)(m_pTerrain.GetHeight());
                    
                    float tmpH = r.FractalNoise2D(Octaves, x, y);
                    int amp = 10000;
                    // White cells get -|noise × 10000| - 1, so they are always at most -1 and stay
                    // on the blue side when rendered.
                    if (bIsBorder)
                        m_HeightMap[i, j] = (int)(-1f * Math.Abs(tmpH * amp)) - 1;

                    tmpH = curRand.FractalNoise2D(Octaves, x, y);
                    int borderAmp = 3000;
                    if (bIsBorder == false)
                    {
                        int MaxDistanceFromBorder = 20;
                        int dist = m_bmpTerrainArray.GetDistance(i, j);
                        // Height grows linearly with distance from the terrain mask's white pixels
                        // for up to 20 cells and is unscaled beyond that. Example: a cell 5 away
                        // gets 5 / 20 = 0.25 of |noise × 3000|.
                        float fAttenuation = (dist >= MaxDistanceFromBorder) ? 1 : ((float)dist / (float)MaxDistanceFromBorder);
                        m_HeightMap[i, j] = (int)Math.Abs(tmpH * borderAmp * fAttenuation);
                    }
                        

                    tmpH = mountRand.FractalNoise2D(Octaves, x, y);
                    int mountAmp = 5000;
                    // Mountain height is added on top of whatever the cell already holds, faded in
                    // the same way using the mountain mask's distances computed against white in
                    // Clear.
                    if (bIsMountain)
                    {
                        int MaxDistanceFromBorder = 20;
                        int dist = m_bmpMountainArray.GetDistance(i, j);
                        float fAttenuation = (dist >= MaxDistanceFromBorder) ? 1 : ((float)dist / (float)MaxDistanceFromBorder);
                        m_HeightMap[i, j] += (int)Math.Abs(tmpH * mountAmp * fAttenuation);
                    }
                }
            }
            // Drops the cached render so the next Draw rebuilds it from the new heights.
            ResetRenderBitmap();
        }


        protected void ResetRenderBitmap()
        {
            if (m_bmpRenderBitmap != null)
                m_bmpRenderBitmap.Dispose();
            m_bmpRenderBitmap = null;
        }

        protected void PrepareRenderBitmap()
        {
            ResetRenderBitmap();
            Bitmap bmp = new Bitmap(m_pTerrain.GetWidth(), m_pTerrain.GetHeight());
            BitmapArray bmpAr = new BitmapArray(bmp);
            for (int i = 0; i < m_pTerrain.GetWidth(); i++)
            {
                for (int j = 0; j < m_pTerrain.GetHeight(); j++)
                {
                    byte R, G, B, A;
                    // Non-negative heights scale white by height / 10000; for example, 5000 gives
                    // 255 × 5000 / 10000 = 127 per channel. Negative heights scale blue by (10000
                    // + height) / 10000; for example, -2500 gives blue 191. In both cases, heights
                    // further below 10000 in the chosen range draw darker.
                    if (m_HeightMap[i, j] >= 0)
                    {
                        R = (byte)(Color.White.R * m_HeightMap[i, j] / 10000);
                        G = (byte)(Color.White.G * m_HeightMap[i, j] / 10000);
                        B = (byte)(Color.White.B * m_HeightMap[i, j] / 10000);
                        A = 255;
                    }
                    else
                    {
                        R = (byte)(Color.Blue.R * (10000 + m_HeightMap[i, j]) / 10000);
                        G = (byte)(Color.Blue.G * (10000 + m_HeightMap[i, j]) / 10000);
                        B = (byte)(Color.Blue.B * (10000 + m_HeightMap[i, j]) / 10000);
                        A = 255;
                    }
                    bmpAr.SetColor(i, j, Color.FromArgb(A, R, G, B));
                }
            }
            m_bmpRenderBitmap = bmpAr.GetBitmap();
        }
        public void Draw(DrawTrasformation DM, Graphics graphicsObj, Size MapSize, bool DrawSelection, TerrainRenderer tr)
        {

            if (m_bmpRenderBitmap == null)
            {
                PrepareRenderBitmap();
            }
            // Maps the map's corners to screen points so the bitmap stretches over the whole map
            // area at the current transformation.
            Point ulPoint = DM.MtS_P(0, 0);
            Point lrPoint = DM.MtS_P(MapSize.Width, MapSize.Height);
            graphicsObj.DrawImage(m_bmpRenderBitmap, ulPoint.X, ulPoint.Y, lrPoint.X - ulPoint.X, lrPoint.Y - ulPoint.Y);


        }
    }
}
