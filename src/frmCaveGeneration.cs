using System;
using System.Drawing;
using System.Windows.Forms;
using FantasyMaps.MapClasses;

namespace FantasyMaps
{
    /// <summary>
    /// Generates a cave with the cellular automata and puts it, as one free bitmap the size of the
    /// map, into the map's selected layer. Black pixels are walls; the rest stays transparent.
    /// </summary>
    public partial class frmCaveGeneration : Form
    {
        private Map m_oMap;

        private NumericTextBox m_txtCellSize;
        private NumericTextBox m_txtWallProbability;
        private NumericTextBox m_txtProcessSteps;
        private NumericTextBox m_txtAggregationSize;
        private NumericTextBox m_txtAggregationLevel;

        public frmCaveGeneration(Map m)
        {
            m_oMap = m;

            // The defaults are those of the automata itself, with 4 map pixels per cell.
            m_txtCellSize = new NumericTextBox();
            m_txtCellSize.Width = 50;
            m_txtCellSize.Text = "4";

            m_txtWallProbability = new NumericTextBox();
            m_txtWallProbability.Width = 50;
            m_txtWallProbability.Text = "54";

            m_txtProcessSteps = new NumericTextBox();
            m_txtProcessSteps.Width = 50;
            m_txtProcessSteps.Text = "2";

            m_txtAggregationSize = new NumericTextBox();
            m_txtAggregationSize.Width = 50;
            m_txtAggregationSize.Text = "6";

            m_txtAggregationLevel = new NumericTextBox();
            m_txtAggregationLevel.Width = 50;
            m_txtAggregationLevel.Text = "55";

            InitializeComponent();

            // Each box sits 5 px to the right of its label and 3 px higher.
            m_txtCellSize.Location = new Point(lblCellSize.Location.X + lblCellSize.Width + 5, lblCellSize.Location.Y - 3);
            m_txtWallProbability.Location = new Point(lblWallProbability.Location.X + lblWallProbability.Width + 5, lblWallProbability.Location.Y - 3);
            m_txtProcessSteps.Location = new Point(lblProcessSteps.Location.X + lblProcessSteps.Width + 5, lblProcessSteps.Location.Y - 3);
            m_txtAggregationSize.Location = new Point(lblAggregationSize.Location.X + lblAggregationSize.Width + 5, lblAggregationSize.Location.Y - 3);
            m_txtAggregationLevel.Location = new Point(lblAggregationLevel.Location.X + lblAggregationLevel.Width + 5, lblAggregationLevel.Location.Y - 3);

            this.grpCave.Controls.Add(m_txtCellSize);
            this.grpCave.Controls.Add(m_txtWallProbability);
            this.grpCave.Controls.Add(m_txtProcessSteps);
            this.grpCave.Controls.Add(m_txtAggregationSize);
            this.grpCave.Controls.Add(m_txtAggregationLevel);
        }

        /// <summary>
        /// The automata grid has one cell every "cell size" map pixels; its bitmap is drawn at the
        /// full map size and added through Map.AddObject, which records the undo action and makes
        /// a layer when none is selected.
        /// </summary>
        internal void GenerateCave()
        {
            Size sMap = m_oMap.GetSize();

            // A cell size below 1 would divide by zero.
            int iCellSize = Math.Max(1, m_txtCellSize.GetValue());

            FantasyMaps.CellularAutomata.CellularAutomata ca = new FantasyMaps.CellularAutomata.CellularAutomata(
                Math.Max(1, sMap.Width / iCellSize), Math.Max(1, sMap.Height / iCellSize));
            ca.StartWallPropability = m_txtWallProbability.GetValue();
            ca.ProcessSteps = m_txtProcessSteps.GetValue();
            ca.AggregationSize = m_txtAggregationSize.GetValue();
            ca.AggregationLevel = m_txtAggregationLevel.GetValue();
            ca.ReverseBitmap = chkReverse.Checked;
            ca.CreateBitmap(sMap.Width, sMap.Height);

            D_FreeBitmap oCave = new D_FreeBitmap(ca.GetBitmap());
            oCave.SetXY1(0, 0);
            m_oMap.AddObject(oCave);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            GenerateCave();
            Cursor.Current = Cursors.Default;
        }
    }
}
