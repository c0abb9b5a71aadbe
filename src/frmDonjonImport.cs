/*
 * Imports a dungeon exported as a TSV file into the current canvas, using chosen images and target
 * layers. SetCanvas stores the canvas and fills the three layer lists. Load builds the cell-size
 * box and four image panels and restores their image paths from configuration. Choosing a file
 * runs AnalizeFile so the parser knows the row and column counts, which CalculateMapSize and
 * btnResize_Click multiply by the cell size. Import hands the layers, cell size and images to the
 * parser, then calls ParseFile and CreateMap. CalculateMapSize reads the canvas size, so SetCanvas
 * must run before a file is chosen or the cell size is edited.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using FantasyMaps.MapClasses;

namespace FantasyMaps
{
    public partial class frmDonjonImport : Form
    {
        /// <summary>
        /// One parser is kept for the dialog's lifetime; the counts from its last AnalizeFile drive
        /// the size display, the resize proposal and the import.
        /// </summary>
        DonjonParser m_oParser = new DonjonParser();

        /// <summary>
        /// These panels and txtCellSize are created in the Load handler rather than
        /// InitializeComponent, so they are null until the form loads.
        /// </summary>
        PanelChooseBitmap pnlWallTexture;
        PanelChooseBitmap pnlDoorImage;
        PanelChooseBitmap pnlPortcullisImage;
        PanelChooseBitmap pnlStairsImage;
        NumericTextBox txtCellSize;

        /// <summary>
        /// Null until SetCanvas is called; while null, UpdateListBoxes leaves all three lists
        /// empty.
        /// </summary>
        Canvas m_pCurrentCanvas;

        public frmDonjonImport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Can be called before or after Load, since UpdateListBoxes also runs at the end of Load.
        /// </summary>
        public void SetCanvas(Canvas c)
        {
            m_pCurrentCanvas = c;
            UpdateListBoxes();
        }

        private void label2_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://donjon.bin.sh");
        }

        /// <summary>
        /// A save dialog with OverwritePrompt off lets an existing file be picked without an
        /// overwrite question; AnalizeFile must run before getRows and getColumns are read.
        /// </summary>
        private void btnChooseFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog openFileDialog1 = new SaveFileDialog();

            openFileDialog1.Filter = "Donjon TSV File (*.tsv)|*.tsv|All files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.OverwritePrompt = false;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                txtFilename.Text = openFileDialog1.FileName;
                m_oParser.AnalizeFile(txtFilename.Text);
                txtRows.Text = m_oParser.getRows().ToString();
                txtColumns.Text = m_oParser.getColumns().ToString();

                this.CalculateMapSize();
            }
        }

        /// <summary>
        /// Example: 40 columns, 25 rows and cell size 30 give 1200 by 750; the warning shows if
        /// either exceeds the canvas width or height.
        /// </summary>
        private void CalculateMapSize()
        {
            int mapWidth  = m_oParser.getColumns() * txtCellSize.GetValue();
            int mapHeight = m_oParser.getRows() * txtCellSize.GetValue();

            txtFinalMapWidth.Text  = mapWidth.ToString();
            txtFinalMapHeight.Text = mapHeight.ToString();

            lblWarning.Visible = ((mapWidth > m_pCurrentCanvas.GetWidth()) || (mapHeight > m_pCurrentCanvas.GetHeight()));
        }

        private void frmDonjonImport_Load(object sender, EventArgs e)
        {
            txtCellSize          = new NumericTextBox();
            // The text is set before TextChanged is hooked, so this initial value does not trigger
            // CalculateMapSize.
            txtCellSize.Text     = "30";
            // Placed 5 pixels right of the cell-size label and 3 pixels higher, level with the
            // designer's read-only boxes.
            txtCellSize.Location = new Point(lblCellSize.Location.X + lblCellSize.Width + 5, lblCellSize.Location.Y - 3);
            txtCellSize.Size     = new Size(40, 20);
            txtCellSize.Enabled  = true;
            txtCellSize.TextChanged += new EventHandler(txtCellSize_TextChanged);
            this.Controls.Add(txtCellSize);

            txtFinalMapHeight.Text = "";
            txtFinalMapWidth.Text  = "";
            txtFilename.Text       = "";
            txtRows.Text           = "";
            txtColumns.Text = "";

            // Each panel sits 15 pixels below its label in the images group, and every panel
            // reports changes to the same OnChangeBitmap.
            pnlWallTexture          = new PanelChooseBitmap(new Action(OnChangeBitmap));
            pnlWallTexture.Location = new Point(lblWallTexture.Location.X, lblWallTexture.Location.Y + 15);
            pnlWallTexture.Size     = new Size(100, 100);
            
            grpImages.Controls.Add(pnlWallTexture);

            pnlDoorImage          = new PanelChooseBitmap(new Action(OnChangeBitmap));
            pnlDoorImage.Location = new Point(lblDoorImage.Location.X, lblDoorImage.Location.Y + 15);
            pnlDoorImage.Size     = new Size(100, 100);
            grpImages.Controls.Add(pnlDoorImage);

            pnlPortcullisImage          = new PanelChooseBitmap(new Action(OnChangeBitmap));
            pnlPortcullisImage.Location = new Point(lblPortcullisImage.Location.X, lblPortcullisImage.Location.Y + 15);
            pnlPortcullisImage.Size     = new Size(100, 100);
            grpImages.Controls.Add(pnlPortcullisImage);

            pnlStairsImage          = new PanelChooseBitmap(new Action(OnChangeBitmap));
            pnlStairsImage.Location = new Point(lblStairsImage.Location.X, lblStairsImage.Location.Y + 15);
            pnlStairsImage.Size     = new Size(100, 100);
            grpImages.Controls.Add(pnlStairsImage);

            // Fills the lists here too, in case SetCanvas was called before the form loaded.
            UpdateListBoxes();

            txtRows.Text = "";
            txtColumns.Text = "";

            // An empty configuration value means no saved image, and the panel is left unset.
            string wallTexture = Program.CF.GetConfigurationItem("DonjonWallTexture");
            if (wallTexture != "")
            {
                pnlWallTexture.SetBitmap(wallTexture);
            }

            string doorImage = Program.CF.GetConfigurationItem("DonjonDoorImage");
            if (doorImage != "")
            {
                pnlDoorImage.SetBitmap(doorImage);
            }

            string portcullisImage = Program.CF.GetConfigurationItem("DonjonPortcullisImage");
            if (portcullisImage != "")
            {
                pnlPortcullisImage.SetBitmap(portcullisImage);
            }

            string stairsImage = Program.CF.GetConfigurationItem("DonjonStairsImage");
            if (stairsImage != "")
            {
                pnlStairsImage.SetBitmap(stairsImage);
            }
        }

        private void txtCellSize_TextChanged(object sender, EventArgs e)
        {
            this.CalculateMapSize();
        }

        /// <summary>
        /// Saves all four image paths whenever any one panel changes, so configuration always holds
        /// the full set.
        /// </summary>
        private void OnChangeBitmap()
        {
            Program.CF.UpdateConfigurationItem("DonjonWallTexture", pnlWallTexture.GetBitmapFilename());
            Program.CF.UpdateConfigurationItem("DonjonDoorImage", pnlDoorImage.GetBitmapFilename());
            Program.CF.UpdateConfigurationItem("DonjonPortcullisImage", pnlPortcullisImage.GetBitmapFilename());
            Program.CF.UpdateConfigurationItem("DonjonStairsImage", pnlStairsImage.GetBitmapFilename());
        }

        /// <summary>
        /// Each list starts with "New Layer" at index 0; in the stone and doors lists, index n maps
        /// to canvas layer n-1 when GetLayer returns a layer for every index.
        /// </summary>
        void UpdateListBoxes()
        {
            lstDoorsLayers.Items.Clear();
            lstStoneLayers.Items.Clear();
            lstDMLayers.Items.Clear();

            if (m_pCurrentCanvas == null)
                return;

            lstDoorsLayers.Items.Add("New Layer");
            lstStoneLayers.Items.Add("New Layer");
            lstDMLayers.Items.Add("New Layer");

            lstDoorsLayers.SelectedIndex = 0;
            lstStoneLayers.SelectedIndex = 0;
            lstDMLayers.SelectedIndex = 0;

            int numLayers = m_pCurrentCanvas.GetNumLayers();
            for (int i = 0; i < numLayers; i++)
            {
                Layer pLayer = m_pCurrentCanvas.GetLayer(i);
                if (pLayer != null)
                {
                    lstDoorsLayers.Items.Add(pLayer.GetName());
                    lstStoneLayers.Items.Add(pLayer.GetName());
                    if (pLayer.DMLayer == true)
                    {
                        lstDMLayers.Items.Add(pLayer.GetName());
                    }
                }
            }
        }

        /// <summary>
        /// Nothing happens unless the canvas is a Map; every setter must run before ParseFile and
        /// CreateMap.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (m_pCurrentCanvas is Map)
            {
                m_oParser.SetMapReference((Map)m_pCurrentCanvas);
                // An index of 0 ("New Layer") or -1 (no selection) passes null instead of a layer.
                if (lstStoneLayers.SelectedIndex <= 0)
                {
                    m_oParser.SetStoneLayer(null);
                }
                else
                {
                    m_oParser.SetStoneLayer(m_pCurrentCanvas.GetLayer(lstStoneLayers.SelectedIndex - 1));
                }

                if (lstDoorsLayers.SelectedIndex <= 0)
                {
                    m_oParser.SetDoorsLayer(null);
                }
                else
                {
                    m_oParser.SetDoorsLayer(m_pCurrentCanvas.GetLayer(lstDoorsLayers.SelectedIndex - 1));
                }

                // Example: with layers A (not DM), B and C (both DM), the list reads New Layer, B,
                // C; picking index 2 gives ElementAt(1), which is C.
                if (lstDMLayers.SelectedIndex <= 0)
                {
                    m_oParser.SetDMLayer(null);
                }
                else
                {
                    // The DM list holds only the DM layers, in canvas order.
                    m_oParser.SetDMLayer(Enumerable.Range(0, m_pCurrentCanvas.GetNumLayers()).Select(m_pCurrentCanvas.GetLayer).Where(l => l != null && l.DMLayer).ElementAt(lstDMLayers.SelectedIndex - 1));
                }

                // Images come from the panels at click time, so an unset panel passes whatever
                // GetBitmap returns for it.
                m_oParser.SetCellSize(txtCellSize.GetValue());
                m_oParser.SetDoorImage(pnlDoorImage.GetBitmap());
                m_oParser.SetPortcullisImage(pnlPortcullisImage.GetBitmap());
                m_oParser.SetWallTexture(pnlWallTexture.GetBitmap());
                m_oParser.SetStairsImage(pnlStairsImage.GetBitmap());

                m_oParser.ParseFile(txtFilename.Text);

                m_oParser.CreateMap();
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://donjon.bin.sh");
        }

        /// <summary>
        /// Offers the imported map's pixel size as the new canvas size, using the parser's current
        /// counts.
        /// </summary>
        private void btnResize_Click(object sender, EventArgs e)
        {
            frmCanvasSize frmCanvasSize = new frmCanvasSize();
            frmCanvasSize.m_iMapWidth  = m_oParser.getColumns() * txtCellSize.GetValue();
            frmCanvasSize.m_iMapHeight = m_oParser.getRows() * txtCellSize.GetValue();

            if (frmCanvasSize.ShowDialog() == DialogResult.OK)
            {
                // The relocate method chosen in the dialog is passed through to SetSize, and the
                // main form then redraws the map.
                m_pCurrentCanvas.SetSize(new Size(frmCanvasSize.m_iMapWidth, frmCanvasSize.m_iMapHeight), frmCanvasSize.relocateMethod);
                Program.MF.RedrawMap();
            }

            // Runs even when the dialog is cancelled, refreshing the size boxes and the warning
            // against the canvas size.
            this.CalculateMapSize();
        }
    }
}
