/*
 * Turns a tab-separated grid of cell codes into drawing objects on map layers. AnalizeFile (also
 * run by the path constructor) counts the lines and the widest line, and ParseFile needs those
 * counts to size the cell array it fills. CreateMap then needs the map reference, and optionally
 * the layers and images, to be set. It paints a black bitmap with white walkable cells and puts
 * it, with a tiled wall texture, on the stone layer. Door, portcullis and stair objects go on a
 * doors layer and secret-door markers go on a DM layer, and CreateMap creates any of these layers
 * that was not supplied.
 */
using System;
using System.Collections.Generic;
using System.IO;

using FantasyMaps.DrawingClasses;
using FantasyMaps.MapClasses;

namespace FantasyMaps
{
    class DonjonParser
    {
        /// <summary>
        /// WALL is 0, the enum default, so any array cell that no field sets, such as cells past
        /// the end of a short line, reads as wall.
        /// </summary>
        protected enum CELL_TYPE
        {
            WALL = 0,
            CORRIDOR,
            DOOR,
            PORTCULLIS,
            SECRET,
            STAIRS,
        };

        /// <summary>
        /// Row count from the last AnalizeFile; together with m_nColumns it sets the size of
        /// m_CellArray and of the rendered bitmap.
        /// </summary>
        protected int m_nLines;
        /// <summary>
        /// Largest number of tab-separated fields on any line, so lines shorter than this are
        /// padded with wall cells.
        /// </summary>
        protected int m_nColumns;
        /// <summary>
        /// Side in pixels of the square drawn for one grid cell; every position and object size in
        /// CreateMap is a multiple of it.
        /// </summary>
        protected int m_nCellSize = 20;

        /// <summary>
        /// CreateMap calls methods on this map without checking it, so SetMapReference must be
        /// called first.
        /// </summary>
        Map m_pCurrentMap;
        /// <summary>
        /// Layers left null are created by CreateMap, and the created layers are then stored back
        /// here.
        /// </summary>
        Layer m_pStoneLayer;
        Layer m_pDoorsLayer;
        Layer m_pDMLayer;

        /// <summary>
        /// Indexed [column, row], which is the reverse of the row-then-column order the file is
        /// read in.
        /// </summary>
        CELL_TYPE[,] m_CellArray;

        protected System.Drawing.Bitmap m_bmpWallBitmap;

        protected System.Drawing.Bitmap m_bmpDoorBitmap;
        protected System.Drawing.Bitmap m_bmpPortcullisBitmap;
        protected System.Drawing.Bitmap m_bmpStairsBitmap;

        //list of object in map

        List<DrawingObject> m_lstObjects;
        /// <summary>
        /// Secret-door markers, kept apart from m_lstObjects so they land on the DM layer; both
        /// lists are rebuilt on each CreateMap.
        /// </summary>
        List<DrawingObject> m_lstDMObjects;

        //constructor
        public DonjonParser()
        {
            m_pCurrentMap = null;
            m_pStoneLayer = null;
            m_pDoorsLayer = null;
            m_pDMLayer = null;
        }
        /// <summary>
        /// Only counts rows and columns; ParseFile must still be called with the same file before
        /// CreateMap.
        /// </summary>
        public DonjonParser(string TSVFile)
        {
            m_pCurrentMap = null;
            m_pStoneLayer = null;
            m_pDoorsLayer = null;
            m_pDMLayer = null;

            AnalizeFile(TSVFile);
        }
        
        //get number of line analyzed
        public int getRows()
        {
            return m_nLines;
        }
        //get number -- estimate -- of columns
        public int getColumns()
        {
            // Field count of the widest line, not of every line.
            return m_nColumns;
        }

