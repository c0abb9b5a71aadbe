/*
 * Property panel for the selected point of a multiple-point drawing object. It shows the point's
 * 1-based index over the point count and its X and Y, which are written back when a text box loses
 * focus. The buttons unselect the point, step to the previous or next point, or delete it through
 * the canvas, and each refreshes the panel and redraws the map. m_bLoading blocks write-back while
 * the panel is filling its boxes.
 */
using System;
using System.Windows.Forms;

namespace FantasyMaps
{
	internal class PanelPropertySinglePoint : PanelPropertySet
	{
		GroupBox grpSinglePointTitle;
		Label lblX;
		NumericTextBox txtX;
		Label lblY;
		NumericTextBox txtY;
		Button btnUnselect;
		Button btnPrev;
		Button btnNext;
		Button btnDel;
		Label lblPointPosition;
		
		public PanelPropertySinglePoint() {
			// Layout width used by Positioning for the index label.
			m_iWidth = 100;
			PropertyPanelId = PropertyPanel_Id.SINGLEPOINT;
			this.SizeChanged += PanelPropertySinglePoint_SizeChanged;
		}
		
		/// <summary>
		/// Re-read on every access from the current object; it is null when that object is not a
		/// D_MultiplePointObject, which each handler checks.
		/// </summary>
		private FantasyMaps.DrawingClasses.D_MultiplePointObject MPO {
			get {
				DrawingClasses.DrawingObject o = GetDrawingObject();
				if (o is FantasyMaps.DrawingClasses.D_MultiplePointObject) {
					return (FantasyMaps.DrawingClasses.D_MultiplePointObject)o;
				}
				else {
					return null;
				}
			}
		}
		private void PanelPropertySinglePoint_SizeChanged(object sender, EventArgs e){
			grpSinglePointTitle.Size = this.Size;
		}
		
		/// <summary>
		/// The text boxes commit on LostFocus, not on each keystroke, so half-typed values are not
		/// applied.
		/// </summary>
		protected override void CreateControls()
		{
			
			grpSinglePointTitle = new GroupBox();
			grpSinglePointTitle.Text = "Selected Point";
			grpSinglePointTitle.BackColor = System.Drawing.Color.Transparent;
			
			lblPointPosition = new Label();
			lblPointPosition.Text = "-/- ";
			lblPointPosition.BackColor = System.Drawing.Color.Transparent;
			
			lblX = new Label();
			lblX.Text = "X : ";
			lblX.BackColor = System.Drawing.Color.Transparent;

			lblY = new Label();
			lblY.Text = "Y : ";
			lblY.BackColor = System.Drawing.Color.Transparent;

			txtX = new NumericTextBox();
			// Connetto gli eventi
			txtX.LostFocus += PropertyChanged;


			txtY = new NumericTextBox();
			// Connetto gli eventi
			txtY.LostFocus += PropertyChanged;


			btnUnselect = new Button();
			btnUnselect.Text = "Unselect";
			btnUnselect.FlatStyle = FlatStyle.Standard;
			btnUnselect.Click += btnUnselect_Click;

			btnPrev = new Button();
			btnPrev.Text = "<";
			btnPrev.FlatStyle = FlatStyle.Standard;
			btnPrev.Click += btnPrev_Click;
			
			btnNext = new Button();
			btnNext.Text = ">";
			btnNext.FlatStyle = FlatStyle.Standard;
			btnNext.Click += btnNext_Click;
			
			btnDel = new Button();
			btnDel.Text = "DEL";
			btnDel.FlatStyle = FlatStyle.Standard;
			btnDel.Click += btnDelete_Click;

			grpSinglePointTitle.Controls.Add(lblPointPosition);
			grpSinglePointTitle.Controls.Add(lblX);
			grpSinglePointTitle.Controls.Add(lblY);
			grpSinglePointTitle.Controls.Add(txtX);
			grpSinglePointTitle.Controls.Add(txtY);
			grpSinglePointTitle.Controls.Add(btnUnselect);
			grpSinglePointTitle.Controls.Add(btnPrev);
			grpSinglePointTitle.Controls.Add(btnNext);
			grpSinglePointTitle.Controls.Add(btnDel);
			
			this.Controls.Add(grpSinglePointTitle);
			
			Positioning();


		}
		void btnDelete_Click(object sender, EventArgs e)
		{
			MapClasses.Canvas cnv = GetCanvasReference();
			if (cnv == null)
				return;
			if (MPO == null) 
				return;
			
			// The selected index may be -1, as UpdateDataFromObject shows; it is passed to the
			// canvas as is.
			int p = MPO.GetSelectedPointPos();
			cnv.DeletePoint(p);
			UpdateDataFromObject();
			RedrawMap();
		}

