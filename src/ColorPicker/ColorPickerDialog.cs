using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FantasyMaps.ColorPicker
{
    /// <summary>
    /// Colour chooser with alpha: a slider and a number box per channel, a preview drawn over a
    /// checkerboard so the alpha shows, and a button opening the system colour dialog (which gives
    /// an opaque colour). Callers set Color before ShowDialog and read it back after OK.
    /// </summary>
    public partial class ColorPickerDialog : Form
    {
        private Color m_cColor = Color.Black;
        // Set while the controls are being filled from m_cColor, so their ValueChanged handlers
        // do not write back a half-updated colour.
        private bool m_bUpdating;

        public Color Color
        {
            get { return m_cColor; }
            set
            {
                m_cColor = value;
                UpdateControls();
            }
        }

        public ColorPickerDialog()
        {
            InitializeComponent();
            UpdateControls();
        }

        private void UpdateControls()
        {
            m_bUpdating = true;
            trkAlpha.Value = m_cColor.A;
            trkRed.Value = m_cColor.R;
            trkGreen.Value = m_cColor.G;
            trkBlue.Value = m_cColor.B;
            numAlpha.Value = m_cColor.A;
            numRed.Value = m_cColor.R;
            numGreen.Value = m_cColor.G;
            numBlue.Value = m_cColor.B;
            m_bUpdating = false;
            pnlPreview.Invalidate();
        }

        private void trkChannel_ValueChanged(object sender, EventArgs e)
        {
            if (m_bUpdating)
                return;
            Color = Color.FromArgb(trkAlpha.Value, trkRed.Value, trkGreen.Value, trkBlue.Value);
        }

        private void numChannel_ValueChanged(object sender, EventArgs e)
        {
            if (m_bUpdating)
                return;
            Color = Color.FromArgb((int)numAlpha.Value, (int)numRed.Value, (int)numGreen.Value, (int)numBlue.Value);
        }

        private void btnColorDialog_Click(object sender, EventArgs e)
        {
            using (ColorDialog cd = new ColorDialog())
            {
                cd.FullOpen = true;
                cd.Color = Color.FromArgb(255, m_cColor);
                if (cd.ShowDialog(this) == DialogResult.OK)
                {
                    Color = cd.Color;
                }
            }
        }

        private void pnlPreview_Paint(object sender, PaintEventArgs e)
        {
            using (HatchBrush hb = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.LightGray, Color.White))
            {
                e.Graphics.FillRectangle(hb, pnlPreview.ClientRectangle);
            }
            using (SolidBrush sb = new SolidBrush(m_cColor))
            {
                e.Graphics.FillRectangle(sb, pnlPreview.ClientRectangle);
            }
        }
    }
}
