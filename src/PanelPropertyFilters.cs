/*
 * Edits the ordered filter chain of the panel's drawing object. A list shows each filter by name,
 * in bold when it is active. A hidden chooser adds one of nine filter kinds, buttons remove or
 * reorder the selected filter, and a grid edits the selected filter's properties. Every handler
 * first resolves the object through GetObject and stops when it is not a D_Generic. Changes to the
 * chain follow one order: push pending panel data with the base UpdateDataToObject, change the
 * object, rebuild the list with UpdateFiltersFromObject, then redraw the map. Grid edits flow back
 * through SaveFilterParameters, which rewrites every property of the selected filter and then
 * invalidates the object's filters.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using FantasyMaps.DrawingClasses;
using FantasyMaps.MapClasses;
using FantasyMaps.Filters;

namespace FantasyMaps
{
    /// <summary>
    /// Property panel for filters; it overrides CreateControls to build the controls below and
    /// works on the base field m_pObjReference.
    /// </summary>
    class PanelPropertyFilters : PanelPropertySet
    {
        //FilterTab
        GroupBox grpFilterList;
        /// <summary>
        /// Shows the object's filter chain, one entry per filter in chain order; the item index is
        /// used directly as the filter index on the object.
        /// </summary>
        ListBox lstFilterList;
        Button btnAddFilter, btnRemoveFilter;
        Button btnMoveUpFilter, btnMoveDownFilter;
        /// <summary>
        /// Overlay listing the filter kinds that can be added; its item positions must match the
        /// branches in lstFilterChooseList_DoubleClick.
        /// </summary>
        ListBox lstFilterChooseList;
        ContextMenuStrip FilterPopupMenu;
        /// <summary>
        /// Context menu items on the filter list that set the selected filter's state outright
        /// instead of toggling it.
        /// </summary>
        ToolStripMenuItem FilterActivateCommand, FilterDeactivateCommand;

        //Filter Parameters
        SmartDataGrid FilterParameters;

        public PanelPropertyFilters()
        {
            // Width requested from the base panel; the group box is later sized to the panel
            // itself.
            m_iWidth = 600;
            PropertyPanelId = PropertyPanel_Id.FILTERS;
            // Keeps the group box filling the panel whenever the panel resizes.
            SizeChanged += new EventHandler(PanelPropertyFilters_SizeChanged);

        }
        void PanelPropertyFilters_SizeChanged(object sender, EventArgs e)
        {
            grpFilterList.Size = Size;
        }
        protected override void CreateControls()
        {
            grpFilterList = new GroupBox();
                grpFilterList.Text = "Filters";
                grpFilterList.BackColor = Color.Transparent;
                // The owner-draw handlers attached here only take effect once
                // UpdateFiltersFromObject sets DrawMode to OwnerDrawVariable.
                lstFilterList = new ListBox();
                lstFilterList.DrawItem += new DrawItemEventHandler(lstFilterList_DrawItem);
                lstFilterList.MeasureItem += new MeasureItemEventHandler(lstFilterList_MeasureItem);
                lstFilterList.DoubleClick += new EventHandler(lstFilterList_DoubleClick);
                lstFilterList.SelectedIndexChanged += new EventHandler(lstFilterList_SelectedIndexChanged);
                lstFilterList.SelectionMode = SelectionMode.One;
                // The chooser starts hidden and is shown by btnAddFilter_Click; losing focus hides
                // it again, so clicking elsewhere cancels the choice.
                lstFilterChooseList = new ListBox();
                lstFilterChooseList.DoubleClick += new EventHandler(lstFilterChooseList_DoubleClick);
                lstFilterChooseList.LostFocus += new EventHandler(lstFilterChooseList_LostFocus);                
                lstFilterChooseList.Visible = false;
                lstFilterChooseList.BorderStyle = BorderStyle.Fixed3D;
                lstFilterChooseList.BackColor = Color.Azure;
                // Order matters here, because the selected index, not the text, picks the filter
                // class: index 5 ("Blur") creates F_BlurFilter.
                lstFilterChooseList.Items.Add("Transparency");
                lstFilterChooseList.Items.Add("Drop Shadow");
                lstFilterChooseList.Items.Add("Glow Shadow");
                lstFilterChooseList.Items.Add("Inner Shadow");
                lstFilterChooseList.Items.Add("Lightness");
                lstFilterChooseList.Items.Add("Blur");
                lstFilterChooseList.Items.Add("Shuffle Fill");
                lstFilterChooseList.Items.Add("Stroke");
                lstFilterChooseList.Items.Add("Inner Glow");

                FilterPopupMenu = new ContextMenuStrip();
                    FilterPopupMenu.Text = "Filter Menu";
                    FilterPopupMenu.Name = "FilterPopupMenu";
                        FilterActivateCommand = new ToolStripMenuItem("Activate");
                            FilterActivateCommand.Text = "Activate";
                            FilterActivateCommand.TextAlign = ContentAlignment.BottomRight;
                            FilterActivateCommand.ToolTipText = "Activate this Filter";
                            FilterActivateCommand.Click += new EventHandler(FilterActivateCommand_Click);
                        FilterDeactivateCommand = new ToolStripMenuItem("Deactivate");
                            FilterDeactivateCommand.Text = "Deactivate";
                            FilterDeactivateCommand.TextAlign = ContentAlignment.BottomRight;
                            FilterDeactivateCommand.ToolTipText = "Deactivate this Filter";
                            FilterDeactivateCommand.Click += new EventHandler(FilterDeactivateCommand_Click);
                        FilterPopupMenu.Items.Add(FilterActivateCommand);
                        FilterPopupMenu.Items.Add(FilterDeactivateCommand);

                    // Right-clicking the filter list opens the Activate/Deactivate menu.
                    lstFilterList.ContextMenuStrip = FilterPopupMenu;
                btnAddFilter = new Button();
                    // Each button image is the icon rescaled to 20x20 so it fits the 40x25
                    // buttons.
                    btnAddFilter.Image = new Bitmap( MainForm.GetImage(MainForm.ExeIcons.ICON_ADD),new Size(20,20));
                    btnAddFilter.FlatStyle = FlatStyle.Flat;
                    btnAddFilter.Click += new EventHandler(btnAddFilter_Click);
                btnRemoveFilter = new Button();
                    btnRemoveFilter.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_TRASH), new Size(20, 20));
                    btnRemoveFilter.FlatStyle = FlatStyle.Flat;
                    btnRemoveFilter.Click += new EventHandler(btnRemoveFilter_Click);
                btnMoveUpFilter = new Button();
                    btnMoveUpFilter.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_ARROW_UP), new Size(20, 20));
                    btnMoveUpFilter.FlatStyle = FlatStyle.Flat;
                    btnMoveUpFilter.Click += new EventHandler(btnMoveUpFilter_Click);
                btnMoveDownFilter = new Button();
                    btnMoveDownFilter.Image = new Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_ARROW_DOWN), new Size(20, 20));
                    btnMoveDownFilter.FlatStyle = FlatStyle.Flat;
                    btnMoveDownFilter.Click += new EventHandler(btnMoveDownFilter_Click);
                FilterParameters = new SmartDataGrid();
                    FilterParameters.SetColumsWidth(180, 70);
                    // Every edit in the grid writes the whole filter back and redraws through
                    // OnParameterChange.
                    FilterParameters.OnChange += new SmartDataGrid.EventHandler(OnParameterChange);
                    FilterParameters.SetSystemBitmaps(MainForm.GetImage(MainForm.ExeIcons.ICON_CHECK_ON_ICON), MainForm.GetImage(MainForm.ExeIcons.ICON_CHECK_OFF_ICON), MainForm.GetImage(MainForm.ExeIcons.ICON_IMAGE_ICON));



            // The chooser goes into the same group box as the filter list so that it can overlay
            // it.
            grpFilterList.Controls.Add(lstFilterList);
            grpFilterList.Controls.Add(lstFilterChooseList);
            grpFilterList.Controls.Add(btnAddFilter);
            grpFilterList.Controls.Add(btnRemoveFilter);
            grpFilterList.Controls.Add(btnMoveUpFilter);
            grpFilterList.Controls.Add(btnMoveDownFilter);
            grpFilterList.Controls.Add(FilterParameters);

            this.Controls.Add(grpFilterList);
            // Layout must run after every control above exists, since it sets a position and size
            // on each one.
            Positioning();
        }
        void Positioning()
        {
            // Fixed pixel layout: the list sits at the left, the buttons form a row at y=85 under
            // it, and the grid is to the right at x=200. The chooser shares the list's origin but
            // is 95 tall against the list's 70, so when shown it reaches y=115 and also covers the
            // button row.
            grpFilterList.Size = new Size(480, 120);
            grpFilterList.Location = new Point(0, 0);
            lstFilterList.Location = new Point(10, 20);
            lstFilterList.Size = new Size(160, 70);
            lstFilterChooseList.Location = new Point(10, 20);
            lstFilterChooseList.Size = new Size(160, 95);

            btnAddFilter.Location = new Point(10, 85);
            btnAddFilter.Size = new Size(40, 25);
            btnRemoveFilter.Location = new Point(50, 85);
            btnRemoveFilter.Size = new Size(40, 25);
            btnMoveUpFilter.Location = new Point(90, 85);
            btnMoveUpFilter.Size = new Size(40, 25);
            btnMoveDownFilter.Location = new Point(130, 85);
            btnMoveDownFilter.Size = new Size(40, 25);
            FilterParameters.Location = new Point(200, 20);
            FilterParameters.Size = new Size(250, 90);
        }

        /// <summary>
        /// Grid change callback: copies the grid back into the selected filter, then redraws the
        /// map.
        /// </summary>
        void OnParameterChange(Object sender)
        {
            SaveFilterParameters();
            RedrawMap();
        }

        /// <summary>
        /// Rebuilds the grid for the filter at the list's current selection. The grid is cleared
        /// first, so with no object or no filter it stays empty.
        /// </summary>
        void UpdateFilterParameters()
        {
            FilterParameters.ClearList();

            D_Generic ObjRef = GetObject();
            if (ObjRef == null)
            {
                return;
            }
            // Any null result for the selected index leaves the grid empty.
            F_GenericFilter filter = ObjRef.GetFilterAt(lstFilterList.SelectedIndex);
            if (filter == null)
            {
                return;
            }

            int iNumProperties = filter.GetNumOfProperties();
            for (int i = 0; i < iNumProperties; i++)
            {
                String[] value = new String[2];
                value[0] = filter.GetPropertyDescription(i);
                value[1] = filter.GetPropertyValue(i).ToString();

                // The property type picks the editor. Plain numbers have no range, percentages run
                // 0..100, signed percentages -100..100 and angles 0..360, and booleans, images and
                // colors get typed rows. Exactly one row per property must be added, in property
                // order, because SaveFilterParameters reads row i as property i.
                switch (filter.GetPropertyType(i))
                {
                    case F_GenericFilter.FilterPropertyType.NUMERIC:
                        FilterParameters.AddRow(filter.GetPropertyDescription(i),filter.GetPropertyValue(i));
                        break;
                    case F_GenericFilter.FilterPropertyType.PERCENTAGE:
                        FilterParameters.AddRow(filter.GetPropertyDescription(i), filter.GetPropertyValue(i),0,100);
                        break;
                    case F_GenericFilter.FilterPropertyType.PERCENTAGE_NEG:
                        FilterParameters.AddRow(filter.GetPropertyDescription(i), filter.GetPropertyValue(i),-100,100);
                        break;
                    case F_GenericFilter.FilterPropertyType.ANGLE:
                        FilterParameters.AddRow(filter.GetPropertyDescription(i), filter.GetPropertyValue(i), 0, 360);
                        break;
                    case F_GenericFilter.FilterPropertyType.BOOL:
                        FilterParameters.AddRow(filter.GetPropertyDescription(i), filter.GetPropertyValueBool(i));
                        break;
                    case F_GenericFilter.FilterPropertyType.IMAGE:
                        FilterParameters.AddRow(filter.GetPropertyDescription(i), filter.GetPropertyValueBitmap(i));
                        break;
                    case F_GenericFilter.FilterPropertyType.COLOR:
                        FilterParameters.AddRow(filter.GetPropertyDescription(i), filter.GetPropertyValueColor(i));
                        break;
                }
            }
        }

        /// <summary>
        /// Copies every grid row into the selected filter by index, then tells the object its
        /// filters changed and redraws.
        /// </summary>
        void SaveFilterParameters()
        {
            D_Generic ObjRef = GetObject();
            if (ObjRef == null)
            {
                return;
            }
            F_GenericFilter filter = ObjRef.GetFilterAt(lstFilterList.SelectedIndex);
            if (filter == null)
            {
                return;
            }

            // Calls the base class version directly; this class's own override of
            // UpdateDataToObject resolves the object but writes nothing back.
            base.UpdateDataToObject();
            int iNumProperties = filter.GetNumOfProperties();
            for (int i = 0; i < iNumProperties; i++)
            {
                switch (filter.GetPropertyType(i))
                {
                    // All four numeric kinds are read back as integers, so a ranged row such as an
                    // angle in 0..360 and a plain number are stored the same way.
                    case F_GenericFilter.FilterPropertyType.NUMERIC:
                    case F_GenericFilter.FilterPropertyType.PERCENTAGE:
                    case F_GenericFilter.FilterPropertyType.ANGLE:
                    case F_GenericFilter.FilterPropertyType.PERCENTAGE_NEG:
                        filter.SetProperty(i, FilterParameters.GetIntValue(i));
                        break;
                    case F_GenericFilter.FilterPropertyType.BOOL:
                        filter.SetProperty(i, FilterParameters.GetBoolValue(i));
                        break;
                    case F_GenericFilter.FilterPropertyType.IMAGE:
                        filter.SetProperty(i, FilterParameters.GetImageValue(i));
                        break;
                    case F_GenericFilter.FilterPropertyType.COLOR:
                        filter.SetProperty(i, FilterParameters.GetColorValue(i));
                        break;
                 }

            }
            // Invalidation comes only after all properties are written, so the object sees the
            // complete new settings.
            ObjRef.FilterInvalidation();
            RedrawMap();
        }


        /// <summary>
        /// Overrides the base refresh: when the object is a D_Generic it reloads the list and grid,
        /// otherwise it leaves the controls as they are.
        /// </summary>
        public override void UpdateDataFromObject()
        {
            D_Generic ObjRef = GetObject();
            if (ObjRef == null)
            {
                return;
            }
            UpdateFiltersFromObject();
        }
        /// <summary>
        /// Rebuilds the filter list from the object's chain, then rebuilds the grid.
        /// </summary>
        void UpdateFiltersFromObject()
        {
            // Clearing first leaves the list empty when there is no object. It also drops the
            // current selection, so after a rebuild no filter is selected and the grid is rebuilt
            // for that state.
            lstFilterList.Items.Clear();
            
            D_Generic ObjRef = GetObject();
            if (ObjRef == null)
            {
                return;
            }

            for (int i = 0; i < ObjRef.GetNumOfFilters(); i++)
            {
                lstFilterList.Items.Add(ObjRef.GetFilterAt(i).GetName());
            }
            // Switching to owner-draw here turns on the DrawItem and MeasureItem handlers, which
            // show active filters in bold.
            lstFilterList.DrawMode = DrawMode.OwnerDrawVariable;
            UpdateFilterParameters();
        }

        /// <summary>
        /// Selecting another filter reloads the grid for it.
        /// </summary>
        void lstFilterList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateFilterParameters();
        }


        /// <summary>
        /// Adds a new filter of the chosen kind to the object, then hides the chooser and rebuilds
        /// the list. With no selection (-1) no branch matches, but the chooser still hides and the
        /// list is still refreshed.
        /// </summary>
        void lstFilterChooseList_DoubleClick(object sender, EventArgs e)
        {
            D_Generic ObjRef = GetObject();
            if (ObjRef == null)
            {
                return;
            }

            // Pending panel data is pushed to the object before the chain changes.
            base.UpdateDataToObject();
            if (lstFilterChooseList.SelectedIndex == 0)//Transparency
            {
                ObjRef.AddFilter(new F_TrasparencyFilter());
            }
            if (lstFilterChooseList.SelectedIndex == 1)//Drop Shadow
            {
                ObjRef.AddFilter(new F_DropShadowFilter());
            }
            if (lstFilterChooseList.SelectedIndex == 2)//Glow Shadow
            {
                ObjRef.AddFilter(new F_GlowShadowFilter());
            }
            if (lstFilterChooseList.SelectedIndex == 3)//Inner Shadow
            {
                ObjRef.AddFilter(new F_InnerShadowFilter());
            }
            if (lstFilterChooseList.SelectedIndex == 4)//Lightness
            {
                ObjRef.AddFilter(new F_LightnessFilter());
            }
            if (lstFilterChooseList.SelectedIndex == 5)//Blur
            {
                ObjRef.AddFilter(new F_BlurFilter());
            }
            if (lstFilterChooseList.SelectedIndex == 6)//Shuffle Fill
            {
                ObjRef.AddFilter(new F_ShuffleFillFilter());
            }
            if (lstFilterChooseList.SelectedIndex == 7)//Stroke
            {
                ObjRef.AddFilter(new F_StrokeFilter());
            }
            if (lstFilterChooseList.SelectedIndex == 8)//Inner Glow
            {
                ObjRef.AddFilter(new F_InnerGlowFilter());
            }
            lstFilterChooseList.Visible = false;
            UpdateFiltersFromObject();
            RedrawMap();
        }
        /// <summary>
        /// Shows the chooser over the filter list; BringToFront is needed because it shares its
        /// position with lstFilterList and overlaps the buttons.
        /// </summary>
        void btnAddFilter_Click(object sender, EventArgs e)
        {
            lstFilterChooseList.Visible = true;            
            lstFilterChooseList.BringToFront();
        }
        /// <summary>
        /// Removes the selected filter; does nothing when nothing is selected.
        /// </summary>
        void btnRemoveFilter_Click(object sender, EventArgs e)
        {
            D_Generic ObjRef = GetObject();
            if (ObjRef == null)
            {
                return;
            }
            if (lstFilterList.SelectedIndex != -1)
            {
                base.UpdateDataToObject();
                ObjRef.RemoveFilter(lstFilterList.SelectedIndex);
                UpdateFiltersFromObject();
                RedrawMap();
            }
        }
        /// <summary>
        /// Moves the selected filter one place up in the chain; does nothing when nothing is
        /// selected.
        /// </summary>
        void btnMoveUpFilter_Click(object sender, EventArgs e)
        {
            D_Generic ObjRef = GetObject();
            if (ObjRef == null)
            {
                return;
            }
            if (lstFilterList.SelectedIndex != -1)
            {
                base.UpdateDataToObject();
                ObjRef.MoveFilterUp(lstFilterList.SelectedIndex);
                UpdateFiltersFromObject();
                RedrawMap();
            }
        }
        /// <summary>
        /// Moves the selected filter one place down in the chain; does nothing when nothing is
        /// selected.
        /// </summary>
        void btnMoveDownFilter_Click(object sender, EventArgs e)
        {
            D_Generic ObjRef = GetObject();
            if (ObjRef == null)
            {
                return;
            }
            if (lstFilterList.SelectedIndex != -1)
            {
                base.UpdateDataToObject();
                ObjRef.MoveFilterDown(lstFilterList.SelectedIndex);
                UpdateFiltersFromObject();
                RedrawMap();
            }
        }

        /// <summary>
        /// Draws each filter name in Arial 10, bold when the filter is active and plain otherwise.
        /// It returns before drawing anything, background included, when there is no object.
        /// </summary>
        void lstFilterList_DrawItem(object sender, DrawItemEventArgs e)
        {
            D_Generic ObjRef = GetObject();
            if (ObjRef == null)
            {
                return;
            }
            e.DrawBackground();
            F_GenericFilter filter = ObjRef.GetFilterAt(e.Index);
            if (filter != null)
            {
                if (filter.GetActive())
                {
                    e.Graphics.DrawString(lstFilterList.Items[e.Index].ToString(), new Font("Arial", 10, FontStyle.Bold), Brushes.Black, e.Bounds);
                }
                else
                {
                    e.Graphics.DrawString(lstFilterList.Items[e.Index].ToString(), new Font("Arial", 10), Brushes.Black, e.Bounds);
                }
            }
            e.DrawFocusRectangle();

        }
        /// <summary>
        /// Any focus loss, including a click elsewhere in the panel, closes the chooser without
        /// adding a filter.
        /// </summary>
        void lstFilterChooseList_LostFocus(object sender, EventArgs e)
        {
            lstFilterChooseList.Visible = false;
        }

        /// <summary>
        /// Fixed 18-pixel rows for the owner-drawn list.
        /// </summary>
        void lstFilterList_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            e.ItemHeight = 18;
        }

        /// <summary>
        /// Double-clicking a filter toggles its active state and rebuilds the list so the bold or
        /// plain drawing follows.
        /// </summary>
        void lstFilterList_DoubleClick(object sender, EventArgs e)
        {
            D_Generic ObjRef = GetObject();
            if (ObjRef == null)
            {
                return;
            }
            if (ObjRef == null)
            {
                return;
            }
            int n = lstFilterList.SelectedIndex;
            base.UpdateDataToObject();
            ObjRef.ToggleFilter(n);
            UpdateFiltersFromObject();
            RedrawMap();
        }
        /// <summary>
        /// Sets the selected filter inactive explicitly, then rebuilds the list and redraws.
        /// </summary>
        void FilterDeactivateCommand_Click(object sender, EventArgs e)
        {
            D_Generic ObjRef = GetObject();
            if (ObjRef == null)
            {
                return;
            }
            int n = lstFilterList.SelectedIndex;
            base.UpdateDataToObject();
            ObjRef.DeactivateFilter(n);
            UpdateFiltersFromObject();
            RedrawMap();
        }
        /// <summary>
        /// Sets the selected filter active explicitly, then rebuilds the list and redraws.
        /// </summary>
        void FilterActivateCommand_Click(object sender, EventArgs e)
        {
            D_Generic ObjRef = GetObject();
            if (ObjRef == null)
            {
                return;
            }
            int n = lstFilterList.SelectedIndex;
            base.UpdateDataToObject();
            ObjRef.ActivateFilter(n);
            UpdateFiltersFromObject();
            RedrawMap();
        }

        /// <summary>
        /// Returns the panel's object only when it is a D_Generic; every handler in this panel
        /// treats null as nothing to edit and returns.
        /// </summary>
        D_Generic GetObject()
        {
            if (m_pObjReference == null)
            {
                return null;
            }
            if (!(m_pObjReference is D_Generic))
            {
                return null;
            }
            return (D_Generic)m_pObjReference;
        }
        protected override void UpdateDataToObject()
        {
            D_Generic ObjRef = GetObject();
        }
        
    }
}
