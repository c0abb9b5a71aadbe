/*
 * Edits one campaign map in a dialog. The constructor adds the numeric boxes to the designer's
 * group boxes. Load positions them and copies the map's name, vision type, scale and size into the
 * controls, and Save copies them back after asking for confirmation when the size changes. The
 * background is held as a separate preview bitmap: the first paint takes a copy of the map's
 * background, a loaded PNG or a stretch to the canvas size replaces it, and it is written to the
 * map only after one of those replacements. BackgroundChanged and DataChanged let the caller see
 * afterwards what the save altered.
 */
using System;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace FantasyMaps
{
    public partial class frmCampaignMap : Form
    {
        /// <summary>
        /// The map being edited. The constructor substitutes a new CampaignMap for a null argument,
        /// so edits always land on some map object.
        /// </summary>
        private FantasyMaps.GameSession.CampaignMap m_pCampaignMap          = null;
        /// <summary>
        /// These numeric boxes and the unit label are built in code rather than in the designer.
        /// The constructor adds them to their group boxes and frmCampaignMap_Load places them next
        /// to the designer labels.
        /// </summary>
        private NumericTextBox txtMapWidth                                  = null;
        private NumericTextBox txtMapHeight                                 = null;
        private NumericTextBox txtBackgroundWidth                           = null;
        private NumericTextBox txtBackgroundHeight                          = null;
        /// <summary>
        /// Working copy of the background shown in panel1. It stays null until the first paint
        /// finds a map background or a file is loaded, and edits act on this copy rather than on
        /// the map's bitmap until Save.
        /// </summary>
        private Bitmap bmpPreviewBitmap                                     = null;
        private NumericTextBox txtScaleNum                                  = null;
        private NumericTextBox txtScaleDen                                  = null;
        private LabelUM        lblUM                                        = null;
        /// <summary>
        /// Set by loading a file or stretching the preview. FromGuiToMap copies the preview into the
        /// map only while this is true.
        /// </summary>
        private bool           m_bBackgroundChanged                         = false;
        /// <summary>
        /// Accumulates with |= in FromGuiToMap, so once a save detects any change it stays true.
        /// </summary>
        private bool           m_bDataChanged                               = false;

        public bool BackgroundChanged { get { return m_bBackgroundChanged; } }
        public bool DataChanged { get { return m_bDataChanged; } }

        /// <summary>
        /// The extra boxes are created after InitializeComponent because the group boxes they are
        /// added to only exist from that point.
        /// </summary>
        public frmCampaignMap(FantasyMaps.GameSession.CampaignMap pMap = null)
        {
            m_pCampaignMap = pMap;
            if (m_pCampaignMap == null)
                m_pCampaignMap = new FantasyMaps.GameSession.CampaignMap();

            InitializeComponent();

            txtBackgroundWidth = new NumericTextBox();
            txtBackgroundHeight = new NumericTextBox();
            grpBackgorundPreview.Controls.Add(this.txtBackgroundWidth);
            grpBackgorundPreview.Controls.Add(this.txtBackgroundHeight);


            txtScaleNum = new NumericTextBox();
            txtScaleDen = new NumericTextBox();
            lblUM = new LabelUM();
            grpScale.Controls.Add(lblUM);
            grpScale.Controls.Add(txtScaleDen);
            grpScale.Controls.Add(txtScaleNum);

            txtMapWidth = new NumericTextBox();
            txtMapHeight = new NumericTextBox();
            grpMapSize.Controls.Add(txtMapWidth);
            grpMapSize.Controls.Add(txtMapHeight);

        }

        /// <summary>
        /// A VisionType matching none of the four values leaves every radio button unchecked. The
        /// background size boxes are not filled here; panel1_Paint fills them when it first copies
        /// the map's background.
        /// </summary>
        private void  FromMapToGui()
        {
            if (m_pCampaignMap == null)
            {
                txtMapName.Text = "";

                rdbFogOfWar.Checked                         = false;
                rdbFOWDistance.Checked                      = false;
                rdbFoWDistanceRay.Checked                   = false;
                rdbOpenVisionType.Checked                   = false;

                txtBackgroundWidth.Text                     = "";
                txtBackgroundHeight.Text                    = "";
                txtBackgroundWidth.Enabled                  = false;
                txtBackgroundHeight.Enabled                 = false;

                txtScaleNum.Text                            = "";
                txtScaleDen.Text                            = "";

                txtMapWidth.Text                            = "";
                txtMapHeight.Text                           = "";
            }
            else
            {
                txtMapName.Text                             = m_pCampaignMap.CanvasName;

                rdbFogOfWar.Checked                         = m_pCampaignMap.VisionType == FantasyMaps.GameSession.CampaignMap.VISION_TYPE.FOW;
                rdbFOWDistance.Checked                      = m_pCampaignMap.VisionType == FantasyMaps.GameSession.CampaignMap.VISION_TYPE.FOW_DISTANCE;
                rdbFoWDistanceRay.Checked                   = m_pCampaignMap.VisionType == FantasyMaps.GameSession.CampaignMap.VISION_TYPE.FOW_RAY;
                rdbOpenVisionType.Checked                   = m_pCampaignMap.VisionType == FantasyMaps.GameSession.CampaignMap.VISION_TYPE.OPEN;

                txtBackgroundWidth.Enabled                  = true;
                txtBackgroundHeight.Enabled                 = true;

                txtScaleNum.Text                            = m_pCampaignMap.GetScaleNum().ToString();
                txtScaleDen.Text                            = m_pCampaignMap.GetScaleDen().ToString();

                txtMapWidth.Text                            = m_pCampaignMap.GetWidth().ToString();
                txtMapHeight.Text                           = m_pCampaignMap.GetHeight().ToString();
            }
        }


        /// <summary>
        /// Each difference between the controls and the map is OR-ed into m_bDataChanged, and the
        /// SetScale and SetSize results are OR-ed in the same way. With no vision button checked
        /// the type falls back to OPEN. The preview reaches the map only when m_bBackgroundChanged
        /// is set, and as a new Bitmap, so the map and this form hold separate objects.
        /// </summary>
        private void FromGuiToMap()
        {
            if (m_pCampaignMap == null)
                return;

            m_bDataChanged                                          |= m_pCampaignMap.CanvasName != txtMapName.Text;
            m_pCampaignMap.CanvasName                                = txtMapName.Text;

            FantasyMaps.GameSession.CampaignMap.VISION_TYPE visionType = FantasyMaps.GameSession.CampaignMap.VISION_TYPE.OPEN;

            if (rdbFogOfWar.Checked)
                visionType = FantasyMaps.GameSession.CampaignMap.VISION_TYPE.FOW;

            if (rdbFOWDistance.Checked)
                visionType = FantasyMaps.GameSession.CampaignMap.VISION_TYPE.FOW_DISTANCE;

            if (rdbFoWDistanceRay.Checked)
                visionType = FantasyMaps.GameSession.CampaignMap.VISION_TYPE.FOW_RAY;

            m_bDataChanged                                          |= m_pCampaignMap.VisionType != visionType;
            m_pCampaignMap.VisionType = visionType;


            m_bDataChanged                                          |= m_pCampaignMap.SetScale(txtScaleNum.GetValue(), txtScaleDen.GetValue());
            m_bDataChanged                                          |= m_pCampaignMap.SetSize(new Size(txtMapWidth.GetValue(), txtMapHeight.GetValue()));

            //Save the Bitmap
            if(m_bBackgroundChanged)
                m_pCampaignMap.SetBackground(new Bitmap(this.bmpPreviewBitmap));
        }

        /// <summary>
        /// Positions the code-built boxes beside their labels. For example, lblWidth at (127, 242)
        /// puts txtBackgroundWidth at (157, 239), 3 px higher so the 20 px box spans the 13 px
        /// label. Map values are loaded only after this layout.
        /// </summary>
        private void frmCampaignMap_Load(object sender, EventArgs e)
        {
            txtBackgroundWidth.Location                                = new Point(lblWidth.Location.X + 30, lblWidth.Location.Y - 3);
            txtBackgroundHeight.Location                               = new Point(lblHeight.Location.X + 30, lblHeight.Location.Y - 3);
            txtBackgroundWidth.Size                                    = new Size(40, 20);
            txtBackgroundHeight.Size                                   = new Size(40, 20);


            // The scale row reads numerator box, lblScale, denominator box, unit label from left
            // to right. With lblScale at x 67 and 30 wide, the denominator starts at 67 + 30 + 10
            // = 107.
            txtScaleNum.Location                                       = new Point(20, lblScale.Location.Y - 3);
            txtScaleDen.Location                                       = new Point(lblScale.Location.X + lblScale.Width + 10, lblScale.Location.Y - 3);
            txtScaleNum.Size                                           = new Size(40, 20);
            txtScaleDen.Size                                           = new Size(40, 20);

            txtMapWidth.Location                                       = new Point(lblMapWidth.Location.X + 30, lblMapWidth.Location.Y - 3);
            txtMapHeight.Location                                      = new Point(lblMapHeight.Location.X + 30, lblMapHeight.Location.Y - 3);
            txtMapWidth.Size                                           = new Size(40, 20);
            txtMapHeight.Size                                          = new Size(40, 20);

            // Uses txtScaleDen.Width, so it must follow the Size assignment above. With the same
            // numbers lblUM lands at 67 + 30 + 40 + 10 = 147.
            lblUM.Location                                             = new Point(lblScale.Location.X + lblScale.Width + txtScaleDen.Width + 10, lblScale.Location.Y);

            FromMapToGui();

        }


        
        /// <summary>
        /// Requires bmpPreviewBitmap to be non-null; every caller checks it or has just assigned
        /// it.
        /// </summary>
        protected  void LoadBackgroundSize()
        {
            txtBackgroundWidth.Text                             = this.bmpPreviewBitmap.Width.ToString();
            txtBackgroundHeight.Text                            = this.bmpPreviewBitmap.Height.ToString();
        }

        /// <summary>
        /// Draws the preview centred in the panel. A bitmap larger than the panel gets a negative
        /// offset and is cropped evenly: for example, 400 px wide in the 316 px panel draws at x =
        /// (316 - 400) / 2 = -42.
        /// </summary>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            if (m_pCampaignMap == null)
                return;

            if (this.bmpPreviewBitmap == null)
            {
                // Taking the copy here does not set m_bBackgroundChanged, so an untouched
                // background is not written back on Save.
                Bitmap backBitmap = m_pCampaignMap.GetBackbitmap();
                if (backBitmap != null)
                {
                    this.bmpPreviewBitmap = new Bitmap(backBitmap);
                    LoadBackgroundSize();
                }
            }

            if (this.bmpPreviewBitmap != null)
                e.Graphics.DrawImage(this.bmpPreviewBitmap, (this.panel1.Width - this.bmpPreviewBitmap.Width) / 2, (this.panel1.Height - this.bmpPreviewBitmap.Height) / 2);

        }

        /// <summary>
        /// Invalidate queues a repaint, so panel1_Paint draws the current preview.
        /// </summary>
        private void RefreshPreview()
        {
           //refresh Panel with background preview
            panel1.Invalidate();
        }



        private void btnLoadBackground_Click(object sender, EventArgs e)
        {
            if (m_pCampaignMap == null)
                return;

            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.Filter = "Image file (*.png)|*.png"; 
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // The extension is checked again because a typed file name is not limited by the
                // filter; ToUpper makes .png and .PNG both match.
                string extension = Path.GetExtension(openFileDialog1.FileName).ToUpper();
                if (extension == ".PNG")
                {
                    // Replaces the preview and marks the background as changed, so Save passes it
                    // to the map.
                    this.bmpPreviewBitmap = new Bitmap(openFileDialog1.FileName);
                    m_bBackgroundChanged = true;
                    LoadBackgroundSize();
                    RefreshPreview();
                }
            }
        }

        /// <summary>
        /// Compares the typed size with the map's current canvas size. If they differ and the user
        /// cancels the warning, the method returns before any value is copied and the form stays
        /// open.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            
             Size newMapSize = new Size(txtMapWidth.GetValue(), txtMapHeight.GetValue());
             Boolean bResetFOWWarning = false;
             if (m_pCampaignMap.GetCanvasSize() != newMapSize)
             {
                 bResetFOWWarning = true;
             }

              if (bResetFOWWarning)
              {
                  //The map size changed, so reset FOW layer will make us lost these data
                  if (MessageBox.Show("Map Size Changed. FOW will reset. Do you want to continue?", "Warning",
                      MessageBoxButtons.OKCancel) != DialogResult.OK)
                      return;
              }


            // Reached only after confirmation or with an unchanged size; the map is updated before
            // the form closes and reports OK.
            FromGuiToMap();
           
            Close();
            DialogResult = DialogResult.OK;

        }

        /// <summary>
        /// Only fills the size boxes with the preview's dimensions. The map takes them on Save,
        /// where the size-change warning then applies.
        /// </summary>
        private void btnAdjustMapSize_Click(object sender, EventArgs e)
        {
            if (m_pCampaignMap == null || this.bmpPreviewBitmap == null)
                return;

            txtMapWidth.Text = this.bmpPreviewBitmap.Width.ToString();
            txtMapHeight.Text = this.bmpPreviewBitmap.Height.ToString();
        }

        /// <summary>
        /// Stretches the preview to the map's stored canvas size from GetCanvasSize, not to the
        /// values currently typed in the size boxes, and marks it for saving.
        /// </summary>
        private void btnAdjustImage_Click(object sender, EventArgs e)
        {
            if (m_pCampaignMap == null || this.bmpPreviewBitmap == null)
                return;

            this.bmpPreviewBitmap = new Bitmap(this.bmpPreviewBitmap, m_pCampaignMap.GetCanvasSize());
            m_bBackgroundChanged = true;
            LoadBackgroundSize();
            RefreshPreview();

        }

    }
}