        //set stone layer
        public void SetStoneLayer(Layer l)
        {
            m_pStoneLayer = l;
        }
        //set doors layer
        public void SetDoorsLayer(Layer l)
        {
            m_pDoorsLayer = l;
        }
        //set dm layer
        public void SetDMLayer(Layer l)
        {
            m_pDMLayer = l;
        }
        //set cell size, default is 20
        public void SetCellSize(int size)
        {
            m_nCellSize = size;
        }
        //set map reference
        public void SetMapReference(Map currentMap)
        {
            m_pCurrentMap = currentMap;
        }

        //standard wall texture is full size cell
        public void SetWallTexture(System.Drawing.Bitmap wallBitmap)
        {
            // Stores a new Bitmap built from the argument rather than the caller's instance; the
            // door, portcullis and stair setters below keep the reference they are given.
            if(wallBitmap != null)
                m_bmpWallBitmap = new System.Drawing.Bitmap(wallBitmap);
            else
                m_bmpWallBitmap = null;
        }
        public void SetWallTexture(string BitmapFilaName)
        {
            SetWallTexture(new System.Drawing.Bitmap(BitmapFilaName));
        }

        public void SetDoorImage(System.Drawing.Bitmap doorImage)
        {
            m_bmpDoorBitmap = doorImage;
        }
        public void SetDoorImage(string DoorImageFileName)
        {
            SetDoorImage(new System.Drawing.Bitmap(DoorImageFileName));
        }

        public void SetPortcullisImage(System.Drawing.Bitmap portcullisImage)
        {
            m_bmpPortcullisBitmap = portcullisImage;
        }
        public void SetPortcullisImage(string portcullisImageFileName)
        {
            SetPortcullisImage(new System.Drawing.Bitmap(portcullisImageFileName));
        }

        public void SetStairsImage(System.Drawing.Bitmap stairsImage)
        {
            m_bmpStairsBitmap = stairsImage;
        }
        public void SetStairsImage(string stairsImageFileName)
        {
            SetStairsImage(new System.Drawing.Bitmap(stairsImageFileName));
        }
        
        //orientation is vertical; we need an orizontal image
        private System.Drawing.Bitmap GetOrizontalScaledImage(System.Drawing.Bitmap bmp, int Width, int Height)
        {
            if (bmp == null)
                return null;

            System.Drawing.Bitmap inBmp = new System.Drawing.Bitmap(bmp);

            //out graphics
            System.Drawing.Bitmap outBmp = new System.Drawing.Bitmap(Width, Height);

            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(outBmp);

            //to have always orizontal images
            if (inBmp.Width < inBmp.Height)
                inBmp.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                        
            double sf = (double)inBmp.Width / (double)outBmp.Width;
            
            int hh = (int)((double)inBmp.Height / sf);

            // If the scaled height is larger than Height, the top offset is negative and the image
            // is clipped at the top and bottom.
            g.DrawImage(inBmp, new System.Drawing.Rectangle(0, (Height - hh) / 2, Width, hh));

            g.Dispose();
            g = null;

            inBmp.Dispose();
            inBmp = null;

            return outBmp;
        }
        
        protected System.Drawing.Bitmap GetOrizontalDoorImage()
        {
            return GetOrizontalScaledImage(m_bmpDoorBitmap, m_nCellSize, m_nCellSize);
        }
        protected System.Drawing.Bitmap GetOrizontalPortcullisImage()
        {
            return GetOrizontalScaledImage(m_bmpPortcullisBitmap, m_nCellSize, m_nCellSize);
        }
        protected System.Drawing.Bitmap GetOrizontalStairImage()
        {
            // Stair art is two cells wide and one high, matching the pair of adjacent stair cells
            // it covers.
            return GetOrizontalScaledImage(m_bmpStairsBitmap, 2 * m_nCellSize, m_nCellSize);
        }

        /// <summary>
        /// Opens the file and closes it again; it only measures the file, and no cell data is kept.
        /// </summary>
        public void AnalizeFile(string TSVFile)
        {
            //reset
            m_nLines = 0;
            m_nColumns = 0;

            //create stream reader 
            StreamReader sr = new StreamReader(TSVFile);
            string line;

            //Analyze the file
            while ((line = sr.ReadLine()) != null)
            {
                // An empty line still splits into one field, so it counts as a row one column
                // wide.
                AnalyzeTSVLine(line);
                m_nLines++;
            }

            sr.Close();
        }