		void btnNext_Click(object sender, EventArgs e)
		{
			if (MPO == null) 
				return;
			
			MPO.SelectNextPoint();
			UpdateDataFromObject();
			RedrawMap();
		}
		void btnPrev_Click(object sender, EventArgs e)
		{
			if (MPO == null) 
				return;

			MPO.SelectPrevPoint();
			UpdateDataFromObject();
			RedrawMap();
		}
		void btnUnselect_Click(object sender, EventArgs e)
		{
			if (MPO == null) 
				return;

			MPO.UnselectSinglePoint();
			UpdateDataFromObject();
			RedrawMap();
		}
		

		
		/// <summary>
		/// Fixed pixel layout: the prev, del and next buttons, 20 + 40 + 20 wide, fill the same 80
		/// pixels as the Unselect button above them.
		/// </summary>
		private void Positioning() {
			int leftdist = 10;
			lblPointPosition.Location = new System.Drawing.Point(leftdist,15);
			lblPointPosition.Size = new System.Drawing.Size(m_iWidth-30, 20);
			lblPointPosition.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			
			
			lblX.Location = new System.Drawing.Point(leftdist,45);
			lblX.Size = new System.Drawing.Size(20,20);
			txtX.Location = new System.Drawing.Point(leftdist+20,42);
			txtX.Size = new System.Drawing.Size(50,20);
			
			lblY.Location = new System.Drawing.Point(leftdist,70);
			lblY.Size = new System.Drawing.Size(20,20);
			txtY.Location = new System.Drawing.Point(leftdist+20,68);
			txtY.Size = new System.Drawing.Size(50,20);

			btnUnselect.Location  = new System.Drawing.Point(leftdist,90);
			btnUnselect.Size = new System.Drawing.Size(80,20);

			btnPrev.Location  = new System.Drawing.Point(leftdist,110);
			btnPrev.Size = new System.Drawing.Size(20,20);
			
			btnDel.Location  = new System.Drawing.Point(leftdist+20,110);
			btnDel.Size = new System.Drawing.Size(40,20);

			btnNext.Location  = new System.Drawing.Point(leftdist+60,110);
			btnNext.Size = new System.Drawing.Size(20,20);

		}

		private void PropertyChanged(object sender, EventArgs e)
		{
		   	UpdateDataToObject();
		}
		/// <summary>
		/// Returns early without an MPO or while m_bLoading is set, so filling the boxes from the
		/// object never writes back to it.
		/// </summary>
		protected override void UpdateDataToObject()
		{
			if (MPO == null) {
				return;
			}
			if (m_bLoading)      
				return;
			base.UpdateDataToObject();
			MPO.SetSelectedPoint(new System.Drawing.Point(this.txtX.GetValue(), this.txtY.GetValue()));
			this.RedrawMap();
			UpdateTreeLayerPanel();
		}
		/// <summary>
		/// With no selected point the boxes are cleared and disabled, but the index label keeps its
		/// previous text. Otherwise the index is shown 1-based, e.g. position 0 of 5 shows "1/5"
		/// and -1 shows "-/5".
		/// </summary>
		public override void UpdateDataFromObject()
		{
			bool IsSinglePointSelected = (MPO != null) ? MPO.IsSelectedPoint() : false;
			if (!IsSinglePointSelected) {
				m_bLoading = true;
				txtX.Text = "";
				txtY.Text = "";
				txtX.Enabled = false;
				txtY.Enabled = false;
				btnUnselect.Enabled = false;
				m_bLoading = false;
				return;
			}
			txtX.Enabled = true;
			txtY.Enabled = true;
			btnUnselect.Enabled = true;
			m_bLoading = true;
			System.Drawing.Point posselect = MPO.GetSelectedPoint();
			txtX.Text = posselect.X.ToString();
			txtY.Text = posselect.Y.ToString();
			
			int selectedPoint =  MPO.GetSelectedPointPos();
			string selectedpoint_str = (selectedPoint != -1) ? (selectedPoint+1).ToString() : "-";
			lblPointPosition.Text = selectedpoint_str +"/"+ MPO.GetNumOfPoints().ToString();
			
			m_bLoading = false;
		}
		
		/// <summary>
		/// Returns the referenced object as a D_Generic, or null when there is none or it is
		/// another type.
		/// </summary>
		private FantasyMaps.DrawingClasses.D_Generic GetObject()
		{
			if (m_pObjReference==null)
				return null;
			if (m_pObjReference is FantasyMaps.DrawingClasses.D_Generic)
				return (FantasyMaps.DrawingClasses.D_Generic)m_pObjReference;
			return null;
		}
		
	}
}
