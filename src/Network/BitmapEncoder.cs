/*
 * Holds a private copy of a bitmap, or of one rectangle of it, and cuts it into square tiles of a
 * caller-chosen size, each returned as a Base64 PNG string. Tiles are numbered row by row from the
 * top-left. Block count, corner and size all derive the column count the same way, so one image's
 * calls must use the same StampSize.
 */
using System;
using System.Linq;
using System.Drawing;

namespace FantasyMaps.Network
{
    class BitmapEncoder
    {
        Bitmap bmpToSend;

        public BitmapEncoder(Bitmap bmp)
        {
            // Copies the bitmap, so later changes to the caller's image do not alter the tiles.
            bmpToSend = new Bitmap(bmp);
        }
        public BitmapEncoder(Bitmap bmp, Rectangle r)
        {
            // Copies only rectangle r, so tile coordinates are relative to r's top-left corner.
            bmpToSend = new Bitmap(r.Width, r.Height);
            Graphics GraphicsToDraw = Graphics.FromImage(bmpToSend);
            GraphicsToDraw.DrawImage(bmp, new Rectangle(0, 0, r.Width, r.Height), r, GraphicsUnit.Pixel);
            GraphicsToDraw.Dispose();
        }

        public int   GetNumOfBlocks(int StampSize)
        {
            int numX = bmpToSend.Width  / StampSize;
            // Rounds up: width 250 with StampSize 100 gives 3 columns, the last one 50 pixels
            // wide.
            if (numX * StampSize < bmpToSend.Width) numX++;
            int numY = bmpToSend.Height / StampSize;
            if (numY * StampSize < bmpToSend.Height) numY++;
            return numX * numY;
        }
        public Point GetBlockCorner(int nBlock, int StampSize)
        {
            int numX = bmpToSend.Width / StampSize;
            if (numX * StampSize < bmpToSend.Width) numX++;
            // Row-major numbering: with 3 columns, block 4 is column 1, row 1, corner (100,100).
            int nX = nBlock % numX;
            int nY = nBlock / numX;
            return new Point(nX * StampSize, nY * StampSize);
        }
        public Size  GetBlockSize(int nBlock, int StampSize)
        {
            Point corner = GetBlockCorner(nBlock, StampSize);
            // Edge tiles are clipped to what remains of the image: corner X 200 on a 250-wide
            // image gives width 50.
            int szX = Math.Min(StampSize, bmpToSend.Width - corner.X);
            int szY = Math.Min(StampSize, bmpToSend.Height - corner.Y);
            return new Size(szX, szY);
        }
        public string GetBlockBase64PngString(int nBlock, int StampSize)
        {
            Point corner = GetBlockCorner(nBlock, StampSize);
            Size size = GetBlockSize(nBlock, StampSize);
            Bitmap bmp = new Bitmap(size.Width, size.Height);
            Graphics g = Graphics.FromImage(bmp);
            Rectangle rRect = new Rectangle(corner.X, corner.Y, size.Width, size.Height);
            g.DrawImage(bmpToSend, 0, 0, rRect, GraphicsUnit.Pixel);
            g.Dispose();
            return FantasyMapProtocol_L1.ToBase64String(bmp, System.Drawing.Imaging.ImageFormat.Png);
        }
    }
}
