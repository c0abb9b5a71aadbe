/*
 * Checks drawing objects without any window: XML save and load of objects inside a layer element
 * and as standalone .mob files, selection and hit testing through a DrawTrasformation view, and
 * snapshot undo with Clone and Unclone. MakeView gives an 800x600 view at zoom 100 centred on the
 * document, and the tests pass document points straight to Select and HitTest. MakeLight builds a
 * 20x20 circular light that the tests embed in a rectangle. Each file test works in its own temp
 * folder and deletes it in finally.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using FantasyMaps.DrawingClasses;
using FantasyMaps.Lights;
using Xunit;

namespace FantasyMaps.Tests
{
    public class DrawingObjectTests
    {
        private static DrawTrasformation MakeView()
        {
            DrawTrasformation dt = new DrawTrasformation();
            dt.SetPanelSize(new Size(800, 600));
            dt.SetDocumentSize(new Size(800, 600));
            dt.SetDrawCenter(400, 300);
            dt.SetZoom(100);
            return dt;
        }

        /// <summary>
        /// SetXY1 sets the top-left corner, so a light at (40,40) has its centre at (50,50).
        /// </summary>
        private static L_Circular MakeLight(int x, int y)
        {
            L_Circular light = new L_Circular();
            light.SetXY1(x, y);
            light.Width = 20;
            light.Height = 20;
            return light;
        }

        [Fact]
        public void SaveXmlThenReadXmlRebuildsTheObjectsAndLeavesTheReaderAfterEach()
        {
            // A unique folder name per run keeps repeated runs apart, and deleting the whole
            // folder in finally also removes any side-car output.
            string dir = Path.Combine(Path.GetTempPath(), "fm_do_" + Guid.NewGuid().ToString("N"));
            // the map sits one level down so that the side-car folder lands inside dir too
            Directory.CreateDirectory(Path.Combine(dir, "x"));
            try
            {
                string file = Path.Combine(dir, "x", "m.map");
                D_Rectangle r = new D_Rectangle(10, 20, 30, 40);
                r.SetName("Door");
                r.Angle = 15;
                r.Invisible = true;
                r.TerrainObjectHeight = -250;
                r.TerrainObjectRelative = false;
                L_Circular light = MakeLight(12, 22);
                light.SetIntensity(70);
                r.AddEmbeddedObject(light);

                StringBuilder sb = new StringBuilder();
                using (XmlWriter w = XmlWriter.Create(sb))
                {
                    // Two rectangles are written inside one Layer element, so the test can check
                    // that reading stops at the end tag.
                    w.WriteStartElement("Layer");
                    r.SaveXML(new Sequencer(), file, w);
                    new D_Rectangle(1, 2, 3, 4).SaveXML(new Sequencer(), file, w);
                    w.WriteEndElement();
                }

                DrawingObject a, b;
                using (XmlReader rd = XmlReader.Create(new StringReader(sb.ToString())))
                {
                    rd.MoveToContent();
                    rd.ReadStartElement("Layer");
                    Sequencer seq = new Sequencer();
                    a = DrawingObject.ReadXML(seq, file, rd);
                    b = DrawingObject.ReadXML(seq, file, rd);
                    // After two objects the reader stands on the Layer end tag, and a third
                    // ReadXML there returns null.
                    Assert.Equal(XmlNodeType.EndElement, rd.NodeType);
                    Assert.Null(DrawingObject.ReadXML(seq, file, rd));
                }

                Assert.IsType<D_Rectangle>(a);
                Assert.Equal("Door", a.GetName());
                // Loading keeps the saved GUID, whereas Clone makes a new one.
                Assert.Equal(r.ObjectGuid, a.ObjectGuid);
                Assert.Equal(new Rectangle(10, 20, 30, 40), a.GetPositiveRectangle());
                Assert.Equal(15, a.Angle);
                Assert.True(a.Invisible);
                Assert.Equal(-250, a.TerrainObjectHeight);
                Assert.False(a.TerrainObjectRelative);
                L_Circular la = Assert.IsType<L_Circular>(a.GetEmbeddedObject());
                // The embedded light's ParentObject is set to the loaded rectangle, and its
                // position and intensity 70 come back.
                Assert.Same(a, la.ParentObject);
                Assert.Equal(new Point(12, 22), la.GetXY1());
                Assert.Equal(70, la.GetIntensity());
                Assert.Equal(new Point(1, 2), b.GetXY1());
                Assert.Null(b.GetEmbeddedObject());
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void MobFileRoundTripKeepsTheObjectAndABadFileLoadsAsNull()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fm_mob_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "x"));
            try
            {
                // ObjectSaveXML writes one object as a standalone file, and ObjectLoadXMl returns
                // it as the class named in the file.
                string file = Path.Combine(dir, "x", "sign.mob");
                D_Text t = new D_Text();
                t.SetFont(new Font(FontFamily.GenericSansSerif, 12.5f, FontStyle.Bold | FontStyle.Italic));
                t.SetText("Tavern");
                t.SetXY1(300, 140);

                t.ObjectSaveXML(file);
                D_Text back = Assert.IsType<D_Text>(DrawingObject.ObjectLoadXMl(file));

                Assert.Equal("Tavern", back.GetText());
                Assert.Equal(new Point(300, 140), back.GetXY1());
                Assert.Equal(t.GetFont().Name, back.GetFont().Name);
                // Size 12.5 must come back exactly, so the size is not rounded to a whole number,
                // and both style flags must survive.
                Assert.Equal(12.5f, back.GetFont().Size);
                Assert.Equal(FontStyle.Bold | FontStyle.Italic, back.GetFont().Style);

                // a cone light saved where the decimal separator is a comma keeps its angles
                L_Pie cone = new L_Pie();
                cone.SetFirstPoint(new Point(0, 0));
                cone.SetSecondPoint(new Point(100, 37));
                cone.SetThirdPoint(new Point(0, 100));
                string coneFile = Path.Combine(dir, "x", "cone.mob");
                System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                // The cone is saved under de-DE and loaded under the original culture; equal
                // angles show the saved numbers do not depend on the decimal separator.
                try { cone.ObjectSaveXML(coneFile); }
                finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
                L_Pie coneBack = Assert.IsType<L_Pie>(DrawingObject.ObjectLoadXMl(coneFile));
                Assert.Equal(cone.GetAngle1(), coneBack.GetAngle1());
                Assert.Equal(cone.GetAngle2(), coneBack.GetAngle2());

                string bad = Path.Combine(dir, "bad.mob");
                // A well-formed file that names a class that is not a drawing object loads as
                // null.
                File.WriteAllText(bad, "<DrawingObject><Class>FantasyMaps.MapClasses.Layer</Class></DrawingObject>");
                Assert.Null(DrawingObject.ObjectLoadXMl(bad));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ClickSelectsTheEmbeddedLightFirstAndHiddenObjectsAreNotHit()
        {
            DrawTrasformation dt = MakeView();
            D_Rectangle r = new D_Rectangle(0, 0, 100, 100);
            L_Circular light = MakeLight(40, 40);    // centre handle at (50,50)
            r.AddEmbeddedObject(light);

            // the light rides along with its holder
            r.Move(100, 0);
            // After the move of 100, the click at (150,50) lands on the light's centre, so the
            // light is selected instead of its holder. The click at (110,10) is inside the
            // rectangle but away from the light, so it selects the rectangle.
            Assert.True(r.Select(dt, 150, 50, false));
            Assert.True(light.IsSelected());
            Assert.False(r.IsSelected());

            Assert.True(r.Select(dt, 110, 10, false));
            Assert.True(r.IsSelected());
            // Unselect(true) clears the embedded light as well as the holder, and returns true
            // here.
            Assert.True(r.Unselect(true));
            Assert.False(light.IsSelected() || r.IsSelected());

            // The band from (90,90) to (120,120) overlaps the moved rectangle, which spans x 100
            // to 200 and y 0 to 100. Once Invisible, the rectangle is hit neither by the band nor
            // by a click.
            Rectangle band = new Rectangle(90, 90, 30, 30);
            Assert.True(r.HitTest(dt, band));
            r.Invisible = true;
            Assert.False(r.HitTest(dt, band));
            Assert.False(r.Select(dt, 110, 10, false));
        }

        [Fact]
        public void UncloneOfASnapshotUndoesChangesButKeepsTheObjectsIdentity()
        {
            D_Rectangle r = new D_Rectangle(10, 20, 30, 40);
            r.SetName("Wall");
            L_Circular light = MakeLight(15, 25);
            r.AddEmbeddedObject(light);
            Guid id = r.ObjectGuid;

            DrawingObject snapshot = r.Clone();
            // Clone gives a new GUID and its own copy of the light, so later changes to r do not
            // reach the snapshot.
            Assert.NotEqual(id, snapshot.ObjectGuid);
            Assert.NotSame(light, snapshot.GetEmbeddedObject());

            r.Move(5, 5);           // the light moves along
            r.Width = 99;
            r.Angle = 90;
            r.SetName("Changed");
            r.Invisible = true;

            // Unclone copies the snapshot's state back into r but keeps r's GUID and the same
            // light object, whose position also returns to (15,25).
            r.Unclone(snapshot);

            Assert.Equal(new Rectangle(10, 20, 30, 40), r.GetPositiveRectangle());
            Assert.Equal(0, r.Angle);
            Assert.Equal("Wall", r.GetName());
            Assert.False(r.Invisible);
            Assert.Equal(id, r.ObjectGuid);
            Assert.Same(light, r.GetEmbeddedObject());
            Assert.Equal(new Point(15, 25), light.GetXY1());

            // undoing the removal of the light puts a light back into the holder
            r.RemoveEmbeddedObject();
            // With the light removed, Unclone builds a light from the snapshot and attaches it to
            // r, with its parent set to r, at the saved position.
            r.Unclone(snapshot);
            DrawingObject back = r.GetEmbeddedObject();
            Assert.IsType<L_Circular>(back);
            Assert.Same(r, back.ParentObject);
            Assert.Equal(new Point(15, 25), back.GetXY1());
        }
    }
}
