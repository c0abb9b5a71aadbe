/*
 * Edits an L_Generic light's intensity, fade and colour. A PanelChooseColor in its default mono
 * mode holds the colour. Text edits and colour picks both go through PropertyChanged, which writes
 * all three values to the light and redraws the map. UpdateDataFromObject fills the controls under
 * the m_bLoading guard.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FantasyMaps.Lights;
using FantasyMaps.DrawingClasses;

namespace FantasyMaps 
{
	internal class PanelPropertyLight : PanelPropertySet
	{
		GroupBox grpLightTitle;

		NumericTextBox txtIntensity;
		Label lblIntensity;
		
		NumericTextBox txtFade;
		Label lblFade;
		
		/// <summary>
		/// Left in mono mode, so GetColor, which returns the start colour, is the light colour.
		/// </summary>
		PanelChooseColor pnlightColor;

		public PanelPropertyLight() : base()
		{
			m_iWidth = 300;
			PropertyPanelId = PropertyPanel_Id.LIGHT;			
			this.SizeChanged += PanelPropertyLight_SizeChanged;
		}

		void PanelPropertyLight_SizeChanged(object sender, EventArgs e)
		{
			grpLightTitle.Size = this.Size;
		}

		protected override void CreateControls()
		{			
			grpLightTitle = new GroupBox();
			grpLightTitle.Text = "Light Configuration";
			grpLightTitle.BackColor = Color.Transparent;
			
			lblIntensity = new Label();
			lblIntensity.Text = "Intensity : ";
			lblIntensity.BackColor = Color.Transparent;
			lblIntensity.Font = PropertyLabelFont;
			
			txtIntensity = new NumericTextBox();
			txtIntensity.TextChanged += PropertyChanged;
			
			lblFade = new Label();
			lblFade.Text = "Fade : ";
			lblFade.BackColor = Color.Transparent;
			lblFade.Font = PropertyLabelFont;
			
			txtFade = new NumericTextBox();
			txtFade.TextChanged += PropertyChanged;
			
			// The callback runs after a colour is picked or swapped, so colour changes take the
			// same path as text edits.
			pnlightColor = new PanelChooseColor(LightColorChanged);
			
			grpLightTitle.Controls.Add(lblIntensity);
			grpLightTitle.Controls.Add(txtIntensity);
			grpLightTitle.Controls.Add(lblFade);
			grpLightTitle.Controls.Add(txtFade);
			grpLightTitle.Controls.Add(pnlightColor);
			
			this.Controls.Add(grpLightTitle);
			
			Positioning();
		}
		
		void Positioning()
		{
			// Fixed starting size; the size-changed handler later matches it to the panel.
			grpLightTitle.Size = new Size(200, 120);			
			lblIntensity.Location = new Point(10, 20);
			lblIntensity.Size = new Size(60, 20);
			
			lblFade.Location = new Point(10, 40);
			lblFade.Size = new Size(60, 20);
			
			txtIntensity.Location = new Point(70, 20);
			txtIntensity.Size = new Size(100, 20);
			
			txtFade.Location = new Point(70, 40);
			txtFade.Size = new Size(100, 20);
			
			pnlightColor.Location = new Point(70, 60);			
			pnlightColor.Size = new Size(70, 20);
		}

		L_Generic GetObject()
		{
			if(m_pObjReference == null)
				return null;
			if(m_pObjReference is L_Generic)
				return (L_Generic) m_pObjReference;

			return null;
		}
		
		void PropertyChanged(object sender, EventArgs e)
		{
			UpdateDataToObject();
			RedrawMap();
		}

		void LightColorChanged()
		{
			// Null arguments are enough, because PropertyChanged never reads them.
			PropertyChanged(null, null);
		}
		
		protected override void UpdateDataToObject()
		{
			L_Generic obj = GetObject();
			if(obj == null)
				return ;
			if(m_bLoading)
				return ;
			
			base.UpdateDataToObject();
			
			obj.SetIntensity(txtIntensity.GetValue());
			obj.SetFade(txtFade.GetValue());
			// Intensity, fade and colour are all written even when only one of them changed.
			obj.SetLightColor(pnlightColor.GetColor());
			
		}
		

		public override void UpdateDataFromObject()
		{
			L_Generic obj = GetObject();
			
			// With no light selected, the texts are cleared without the loading guard. The writes
			// stop at once because GetObject returns null.
			if(obj == null)
			{
				pnlightColor.SetColor(Color.Black);
				pnlightColor.Enabled = false;
				
				txtFade.Text = "";
				txtFade.Enabled = false;
				
				txtIntensity.Text = "";
				txtIntensity.Enabled = false;
				return ;				
			}
			
			m_bLoading = true;
			
			pnlightColor.Enabled = true;
			txtFade.Enabled = true;
			txtIntensity.Enabled = true;
			
			// Start and end get the same colour, so a right-click swap in mono mode leaves the
			// light colour unchanged.
			pnlightColor.SetColorStart(obj.GetLightcolor());
			pnlightColor.SetColorEnd(obj.GetLightcolor());
			// The guard stops these Text assignments from pushing half-loaded values back to the
			// light.
			txtFade.Text = "" + obj.GetFade();
			txtIntensity.Text = "" + obj.GetIntensity();
			
			m_bLoading = false;
		}
	}
}
