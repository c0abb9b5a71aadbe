/*
 * Drives the running program's main window through one new-map round trip. It counts the open
 * canvases, clicks the menu item that creates a map, and checks that a 600×600 Map became current.
 * It then closes that map and checks the count is back where it started.
 */
using FantasyMaps.MapClasses;
using Xunit;

namespace FantasyMaps.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void StartShowsTheMainWindowAndNewMapOpensATab()
        {
            MainForm mf = ProgramStart.MainForm;
            Assert.True(Registration.Registered == false);
            // The starting count is read rather than assumed to be zero, because every test shares
            // the same started MainForm and other tests may leave canvases open.
            int before = ProgramStart.Run(() => ProgramStart.Field<System.Collections.Generic.List<Canvas>>(mf, "LoadedCanvas").Count);

            ProgramStart.Click("createNewMapToolStripMenuItem");

            ProgramStart.Run(() =>
            {
                Assert.Equal(before + 1, ProgramStart.Field<System.Collections.Generic.List<Canvas>>(mf, "LoadedCanvas").Count);
                Canvas c = mf.GetCurrentCanvas();
                Assert.IsType<Map>(c);
                Assert.Equal(new System.Drawing.Size(600, 600), c.GetSize());
                // Clearing Changed before the close click keeps the close from stopping to ask
                // whether to save the untouched map.
                c.Changed = false;
            });
            ProgramStart.Click("closeMapToolStripMenuItem");
            ProgramStart.Run(() => Assert.Equal(before, ProgramStart.Field<System.Collections.Generic.List<Canvas>>(mf, "LoadedCanvas").Count));
        }
    }
}