        protected void AnalyzeTSVLine(string line)
        {
            char[] delimiterChar = { '\t' };
            string[] words = line.Split(delimiterChar);

            //m_nColumns is the max len of line
            if (words.Length > m_nColumns)
                m_nColumns = words.Length;
        }

        //Parse file
        public void ParseFile(string TSVFile)
        {
            // The array size comes from the last AnalizeFile. If this file has more rows or
            // fields, SetCellArray drops the extra ones.
            m_CellArray = new CELL_TYPE[m_nColumns, m_nLines];

            //create stream reader 
            StreamReader sr = new StreamReader(TSVFile);
            string line;

            int RowNumber = 0;
            //Analyze the file
            while ((line = sr.ReadLine()) != null)
            {
                ParseTSVLine(line, RowNumber);
                RowNumber++;
            }

            sr.Close();
        }

        private void SetCellArray(int column, int row, CELL_TYPE type)
        {
            // Writes outside the grid are dropped without notice.
            if ((column >= 0) && (column < m_nColumns) && (row >= 0) && (row < m_nLines))
                m_CellArray[column, row] = type;
        }
        private CELL_TYPE GetCellType(int column, int row)
        {
            if ((column >= 0) && (column < m_nColumns) && (row >= 0) && (row < m_nLines))
                return m_CellArray[column, row];

            // Anything outside the grid reads as wall, so the neighbour checks in CreateMap treat
            // the map border as solid.
            return CELL_TYPE.WALL;
        }

        protected void ParseTSVLine(string line, int RowNumber)
        {
            char[] delimiterChar = { '\t' };
            string[] words = line.Split(delimiterChar);

            int ColumnNumber = 0;
            string w;

            //start comunication with donjon cell type
            foreach(string s in words)
            {
                w = s;
                // Codes must match exactly, case included. An empty field or any unknown code
                // becomes WALL.
                switch (w)
                {
                    // F is the only code that yields a plain CORRIDOR cell.
                    case "F": SetCellArray(ColumnNumber, RowNumber, CELL_TYPE.CORRIDOR); break;

                    // The four secret codes become one SECRET type.
                    case "DSR": case "DST": case "DSL": case "DSB":
                        SetCellArray(ColumnNumber, RowNumber, CELL_TYPE.SECRET); break;

                    case "DB": case "DR": case "DL": case "DT":
                        SetCellArray(ColumnNumber, RowNumber, CELL_TYPE.DOOR); break;

                    // Portcullis codes map to PORTCULLIS cells.
                    case "DPB": case "DPL": case "DPT": case "DPR":
                        SetCellArray(ColumnNumber, RowNumber, CELL_TYPE.PORTCULLIS); break;


                    // All four stair codes become one STAIRS type, so the objects CreateMap draws
                    // for them look the same.
                    case "SU": case "SUU": case "SD": case "SDD":
                        SetCellArray(ColumnNumber, RowNumber, CELL_TYPE.STAIRS); break;

                    default:
                        SetCellArray(ColumnNumber, RowNumber, CELL_TYPE.WALL); break;
                }
                ColumnNumber++;
            }
        }

        //create the map
        public void CreateMap()
        {
            //first calculate size and create a bitmpa of this size
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(m_nColumns * m_nCellSize, m_nLines * m_nCellSize);


            //some drawing objects pre-builds
            
            System.Drawing.Brush bg = new System.Drawing.SolidBrush(System.Drawing.Color.White);

            //door image must be rotated
            System.Drawing.Bitmap door_bmp = GetOrizontalDoorImage();

            D_Rectangle doorDo = new D_Rectangle();
            doorDo.SetTexture(door_bmp, 100);
            doorDo.SetTextureHAlign(DrawingObject.TextureAlignType.Stretched);
            doorDo.SetTextureVAlign(DrawingObject.TextureAlignType.Stretched);
            doorDo.Width = m_nCellSize;
            doorDo.Height = m_nCellSize;
            doorDo.LineStyle = DrawingObject.LINE_STYLE.None;
            doorDo.FillStyle = DrawingObject.FILL_STYLE.Texture;
            
            // The vertical variant copies every setting from doorDo and then takes the rotated
            // bitmap, so the two variants differ only in texture.
            D_Rectangle doorDoV = (D_Rectangle)doorDo.Clone();

            if (door_bmp != null)
                door_bmp.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);

