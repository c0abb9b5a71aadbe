/*
 * Keeps two aligned fog layers over the map: a master layer in semi-transparent black that the
 * editor draws, and a client layer in opaque black for the player view. Stroke, erase, carve and
 * merge are each applied to both layers so they stay in step, with the fog colour chosen per
 * layer. Draw shows the master and DrawPlayer shows the client. Saving writes only the master
 * bitmap, as a numbered PNG inside a folder named after the map file, and loading rebuilds the
 * client from that master. Reset covers the stored area with fog on both layers.
 */
using System.Drawing;
using System.Xml;
using System.IO;
using System.Drawing.Imaging;

using FantasyMaps.MapClasses;
using FantasyMaps.Filters;

namespace FantasyMaps.DrawingClasses
{
    class D_FogOfWar : D_Generic
    {
        /// <summary>
        /// Alpha 80 out of 255 lets the map show through on the master layer.
        /// </summary>
        protected static Color FOG_Color = Color.FromArgb(80, Color.Black);

        protected D_Bitmap m_rndMasterFog;
        protected D_Bitmap m_rndClientFog;

        public Bitmap GetPlayerBitmap()
        {
            return m_rndClientFog.GetStrokeBitmap();
        }
            
        public D_FogOfWar()
        {
            m_sName = "Fog Of War";
            m_rndMasterFog = new D_Bitmap();
            m_rndClientFog = new D_Bitmap();

            // All three constructors give both layers the same settings: no automatic resizing,
            // and direct drawing.
            m_rndMasterFog.AutoResize = false;
            m_rndClientFog.AutoResize = false;

            m_rndMasterFog.DirectDraw = true;
            m_rndClientFog.DirectDraw = true;
        }

        public D_FogOfWar(int X, int Y, int Width, int Height) : base(X,Y)
        {
            m_sName = "Fog Of War";
            m_iWidth = Width;
            m_iHeight = Height;

            m_rndMasterFog = new D_Bitmap(X,Y,Width,Height);
            m_rndClientFog = new D_Bitmap(X, Y, Width, Height);

            m_rndMasterFog.AutoResize = false;
            m_rndClientFog.AutoResize = false;
            m_rndMasterFog.DirectDraw = true;
            m_rndClientFog.DirectDraw = true;
        }

        public D_FogOfWar(Bitmap src) : base(0, 0)
        {
            m_sName = "Fog Of War";
            m_iWidth = src.Width;
            m_iHeight = src.Height;

            m_rndMasterFog = new D_Bitmap(src);
            m_rndClientFog = new D_Bitmap(src);

            m_rndMasterFog.AutoResize = false;
            m_rndClientFog.AutoResize = false;
            m_rndMasterFog.DirectDraw = true;
            m_rndClientFog.DirectDraw = true;
        }
        public Rectangle LastStrokeRect
        {
            // Taken from the master layer only.
            get { return m_rndMasterFog.LastStrokeRect; }
        }
        public override void StartStroke()
        {
            // These null checks are not repeated in Stroke, Erase or EndStroke.
            if (m_rndMasterFog != null) m_rndMasterFog.StartStroke();
            if (m_rndClientFog != null) m_rndClientFog.StartStroke();
        }


        public override bool Stroke(int MapX, int MapY, D_Brush b, bool SourceCopy = false)
        {
            // The caller's brush colour is overwritten and left as black. Both layers are stroked
            // with true for the source-copy argument, whatever value was passed in.
            b.ForeColor = FOG_Color;
            m_rndMasterFog.Stroke(MapX, MapY, b, true);
            b.ForeColor = Color.Black;
            m_rndClientFog.Stroke(MapX, MapY, b, true);

            return true;
        }
        public override bool Erase(int MapX, int MapY, D_Brush b)
        {
            m_rndMasterFog.Erase(MapX, MapY, b);
            m_rndClientFog.Erase(MapX, MapY, b);

            return true;
        }

        public override void EndStroke()
        {
            m_rndMasterFog.EndStroke();
            m_rndClientFog.EndStroke();
        }

