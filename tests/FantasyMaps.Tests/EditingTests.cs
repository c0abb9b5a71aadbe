/*
 * Runs editing jobs against the live main form as xunit tests. Each test creates a map from the
 * Map menu, draws objects by feeding mouse events to the canvas handlers, then changes property
 * panel controls, menu items or context menu handlers and checks the objects, their rendered
 * pixels and the undo list. Private handlers, fields and panels are reached through the reflection
 * helpers Call, F and SetSelectedPanel, each of which walks the type hierarchy. Form work is
 * wrapped in ProgramStart.Run, which also returns values such as the new map, while menu items are
 * clicked between Run blocks with ProgramStart.Click. Every test closes its map in a finally
 * block, so later tests start from a fresh canvas on the same shared main form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FantasyMaps.DrawingClasses;
using FantasyMaps.Filters;
using FantasyMaps.Lights;
using FantasyMaps.MapClasses;
using Xunit;

namespace FantasyMaps.Tests
{
    /// <summary>
    /// Editing jobs: a new map, objects drawn with the toolbox through the canvas mouse handlers,
    /// then the property panels, filters, Object menu and object context menu.
    /// </summary>
    public class EditingTests
    {
        /// <summary>
        /// Finds the method by name on the runtime type or any base type and invokes it with the
        /// arguments in order. This lets tests call private event handlers declared on a base
        /// class, which a single GetMethod call on the derived type would not return.
        /// </summary>
        static object Call(object o, string method, params object[] args)
        {
            MethodInfo m = null;
            // DeclaredOnly limits each lookup to one level of the hierarchy, and the loop stops at
            // the most derived type that declares the name.
            for (Type t = o.GetType(); t != null && m == null; t = t.BaseType)
                m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            // Invoke wraps any exception thrown inside the handler in a TargetInvocationException,
            // so a failing handler shows up that way in test output.
            return m.Invoke(o, args);
        }

        /// <summary>
        /// Reads a field by name from the first type in the hierarchy that declares it and casts
        /// the value to T. For a value type T must match the field type exactly, because the cast
        /// unboxes; for example F&lt;int&gt;(c, "m_iSizeRandomPerc") works only if that field is an
        /// int.
        /// </summary>
        static T F<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(o);
            }
            // Naming the field in the message shows which control or field name did not resolve
            // once a form field is renamed.
            throw new Exception("no field " + name);
        }

        /// <summary>
        /// All tests share the one main form held by ProgramStart, so state left on its panels
        /// carries over into later tests.
        /// </summary>
        static MainForm MF { get { return ProgramStart.MainForm; } }

        /// <summary>Map > Create New Map; the new map is the current canvas.</summary>
        static Map NewMap()
        {
            // The menu click and the canvas lookup are separate steps, and the cast assumes a
            // newly created canvas is a Map.
            ProgramStart.Click("createNewMapToolStripMenuItem");
            return ProgramStart.Run(() => (Map)MF.GetCurrentCanvas());
        }

        /// <summary>Map > Close Map on an unmodified map (no dialog).</summary>
        static void CloseMap()
        {
            // Clearing Changed on whatever canvas is current discards every edit the test made, so
            // the close does not stop to ask about saving.
            ProgramStart.Run(() => { MF.GetCurrentCanvas().Changed = false; });
            ProgramStart.Click("closeMapToolStripMenuItem");
        }

        /// <summary>Clicks the canvas at map points with the given toolbox mode, as the mouse does.</summary>
        static void Clicks(PanelToolBox.GuiMode mode, params Point[] mapPoints)
        {
            // The whole click sequence runs inside one Run call, so the mode switch, the clicks
            // and the return to select mode happen together.
            ProgramStart.Run(() =>
            {
                // The toolbox and the canvas panel are private fields of the main form and are
                // read by name.
                PanelToolBox tb = F<PanelToolBox>(MF, "pnlToolBox");
                PanelCanvas panel = F<PanelCanvas>(MF, "MainPanel");
                // The mode set here decides what each click does, for example starting a rectangle
                // in RECT mode or placing a vertex in POLY mode.
                tb.SetGM(mode);
                foreach (Point p in mapPoints)
                {
                    // The test gives map coordinates, and DT.MtS_P converts them into the
                    // coordinates carried by the mouse event, so tests do not depend on the view.
                    Point s = MF.GetCurrentCanvas().DT.MtS_P(p);
                    // A left button, a click count of one and a wheel delta of zero.
                    MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, s.X, s.Y, 0);
                    // Each point gets a move, a press and a release at the same spot, in the order
                    // a real click produces them. A two-corner rectangle therefore comes from two
                    // separate clicks rather than a drag.
                    Call(MF, "MainForm_MouseMove", panel, e);
                    Call(MF, "OnMouseDown", panel, e);
                    Call(MF, "OnMouseUp", panel, e);
                }
                // Every call ends in SELECT mode, so a later Clicks or a direct canvas event does
                // not keep drawing with the previous tool.
                tb.SetGM(PanelToolBox.GuiMode.SELECT);
            });
        }

        /// <summary>Draws a rectangle with the toolbox and returns it (it is left selected).</summary>
        static DrawingObject DrawRect(int x, int y, int w, int h)
        {
            // The corners are the start point and the start plus the size; for example
            // DrawRect(90, 90, 120, 60) clicks (90, 90) and then (210, 150).
            Clicks(PanelToolBox.GuiMode.RECT, new Point(x, y), new Point(x + w, y + h));
            // The result is the selected object, which after drawing is the rectangle just made.
            return ProgramStart.Run(() => MF.GetCurrentCanvas().GetSelectedDrawingObject());
        }

        static PanelProperties Properties()
        {
            // The property panels sit one level down: the main form holds a PropertiesContainer,
            // and that container holds the PanelProperties whose fields are the individual panels.
            return F<PanelProperties>(F<PropertiesContainer>(MF, "PropertiesPanelContainer"), "m_pPanelProperties");
        }

        static T Panel<T>(string field)
        {
            // Looks up one named sub-panel, such as m_pPanelFill, on the shared PanelProperties.
            return F<T>(Properties(), field);
        }

        [Fact]
        public void CoordsPanelMovesAndRenamesTheSelectedObjectAndUndoRestores()
        {
            Map m = NewMap();
            try
            {
                // The rectangle starts at (90, 90) with width 120, which the coordinate panel
                // checks below.
                DrawingObject r = DrawRect(90, 90, 120, 60);
                Assert.NotNull(r);
                ProgramStart.Run(() =>
                {
                    PanelPropertyCoords p = Panel<PanelPropertyCoords>("m_pPanelCoords");
                    // Drawing the object leaves it selected, and that alone fills the coordinate
                    // panel.
                    Assert.Equal("90", F<NumericTextBox>(p, "txtX").Text);
                    Assert.Equal(120, r.Width);
                    // Setting Text without any focus change is enough to write the name and the Y
                    // value to the object.
                    F<TextBox>(p, "txtNome").Text = "House";
                    F<NumericTextBox>(p, "txtY").Text = "150";
                    Assert.Equal("House", r.GetName());
                    Assert.Equal(150, r.GetY1());
                    // Changing Y moves the object and does not resize it, so the width stays 120.
                    Assert.Equal(120, r.Width);
                    // A single undo takes Y back from 150 to 90.
                    m.UndoAction();
                    Assert.Equal(90, r.GetY1());
                });
            }
            finally { CloseMap(); }
        }

        /// <summary>
        /// Finds the layer that holds the object on this map.
        /// </summary>
        static Layer LayerOf(Map m, DrawingObject o) { return m.GetLayerFromObject(o); }

        /// <summary>
        /// Selection on the map alone does not refresh the property panels; OnChangeSelection makes
        /// them reload for the newly selected object.
        /// </summary>
        static void SelectOnly(Map m, DrawingObject o)
        {
            m.UnselectAll();
            m.SelectObject(o);
            MF.OnChangeSelection();
        }

        /// <summary>
        /// Handlers are called with a null sender and EventArgs.Empty, so this works only for
        /// handlers that read neither.
        /// </summary>
        static void ClickHandler(object o, string handler)
        {
            Call(o, handler, null, EventArgs.Empty);
        }

        /// <summary>
        /// A fixed folder under the system temp path shared by every run; CreateDirectory does
        /// nothing if it already exists.
        /// </summary>
        static string TempDir()
        {
            string d = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "fm-editing-tests");
            System.IO.Directory.CreateDirectory(d);
            return d;
        }

        [Fact]
        public void BorderAndFillPanelsWriteToTheObjectAndAHatchSurvivesReselection()
        {
            Map m = NewMap();
            try
            {
                // Two rectangles: a receives the edits, and b is used to show that switching
                // selection does not leak settings between them.
                D_Generic a = (D_Generic)DrawRect(30, 30, 90, 60);
                D_Generic b = (D_Generic)DrawRect(150, 150, 90, 60);
                ProgramStart.Run(() =>
                {
                    SelectOnly(m, a);
                    PanelPropertyBorder pb = Panel<PanelPropertyBorder>("m_pPanelBorders");
                    // The combo index is taken straight from the enum value, so the combo items
                    // have to be listed in the same order as the enum.
                    F<ComboBox>(pb, "cmbBorderStyle").SelectedIndex = (int)DrawingObject.LINE_STYLE.Dashed;
                    F<NumericTextBox>(pb, "txtBorderSize").Text = "7";
                    Assert.Equal(DrawingObject.LINE_STYLE.Dashed, a.LineStyle);
                    Assert.Equal(7, a.BorderThickness);

                    PanelPropertyFill pf = Panel<PanelPropertyFill>("m_pPanelFill");
                    // Choosing Hatched only selects the style; the hatch pattern comes from the
                    // chooser panel below.
                    F<ComboBox>(pf, "cmbFillStyle").SelectedIndex = (int)DrawingObject.FILL_STYLE.Hatched;
                    // frmHatchChoose's OK sets the style and calls the panel back.
                    PanelChooseHatch h = F<PanelChooseHatch>(pf, "pnlHatchType");
                    // The hatch chooser is set directly and then HatchTypeChanged is called, in
                    // the same order the dialog's OK uses.
                    h.SetHatchStyle(System.Drawing.Drawing2D.HatchStyle.Cross);
                    Call(pf, "HatchTypeChanged");
                    Assert.Equal(DrawingObject.FILL_STYLE.Hatched, a.FillStyle);
                    Assert.Equal(System.Drawing.Drawing2D.HatchStyle.Cross, a.FillHatchStyle);
                    // The colour picker's OK sets the colour and calls the panel back; the hatch
                    // preview shows the chosen colour.
                    F<PanelChooseColor>(pf, "pnlFillColorChoose").SetColorStart(Color.Blue);
                    Call(pf, "FillColorChanged");
                    // The hatch preview and the object's start colour both take the new colour.
                    Assert.Equal(Color.Blue.ToArgb(), h.GetForeColor().ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), a.GetBackColorStart().ToArgb());

                    // Another object with another hatch, then back: a fill edit keeps a's hatch.
                    SelectOnly(m, b);
                    h.SetHatchStyle(System.Drawing.Drawing2D.HatchStyle.DiagonalBrick);
                    Call(pf, "HatchTypeChanged");
                    SelectOnly(m, a);
                    // A fill size edit on a after reselection must not copy the chooser's hatch
                    // onto a, which still has Cross.
                    F<NumericTextBox>(pf, "txtFillSize").Text = "3";
                    Assert.Equal(System.Drawing.Drawing2D.HatchStyle.Cross, a.FillHatchStyle);

                    // Each of these styles is selected in turn; after each one the object must
                    // report the style and still produce a render bitmap.
                    foreach (DrawingObject.FILL_STYLE st in new[] { DrawingObject.FILL_STYLE.Shaded, DrawingObject.FILL_STYLE.ExGrid, DrawingObject.FILL_STYLE.RectGrid, DrawingObject.FILL_STYLE.Solid })
                    {
                        F<ComboBox>(pf, "cmbFillStyle").SelectedIndex = (int)st;
                        Assert.Equal(st, a.FillStyle);
                        Assert.NotNull(a.GetFinalRenderBitmap());
                    }
                    // Texture: what the image database's OK hands the preview panel.
                    Bitmap tex = new Bitmap(8, 8);
                    using (Graphics g = Graphics.FromImage(tex)) g.Clear(Color.Blue);
                    PanelChooseBitmap pcb = F<PanelChooseBitmap>(pf, "pnlPreviewBitmap");
                    // The preview panel's selected bitmap is a private field, filled here directly
                    // and then announced through BackBitmapChanged, as the database dialog's OK
                    // does.
                    typeof(PanelChooseBitmap).GetField("m_oSelectedBitmap", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pcb, tex);
                    Call(pf, "BackBitmapChanged");
                    // The texture is set before the Texture style is chosen, so switching style
                    // already has an image to use.
                    F<ComboBox>(pf, "cmbFillStyle").SelectedIndex = (int)DrawingObject.FILL_STYLE.Texture;
                    Assert.Equal(DrawingObject.FILL_STYLE.Texture, a.FillStyle);
                    Assert.NotNull(a.GetTexture());
                    Bitmap r = a.GetFinalRenderBitmap();
                    // A solid blue texture makes the centre of the final render blue.
                    Assert.Equal(Color.Blue.ToArgb(), r.GetPixel(r.Width / 2, r.Height / 2).ToArgb());
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void SinglePointPanelMovesAndDeletesAVertex()
        {
            Map m = NewMap();
            try
            {
                // The fifth click repeats the first point, and the resulting polygon reports five
                // points, so the closing click counts as a point.
                Clicks(PanelToolBox.GuiMode.POLY, new Point(60, 60), new Point(240, 60), new Point(240, 210), new Point(60, 210), new Point(60, 60));
                ProgramStart.Run(() =>
                {
                    D_Polygon poly = (D_Polygon)m.GetSelectedDrawingObject();
                    Assert.Equal(5, poly.GetNumOfPoints());
                    PanelPropertySinglePoint p = Panel<PanelPropertySinglePoint>("m_pPanelSinglePoint");
                    // Next selects a vertex on the polygon, which the Y box then edits.
                    ClickHandler(p, "btnNext_Click");
                    int i = poly.GetSelectedPointPos();
                    Assert.NotEqual(-1, i);
                    NumericTextBox y = F<NumericTextBox>(p, "txtY");
                    // Setting the text alone leaves the vertex at Y 60; the new value is applied
                    // when OnLostFocus runs, so text passing through "2" on the way to "270" does
                    // not move it.
                    y.Text = "2";
                    Assert.Equal(60, poly.GetPointVector()[i].Y);
                    y.Text = "270";
                    Call(y, "OnLostFocus", EventArgs.Empty);
                    Assert.Equal(270, poly.GetPointVector()[i].Y);
                    // Delete removes the selected vertex, taking the count from five to four.
                    ClickHandler(p, "btnDelete_Click");
                    Assert.Equal(4, poly.GetNumOfPoints());
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void TextPanelSetsTextColourAndAlignment()
        {
            Map m = NewMap();
            try
            {
                // The first click starts the text under the pointer, the second places it.
                Clicks(PanelToolBox.GuiMode.TEXT, new Point(90, 90), new Point(90, 90));
                ProgramStart.Run(() =>
                {
                    D_Text t = (D_Text)m.GetSelectedDrawingObject();
                    PanelPropertyText p = Panel<PanelPropertyText>("m_pPanelText");
                    // Text and alignment are written to the object as soon as the controls change,
                    // with no apply button.
                    F<TextBox>(p, "txtText").Text = "Dragon Lair";
                    // Checking the align right button sets the object's horizontal alignment to
                    // RIGHT.
                    F<CheckBox>(p, "btnAlignRight").Checked = true;
                    Assert.Equal("Dragon Lair", t.GetText());
                    Assert.Equal(D_Text.TextHorizontalAlign.RIGHT, t.GetHorizontalTextAlign());
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void PolygonNoiseAndRegularizeChangeThePointsAndUndoRestores()
        {
            Map m = NewMap();
            try
            {
                // The same five-click polygon as the vertex test, so the starting point count is
                // five.
                Clicks(PanelToolBox.GuiMode.POLY, new Point(60, 60), new Point(240, 60), new Point(240, 210), new Point(60, 210), new Point(60, 60));
                ProgramStart.Run(() =>
                {
                    D_Polygon poly = (D_Polygon)m.GetSelectedDrawingObject();
                    PanelPropertyPolyRegularize pr = Panel<PanelPropertyPolyRegularize>("m_pPanelPolyRegularize");
                    // Six faces give six points after regularizing, whatever the polygon had
                    // before.
                    F<NumericTextBox>(pr, "txtFaces").Text = "6";
                    F<NumericTextBox>(pr, "txtRadius").Text = "60";
                    ClickHandler(pr, "btnRegularize_Click");
                    Assert.Equal(6, poly.GetNumOfPoints());
                    // One undo restores the original five points.
                    m.UndoAction();
                    Assert.Equal(5, poly.GetNumOfPoints());

                    PanelPropertyPolyNoise pn = Panel<PanelPropertyPolyNoise>("m_pPanelPolyNoise");
                    F<NumericTextBox>(pn, "txtThreshold").Text = "10";
                    F<NumericTextBox>(pn, "txtAmplitude").Text = "30";
                    // After regularize was undone, noise adds points to the five-point outline, so
                    // only a count above five is checked.
                    ClickHandler(pn, "btnNoise_Click");
                    Assert.True(poly.GetNumOfPoints() > 5);
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void LightPanelSetsIntensityAndUndoRestoresIt()
        {
            Map m = NewMap();
            try
            {
                // Two clicks give the circle light its centre and extent, and the new light stays
                // selected.
                Clicks(PanelToolBox.GuiMode.CIRCLE_LIGHT, new Point(150, 150), new Point(210, 210));
                ProgramStart.Run(() =>
                {
                    L_Generic l = (L_Generic)m.GetSelectedDrawingObject();
                    // A newly drawn circle light starts at intensity 50, the value undo must bring
                    // back.
                    Assert.Equal(50, l.GetIntensity());
                    PanelPropertyLight p = Panel<PanelPropertyLight>("m_pPanelLight");
                    // Setting the intensity box writes to the light at once and records a step
                    // that a single undo reverses.
                    F<NumericTextBox>(p, "txtIntensity").Text = "80";
                    Assert.Equal(80, l.GetIntensity());
                    m.UndoAction();
                    Assert.Equal(50, l.GetIntensity());
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void EmbeddedLightIsPlacedFromThePanelAndPastedOntoAnotherObject()
        {
            Map m = NewMap();
            try
            {
                D_Generic a = (D_Generic)DrawRect(30, 30, 90, 60);
                D_Generic b = (D_Generic)DrawRect(150, 150, 90, 60);
                ProgramStart.Run(() =>
                {
                    SelectOnly(m, a);
                    PanelPropertyEmbeddedLight p = Panel<PanelPropertyEmbeddedLight>("m_pPanelEmbeddedLight");
                    // Checking the button readies the panel to place a circle light inside the
                    // selected object; the canvas clicks that follow place it.
                    F<CheckBox>(p, "btnAddCircleLight").Checked = true;
                });
                // Both points lie inside a, which spans 30 to 120 across and 30 to 90 down, so the
                // light is embedded in a.
                Clicks(PanelToolBox.GuiMode.SELECT, new Point(60, 60), new Point(90, 90));
                ProgramStart.Run(() =>
                {
                    Assert.IsAssignableFrom<L_Generic>(a.GetEmbeddedObject());
                    PanelProperties pp = Properties();
                    SelectOnly(m, a);
                    // Copy takes the attributes of a; the paste below acts on b once b is
                    // selected.
                    ClickHandler(pp, "btnCopyAttributes_Click");
                    SelectOnly(m, b);
                    // Group 2 of the properties panel's selection is the one that carries the
                    // embedded light when pasting.
                    SetSelectedPanel(pp, 2);
                    ClickHandler(pp, "btnPasteAttributes_Click");
                    Assert.IsAssignableFrom<L_Generic>(b.GetEmbeddedObject());
                    // b receives its own light object rather than a shared reference to a's.
                    Assert.NotSame(a.GetEmbeddedObject(), b.GetEmbeddedObject());
                    // The group is set back to 0 because the properties panel belongs to the
                    // shared main form and later tests paste with group 0.
                    SetSelectedPanel(pp, 0);
                });
            }
            finally { CloseMap(); }
        }

        /// <summary>
        /// SelectedPanel may be a property or a field on some type in the hierarchy; at each level
        /// a property is tried before a field, and the first match is set.
        /// </summary>
        static void SetSelectedPanel(object panel, int n)
        {
            for (Type t = panel.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo pi = t.GetProperty("SelectedPanel", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (pi != null) { pi.SetValue(panel, n); return; }
                FieldInfo fi = t.GetField("SelectedPanel", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (fi != null) { fi.SetValue(panel, n); return; }
            }
            throw new Exception("no SelectedPanel");
        }

        [Fact]
        public void ClusterFromTheContextMenuKeepsItsSettingsThroughExportAndGoesBackToAGroup()
        {
            Map m = NewMap();
            try
            {
                D_Generic a = (D_Generic)DrawRect(30, 30, 60, 60);
                ProgramStart.Run(() =>
                {
                    // The context menu is a single shared object; each handler here is preceded by
                    // SetEnables with the object it should act on.
                    var cm = Program.DrawinObjectContextMenu;
                    cm.SetEnables(a);
                    ClickHandler(cm, "DoConvertToClusterCommand_Click");
                    // The conversion puts a new cluster into layer 0, which is found by scanning
                    // for a D_Cluster; if there were several, the last one scanned would be used.
                    D_Cluster c = null;
                    Layer l = m.GetLayer(0);
                    for (int i = 0; i < l.GetNumObjects(); i++)
                        if (l.GetDrawingObject(i) is D_Cluster) c = (D_Cluster)l.GetDrawingObject(i);
                    Assert.NotNull(c);
                    SelectOnly(m, c);
                    PanelPropertyCluster p = Panel<PanelPropertyCluster>("m_pPanelCluster");
                    // Replica and randomness values are written to the cluster as soon as the
                    // boxes change, which the field read below confirms.
                    F<NumericTextBox>(p, "txtClusterXReplica").Text = "3";
                    F<NumericTextBox>(p, "txtSizeRandomPercentage").Text = "25";
                    Assert.Equal(25, F<int>(c, "m_iSizeRandomPerc"));
                    Assert.NotNull(c.GetFinalRenderBitmap());

                    // The round trip goes through a .mob file in the shared temp folder, which is
                    // overwritten on each run.
                    string file = System.IO.Path.Combine(TempDir(), "cluster.mob");
                    c.ObjectSaveXML(file);
                    D_Cluster back = (D_Cluster)DrawingObject.ObjectLoadXMl(file);
                    // Replica counts, randomness percentages and the rnd_size array must match
                    // after loading, so the reloaded cluster places its copies the same way.
                    foreach (string f in new[] { "m_iHReplica", "m_iVReplica", "m_iPosRandomPerc", "m_iSizeRandomPerc", "m_iRotRandomPerc" })
                        Assert.Equal(F<int>(c, f), F<int>(back, f));
                    Assert.Equal(F<int[]>(c, "rnd_size"), F<int[]>(back, "rnd_size"));

                    cm.SetEnables(c);
                    // Converting back leaves exactly one object in the layer, and it is a D_Group.
                    ClickHandler(cm, "DoConvertClusterToGroupCommand_Click");
                    Assert.Equal(1, l.GetNumObjects());
                    Assert.IsType<D_Group>(l.GetDrawingObject(0));
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void ReplaceColourPanelRecolorsAFreeBitmapAndUndoRestores()
        {
            Map m = NewMap();
            try
            {
                D_Generic a = (D_Generic)DrawRect(30, 30, 60, 60);
                ProgramStart.Run(() =>
                {
                    // A solid red fill with matching start and end colours gives the bitmap a
                    // uniform red to replace.
                    a.FillStyle = DrawingObject.FILL_STYLE.Solid;
                    a.SetBackColorStart(Color.Red);
                    a.SetBackColorEnd(Color.Red);
                    // The rectangle is swapped for a free bitmap, which becomes the only object in
                    // layer 0.
                    m.ConvertToFreeHandBitmap(LayerOf(m, a), a);
                    D_FreeBitmap fb = (D_FreeBitmap)m.GetLayer(0).GetDrawingObject(0);
                    SelectOnly(m, fb);
                    PanelPropertyReplaceColor p = Panel<PanelPropertyReplaceColor>("m_pPanelRepColor");
                    // Red is the colour to find and lime the replacement; the tolerance box is
                    // filled before the button runs.
                    F<PanelChooseColor>(p, "pnlStartColorChoose").SetColorStart(Color.Red);
                    F<PanelChooseColor>(p, "pnlFinalColorChoose").SetColorStart(Color.Lime);
                    F<NumericTextBox>(p, "txtTolerance").Text = "10";
                    ClickHandler(p, "btnReplaceColor_Click");
                    Bitmap r = fb.GetRenderBitmap();
                    // The centre pixel, red before, is lime after the replace.
                    Assert.Equal(Color.Lime.ToArgb(), r.GetPixel(r.Width / 2, r.Height / 2).ToArgb());
                    // One undo brings back the red pixels.
                    m.UndoAction();
                    r = fb.GetRenderBitmap();
                    Assert.Equal(Color.Red.ToArgb(), r.GetPixel(r.Width / 2, r.Height / 2).ToArgb());
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void GridPanelChangesTheGridObject()
        {
            Map m = NewMap();
            try
            {
                // Two clicks in GRID mode draw a grid covering the square between the points.
                Clicks(PanelToolBox.GuiMode.GRID, new Point(30, 30), new Point(210, 210));
                ProgramStart.Run(() =>
                {
                    D_Grid g = (D_Grid)m.GetSelectedDrawingObject();
                    PanelPropertyGrid p = Panel<PanelPropertyGrid>("m_pPanelGrid");
                    // Size and style boxes write straight to the grid's private fields.
                    F<NumericTextBox>(p, "txtGridSize").Text = "45";
                    F<ComboBox>(p, "cmbGridStyle").SelectedIndex = 1;
                    Assert.Equal(45, F<int>(g, "m_iGridSize"));
                    Assert.Equal((D_Grid.GridStyle)1, F<D_Grid.GridStyle>(g, "m_eGridStyle"));
                });
            }
            finally { CloseMap(); }
        }

        /// <summary>Answers the next modal dialog of type TForm from a timer on the program's thread.</summary>
        static System.Windows.Forms.Timer Answer<TForm>(Action<TForm> answer) where TForm : Form
        {
            // A WinForms timer ticking every 100 ms looks for a visible open form of type TForm. A
            // modal ShowDialog keeps pumping messages, so the tick runs while the handler that
            // opened the dialog is still waiting for it.
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Interval = 100;
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f is TForm && f.Visible) { t.Stop(); answer((TForm)f); return; }
            };
            t.Start();
            // The timer is returned to the caller; the tests here do not keep it.
            return t;
        }

        static D_Generic RedRect(Map m, int x, int y)
        {
            // A 60 by 60 solid red square at the given position, drawn and filled through the
            // toolbox and the fill panel.
            return ColourRect(x, y, 60, Color.Red);
        }

        /// <summary>A rectangle drawn with the toolbox and filled solid through the fill panel.</summary>
        static D_Generic ColourRect(int x, int y, int size, Color c)
        {
            // Drawing leaves the new rectangle selected, so the fill panel edits below act on it.
            D_Generic a = (D_Generic)DrawRect(x, y, size, size);
            ProgramStart.Run(() =>
            {
                PanelPropertyFill pf = Panel<PanelPropertyFill>("m_pPanelFill");
                // Solid style first and then the colour, which the final check reads back as the
                // object's start colour.
                F<ComboBox>(pf, "cmbFillStyle").SelectedIndex = (int)DrawingObject.FILL_STYLE.Solid;
                F<PanelChooseColor>(pf, "pnlFillColorChoose").SetColorStart(c);
                F<NumericTextBox>(pf, "txtFillSize").Text = "2";
                Assert.Equal(c.ToArgb(), a.GetBackColorStart().ToArgb());
            });
            return a;
        }

        /// <summary>
        /// Alpha of the centre pixel of the final render, after filters are applied.
        /// </summary>
        static int CentreAlpha(D_Generic o)
        {
            Bitmap b = o.GetFinalRenderBitmap();
            return b.GetPixel(b.Width / 2, b.Height / 2).A;
        }

        [Fact]
        public void TransparencyFilterEditedThroughItsParameterDialogChangesThePixelsAndUndoRestores()
        {
            Map m = NewMap();
            try
            {
                D_Generic a = RedRect(m, 60, 60);
                ProgramStart.Run(() =>
                {
                    SelectOnly(m, a);
                    // The solid red square starts fully opaque at its centre.
                    Assert.Equal(255, CentreAlpha(a));
                    PanelPropertyFilters p = Panel<PanelPropertyFilters>("m_pPanelFilters");
                    ListBox choose = F<ListBox>(p, "lstFilterChooseList");
                    // The first entry of the filter list is the transparency filter, and double
                    // clicking the list adds it to the selected object.
                    choose.SelectedIndex = 0;
                    ClickHandler(p, "lstFilterChooseList_DoubleClick");
                    Assert.IsType<F_TrasparencyFilter>(a.GetFilterAt(0));
                    // Selecting the added filter fills the parameter grid that is double clicked
                    // below.
                    F<ListBox>(p, "lstFilterList").SelectedIndex = 0;
                    int before = CentreAlpha(a);
                    Assert.Equal(127, before);

                    int min = -1, max = -1;
                    // The answer is set up before the double click because the grid handler opens
                    // the input dialog modally and does not return until it is closed.
                    Answer<SimpleNumericInputForm>(d =>
                    {
                        min = d.Minimum; max = d.Maximum;
                        F<NumericUpDown>(d, "numValue").Value = 80;
                        F<Button>(d, "btnOk").PerformClick();
                    });
                    SmartDataGrid grid = F<SmartDataGrid>(p, "FilterParameters");
                    // Column 1 of row 0 is the cell for the filter's first parameter; double
                    // clicking it opens the numeric input with limits 0 and 100.
                    Call(grid, "SmartDataGrid_CellDoubleClick", grid, new DataGridViewCellEventArgs(1, 0));
                    Assert.Equal(0, min);
                    Assert.Equal(100, max);
                    // The OK on the dialog writes 80 to the filter's first property.
                    Assert.Equal(80, a.GetFilterAt(0).GetPropertyValue(0));
                    // 80 % transparency keeps a fifth of the alpha
                    Assert.Equal(51, CentreAlpha(a));

                    // One undo restores the alpha measured before the edit.
                    m.UndoAction();
                    Assert.Equal(before, CentreAlpha(a));
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void FiltersPanelAddsAllNineReordersTogglesAndEditsABoolRow()
        {
            Map m = NewMap();
            try
            {
                D_Generic a = RedRect(m, 60, 60);
                ProgramStart.Run(() =>
                {
                    SelectOnly(m, a);
                    PanelPropertyFilters p = Panel<PanelPropertyFilters>("m_pPanelFilters");
                    ListBox choose = F<ListBox>(p, "lstFilterChooseList");
                    ListBox list = F<ListBox>(p, "lstFilterList");
                    // The nine entries are added in list order, which the kinds array repeats as
                    // the expected order of the object's filters.
                    for (int i = 0; i < 9; i++)
                    {
                        choose.SelectedIndex = i;
                        ClickHandler(p, "lstFilterChooseList_DoubleClick");
                    }
                    Type[] kinds = { typeof(F_TrasparencyFilter), typeof(F_DropShadowFilter), typeof(F_GlowShadowFilter), typeof(F_InnerShadowFilter),
                        typeof(F_LightnessFilter), typeof(F_BlurFilter), typeof(F_ShuffleFillFilter), typeof(F_StrokeFilter), typeof(F_InnerGlowFilter) };
                    Assert.Equal(9, a.GetNumOfFilters());
                    Assert.Equal(9, list.Items.Count);
                    for (int i = 0; i < 9; i++)
                        Assert.IsType(kinds[i], a.GetFilterAt(i));
                    Assert.NotNull(a.GetFinalRenderBitmap());

                    // Moving index 1 up gives drop shadow, transparency, glow shadow at the start
                    // of the list.
                    list.SelectedIndex = 1;
                    ClickHandler(p, "btnMoveUpFilter_Click");
                    Assert.IsType<F_DropShadowFilter>(a.GetFilterAt(0));
                    // Index 1 is now transparency; moving it down swaps it with glow shadow, which
                    // lands at index 1.
                    list.SelectedIndex = 1;
                    ClickHandler(p, "btnMoveDownFilter_Click");
                    Assert.IsType<F_GlowShadowFilter>(a.GetFilterAt(1));

                    list.SelectedIndex = 0;
                    // Double clicking a filter in the object's list switches it off, and one undo
                    // switches it back on.
                    ClickHandler(p, "lstFilterList_DoubleClick");
                    Assert.False(a.GetFilterAt(0).GetActive());
                    m.UndoAction();
                    Assert.True(a.GetFilterAt(0).GetActive());

                    // Shuffle Fill's first row is a BOOL: a double click flips it.
                    list.SelectedIndex = 6;
                    bool b0 = a.GetFilterAt(6).GetPropertyValueBool(0);
                    SmartDataGrid grid = F<SmartDataGrid>(p, "FilterParameters");
                    Call(grid, "SmartDataGrid_CellDoubleClick", grid, new DataGridViewCellEventArgs(1, 0));
                    Assert.Equal(!b0, a.GetFilterAt(6).GetPropertyValueBool(0));

                    // Index 8 is the last filter; removing it leaves eight, and rendering still
                    // works.
                    list.SelectedIndex = 8;
                    ClickHandler(p, "btnRemoveFilter_Click");
                    Assert.Equal(8, a.GetNumOfFilters());
                    Assert.NotNull(a.GetFinalRenderBitmap());
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void CopyAndPasteAttributesAndFiltersFromThePropertiesPanel()
        {
            Map m = NewMap();
            try
            {
                D_Generic a = RedRect(m, 30, 30);
                D_Generic b = (D_Generic)DrawRect(150, 150, 60, 60);
                ProgramStart.Run(() =>
                {
                    SelectOnly(m, a);
                    // The filter is added directly to a, so only attributes and filters matter
                    // here, not how the filter got there.
                    a.AddFilter(new F_LightnessFilter());
                    PanelProperties pp = Properties();
                    ClickHandler(pp, "btnCopyAttributes_Click");
                    SelectOnly(m, b);
                    // Group 0 pastes fill colour and style but not filters, so b still has none
                    // afterwards.
                    SetSelectedPanel(pp, 0);
                    ClickHandler(pp, "btnPasteAttributes_Click");
                    Assert.Equal(Color.Red.ToArgb(), b.GetBackColorStart().ToArgb());
                    Assert.Equal(DrawingObject.FILL_STYLE.Solid, b.FillStyle);
                    Assert.Equal(0, b.GetNumOfFilters());
                    // Group 1 pastes the filters, giving b its own copy of the lightness filter.
                    SetSelectedPanel(pp, 1);
                    ClickHandler(pp, "btnPasteAttributes_Click");
                    Assert.Equal(1, b.GetNumOfFilters());
                    Assert.NotSame(a.GetFilterAt(0), b.GetFilterAt(0));
                    // One undo removes the pasted filter again.
                    m.UndoAction();
                    Assert.Equal(0, b.GetNumOfFilters());
                    // Group 0 is restored so later tests start with the usual paste group.
                    SetSelectedPanel(pp, 0);
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void ObjectMenuDeleteGroupUngroupAndMergeWithUndo()
        {
            Map m = NewMap();
            try
            {
                D_Generic a = RedRect(m, 30, 30);
                D_Generic b = RedRect(m, 150, 150);
                D_Generic c = (D_Generic)DrawRect(300, 300, 60, 60);
                ProgramStart.Run(() =>
                {
                    Layer l = LayerOf(m, a);
                    // The second argument true adds b to the selection instead of replacing it.
                    m.UnselectAll(); m.SelectObject(a); m.SelectObject(b, true); MF.OnChangeSelection();
                });
                ProgramStart.Click("groupToolStripMenuItem");
                ProgramStart.Run(() =>
                {
                    Layer l = LayerOf(m, c);
                    // The group replaces a and b, leaving the group and c in the layer.
                    Assert.Equal(2, l.GetNumObjects());
                    Assert.IsType<D_Group>(m.GetSelectedDrawingObject());
                });
                ProgramStart.Click("ungroupToolStripMenuItem");
                ProgramStart.Run(() =>
                {
                    Layer l = LayerOf(m, c);
                    Assert.Equal(3, l.GetNumObjects());
                    // The top object is selected first and the rest except c are added, so the two
                    // ungrouped rectangles are selected.
                    m.UnselectAll(); m.SelectObject(l.GetDrawingObject(l.GetNumObjects() - 1)); MF.OnChangeSelection();
                    for (int i = 0; i < l.GetNumObjects(); i++)
                        if (!(l.GetDrawingObject(i) == c)) m.SelectObject(l.GetDrawingObject(i), true);
                    MF.OnChangeSelection();
                    Assert.Equal(2, m.GetSelectedObjects().Count);
                });
                // Merge turns the two red rectangles into one free bitmap, so the layer holds it
                // and c.
                ProgramStart.Click("mergeToolStripMenuItem");
                ProgramStart.Run(() =>
                {
                    Layer l = LayerOf(m, c);
                    Assert.Equal(2, l.GetNumObjects());
                    DrawingObject merged = m.GetSelectedDrawingObject();
                    Assert.IsType<D_FreeBitmap>(merged);
                    Bitmap bm = ((D_Generic)merged).GetRenderBitmap();
                    // Point (5, 5) lies near the merged bitmap's top-left corner, where a is
                    // drawn.
                    Assert.Equal(Color.Red.ToArgb(), bm.GetPixel(5, 5).ToArgb());
                    // Undo: the merged bitmap goes first, then the two rectangles come back.
                    m.UndoAction();
                    Assert.Equal(1, l.GetNumObjects());
                    // After the first undo, two more steps bring back both rectangles beside c.
                    m.UndoAction(); m.UndoAction();
                    Assert.Equal(3, l.GetNumObjects());
                    m.UnselectAll(); m.SelectObject(c); MF.OnChangeSelection();
                });
                // Delete from the Object menu acts on c, the only selected object.
                ProgramStart.Click("deleteToolStripMenuItem");
                ProgramStart.Run(() =>
                {
                    Assert.Null(m.GetLayerFromObject(c));
                    // a drag stop with nothing dragged records the deletion no second time
                    int recorded = m.GetUndoList().Count;
                    m.StopDrag();
                    Assert.Equal(recorded, m.GetUndoList().Count);
                    // One undo puts c back in a layer.
                    m.UndoAction();
                    Assert.NotNull(m.GetLayerFromObject(c));
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void ObjectMenuAlignMovesTheSelectionAndUndoRestores()
        {
            Map m = NewMap();
            try
            {
                // a starts at (30, 30) with size 60 by 60 and b at (150, 210) with size 90 by 30,
                // the positions the final undos must restore.
                DrawingObject a = DrawRect(30, 30, 60, 60);
                DrawingObject b = DrawRect(150, 210, 90, 30);
                Action both = () => ProgramStart.Run(() => { m.UnselectAll(); m.SelectObject(a); m.SelectObject(b, true); MF.OnChangeSelection(); });
                both();
                ProgramStart.Click("leftToolStripMenuItem");
                // Left aligns both objects to the smaller left edge, 30, and marks the map
                // changed.
                ProgramStart.Run(() => { Assert.Equal(30, a.GetX1()); Assert.Equal(30, b.GetX1()); Assert.True(m.Changed); });
                ProgramStart.Click("rightToolStripMenuItem");
                // Right aligns the right edges; after the left step a ends at 90 and b at 120, so
                // one of them moves.
                ProgramStart.Run(() => Assert.Equal(a.GetX1() + a.Width, b.GetX1() + b.Width));
                ProgramStart.Click("topToolStripMenuItem");
                ProgramStart.Run(() => Assert.Equal(a.GetY1(), b.GetY1()));
                ProgramStart.Click("bottomToolStripMenuItem");
                ProgramStart.Run(() => Assert.Equal(a.GetY1() + a.Height, b.GetY1() + b.Height));
                ProgramStart.Click("centerToolStripMenuItem");
                ProgramStart.Run(() =>
                {
                    Assert.Equal(a.GetX1() + a.Width / 2, b.GetX1() + b.Width / 2);
                    Point pa = a.GetXY1(), pb = b.GetXY1();
                    m.UndoAction();
                    Assert.NotEqual(pb, b.GetXY1());
                    // Five align commands were run, so after the first undo four more take both
                    // objects back to where they were drawn.
                    for (int i = 0; i < 4; i++) m.UndoAction();
                    Assert.Equal(new Point(30, 30), a.GetXY1());
                    Assert.Equal(new Point(150, 210), b.GetXY1());
                });
            }
            finally { CloseMap(); }
        }

        /// <summary>
        /// The last object in the layer is the top one, as the bring-to-top check below relies on.
        /// </summary>
        static DrawingObject Top(Layer l) { return l.GetDrawingObject(l.GetNumObjects() - 1); }

        [Fact]
        public void ContextMenuHidesShowsAndReordersObjects()
        {
            Map m = NewMap();
            try
            {
                DrawingObject a = DrawRect(30, 30, 60, 60);
                DrawingObject b = DrawRect(60, 60, 60, 60);
                ProgramStart.Run(() =>
                {
                    var cm = Program.DrawinObjectContextMenu;
                    Layer l = LayerOf(m, a);
                    // SetEnables is called again before show, so the menu sees a after it was
                    // hidden.
                    cm.SetEnables(a);
                    ClickHandler(cm, "DoHideCommand_Click");
                    Assert.True(a.Invisible);
                    cm.SetEnables(a);
                    ClickHandler(cm, "DoShowCommand_Click");
                    Assert.False(a.Invisible);
                    // Bring to top and bottom act on a, which the menu still holds from the last
                    // SetEnables.
                    ClickHandler(cm, "DoBringToTheTop_Click");
                    Assert.Same(a, Top(l));
                    ClickHandler(cm, "DoBringToTheBottom_Click");
                    Assert.Same(a, l.GetDrawingObject(0));
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void ContextMenuConvertsShapesBackAndForthKeepingTheSelection()
        {
            Map m = NewMap();
            try
            {
                Clicks(PanelToolBox.GuiMode.POLY, new Point(60, 60), new Point(240, 60), new Point(240, 210), new Point(60, 210), new Point(60, 60));
                ProgramStart.Run(() =>
                {
                    var cm = Program.DrawinObjectContextMenu;
                    Layer l = m.GetLayer(0);
                    // Each conversion replaces the single object in layer 0 with a new one of the
                    // expected type and leaves that new object selected.
                    Func<string, Type, DrawingObject> convert = (handler, kind) =>
                    {
                        DrawingObject o = m.GetSelectedDrawingObject();
                        cm.SetEnables(o);
                        ClickHandler(cm, handler);
                        Assert.Equal(1, l.GetNumObjects());
                        DrawingObject n = l.GetDrawingObject(0);
                        Assert.IsType(kind, n);
                        Assert.Same(n, m.GetSelectedDrawingObject());
                        return n;
                    };
                    // The chain goes polygon, wall, polygon, branches, filled branches, branches
                    // and back to polygon.
                    convert("DoConvertToFillable_Click", typeof(D_Wall));
                    convert("DoConvertToUnFillable_Click", typeof(D_Polygon));
                    DrawingObject br = convert("DoConvertToBranch_Click", typeof(D_Branches));
                    int n0 = br.GetNumOfPoints();
                    Assert.True(n0 > 1);
                    convert("DoConvertToFillable_Click", typeof(D_FilledBranches));
                    // Going to filled branches and back keeps the branch point count unchanged.
                    DrawingObject back = convert("DoConvertToUnFillable_Click", typeof(D_Branches));
                    Assert.Equal(n0, back.GetNumOfPoints());
                    convert("DoConvertToPolyghon_Click", typeof(D_Polygon));
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void ContextMenuBitmapConversionsEmbedAndCarve()
        {
            Map m = NewMap();
            try
            {
                // All three squares start at (30, 30); the red one is 60 across and the lime and
                // blue ones are 30 across, so pixel (10, 10) of the bitmap lies under all of them.
                D_Generic bg = RedRect(m, 30, 30);
                D_Generic hole = ColourRect(30, 30, 30, Color.Lime);
                D_Generic patch = ColourRect(30, 30, 30, Color.Blue);
                ProgramStart.Run(() =>
                {
                    Layer l = LayerOf(m, bg);
                    // What the confirmation's Yes leads to.
                    m.ConvertToRenderBitmap(l, bg);
                    D_Bitmap rb = (D_Bitmap)l.GetDrawingObject(0);
                    Assert.IsType<D_RenderBitmap>(rb);
                    Func<int> alpha = () => rb.GetFinalRenderBitmap().GetPixel(10, 10).A;
                    Assert.Equal(255, alpha());

                    var cm = Program.DrawinObjectContextMenu;
                    cm.SetEnables(hole);
                    // Carving removes the lime square from the layer and clears the bitmap's
                    // pixels where it lay.
                    ClickHandler(cm, "DoCarveCommand_Click");
                    Assert.Null(m.GetLayerFromObject(hole));
                    Assert.Equal(2, l.GetNumObjects());
                    Assert.Equal(0, alpha());
                    // Undo puts back a copy of the carved shape and the bitmap's pixels.
                    m.UndoAction();
                    Assert.Equal(3, l.GetNumObjects());
                    Assert.Equal(255, alpha());
                    // Undo brings back a copy of the carved square, on top at index 2, so the
                    // variable is pointed at that copy before carving again.
                    hole = (D_Generic)l.GetDrawingObject(2);
                    cm.SetEnables(hole);
                    ClickHandler(cm, "DoCarveCommand_Click");
                    Assert.Equal(0, alpha());

                    cm.SetEnables(patch);
                    // Embedding removes the blue square and paints it into the bitmap, so the
                    // carved pixel becomes opaque again.
                    ClickHandler(cm, "DoEmbedCommand_Click");
                    Assert.Null(m.GetLayerFromObject(patch));
                    Assert.Equal(255, alpha());

                    // The render bitmap is converted to a free-hand bitmap, which stays at index
                    // 0.
                    m.ConvertToFreeHandBitmap(l, rb);
                    Assert.IsType<D_FreeBitmap>(l.GetDrawingObject(0));
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void CopyCutAndPasteFromTheContextMenuAndTheEditMenu()
        {
            Map m = NewMap();
            try
            {
                DrawingObject a = DrawRect(30, 30, 60, 60);
                ProgramStart.Run(() =>
                {
                    Layer l = LayerOf(m, a);
                    var cm = Program.DrawinObjectContextMenu;
                    cm.SetEnables(a);
                    ClickHandler(cm, "DoCopyCommand_Click");
                    // Pasting after the context menu copy adds a second object on top, with a name
                    // of its own.
                    MF.OnPaste();
                    Assert.Equal(2, l.GetNumObjects());
                    DrawingObject copy = Top(l);
                    Assert.NotSame(a, copy);
                    Assert.NotEqual(a.GetName(), copy.GetName());

                    cm.SetEnables(copy);
                    ClickHandler(cm, "DoCutCommand_Click");
                    Layer l2 = m.AddLayer();
                    // The cut copy is pasted into a new layer, leaving only a in the first layer.
                    MF.OnPaste(false, l2);
                    Assert.Equal(1, l.GetNumObjects());
                    Assert.Same(l2, m.GetLayerFromObject(copy));
                    SelectOnly(m, a);
                });
                // The Edit menu copy and paste act on a, which SelectOnly left selected, adding a
                // second object to its layer.
                ProgramStart.Click("copyToolStripMenuItem");
                ProgramStart.Click("pasteToolStripMenuItem");
                ProgramStart.Run(() => Assert.Equal(2, LayerOf(m, a).GetNumObjects()));
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void PasteFromClipboardPlacesTheTextWithTheNextClick()
        {
            Map m = NewMap();
            try
            {
                ProgramStart.Run(() =>
                {
                    // Mono's clipboard hands back no image, so the text branch is used here.
                    Clipboard.SetText("Old Mill");
                    // Opening the Edit menu enables the item from the clipboard's content.
                    ToolStripMenuItem edit = F<ToolStripMenuItem>(MF, "editToolStripMenuItem");
                    // The drop-down is shown and hidden only to run its opening logic.
                    edit.ShowDropDown();
                    edit.HideDropDown();
                });
                // Pasting clipboard text does not place it at once; it creates a temporary object
                // that waits for a click.
                ProgramStart.Click("pasteExternaltoolStripMenuItem");
                ProgramStart.Run(() => Assert.NotNull(m.GetTempObject()));
                // A single click at (150, 150) places the text, whose centre must end up at that
                // map point.
                ProgramStart.Run(() =>
                {
                    PanelCanvas panel = F<PanelCanvas>(MF, "MainPanel");
                    Point s = m.DT.MtS_P(new Point(150, 150));
                    MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, s.X, s.Y, 0);
                    Call(MF, "MainForm_MouseMove", panel, e);
                    Call(MF, "OnMouseDown", panel, e);
                    Call(MF, "OnMouseUp", panel, e);
                    // Because these clicks bypass Clicks, select mode is restored by hand.
                    F<PanelToolBox>(MF, "pnlToolBox").SetGM(PanelToolBox.GuiMode.SELECT);
                    D_Text t = (D_Text)m.GetSelectedDrawingObject();
                    Assert.Equal("Old Mill", t.GetText());
                    Assert.Equal(new Point(150, 150), t.GetCenter());
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void ClusterOfAFilteredObjectAppliesTheFilterOnce()
        {
            Map m = NewMap();
            try
            {
                D_Generic a = RedRect(m, 60, 60);
                ProgramStart.Run(() =>
                {
                    // A transparency filter with its default settings gives the lone square a
                    // centre alpha of 127.
                    a.AddFilter(new F_TrasparencyFilter());
                    int alone = CentreAlpha(a);
                    Assert.Equal(127, alone);
                    var cm = Program.DrawinObjectContextMenu;
                    cm.SetEnables(a);
                    ClickHandler(cm, "DoConvertToClusterCommand_Click");
                    D_Cluster c = (D_Cluster)m.GetLayer(0).GetDrawingObject(0);
                    SelectOnly(m, c);
                    PanelPropertyCluster p = Panel<PanelPropertyCluster>("m_pPanelCluster");
                    // Zero randomness and a single replica across and down make the cluster's
                    // render comparable pixel for pixel with the lone square.
                    foreach (string box in new[] { "txtPosRandomPercentage", "txtSizeRandomPercentage", "txtRotRandomPercentage" })
                        F<NumericTextBox>(p, box).Text = "0";
                    F<NumericTextBox>(p, "txtClusterXReplica").Text = "1";
                    F<NumericTextBox>(p, "txtClusterYReplica").Text = "1";
                    // The cluster carries the one filter, and matching centre alpha shows its
                    // render applies that filter a single time.
                    Assert.Equal(1, c.GetNumOfFilters());
                    Assert.Equal(alone, CentreAlpha(c));
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void MergeWithALightSelectedMergesTheShapesAndKeepsTheLight()
        {
            Map m = NewMap();
            try
            {
                D_Generic a = RedRect(m, 30, 30);
                D_Generic b = RedRect(m, 150, 150);
                // The circle light is drawn last, so it is the only selected object when the
                // squares are added.
                Clicks(PanelToolBox.GuiMode.CIRCLE_LIGHT, new Point(150, 150), new Point(210, 210));
                ProgramStart.Run(() =>
                {
                    DrawingObject light = m.GetSelectedDrawingObject();
                    Assert.IsAssignableFrom<L_Generic>(light);
                    Assert.Same(LayerOf(m, a), LayerOf(m, light));
                    // The light is kept in the selection while both red squares are added.
                    m.SelectObject(a, true); m.SelectObject(b, true); MF.OnChangeSelection();
                });
                ProgramStart.Click("mergeToolStripMenuItem");
                ProgramStart.Run(() =>
                {
                    Layer l = m.GetLayer(0);
                    // Only the two squares are merged; the light stays in the layer below the new
                    // free bitmap.
                    Assert.Equal(2, l.GetNumObjects());
                    Assert.IsAssignableFrom<L_Generic>(l.GetDrawingObject(0));
                    Assert.IsType<D_FreeBitmap>(l.GetDrawingObject(1));
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void DeleteKeyDeletesTheSelectionButNotWhileEditingTheName()
        {
            Map m = NewMap();
            try
            {
                DrawingObject a = DrawRect(30, 30, 60, 60);
                ProgramStart.Run(() =>
                {
                    TextBox name = F<TextBox>(Panel<PanelPropertyCoords>("m_pPanelCoords"), "txtNome");
                    // With the name box active, Delete leaves the object in place.
                    MF.ActiveControl = name;
                    Assert.Same(name, MF.ActiveControl);
                    Call(MF, "MainForm_KeyDown", MF, new KeyEventArgs(Keys.Delete));
                    Assert.NotNull(m.GetLayerFromObject(a));
                    // With the canvas panel active, the same key deletes the selected object.
                    MF.ActiveControl = F<PanelCanvas>(MF, "MainPanel");
                    Call(MF, "MainForm_KeyDown", MF, new KeyEventArgs(Keys.Delete));
                    Assert.Null(m.GetLayerFromObject(a));
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void UndoOfUngroupBringsBackTheGroupWithItsMembersAndLaterStepsLoseNothing()
        {
            Map m = NewMap();
            try
            {
                DrawingObject a = DrawRect(30, 30, 60, 60);
                DrawingObject b = DrawRect(150, 150, 60, 60);
                // b is still selected from drawing it, and a is added, so the group takes both.
                ProgramStart.Run(() => { m.SelectObject(a, true); MF.OnChangeSelection(); });
                ProgramStart.Click("groupToolStripMenuItem");
                // The group's bounds are saved so the restored group can be compared against them.
                Rectangle grouped = ProgramStart.Run(() => m.GetSelectedDrawingObject().GetContainingRectangle());
                ProgramStart.Click("ungroupToolStripMenuItem");
                ProgramStart.Run(() =>
                {
                    Layer l = LayerOf(m, a);
                    // Three undo steps reverse the ungroup and bring back one group with both
                    // members and the same bounds.
                    m.UndoAction(); m.UndoAction(); m.UndoAction();
                    Assert.Equal(1, l.GetNumObjects());
                    D_Group g = Assert.IsType<D_Group>(l.GetDrawingObject(0));
                    Assert.Equal(2, g.GetNumObjects());
                    Assert.Equal(grouped, g.GetContainingRectangle());
                    // Three more steps go back before the grouping, leaving the two rectangles on
                    // their own.
                    m.UndoAction(); m.UndoAction(); m.UndoAction();
                    Assert.Equal(2, l.GetNumObjects());
                });
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void EscFromTheTextToolLetsTheNextClickSelect()
        {
            Map m = NewMap();
            try
            {
                DrawingObject a = DrawRect(30, 30, 60, 60);
                ProgramStart.Run(() => m.UnselectAll());
                // A single TEXT click starts a text without placing it.
                Clicks(PanelToolBox.GuiMode.TEXT, new Point(300, 300));
                // Escape drops the pending text, so the next click selects instead of placing.
                ProgramStart.Run(() => Call(MF, "MainForm_KeyDown", MF, new KeyEventArgs(Keys.Escape)));
                // Point (50, 50) lies inside a, which a select click then picks.
                Clicks(PanelToolBox.GuiMode.SELECT, new Point(50, 50));
                ProgramStart.Run(() => Assert.True(a.IsSelected()));
            }
            finally { CloseMap(); }
        }

        [Fact]
        public void ArrowKeysInAPropertyTextBoxDoNotMoveTheObject()
        {
            Map m = NewMap();
            try
            {
                DrawingObject a = DrawRect(30, 30, 60, 60);
                ProgramStart.Run(() =>
                {
                    // With the name box active, Left is left to the text box and the object keeps
                    // X at 30.
                    MF.ActiveControl = F<TextBox>(Panel<PanelPropertyCoords>("m_pPanelCoords"), "txtNome");
                    Call(MF, "MainForm_KeyDown", MF, new KeyEventArgs(Keys.Left));
                    Assert.Equal(30, a.GetX1());
                    MF.ActiveControl = F<PanelCanvas>(MF, "MainPanel");
                    // With the canvas panel active, one Left press moves the object one unit, from
                    // 30 to 29.
                    Call(MF, "MainForm_KeyDown", MF, new KeyEventArgs(Keys.Left));
                    Assert.Equal(29, a.GetX1());
                });
            }
            finally { CloseMap(); }
        }
    }
}