            doorDoV.SetTexture(door_bmp, 100);

            System.Drawing.Bitmap portc_bmp = GetOrizontalPortcullisImage();

            // Portcullis objects reuse the door setup through Clone and change only the texture.
            D_Rectangle portcDo = (D_Rectangle)doorDo.Clone();
            portcDo.SetTexture(portc_bmp, 100);

            D_Rectangle portcDoV = (D_Rectangle)doorDo.Clone();

            if (portc_bmp != null)
                portc_bmp.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);

            portcDoV.SetTexture(portc_bmp, 100);

            // A red S centred in a cell, with no border or fill, marks a secret door on the DM
            // layer only.
            D_Text secretDo = new D_Text();
            secretDo.SetText("S");
            secretDo.SetAutoResize(false);
            secretDo.SetHorizontalTextAlign(D_Text.TextHorizontalAlign.CENTER);
            secretDo.SetVerticalTextAlign(D_Text.TextVerticalAlign.MIDDLE);
            secretDo.Width = m_nCellSize;
            secretDo.Height = m_nCellSize;
            secretDo.LineStyle = DrawingObject.LINE_STYLE.None;
            secretDo.FillStyle = DrawingObject.FILL_STYLE.None;
            secretDo.SetFontColor(System.Drawing.Color.Red);

            //stairs
            D_Rectangle stairsDo = null;
            D_Rectangle stairsDoV = null;

            System.Drawing.Bitmap stairs_bmp = GetOrizontalStairImage();
            // Stair objects exist only when a stair image is set; otherwise stair cells are
            // painted white but get no object.
            if (stairs_bmp != null)
            {
                stairsDo = new D_Rectangle();
                stairsDo.SetTexture(stairs_bmp, 100);
                stairsDo.SetTextureHAlign(DrawingObject.TextureAlignType.Stretched);
                stairsDo.SetTextureVAlign(DrawingObject.TextureAlignType.Stretched);
                stairsDo.Width = 2 * m_nCellSize;
                stairsDo.Height = m_nCellSize;
                stairsDo.LineStyle = DrawingObject.LINE_STYLE.None;
                stairsDo.FillStyle = DrawingObject.FILL_STYLE.Texture;
                
                stairs_bmp.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);

