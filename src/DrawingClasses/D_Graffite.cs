using System.Drawing;

namespace FantasyMaps.DrawingClasses
{
    /// <summary>
    /// Free-hand stroke of a campaign session, kept in the map's stroke layer and sent over the
    /// network: the other side creates it with the sender's position and size, then asks for its
    /// picture.
    /// </summary>
    public class D_Graffite : D_FreeBitmap
    {
        public D_Graffite()
        {
            m_sName = "Graffite";
        }

        public D_Graffite(int X, int Y, int Width, int Height) : base(X, Y, Width, Height)
        {
            m_sName = "Graffite";
        }

        /// <summary>
        /// A copy of the picture taken while no stroke changes it, for the network thread; null
        /// when there is none.
        /// </summary>
        public Bitmap GetStrokeBitmapTS()
        {
            lock (m_oStrokeLock)
            {
                if (m_oStrokeBitmap == null)
                    return null;
                return new Bitmap(m_oStrokeBitmap);
            }
        }
    }
}
