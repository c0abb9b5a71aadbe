/*
 * Exercises the filter classes and the static helpers of F_GenericFilter on bitmaps small enough
 * to trace by hand, checking single pixels of each result. Every filter gets a fresh image from
 * Square, so no filter sees another filter's output. In-place filters keep the 20x20 size. Outline
 * filters return a larger bitmap, with the square shifted by the growth on each side. Properties
 * are set by index before ApplyFilter, and one test saves a filter to XML and reads it back.
 */
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using FantasyMaps.DrawingClasses;
using FantasyMaps.Filters;
using Xunit;

namespace FantasyMaps.Tests
{
    public class FilterTests
    {
        /// <summary>
        /// The colour is opaque and its channels differ, so a halved, darkened or brightened pixel
        /// can be told from an untouched one.
        /// </summary>
        static readonly Color Fill = Color.FromArgb(255, 200, 100, 50);

        /// <summary>20x20 transparent bitmap with an opaque 8x8 square at (6,6)-(13,13).</summary>
        static Bitmap Square()
        {
            Bitmap b = new Bitmap(20, 20);
            for (int x = 6; x <= 13; x++)
                for (int y = 6; y <= 13; y++)
                    b.SetPixel(x, y, Fill);
            return b;
        }

        [Fact]
        public void InPlaceFiltersChangeOnlyTheShapePixels()
        {
            // Alpha 255 becomes 127, which is half with the fraction dropped, and the transparent
            // corner stays at 0.
            Bitmap t = new F_TrasparencyFilter().ApplyFilter(null, Square());
            Assert.Equal(127, t.GetPixel(9, 9).A);
            Assert.Equal(0, t.GetPixel(2, 2).A);

            Bitmap l = new F_LightnessFilter().ApplyFilter(null, Square());
            // The default lightness halves each colour channel: 200, 100, 50 become 100, 50, 25,
            // and alpha stays 255.
            Assert.Equal(Color.FromArgb(255, 100, 50, 25), l.GetPixel(9, 9));
            Assert.Equal(0, l.GetPixel(2, 2).A);

            F_InnerShadowFilter shadow = new F_InnerShadowFilter();
            // (6,6) is the top-left corner of the square and (13,13) the bottom-right. The shadow
            // darkens one corner, 200 x 0.8 = 160, and leaves the opposite corner at Fill.
            Bitmap s = shadow.ApplyFilter(null, Square());
            Assert.Equal(160, s.GetPixel(6, 6).R);      // 6 px from the lit border: 20% darker
            Assert.Equal(Fill, s.GetPixel(13, 13));

            F_BlurFilter blur = new F_BlurFilter();
            // With property 0 set to 2 and property 1 set to 1, (9,9), three pixels inside, stays
            // opaque. The edge pixel (6,6) becomes partly transparent, and (2,2) outside stays
            // empty.
            blur.SetProperty(0, 2);
            blur.SetProperty(1, 1);
            Bitmap bl = blur.ApplyFilter(null, Square());
            Assert.Equal(255, bl.GetPixel(9, 9).A);
            Assert.InRange(bl.GetPixel(6, 6).A, 1, 254);
            Assert.Equal(0, bl.GetPixel(2, 2).A);

            F_InnerGlowFilter glow = new F_InnerGlowFilter();
            // A glow of size 2 reaches (6,9) on the left edge but not (10,10), four pixels in.
            // (5,9) must stay empty, so the glow never spills outside the shape.
            glow.SetProperty(0, 2);
            glow.SetProperty(1, Color.White);
            Bitmap g = glow.ApplyFilter(null, Square());
            Assert.True(g.GetPixel(6, 9).R > Fill.R);   // outline brightened
            Assert.Equal(255, g.GetPixel(6, 9).A);
            Assert.Equal(Fill, g.GetPixel(10, 10));     // beyond the glow size
            Assert.Equal(0, g.GetPixel(5, 9).A);        // outside the shape

            Bitmap e = new F_FindEdgesFilter().ApplyFilter(null, Square());
            Assert.Equal(Fill, e.GetPixel(6, 9));
            Assert.Equal(0, e.GetPixel(9, 9).A);
        }

