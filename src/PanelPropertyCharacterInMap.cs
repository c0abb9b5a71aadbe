/*
 * Edits a CharacterInMap chosen on the map: its name, two status values each with a maximum, an
 * aura radius and colour, and four state flags. UpdateDataFromObject copies the object into the
 * controls while m_bLoading is set, so the change events those assignments raise are not written
 * back. When no character is referenced, it blanks the fields and disables the text boxes and the
 * colour chooser. A later user edit goes through PropertieChanged, which writes every control back
 * with UpdateDataToObject, redraws the map, re-runs the layout and refreshes the layer tree.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FantasyMaps;
using FantasyMaps.MapClasses;
using FantasyMaps.GameSession;

namespace FantasyMaps
{
    /// <summary>
    /// The SizeChanged handler and Positioning both use controls built in CreateControls, so that
    /// method has to have run before either is reached.
    /// </summary>
    class PanelPropertyCharacterInMap : PanelPropertySet
    {
        private GroupBox grpCharacterTitle;

        private Label lblCharName;
        private Label lblValue1;
        private Label lblValue2;
        private Label lblAura;
        private Label lblSlash1;
        private Label lblSlash2;

        private PanelChooseColor pnlAuraColorChoose;

        private TextBox txtName;
        private NumericTextBox txtValue1;
        private NumericTextBox txtValue2;
        private NumericTextBox txtValue1Max;
        private NumericTextBox txtValue2Max;
        private NumericTextBox txtAura;

        private CheckBox chkInvisible;
        private CheckBox chkBlocked;
        private CheckBox chkSleeping;
        private CheckBox chkDeath;

        public PanelPropertyCharacterInMap()
        {
            // Sets the base-class width value and the id that marks this panel as the
            // character-in-map editor.
            m_iWidth = 300;
            PropertyPanelId = PropertyPanel_Id.CHAR_IN_MAP;

            // Keeps the group box the same size as the panel whenever the panel is resized.
            this.SizeChanged += new System.EventHandler(this.PanelPropertyCharacterInMap_SizeChanged);
        }

        private void PanelPropertyCharacterInMap_SizeChanged(System.Object sender, System.EventArgs e)
        {
            grpCharacterTitle.Size = this.Size;
        }

        protected override void CreateControls()
        {
            grpCharacterTitle = new GroupBox();
            grpCharacterTitle.Text = "Character In Map";
            grpCharacterTitle.BackColor = Color.Transparent;

            lblCharName = new Label();
            lblCharName.Text = "Name : ";
            lblCharName.BackColor = Color.Transparent;
            lblCharName.Font = PropertyLabelFont;

            lblValue1 = new Label();
            lblValue1.Text = "Value 1 : ";
            lblValue1.BackColor = Color.Transparent;
            lblValue1.Font = PropertyLabelFont;
            
            lblValue2 = new Label();
            lblValue2.Text = "Value 2 : ";
            lblValue2.BackColor = Color.Transparent;
            lblValue2.Font = PropertyLabelFont;
            
            lblAura = new Label();
            lblAura.Text = "Aura : ";
            lblAura.BackColor = Color.Transparent;
            lblAura.Font = PropertyLabelFont;

            lblSlash1 = new Label();
            lblSlash1.Text = "/";
            lblSlash1.BackColor = Color.Transparent;
            lblSlash1.Font = PropertyLabelFont;
         

            lblSlash2 = new Label();
            lblSlash2.Text = "/";
            lblSlash2.BackColor = Color.Transparent;
            lblSlash2.Font = PropertyLabelFont;

            // The colour chooser reports a change through a parameterless callback rather than an
            // EventHandler, so RoundedBorderChanged adapts it to PropertieChanged.
            pnlAuraColorChoose = new PanelChooseColor(RoundedBorderChanged);

            txtName = new TextBox();
            // Every text box and check box shares the one PropertieChanged handler, so any single
            // edit writes the whole set of values back to the object.
            txtName.TextChanged += PropertieChanged;
            txtValue1 = new NumericTextBox();
            txtValue1.TextChanged += PropertieChanged;
            txtValue2 = new NumericTextBox();
            txtValue2.TextChanged += PropertieChanged;

            txtAura = new NumericTextBox();
            txtAura.TextChanged += PropertieChanged;

            txtValue1Max = new NumericTextBox();
            txtValue1Max.TextChanged += PropertieChanged;
            txtValue2Max = new NumericTextBox();
            txtValue2Max.TextChanged += PropertieChanged;

            chkInvisible = new CheckBox();
            chkInvisible.Text = "Invisible";
            chkInvisible.CheckedChanged += PropertieChanged;

            chkBlocked = new CheckBox();
            chkBlocked.Text = "Blocked";
            chkBlocked.CheckedChanged += PropertieChanged;

            chkSleeping = new CheckBox();
            chkSleeping.Text = "Sleeping";
            chkSleeping.CheckedChanged += PropertieChanged;

            chkDeath = new CheckBox();
            chkDeath.Text = "Dead";
            chkDeath.CheckedChanged += PropertieChanged;


            grpCharacterTitle.Controls.Add(lblCharName);
            grpCharacterTitle.Controls.Add(lblValue1);
            grpCharacterTitle.Controls.Add(lblValue2);
            grpCharacterTitle.Controls.Add(lblAura);
            grpCharacterTitle.Controls.Add(lblSlash1);
            grpCharacterTitle.Controls.Add(lblSlash2);

            grpCharacterTitle.Controls.Add(pnlAuraColorChoose);


            grpCharacterTitle.Controls.Add(txtName);
            grpCharacterTitle.Controls.Add(txtValue1);
            grpCharacterTitle.Controls.Add(txtValue2);
            grpCharacterTitle.Controls.Add(txtAura);
            grpCharacterTitle.Controls.Add(txtValue1Max);
            grpCharacterTitle.Controls.Add(txtValue2Max);
            
            grpCharacterTitle.Controls.Add(chkInvisible);
            grpCharacterTitle.Controls.Add(chkBlocked);
            grpCharacterTitle.Controls.Add(chkSleeping);
            grpCharacterTitle.Controls.Add(chkDeath);

            this.Controls.Add(grpCharacterTitle);

            // Layout is applied only after every child has been created, because Positioning sets
            // the location of each one.
            Positioning();
        }

        private void Positioning()
        {
            // Labels sit 2 pixels lower than the text box on the same row; with rows 20 pixels
            // apart, the Value 1 label is at y=42 and its box at y=40.
            int delta = 2;

            grpCharacterTitle.Size = this.Size;
            lblCharName.Location = new Point(10, 20+delta);
            lblCharName.Size = new Size(60, 20);

            lblValue1.Location = new Point(10,40+delta);
            lblValue1.Size = new Size(60, 20);
            
            lblValue2.Location = new Point(10,60+delta);
            lblValue2.Size = new Size(60, 20);

            lblAura.Location = new Point(10,80+delta);
            lblAura.Size = new Size(60, 20);

            // The slash labels at x=130 sit between the current-value box (x 80 to 120) and the
            // maximum box at x=150, so each of the Value 1 and Value 2 rows reads as current /
            // max.
            lblSlash1.Location = new Point(130, 40+delta);
            lblSlash1.Size = new Size(10, 10);
            lblSlash2.Location = new Point(130, 60+delta);
            lblSlash2.Size = new Size(10, 10);


            txtName.Location = new Point(80, 20);
            txtName.Size = new Size(120, 20);
            
            txtValue1.Location = new Point(80, 40);
            txtValue1.Size = new Size(40, 20);

            txtValue2.Location = new Point(80, 60);
            txtValue2.Size = new Size(40, 40);

            txtAura.Location = new Point(80, 80);
            txtAura.Size = new Size(40, 40);

            // On the Aura row the colour chooser takes the column the slashes use on the rows
            // above.
            pnlAuraColorChoose.Location = new Point(130, 80);
            pnlAuraColorChoose.Size = new Size(30, 20);

            txtValue1Max.Location = new Point(150, 40);
            txtValue1Max.Size = new Size(40, 20);

            txtValue2Max.Location = new Point(150, 60);
            txtValue2Max.Size = new Size(40, 20);


            // The four flags form a second column at x=220, one on each of the four 20-pixel rows.
            chkInvisible.Location = new Point(220, 20);

            chkBlocked.Location = new Point(220,40);

            chkSleeping.Location = new Point(220,60);

            chkDeath.Location = new Point(220,80);
        }

        private void RoundedBorderChanged()
        {
            // Passes null sender and args, which PropertieChanged does not read.
            PropertieChanged(null, null);
        }

        private void PropertieChanged(System.Object sender, System.EventArgs e)
        {
            // Skips events raised while UpdateDataFromObject fills the controls. Without this
            // guard, setting the first text box would write the other, not yet loaded, controls
            // into the object.
            if (m_bLoading)
                return;
            UpdateDataToObject();
            RedrawMap();
            // Layout is reapplied after every edit, not only when the panel is created.
            Positioning();
            UpdateTreeLayerPanel();
        }

        private CharacterInMap GetObject()
        {
            // Returns null both when nothing is referenced and when the reference is some other
            // type, so callers treat both cases as nothing to edit.
            if (m_pObjReference == null) return null;
            if (m_pObjReference is CharacterInMap)
            {
                return (CharacterInMap)m_pObjReference;
            }
            return null;
        }

        protected override void UpdateDataToObject()
        {
            CharacterInMap pObject = GetObject();
            if (pObject == null) return;
            // Repeats the loading guard so a direct call made during a load also writes nothing.
            if (m_bLoading) return;

            // The base class's fields are written first, then the character-specific ones.
            base.UpdateDataToObject();
            pObject.SetName(txtName.Text);
            pObject.Status1 = txtValue1.GetValue();
            pObject.Status2 = txtValue2.GetValue();
            pObject.AuraRadius = txtAura.GetValue();
            
            pObject.AuraColor = pnlAuraColorChoose.GetColor();

            pObject.Status1Max = txtValue1Max.GetValue();
            pObject.Status2Max = txtValue2Max.GetValue();

            pObject.ChrInvisible = chkInvisible.Checked;
            pObject.ChrDead = chkDeath.Checked;
            pObject.ChrBlocked = chkBlocked.Checked;
            pObject.ChrSleeping = chkSleeping.Checked;
        }

        public override void UpdateDataFromObject()
        {
            CharacterInMap pObject = GetObject();

            // The flag is raised before any control is touched, because each assignment below
            // fires TextChanged or CheckedChanged.
            m_bLoading = true;
            if (pObject == null)
            {
                // With no character, the text fields are reset to empty or "0" and disabled, while
                // the check boxes are only cleared. The check boxes are never disabled in this
                // method.
                pnlAuraColorChoose.SetColor(Color.Black);

                pnlAuraColorChoose.Enabled = false;
                
                txtName.Text = "";
                txtName.Enabled = false;
                
                txtValue1.Text = "0";
                txtValue1.Enabled = false;
                
                txtValue2.Text = "0";
                txtValue2.Enabled = false;
                
                txtAura.Text = "0";
                txtAura.Enabled = false;

                txtValue1Max.Text = "0";
                txtValue1Max.Enabled = false;

                txtValue2Max.Text = "0";
                txtValue2Max.Enabled = false;

                chkInvisible.Checked = false;
                
                chkDeath.Checked = false;
                
                chkBlocked.Checked = false;
                
                chkSleeping.Checked = false;

                // The flag also has to be cleared on this early return; otherwise PropertieChanged
                // would ignore every later edit.
                m_bLoading = false;
                return;
            }
            pnlAuraColorChoose.SetColor(pObject.AuraColor);
            // The colour chooser is enabled for any character, but the text fields are enabled
            // only when Program.IsClient is false, so a client can still change the aura colour
            // and the flags.
            pnlAuraColorChoose.Enabled = true;

            txtName.Text = pObject.GetName();
            txtName.Enabled = !Program.IsClient;

            // Numbers are shown through ToString and read back through NumericTextBox.GetValue in
            // UpdateDataToObject.
            txtValue1.Text = pObject.Status1.ToString();
            txtValue1.Enabled = !Program.IsClient;

            txtValue2.Text = pObject.Status2.ToString();
            txtValue2.Enabled = !Program.IsClient;

            txtAura.Text = pObject.AuraRadius.ToString();
            txtAura.Enabled = !Program.IsClient;

            txtValue1Max.Text = pObject.Status1Max.ToString();
            txtValue1Max.Enabled = !Program.IsClient;

            txtValue2Max.Text = pObject.Status2Max.ToString();
            txtValue2Max.Enabled = !Program.IsClient;

            chkInvisible.Checked = pObject.ChrInvisible;

            chkDeath.Checked = pObject.ChrDead;

            chkBlocked.Checked = pObject.ChrBlocked;

            chkSleeping.Checked = pObject.ChrSleeping;
            
            // Cleared only after every control holds the object's values, so the next user change
            // writes a consistent set.
            m_bLoading = false;
        }
    }
}
