using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Xml;

using FantasyMaps.Filters;


namespace FantasyMaps
{
    /// <summary>
    /// countains the configuration for one level. TerrainRenderer contains a list of those.
    /// Contains the colors for the upper height, the lower height. 
    /// The texture is blend into the color (texturepercentage).
    /// </summary>
    public class TerrainLevelConfiguration
    {
        private Color upperColor;

        public Color UpperColor
        {
            get { return upperColor; }
            set { upperColor = value; }
        }
        private Color lowerColor;

        public Color LowerColor
        {
            get { return lowerColor; }
            set { lowerColor = value; }
        }
        public int UpperLevel;
        public int LowerLevel;
        public int FadeOverSize;
        public int FadeUnderSize;
        private Bitmap texture;

        /// <summary>
        /// Assigning a new bitmap disposes the one held before. A bitmap shared with another level
        /// is disposed under that level too.
        /// </summary>
        public Bitmap Texture
        {
            get { return texture; }
            set
            {
                if (texture != null)
                {
                    texture.Dispose();
                }
                texture = value;
            }
        }
        public int TexturePercentage;
        private int m_iTextureZoom;

        public int TextureZoom
        {
            get { return m_iTextureZoom; }
            set { m_iTextureZoom = value; }
        }
        public TerrainLevelConfiguration()
        {
            // Runs through the setter while the field is still null, so nothing is disposed.
            Texture = null;
            TexturePercentage = 0;
            LowerColor = Color.Black;
            UpperColor = Color.White;
            FadeUnderSize = 0;
            FadeOverSize = 0;
        }

        public TerrainLevelConfiguration(int upperLevel, Color upperColor)
            : this()
        {
            this.UpperColor = upperColor;
            this.UpperLevel = upperLevel;
        }
        public TerrainLevelConfiguration(int upperLevel, Color upperColor, int lowerLevel, Color lowerColor)
            : this(upperLevel, upperColor)
        {
            this.LowerColor = lowerColor;
            this.LowerLevel = lowerLevel;
        }