        [Fact]
        public void OutlineFiltersGrowTheBitmapAroundTheShape()
        {
            F_StrokeFilter stroke = new F_StrokeFilter();
            stroke.SetProperty(0, 3);
            // The bitmap grows to 20 + 2 x 3 = 26, so the square now spans 9..16. Inside it, at
            // (12,12), the pixel is mostly red rather than Fill, and (8,12) and (17,12) lie one
            // pixel outside on either side.
            Bitmap st = stroke.ApplyFilter(null, Square());
            Assert.Equal(new Size(26, 26), st.Size);
            Color inside = st.GetPixel(12, 12);
            Assert.True(inside.R > 200 && inside.G < 50 && inside.A > 200);
            Assert.InRange(st.GetPixel(8, 12).A, 1, inside.A - 1);  // 1 px outside the square
            Assert.Equal(st.GetPixel(8, 12), st.GetPixel(17, 12));   // centred on the square
            Assert.Equal(0, st.GetPixel(1, 1).A);

            F_GlowShadowFilter glow = new F_GlowShadowFilter();
            glow.SetProperty(0, 3);
            // The size is 26x26 again, but here the shape keeps Fill and only the ring around it,
            // such as (8,12), is partly transparent.
            Bitmap gs = glow.ApplyFilter(null, Square());
            Assert.Equal(new Size(26, 26), gs.Size);
            Assert.Equal(Fill, gs.GetPixel(12, 12));
            Assert.InRange(gs.GetPixel(8, 12).A, 1, 254);
            Assert.Equal(0, gs.GetPixel(1, 1).A);

            F_DropShadowFilter drop = new F_DropShadowFilter();
            // Property 1 = 4 grows the bitmap to 20 + 2 x 4 = 28 and moves the square to 10..17.
            // So (19,13) lies just right of the square and (8,13) just left of it.
            drop.SetProperty(1, 4);
            drop.SetProperty(2, 0);                         // shadow towards +x
            Bitmap ds = drop.ApplyFilter(null, Square());
            Assert.Equal(new Size(28, 28), ds.Size);
            Assert.Equal(Fill, ds.GetPixel(13, 13));
            Assert.True(ds.GetPixel(19, 13).A > 0);         // right of the square
            Assert.Equal(0, ds.GetPixel(8, 13).A);          // left of the square
        }

        [Fact]
        public void ShuffleFillDrawsTheImageOverTheParentShape()
        {
            D_Rectangle rect = new D_Rectangle(0, 0, 20, 20);
            F_ShuffleFillFilter shuffle = new F_ShuffleFillFilter();
            // The rectangle is given as parent here and again to ApplyFilter. Property 1 holds the
            // 5x5 blue image to draw.
            shuffle.SetParentObject(rect);
            shuffle.SetProperty(1, MonoBitmap(5, 5, Color.Blue));
            shuffle.SetProperty(4, 0);
            shuffle.SetProperty(5, 0);

            Bitmap r = shuffle.ApplyFilter(rect, new Bitmap(20, 20));
            // The pixel is compared through ToArgb because a Color read from a bitmap never equals
            // the named Color.Blue, even when the channels match.
            Assert.Equal(Color.Blue.ToArgb(), r.GetPixel(r.Width / 2, r.Height / 2).ToArgb());
            Assert.True(r.Width < 40);                      // the empty margins are trimmed
        }

        [Fact]
        public void FilterSurvivesXmlRoundTrip()
        {
            F_BlurFilter blur = new F_BlurFilter();
            // Property 0 changes to 7 while property 1 keeps its default, so the read-back 2 shows
            // that defaults are saved as well.
            blur.SetProperty(0, 7);
            blur.SetActive(false);

            StringBuilder sb = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(sb))
                blur.SaveXML(new Sequencer(), "map.xml", w);

            using (XmlReader r = XmlReader.Create(new StringReader(sb.ToString())))
            {
                // MoveToContent puts the reader on the root element. ReadXML then returns the
                // concrete filter class behind the base type.
                r.MoveToContent();
                F_GenericFilter read = F_GenericFilter.ReadXML(new Sequencer(), "map.xml", r);
                Assert.IsType<F_BlurFilter>(read);
                Assert.False(read.GetActive());
                Assert.Equal(7, read.GetPropertyValue(0));
                Assert.Equal(2, read.GetPropertyValue(1));
            }
        }

        [Fact]
        public void MergeColorsWeighsTheFirstColourByPercent()
        {
            // the colour channels are weighted by alpha as well: 25 x 255 against 75 x 55
            Color c = F_GenericFilter.MergeColors(Color.FromArgb(255, 200, 0, 100), Color.FromArgb(55, 0, 200, 0), 25);
            // Alpha is 0.25 x 255 + 0.75 x 55 = 105. The weights are 6375 and 4125 out of 10500,
            // so red is 200 x 6375 / 10500 = 121.4, green is 78.6 and blue is 60.7, each
            // truncated.
            Assert.Equal(Color.FromArgb(105, 121, 78, 60), c);
        }

