/*
 * Collects settings for height noise: which of three noise kinds to use and the integer parameters
 * for each. The numeric boxes are created with default values before InitializeComponent. They are
 * then placed beside their designer labels and added to the group box once those labels exist.
 * White noise uses a min and max, normal noise a mean and deviation, and fractal noise a start
 * amplitude, start frequency, octave count, lacunarity and persistency. The caller reads the
 * chosen kind from the three bool methods and the numbers from the getters; OK is the accept
 * button and Cancel the cancel button.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;


namespace FantasyMaps
{
    public partial class frmTerrainVoronoiGrowConfig : Form
    {
        private NumericTextBox m_txtMinWhite;
        private NumericTextBox m_txtMaxWhite;
        private NumericTextBox m_txtMeanNormal;
        private NumericTextBox m_txtDevNormal;
        private NumericTextBox m_txtStartAmplitude;
        private NumericTextBox m_txtStartFrequency;
        private NumericTextBox m_txtOctaves;
        private NumericTextBox m_txtLacunarity;
        private NumericTextBox m_txtPersistency;

        public frmTerrainVoronoiGrowConfig()
        {

            // The dialog opens with white noise from 1000 to 6000, normal mean 1000 with deviation
            // 500, fractal amplitude and frequency 100, 4 octaves, lacunarity 200 and persistency
            // 50.
            m_txtMinWhite = new NumericTextBox();
            m_txtMinWhite.Width = 50;
            m_txtMinWhite.Text = "1000";

            m_txtMaxWhite = new NumericTextBox();
            m_txtMaxWhite.Width = 50;
            m_txtMaxWhite.Text = "6000";

            m_txtMeanNormal = new NumericTextBox();
            m_txtMeanNormal.Width = 50;
            m_txtMeanNormal.Text = "1000";

            m_txtDevNormal = new NumericTextBox();
            m_txtDevNormal.Width = 50;
            m_txtDevNormal.Text = "500";

            m_txtStartAmplitude = new NumericTextBox();
            m_txtStartAmplitude.Width = 50;
            m_txtStartAmplitude.Text = "100";

            m_txtStartFrequency = new NumericTextBox();
            m_txtStartFrequency.Width = 50;
            m_txtStartFrequency.Text = "100";

            m_txtOctaves = new NumericTextBox();
            m_txtOctaves.Width = 50;
            m_txtOctaves.Text = "4";

            m_txtLacunarity = new NumericTextBox();
            m_txtLacunarity.Width = 50;
            m_txtLacunarity.Text = "200";

            m_txtPersistency = new NumericTextBox();
            m_txtPersistency.Width = 50;
            m_txtPersistency.Text = "50";
            
            // This must run before the placement below, since the labels whose positions and
            // widths are read only exist after it.
            InitializeComponent();

            // White noise is the default kind, and the three radio buttons share groupBox1, so
            // checking one clears the others.
            radWhiteNoise.Checked = true;

            // Each box sits 5 px right of its label and 3 px higher so the texts line up; lblMin
            // at (158, 35) with width 33 puts its box at (196, 32).
            m_txtMinWhite.Location = new Point(lblMin.Location.X + lblMin.Width + 5, lblMin.Location.Y - 3);
            m_txtMaxWhite.Location = new Point(lblMax.Location.X + lblMax.Width + 5, lblMax.Location.Y - 3);
            m_txtMeanNormal.Location = new Point(lblMean.Location.X + lblMean.Width + 5, lblMean.Location.Y - 3);
            m_txtDevNormal.Location = new Point(lblDeviation.Location.X + lblDeviation.Width + 5, lblDeviation.Location.Y - 3);
            m_txtStartAmplitude.Location = new Point(lblStartAmplitude.Location.X + lblStartAmplitude.Width + 5, lblStartAmplitude.Location.Y - 3);
            m_txtStartFrequency.Location = new Point(lblStartFrequency.Location.X + lblStartFrequency.Width + 5, lblStartFrequency.Location.Y - 3);
            m_txtOctaves.Location = new Point(lblOctaves.Location.X + lblOctaves.Width + 5, lblOctaves.Location.Y - 3);
            m_txtLacunarity.Location = new Point(lblLacunarity.Location.X + lblLacunarity.Width + 5, lblLacunarity.Location.Y - 3);
            m_txtPersistency.Location = new Point(lblPersistency.Location.X + lblPersistency.Width + 5, lblPersistency.Location.Y - 3);

            // The boxes are added to groupBox1 rather than the form, so the locations above are
            // relative to the group box, like those of the labels.
            this.groupBox1.Controls.Add(m_txtMinWhite);
            this.groupBox1.Controls.Add(m_txtMaxWhite);
            this.groupBox1.Controls.Add(m_txtMeanNormal);
            this.groupBox1.Controls.Add(m_txtDevNormal);

            this.groupBox1.Controls.Add(m_txtStartAmplitude);
            this.groupBox1.Controls.Add(m_txtStartFrequency);
            this.groupBox1.Controls.Add(m_txtOctaves);
            this.groupBox1.Controls.Add(m_txtLacunarity);
            this.groupBox1.Controls.Add(m_txtPersistency);
        }

        private void frmTerrainVoronoiGrowConfig_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Only one of the three radio buttons can be checked at once, since they share groupBox1,
        /// so at most one of these three methods returns true.
        /// </summary>
        public bool WhiteNoiseHeights()
        {
            return radWhiteNoise.Checked;
        }

        public bool NormalNoiseHeights()
        {
            return radNormalNoise.Checked;
        }

        public bool FractalNoiseHeights()
        {
            return radFractalNoise.Checked;
        }

        /// <summary>
        /// Each getter forwards to its box's GetValue and adds no checks of its own, for example of
        /// min against max.
        /// </summary>
        public int GetWhiteMin()
        {
            return m_txtMinWhite.GetValue();
        }

        public int GetWhiteMax()
        {
            return m_txtMaxWhite.GetValue();
        }

        public int GetNormalMean()
        {
            return m_txtMeanNormal.GetValue();
        }

        public int GetNormalDev()
        {
            return m_txtDevNormal.GetValue();
        }

        /// <summary>
        /// The labels of start amplitude, start frequency, lacunarity and persistency mark them as
        /// percentages. Their getters return the typed figure, such as 200, without converting it.
        /// </summary>
        public int GetStartAmplitude()
        {
            return m_txtStartAmplitude.GetValue();
        }

        public int GetStartFrequency()
        {
            return m_txtStartFrequency.GetValue();
        }

        /// <summary>
        /// Octaves is the one fractal value whose label carries no percent sign; it defaults to 4.
        /// </summary>
        public int GetOctaves()
        {
            return m_txtOctaves.GetValue();
        }

        public int GetLacunarity()
        {
            return m_txtLacunarity.GetValue();
        }

        public int GetPersistency()
        {
            return m_txtPersistency.GetValue();
        }
    }
}