                // The vertical copy is one cell wide and two high and uses the bitmap that was
                // just rotated.
                stairsDoV = (D_Rectangle)stairsDo.Clone();
                stairsDoV.Width = m_nCellSize;
                stairsDoV.Height = 2 * m_nCellSize;
                stairsDoV.SetTexture(stairs_bmp, 100);
            }
            
            m_lstObjects = new List<DrawingObject>();
            m_lstDMObjects = new List<DrawingObject>();

            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
            // Black everywhere first, so wall and secret cells, which are never filled white, stay
            // black.
            g.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Black), new System.Drawing.Rectangle(0, 0, m_nColumns * m_nCellSize, m_nLines * m_nCellSize));


            for (int row = 0; row < m_nLines; row++)
            {
                for (int col = 0; col < m_nColumns; col++)
                {
                    //get current row/col and point
                    int y = row * m_nCellSize;
                    int x = col * m_nCellSize;
                    CELL_TYPE ct = GetCellType(col,row);

                    //paint in bitmap
                    if (ct != CELL_TYPE.SECRET && ct!= CELL_TYPE.WALL)
                        g.FillRectangle(bg, x, y, m_nCellSize, m_nCellSize);

                    //fill drawing objects list
                    if (ct == CELL_TYPE.SECRET)
                    {
                        DrawingObject dobj = secretDo.Clone();
                        dobj.SetXY1(x, y);
                        m_lstDMObjects.Add(dobj);
                    }
                    
                    if (ct == CELL_TYPE.DOOR)
                    {
                        DrawingObject dobj;

                        // The vertical variant is used only when both the left and the right
                        // neighbour are open. Example: a door with corridor cells on both its left
                        // and right gets doorDoV, and a door with wall on either side gets doorDo.
                        if ((GetCellType(col - 1, row) != CELL_TYPE.WALL) &&
                            (GetCellType(col + 1, row) != CELL_TYPE.WALL))
                            dobj = doorDoV.Clone();
                        else
                            dobj = doorDo.Clone();

                        dobj.SetXY1(x, y);
                        m_lstObjects.Add(dobj);
                    }
                    if (ct == CELL_TYPE.PORTCULLIS)
                    {
                        DrawingObject dobj;
                        if ((GetCellType(col - 1, row) != CELL_TYPE.WALL) &&
                            (GetCellType(col + 1, row) != CELL_TYPE.WALL))
                            dobj = portcDoV.Clone();
                        else
                            dobj = portcDo.Clone();

                        dobj.SetXY1(x, y);
                        m_lstObjects.Add(dobj);
                    }
                    if (ct == CELL_TYPE.STAIRS)
                    {
                        //look for col+1
                        if (GetCellType(col + 1, row) == CELL_TYPE.STAIRS && stairsDo != null)
                        {
                            DrawingObject dobj = stairsDo.Clone();
                            dobj.SetXY1(x, y);
                            m_lstObjects.Add(dobj);
                        }
                        //look for row+1
                        if (GetCellType(col, row + 1) == CELL_TYPE.STAIRS && stairsDoV != null)
                        {
                            DrawingObject dobj = stairsDoV.Clone();
                            dobj.SetXY1(x, y);
                            m_lstObjects.Add(dobj);
                        }
                    }
                }
            }

            g.Dispose();
            g = null;

            //create a weird object that draw only black
            D_RenderBitmap rbmp = new D_RenderBitmap();
            rbmp.SetStrokeBitmap(bmp);

            //we want textured wall
            rbmp.SetTexture(m_bmpWallBitmap, 100);
            rbmp.FillStyle = DrawingObject.FILL_STYLE.Texture;
            // Tiled in both directions, so a wall texture smaller than the map repeats across it.
            rbmp.SetTextureHAlign(DrawingObject.TextureAlignType.Tiled);
            rbmp.SetTextureVAlign(DrawingObject.TextureAlignType.Tiled);

            //stone layer
            if (m_pStoneLayer == null)
                m_pStoneLayer = m_pCurrentMap.AddLayer();
            m_pCurrentMap.AddObject(m_pStoneLayer, rbmp , -1);

            //other objects
            if (m_lstObjects.Count > 0)
            {
                if (m_pDoorsLayer == null)
                    m_pDoorsLayer = m_pCurrentMap.AddLayer();
                foreach (DrawingObject dobj in m_lstObjects)
                    m_pCurrentMap.AddObject(m_pDoorsLayer, dobj, -1);
            }

            //DM
            if (m_lstDMObjects.Count > 0)
            {
                // Only a layer created here is named and flagged as DM; a layer supplied through
                // SetDMLayer keeps its own name and flag.
                if (m_pDMLayer == null)
                {
                    m_pDMLayer = m_pCurrentMap.AddLayer();
                    m_pDMLayer.SetName("DM Layer");
                    m_pDMLayer.DMLayer = true;
                }

                foreach (DrawingObject dobj in m_lstDMObjects)
                    m_pCurrentMap.AddObject(m_pDMLayer, dobj, -1);
            }
        }

    }
}