        [Fact]
        public void MaskBitmapKeepsPixelsUnderTheOpaqueMaskAtItsOffset()
        {
            Bitmap b = MonoBitmap(4, 4, Color.Red);
            Bitmap mask = MonoBitmap(2, 2, Color.Black);

            // The 2x2 mask at offset (1,1) covers (1,1)..(2,2). Only those pixels keep their
            // alpha, and passing true below inverts that.
            Bitmap m = F_GenericFilter.MaskBitmap(b, mask, 1, 1);
            Assert.Equal(255, m.GetPixel(1, 1).A);
            Assert.Equal(255, m.GetPixel(2, 2).A);
            Assert.Equal(0, m.GetPixel(0, 0).A);
            Assert.Equal(0, m.GetPixel(3, 3).A);

            Bitmap inv = F_GenericFilter.MaskBitmap(b, mask, 1, 1, true);
            Assert.Equal(0, inv.GetPixel(1, 1).A);
            Assert.Equal(255, inv.GetPixel(3, 3).A);
        }

        [Fact]
        public void ReplaceColorReplacesOnlyWithinTolerance()
        {
            Bitmap b = new Bitmap(3, 1);
            b.SetPixel(0, 0, Color.FromArgb(100, 100, 100));
            b.SetPixel(1, 0, Color.FromArgb(110, 92, 100));
            b.SetPixel(2, 0, Color.FromArgb(111, 100, 100));

            // With tolerance 10, (110,92,100) differs by 10 and 8 and is replaced. (111,100,100)
            // differs by 11 and comes back unchanged.
            Bitmap r = F_GenericFilter.ReplaceColor(b, Color.FromArgb(100, 100, 100), Color.Transparent, 10, false);
            Assert.Equal(0, r.GetPixel(0, 0).A);
            Assert.Equal(0, r.GetPixel(1, 0).A);
            Assert.Equal(Color.FromArgb(111, 100, 100), r.GetPixel(2, 0));
        }

        [Fact]
        public void TrimBitmapCutsTransparentMarginsAndReportsOffsets()
        {
            Bitmap b = new Bitmap(10, 10);
            b.SetPixel(2, 1, Color.Black);
            b.SetPixel(3, 6, Color.Black);
            int offX = -1, offY = -1;

            // The black pixels bound columns 2..3 and rows 1..6, which gives 2x6. The offsets
            // report the cut left and top margins.
            Bitmap t = F_GenericFilter.TrimBitmap(b, ref offX, ref offY, false);
            Assert.Equal(new Size(2, 6), t.Size);
            Assert.Equal(2, offX);
            Assert.Equal(1, offY);
            Assert.Equal(255, t.GetPixel(0, 0).A);

            // Keeping the centre cuts the smaller margin from both sides: 2 | 6 and 1 | 3.
            Bitmap c = F_GenericFilter.TrimBitmap(b, ref offX, ref offY, true);
            // Cutting 2 from each side gives 10 - 4 = 6, and cutting 1 from each side gives 10 - 2
            // = 8. The offsets stay the left and top cuts.
            Assert.Equal(new Size(6, 8), c.Size);
            Assert.Equal(2, offX);
            Assert.Equal(1, offY);
        }

        [Fact]
        public void CreateTextureRepeatsTheTileFromTheOrigin()
        {
            Bitmap tile = new Bitmap(2, 2);
            tile.SetPixel(0, 0, Color.Red);
            tile.SetPixel(1, 0, Color.Green);
            tile.SetPixel(0, 1, Color.Blue);
            tile.SetPixel(1, 1, Color.White);

            // 5x3 is not a multiple of the 2x2 tile. The last column and row therefore check that
            // partial tiles are cut, and the x % 2 comparison shows nothing is scaled.
            Bitmap t = F_GenericFilter.CreateTexture(tile, new Size(5, 3));
            Assert.Equal(new Size(5, 3), t.Size);
            for (int x = 0; x < 5; x++)
                for (int y = 0; y < 3; y++)
                    Assert.Equal(tile.GetPixel(x % 2, y % 2).ToArgb(), t.GetPixel(x, y).ToArgb());
        }

        static Bitmap MonoBitmap(int w, int h, Color c)
        {
            Bitmap b = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(b))
                g.Clear(c);
            return b;
        }
    }
}
