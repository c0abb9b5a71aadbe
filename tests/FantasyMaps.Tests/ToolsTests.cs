/*
 * Drives the map editor's Build tools as a user would. Each test opens a new map through OnNewMap,
 * picks a toolbox mode, and feeds positions to MainForm's own non-public mouse and key handlers,
 * reached by reflection in Call. Positions are given in the coordinates the drawing objects report
 * and are converted with m.DT.MtS_P before they become event arguments. Results are read from
 * layer 0, the selection, the temporary object and exported bitmaps. A dialog opened by a click is
 * answered from a timer set up by WhenShown before that click.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FantasyMaps.DrawingClasses;
using FantasyMaps.Lights;
using FantasyMaps.MapClasses;
using Xunit;

namespace FantasyMaps.Tests
{
    /// <summary>
    /// The "Build" toolbox tools, selection and direct manipulation, driven through the main
    /// window's own mouse and key handlers on a new map.
    /// </summary>
    public class ToolsTests
    {
        static MainForm MF { get { return ProgramStart.MainForm; } }

        /// <summary>
        /// The private toolbox field is read again on every use.
        /// </summary>
        static PanelToolBox ToolBox { get { return ProgramStart.Field<PanelToolBox>(MF, "pnlToolBox"); } }

        /// <summary>
        /// Finds a declared instance method of MainForm, public or not, by name and parameter
        /// count, and invokes it on the main form. It throws MissingMethodException if nothing
        /// matches, so a renamed handler fails loudly instead of doing nothing.
        /// </summary>
        static void Call(string method, params object[] args)
        {
            foreach (MethodInfo mi in typeof(MainForm).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                if (mi.Name == method && mi.GetParameters().Length == args.Length) { mi.Invoke(MF, args); return; }
            throw new MissingMethodException(method);
        }

        /// <summary>
        /// Turns a position into mouse arguments for one press of button b with no wheel movement,
        /// converting it with m.DT.MtS_P first.
        /// </summary>
        static MouseEventArgs At(Map m, int x, int y, MouseButtons b)
        {
            Point p = m.DT.MtS_P(x, y);
            return new MouseEventArgs(b, 1, p.X, p.Y, 0);
        }

        /// <summary>
        /// The down and up handlers get a null sender, while the move handler below gets the form's
        /// MainPanel.
        /// </summary>
        static void Down(Map m, int x, int y, MouseButtons b = MouseButtons.Left) { Call("OnMouseDown", null, At(m, x, y, b)); }
        static void Move(Map m, int x, int y, MouseButtons b = MouseButtons.None) { Call("MainForm_MouseMove", ProgramStart.Field<Control>(MF, "MainPanel"), At(m, x, y, b)); }
        static void Up(Map m, int x, int y, MouseButtons b = MouseButtons.Left) { Call("OnMouseUp", null, At(m, x, y, b)); }
        /// <summary>
        /// The move comes first, so the handlers know where the pointer is before the press.
        /// </summary>
        static void Click(Map m, int x, int y) { Move(m, x, y); Down(m, x, y); Up(m, x, y); }
        static void Key(Keys k) { Call("MainForm_KeyDown", null, new KeyEventArgs(k)); }

        /// <summary>Runs the job on a new map of the main window, then closes that map.</summary>
        static void OnNewMap(Action<Map> job)
        {
            // The menu click is made outside Run; the map it creates is then the form's current
            // canvas.
            ProgramStart.Click("createNewMapToolStripMenuItem");
            ProgramStart.Run(() =>
            {
                Map m = (Map)MF.GetCurrentCanvas();
                // With snap off, each click lands exactly where it is given, so positions can be
                // asserted.
                m.SetSnaptoGrid(false);
                // The toolbox shows its sub-panel for the new map when it paints.
                ToolBox.Refresh();
                try { job(m); }
                finally
                {
                    // The finally block always resets the tool to SELECT, clears Changed so no
                    // save question appears, and closes the map, even when the job fails.
                    ToolBox.SelectMode(PanelToolBox.GuiMode.SELECT);
                    m.Changed = false;
                    ProgramStart.Field<ToolStripMenuItem>(MF, "closeMapToolStripMenuItem").PerformClick();
                }
            });
        }

        /// <summary>
        /// Every inserted object lands in layer 0.
        /// </summary>
        static Layer L(Map m) { return m.GetLayer(0); }

        [Theory]
        [InlineData(PanelToolBox.GuiMode.LINE, typeof(D_Line), 2)]
        [InlineData(PanelToolBox.GuiMode.LINE_FILLED, typeof(D_FilledLine), 2)]
        [InlineData(PanelToolBox.GuiMode.RECT, typeof(D_Rectangle), 2)]
        [InlineData(PanelToolBox.GuiMode.ELLIPSE, typeof(D_Ellipse), 2)]
        [InlineData(PanelToolBox.GuiMode.PIE, typeof(D_Pie), 3)]
        [InlineData(PanelToolBox.GuiMode.TEXT, typeof(D_Text), 2)]
        [InlineData(PanelToolBox.GuiMode.GRID, typeof(D_Grid), 2)]
        [InlineData(PanelToolBox.GuiMode.RECT_LIGHT, typeof(L_Rectangular), 2)]
        [InlineData(PanelToolBox.GuiMode.CIRCLE_LIGHT, typeof(L_Circular), 2)]
        [InlineData(PanelToolBox.GuiMode.CONE_LIGHT, typeof(L_Pie), 3)]
        public void ToolInsertsItsObjectAfterItsClicks(PanelToolBox.GuiMode mode, Type type, int clicks)
        {
            OnNewMap(m =>
            {
                ToolBox.SelectMode(mode);
                Point[] pts = { new Point(100, 100), new Point(300, 220), new Point(150, 300) };
                for (int i = 0; i < clicks; i++)
                {
                    // Before each click the layer must still be empty, or there may be no layer at
                    // all yet, which counts as zero.
                    Assert.Equal(0, m.GetNumLayers() == 0 ? 0 : L(m).GetNumObjects());
                    Click(m, pts[i].X, pts[i].Y);
                    // The move after each click drives the preview to the next spot, as a real
                    // pointer would.
                    Move(m, pts[i].X + 10, pts[i].Y + 10);
                }
                // Text (its first click drops it under the pointer, the second places it) is cloned
                // on insertion and stays ready for the next click until Esc.
                Assert.Equal(mode == PanelToolBox.GuiMode.TEXT, m.GetTempObject() != null);
                Key(Keys.Escape);
                Assert.Null(m.GetTempObject());
                Assert.Equal(1, L(m).GetNumObjects());
                DrawingObject o = L(m).GetDrawingObject(0);
                Assert.IsType(type, o);
                // The cone light keeps only its apex and radius.
                Assert.True(o.GetContainingRectangle().Contains(new Point(101, 101)) || o is D_Text || o.GetRadius() > 200);
                // Redrawing checks that the inserted object draws without throwing.
                Call("RedrawMap");
            });
        }

        /// <summary>Polygon-like tools: clicking the first point again closes the shape.</summary>
        [Theory]
        [InlineData(PanelToolBox.GuiMode.POLY, typeof(D_Polygon))]
        [InlineData(PanelToolBox.GuiMode.BRANCHES, typeof(D_Branches))]
        [InlineData(PanelToolBox.GuiMode.BRANCHES_FILLED, typeof(D_FilledBranches))]
        [InlineData(PanelToolBox.GuiMode.POLY_FILLED, typeof(D_Wall))]
        public void PolygonToolClosesOnItsFirstPoint(PanelToolBox.GuiMode mode, Type type)
        {
            OnNewMap(m =>
            {
                ToolBox.SelectMode(mode);
                // The fourth point repeats the first, which closes the shape.
                foreach (Point p in new[] { new Point(100, 100), new Point(300, 100), new Point(300, 300), new Point(100, 100) })
                {
                    Move(m, p.X, p.Y);
                    Click(m, p.X, p.Y);
                }
                Assert.Null(m.GetTempObject());
                Assert.Equal(1, L(m).GetNumObjects());
                DrawingObject o = L(m).GetDrawingObject(0);
                Assert.IsType(type, o);
                // The closed shape's bounds must hold the whole square spanned by its corners.
                Assert.True(o.GetContainingRectangle().Contains(new Rectangle(100, 100, 200, 200)));
                Call("RedrawMap");
            });
        }

        static T OpenForm<T>() where T : Form
        {
            // This returns only a visible form, so a dialog that exists but is not yet shown is
            // skipped.
            foreach (Form f in Application.OpenForms)
                if (f is T && f.Visible) return (T)f;
            return null;
        }

        /// <summary>Runs the action on the first shown dialog of type T, from a timer, while the
        /// program's thread waits in ShowDialog.</summary>
        static void WhenShown<T>(Action<T> act) where T : Form
        {
            // The Timer here is the Windows Forms one, whose Tick runs on the program's own
            // message loop, which keeps running while ShowDialog waits. It has to be started
            // before the click that opens the dialog.
            Timer t = new Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                T f = OpenForm<T>();
                if (f == null) return;
                // The timer is stopped and disposed before act runs, so act runs once even if the
                // dialog stays open.
                t.Stop(); t.Dispose();
                act(f);
            };
            t.Start();
        }

        [Fact]
        public void WallConfigurationButtonSetsTheNextWall()
        {
            OnNewMap(m =>
            {
                object objects = ProgramStart.Field<object>(ToolBox, "ObjectsPanel");
                WhenShown<frmWallConfiguration>(f =>
                {
                    ProgramStart.Field<NumericTextBox>(f, "txtWallWidth").Text = "17";
                    ProgramStart.Field<Button>(f, "btnOk").PerformClick();
                });
                // The wall configuration dialog is answered by the timer set above, with width 17.
                ProgramStart.Field<Button>(objects, "btnWallConfig").PerformClick();

                ToolBox.SelectMode(PanelToolBox.GuiMode.POLY_FILLED);
                // Three clicks with the last on the first point close a wall, which must take the
                // width set in the dialog.
                foreach (Point p in new[] { new Point(100, 100), new Point(300, 100), new Point(100, 100) })
                    Click(m, p.X, p.Y);
                Assert.Equal(17, ((D_Wall)L(m).GetDrawingObject(0)).FillSize);
            });
        }

        static D_Polygon Triangle(Map m)
        {
            ToolBox.SelectMode(PanelToolBox.GuiMode.POLY);
            foreach (Point p in new[] { new Point(100, 100), new Point(300, 100), new Point(300, 300), new Point(100, 100) })
                Click(m, p.X, p.Y);
            // This relies on the inserted polygon being left selected.
            return (D_Polygon)m.GetSelectedDrawingObject();
        }

        [Fact]
        public void PolygonPointsAreAddedDeletedAndContinued()
        {
            OnNewMap(m =>
            {
                ToolBox.SelectMode(PanelToolBox.GuiMode.LINE);
                // A line is inserted first, so the polygon sits at position 1 of the layer.
                Click(m, 400, 400); Click(m, 450, 450);
                D_Polygon poly = Triangle(m);
                Assert.Equal(1, L(m).GetDrawingObjectPos(poly));
                int n = poly.GetNumOfPoints();

                ToolBox.SelectMode(PanelToolBox.GuiMode.POLY_ADD);
                // (200, 100) is the midpoint of the top edge from (100, 100) to (300, 100), so
                // POLY_ADD inserts a vertex there. POLY_DEL then removes that same vertex.
                Click(m, 200, 100);
                Assert.Equal(n + 1, poly.GetNumOfPoints());

                ToolBox.SelectMode(PanelToolBox.GuiMode.POLY_DEL);
                Click(m, 200, 100);
                Assert.Equal(n, poly.GetNumOfPoints());

                // Continue: the polygon is taken out as the temporary object, gets more points
                // and goes back to its own layer slot.
                m.SelectObject(poly);
                // Moving the polygon from position 1 to 0 shows that continuing brings it back to
                // its own slot, not to the end.
                L(m).MoveUpObject(1);
                Assert.Equal(0, L(m).GetDrawingObjectPos(poly));
                ToolBox.SelectMode(PanelToolBox.GuiMode.POLY_CONT);
                Click(m, 150, 350);
                Assert.Same(poly, m.GetTempObject());
                // Continuing switches the tool to POLY, and clicking the first point again closes
                // the polygon.
                Assert.Equal(PanelToolBox.GuiMode.POLY, ToolBox.GetGM());
                Click(m, 100, 100);
                Assert.Null(m.GetTempObject());
                Assert.Equal(0, L(m).GetDrawingObjectPos(poly));
                Assert.True(poly.GetNumOfPoints() > n);

                // The next insertion is not sent to the continued polygon's slot.
                ToolBox.SelectMode(PanelToolBox.GuiMode.RECT);
                Click(m, 20, 20); Click(m, 40, 40);
                // The rectangle is appended at position 2, after the line.
                Assert.Equal(3, L(m).GetNumObjects());
                Assert.IsType<D_Rectangle>(L(m).GetDrawingObject(2));
            });
        }

        [Theory]
        [InlineData(PanelToolBox.GuiMode.IMAGE)]
        [InlineData(PanelToolBox.GuiMode.IMAGE_GRID)]
        public void ImageFromTheDatabaseIsPlacedUntilEsc(PanelToolBox.GuiMode mode)
        {
            OnNewMap(m =>
            {
                ToolBox.SelectMode(mode);
                // The handler is set before the first click, which opens the database dialog.
                WhenShown<frmImageDatabase>(f =>
                {
                    TreeView tv = ProgramStart.Field<TreeView>(f, "trvFolderView");
                    // Follows first children down to the first leaf and selects it.
                    TreeNode leaf = tv.Nodes[0];
                    while (leaf.Nodes.Count > 0) leaf = leaf.Nodes[0];
                    tv.SelectedNode = leaf;
                    ProgramStart.Field<Button>(f, "btnSelect").PerformClick();
                });
                // The click that opens the database only starts the preview; each later click
                // places a copy.
                Click(m, 100, 100);
                Click(m, 200, 200);
                Click(m, 300, 300);
                Key(Keys.Escape);
                // Three clicks give two objects: the first click only starts the preview, and the
                // later two each place a copy.
                Assert.Equal(2, L(m).GetNumObjects());
                D_Rectangle r = (D_Rectangle)L(m).GetDrawingObject(1);
                Assert.Equal(DrawingObject.FILL_STYLE.Texture, r.FillStyle);
                if (mode == PanelToolBox.GuiMode.IMAGE_GRID)
                    Assert.Equal(m.GetGridSize() + 1, r.Width);
                Call("RedrawMap");
            });
        }

        static Color PixelAt(Map m, int x, int y)
        {
            // Exports the whole map into a bitmap the size of the map, reads one pixel, and
            // disposes the bitmap.
            using (Bitmap b = new Bitmap(m.GetWidth(), m.GetHeight()))
            {
                m.ExportTo(b);
                return b.GetPixel(x, y);
            }
        }

        [Theory]
        [InlineData(PanelToolBox.GuiMode.PAINT, typeof(D_FreeBitmap))]
        [InlineData(PanelToolBox.GuiMode.PAINT_RENDER, typeof(D_RenderBitmap))]
        public void PaintThenEraseWithTheBrush(PanelToolBox.GuiMode mode, Type type)
        {
            OnNewMap(m =>
            {
                object objects = ProgramStart.Field<object>(ToolBox, "ObjectsPanel");
                // The brush size is set through the panel's text box, as a user would type it.
                ProgramStart.Field<NumericTextBox>(objects, "txtBrushSize").Text = "20";
                // A render bitmap shows its fill (white by default) through the stroke.
                m.SetBackColor(Color.Gray);
                // The reference colour is read before anything is painted.
                Color white = PixelAt(m, 200, 200);
                ToolBox.SelectMode(mode);
                // Paints a stroke along y = 200 from x 100 to 300.
                Down(m, 100, 200); Move(m, 200, 200, MouseButtons.Left); Move(m, 300, 200, MouseButtons.Left); Up(m, 300, 200);
                Assert.Equal(1, L(m).GetNumObjects());
                Assert.IsType(type, L(m).GetDrawingObject(0));
                Assert.NotEqual(white.ToArgb(), PixelAt(m, 200, 200).ToArgb());
                // 15 px below the stroke, with brush size 20, stays unpainted.
                Assert.Equal(white.ToArgb(), PixelAt(m, 200, 215).ToArgb());
                // A stroke above grows the bitmap upwards; what is painted stays in place.
                Down(m, 250, 120); Move(m, 250, 150, MouseButtons.Left); Up(m, 250, 150);
                Assert.NotEqual(white.ToArgb(), PixelAt(m, 280, 200).ToArgb());
                Assert.NotEqual(white.ToArgb(), PixelAt(m, 250, 125).ToArgb());
                Assert.Equal(white.ToArgb(), PixelAt(m, 280, 125).ToArgb());

                ToolBox.SelectMode(PanelToolBox.GuiMode.ERASE);
                m.SelectObject(L(m).GetDrawingObject(0));
                // Erasing at (200, 200) on the selected bitmap restores that spot, while paint
                // farther along the stroke stays.
                Down(m, 200, 200); Up(m, 200, 200);
                Assert.Equal(white.ToArgb(), PixelAt(m, 200, 200).ToArgb());
                Assert.NotEqual(white.ToArgb(), PixelAt(m, 280, 200).ToArgb());
            });
        }

        [Fact]
        public void ShowSwitchHidesTheLights()
        {
            OnNewMap(m =>
            {
                object objects = ProgramStart.Field<object>(ToolBox, "ObjectsPanel");
                CheckBox show = ProgramStart.Field<CheckBox>(objects, "chkShowLights");
                Assert.True(m.ShowEmbeddedObjects);
                // Control.OnClick is protected, so it is invoked by reflection. A click toggles
                // the check box, and the map's ShowEmbeddedObjects must follow it both ways.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(show, new object[] { EventArgs.Empty });
                Assert.False(show.Checked);
                Assert.False(m.ShowEmbeddedObjects);
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(show, new object[] { EventArgs.Empty });
                Assert.True(m.ShowEmbeddedObjects);
            });
        }

        static int Lit(Map m, int x, int y)
        {
            using (Bitmap b = new Bitmap(m.GetWidth(), m.GetHeight()))
            {
                // Exports the map with both extra flags on and returns the red channel at one
                // pixel.
                m.ExportTo(b, true, true);
                return b.GetPixel(x, y).R;
            }
        }

        /// <summary>Each light kind lights a dark map in its area; hidden (tree checkbox), it
        /// lights nothing.</summary>
        [Theory]
        [InlineData(PanelToolBox.GuiMode.RECT_LIGHT)]
        [InlineData(PanelToolBox.GuiMode.CIRCLE_LIGHT)]
        [InlineData(PanelToolBox.GuiMode.CONE_LIGHT)]
        [InlineData(PanelToolBox.GuiMode.RECT_LIGHT, true)]
        public void LightLightsTheRenderUnlessHidden(PanelToolBox.GuiMode mode, bool fromTheLowerRight = false)
        {
            OnNewMap(m =>
            {
                m.SetLightness(-80);
                // The unlit value at (300, 300) is the baseline for every check that follows.
                int dark = Lit(m, 300, 300);
                ToolBox.SelectMode(mode);
                // Rectangle 200..400; circle about (200,200) radius 100; cone from (200,200)
                // sweeping from east to south.
                if (fromTheLowerRight) { Click(m, 400, 400); Click(m, 200, 200); }
                else { Click(m, 200, 200); Click(m, 400, 400); }
                if (mode == PanelToolBox.GuiMode.CONE_LIGHT)
                    Click(m, 200, 400);
                L_Generic light = (L_Generic)L(m).GetDrawingObject(0);
                // (300, 300) must come out more than 20 brighter than it was unlit.
                Assert.True(Lit(m, 300, 300) > dark + 20);
                if (light is L_Pie)
                {
                    // a click inside the cone hits it, one beside it misses; the second point
                    // dragged past the third turns the cone the long way round, as it lights
                    Assert.True(light.HitTest(m.DT, 300, 340));
                    Assert.False(light.HitTest(m.DT, 340, 300));
                    // The second point at (100, 373) lies beyond the third, so the cone now covers
                    // (300, 200), which it did not before.
                    light.SetSecondPoint(new Point(100, 373));
                    Assert.True(light.HitTest(m.DT, 300, 200));
                }
                m.SetObjectInvisible(L(m), light, true);
                // Once the light is hidden, the pixel must return to exactly the unlit value.
                Assert.Equal(dark, Lit(m, 300, 300));
            });
        }

        [Fact]
        public void LightBrightensADarkenedTransparentMap()
        {
            OnNewMap(m =>
            {
                m.SetBackgroundStyle(Canvas.BackgroundStyle.Transparent);
                m.SetLightness(-15);
                ToolBox.SelectMode(PanelToolBox.GuiMode.CIRCLE_LIGHT);
                Click(m, 200, 200); Click(m, 400, 400);
                using (Bitmap b = new Bitmap(m.GetWidth(), m.GetHeight()))
                using (Bitmap onWhite = new Bitmap(m.GetWidth(), m.GetHeight()))
                {
                    m.ExportTo(b, true, true);
                    // Drawing the export onto white turns transparency into visible brightness, so
                    // red values can be compared. (300, 300) under the light must be brighter than
                    // (550, 550).
                    using (Graphics g = Graphics.FromImage(onWhite)) { g.Clear(Color.White); g.DrawImage(b, 0, 0); }
                    Assert.True(onWhite.GetPixel(300, 300).R > onWhite.GetPixel(550, 550).R);
                }
            });
        }

        static D_Rectangle Rect(Map m, int x1, int y1, int x2, int y2)
        {
            ToolBox.SelectMode(PanelToolBox.GuiMode.RECT);
            Click(m, x1, y1); Click(m, x2, y2);
            // The newest object is the last one in the layer.
            return (D_Rectangle)L(m).GetDrawingObject(L(m).GetNumObjects() - 1);
        }

        [Fact]
        public void SelectByClickCtrlClickAndRubberBandBothWays()
        {
            OnNewMap(m =>
            {
                D_Rectangle a = Rect(m, 100, 100, 200, 200);
                D_Rectangle b = Rect(m, 300, 300, 400, 400);
                ToolBox.SelectMode(PanelToolBox.GuiMode.SELECT);
                m.UnselectAll();
                // (150, 150) lies inside a only, so a click selects a alone.
                Click(m, 150, 150);
                Assert.Same(a, m.GetSelectedDrawingObject());
                Assert.Equal(1, m.GetNumSelectedObjects());
                // Ctrl+click: OnMouseUp passes IsControlDown() as AddSelection.
                Assert.True(m.Select(m.DT, 350, 350, true));
                Assert.Equal(2, m.GetNumSelectedObjects());

                ToolBox.SelectMode(PanelToolBox.GuiMode.SELECT_RECT);
                m.UnselectAll();
                // Left to right: what the band touches.
                Down(m, 150, 150); Move(m, 350, 350, MouseButtons.Left); Up(m, 350, 350);
                Assert.Equal(2, m.GetNumSelectedObjects());
                m.UnselectAll();
                // Right to left: only what the band holds whole.
                Down(m, 450, 450); Move(m, 250, 250, MouseButtons.Left); Up(m, 250, 250);
                Assert.Equal(1, m.GetNumSelectedObjects());
                Assert.Same(b, m.GetSelectedDrawingObject());
            });
        }

        [Fact]
        public void DragMovesResizesAndRotatesByHandles()
        {
            OnNewMap(m =>
            {
                D_Rectangle r = Rect(m, 100, 100, 200, 200);
                ToolBox.SelectMode(PanelToolBox.GuiMode.SELECT);
                m.SelectObject(r);
                // Lower-right handle: resize.
                Down(m, 200, 200); Move(m, 250, 230, MouseButtons.Left); Up(m, 250, 230);
                Assert.Equal(new Rectangle(100, 100, 150, 130), new Rectangle(r.GetX1(), r.GetY1(), r.Width, r.Height));
                // Inside: move.
                Down(m, 120, 120); Move(m, 140, 150, MouseButtons.Left); Up(m, 140, 150);
                Assert.Equal(new Point(120, 130), new Point(r.GetX1(), r.GetY1()));
                // Right button on a handle: a forced move, not a resize.
                Down(m, 270, 260, MouseButtons.Right); Move(m, 280, 270, MouseButtons.Right); Up(m, 280, 270, MouseButtons.Right);
                Assert.Equal(new Rectangle(130, 140, 150, 130), new Rectangle(r.GetX1(), r.GetY1(), r.Width, r.Height));
                // This drags back by (-10, -10), so the rectangle is again at (120, 130) before
                // the rotation.
                Down(m, 280, 270, MouseButtons.Right); Move(m, 270, 260, MouseButtons.Right); Up(m, 270, 260, MouseButtons.Right);
                // Centre circle: rotate.
                Point c = new Point(120 + 75, 130 + 65);
                Down(m, c.X, c.Y); Move(m, c.X + 30, c.Y + 5, MouseButtons.Left); Up(m, c.X + 30, c.Y + 5);
                Assert.NotEqual(0, r.Angle);
                // Rotating must turn the rectangle without moving its stored corner.
                Assert.Equal(new Point(120, 130), new Point(r.GetX1(), r.GetY1()));
            });
        }

        [Fact]
        public void PolygonDragMovesOnTheGridAndVertexZeroKeepsItClosed()
        {
            OnNewMap(m =>
            {
                D_Polygon poly = Triangle(m);
                m.SetGridSize(50);
                m.SetSnaptoGrid(true);
                ToolBox.SelectMode(PanelToolBox.GuiMode.SELECT);
                // Inside: the shape moves, its vertices stay on the grid.
                Down(m, 250, 150); Move(m, 280, 180, MouseButtons.Left); Up(m, 280, 180);
                Assert.Equal(new Point(150, 150), poly.GetFirstPoint());
                Assert.Equal(new Point(350, 150), poly.GetXY_N(1));
                // Vertex 0 of a closed shape drags its closing copy along.
                Down(m, 150, 150); Move(m, 100, 100, MouseButtons.Left); Up(m, 100, 100);
                Assert.Equal(new Point(100, 100), poly.GetFirstPoint());
                // Dragging vertex 0 back to (100, 100) must move the closing last point with it.
                Assert.Equal(poly.GetFirstPoint(), poly.GetLastPoint());
            });
        }

        [Fact]
        public void ArrowsMoveShiftArrowsResizeCtrlRRotates()
        {
            OnNewMap(m =>
            {
                D_Rectangle r = Rect(m, 100, 100, 200, 150);
                m.SelectObject(r);
                ToolBox.SelectMode(PanelToolBox.GuiMode.SELECT);
                // Each arrow moves by one pixel: (100, 100) becomes (101, 101).
                Key(Keys.Right); Key(Keys.Down);
                Assert.Equal(new Point(101, 101), new Point(r.GetX1(), r.GetY1()));
                // Shift+arrow: MainForm_KeyDown passes ModifierKeys on.
                m.MoveSelectedObjects(Keys.Right, Keys.Shift);
                // Shift+Right widens by one pixel instead of moving, from 100 to 101.
                Assert.Equal(101, r.Width);
                // Ctrl+R: MainForm_KeyDown calls RotateCommand.
                m.RotateCommand(false);
                // One rotation step turns the rectangle by 90 degrees.
                Assert.Equal(90, r.Angle);
            });
        }
    }
}
