using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Runtime.CompilerServices;


namespace FantasyMaps.Network
{
    /// <summary>
    /// Builds a bitmap by copying stamp bitmaps onto a base at given positions.
    /// </summary>
    public class BitmapBuilder
    {
        private Bitmap m_bmpBuilt;  // scorciatoia al bitmap finale 
 
        public System.Guid AssetGuid;

        public BitmapBuilder(Int32 Width, Int32 Height)
        {
            m_bmpBuilt = new Bitmap(Width, Height);
        }

        public BitmapBuilder(Bitmap startBmp)
        {
            m_bmpBuilt = new Bitmap(startBmp);
        }


        public void SetStamp(Int32 X, Int32 Y, Bitmap bmpStamp)
        {
            if (m_bmpBuilt == null) return;

            //devo fare uno stamp .. mantenendo la trasparenza ... 
            Graphics g = Graphics.FromImage(m_bmpBuilt);
            // SourceCopy replaces destination pixels, including alpha, instead of blending, so
            // transparent stamp pixels stay transparent. The clip keeps it to the stamp: under
            // Mono (libgdiplus) SourceCopy also clears everything outside the drawn image.
            g.CompositingMode = CompositingMode.SourceCopy;
            g.SetClip(new Rectangle(X, Y, bmpStamp.Width, bmpStamp.Height));
            g.DrawImage(bmpStamp, X, Y);

            g.Dispose();
        }

        public Bitmap GetFinalBitmap()
        {
            // Returns the internal bitmap itself, so later stamps change what the caller holds.
            return m_bmpBuilt;
        }
    }
}
