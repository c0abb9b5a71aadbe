/*
 * Scatters copies of a chosen image over a drawing object's area, with random position, size and
 * rotation. RecalculatePositions lays out tile centres on a grid over the parent object's bounding
 * box and stores them in PointArray. ApplyFilter draws a tile at each stored centre that passes
 * the inside test onto an enlarged canvas, then trims the canvas. PointArray is kept between calls
 * and saved to the filter XML, so the layout stays the same until the object's shape changes. Size
 * and rotation are drawn again on every apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Xml;

namespace FantasyMaps.Filters
{
    class F_ShuffleFillFilter : F_GenericFilter
    {
        /// <summary>
        /// Tile centres relative to the parent object's top-left corner, since GetMapAbsolutePoint
        /// adds X1/Y1 to turn them into map points.
        /// </summary>
        List<Point> PointArray = new List<Point>();
        /// <summary>
        /// Shared by position jitter at layout time and by the size and angle draws on each apply.
        /// </summary>
        MyRandom rnd = new MyRandom();

        public override string GetName()
        {
            return "Shuffle Fill Filter";
        }

        public F_ShuffleFillFilter()
        {
            // Seven properties, read by index elsewhere: 0 inside mode, 1 tile image, 2 scale, 3
            // overlap, 4 position jitter, 5 size jitter, 6 rotation range.
            ResetProperties(7);

            // BOOL stored as 0/1; ApplyFilter treats only 1 as on.
            m_iProperties[0] = 0;
            m_sPropertiesNames[0] = "Totally Inside";
            m_ePropertiesType[0] = FilterPropertyType.BOOL;

            m_sPropertiesNames[1] = "Bitmap";
            m_ePropertiesType[1] = FilterPropertyType.IMAGE;
            m_sPropertiesBitmaps[1] = PrepareDefaultBitmap();

            m_iProperties[2] = 100;
            m_sPropertiesNames[2] = "Image Start Size (%)";
            m_ePropertiesType[2] = FilterPropertyType.PERCENTAGE;

            m_iProperties[3] = 20;
            m_sPropertiesNames[3] = "Overlap (%)";
            m_ePropertiesType[3] = FilterPropertyType.PERCENTAGE_NEG;

            m_iProperties[4] = 80;
            m_sPropertiesNames[4] = "Randomize Pos (%)";
            m_ePropertiesType[4] = FilterPropertyType.PERCENTAGE;

            m_iProperties[5] = 20;
            m_sPropertiesNames[5] = "Randomize Size (%)";
            m_ePropertiesType[5] = FilterPropertyType.PERCENTAGE;

            m_iProperties[6] = 0;
            m_sPropertiesNames[6] = "Randomize Rotation (%)";
            m_ePropertiesType[6] = FilterPropertyType.PERCENTAGE;
        }

        /// <summary>
        /// Placeholder tile until the user picks an image: a 20x20 black square with a red border
        /// and a red "?".
        /// </summary>
        private Bitmap PrepareDefaultBitmap()
        {
            Bitmap bmp = new Bitmap(20, 20);
            Graphics g = Graphics.FromImage(bmp);
            g.FillRectangle(new SolidBrush(System.Drawing.Color.Black), 0, 0, 19, 19);
            g.DrawRectangle(new Pen(Color.Red), 0, 0, 19, 19);
            g.DrawString("?", new System.Drawing.Font("Arial", 12), new SolidBrush(Color.Red), new Point(2, 2));
            g.Dispose();

            return bmp;
        }

        /// <summary>
        /// Scales the tile by property 2 using integer maths, e.g. 20x20 at 150% gives 30x30. A
        /// missing image, or a tiny percentage that rounds down to 0, gives a zero size, and
        /// callers then do nothing.
        /// </summary>
        private Size GetScaledBitmapSize()
        {
            if (this.m_sPropertiesBitmaps[1] == null)
                return new Size(0, 0);
            return new Size(this.m_sPropertiesBitmaps[1].Width * this.m_iProperties[2] / 100, this.m_sPropertiesBitmaps[1].Height * this.m_iProperties[2] / 100);
        }

        private void RecalculatePositions()
        {
            PointArray.Clear();

            if (ParentObj == null)
                return;

            Size bitmap_size = GetScaledBitmapSize();

            if (bitmap_size.Width == 0 || bitmap_size.Height == 0)
                return;

            ParentObj.GetCenter();

            int OW = ParentObj.Width;
            int OH = ParentObj.Height;

            // Step between tiles as a percentage of tile size. Overlap 20 gives 80; a negative
            // overlap spreads tiles apart. Overlap of 100 or more leaves the list empty.
            int percentage = 100 - this.m_iProperties[3];
            if (percentage <= 0)
                return;
            int pos_x_var = bitmap_size.Width * m_iProperties[4] / 100;
            int pos_y_var = bitmap_size.Height * m_iProperties[4] / 100;

            // Tiles per row and column. For a 200-wide object with 20-pixel tiles at 80%:
            // 20000/1600 = 12 columns, placed every 16 pixels.
            int xN = OW * 100 / (bitmap_size.Width * percentage);
            int yN = OH * 100 / (bitmap_size.Height * percentage);

            // Walks the grid diagonal by diagonal (x_pos + y_pos = x), so every cell with x_pos <
            // xN and y_pos < yN is visited exactly once.
            for (int x = 0; x <= yN + xN - 2; x++)
            {
                int x_pos, y_pos = 0;
                for (y_pos = 0; y_pos <= x; y_pos++)
                {
                    x_pos = x - y_pos;
                    if ((x_pos < xN) && (y_pos < yN))
                    {
                        Point p = new Point(x_pos * bitmap_size.Width * percentage / 100, y_pos*bitmap_size.Height * percentage / 100);
                        Point final_p = DrawTrasformation.RandomizePoint(p, pos_x_var, pos_y_var, rnd);
                        Point img_center = final_p;
                        // The grid point is the tile's top-left corner; storing the centre lets
                        // rotation and the inside test work around the middle of the tile.
                        img_center.Offset(bitmap_size.Width / 2, bitmap_size.Height / 2);
                        PointArray.Add(img_center);
                    }
                }
            }
        }

        public override void OnChangeObjectShape()
        {
            RecalculatePositions();
        }

        private Point GetMapAbsolutePoint(Point A)
        {
            return new Point(A.X + ParentObj.GetX1(), A.Y + ParentObj.GetY1());
        }

        public override Bitmap ApplyFilter(DrawingObject obj, Bitmap srcBitmap)
        {
            if (obj == null || !this.m_bActive || this.m_sPropertiesBitmaps[1] == null)
                return srcBitmap;

            Size bitmap_size = GetScaledBitmapSize();

            if (bitmap_size.Width == 0 || bitmap_size.Height == 0)
                return srcBitmap;

            // Resamples the source image once to the scaled size; each tile is then scaled again
            // from this copy.
            Bitmap sourceBmp = new Bitmap(this.m_sPropertiesBitmaps[1], bitmap_size);

            bool bTotallyInside = this.m_iProperties[0] == 1;

            // Adds two tiles of margin on every side, so tiles near the edge can stick out of the
            // object's bitmap without being clipped.
            int large_margin = 4;
            int final_height = srcBitmap.Height + large_margin * sourceBmp.Height;
            int final_width = srcBitmap.Width + large_margin * sourceBmp.Width;
            Bitmap final_bitmap = new Bitmap(final_width, final_height);

            Graphics g = Graphics.FromImage(final_bitmap);
            g.DrawImage(srcBitmap, new Point(2 * sourceBmp.Width, 2 * sourceBmp.Height));

            Point center = obj.GetCenter();

            // Lazily builds the layout on first use. Positions are not re-randomized on later
            // calls.
            if (PointArray.Count == 0)
                RecalculatePositions();

            foreach (Point p_rel in PointArray)
            {
                Point p = GetMapAbsolutePoint(p_rel);

                // Shrinks each tile by up to property 5 percent; rotation runs up to 360 *
                // property 6 / 100 degrees.
                int randomized_size = rnd.Next(100 - this.m_iProperties[5], 100);
                int random_angle_degrees = rnd.Next(360 * this.m_iProperties[6] / 100);

                Size applied_bitmap_size = new Size(sourceBmp.Width * randomized_size / 100, sourceBmp.Height * randomized_size / 100);
                // Keeps at least 1 pixel per side, since Bitmap cannot be created with a zero
                // size.
                applied_bitmap_size.Width = Math.Max(applied_bitmap_size.Width, 1);
                applied_bitmap_size.Height = Math.Max(applied_bitmap_size.Height, 1);

                Bitmap applied_bitmap = new Bitmap(sourceBmp, applied_bitmap_size);

                bool bIsInside = false;
                // Totally Inside needs all four corners of the rotated tile inside the object.
                // Otherwise only the tile centre is tested. The test uses map coordinates.
                if (bTotallyInside)
                {
                    Rectangle rect = new Rectangle(p.X - applied_bitmap.Size.Width / 2,
                                                   p.Y - applied_bitmap.Size.Height / 2,
                                                   applied_bitmap.Size.Width,
                                                   applied_bitmap.Size.Height);

                    Point[] rectangle_vertices = DrawTrasformation.GetRotatedPolygon(rect, random_angle_degrees * 2 * Math.PI / 360);

                    bIsInside = obj.PointInside(rectangle_vertices[0]) &&
                                obj.PointInside(rectangle_vertices[1]) &&
                                obj.PointInside(rectangle_vertices[2]) &&
                                obj.PointInside(rectangle_vertices[3]);
                }
                else
                {
                    bIsInside = obj.PointInside(p);
                }

                if (bIsInside)
                {
                    // Converts the relative centre to canvas coordinates by placing the parent's
                    // box in the middle of the enlarged canvas.
                    Point final_p = new Point(final_bitmap.Width / 2 - ParentObj.Width / 2 + p_rel.X, final_bitmap.Height / 2 - ParentObj.Height / 2 + p_rel.Y);
                    g.TranslateTransform(final_p.X, final_p.Y);
                    g.RotateTransform(random_angle_degrees);
                    g.DrawImage(applied_bitmap, -1 * applied_bitmap.Size.Width / 2, -1 * applied_bitmap.Size.Height / 2);

                    // Clears the translate and rotate before the next tile; without this each
                    // tile's transform would build on the previous one.
                    g.ResetTransform();
                }

                // In debug mode, marks each candidate centre green if it was drawn and red if it
                // was rejected.
                if (Program.DEBUG_MODE)
                {
                    if (bIsInside)
                        DrawTrasformation.DrawLocationCross(g, p_rel, Color.Green);
                    else
                        DrawTrasformation.DrawLocationCross(g, p_rel, Color.Red);
                }

                applied_bitmap.Dispose();
            }

            int dummy_int1 = 0;
            int dummy_int2 = 0;
            // Trims empty space around the tiles; the offsets it returns through the ref arguments
            // are not used here.
            Bitmap trimmedBitmap = F_GenericFilter.TrimBitmap(final_bitmap, ref dummy_int1, ref dummy_int2, true);

            g.Dispose();
            sourceBmp.Dispose();
            // TrimBitmap may return the same bitmap, so final_bitmap is disposed only when it
            // differs from the one returned.
            if (trimmedBitmap != final_bitmap)
                final_bitmap.Dispose();

            return trimmedBitmap;
        }

        /// <summary>
        /// Restores a saved layout from "X|Y;X|Y" text, so a reloaded map keeps its tile positions.
        /// Tokens without exactly two parts, such as the empty token from empty content, are
        /// skipped; int.Parse throws on non-numeric parts.
        /// </summary>
        protected override void ReadFilterCustomData(Sequencer seq, string Filename, XmlReader reader)
        {
            if (reader.Name == "ItemPositions")
            {
                PointArray.Clear();

                string values_string = reader.ReadElementContentAsString("ItemPositions", "");
                string[] tokens = values_string.Split(';');

                foreach (string token in tokens)
                {
                    string[] sub_tokens = token.Split('|');

                    if (sub_tokens.Length == 2)
                    {
                        int X = int.Parse(sub_tokens[0]);
                        int Y = int.Parse(sub_tokens[1]);

                        PointArray.Add(new Point(X, Y));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the layout in the format ReadFilterCustomData parses, e.g. "10|20;30|40"; an
        /// empty list writes an empty element.
        /// </summary>
        protected override void WriteFilterCustomData(Sequencer seq, string Filename, XmlWriter writer)
        {
            string values_string = "";

            foreach (Point p in PointArray)
            {
                if (values_string != "")
                    values_string += ";";

                values_string = values_string + p.X.ToString() + "|" + p.Y.ToString();
            }

            writer.WriteElementString("ItemPositions", values_string);
        }
    }
}