        /// <summary>
        /// Writes elements in a fixed order, and ReadXML depends on that order because it reads
        /// them in sequence. The texture file name is the given file reference plus ".png", and -1
        /// marks a level with no texture.
        /// </summary>
        public void SaveXML(XmlWriter writer, int m_iFileRef, string ImagePath)
        {
            writer.WriteStartElement("TerrainRendererLevel");

            writer.WriteElementString("UpperColor", this.UpperColor.ToArgb().ToString());
            writer.WriteElementString("LowerColor", this.LowerColor.ToArgb().ToString());
            writer.WriteElementString("UpperLevel", this.UpperLevel.ToString());
            writer.WriteElementString("LowerLevel", this.LowerLevel.ToString());
            // The element names say "Perc" but hold the fade sizes. Both are percentages of the
            // level width.
            writer.WriteElementString("UpperFadePerc", this.FadeOverSize.ToString());
            writer.WriteElementString("LowerFadePerc", this.FadeUnderSize.ToString());
            writer.WriteElementString("TexturePercentage", this.TexturePercentage.ToString());
            writer.WriteElementString("TextureZoom", m_iTextureZoom.ToString());
            if (this.Texture == null)
            {
                writer.WriteElementString("TextureId", "-1");
            }
            else
            {
                writer.WriteElementString("TextureId", m_iFileRef.ToString());
                string TempNewFileName=System.IO.Path.Combine(ImagePath,m_iFileRef + ".png");
                Texture.Save(TempNewFileName, System.Drawing.Imaging.ImageFormat.Png);
            }

            writer.WriteEndElement();
        }
        public void ReadXML(XmlReader reader, string ImagePath)
        {
            // Elements must come in the order written by SaveXML. Optional ones are detected by
            // their current name, and a missing one falls back to a default: LowerColor to
            // UpperColor, LowerLevel and the fades to 0, and TextureZoom to 100.
            reader.ReadStartElement("TerrainRendererLevel");

            this.UpperColor = Color.FromArgb(reader.ReadElementContentAsInt("UpperColor", ""));
            if (reader.Name == "LowerColor")
            {
                this.LowerColor = Color.FromArgb(reader.ReadElementContentAsInt("LowerColor", ""));
            }
            else
            {
                this.LowerColor = this.UpperColor;
            }
            this.UpperLevel = reader.ReadElementContentAsInt("UpperLevel", "");
            if (reader.Name == "LowerLevel")
            {
                this.LowerLevel = reader.ReadElementContentAsInt("LowerLevel", "");
            }
            else
            {
                this.LowerLevel = 0;
            }
            if (reader.Name == "UpperFadePerc")
            {
                this.FadeOverSize = reader.ReadElementContentAsInt("UpperFadePerc", "");
            }
            else
            {
                this.FadeOverSize = 0;
            }
            if (reader.Name == "LowerFadePerc")
            {
                this.FadeUnderSize = reader.ReadElementContentAsInt("LowerFadePerc", "");
            }
            else
            {
                this.FadeUnderSize = 0;
            }

            // A required element. Reading it fails if it is absent or out of order.
            this.TexturePercentage = reader.ReadElementContentAsInt("TexturePercentage", "");

            if (reader.Name == "TextureZoom")
            {
                m_iTextureZoom = reader.ReadElementContentAsInt("TextureZoom", "");
            }
            else
            {
                m_iTextureZoom = 100;
            }

            int FileRef = reader.ReadElementContentAsInt("TextureId", "");
            // Clears the texture first, so a missing or unreadable file reference leaves the level
            // untextured.
            this.Texture = null;
            if (FileRef != -1)
            {
                string fullFileName = Path.Combine(ImagePath, FileRef + ".png");
                if (File.Exists(fullFileName))
                {
                    // Copies the loaded image into a new bitmap and disposes the original, which
                    // releases the lock on the file.
                    Bitmap bitmap = new Bitmap(fullFileName);
                    this.Texture = new Bitmap(bitmap);
                    bitmap.Dispose();
                }
            }

            reader.ReadEndElement();
        }
        /// <summary>
        /// gets the color for a certian height percentage within the level. 
        /// Also implements the texture. The level color is the blend
        /// of LowerColor and UpperColor by HeightPercentage.
        /// Finaly color is the blend of levelcolor and texture
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="HeightPercentage"></param>
        /// <returns></returns>
        public Color GetLevelColor(int x, int y, int HeightPercentage)
        {
            // HeightPercentage 0 gives LowerColor and 100 gives UpperColor.
            Color internal_color = F_GenericFilter.MergeColors(UpperColor, LowerColor, HeightPercentage);
            // Negative coordinates skip the texture.
            if (this.Texture != null && x >= 0 && y >= 0)
            {
                // The texture is scaled by TextureZoom in percent and tiled with modulo. With zoom
                // 200, x 10 reads texel 20. A zoom of 0 always samples texel (0,0).
                Color c_texture = this.Texture.GetPixel(
                        Math.Abs((int)(x * TextureZoom / 100f) % this.Texture.Width),
                        Math.Abs((int)(y * TextureZoom / 100f) % this.Texture.Height));
                return F_GenericFilter.MergeColors(c_texture, internal_color, this.TexturePercentage);
            }
            else
            {
                return internal_color;
            }
        }
        /// <summary>
        /// tells how much percens of the pixel is within this height level. 
        /// The level lower then LowerLevel is 0 the one from LowerLevel to 
        /// UpperLevel is 100 and the one higher then UpperLevel is 0
        /// Maxheight and minheight are alos part of the level
        /// </summary>
        /// <param name="Height"></param>
        /// <returns></returns>
        public int GetLevelPercentage(int Height)
        {

            int lowerJoinEnd, lowerJoinStart, upperJoinStart, upperJoinEnd;
            int Width = Math.Abs(UpperLevel - LowerLevel);
            // determine the size of the start and the end of the join
            lowerJoinStart = LowerLevel;
            lowerJoinEnd = lowerJoinStart - (int)(this.FadeUnderSize * Width / 100.0);

            upperJoinStart = UpperLevel;
            upperJoinEnd = upperJoinStart + (int)(this.FadeOverSize * Width / 100.0);

            if (upperJoinStart < 0 && Height >= 0)
            {
                return 0; // uper level is water but height is dirt
            }
            if (lowerJoinStart >= 0 && Height < 0)
            {
                return 0; // lower level is dirt but height is water
            }
            if (Height < lowerJoinEnd)
            {
                return 0; // we are before the level
            }
            else if (Height < lowerJoinStart)
            {
                // Reached only when the margin is non-empty, so the divisor is never zero.
                return (int)(100.0 * (Height - lowerJoinEnd) / (lowerJoinStart - lowerJoinEnd));
            }
            else if (Height < upperJoinStart)
            {
                return 100; // we are within the level
            }
            else if (Height < upperJoinEnd)
            {
                // A zero FadeOverSize makes upperJoinEnd equal upperJoinStart, so this branch is
                // skipped and the divisor is never zero.
                return 100 - (int)(100.0 * (Height - upperJoinStart) / (upperJoinEnd - upperJoinStart));
            }
            else
            {
                return 0; // we are behind the level
            }
        }

    }
    /// <summary>
    /// stores the LevelList and does the calculations with it
    /// and Level renderers become handled be TerrainLevelConfiguration
    /// it is a List with handled the smoothness, fadness, texturing of the different levels
    /// </summary>
    public class TerrainRenderer
    {
        /// <summary>
        /// Fallback gradient from the bottom to the top of the height range, used wherever the
        /// levels cover less than 100 percent.
        /// </summary>
        protected Color m_cLowerColor = Color.FromArgb(255, 0, 0, 0);
        protected Color m_cUpperColor = Color.White;
        public Color LowerColor
        {
            get { return this.m_cLowerColor; }
            set { m_cLowerColor = value; }
        }
        public Color UpperColor
        {
            get { return this.m_cUpperColor; }
            set { m_cUpperColor = value; }
        }

