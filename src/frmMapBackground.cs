/*
 * Dialog for the canvas background and border, exchanged with the caller through public fields set
 * before showing and read afterwards. The constructor creates the color, texture, size and
 * alignment controls. The Load handler places them in their group boxes, checks the radio buttons
 * matching m_iBackgroundStyle and m_iBorderStyle, and fills the pickers from the fields. After
 * that, each picker callback and radio handler writes its value straight back to the matching
 * field. UpdateEnables keeps each picker enabled only while its radio button is checked.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;
using System.Windows.Forms;

namespace FantasyMaps
{
    public partial class frmMapBackground : Form
    {
        /// <summary>
        /// Holds a Canvas.BackgroundStyle value as an integer, written by the three background
        /// radio handlers.
        /// </summary>
        public Int32 m_iBackgroundStyle;
        public Color m_cBackColor;
        private PanelChooseColor pnlBackColorChoose;

        public Bitmap m_oBackBitmap;
        public Int32 m_iBackZoom = 100;
        public DrawingObject.TextureAlignType m_eTextureAlign = DrawingObject.TextureAlignType.Tiled;
        private PanelChooseBitmap pnlChooseTexture;

        private NumericTextBox txtBorderSize;
        private PanelChooseColor pnlBorderColorChoose;
        /// <summary>
        /// Holds a Canvas.BorderStyle value as an integer, written by the None and Solid border
        /// radio handlers.
        /// </summary>
        public Int32 m_iBorderStyle;
        public Color m_cBorderColor;
        public Int32 m_iBorderSize = 1;
        private TextureComboBox cmbTextureRender;

        public frmMapBackground()
        {
            InitializeComponent();

            pnlBackColorChoose = new PanelChooseColor(OnChangeBackColor);
            pnlChooseTexture = new PanelChooseBitmap(OnChangeTexture);
            txtBorderSize = new NumericTextBox();
            pnlBorderColorChoose = new PanelChooseColor(OnChangeBorderColor);
            cmbTextureRender = new TextureComboBox();
            // Hooked here so every alignment chosen in the combo is copied into m_eTextureAlign.
            cmbTextureRender.SelectedIndexChanged += cmbTextureRender_SelectedIndexChanged;

        }

        private void cmbTextureRender_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_eTextureAlign = cmbTextureRender.GetTextureAlignType();
        }

        private void frmMapBackground_Load(object sender, EventArgs e)
        {
            // background
            pnlBackColorChoose.Location = new Point(lblBackColor.Location.X + lblBackColor.Width + 10, lblBackColor.Location.Y - 2);
            pnlBackColorChoose.Size = new Size(100, 20);
            pnlBackColorChoose.SetEnableFade(false);
            grpBackground.Controls.Add(pnlBackColorChoose);

            // The texture panel sits 10 px under the Texture radio, and the combo sits 1 px under
            // the panel; both are 160 px wide. With the radio at (28, 101) and height 17, the
            // panel starts at (28, 128) and the combo at y = 289.
            pnlChooseTexture.Location = new Point(radTexture.Location.X, radTexture.Location.Y + radTexture.Height + 10);
            pnlChooseTexture.Size = new Size(160,160);
            grpBackground.Controls.Add(pnlChooseTexture);

            cmbTextureRender.Location = new Point(pnlChooseTexture.Location.X, pnlChooseTexture.Location.Y + pnlChooseTexture.Height + 1);
            cmbTextureRender.Width = pnlChooseTexture.Width;
            cmbTextureRender.SetTextureAlignType(m_eTextureAlign);
            grpBackground.Controls.Add(cmbTextureRender);

            // Setting Checked runs the CheckedChanged handlers, which store Canvas.BackgroundStyle
            // values; a style outside them checks no button.
            radTransparent.Checked = (m_iBackgroundStyle == (int)MapClasses.Canvas.BackgroundStyle.Transparent);
            radSolid.Checked = (m_iBackgroundStyle == (int)MapClasses.Canvas.BackgroundStyle.Color);
            radTexture.Checked = (m_iBackgroundStyle == (int)MapClasses.Canvas.BackgroundStyle.Texture);

            // border
            radSolidBorder.Checked = (m_iBorderStyle == (int)MapClasses.Canvas.BorderStyle.Color);
            // Any other value checks neither button.
            radNone.Checked = (m_iBorderStyle == (int)MapClasses.Canvas.BorderStyle.None);

            // front end
            pnlBackColorChoose.SetColor(m_cBackColor);

            // texture
            pnlChooseTexture.SetBitmap(m_oBackBitmap);
            // Zoom is restored from m_iBackZoom, which is 100 unless the caller changed it.
            pnlChooseTexture.ZoomFactor = m_iBackZoom;

            // border
            txtBorderSize.Text = "" + m_iBorderSize;
            pnlBorderColorChoose.SetColor(m_cBorderColor);

            txtBorderSize.Location = new Point(lblBorderSize.Location.X + lblBorderSize.Width + 10, lblBorderSize.Location.Y - 2);
            txtBorderSize.Size = new Size(50, 20);
            // Hooked only after the initial text is set, so filling the box does not run
            // OnBorderSizeChange. The caller's size stays in m_iBorderSize until the user edits
            // it.
            txtBorderSize.TextChanged += OnBorderSizeChange;
            grpMapBorder.Controls.Add(txtBorderSize);

            pnlBorderColorChoose.Location = new Point(lblBorderColor.Location.X + lblBorderColor.Width + 10, lblBorderColor.Location.Y - 2);
            pnlBorderColorChoose.Size = new Size(100, 20);
            pnlBorderColorChoose.SetEnableFade(false);
            grpMapBorder.Controls.Add(pnlBorderColorChoose);

            // Setting Checked to false on an unchecked button raises no CheckedChanged. If a style
            // value matches no button, no handler runs, and this call is the only one that sets
            // the enabled states.
            UpdateEnables();
        }

        /// <summary>
        /// When no radio in a group is checked, every picker of that group is disabled.
        /// </summary>
        private void UpdateEnables()
        {
            pnlBackColorChoose.Enabled = radSolid.Checked;
            lblBackColor.Enabled = radSolid.Checked;

            pnlChooseTexture.Enabled = radTexture.Checked;

            cmbTextureRender.Enabled = radTexture.Checked;

            txtBorderSize.Enabled = radSolidBorder.Checked;

            pnlBorderColorChoose.Enabled = radSolidBorder.Checked;
        }

        private void OnChangeTexture()
        {
            // Bitmap and zoom are both read back on each callback, so both fields match the panel
            // after it reports a change.
            m_oBackBitmap = pnlChooseTexture.GetBitmap();
            m_iBackZoom = pnlChooseTexture.ZoomFactor;
        }

        private void OnBorderSizeChange(object sender, EventArgs e)
        {
           m_iBorderSize = txtBorderSize.GetValue();
        }

        private void OnChangeBackColor()
        {
            m_cBackColor = pnlBackColorChoose.GetColor();
        }

        private void OnChangeBorderColor()
        {
            m_cBorderColor = pnlBorderColorChoose.GetColor();
        }

        /// <summary>
        /// CheckedChanged fires for the button being unchecked as well as the one being checked.
        /// The test lets only the checked one write the style, while UpdateEnables runs for both.
        /// </summary>
        private void radTransparent_CheckedChanged(object sender, EventArgs e)
        {
            if (radTransparent.Checked)
            {
                m_iBackgroundStyle = (int)MapClasses.Canvas.BackgroundStyle.Transparent;
            }
            UpdateEnables();
        }

        private void radSolid_CheckedChanged(object sender, EventArgs e)
        {
            if (radSolid.Checked)
            {
                m_iBackgroundStyle = (int)MapClasses.Canvas.BackgroundStyle.Color;
            }
            UpdateEnables();
        }

        private void radTexture_CheckedChanged(object sender, EventArgs e)
        {
            if (radTexture.Checked)
            {
                m_iBackgroundStyle = (int)MapClasses.Canvas.BackgroundStyle.Texture;
            }
            UpdateEnables();
        }

        private void radNone_CheckedChanged(object sender, EventArgs e)
        {
            if (radNone.Checked)
            {
                m_iBorderStyle = (int)MapClasses.Canvas.BorderStyle.None;
            }
            UpdateEnables();
        }

        private void radSolidBorder_CheckedChanged(object sender, EventArgs e)
        {
            if (radSolidBorder.Checked)
            {
                m_iBorderStyle = (int)MapClasses.Canvas.BorderStyle.Color;
            }
            UpdateEnables();
        }

        
    }
}
