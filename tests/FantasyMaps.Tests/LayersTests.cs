/*
 * Drives the running program's Map Explorer tree and its Image Database dialog through their
 * panels, menu items, window messages and private fields and methods, then asserts on the map, its
 * layers and objects, and the files on disk. Each Explorer test starts with NewMap, does its work
 * in one ProgramStart.Run block and ends with Close. The image database tests go through
 * WithDatabase, which swaps the program's BitmapDatabase for one over a temporary folder and
 * restores it afterwards. Buttons that open a modal dialog are answered by AnswerDialog, which
 * must be queued before the click.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FantasyMaps.ColorPicker;
using FantasyMaps.DrawingClasses;
using FantasyMaps.MapClasses;
using Xunit;

namespace FantasyMaps.Tests
{
    /// <summary>
    /// The Map Explorer tree (layer buttons, check boxes, layer and object menus, layer panel) and
    /// Edit > Image Database, on a new map of the running program and on a temporary image folder.
    /// </summary>
    public class LayersTests
    {
        /// <summary>
        /// Window message codes that Send passes straight into the tree's WndProc: left
        /// double-click, right button down and right button up.
        /// </summary>
        const int WM_LBUTTONDBLCLK = 0x0203;
        const int WM_RBUTTONDOWN = 0x0204;
        const int WM_RBUTTONUP = 0x0205;

        // ---- Map Explorer ---------------------------------------------------------------------

        /// <summary>A new map with one layer holding a 100,100 50x50 rectangle; closed by Close.</summary>
        static Map NewMap(out Layer layer, out D_Rectangle rect)
        {
            ProgramStart.Click("createNewMapToolStripMenuItem");
            Map m = null; Layer l = null; D_Rectangle r = null;
            ProgramStart.Run(() =>
            {
                // The menu click has just made the new map the current canvas, so this picks it up
                // before the layer and rectangle are added.
                m = (Map)ProgramStart.MainForm.GetCurrentCanvas();
                // The New button adds the map's first layer, so GetLayer(0) exists on the next
                // line; a test that presses it again gets "Layer 2".
                TreePanel().OnNewButton();
                l = m.GetLayer(0);
                r = new D_Rectangle(100, 100, 50, 50);
                m.AddObject(l, r);
                // The tree is rebuilt after AddObject so that the rectangle appears as the layer's
                // only child node; the tests index Nodes[0].Nodes[0] on that basis.
                Program.MF.UpdateTreeLayerPanel();
                // The toolbox shows the new map's Build tools when it paints, as it has done before
                // a user can click: paint it now rather than whenever the program's thread gets to it.
                ProgramStart.Field<PanelToolBox>(Program.MF, "pnlToolBox").Update();
            });
            // Out parameters cannot be used inside a lambda, so captured locals carry the values
            // out once Run has returned.
            layer = l; rect = r;
            return m;
        }

        static void Close(Map m)
        {
            // Changed is cleared before Close Map is clicked, so the map closes as one with no
            // unsaved changes.
            ProgramStart.Run(() => m.Changed = false);
            ProgramStart.Click("closeMapToolStripMenuItem");
        }

        static PanelTreeViewMap TreePanel()
        {
            // The tree panel is a named field of a container that is itself a named field of the
            // main form, so both are read by name.
            TreeViewContainer c = ProgramStart.Field<TreeViewContainer>(Program.MF, "pnlTreeViewContainer");
            return ProgramStart.Field<PanelTreeViewMap>(c, "TreeLayerPanel");
        }

        static MyTreeViewCtrl Tree()
        {
            return ProgramStart.Field<MyTreeViewCtrl>(TreePanel(), "TreeLayerView");
        }

        static string[] NodeTexts(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        /// <summary>
        /// Builds a message with zero wParam and lParam and invokes the control's non-public
        /// WndProc through reflection, so the control handles it at once, as if Windows had
        /// delivered it. The message itself carries no position, so the tests move the real cursor
        /// onto a node with PointAt before each send.
        /// </summary>
        static void Send(Control c, int msg)
        {
            Message m = Message.Create(c.Handle, msg, IntPtr.Zero, IntPtr.Zero);
            c.GetType().GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { m });
        }

        static void ClickMenuItem(ToolStrip menu, string field)
        {
            // PerformClick raises the item's Click handler as a user's click would; the item is
            // found by its field name on the menu.
            ProgramStart.Field<ToolStripMenuItem>(menu, field).PerformClick();
        }

        [Fact]
        public void NewButtonAddsNumberedLayersToTheTree()
        {
            Map m = NewMap(out Layer l, out D_Rectangle r);
            ProgramStart.Run(() =>
            {
                TreePanel().OnNewButton();

                // NewMap already made one layer, so one more press gives two, numbered in order,
                // and the rectangle stays the only child of Layer 1.
                Assert.Equal(2, m.GetNumLayers());
                Assert.Equal(new[] { "Layer 1", "Layer 2" }, NodeTexts(Tree().Nodes));
                Assert.Single(Tree().Nodes[0].Nodes);
            });
            Close(m);
        }

        [Fact]
        public void UpAndDownButtonsReorderLayersAndObjects()
        {
            Map m = NewMap(out Layer l, out D_Rectangle r);
            ProgramStart.Run(() =>
            {
                TreePanel().OnNewButton();
                D_Rectangle r2 = new D_Rectangle(300, 300, 20, 20);
                m.AddObject(l, r2);
                Program.MF.UpdateTreeLayerPanel();

                // Tree node i shows map layer i, so moving Layer 1 down swaps both orders and puts
                // l at index 1.
                Tree().SelectedNode = Tree().Nodes[0];
                TreePanel().OnMoveDownButton();
                Assert.Equal(new[] { "Layer 2", "Layer 1" }, NodeTexts(Tree().Nodes));
                Assert.Same(l, m.GetLayer(1));

                Tree().SelectedNode = Tree().Nodes[1];
                // Layer 1 is now node 1, and moving it up returns it to index 0.
                TreePanel().OnMoveUpButton();
                Assert.Same(l, m.GetLayer(0));

                // r is object 0 and r2 is object 1; moving the first object node down swaps them
                // inside the layer.
                Tree().SelectedNode = Tree().Nodes[0].Nodes[0];
                TreePanel().OnMoveDownButton();
                Assert.Same(r2, l.GetDrawingObject(0));
                Assert.Same(r, l.GetDrawingObject(1));
            });
            Close(m);
        }

        [Fact]
        public void TrashButtonDeletesTheSelectedObjectAndAnEmptyLayer()
        {
            Map m = NewMap(out Layer l, out D_Rectangle r);
            ProgramStart.Run(() =>
            {
                Tree().SelectedNode = Tree().Nodes[0].Nodes[0];
                // Deleting the rectangle's node removes it from both the layer and the tree, which
                // leaves the layer empty for the next step.
                TreePanel().OnDeleteButton();
                Assert.Equal(0, l.GetNumObjects());
                Assert.Empty(Tree().Nodes[0].Nodes);

                // An empty layer goes without the confirmation box.
                Tree().SelectedNode = Tree().Nodes[0];
                TreePanel().OnDeleteButton();
                Assert.Equal(0, m.GetNumLayers());
                Assert.Empty(Tree().Nodes);
            });
            Close(m);
        }

        [Fact]
        public void LayerMenuLockHidesTheLayersObjectsFromHitTestsUntilUnlock()
        {
            Map m = NewMap(out Layer l, out D_Rectangle r);
            ProgramStart.Run(() =>
            {
                // The point 100,120 lies inside the rectangle, which covers x 100 to 150 and y 100
                // to 150, so the unlocked layer's hit test finds r.
                Assert.Same(r, l.HitTest(m.DT, 100, 120));

                // The menu is set up for l before each click, as it would be when opened on that
                // layer.
                Program.LayerContextMenu.SetEnables(l);
                ClickMenuItem(Program.LayerContextMenu, "LayerLockCommand");
                Assert.True(l.Locked);
                Assert.Null(l.HitTest(m.DT, 100, 120));
                Assert.False(m.Select(m.DT, 100, 120, false));
                // A locked layer lists no object nodes and shows the "locked" image key in place
                // of its children.
                Assert.Empty(Tree().Nodes[0].Nodes);
                Assert.Equal("locked", Tree().Nodes[0].ImageKey);

                Program.LayerContextMenu.SetEnables(l);
                ClickMenuItem(Program.LayerContextMenu, "LayerUnLockCommand");
                Assert.False(l.Locked);
                Assert.Same(r, l.HitTest(m.DT, 100, 120));
                Assert.Single(Tree().Nodes[0].Nodes);

                // unlocking an unlocked layer leaves an unsaved change marked
                m.Changed = true;
                m.LayerLock(l, false);
                Assert.True(m.Changed);
            });
            Close(m);
        }

        [Fact]
        public void HideAndShowFromTheLayerMenuAndCheckBoxRebuildTheRenderImage()
        {
            Map m = NewMap(out Layer l, out D_Rectangle r);
            ProgramStart.Run(() =>
            {
                // ObjectRenderedImage is a private cached render. The test plants a 1x1 bitmap in
                // it and later expects null, which shows that the cache was dropped for
                // rebuilding.
                FieldInfo rendered = typeof(Map).GetField("ObjectRenderedImage", BindingFlags.Instance | BindingFlags.NonPublic);
                // The rectangle is selected before hiding, so the assertion can show that hiding
                // the layer deselects its objects.
                m.SelectObject(r);
                rendered.SetValue(m, new Bitmap(1, 1));

                Program.LayerContextMenu.SetEnables(l);
                ClickMenuItem(Program.LayerContextMenu, "LayerHideCommand");
                Assert.False(l.Visible);
                Assert.False(r.IsSelected());
                Assert.Null(rendered.GetValue(m));
                Assert.False(Tree().Nodes[0].Checked);

                // The cache is planted again because Hide already cleared it; otherwise the null
                // check after Show would prove nothing.
                rendered.SetValue(m, new Bitmap(1, 1));
                Program.LayerContextMenu.SetEnables(l);
                ClickMenuItem(Program.LayerContextMenu, "LayerShowCommand");
                Assert.True(l.Visible);
                Assert.Null(rendered.GetValue(m));

                // The tree check box takes the same canvas path.
                Tree().Nodes[0].Checked = false;
                Assert.False(l.Visible);
            });
            Close(m);
        }

        [Fact]
        public void ObjectAndEmbeddedLightCheckBoxesHideThemFromTheRender()
        {
            Map m = NewMap(out Layer l, out D_Rectangle r);
            ProgramStart.Run(() =>
            {
                // After the rebuild, the embedded light is a third-level node: layer, then
                // rectangle, then light.
                FantasyMaps.Lights.L_Circular light = new FantasyMaps.Lights.L_Circular();
                r.AddEmbeddedObject(light);
                Program.MF.UpdateTreeLayerPanel();
                // Unchecking the light's node marks only the light Invisible; the rectangle is
                // checked separately below.
                Tree().Nodes[0].Nodes[0].Nodes[0].Checked = false;
                Assert.True(light.Invisible);

                FieldInfo rendered = typeof(Map).GetField("ObjectRenderedImage", BindingFlags.Instance | BindingFlags.NonPublic);
                rendered.SetValue(m, new Bitmap(1, 1));
                // Unchecking the object's node both hides the rectangle and drops the cached
                // render.
                Tree().Nodes[0].Nodes[0].Checked = false;
                Assert.True(r.Invisible);
                Assert.Null(rendered.GetValue(m));
            });
            Close(m);
        }

        [Fact]
        public void LayerPanelSetsNameVisibilityAndDM()
        {
            Map m = NewMap(out Layer l, out D_Rectangle r);
            ProgramStart.Run(() =>
            {
                FieldInfo rendered = typeof(Map).GetField("ObjectRenderedImage", BindingFlags.Instance | BindingFlags.NonPublic);
                // Selecting the layer and then calling OnChangeSelection makes the main form show
                // a PanelPropertyLayer. Single also asserts that exactly one such panel exists
                // among all nested controls.
                m.SelectLayer(l);
                Program.MF.OnChangeSelection();
                PanelPropertyLayer panel = FindControls<PanelPropertyLayer>(Program.MF).Single();
                Assert.True(panel.GetVisible());

                // The layer node picked in the tree stays open through the tree's rebuild.
                Tree().Nodes[0].Expand();
                Tree().SelectedNode = Tree().Nodes[0];
                // Setting Text goes through the text box's change handling, and the asserts show
                // that this renames both the layer and its tree node straight away.
                ProgramStart.Field<TextBox>(panel, "txtNome").Text = "Ground";
                Assert.Equal("Ground", l.GetName());
                Assert.Equal("Ground", Tree().Nodes[0].Text);
                Assert.True(Tree().Nodes[0].IsExpanded);

                rendered.SetValue(m, new Bitmap(1, 1));
                // Unchecking the panel's Visible box hides the layer and clears the planted cache,
                // as the layer menu does.
                ProgramStart.Field<CheckBox>(panel, "chkVisible").Checked = false;
                Assert.False(l.Visible);
                Assert.Null(rendered.GetValue(m));

                ProgramStart.Field<CheckBox>(panel, "chkDM").Checked = true;
                Assert.True(l.DMLayer);
            });
            Close(m);
        }

        [Fact]
        public void DoubleClickOnTreeNodesSelectsLayerAndObjectsAndRightClickOpensTheirMenus()
        {
            Map m = NewMap(out Layer l, out D_Rectangle r);
            // The close sits in finally so that a failed assertion still closes the map, and the
            // context menus opened below do not outlive the test.
            try
            {
                ProgramStart.Run(() =>
                {
                    D_Rectangle r2 = new D_Rectangle(300, 300, 20, 20);
                    m.AddObject(l, r2);
                    Program.MF.UpdateTreeLayerPanel();
                    MyTreeViewCtrl tree = Tree();
                    // The layer is expanded so that its child nodes have bounds that PointAt can
                    // aim at.
                    tree.Nodes[0].Expand();

                    PointAt(tree, tree.Nodes[0]);
                    Send(tree, WM_LBUTTONDBLCLK);
                    Assert.True(l.Selected);

                    // r2 is the layer's second child; double-clicking it selects r2 alone and
                    // leaves r unselected.
                    PointAt(tree, tree.Nodes[0].Nodes[1]);
                    Send(tree, WM_LBUTTONDBLCLK);
                    Assert.True(r2.IsSelected());
                    Assert.False(r.IsSelected());

                    // The menus open on the release of the right button, at the cursor.
                    PointAt(tree, tree.Nodes[0].Nodes[0]);
                    // Button down by itself opens nothing; only the release checked next does.
                    Send(tree, WM_RBUTTONDOWN);
                    Assert.False(Program.DrawinObjectContextMenu.Visible);
                    Send(tree, WM_RBUTTONUP);
                    Assert.True(Program.DrawinObjectContextMenu.Visible);
                    // The object menu keeps the node's object in its SelectedObject field, which
                    // is read here by name.
                    Assert.Same(r, ProgramStart.Field<DrawingObject>(Program.DrawinObjectContextMenu, "SelectedObject"));
                    Program.DrawinObjectContextMenu.Close();

                    PointAt(tree, tree.Nodes[0]);
                    Send(tree, WM_RBUTTONUP);
                    Assert.True(Program.LayerContextMenu.Visible);
                    // The bounds check shows that the layer menu opened at the cursor's position.
                    Assert.True(Program.LayerContextMenu.Bounds.Contains(Cursor.Position));
                    Program.LayerContextMenu.Close();
                });
            }
            finally
            {
                Close(m);
            }
        }

        static void PointAt(TreeView tree, TreeNode n)
        {
            // Aims at the node's centre: bounds of 20,0 and 60x16 give the client point 50,8,
            // which is then converted to screen coordinates for the cursor.
            Rectangle b = n.Bounds;
            Cursor.Position = tree.PointToScreen(new Point(b.Left + b.Width / 2, b.Top + b.Height / 2));
            // The hit test must find the node at that point, so a node that is hidden or scrolled
            // away fails here rather than on a later message.
            Assert.Same(n, tree.HitTest(tree.PointToClient(Cursor.Position)).Node);
        }

        /// <summary>
        /// Walks the control tree depth first, yielding each match before its descendants; the
        /// starting control itself is never tested.
        /// </summary>
        static System.Collections.Generic.IEnumerable<T> FindControls<T>(Control c) where T : Control
        {
            foreach (Control child in c.Controls)
            {
                if (child is T) yield return (T)child;
                foreach (T t in FindControls<T>(child)) yield return t;
            }
        }

        // ---- Image database -------------------------------------------------------------------

        /// <summary>
        /// Points the program's database at a temporary folder holding Objects/red.png (40x20,
        /// red with a white left half), opens the dialog without a modal loop and hands it over;
        /// everything is put back afterwards.
        /// </summary>
        static void WithDatabase(Action<frmImageDatabase, string> job)
        {
            // A new Guid in the name gives each call its own folder under the system temp path.
            string dir = Path.Combine(Path.GetTempPath(), "fm-layers-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Objects"));
            using (Bitmap b = new Bitmap(40, 20))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(Color.Red);
                    // White covers x 0 to 19 and red stays on x 20 to 39, a split that the
                    // transparency test relies on.
                    g.FillRectangle(Brushes.White, 0, 0, 20, 20);
                }
                b.Save(Path.Combine(dir, "Objects", "red.png"), System.Drawing.Imaging.ImageFormat.Png);
            }
            // These start as null so that finally can tell how far setup got before restoring.
            BitmapFolder old = null;
            frmImageDatabase f = null;
            try
            {
                ProgramStart.Run(() =>
                {
                    old = Program.MF.BitmapDatabase;
                    Program.MF.BitmapDatabase = new BitmapFolder("", dir, null);
                    // The database is rebuilt over the folder before the dialog is created, so the
                    // dialog's tree lists Objects/red.png.
                    Program.MF.BitmapDatabase.RebuildDataBase();
                    f = new frmImageDatabase();
                    // Show returns at once, unlike ShowDialog, so the job can drive the open form
                    // in a separate Run.
                    f.Show();
                });
                ProgramStart.Run(() => job(f, dir));
            }
            finally
            {
                ProgramStart.Run(() =>
                {
                    if (f != null && !f.IsDisposed) f.Close();
                    Program.MF.BitmapDatabase = old;
                });
                // The folder is deleted recursively, after the program's previous database has
                // been put back.
                Directory.Delete(dir, true);
            }
        }

        static TreeView DbTree(frmImageDatabase f)
        {
            return ProgramStart.Field<TreeView>(f, "trvFolderView");
        }

        static TreeNode DbNode(frmImageDatabase f, params string[] path)
        {
            // Walks from the root node by child text. Single throws when a name is missing or
            // repeated, so a bare DbNode call also works as an assertion that the node exists.
            TreeNode n = DbTree(f).Nodes[0];
            foreach (string p in path)
                n = n.Nodes.Cast<TreeNode>().Single(c => c.Text == p);
            return n;
        }

        static Button DbButton(frmImageDatabase f, string name)
        {
            return ProgramStart.Field<Button>(f, name);
        }

        static void Call(object o, string method, params object[] args)
        {
            // Invokes a non-public instance method by name, which lets tests skip the file dialogs
            // and menus that normally lead to it.
            o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        /// <summary>Answers the next modal dialog of type T, on the program's thread, once it shows.</summary>
        static void AnswerDialog<T>(Action<T> fill) where T : Form
        {
            // A Windows Forms timer ticks on the thread running the message loop, so it fires
            // while the modal dialog's own loop runs. Every 100 ms it looks for a visible form of
            // type T and stops once it finds one, so it answers just one dialog. Setting
            // DialogResult on a modal form closes it, and ShowDialog then returns OK.
            Timer t = new Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                T d = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
                if (d == null) return;
                t.Stop();
                fill(d);
                d.DialogResult = DialogResult.OK;
            };
            t.Start();
        }

        [Fact]
        public void SelectHandsTheChosenFileToTheCaller()
        {
            WithDatabase((f, dir) =>
            {
                // With no file picked yet, Select is disabled.
                Assert.False(DbButton(f, "btnSelect").Enabled);
                DbTree(f).SelectedNode = DbNode(f, "Objects", "red.png");
                Assert.True(DbButton(f, "btnSelect").Enabled);
                // The info label begins with the picked image's size, 40 by 20 for the test file.
                Assert.StartsWith("W=40 / H=20", ProgramStart.Field<Label>(f, "lblImageInfo").Text);

                DbButton(f, "btnSelect").PerformClick();
                using (Bitmap b = f.GetSelectedBitmap())
                    Assert.Equal(new Size(40, 20), b.Size);
            });
        }

        [Fact]
        public void ImageDatabaseFromTheEditMenuIsDisposedOnceClosed()
        {
            // An undisposed dialog is finalized at exit, where Mono can end the program with an error.
            frmImageDatabase shown = null;
            ProgramStart.Run(() =>
            {
                // The answer is queued before the click because PerformClick does not return until
                // the modal dialog closes; the tick keeps the form so that it can be checked
                // afterwards.
                AnswerDialog<frmImageDatabase>(d => shown = d);
                ProgramStart.Field<ToolStripMenuItem>(Program.MF, "imageDatabaseToolStripMenuItem").PerformClick();
                Assert.True(shown.IsDisposed);
            });
        }

        [Fact]
        public void ImportCopiesIntoTheSelectedFolderAndRefreshDropsADeletedSelection()
        {
            WithDatabase((f, dir) =>
            {
                // The source sits beside the temporary folder, not inside it, so the import really
                // copies from outside. Its name is built from the folder's own name, and the
                // finally deletes it because WithDatabase removes only the folder.
                string src = Path.Combine(dir, "..", Path.GetFileName(dir) + "-import.png");
                File.Copy(Path.Combine(dir, "Objects", "red.png"), src);
                try
                {
                    // What Import does with the files chosen in its open dialog.
                    DbTree(f).SelectedNode = DbNode(f, "Objects");
                    // Calls the private import step with the file and the selected folder, which
                    // is what Import would do after its open-file dialog.
                    Call(f, "ImageImport", src, f.GetSelectedFolder());
                    DbButton(f, "btnRefresh").PerformClick();
                    Assert.True(File.Exists(Path.Combine(dir, "Objects", Path.GetFileName(src))));
                    // The lookup doubles as an assertion that Refresh listed the imported file.
                    DbNode(f, "Objects", Path.GetFileName(src));
                }
                finally { File.Delete(src); }

                DbTree(f).SelectedNode = DbNode(f, "Objects", "red.png");
                // The file is deleted from disk while its node is selected; Refresh must then
                // clear the selection, disable the file buttons and empty the info label.
                File.Delete(Path.Combine(dir, "Objects", "red.png"));
                DbButton(f, "btnRefresh").PerformClick();
                Assert.Null(DbTree(f).SelectedNode);
                Assert.False(DbButton(f, "btnSelect").Enabled);
                Assert.False(DbButton(f, "btnResize").Enabled);
                Assert.Equal("", ProgramStart.Field<Label>(f, "lblImageInfo").Text);
            });
        }

        [Fact]
        public void ResizeAndTransparentColourRewriteTheFile()
        {
            WithDatabase((f, dir) =>
            {
                string file = Path.Combine(dir, "Objects", "red.png");
                DbTree(f).SelectedNode = DbNode(f, "Objects", "red.png");

                // The resize answer is queued before the click because the button waits in the
                // dialog's modal loop.
                AnswerDialog<frmImageResize>(d => d.SetDimensions(80, 40));
                DbButton(f, "btnResize").PerformClick();
                using (Bitmap b = new Bitmap(file))
                    Assert.Equal(new Size(80, 40), b.Size);

                AnswerDialog<ColorPickerDialog>(d => d.Color = Color.Red);
                DbButton(f, "btnSetTransparency").PerformClick();
                using (Bitmap b = new Bitmap(file))
                {
                    // After the resize to 80x40, white spans x 0 to 39 and red spans x 40 to 79.
                    // So 70,20 was red and is now transparent, while 10,20 stays opaque white.
                    Assert.Equal(0, b.GetPixel(70, 20).A);
                    Assert.Equal(Color.White.ToArgb(), b.GetPixel(10, 20).ToArgb());
                }
            });
        }

        [Fact]
        public void CopyThenPasteCopiesTheFileIntoTheSelectedFolder()
        {
            WithDatabase((f, dir) =>
            {
                DbTree(f).SelectedNode = DbNode(f, "Objects", "red.png");
                // The Copy and Paste handlers are called directly with a null sender. With the
                // root node selected, the paste puts red.png at the folder's top level, which
                // DbNode then confirms.
                Call(f, "CopyCommand_Click", null, EventArgs.Empty);
                DbTree(f).SelectedNode = DbTree(f).Nodes[0];
                Call(f, "PasteCommand_Click", null, EventArgs.Empty);
                Assert.True(File.Exists(Path.Combine(dir, "red.png")));
                DbNode(f, "red.png");
            });
        }
    }
}
