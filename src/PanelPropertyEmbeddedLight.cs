/*
 * Lets the user attach a light to the referenced object, or remove or select a light already
 * attached to it. Three check boxes drawn as buttons choose a circle, rectangle or cone light, and
 * each click handler unchecks the other two. InsertingMode reports whether a shape is chosen,
 * CreateNewObject builds the matching light object, and OnEndInsertion clears the choice.
 * UpdateDataFromObject shows the add buttons when the object has no embedded object, and shows
 * Remove and Select when it has one.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FantasyMaps;
using FantasyMaps.DrawingClasses;
using FantasyMaps.GameSession;
using FantasyMaps.MapClasses;
using FantasyMaps.Lights;

namespace FantasyMaps
{
    class PanelPropertyEmbeddedLight : PanelPropertySet
    {
        private GroupBox grpEmbeddedLight;

        private CheckBox btnAddCircleLight;
        private CheckBox btnAddRectangleLight;
        private CheckBox btnAddConeLight;
        private Button btnDeleteEmbeddedLight;
        private Button btnSelectEmbeddedLight;

     
        public PanelPropertyEmbeddedLight()
        {
            m_iWidth = 300;
            PropertyPanelId = PropertyPanel_Id.EMB_LIGHT;

            this.SizeChanged += new System.EventHandler(this.PanelPropertyEmbeddedLight_SizeChanged);
        }

        private void PanelPropertyEmbeddedLight_SizeChanged(System.Object sender, System.EventArgs e)
        {
            grpEmbeddedLight.Size = this.Size;
        }

        protected override void CreateControls()
        {
            grpEmbeddedLight = new GroupBox();
            grpEmbeddedLight.Text = "Create Embedded Light";
            grpEmbeddedLight.BackColor = Color.Transparent;

            btnAddCircleLight = new CheckBox();
            // Appearance.Button draws the check box as a push button that stays pressed while
            // Checked. Clicking it again unchecks it, which leaves no shape chosen.
            btnAddCircleLight.Appearance = Appearance.Button;
            btnAddCircleLight.BackColor = Color.White;
            btnAddCircleLight.Size = new Size(50, 50);
            // The icon is scaled to 35 by 35 inside the 50 by 50 button.
            btnAddCircleLight.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_CIRCLE), new Size(35, 35));
            btnAddCircleLight.Click += new System.EventHandler(btnAddCircleLight_Click);

            btnAddConeLight = new CheckBox();
            btnAddConeLight.Appearance = Appearance.Button;
            btnAddConeLight.BackColor = Color.White;
            btnAddConeLight.Size = new Size(50, 50);
            btnAddConeLight.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_PIE), new Size(35, 35));
            btnAddConeLight.Click += new System.EventHandler(btnAddConeLight_Click);
            
            btnAddRectangleLight = new CheckBox();
            btnAddRectangleLight.Appearance = Appearance.Button;
            btnAddRectangleLight.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_RECTANGLE), new Size(35, 35));
            btnAddRectangleLight.BackColor = Color.White;
            btnAddRectangleLight.Size = new Size(50, 50);
            btnAddRectangleLight.Click += new System.EventHandler(btnAddRectangleLight_Click);

            btnDeleteEmbeddedLight = new Button();
            btnDeleteEmbeddedLight.Text = "Remove";
            btnDeleteEmbeddedLight.FlatStyle = FlatStyle.Standard;
            btnDeleteEmbeddedLight.Click += new System.EventHandler(btnDeleteEmbeddedLight_Click);

            btnSelectEmbeddedLight = new Button();
            btnSelectEmbeddedLight.Text = "Select";
            btnSelectEmbeddedLight.FlatStyle = FlatStyle.Standard;
            btnSelectEmbeddedLight.Click += new System.EventHandler(btnSelectEmbeddedLight_Click);


            grpEmbeddedLight.Controls.Add(btnAddCircleLight);
            grpEmbeddedLight.Controls.Add(btnAddRectangleLight);
            grpEmbeddedLight.Controls.Add(btnAddConeLight);
            grpEmbeddedLight.Controls.Add(btnDeleteEmbeddedLight);
            grpEmbeddedLight.Controls.Add(btnSelectEmbeddedLight);
            
            this.Controls.Add(grpEmbeddedLight);

            Positioning();
        }

        private void btnAddRectangleLight_Click(System.Object sender, System.EventArgs e)
        {
            // Unchecking the other two keeps at most one shape chosen. The main form is then asked
            // to reset its toolbox.
            btnAddCircleLight.Checked = false;
            btnAddConeLight.Checked = false;
            Program.MF.ResetToolBox();
        }
        private void btnAddCircleLight_Click(System.Object sender, System.EventArgs e)
        {
            btnAddRectangleLight.Checked = false;
            btnAddConeLight.Checked = false;
            Program.MF.ResetToolBox();
        }
        private void btnAddConeLight_Click(System.Object sender, System.EventArgs e)
        {
            btnAddRectangleLight.Checked = false;
            btnAddCircleLight.Checked = false;
            Program.MF.ResetToolBox();
        }

        private void btnDeleteEmbeddedLight_Click(System.Object sender, System.EventArgs e)
        {
            if ((m_pObjReference == null))
            {
                return;
            }
            Canvas pCanvas = GetCanvasReference();
            if (pCanvas == null)
            {
                return;
            }
            // Nothing happens unless there is a referenced object, a canvas and an embedded object
            // on that reference.
            DrawingObject pEmbeddedObject = m_pObjReference.GetEmbeddedObject();
            if (pEmbeddedObject == null)
            {
                return;
            }
            // After the light is deleted from the canvas, UpdateDataFromObject finds no embedded
            // object and switches the panel back to the add buttons.
            pCanvas.DeleteObject(pEmbeddedObject);
            UpdateDataFromObject();
            UpdateTreeLayerPanel();
            RedrawMap();
        }

        private void btnSelectEmbeddedLight_Click(System.Object sender, System.EventArgs e)
        {
            if ((m_pObjReference == null))
            {
                return;
            }
            Canvas pCanvas = GetCanvasReference();
            if (pCanvas == null)
            {
                return;
            }
            DrawingObject pEmbeddedObject = m_pObjReference.GetEmbeddedObject();
            if (pEmbeddedObject == null)
            {
                return;
            }
            // Moves the selection to the embedded light, then tells the main form that the
            // selection has changed before redrawing.
            pCanvas.SelectObject(pEmbeddedObject, false);
            UpdateDataFromObject();
            UpdateTreeLayerPanel();
            Program.MF.OnChangeSelection();
            RedrawMap();
        }

        private void Positioning()
        {
            // Fixes the group box at 480 by 120 at the origin. The SizeChanged handler later
            // resizes it to the panel size.
            this.grpEmbeddedLight.Size = new Size(480, 120);
            this.grpEmbeddedLight.Location = new Point(0, 0);
            // The add buttons and the Remove/Select pair occupy the same area, starting near x=10
            // to 20 and y=40 to 45. This works because only one of the two sets is visible at a
            // time.
            btnAddRectangleLight.Location = new Point(20,40);
            
            this.btnAddCircleLight.Location = new Point(80, 40);

            this.btnAddConeLight.Location = new Point(140, 40);

            this.btnDeleteEmbeddedLight.Location = new Point(10, 45);
            this.btnSelectEmbeddedLight.Location = new Point(90,45);

        }

        public override void UpdateDataFromObject()
        {
            // With no referenced object this stays false, so the add buttons are hidden and Remove
            // and Select are shown. Their handlers then return at once.
            Boolean bButtonsVisible = false;

            if (m_pObjReference!= null)
            {
                // The add buttons are shown only when the object has no embedded object.
                bButtonsVisible = (m_pObjReference.GetEmbeddedObject() == null);

            }
            btnAddCircleLight.Visible = bButtonsVisible;
            this.btnAddRectangleLight.Visible = bButtonsVisible;
            this.btnAddConeLight.Visible = bButtonsVisible;

            btnDeleteEmbeddedLight.Visible = !bButtonsVisible;
            btnSelectEmbeddedLight.Visible = !bButtonsVisible;
        }

        public override Boolean InsertingMode()
        {
            // True while any shape button is pressed, which tells the caller that the next
            // placement should create a light.
            return (btnAddCircleLight.Checked || btnAddRectangleLight.Checked || btnAddConeLight.Checked);
        }

        public override DrawingObject CreateNewObject()
        {
            // The buttons are checked in the order circle, rectangle, cone. Null is returned when
            // none is checked, for example after OnEndInsertion.
            if (btnAddCircleLight.Checked)
            {
                return new L_Circular();
            }
            if (btnAddRectangleLight.Checked)
            {
                return new L_Rectangular();
            }
            if (btnAddConeLight.Checked)
            {
                return new L_Pie();
            }
            return null;
        }

        /// <summary>
        /// Clears all three choices and refreshes the button sets, so once a light has been placed
        /// the panel shows Remove and Select.
        /// </summary>
        public void OnEndInsertion()
        {
            btnAddCircleLight.Checked = false;
            btnAddRectangleLight.Checked = false;
            btnAddConeLight.Checked = false;
            UpdateDataFromObject();
        }
    }
}