        protected Brush m_LowerBrush;
        private List<TerrainLevelConfiguration> LevelList = new List<TerrainLevelConfiguration>();
        protected Terrain m_oTerrainLayer;

        public int MinHeight
        {
            get { return this.m_oTerrainLayer.MinHeight; }
            set { this.m_oTerrainLayer.MinHeight = value; }
        }
        public int MaxHeight
        {
            get { return this.m_oTerrainLayer.MaxHeight; }
            set { this.m_oTerrainLayer.MaxHeight = value; }
        }
        /// <summary>
        /// contains the cliff bitmap
        /// </summary>
        protected Bitmap m_CliffBitmap;
        /// <summary>
        /// defines how this bitmap is merged into the rest of the picture (max 255)
        /// </summary>
        protected int m_iCliffThreshold;
        public System.Drawing.Bitmap CliffBitmap
        {
            get { return m_CliffBitmap; }
            set { m_CliffBitmap = value; }
        }
        public int CliffThreshold
        {
            get { return m_iCliffThreshold; }
            set { m_iCliffThreshold = value; }
        }

        /// <summary>
        /// defines how strong the cliff map should be merged into the picture
        /// 0=invisble, 100=cliffmap completely visible
        /// </summary>
        protected int m_iCliffTexturePercent;

        public int CliffTexturePercent
        {
            get { return m_iCliffTexturePercent; }
            set { m_iCliffTexturePercent = value; }
        }

        /// <summary>
        /// the light position
        /// </summary>
        protected int m_iLightX;

        public int LightX
        {
            get { return m_iLightX; }
            set { m_iLightX = value; }
        }

        /// <summary>
        /// the light position
        /// </summary>
        protected int m_iLightY;

