/*
 * Holds one map's own settings (size, grid, background, border, cursor, animations) and offers
 * virtual hooks for layers, selection, strokes, dragging, undo and temporary objects; most hooks
 * do nothing here and return neutral values. Setters that change saved settings set Changed, and
 * only the first switch from unchanged to changed calls OnCanvasChange. The canvas size drives DT,
 * the map-to-screen transformation, and the background is cached in a canvas-sized bitmap that is
 * rebuilt lazily when a setter clears it. Write_XML and Read_XML save and load the header, grid,
 * background and border in one fixed order, and must be kept in step with each other. A background
 * texture is saved as a PNG next to the map file.
 */
namespace FantasyMaps.MapClasses
{
    using FantasyMaps.Animations;
    using FantasyMaps.DrawingClasses;
    using FantasyMaps.Filters;
    using FantasyMaps.Network;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;

    public class Canvas : IDisposable
    {
        /// <summary>
        /// Current edit mode. It is only changed through SetEditModeTerrain/Objects/Render, and
        /// each of those tells the main form.
        /// </summary>
        protected EDIT_MODE m_eEditMode = EDIT_MODE.OBJECTS;
        /// <summary>
        /// Canvas size in map units, 600x600 by default. SetSize keeps DT in step with it. Read_XML
        /// assigns it directly, so DT is not updated on load.
        /// </summary>
        protected Size m_sCanvasSize = new Size(600, 600);
        protected string m_sCanvavsName = "";
        /// <summary>
        /// Holds the value MainForm.PaintTabBox returns each time DrawMapTab paints this canvas's
        /// tab.
        /// </summary>
        private int m_nNameSize;
        protected string m_sFilename;
        protected GridStyle m_eGridStyle = GridStyle.Square;
        /// <summary>
        /// Grid cell size in map units. GetSnapCoord divides by it, so a value of zero makes square
        /// snapping throw DivideByZeroException.
        /// </summary>
        protected int m_GridSize = 30;
        protected int m_GridThickness = 1;
        protected Color m_GridColor = Color.LightGray;
        protected bool m_bShowGrid = false;
        protected bool m_bDrawGridToFile = true;
        protected bool m_bSnapToGrid = true;
        protected bool m_bGridOnTop = false;
        /// <summary>
        /// Cached canvas-sized background image. Null means it must be rebuilt; DrawBackground
        /// rebuilds it through CreateMapBackground on its next call.
        /// </summary>
        private Bitmap MapBackground;
        protected BackgroundStyle m_eBackStyle;
        protected Color m_BackColor;
        /// <summary>
        /// Source texture for BackgroundStyle.Texture. Write_XML_Background saves it as
        /// bg&lt;id&gt;.png.
        /// </summary>
        protected Bitmap m_oBackBitmap;
        /// <summary>
        /// Zoom percentage for the background texture, 100 by default. It is passed to
        /// F_GenericFilter.CreateTextureZoomAndReplica.
        /// </summary>
        protected int m_iBackZoom;
        protected Bitmap m_oBackBitmapaElaborated;
        protected DrawingObject.TextureAlignType m_eBackTextureAlignType;
        protected BorderStyle m_eBorderStyle;
        protected Color m_BorderColor;
        protected int m_iBorderSize;
        protected bool m_bShowEmbeddedObjects = true;
        protected bool disposed = false;
        /// <summary>
        /// Backing field for Changed. It is set back to false by SaveXML and LoadXML.
        /// </summary>
        protected bool m_bChanged = false;
        protected Sequencer MapSequencer = new Sequencer();
        /// <summary>
        /// Converts between map and screen coordinates. Its document size follows the canvas size:
        /// in the constructor and, later, through OnChangeCanvasSize.
        /// </summary>
        public DrawTrasformation DT;
        protected int m_iCursorSize;
        protected CursorStyle m_eCursorStyle;
        /// <summary>
        /// Last position given to OnMouseMove. DrawCursor uses it directly as a screen position,
        /// with no map-to-screen conversion.
        /// </summary>
        protected int m_iLastMouseX;
        protected int m_iLastMouseY;
        protected Color m_cCursorColor;
        /// <summary>
        /// Animations still running. DrawAnimations draws each one and drops those that report
        /// Ended.
        /// </summary>
        protected List<A_Generic> m_lAnimationList = new List<A_Generic>();
        /// <summary>
        /// Objects moved together by DragObject. Nothing in this class adds to it.
        /// </summary>
        protected ArrayList m_oDraggedObjectList = new ArrayList();
        protected MapAction m_oUndoAction = null;
        /// <summary>
        /// A single slot for an object being placed. AddTempObject replaces whatever is there and
        /// DelTempObject empties it.
        /// </summary>
        protected DrawingObject m_oTempObject = null;

        /// <summary>
        /// Standard dispose pattern: the finalizer is suppressed once Dispose(true) has run.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only marks the instance as disposed, so repeated calls do nothing. No bitmap fields are
        /// touched here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }

        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~Canvas()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// The field initialisers have already set the size to 600x600. DT is then fitted to that
        /// size at 100% zoom, with its draw center centred. Setting Changed to false does not call
        /// OnCanvasChange, because the setter only notifies on a change to true.
        /// </summary>
        public Canvas()
        {
            this.Changed = false;
            this.MapBackground = null;
            this.m_eBackStyle = BackgroundStyle.Color;
            this.m_BackColor = Color.White;
            this.m_iBackZoom = 100;
            this.m_eBorderStyle = BorderStyle.Color;
            this.m_iBorderSize = 1;
            this.m_BorderColor = Color.Black;
            this.m_sFilename = "";
            this.DT = new DrawTrasformation();
            this.DT.SetDocumentSize(this.GetCanvasSize());
            this.DT.SetZoom(100);
            this.DT.CenterDrawCenter();
        }

        public enum EDIT_MODE
        {
            TERRAIN = 0,
            OBJECTS = 1,
            RENDER = 2
        }

