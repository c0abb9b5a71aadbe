/*
 * Checks the map-to-screen transformation and the static geometry helpers of DrawTrasformation:
 * round trips between map and screen, zoom limits, hit tests, rotation, snapping and a bitmap
 * distance map. MakeView sets the panel and document sizes before the centre and zoom. Every check
 * compares against a value worked out by hand or against a brute-force calculation.
 */
using System;
using System.Drawing;
using Xunit;

namespace FantasyMaps.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// The panel width 801 is odd, so the centre maps to 801 / 2 = 400 with the fraction
        /// dropped.
        /// </summary>
        private static DrawTrasformation MakeView(int zoom, Point center)
        {
            DrawTrasformation dt = new DrawTrasformation();
            dt.SetPanelSize(new Size(801, 600));
            dt.SetDocumentSize(new Size(2000, 1000));
            dt.SetDrawCenter(center);
            dt.SetZoom(zoom);
            return dt;
        }

        [Fact]
        public void ScreenToMapUndoesMapToScreenAtAnyZoomAndCentre()
        {
            int[] zooms = { 10, 30, 100, 250, 800 };
            Point[] centres = { new Point(1000, 500), new Point(0, 0), new Point(1234, -50) };
            Point[] mapPoints = { new Point(0, 0), new Point(17, 999), new Point(-321, 45), new Point(1999, 3) };
            foreach (int zoom in zooms)
            {
                // Below 100% several map units share a screen pixel, so only that much is lost.
                int tolerance = zoom >= 100 ? 0 : (int)Math.Ceiling(50.0 / zoom);
                foreach (Point c in centres)
                {
                    DrawTrasformation dt = MakeView(zoom, c);
                    // Whatever the zoom, the draw centre lands on the panel centre.
                    Assert.Equal(new Point(400, 300), dt.MtS_P(c));
                    // Zoom acts as a percentage: 200 map units at 250% are 500 screen pixels,
                    // which is zoom x 2.
                    Assert.Equal(zoom * 2, dt.MtS_Distance(200));
                    foreach (Point p in mapPoints)
                    {
                        // At zoom 10 the tolerance is ceil(50 / 10) = 5, and at zoom 30 it is
                        // ceil(1.67) = 2.
                        Point back = dt.StM_P(dt.MtS_P(p));
                        Assert.InRange(back.X - p.X, -tolerance, tolerance);
                        Assert.InRange(back.Y - p.Y, -tolerance, tolerance);
                    }
                    // A selection dragged up-left keeps its negative size both ways.
                    Rectangle r = dt.StM_R(dt.MtS_R(new Rectangle(500, 400, -300, -200)));
                    // Width and height each depend on two rounded edges, so the tolerance doubles.
                    // A result near -300 shows the negative size survived.
                    Assert.InRange(r.Width + 300, -2 * tolerance, 2 * tolerance);
                    Assert.InRange(r.Height + 200, -2 * tolerance, 2 * tolerance);
                }
            }
        }

        [Fact]
        public void DrawCentreKeepsItsRelativePlaceWhenTheDocumentIsResized()
        {
            DrawTrasformation dt = MakeView(100, new Point(500, 750));
            // The centre (500,750) is 50% and 75% of the 1000x1000 document. Those percentages
            // applied to 2000x400 give (1000,300).
            dt.SetDocumentSize(new Size(1000, 1000));
            float x = dt.GetDrawCenterXPerc();
            float y = dt.GetDrawCenterYPerc();
            dt.SetDocumentSize(new Size(2000, 400));
            dt.SetDrawCenterPercent(x, y);
            Assert.Equal(new Point(1000, 300), new Point(dt.GetDrawCenterX(), dt.GetDrawCenterY()));
        }

        [Fact]
        public void ZoomStepsStayWithinTheSliderRangeAndWalkBack()
        {
            DrawTrasformation dt = MakeView(100, new Point(0, 0));
            dt.IncreaseZoom();
            dt.DecreaseZoom();
            // One step up and one down must return to exactly 100.
            Assert.Equal(100, dt.GetZoom());

            int last = dt.GetZoom();
            for (int i = 0; i < 40; i++)
            {
                dt.IncreaseZoom();
                Assert.True(dt.GetZoom() > last || dt.GetZoom() == 800);
                last = dt.GetZoom();
            }
            // The 40 steps must pass every zoom step and then hold at 800, and the 60 steps down
            // hold at 10.
            Assert.Equal(800, dt.GetZoom());

            for (int i = 0; i < 60; i++)
            {
                dt.DecreaseZoom();
                Assert.True(dt.GetZoom() < last || dt.GetZoom() == 10);
                last = dt.GetZoom();
            }
            Assert.Equal(10, dt.GetZoom());
        }

        [Fact]
        public void HitTestsFollowShapesLinesAndHandles()
        {
            // U shape open at the top: the notch between the arms is outside.
            Point[] u = { new Point(0, 0), new Point(30, 0), new Point(30, 30), new Point(20, 30), new Point(20, 10),
                          new Point(10, 10), new Point(10, 30), new Point(0, 30), new Point(0, 0) };
            // (15,5) lies in the solid band above the notch. (15,20) lies between the arms and
            // reads as outside.
            Assert.True(DrawTrasformation.InsidePolygon(u, new Point(5, 25)));
            Assert.True(DrawTrasformation.InsidePolygon(u, new Point(15, 5)));
            Assert.False(DrawTrasformation.InsidePolygon(u, new Point(15, 20)));
            Assert.False(DrawTrasformation.InsidePolygon(u, new Point(40, 5)));

            // Open polylines are hit within 5 screen pixels of a segment, not of its extension.
            Point a = new Point(10, 10);
            Point b = new Point(110, 10);
            // (60,15) is exactly 5 from the segment and is hit; (60,16) is 6 away. (120,10) lies
            // on the line's extension, 10 past b, and misses.
            Assert.True(DrawTrasformation.HitTestLine(new Point(60, 15), a, b, 5));
            Assert.False(DrawTrasformation.HitTestLine(new Point(60, 16), a, b, 5));
            Assert.False(DrawTrasformation.HitTestLine(new Point(120, 10), a, b, 5));

            // The handle is hit exactly where DrawSelectionSquare paints it.
            Point h = new Point(10, 10);
            using (Bitmap bmp = new Bitmap(21, 21))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    DrawTrasformation.DrawSelectionSquare(g, h);
                }
                // The bitmap starts transparent, so every painted pixel has nonzero alpha. The hit
                // test must match the painted area pixel for pixel across all 21x21 positions.
                for (int x = 0; x < bmp.Width; x++)
                {
                    for (int y = 0; y < bmp.Height; y++)
                    {
                        bool painted = bmp.GetPixel(x, y).A != 0;
                        Assert.Equal(painted, DrawTrasformation.HitTestSelectionSquare(new Point(x, y), h));
                    }
                }
            }
        }

        [Fact]
        public void RotationAndAngleAgreeOnScreenOrientation()
        {
            Point c = new Point(50, 50);
            // Turning by +90 degrees goes clockwise on screen (y grows downwards).
            Assert.Equal(new Point(50, 150), DrawTrasformation.GetRotatedPoint(new Point(150, 50), c, Math.PI / 2));
            // (50,-50) lies 100 above the centre, and a quarter turn moves it 100 to the right.
            Assert.Equal(new Point(150, 50), DrawTrasformation.GetRotatedPoint(new Point(50, -50), c, Math.PI / 2));
            // A pie handle placed at an angle reads back the same angle.
            foreach (double deg in new double[] { 0, 30, 135, -60, 179 })
            {
                Point p = DrawTrasformation.GetRotatedPoint(new Point(c.X + 100, c.Y), c, deg * Math.PI / 180);
                // The arguments are dy then dx. A tolerance of 1 degree covers the rounding of the
                // rotated point to integers.
                Assert.InRange(DrawTrasformation.P2P_AngleDeg(p.Y - c.Y, p.X - c.X) - deg, -1, 1);
            }
        }

        [Fact]
        public void SnappingPicksTheNearestCandidateAndMeasuresToTheSegment()
        {
            Point p = new Point(0, 0);
            Point near = new Point(3, 4);
            Point far1 = new Point(10, 0);
            Point far2 = new Point(-6, 6);
            // Distances are 5, 10 and about 8.49. Putting the nearest in each position checks that
            // no argument is favoured.
            Assert.Equal(near, DrawTrasformation.NearestPointin3(p, near, far1, far2));
            Assert.Equal(near, DrawTrasformation.NearestPointin3(p, far1, near, far2));
            Assert.Equal(near, DrawTrasformation.NearestPointin3(p, far1, far2, near));

            Point s1 = new Point(0, 10);
            Point s2 = new Point(100, 10);
            // (50,0) is 10 from the line y = 10.
            Assert.Equal(10.0, DrawTrasformation.P2S_Distance(new Point(50, 0), s1, s2), 6);
            // (103,14) lies beyond s2, so the distance is to the endpoint: sqrt(3² + 4²) = 5. A
            // segment of length zero gives the same point distance.
            Assert.Equal(5.0, DrawTrasformation.P2S_Distance(new Point(103, 14), s1, s2), 6);
            Assert.Equal(5.0, DrawTrasformation.P2S_Distance(new Point(3, 4), p, p), 6);
        }

        [Fact]
        public void DistanceMapGivesTheDistanceToTheNearestPixelOfTheColour()
        {
            using (Bitmap bmp = new Bitmap(30, 20))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Black);
                }
                bmp.SetPixel(2, 3, Color.White);
                bmp.SetPixel(25, 15, Color.White);
                BitmapArray ba = new BitmapArray(bmp);
                // CalculateDistanced must run before GetDistance. Each pixel is then checked
                // against the rounded Euclidean distance to the nearer of the two white pixels.
                ba.CalculateDistanced(Color.White);
                for (int x = 0; x < 30; x++)
                {
                    for (int y = 0; y < 20; y++)
                    {
                        double d = Math.Min(Math.Sqrt((x - 2) * (x - 2) + (y - 3) * (y - 3)), Math.Sqrt((x - 25) * (x - 25) + (y - 15) * (y - 15)));
                        Assert.Equal((int)Math.Round(d), ba.GetDistance(x, y));
                    }
                }
            }
        }
    }
}
