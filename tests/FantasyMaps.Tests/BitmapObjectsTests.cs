/*
 * Tests the drawing classes with xUnit, drawing on real bitmaps and checking them with GetPixel.
 * The cases cover brush strokes and erasing, the SourceCopy and blended stroke modes, colour
 * replacement within a tolerance, square and hex grids, and height interpolation and point
 * containment in a Voronoi triangle. Every assertion depends on exact pixel coordinates, so the
 * brush sizes and positions are chosen to put each probe clearly inside or outside the painted
 * area.
 */
using System.Drawing;
using FantasyMaps;
using FantasyMaps.DrawingClasses;
using Xunit;

namespace FantasyMaps.Tests
{
    public class BitmapObjectsTests
    {
        /// <summary>
        /// A zero fade makes every pixel inside the circle the full colour, so the tests can
        /// compare exact ARGB values.
        /// </summary>
        private static D_Brush RoundBrush(int size, Color c)
        {
            D_Brush b = new D_Brush();
            b.Size = size;
            b.Circular = true;
            b.FadePercent = 0;
            b.ForeColor = c;
            return b;
        }

        [Fact]
        public void StrokeGrowsAnEmptyBitmapAndPaintsOnlyInsideTheBrushThenEraseClearsIt()
        {
            D_FreeBitmap fb = new D_FreeBitmap();
            D_Brush brush = RoundBrush(10, Color.Red);

            fb.StartStroke();
            fb.Stroke(100, 50, brush);
            fb.EndStroke();

            Bitmap b = fb.GetStrokeBitmap();
            // The stroke bitmap starts at (GetX1, GetY1) rather than at the canvas origin, so
            // canvas point (100, 50) is read at (100 - ox, 50 - oy).
            int ox = fb.GetX1(), oy = fb.GetY1();
            Assert.Equal(Color.Red.ToArgb(), b.GetPixel(100 - ox, 50 - oy).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), b.GetPixel(104 - ox, 50 - oy).ToArgb());
            // 5.7 from the centre: outside a brush of diameter 10
            Assert.Equal(0, b.GetPixel(104 - ox, 54 - oy).A);

            fb.StartStroke();
            // The erase uses the same brush and point and is read at the same offset, so the
            // painted centre must become fully transparent.
            fb.Erase(100, 50, brush);
            fb.EndStroke();
            Assert.Equal(0, fb.GetStrokeBitmap().GetPixel(100 - ox, 50 - oy).A);
        }

        [Fact]
        public void SourceCopyStrokesKeepTheBrushAlphaWhileBlendedOnesPileUp()
        {
            D_Bitmap copy = new D_Bitmap(0, 0, 20, 20);
            D_Bitmap blend = new D_Bitmap(0, 0, 20, 20);
            // With resizing off, both bitmaps stay 20x20 from the origin, so canvas (10, 10) is
            // read directly as pixel (10, 10).
            copy.AutoResize = false;
            blend.AutoResize = false;
            D_Brush brush = RoundBrush(6, Color.FromArgb(80, Color.Black));

            // Each bitmap gets the same stroke twice. Under plain source-over, two strokes of
            // alpha 80 would give about 135, but the test asks only that the blended alpha exceeds
            // 80 and that the copied alpha is still exactly 80.
            for (int i = 0; i < 2; i++)
            {
                copy.StartStroke();
                copy.Stroke(10, 10, brush, true);
                copy.EndStroke();
                blend.StartStroke();
                blend.Stroke(10, 10, brush, false);
                blend.EndStroke();
            }

            Assert.Equal(80, copy.GetStrokeBitmap().GetPixel(10, 10).A);
            Assert.True(blend.GetStrokeBitmap().GetPixel(10, 10).A > 80);
            // A 6-pixel brush at (10, 10) reaches from 7 to 13, which is the 7x7 square at (7, 7).
            Assert.True(copy.LastStrokeRect.Contains(new Rectangle(7, 7, 7, 7)));
        }

