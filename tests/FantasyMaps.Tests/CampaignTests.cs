/*
 * Drives campaign features end to end on the shared main window. The constructor turns the hidden
 * Campaign menu on, each test builds a fresh campaign with one fog-of-war map through
 * NewCampaignWithMap, and Dispose closes any campaign left open and hides the menu again. Work
 * that touches controls goes through ProgramStart.Run on the program's thread. Each menu click
 * that opens a modal dialog is preceded by an Answer call, so its timer is already waiting when
 * the dialog blocks that thread. FieldOf, MasterFog and ClickItem reach private state and menu
 * items by name, so the tests can check results the interface does not expose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FantasyMaps.ContextMenus;
using FantasyMaps.DrawingClasses;
using FantasyMaps.GameSession;
using FantasyMaps.MapClasses;
using Xunit;

namespace FantasyMaps.Tests
{
    /// <summary>
    /// The campaign jobs (hidden Campaign menu) run on the program's own main window: campaigns,
    /// their maps, characters and tokens, the campaign trees' menus, fog of war and export.
    /// </summary>
    public class CampaignTests : IDisposable
    {
        /// <summary>
        /// Shared by all tests here; the save test writes quest.cmp and its quest image folder into
        /// it, and later runs overwrite them.
        /// </summary>
        static readonly string Folder = Path.Combine(Path.GetTempPath(), "fm-campaign-tests");

        /// <summary>
        /// The main window comes from ProgramStart and is shared across tests rather than made per
        /// test, which is why Dispose restores it and NewCampaignWithMap selects its map tab
        /// explicitly.
        /// </summary>
        readonly MainForm mf;

        public CampaignTests()
        {
            mf = ProgramStart.MainForm;
            Directory.CreateDirectory(Folder);
            // Both the flag and the hidden menu item are switched on, since the tests click
            // commands under that menu.
            ProgramStart.Run(() =>
            {
                Program.CAMPAIGN_ENABLED = true;
                ProgramStart.Field<ToolStripMenuItem>(mf, "campaignToolStripMenuItem").Visible = true;
            });
        }

        public void Dispose()
        {
            // Leaves the main window as it was: no campaign, the menu hidden again.
            if (ProgramStart.Run(() => mf.CurrentCampaign != null))
            {
                // The close command shows a modal question; answering Yes lets the close go
                // through, so the next test starts with no campaign.
                Answer(f => f.DialogResult = DialogResult.Yes);
                ProgramStart.Click("closeCampaignToolStripMenuItem");
            }
            // Undoes what the constructor switched on, in the same two steps.
            ProgramStart.Run(() =>
            {
                Program.CAMPAIGN_ENABLED = false;
                ProgramStart.Field<ToolStripMenuItem>(mf, "campaignToolStripMenuItem").Visible = false;
            });
        }

        /// <summary>
        /// The next modal dialogs the program shows get these actions, in order, from a timer on
        /// the program's thread (a modal dialog blocks that thread until it closes).
        /// </summary>
        static void Answer(params Action<Form>[] actions)
        {
            // The tick handler captures the queue and consumes one action for each new modal
            // dialog it finds.
            Queue<Action<Form>> queue = new Queue<Action<Form>>(actions);
            ProgramStart.Run(() =>
            {
                // A Windows Forms Timer raises Tick on the thread running the message loop, and a
                // modal dialog's own loop keeps pumping messages, so ticks still arrive while the
                // dialog blocks.
                Timer t = new Timer();
                t.Interval = 100;
                // last holds the dialog already handled, so a dialog that is still closing on the
                // next tick does not get a second action.
                Form last = null;
                t.Tick += delegate
                {
                    // The scan keeps the last modal, visible form in OpenForms, and treats it as
                    // the topmost dialog when dialogs are nested.
                    Form top = null;
                    foreach (Form f in Application.OpenForms)
                        if (f.Modal && f.Visible && f != last)
                            top = f;
                    // No new dialog yet, so nothing happens until a later tick; this lets the
                    // actions be queued before the click that opens the dialog.
                    if (top == null)
                        return;
                    last = top;
                    queue.Dequeue()(top);
                    // The timer polls every 100 ms until every action has been used.
                    if (queue.Count == 0)
                        t.Stop();
                };
                t.Start();
            });
        }

        /// <summary>
        /// A 200x100 red image with a lime 50x50 square at its top-left. Later checks use it to
        /// tell the corner (pixel 10,10 is lime) from the rest (150,80 is red) and to detect any
        /// offset or scaling.
        /// </summary>
        static Bitmap Background()
        {
            Bitmap bg = new Bitmap(200, 100);
            using (Graphics g = Graphics.FromImage(bg))
            {
                g.Clear(Color.Red);
                g.FillRectangle(Brushes.Lime, 0, 0, 50, 50);
            }
            return bg;
        }

        /// <summary>
        /// A 16x16 bitmap of one colour; the tests read its centre pixel (8,8) to tell which icon
        /// survived a save.
        /// </summary>
        static Bitmap Icon(Color c)
        {
            Bitmap b = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(b))
                g.Clear(c);
            return b;
        }

        /// <summary>
        /// "Create New Campaign" (the edit dialog closed with "Close"), then a map as
        /// frmCampaignMap's "Save" leaves it and a PC as frmCampaignCharacter's "Save" leaves it.
        /// </summary>
        CampaignMap NewCampaignWithMap()
        {
            // Queued first: the create command opens the campaign edit dialog modally, and the
            // queued action clicks its Close button to dismiss it.
            Answer(f => ProgramStart.Field<Button>(f, "btnClose").PerformClick());
            ProgramStart.Click("createNewCampaignToolStripMenuItem");
            return ProgramStart.Run(() =>
            {
                Assert.NotNull(mf.CurrentCampaign);
                // With no map open the campaign explorer shows its two roots at once.
                TreeView campaignTree = (TreeView)FieldOf(FieldOf(FieldOf(mf, "pnlTreeViewContainer"), "TreeLayerPanelCampaign"), "TreeLayerView");
                if (mf.GetCurrentCanvas() == null)
                    Assert.Equal(2, campaignTree.Nodes.Count);
                // The map is built as the map dialog's Save would leave it: fog-of-war vision,
                // scale 5 over 10, and a size matching the 200x100 background, so fog and export
                // pixels map one to one onto background pixels.
                CampaignMap map = new CampaignMap();
                map.CanvasName = "Dungeon";
                map.VisionType = CampaignMap.VISION_TYPE.FOW;
                map.SetScale(5, 10);
                map.SetSize(new Size(200, 100));
                map.SetBackground(Background());
                mf.CurrentCampaign.AddMap(map);
                // Visible marks the map as shown. The private SetCurrentCanvas is then reached by
                // reflection, with the map's index in LoadedCanvas, to make this map the current
                // tab.
                map.Visible = true;
                // Its tab is clicked (other tests may have left a map open before it).
                typeof(MainForm).GetMethod("SetCurrentCanvas", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(mf, new object[] { ProgramStart.Field<List<Canvas>>(mf, "LoadedCanvas").IndexOf(map) });
                return map;
            });
        }

        /// <summary>
        /// Reads a field by name, public or not. It walks from the runtime type up through the base
        /// types because GetField on a derived type does not return private fields declared in a
        /// base class. It throws ArgumentException carrying the name when no level has the field.
        /// </summary>
        static object FieldOf(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (fi != null)
                    return fi.GetValue(o);
            }
            throw new ArgumentException(name);
        }

        static Bitmap MasterFog(CampaignMap map)
        {
            // The game master's fog layer: the map's m_bmpFogOfWar holder, its m_rndMasterFog
            // D_Bitmap, then that bitmap's stroke image. In these tests alpha 0 there means
            // cleared fog.
            return ((D_Bitmap)FieldOf(FieldOf(map, "m_bmpFogOfWar"), "m_rndMasterFog")).GetStrokeBitmap();
        }

        /// <summary>
        /// Finds a top-level menu item by its exact text and clicks it. A disabled item fails the
        /// test, so the SetEnables call before each click is checked too. An unknown text throws.
        /// </summary>
        static void ClickItem(ContextMenuStrip menu, string text)
        {
            foreach (ToolStripItem i in menu.Items)
                if (i.Text == text)
                {
                    Assert.True(i.Enabled, text + " is disabled");
                    i.PerformClick();
                    return;
                }
            throw new ArgumentException(text);
        }

        [Fact]
        public void CampaignSavedClosedAndLoadedBackIsEqual()
        {
            CampaignMap map = NewCampaignWithMap();
            // Saving also creates a sibling folder named after the file without its extension;
            // that folder is checked after the save.
            string file = Path.Combine(Folder, "quest.cmp");
            ProgramStart.Run(() =>
            {
                Campaign c = mf.CurrentCampaign;
                c.CampaignName = "Quest";
                Character hero = new Character();
                hero.Name = "Hero";
                hero.SetIcon(Icon(Color.Blue));
                hero.SightRadius = 70;
                hero.MovementRate = 1.5f;
                // The hero is a campaign-wide character and the orc belongs to the map only; after
                // loading, each list is checked separately.
                c.AddCharacter(hero);
                Character orc = new Character();
                orc.Name = "Orc";
                orc.SetIcon(Icon(Color.Green));
                map.AddCharacter(orc);

                // "Show in Current Map" and a click place the PC; the token gets two states.
                CharacterInMap token = new CharacterInMap(hero, false);
                token.ResetInsertion();
                map.AddTempObject(token);
                map.InsertTempObject();
                // Two flags are set so the load can show they are stored independently; ChrDead
                // stays false and is checked too.
                token.ChrSleeping = true;
                token.ChrBlocked = true;

                // A fog brush stroke clears a corner.
                D_Brush brush = new D_Brush();
                brush.Size = 20;
                // A stroke needs StartStroke, PerformStroke and EndStroke in that order. A size-20
                // brush at (10,10) clears the corner, so (10,10) reads alpha 0 while (150,80)
                // keeps its fog.
                map.StartStroke(10, 10, PanelToolBox.GuiMode.FOG_ERASE);
                map.PerformStroke(10, 10, PanelToolBox.GuiMode.FOG_ERASE, brush, true);
                map.EndStroke(PanelToolBox.GuiMode.FOG_ERASE);
                Assert.Equal(0, MasterFog(map).GetPixel(10, 10).A);

                // Saved where the decimal separator is a comma.
                System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                // Under de-DE, 1.5 is written as 1,5. The finally block restores the culture even
                // if SaveXML throws. The load runs under the original culture, so MovementRate 1.5
                // only matches if the file contents do not depend on the decimal separator.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                try { c.SaveXML(file); }
                finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            });
            // The count is a lower bound, so extra images in the side-car folder do not fail the
            // test.
            Assert.True(Directory.GetFiles(Path.Combine(Folder, "quest"), "*.png").Length >= 3,
                "no side-car images in " + Path.Combine(Folder, "quest"));

            // Closing must also drop the map from the open tabs, which is checked next, so the
            // reload cannot pass by reusing the old object.
            Answer(f => f.DialogResult = DialogResult.Yes);
            ProgramStart.Click("closeCampaignToolStripMenuItem");
            ProgramStart.Run(() =>
            {
                Assert.Null(mf.CurrentCampaign);
                Assert.DoesNotContain(map, ProgramStart.Field<List<Canvas>>(mf, "LoadedCanvas"));
            });

            // "Load Campaign" after its file dialog.
            ProgramStart.Run(() =>
            {
                // Repeats what Load Campaign does after its file dialog, so no dialog has to be
                // answered; only maps saved as Visible get a tab.
                mf.CurrentCampaign = new Campaign();
                mf.CurrentCampaign.ReadXML(file);
                for (int n = 0; n < mf.CurrentCampaign.GetNumMaps(); n++)
                    if (mf.CurrentCampaign.GetMap(n).Visible)
                        mf.AddCanvas(mf.CurrentCampaign.GetMap(n));

                Campaign c = mf.CurrentCampaign;
                Assert.Equal("Quest", c.CampaignName);
                Assert.Equal(1, c.GetNumCharacters());
                Assert.Equal("Hero", c.GetCharacter(0).Name);
                Assert.Equal(70, c.GetCharacter(0).SightRadius);
                Assert.Equal(1.5f, c.GetCharacter(0).MovementRate);
                // Blue at the icon's centre shows that the image itself was reloaded, not just the
                // character's name.
                Assert.Equal(Color.Blue.ToArgb(), c.GetCharacter(0).GetIcon().GetPixel(8, 8).ToArgb());

                CampaignMap m = c.GetMap(0);
                Assert.Equal(1, c.GetNumMaps());
                Assert.Equal("Dungeon", m.CanvasName);
                Assert.Equal(new Size(200, 100), m.GetCanvasSize());
                Assert.Equal(CampaignMap.VISION_TYPE.FOW, m.VisionType);
                Assert.Equal(5, m.GetScaleNum());
                Assert.True(m.Visible);
                Assert.Contains(m, ProgramStart.Field<List<Canvas>>(mf, "LoadedCanvas"));
                // Lime at (10,10) and red at (150,80) show the background came back unshifted and
                // unscaled.
                Assert.Equal(Color.Lime.ToArgb(), m.GetBackground().GetPixel(10, 10).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), m.GetBackground().GetPixel(150, 80).ToArgb());

                Assert.Equal("Orc", m.GetCharacter(0).Name);
                Assert.Equal(Color.Green.ToArgb(), m.GetCharacter(0).GetIcon().GetPixel(8, 8).ToArgb());

                CharacterInMap t = m.GetCharacterInMap(0);
                Assert.Equal(1, m.GetNumCharactersInMap());
                Assert.Equal("Hero", t.GetName());
                Assert.True(t.ChrSleeping);
                Assert.True(t.ChrBlocked);
                Assert.False(t.ChrDead);

                // The cleared corner must come back cleared and the rest still fogged, which shows
                // the fog image was restored rather than reset.
                Bitmap fog = MasterFog(m);
                Assert.Equal(0, fog.GetPixel(10, 10).A);
                Assert.NotEqual(0, fog.GetPixel(150, 80).A);
            });
        }

        [Fact]
        public void FogResetCoversTheMapEvenlyAndBrushAndRectangleCutIt()
        {
            CampaignMap map = NewCampaignWithMap();
            ProgramStart.Run(() =>
            {
                // "Reset FOW": the game master's fog is the same translucent grey to the edges.
                map.ResetFogOfWar();
                Bitmap fog = MasterFog(map);
                Assert.Equal(new Size(200, 100), fog.Size);
                // The centre's alpha is the reference value. It must be partly transparent (1 to
                // 254) and equal at both corners and next to the left edge, so the reset fill has
                // no border or gradient.
                int alpha = fog.GetPixel(100, 50).A;
                Assert.InRange(alpha, 1, 254);
                Assert.Equal(alpha, fog.GetPixel(0, 0).A);
                Assert.Equal(alpha, fog.GetPixel(199, 99).A);
                Assert.Equal(alpha, fog.GetPixel(1, 50).A);
                // The players' view of the same fog is opaque black.
                Assert.Equal(Color.Black.ToArgb(), map.GetFOWPlayerBitmap().GetPixel(0, 0).ToArgb());

                // Brush in erase mode clears, in paint mode puts it back.
                D_Brush brush = new D_Brush();
                brush.Size = 20;
                // Erase passes true as the last argument and paint passes false. After the erase,
                // both the master fog and the player fog are clear at the centre; painting then
                // restores exactly the reference alpha.
                map.StartStroke(100, 50, PanelToolBox.GuiMode.FOG_ERASE);
                map.PerformStroke(100, 50, PanelToolBox.GuiMode.FOG_ERASE, brush, true);
                map.EndStroke(PanelToolBox.GuiMode.FOG_ERASE);
                Assert.Equal(0, MasterFog(map).GetPixel(100, 50).A);
                Assert.Equal(0, map.GetFOWPlayerBitmap().GetPixel(100, 50).A);
                map.StartStroke(100, 50, PanelToolBox.GuiMode.FOG_PAINT);
                map.PerformStroke(100, 50, PanelToolBox.GuiMode.FOG_PAINT, brush, false);
                map.EndStroke(PanelToolBox.GuiMode.FOG_PAINT);
                Assert.Equal(alpha, MasterFog(map).GetPixel(100, 50).A);

                // The fog rectangle tool with the toggle on erase carves its area out.
                D_Rectangle r = new D_Rectangle(20, 20, 40, 30);
                r.FillStyle = DrawingObject.FILL_STYLE.Solid;
                map.AddTempObject(r);
                // The toggle's current state sets the expected result, so the check holds whatever
                // mode earlier tests left: paint gives the reference alpha and erase gives 0. The
                // rectangle at 20,20 with size 40x30 covers (40,35), while (150,80) lies outside
                // it and keeps the reset alpha.
                bool paint = mf.PaintStrokeMode();
                map.InsertTempObject();
                Assert.Equal(paint ? alpha : 0, MasterFog(map).GetPixel(40, 35).A);
                Assert.Equal(alpha, MasterFog(map).GetPixel(150, 80).A);
            });
        }

        [Fact]
        public void BrushesPaintOnlyWhileTheButtonIsHeld()
        {
            CampaignMap map = NewCampaignWithMap();
            ProgramStart.Run(() =>
            {
                map.ResetFogOfWar();
                D_Brush brush = new D_Brush();
                brush.Size = 10;
                // One erase stroke at (20,20) and one paint stroke at (20,80) are made with the
                // button held. The paint stroke becomes the map's stroke 0, and its bitmap size is
                // recorded.
                map.StartStroke(20, 20, PanelToolBox.GuiMode.FOG_ERASE);
                map.PerformStroke(20, 20, PanelToolBox.GuiMode.FOG_ERASE, brush, true);
                map.EndStroke(PanelToolBox.GuiMode.FOG_ERASE);
                map.StartStroke(20, 80, PanelToolBox.GuiMode.PAINT);
                map.PerformStroke(20, 80, PanelToolBox.GuiMode.PAINT, brush);
                map.EndStroke(PanelToolBox.GuiMode.PAINT);
                Size painted = map.GetStroke(0).GetStrokeBitmap().Size;

                // The button is up: the pointer moves (MainForm_MouseMove strokes on each) change nothing.
                map.PerformStroke(180, 20, PanelToolBox.GuiMode.FOG_ERASE, brush, true);
                map.PerformStroke(180, 80, PanelToolBox.GuiMode.PAINT, brush);
                Assert.Equal(0, MasterFog(map).GetPixel(20, 20).A);
                Assert.NotEqual(0, MasterFog(map).GetPixel(180, 20).A);
                Assert.Equal(painted, map.GetStroke(0).GetStrokeBitmap().Size);
            });
        }

        [Fact]
        public void ExportImageDrawsTheWholeMapWhateverTheView()
        {
            CampaignMap map = NewCampaignWithMap();
            ProgramStart.Run(() =>
            {
                // Open vision keeps fog out of the export. Zoom 300 centred near the bottom-right
                // corner would show only that corner if the export followed the view.
                map.VisionType = CampaignMap.VISION_TYPE.OPEN;
                map.SetZoom(300);
                map.DT.SetDrawCenter(190, 95);

                // Program > "Export Image": frmExportPreview builds a map-sized bitmap.
                Bitmap bmp = new Bitmap(map.GetWidth(), map.GetHeight());
                map.ExportTo(bmp, true, false, false);

                // Lime at (10,10) and red at (190,90) show the export covers the map from its own
                // origin to its far corner at scale 1.
                Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel(10, 10).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(100, 50).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(190, 90).ToArgb());
            });
        }

        [Fact]
        public void TreeMenusActOnMapsCharactersAndTokens()
        {
            CampaignMap map = NewCampaignWithMap();
            ProgramStart.Run(() =>
            {
                List<Canvas> tabs = ProgramStart.Field<List<Canvas>>(mf, "LoadedCanvas");
                Campaign c = mf.CurrentCampaign;

                // Map node: Hide Map, Show Map, Activate, Deactivate.
                Program.CampaignMapContextMenu.SetEnables(map);
                ClickItem(Program.CampaignMapContextMenu, "Hide Map");
                // Hiding removes the map's tab and showing adds it back; Activate makes the map
                // the campaign's active map, and Deactivate leaves none active.
                Assert.DoesNotContain(map, tabs);
                Program.CampaignMapContextMenu.SetEnables(map);
                ClickItem(Program.CampaignMapContextMenu, "Show Map");
                Assert.Contains(map, tabs);
                Program.CampaignMapContextMenu.SetEnables(map);
                ClickItem(Program.CampaignMapContextMenu, "Activate");
                Assert.Same(map, c.GetActiveMap());
                Program.CampaignMapContextMenu.SetEnables(map);
                ClickItem(Program.CampaignMapContextMenu, "Deactivate");
                Assert.Null(c.GetActiveMap());

                // A unique character and a map character, each shown in the current map.
                Character hero = new Character();
                hero.Name = "Hero";
                c.AddCharacter(hero);
                // Show in Current Map targets the current canvas, so that must be this map. Each
                // click starts a pending token, which InsertTempObject then places.
                Assert.Same(map, mf.GetCurrentCanvas());
                Program.CampaignCharacterContextMenu.SetEnables(hero);
                ClickItem(Program.CampaignCharacterContextMenu, "Show in Current Map");
                map.InsertTempObject();
                Character orc = new Character();
                orc.Name = "Orc";
                map.AddCharacter(orc);
                Program.MapCharacterContextMenu.SetEnables(orc);
                ClickItem(Program.MapCharacterContextMenu, "Show in Current Map");
                map.InsertTempObject();
                Assert.Equal(2, map.GetNumCharactersInMap());
                CharacterInMap heroToken = map.GetCharacterInMap(hero);
                // A token from a campaign character is marked unique and one from a map character
                // is not. The orc's token is index 1 because the hero was placed first.
                Assert.True(heroToken.IsUnique);
                Assert.False(map.GetCharacterInMap(1).IsUnique);
                Assert.Equal("Orc", map.GetCharacterInMap(1).GetName());

                // Token states set on the game master's side.
                heroToken.ChrInvisible = true;
                heroToken.ChrDead = true;
                Assert.True(heroToken.ChrInvisible && heroToken.ChrDead);

                // Character in map: "Remove Character From Current Map".
                Program.CharacterInMapContextMenu.SetEnables(heroToken);
                // Only the hero's token goes; the orc's token stays.
                ClickItem(Program.CharacterInMapContextMenu, "Remove Character From Current Map");
                Assert.Equal(1, map.GetNumCharactersInMap());
                Assert.Null(map.GetCharacterInMap(hero));
            });

            // Characters in map: "Remove All" (Yes), unique character "Delete Character" (OK).
            Answer(f => f.DialogResult = DialogResult.Yes);
            ProgramStart.Run(() => ClickItem(Program.CharsInMapContextMenu, "Remove All"));
            ProgramStart.Run(() => Assert.Equal(0, map.GetNumCharactersInMap()));
            Answer(f => f.DialogResult = DialogResult.OK);
            ProgramStart.Run(() =>
            {
                // Remove All only took tokens off the map, so the hero is still campaign character
                // 0.
                Program.CampaignCharacterContextMenu.SetEnables(mf.CurrentCampaign.GetCharacter(0));
                ClickItem(Program.CampaignCharacterContextMenu, "Delete Character");
            });
            ProgramStart.Run(() => Assert.Equal(0, mf.CurrentCampaign.GetNumCharacters()));

            // Edit Campaign: a PC made there is deleted with the PC "Delete" button; the map
            // "Delete" button removes the shown map, marks the campaign changed, and the plain map
            // tab after it is shown in its place.
            Map other = ProgramStart.Run(() =>
            {
                // A plain map is opened as a tab after the campaign map. The campaign map is then
                // made current again, so deleting it forces a switch to this plain map.
                Map o = new Map();
                mf.AddCanvas(o);
                typeof(MainForm).GetMethod("SetCurrentCanvas", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(mf, new object[] { ProgramStart.Field<List<Canvas>>(mf, "LoadedCanvas").IndexOf(map) });
                return o;
            });
            Answer(f =>
            {
                // This runs inside the edit dialog. A PC is added directly to the campaign, and
                // the private UpdatePCList refreshes listViewPC so the new row can be selected and
                // deleted.
                mf.CurrentCampaign.AddCharacter(new Character());
                f.GetType().GetMethod("UpdatePCList", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, null);
                ProgramStart.Field<ListView>(f, "listViewPC").Items[0].Selected = true;
                ProgramStart.Field<Button>(f, "btnDeletePC").PerformClick();
                Assert.Equal(0, mf.CurrentCampaign.GetNumCharacters());
                Assert.Equal(0, ProgramStart.Field<ListView>(f, "listViewPC").Items.Count);

                // Changed is cleared first, so the assert after the map delete proves that the
                // delete set it.
                mf.CurrentCampaign.Changed = false;
                ProgramStart.Field<ListView>(f, "listViewMaps").Items[0].Selected = true;
                ProgramStart.Field<Button>(f, "btnDeleteMap").PerformClick();
                Assert.True(mf.CurrentCampaign.Changed);
                ProgramStart.Field<Button>(f, "btnClose").PerformClick();
            });
            // The edit command opens the dialog modally, and the queued action runs inside it.
            ProgramStart.Click("editCampaignToolStripMenuItem1");
            ProgramStart.Run(() =>
            {
                Assert.Equal(0, mf.CurrentCampaign.GetNumMaps());
                Assert.DoesNotContain(map, ProgramStart.Field<List<Canvas>>(mf, "LoadedCanvas"));
                Assert.Same(other, mf.GetCurrentCanvas());
                // The window's MainPanel must point at the same canvas, not only GetCurrentCanvas.
                Assert.Same(other, FieldOf(FieldOf(mf, "MainPanel"), "m_oCurrentCanvas"));
                // The plain map is marked unchanged so the close command that follows has no
                // unsaved changes to ask about.
                other.Changed = false;
            });
            ProgramStart.Click("closeMapToolStripMenuItem");
        }
    }
}