        public override bool CarveObject(DrawingObject dro)
        {
            // The result reflects only the master layer; the client result is discarded.
            bool b = m_rndMasterFog.CarveObject(dro);
            m_rndClientFog.CarveObject(dro);

            return b;
        }
        public override bool MergeObject(DrawingObject dro)
        {
            // The object's final render is converted to a single colour twice, once per layer
            // colour, and embedded at the object's centre and angle.
            Bitmap bmp = dro.GetFinalRenderBitmap();

            Bitmap bFog = Filters.F_GenericFilter.Convert_Monotone(bmp, FOG_Color);
            m_rndMasterFog.EmbedBitmap(bFog, dro.GetCenter(), dro.Angle, true);

            Bitmap bClient = Filters.F_GenericFilter.Convert_Monotone(bmp, Color.Black);
            m_rndClientFog.EmbedBitmap(bClient, dro.GetCenter(), dro.Angle, true);

            return true;
        }
        public override void Draw(DrawTrasformation DT, Graphics g, bool bDrawEmbeddedObject = false)
        {
            // bDrawEmbeddedObject is ignored; this always draws the master layer.
            m_rndMasterFog.Draw(DT, g, false);
        }
        public void DrawPlayer(DrawTrasformation DT, Graphics g)
        {
            m_rndClientFog.Draw(DT, g, false);
        }
        public override void SaveXML_body(Sequencer seq, string Filename, XmlWriter writer)
        {
            base.SaveXML_body(seq, Filename, writer);

            Bitmap b = m_rndMasterFog.GetStrokeBitmap();

            if (b == null)
            {
                // -1 marks a missing fog bitmap, and ReadXML_Body checks for it.
                writer.WriteElementString("FogBitmap", "-1");
                return;
            }

            int iRefer = seq.GetNextFileReference();

            string path = Path.GetDirectoryName(Filename);
            string filename_only = Path.GetFileNameWithoutExtension(Filename);
            // The file name "maps/world.xml" with reference 3 gives "maps/world/3.png"; that
            // subfolder is not created here.
            string image_file_name = path + Path.DirectorySeparatorChar + filename_only + Path.DirectorySeparatorChar + iRefer.ToString() + ".png";

            b.Save(image_file_name, ImageFormat.Png);

            writer.WriteElementString("FogBitmap", iRefer.ToString());
        }
        public override void ReadXML_Body(Sequencer seq, string Filename, XmlReader reader)
        {
            base.ReadXML_Body(seq, Filename, reader);

            // The reader must already be on the FogBitmap element; otherwise the master layer is
            // cleared.
            if (reader.Name == "FogBitmap")
            {
                int iRefer = reader.ReadElementContentAsInt("FogBitmap", "");

                if (iRefer != -1)
                {
                    string path = Path.GetDirectoryName(Filename);
                    string filename_only = Path.GetFileNameWithoutExtension(Filename);
                    string image_file_name = path + Path.DirectorySeparatorChar + filename_only + Path.DirectorySeparatorChar + iRefer.ToString() + ".png";

                    Bitmap bitmap = new Bitmap(image_file_name);
                    // Copying and then disposing the loaded bitmap releases the file lock that a
                    // Bitmap opened from a path keeps.
                    Bitmap b = new Bitmap(bitmap);
                    m_rndMasterFog.SetStrokeBitmap(b);
                    bitmap.Dispose();
                    bitmap = null;
                }
                else m_rndMasterFog.SetStrokeBitmap(null);
            }
            else m_rndMasterFog.SetStrokeBitmap(null);

            // The client layer is never read from disk; it is always derived from the master after
            // loading.
            ResetClientBitmap();
        }

        /// <summary>
        ///  this constructs the CLient Bitmap from the MASTER bitmap
        /// </summary>
        protected void ResetClientBitmap()
        {
            Bitmap b = m_rndMasterFog.GetStrokeBitmap();

            if (b == null)
            {
                m_rndClientFog.SetStrokeBitmap(null);
                return;
            }

            Bitmap bm = Filters.F_GenericFilter.Convert_BW(b, false);
            m_rndClientFog.SetStrokeBitmap(bm);
        }
        public void Reset()
        {
            // One solid, borderless rectangle at the origin with the stored width and height is
            // merged into both layers, and only its colour changes between them.
            D_Rectangle dr = new D_Rectangle(0, 0, m_iWidth, m_iHeight);

            dr.FillStyle = DrawingObject.FILL_STYLE.Solid;
            dr.LineStyle = DrawingObject.LINE_STYLE.None;
            dr.SetBackColorStart(FOG_Color);
            dr.SetBackColorEnd(FOG_Color);
            m_rndMasterFog.MergeObject(dr);

            dr.SetBackColorStart(Color.Black);
            dr.SetBackColorEnd(Color.Black);
            m_rndClientFog.MergeObject(dr);
        }

        public void SetPlayerBitmap(Bitmap bmp)
        {
            m_rndClientFog.SetStrokeBitmap(bmp);
        }

    }
}
