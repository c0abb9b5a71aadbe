/*
 * Main window of the map editor. It keeps the open canvases (maps, terrains, campaign maps) in a
 * list drawn as a strip of tabs, plus an index to the active one, and passes the active canvas to
 * the drawing panel, tree view, toolbox, properties panel and undo list whenever that index
 * changes. Mouse events from the canvas panel are converted to map coordinates and dispatched by
 * toolbox mode: selection and dragging, zoom and pan, brush strokes, point-by-point insertion of
 * new objects, polygon point editing and terrain sculpting. Menu handlers load, save and close
 * files, edit canvas settings, manage a campaign and start or join a network session, then refresh
 * the panels, tab strip and menu states. A buffer of copied objects and a separate
 * attribute-source object are shared by the copy, cut and paste commands.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using FantasyMaps.MapClasses;
using FantasyMaps.DrawingClasses;
using FantasyMaps.Network;
using FantasyMaps.GameSession;
using System.Collections.Generic;
using FantasyMaps.Animations;
using System.Linq;
using Image = System.Drawing.Image;

namespace FantasyMaps
{
  class MainForm : Form
  {
    /// <summary>
    /// Shared drawing resources for PaintTabBox. A selected tab is filled beige, an unselected
    /// campaign-map tab light blue and any other tab light gray. All tab text uses the same black
    /// brush and 8-point Arial font.
    /// </summary>
    static public Brush TitleBrush_sel = new SolidBrush(Color.Beige);
    static public Brush TitleBrush = new SolidBrush(Color.LightGray);
    static public Brush TitleBrushCampaign = new SolidBrush(Color.LightBlue);
    static public Pen TitleBorderPen = new Pen(Color.Black, (float)1.0);
    static public Brush TitleFontBrush = new SolidBrush(Color.Black);
    static public Font TabFont = new Font("Arial", (float)8.0);

    /// <summary>
    /// Width of the toolbox column on the right. The layout code subtracts it from the client width
    /// when sizing both the canvas panel and the properties panel.
    /// </summary>
    int RightPanelsWidth = 120;
    /// <summary>
    /// Width given to the tree view by Form1_Positioning. Later layout reads the tree view's actual
    /// Width instead, because the tree view can collapse to zero.
    /// </summary>
    int TreeViewOpenWidth = 160;
    /// <summary>
    /// Height reserved at the bottom for the properties panel, just above the status strip. It is
    /// subtracted from the heights of the tree view and the canvas panel.
    /// </summary>
    static public int PropertiesPanelHeight = 150;

    /// <summary>
    /// Null outside campaign mode. CampaignMode, the title and the campaign menu states are all
    /// derived from whether it is null.
    /// </summary>
    public Campaign CurrentCampaign;
    /// <summary>
    /// Image database rooted at the configured "DataBaseImagePath". It is rebuilt once, in the
    /// constructor.
    /// </summary>
    public BitmapFolder BitmapDatabase;

    PanelZoom ZoomPanel;
    PanelCanvas MainPanel;
    TreeViewContainer pnlTreeViewContainer;
    PropertiesContainer PropertiesPanelContainer;
    PanelToolBox pnlToolBox;

    /// <summary>
    /// Set when a drag begins, either by OnStartDrag on mouse down or by StartDragFromExternal, and
    /// cleared on every mouse up. While it is set, mouse moves go only to DragObject and clicks on
    /// the tab strip are ignored.
    /// </summary>
    bool m_bDragging;
    /// <summary>
    /// True only after DragObject has actually moved something. On mouse up it stops a plain click
    /// from also re-selecting under the cursor, and IsDragging exposes it.
    /// </summary>
    bool m_bDragExecuted;
    /// <summary>
    /// True while an object is being built from clicks. Mouse up recomputes it from whether a
    /// temporary object still exists, so a multi-click object keeps click-selection off between
    /// clicks.
    /// </summary>
    bool m_bInserting;
    
    /// <summary>
    /// Draws one tab and returns the width it used, so the caller can place the next tab. A width
    /// of -1 means "fit the text": the measured text width, truncated, plus 20. For example, text
    /// measuring 40.3 px gives a width of 60. The shape is 15 px tall with a flat top that stops 10
    /// px short of the right end, so the right edge slants outward going down.
    /// </summary>
    public static int PaintTabBox(Graphics g, int start_x, int start_y, int width, string Testo, bool Selected, bool CampaignMap = false)
    {
      if (width == -1)
      {
        SizeF sz = g.MeasureString(Testo, MainForm.TabFont);
        int TestWidth = (int)(sz.Width);
        width = TestWidth + 20;
      }

      // The fifth point repeats the first, which closes the outline for DrawPolygon.
      Point[] poly = new Point[]
      {
        new Point(start_x, start_y),
        new Point(start_x + width - 10, start_y),
        new Point(start_x + width, start_y + 15),
        new Point(start_x, start_y + 15),
        new Point(start_x, start_y)
      };

      // The selected colour takes precedence over the campaign colour, so the active campaign map
      // still shows as beige.
      if (Selected)
        g.FillPolygon(MainForm.TitleBrush_sel, poly);
      else if (CampaignMap)
        g.FillPolygon(MainForm.TitleBrushCampaign, poly);
      else
        g.FillPolygon(MainForm.TitleBrush, poly);

      g.DrawPolygon(MainForm.TitleBorderPen, poly);

      // The text is inset 5 px from the left and 1 px from the top of the tab.
      g.DrawString(Testo, MainForm.TabFont, MainForm.TitleFontBrush, start_x + 5, start_y + 1);

      return width;
    }

    /// <summary>
    /// Returns the object last stored by CopyDrawingAttributes. This is null until an attribute
    /// copy has been made with something selected.
    /// </summary>
    public DrawingObject GetCopiedAttributesObject()
    {
      return m_oCopyAttributesObject;
    }

    /// <summary>
    /// Index rules: a request at or past the end of the list is ignored and the old index stays. An
    /// empty list forces -1, and -1 with canvases present becomes 0, so -1 means "first tab or
    /// none". Example: with 3 tabs at index 2, a request for -1 gives index 0. Panels are refreshed
    /// when the index changes, and also always after a request for -1, so callers that removed a
    /// canvas at the same index still get the panels re-pointed.
    /// </summary>
    private void SetCurrentCanvas(int nCanvas)
    {
      int nOldCanvas = m_nCurrentCanvas;
      if (nCanvas < LoadedCanvas.Count)
        m_nCurrentCanvas = nCanvas;
      if (LoadedCanvas.Count == 0)
        m_nCurrentCanvas = -1;
      
      if ((m_nCurrentCanvas == -1) && (LoadedCanvas.Count > 0))
        m_nCurrentCanvas = 0;

      if ((nOldCanvas != m_nCurrentCanvas) || (nCanvas == -1))
      {
        OnChangeActiveMap();
        UpdateCanvasReferenceToPanels();
      }
    }
    
    /// <summary>
    /// A canvas already in the list is ignored. Only the first canvas added becomes active
    /// automatically; later ones stay in the background until the caller selects them, as the
    /// create and load handlers do by selecting Count - 1.
    /// </summary>
    public void AddCanvas(Canvas newCanvas)
    {
      if (LoadedCanvas.Contains(newCanvas))
        return;
      LoadedCanvas.Add(newCanvas);
      if (m_nCurrentCanvas == -1)
      {
        SetCurrentCanvas(0);
      }
      RedrawMap();
    }
    /// <summary>
    /// Empties the tab list and resets the panels to no canvas. The canvases themselves are not
    /// disposed here.
    /// </summary>
    public void RemoveAllCanvas()
    {
      LoadedCanvas.Clear();
      SetCurrentCanvas(-1);
      RedrawMap();
    }
    public void RemoveCanvas(Canvas removeCanvas)
    {
      // Removing a tab does not move the index to follow the remaining tabs. The index is only
      // clamped when it falls off the end, or reset when the list empties. When the index now
      // holds another canvas, the panels are pointed at it.
      Canvas currentCanvas = GetCurrentCanvas();
      LoadedCanvas.Remove(removeCanvas);
      // Example: tabs A, B, C with C active at index 2. Removing C leaves 2 tabs, so the index is
      // clamped to 1 (B). Removing A while B is active leaves index 1, which now holds C, so the
      // else branch re-points the panels to C.
      if (m_nCurrentCanvas >= LoadedCanvas.Count)
        SetCurrentCanvas(LoadedCanvas.Count - 1);
      else if (GetCurrentCanvas() != currentCanvas)
      {
        OnChangeActiveMap();
        UpdateCanvasReferenceToPanels();
      }
      if (LoadedCanvas.Count == 0)
        SetCurrentCanvas(-1);
      RedrawMap();
    }

    /// <summary>
    /// Returns null when nothing is active or when the stored index no longer falls inside the
    /// list.
    /// </summary>
    public Canvas GetCurrentCanvas()
    {
      if (m_nCurrentCanvas == -1)
        return null;
      if (LoadedCanvas.Count <= m_nCurrentCanvas)
        return null;

      return LoadedCanvas[m_nCurrentCanvas];
    }

    /// <summary>
    /// True exactly while a campaign object exists.
    /// </summary>
    public Boolean CampaignMode { get { return CurrentCampaign != null; } }

    /// <summary>
    /// Expects an active canvas. For a Map it clears the cached rendering of objects, deselects
    /// everything, and refreshes the map, tree view, properties and menus. The status message is
    /// cleared last.
    /// </summary>
    public void OnChangeMapMode()
    {
      Canvas currenCanvad = GetCurrentCanvas();
      if (currenCanvad is Map)
        ((Map)currenCanvad).ResetObjectRenderedImage();
      currenCanvad.UnselectAll();
      RedrawMap();
      UpdateTreeLayerPanel();
      OnChangeSelection();

      SetMessage("");
    }

    public void UpdateUndoList()
    {
      m_frmActionList.UpdateUndoList();
    }

    /// <summary>
    /// Reports an executed drag, not a started one. A mouse-down on a selected object that never
    /// moved still reads false here.
    /// </summary>
    public bool IsDragging
    {
      get { return m_bDragExecuted; }
    }

    /// <summary>
    /// Lets another control start a drag. The following mouse moves over the canvas panel then go
    /// straight to DragObject until mouse up clears the flag.
    /// </summary>
    public void StartDragFromExternal()
    {
      m_bDragging = true;
    }

    public MainForm()
    {
      // Under Mono the form is rescaled inside InitializeComponent, and its Resize handlers
      // already read Program.MF.
      Program.MF = this;
      FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
      // The image database is created and rebuilt before any panel exists, so panels can use it
      // when they are first laid out.
      BitmapDatabase = new BitmapFolder("", FantasyMaps.Program.CF.GetConfigurationItem("DataBaseImagePath"), null);
      BitmapDatabase.RebuildDataBase();

      // Mouse-ups on the form itself, outside the child panels, are used for clicking tabs in the
      // strip above the canvas.
      this.MouseUp += new MouseEventHandler(OnFormMouseUp);
      
      // All canvas interaction enters through these four handlers. The form's own MouseMove also
      // goes to MainForm_MouseMove, which tells the two sources apart by sender.
      MainPanel = new PanelCanvas();
      MainPanel.MouseMove += new MouseEventHandler(this.MainForm_MouseMove);
      MainPanel.MouseUp += new MouseEventHandler(this.OnMouseUp);
      MainPanel.MouseDown += new MouseEventHandler(this.OnMouseDown);
      MainPanel.MouseWheel += new MouseEventHandler(this.MainPanel_MouseWheel);

      pnlToolBox = new PanelToolBox(null);

      pnlTreeViewContainer = new TreeViewContainer();
      // The tree view calls back here when it shows or hides, so the canvas panel can be resized
      // to fill the freed width.
      pnlTreeViewContainer.SetChangeVisibilityCallback(OnChangeTreeViewVisibility);
      
      PropertiesPanelContainer = new PropertiesContainer();

      ZoomPanel = new PanelZoom();
      // The zoom panel stays hidden until the zoom status label is clicked. The next click on the
      // canvas hides it again.
      ZoomPanel.Visible = false;
      
      // KeyPreview makes the form's KeyDown run before the focused child control, which lets the
      // shortcuts in MainForm_KeyDown work while a panel has focus.
      this.KeyPreview = true;
      InitializeComponent();
    }
    
    private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
      // Each canvas is taken from the front of the list and disposed, until the list is empty.
      while (LoadedCanvas.Count > 0)
      {
        Canvas tempCanvas = LoadedCanvas[0];
        LoadedCanvas.RemoveAt(0);
        tempCanvas.Dispose();
      }

      if (m_frmActionList != null)
      {
        m_frmActionList.Close();
        m_frmActionList.Dispose();
      }
      // The export and import dialogs are created once with the form and reused, so they are
      // disposed only at closing.
      frmExport.Dispose();
      frmImportDonjon.Dispose();
    }

    private void MainForm_Load(object sender, EventArgs e)
    {
      SetMessage("");
      UpdateMapMouseCoord(0, 0);
      UpdateZoomStatus();
      // The panels are added here, after InitializeComponent has added the menu and status strips.
      // Form1_Positioning needs those strips' heights to place the panels.
      this.Controls.Add(MainPanel);
      this.Controls.Add(pnlToolBox);
      this.Controls.Add(pnlTreeViewContainer);
      this.Controls.Add(PropertiesPanelContainer);
      this.Controls.Add(ZoomPanel);

      // Campaign and terrain menus appear only when the program-wide switches allow them.
      campaignToolStripMenuItem.Visible = Program.CAMPAIGN_ENABLED;
      terrainToolStripMenuItem.Visible = Program.TERRAI_ENABLED;
      Form1_Positioning();
      UpdateMenuEnablesAndChecks();

      this.Visible = false;
    }


    /// <summary>
    /// Tab order is list order. Paint and SelectCurrentCanvas both walk this list from the front
    /// using the same per-tab widths.
    /// </summary>
    List<Canvas> LoadedCanvas = new List<Canvas>();
    /// <summary>
    /// -1 means no active canvas. It is changed only through SetCurrentCanvas, apart from its
    /// initial value.
    /// </summary>
    int m_nCurrentCanvas = -1;
    /// <summary>
    /// Objects collected by copy or cut, handed to the canvas on paste. It can be replaced by the
    /// list the canvas returns, so CheckCopyObjectArray guards against null.
    /// </summary>
    ArrayList m_oCopyObjects = new ArrayList();
    frmExportPreview frmExport = new frmExportPreview();
    frmDonjonImport frmImportDonjon = new frmDonjonImport();
    /// <summary>
    /// The undo list window lives for the whole session. It is shown and hidden, not recreated, and
    /// follows the active canvas through SetMapReference.
    /// </summary>
    frmActionList m_frmActionList = new frmActionList();

    /// <summary>
    /// Draws the tab strip just right of the tree view at y = 25, then a border 16 px tall from y =
    /// 24 that spans the canvas panel width. Each tab advances x by the canvas's NameSize, the same
    /// widths SelectCurrentCanvas uses for hit testing. ToList iterates a snapshot of the list.
    /// </summary>
    private void MainForm_Paint(object sender, PaintEventArgs e)
    {
      int n = 0;

      Canvas currentCanvas = GetCurrentCanvas();

      int trasl_x = pnlTreeViewContainer.Size.Width;
      int tmp_x = trasl_x;
      foreach (var canvas in LoadedCanvas.ToList())
      {
        canvas.DrawMapTab(e.Graphics, tmp_x, 25, canvas == currentCanvas);
        tmp_x += canvas.NameSize;
        n++;
      }

      e.Graphics.DrawRectangle(TitleBorderPen,
                                       trasl_x, 24,
                                       MainPanel.Width, 16);
    }


    /// <summary>
    /// Hit-tests a click on the tab strip. The tree view width is subtracted, and the first tab
    /// whose right edge lies past the click is selected. Example: tree 160 px, tabs 60 and 80 px
    /// wide, click at X = 250 gives 90, which misses the first tab (90 &gt;= 60) and hits the
    /// second (90 &lt; 140). A click left of the first tab selects the first; a click past the last
    /// tab selects nothing.
    /// </summary>
    private void SelectCurrentCanvas(int MouseX)
    {
      int pos = 0;
      int loc_x = 0;

      int trasl_x = pnlTreeViewContainer.Size.Width;
      MouseX -= trasl_x;
      Canvas currentCanvas = GetCurrentCanvas();
      foreach (var canvas in LoadedCanvas)
      {
        int width = canvas.NameSize;

        if (MouseX < loc_x + width)
        {
          SetCurrentCanvas(pos);
          return;
        }
        loc_x += width;
        pos++;
      }
    }

    /// <summary>
    /// After a connection change, the properties panel, menu states and map display are refreshed.
    /// Menu states depend on Program.FMP_Server and FMP_Client.
    /// </summary>
    public void OnNetworkConnectionStatusChanged()
    {
      if (PropertiesPanelContainer != null) PropertiesPanelContainer.OnNetworkConnectionStatusChanged();
      UpdateMenuEnablesAndChecks();
      RedrawMap();
    }

    /// <summary>
    /// Runs whenever the active tab changes. It updates the title, menus, zoom label and display,
    /// and clears the status message.
    /// </summary>
    private void OnChangeActiveMap()
    {
      UpdateMainWindowTitle();
      UpdateMenuEnablesAndChecks();
      UpdateZoomStatus();
      RedrawMap();
      SetMessage("");
    }
    public void OnCanvasChange()
    {
      UpdateMainWindowTitle();

    }
    public void OnCampaignChange()
    {
      UpdateMainWindowTitle();
    }

    /// <summary>
    /// Points every panel and the undo list at the active canvas, or at null when there is none. It
    /// must follow any change of index, or the panels keep editing the previous canvas.
    /// </summary>
    protected void UpdateCanvasReferenceToPanels()
    {
      Canvas currentCanvas = GetCurrentCanvas();
      MainPanel.SetCanvasReference(currentCanvas);
      pnlTreeViewContainer.SetCanvasReference(currentCanvas);
      pnlToolBox.SetCanvasReference(currentCanvas);
      PropertiesPanelContainer.SetCanvasReference(currentCanvas);
      m_frmActionList.SetMapReference(currentCanvas);

    }
    /// <summary>
    /// Looks up a program icon by index in Program.AIL. An index past the end yields null.
    /// </summary>
    static public Bitmap GetImage(int pos)
    {
      if (pos < Program.AIL.Count)
        return (Bitmap)Program.AIL[pos];
      return null;
    }

    /// <summary>
    /// Indexes of Program.AIL, in the order Program.LoadProgramIcons loads the icon files; each
    /// name is its file's name.
    /// </summary>
    public enum ExeIcons
    {
      ICON_FOLDER, ICON_COPYF, ICON_PASTEF, ICON_TRANSPARENT, ICON_FORECOLOR, ICON_BACKCOLOR,
      ICON_BRUSHSIZE, ICON_BRUSHFADE, ICON_ZOOMMODE, ICON_SELECTMODE, ICON_PANMODE, ICON_LOCKED,
      ICON_EDIT, ICON_PAINT, ICON_RULER, ICON_LIGHT, ICON_LINE, ICON_RECTANGLE, ICON_POLY,
      ICON_POLY_ADD, ICON_POLY_DEL, ICON_POLY_CONT, ICON_IMAGE, ICON_IMAGE_GRID, ICON_TEXT,
      ICON_ELLIPSE, ICON_PIE, ICON_PAINTMODE, ICON_ERASEMODE, ICON_WALLMODE, ICON_CONFIG_OFF,
      ICON_CONFIG, ICON_ARROW_UP, ICON_ARROW_DOWN, ICON_ARROW_LEFT, ICON_ARROW_RIGHT, ICON_NEW,
      ICON_TRASH, ICON_LINE_FILLED, ICON_DOUBLEMOUSEBUTTON, ICON_BRUSHINTENSITY, ICON_CIRCLE,
      ICON_PAINTRENDERMODE, ICON_BRUSHCIRCLE, ICON_BRUSHSQUARE, ICON_SELECTRECTMODE, ICON_ADD,
      ICON_IMAGE_ICON, ICON_CHECK_OFF_ICON, ICON_CHECK_ON_ICON, ICON_SLIDE_ON, ICON_SLIDE_OFF,
      ICON_BRANCHES, ICON_DEAD_ICON, ICON_SLEEPING_ICON, ICON_INVISIBLE_ICON, ICON_BLOCKED_ICON,
      ICON_FLIP, ICON_GRID, ICON_BRANCHES_FILLED, ICON_POLY_FILLED
    }

    /// <summary>
    /// Typed overload: the enum value is used directly as the list index.
    /// </summary>
    static public Bitmap GetImage(ExeIcons icon)
    {
      return GetImage((int)icon);
    }

    public void SetCanvasCursor(Cursor newCursor)
    {
      MainPanel.Cursor = newCursor;
    }

    public void ResetToolBox()
    {
      pnlToolBox.ResetMode();
    }

    /// <summary>
    /// Lays out the fixed panels inside the client area. Example with the designer sizes (client
    /// 1272x661, menu 24, status 22, properties 150): the toolbox sits at x = 1152 and is 615 tall,
    /// the tree view is 465 tall, and the properties panel sits at y = 489 and is 1152 wide. The
    /// canvas panel is placed by OnChangeTreeViewVisibility.
    /// </summary>
    private void Form1_Positioning()
    {
      int MenuTabHeight = menuStrip1.Height;

      pnlToolBox.Location = new Point(this.ClientRectangle.Width - RightPanelsWidth, MenuTabHeight);
      pnlToolBox.Size = new System.Drawing.Size(RightPanelsWidth, this.ClientRectangle.Height - statusStrip1.Height - MenuTabHeight);

      int TreeViewHeight = this.ClientRectangle.Height - statusStrip1.Height - MenuTabHeight - PropertiesPanelHeight;

      pnlTreeViewContainer.Location = new Point(0, MenuTabHeight);
      pnlTreeViewContainer.Size = new System.Drawing.Size(TreeViewOpenWidth, TreeViewHeight);

      PropertiesPanelContainer.Location = new Point(0, this.ClientRectangle.Height - statusStrip1.Height - PropertiesPanelHeight);
      PropertiesPanelContainer.Size = new System.Drawing.Size(this.ClientRectangle.Width - RightPanelsWidth, PropertiesPanelHeight);

      OnChangeTreeViewVisibility();

      ZoomPanel.Location = new Point(this.ClientRectangle.Width - ZoomPanel.Width, this.ClientRectangle.Height - statusStrip1.Height - ZoomPanel.Height);
      ZoomPanel.Size = new System.Drawing.Size(200, 100);
    }

    public void OnResizeTreeView()
    {
      OnChangeTreeViewVisibility();
    }

    /// <summary>
    /// Fits the canvas panel between the tree view, the toolbox and the properties panel. It leaves
    /// 17 px under the menu for the tab strip. Example: with a 160 px tree view and the designer
    /// sizes, the panel is placed at (160, 41) and is 992x448; with the tree hidden it starts at x
    /// = 0 and is 1152 wide. Invalidate repaints the tab strip at its new offset.
    /// </summary>
    private void OnChangeTreeViewVisibility()
    {
      int MenuTabHeight = menuStrip1.Height;

      int TreeViewWidth = 0;
      if (pnlTreeViewContainer.Visible == true)
        TreeViewWidth = pnlTreeViewContainer.Width;

      int TabAddLineHigh = 17;

      MainPanel.Location = new Point(TreeViewWidth, menuStrip1.Height + TabAddLineHigh);
      MainPanel.Size = new System.Drawing.Size(this.ClientRectangle.Width - RightPanelsWidth - TreeViewWidth, this.ClientRectangle.Height - MenuTabHeight - statusStrip1.Height - PropertiesPanelHeight - TabAddLineHigh);

      this.Invalidate();
    }

    public void UpdatePropertyPanel()
    {
      PropertiesPanelContainer.UpdatePanel();
    }

    public void UpdateTreeLayerPanel()
    {
      pnlTreeViewContainer.UpdateTreeLayerPanel();
    }




    /// <summary>
    /// The zoom is applied to the active canvas, if any. The panel and the zoom label are refreshed
    /// even when no canvas is open.
    /// </summary>
    public void SetZoom(int zoom)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas != null)
        currentCanvas.SetZoom(zoom);
      MainPanel.Invalidate();
      UpdateZoomStatus();
    }
    /// <summary>
    /// Blanks the label when no canvas is open; otherwise syncs both the zoom panel and the label
    /// text with the canvas zoom.
    /// </summary>
    public void UpdateZoomStatus()
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
      {
        toolStripStatusLabel1.Text = "";
        return;
      }
      ZoomPanel.SetZoomValue(currentCanvas.GetZoom());
      toolStripStatusLabel1.Text = "Zoom : " + currentCanvas.GetZoom() + "%";
    }
    private void Form1_Resize(object sender, EventArgs e)
    {
      Form1_Positioning();
      RedrawMap();
    }
    /// <summary>
    /// Lets code holding any canvas request a redraw. Redraws for background tabs are dropped.
    /// </summary>
    public void RedrawCanvas(Canvas cv)
    {
      if (cv == GetCurrentCanvas())
        RedrawMap();
    }

    /// <summary>
    /// Invalidating the form repaints the tab strip, since tab names and selection may change; the
    /// panel repaints the map itself.
    /// </summary>
    public void RedrawMap()
    {
      this.Invalidate();
      MainPanel.RedrawMap();
    }
    public object GetSelectedObject()
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return (null);

      return currentCanvas.GetSelectedObject();
    }
    /// <summary>
    /// After deletion, the map, properties, menu states and tree view are all refreshed, since each
    /// shows the selection.
    /// </summary>
    public void DeleteSelectedItems()
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      currentCanvas.DeleteSelectedObjects();
      RedrawMap();
      UpdatePropertyPanel();
      UpdateMenuEnablesAndChecks();
      UpdateTreeLayerPanel();

    }

    /// <summary>
    /// Does nothing without an active canvas. Otherwise it redraws and refreshes the properties
    /// panel and menu states, which depend on the number of selected objects.
    /// </summary>
    public void OnChangeSelection()
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;

      RedrawMap();

      UpdatePropertyPanel();
      UpdateMenuEnablesAndChecks();
    }

    /// <summary>
    /// Holding the right button inverts the toolbox's paint/erase choice. Stroke callers pass the
    /// negation of this value.
    /// </summary>
    public bool PaintStrokeMode()
    {
      bool PaintMode = pnlToolBox.DrawingPaintingMode();

      if (Control.MouseButtons == MouseButtons.Right)
        PaintMode = !PaintMode;
      return PaintMode;
    }

    /// <summary>
    /// Shows map coordinates in the status strip. Each axis is shown only within 0..size inclusive
    /// and otherwise as "--". Example: on an 800 px wide map, x = 805 shows "X=--".
    /// </summary>
    void UpdateMapMouseCoord(int X, int Y)
    {
      Point MapPoint = MainPanel.FromScreenToMap(new Point(X, Y));

      int x = MapPoint.X;
      int y = MapPoint.Y;
      string result = "X=--,Y=--";
      
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas != null)
      {
        if ((x >= 0) && (x <= currentCanvas.GetWidth()))
          result = "X=" + x.ToString();
        else
          result = "X=--";

        if ((y >= 0) && (y <= currentCanvas.GetHeight()))
          result += ",Y=" + y.ToString();
        else
          result += ",Y=--";
      }
      toolStripStatusLabel2.Text = result;
    }
    /// <summary>
    /// Zoom steps centre on the cursor position in panel coordinates.
    /// </summary>
    private void MainPanel_MouseWheel(object sender, MouseEventArgs e)
    {
      if (e.Delta > 0)
        MainPanel.ZoomMore(e.X, e.Y);
      else
        MainPanel.ZoomLess(e.X, e.Y);
    }

    /// <summary>
    /// Sculpts the terrain under the cursor; it acts only on a Terrain canvas and only in the three
    /// terrain modes. The button test uses equality, so pressing both buttons does nothing. The
    /// radius is half the brush size, rounded down by integer division: a size of 15 gives 7.
    /// Because it runs on mouse down and on every move, holding a button keeps sculpting.
    /// </summary>
    private void ProcessVoronoiCommands(Point MapPoint)
    {
      Canvas currenCanvaL = GetCurrentCanvas();
      Terrain currentTerrain = (currenCanvaL is Terrain) ? (Terrain)currenCanvaL : null;
      if (currentTerrain != null)
      {
        if ((pnlToolBox.GetGM() == PanelToolBox.GuiMode.ALTER_VORONOI) ||
            (pnlToolBox.GetGM() == PanelToolBox.GuiMode.SETWATERTERRAIN_VORONOI) ||
            (pnlToolBox.GetGM() == PanelToolBox.GuiMode.SHARPENBLUR_VORONOI))
        {
          if ((Control.MouseButtons == MouseButtons.Left) ||
              (Control.MouseButtons == MouseButtons.Right))
          {
            if (pnlToolBox.GetGM() == PanelToolBox.GuiMode.ALTER_VORONOI)
            {
              if (Control.MouseButtons == MouseButtons.Left)
                currentTerrain.RaiseTerrain(MapPoint, pnlToolBox.GetBrushSize() / 2, pnlToolBox.GetBrushIntensity());
              else
                currentTerrain.LowerTerrain(MapPoint, pnlToolBox.GetBrushSize() / 2, pnlToolBox.GetBrushIntensity());
            }
            if (pnlToolBox.GetGM() == PanelToolBox.GuiMode.SETWATERTERRAIN_VORONOI)
            {
              if (Control.MouseButtons == MouseButtons.Left)
                currentTerrain.SetTerrain(MapPoint, pnlToolBox.GetBrushSize() / 2);
              else
                currentTerrain.SetWater(MapPoint, pnlToolBox.GetBrushSize() / 2);
            }
            if (pnlToolBox.GetGM() == PanelToolBox.GuiMode.SHARPENBLUR_VORONOI)
            {
              if (Control.MouseButtons == MouseButtons.Left)
                currentTerrain.SharpenTerrain(MapPoint, pnlToolBox.GetBrushSize() / 2, pnlToolBox.GetBrushIntensity());
              else
                currentTerrain.BlurTerrain(MapPoint, pnlToolBox.GetBrushSize() / 2);
            }

            RedrawMap();
          }
        }
      }
    }

    void OnMouseDown(object sender, MouseEventArgs e)
    {
      Point ScreenPoint = new Point(e.X, e.Y);
      Point MapPoint = MainPanel.FromScreenToMap(ScreenPoint);

      int x = MapPoint.X;
      int y = MapPoint.Y;

      // While the zoom panel is open, a click on the canvas only closes it and does nothing else.
      if (ZoomPanel.Visible)
      {
        ZoomPanel.Visible = false;
        return; //Hack !!! Hide Zoom panel when left.
      }
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;

      // The rectangle is started in screen coordinates. OnMouseUp converts it to map coordinates
      // when it ends.
      if (pnlToolBox.GetGM() == PanelToolBox.GuiMode.SELECT_RECT)
      {
        MainPanel.StartRectangleSelection(ScreenPoint);
      }

      // A middle click starts an animation at the map point. OnMouseUp clears animations.
      if (e.Button == MouseButtons.Middle)
        currentCanvas.AddAnimation(new FantasyMaps.Animations.A_Circle(MapPoint));

      // A drag starts only when some object is already selected and the canvas accepts the start
      // point. The flag also carries whether the right button began it.
      if (!m_bDragging)
      {
        if (pnlToolBox.GetGM() == PanelToolBox.GuiMode.SELECT ||
            pnlToolBox.GetGM() == PanelToolBox.GuiMode.SELECT_RECT)
        {
          DrawingObject o = currentCanvas.GetSelectedDrawingObject();
          if (o != null)
          {
            m_bDragging = currentCanvas.OnStartDrag(currentCanvas.DT, x, y, e.Button == System.Windows.Forms.MouseButtons.Right);
          }
        }
      }

      if (pnlToolBox.GetGM() == PanelToolBox.GuiMode.ZOOM)
      {
        if (e.Button == MouseButtons.Left)
          MainPanel.ZoomMore(e.X, e.Y);
        else
          MainPanel.ZoomLess(e.X, e.Y);
      }

      if (pnlToolBox.GetGM() == PanelToolBox.GuiMode.HAND)
        MainPanel.OnStartPan(e.X, e.Y);

      // In a drawing mode, the first stroke dab is applied immediately, so a click without
      // movement still paints.
      if (pnlToolBox.DrawingMode())
      {
        currentCanvas.StartStroke(x, y, pnlToolBox.GetGM());
        currentCanvas.PerformStroke(x, y, pnlToolBox.GetGM(), pnlToolBox.GetBrushStyle(), !PaintStrokeMode());

        OnChangeSelection();
        RedrawMap();
        UpdateTreeLayerPanel();
      }

      DrawingObject temp_o = (currentCanvas != null) ? currentCanvas.GetTempObject() : null;
      // Insertion is active when a temporary object already exists, even if no insertion tool is
      // chosen. This is how a pasted image or text from OnPaste gets placed by the next click.
      bool InsertingMode = temp_o != null || pnlToolBox.InsertingMode() || PropertiesPanelContainer.InsertingMode();
      if (InsertingMode)
      {
        bool EndObject = false;
        // On the first click, the new object comes from the toolbox if it is in insertion mode,
        // otherwise from the properties panel. If neither produces one, the click is dropped.
        if (temp_o == null)
        {
          if (pnlToolBox.InsertingMode())
            temp_o = pnlToolBox.CreateNewObject();
          else
            temp_o = PropertiesPanelContainer.CreateNewObject();
          if (temp_o == null)
            return;

          currentCanvas.AddTempObject(temp_o);
          m_bInserting = true;
        }

        // Every click adds a point. OnAddPoint returns true once the object has all the points it
        // needs.
        EndObject = currentCanvas.OnAddPoint(temp_o, MapPoint, false);

        RedrawMap();
        if (EndObject)
        {
          // Objects built through the properties panel go into the selected object instead of onto
          // the canvas.
          if (PropertiesPanelContainer.InsertingMode())
          {
            currentCanvas.InsertTempObjectIntoSelectedObject(true);
            PropertiesPanelContainer.OnEndInsertion();
          }
          else
            currentCanvas.InsertTempObject(!pnlToolBox.CloneOnInsertion());

          UpdateTreeLayerPanel();
          OnChangeSelection();
        }
        // An insertion click ends here, so polygon editing and terrain sculpting never run on the
        // same click.
        return;
      }
      if (pnlToolBox.GetGM() == PanelToolBox.GuiMode.POLY_ADD)
      {
        currentCanvas.AddPoint(MapPoint);
        RedrawMap();
      }
      if (pnlToolBox.GetGM() == PanelToolBox.GuiMode.POLY_DEL)
      {
        currentCanvas.DeletePoint(MapPoint);
        RedrawMap();
      }
      // Reopens the selected shape for more points. Its position is registered, the object is
      // removed, and it becomes the temporary object. The mode switches to POLY, so the following
      // clicks add points through the insertion branch above.
      if (pnlToolBox.GetGM() == PanelToolBox.GuiMode.POLY_CONT)
      {
        DrawingObject o = currentCanvas.GetSelectedDrawingObject();
        if (o == null)
          return;

        currentCanvas.RegisterTemporaryObjectPos(o);
        currentCanvas.DeleteObject(o);
        currentCanvas.AddTempObject(o);
        pnlToolBox.SetGM(PanelToolBox.GuiMode.POLY);

        currentCanvas.OnAddPoint(o, MapPoint, IsControlDown());
        currentCanvas.Changed = true;

        RedrawMap();
        return;
      }

      ProcessVoronoiCommands(MapPoint);
    }

    /// <summary>
    /// Runs for moves on both the form and the canvas panel. The panel takes focus on every move,
    /// which is what lets the wheel and the keyboard reach it.
    /// </summary>
    private void MainForm_MouseMove(object sender, MouseEventArgs e)
    {
      MainPanel.Focus();
      // When the tree view is collapsed to zero width, moving to within 2 px of the left edge,
      // inside its vertical span, reopens it. When it is open, moving further right inside that
      // span hides it.
      if (pnlTreeViewContainer.Width == 0)
      {
        if (e.X < 2)
        {
          if (e.Y > pnlTreeViewContainer.Location.Y)
          {
            if (e.Y < (pnlTreeViewContainer.Location.Y + pnlTreeViewContainer.Size.Height))
            {
              pnlTreeViewContainer.ShowVisibile();
            }
          }
        }
      }
      else
      {
        if (e.X > 2)
        {
          if (e.Y > pnlTreeViewContainer.Location.Y)
          {
            if (e.Y < (pnlTreeViewContainer.Location.Y + pnlTreeViewContainer.Size.Height))
            {
              pnlTreeViewContainer.HideVisibile();
            }
          }
        }
      }

      // The form's own moves (tab strip, edges) serve only the tree above: their coordinates are
      // not canvas coordinates.
      if (sender != MainPanel)
        return;

      Point MapPoint = MainPanel.FromScreenToMap(new Point(e.X, e.Y));
      int x = MapPoint.X;
      int y = MapPoint.Y;
      UpdateMapMouseCoord(e.X, e.Y);
      
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;

      // An active drag takes priority over everything else. Panning, strokes and cursor updates
      // are skipped while it lasts.
      if (m_bDragging)
      {
        bool dragged = currentCanvas.DragObject(x, y);
        if (dragged)
        {
          PropertiesPanelContainer.OnDragObject();
          RedrawMap();
          m_bDragExecuted = true;
        }
        return;
      }

      if (MainPanel.IsPanning())
        MainPanel.Pan(x, y);

      if (currentCanvas != null)
      {
        bool Update = false;
        // Both calls always run, because of the |=. The map is redrawn only if the temporary
        // object or the canvas reports a visible change.
        Update = currentCanvas.OnMoveTemporanyObject(MapPoint, Control.MouseButtons);

        Update |= currentCanvas.OnMouseMove(e.X, e.Y);

        if (Update)
          RedrawMap();
      }

      // Strokes continue on each move while a drawing mode is selected, using the same paint/erase
      // inversion as mouse down.
      if (pnlToolBox.DrawingMode())
      {
        currentCanvas.PerformStroke(x, y, pnlToolBox.GetGM(), pnlToolBox.GetBrushStyle(), !PaintStrokeMode());
        RedrawMap();
      }

      if ((pnlToolBox.GetGM() == PanelToolBox.GuiMode.SELECT_RECT) && (MainPanel.IsSelecting()))
        RedrawMap();

      if (currentCanvas != null)
      {
        // In drawing modes the canvas cursor matches the brush shape and size; otherwise the brush
        // cursor is switched off.
        if (pnlToolBox.DrawingMode())
        {
          D_Brush brush = pnlToolBox.GetBrushStyle();
          if (brush != null)
            currentCanvas.SetCursor(brush.Circular ? Canvas.CursorStyle.Round : Canvas.CursorStyle.Square, brush.Size, Color.BlueViolet);
        }
        else
        {
          currentCanvas.SetCursor(Canvas.CursorStyle.None, 0, Color.BlueViolet);
        }
      }

      ProcessVoronoiCommands(MapPoint);
    }

    /// <summary>
    /// Only mouse-ups on the form itself land here. Those between y = 15 and 40 fall on the tab
    /// strip and select a tab, except while a drag is in progress.
    /// </summary>
    private void OnFormMouseUp(object sender, MouseEventArgs e)
    {
      if ((e.Y > 15) && e.Y < 40 && !m_bDragging)
      {
        SelectCurrentCanvas(e.X);
      }
    }

    void OnMouseUp(object sender, MouseEventArgs e)
    {
      Point ScreenPoint = new Point(e.X, e.Y);
      Point MapPoint = MainPanel.FromScreenToMap(ScreenPoint);

      int x = MapPoint.X;
      int y = MapPoint.Y;
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;

      // Animations started by a middle click last only while the button is held.
      currentCanvas.ClearAnimations();

      DrawingObject clickObject = currentCanvas.GetSelectedDrawingObject();
      if (e.Button == MouseButtons.Left)
      {
        if (pnlToolBox.GetGM() == PanelToolBox.GuiMode.SELECT_RECT)
        {
          // A rectangle no more than 1 px wide is treated as a click at its origin, so clicking
          // without moving in rectangle mode still selects a single object. Holding Control adds
          // to the selection.
          Rectangle selectionRect = MainPanel.FromScreenToMap(MainPanel.EndRectangleSelection(ScreenPoint));
          bool selected = false;
          if (Math.Abs(selectionRect.Width) > 1)
            selected = currentCanvas.SelectRect(currentCanvas.DT, selectionRect, IsControlDown());
          else
            selected = currentCanvas.Select(currentCanvas.DT, selectionRect.X, selectionRect.Y, IsControlDown());

          if (selected)
          {
            clickObject = currentCanvas.GetSelectedDrawingObject();
            Program.DrawinObjectContextMenu.SetEnables(clickObject);
            // The right-click menu is attached only when the selection produced an object, with
            // its items enabled to match that object.
            MainPanel.ContextMenuStrip = (clickObject != null) ? Program.DrawinObjectContextMenu : null;
            UpdateTreeLayerPanel();
            OnChangeSelection();
          }
          RedrawMap();
        }

        // Plain click-selection is skipped after a real drag or during insertion. Otherwise
        // releasing after moving an object, or after placing a point, would change the selection.
        if ((pnlToolBox.GetGM() == PanelToolBox.GuiMode.SELECT) && (!m_bDragExecuted) && (!m_bInserting))
        {
          if (currentCanvas.Select(currentCanvas.DT, x, y, IsControlDown()))
          {
            clickObject = currentCanvas.GetSelectedDrawingObject();
            Program.DrawinObjectContextMenu.SetEnables(clickObject);
            MainPanel.ContextMenuStrip = (clickObject != null) ? Program.DrawinObjectContextMenu : null;
            UpdateTreeLayerPanel();
            OnChangeSelection();
          }
        }
      }

      if (pnlToolBox.DrawingMode())
        currentCanvas.EndStroke(pnlToolBox.GetGM());

      RedrawMap();
      UpdateTreeLayerPanel();

      // The drag is ended on the canvas only if one was started. Both flags are then reset for the
      // next gesture.
      if (currentCanvas != null)
        if (m_bDragging)
          currentCanvas.StopDrag();

      m_bDragging = false;
      m_bDragExecuted = false;

      // Stays true while a multi-click object is still unfinished, so the next release does not
      // select.
      m_bInserting = (currentCanvas.GetTempObject() != null);

      MainPanel.OnEndPan();

      RedrawMap();
    }
    
    void MainForm_KeyDown(object sender, KeyEventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      
      // Escape discards an unfinished temporary object and cancels a rectangle selection in
      // progress.
      if (e.KeyCode == System.Windows.Forms.Keys.Escape)
      {
        if (currentCanvas.GetTempObject() != null)
        {
          currentCanvas.DelTempObject();
          m_bInserting = false;
          RedrawMap();
        }
        if (MainPanel.IsSelecting())
          MainPanel.ResetSelecting();
      }

      // KeyValue 46 is the Delete key. In a text box it edits the text, not the map.
      if (e.KeyValue == 46 && !(ActiveControl is TextBoxBase)) // DEl key.
      {
        DeleteSelectedItems();
      }

      // Arrow and page keys move the selection unless a text box has focus. Handled stops the key
      // from also reaching other controls.
      if ((e.KeyCode == System.Windows.Forms.Keys.Up ||
          e.KeyCode == System.Windows.Forms.Keys.Down ||
          e.KeyCode == System.Windows.Forms.Keys.Left ||
          e.KeyCode == System.Windows.Forms.Keys.Right ||
          e.KeyCode == System.Windows.Forms.Keys.PageDown ||
          e.KeyCode == System.Windows.Forms.Keys.PageUp) && !(ActiveControl is TextBoxBase))
      {
        currentCanvas.MoveSelectedObjects(e.KeyCode, ModifierKeys);
        OnChangeSelection();
        RedrawMap();
        e.Handled = true;
      }

      // Control+R rotates the selection; the rotation command also receives whether Shift is held.
      if (e.KeyCode == System.Windows.Forms.Keys.R)
      {
        if (IsControlDown())
        {
          currentCanvas.RotateCommand((ModifierKeys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift);
          PropertiesPanelContainer.OnRotateObject();
          RedrawMap();
        }
      }
      // Control+X, C and V go to cut, copy and paste. SuppressKeyPress keeps the character out of
      // the focused control.
      if ((e.KeyCode == System.Windows.Forms.Keys.X) && e.Control)
      {
        OnCut();
        e.SuppressKeyPress = true;
      }
      if ((e.KeyCode == System.Windows.Forms.Keys.C) && e.Control)
      {
        OnCopy();
        e.SuppressKeyPress = true;
      }
      if ((e.KeyCode == System.Windows.Forms.Keys.V) && e.Control)
      {
        OnPaste();
        e.SuppressKeyPress = true;
      }
    }

    /// <summary>
    /// Static, so other classes can test the Control key through the form's static ModifierKeys.
    /// </summary>
    static public bool IsControlDown()
    {
      return (ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control;
    }

    /// <summary>
    /// The buffer can be null when a canvas returns no selection list, so every user of the buffer
    /// calls this first.
    /// </summary>
    private void CheckCopyObjectArray()
    {
      if (m_oCopyObjects == null)
        m_oCopyObjects = new ArrayList();
    }

    /// <summary>
    /// Fills the buffer with the given object, or with the canvas selection when none is given.
    /// Nothing is removed here: the cut flag goes to OnPasteObject on paste. If the buffer ends up
    /// empty, the cut/copy flag keeps its previous value.
    /// </summary>
    public void OnCut(DrawingObject o = null)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;

      CheckCopyObjectArray();
      if (o != null)
      {
        m_oCopyObjects.Clear();
        m_oCopyObjects.Add(o);
      }
      else
      {
        m_oCopyObjects = currentCanvas.GetSelectedObjects();
        if (m_oCopyObjects == null)
          m_oCopyObjects = new ArrayList();
      }

      if (m_oCopyObjects.Count > 0)
        m_bCopyCut = false;
    }

    /// <summary>
    /// True after a copy, false after a cut. It is passed to the canvas on paste.
    /// </summary>
    bool m_bCopyCut;
    /// <summary>
    /// Object whose drawing attributes, filters or embedded lights the paste-attribute commands
    /// apply to the current selection.
    /// </summary>
    DrawingObject m_oCopyAttributesObject;
    /// <summary>
    /// Stores a reference to the selected object, or null if nothing is selected.
    /// </summary>
    public void CopyDrawingAttributes()
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      m_oCopyAttributesObject = currentCanvas.GetSelectedDrawingObject();
    }

    /// <summary>
    /// Works only on a Map. The display refreshes only when the map reports that it changed
    /// something.
    /// </summary>
    public void PasteDrawingAttributes()
    {
      Canvas currenCanvas = GetCurrentCanvas();
      Map currentMap = (currenCanvas is Map) ? (Map)currenCanvas : null;
      if (currentMap == null)
        return;
      DrawingObject senderObject = currenCanvas.GetSelectedDrawingObject();
      if (currentMap.CopyDrawingAttributesFromObject(m_oCopyAttributesObject))
      {
        RedrawMap();
        OnChangeSelection();
      }
    }

    /// <summary>
    /// Filters can be taken only from a D_Generic source. Any other source, or none, is ignored.
    /// </summary>
    public void PasteFilters()
    {
      Canvas currenCanvas = GetCurrentCanvas();
      Map currentMap = (currenCanvas is Map) ? (Map)currenCanvas : null;
      if (currentMap == null)
        return;
      if (!(m_oCopyAttributesObject is D_Generic))
        return;

      if (currentMap.CopyFiltersFromObject(((D_Generic)m_oCopyAttributesObject)))
      {
        RedrawMap();
        OnChangeSelection();
      }
    }
    /// <summary>
    /// Same rules as PasteFilters. The tree view is refreshed as well on success.
    /// </summary>
    public void PasteEmbeddedLight()
    {
      Canvas currenCanvas = GetCurrentCanvas();
      Map currentMap = (currenCanvas is Map) ? (Map)currenCanvas : null;
      if (currentMap == null)
        return;
      if (!(m_oCopyAttributesObject is D_Generic))
        return;

      if (currentMap.CopyEmbeddedLightsFromObject(((D_Generic)m_oCopyAttributesObject)))
      {
        RedrawMap();
        OnChangeSelection();
        UpdateTreeLayerPanel();
      }
    }

    /// <summary>
    /// Mirrors OnCut, but marks the buffer as a copy.
    /// </summary>
    public void OnCopy(DrawingObject o = null)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;

      CheckCopyObjectArray();
      if (o != null)
      {
        m_oCopyObjects.Clear();
        m_oCopyObjects.Add(o);
      }
      else
      {
        m_oCopyObjects = currentCanvas.GetSelectedObjects();
        CheckCopyObjectArray();
      }

      if (m_oCopyObjects.Count > 0)
        m_bCopyCut = true;
    }

    public void OnPaste(bool ForceExternal = false, Layer PasteInLayer = null)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;

      CheckCopyObjectArray();
      // The system clipboard is used when the internal buffer is empty, or when "Paste from
      // Clipboard" forces it. An image is tried before text.
      if ((m_oCopyObjects.Count == 0) || ForceExternal)
      {
        if (Clipboard.ContainsImage())
        {
          Bitmap ClipImage = (Bitmap)Clipboard.GetImage();
          Size si = ClipImage.Size;
          int width = si.Width;
          int heigth = ClipImage.Size.Height;
          // The image becomes a rectangle with no outline and the image as a stretched texture,
          // sized to the image. It is given a single-click insertion helper that already holds the
          // point (0, 0).
          D_Rectangle r = new D_Rectangle(0, 0, width, heigth);
          INS_SingleClick s = new INS_SingleClick(r);
          s.OnAddPoint(0, 0, false);
          r.SetGME(s);
          r.LineStyle = DrawingObject.LINE_STYLE.None;
          r.FillStyle = DrawingObject.FILL_STYLE.Texture;
          r.SetTextureHAlign(DrawingObject.TextureAlignType.Stretched);
          r.SetTextureVAlign(DrawingObject.TextureAlignType.Stretched);
          r.SetTexture(ClipImage, 100);
          // Left as the temporary object in IMAGE mode, so it follows the cursor and the next
          // click on the canvas places it.
          currentCanvas.AddTempObject(r);
          pnlToolBox.SetGM(PanelToolBox.GuiMode.IMAGE);
          RedrawMap();
        }
        else if (Clipboard.ContainsText())
        {
          // Text follows the same route as an image: a temporary object in TEXT mode, placed by
          // the next click.
          D_Text text = new D_Text();

          text.SetText(Clipboard.GetText());
          INS_SingleClick s = new INS_SingleClick(text);
          s.OnAddPoint(0, 0, false);
          text.SetGME(s);
          currentCanvas.AddTempObject(text);
          pnlToolBox.SetGM(PanelToolBox.GuiMode.TEXT);
          RedrawMap();
        }
      }
      else
      {
        // Internal paste. The canvas receives the buffer, the cut flag and an optional target
        // layer.
        currentCanvas.OnPasteObject(m_oCopyObjects, m_bCopyCut, PasteInLayer);
        OnChangeSelection();
        UpdateTreeLayerPanel();

        RedrawMap();
      }
    }
   
    /// <summary>
    /// Client mode disables the file and canvas-setting commands. Example: a client with a Map open
    /// gets Save disabled but Import enabled. Server and client items follow whether the matching
    /// Program object exists. Delete needs one selected object, and Align and Merge need two. Paste
    /// is enabled for a non-empty buffer or clipboard image or text.
    /// </summary>
    public void UpdateMenuEnablesAndChecks()
    {
      Canvas currentMap = GetCurrentCanvas();
      bool MapLoaded = currentMap != null;
      bool IsClient = Program.IsClient;
      bool IsMap = currentMap is Map;
      bool IsTerrain = currentMap is Terrain;

      exportImageToolStripMenuItem.Enabled = IsClient ? false : MapLoaded;
      configurationToolStripMenuItem.Enabled = true;
      exitToolStripMenuItem.Enabled = true;

      createNewMapToolStripMenuItem.Enabled = !IsClient;
      loadMapToolStripMenuItem.Enabled = !IsClient;
      saveMapToolStripMenuItem.Enabled = IsClient ? false : IsMap;
      saveAsMapToolStripMenuItem.Enabled = IsClient ? false : IsMap;
      cleanAndSaveMapToolSripMenuItem.Enabled = IsClient ? false : IsMap;
      closeMapToolStripMenuItem.Enabled = IsClient ? false : IsMap;

      loadTerrainToolStripMenuItem.Enabled = !IsClient;
      createNewTerrainToolStripMenuItem.Enabled = !IsClient;
      saveTerrainToolStripMenuItem.Enabled = IsClient ? false : IsTerrain;
      saveTerrainAsToolStripMenuItem.Enabled = IsClient ? false : IsTerrain;
      closeTerrainToolStripMenuItem.Enabled = IsClient ? false : IsTerrain;

      importToolStripMenuItem.Enabled = IsMap;

      canvasSizeToolStripMenuItem.Enabled = (!IsClient) && IsMap;
      snapToGridToolStripMenuItem.Enabled = MapLoaded && (!IsClient);
      snapToGridToolStripMenuItem.Checked = MapLoaded && (currentMap.GetSnaptoGrid());
      showGridToolStripMenuItem.Enabled = MapLoaded && (!IsClient);
      showGridToolStripMenuItem.Checked = MapLoaded && (currentMap.GridVisible());
      gridSettingsToolStripMenuItem.Enabled = MapLoaded && (!IsClient);
      canvasBackgroundToolStripMenuItem.Enabled = MapLoaded && (!IsClient);

      //Campign
      loadCampaignToolStripMenuItem.Enabled = !CampaignMode && !IsClient;
      createNewCampaignToolStripMenuItem.Enabled = !CampaignMode && !IsClient;
      saveCampaignToolStripMenuItem1.Enabled = CampaignMode;
      saveCampaignAsToolStripMenuItem.Enabled = CampaignMode;
      closeCampaignToolStripMenuItem.Enabled = CampaignMode;
      editCampaignToolStripMenuItem1.Enabled = CampaignMode;

      //Network
      startServerToolStripMenuItem.Enabled = (Program.FMP_Server == null);
      stopServerToolStripMenuItem.Enabled = (Program.FMP_Server != null);
      connectToSessionToolStripMenuItem.Enabled = (Program.FMP_Client == null);
      disconnectToolStripMenuItem.Enabled = (Program.FMP_Client != null);

      //Object
      int nSelectedObject = 0;
      if (MapLoaded)
        nSelectedObject = currentMap.GetNumSelectedObjects();

      deleteToolStripMenuItem.Enabled = nSelectedObject > 0;
      alignToolStripMenuItem.Enabled = nSelectedObject > 1;
      mergeToolStripMenuItem.Enabled = nSelectedObject > 1;
      groupToolStripMenuItem.Enabled = (MapLoaded && currentMap.CanGroupSelectedObject());
      ungroupToolStripMenuItem.Enabled = (MapLoaded && currentMap.CanUngroupSelectedObject());

      caveGenerationToolStripMenuItem.Enabled = IsMap;
      importToolStripMenuItem.Enabled = IsMap;
      copyToolStripMenuItem.Enabled = (nSelectedObject > 0);
      pasteExternaltoolStripMenuItem.Enabled = Clipboard.ContainsImage() || Clipboard.ContainsText();
      if (m_oCopyObjects != null)
        pasteToolStripMenuItem.Enabled = (m_oCopyObjects.Count > 0) || pasteExternaltoolStripMenuItem.Enabled;
      else
        pasteToolStripMenuItem.Enabled = pasteExternaltoolStripMenuItem.Enabled;

    }

    /// <summary>
    /// Clicking the zoom label toggles the zoom panel, loading it with the current zoom and
    /// bringing it above the canvas. It does nothing without a canvas.
    /// </summary>
    private void toolStripStatusLabel1_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas != null)
      {
        if (ZoomPanel.Visible == false)
        {
          ZoomPanel.Visible = true;
          ZoomPanel.SetZoomValue(currentCanvas.GetZoom());
          ZoomPanel.BringToFront();
        }
        else
          ZoomPanel.Visible = false;
      }
    }






    /// <summary>
    /// AddCanvas activates only the very first canvas, so the new map is then selected explicitly
    /// as the last tab.
    /// </summary>
    private void createNewMapToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas newMap = new Map();
      AddCanvas(newMap);
      SetCurrentCanvas(LoadedCanvas.Count - 1);
    }

    private void exitToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void exportMapToolStripMenuItem_Click(object sender, EventArgs e)
    {
      frmExport.SetCanvas(GetCurrentCanvas());
      frmExport.ShowDialog();
    }

    /// <summary>
    /// A canvas that has never been saved has an empty FileName and goes through Save As instead.
    /// </summary>
    private void saveMapToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      if (currentCanvas.FileName == "")
      {
        saveAsMapToolStripMenuItem_Click(sender, e);
        return;
      }

      Cursor.Current = Cursors.WaitCursor;
      currentCanvas.SaveXML(currentCanvas.FileName, false);
      Cursor.Current = Cursors.Default;
      SetMessage("Save Completed.");
      UpdateMainWindowTitle();
      Invalidate();
    }

    /// <summary>
    /// Same as Save but passes true to SaveXML. It does not refresh the title.
    /// </summary>
    private void cleanAndSaveMapToolSripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      if (currentCanvas.FileName == "")
      {
        saveAsMapToolStripMenuItem_Click(sender, e);
        return;
      }

      Cursor.Current = Cursors.WaitCursor;
      currentCanvas.SaveXML(currentCanvas.FileName, true);
      Cursor.Current = Cursors.Default;
      SetMessage("Save Completed.");
    }

    /// <summary>
    /// Only a Map is closed here. If it has unsaved changes the user must confirm. It is removed
    /// and disposed, then the request for -1 selects the first remaining tab, or none, and
    /// re-points the panels.
    /// </summary>
    private void closeMapToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      if (!(currentCanvas is Map))
        return;

      if (!CheckModified(currentCanvas))
        return;

      LoadedCanvas.Remove(currentCanvas);
      currentCanvas.Dispose();

      SetCurrentCanvas(-1);
    }
    /// <summary>
    /// The canvas name becomes the chosen file name without its extension ("Keep.map" gives
    /// "Keep"), which the tab and title then show.
    /// </summary>
    private void saveAsMapToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;

      SaveFileDialog saveFileDialog1 = new SaveFileDialog();

      saveFileDialog1.Filter = "FantasyMap files (*.map)|*.map|All files (*.*)|*.*";
      saveFileDialog1.FilterIndex = 1;
      saveFileDialog1.RestoreDirectory = true;

      if (saveFileDialog1.ShowDialog() == DialogResult.OK)
      {
        string name = saveFileDialog1.FileName;
        string filename = Path.GetFileNameWithoutExtension(name);

        currentCanvas.CanvasName = filename;
        Cursor.Current = Cursors.WaitCursor;
        currentCanvas.SaveXML(name, false);
        Cursor.Current = Cursors.Default;
        SetMessage("Save Completed.");
        UpdateMainWindowTitle();
        Invalidate();
      }
    }

    /// <summary>
    /// The map is loaded fully before it is added, then selected as the last tab.
    /// </summary>
    private void loadMapToolStripMenuItem_Click(object sender, EventArgs e)
    {
      OpenFileDialog openFileDialog1 = new OpenFileDialog();

      openFileDialog1.Filter = "FantasyMap files (*.map)|*.map|All files (*.*)|*.*";
      openFileDialog1.FilterIndex = 1;
      openFileDialog1.RestoreDirectory = true;

      if (openFileDialog1.ShowDialog() == DialogResult.OK)
      {
        Cursor.Current = Cursors.WaitCursor;
        Canvas newMap = new Map();
        newMap.LoadXML(openFileDialog1.FileName);
        AddCanvas(newMap);
        SetCurrentCanvas(LoadedCanvas.Count - 1);
        Cursor.Current = Cursors.Default;
      }
    }

    /// <summary>
    /// Size and height range come from the dialog, which is disposed whether or not it was
    /// confirmed.
    /// </summary>
    private void createNewTerrainToolStripMenuItem_Click(object sender, EventArgs e)
    {
      frmTerrainSize dlg = new frmTerrainSize();
      if (dlg.ShowDialog() == DialogResult.OK)
      {
        Terrain newTerrain = new Terrain(dlg.GetTerrainSize());
        newTerrain.MinHeight = dlg.GetMinHeight();
        newTerrain.MaxHeight = dlg.GetMaxHeight();
        AddCanvas(newTerrain);
        SetCurrentCanvas(LoadedCanvas.Count - 1);
      }
      dlg.Dispose();
    }

    private void loadTerrainToolStripMenuItem_Click(object sender, EventArgs e)
    {
      OpenFileDialog openFileDialog1 = new OpenFileDialog();

      openFileDialog1.Filter = "FantasyMap Terrain files (*.mtr)|*.mtr|All files (*.*)|*.*";
      openFileDialog1.FilterIndex = 1;
      openFileDialog1.RestoreDirectory = true;

      if (openFileDialog1.ShowDialog() == DialogResult.OK)
      {
        // The terrain is constructed at 200x200 before LoadXML reads the file.
        Canvas newTerrain = new Terrain(new Size(200, 200));
        newTerrain.LoadXML(openFileDialog1.FileName);
        AddCanvas(newTerrain);
        SetCurrentCanvas(LoadedCanvas.Count - 1);
      }
    }
    /// <summary>
    /// Same flow as saving a map, with Save As used for an unsaved terrain.
    /// </summary>
    private void saveTerrainToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      if (currentCanvas.FileName == "")
      {
        saveAsTerrainToolStripMenuItem_Click(sender, e);
        return;
      }

      Cursor.Current = Cursors.WaitCursor;
      currentCanvas.SaveXML(currentCanvas.FileName, false);
      Cursor.Current = Cursors.Default;
      SetMessage("Save Completed.");
    }

    private void saveAsTerrainToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();

      if (currentCanvas == null)
        return;

      SaveFileDialog saveFileDialog1 = new SaveFileDialog();

      saveFileDialog1.Filter = "FantasyMap Terrain files (*.mtr)|*.mtr|All files (*.*)|*.*";
      saveFileDialog1.FilterIndex = 1;
      saveFileDialog1.RestoreDirectory = true;

      if (saveFileDialog1.ShowDialog() == DialogResult.OK)
      {
        string name = saveFileDialog1.FileName;

        Cursor.Current = Cursors.WaitCursor;
        currentCanvas.SaveXML(name, false);
        Cursor.Current = Cursors.Default;
        SetMessage("Save Completed.");
      }
    }

    /// <summary>
    /// Terrain counterpart of closing a map, with the same confirmation and reselection.
    /// </summary>
    private void closeTerrainToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      if (!(currentCanvas is Terrain))
        return;
      if (!CheckModified(currentCanvas))
        return;

      LoadedCanvas.Remove(currentCanvas);
      currentCanvas.Dispose();

      SetCurrentCanvas(-1);
    }

    private void imageDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
    {
      frmImageDatabase fdb = new frmImageDatabase();
      fdb.ShowDialog();
      fdb.Dispose();
    }
    /// <summary>
    /// Toggles grid visibility and keeps the menu check mark in step.
    /// </summary>
    private void showGridToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currendCanvas = GetCurrentCanvas();
      if (currendCanvas == null)
        return;

      if (currendCanvas.GridVisible())
      {
        currendCanvas.HideGrid();
        showGridToolStripMenuItem.Checked = false;
      }
      else
      {
        currendCanvas.ShowGrid();
        showGridToolStripMenuItem.Checked = true;
      }
      RedrawMap();
    }

    /// <summary>
    /// The dialog is filled from the canvas, and every value is written back only on OK. Any style
    /// other than Square is stored as Exagon.
    /// </summary>
    private void gridSettingsToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;

      frmGridSettings gridSettings = new frmGridSettings();
      gridSettings.m_bSquare = (currentCanvas.GetGridStyle() == Canvas.GridStyle.Square);
      gridSettings.m_cColor = currentCanvas.GetGridColor();
      gridSettings.m_iSize = currentCanvas.GetGridSize();
      gridSettings.m_bExportinFiles = currentCanvas.GetGridExporttoFile();
      gridSettings.m_bOnTop = currentCanvas.GetGridOnTop();

      if (gridSettings.ShowDialog() == DialogResult.OK)
      {
        if (gridSettings.m_bSquare)
          currentCanvas.SetGridStyle(Canvas.GridStyle.Square);
        else
          currentCanvas.SetGridStyle(Canvas.GridStyle.Exagon);
        currentCanvas.SetGridColor(gridSettings.m_cColor);
        currentCanvas.SetGridSize(gridSettings.m_iSize);
        currentCanvas.SetGridExporttoFile(gridSettings.m_bExportinFiles);
        currentCanvas.SetGridOnTop(gridSettings.m_bOnTop);
        RedrawMap();
      }
    }

    /// <summary>
    /// Snap to grid exists only on a Map; the check mark follows the new state.
    /// </summary>
    private void snapToGridToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      Map currentMap = (currentCanvas is Map) ? (Map)currentCanvas : null;
      if (currentMap == null)
        return;

      if (currentMap.GetSnaptoGrid())
      {
        currentMap.SetSnaptoGrid(false);
        snapToGridToolStripMenuItem.Checked = false;
      }
      else
      {
        currentMap.SetSnaptoGrid(true);
        snapToGridToolStripMenuItem.Checked = true;
      }
    }

    /// <summary>
    /// The new size is applied with the relocation method chosen in the dialog.
    /// </summary>
    private void mapSizeToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;

      frmCanvasSize CanvasSize = new frmCanvasSize();
      CanvasSize.m_iMapWidth = currentCanvas.GetWidth();
      CanvasSize.m_iMapHeight = currentCanvas.GetHeight();
      if (CanvasSize.ShowDialog() == DialogResult.OK)
      {
        currentCanvas.SetSize(new Size(CanvasSize.m_iMapWidth, CanvasSize.m_iMapHeight), CanvasSize.relocateMethod);
        Invalidate();
      }
    }
    /// <summary>
    /// Style enums travel through the dialog as ints and are cast back on OK. All settings are
    /// written back together.
    /// </summary>
    private void mapBackgroundToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;


      frmMapBackground dlg = new frmMapBackground();
      dlg.m_iBackgroundStyle = (int)currentCanvas.GetBackgroundStyle();
      dlg.m_cBackColor = currentCanvas.GetBackColor();
      dlg.m_iBackZoom = currentCanvas.GetBackZoom();
      dlg.m_oBackBitmap = currentCanvas.GetBackbitmap();
      dlg.m_eTextureAlign = currentCanvas.BackTextureAlignType;
      dlg.m_cBorderColor = currentCanvas.GetBorderColor();
      dlg.m_iBorderStyle = (int)currentCanvas.GetBorderStyle();
      dlg.m_iBorderSize = currentCanvas.GetBorderSize();

      if (dlg.ShowDialog() == DialogResult.OK)
      {
        currentCanvas.SetBackgroundStyle((Canvas.BackgroundStyle)dlg.m_iBackgroundStyle);
        currentCanvas.SetBackColor(dlg.m_cBackColor);
        currentCanvas.SetBackZoom(dlg.m_iBackZoom);
        currentCanvas.SetBackbitmap(dlg.m_oBackBitmap);
        currentCanvas.SetBorderStyle((Canvas.BorderStyle)dlg.m_iBorderStyle);
        currentCanvas.SetBorderSize(dlg.m_iBorderSize);
        currentCanvas.SetBorderColor(dlg.m_cBorderColor);
        currentCanvas.BackTextureAlignType = dlg.m_eTextureAlign;
        RedrawMap();
      }
    }

    private void configureToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Program.CF.ShowDialog();
    }

    /// <summary>
    /// Status message area. Clicking the label clears it.
    /// </summary>
    public void SetMessage(string newMessage)
    {
      toolStripStatusLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      toolStripStatusLabel3.Text = newMessage;
    }
    private void toolStripStatusLabel3_Click(object sender, EventArgs e)
    {
      toolStripStatusLabel3.Text = "";
    }

    /// <summary>
    /// Cave generation works only on a Map. The map and tree view are refreshed only when the
    /// dialog returns OK.
    /// </summary>
    private void caveGenerationToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      Map currentMap = (currentCanvas is Map) ? (Map)currentCanvas : null;
      if (currentMap == null)
        return;

      frmCaveGeneration cave = new frmCaveGeneration(currentMap);

      if (cave.ShowDialog() == DialogResult.OK)
      {
        RedrawMap();
        UpdateTreeLayerPanel();
      }
    }

    private void importToolStripMenuItem_Click(object sender, EventArgs e)
    {
      frmImportDonjon.SetCanvas(GetCurrentCanvas());
      if (frmImportDonjon.ShowDialog() == DialogResult.OK)
      {
        RedrawMap();
        UpdateTreeLayerPanel();
        OnChangeSelection();
      }
    }

    /// <summary>
    /// Toggles the single, reused undo list window.
    /// </summary>
    private void showHideUndoListToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (m_frmActionList.Visible)
      {
        m_frmActionList.Hide(); 
        return;
      }
      m_frmActionList.Show();
    }

    /// <summary>
    /// Returns true when the caller may close the canvas: either it is unchanged, or the user
    /// answered Yes.
    /// </summary>
    private bool CheckModified(Canvas currentCanvas)
    {
      if (!currentCanvas.Changed)
        return true;
      
      DialogResult ret = MessageBox.Show("Current canvas is changed, do you really want to close?", 
                                                              "Confirm Closing!!", MessageBoxButtons.YesNo);

      return ret == DialogResult.Yes;
    }

    /// <summary>
    /// Undo exists only on a Map. Afterwards the map, tree view and selection-dependent panels are
    /// refreshed.
    /// </summary>
    public void UndoLastAction()
    {
      Canvas currentCanvas = GetCurrentCanvas();
      Map currentMap = (currentCanvas is Map) ? (Map)currentCanvas : null;
      if (currentMap == null)
        return;

      currentMap.UndoAction();
      RedrawMap();
      UpdateTreeLayerPanel();
      OnChangeSelection();
    }

    /// <summary>
    /// Rebuilds the title from scratch each time. A campaign map shows the campaign name and its
    /// unsaved mark; any other canvas shows its own name, or "Noname" when empty, and its own mark.
    /// Debug mode adds a suffix.
    /// </summary>
    public void UpdateMainWindowTitle()
    {
      this.Text = "FantasyMap ©";
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas != null)
      {
        if ((currentCanvas is CampaignMap) && (CurrentCampaign != null))
        {
          this.Text += " " + CurrentCampaign.CampaignName;
          if (CurrentCampaign.Changed)
            this.Text += " (*)";
        }
        else
        {
          if (currentCanvas.CanvasName != "")
            this.Text += " " + currentCanvas.CanvasName;
          else
            this.Text += " Noname";
          if (currentCanvas.Changed)
            this.Text += " (*)";
        }
      }
      if (Program.DEBUG_MODE)
        this.Text += " (DEBUG MODE)";
    }

    private void undoToolStripMenuItem_Click(object sender, EventArgs e)
    {
      UndoLastAction();
    }

    private void copyToolStripMenuItem_Click(object sender, EventArgs e)
    {
      OnCopy();
    }

    private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
    {
      OnPaste();
    }

    private void pasteExternaltoolStripMenuItem_Click(object sender, EventArgs e)
    {
      OnPaste(true);
    }

    private void aboutFantasyMapsToolStripMenuItem_Click(object sender, EventArgs e)
    {
      frmAbout About = new frmAbout();
      About.ShowDialog();
    }

    private void startServerToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // The client reference is dropped before a server is created.
      if (Program.FMP_Client != null)
        Program.FMP_Client = null;
      Program.FMP_Server = new FantasyMapProtocol_L2_Server();
      // Settings are read from the configuration when it exists. int.Parse throws if the port
      // entry is not a number, and a password is used only when its flag is exactly "true".
      if (Program.CF!=null)
        Program.FMP_Server.SetServerParameters(
                            int.Parse(Program.CF.GetConfigurationItem("ServerPort")),
                            Program.CF.GetConfigurationItem("ServerUsePassword") == "true",
                            Program.CF.GetConfigurationItem("ServerPassword")
                                              );
      Program.FMP_Server.StartServer();
      UpdateMenuEnablesAndChecks();
      UpdatePropertyPanel();
    }
    /// <summary>
    /// Expects a running server; the menu item is enabled only when one exists.
    /// </summary>
    private void stopServerToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Program.FMP_Server.StopServer();
      Program.FMP_Server = null;
      RedrawMap();
      UpdateMenuEnablesAndChecks();
    }

    /// <summary>
    /// A client session may start only with no tabs open. A message box explains the refusal.
    /// </summary>
    bool CheckClientStartConnection()
    {
      if (LoadedCanvas.Count > 0)
      {
        MessageBox.Show(this, "Please close all open canvas before connecting to a server", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        return false;
      }
      return true;
    }
    private void connectToSessionToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (!CheckClientStartConnection())
        return;

      frmConnectionData connectionDlg = new frmConnectionData();
      if (connectionDlg.ShowDialog() == DialogResult.OK)
      {
        // Any local campaign is closed first; a "No" keeps it and abandons the connection. A
        // fresh, empty campaign then receives the maps sent by the server.
        closeCampaign();
        if (CurrentCampaign != null)
          return;
        CurrentCampaign = new Campaign();
        // Any server reference is dropped before the client is created.
        if (Program.FMP_Server != null)
          Program.FMP_Server = null;
        Program.FMP_Client = new FantasyMapProtocol_L2_Client();
        Program.FMP_Client.StartClient(connectionDlg.IPAddress, connectionDlg.Port, connectionDlg.PlayerName, connectionDlg.Password);
        UpdatePropertyPanel();
        UpdateTreeLayerPanel();
        UpdateMenuEnablesAndChecks();
      }
    }
    /// <summary>
    /// After disconnecting, the campaign's maps are deleted and the campaign is cleared.
    /// </summary>
    private void disconnectToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (Program.FMP_Client == null)
        return;
      Program.FMP_Client.Disconnect();
      Program.FMP_Client = null;
      CurrentCampaign.DeleteAllMaps();
      CurrentCampaign = null;
      RedrawMap();
      UpdatePropertyPanel();
      UpdateMenuEnablesAndChecks();
    }
    private void showNetworkLogToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Program.NET.Visible = true;
    }
    private void serverConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
    {
      frmNetworkConfig nc = new frmNetworkConfig();
      nc.ShowDialog();
    }



    /// <summary>
    /// If the user refused to close the current campaign, it is still set and creation stops. The
    /// new campaign is then edited in a dialog before the layout and menus refresh.
    /// </summary>
    private void createNewCampaignToolStripMenuItem_Click(object sender, EventArgs e)
    {
      closeCampaign();
      if (CurrentCampaign != null)
        return;
      
      CurrentCampaign = new Campaign();

      frmCampaignEdit ce = new frmCampaignEdit();
      ce.ShowDialog();

      Form1_Positioning();
      UpdateTreeLayerPanel();
      UpdateMenuEnablesAndChecks();
      
      Invalidate();
    }

    /// <summary>
    /// Any open campaign must be closed first. Only maps marked visible become tabs. A server sends
    /// the campaign to players before the tabs are added, and sends the current stage after the
    /// panels are refreshed.
    /// </summary>
    private void loadCampaignToolStripMenuItem_Click(object sender, EventArgs e)
    {
      closeCampaign();
      if (CurrentCampaign != null)
        return;
      OpenFileDialog openFileDialog1 = new OpenFileDialog();

      openFileDialog1.Filter = "FantasyMap Campaign files (*.cmp)|*.cmp|All files (*.*)|*.*";
      openFileDialog1.FilterIndex = 1;
      openFileDialog1.RestoreDirectory = true;

      if (openFileDialog1.ShowDialog() == DialogResult.OK)
      {
        CurrentCampaign = new Campaign();
        CurrentCampaign.ReadXML(openFileDialog1.FileName);
        if (Program.IsServer)
          Program.FMP_Server.UpdateCurrentCampaignToPlayers();

        for (int nMap = 0; nMap < CurrentCampaign.GetNumMaps(); nMap++)
          if (CurrentCampaign.GetMap(nMap).Visible)
            AddCanvas(CurrentCampaign.GetMap(nMap));

        Form1_Positioning();
        UpdateTreeLayerPanel();
        UpdateMenuEnablesAndChecks();
        UpdatePropertyPanel();
        if (Program.IsServer)
        {
          Program.FMP_Server.UpdateCurrentStageToPlayers();
        }
      

        Invalidate();
      }
    }

    /// <summary>
    /// An unsaved campaign goes through Save As. Afterwards the title drops its unsaved mark.
    /// </summary>
    private void saveCampaignToolStripMenuItem1_Click(object sender, EventArgs e)
    {
      if (CurrentCampaign == null)
        return;
      if (CurrentCampaign.FileName == "")
      {
        saveCampaignAsToolStripMenuItem_Click(sender, e);
        return;
      }

      Cursor.Current = Cursors.WaitCursor;
      CurrentCampaign.SaveXML(CurrentCampaign.FileName);
      Cursor.Current = Cursors.Default;
      UpdateMainWindowTitle();
      SetMessage("Save Completed.");
    }

    private void saveCampaignAsToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (CurrentCampaign == null)
        return;

      SaveFileDialog saveFileDialog1 = new SaveFileDialog();

      saveFileDialog1.Filter = "FantasyMap Campaign files (*.cmp)|*.cmp|All files (*.*)|*.*";
      saveFileDialog1.FilterIndex = 1;
      saveFileDialog1.RestoreDirectory = true;

      if (saveFileDialog1.ShowDialog() == DialogResult.OK)
      {
        string name = saveFileDialog1.FileName;

        Cursor.Current = Cursors.WaitCursor;
        CurrentCampaign.SaveXML(name);
        Cursor.Current = Cursors.Default;
        SetMessage("Save Completed.");
        Invalidate();
      }
    }

    /// <summary>
    /// After editing, a server resends the campaign to players.
    /// </summary>
    private void editCampaignToolStripMenuItem1_Click(object sender, EventArgs e)
    {
      if (CurrentCampaign == null)
        return;

      frmCampaignEdit ce = new frmCampaignEdit();
      ce.ShowDialog();
      if (Program.IsServer)
        Program.FMP_Server.UpdateCurrentCampaignToPlayers();
      UpdateTreeLayerPanel();
      Invalidate();
    }

    private void closeCampaignToolStripMenuItem_Click(object sender, EventArgs e)
    {
      closeCampaign();
    }

    /// <summary>
    /// Answering No leaves everything as it was. Otherwise each campaign map is removed from the
    /// tabs without being disposed, the campaign is cleared and, on a server, players are told the
    /// campaign closed.
    /// </summary>
    private void closeCampaign()
    {
      if (CurrentCampaign == null)
        return;

      DialogResult ret = MessageBox.Show("Current Campaign will be closed, do you want to continue?", "Confirm", MessageBoxButtons.YesNo);
      if (ret == DialogResult.No)
        return;

      // The map count is read once before the loop.
      for (int nMap = CurrentCampaign.GetNumMaps(), n = 0; n < nMap; n++)
      {
        CampaignMap cm = CurrentCampaign.GetMap(n);
        if (cm != null)
          RemoveCanvas(cm);
      }

      CurrentCampaign = null;
      UpdateMainWindowTitle();
      if (Program.IsServer)
        Program.FMP_Server.SendCloseCampaignCommand();
      Form1_Positioning();
      UpdateTreeLayerPanel();
      UpdateMenuEnablesAndChecks();
      Invalidate();
    }

    private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
    {
      DeleteSelectedItems();
    }

    /// <summary>
    /// Grouping and ungrouping are followed by a full refresh, because the tree view and selection
    /// both change.
    /// </summary>
    private void groupToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      currentCanvas.GroupSelectedObjects();
      RedrawMap();
      UpdateTreeLayerPanel();
      OnChangeSelection();
    }

    private void ungroupToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      currentCanvas.UngroupSelectedObject();
      RedrawMap();
      UpdateTreeLayerPanel();
      OnChangeSelection();
    }

    /// <summary>
    /// Merge works only on a Map.
    /// </summary>
    private void mergeToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      Map currentMap = (currentCanvas is Map) ? (Map)currentCanvas : null;
      if (currentMap == null)
        return;
      currentMap.MergeSelectedObject();
      RedrawMap();
      UpdateTreeLayerPanel();
    }

    private void topToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      // Each align command uses the same pattern: act on the active canvas's selection, then
      // redraw.
      currentCanvas.AlignSelectedObjects(Canvas.OBJECT_ALIGN_METHOD.UP);
      RedrawMap();
    }

    private void bottomToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      currentCanvas.AlignSelectedObjects(Canvas.OBJECT_ALIGN_METHOD.DOWN);
      RedrawMap();
    }

    private void leftToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      currentCanvas.AlignSelectedObjects(Canvas.OBJECT_ALIGN_METHOD.LEFT);
      RedrawMap();
    }

    private void rightToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      currentCanvas.AlignSelectedObjects(Canvas.OBJECT_ALIGN_METHOD.RIGHT);
      RedrawMap();
    }

    private void centerToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Canvas currentCanvas = GetCurrentCanvas();
      if (currentCanvas == null)
        return;
      currentCanvas.AlignSelectedObjects(Canvas.OBJECT_ALIGN_METHOD.CENTER);
      RedrawMap();
    }

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Disposes the designer component container if one exists, then the form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the menu and status strips and wires their click handlers. It also wires the form's
    /// Load, Paint, KeyDown, MouseMove and Resize handlers. The status strip is laid out right to
    /// left, and the Edit menu refreshes the menu states each time it opens.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this.statusStrip1 = new StatusStrip();
      this.toolStripStatusLabel1 = new ToolStripStatusLabel();
      this.toolStripStatusLabel2 = new ToolStripStatusLabel();
      this.toolStripStatusLabel3 = new ToolStripStatusLabel();
      this.menuStrip1 = new MenuStrip();
      this.programToolStripMenuItem = new ToolStripMenuItem();
      this.exportImageToolStripMenuItem = new ToolStripMenuItem();
      this.toolStripSeparator6 = new ToolStripSeparator();
      this.configurationToolStripMenuItem = new ToolStripMenuItem();
      this.toolStripSeparator4 = new ToolStripSeparator();
      this.exitToolStripMenuItem = new ToolStripMenuItem();
      this.mapToolStripMenuItem = new ToolStripMenuItem();
      this.createNewMapToolStripMenuItem = new ToolStripMenuItem();
      this.loadMapToolStripMenuItem = new ToolStripMenuItem();
      this.saveMapToolStripMenuItem = new ToolStripMenuItem();
      this.saveAsMapToolStripMenuItem = new ToolStripMenuItem();
      this.cleanAndSaveMapToolSripMenuItem = new ToolStripMenuItem();
      this.closeMapToolStripMenuItem = new ToolStripMenuItem();
      this.terrainToolStripMenuItem = new ToolStripMenuItem();
      this.createNewTerrainToolStripMenuItem = new ToolStripMenuItem();
      this.loadTerrainToolStripMenuItem = new ToolStripMenuItem();
      this.saveTerrainToolStripMenuItem = new ToolStripMenuItem();
      this.saveTerrainAsToolStripMenuItem = new ToolStripMenuItem();
      this.closeTerrainToolStripMenuItem = new ToolStripMenuItem();
      this.campaignToolStripMenuItem = new ToolStripMenuItem();
      this.createNewCampaignToolStripMenuItem = new ToolStripMenuItem();
      this.loadCampaignToolStripMenuItem = new ToolStripMenuItem();
      this.saveCampaignToolStripMenuItem1 = new ToolStripMenuItem();
      this.saveCampaignAsToolStripMenuItem = new ToolStripMenuItem();
      this.editCampaignToolStripMenuItem1 = new ToolStripMenuItem();
      this.closeCampaignToolStripMenuItem = new ToolStripMenuItem();
      this.editToolStripMenuItem = new ToolStripMenuItem();
      this.imageDatabaseToolStripMenuItem = new ToolStripMenuItem();
      this.undoToolStripMenuItem = new ToolStripMenuItem();
      this.showHideUndoListToolStripMenuItem = new ToolStripMenuItem();
      this.toolStripSeparator5 = new ToolStripSeparator();
      this.copyToolStripMenuItem = new ToolStripMenuItem();
      this.pasteToolStripMenuItem = new ToolStripMenuItem();
      this.pasteExternaltoolStripMenuItem = new ToolStripMenuItem();
      this.objectToolStripMenuItem = new ToolStripMenuItem();
      this.deleteToolStripMenuItem = new ToolStripMenuItem();
      this.groupToolStripMenuItem = new ToolStripMenuItem();
      this.ungroupToolStripMenuItem = new ToolStripMenuItem();
      this.mergeToolStripMenuItem = new ToolStripMenuItem();
      this.alignToolStripMenuItem = new ToolStripMenuItem();
      this.topToolStripMenuItem = new ToolStripMenuItem();
      this.bottomToolStripMenuItem = new ToolStripMenuItem();
      this.leftToolStripMenuItem = new ToolStripMenuItem();
      this.rightToolStripMenuItem = new ToolStripMenuItem();
      this.centerToolStripMenuItem = new ToolStripMenuItem();
      this.canvasToolStripMenuItem = new ToolStripMenuItem();
      this.canvasSizeToolStripMenuItem = new ToolStripMenuItem();
      this.canvasBackgroundToolStripMenuItem = new ToolStripMenuItem();
      this.toolStripSeparator1 = new ToolStripSeparator();
      this.gridSettingsToolStripMenuItem = new ToolStripMenuItem();
      this.showGridToolStripMenuItem = new ToolStripMenuItem();
      this.snapToGridToolStripMenuItem = new ToolStripMenuItem();
      this.toolsToolStripMenuItem = new ToolStripMenuItem();
      this.caveGenerationToolStripMenuItem = new ToolStripMenuItem();
      this.importToolStripMenuItem = new ToolStripMenuItem();
      this.networkToolStripMenuItem = new ToolStripMenuItem();
      this.serverConfigurationToolStripMenuItem = new ToolStripMenuItem();
      this.startServerToolStripMenuItem = new ToolStripMenuItem();
      this.stopServerToolStripMenuItem = new ToolStripMenuItem();
      this.toolStripSeparator2 = new ToolStripSeparator();
      this.connectToSessionToolStripMenuItem = new ToolStripMenuItem();
      this.disconnectToolStripMenuItem = new ToolStripMenuItem();
      this.toolStripSeparator3 = new ToolStripSeparator();
      this.showNetworkLogToolStripMenuItem = new ToolStripMenuItem();
      this.aboutToolStripMenuItem = new ToolStripMenuItem();
      this.aboutFantasyMapsToolStripMenuItem = new ToolStripMenuItem();
      this.statusStrip1.SuspendLayout();
      this.menuStrip1.SuspendLayout();
      this.SuspendLayout();
      // 
      // statusStrip1
      // 
      this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2,
            this.toolStripStatusLabel3});
      this.statusStrip1.Location = new Point(0, 639);
      this.statusStrip1.Name = "statusStrip1";
      this.statusStrip1.RightToLeft = RightToLeft.Yes;
      this.statusStrip1.Size = new Size(1272, 22);
      this.statusStrip1.SizingGrip = false;
      this.statusStrip1.TabIndex = 4;
      this.statusStrip1.Text = "statusStrip1";
      // 
      // toolStripStatusLabel1
      // 
      this.toolStripStatusLabel1.BorderStyle = Border3DStyle.RaisedOuter;
      this.toolStripStatusLabel1.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
      this.toolStripStatusLabel1.Size = new Size(118, 17);
      this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
      this.toolStripStatusLabel1.Click += new EventHandler(this.toolStripStatusLabel1_Click);
      // 
      // toolStripStatusLabel2
      // 
      this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
      this.toolStripStatusLabel2.RightToLeft = RightToLeft.No;
      this.toolStripStatusLabel2.Size = new Size(118, 17);
      this.toolStripStatusLabel2.Text = "toolStripStatusLabel2";
      // 
      // toolStripStatusLabel3
      // 
      this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
      this.toolStripStatusLabel3.RightToLeft = RightToLeft.No;
      this.toolStripStatusLabel3.Size = new Size(118, 17);
      this.toolStripStatusLabel3.Text = "toolStripStatusLabel3";
      this.toolStripStatusLabel3.Click += new EventHandler(this.toolStripStatusLabel3_Click);
      // 
      // menuStrip1
      // 
      this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.programToolStripMenuItem,
            this.mapToolStripMenuItem,
            this.terrainToolStripMenuItem,
            this.campaignToolStripMenuItem,
            this.editToolStripMenuItem,
            this.objectToolStripMenuItem,
            this.canvasToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.networkToolStripMenuItem,
            this.aboutToolStripMenuItem});
      this.menuStrip1.Location = new Point(0, 0);
      this.menuStrip1.Name = "menuStrip1";
      this.menuStrip1.Padding = new Padding(4, 1, 0, 1);
      this.menuStrip1.RenderMode = ToolStripRenderMode.Professional;
      this.menuStrip1.Size = new Size(1272, 24);
      this.menuStrip1.TabIndex = 1;
      this.menuStrip1.Text = "menuStrip1";
      // 
      // programToolStripMenuItem
      // 
      this.programToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.exportImageToolStripMenuItem,
            this.toolStripSeparator6,
            this.configurationToolStripMenuItem,
            this.toolStripSeparator4,
            this.exitToolStripMenuItem});
      this.programToolStripMenuItem.Name = "programToolStripMenuItem";
      this.programToolStripMenuItem.Size = new Size(65, 22);
      this.programToolStripMenuItem.Text = "Program";
      // 
      // exportImageToolStripMenuItem
      // 
      this.exportImageToolStripMenuItem.Name = "exportImageToolStripMenuItem";
      this.exportImageToolStripMenuItem.Size = new Size(157, 22);
      this.exportImageToolStripMenuItem.Text = "Export Image";
      this.exportImageToolStripMenuItem.Click += new EventHandler(this.exportMapToolStripMenuItem_Click);
      // 
      // toolStripSeparator6
      // 
      this.toolStripSeparator6.Name = "toolStripSeparator6";
      this.toolStripSeparator6.Size = new Size(154, 6);
      // 
      // configurationToolStripMenuItem
      // 
      this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
      this.configurationToolStripMenuItem.Size = new Size(157, 22);
      this.configurationToolStripMenuItem.Text = "Configuration...";
      this.configurationToolStripMenuItem.Click += new EventHandler(this.configureToolStripMenuItem_Click);
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      this.toolStripSeparator4.Size = new Size(154, 6);
      // 
      // exitToolStripMenuItem
      // 
      this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
      this.exitToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Alt | Keys.Q)));
      this.exitToolStripMenuItem.Size = new Size(157, 22);
      this.exitToolStripMenuItem.Text = "Exit";
      this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
      // 
      // mapToolStripMenuItem
      // 
      this.mapToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.createNewMapToolStripMenuItem,
            this.loadMapToolStripMenuItem,
            this.saveMapToolStripMenuItem,
            this.saveAsMapToolStripMenuItem,
            this.cleanAndSaveMapToolSripMenuItem,
            this.closeMapToolStripMenuItem});
      this.mapToolStripMenuItem.Name = "mapToolStripMenuItem";
      this.mapToolStripMenuItem.Size = new Size(43, 22);
      this.mapToolStripMenuItem.Text = "Map";
      // 
      // createNewMapToolStripMenuItem
      // 
      this.createNewMapToolStripMenuItem.Name = "createNewMapToolStripMenuItem";
      this.createNewMapToolStripMenuItem.Size = new Size(171, 22);
      this.createNewMapToolStripMenuItem.Text = "Create New Map";
      this.createNewMapToolStripMenuItem.Click += new EventHandler(this.createNewMapToolStripMenuItem_Click);
      // 
      // loadMapToolStripMenuItem
      // 
      this.loadMapToolStripMenuItem.Name = "loadMapToolStripMenuItem";
      this.loadMapToolStripMenuItem.Size = new Size(171, 22);
      this.loadMapToolStripMenuItem.Text = "Load Map";
      this.loadMapToolStripMenuItem.Click += new EventHandler(this.loadMapToolStripMenuItem_Click);
      // 
      // saveMapToolStripMenuItem
      // 
      this.saveMapToolStripMenuItem.Name = "saveMapToolStripMenuItem";
      this.saveMapToolStripMenuItem.Size = new Size(171, 22);
      this.saveMapToolStripMenuItem.Text = "Save Map";
      this.saveMapToolStripMenuItem.Click += new EventHandler(this.saveMapToolStripMenuItem_Click);
      // 
      // saveAsMapToolStripMenuItem
      // 
      this.saveAsMapToolStripMenuItem.Name = "saveAsMapToolStripMenuItem";
      this.saveAsMapToolStripMenuItem.Size = new Size(171, 22);
      this.saveAsMapToolStripMenuItem.Text = "Save Map As...";
      this.saveAsMapToolStripMenuItem.Click += new EventHandler(this.saveAsMapToolStripMenuItem_Click);
      // 
      // cleanAndSaveMapToolSripMenuItem
      // 
      this.cleanAndSaveMapToolSripMenuItem.Name = "cleanAndSaveMapToolSripMenuItem";
      this.cleanAndSaveMapToolSripMenuItem.Size = new Size(171, 22);
      this.cleanAndSaveMapToolSripMenuItem.Text = "Clean && Save Map";
      this.cleanAndSaveMapToolSripMenuItem.Click += new EventHandler(this.cleanAndSaveMapToolSripMenuItem_Click);
      // 
      // closeMapToolStripMenuItem
      // 
      this.closeMapToolStripMenuItem.Name = "closeMapToolStripMenuItem";
      this.closeMapToolStripMenuItem.Size = new Size(171, 22);
      this.closeMapToolStripMenuItem.Text = "Close Map";
      this.closeMapToolStripMenuItem.Click += new EventHandler(this.closeMapToolStripMenuItem_Click);
      // 
      // terrainToolStripMenuItem
      // 
      this.terrainToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.createNewTerrainToolStripMenuItem,
            this.loadTerrainToolStripMenuItem,
            this.saveTerrainToolStripMenuItem,
            this.saveTerrainAsToolStripMenuItem,
            this.closeTerrainToolStripMenuItem});
      this.terrainToolStripMenuItem.Name = "terrainToolStripMenuItem";
      this.terrainToolStripMenuItem.Size = new Size(54, 22);
      this.terrainToolStripMenuItem.Text = "Terrain";
      // 
      // createNewTerrainToolStripMenuItem
      // 
      this.createNewTerrainToolStripMenuItem.Name = "createNewTerrainToolStripMenuItem";
      this.createNewTerrainToolStripMenuItem.Size = new Size(173, 22);
      this.createNewTerrainToolStripMenuItem.Text = "Create New Terrain";
      this.createNewTerrainToolStripMenuItem.Click += new EventHandler(this.createNewTerrainToolStripMenuItem_Click);
      // 
      // loadTerrainToolStripMenuItem
      // 
      this.loadTerrainToolStripMenuItem.Name = "loadTerrainToolStripMenuItem";
      this.loadTerrainToolStripMenuItem.Size = new Size(173, 22);
      this.loadTerrainToolStripMenuItem.Text = "Load Terrain";
      this.loadTerrainToolStripMenuItem.Click += new EventHandler(this.loadTerrainToolStripMenuItem_Click);
      // 
      // saveTerrainToolStripMenuItem
      // 
      this.saveTerrainToolStripMenuItem.Name = "saveTerrainToolStripMenuItem";
      this.saveTerrainToolStripMenuItem.Size = new Size(173, 22);
      this.saveTerrainToolStripMenuItem.Text = "Save Terrain";
      this.saveTerrainToolStripMenuItem.Click += new EventHandler(this.saveTerrainToolStripMenuItem_Click);
      // 
      // saveTerrainAsToolStripMenuItem
      // 
      this.saveTerrainAsToolStripMenuItem.Name = "saveTerrainAsToolStripMenuItem";
      this.saveTerrainAsToolStripMenuItem.Size = new Size(173, 22);
      this.saveTerrainAsToolStripMenuItem.Text = "Save Terrain as....";
      this.saveTerrainAsToolStripMenuItem.Click += new EventHandler(this.saveAsTerrainToolStripMenuItem_Click);
      // 
      // closeTerrainToolStripMenuItem
      // 
      this.closeTerrainToolStripMenuItem.Name = "closeTerrainToolStripMenuItem";
      this.closeTerrainToolStripMenuItem.Size = new Size(173, 22);
      this.closeTerrainToolStripMenuItem.Text = "Close Terrain";
      this.closeTerrainToolStripMenuItem.Click += new EventHandler(this.closeTerrainToolStripMenuItem_Click);
      // 
      // campaignToolStripMenuItem
      // 
      this.campaignToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.createNewCampaignToolStripMenuItem,
            this.loadCampaignToolStripMenuItem,
            this.saveCampaignToolStripMenuItem1,
            this.saveCampaignAsToolStripMenuItem,
            this.editCampaignToolStripMenuItem1,
            this.closeCampaignToolStripMenuItem});
      this.campaignToolStripMenuItem.Name = "campaignToolStripMenuItem";
      this.campaignToolStripMenuItem.Size = new Size(74, 22);
      this.campaignToolStripMenuItem.Text = "Campaign";
      // 
      // createNewCampaignToolStripMenuItem
      // 
      this.createNewCampaignToolStripMenuItem.Name = "createNewCampaignToolStripMenuItem";
      this.createNewCampaignToolStripMenuItem.Size = new Size(193, 22);
      this.createNewCampaignToolStripMenuItem.Text = "Create New Campaign";
      this.createNewCampaignToolStripMenuItem.Click += new EventHandler(this.createNewCampaignToolStripMenuItem_Click);
      // 
      // loadCampaignToolStripMenuItem
      // 
      this.loadCampaignToolStripMenuItem.Name = "loadCampaignToolStripMenuItem";
      this.loadCampaignToolStripMenuItem.Size = new Size(193, 22);
      this.loadCampaignToolStripMenuItem.Text = "Load Campaign";
      this.loadCampaignToolStripMenuItem.Click += new EventHandler(this.loadCampaignToolStripMenuItem_Click);
      // 
      // saveCampaignToolStripMenuItem1
      // 
      this.saveCampaignToolStripMenuItem1.Name = "saveCampaignToolStripMenuItem1";
      this.saveCampaignToolStripMenuItem1.Size = new Size(193, 22);
      this.saveCampaignToolStripMenuItem1.Text = "Save Campaign";
      this.saveCampaignToolStripMenuItem1.Click += new EventHandler(this.saveCampaignToolStripMenuItem1_Click);
      // 
      // saveCampaignAsToolStripMenuItem
      // 
      this.saveCampaignAsToolStripMenuItem.Name = "saveCampaignAsToolStripMenuItem";
      this.saveCampaignAsToolStripMenuItem.Size = new Size(193, 22);
      this.saveCampaignAsToolStripMenuItem.Text = "Save Campaign As";
      this.saveCampaignAsToolStripMenuItem.Click += new EventHandler(this.saveCampaignAsToolStripMenuItem_Click);
      // 
      // editCampaignToolStripMenuItem1
      // 
      this.editCampaignToolStripMenuItem1.Name = "editCampaignToolStripMenuItem1";
      this.editCampaignToolStripMenuItem1.Size = new Size(193, 22);
      this.editCampaignToolStripMenuItem1.Text = "Edit Campaign";
      this.editCampaignToolStripMenuItem1.Click += new EventHandler(this.editCampaignToolStripMenuItem1_Click);
      // 
      // closeCampaignToolStripMenuItem
      // 
      this.closeCampaignToolStripMenuItem.Name = "closeCampaignToolStripMenuItem";
      this.closeCampaignToolStripMenuItem.Size = new Size(193, 22);
      this.closeCampaignToolStripMenuItem.Text = "Close Campaign";
      this.closeCampaignToolStripMenuItem.Click += new EventHandler(this.closeCampaignToolStripMenuItem_Click);
      // 
      // editToolStripMenuItem
      // 
      this.editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.imageDatabaseToolStripMenuItem,
            this.undoToolStripMenuItem,
            this.showHideUndoListToolStripMenuItem,
            this.toolStripSeparator5,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.pasteExternaltoolStripMenuItem});
      this.editToolStripMenuItem.Name = "editToolStripMenuItem";
      this.editToolStripMenuItem.Size = new Size(39, 22);
      this.editToolStripMenuItem.Text = "Edit";
      // "Paste from Clipboard" follows what the clipboard holds when the menu opens.
      this.editToolStripMenuItem.DropDownOpening += (s, e) => UpdateMenuEnablesAndChecks();
      // 
      // imageDatabaseToolStripMenuItem
      // 
      this.imageDatabaseToolStripMenuItem.Name = "imageDatabaseToolStripMenuItem";
      this.imageDatabaseToolStripMenuItem.Size = new Size(186, 22);
      this.imageDatabaseToolStripMenuItem.Text = "Image Database";
      this.imageDatabaseToolStripMenuItem.Click += new EventHandler(this.imageDatabaseToolStripMenuItem_Click);
      // 
      // undoToolStripMenuItem
      // 
      this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
      this.undoToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.Z)));
      this.undoToolStripMenuItem.Size = new Size(186, 22);
      this.undoToolStripMenuItem.Text = "Undo";
      this.undoToolStripMenuItem.Click += new EventHandler(this.undoToolStripMenuItem_Click);
      // 
      // showHideUndoListToolStripMenuItem
      // 
      this.showHideUndoListToolStripMenuItem.Name = "showHideUndoListToolStripMenuItem";
      this.showHideUndoListToolStripMenuItem.Size = new Size(186, 22);
      this.showHideUndoListToolStripMenuItem.Text = "Show/Hide Undo List";
      this.showHideUndoListToolStripMenuItem.Click += new EventHandler(this.showHideUndoListToolStripMenuItem_Click);
      // 
      // toolStripSeparator5
      // 
      this.toolStripSeparator5.Name = "toolStripSeparator5";
      this.toolStripSeparator5.Size = new Size(183, 6);
      // 
      // copyToolStripMenuItem
      // 
      this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
      this.copyToolStripMenuItem.Size = new Size(186, 22);
      this.copyToolStripMenuItem.Text = "Copy";
      this.copyToolStripMenuItem.Click += new EventHandler(this.copyToolStripMenuItem_Click);
      // 
      // pasteToolStripMenuItem
      // 
      this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
      this.pasteToolStripMenuItem.Size = new Size(186, 22);
      this.pasteToolStripMenuItem.Text = "Paste";
      this.pasteToolStripMenuItem.Click += new EventHandler(this.pasteToolStripMenuItem_Click);
      // 
      // pasteExternaltoolStripMenuItem
      // 
      this.pasteExternaltoolStripMenuItem.Name = "pasteExternaltoolStripMenuItem";
      this.pasteExternaltoolStripMenuItem.Size = new Size(186, 22);
      this.pasteExternaltoolStripMenuItem.Text = "Paste from Clipboard";
      this.pasteExternaltoolStripMenuItem.Click += new EventHandler(this.pasteExternaltoolStripMenuItem_Click);
      // 
      // objectToolStripMenuItem
      // 
      this.objectToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.deleteToolStripMenuItem,
            this.groupToolStripMenuItem,
            this.ungroupToolStripMenuItem,
            this.mergeToolStripMenuItem,
            this.alignToolStripMenuItem});
      this.objectToolStripMenuItem.Name = "objectToolStripMenuItem";
      this.objectToolStripMenuItem.Size = new Size(54, 22);
      this.objectToolStripMenuItem.Text = "Object";
      // 
      // deleteToolStripMenuItem
      // 
      this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
      this.deleteToolStripMenuItem.Size = new Size(121, 22);
      this.deleteToolStripMenuItem.Text = "Delete";
      this.deleteToolStripMenuItem.Click += new EventHandler(this.deleteToolStripMenuItem_Click);
      // 
      // groupToolStripMenuItem
      // 
      this.groupToolStripMenuItem.Name = "groupToolStripMenuItem";
      this.groupToolStripMenuItem.Size = new Size(121, 22);
      this.groupToolStripMenuItem.Text = "Group";
      this.groupToolStripMenuItem.Click += new EventHandler(this.groupToolStripMenuItem_Click);
      // 
      // ungroupToolStripMenuItem
      // 
      this.ungroupToolStripMenuItem.Name = "ungroupToolStripMenuItem";
      this.ungroupToolStripMenuItem.Size = new Size(121, 22);
      this.ungroupToolStripMenuItem.Text = "Ungroup";
      this.ungroupToolStripMenuItem.Click += new EventHandler(this.ungroupToolStripMenuItem_Click);
      // 
      // mergeToolStripMenuItem
      // 
      this.mergeToolStripMenuItem.Name = "mergeToolStripMenuItem";
      this.mergeToolStripMenuItem.Size = new Size(121, 22);
      this.mergeToolStripMenuItem.Text = "Merge";
      this.mergeToolStripMenuItem.Click += new EventHandler(this.mergeToolStripMenuItem_Click);
      // 
      // alignToolStripMenuItem
      // 
      this.alignToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.topToolStripMenuItem,
            this.bottomToolStripMenuItem,
            this.leftToolStripMenuItem,
            this.rightToolStripMenuItem,
            this.centerToolStripMenuItem});
      this.alignToolStripMenuItem.Name = "alignToolStripMenuItem";
      this.alignToolStripMenuItem.Size = new Size(121, 22);
      this.alignToolStripMenuItem.Text = "Align";
      // 
      // topToolStripMenuItem
      // 
      this.topToolStripMenuItem.Name = "topToolStripMenuItem";
      this.topToolStripMenuItem.Size = new Size(114, 22);
      this.topToolStripMenuItem.Text = "Top";
      this.topToolStripMenuItem.Click += new EventHandler(this.topToolStripMenuItem_Click);
      // 
      // bottomToolStripMenuItem
      // 
      this.bottomToolStripMenuItem.Name = "bottomToolStripMenuItem";
      this.bottomToolStripMenuItem.Size = new Size(114, 22);
      this.bottomToolStripMenuItem.Text = "Bottom";
      this.bottomToolStripMenuItem.Click += new EventHandler(this.bottomToolStripMenuItem_Click);
      // 
      // leftToolStripMenuItem
      // 
      this.leftToolStripMenuItem.Name = "leftToolStripMenuItem";
      this.leftToolStripMenuItem.Size = new Size(114, 22);
      this.leftToolStripMenuItem.Text = "Left";
      this.leftToolStripMenuItem.Click += new EventHandler(this.leftToolStripMenuItem_Click);
      // 
      // rightToolStripMenuItem
      // 
      this.rightToolStripMenuItem.Name = "rightToolStripMenuItem";
      this.rightToolStripMenuItem.Size = new Size(114, 22);
      this.rightToolStripMenuItem.Text = "Right";
      this.rightToolStripMenuItem.Click += new EventHandler(this.rightToolStripMenuItem_Click);
      // 
      // centerToolStripMenuItem
      // 
      this.centerToolStripMenuItem.Name = "centerToolStripMenuItem";
      this.centerToolStripMenuItem.Size = new Size(114, 22);
      this.centerToolStripMenuItem.Text = "Center";
      this.centerToolStripMenuItem.Click += new EventHandler(this.centerToolStripMenuItem_Click);
      // 
      // canvasToolStripMenuItem
      // 
      this.canvasToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.canvasSizeToolStripMenuItem,
            this.canvasBackgroundToolStripMenuItem,
            this.toolStripSeparator1,
            this.gridSettingsToolStripMenuItem,
            this.showGridToolStripMenuItem,
            this.snapToGridToolStripMenuItem});
      this.canvasToolStripMenuItem.Name = "canvasToolStripMenuItem";
      this.canvasToolStripMenuItem.Size = new Size(57, 22);
      this.canvasToolStripMenuItem.Text = "Canvas";
      // 
      // canvasSizeToolStripMenuItem
      // 
      this.canvasSizeToolStripMenuItem.Name = "canvasSizeToolStripMenuItem";
      this.canvasSizeToolStripMenuItem.Size = new Size(189, 22);
      this.canvasSizeToolStripMenuItem.Text = "Size";
      this.canvasSizeToolStripMenuItem.Click += new EventHandler(this.mapSizeToolStripMenuItem_Click);
      // 
      // canvasBackgroundToolStripMenuItem
      // 
      this.canvasBackgroundToolStripMenuItem.Name = "canvasBackgroundToolStripMenuItem";
      this.canvasBackgroundToolStripMenuItem.Size = new Size(189, 22);
      this.canvasBackgroundToolStripMenuItem.Text = "Border && Background";
      this.canvasBackgroundToolStripMenuItem.Click += new EventHandler(this.mapBackgroundToolStripMenuItem_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new Size(186, 6);
      // 
      // gridSettingsToolStripMenuItem
      // 
      this.gridSettingsToolStripMenuItem.Name = "gridSettingsToolStripMenuItem";
      this.gridSettingsToolStripMenuItem.Size = new Size(189, 22);
      this.gridSettingsToolStripMenuItem.Text = "Grid Settings";
      this.gridSettingsToolStripMenuItem.Click += new EventHandler(this.gridSettingsToolStripMenuItem_Click);
      // 
      // showGridToolStripMenuItem
      // 
      this.showGridToolStripMenuItem.Name = "showGridToolStripMenuItem";
      this.showGridToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.G)));
      this.showGridToolStripMenuItem.Size = new Size(189, 22);
      this.showGridToolStripMenuItem.Text = "Show Grid";
      this.showGridToolStripMenuItem.Click += new EventHandler(this.showGridToolStripMenuItem_Click);
      // 
      // snapToGridToolStripMenuItem
      // 
      this.snapToGridToolStripMenuItem.Name = "snapToGridToolStripMenuItem";
      this.snapToGridToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.S)));
      this.snapToGridToolStripMenuItem.Size = new Size(189, 22);
      this.snapToGridToolStripMenuItem.Text = "Snap to Grid";
      this.snapToGridToolStripMenuItem.Click += new EventHandler(this.snapToGridToolStripMenuItem_Click);
      // 
      // toolsToolStripMenuItem
      // 
      this.toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.caveGenerationToolStripMenuItem,
            this.importToolStripMenuItem});
      this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
      this.toolsToolStripMenuItem.Size = new Size(46, 22);
      this.toolsToolStripMenuItem.Text = "Tools";
      // 
      // caveGenerationToolStripMenuItem
      // 
      this.caveGenerationToolStripMenuItem.Name = "caveGenerationToolStripMenuItem";
      this.caveGenerationToolStripMenuItem.Size = new Size(174, 22);
      this.caveGenerationToolStripMenuItem.Text = "Cave Generation";
      this.caveGenerationToolStripMenuItem.Click += new EventHandler(this.caveGenerationToolStripMenuItem_Click);
      // 
      // importToolStripMenuItem
      // 
      this.importToolStripMenuItem.Name = "importToolStripMenuItem";
      this.importToolStripMenuItem.Size = new Size(174, 22);
      this.importToolStripMenuItem.Text = "Import Donjon TSV";
      this.importToolStripMenuItem.Click += new EventHandler(this.importToolStripMenuItem_Click);
      // 
      // networkToolStripMenuItem
      // 
      this.networkToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.serverConfigurationToolStripMenuItem,
            this.startServerToolStripMenuItem,
            this.stopServerToolStripMenuItem,
            this.toolStripSeparator2,
            this.connectToSessionToolStripMenuItem,
            this.disconnectToolStripMenuItem,
            this.toolStripSeparator3,
            this.showNetworkLogToolStripMenuItem});
      this.networkToolStripMenuItem.Name = "networkToolStripMenuItem";
      this.networkToolStripMenuItem.Size = new Size(64, 22);
      this.networkToolStripMenuItem.Text = "Network";
      // 
      // serverConfigurationToolStripMenuItem
      // 
      this.serverConfigurationToolStripMenuItem.Name = "serverConfigurationToolStripMenuItem";
      this.serverConfigurationToolStripMenuItem.Size = new Size(183, 22);
      this.serverConfigurationToolStripMenuItem.Text = "Server Configuration";
      this.serverConfigurationToolStripMenuItem.Click += new EventHandler(this.serverConfigurationToolStripMenuItem_Click);
      // 
      // startServerToolStripMenuItem
      // 
      this.startServerToolStripMenuItem.Name = "startServerToolStripMenuItem";
      this.startServerToolStripMenuItem.Size = new Size(183, 22);
      this.startServerToolStripMenuItem.Text = "Start Server";
      this.startServerToolStripMenuItem.Click += new EventHandler(this.startServerToolStripMenuItem_Click);
      // 
      // stopServerToolStripMenuItem
      // 
      this.stopServerToolStripMenuItem.Name = "stopServerToolStripMenuItem";
      this.stopServerToolStripMenuItem.Size = new Size(183, 22);
      this.stopServerToolStripMenuItem.Text = "Stop Server";
      this.stopServerToolStripMenuItem.Click += new EventHandler(this.stopServerToolStripMenuItem_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new Size(180, 6);
      // 
      // connectToSessionToolStripMenuItem
      // 
      this.connectToSessionToolStripMenuItem.Name = "connectToSessionToolStripMenuItem";
      this.connectToSessionToolStripMenuItem.Size = new Size(183, 22);
      this.connectToSessionToolStripMenuItem.Text = "Connect to Session";
      this.connectToSessionToolStripMenuItem.Click += new EventHandler(this.connectToSessionToolStripMenuItem_Click);
      // 
      // disconnectToolStripMenuItem
      // 
      this.disconnectToolStripMenuItem.Name = "disconnectToolStripMenuItem";
      this.disconnectToolStripMenuItem.Size = new Size(183, 22);
      this.disconnectToolStripMenuItem.Text = "Disconnect";
      this.disconnectToolStripMenuItem.Click += new EventHandler(this.disconnectToolStripMenuItem_Click);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new Size(180, 6);
      // 
      // showNetworkLogToolStripMenuItem
      // 
      this.showNetworkLogToolStripMenuItem.Name = "showNetworkLogToolStripMenuItem";
      this.showNetworkLogToolStripMenuItem.Size = new Size(183, 22);
      this.showNetworkLogToolStripMenuItem.Text = "Show Network Log";
      this.showNetworkLogToolStripMenuItem.Click += new EventHandler(this.showNetworkLogToolStripMenuItem_Click);
      // 
      // aboutToolStripMenuItem
      // 
      this.aboutToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.aboutFantasyMapsToolStripMenuItem});
      this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
      this.aboutToolStripMenuItem.Size = new Size(52, 22);
      this.aboutToolStripMenuItem.Text = "About";
      // 
      // aboutFantasyMapsToolStripMenuItem
      // 
      this.aboutFantasyMapsToolStripMenuItem.Name = "aboutFantasyMapsToolStripMenuItem";
      this.aboutFantasyMapsToolStripMenuItem.Size = new Size(179, 22);
      this.aboutFantasyMapsToolStripMenuItem.Text = "About FantasyMaps";
      this.aboutFantasyMapsToolStripMenuItem.Click += new EventHandler(this.aboutFantasyMapsToolStripMenuItem_Click);
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(1272, 661);
      this.Controls.Add(this.menuStrip1);
      this.Controls.Add(this.statusStrip1);
      this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
      this.Margin = new Padding(2);
      this.Name = "MainForm";
      this.Text = "FantasyMaps";
      this.Load += new EventHandler(this.MainForm_Load);
      this.Paint += new PaintEventHandler(this.MainForm_Paint);
      this.KeyDown += new KeyEventHandler(this.MainForm_KeyDown);
      this.MouseMove += new MouseEventHandler(this.MainForm_MouseMove);
      this.Resize += new EventHandler(this.Form1_Resize);
      this.statusStrip1.ResumeLayout(false);
      this.statusStrip1.PerformLayout();
      this.menuStrip1.ResumeLayout(false);
      this.menuStrip1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Status strip items: label 1 shows the zoom and opens the zoom panel, label 2 shows mouse map
    /// coordinates, label 3 shows messages and clears on click.
    /// </summary>
    private StatusStrip statusStrip1;
    private ToolStripStatusLabel toolStripStatusLabel1;
    private ToolStripStatusLabel toolStripStatusLabel2;
    private ToolStripStatusLabel toolStripStatusLabel3;
    /// <summary>
    /// Its height is the top offset of every panel and of the tab strip layout.
    /// </summary>
    private MenuStrip menuStrip1;
    private ToolStripMenuItem programToolStripMenuItem;
    private ToolStripMenuItem exportImageToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator6;
    private ToolStripMenuItem configurationToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripMenuItem exitToolStripMenuItem;
    private ToolStripMenuItem mapToolStripMenuItem;
    private ToolStripMenuItem createNewMapToolStripMenuItem;
    private ToolStripMenuItem loadMapToolStripMenuItem;
    private ToolStripMenuItem saveMapToolStripMenuItem;
    private ToolStripMenuItem saveAsMapToolStripMenuItem;
    private ToolStripMenuItem cleanAndSaveMapToolSripMenuItem;
    private ToolStripMenuItem closeMapToolStripMenuItem;
    private ToolStripMenuItem terrainToolStripMenuItem;
    private ToolStripMenuItem createNewTerrainToolStripMenuItem;
    private ToolStripMenuItem loadTerrainToolStripMenuItem;
    private ToolStripMenuItem saveTerrainToolStripMenuItem;
    private ToolStripMenuItem saveTerrainAsToolStripMenuItem;
    private ToolStripMenuItem closeTerrainToolStripMenuItem;
    private ToolStripMenuItem campaignToolStripMenuItem;
    private ToolStripMenuItem createNewCampaignToolStripMenuItem;
    private ToolStripMenuItem loadCampaignToolStripMenuItem;
    private ToolStripMenuItem saveCampaignToolStripMenuItem1;
    private ToolStripMenuItem saveCampaignAsToolStripMenuItem;
    private ToolStripMenuItem editCampaignToolStripMenuItem1;
    private ToolStripMenuItem closeCampaignToolStripMenuItem;
    private ToolStripMenuItem editToolStripMenuItem;
    private ToolStripMenuItem imageDatabaseToolStripMenuItem;
    private ToolStripMenuItem undoToolStripMenuItem;
    private ToolStripMenuItem showHideUndoListToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator5;
    private ToolStripMenuItem copyToolStripMenuItem;
    private ToolStripMenuItem pasteToolStripMenuItem;
    private ToolStripMenuItem pasteExternaltoolStripMenuItem;
    private ToolStripMenuItem objectToolStripMenuItem;
    private ToolStripMenuItem deleteToolStripMenuItem;
    private ToolStripMenuItem groupToolStripMenuItem;
    private ToolStripMenuItem ungroupToolStripMenuItem;
    private ToolStripMenuItem mergeToolStripMenuItem;
    private ToolStripMenuItem alignToolStripMenuItem;
    private ToolStripMenuItem topToolStripMenuItem;
    private ToolStripMenuItem bottomToolStripMenuItem;
    private ToolStripMenuItem leftToolStripMenuItem;
    private ToolStripMenuItem rightToolStripMenuItem;
    private ToolStripMenuItem centerToolStripMenuItem;
    private ToolStripMenuItem canvasToolStripMenuItem;
    private ToolStripMenuItem canvasSizeToolStripMenuItem;
    private ToolStripMenuItem canvasBackgroundToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripMenuItem gridSettingsToolStripMenuItem;
    private ToolStripMenuItem showGridToolStripMenuItem;
    private ToolStripMenuItem snapToGridToolStripMenuItem;
    private ToolStripMenuItem toolsToolStripMenuItem;
    private ToolStripMenuItem caveGenerationToolStripMenuItem;
    private ToolStripMenuItem importToolStripMenuItem;
    private ToolStripMenuItem networkToolStripMenuItem;
    private ToolStripMenuItem serverConfigurationToolStripMenuItem;
    private ToolStripMenuItem startServerToolStripMenuItem;
    private ToolStripMenuItem stopServerToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripMenuItem connectToSessionToolStripMenuItem;
    private ToolStripMenuItem disconnectToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripMenuItem showNetworkLogToolStripMenuItem;
    private ToolStripMenuItem aboutToolStripMenuItem;
    private ToolStripMenuItem aboutFantasyMapsToolStripMenuItem;
  }

}