        public int LightY
        {
            get { return m_iLightY; }
            set { m_iLightY = value; }
        }

        /// <summary>
        /// the level of the dirrused light
        /// </summary>
        protected int m_iDiffuseLight;

        public int DiffuseLight
        {
            // Clamped to 0..100 on assignment. Load writes the field directly, so a value from a
            // file is not clamped.
            get { return m_iDiffuseLight; }
            set {
                if (value > 100)
                {
                    m_iDiffuseLight = 100;
                }
                else if (value < 0)
                {
                    m_iDiffuseLight = 0;
                }
                else
                {
                    m_iDiffuseLight = value;
                }
            }
        }
        /// <summary>
        /// contains the reference number for the image files being stored.
        /// It should be continous, so after loading a file add "1".
        /// This value is being setted to zero, when saving a document.
        /// </summary>
        private int m_iFileRef;

        /// <summary>
        /// a list of TerrainLevelConfigurations
        /// </summary>
        /// <param name="oTerrainLayer"></param>
        public TerrainRenderer(Terrain oTerrainLayer)
        {
            this.m_oTerrainLayer = oTerrainLayer;
            this.m_LowerBrush = new SolidBrush(m_cLowerColor);
            this.m_iDiffuseLight = 100;
            this.LevelList.Clear();
        }

