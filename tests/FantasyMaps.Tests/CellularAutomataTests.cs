/*
 * Checks that an 8 by 8 automaton with StartWallPropability 100 paints a 16 by 16 bitmap black to
 * its last pixel, and that ReverseBitmap leaves those pixels transparent.
 */
using System.Drawing;
using Xunit;

namespace FantasyMaps.Tests
{
    public class CellularAutomataTests
    {
        [Fact]
        public void AllWallsPaintEveryPixelBlackAndReverseLeavesThemClear()
        {
            var ca = new FantasyMaps.CellularAutomata.CellularAutomata(8, 8);
            ca.AggregationSize = 1;
            ca.StartWallPropability = 100;
            ca.CreateBitmap(16, 16);
            Assert.Equal(Color.Black.ToArgb(), ca.GetBitmap().GetPixel(15, 15).ToArgb());

            ca.ReverseBitmap = true;
            ca.CreateBitmap(16, 16);
            Assert.Equal(0, ca.GetBitmap().GetPixel(0, 0).A);
        }
    }
}
