/*
 * Builds a two-tone bitmap with a cellular automaton. The constructor fills a random boolean grid
 * at the given resolution, and setting StartWallPropability refills it. CreateBitmap copies that
 * grid and runs ProcessSteps smoothing passes. In each pass a cell becomes a wall when enough
 * cells in its square neighbourhood were walls. The result is scaled onto a new bitmap that
 * GetBitmap returns. The other settings take effect only on the next CreateBitmap call.
 */
using System.Drawing;

namespace FantasyMaps.CellularAutomata
{
    internal class CellularAutomata
    {
        private int m_iStartWallPropability = 54;
        private int m_iProcessSteps = 2;
        private int m_iAggregationSize = 6;
        private int m_iAggregationLevel = 55;


        private bool m_bReverse;

        public int StartWallPropability
        {
            get { return m_iStartWallPropability; }
            set 
            {
                m_iStartWallPropability = value;
                GenerateFirstArray();
            }
        }

        public int ProcessSteps
        {
            get { return m_iProcessSteps; }
            set
            {
                m_iProcessSteps = value;
            }
        }

        public int AggregationSize
        {
            get { return m_iAggregationSize; }
            set
            {
                m_iAggregationSize = value;
            }
        }

        public int AggregationLevel
        {
            get { return m_iAggregationLevel; }
            set
            {
                m_iAggregationLevel = value;
            }
        }

        public bool ReverseBitmap
        {
            get { return m_bReverse; }
            set
            {
                m_bReverse = value;
            }
        }

        bool[,] CA_FirstArray;

        int array_size_x;
        int array_size_y;
        Bitmap m_oFinalRenderBitmap;

        public Bitmap GetBitmap()
        {
            return m_oFinalRenderBitmap;
        }

        public CellularAutomata(int resolution_width, int resolution_height)
        {

            array_size_x = resolution_width;
            array_size_y = resolution_height;
            GenerateFirstArray();

        }

        /// <summary>
        /// Draws a fresh seed grid on every call. CreateBitmap works only on a copy, so repeated
        /// CreateBitmap calls with unchanged settings start from the same seed.
        /// </summary>
        private void GenerateFirstArray()
        {
            CA_FirstArray = new bool[array_size_x, array_size_y];
            MyRandom R = new MyRandom();

            for (int x = 0; x < array_size_x; x++)
                for (int y = 0; y < array_size_y; y++)
                    CA_FirstArray[x, y] = R.Next(99) < this.m_iStartWallPropability;
        }

        /// <summary>
        /// Counts walls in the square within scope_x and scope_y of x,y, including the cell itself
        /// and clipped at the grid edges. With scope 6, a cell in the middle covers 13 by 13 = 169
        /// cells, but corner 0,0 covers only 7 by 7 = 49.
        /// </summary>
        private int GetAdiacientWalls(int x, int y, int scope_x, int scope_y, bool[,] CA_Array)
        {
            if (CA_Array == null)
                return 0;

            int wall_count = 0;
            int startX = x - scope_x;
            int startY = y - scope_y; 

            int endX = x + scope_x;
            int endY = y + scope_y;

            if (startX < 0)
                startX = 0;

            if (startY < 0)
                startY = 0;

            if (endX > array_size_x - 1)
                endX = array_size_x - 1;

            if (endY > array_size_y - 1)
                endY = array_size_y - 1;

            for (int iX = startX; iX <= endX; iX++)
                for (int iY = startY; iY <= endY; iY++)
                    if (CA_Array[iX, iY])
                        wall_count++;

            return wall_count;

        }

        public void CreateBitmap(int bitmap_width, int bitmap_height)
        {
            // Copying keeps the seed grid unchanged for later calls.
            bool[,] CA_Array = new bool[array_size_x, array_size_y];

            for (int iX = 0; iX < array_size_x; iX++)
                for (int iY = 0; iY < array_size_y; iY++)
                    CA_Array[iX, iY] = CA_FirstArray[iX, iY];


            // This is the full, unclipped neighbourhood size; with the defaults it is
            // (6*2+1)*(6*2+1) = 169.
            int box_point_number = (m_iAggregationSize * 2 + 1)*(m_iAggregationSize * 2 + 1) ;

            for (int iPass = 0; iPass < m_iProcessSteps; iPass++)
            {
                // Each pass reads only the previous grid and writes a new one, so cells changed in
                // a pass do not affect their neighbours until the next pass.
                bool[,] CA_Array_new = new bool[array_size_x, array_size_y];

                // With the defaults the threshold is 169*55/100 = 92 in integer arithmetic. Edge
                // cells must reach that same count from their smaller clipped box.
                for (int iX = 0; iX < array_size_x; iX++)
                    for (int iY = 0; iY < array_size_y; iY++)
                        CA_Array_new[iX, iY] = GetAdiacientWalls(iX, iY, m_iAggregationSize, m_iAggregationSize, CA_Array) >= box_point_number * m_iAggregationLevel/100 ;

                CA_Array = CA_Array_new;
            }

            
            m_oFinalRenderBitmap = new Bitmap(bitmap_width, bitmap_height);
                
            for (int iX = 0; iX < bitmap_width; iX++)
                for (int iY = 0; iY < bitmap_height; iY++)
                    {
                        // Scales each pixel to a grid cell, e.g. a 100-wide grid on a 400-wide
                        // bitmap maps pixel 250 to cell 250*100/400 = 62. The index stays in range
                        // because iX is below bitmap_width.
                        int xarray = (iX * array_size_x) / bitmap_width;
                        int yarray = (iY * array_size_y) / bitmap_height;

                        // XOR with ReverseBitmap swaps which cells turn black; pixels that are not
                        // painted keep the new bitmap's initial value.
                        if(CA_Array[xarray,yarray] ^ m_bReverse)
                            m_oFinalRenderBitmap.SetPixel(iX, iY, Color.Black);
                    }
        }
    }
}
