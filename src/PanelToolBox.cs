/*
 * Hosts a tool box made of five tool sub-panels, a tab strip 15 pixels tall along the top and a
 * 40-pixel strip of select, hand and zoom buttons at the bottom, all sharing one current canvas
 * and one current GuiMode. Clicks on the tab strip switch the tab and the canvas edit mode, and
 * each SelectMode call pushes the new mode to every sub-panel, the common buttons, the status
 * message and the canvas cursor. Brush queries go to whichever sub-panel is visible.
 * CreateNewObject turns the current insertion mode into a new drawing or light object, asking for
 * an image first in the image modes. PanelZoom is a separate slider panel that sends a zoom
 * percentage to the main form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FantasyMaps.MapClasses;
using FantasyMaps.DrawingClasses;
using FantasyMaps.Lights;
using FantasyMaps.GameSession;

namespace FantasyMaps
{
    /// <summary>
    /// Owns the sub-panels and the current GuiMode, and routes canvas changes, mode changes and
    /// brush queries between the sub-panels and the main form.
    /// </summary>
    public class PanelToolBox : Panel
    {
        /// <summary>
        /// The explicit values matter: the common buttons register them as ints through AddState,
        /// and ButtonStateChanged casts those ints back to GuiMode.
        /// </summary>
        public enum GuiMode
        {
            ZOOM = 1,
            SELECT = 2,
            SELECT_RECT = 3,
            HAND = 4,
            LINE = 5,
            BRANCHES = 6,
            LINE_FILLED = 7,
            BRANCHES_FILLED = 8,
            RECT = 9,
            POLY = 10,
            POLY_ADD = 11,
            POLY_DEL = 12,
            POLY_CONT = 13,
            IMAGE = 14,
            IMAGE_GRID = 15,
            TEXT = 16,
            ELLIPSE = 17,
            PIE = 18,
            PAINT = 19,
            PAINT_RENDER = 20,
            ERASE = 21,
            POLY_FILLED = 22,
            RECT_LIGHT = 23,
            CIRCLE_LIGHT = 24,
            CONE_LIGHT = 25,
            ALTER_VORONOI = 26,
            SETWATERTERRAIN_VORONOI = 27,
            SHARPENBLUR_VORONOI = 28,
            FOG_PAINT = 29,
            FOG_ERASE = 30,
            FOG_ERASE_RECT = 31,
            FOG_ERASE_POLY = 32,
            GRID = 33
        }
        /// <summary>
        /// Which tab is selected; which values make sense depends on the canvas type (Terrain or
        /// Build for a Terrain, Build or Render for a Map).
        /// </summary>
        private enum TAB_SEL
        {
            TERRAIN = 1,
            BUILD = 2,
            RENDER = 3
        }
        /// <summary>
        /// Bitmap the user picked in the image database dialog for the IMAGE and IMAGE_GRID modes;
        /// CreateNewObject disposes the previous one before opening a new dialog.
        /// </summary>
        protected Bitmap m_oChoosenBitmap;

        private PanelToolBoxMapObjects ObjectsPanel;
        private PanelToolBoxMapRender RenderPanel;
        private PanelToolBoxTerrain TerrainPanel;
        private PanelToolBoxTerrainObjects TerrainObjectsPanel;
        private PanelToolBoxCampaignTools CampaignToolPanel;

        #region GetSet
        /// <summary>
        /// Reads the mode field directly. Unlike SelectMode, SetGM below notifies no sub-panel and
        /// resets no in-progress insertion.
        /// </summary>
        public GuiMode GetGM()
        {
            return m_eGuidMode;
        }
        public void SetGM(GuiMode gm)
        {
            m_eGuidMode = gm;
        }
        #endregion
        #region BaseConstruction
        /// <summary>
        /// Bottom strip that holds the common buttons; PanelToolBox_Layout keeps it 40 pixels tall
        /// and pinned to the bottom edge.
        /// </summary>
        Panel CommonPanel;
        private GuiMode m_eGuidMode = GuiMode.SELECT;
        private TAB_SEL m_eTabSelection = TAB_SEL.BUILD;
        /// <summary>
        /// Tab widths in pixels, used by both the hit test in PanelToolBox_MouseDown and the
        /// painting in OnPaintToolBox, so both stay aligned only while they share these values.
        /// </summary>
        int TerrainWidth = 60;
        int ObjectsWidth = 60;
        int LightsWidth = 60;

        Canvas m_oCurrentCanvas = null;
        /// <summary>
        /// CreateControls must run before SetCanvasReference, because SetCanvasReference passes the
        /// canvas on to the sub-panels that CreateControls builds.
        /// </summary>
        public PanelToolBox(Canvas oCanvasReference)
        {
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Paint += new PaintEventHandler(OnPaintToolBox);
            this.MouseDown += new MouseEventHandler(PanelToolBox_MouseDown);
            this.Layout += new LayoutEventHandler(PanelToolBox_Layout);
            this.BringToFront();
            CreateControls();
            SetCanvasReference(oCanvasReference);
        }

        /// <summary>
        /// Besides storing the canvas and passing it to all five sub-panels, corrects a tab that
        /// does not fit the new canvas type: for a Terrain a Render tab becomes Terrain, and for a
        /// Map a Terrain tab becomes Build. Build is kept for both types.
        /// </summary>
        public void SetCanvasReference(Canvas oCanvasReference)
        {
            m_oCurrentCanvas = oCanvasReference;
            ObjectsPanel.SetCanvasReference(oCanvasReference);
            RenderPanel.SetCanvasReference(oCanvasReference);
            TerrainPanel.SetCanvasReference(oCanvasReference);
            TerrainObjectsPanel.SetCanvasReference(oCanvasReference);
            CampaignToolPanel.SetCanvasReference(oCanvasReference);
            if (m_oCurrentCanvas is Terrain && (m_eTabSelection != TAB_SEL.TERRAIN) && (m_eTabSelection != TAB_SEL.BUILD))
            {
                m_eTabSelection = TAB_SEL.TERRAIN;
            }
            if (m_oCurrentCanvas is Map && (m_eTabSelection != TAB_SEL.RENDER) && (m_eTabSelection != TAB_SEL.BUILD))
            {
                m_eTabSelection = TAB_SEL.BUILD;
            }
            Invalidate();
        }
        /// <summary>
        /// Each sub-panel decides its own visibility; the common strip is always shown.
        /// </summary>
        protected void UpdatePanelsVisibility()
        {
            ObjectsPanel.UpdatePanelsVisibility();
            RenderPanel.UpdatePanelsVisibility();
            TerrainPanel.UpdatePanelsVisibility();
            TerrainObjectsPanel.UpdatePanelsVisibility();
            CampaignToolPanel.UpdatePanelsVisibility();

            CommonPanel.Visible = true;
        }
        /// <summary>
        /// Program.MF may not exist yet, for example while the tool box is built before the main
        /// form is assigned, so the redraw is skipped then.
        /// </summary>
        private void RedrawMap()
        {
            if (Program.MF == null)
            {
                return;
            }
            Program.MF.RedrawMap();
        }
        #endregion
        #region ToolBoxConstruction
        /// <summary>
        /// Stacks the five sub-panels on the same rectangle below the tab strip, with only the
        /// visible one showing. They are Height - 55 tall, leaving 15 pixels for the tabs and 40
        /// for the common strip; with Height 600 they are 545 tall and the common strip starts at y
        /// 560.
        /// </summary>
        private void PanelToolBox_Layout(object sender, LayoutEventArgs e)
        {
            // this bloody piece of code needed for layout initialization
            RenderPanel.Height = Height - 15 - 40;
            RenderPanel.Width = Width;
            RenderPanel.Location = new Point(1, 16);
            ObjectsPanel.Height = Height - 15 - 40;
            ObjectsPanel.Width = Width;
            ObjectsPanel.Location = new Point(1, 16);
            TerrainPanel.Height = Height - 15 - 40;
            TerrainPanel.Width = Width;
            TerrainPanel.Location = new Point(1, 16);
            TerrainObjectsPanel.Height = Height - 15 - 40;
            TerrainObjectsPanel.Width = Width;
            TerrainObjectsPanel.Location = new Point(1, 16);
            CampaignToolPanel.Height = Height - 15 - 40;
            CampaignToolPanel.Width = Width;
            CampaignToolPanel.Location = new Point(1, 16);
            CommonPanel.Height = 40;
            CommonPanel.Width = Width;
            CommonPanel.Location = new Point(0, Height - 40);
        }
        /// <summary>
        /// Only clicks in the top 15 pixels count, and the result depends on the canvas type. For a
        /// Map, x below 60 selects Build and x from 61 to 119 selects Render; for a Terrain, x
        /// below 60 selects Terrain and 61 to 119 selects Build. A click exactly on x 60 matches
        /// neither range and does nothing.
        /// </summary>
        private void PanelToolBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_oCurrentCanvas == null) return;

            // Each tab switch updates the stored tab, refreshes sub-panel visibility, sets the
            // canvas edit mode, and repaints so the highlighted tab follows.
            if ((m_oCurrentCanvas is Map) && (e.Y < 15))
            {
                if (e.X < ObjectsWidth)
                {
                    m_eTabSelection = TAB_SEL.BUILD;
                    UpdatePanelsVisibility();
                    m_oCurrentCanvas.SetEditModeObjects();
                    Invalidate();
                }
                if ((e.X > ObjectsWidth) && (e.X < ObjectsWidth + LightsWidth))
                {
                    m_eTabSelection = TAB_SEL.RENDER;
                    UpdatePanelsVisibility();
                    m_oCurrentCanvas.SetEditModeRender();
                    Invalidate();
                }
            }
            if (m_oCurrentCanvas is Terrain && e.Y < 15)
            {

                if (e.X < TerrainWidth)
                {
                    m_eTabSelection = TAB_SEL.TERRAIN;
                    UpdatePanelsVisibility();
                    m_oCurrentCanvas.SetEditModeTerrain();
                    Invalidate();
                }
                if ((e.X > TerrainWidth) && (e.X < ObjectsWidth + TerrainWidth))
                {
                    m_eTabSelection = TAB_SEL.BUILD;
                    UpdatePanelsVisibility();
                    m_oCurrentCanvas.SetEditModeObjects();
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Tabs are highlighted from the canvas edit mode rather than m_eTabSelection, so the strip
        /// shows whatever edit mode the canvas reports.
        /// </summary>
        private void OnPaintToolBox(object sender, PaintEventArgs e)
        {
            // A CampaignMap gets one fixed "Map Tools" tab, and the check runs before the Terrain
            // and Map checks.
            if (m_oCurrentCanvas is CampaignMap)
            {
                MainForm.PaintTabBox(e.Graphics, 0, 0, -1, "Map Tools", true, false);
                e.Graphics.DrawRectangle(MainForm.TitleBorderPen, 0, 15, Width, Height - 15);
            }
            else
            {
                if (m_oCurrentCanvas is Terrain)
                {
                    MainForm.PaintTabBox(e.Graphics, 0, 0, TerrainWidth, "Terrain", m_oCurrentCanvas.GetEditMode() == Canvas.EDIT_MODE.TERRAIN, false);
                    MainForm.PaintTabBox(e.Graphics, TerrainWidth, 0, ObjectsWidth, "Build", m_oCurrentCanvas.GetEditMode() == Canvas.EDIT_MODE.OBJECTS, false);
                }
                if (m_oCurrentCanvas is Map)
                {
                    MainForm.PaintTabBox(e.Graphics, 0, 0, ObjectsWidth, "Build", m_oCurrentCanvas.GetEditMode() == Canvas.EDIT_MODE.OBJECTS, false);
                    MainForm.PaintTabBox(e.Graphics, ObjectsWidth, 0, LightsWidth, "Render", m_oCurrentCanvas.GetEditMode() == Canvas.EDIT_MODE.RENDER, false);
                }
                e.Graphics.DrawRectangle(MainForm.TitleBorderPen, 0, 15, Width, Height - 15);
            }
            // Sub-panel visibility is refreshed on every paint, after the tab strip is drawn.
            UpdatePanelsVisibility();
        }
        /// <summary>
        /// Sub-panels get this tool box as their owner. The size given to CommonPanel here is
        /// temporary; PanelToolBox_Layout sets its final size and position.
        /// </summary>
        private void CreateControls()
        {
            TerrainPanel = new PanelToolBoxTerrain(this);
            TerrainObjectsPanel = new PanelToolBoxTerrainObjects(this);
            ObjectsPanel = new PanelToolBoxMapObjects(this);
            RenderPanel = new PanelToolBoxMapRender(this);
            CampaignToolPanel = new PanelToolBoxCampaignTools(this);

            CommonPanel = new Panel();
            CommonPanel.Width = Width - 2;
            CommonPanel.Height = Height - 15;
            CommonPanel.Location = new Point(1, 16);
            CreateCommonControls(CommonPanel);

            Controls.Add(TerrainPanel);
            Controls.Add(TerrainObjectsPanel);
            Controls.Add(ObjectsPanel);
            Controls.Add(RenderPanel);
            Controls.Add(CampaignToolPanel);
            Controls.Add(CommonPanel);
        }

        #endregion

        #region CreateCommonToolBox
        /// <summary>
        /// Common tool buttons, kept as fields so SelectMode can set their checked state.
        /// </summary>
        MyToolButton btnZoomPlusButton;
        MyToolButton btnSelectButton;
        MyToolButton btnHandButton;
        /// <summary>
        /// Places three buttons 40 pixels apart at x 0, 40 and 80. The select button has two
        /// states, SELECT and SELECT_RECT, and each state carries the GuiMode value passed back
        /// through StateChanged.
        /// </summary>
        private void CreateCommonControls(Panel p)
        {
            int x = 40;

            btnSelectButton = new MyToolButton(x);
            btnSelectButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_SELECTMODE), (int)PanelToolBox.GuiMode.SELECT);
            btnSelectButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_SELECTRECTMODE), (int)PanelToolBox.GuiMode.SELECT_RECT);
            btnSelectButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            btnSelectButton.Location = new Point(0, 0);
            p.Controls.Add(btnSelectButton);
            btnHandButton = new MyToolButton(x);
            btnHandButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_PANMODE), (int)PanelToolBox.GuiMode.HAND);
            btnHandButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            btnHandButton.Location = new Point(1 * x, 0);
            p.Controls.Add(btnHandButton);
            btnZoomPlusButton = new MyToolButton(x);
            btnZoomPlusButton.AddState(MainForm.GetImage(MainForm.ExeIcons.ICON_ZOOMMODE), (int)PanelToolBox.GuiMode.ZOOM);
            btnZoomPlusButton.StateChanged += new MyToolButton.EventHandler(ButtonStateChanged);
            btnZoomPlusButton.Location = new Point(2 * x, 0);
            p.Controls.Add(btnZoomPlusButton);
        }

        #endregion

        /// <summary>
        /// Wall settings come from the map objects panel only, which CreateNewObject uses for new
        /// POLY_FILLED walls.
        /// </summary>
        public void ApplyWallConfiguration(D_Wall wall)
        {
            ObjectsPanel.ApplyWallConfiguration(wall);
        }

        /// <summary>
        /// Asks the first visible panel in the order objects, terrain, campaign tools; returns null
        /// when none of these three is visible.
        /// </summary>
        public D_Brush GetBrushStyle()
        {
            if (ObjectsPanel.Visible)
            {
                return ObjectsPanel.GetBrushStyle();
            }
            if (TerrainPanel.Visible)
            {
                return TerrainPanel.GetBrushStyle();
            }
            if (CampaignToolPanel.Visible)
            {
                return CampaignToolPanel.GetBrushStyle();
            }
            return null;
        }
        /// <summary>
        /// Same lookup order as GetBrushStyle, with a fallback of 20 when none of the three panels
        /// is visible.
        /// </summary>
        public int GetBrushSize()
        {
            if (ObjectsPanel.Visible)
            {
                return ObjectsPanel.GetBrushSize();
            }
            if (TerrainPanel.Visible)
            {
                return TerrainPanel.GetBrushSize();
            }
            if (CampaignToolPanel.Visible)
            {
                return CampaignToolPanel.GetBrushSize();
            }
            return 20;
        }
        /// <summary>
        /// Only the terrain panel supplies an intensity; in every other case the result is 20.
        /// </summary>
        public int GetBrushIntensity()
        {
            if (TerrainPanel.Visible)
            {
                return TerrainPanel.GetBrushIntensity();
            }
            return 20;
        }

        /// <summary>
        /// Drops the chosen bitmap reference, removes any temporary object being placed on the
        /// canvas, and redraws so the preview disappears.
        /// </summary>
        private void ResetInsertingObject()
        {
            m_oChoosenBitmap = null;
            if (m_oCurrentCanvas != null)
            {
                m_oCurrentCanvas.DelTempObject();
            }
            RedrawMap();
        }

        /// <summary>
        /// Key is the int registered with AddState, so it maps straight back to a GuiMode.
        /// </summary>
        private void ButtonStateChanged(object sender, int Key)
        {
            SelectMode((GuiMode)Key);
        }

        public void ResetMode()
        {
            SelectMode(GuiMode.SELECT);
        }
        /// <summary>
        /// Resets the in-progress insertion only when the mode really changes; picking the same
        /// mode again keeps the temporary object. The field is set before the sub-panels are
        /// notified, so they read the new mode through GetGM too.
        /// </summary>
        public void SelectMode(GuiMode Mode)
        {
            if (m_eGuidMode != Mode)
            {
                ResetInsertingObject();
            }
            m_eGuidMode = Mode;

            ObjectsPanel.NotifyGuiMode(m_eGuidMode);
            RenderPanel.NotifyGuiMode(m_eGuidMode);
            TerrainPanel.NotifyGuiMode(m_eGuidMode);
            TerrainObjectsPanel.NotifyGuiMode(m_eGuidMode);
            CampaignToolPanel.NotifyGuiMode(m_eGuidMode);

            btnZoomPlusButton.Checked = (Mode == GuiMode.ZOOM);
            // The select button stays checked for both of its states, SELECT and SELECT_RECT.
            btnSelectButton.Checked = ((Mode == GuiMode.SELECT) || (Mode == GuiMode.SELECT_RECT));
            btnHandButton.Checked = (Mode == GuiMode.HAND);

            // After the assignment above, m_eGuidMode and Mode are equal, so both halves of these
            // conditions test the new mode.
            if ((m_eGuidMode == GuiMode.PAINT) || (Mode == GuiMode.PAINT_RENDER))
            {
                Program.MF.SetMessage("Use Left Mouse Button to Draw, Right Mouse Button to Erase...");
            }
            else
            {
                Program.MF.SetMessage("");
            }

            // SELECT and SELECT_RECT get an arrow, HAND a hand, TEXT an I-beam, and every other
            // mode a cross.
            if ((m_eGuidMode == GuiMode.SELECT) || (Mode == GuiMode.SELECT_RECT))
            {
                Program.MF.SetCanvasCursor(Cursors.Arrow);
            }
            else if (m_eGuidMode == GuiMode.HAND)
            {
                Program.MF.SetCanvasCursor(Cursors.Hand);
            }
            else if (m_eGuidMode == GuiMode.TEXT)
            {
                Program.MF.SetCanvasCursor(Cursors.IBeam);
            }
            else
            {
                Program.MF.SetCanvasCursor(Cursors.Cross);
            }
        }

        /// <summary>
        /// True for the modes that act continuously while the mouse is dragged (painting, erasing,
        /// fog and Voronoi edits), as opposed to placing a single object.
        /// </summary>
        public bool DrawingMode()
        {
            return (m_eGuidMode == GuiMode.ALTER_VORONOI) ||
                    (m_eGuidMode == GuiMode.SETWATERTERRAIN_VORONOI) ||
                    (m_eGuidMode == GuiMode.SHARPENBLUR_VORONOI) ||
                   (m_eGuidMode == GuiMode.PAINT) ||
                    (m_eGuidMode == GuiMode.PAINT_RENDER) ||
                    (m_eGuidMode == GuiMode.ERASE) ||
                    (m_eGuidMode == GuiMode.FOG_ERASE) ||
                    (m_eGuidMode == GuiMode.FOG_PAINT);
        }
        /// <summary>
        /// Asks the first visible sub-panel in the order objects, render, terrain, terrain objects,
        /// campaign tools, and returns true when none of them is visible.
        /// </summary>
        public bool DrawingPaintingMode()
        {
            if (ObjectsPanel.Visible)
            {
                return ObjectsPanel.DrawingPaintingMode();
            }
            if (RenderPanel.Visible)
            {
                return RenderPanel.DrawingPaintingMode();
            }
            if (TerrainPanel.Visible)
            {
                return TerrainPanel.DrawingPaintingMode();
            }
            if (TerrainObjectsPanel.Visible)
            {
                return TerrainObjectsPanel.DrawingPaintingMode();
            }
            if (CampaignToolPanel.Visible)
            {
                return CampaignToolPanel.DrawingPaintingMode();
            }
            return true;
        }
        /// <summary>
        /// True for exactly the modes that CreateNewObject has a case for, so a true result means
        /// CreateNewObject builds an object unless the canvas is missing or an image choice fails.
        /// </summary>
        public bool InsertingMode()
        {
            return ((m_eGuidMode == GuiMode.LINE) ||
                (m_eGuidMode == GuiMode.LINE_FILLED) ||
                (m_eGuidMode == GuiMode.BRANCHES) ||
                (m_eGuidMode == GuiMode.BRANCHES_FILLED) ||
                (m_eGuidMode == GuiMode.RECT) ||
                (m_eGuidMode == GuiMode.POLY) ||
                (m_eGuidMode == GuiMode.IMAGE) ||
                (m_eGuidMode == GuiMode.IMAGE_GRID) ||
                (m_eGuidMode == GuiMode.TEXT) ||
                (m_eGuidMode == GuiMode.GRID) ||
                (m_eGuidMode == GuiMode.ELLIPSE) ||
                (m_eGuidMode == GuiMode.PIE) ||
                (m_eGuidMode == GuiMode.POLY_FILLED) ||
                (m_eGuidMode == GuiMode.RECT_LIGHT) ||
                (m_eGuidMode == GuiMode.CIRCLE_LIGHT) ||
                (m_eGuidMode == GuiMode.CONE_LIGHT) ||
                (m_eGuidMode == GuiMode.FOG_ERASE_RECT) ||
                (m_eGuidMode == GuiMode.FOG_ERASE_POLY));
        }
        /// <summary>
        /// Image and text modes: the inserted object is cloned instead of used directly.
        /// </summary>
        public bool CloneOnInsertion()
        {
            return ((m_eGuidMode == GuiMode.IMAGE) ||
                (m_eGuidMode == GuiMode.IMAGE_GRID) ||
                (m_eGuidMode == GuiMode.TEXT));
        }

        /// <summary>
        /// Returns null when there is no canvas, when the mode has no object type, and in the image
        /// modes when the canvas is not a Map or no bitmap is picked. Several modes share a type:
        /// IMAGE, IMAGE_GRID and FOG_ERASE_RECT all build a D_Rectangle, and FOG_ERASE_POLY builds
        /// a D_Polygon.
        /// </summary>
        public DrawingObject CreateNewObject()
        {
            DrawingObject oNewObject = null;
            // Cast before the null check; it only matters in the image modes, which need the grid
            // settings of a Map.
            Map m_oCurrentMap = m_oCurrentCanvas as Map;
            if (m_oCurrentCanvas == null)
            {
                return null;
            }
            switch (m_eGuidMode)
            {
                case GuiMode.LINE:
                    oNewObject = new D_Line();
                    break;
                case GuiMode.LINE_FILLED:
                    oNewObject = new D_FilledLine();
                    break;
                case GuiMode.BRANCHES:
                    oNewObject = new D_Branches();
                    break;
                case GuiMode.BRANCHES_FILLED:
                    oNewObject = new D_FilledBranches();
                    break;
                case GuiMode.RECT:
                    oNewObject = new D_Rectangle();
                    break;
                case GuiMode.POLY:
                    oNewObject = new D_Polygon();
                    break;
                case GuiMode.IMAGE:
                    oNewObject = new D_Rectangle();
                    break;
                case GuiMode.IMAGE_GRID:
                    oNewObject = new D_Rectangle();
                    break;
                case GuiMode.TEXT:
                    oNewObject = new D_Text();
                    break;
                case GuiMode.GRID:
                    oNewObject = new D_Grid();
                    break;
                case GuiMode.ELLIPSE:
                    oNewObject = new D_Ellipse();
                    break;
                case GuiMode.PIE:
                    oNewObject = new D_Pie();
                    break;
                case GuiMode.POLY_FILLED:
                    oNewObject = new D_Wall();
                    break;
                case GuiMode.RECT_LIGHT:
                    oNewObject = new L_Rectangular();
                    break;
                case GuiMode.CIRCLE_LIGHT:
                    oNewObject = new L_Circular();
                    break;
                case GuiMode.CONE_LIGHT:
                    oNewObject = new L_Pie();
                    break;
                case GuiMode.FOG_ERASE_RECT:
                    oNewObject = new D_Rectangle();
                    break;
                case GuiMode.FOG_ERASE_POLY:
                    oNewObject = new D_Polygon();
                    break;
            }
            if (oNewObject != null)
            {
                // Only POLY_FILLED builds a D_Wall, which takes its settings from the objects
                // panel.
                if (oNewObject is D_Wall)
                {
                    ApplyWallConfiguration(oNewObject as D_Wall);
                }

                // The image modes open a modal dialog each time, so calling CreateNewObject in
                // these modes blocks on user input.
                if ((m_eGuidMode == GuiMode.IMAGE) || (m_eGuidMode == GuiMode.IMAGE_GRID))
                {
                    if (m_oCurrentMap == null)
                    {
                        return null;
                    }
                    // Disposes the bitmap from the previous insertion before asking for a new one;
                    // a cancelled dialog leaves the field null and the method returns null.
                    if (m_oChoosenBitmap != null)
                    {
                        m_oChoosenBitmap.Dispose();
                    }
                    m_oChoosenBitmap = null;
                    frmImageDatabase oImageDatabaseDialog = new frmImageDatabase();
                    if (oImageDatabaseDialog.ShowDialog() == DialogResult.OK)
                    {
                        m_oChoosenBitmap = oImageDatabaseDialog.GetSelectedBitmap();
                    }
                    oImageDatabaseDialog.Dispose();
                    if (m_oChoosenBitmap == null)
                    {
                        return null;
                    }
                    // Image objects are placed with one click and shown as a preview while the
                    // mouse moves.
                    INS_SingleClick oInsertingMode = new INS_SingleClick(oNewObject);
                    oInsertingMode.SetPreviewInsert();
                    oNewObject.SetGME(oInsertingMode);
                    Bitmap oResizedBitmap;
                    // IMAGE_GRID scales the picture to the grid cell, one pixel larger than the
                    // grid size. On a hexagonal grid the aspect ratio is kept: with grid size 50
                    // and a 200x100 bitmap the size is 50*200/100 + 1 = 101 by 51. On a square
                    // grid it becomes 51 by 51. Plain IMAGE keeps the original size.
                    if (m_eGuidMode == GuiMode.IMAGE_GRID)
                    {
                        if (m_oCurrentMap.GetExagonalGrid())
                        {
                            // add 1pixel to cover a situation when new fill don't covers grid edge pixels
                            oResizedBitmap = new Bitmap(m_oChoosenBitmap, new Size((((m_oCurrentMap.GetGridSize() * m_oChoosenBitmap.Width) / m_oChoosenBitmap.Height)) + 1, m_oCurrentMap.GetGridSize() + 1));
                        }
                        else
                        {
                            oResizedBitmap = new Bitmap(m_oChoosenBitmap, new Size(m_oCurrentMap.GetGridSize() + 1, m_oCurrentMap.GetGridSize() + 1));
                        }
                    }
                    else
                    {
                        oResizedBitmap = new Bitmap(m_oChoosenBitmap);
                    }
                    // The cast holds because both image modes build a D_Rectangle. The rectangle
                    // takes the bitmap's size with no border and a stretched texture, so the image
                    // fills it exactly.
                    D_Rectangle oImageRect = (D_Rectangle)oNewObject;
                    oImageRect.Width = oResizedBitmap.Width;
                    oImageRect.Height = oResizedBitmap.Height;
                    oImageRect.LineStyle = DrawingObject.LINE_STYLE.None;
                    oImageRect.BorderThickness = 0;
                    oImageRect.FillStyle = DrawingObject.FILL_STYLE.Texture;
                    oImageRect.SetTextureHAlign(DrawingObject.TextureAlignType.Stretched);
                    oImageRect.SetTextureVAlign(DrawingObject.TextureAlignType.Stretched);
                    oImageRect.SetTexture(oResizedBitmap, 100);
                    return oImageRect;
                }
            }
            return oNewObject;
        }
    }

    /// <summary>
    /// Pop-up zoom control: a track bar from 10 to 800 percent, a percentage label and a Close
    /// button that only hides the panel.
    /// </summary>
    class PanelZoom : Panel
    {
        TrackBar ZoomBar;
        Button ZoomPanelCloseBtn;
        /// <summary>
        /// True only inside SetZoomValue, so a Scroll event raised during an external value change
        /// is not sent back to the main form.
        /// </summary>
        bool m_bExternalUpdate = false;
        Label ZoomeLevel;

        public PanelZoom()
        {
            BorderStyle = BorderStyle.FixedSingle;
            ZoomPanelCloseBtn = new Button();
            ZoomPanelCloseBtn.Text = "Close";
            ZoomPanelCloseBtn.Click += new EventHandler(OnZoomBarBtn_Click);
            ZoomBar = new TrackBar();
            ZoomBar.Scroll += new EventHandler(OnZoomBar_Scroll);
            // The minimum is set before Value, so the starting Value of 100 lies inside the 10 to
            // 800 range.
            ZoomBar.Minimum = 10;
            ZoomBar.Maximum = 800;
            ZoomBar.Orientation = Orientation.Horizontal;
            ZoomBar.TickFrequency = 10;
            ZoomBar.TickStyle = TickStyle.None;
            ZoomBar.Value = 100;
            DoubleClick += new EventHandler(PanelZoom_DoubleClick);
            Resize += new EventHandler(PanelZoom_Resize);

            ZoomeLevel = new Label();
            ZoomeLevel.Text = "100 %";

            Controls.Add(ZoomeLevel);
            Controls.Add(ZoomPanelCloseBtn);
            Controls.Add(ZoomBar);
            Positioning();
        }

        /// <summary>
        /// Double-click resets the zoom to 100 percent and pushes it to the main form at once.
        /// </summary>
        void PanelZoom_DoubleClick(object sender, EventArgs e)
        {
            ZoomBar.Value = 100;
            Program.MF.SetZoom(ZoomBar.Value);
        }
        /// <summary>
        /// Used when the zoom changes elsewhere; TrackBar rejects values outside 10 to 800, so
        /// callers must stay in that range.
        /// </summary>
        public void SetZoomValue(int zoom)
        {
            m_bExternalUpdate = true;
            ZoomBar.Value = zoom;
            m_bExternalUpdate = false;
        }
        /// <summary>
        /// The label and layout update even during an external change; only the call back to the
        /// main form is skipped.
        /// </summary>
        private void OnZoomBar_Scroll(object sender, EventArgs e)
        {
            if (!m_bExternalUpdate)
            {
                Program.MF.SetZoom(ZoomBar.Value);
            }
            ZoomeLevel.Text = ZoomBar.Value.ToString() + " %";
            Positioning();
        }
        /// <summary>
        /// Centers the Close button and label at half the panel width; with Width 200 both are 100
        /// wide at x 50, at y 55 and 30. The track bar spans the full width.
        /// </summary>
        private void Positioning()
        {
            ZoomPanelCloseBtn.Width = Width / 2;
            ZoomPanelCloseBtn.Location = new Point(Width / 4, 55);
            ZoomPanelCloseBtn.Height = 30;
            ZoomeLevel.Width = Width / 2;
            ZoomeLevel.TextAlign = ContentAlignment.MiddleCenter;
            ZoomeLevel.Location = new Point(Width / 4, 30);
            ZoomBar.Width = Width;
        }
        void PanelZoom_Resize(object sender, EventArgs e)
        {
            Positioning();
        }
        private void OnZoomBarBtn_Click(object sender, EventArgs e)
        {
            Visible = false;
        }
    }
}