        /// <summary>
        /// Notification happens only on the change from false to true. For example, two grid
        /// setters called in a row trigger OnCanvasChange once. After SaveXML or LoadXML reset the
        /// flag to false, the next change notifies again.
        /// </summary>
        public bool Changed
        {
            get
            {
                return this.m_bChanged;
            }

            set
            {
                // The old value must be read before it is overwritten; otherwise a false-to-true
                // change could not be told apart from true-to-true.
                bool bFirstChange = !this.m_bChanged;
                this.m_bChanged = value;
                if (this.m_bChanged == true)
                {
                    if (bFirstChange == true)
                    {
                        this.OnCanvasChange();
                    }
                }
            }
        }

        /// <summary>
        /// Sends the first-change notification to ProtocolDelegator. Subclasses can override it.
        /// </summary>
        protected virtual void OnCanvasChange()
        {
            ProtocolDelegator.OnCanvasChange();
        }

        public virtual string CanvasName
        {
            get
            {
                return m_sCanvavsName;
            }

            set
            {
                m_sCanvavsName = value;
            }
        }

        public int NameSize
        {
            get { return m_nNameSize; }
            set { m_nNameSize = value; }
        }

        public string FileName
        {
            get { return this.m_sFilename; }
            set { this.m_sFilename = value; }
        }

        /// <summary>
        /// Does nothing while DT is null. GetZoom falls back to 100 in the same case.
        /// </summary>
        public void SetZoom(int zoom)
        {
            if (DT != null)
            {
                DT.SetZoom(zoom);
            }
        }

        public int GetZoom()
        {
            if (DT != null)
            {
                return DT.GetZoom();
            }

            return 100;
        }

        /// <summary>
        /// Each SetEditMode method notifies the main form even when the mode is already the one
        /// requested.
        /// </summary>
        public void SetEditModeTerrain()
        {
            this.m_eEditMode = EDIT_MODE.TERRAIN;
            this.OnChangeEditMode();
        }

        public void SetEditModeObjects()
        {
            this.m_eEditMode = EDIT_MODE.OBJECTS;
            this.OnChangeEditMode();
        }

        public void SetEditModeRender()
        {
            this.m_eEditMode = EDIT_MODE.RENDER;
            this.OnChangeEditMode();
        }

        public EDIT_MODE GetEditMode()
        {
            return this.m_eEditMode;
        }

        /// <summary>
        /// Program.MF is the application's main form, reached through a static field.
        /// </summary>
        protected void OnChangeEditMode()
        {
            Program.MF.OnChangeMapMode();
        }

        public int GetHeight()
        {
            return this.m_sCanvasSize.Height;
        }

        public int GetWidth()
        {
            return this.m_sCanvasSize.Width;
        }

        public Size GetSize()
        {
            return this.m_sCanvasSize;
        }

        /// <summary>
        /// Returns the same value as GetSize. The constructor uses it to size DT.
        /// </summary>
        public Size GetCanvasSize()
        {
            return this.m_sCanvasSize;
        }

        /// <summary>
        /// The canvas in map coordinates, anchored at the origin. For the default size it is
        /// (0,0,600,600).
        /// </summary>
        public Rectangle GetCanvasRect()
        {
            return new Rectangle(0, 0, this.GetWidth(), this.GetHeight());
        }

        /// <summary>
        /// Returns whether the size actually differed. Changed is OR-ed with the result, so a size
        /// set to the same value never clears an earlier change. DT is refitted only when the size
        /// differs.
        /// </summary>
        public virtual bool SetSize(Size newSize)
        {
            bool bChanged = (newSize != this.m_sCanvasSize);
            this.m_sCanvasSize = newSize;
            this.Changed |= bChanged;
            if (bChanged == true)
            {
                this.OnChangeCanvasSize();
            }

            return bChanged;
        }

        /// <summary>
        /// The relocation method is ignored here; the call is the same as SetSize(newSize).
        /// </summary>
        public virtual bool SetSize(Size newSize, GlobalStatics.RELOCATE_METHOD rm)
        {
            return this.SetSize(newSize);
        }

        /// <summary>
        /// Keeps the view centred on the same proportional spot after a resize: a view centred a
        /// quarter of the way across stays a quarter of the way across. The percentages must be
        /// read before SetDocumentSize, because afterwards they would be measured against the new
        /// size.
        /// </summary>
        protected virtual void OnChangeCanvasSize()
        {
            // Get the center coord of DM in percentage.
            float fXPerc = this.DT.GetDrawCenterXPerc();
            float fYPerc = this.DT.GetDrawCenterYPerc();

            // Reset DM based on the modified size
            this.DT.SetDocumentSize(this.GetCanvasSize());

            // restore the DrawingCenter keeping the percentage stored
            this.DT.SetDrawCenterPercent(fXPerc, fYPerc);
        }

        /// <summary>
        /// Only stores the cursor settings. DrawCursor applies them on the next paint.
        /// </summary>
        public void SetCursor(CursorStyle style, int size, Color cursorColor)
        {
            this.m_eCursorStyle = style;
            this.m_iCursorSize = size;
            this.m_cCursorColor = cursorColor;
        }

