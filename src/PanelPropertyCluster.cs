/*
 * Edits a D_Cluster's grid replication counts and its position, size and rotation randomness
 * percentages. CreateControls builds a group box of labels and numeric boxes and lays them out.
 * Any edit to a box pushes all five values to the object at once and redraws the map.
 * UpdateDataFromObject fills the boxes from the object under the m_bLoading guard, so that filling
 * them in does not write back to the object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FantasyMaps.Lights;
using FantasyMaps.DrawingClasses;

namespace FantasyMaps
{
	internal class PanelPropertyCluster : PanelPropertySet
	{
		/// <summary>
		/// Holds every label and box; its size follows the panel through the size-changed handler.
		/// </summary>
		GroupBox grpCluesterTitle;
		
		Label lblClusterGridSize;
		Label lblX;
		Label lblPosRandomPercentage;
		Label lblSizeRandomPercentage;
		Label lblRotRandomPercentage;
		
		NumericTextBox txtClusterXReplica;
		NumericTextBox txtClusterYReplica;
		NumericTextBox txtPosRandomPercentage;
		NumericTextBox txtSizeRandomPercentage;
		NumericTextBox txtRotRandomPercentage;
		

		public PanelPropertyCluster():base()
		{
			// Width value taken by the base panel set, together with the panel id, to identify and
			// size this panel.
			m_iWidth = 200;
			PropertyPanelId = PropertyPanel_Id.CLUSTER;
			this.SizeChanged += PanelPropertyCluster_SizeChanged;
		}
		
		private void PanelPropertyCluster_SizeChanged(object sender, EventArgs e)
		{
			// Keeps the group box filling the whole panel whenever the panel is resized.
			grpCluesterTitle.Size = this.Size;
		}

		protected override void CreateControls()
		{			
			grpCluesterTitle = new GroupBox();
			grpCluesterTitle.Text = "Cluster Configuration";
			grpCluesterTitle.BackColor = Color.Transparent;
			
			lblClusterGridSize = new Label();
			lblClusterGridSize.Text = "Grid Size : ";
			lblClusterGridSize.BackColor = Color.Transparent;
			lblClusterGridSize.Font = PropertyLabelFont;
			
			lblX = new Label();
			// Sits between the two grid boxes, so the grid size reads as columns x rows.
			lblX.Text = " x ";
			lblX.BackColor = Color.Transparent;
			lblX.Font = PropertyLabelFont;	
			
			lblPosRandomPercentage = new Label();
			lblPosRandomPercentage.Text = "Pos Random (%) : ";
			lblPosRandomPercentage.BackColor = Color.Transparent;
			lblPosRandomPercentage.Font = PropertyLabelFont;	
			
			lblSizeRandomPercentage = new Label();
			lblSizeRandomPercentage.Text = "Size Random (%) : ";
			lblSizeRandomPercentage.BackColor = Color.Transparent;
			lblSizeRandomPercentage.Font = PropertyLabelFont;	
			
			lblRotRandomPercentage = new Label();
			lblRotRandomPercentage.Text = "Rot Random (%) : ";
			lblRotRandomPercentage.BackColor = Color.Transparent;
			lblRotRandomPercentage.Font = PropertyLabelFont;	
			
			txtClusterXReplica = new NumericTextBox();
			// Each of the five boxes shares one handler, so any single edit resends all five
			// values.
			txtClusterXReplica.TextChanged += PropertieChanged;
			
			txtClusterYReplica = new NumericTextBox();
			txtClusterYReplica.TextChanged += PropertieChanged;
			
			txtPosRandomPercentage = new NumericTextBox();
			txtPosRandomPercentage.TextChanged += PropertieChanged;
			
			txtSizeRandomPercentage = new NumericTextBox();
			txtSizeRandomPercentage.TextChanged += PropertieChanged;
			
			txtRotRandomPercentage = new NumericTextBox();
			txtRotRandomPercentage.TextChanged += PropertieChanged;
			
			grpCluesterTitle.Controls.Add(lblClusterGridSize);
			grpCluesterTitle.Controls.Add(lblX);
			grpCluesterTitle.Controls.Add(lblPosRandomPercentage);
			grpCluesterTitle.Controls.Add(lblRotRandomPercentage);
			grpCluesterTitle.Controls.Add(lblSizeRandomPercentage);
			grpCluesterTitle.Controls.Add(txtClusterXReplica);
			grpCluesterTitle.Controls.Add(txtClusterYReplica);
			grpCluesterTitle.Controls.Add(txtPosRandomPercentage);
			grpCluesterTitle.Controls.Add(txtRotRandomPercentage);
			grpCluesterTitle.Controls.Add(txtSizeRandomPercentage);
			this.Controls.Add(grpCluesterTitle);
			
			Positioning();
		}
		
		private void Positioning()
		{
			grpCluesterTitle.Size = this.Size;
			
			// First row: the label at x=10, the X box at 70, " x " at 100 and the Y box at 125.
			// The three percentage rows follow 20 pixels apart, with their boxes at x=130.
			lblClusterGridSize.Location = new Point(10, 20);
			lblClusterGridSize.Size = new Size(60, 20);
			
			lblX.Location = new Point(100, 20);
			lblX.Size = new Size(20, 20);
			
			lblPosRandomPercentage.Location = new Point(10, 40);
			lblPosRandomPercentage.Size = new Size(120, 20);
			
			lblSizeRandomPercentage.Location = new Point(10, 60);
			lblSizeRandomPercentage.Size = new Size(120, 20);
			
			lblRotRandomPercentage.Location = new Point(10, 80);
			lblRotRandomPercentage.Size = new Size(120, 20);
			
			txtClusterXReplica.Location = new Point(70, 20);
			txtClusterXReplica.Size = new Size(25, 20);
			
			txtClusterYReplica.Location = new Point(125, 20);
			txtClusterYReplica.Size = new Size(25, 20);
			
			txtPosRandomPercentage.Location = new Point(130, 40);
			txtPosRandomPercentage.Size = new Size(40, 20);
			
			txtSizeRandomPercentage.Location = new Point(130, 60);
			txtSizeRandomPercentage.Size = new Size(40, 20);
			
			txtRotRandomPercentage.Location = new Point(130, 80);
			txtRotRandomPercentage.Size = new Size(40, 20);
		}

		/// <summary>
		/// Runs on every keystroke: the object is updated first, then the map is redrawn with the
		/// new cluster values.
		/// </summary>
		private void PropertieChanged(object sender, EventArgs e)
		{
			UpdateDataToObject();
			RedrawMap();
		}

		D_Cluster GetObject()
		{
			// Returns null both when nothing is selected and when the selection is not a cluster,
			// so callers handle these two cases the same way.
			if(m_pObjReference == null)
				return null;
			if(m_pObjReference is D_Cluster)
				return (D_Cluster) m_pObjReference;

			return null;
		}

		protected override void UpdateDataToObject()
		{
			D_Cluster obj = GetObject();
			if(obj == null)
				return ;
			// Ignored while the boxes are being filled from the object. Otherwise the first Text
			// assignment would send the new X value together with stale values from the other four
			// boxes.
			if(m_bLoading)
				return ;
			
			base.UpdateDataToObject();
					
			// The values are passed in this order: horizontal replica, vertical replica, position
			// %, size %, rotation %.
			obj.CompleteSetClusterInfo(txtClusterXReplica.GetValue(), txtClusterYReplica.GetValue(), txtPosRandomPercentage.GetValue(), txtSizeRandomPercentage.GetValue(), txtRotRandomPercentage.GetValue());
			
			return ;
		}
		
		public override void UpdateDataFromObject()
		{
			D_Cluster obj = GetObject();
			
			// Raised before any Text change, because each assignment fires TextChanged and so
			// PropertieChanged.
			m_bLoading = true;
			
			if(obj == null)
			{
				txtClusterXReplica.Enabled = false;
				txtClusterXReplica.Text = "";
				txtClusterYReplica.Enabled = false;
				txtClusterYReplica.Text = "";
				txtPosRandomPercentage.Enabled = false;
				txtPosRandomPercentage.Text = "";
				txtSizeRandomPercentage.Enabled = false;
				txtSizeRandomPercentage.Text = "";
				txtRotRandomPercentage.Enabled = false;
				txtRotRandomPercentage.Text = "";
				
				m_bLoading = false;
				return ;
			}			
			
			txtClusterXReplica.Enabled = true;
			txtClusterYReplica.Enabled = true;
			txtPosRandomPercentage.Enabled = true;
			txtRotRandomPercentage.Enabled = true;
			txtSizeRandomPercentage.Enabled = true;
			
			// Every box is enabled before it is filled, so the fields become editable as the
			// values appear.
			txtClusterXReplica.Text = obj.OrizontalReplica.ToString();
			txtClusterYReplica.Text = obj.VerticalReplica.ToString();
			txtPosRandomPercentage.Text = obj.PositionRandomPercentage.ToString();
			txtSizeRandomPercentage.Text = obj.SizeRandomPercentage.ToString();
			txtRotRandomPercentage.Text = obj.RotationRandomPercentage.ToString();
			
			
			
			m_bLoading = false;
		}
	}
}
