/*
 * Edits the grid object that the property panel currently points to. It builds a group box of
 * labelled inputs for style, colour, cell size and border thickness, and fills them from the
 * object in UpdateDataFromObject. Whenever any input changes, UpdateDataToObject writes the values
 * back and the map is redrawn. The m_bLoading flag, set during loading, stops the change handlers
 * (which fire as the inputs are filled in) from writing half-loaded values back to the object.
 * When no grid is referenced, the inputs are reset and disabled.
 */
using FantasyMaps.DrawingClasses;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps
{
    internal class PanelPropertyGrid : PanelPropertySet
    {
        private GroupBox grpGridTitle;
        private Label lblGridType;
        private Label lblGridColor;
        private Label lblGridSize;
        private Label lblGridLineSize;
        private ComboBox cmbGridStyle;
        private PanelChooseColor pnlColorChoose;
        private NumericTextBox txtGridSize;
        private NumericTextBox txtGridLineSize;
        
        public PanelPropertyGrid()
        {
            m_iWidth = 200;
            this.PropertyPanelId = PropertyPanel_Id.GRID;
            // Keeps the group box filling the panel after each resize, since Positioning only
            // sizes it once when the controls are created.
            this.SizeChanged += PanelPropertyGrid_SizeChanged;
        }

        private void PanelPropertyGrid_SizeChanged(object sender, EventArgs e)
        {
            grpGridTitle.Size = this.Size;
        }

        protected override void CreateControls()
        {
            {
                grpGridTitle = new GroupBox();
                grpGridTitle.Text = "Grid Configuration";
                grpGridTitle.BackColor = Color.Transparent;

                lblGridType = new Label();
                lblGridType.Text = "Type : ";
                lblGridType.BackColor = Color.Transparent;
                lblGridType.Font = PropertyLabelFont;

                lblGridColor = new Label();
                lblGridColor.Text = "Color : ";
                lblGridColor.BackColor = Color.Transparent;
                lblGridColor.Font = PropertyLabelFont;

                lblGridLineSize = new Label();
                lblGridLineSize.Text = "Border : ";
                lblGridLineSize.BackColor = Color.Transparent;
                lblGridLineSize.Font = PropertyLabelFont;

                lblGridSize = new Label();
                lblGridSize.Text = "Size : ";
                lblGridSize.BackColor = Color.Transparent;
                lblGridSize.Font = PropertyLabelFont;

                // Item order must match D_Grid.GridStyle, because the selected index is cast
                // straight to that enum when saving, and the enum value is used as the index when
                // loading.
                cmbGridStyle = new ComboBox();
                cmbGridStyle.Items.Clear();
                cmbGridStyle.Items.Add("Square");
                cmbGridStyle.Items.Add("Exagonal");
                cmbGridStyle.DropDownStyle = ComboBoxStyle.DropDownList;
                cmbGridStyle.SelectedIndexChanged += PropertieChanged;

                // The colour panel calls back with no arguments, so GridColorChanged adapts it to
                // the change handler the other inputs use.
                pnlColorChoose = new PanelChooseColor(GridColorChanged);
                pnlColorChoose.SetMonoColor();
                
                txtGridSize = new NumericTextBox();
                txtGridSize.TextChanged += PropertieChanged;

                txtGridLineSize = new NumericTextBox();
                txtGridLineSize.TextChanged += PropertieChanged;

                grpGridTitle.Controls.Add(lblGridType);
                grpGridTitle.Controls.Add(lblGridColor);
                grpGridTitle.Controls.Add(lblGridSize);
                grpGridTitle.Controls.Add(lblGridLineSize);
                grpGridTitle.Controls.Add(cmbGridStyle);
                grpGridTitle.Controls.Add(pnlColorChoose);
                grpGridTitle.Controls.Add(txtGridLineSize);
                grpGridTitle.Controls.Add(txtGridSize);

                Controls.Add(grpGridTitle);
            }

            Positioning();

        }

        private void GridColorChanged()
        {
            PropertieChanged(null, null);
        }
        /// <summary>
        /// Fixed layout: labels sit in a 60 px column at x 10 and inputs at x 70, one row every 20
        /// px from y 20, so each label shares a row with its input.
        /// </summary>
        private void Positioning()
        {
            grpGridTitle.Size = this.Size;

            lblGridType.Location = new Point(10, 20);
            lblGridType.Size = new Size(60, 20);

            lblGridColor.Location = new Point(10, 40);
            lblGridColor.Size = new Size(60, 20);

            lblGridSize.Location = new Point(10, 60);
            lblGridSize.Size = new Size(60, 20);

            lblGridLineSize.Location = new Point(10, 80);
            lblGridLineSize.Size = new Size(60, 20);

            cmbGridStyle.Location = new Point(70, 20);
            cmbGridStyle.Size = new Size(100, 20);

            pnlColorChoose.Location = new Point(70, 40);
            pnlColorChoose.Size = new Size(100, 20);

            txtGridSize.Location = new Point(70, 60);
            txtGridSize.Size = new Size(40, 20);

            txtGridLineSize.Location = new Point(70, 80);
            txtGridLineSize.Size = new Size(40, 20);
        }

        /// <summary>
        /// Shared handler for every input: it saves all current values to the grid, not only the
        /// changed one, then redraws so the map shows them.
        /// </summary>
        private void PropertieChanged(object sender, EventArgs e)
        {
            UpdateDataToObject();
            this.RedrawMap();
        }

        /// <summary>
        /// Returns the referenced object only when it is a D_Grid or derives from it; any other
        /// object, or none, gives null, and the load and save paths then treat the panel as empty.
        /// </summary>
        private D_Grid GetGrid()
        {
            if (m_pObjReference == null)
                return null;

            if (m_pObjReference is D_Grid)
                return ((D_Grid)m_pObjReference);

            return null;
        }
        protected override void UpdateDataToObject()
        {
            D_Grid pGrid = GetGrid();
            if (pGrid == null)
                return;
            // Skipped while UpdateDataFromObject fills the inputs; otherwise each assignment there
            // would save a partly loaded set of values.
            if (m_bLoading)
                return;
            base.UpdateDataToObject();
            // All four values go to the grid in one call, and the style cast depends on the combo
            // item order.
            pGrid.CompleteSetGridData(this.pnlColorChoose.GetColorStart(), txtGridSize.GetValue(), txtGridLineSize.GetValue(), (D_Grid.GridStyle)this.cmbGridStyle.SelectedIndex);

        }

        public override void UpdateDataFromObject()
        {
            D_Grid pGrid = GetGrid();
            // Set before any input is touched, because setting Text or SelectedIndex raises the
            // change handlers.
            m_bLoading = true;
            if (pGrid == null)
            {
                pnlColorChoose.SetColor(Color.Black);
                pnlColorChoose.Enabled = false;
                txtGridSize.Text = "";
                txtGridLineSize.Text = "";

                txtGridSize.Enabled = false;
                txtGridLineSize.Enabled = false;
                // Index 0 is still selected so the disabled combo shows a value.
                cmbGridStyle.SelectedIndex = 0;
                cmbGridStyle.Enabled = false;

                m_bLoading = false;
                return;
            }
            
            // Compares the exact runtime type, so the controls are disabled only when the object's
            // type is exactly D_Group, not a type derived from it.
            bool bIsGroup = (pGrid.GetType() == typeof(D_Group));
            
            grpGridTitle.Enabled = !bIsGroup;
            pnlColorChoose.Enabled = !bIsGroup;
            txtGridSize.Enabled = !bIsGroup;
            txtGridLineSize.Enabled = !bIsGroup;
            cmbGridStyle.Enabled = !bIsGroup;

            pnlColorChoose.SetColorStart(pGrid.GetBorderColorStart());
            // GridSize and BorderThickness are shown as plain text through string concatenation.
            txtGridSize.Text = pGrid.GridSize + "";
            cmbGridStyle.SelectedIndex =(int) pGrid.GetGridStyle();
            txtGridLineSize.Text = pGrid.BorderThickness + "";
            m_bLoading = false;
        }
    }
}
