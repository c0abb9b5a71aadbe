/*
 * Edits the name, visibility and DM flag of the current layer. Each change to a control writes all
 * three back to the layer, clears the map's cached object images when the canvas is a Map, redraws
 * the map and refreshes the layer tree. The panel reports itself as invisible whenever no layer is
 * set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FantasyMaps.MapClasses;

namespace FantasyMaps
{
	internal class PanelPropertyLayer : PanelPropertySet
	{
		GroupBox grpLayerTitle;
		
		Label lblNome;
		TextBox txtNome;
		
		CheckBox chkVisible;
		CheckBox chkDM;
		
		public PanelPropertyLayer() : base()
		{
			m_iWidth = 190;
			PropertyPanelId = PropertyPanel_Id.LAYER;		
			this.SizeChanged += PanelPropertyLayer_SizeChanged;
		}		
		
		public override bool GetVisible()
		{
			// With no layer set the panel is never shown, whatever m_bVisible holds.
			if(m_pLayerReference == null)
				return false;
			
			return m_bVisible;
		}
		
		void PanelPropertyLayer_SizeChanged(object sender, EventArgs e)
		{
			grpLayerTitle.Size = this.Size;
		}

		protected override void CreateControls()
		{		
			grpLayerTitle = new GroupBox();
			grpLayerTitle.Text = "Layer";
			grpLayerTitle.BackColor = Color.Transparent;
			
			txtNome = new TextBox();
			txtNome.Size = new Size(100, 15);
			// Fires on every keystroke, so the layer name and the tree update as the user types.
			txtNome.TextChanged += PropertyChanged;
			
			lblNome = new Label();
			lblNome.Text = "Layer Name : ";
			lblNome.BackColor = Color.Transparent;
			
			chkVisible = new CheckBox();
			chkVisible.Text = "Visible";
			chkVisible.RightToLeft = RightToLeft.No;
			chkVisible.CheckedChanged += PropertyChanged;
			
			chkDM = new CheckBox();
			chkDM.Text = "DM";
			chkDM.RightToLeft = RightToLeft.No;
			chkDM.CheckedChanged += PropertyChanged;
			
			grpLayerTitle.Controls.Add(txtNome);			
			grpLayerTitle.Controls.Add(lblNome);
			grpLayerTitle.Controls.Add(chkVisible);
			grpLayerTitle.Controls.Add(chkDM);
			this.Controls.Add(grpLayerTitle);
									
			Positioning();
		}
		
		void Positioning()
		{
			// Fixed initial size; the size-changed handler later stretches the box to the panel.
			grpLayerTitle.Size = new Size(300, 120);
			grpLayerTitle.Location = new Point(0, 0);
			
			lblNome.Location = new Point(10, 20);
			lblNome.Size = new Size(70, 20);
			txtNome.Location = new Point(85, 18);

			int left = 10;
			
			chkVisible.Location = new Point(left, 45);
			chkDM.Location = new Point(left, 65);
		}
		
		void PropertyChanged(object sender, EventArgs e)
		{
			UpdateDataToObject();
		}
		
		protected override void UpdateDataToObject()
		{			
			Layer obj = GetLayer();
			if(obj == null)
				return ;
			// Blocks the echo caused when UpdateDataFromObject sets the controls.
			if(m_bLoading)
				return ;
			
			base.UpdateDataToObject();
			
			obj.SetName(txtNome.Text);
			obj.Visible = chkVisible.Checked;
			obj.DMLayer = chkDM.Checked;
			// Cached images are reset because visibility and the DM flag change which objects get
			// drawn.
			if (GetCanvasReference() is Map) ((Map)GetCanvasReference()).ResetObjectRenderedImage();

			RedrawMap();
			UpdateTreeLayerPanel();
		}		

		public override void UpdateDataFromObject()
		{
			Layer obj = GetLayer();

			// Clearing the name here fires TextChanged without the loading guard. This is
			// harmless, because UpdateDataToObject finds no layer and returns.
			if(obj == null)
			{
				txtNome.Text = "";
				chkDM.Visible = false;;
				chkVisible.Visible = false;
				return ;
			}
			chkVisible.Visible = true;
			chkDM.Visible = true;				
			txtNome.Enabled = true;
			
			m_bLoading = true;
			
			txtNome.Text = obj.GetName();
			chkVisible.Checked = obj.Visible;
			chkDM.Checked = obj.DMLayer;
			
			m_bLoading = false;
		}
	}
}