        [Fact]
        public void ReplaceColorChangesOnlyPixelsWithinTolerance()
        {
            Bitmap src = new Bitmap(3, 1);
            src.SetPixel(0, 0, Color.FromArgb(200, 0, 0));
            src.SetPixel(1, 0, Color.FromArgb(208, 5, 0));
            src.SetPixel(2, 0, Color.FromArgb(215, 0, 0));
            D_FreeBitmap fb = new D_FreeBitmap(src);

            // Against red 200 with tolerance 10, pixel 1 differs by 8 in red and 5 in green and
            // must change. Pixel 2 differs by 15 in red and must be kept.
            fb.ReplaceColor(Color.FromArgb(200, 0, 0), 10, Color.Blue);

            Bitmap b = fb.GetStrokeBitmap();
            Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(1, 0).ToArgb());
            Assert.Equal(Color.FromArgb(215, 0, 0).ToArgb(), b.GetPixel(2, 0).ToArgb());
        }

        [Fact]
        public void SquareGridDrawsALineEverySizePixelsFromTheOrigin()
        {
            Bitmap b = new Bitmap(35, 35);
            using (Graphics g = Graphics.FromImage(b))
            {
                // With size 10, (10, 5) lies on the line x = 10 and (5, 20) on the line y = 20.
                // The points (5, 5) and (15, 25) fall between lines.
                D_Grid.DrawSquareGrid(g, 35, 35, Color.Black, 10, 1);
            }
            Assert.Equal(255, b.GetPixel(10, 5).A);
            Assert.Equal(255, b.GetPixel(5, 20).A);
            Assert.Equal(0, b.GetPixel(5, 5).A);
            Assert.Equal(0, b.GetPixel(15, 25).A);
        }

        [Fact]
        public void HexCentersAreTheCentresOfTheDrawnHexagons()
        {
            // grid size 30: apothem 15, as the canvas snapping computes it
            double radius = 15;
            // Dividing the apothem by sqrt(3)/2 gives the hexagon side, here about 17.32.
            double side = radius / 0.866025;

            Point c00 = D_Grid.GetHexCenter(0, 0, side, radius);
            Point c01 = D_Grid.GetHexCenter(0, 1, side, radius);
            Point c11 = D_Grid.GetHexCenter(1, 1, side, radius);
            // Centres in one column are 30 apart, twice the apothem, and column 1 is shifted down
            // by one apothem.
            Assert.Equal(30, c01.Y - c00.Y);
            Assert.Equal(c01.Y + 15, c11.Y);

            Bitmap b = new Bitmap(120, 120);
            using (Graphics g = Graphics.FromImage(b))
            {
                D_Grid.DrawHexGrid(g, 120, 120, Color.Black, 30, 1);
            }
            // The centre is empty, while one apothem above or below it lands on the hexagon's top
            // or bottom edge.
            Assert.Equal(0, b.GetPixel(c11.X, c11.Y).A);
            Assert.Equal(255, b.GetPixel(c11.X, c11.Y - 15).A);
            Assert.Equal(255, b.GetPixel(c11.X, c11.Y + 15).A);
        }

        [Fact]
        public void TriangleHeightIsTheCornerHeightAtEachCornerAndSurroundIncludesTheBorder()
        {
            VoronoiPoint a = new VoronoiPoint(null);
            VoronoiPoint b = new VoronoiPoint(null);
            VoronoiPoint c = new VoronoiPoint(null);
            a.SetXY1(new Point(0, 0));
            b.SetXY1(new Point(100, 0));
            c.SetXY1(new Point(0, 100));
            a.OriginalHeight = 10;
            b.OriginalHeight = 20;
            c.OriginalHeight = 40;
            VoronoiTriangle t = new VoronoiTriangle(null, a, b, c);

            Assert.Equal(10, t.GetHeight(new Point(0, 0)));
            Assert.Equal(20, t.GetHeight(new Point(100, 0)));
            Assert.Equal(40, t.GetHeight(new Point(0, 100)));
            // (50, 50) is the midpoint of the edge from b to c, so its height is (20 + 40) / 2 =
            // 30.
            Assert.Equal(30, t.GetHeight(new Point(50, 50)));

            Assert.True(t.Surround(new Point(10, 10)));
            // (50, 50) lies on the edge x + y = 100 and counts as inside. (60, 60) has x + y = 120
            // and is outside.
            Assert.True(t.Surround(new Point(50, 50)));
            Assert.False(t.Surround(new Point(60, 60)));
        }
    }
}
