/*
 * Exercises map jobs on the single main window that ProgramStart starts once on its own UI thread.
 * Each fact opens a fresh map tab through the Map menu and does its work inside ProgramStart.Run,
 * so it runs on the program's thread. It then asserts on the result and closes the tab, so the
 * next fact finds the shared window as it was. Menu items are pressed by field name, while private
 * fields, handlers and methods of MainForm and its dialogs are reached through reflection. Helpers
 * make solid bitmaps and unique temp folders, answer a modal file dialog from a timer and walk
 * control trees.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FantasyMaps.DrawingClasses;
using FantasyMaps.MapClasses;
using Xunit;

namespace FantasyMaps.Tests
{
    /// <summary>
    /// Map jobs (files, import, export, canvas settings, undo) run on the program's own main window.
    /// </summary>
    public class MapJobsTests
    {
        private static string TempDir()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each call gets its own folder
            // and the facts never see each other's files.
            string dir = Path.Combine(Path.GetTempPath(), "fm-mapjobs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static Bitmap Solid(int w, int h, Color c)
        {
            // The caller owns the returned bitmap; only the Graphics used to fill it is disposed
            // here.
            Bitmap b = new Bitmap(w, h);
            // Clearing fills every pixel with one colour, so an assert can read any pixel of the
            // image and expect that exact ARGB value.
            using (Graphics g = Graphics.FromImage(b))
                g.Clear(c);
            return b;
        }

        /// <summary>Map > "Create New Map"; the new tab is the current canvas.</summary>
        private static Map NewMapTab()
        {
            // Click already runs on the program's thread, but reading the current canvas must also
            // go through Run because the window's state belongs to that thread.
            ProgramStart.Click("createNewMapToolStripMenuItem");
            return ProgramStart.Run(() => (Map)ProgramStart.MainForm.GetCurrentCanvas());
        }

        /// <summary>Map > "Close Map" on the current tab, marked unchanged so no question is asked.</summary>
        private static void CloseCurrentMap()
        {
            // The flag is cleared before the click, because the close command looks at it when it
            // runs.
            ProgramStart.Run(() => ProgramStart.MainForm.GetCurrentCanvas().Changed = false);
            ProgramStart.Click("closeMapToolStripMenuItem");
        }

        /// <summary>What Map > "Load Map" does after its dialog's OK.</summary>
        private static Map LoadMapTab(string file)
        {
            return ProgramStart.Run(() =>
            {
                MainForm mf = ProgramStart.MainForm;
                // The map is built and loaded outside the menu, so no dialog has to be answered.
                Map m = new Map();
                m.LoadXML(file);
                mf.AddCanvas(m);
                // LoadedCanvas is private, so it is read by reflection.
                List<Canvas> loaded = ProgramStart.Field<List<Canvas>>(mf, "LoadedCanvas");
                // SetCurrentCanvas is private and takes an index; Count - 1 selects the map just
                // added, given that AddCanvas appends it at the end of LoadedCanvas.
                typeof(MainForm).GetMethod("SetCurrentCanvas", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mf, new object[] { loaded.Count - 1 });
                return m;
            });
        }

        /// <summary>
        /// Answers the next file dialog the program opens (modal, on its own thread): types file
        /// into its name box and presses its OK button.
        /// </summary>
        private static void AnswerFileDialog(string file)
        {
            // This is the Windows Forms timer, so its ticks run on the thread that created it. It
            // must be armed on the program's thread before the dialog opens. The modal dialog's
            // own message loop keeps the ticks coming while the caller's click has not returned.
            Timer t = new Timer();
            t.Interval = 200;
            t.Tick += delegate
            {
                // It polls every 200 ms and takes the first open form that is modal and not the
                // main window. If none is open yet, the timer keeps running until the next tick.
                foreach (Form f in Application.OpenForms)
                {
                    if (!f.Modal || f is MainForm)
                        continue;
                    // The timer is stopped before the dialog is touched, so a later tick cannot
                    // answer the same dialog twice.
                    t.Stop();
                    // The editable combo box (DropDown style, not DropDownList) is taken as the
                    // name box.
                    ComboBox name = FindAll<ComboBox>(f).Find(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                    name.Text = file;
                    // Ampersands are removed so that a mnemonic caption such as "&Open" still
                    // matches; a press on Open or Save closes the dialog and lets the caller's
                    // click return.
                    FindAll<Button>(f).Find(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save").PerformClick();
                    t.Dispose();
                    return;
                }
            };
            t.Start();
        }

        /// <summary>
        /// The walk is depth first and reaches controls nested at any depth; the control passed in
        /// is not itself tested.
        /// </summary>
        private static List<T> FindAll<T>(Control c) where T : Control
        {
            List<T> found = new List<T>();
            foreach (Control child in c.Controls)
            {
                if (child is T)
                    found.Add((T)child);
                // The recursion runs for every child, not only matches, because a matching control
                // can sit inside a container of another type.
                found.AddRange(FindAll<T>(child));
            }
            return found;
        }

        [Fact]
        public void SavedMapClosedAndLoadedBackHasTheSameLayersObjectsGridBackgroundAndBorder()
        {
            // The map holds two layers: a normal one with a textured, named rectangle and a line,
            // and a named DM layer. It also sets grid, background and border values, and the load
            // below compares every one of them after a full save, close and reload.
            string dir = TempDir();
            string file = Path.Combine(dir, "keep.map");
            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                Layer l = m.AddLayer();
                D_Rectangle door = new D_Rectangle(30, 60, 90, 40);
                door.FillStyle = DrawingObject.FILL_STYLE.Texture;
                door.SetTextureHAlign(DrawingObject.TextureAlignType.Stretched);
                door.SetTextureVAlign(DrawingObject.TextureAlignType.Stretched);
                // The stretched 8-by-8 blue texture lets the check after loading read pixel (4,4)
                // and expect pure blue.
                door.SetTexture(Solid(8, 8, Color.Blue), 100);
                door.SetName("Door");
                m.AddObject(l, door);
                m.AddObject(l, new D_Line(200, 200, 50, 70));
                Layer dm = m.AddLayer();
                dm.SetName("Secrets");
                dm.DMLayer = true;

                m.SetGridStyle(Canvas.GridStyle.Exagon);
                m.SetGridSize(40);
                m.SetGridOnTop(true);
                m.ShowGrid();
                m.SetBackgroundStyle(Canvas.BackgroundStyle.Texture);
                m.SetBackbitmap(Solid(16, 16, Color.Green));
                m.SetBorderStyle(Canvas.BorderStyle.Color);
                m.SetBorderSize(5);
                m.CanvasName = "keep";
                // SaveXML is called directly the first time; the menu save after it then has an
                // existing file to back up.
                m.SaveXML(file);
            });
            // the side-car PNGs (background, texture) land in <dir>/keep/
            Assert.Equal(2, Directory.GetFiles(Path.Combine(dir, "keep"), "*.png").Length);
            // the second save goes through Map > "Save Map" and leaves the .bak copy
            ProgramStart.Click("saveMapToolStripMenuItem");
            // The backup takes the map's name with the .bak extension beside the .map file.
            Assert.True(File.Exists(Path.Combine(dir, "keep.bak")));
            CloseCurrentMap();
            // The check is by reference: the closed Map object must be gone from the main window's
            // list.
            Assert.DoesNotContain(m, ProgramStart.Run(() => ProgramStart.Field<List<Canvas>>(ProgramStart.MainForm, "LoadedCanvas")));

            Map back = LoadMapTab(file);
            ProgramStart.Run(() =>
            {
                Assert.Equal(2, back.GetNumLayers());
                Layer l = back.GetLayer(0);
                Assert.Equal(2, l.GetNumObjects());
                D_Rectangle door = Assert.IsType<D_Rectangle>(l.GetDrawingObject(0));
                Assert.Equal("Door", door.GetName());
                // Comparing against the constructor's arguments shows that D_Rectangle takes x, y,
                // width and height: X1 = 30, Y1 = 60, Width = 90, Height = 40.
                Assert.Equal(new Rectangle(30, 60, 90, 40), new Rectangle(door.GetX1(), door.GetY1(), door.Width, door.Height));
                Assert.Equal(Color.Blue.ToArgb(), door.GetTexture().GetPixel(4, 4).ToArgb());
                Assert.IsType<D_Line>(l.GetDrawingObject(1));
                Assert.True(back.GetLayer(1).DMLayer);
                Assert.Equal("Secrets", back.GetLayer(1).GetName());

                Assert.Equal(Canvas.GridStyle.Exagon, back.GetGridStyle());
                Assert.Equal(40, back.GetGridSize());
                Assert.True(back.GetGridOnTop());
                Assert.True(back.GridVisible());
                Assert.Equal(Canvas.BackgroundStyle.Texture, back.GetBackgroundStyle());
                Assert.Equal(Color.Green.ToArgb(), back.GetBackbitmap().GetPixel(8, 8).ToArgb());
                Assert.Equal(Canvas.BorderStyle.Color, back.GetBorderStyle());
                Assert.Equal(5, back.GetBorderSize());

                // loading records no undo step: Edit > Undo keeps the loaded layers
                Assert.Empty(back.GetUndoList());
            });
            // Undo is pressed through the menu so it acts on the current tab, which LoadMapTab
            // made the loaded map. With an empty undo list the layer count has to stay at 2.
            ProgramStart.Click("undoToolStripMenuItem");
            Assert.Equal(2, ProgramStart.Run(() => back.GetNumLayers()));
            CloseCurrentMap();
        }

        [Fact]
        public void CleanAndSaveEmptiesTheSideCarFolderBeforeWriting()
        {
            string dir = TempDir();
            string file = Path.Combine(dir, "cave.map");
            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                m.SetBackgroundStyle(Canvas.BackgroundStyle.Texture);
                m.SetBackbitmap(Solid(4, 4, Color.Red));
                // Saving with a texture background creates the side folder "cave" next to
                // cave.map. The stale file below can only be written because that folder now
                // exists.
                m.SaveXML(file);
            });
            string stale = Path.Combine(dir, "cave", "old.png");
            File.WriteAllText(stale, "x");

            // The field name is spelt as it stands in MainForm; Field would fail on any other
            // spelling.
            ProgramStart.Click("cleanAndSaveMapToolSripMenuItem");

            Assert.False(File.Exists(stale));
            // After the clean save, exactly one background image is expected, rewritten in place
            // of the removed files.
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "cave"), "bg*.png"));
            CloseCurrentMap();
        }

        [Fact]
        public void ExportDrawsDmLayersOnlyWhenAskedAndTheUnregisteredPreviewCarriesTheWatermark()
        {
            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                Layer dm = m.AddLayer();
                dm.DMLayer = true;
                // The red square spans 100 to 300 on both axes, so pixel (200,200) lies inside it.
                D_Rectangle secret = new D_Rectangle(100, 100, 200, 200);
                secret.FillStyle = DrawingObject.FILL_STYLE.Solid;
                secret.SetBackColorStart(Color.Red);
                m.AddObject(dm, secret);

                Bitmap players = new Bitmap(m.GetWidth(), m.GetHeight());
                // The second argument decides whether DM layers are drawn: false gives the
                // players' view, where (200,200) stays white, and true gives the master's view,
                // where it is red.
                m.ExportTo(players, false, false, false);
                Bitmap master = new Bitmap(m.GetWidth(), m.GetHeight());
                m.ExportTo(master, true, false, false);
                Assert.Equal(Color.White.ToArgb(), players.GetPixel(200, 200).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), master.GetPixel(200, 200).ToArgb());

                // Program > "Export Image": the preview of an unregistered copy is stamped
                Assert.False(Registration.Registered);
                frmExportPreview preview = ProgramStart.Field<frmExportPreview>(ProgramStart.MainForm, "frmExport");
                // SetCanvas renders the export into the preview's private final bitmap, which is
                // then read by reflection.
                preview.SetCanvas(m);
                Bitmap stamped = ProgramStart.Field<Bitmap>(preview, "m_bmpFinalBitmap");
                Assert.Equal(players.Size, stamped.Size);
                // Sampling every third pixel on each axis checks one pixel in nine. A stamp over
                // the image still differs in hundreds of samples, while a small difference from
                // edges would not reach 500.
                int differing = 0;
                for (int y = 0; y < stamped.Height; y += 3)
                    for (int x = 0; x < stamped.Width; x += 3)
                        if (stamped.GetPixel(x, y).ToArgb() != players.GetPixel(x, y).ToArgb())
                            differing++;
                Assert.True(differing > 500, "no watermark on the unregistered export");
            });
            CloseCurrentMap();
        }

        [Fact]
        public void ObjectExportedToMobComesBackWithItsTextureAndIsPlacedInTheLayerOfTheMenu()
        {
            string dir = TempDir();
            string mob = Path.Combine(dir, "door.mob");
            ProgramStart.Run(() =>
            {
                D_Rectangle door = new D_Rectangle(10, 20, 32, 16);
                door.FillStyle = DrawingObject.FILL_STYLE.Texture;
                door.SetTexture(Solid(6, 6, Color.Orange), 100);
                door.SetName("Door");
                // Saving one object writes door.mob and a side folder named "door" holding its
                // texture as one PNG.
                door.ObjectSaveXML(mob);
            });
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "door"), "*.png"));

            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                Layer first = m.AddLayer();
                Layer second = m.AddLayer();
                // The first layer is selected on purpose: the object ending up in the second layer
                // then shows that the context menu's layer, not the selected one, decides where it
                // goes.
                m.SelectLayer(first);

                DrawingObject o = DrawingObject.ObjectLoadXMl(mob);
                D_Rectangle back = Assert.IsType<D_Rectangle>(o);
                Assert.Equal("Door", back.GetName());
                Assert.Equal(new Size(32, 16), new Size(back.Width, back.Height));
                Assert.Equal(Color.Orange.ToArgb(), back.GetTexture().GetPixel(3, 3).ToArgb());

                // layer menu of the second layer > "Import Object...", the file typed in its dialog
                Program.LayerContextMenu.SetEnables(second);
                // The answer is armed before the click, because the click opens a modal dialog and
                // does not return until the timer has filled it in and pressed OK.
                AnswerFileDialog(mob);
                ToolStripItem import = ProgramStart.Field<ToolStripMenuItem>(Program.LayerContextMenu, "LayerImportObjectCommand");
                import.PerformClick();
                // the next click places it
                m.InsertTempObject();
                Assert.Equal(0, first.GetNumObjects());
                Assert.Equal(1, second.GetNumObjects());
            });
            CloseCurrentMap();
        }

        [Fact]
        public void DonjonImportBuildsWallsDoorsStairsAndSecretDoorsInTheChosenLayers()
        {
            string dir = TempDir();
            string tsv = Path.Combine(dir, "dungeon.tsv");
            // The grid is 8 cells wide (seven tabs per line) and 6 rows high. At a 20-pixel cell
            // size, the wall bitmap is 8 × 20 = 160 by 6 × 20 = 120.
            File.WriteAllText(tsv,
                "\t\t\t\t\t\t\t\n" +
                "\tF\tF\tDR\tF\tF\tF\t\n" +
                "\tF\t\t\t\t\tDPT\t\n" +
                "\tF\t\t\t\t\tDSR\t\n" +
                "\tF\tSU\tSU\tF\tF\tF\t\n" +
                "\t\t\t\t\t\t\t\n");
            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                Layer stone = m.AddLayer();
                stone.SetName("Stone");
                Layer secrets = m.AddLayer();
                secrets.SetName("Secrets");
                secrets.DMLayer = true;

                frmDonjonImport dlg = new frmDonjonImport();
                dlg.SetCanvas(m);
                // The dialog is shown so its controls exist before its private fields are set. The
                // finally block closes it even if a step throws.
                dlg.Show();
                try
                {
                    // what "Choose" does after its dialog, then the user's choices
                    ProgramStart.Field<TextBox>(dlg, "txtFilename").Text = tsv;
                    // The parser is fed directly, as the "Choose" button would do after its file
                    // dialog.
                    ProgramStart.Field<DonjonParser>(dlg, "m_oParser").AnalizeFile(tsv);
                    ProgramStart.Field<NumericTextBox>(dlg, "txtCellSize").Text = "20";
                    // The three lists hold different entries. The asserts below show where each
                    // choice leads: the walls go into Stone, the secret mark into Secrets, and the
                    // doors into a third layer added to the map.
                    ProgramStart.Field<ComboBox>(dlg, "lstStoneLayers").SelectedIndex = 1;
                    ProgramStart.Field<ComboBox>(dlg, "lstDoorsLayers").SelectedIndex = 0;
                    ProgramStart.Field<ComboBox>(dlg, "lstDMLayers").SelectedIndex = 1;
                    // Each image is a solid colour, so any pixel of an object drawn with it shows
                    // that colour.
                    ProgramStart.Field<PanelChooseBitmap>(dlg, "pnlWallTexture").SetBitmap(Solid(8, 8, Color.Gray));
                    ProgramStart.Field<PanelChooseBitmap>(dlg, "pnlDoorImage").SetBitmap(Solid(8, 4, Color.Brown));
                    ProgramStart.Field<PanelChooseBitmap>(dlg, "pnlPortcullisImage").SetBitmap(Solid(8, 4, Color.Black));
                    ProgramStart.Field<PanelChooseBitmap>(dlg, "pnlStairsImage").SetBitmap(Solid(8, 4, Color.Yellow));
                    // "Import"
                    typeof(frmDonjonImport).GetMethod("btnClose_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dlg, new object[] { null, EventArgs.Empty });
                }
                finally
                {
                    dlg.Close();
                }

                Assert.Equal(3, m.GetNumLayers());
                D_RenderBitmap walls = Assert.IsType<D_RenderBitmap>(stone.GetDrawingObject(0));
                Assert.Equal(new Size(160, 120), new Size(walls.Width, walls.Height));
                Bitmap wr = walls.GetFinalRenderBitmap();
                // Pixel (10,10) is the centre of cell (0,0), an empty cell of the border row,
                // which is filled with the gray wall texture. Pixel (30,30) is the centre of cell
                // (1,1), an "F" cell, which is left fully transparent.
                Assert.Equal(Color.Gray.ToArgb(), wr.GetPixel(10, 10).ToArgb());   // wall cell (0,0)
                Assert.Equal(0, wr.GetPixel(30, 30).A);                             // corridor cell (1,1)

                Layer doors = m.GetLayer(2);
                Assert.Equal(3, doors.GetNumObjects());                             // the door, the portcullis, the stairs
                // Object 1 is the portcullis, so its texture must be the black image.
                Assert.Equal(Color.Black.ToArgb(), ((D_Rectangle)doors.GetDrawingObject(1)).GetTexture().GetPixel(10, 10).ToArgb());
                Assert.Equal(1, secrets.GetNumObjects());
                Assert.IsType<D_Text>(secrets.GetDrawingObject(0));
                // (120,60) is column 6 times 20 and row 3 times 20, which is the top-left corner
                // of the only cell in row 3, column 6.
                Assert.Equal(new Point(120, 60), secrets.GetDrawingObject(0).GetXY1());
            });
            CloseCurrentMap();
        }

        [Fact]
        public void CaveGenerationAddsAMapSizedBitmapWithWallsAndFloor()
        {
            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                frmCaveGeneration dlg = new frmCaveGeneration(m);
                // GenerateCave is called directly, without showing the dialog.
                dlg.GenerateCave();
                dlg.Dispose();

                // A fresh map tab has no layers, so the one layer found afterwards was added by
                // the generator.
                Assert.Equal(1, m.GetNumLayers());
                D_FreeBitmap cave = Assert.IsType<D_FreeBitmap>(m.GetLayer(0).GetDrawingObject(0));
                Bitmap b = cave.GetStrokeBitmap();
                Assert.Equal(m.GetSize(), b.Size);
                HashSet<int> colours = new HashSet<int>();
                // Every seventh pixel is read on both axes; two distinct colours among the samples
                // are enough to show that both wall and floor were drawn.
                for (int y = 0; y < b.Height; y += 7)
                    for (int x = 0; x < b.Width; x += 7)
                        colours.Add(b.GetPixel(x, y).ToArgb());
                Assert.True(colours.Count >= 2, "the cave has no walls or no floor");
            });
            CloseCurrentMap();
        }

        [Fact]
        public void CanvasSizeMovesTheObjectsByTheAnchoredShare()
        {
            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                Layer l = m.AddLayer();
                D_Rectangle r = new D_Rectangle(100, 100, 50, 50);
                m.AddObject(l, r);

                // BR anchors the bottom-right corner, so the whole growth becomes a shift. The
                // rectangle moves from (100,100) to (300,200), meaning the width grew by 200 and
                // the height by 100.
                m.SetSize(new Size(800, 700), GlobalStatics.RELOCATE_METHOD.BR);
                Assert.Equal(new Size(800, 700), m.GetSize());
                Assert.Equal(new Point(300, 200), r.GetXY1());

                // MC anchors the middle, so half of each change moves the object. Shrinking 800 by
                // 700 to 600 by 500 takes 200 from each axis and shifts by -100, giving (200,100).
                m.SetSize(new Size(600, 500), GlobalStatics.RELOCATE_METHOD.MC);
                Assert.Equal(new Point(200, 100), r.GetXY1());
            });
            CloseCurrentMap();
        }

        [Fact]
        public void TiledTextureBackgroundFillsTheWholeMapInsideItsBorder()
        {
            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                // what Canvas > "Border && Background" sets on OK
                m.SetBackgroundStyle(Canvas.BackgroundStyle.Texture);
                // At zoom 100 the 64-pixel tile repeats at its own size. The sample points far
                // apart across the map all have to fall on a tile copy.
                m.SetBackZoom(100);
                m.SetBackbitmap(Solid(64, 64, Color.Teal));
                m.BackTextureAlignType = DrawingObject.TextureAlignType.Tiled;
                m.SetBorderStyle(Canvas.BorderStyle.Color);
                m.SetBorderSize(6);
                m.SetBorderColor(Color.Black);

                Bitmap b = new Bitmap(m.GetWidth(), m.GetHeight());
                m.ExportTo(b, true, false, false);
                foreach (Point p in new[] { new Point(20, 20), new Point(300, 300), new Point(580, 100), new Point(100, 580) })
                    Assert.Equal(Color.Teal.ToArgb(), b.GetPixel(p.X, p.Y).ToArgb());
                // Pixel x = 1 lies inside the 6-pixel border, so it shows the border colour and
                // not the texture.
                Assert.Equal(Color.Black.ToArgb(), b.GetPixel(1, 300).ToArgb());

                // a texture style with no image chosen draws no background and does not throw
                m.SetBackbitmap(null);
                // The export result is thrown away; the fact only needs the call to finish without
                // an exception.
                m.ExportTo(new Bitmap(m.GetWidth(), m.GetHeight()), true, false, false);
            });
            CloseCurrentMap();
        }

        [Fact]
        public void SnapToGridMenuTogglesSnappingOfInsertedPoints()
        {
            Map m = NewMapTab();
            // Snapping is on in a new map, so the point is moved to a grid node. After one menu
            // click it comes back unchanged.
            Assert.Equal(new Point(30, 30), ProgramStart.Run(() => m.SnaptoGrid(new Point(37, 22))));
            ProgramStart.Click("snapToGridToolStripMenuItem");
            Assert.Equal(new Point(37, 22), ProgramStart.Run(() => m.SnaptoGrid(new Point(37, 22))));
            // The second click turns snapping back on, so the shared window is left as it was for
            // the following facts.
            ProgramStart.Click("snapToGridToolStripMenuItem");
            Assert.True(ProgramStart.Run(() => m.GetSnaptoGrid()));
            CloseCurrentMap();
        }
        private static void MoveMouse(object sender, int x, int y)
        {
            // The x and y are read in the sender's own coordinates, so passing the panel or the
            // form as the sender changes what the handler sees.
            typeof(MainForm).GetMethod("MainForm_MouseMove", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(ProgramStart.MainForm, new object[] { sender, new MouseEventArgs(MouseButtons.None, 0, x, y, 0) });
        }

        [Fact]
        public void HandToolPanFollowsTheCursorOverSeveralMoves()
        {
            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                PanelCanvas panel = ProgramStart.Field<PanelCanvas>(ProgramStart.MainForm, "MainPanel");
                // At zoom 400 one map unit covers four screen pixels, so MtS_P turns map point
                // (300,300) into the screen point to grab.
                m.DT.SetZoom(400);
                m.DT.SetDrawCenter(300, 300);
                Point grab = m.DT.MtS_P(new Point(300, 300));

                panel.OnStartPan(grab.X, grab.Y);
                // The drag is fed as four moves of 20 pixels, each one measured from the same grab
                // point. The final centre shows that the moves did not add up wrongly.
                for (int i = 1; i <= 4; i++)
                    MoveMouse(panel, grab.X + 20 * i, grab.Y);
                panel.OnEndPan();

                // 80 screen pixels at 400 % drag the map 20 units: the grabbed point is under the cursor
                Assert.Equal(280, m.DT.GetDrawCenterX());
                Assert.Equal(new Point(300, 300), panel.FromScreenToMap(new Point(grab.X + 80, grab.Y)));
            });
            CloseCurrentMap();
        }

        [Fact]
        public void ZoomInCentresOnTheClickAndZoomOutCentresAMapThatFits()
        {
            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                PanelCanvas panel = ProgramStart.Field<PanelCanvas>(ProgramStart.MainForm, "MainPanel");
                m.DT.SetZoom(400);
                m.DT.SetDrawCenter(300, 300);
                Point click = m.DT.MtS_P(new Point(320, 310));
                // One ZoomMore step goes from 400 to 450 and also moves the draw centre onto the
                // clicked map point (320,310).
                panel.ZoomMore(click.X, click.Y);
                Assert.Equal(450, m.DT.GetZoom());
                Assert.Equal(new Point(320, 310), new Point(m.DT.GetDrawCenterX(), m.DT.GetDrawCenterY()));

                // zooming out about a corner, 450 % to 10 % in 16 steps: once the whole map fits,
                // it is centred
                for (int step = 0; step < 16; step++)
                {
                    panel.ZoomLess(0, 0);
                    // StM_Distance converts the panel's usable width to map units. Once the map is
                    // narrower than that, it fits, and its centre must sit at half its width
                    // whatever point the zoom was about.
                    if (m.GetWidth() < m.DT.StM_Distance(panel.GetUsefulWidth()))
                        Assert.Equal(m.GetWidth() / 2, m.DT.GetDrawCenterX());
                }
                Assert.Equal(10, m.DT.GetZoom());
            });
            CloseCurrentMap();
        }

        [Fact]
        public void StatusBarShowsMapCoordinatesOnlyForMovesOverTheCanvas()
        {
            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                MainForm mf = ProgramStart.MainForm;
                PanelCanvas panel = ProgramStart.Field<PanelCanvas>(mf, "MainPanel");
                // The field name is read as it stands; it is the status label that shows
                // "X=..,Y=..".
                ToolStripStatusLabel coords = ProgramStart.Field<ToolStripStatusLabel>(mf, "toolStripStatusLabel2");
                Point p = m.DT.MtS_P(new Point(120, 45));

                MoveMouse(panel, p.X, p.Y);
                Assert.Equal("X=120,Y=45", coords.Text);
                // over the tab strip the form's own coordinates are no map point
                MoveMouse(mf, 300, 10);
                Assert.Equal("X=120,Y=45", coords.Text);
            });
            CloseCurrentMap();
        }
        [Fact]
        public void LitRenderOfATransparentMapIsTheSameOnEveryRedraw()
        {
            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                m.SetBackgroundStyle(Canvas.BackgroundStyle.Transparent);
                // The third argument of ExportTo asks for the lit render.
                m.SetLightness(30);
                // the render tab's lit view is drawn again on every repaint; "Light Layer" exports it
                Bitmap first = new Bitmap(m.GetWidth(), m.GetHeight());
                m.ExportTo(first, true, true, false);
                Bitmap third = null;
                // Two more renders follow the first. Comparing the first with the third would
                // catch any effect that builds up from one redraw to the next.
                for (int i = 0; i < 2; i++)
                {
                    third = new Bitmap(m.GetWidth(), m.GetHeight());
                    m.ExportTo(third, true, true, false);
                }
                Assert.Equal(first.GetPixel(300, 300).ToArgb(), third.GetPixel(300, 300).ToArgb());
            });
            CloseCurrentMap();
        }

        [Fact]
        public void UndoRemovesTheLastInsertedObject()
        {
            Map m = NewMapTab();
            Layer l = ProgramStart.Run(() =>
            {
                Layer layer = m.AddLayer();
                m.AddObject(layer, new D_Rectangle(10, 10, 40, 40));
                m.AddObject(layer, new D_Rectangle(100, 10, 40, 40));
                return layer;
            });
            // Undo is pressed through the menu; it has to take away the object added last, at x =
            // 100, and keep the one at x = 10.
            ProgramStart.Click("undoToolStripMenuItem");
            ProgramStart.Run(() =>
            {
                Assert.Equal(1, l.GetNumObjects());
                Assert.Equal(10, l.GetDrawingObject(0).GetX1());
            });
            CloseCurrentMap();
        }
        [Fact]
        public void WheelZoomStaysWithinTenAndEightHundredPercentAndUpdatesTheStatusBar()
        {
            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                MainForm mf = ProgramStart.MainForm;
                PanelCanvas panel = ProgramStart.Field<PanelCanvas>(mf, "MainPanel");
                // The wheel handler is private and is called directly, with the panel as sender.
                MethodInfo wheel = typeof(MainForm).GetMethod("MainPanel_MouseWheel", BindingFlags.Instance | BindingFlags.NonPublic);
                // A delta of 120 is one wheel notch. Thirty notches up are more than enough to
                // reach the 800 cap, and forty down reach the 10 floor.
                for (int i = 0; i < 30; i++)
                    wheel.Invoke(mf, new object[] { panel, new MouseEventArgs(MouseButtons.None, 0, 200, 150, 120) });
                Assert.Equal(800, m.GetZoom());
                Assert.StartsWith("Zoom : 800", ProgramStart.Field<ToolStripStatusLabel>(mf, "toolStripStatusLabel1").Text);
                for (int i = 0; i < 40; i++)
                    wheel.Invoke(mf, new object[] { panel, new MouseEventArgs(MouseButtons.None, 0, 200, 150, -120) });
                Assert.Equal(10, m.GetZoom());
            });
            CloseCurrentMap();
        }
        [Fact]
        public void MiddleButtonPingLastsUntilTheButtonIsReleased()
        {
            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                MainForm mf = ProgramStart.MainForm;
                PanelCanvas panel = ProgramStart.Field<PanelCanvas>(mf, "MainPanel");
                Point p = m.DT.MtS_P(new Point(300, 300));
                MouseEventArgs middle = new MouseEventArgs(MouseButtons.Middle, 1, p.X, p.Y, 0);
                // The parameter types are given because Control also has a protected OnMouseDown
                // taking only MouseEventArgs, and without them the lookup would be ambiguous.
                typeof(MainForm).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(object), typeof(MouseEventArgs) }, null).Invoke(mf, new object[] { panel, middle });
                // Pressing the middle button starts one animation, and the release below has to
                // end it.
                Assert.Equal(1, m.AnimationCount);
                typeof(MainForm).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(object), typeof(MouseEventArgs) }, null).Invoke(mf, new object[] { panel, middle });
                Assert.Equal(0, m.AnimationCount);
            });
            CloseCurrentMap();
        }
        /// <summary>A click on the pin (a check box drawn as a button): it toggles, then tells its handler.</summary>
        private static void ClickPin(CheckBox pin)
        {
            // The method is looked up on Control, but invoking it through reflection still runs
            // CheckBox's override, which flips the check state before the click handlers run.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pin, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void UnpinnedSideTreeHidesOverTheCanvasAndComesBackAtTheLeftEdge()
        {
            Map m = NewMapTab();
            ProgramStart.Run(() =>
            {
                MainForm mf = ProgramStart.MainForm;
                PanelCanvas panel = ProgramStart.Field<PanelCanvas>(mf, "MainPanel");
                Control tree = ProgramStart.Field<Control>(mf, "pnlTreeViewContainer");
                CheckBox pin = ProgramStart.Field<CheckBox>(tree, "btnPin");
                // The pinned width is kept so the facts below can check that the tree comes back
                // at exactly that size.
                int width = tree.Width;
                Assert.True(width > 0);

                ClickPin(pin);
                try
                {
                    // Unpinned, a move over the middle of the canvas collapses the tree to width 0
                    // and slides the panel to x = 0.
                    MoveMouse(panel, 300, 200);
                    Assert.Equal(0, tree.Width);
                    Assert.Equal(0, panel.Location.X);

                    // A move at x = 1, next to the left edge, brings the tree back and pushes the
                    // panel over by the same width.
                    MoveMouse(panel, 1, 200);
                    Assert.Equal(width, tree.Width);
                    Assert.Equal(width, panel.Location.X);
                }
                finally
                {
                    // Pinning again in finally keeps the shared window pinned for later facts,
                    // even when an assert above fails.
                    ClickPin(pin);
                }
                // pinned again: it stays
                MoveMouse(panel, 300, 200);
                Assert.Equal(width, tree.Width);
            });
            CloseCurrentMap();
        }
    }
}
