/*
 * Shows the property editors for the current canvas's selection, grouped in three sections titled
 * Properties, Filters and Embedded Light, with SelectedPanel 0, 1 and 2 choosing among them. Each
 * section is a list of PanelPropertySet children. SetSelectedObject hands the selected layer or
 * object to every child, and UpdatePanelVisibility marks only the chosen section's list as wanted
 * before Positioning_Dinamic lays the shown children out left to right. IsTitleVisible hides the
 * filter and embedded-light sections unless a map has a suitable object selected. Copy and paste
 * buttons at the right edge act on the chosen section, and changes of canvas, section or selection
 * all end in the same visibility pass and repaint.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using FantasyMaps.MapClasses;
using FantasyMaps.Lights;
using System.Drawing.Drawing2D;

namespace FantasyMaps
{
    internal class PanelProperties : GUIPanel_Multiple
    {
        /// <summary>
        /// Besides sitting in the lists below, the embedded-light, coordinates and single-point
        /// editors are reached directly through these fields by the forwarding methods.
        /// </summary>
        private PanelPropertyCoords m_pPanelCoords;
        private PanelPropertyBorder m_pPanelBorders;
        private PanelPropertyGrid m_pPanelGrid;
        private PanelPropertyFill m_pPanelFill;
        private PanelPropertyText m_pPanelText;
        private PanelPropertyLight m_pPanelLight;
        private PanelPropertyEmbeddedLight m_pPanelEmbeddedLight;
        private PanelPropertyCharacterInMap m_pPanelCharInMap;
        private PanelPropertyCharMovement m_pPanelCharMovement;
        private PanelPropertyVoronoi m_pPanelVoronoi;

        private PanelPropertyLayer m_pPanelLayer;
        private PanelPropertyCluster m_pPanelCluster;
        private PanelPropertyReplaceColor m_pPanelRepColor;
        private PanelPropertySinglePoint m_pPanelSinglePoint;
        private PanelPropertyPolyNoise m_pPanelPolyNoise;
        private PanelPropertyPolyRegularize m_pPanelPolyRegularize;
        private PanelPropertyFilters m_pPanelFilters;
        private PanelPropertyTerrainObject m_pPanelTerrainObject;

        private Button btnCopyAttributes;    
        private Button btnPasteAttributes;

        /// <summary>
        /// These lists belong to SelectedPanel 0, 1 and 2 respectively, and their order is the
        /// left-to-right layout order in Positioning_Dinamic.
        /// </summary>
        protected List<PanelPropertySet> m_lPropertyPanels = new List<PanelPropertySet>();
        protected List<PanelPropertySet> m_lFilterPanels = new List<PanelPropertySet>();
        protected List<PanelPropertySet> m_lEmbeddedLightPanels = new List<PanelPropertySet>();

        public PanelProperties()
        {
            m_pPanelCoords = null;
            m_pPanelBorders = null;
            m_pPanelFill = null;
            m_pPanelText = null;
            m_pPanelLight = null;
            m_pPanelEmbeddedLight = null;
            m_pPanelVoronoi = null;

            m_pPanelLayer = null;
            m_pPanelCluster = null;
            m_pPanelRepColor = null;
            m_pPanelSinglePoint = null;
            m_pPanelPolyNoise = null;
            m_pPanelPolyRegularize = null;
            m_pPanelFilters = null;
            m_pPanelTerrainObject = null;
            m_pPanelCharInMap = null;
            m_pPanelCharMovement = null;
            // The nulls above are all replaced by CreateControls, which builds every editor before
            // the section titles are added.
            this.Resize += PanelProperties_Resize;
            this.BringToFront();
            CreateControls();
            AddTitle("Properties", 160);
            AddTitle("Filters", 160);
            AddTitle("Embedded Light", 160);
        }

        protected override void OnChangeCanvas()
        {
            if(m_oCurrentCanvas == null)
            {
                // A missing canvas clears the selection in every editor, so none keeps showing the
                // previous canvas's object.
                SetSelectedObject(null);
            }
            else
            {
                SetSelectedObject(m_oCurrentCanvas.GetSelectedObject());
            }
            // The section is reset after SetSelectedObject has already run UpdatePanelVisibility,
            // so the visibility pass is repeated for the reset index to take effect.
            SelectedPanel = 0;
            UpdatePanelVisibility();
            this.Invalidate();
        }

        private void CreateControls()
        {
            m_pPanelCoords = new PanelPropertyCoords();
            m_pPanelBorders = new PanelPropertyBorder();
            m_pPanelGrid = new PanelPropertyGrid();
            m_pPanelFill = new PanelPropertyFill();
            m_pPanelText = new PanelPropertyText();
            m_pPanelFilters = new PanelPropertyFilters();
            m_pPanelLight = new PanelPropertyLight();
            m_pPanelEmbeddedLight = new PanelPropertyEmbeddedLight();
            m_pPanelVoronoi = new PanelPropertyVoronoi();
            m_pPanelLayer = new PanelPropertyLayer();
            m_pPanelCluster = new PanelPropertyCluster();
            m_pPanelRepColor = new PanelPropertyReplaceColor();
            m_pPanelSinglePoint = new PanelPropertySinglePoint();
            m_pPanelPolyNoise = new PanelPropertyPolyNoise();
            m_pPanelPolyRegularize = new PanelPropertyPolyRegularize();
            m_pPanelTerrainObject = new PanelPropertyTerrainObject();
            m_pPanelCharInMap = new PanelPropertyCharacterInMap();
            m_pPanelCharMovement = new PanelPropertyCharMovement();

            // Each editor goes into exactly one list, and the embedded-light editor sits only in
            // its own list, not among the property editors. All of them are added to Controls
            // once; later section changes only toggle visibility.
            m_lEmbeddedLightPanels.Clear();
            m_lEmbeddedLightPanels.Add(m_pPanelEmbeddedLight);
            m_lFilterPanels.Clear();
            m_lFilterPanels.Add(m_pPanelFilters);

            m_lPropertyPanels.Clear();
            m_lPropertyPanels.Add(m_pPanelCoords);
            m_lPropertyPanels.Add(m_pPanelBorders);
            m_lPropertyPanels.Add(m_pPanelGrid);
            m_lPropertyPanels.Add(m_pPanelFill);
            m_lPropertyPanels.Add(m_pPanelText);
            m_lPropertyPanels.Add(m_pPanelLight);
            m_lPropertyPanels.Add(m_pPanelVoronoi);
            m_lPropertyPanels.Add(m_pPanelLayer);
            m_lPropertyPanels.Add(m_pPanelCluster);
            m_lPropertyPanels.Add(m_pPanelRepColor);
            m_lPropertyPanels.Add(m_pPanelSinglePoint);
            m_lPropertyPanels.Add(m_pPanelPolyNoise);
            m_lPropertyPanels.Add(m_pPanelPolyRegularize);
            m_lPropertyPanels.Add(m_pPanelTerrainObject);
            m_lPropertyPanels.Add(m_pPanelCharInMap);
            m_lPropertyPanels.Add(m_pPanelCharMovement);

            foreach (PanelPropertySet panel in m_lPropertyPanels)
            {
                this.Controls.Add(panel);
            }
            foreach (PanelPropertySet panel in m_lFilterPanels)
            {
                this.Controls.Add(panel);
            }
            foreach (PanelPropertySet panel in m_lEmbeddedLightPanels)
            {
                this.Controls.Add(panel);
            }

            btnCopyAttributes = new Button();
            // Icons are scaled to 25x25 inside buttons that Positioning sizes to 30x30.
            // Positioning runs only on Resize, so until then the buttons keep their default
            // bounds.
            btnCopyAttributes.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_COPYF), new Size(25, 25));
            btnCopyAttributes.FlatStyle = FlatStyle.Flat;
            btnCopyAttributes.Click += btnCopyAttributes_Click;

            btnPasteAttributes = new Button();
            btnPasteAttributes.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_PASTEF), new Size(25, 25));
            btnPasteAttributes.FlatStyle = FlatStyle.Flat;
            btnPasteAttributes.Click += btnPasteAttributes_Click;

           this.Controls.Add(btnCopyAttributes);
           this.Controls.Add(btnPasteAttributes);

           UpdatePanelVisibility();
        }

        /// <summary>
        /// These three methods forward to the embedded-light editor; this panel keeps no insertion
        /// state of its own.
        /// </summary>
        public void OnEndInsertion()
        {
            m_pPanelEmbeddedLight.OnEndInsertion();
        }
        public bool InsertingMode()
        {
            return m_pPanelEmbeddedLight.InsertingMode();
        }
        public DrawingObject CreateNewObject()
        {
            return m_pPanelEmbeddedLight.CreateNewObject();
        }
        private void PanelProperties_Resize(object sender, EventArgs e)
        {
            Positioning();
        }
        protected override void OnChangeDisplayedPanel()
        {
            UpdatePanelVisibility();
            this.Invalidate();
        }
        /// <summary>
        /// Marks each list as wanted only for its own section index. Positioning_Dinamic then shows
        /// and places children according to what their GetVisible reports.
        /// </summary>
        private void UpdatePanelVisibility()
        {
            foreach (PanelPropertySet panel in m_lPropertyPanels)
            {
                panel.SetVisible(SelectedPanel == 0);
            }
            foreach (PanelPropertySet panel in m_lFilterPanels)
            {
                panel.SetVisible(SelectedPanel == 1);
            }
            foreach (PanelPropertySet panel in m_lEmbeddedLightPanels)
            {
                panel.SetVisible(SelectedPanel == 2);
            }
            Positioning_Dinamic();
        }
        /// <summary>
        /// Copying does not depend on the section.
        /// </summary>
        private void btnCopyAttributes_Click(object sender, EventArgs e)
        {
            Program.MF.CopyDrawingAttributes();
        }

        private void btnPasteAttributes_Click(object sender, EventArgs e)
        {
            // Pasting picks the kind of data by section; an index outside 0 to 2 pastes nothing.
            if (SelectedPanel == 0)
            {
                Program.MF.PasteDrawingAttributes();
            }
            if (SelectedPanel == 1)
            {
                Program.MF.PasteFilters();
            }
            if (SelectedPanel == 2)
            {
                Program.MF.PasteEmbeddedLight();
            }
        }

        /// <summary>
        /// Only these two editors re-read the object after a drag, and only the coordinates editor
        /// after a rotation; the other editors keep the values they loaded at selection.
        /// </summary>
        public void OnDragObject()  
        {
            m_pPanelCoords.UpdateDataFromObject();
            m_pPanelSinglePoint.UpdateDataFromObject();
        }
        public void OnRotateObject()
        {
            m_pPanelCoords.UpdateDataFromObject();
        }
        private void Positioning()
        {
            // Both buttons sit 40 pixels in from the right edge, stacked at y 25 and 60. A panel
            // 300 wide puts them at x 260.
            btnCopyAttributes.Location = new Point(this.Width - 40, 25);
            btnCopyAttributes.Size = new Size(30, 30);

            btnPasteAttributes.Location = new Point(this.Width - 40, 60);
            btnPasteAttributes.Size = new Size(30, 30);
        }

        private void Positioning_Dinamic()
        {
            // Each list restarts at x 1, y 20 and places shown children with 10-pixel gaps: widths
            // 120 and 200 give x 1 and 131. The lists share that origin, and UpdatePanelVisibility
            // asks for only one list at a time.
            int AccWidth = 1;
            foreach (PanelPropertySet panel in m_lPropertyPanels)
            {
                if (panel.GetVisible())
                {
                    panel.Visible = true;
                    panel.Location = new Point(AccWidth, 20);
                    AccWidth += panel.Size.Width + 10;
                }
                else
                {
                    panel.Visible = false;
                }
            }
            AccWidth = 1;
            foreach (PanelPropertySet panel in m_lFilterPanels)
            {
                if (panel.GetVisible())
                {
                    panel.Visible = true;
                    panel.Location = new Point(AccWidth, 20);
                    AccWidth += panel.Size.Width + 10;
                }
                else
                {
                    panel.Visible = false;
                }
            }
            AccWidth = 1;
            foreach (PanelPropertySet panel in m_lEmbeddedLightPanels)
            {
                if (panel.GetVisible())
                {
                    panel.Visible = true;
                    panel.Location = new Point(AccWidth, 20);
                    AccWidth += panel.Size.Width + 10;
                }
                else
                {
                    panel.Visible = false;
                }
            }
            // The buttons show only for a Map canvas; a null canvas also hides them.
            btnCopyAttributes.Visible = (m_oCurrentCanvas is Map);
            btnPasteAttributes.Visible = (m_oCurrentCanvas is Map);
        }

        /// <summary>
        /// Unlike OnChangeCanvas, this keeps the current section unless SetSelectedObject resets
        /// it.
        /// </summary>
        protected override void OnUpdatePanel()
        {
            if (m_oCurrentCanvas == null)
            {
                SetSelectedObject(null);
                return;
            }
            SetSelectedObject(m_oCurrentCanvas.GetSelectedObject());
        }

        public void SetSelectedObject(Object o)
        {
            // A Layer fills oLayer and a DrawingObject fills oObject; any other value, null
            // included, leaves both null, and every child gets the same pair.
            Layer oLayer = (o is Layer) ? (Layer)o : null;
            DrawingObject oObject = (o is DrawingObject) ? (DrawingObject)o : null;
            // A Layer or L_Generic jumps back to section 0, because IsTitleVisible hides sections
            // 1 and 2 for them. A drawing object keeps the current section.
            if ((o is Layer) || (o is L_Generic))
            {
                SelectedPanel = 0;
                this.Invalidate();
            }
            foreach (PanelPropertySet panel in m_lPropertyPanels)
            {
                panel.SetSelectedLayerAndObject(oLayer, oObject);
            }
            foreach (PanelPropertySet panel in m_lFilterPanels)
            {
                panel.SetSelectedLayerAndObject(oLayer, oObject);
            }
            foreach (PanelPropertySet panel in m_lEmbeddedLightPanels)
            {
                panel.SetSelectedLayerAndObject(oLayer, oObject);
            }
            UpdatePanelVisibility();
            this.Invalidate();
        }
        protected override Boolean IsTitleVisible(int pos)
        {
            // Section 0 shows whenever a canvas exists, and sections 1 and 2 only on a Map.
            if (m_oCurrentCanvas == null) return false;
            if (pos == 0) return true;
            if (!(m_oCurrentCanvas is FantasyMaps.MapClasses.Map)) return false;
            Object o = ((Map)m_oCurrentCanvas).GetSelectedObject();
            DrawingObject oDo = (o is DrawingObject) ? (DrawingObject)o : null;
            // Filters need a non-null selection that is neither L_Generic nor Layer. Embedded
            // light additionally needs oDo to have no ParentObject, so a child object hides that
            // section.
            Boolean DOselected = ((o != null) && !(o is L_Generic) && !(o is Layer));
            Boolean noChild = ((o != null) && !(o is L_Generic) && !(o is Layer) && oDo.ParentObject == null);

            if (pos == 1)
            {
                return DOselected;
            }
            if (pos == 2)
            {
                return noChild;
            }
            // Any index above 2 is hidden.
            return false;
        }
    }
}
