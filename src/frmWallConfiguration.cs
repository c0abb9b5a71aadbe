using System;
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps
{
    /// <summary>
    /// Edits the wall settings used for every new wall. The tool box keeps one instance, so the
    /// settings last for the session; they are written only on OK.
    /// </summary>
    public partial class frmWallConfiguration : Form
    {
        private D_WallConfiguration m_oWallConfig = new D_WallConfiguration();

        private PanelChooseBitmap pnlTexture;
        private NumericTextBox txtWallWidth;
        private NumericTextBox txtBorderWidth;
        private PanelChooseColor pnlBorderColor;

        public frmWallConfiguration()
        {
            InitializeComponent();

            // The panels' change callbacks do nothing: their values are read on OK.
            pnlTexture = new PanelChooseBitmap(() => { });
            pnlTexture.Location = new Point(lblTexture.Location.X, lblTexture.Location.Y + lblTexture.Height + 5);
            pnlTexture.Size = new Size(100, 100);
            Controls.Add(pnlTexture);

            txtWallWidth = new NumericTextBox();
            txtWallWidth.Location = new Point(lblWallWidth.Location.X + lblWallWidth.Width + 5, lblWallWidth.Location.Y - 3);
            txtWallWidth.Size = new Size(50, 20);
            Controls.Add(txtWallWidth);

            txtBorderWidth = new NumericTextBox();
            txtBorderWidth.Location = new Point(lblBorderWidth.Location.X + lblBorderWidth.Width + 5, lblBorderWidth.Location.Y - 3);
            txtBorderWidth.Size = new Size(50, 20);
            grpBorder.Controls.Add(txtBorderWidth);

            pnlBorderColor = new PanelChooseColor();
            pnlBorderColor.Location = new Point(lblBorderColor.Location.X + lblBorderColor.Width + 5, lblBorderColor.Location.Y - 3);
            pnlBorderColor.Size = new Size(100, 20);
            pnlBorderColor.SetEnableFade(false);
            grpBorder.Controls.Add(pnlBorderColor);
        }

        /// <summary>
        /// A new wall carrying the configuration: the wall width is its fill size, the texture is
        /// tiled at 100% (a solid fill when there is no texture), and the border is a solid line of
        /// one colour, or no line when the border is off; rounded borders round the segment ends.
        /// </summary>
        public D_Wall GetWallTemplate()
        {
            D_Wall oWall = new D_Wall();

            oWall.FillSize = m_oWallConfig.m_iWallWidth;
            if (m_oWallConfig.m_oWallTexture != null)
            {
                oWall.SetTexture(new Bitmap(m_oWallConfig.m_oWallTexture), 100);
                oWall.SetTextureHAlign(DrawingObject.TextureAlignType.Tiled);
                oWall.SetTextureVAlign(DrawingObject.TextureAlignType.Tiled);
            }
            else
            {
                oWall.FillStyle = DrawingObject.FILL_STYLE.Solid;
            }

            oWall.CompleteSetBorderData(m_oWallConfig.m_cBorderColor, m_oWallConfig.m_cBorderColor,
                m_oWallConfig.m_iBorderWidth,
                m_oWallConfig.m_bBorderPresent ? DrawingObject.LINE_STYLE.Solid : DrawingObject.LINE_STYLE.None,
                0, m_oWallConfig.m_bBorderRounded);

            return oWall;
        }

        private void frmWallConfiguration_Load(object sender, EventArgs e)
        {
            pnlTexture.SetBitmap(m_oWallConfig.m_oWallTexture);
            txtWallWidth.Text = "" + m_oWallConfig.m_iWallWidth;
            txtBorderWidth.Text = "" + m_oWallConfig.m_iBorderWidth;
            chkBorderPresent.Checked = m_oWallConfig.m_bBorderPresent;
            chkBorderRounded.Checked = m_oWallConfig.m_bBorderRounded;
            pnlBorderColor.SetColor(m_oWallConfig.m_cBorderColor);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            m_oWallConfig.m_oWallTexture = pnlTexture.GetBitmap();
            m_oWallConfig.m_iWallWidth = txtWallWidth.GetValue();
            m_oWallConfig.m_iBorderWidth = txtBorderWidth.GetValue();
            m_oWallConfig.m_bBorderPresent = chkBorderPresent.Checked;
            m_oWallConfig.m_bBorderRounded = chkBorderRounded.Checked;
            m_oWallConfig.m_cBorderColor = pnlBorderColor.GetColor();
        }
    }
}