        /// <summary>
        /// Images go into a folder named after the file, beside the XML file. Each textured level
        /// saves as its list index plus ".png". Existing files in that folder are overwritten, and
        /// unused ones stay behind.
        /// </summary>
        public void Save(string FileName)
        {
            string ImagePath = Path.GetDirectoryName(FileName);
            string ImageName = Path.GetFileNameWithoutExtension(FileName);
            // Must run before any image is saved, because Bitmap.Save does not create folders.
            Directory.CreateDirectory(ImagePath + @"\" + ImageName); // all images are stored in this subfolder
            // The writer is not in a using block, so an exception leaves the file open until the
            // writer is collected.
            XmlWriter writer = XmlWriter.Create(FileName);
            m_iFileRef = 0;

            writer.WriteStartElement("TerrainRenderer");
            writer.WriteElementString("LowerColor", this.LowerColor.ToArgb().ToString());
            writer.WriteElementString("UpperColor", this.UpperColor.ToArgb().ToString());
            writer.WriteElementString("CliffThreshold", this.CliffThreshold.ToString());
            writer.WriteElementString("CliffTexturePercent", this.CliffTexturePercent.ToString());
            writer.WriteElementString("LightX", this.LightX.ToString());
            writer.WriteElementString("LightY", this.LightY.ToString());
            writer.WriteElementString("DiffuseLight", this.DiffuseLight.ToString());

            string NewImagePath = Path.Combine(ImagePath, ImageName);

            if (m_CliffBitmap != null)
            {
                string TempNewFileName = Path.Combine(NewImagePath, "cliff.png");
                m_CliffBitmap.Save(TempNewFileName, System.Drawing.Imaging.ImageFormat.Png);
            }
            foreach (TerrainLevelConfiguration level in LevelList)
            {
                level.SaveXML(writer, m_iFileRef, NewImagePath);
                // Counted for every level, textured or not, so file numbers match list positions.
                m_iFileRef++;
            }
            writer.WriteEndElement();
            writer.Flush();
            writer.Dispose();
        }

        /// <summary>
        /// returns the number of saved level
        /// </summary>
        /// <returns></returns>
        public int GetNumOfLevels()
        {
            return this.LevelList.Count;
        }
        public TerrainLevelConfiguration GetLevel(int pos)
        {
            if (pos >= 0 && pos < this.LevelList.Count)
            {
                return this.LevelList[pos];
            }
            else
            {
                return null;
            }
        }
        public void DeleteLevel(int pos)
        {
            if (pos >= 0 && pos < this.LevelList.Count)
            {
                this.LevelList.RemoveAt(pos);
            }
        }
        /// <summary>
        /// inserts a new level. handles boundary values (0,pos
        /// -1= before the first, pos>=count= after the last)
        /// </summary>
        /// <param name="pos"></param>
        public void AddAfter(int pos)
        {
            Color UpperColor = Color.AliceBlue;
            Color LowerColor = Color.Red;

            if (LevelList.Count == 0)
            {
                // add it at half of the max height
                TerrainLevelConfiguration NewLevel = new TerrainLevelConfiguration((this.MaxHeight / 2), UpperColor,
                    MinHeight, LowerColor);
                this.LevelList.Add(NewLevel);
            }
            else if (pos < 0)
            {
                TerrainLevelConfiguration FirstLevel = LevelList[0];

                if (FirstLevel.LowerLevel <= MinHeight)
                {
                    return;
                }

                TerrainLevelConfiguration NewLevel = new TerrainLevelConfiguration(FirstLevel.LowerLevel,
                    UpperColor, MinHeight, LowerColor);
                this.LevelList.Insert(0, NewLevel);
            }
            else
            {
                TerrainLevelConfiguration NewLevel;
                TerrainLevelConfiguration SelectedLevel;
                TerrainLevelConfiguration LastLevel;

                if (pos >= LevelList.Count)
                    pos = LevelList.Count - 1;

                SelectedLevel = LevelList[pos];

                if (SelectedLevel.UpperLevel >= this.MaxHeight)
                {
                    return;
                }
                else if (pos == LevelList.Count - 1)
                {
                    NewLevel = new TerrainLevelConfiguration((MaxHeight + SelectedLevel.UpperLevel) / 2, UpperColor, SelectedLevel.UpperLevel, LowerColor);
                    this.LevelList.Insert(this.LevelList.Count, NewLevel);
                }
                else
                {
                    LastLevel = LevelList[pos + 1];
                    NewLevel = new TerrainLevelConfiguration((LastLevel.LowerLevel + SelectedLevel.UpperLevel) / 2, UpperColor, SelectedLevel.UpperLevel, LowerColor);
                    this.LevelList.Insert(pos + 1, NewLevel);
                }
            }
        }

        /// <summary>
        /// The parameter MinHeight hides the property of the same name. The new level gets a copy
        /// of the old one's texture, so replacing either texture through the setter leaves the
        /// other's alone.
        /// </summary>
        public void Split(int pos, int MinHeight)
        {

            if (this.LevelList.Count > 0 &&
                pos >= 0 && pos < this.LevelList.Count)
            {
                int LeveelHeigth;
                if (pos == 0)
                {
                    // The new band's upper bound is halfway between the previous upper bound and
                    // this one. Its LowerLevel stays 0 from the constructor.
                    LeveelHeigth = (MinHeight + this.LevelList[pos].UpperLevel) / 2;
                }
                else
                {
                    LeveelHeigth = (this.LevelList[pos - 1].UpperLevel + this.LevelList[pos].UpperLevel) / 2;
                }
                TerrainLevelConfiguration NewLevel = new TerrainLevelConfiguration(LeveelHeigth, System.Drawing.Color.AliceBlue);
                NewLevel.Texture = (Bitmap)this.LevelList[pos].Texture?.Clone();
                NewLevel.TexturePercentage = this.LevelList[pos].TexturePercentage;
                NewLevel.UpperColor = this.LevelList[pos].UpperColor;
                this.LevelList.Insert(pos, NewLevel);
            }
        }

        /// <summary>
        /// read all levels from a file
        /// </summary>
        /// <param name="FileName"></param>
        public void Load(string FileName)
        {
            // Assumes the same layout Save writes: an image folder named after the file, placed
            // beside it.
            string ImagePath = Path.GetDirectoryName(FileName);
            string ImageName = Path.GetFileNameWithoutExtension(FileName);
            this.LevelList.Clear();

            XmlReader reader = XmlReader.Create(FileName);

            reader.ReadStartElement("TerrainRenderer");

            this.m_cLowerColor = Color.FromArgb(reader.ReadElementContentAsInt("LowerColor", ""));
            this.m_cUpperColor = Color.FromArgb(reader.ReadElementContentAsInt("UpperColor", ""));
            this.m_iCliffThreshold = reader.ReadElementContentAsInt("CliffThreshold", "");
            this.m_iCliffTexturePercent = reader.ReadElementContentAsInt("CliffTexturePercent", "");
            if (reader.Name == "LightX")
            {
                this.m_iLightX = reader.ReadElementContentAsInt("LightX", "");
            }
            else
            {
                this.m_iLightX = 0;
            }
            if (reader.Name == "LightY")
            {
                this.m_iLightY = reader.ReadElementContentAsInt("LightY", "");
            }
            else
            {
                this.m_iLightY = 0;
            }
            if (reader.Name == "DiffuseLight")
            {
                this.m_iDiffuseLight = reader.ReadElementContentAsInt("DiffuseLight", "");
            }
            else
            {
                this.m_iDiffuseLight = 100;
            }
            // An optional single overlap value from the file. When present, it replaces both fade
            // sizes on every level that follows.
            int LevelOverlapping = -1;
            if (reader.Name == "LevelOverlapping")
            {
                LevelOverlapping = reader.ReadElementContentAsInt("LevelOverlapping", "");
            }
            string NewImagePath = Path.Combine(ImagePath, ImageName);
            string CliffFileName = Path.Combine(NewImagePath, "cliff.png");
            if (File.Exists(CliffFileName))
            {
                Bitmap b = new Bitmap(CliffFileName);
                this.CliffBitmap = new Bitmap(b);
                b.Dispose();
                b = null;
            }
            else
            {
                CliffBitmap = null;
            }

            // Reads level elements until a differently named node appears. After the loop that
            // node must be the closing TerrainRenderer tag.
            while (reader.Name == "TerrainRendererLevel")
            {
                TerrainLevelConfiguration level = new TerrainLevelConfiguration();
                level.ReadXML(reader, (ImagePath + @"\" + ImageName));
                // Continues the numbering from the load, as the field's own comment asks.
                m_iFileRef++;
                if (LevelOverlapping != -1)
                {
                    level.FadeUnderSize = LevelOverlapping;
                    level.FadeOverSize = LevelOverlapping;
                }
                this.LevelList.Add(level);
            }

            reader.ReadEndElement();
            reader.Dispose();
        }

        /// <summary>
        /// get undder wich level the hight is. retursn the level id
        /// </summary>
        /// <param name="Height"></param>
        /// <returns></returns>
        public int GetLevelByHeight(int Height)
        {
            int pos = 0;
            while (pos < LevelList.Count && LevelList[pos].UpperLevel < Height)
            {
                pos++;
            }
            if (pos >= LevelList.Count)
            {
                return -1;
            }
            else
            {
                return pos;
            }
        }
        /// <summary>
        /// returns the width of the level
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        protected int GetLevelHeight(int level)
        {
            if (level == 0)
            {
                return this.LevelList[level].UpperLevel - MinHeight;
            }
            else if (level > this.LevelList.Count - 1)
            {
                // An index past the last level means the space between the last upper bound and
                // MaxHeight.
                return MaxHeight - LevelList[LevelList.Count - 1].UpperLevel;
            }
            else
            {
                return LevelList[level].UpperLevel - LevelList[level - 1].UpperLevel;
            }
        }
        /// <summary>
        /// returns the color for a certian level and a certian height.
        /// Level color is calc)height=(Height-lowerColor)/(upperColor-lowerColor).
        /// Finaly color is the blend of levelcolor and texture
        /// </summary>
        /// <param name="level"></param>
        /// <param name="Height"></param>
        /// <returns></returns>
        protected Color GetLevelColor(int level, int x, int y, int Height)
        {
            // Here a band runs from the previous level's UpperLevel, not from its own LowerLevel.
            // The percentage is clamped to 0..100, so heights inside the fade margins use an end
            // colour. When a band's upper bound equals the one below it, the divisor is zero and
            // the result depends on double casts.
            TerrainLevelConfiguration SelectedLevel = LevelList[level];
            int LowestHeight = MinHeight;
            if (level > 0)
            {
                LowestHeight = LevelList[level - 1].UpperLevel;
            }
            int heightPercentage = (int)(
                ((Height - LowestHeight) * 100) / (1.0 * SelectedLevel.UpperLevel - LowestHeight));
            if (heightPercentage > 100)
            {
                heightPercentage = 100;
            }
            if (heightPercentage < 0)
            {
                heightPercentage = 0;
            }
            return SelectedLevel.GetLevelColor(x, y, heightPercentage);
        }
        /// <summary>
        /// returns the level which the hight is under. does not find with boundary values
        /// </summary>
        /// <param name="Height"></param>
        /// <returns></returns>
        protected int GetLevelUnder(int Height)
        {
            int pos = 0;
            while (pos < LevelList.Count && LevelList[pos].UpperLevel < Height)
            {
                pos++;
            }
            return pos - 1;
        }
        /// <summary>
        /// returns the level which the Height is over. does not find with boundary values
        /// </summary>
        /// <param name="Height"></param>
        /// <returns></returns>
        protected int GetLevelOver(int Height)
        {
            int pos = 0;
            while (pos < LevelList.Count && LevelList[pos].UpperLevel < Height)
            {
                pos++;
            }
            if (pos + 1 >= LevelList.Count)
            {
                return -1;
            }
            else
            {
                return pos + 1;
            }
        }
        /// <summary>
        /// returns the correct color from a pixel with a certian height and a certian cliffratio
        /// </summary>
        /// <param name="Height"></param>
        /// <param name="cliffratio"></param>
        /// <returns></returns>
        public Color GetColor(int x, int y, int Height, int cliffratio)
        {
            int pos;
            int colorPercentage = 0;
            // Every level with a non-zero share adds its colour weighted by that share.
            // Overlapping fade margins can push the total past 100, and the average is taken by
            // ColorMerger.
            ColorMerger oPercentAdder = new ColorMerger();

            // partition 100% over in the levles
            for (pos = 0; pos < LevelList.Count; pos++)
            {
                int levelPercentage = LevelList[pos].GetLevelPercentage(Height);
                if (levelPercentage  > 0)
                {
                    Color oCol = GetLevelColor(pos, x, y, Height);
                    oPercentAdder.AddColor(oCol, levelPercentage);
                }
            }
            colorPercentage = oPercentAdder.TotalPercentage();

            // make sure 0..Height is covered completely
            if (colorPercentage < 100)
            {
                // The fallback gradient gets whatever share the levels leave, up to 100. Its
                // percentage runs from MinHeight to MaxHeight.
                Color l_c = F_GenericFilter.MergeColors(this.UpperColor, this.LowerColor, (int)((Height - this.MinHeight) * 100.0 / (this.MaxHeight - this.MinHeight)));
                oPercentAdder.AddColor(l_c, 100 - colorPercentage);
            }

            // now calculate the result
            Color l_result = oPercentAdder.GetMediumColor();

            // merge a cliff bitmap at steep slopes
            if (cliffratio > 0 && Height > 0 && cliffratio > this.CliffThreshold
                && this.CliffBitmap != null)
            {
                l_result = F_GenericFilter.MergeColors(
                    this.CliffBitmap.GetPixel(
                    Math.Abs(x % this.CliffBitmap.Width),
                    Math.Abs(y % this.CliffBitmap.Height)),
                    l_result, (int)((m_iCliffTexturePercent * Math.Min(cliffratio, Math.Max(1, this.CliffThreshold))) / (float)Math.Max(1, this.CliffThreshold)));
            }
            return l_result;
        }

    }



}