        /// <summary>
        /// Records the position and returns true when a cursor style other than None is set, that
        /// is, when the position changes what DrawCursor paints.
        /// </summary>
        public bool OnMouseMove(int mouse_x, int mouse_y)
        {
            this.m_iLastMouseX = mouse_x;
            this.m_iLastMouseY = mouse_y;
            if (this.m_eCursorStyle != CursorStyle.None)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Names longer than 15 characters become their first 12 characters plus "...", which is 15
        /// characters in all. A 20-character name therefore shows as 12 characters and the
        /// ellipsis, while a name of exactly 15 is kept whole. A null name throws.
        /// </summary>
        protected string GetDisplayedCanvasName(string canvasName)
        {
            if (canvasName.Length > 15)
            {
                return canvasName.Substring(0, 12) + "...";
            }

            return canvasName;
        }

        /// <summary>
        /// Paints the tab with the shortened name and keeps PaintTabBox's return value in NameSize.
        /// </summary>
        public virtual void DrawMapTab(Graphics g, int StartingX, int StartingY, bool selected)
        {
            String Displayed = GetDisplayedCanvasName(this.CanvasName);
            
            NameSize = MainForm.PaintTabBox(g, StartingX, StartingY, -1, Displayed, selected,false);
        }

        public enum GridStyle
        {
            Square = 1,
            Exagon = 2
        }

        /// <summary>
        /// Like the other grid setters, this sets Changed even when the new value equals the old
        /// one.
        /// </summary>
        public void SetGridStyle(GridStyle newStyle)
        {
            this.m_eGridStyle = newStyle;
            this.Changed = true;
        }

        public GridStyle GetGridStyle()
        {
            return this.m_eGridStyle;
        }

        public void SetGridSize(int newSize)
        {
            this.m_GridSize = newSize;
            this.Changed = true;
        }

        public int GetGridSize()
        {
            return this.m_GridSize;
        }

        public void ShowGrid()
        {
            this.m_bShowGrid = true;
            this.Changed = true;
        }

        public void HideGrid()
        {
            this.m_bShowGrid = false;
            this.Changed = true;
        }

        public bool GridVisible()
        {
            return this.m_bShowGrid;
        }

        public Color GetGridColor()
        {
            return this.m_GridColor;
        }

        public void SetGridColor(Color newColor)
        {
            this.m_GridColor = newColor;
            this.Changed = true;
        }

        public bool GetGridExporttoFile()
        {
            return this.m_bDrawGridToFile;
        }

        public void SetGridExporttoFile(bool b)
        {
            this.m_bDrawGridToFile = b;
            this.Changed = true;
        }

        public bool GetSnaptoGrid()
        {
            return this.m_bSnapToGrid;
        }

        public void SetSnaptoGrid(bool b)
        {
            this.m_bSnapToGrid = b;
            this.Changed = true;
        }

        public bool GetGridOnTop()
        {
            return this.m_bGridOnTop;
        }

        public void SetGridOnTop(bool GridOnTop)
        {
            this.m_bGridOnTop = GridOnTop;
            this.Changed = true;
        }

        /// <summary>
        /// Any style other than Square would also report false here, but the grid style enum
        /// defines only Square and Exagon.
        /// </summary>
        public bool GetExagonalGrid()
        {
            return this.m_eGridStyle == GridStyle.Exagon;
        }

        /// <summary>
        /// Snaps using this canvas's own grid size, snap flag and grid style, with no offset.
        /// </summary>
        public virtual Point SnaptoGrid(Point originalCoord)
        {
            return GetSnapCoord(originalCoord, this.m_GridSize, this.m_bSnapToGrid, this.GetExagonalGrid());
        }

        /// <summary>
        /// When snapToGrid is false, the original point is returned unchanged and the offsets are
        /// ignored. Otherwise the point is first made relative to the offset, snapped to a square
        /// corner or a hex centre, and then shifted back by the offset.
        /// </summary>
        public static Point GetSnapCoord(Point originalCoord, int gridSize, bool snapToGrid, bool Exagonal, int UL_Off_x = 0, int UL_Off_y = 0)
        {
            Point cord = originalCoord;
            Point cordRelativa = new Point(originalCoord.X - UL_Off_x, originalCoord.Y - UL_Off_y);

            if (snapToGrid == true)
            {
                if (Exagonal == false)
                {
                    // Rounds to the nearest multiple, and an exact half rounds down. With gridSize
                    // 30: X=46 has remainder 16 > 15, so it becomes 60; X=45 has remainder 15, so
                    // it becomes 30. C# division truncates toward zero, so negative relative
                    // values snap toward zero inside their cell (X=-50 gives -30).
                    if (cordRelativa.X % gridSize > gridSize / 2)
                    {
                        cord.X = UL_Off_x + ((cordRelativa.X / gridSize) + 1) * gridSize;
                    }
                    else
                    {
                        cord.X = UL_Off_x + (cordRelativa.X / gridSize) * gridSize;
                    }

                    // The same rounding as for X. With an odd size such as 31, the threshold is
                    // 31/2 = 15, so a remainder of 16 rounds up.
                    if (cordRelativa.Y % gridSize > gridSize / 2)
                    {
                        cord.Y = UL_Off_y + ((cordRelativa.Y / gridSize) + 1) * gridSize;
                    }
                    else
                    {
                        cord.Y = UL_Off_y + (cordRelativa.Y / gridSize) * gridSize;
                    }
                }
                else // Se il modo è ad esagono allora la coordinata deve cadere al centro del esagono
                {
                    // AvVengo le misure generiche della griglia
                    double fOggRadius = gridSize / 2.0f;
                    // With gridSize 30 the radius is 15 and the side is about 17.32. These are the
                    // same measures D_Grid.GetHexCenter gets when it places hex centres.
                    double fSideLength = fOggRadius / 0.866025; // cose 0.866025 è radice di tre fratto 2.

                    // Cerco la colonna dove ricade l'oggetto
                    Point OutCell = new Point(0, 0);
                    Point GridCenter = new Point(0, 0);
                    // Moves right one column at a time and stops at the first column whose next
                    // column's row-0 centre is not left of the point. Any point left of column 1's
                    // centre stays in column 0.
                    int iColumn = -1;
                    do
                    {
                        iColumn++;
                        GridCenter = D_Grid.GetHexCenter(iColumn, 0, fSideLength, fOggRadius);
                        OutCell = D_Grid.GetHexCenter(iColumn + 1, 0, fSideLength, fOggRadius);
                    }
                    while (OutCell.X < cordRelativa.X);

                    // Does the same downward within the chosen column. The resulting cell is only
                    // near the point, so the 3x3 neighbourhood below picks the nearest of its nine
                    // centres.
                    int iRow = -1;
                    do
                    {
                        iRow++;
                        GridCenter = D_Grid.GetHexCenter(iColumn, iRow, fSideLength, fOggRadius);
                        OutCell = D_Grid.GetHexCenter(iColumn, iRow + 1, fSideLength, fOggRadius);
                    }
                    while (OutCell.Y < cordRelativa.Y);

                    // A questo punto dovrei avere una delle 6 celle vicine alla posizione indicata. Per capire qual e la più vicina eseguo
                    // tre confronti per definire la più vicina delle le 6
                    Point P0 = D_Grid.GetHexCenter(iColumn - 1, iRow - 1, fSideLength, fOggRadius); // Sx-Up
                    Point P1 = D_Grid.GetHexCenter(iColumn - 1, iRow, fSideLength, fOggRadius);     // Sx-Cn
                    Point P2 = D_Grid.GetHexCenter(iColumn - 1, iRow + 1, fSideLength, fOggRadius); // Sx-Dn
                    // Column -1 or row -1 are asked for when the point lies in the first column or
                    // row; those indices go to GetHexCenter as they are.
                    Point Sx_Near = DrawTrasformation.NearestPointin3(cordRelativa, P0, P1, P2);
                    
                    P0 = D_Grid.GetHexCenter(iColumn, iRow - 1, fSideLength, fOggRadius); // Cn-Up
                    P1 = D_Grid.GetHexCenter(iColumn, iRow, fSideLength, fOggRadius);     // Cn-Cn
                    P2 = D_Grid.GetHexCenter(iColumn, iRow + 1, fSideLength, fOggRadius); // Cn-Dn

                    Point Cn_Near = DrawTrasformation.NearestPointin3(cordRelativa, P0, P1, P2);

                    P0 = D_Grid.GetHexCenter(iColumn + 1, iRow - 1, fSideLength, fOggRadius); // Dx-Up
                    P1 = D_Grid.GetHexCenter(iColumn + 1, iRow, fSideLength, fOggRadius);     // Dx-Cn
                    P2 = D_Grid.GetHexCenter(iColumn + 1, iRow + 1, fSideLength, fOggRadius); // Dx-Dn
                    Point Dx_Near = DrawTrasformation.NearestPointin3(cordRelativa, P0, P1, P2);

                    // Picks the nearest of the three per-column winners, which is the nearest of
                    // all nine candidate centres.
                    Point Near = DrawTrasformation.NearestPointin3(cordRelativa, Sx_Near, Cn_Near, Dx_Near);

                    // Adds the offset back, because the candidates were computed in
                    // offset-relative coordinates.
                    Near.X += UL_Off_x;
                    Near.Y += UL_Off_y;

                    return Near;
                }
            }

            return cord;
        }

         /// <summary>
         /// Element names and order must match Read_XML_Grid exactly. Booleans are written as
         /// True/False and colours as signed ARGB integers.
         /// </summary>
         protected void Write_XML_Grid(Sequencer seq, string Filename, XmlWriter writer)
        {
            // write grid part
            writer.WriteElementString("ShowGrid", this.m_bShowGrid.ToString());
            writer.WriteElementString("GridStyle", ((int)this.m_eGridStyle).ToString());
            writer.WriteElementString("GridSize", this.m_GridSize.ToString());
            writer.WriteElementString("GridThickness", this.m_GridThickness.ToString());
            writer.WriteElementString("GridColor", this.m_GridColor.ToArgb().ToString());
            writer.WriteElementString("DrawGridToFile", this.m_bDrawGridToFile.ToString());
            writer.WriteElementString("SnapToGrid", this.m_bSnapToGrid.ToString());
            writer.WriteElementString("GridOnTop", this.m_bGridOnTop.ToString());
        }

        /// <summary>
        /// Each ReadElementContentAs call checks the current element's name and throws XmlException
        /// if it differs. The elements must therefore come in the order Write_XML_Grid writes them.
        /// The style integer is cast without checking its range.
        /// </summary>
        protected void Read_XML_Grid(Sequencer seq, string Filename, XmlReader reader)
        {
            this.m_bShowGrid = bool.Parse(reader.ReadElementContentAsString("ShowGrid", ""));
            this.m_eGridStyle = (GridStyle)reader.ReadElementContentAsInt("GridStyle", "");
            this.m_GridSize = reader.ReadElementContentAsInt("GridSize", "");
            this.m_GridThickness = reader.ReadElementContentAsInt("GridThickness", "");
            this.m_GridColor = Color.FromArgb(reader.ReadElementContentAsInt("GridColor", ""));
            this.m_bDrawGridToFile = bool.Parse(reader.ReadElementContentAsString("DrawGridToFile", ""));
            this.m_bSnapToGrid = bool.Parse(reader.ReadElementContentAsString("SnapToGrid", ""));
            this.m_bGridOnTop = bool.Parse(reader.ReadElementContentAsString("GridOnTop", ""));
        }

        public enum BackgroundStyle
        {
            Transparent = 0,
            Color = 1,
            Texture = 2
        }

        /// <summary>
        /// Like the other background setters, this drops the cached image so that the next
        /// DrawBackground rebuilds it. None of the background setters set Changed.
        /// </summary>
        public void SetBackgroundStyle(BackgroundStyle newStyle)
        {
            this.m_eBackStyle = newStyle;
            this.m_oBackBitmapaElaborated = null;
            this.MapBackground = null;
        }

        public BackgroundStyle GetBackgroundStyle()
        {
            return this.m_eBackStyle;
        }

        public void SetBackColor(Color newColor)
        {
            this.m_BackColor = newColor;
            this.m_oBackBitmapaElaborated = null;
            this.MapBackground = null;
        }

        public Color GetBackColor()
        {
            return this.m_BackColor;
        }

        public void SetBackbitmap(Bitmap newBitmap)
        {
            this.m_oBackBitmap = newBitmap;
            this.m_oBackBitmapaElaborated = null;
            this.MapBackground = null;
        }

        public Bitmap GetBackbitmap()
        {
            return this.m_oBackBitmap;
        }

        public void SetBackZoom(int newZoom)
        {
            this.m_iBackZoom = newZoom;
            this.m_oBackBitmapaElaborated = null;
            this.MapBackground = null;
        }

        public int GetBackZoom()
        {
            return this.m_iBackZoom;
        }

        /// <summary>
        /// Setting the alignment also clears the cached images, so the texture is rebuilt with the
        /// new alignment.
        /// </summary>
        public DrawingObject.TextureAlignType BackTextureAlignType
        {
            get { return this.m_eBackTextureAlignType; }
            set
            {
                m_eBackTextureAlignType = value;
                this.m_oBackBitmapaElaborated = null;
                this.MapBackground = null;
            }
        }

        /// <summary>
        /// BackgroundTextureAlignStyle and BackgroundId are always written here, although the
        /// reader treats both as optional.
        /// </summary>
        protected void Write_XML_Background(Sequencer seq, string Filename, XmlWriter writer)
        {
            // write backgournd part
            writer.WriteElementString("BackgroundStyle", ((int)this.m_eBackStyle).ToString());
            writer.WriteElementString("BackgroundColor", this.m_BackColor.ToArgb().ToString());
            writer.WriteElementString("BackgroundZoom", this.m_iBackZoom.ToString());
            writer.WriteElementString("BackgroundTextureAlignStyle", ((int)BackTextureAlignType).ToString());

            // Save Bitmap if any and save reference into file
            if (this.m_oBackBitmap != null)
            {
                // The image goes into a folder named after the map file, without its extension,
                // beside that file. For example, maps/castle.xml with id 3 gives
                // maps/castle/bg3.png. Bitmap.Save throws if that folder does not exist.
                string DirPath = Path.GetDirectoryName(Filename);
                string MapID = Path.GetFileNameWithoutExtension(Filename);
                int iImageID = seq.GetNextFileReference();
                string ImageName = "bg" + iImageID.ToString() + ".png";
                this.m_oBackBitmap.Save(DirPath + Path.DirectorySeparatorChar + MapID + Path.DirectorySeparatorChar + ImageName, ImageFormat.Png);

                writer.WriteElementString("BackgroundId", iImageID.ToString());
            }
            else
            {
                // -1 marks that there is no texture. On reading, both -1 and a missing id fall
                // back to bg.png.
                writer.WriteElementString("BackgroundId", "-1");
            }
        }

        protected void Read_XML_Background(Sequencer seq, string Filename, XmlReader reader)
        {
            this.m_eBackStyle = (BackgroundStyle)reader.ReadElementContentAsInt("BackgroundStyle", "");
            this.m_BackColor = Color.FromArgb(reader.ReadElementContentAsInt("BackgroundColor", ""));
            this.m_iBackZoom = reader.ReadElementContentAsInt("BackgroundZoom", "");

            // The alignment element is optional. When it is absent, the current alignment is kept.
            if (reader.Name == "BackgroundTextureAlignStyle")
            {
                this.BackTextureAlignType = (DrawingObject.TextureAlignType)reader.ReadElementContentAsInt("BackgroundTextureAlignStyle", "");
            }

            int iImageID = -1;
            if (reader.Name == "BackgroundId")
            {
                iImageID = reader.ReadElementContentAsInt("BackgroundId", "");
            }

            string DirPath = Path.GetDirectoryName(Filename);
            string MapID = Path.GetFileNameWithoutExtension(Filename);
            
            // The name rule mirrors Write_XML_Background, with bg.png as the name when no id is
            // given.
            string ImageName = "bg.png";
            if (iImageID != -1)
            {
                ImageName = "bg" + iImageID.ToString() + ".png";
            }
            
            string fullFileName = DirPath + Path.DirectorySeparatorChar + MapID + Path.DirectorySeparatorChar + ImageName;
            // If the file is missing, m_oBackBitmap keeps whatever value it had before.
            if (File.Exists(fullFileName) == true)
            {
                // A Bitmap loaded from a file keeps that file locked until it is disposed. Copying
                // it into a new Bitmap and disposing the original frees the file while keeping the
                // pixels.
                Bitmap tempMap = new Bitmap(fullFileName);
                this.m_oBackBitmap = new Bitmap(tempMap);
                tempMap.Dispose();
            }

            // Builds the cache straight away. It uses the current canvas size, which Read_XML sets
            // before calling this method.
            this.CreateMapBackground();
        }

        /// <summary>
        /// Disposes the previous cache and builds a new one at canvas size. A new Bitmap starts
        /// fully transparent, so the Transparent style simply leaves it empty. A zero width or
        /// height makes the Bitmap constructor throw ArgumentException.
        /// </summary>
        protected void CreateMapBackground()
        {
            if (this.MapBackground != null)
            {
                this.MapBackground.Dispose();
                this.MapBackground = null;
            }

            Size size = new Size(this.GetWidth(), this.GetHeight());

            this.MapBackground = new Bitmap(size.Width, size.Height);
            if (this.MapBackground == null)
            {
                return;
            }

            Graphics g = Graphics.FromImage(this.MapBackground);
            if (this.m_eBackStyle == BackgroundStyle.Color)
            {
                g.FillRectangle(new SolidBrush(this.m_BackColor), this.GetCanvasRect());
            }
            else if (this.m_eBackStyle == BackgroundStyle.Texture)
            {
                // The texture is zoomed by m_iBackZoom and repeated to fill the full canvas size.
                Bitmap tempImage = F_GenericFilter.CreateTextureZoomAndReplica(this.m_oBackBitmap, this.m_eBackTextureAlignType, this.m_eBackTextureAlignType, this.m_iBackZoom, size);

                // No texture chosen (or its file missing): the background stays transparent.
                if (tempImage != null)
                    g.DrawImage(tempImage, 0, 0);
            }

            g.Dispose();
        }

        /// <summary>
        /// Disposes the cache and clears it, so the next DrawBackground rebuilds it.
        /// </summary>
        protected void ResetBorderAndBackground()
        {
            if (this.MapBackground != null)
            {
                this.MapBackground.Dispose();
            }

            this.MapBackground = null;
        }

        public enum BorderStyle
        {
            None = 0,
            Color = 1
        }

        /// <summary>
        /// Border settings are not cached; they take effect on the next DrawBorder. Like the other
        /// border setters, this does not set Changed.
        /// </summary>
        public Color GetBorderColor() {
            return this.m_BorderColor;
        }

        public void SetBorderColor(Color newColor) {
            this.m_BorderColor = newColor;
        }

        public BorderStyle GetBorderStyle()
        {
            return this.m_eBorderStyle;
        }

        public void SetBorderStyle(BorderStyle newStyle)
        {
            this.m_eBorderStyle = newStyle;
        }

        public int GetBorderSize()
        {
            return this.m_iBorderSize;
        }

        public void SetBorderSize(int newSize)
        {
            this.m_iBorderSize = newSize;
        }

        protected void Write_XML_Border(Sequencer seq, string Filename, XmlWriter writer)
        {
            writer.WriteElementString("BorderStyle", ((int)this.m_eBorderStyle).ToString());
            writer.WriteElementString("BorderColor", this.m_BorderColor.ToArgb().ToString());
            writer.WriteElementString("BorderSize", this.m_iBorderSize.ToString());
        }

        /// <summary>
        /// Reads the three elements in the order Write_XML_Border writes them.
        /// </summary>
        protected void Read_XML_Border(Sequencer seq, string Filename, XmlReader reader)
        {
            this.m_eBorderStyle = (BorderStyle)reader.ReadElementContentAsInt("BorderStyle", "");
            this.m_BorderColor = Color.FromArgb(reader.ReadElementContentAsInt("BorderColor", ""));
            this.m_iBorderSize = reader.ReadElementContentAsInt("BorderSize", "");
        }

        public bool ShowEmbeddedObjects
        {
            get { return m_bShowEmbeddedObjects; }
            set { m_bShowEmbeddedObjects = value; }
        }

        /// <summary>
        /// In this class nothing is written. It only records the file name and clears Changed, and
        /// the Clean flag has no effect.
        /// </summary>
        public virtual void SaveXML(string FileName, bool Clean = false)
        {
            this.FileName = FileName;
            this.Changed = false;
            return;
        }

        /// <summary>
        /// In this class nothing is read. It only records the file name and clears Changed.
        /// </summary>
        public virtual void LoadXML(string FileName)
        {
            this.FileName = FileName;
            this.Changed = false;
            return;
        }

        /// <summary>
        /// Order: Name, Height, Width, then the grid, background and border. Height comes before
        /// Width, and Read_XML reads them in that same order.
        /// </summary>
        public virtual void Write_XML(Sequencer seq, string FileName, XmlWriter writer)
        {
            writer.WriteElementString("Name", this.m_sCanvavsName);
            writer.WriteElementString("Height", this.GetHeight().ToString());
            writer.WriteElementString("Width", this.GetWidth().ToString());

            Write_XML_Grid(seq, FileName, writer);
            Write_XML_Background(seq, FileName, writer);
            Write_XML_Border(seq, FileName, writer);
        }

        /// <summary>
        /// Name is optional, but Height and Width must follow at once. The size is stored before
        /// the background is read, because Read_XML_Background calls CreateMapBackground, which
        /// builds the bitmap at the current size.
        /// </summary>
        public virtual void Read_XML(Sequencer seq, string FileName, XmlReader reader)
        {
            // Read header
            if (reader.Name == "Name")
            {
                this.m_sCanvavsName = reader.ReadElementContentAsString("Name", "");
            }

            int height = reader.ReadElementContentAsInt("Height", "");
            int width = reader.ReadElementContentAsInt("Width", "");

            // Assigned directly rather than through SetSize, so DT is not refitted,
            // OnChangeCanvasSize does not run and Changed is left alone.
            this.m_sCanvasSize = new Size(width, height);

            // Read grid
            Read_XML_Grid(seq, FileName, reader);

            // Read background
            Read_XML_Background(seq, FileName, reader);

            // Read border
            Read_XML_Border(seq, FileName, reader);
        }

        /// <summary>
        /// Layer management, up to LayerLock, has neutral defaults in this class: nothing happens,
        /// and the methods return null, 0, -1 or false.
        /// </summary>
        public virtual void SelectLayer(Layer l)
        {
            return;
        }

        public virtual Layer GetSelectedObjectLayer()
        {
            return null;
        }

        public virtual Layer GetSelectedLayer()
        {
            return null;
        }

        public virtual int GetNumLayers()
        {
            return 0;
        }

        public virtual Layer AddLayer()
        {
            return null;
        }

        public virtual void DeleteLayer(int pos)
        {
            return;
        }

        public virtual void DeleteLayer(Layer l)
        {
            return;
        }

        public virtual bool SetLayerInvisible(Layer l, bool bInvisible)
        {
            return false;
        }

        public virtual bool ChangeLayerPosition(Layer l, int pos)
        {
            return false;
        }

        public virtual bool MoveUpLayer(int pos)
        {
            return false;
        }

        public virtual bool MoveDownLayer(int pos)
        {
            return false;
        }

        public virtual int GetLayerPos(Layer l)
        {
            return -1;
        }

        public virtual Layer GetLayer(int pos)
        {
            return null;
        }

        public virtual Layer GetLayerFromObject(DrawingObject o)
        {
            return null;
        }

        public virtual bool UnselectAllOjectInLayer(Layer l)
        {
            return false;
        }

        public virtual bool LayerLock(Layer l, bool locked)
        {
            return false;
        }

        /// <summary>
        /// The rectangle is shrunk by one because DrawRectangle covers x..x+width inclusive. On a
        /// 600-unit canvas the right edge is therefore drawn at 599, inside the canvas, before
        /// MtS_R converts it to screen space.
        /// </summary>
        protected void DrawBorder(DrawTrasformation DM, Graphics graphicsObj)
        {
            if (this.m_eBorderStyle == BorderStyle.Color)
            {
                Pen borderPen = new Pen(this.m_BorderColor, this.m_iBorderSize);
                Rectangle canvasRect = this.GetCanvasRect();
                canvasRect.Width -= 1;
                canvasRect.Height -= 1;
                graphicsObj.DrawRectangle(borderPen, DM.MtS_R(canvasRect));
            }
        }

        /// <summary>
        /// The cache is built lazily here, so the setters only need to clear it.
        /// </summary>
        protected void DrawBackground(DrawTrasformation DM, Graphics graphicsObj)
        {
            // Create the mabBackround bitmap if not already created
            if (this.MapBackground == null)
            {
                this.CreateMapBackground();
            }

            // draw the background
            if (this.MapBackground != null)
            {
                // The same one-unit shrink as DrawBorder. The full-size bitmap is stretched into
                // this slightly smaller rectangle.
                Rectangle cano = this.GetCanvasRect();
                cano.Width -= 1;
                cano.Height -= 1;

                graphicsObj.DrawImage(this.MapBackground, DM.MtS_R(cano));
            }
        }

        /// <summary>
        /// Reports whether the cached background currently exists. It is false after any background
        /// setter until the next draw.
        /// </summary>
        protected bool MapBackgroundPresent()
        {
            if (this.MapBackground == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The cursor size is scaled by the zoom through MtS_Distance, but the position is used
        /// as-is. If MtS_Distance returns 40, the square spans 20 pixels each side of the mouse.
        /// Any style other than None and Round, including Square, draws a rectangle.
        /// </summary>
        protected void DrawCursor(DrawTrasformation DM, Graphics graphicsObj)
        {
            if (this.m_eCursorStyle == CursorStyle.None)
            {
                return;
            }

            int CursorSize = DM.MtS_Distance(this.m_iCursorSize);
            Rectangle rect = new Rectangle(this.m_iLastMouseX - CursorSize / 2, this.m_iLastMouseY - CursorSize / 2, CursorSize, CursorSize);

            if (this.m_eCursorStyle == CursorStyle.Round)
            {
                graphicsObj.DrawEllipse(new Pen(this.m_cCursorColor, 2), rect);
            }
            else
            {
                graphicsObj.DrawRectangle(new Pen(this.m_cCursorColor, 2), rect);
            }
        }

        protected void DrawGrid(DrawTrasformation DM, Graphics graphicsObj)
        {
            if (this.m_bShowGrid == false)
            {
                return;
            }

            // Moves the origin to the screen position of map point (0,0) and scales by the zoom,
            // so D_Grid draws in map units.
            graphicsObj.TranslateTransform(DM.MtS_X(0), DM.MtS_Y(0));
            graphicsObj.ScaleTransform(DM.GetZoomF(), DM.GetZoomF());
            int width = this.GetWidth();
            int height = this.GetHeight();

            // Any style other than Square draws the hex grid.
            if (this.m_eGridStyle == GridStyle.Square)
            {
                D_Grid.DrawSquareGrid(graphicsObj, width, height, this.m_GridColor, this.m_GridSize, this.m_GridThickness);
            }
            else
            {
                D_Grid.DrawHexGrid(graphicsObj, width, height, this.m_GridColor, this.m_GridSize, this.m_GridThickness);
            }

            // Resets to the identity transform. Any transform the caller had set before calling
            // DrawGrid is cleared as well.
            graphicsObj.ResetTransform();
        }

        /// <summary>
        /// None is 1, not 0. A fresh canvas has m_eCursorStyle equal to 0, which is none of these
        /// values, so until SetCursor is called OnMouseMove returns true and DrawCursor takes its
        /// rectangle branch.
        /// </summary>
        public enum CursorStyle
        {
            None = 1,
            Round = 2,
            Square = 3
        }

        /// <summary>
        /// Draw and ExportTo paint nothing in this class.
        /// </summary>
        public virtual void Draw(Size panelSize, Graphics graphicsObj, bool bDrawSelection = true, bool bDrawGrid = true, bool bDrawCursor = true, bool bDrawLights = false, bool bDrawDMInfo = true)
        {
            return;
        }

        public virtual void ExportTo(Bitmap bmp, bool bExportDMLayers = true, bool bExportLights = false, bool bExportTempobject = false)
        {
            return;
        }

        /// <summary>
        /// Hands this canvas to the main form to repaint.
        /// </summary>
        public void Redraw()
        {
            Program.MF.RedrawCanvas(this);
        }

        public virtual DrawingObject GetSelectedDrawingObject()
        {
            return null;
        }

        public virtual object GetSelectedObject()
        {
            return null;
        }

        public virtual ArrayList GetSelectedObjects()
        {
            return null;
        }

        public virtual bool SelectObject(DrawingObject obj, bool AddSelection = false)
        {
            return false;
        }

        /// <summary>
        /// A null layer or object is ignored without error. pos -1 appends the object; any other
        /// value is passed to Layer.Add as a position. Changed is set only when an object is added.
        /// </summary>
        public virtual void AddObject(Layer l, DrawingObject obj, int pos = -1)
        {
            if (l == null) { return; }
            if (obj == null) { return; }
            if (pos == -1)
            {
                l.Add(obj);
            }
            else
            {
                l.Add(obj, pos);
            }

            this.Changed = true;
        }

        public virtual void BringObjectToTheTop(DrawingObject o)
        {
        }

        public virtual void BringObjectToTheBottom(DrawingObject o)
        {
        }

        public virtual bool MoveUpObjectInLayer(DrawingObject o)
        {
            return false;
        }

        public virtual bool MoveDownObjectInLayer(DrawingObject o)
        {
            return false;
        }

        /// <summary>
        /// Returns false, changing nothing, for a null layer, a null object or an object not in the
        /// layer. A successful delete does not set Changed here.
        /// </summary>
        public virtual bool DeleteObject(Layer l, DrawingObject o)
        {
            if (l == null)
            {
                return false;
            }

            if (o == null)
            {
                return false;
            }

            if (l.ContainsObject(o) == false)
            {
                return false;
            }

            l.DeleteObject(o);

            return true;
        }

        public virtual bool SetObjectInvisible(Layer l, DrawingObject obj, bool bInvisible)
        {
            return false;
        }

        public virtual void DeleteObject(DrawingObject obj)
        {
        }

        public virtual void DeleteSelectedObjects()
        {
        }

        public virtual void EmbedObjectIntoRendering(DrawingObject o)
        {
        }

        public virtual void CarveObjectIntoRendering(DrawingObject o)
        {
        }

        public virtual DrawingObject GetObject(Guid ObjGuid)
        {
            return null;
        }

        public virtual bool ContainObject(DrawingObject o)
        {
            return false;
        }

        public virtual void UnselectAll()
        {
        }

        public virtual void MarkAllObjects()
        {
        }

        public virtual void DeleteMarkedObjects()
        {
        }

        public virtual bool DeletePoint(Point pos)
        {
            return false;
        }

        public virtual bool DeletePoint(int pos)
        {
            return false;
        }

        public virtual bool AddPoint(Point pos)
        {
            return false;
        }

        public enum OBJECT_ALIGN_METHOD
        {
            UP = 1,
            DOWN = 2,
            LEFT = 3,
            RIGHT = 4,
            CENTER = 5
        }

        public virtual bool Select(DrawTrasformation DT, int MapX, int MapY, bool AddSelection)
        {
            return false;
        }

        public virtual bool SelectRect(DrawTrasformation DT, Rectangle mapRectangle, bool AddSelection)
        {
            return false;
        }

        public virtual int GetNumSelectedObjects()
        {
            return 0;
        }

        public int AnimationCount
        {
            get { return m_lAnimationList.Count; }
        }

        /// <summary>
        /// Ended animations are collected first and removed after the loop, because removing from a
        /// List during foreach throws InvalidOperationException. An animation that ends is still
        /// drawn in the frame where it ends.
        /// </summary>
        protected void DrawAnimations(DrawTrasformation DT, Graphics graphicsObj)
        {
            List<A_Generic> lEndedList = new List<A_Generic>();

            foreach (A_Generic oItem in m_lAnimationList)
            {
                // Drao the amination
                oItem.Draw(DT, graphicsObj);

                // If ended add to list of element to be removed
                if (oItem.Ended == true)
                {
                    lEndedList.Add(oItem);
                }
            }

            // Remove animation in ended list
            foreach (A_Generic oItem in lEndedList)
            {
                m_lAnimationList.Remove(oItem);
            }
        }

        /// <summary>
        /// Duplicates are allowed. Each copy is drawn, and List.Remove in DrawAnimations removes
        /// only one copy per ended entry found.
        /// </summary>
        public virtual void AddAnimation(A_Generic newAnim)
        {
            m_lAnimationList.Add(newAnim);
        }

        public virtual void ClearAnimations()
        {
            m_lAnimationList.Clear();
        }

        /// <summary>
        /// Stroke handling in this class accepts nothing: StartStroke and PerformStroke return
        /// false and EndStroke does nothing.
        /// </summary>
        public virtual bool StartStroke(int MapX, int MapY, PanelToolBox.GuiMode eGuiMode)
        {
            return false;
        }

        public virtual bool PerformStroke(int MapX, int MapY, PanelToolBox.GuiMode eGuiMode, D_Brush oBrush, bool bErase = false)
        {
            return false;
        }

        public virtual void EndStroke(PanelToolBox.GuiMode eGuiMode)
        {
        }

        public virtual bool OnStartDrag(DrawTrasformation DT, int MapX, int MapY, bool bForceMove = false)
        {
            return false;
        }

        /// <summary>
        /// Returns false for an empty list. The bool |= operator always evaluates its right side,
        /// so every object's Drag runs even after one has already returned true. Changed is set if
        /// any object moved.
        /// </summary>
        public virtual bool DragObject(int MapX, int MapY)
        {
            bool resDrag = false;

            foreach(DrawingObject obj in m_oDraggedObjectList)
            {
                resDrag |= obj.Drag(this, MapX, MapY);
            }
            
            if (resDrag == true)
            {
                // Trigger a modification
                this.Changed = true;
            }

            return resDrag;
        }

        public virtual void StopDrag()
        {
        }

        public virtual void CreateUndoActionForObject()
        {
        }

        public virtual void AddOldObject(DrawingObject obj, Layer l = null)
        {
        }

        public virtual void AddNewObject(DrawingObject obj, Layer l = null)
        {
        }

        public virtual void RollbackUndoActionForObject()
        {
        }

        public virtual void FinalizeUndoActionForObject()
        {
        }

        public virtual void CreateUndoActionForLayerChange(Layer l)
        {
        }

        /// <summary>
        /// Creates the undo action first and then records the object's old state. EndModifyObject
        /// must follow once the object has been changed, so the action receives the new state and
        /// is finalized. In this class both undo steps are empty hooks.
        /// </summary>
        public virtual void StartModifyObject(DrawingObject o)
        {
            CreateUndoActionForObject();
            AddOldObject(o);
        }

        public virtual void EndModifyObject(DrawingObject o)
        {
            // The new state is recorded before finalizing, and only then is Changed set.
            AddNewObject(o);
            FinalizeUndoActionForObject();

            this.Changed = true;
        }

        public void AddTempObject(DrawingObject o)
        {
            m_oTempObject = o;
        }

        public void DelTempObject()
        {
            m_oTempObject = null;
        }

        public DrawingObject GetTempObject()
        {
            return m_oTempObject;
        }

        public virtual void RegisterTemporaryObjectPos(DrawingObject o)
        {
        }

        public virtual void InsertTempObject(bool ResetTempObject = true)
        {
        }

        public virtual void InsertTempObjectIntoSelectedObject(bool ResetTempObject = true)
        {
        }

        public virtual void MeltInObject(DrawingObject o)
        {
        }

        /// <summary>
        /// Returns false when no temporary object is held. Otherwise it passes the map point and
        /// buttons to that object's OnMouseMove and returns true.
        /// </summary>
        public virtual bool OnMoveTemporanyObject(Point MapPoint, MouseButtons mb)
        {
            if (m_oTempObject == null)
            {
                return false;
            }

            m_oTempObject.OnMouseMove(MapPoint.X, MapPoint.Y, mb);

            return true;
        }

        public virtual bool CanGroupSelectedObject()
        {
            return false;
        }

        public virtual bool CanUngroupSelectedObject()
        {
            return false;
        }

        public virtual void GroupSelectedObjects()
        {
        }

        public virtual void UngroupSelectedObject()
        {
        }

        public virtual void RotateSelectedObjects(bool CCW)
        {
        }
        
        public virtual void MoveSelectedObjects(Keys KeyCode, Keys ModifierKeys)
        {
        }

        public virtual void AlignSelectedObjects(OBJECT_ALIGN_METHOD eAlignMethod)
        {
        }

        public virtual void OnPasteObject(ArrayList copyedObject, bool MakeCopy, Layer PasteInLayer = null)
        {
        }

        /// <summary>
        /// Delegates to the object itself with the point split into X and Y. A null object throws
        /// NullReferenceException.
        /// </summary>
        public virtual bool OnAddPoint(DrawingObject o, Point MapPoint, bool IsControlDown)
        {
            return o.OnAddPoint(MapPoint.X, MapPoint.Y, IsControlDown);
        }

        public virtual void RotateCommand(bool CCW)
        {
        }
    }
}
