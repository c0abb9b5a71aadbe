using System;
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps
{
    /// <summary>
    /// Asks how many Voronoi seed points to spread across and down the terrain, and how far (in
    /// percent of the spacing between points) each may stray from its regular place.
    /// </summary>
    public partial class frmTerrainVoronoiSeedConfig : Form
    {
        private NumericTextBox m_txtPointsX;
        private NumericTextBox m_txtPointsY;
        private NumericTextBox m_txtDevX;
        private NumericTextBox m_txtDevY;

        private Size m_sCanvasSize;

        public frmTerrainVoronoiSeedConfig()
        {
            m_txtPointsX = new NumericTextBox();
            m_txtPointsX.Width = 50;
            m_txtPointsX.Text = "20";

            m_txtPointsY = new NumericTextBox();
            m_txtPointsY.Width = 50;
            m_txtPointsY.Text = "20";

            // The terrain's own default deviation.
            m_txtDevX = new NumericTextBox();
            m_txtDevX.Width = 50;
            m_txtDevX.Text = "20";

            m_txtDevY = new NumericTextBox();
            m_txtDevY.Width = 50;
            m_txtDevY.Text = "20";

            InitializeComponent();

            m_txtPointsX.Location = new Point(lblPointsX.Location.X + lblPointsX.Width + 5, lblPointsX.Location.Y - 3);
            m_txtPointsY.Location = new Point(lblPointsY.Location.X + lblPointsY.Width + 5, lblPointsY.Location.Y - 3);
            m_txtDevX.Location = new Point(lblDevX.Location.X + lblDevX.Width + 5, lblDevX.Location.Y - 3);
            m_txtDevY.Location = new Point(lblDevY.Location.X + lblDevY.Width + 5, lblDevY.Location.Y - 3);

            this.grpPoints.Controls.Add(m_txtPointsX);
            this.grpPoints.Controls.Add(m_txtPointsY);
            this.grpDeviation.Controls.Add(m_txtDevX);
            this.grpDeviation.Controls.Add(m_txtDevY);

            m_txtPointsX.TextChanged += txtPoints_TextChanged;
            m_txtPointsY.TextChanged += txtPoints_TextChanged;
        }

        /// <summary>
        /// The canvas size only feeds the spacing shown under the point counts.
        /// </summary>
        public void SetCanvasSize(Size s)
        {
            m_sCanvasSize = s;
            UpdateSpacing();
        }

        public Size GetVoronoiSize()
        {
            return new Size(m_txtPointsX.GetValue(), m_txtPointsY.GetValue());
        }

        public int GetVoronoiXDev()
        {
            return m_txtDevX.GetValue();
        }

        public int GetVoronoiYDev()
        {
            return m_txtDevY.GetValue();
        }

        private void txtPoints_TextChanged(object sender, EventArgs e)
        {
            UpdateSpacing();
        }

        /// <summary>
        /// n points across place n + 2 columns, edges included, so they are width / (n + 1) apart.
        /// </summary>
        private void UpdateSpacing()
        {
            int iSpacingX = m_sCanvasSize.Width / (Math.Max(0, m_txtPointsX.GetValue()) + 1);
            int iSpacingY = m_sCanvasSize.Height / (Math.Max(0, m_txtPointsY.GetValue()) + 1);
            lblSpacing.Text = "Spacing : " + iSpacingX + " x " + iSpacingY + " px";
        }
    }
}
