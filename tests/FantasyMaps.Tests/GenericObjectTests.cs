/*
 * Builds rectangles through the complete border and fill setters, then checks what they render,
 * how their filter list changes the final bitmap, and that a save and read keeps every setting.
 * GetFinalRenderBitmap is called again after each change, so each change must show in the very
 * next render.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;
using FantasyMaps.DrawingClasses;
using FantasyMaps.Filters;
using Xunit;

namespace FantasyMaps.Tests
{
    public class GenericObjectTests
    {
        /// <summary>
        /// The colour is passed as both start and end, so the border and the fill are solid. The
        /// fill size of 10 and hatch style matter only for other fill styles.
        /// </summary>
        private static D_Rectangle SolidRectangle(int w, int h, Color border, int thickness, Color fill)
        {
            D_Rectangle r = new D_Rectangle(0, 0, w, h);
            r.CompleteSetBorderData(border, border, thickness, DrawingObject.LINE_STYLE.Solid, 0, false);
            r.CompleteSetFillData(DrawingObject.FILL_STYLE.Solid, 10, fill, fill,
                DrawingObject.TextureAlignType.Stretched, DrawingObject.TextureAlignType.Stretched, HatchStyle.Cross, 100);
            return r;
        }

        [Fact]
        public void RectangleRendersBorderOnItsEdgesAndFillInsideAndFollowsABorderChange()
        {
            D_Rectangle r = SolidRectangle(40, 30, Color.Red, 4, Color.Blue);

            // The 4-pixel border covers (1,15), (20,1) and (38,15) on the left, top and right
            // edges, while (20,15) shows the fill.
            Bitmap b = r.GetFinalRenderBitmap();
            Assert.Equal(new Size(40, 30), b.Size);
            Assert.Equal(Color.Red.ToArgb(), b.GetPixel(1, 15).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), b.GetPixel(20, 1).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), b.GetPixel(38, 15).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(20, 15).ToArgb());

            r.CompleteSetBorderData(Color.Lime, Color.Lime, 4, DrawingObject.LINE_STYLE.Solid, 0, false);
            // A fresh render after a border change must already show lime.
            Assert.Equal(Color.Lime.ToArgb(), r.GetFinalRenderBitmap().GetPixel(1, 15).ToArgb());
        }

        [Fact]
        public void FilterAddedToggledAndRemovedChangesTheFinalBitmap()
        {
            D_Rectangle r = SolidRectangle(20, 20, Color.Red, 0, Color.Blue);
            Assert.Equal(255, r.GetFinalRenderBitmap().GetPixel(10, 10).A);

            // The border thickness is 0, so (10,10) shows only the fill with alpha 255 until the
            // filter halves it to 127.
            r.AddFilter(new F_TrasparencyFilter());     // keeps 50% of the alpha
            Assert.Equal(127, r.GetFinalRenderBitmap().GetPixel(10, 10).A);

            // Filters are addressed by list index, and toggling twice restores the active state.
            r.ToggleFilter(0);
            Assert.Equal(255, r.GetFinalRenderBitmap().GetPixel(10, 10).A);
            r.ToggleFilter(0);
            Assert.Equal(127, r.GetFinalRenderBitmap().GetPixel(10, 10).A);

            r.RemoveFilter(0);
            Assert.Equal(255, r.GetFinalRenderBitmap().GetPixel(10, 10).A);
            // After removal the final bitmap is opaque again, and GetRenderBitmap still holds the
            // unfiltered blue fill.
            Assert.Equal(Color.Blue.ToArgb(), r.GetRenderBitmap().GetPixel(10, 10).ToArgb());
        }

        [Fact]
        public void BorderFillAndFiltersSurviveSaveAndRead()
        {
            D_Rectangle r = new D_Rectangle(5, 6, 40, 30);
            // Start and end colours differ and no value is a default, so a swapped or dropped
            // field on save or read would fail an assertion. The final true reads back as a
            // Rounded line end style.
            r.CompleteSetBorderData(Color.Red, Color.Yellow, 3, DrawingObject.LINE_STYLE.Dashed, 20, true);
            r.CompleteSetFillData(DrawingObject.FILL_STYLE.Hatched, 12, Color.Blue, Color.Green,
                DrawingObject.TextureAlignType.Tiled, DrawingObject.TextureAlignType.Single, HatchStyle.DiagonalCross, 150);
            r.AddFilter(new F_TrasparencyFilter());
            r.DeactivateFilter(0);

            // A unique temp file keeps runs apart. The finally block deletes it even when writing
            // or reading throws.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            D_Rectangle c;
            try
            {
                using (XmlWriter w = XmlWriter.Create(file))
                {
                    r.SaveXML(new Sequencer(), file, w);
                }
                using (XmlReader rd = XmlReader.Create(file))
                {
                    rd.MoveToContent();
                    // ReadXML returns the base type, so the cast also checks that a D_Rectangle
                    // was rebuilt.
                    c = (D_Rectangle)DrawingObject.ReadXML(new Sequencer(), file, rd);
                }
            }
            finally
            {
                File.Delete(file);
            }

            Assert.Equal(Color.Red.ToArgb(), c.GetBorderColorStart().ToArgb());
            Assert.Equal(Color.Yellow.ToArgb(), c.GetBorderColorEnd().ToArgb());
            Assert.Equal(3, c.BorderThickness);
            Assert.Equal(DrawingObject.LINE_STYLE.Dashed, c.LineStyle);
            Assert.Equal(20, c.BorderFadePercent);
            Assert.Equal(DrawingObject.LINE_STARTEND_STYLE.Rounded, c.LineEndStyle);

            Assert.Equal(DrawingObject.FILL_STYLE.Hatched, c.FillStyle);
            Assert.Equal(12, c.FillSize);
            Assert.Equal(Color.Blue.ToArgb(), c.GetBackColorStart().ToArgb());
            Assert.Equal(Color.Green.ToArgb(), c.GetBackColorEnd().ToArgb());
            Assert.Equal(DrawingObject.TextureAlignType.Tiled, c.GetTextureVAlign());
            Assert.Equal(DrawingObject.TextureAlignType.Single, c.GetTextureHAlign());
            Assert.Equal(HatchStyle.DiagonalCross, c.FillHatchStyle);
            Assert.Equal(150, c.TextureZoom);

            Assert.Equal(1, c.GetNumOfFilters());
            Assert.IsType<F_TrasparencyFilter>(c.GetFilterAt(0));
            // The filter is deactivated before saving, so GetActive must read false here.
            Assert.False(c.GetFilterAt(0).GetActive());
        }
    }
}
