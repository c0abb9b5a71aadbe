/*
 * Dialog for grid options passed through public fields: the caller fills them before showing it,
 * the Load handler copies them into the controls, and the caller reads them back afterwards. Size
 * and color are written to their fields as soon as the user edits them. Style, position and the
 * export flag are copied only when OK is clicked.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FantasyMaps
{
    public partial class frmGridSettings : Form
    {
        private PanelChooseColor pnlColor;
        private NumericTextBox txtGridSize;

        public bool m_bSquare;
        public bool m_bOnTop;
        public int m_iSize;
        public Color m_cColor;
        public bool m_bExportinFiles;

        public frmGridSettings()
        {
            InitializeComponent();


            pnlColor = new PanelChooseColor(OnChangeColor);
            // The panel sits 5 px right of the label and 3 px higher so it lines up with the label
            // text. With the label at (29, 142) and width 62, the panel lands at (96, 139).
            pnlColor.Location = new Point(lblColor.Location.X + lblColor.Width + 5, lblColor.Location.Y - 3);
            pnlColor.Size = new Size(100, 20);
            pnlColor.SetEnableFade(false);
            Controls.Add(pnlColor);

            txtGridSize = new NumericTextBox();
            txtGridSize.Location = new Point(lblGridSize.Location.X + lblGridSize.Width + 5, lblGridSize.Location.Y -3);
            txtGridSize.Size = new Size(50, 20);
            txtGridSize.Enabled = true;
            txtGridSize.TextChanged += txtGridSize_TextChanged;
            Controls.Add(txtGridSize);
        }

        private void txtGridSize_TextChanged(object sender, EventArgs e)
        {
            // Empty or non-numeric text makes int.Parse throw; the catch keeps the last valid size
            // in m_iSize.
            try
            {
                m_iSize = int.Parse(txtGridSize.Text);
            }
            catch
            {

            }
        }

        private void frmGridSettings_Load(object sender, EventArgs e)
        {
            pnlColor.SetColorStart(m_cColor);
            pnlColor.SetColorEnd(m_cColor);
            txtGridSize.Text = "" + m_iSize;
            
            radExagonal.Checked = !m_bSquare;
            radSquare.Checked = m_bSquare;

            radTop.Checked = m_bOnTop;
            radBottom.Checked = !m_bOnTop;

            chkExport.Checked = m_bExportinFiles;
        }

        private void OnChangeColor()
        {
            m_cColor = pnlColor.GetColor();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            m_bSquare = radSquare.Checked;
            m_bOnTop = radTop.Checked;
            m_bExportinFiles = chkExport.Checked;
        }



    }
}
