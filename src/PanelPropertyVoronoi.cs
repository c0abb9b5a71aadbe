/*
 * Builds a property panel for a VoronoiTriangle, laid out as a small grid. Rows P1 to P3 show each
 * corner's X, Y, original height and height. An N row shows a height plus the X and Y of the
 * triangle's N, and a read-only cliff factor sits on the right. UpdateDataFromObject fills every
 * box from the triangle while m_bLoading is set. Edits in any box with a handler go through
 * PropertyChanged, which calls UpdateDataToObject and redraws the map. Of all the boxes, only the
 * three original heights are written back to the triangle.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;


using FantasyMaps.DrawingClasses;

namespace FantasyMaps
{
    /// <summary>
    /// Both update directions do nothing unless the referenced object is a VoronoiTriangle.
    /// </summary>
    class PanelPropertyVoronoi : PanelPropertySet
    {
        GroupBox grpVoronoiTitle;

        /// <summary>
        /// Column headers. Positioning places them at x 30, 100, 170 and 240, over the X, Y,
        /// original-height and height columns of the corner rows.
        /// </summary>
        Label lblZ;
        Label lblZf; 
        Label lblX;
        Label lblY;

        /// <summary>
        /// Row labels for the three corners and for the N row.
        /// </summary>
        Label lblP1;
        Label lblP2;
        Label lblP3;
        Label lblN;

        /// <summary>
        /// The only boxes whose values UpdateDataToObject copies into the triangle, into p1, p2 and
        /// p3 OriginalHeight.
        /// </summary>
        NumericTextBox txtOriginalHeightP1;
        NumericTextBox txtOriginalHeightP2;
        NumericTextBox txtOriginalHeightP3;

        /// <summary>
        /// Show each corner's Height, read back from the triangle. txtHeightN is read-only and
        /// shows GetNormalHeight instead.
        /// </summary>
        NumericTextBox txtHeightP1;
        NumericTextBox txtHeightP2;
        NumericTextBox txtHeightP3;
        NumericTextBox txtHeightN;

        /// <summary>
        /// Corner coordinates come from GetX1 and GetY1 on each corner. The _N boxes are read-only
        /// and show N.X and N.Y.
        /// </summary>
        NumericTextBox txt_X_P1;
        NumericTextBox txt_X_P2;
        NumericTextBox txt_X_P3;
        NumericTextBox txt_X_N;
        NumericTextBox txt_Y_P1;
        NumericTextBox txt_Y_P2;
        NumericTextBox txt_Y_P3;
        NumericTextBox txt_Y_N;

        /// <summary>
        /// Read-only display of GetCliffFactor, refreshed on each UpdateDataFromObject.
        /// </summary>
        Label lblCliffFactor;
        NumericTextBox txtCliffFactor;
        /// <summary>
        /// The SizeChanged handler uses grpVoronoiTitle, which only exists after CreateControls, so
        /// that method must run before the panel is first resized.
        /// </summary>
        public PanelPropertyVoronoi()
            : base()
        {
            m_iWidth = 390;
            PropertyPanelId = PropertyPanel_Id.VORONOI;

            this.SizeChanged += new EventHandler(PanelPropertyVoronoi_SizeChanged);
        }
        void PanelPropertyVoronoi_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the group box filling the panel, replacing the 420x120 size that Positioning
            // sets.
            grpVoronoiTitle.Size = this.Size;
        }

        protected override void CreateControls()
        {
            grpVoronoiTitle = new GroupBox();
            grpVoronoiTitle.Text = "Terrain Triangle";
            grpVoronoiTitle.BackColor = System.Drawing.Color.Transparent;

  
            lblZ = new Label();
            lblZ.Text = "Z";
            lblZ.BackColor = System.Drawing.Color.Transparent;
            lblZ.Font = PropertyLabelFont;

            lblX = new Label();
            lblX.Text = "X";
            lblX.BackColor = System.Drawing.Color.Transparent;
            lblX.Font = PropertyLabelFont;

            lblY = new Label();
            lblY.Text = "Y";
            lblY.BackColor = System.Drawing.Color.Transparent;
            lblY.Font = PropertyLabelFont;

            lblZf = new Label();
            lblZf.Text = "Zf";
            lblZf.BackColor = System.Drawing.Color.Transparent;
            lblZf.Font = PropertyLabelFont;

            grpVoronoiTitle.Controls.Add(lblZf);
            grpVoronoiTitle.Controls.Add(lblZ);
            grpVoronoiTitle.Controls.Add(lblX);
            grpVoronoiTitle.Controls.Add(lblY);



          
           
            lblP1 = new Label();
            lblP1.Text = "P1 : ";
            lblP1.BackColor = System.Drawing.Color.Transparent;
            lblP1.Font = PropertyLabelFont;

            lblP2 = new Label();
            lblP2.Text = "P2 : ";
            lblP2.BackColor = System.Drawing.Color.Transparent;
            lblP2.Font = PropertyLabelFont;

            lblP3 = new Label();
            lblP3.Text = "P3 : ";
            lblP3.BackColor = System.Drawing.Color.Transparent;
            lblP3.Font = PropertyLabelFont;


            lblN = new Label();
            lblN.Text = " N : ";
            lblN.BackColor = System.Drawing.Color.Transparent;
            lblN.Font = PropertyLabelFont;

     
          



            grpVoronoiTitle.Controls.Add(lblP1);
            grpVoronoiTitle.Controls.Add(lblP2);
            grpVoronoiTitle.Controls.Add(lblP3);
            grpVoronoiTitle.Controls.Add(lblN);

            // Every box without ReadOnly shares the PropertyChanged handler. The read-only N-row
            // boxes and the cliff-factor box get no handler and only display values computed by
            // the triangle.
            txtHeightP1 = new NumericTextBox();
            txtHeightP1.TextChanged += new EventHandler(PropertyChanged);
            txtHeightP2 = new NumericTextBox();
            txtHeightP2.TextChanged += new EventHandler(PropertyChanged);
            txtHeightP3 = new NumericTextBox();
            txtHeightP3.TextChanged += new EventHandler(PropertyChanged);
            txtHeightN = new NumericTextBox();
            txtHeightN.ReadOnly = true;

            txtOriginalHeightP1 = new NumericTextBox();
            txtOriginalHeightP1.TextChanged += new EventHandler(PropertyChanged);
            txtOriginalHeightP2 = new NumericTextBox();
            txtOriginalHeightP2.TextChanged += new EventHandler(PropertyChanged);
            txtOriginalHeightP3 = new NumericTextBox();
            txtOriginalHeightP3.TextChanged += new EventHandler(PropertyChanged);
        
            grpVoronoiTitle.Controls.Add(txtHeightP1);
            grpVoronoiTitle.Controls.Add(txtHeightP2);
            grpVoronoiTitle.Controls.Add(txtHeightP3);
            grpVoronoiTitle.Controls.Add(txtHeightN);

            grpVoronoiTitle.Controls.Add(txtOriginalHeightP1);
            grpVoronoiTitle.Controls.Add(txtOriginalHeightP2);
            grpVoronoiTitle.Controls.Add(txtOriginalHeightP3);

            txt_X_P1 = new NumericTextBox();
            txt_X_P1.TextChanged += new EventHandler(PropertyChanged);
            txt_X_P2 = new NumericTextBox();
            txt_X_P2.TextChanged += new EventHandler(PropertyChanged);
            txt_X_P3 = new NumericTextBox();
            txt_X_P3.TextChanged += new EventHandler(PropertyChanged);
            txt_X_N = new NumericTextBox();
            txt_X_N.ReadOnly = true;
            txt_Y_P1 = new NumericTextBox();
            txt_Y_P1.TextChanged += new EventHandler(PropertyChanged);
            txt_Y_P2 = new NumericTextBox();
            txt_Y_P2.TextChanged += new EventHandler(PropertyChanged);
            txt_Y_P3 = new NumericTextBox();
            txt_Y_P3.TextChanged += new EventHandler(PropertyChanged);
            txt_Y_N = new NumericTextBox();
            txt_Y_N.ReadOnly = true;

            grpVoronoiTitle.Controls.Add(txt_X_P1);
            grpVoronoiTitle.Controls.Add(txt_X_P2);
            grpVoronoiTitle.Controls.Add(txt_X_P3);
            grpVoronoiTitle.Controls.Add(txt_X_N);
            grpVoronoiTitle.Controls.Add(txt_Y_P1);
            grpVoronoiTitle.Controls.Add(txt_Y_P2);
            grpVoronoiTitle.Controls.Add(txt_Y_P3);
            grpVoronoiTitle.Controls.Add(txt_Y_N);



            lblCliffFactor = new Label();
            lblCliffFactor.Text = "Cliff Factor : ";
            lblCliffFactor.BackColor = System.Drawing.Color.Transparent;
            lblCliffFactor.Font = PropertyLabelFont;

            txtCliffFactor = new NumericTextBox();
            txtCliffFactor.ReadOnly = true;

            grpVoronoiTitle.Controls.Add(lblCliffFactor);
            grpVoronoiTitle.Controls.Add(txtCliffFactor);


            this.Controls.Add(grpVoronoiTitle);
            Positioning();
        }

        /// <summary>
        /// Writes the panel into the triangle, then redraws. The redraw also runs when
        /// UpdateDataToObject returns early, such as during loading.
        /// </summary>
        void PropertyChanged(object sender, EventArgs e)
        {
            UpdateDataToObject();
            RedrawMap();
        }


        /// <summary>
        /// Lays out the grid row by row. y starts at 20 and steps by 20, and each box begins 10
        /// pixels after the previous box's right edge. With a row label 20 wide, the 60-wide boxes
        /// start at x 30, 100, 170 and 240, so Z heads the original height and Zf heads the height.
        /// Boxes sit at y - 2 so their text lines up with the row label.
        /// </summary>
        void Positioning()
        {
            grpVoronoiTitle.Size = new Size(420, 120);
            grpVoronoiTitle.Location = new Point(0, 0);

            int y = 20;

            lblX.Location = new Point(30, y);
            lblX.Size = new Size(40, 18);

            lblY.Location = new Point(100, y);
            lblY.Size = new Size(20, 18);

            lblZ.Location = new Point(170, y);
            lblZ.Size = new Size(20, 18);

            lblZf.Location = new Point(240, y);
            lblZf.Size = new Size(20, 18);

            y += 20;


            lblP1.Location = new Point(10, y);
            lblP1.Size = new Size(20, 18);

            txt_X_P1.Location = new Point(lblP1.Width + 10, y-2);
            txt_X_P1.Size = new Size(60,70);

            txt_Y_P1.Location = new Point(txt_X_P1.Location.X + txt_X_P1.Width + 10, y-2);
            txt_Y_P1.Size = new Size(60,70);

            txtOriginalHeightP1.Location = new Point(txt_Y_P1.Location.X + txt_Y_P1.Width + 10, y-2);
            txtOriginalHeightP1.Size = new Size(60,70);

            txtHeightP1.Location = new Point(txtOriginalHeightP1.Location.X + txtOriginalHeightP1.Width + 10, y - 2);
            txtHeightP1.Size = new Size(60, 70);

            y += 20;
            lblP2.Location = new Point(10, y);
            lblP2.Size = new Size(20, 18);

            txt_X_P2.Location = new Point(lblP2.Width + 10, y - 2);
            txt_X_P2.Size = new Size(60, 70);

            txt_Y_P2.Location = new Point(txt_X_P2.Location.X + txt_X_P2.Width + 10, y - 2);
            txt_Y_P2.Size = new Size(60, 70);

            txtOriginalHeightP2.Location = new Point(txt_Y_P2.Location.X + txt_Y_P2.Width + 10, y - 2);
            txtOriginalHeightP2.Size = new Size(60, 70);

            txtHeightP2.Location = new Point(txtOriginalHeightP1.Location.X + txtOriginalHeightP1.Width + 10, y - 2);
            txtHeightP2.Size = new Size(60, 70);

            y += 20;
            lblP3.Location = new Point(10, y);
            lblP3.Size = new Size(20, 18);

            txt_X_P3.Location = new Point(lblP3.Width + 10, y - 2);
            txt_X_P3.Size = new Size(60, 70);

            txt_Y_P3.Location = new Point(txt_X_P3.Location.X + txt_X_P3.Width + 10, y - 2);
            txt_Y_P3.Size = new Size(60, 70);

            txtOriginalHeightP3.Location = new Point(txt_Y_P3.Location.X + txt_Y_P3.Width + 10, y - 2);
            txtOriginalHeightP3.Size = new Size(60, 70);

            txtHeightP3.Location = new Point(txtOriginalHeightP3.Location.X + txtOriginalHeightP3.Width + 10, y - 2);
            txtHeightP3.Size = new Size(60, 70);

            y += 20;
            lblN.Location = new Point(10, y);
            lblN.Size = new Size(20, 18);

            // The N row puts its height box first at x 30, then X at 100 and Y at 170.
            txtHeightN.Location = new Point(lblN.Width + 10, y - 2);
            txtHeightN.Size = new Size(60, 70);

            txt_X_N.Location = new Point(txtHeightN.Location.X + txtHeightN.Width + 10, y - 2);
            txt_X_N.Size = new Size(60, 70);

            txt_Y_N.Location = new Point(txt_X_N.Location.X + txt_X_N.Width + 10, y - 2);
            txt_Y_N.Size = new Size(60, 70);


            // y restarts at 20 for a separate column at x 310. That column lies right of the last
            // grid column, which ends at 240 + 60 = 300.
            y = 20;

            lblCliffFactor.Location = new Point(310, y-2);
            lblCliffFactor.Size = new Size(90, 20);

            y += 20;
            txtCliffFactor.Location = new Point(310, y-2);
            txtCliffFactor.Size = new Size(60, 20);
        }


        /// <summary>
        /// Returns the reference cast to VoronoiTriangle, or null when there is no reference or it
        /// has another type. Callers treat null as nothing to edit.
        /// </summary>
        VoronoiTriangle GetObject()
        {
            if (m_pObjReference == null)
                return null;

            if (m_pObjReference is VoronoiTriangle)
                return (VoronoiTriangle)m_pObjReference;

            return null;
        }

        /// <summary>
        /// Only the three corner OriginalHeight values are copied, read through
        /// NumericTextBox.GetValue. The m_bLoading guard keeps the TextChanged events raised during
        /// UpdateDataFromObject from writing half-loaded values. The base class update runs after
        /// the corner heights are set.
        /// </summary>
        protected override void UpdateDataToObject()
        {
            VoronoiTriangle pObj = GetObject();         
            if (pObj == null)
                return;

            if (m_bLoading)
                return;

            pObj.p1.OriginalHeight = txtOriginalHeightP1.GetValue();
            pObj.p2.OriginalHeight = txtOriginalHeightP2.GetValue();
            pObj.p3.OriginalHeight = txtOriginalHeightP3.GetValue();
            base.UpdateDataToObject();
        }
        /// <summary>
        /// Fills every box from the triangle. It shows each corner's Height and OriginalHeight, its
        /// coordinates through GetX1 and GetY1, N's X and Y, GetNormalHeight and GetCliffFactor.
        /// All values are converted with ToString. m_bLoading is held for the whole fill because
        /// each Text assignment raises TextChanged on the editable boxes.
        /// </summary>
        public override void UpdateDataFromObject()
        {
            VoronoiTriangle pObj = GetObject();
            if (pObj == null)
                return;


            m_bLoading = true;

            txtHeightP1.Text = pObj.p1.Height.ToString();
            txtHeightP2.Text = pObj.p2.Height.ToString();
            txtHeightP3.Text = pObj.p3.Height.ToString();

            txtOriginalHeightP1.Text = pObj.p1.OriginalHeight.ToString();
            txtOriginalHeightP2.Text = pObj.p2.OriginalHeight.ToString();
            txtOriginalHeightP3.Text = pObj.p3.OriginalHeight.ToString();

            txt_X_P1.Text = pObj.p1.GetX1().ToString();
            txt_X_P2.Text = pObj.p2.GetX1().ToString();
            txt_X_P3.Text = pObj.p3.GetX1().ToString();

            txt_Y_P1.Text = pObj.p1.GetY1().ToString();
            txt_Y_P2.Text = pObj.p2.GetY1().ToString();
            txt_Y_P3.Text = pObj.p3.GetY1().ToString();

            txt_X_N.Text = pObj.N.X.ToString();
            txt_Y_N.Text = pObj.N.Y.ToString();

            txtHeightN.Text = pObj.GetNormalHeight().ToString();
            txtCliffFactor.Text = pObj.GetCliffFactor().ToString();
            // Cleared before Positioning, which only moves and sizes controls and changes no text,
            // so it raises no TextChanged events.
            m_bLoading = false;

            // Applies the fixed grid layout again after each load.
            Positioning();
        }
    }
}
