/*
 * Exercises the Terrain canvas end to end: each test opens a terrain in the running main form,
 * usually seeds a Voronoi lattice with SeedFlat, acts on it through Terrain methods or MainForm
 * handlers, and then checks the private point, triangle and bitmap state that the helpers read by
 * reflection through ProgramStart.Field. Work on the form and terrain goes through
 * ProgramStart.Run, while the waits for the painter's bitmap poll from the test itself. Every
 * terrain a test opens is closed again through CloseTerrain, in most tests from a finally block.
 * The 3D view angles and zoom are static, so the test that changes them restores them the same
 * way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FantasyMaps.DrawingClasses;
using FantasyMaps.MapClasses;
using Xunit;

namespace FantasyMaps.Tests
{
    /// <summary>
    /// The Terrain menu and toolbox jobs, run on terrains opened in the started program the way
    /// MainForm's handlers open them (the dialogs' OK values are passed in directly).
    /// </summary>
    public class TerrainTests
    {
        /// <summary>
        /// Builds the terrain inside ProgramStart.Run and returns it through Run, so the caller
        /// holds the same object the form shows.
        /// </summary>
        static Terrain OpenTerrain(Size size, int min, int max)
        {
            Program.TERRAI_ENABLED = true;
            MainForm mf = ProgramStart.MainForm;
            return ProgramStart.Run(() =>
            {
                // as createNewTerrainToolStripMenuItem_Click after frmTerrainSize's OK
                Terrain t = new Terrain(size);
                t.MinHeight = min;
                t.MaxHeight = max;
                mf.AddCanvas(t);
                // This has to come after AddCanvas, because SetCurrent looks the canvas up by its
                // position in LoadedCanvas.
                SetCurrent(mf, t);
                return t;
            });
        }

        /// <summary>
        /// Invokes MainForm's non-public SetCurrentCanvas by reflection, passing the canvas's index
        /// in the private LoadedCanvas list. The canvas must already have been added; otherwise
        /// IndexOf yields -1 and that is what gets passed.
        /// </summary>
        static void SetCurrent(MainForm mf, Canvas c)
        {
            List<Canvas> loaded = ProgramStart.Field<List<Canvas>>(mf, "LoadedCanvas");
            typeof(MainForm).GetMethod("SetCurrentCanvas", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(mf, new object[] { loaded.IndexOf(c) });
        }

        /// <summary>
        /// Closes the terrain through the Terrain menu. Inside Run it clears Changed and makes the
        /// terrain current, so the menu click that follows finds this terrain and asks nothing. The
        /// click itself is made through ProgramStart.Click, outside Run.
        /// </summary>
        static void CloseTerrain(Terrain t)
        {
            ProgramStart.Run(() =>
            {
                t.Changed = false; // no "save changes?" question
                SetCurrent(Program.MF, t);
            });
            ProgramStart.Click("closeTerrainToolStripMenuItem");
        }

        /// <summary>Seeds a grid (as frmTerrainVoronoiSeedConfig's OK) and makes it flat at height h.</summary>
        static void SeedFlat(Terrain t, int w, int h, int height)
        {
            ProgramStart.Run(() =>
            {
                // The order matters: grid size and deviation must be set before
                // GenerateVoronoiDiagram builds the points and triangles from them. Equal lower
                // and upper bounds in the white-noise call give every point the same height, which
                // later checks compare against exactly.
                t.SetVoronoiGridSize(new Size(w, h));
                t.SetVoronoiDev(20, 20);
                t.GenerateVoronoiDiagram();
                t.CreateRandomVoronoiPointsWhite(height, height);
            });
        }

        static TerrainVoronoiDiagram Diagram(Terrain t)
        {
            // Every helper below starts from this private vd field of the terrain.
            return ProgramStart.Field<TerrainVoronoiDiagram>(t, "vd");
        }

        static List<VoronoiPoint> Points(Terrain t)
        {
            // Copies the values of the private SortedList, so the list comes out in key order. The
            // save test compares two terrains index by index and relies on that order.
            List<VoronoiPoint> l = new List<VoronoiPoint>();
            foreach (DictionaryEntry de in ProgramStart.Field<SortedList>(Diagram(t), "m_lVoronoiPoints"))
                l.Add((VoronoiPoint)de.Value);
            return l;
        }

        static List<VoronoiTriangle> Triangles(Terrain t)
        {
            // This returns the diagram's own list, not a copy, so a poll over it sees triangles
            // that are filled in later.
            return ProgramStart.Field<List<VoronoiTriangle>>(Diagram(t), "m_lTriangleList");
        }

        /// <summary>Waits until the painter thread has published a rendering whose pixel at p is c.</summary>
        static void WaitRenderedPixel(Terrain t, Point p, Color c)
        {
            // Polls every 100 ms for up to 30 seconds. The last colour read is kept so that a
            // failure message shows how far the rendering got.
            DateTime limit = DateTime.Now.AddSeconds(30);
            Color last = Color.Empty;
            while (DateTime.Now < limit)
            {
                // The field is read again on every round. It is null until a first rendering
                // exists, and a later rendering may be a different bitmap.
                Bitmap b = ProgramStart.Field<Bitmap>(Diagram(t), "m_bVoronoiBitmap");
                if (b != null)
                {
                    last = b.GetPixel(p.X, p.Y);
                    // Colours are compared through ToArgb, because Color equality also compares
                    // names, and a colour from GetPixel never matches a named colour such as
                    // Color.Red.
                    if (last.ToArgb() == c.ToArgb())
                        return;
                }
                Thread.Sleep(100);
            }
            Assert.Fail("rendered pixel " + last + " never became " + c);
        }

        [Fact]
        public void NewTerrainOpensATabAndCloseStopsItsPainter()
        {
            MainForm mf = ProgramStart.MainForm;
            Terrain t = OpenTerrain(new Size(240, 160), -500, 4000);
            // The painter Thread is fetched while the terrain is open, so the same object can
            // still be checked after the terrain is gone.
            Thread painter = ProgramStart.Field<Thread>(Diagram(t), "paintingThread");
            ProgramStart.Run(() =>
            {
                Assert.Same(t, mf.GetCurrentCanvas());
                Assert.Equal(new Size(240, 160), t.GetSize());
                Assert.Equal(-500, t.MinHeight);
                Assert.Equal(4000, t.MaxHeight);
            });
            Assert.True(painter.IsAlive);

            CloseTerrain(t);

            // After closing, the terrain must no longer be among the form's loaded canvases, and
            // the check right after requires its painter to have stopped.
            ProgramStart.Run(() => Assert.DoesNotContain(t, ProgramStart.Field<List<Canvas>>(mf, "LoadedCanvas")));
            Assert.False(painter.IsAlive);
        }

        [Fact]
        public void SeedVoronoiBuildsAJitteredGridOfPointsAndTwoTrianglesPerCell()
        {
            Terrain t = OpenTerrain(new Size(200, 150), -1000, 3000);
            try
            {
                SeedFlat(t, 8, 6, 1);
                List<VoronoiPoint> pts = Points(t);
                // An 8 by 6 request yields a lattice two points larger each way, 10 columns of 8
                // points, so 80 points.
                Assert.Equal(10 * 8, pts.Count);
                // The 10 by 8 lattice has 9 by 7 = 63 cells, and each is split into two triangles:
                // 126.
                Assert.Equal(2 * 9 * 7, Triangles(t).Count);
                // Lattice spacing is the size divided by the number of gaps: 200/9 ≈ 22.2 px
                // across and 150/7 ≈ 21.4 px down.
                double sx = 200 / 9.0, sy = 150 / 7.0;
                foreach (VoronoiPoint vp in pts)
                {
                    // Ids run down each column first: id = column * 8 + row. For example, id 19 is
                    // column 2, row 3, nominally at (44.4, 64.3).
                    int column = vp.id / 8, row = vp.id % 8;
                    // The allowed jitter is a tenth of the spacing either way, plus one pixel for
                    // rounding. For column 2, x must lie between about 41.2 and 47.7.
                    Assert.InRange(vp.GetX1(), column * sx - sx * 0.1 - 1, column * sx + sx * 0.1 + 1);
                    Assert.InRange(vp.GetY1(), row * sy - sy * 0.1 - 1, row * sy + sy * 0.1 + 1);
                }
                // No triangle may use the same point twice.
                foreach (VoronoiTriangle vt in Triangles(t))
                    Assert.NotEqual(vt.p1, vt.p2);
            }
            finally { CloseTerrain(t); }
        }

        [Fact]
        public void GrowVoronoiSetsHeightsByWhiteNormalAndFractalNoise()
        {
            Terrain t = OpenTerrain(new Size(200, 150), -1000, 3000);
            try
            {
                SeedFlat(t, 8, 6, 1);

                ProgramStart.Run(() => t.CreateRandomVoronoiPointsWhite(100, 200));
                // 200 is never reached, so the upper bound of the white-noise call is exclusive.
                Assert.All(Points(t), vp => Assert.InRange(vp.OriginalHeight, 100, 199));

                ProgramStart.Run(() => t.CreateRandomVoronoiPointsNormal(500, 10));
                // The mean of the 80 heights is built by adding each height divided by 80. With a
                // spread of 10, every point must lie within ten spreads of 500, and the mean
                // within 10 of it.
                double mean = 0;
                foreach (VoronoiPoint vp in Points(t))
                {
                    Assert.InRange(vp.OriginalHeight, 400, 600);
                    mean += vp.OriginalHeight / 80.0;
                }
                Assert.InRange(mean, 490, 510);

                ProgramStart.Run(() => t.CreateRandomVoronoiPointsFractal(100, 100, 4, 200, 50));
                HashSet<int> heights = new HashSet<int>();
                foreach (VoronoiPoint vp in Points(t))
                {
                    // Whatever the fractal settings, heights stay between the terrain's MinHeight
                    // and MaxHeight. More than 10 distinct values among 80 shows that they vary.
                    Assert.InRange(vp.OriginalHeight, -1000, 3000);
                    heights.Add(vp.OriginalHeight);
                }
                Assert.True(heights.Count > 10);
            }
            finally { CloseTerrain(t); }
        }

        [Fact]
        public void BrushesChangeHeightsOnlyWithinTheirRadiusAndTheRectangleSelection()
        {
            Terrain t = OpenTerrain(new Size(200, 150), -1000, 3000);
            try
            {
                // Everything starts at exactly 1000, so any change a brush makes is visible
                // against that value.
                SeedFlat(t, 8, 6, 1000);
                Point c = new Point(100, 75);
                Func<VoronoiPoint, double> dist = vp => DrawTrasformation.P2P_Distance(c, vp.GetXY1());

                ProgramStart.Run(() => t.RaiseTerrain(c, 30, 200));
                // Points inside radius 30 may stay at 1000, but none may drop. Every point outside
                // must be untouched, and the next line requires at least one point to have risen.
                Assert.All(Points(t), vp => Assert.True(dist(vp) <= 30 ? vp.OriginalHeight >= 1000 : vp.OriginalHeight == 1000));
                Assert.Contains(Points(t), vp => vp.OriginalHeight > 1000);

                ProgramStart.Run(() => t.SetWater(c, 30));
                // SetWater puts every point within the radius below 0 and leaves the rest at 1000.
                Assert.All(Points(t), vp => Assert.True(dist(vp) <= 30 ? vp.OriginalHeight < 0 : vp.OriginalHeight == 1000));

                ProgramStart.Run(() => t.SetTerrain(c, 30));
                // SetTerrain must bring the points just put under water back to at least 1000, so
                // every point on the map passes.
                Assert.All(Points(t), vp => Assert.True(vp.OriginalHeight >= 1000));

                ProgramStart.Run(() => t.BlurTerrain(c, 30));
                // Blur and sharpen are only checked for leaving everything outside the radius at
                // 1000.
                Assert.All(Points(t), vp => Assert.True(dist(vp) <= 30 || vp.OriginalHeight == 1000));
                ProgramStart.Run(() => t.SharpenTerrain(c, 30, 400));
                Assert.All(Points(t), vp => Assert.True(dist(vp) <= 30 || vp.OriginalHeight == 1000));

                // a rectangle selection on the left half limits a brush covering the whole map
                Dictionary<int, int> before = new Dictionary<int, int>();
                // The snapshot is taken in the same Run, after the selection is made and just
                // before the brush, so it holds the heights the brush starts from.
                ProgramStart.Run(() =>
                {
                    t.SelectRect(t.DT, new Rectangle(0, 0, 60, 150), false);
                    foreach (VoronoiPoint vp in Points(t))
                        before[vp.id] = vp.OriginalHeight;
                    // Radius 500 from (100, 75) covers the whole map, since the farthest corner,
                    // (0, 0), is only √(100² + 75²) = 125 away. Only the selection can limit this
                    // brush.
                    t.LowerTerrain(c, 500, 300);
                });
                // The selected points are read back from the diagram's private list. Selected
                // points may only drop, unselected ones must keep their snapshot height, and at
                // least one selected point must actually drop.
                List<VoronoiPoint> selected = ProgramStart.Field<List<VoronoiPoint>>(Diagram(t), "m_lSelectedPointList");
                Assert.NotEmpty(selected);
                foreach (VoronoiPoint vp in Points(t))
                {
                    if (selected.Contains(vp))
                        Assert.True(vp.OriginalHeight <= before[vp.id]);
                    else
                        Assert.Equal(before[vp.id], vp.OriginalHeight);
                }
                Assert.Contains(selected, vp => vp.OriginalHeight < before[vp.id]);
            }
            finally { CloseTerrain(t); }
        }

        [Fact]
        public void RenderedTerrainShowsTheRendererColourOfItsHeights()
        {
            Terrain t = OpenTerrain(new Size(200, 150), -1000, 3000);
            try
            {
                SeedFlat(t, 8, 6, 1500);
                TerrainRenderer tr = t.GetTerrainRenderer();
                Color flat = tr.GetColor(100, 75, 1500, 0);
                // The flat colour must differ from the colour for height 0. Otherwise the wait
                // below could pass without the heights having any effect on the rendering.
                Assert.NotEqual(tr.GetColor(100, 75, 0, 0).ToArgb(), flat.ToArgb());
                WaitRenderedPixel(t, new Point(100, 75), flat);

                // a changed corner height reaches the rendering (no directional light)
                tr.DiffuseLight = 100;
                VoronoiPoint p = null;
                ProgramStart.Run(() =>
                {
                    // The point is looked for well inside the 200 by 150 map, so its pixel exists
                    // in the rendering. p is set inside Run and used after it.
                    p = Points(t).Find(vp => vp.GetX1() > 50 && vp.GetX1() < 150 && vp.GetY1() > 40 && vp.GetY1() < 110);
                    p.OriginalHeight = 2500;
                });
                // The expected pixel is the renderer's colour for the new height 2500, at that
                // point's own position.
                WaitRenderedPixel(t, p.GetXY1(), tr.GetColor(p.GetX1(), p.GetY1(), 2500, 0));
            }
            finally { CloseTerrain(t); }
        }

        [Fact]
        public void GrownTerrainRendersLighterWhereHigherWithTheDefaultRenderer()
        {
            Terrain t = OpenTerrain(new Size(320, 240), -1000, 3000);
            try
            {
                SeedFlat(t, 7, 5, 0);
                ProgramStart.Run(() => t.CreateRandomVoronoiPointsWhite(0, 3000));
                TerrainRenderer tr = t.GetTerrainRenderer();
                // Jittered lattice points can fall outside the 320 by 240 map, where GetPixel
                // would throw, so only points inside it are checked.
                List<VoronoiPoint> pts = Points(t).FindAll(vp => new Rectangle(0, 0, 320, 240).Contains(vp.GetXY1()));
                // Points are sorted by Height, the value the rendering uses, so the red channel of
                // their colours must never go down along the list.
                pts.Sort((a, b) => a.Height.CompareTo(b.Height));
                int grey = 0;
                foreach (VoronoiPoint vp in pts)
                {
                    Color c = tr.GetColor(vp.GetX1(), vp.GetY1(), vp.Height, 0);
                    Assert.True(c.R >= grey, vp.Height + " gives " + c);
                    grey = c.R;
                    WaitRenderedPixel(t, vp.GetXY1(), c);
                }
                // The highest point must also reach a grey above 100, so the scale is not flat
                // near black.
                Assert.True(grey > 100, "highest grey " + grey);
            }
            finally { CloseTerrain(t); }
        }

        [Fact]
        public void RendererLevelColourRunsFromLowerToUpperAndSurvivesATerFile()
        {
            Terrain t = OpenTerrain(new Size(100, 100), -1000, 1000);
            // A unique temporary folder per run is created here and deleted with its contents in
            // finally.
            string dir = Path.Combine(Path.GetTempPath(), "v7terrain-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                TerrainRenderer tr = t.GetTerrainRenderer();
                tr.AddAfter(-1); // "Add Above" on an empty list
                TerrainLevelConfiguration level = tr.GetLevel(0);
                level.LowerColor = Color.FromArgb(255, 200, 0, 0);
                level.UpperColor = Color.FromArgb(255, 0, 0, 200);
                level.UpperLevel = 1000;

                // At height -1000, the terrain's MinHeight, the level gives exactly its lower
                // colour.
                Assert.Equal(Color.FromArgb(255, 200, 0, 0).ToArgb(), tr.GetColor(-1, -1, -1000, 0).ToArgb());
                // Height 0 is halfway from -1000 to the level's upper 1000, so each channel is
                // halfway too: red 200 / 2 = 100 and blue 200 / 2 = 100.
                Color middle = tr.GetColor(-1, -1, 0, 0);
                Assert.Equal(100, middle.R);
                Assert.Equal(100, middle.B);
                // At 990 the blend is 99.5% of the way up, so blue is about 199 and red about 1.
                Color high = tr.GetColor(-1, -1, 990, 0);
                Assert.True(high.B > 190 && high.R < 10, high.ToString());

                string file = Path.Combine(dir, "render.ter");
                tr.Save(file);
                // A fresh renderer on the same terrain loads the file. It must have the one level
                // and give the same colours across the whole height range.
                TerrainRenderer loaded = new TerrainRenderer(t);
                loaded.Load(file);
                Assert.Equal(1, loaded.GetNumOfLevels());
                foreach (int h in new[] { -1000, -300, 0, 500, 990 })
                    Assert.Equal(tr.GetColor(-1, -1, h, 0).ToArgb(), loaded.GetColor(-1, -1, h, 0).ToArgb());

                // with no levels the fallback runs black to white from MinHeight to MaxHeight; a
                // cliff bitmap at the default threshold 0 covers every slope at its percentage
                TerrainRenderer bare = new TerrainRenderer(t);
                // The bare renderer spans this terrain's -1000 to 1000, so height 0 is the
                // midpoint, and 255 / 2 = 127.5 gives 127.
                Assert.Equal(127, bare.GetColor(-1, -1, 0, 0).R);
                bare.CliffBitmap = new Bitmap(4, 4);
                using (Graphics g = Graphics.FromImage(bare.CliffBitmap)) g.Clear(Color.Red);
                bare.CliffTexturePercent = 100;
                // With the percentage at 100, the cliff texture's red wins outright at slope 50.
                Assert.Equal(Color.Red.ToArgb(), bare.GetColor(1, 1, 500, 50).ToArgb());

                // a split level keeps its texture when the other one gets a new texture
                level.Texture = new Bitmap(2, 2);
                // A new Bitmap has all-zero pixels, so alpha 0 at (1, 1) shows that level 0 still
                // holds a readable bitmap after the split and the new texture on level 1.
                tr.Split(0, tr.MinHeight);
                tr.GetLevel(1).Texture = new Bitmap(2, 2);
                Assert.Equal(0, tr.GetLevel(0).Texture.GetPixel(1, 1).A);
            }
            finally
            {
                CloseTerrain(t);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ClickingATriangleShowsItsHeightsAndEditingOneStoresIt()
        {
            Terrain t = OpenTerrain(new Size(200, 150), -1000, 3000);
            try
            {
                SeedFlat(t, 8, 6, 700);
                ProgramStart.Run(() =>
                {
                    MainForm mf = Program.MF;
                    // as OnMouseUp in SELECT mode
                    Assert.True(t.Select(t.DT, 100, 75, false));
                    mf.OnChangeSelection();
                    VoronoiTriangle vt = Assert.IsType<VoronoiTriangle>(t.GetSelectedDrawingObject());
                    Assert.True(vt.Surround(new Point(100, 75)));

                    // The panel sits somewhere in the form's control tree, so Find searches all of
                    // it.
                    PanelPropertyVoronoi panel = Find<PanelPropertyVoronoi>(mf);
                    Assert.True(panel.GetVisible());
                    TextBox z1 = ProgramStart.Field<TextBox>(panel, "txtOriginalHeightP1");
                    // The panel shows the height SeedFlat gave every point.
                    Assert.Equal("700", z1.Text);

                    // Setting the text writes straight through to p1: the asserts follow at once,
                    // with no other event in between. p2 is not touched, and the triangle's height
                    // at p1's own position is the new value.
                    z1.Text = "1234";
                    Assert.Equal(1234, vt.p1.OriginalHeight);
                    Assert.Equal(700, vt.p2.OriginalHeight);
                    Assert.Equal(1234, vt.GetHeight(vt.p1.GetXY1()));
                });
            }
            finally { CloseTerrain(t); }
        }

        /// <summary>
        /// Searches depth first in Controls order, testing each child before descending into it. It
        /// returns the first match, or null if nothing in the tree is a T.
        /// </summary>
        static T Find<T>(Control c) where T : Control
        {
            foreach (Control child in c.Controls)
            {
                if (child is T)
                    return (T)child;
                T found = Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void TerrainObjectRaisesNearbyGroundAndMeltInKeepsTheHeights()
        {
            Terrain t = OpenTerrain(new Size(200, 150), -1000, 3000);
            try
            {
                SeedFlat(t, 8, 6, 1000);
                D_Line line = new D_Line(20, 75, 160, 0);
                line.TerrainObjectHeight = 500;
                line.TerrainObjectSize = 30;
                ProgramStart.Run(() =>
                {
                    // as MainForm.OnMouseDown at the end of an insertion
                    t.AddTempObject(line);
                    t.InsertTempObject(true);
                });
                Assert.Equal(1, t.GetLayer(0).GetNumObjects());
                Dictionary<int, int> raised = new Dictionary<int, int>();
                foreach (VoronoiPoint vp in Points(t))
                {
                    // Inserting leaves OriginalHeight at 1000 everywhere. Height rises only within
                    // 30 of the segment, and by no more than the object's 500, so it stays between
                    // 1000 and 1500.
                    double d = DrawTrasformation.P2S_Distance(vp.GetXY1(), new Point(20, 75), new Point(180, 75));
                    Assert.Equal(1000, vp.OriginalHeight);
                    if (d >= 30)
                        Assert.Equal(1000, vp.Height);
                    else
                        Assert.InRange(vp.Height, 1000, 1500);
                    raised[vp.id] = vp.Height;
                }
                // At least one point close to the line must have risen more than 300.
                Assert.Contains(Points(t), vp => vp.Height > 1300);

                // Melting in removes the object from the layer and writes each point's raised
                // Height into OriginalHeight, so both must equal the values recorded above.
                ProgramStart.Run(() => t.MeltInObject(line));

                Assert.Equal(0, t.GetLayer(0).GetNumObjects());
                foreach (VoronoiPoint vp in Points(t))
                {
                    Assert.Equal(raised[vp.id], vp.Height);
                    Assert.Equal(raised[vp.id], vp.OriginalHeight);
                }
            }
            finally { CloseTerrain(t); }
        }

        [Fact]
        public void PolygonButtonOfTheBuildTabCyclesThroughThePolygonModes()
        {
            MainForm mf = ProgramStart.MainForm;
            Terrain t = OpenTerrain(new Size(100, 100), -1000, 3000);
            ProgramStart.Run(() =>
            {
                // The button is reached through private fields: the toolbox, then its
                // TerrainObjectsPanel, then btnTerrainPoly.
                PanelToolBox tb = ProgramStart.Field<PanelToolBox>(mf, "pnlToolBox");
                object panel = ProgramStart.Field<object>(tb, "TerrainObjectsPanel");
                MyToolButton poly = ProgramStart.Field<MyToolButton>(panel, "btnTerrainPoly");
                // OnClick is protected, so it is invoked by reflection to act as a user click.
                MethodInfo click = typeof(MyToolButton).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);
                try
                {
                    // The first click from any mode enters POLY, and each further click steps
                    // through POLY_ADD, POLY_DEL and POLY_CONT back to POLY. The button stays
                    // checked throughout.
                    foreach (PanelToolBox.GuiMode m in new[] { PanelToolBox.GuiMode.POLY, PanelToolBox.GuiMode.POLY_ADD,
                        PanelToolBox.GuiMode.POLY_DEL, PanelToolBox.GuiMode.POLY_CONT, PanelToolBox.GuiMode.POLY })
                    {
                        click.Invoke(poly, new object[] { EventArgs.Empty });
                        Assert.Equal(m, tb.GetGM());
                        Assert.True(poly.Checked);
                    }
                    Assert.IsType<D_Polygon>(tb.CreateNewObject());
                }
                finally { tb.SelectMode(PanelToolBox.GuiMode.SELECT); }
                Assert.False(poly.Checked);
            });
            CloseTerrain(t);
        }

        [Fact]
        public void ArrowAndPageKeysTurnAndZoomThe3DView()
        {
            Terrain t = OpenTerrain(new Size(200, 150), -1000, 3000);
            // Zoom is a private static field, so the test reads and writes it by reflection.
            FieldInfo zoom = typeof(TreDRenderer).GetField("Zoom", BindingFlags.Static | BindingFlags.NonPublic);
            try
            {
                SeedFlat(t, 4, 4, 100);
                // Angles and zoom are static and shared by every terrain, so the starting values
                // are recorded before anything changes.
                double x = TreDRenderer.XAngle, z = TreDRenderer.ZAngle, zm = (double)zoom.GetValue(null);
                ProgramStart.Run(() =>
                {
                    // Up adds 1 to XAngle, Left takes 1 from ZAngle, and PageDown enlarges the
                    // zoom.
                    t.MoveSelectedObjects(Keys.Up, Keys.None);
                    t.MoveSelectedObjects(Keys.Left, Keys.None);
                    t.MoveSelectedObjects(Keys.PageDown, Keys.None);
                });
                Assert.Equal(x + 1, TreDRenderer.XAngle);
                Assert.Equal(z - 1, TreDRenderer.ZAngle);
                Assert.True((double)zoom.GetValue(null) > zm);

                // from 0.5, four steps out reach 0.1 and the fifth 0.09, never 0
                zoom.SetValue(null, 0.5);
                ProgramStart.Run(() => { for (int i = 0; i < 5; i++) t.MoveSelectedObjects(Keys.PageUp, Keys.None); });
                // The comparison is to nine decimals, since repeated 0.1 steps do not land exactly
                // on 0.09.
                Assert.Equal(0.09, (double)zoom.GetValue(null), 9);

                // with every angle 0 the rotation leaves the height axis alone
                TreDRenderer.XAngle = 0; TreDRenderer.YAngle = 0; TreDRenderer.ZAngle = 0;
                // Isometric is read from a field, so it must be recalculated after the angles are
                // set.
                TreDRenderer.CalculateMatrix();
                Matrix3 iso = (Matrix3)typeof(TreDRenderer).GetField("Isometric", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                Vector3 up = iso * new Vector3(0, 0, 1);
                Assert.Equal(0, up.X, 6);
                Assert.Equal(0, up.Y, 6);
                Assert.Equal(1, up.Z, 6);
            }
            finally
            {
                // Shared static state is restored here whether or not the test passes.
                TreDRenderer.XAngle = 30; TreDRenderer.YAngle = 0; TreDRenderer.ZAngle = 45;
                zoom.SetValue(null, 0.5);
                TreDRenderer.CalculateMatrix();
                CloseTerrain(t);
            }
        }

        [Fact]
        public void ExportDrawsTheWholeTerrainWhateverTheViewZoom()
        {
            Terrain t = OpenTerrain(new Size(200, 150), -1000, 3000);
            try
            {
                SeedFlat(t, 8, 6, 1500);
                // Waiting for a finished rendering first means both exports draw the terrain's
                // real colours.
                WaitRenderedPixel(t, new Point(100, 75), t.GetTerrainRenderer().GetColor(100, 75, 1500, 0));
                Bitmap atView = new Bitmap(200, 150), zoomed = new Bitmap(200, 150);
                ProgramStart.Run(() =>
                {
                    // The reference kept here lets the test check afterwards that exporting
                    // neither replaced nor kept a different DT.
                    DrawTrasformation view = t.DT;
                    t.DT.SetZoom(100);
                    t.ExportTo(atView);
                    t.DT.SetZoom(300);
                    t.DT.SetDrawCenter(20, 20);
                    t.ExportTo(zoomed);
                    Assert.Same(view, t.DT);
                });
                // This samples a 16 by 14 grid of pixels (x from 2 by 13, y from 2 by 11), and
                // each must match between the two zooms.
                for (int x = 2; x < 198; x += 13)
                    for (int y = 2; y < 148; y += 11)
                        Assert.Equal(atView.GetPixel(x, y).ToArgb(), zoomed.GetPixel(x, y).ToArgb());
                Assert.Equal(t.GetTerrainRenderer().GetColor(100, 75, 1500, 0).ToArgb(), zoomed.GetPixel(100, 75).ToArgb());
            }
            finally { CloseTerrain(t); }
        }

        [Fact]
        public void SavedTerrainLoadsBackWithItsPointsHeightsTrianglesAndObjects()
        {
            MainForm mf = ProgramStart.MainForm;
            Terrain t = OpenTerrain(new Size(220, 160), -1500, 4500);
            Terrain back = null;
            string dir = Path.Combine(Path.GetTempPath(), "v7terrain-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Saving land.mtr must also create a folder named land beside it, as the assert after
            // the save checks.
            string file = Path.Combine(dir, "land.mtr");
            try
            {
                SeedFlat(t, 6, 5, 0);
                D_Line line = new D_Line(30, 40, 150, 60);
                line.TerrainObjectHeight = 800;
                line.TerrainObjectSize = 40;
                ProgramStart.Run(() =>
                {
                    t.CreateRandomVoronoiPointsWhite(-1000, 4000);
                    t.AddTempObject(line);
                    t.InsertTempObject(true);
                    t.SaveXML(file);
                });
                Assert.True(Directory.Exists(Path.Combine(dir, "land")));

                back = ProgramStart.Run(() =>
                {
                    // as loadTerrainToolStripMenuItem_Click
                    Terrain n = new Terrain(new Size(200, 200));
                    n.LoadXML(file);
                    mf.AddCanvas(n);
                    SetCurrent(mf, n);
                    return n;
                });
                // Loading leaves triangles with a null p3 for a while. This waits up to 30 seconds
                // until none remains.
                DateTime limit = DateTime.Now.AddSeconds(30);
                while (Triangles(back).Exists(vt => vt.p3 == null))
                {
                    Assert.True(DateTime.Now < limit, "triangles never correlated");
                    Thread.Sleep(50);
                }

                // The canvas takes its name from the file name, without the extension.
                Assert.Equal("land", back.CanvasName);
                Assert.Equal(new Size(220, 160), back.GetSize());
                Assert.Equal(-1500, back.MinHeight);
                Assert.Equal(4500, back.MaxHeight);
                // Both point lists come out in SortedList key order, so equal ids at each index
                // also mean the same order.
                List<VoronoiPoint> a = Points(t), b = Points(back);
                Assert.Equal(a.Count, b.Count);
                for (int i = 0; i < a.Count; i++)
                {
                    Assert.Equal(a[i].id, b[i].id);
                    Assert.Equal(a[i].GetXY1(), b[i].GetXY1());
                    Assert.Equal(a[i].OriginalHeight, b[i].OriginalHeight);
                    Assert.Equal(a[i].Height, b[i].Height);
                }
                List<VoronoiTriangle> ta = Triangles(t), tb = Triangles(back);
                Assert.Equal(ta.Count, tb.Count);
                for (int i = 0; i < ta.Count; i++)
                {
                    Assert.Equal(new[] { ta[i].p1.id, ta[i].p2.id, ta[i].p3.id }, new[] { tb[i].p1.id, tb[i].p2.id, tb[i].p3.id });
                    // The loaded triangle must refer to the terrain's own point object, not a
                    // copy. Indexing b by id works because ids equal positions here.
                    Assert.Same(b[tb[i].p1.id], tb[i].p1);
                }
                // Exporting at the saved 220 by 160 must succeed on the loaded terrain.
                ProgramStart.Run(() => back.ExportTo(new Bitmap(220, 160))); // draws at the loaded size
                Assert.Equal(1, back.GetLayer(0).GetNumObjects());
                DrawingObject o = back.GetLayer(0).GetDrawingObject(0);
                Assert.IsType<D_Line>(o);
                Assert.Equal(800, o.TerrainObjectHeight);
                Assert.Equal(40, o.TerrainObjectSize);
            }
            finally
            {
                // back stays null if loading threw, and then there is nothing extra to close.
                if (back != null)
                    CloseTerrain(back);
                CloseTerrain(t);
                Directory.Delete(dir, true);
            }
        }
    }
}
