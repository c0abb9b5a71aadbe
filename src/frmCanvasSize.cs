/*
 * Dialog that edits a map's width and height and picks one of nine relocation anchors from a
 * three-by-three grid of button-style radio buttons. The caller fills m_iMapWidth and m_iMapHeight
 * before showing it. The Load handler copies them into the two numeric text boxes, and each edit
 * writes the parsed value back into the same fields. Each radio button's CheckedChanged handler
 * stores its anchor in relocateMethod. The caller reads these fields after OK or Cancel closes the
 * dialog through their DialogResult values.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FantasyMaps
{
	public class frmCanvasSize : System.Windows.Forms.Form
	{
		public int m_iMapWidth;
		public int m_iMapHeight;

		private NumericTextBox txtWidth;
		private NumericTextBox txtHeight;

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label lblHeight;
		private System.Windows.Forms.Label lblWidth;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.GroupBox grpShrink;
		private RadioButton radCR;
		private RadioButton radCC;
		private RadioButton radCL;
		private RadioButton radUR;
		private RadioButton radUC;
		private RadioButton radUL;
		private RadioButton radLR;
		private RadioButton radLC;
		private RadioButton radLL;
		/// <summary>
		/// This default matches radCC, which the constructor checks after InitializeComponent.
		/// </summary>
		public GlobalStatics.RELOCATE_METHOD relocateMethod = GlobalStatics.RELOCATE_METHOD.MC;

		public frmCanvasSize()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			radCC.Checked = true;

			// Create custom controls
			txtWidth = new NumericTextBox();
			// The text boxes are created after InitializeComponent because their positions are
			// taken from the labels. With the designer values, the width box lands at 185 + 44 + 5
			// = 234, 22 and the height box at 182 + 47 + 5 = 234, 49, so both sit in one column
			// three pixels above their labels.
			txtWidth.Location = new System.Drawing.Point(lblWidth.Location.X + lblWidth.Width + 5, lblWidth.Location.Y - 3);
			txtWidth.Size = new System.Drawing.Size(50, 20);
			txtWidth.Enabled = true;
			this.Controls.Add(txtWidth);

			txtHeight = new NumericTextBox();
			txtHeight.Location = new System.Drawing.Point(lblHeight.Location.X + lblHeight.Width + 5, lblHeight.Location.Y - 3);
			txtHeight.Size = new System.Drawing.Size(50, 20);
			txtHeight.Enabled = true;
			this.Controls.Add(txtHeight);

			// Wire up event handlers
			txtWidth.TextChanged += new System.EventHandler(this.txtWidth_TextChanged);
			txtHeight.TextChanged += new System.EventHandler(this.txtHeight_TextChanged);
		}

		private void txtWidth_TextChanged(object sender, System.EventArgs e)
		{
			// Runs on each text change, so the public field holds the last value GetValue returned
			// before the dialog closed.
			m_iMapWidth = txtWidth.GetValue();
		}

		private void txtHeight_TextChanged(object sender, System.EventArgs e)
		{
			m_iMapHeight = txtHeight.GetValue();
		}

		private void frmMapSize_Load(object sender, System.EventArgs e)
		{
			// Setting Text raises TextChanged when the text differs, which reads the values back
			// into these fields through GetValue.
			txtWidth.Text = m_iMapWidth.ToString();
			txtHeight.Text = m_iMapHeight.ToString();
		}

		private void radUR_CheckedChanged(object sender, EventArgs e)
		{
			this.relocateMethod = GlobalStatics.RELOCATE_METHOD.UR;
		}

		private void radUC_CheckedChanged(object sender, EventArgs e)
		{
			this.relocateMethod = GlobalStatics.RELOCATE_METHOD.UC;
		}

		private void radUL_CheckedChanged(object sender, EventArgs e)
		{
			this.relocateMethod = GlobalStatics.RELOCATE_METHOD.UL;
		}

		/// <summary>
		/// Button names use U, C and L for the top, middle and bottom rows, placed at Y 30, 59 and
		/// 88. The enum names the same rows U, M and B, so the C row maps to M and the L row to B.
		/// </summary>
		private void radCR_CheckedChanged(object sender, EventArgs e)
		{
			this.relocateMethod = GlobalStatics.RELOCATE_METHOD.MR;
		}

		private void radCC_CheckedChanged(object sender, EventArgs e)
		{
			this.relocateMethod = GlobalStatics.RELOCATE_METHOD.MC;
		}

		private void radCL_CheckedChanged(object sender, EventArgs e)
		{
			this.relocateMethod = GlobalStatics.RELOCATE_METHOD.ML;
		}

		private void radLR_CheckedChanged(object sender, EventArgs e)
		{
			this.relocateMethod = GlobalStatics.RELOCATE_METHOD.BR;
		}

		private void radLC_CheckedChanged(object sender, EventArgs e)
		{
			this.relocateMethod = GlobalStatics.RELOCATE_METHOD.BC;
		}

		private void radLL_CheckedChanged(object sender, EventArgs e)
		{
			this.relocateMethod = GlobalStatics.RELOCATE_METHOD.BL;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblHeight = new System.Windows.Forms.Label();
			this.lblWidth = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.grpShrink = new System.Windows.Forms.GroupBox();
			this.radLR = new System.Windows.Forms.RadioButton();
			this.radLC = new System.Windows.Forms.RadioButton();
			this.radLL = new System.Windows.Forms.RadioButton();
			this.radCR = new System.Windows.Forms.RadioButton();
			this.radCC = new System.Windows.Forms.RadioButton();
			this.radCL = new System.Windows.Forms.RadioButton();
			this.radUR = new System.Windows.Forms.RadioButton();
			this.radUC = new System.Windows.Forms.RadioButton();
			this.radUL = new System.Windows.Forms.RadioButton();
			this.grpShrink.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblHeight
			// 
			this.lblHeight.AutoSize = true;
			this.lblHeight.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblHeight.Location = new System.Drawing.Point(182, 52);
			this.lblHeight.Name = "lblHeight";
			this.lblHeight.Size = new System.Drawing.Size(47, 13);
			this.lblHeight.TabIndex = 5;
			this.lblHeight.Text = "Height : ";
			this.lblHeight.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblWidth
			// 
			this.lblWidth.AutoSize = true;
			this.lblWidth.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblWidth.Location = new System.Drawing.Point(185, 25);
			this.lblWidth.Name = "lblWidth";
			this.lblWidth.Size = new System.Drawing.Size(44, 13);
			this.lblWidth.TabIndex = 4;
			this.lblWidth.Text = "Width : ";
			this.lblWidth.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(185, 109);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(87, 31);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(289, 109);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(87, 31);
			this.btnOk.TabIndex = 6;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// grpShrink
			// 
			this.grpShrink.Controls.Add(this.radLR);
			this.grpShrink.Controls.Add(this.radLC);
			this.grpShrink.Controls.Add(this.radLL);
			this.grpShrink.Controls.Add(this.radCR);
			this.grpShrink.Controls.Add(this.radCC);
			this.grpShrink.Controls.Add(this.radCL);
			this.grpShrink.Controls.Add(this.radUR);
			this.grpShrink.Controls.Add(this.radUC);
			this.grpShrink.Controls.Add(this.radUL);
			this.grpShrink.Location = new System.Drawing.Point(12, 12);
			this.grpShrink.Name = "grpShrink";
			this.grpShrink.Size = new System.Drawing.Size(159, 128);
			this.grpShrink.TabIndex = 8;
			this.grpShrink.TabStop = false;
			this.grpShrink.Text = "Modify Action";
			// 
			// radLR
			// 
			this.radLR.Appearance = System.Windows.Forms.Appearance.Button;
			this.radLR.AutoSize = true;
			this.radLR.Location = new System.Drawing.Point(101, 88);
			this.radLR.Name = "radLR";
			this.radLR.Size = new System.Drawing.Size(31, 23);
			this.radLR.TabIndex = 8;
			this.radLR.TabStop = true;
			this.radLR.Text = "LR";
			this.radLR.UseVisualStyleBackColor = true;
			this.radLR.CheckedChanged += new System.EventHandler(this.radLR_CheckedChanged);
			// 
			// radLC
			// 
			this.radLC.Appearance = System.Windows.Forms.Appearance.Button;
			this.radLC.AutoSize = true;
			this.radLC.Location = new System.Drawing.Point(63, 88);
			this.radLC.Name = "radLC";
			this.radLC.Size = new System.Drawing.Size(30, 23);
			this.radLC.TabIndex = 7;
			this.radLC.TabStop = true;
			this.radLC.Text = "LC";
			this.radLC.UseVisualStyleBackColor = true;
			this.radLC.CheckedChanged += new System.EventHandler(this.radLC_CheckedChanged);
			// 
			// radLL
			// 
			this.radLL.Appearance = System.Windows.Forms.Appearance.Button;
			this.radLL.AutoSize = true;
			this.radLL.Location = new System.Drawing.Point(26, 88);
			this.radLL.Name = "radLL";
			this.radLL.Size = new System.Drawing.Size(29, 23);
			this.radLL.TabIndex = 6;
			this.radLL.TabStop = true;
			this.radLL.Text = "LL";
			this.radLL.UseVisualStyleBackColor = true;
			this.radLL.CheckedChanged += new System.EventHandler(this.radLL_CheckedChanged);
			// 
			// radCR
			// 
			this.radCR.Appearance = System.Windows.Forms.Appearance.Button;
			this.radCR.AutoSize = true;
			this.radCR.Location = new System.Drawing.Point(101, 59);
			this.radCR.Name = "radCR";
			this.radCR.Size = new System.Drawing.Size(32, 23);
			this.radCR.TabIndex = 5;
			this.radCR.TabStop = true;
			this.radCR.Text = "CR";
			this.radCR.UseVisualStyleBackColor = true;
			this.radCR.CheckedChanged += new System.EventHandler(this.radCR_CheckedChanged);
			// 
			// radCC
			// 
			this.radCC.Appearance = System.Windows.Forms.Appearance.Button;
			this.radCC.AutoSize = true;
			this.radCC.Location = new System.Drawing.Point(63, 59);
			this.radCC.Name = "radCC";
			this.radCC.Size = new System.Drawing.Size(31, 23);
			this.radCC.TabIndex = 4;
			this.radCC.TabStop = true;
			this.radCC.Text = "CC";
			this.radCC.UseVisualStyleBackColor = true;
			this.radCC.CheckedChanged += new System.EventHandler(this.radCC_CheckedChanged);
			// 
			// radCL
			// 
			this.radCL.Appearance = System.Windows.Forms.Appearance.Button;
			this.radCL.AutoSize = true;
			this.radCL.Location = new System.Drawing.Point(26, 59);
			this.radCL.Name = "radCL";
			this.radCL.Size = new System.Drawing.Size(30, 23);
			this.radCL.TabIndex = 3;
			this.radCL.TabStop = true;
			this.radCL.Text = "CL";
			this.radCL.UseVisualStyleBackColor = true;
			this.radCL.CheckedChanged += new System.EventHandler(this.radCL_CheckedChanged);
			// 
			// radUR
			// 
			this.radUR.Appearance = System.Windows.Forms.Appearance.Button;
			this.radUR.AutoSize = true;
			this.radUR.Location = new System.Drawing.Point(101, 30);
			this.radUR.Name = "radUR";
			this.radUR.Size = new System.Drawing.Size(33, 23);
			this.radUR.TabIndex = 2;
			this.radUR.TabStop = true;
			this.radUR.Text = "UR";
			this.radUR.UseVisualStyleBackColor = true;
			this.radUR.CheckedChanged += new System.EventHandler(this.radUR_CheckedChanged);
			// 
			// radUC
			// 
			this.radUC.Appearance = System.Windows.Forms.Appearance.Button;
			this.radUC.AutoSize = true;
			this.radUC.Location = new System.Drawing.Point(63, 30);
			this.radUC.Name = "radUC";
			this.radUC.Size = new System.Drawing.Size(32, 23);
			this.radUC.TabIndex = 1;
			this.radUC.TabStop = true;
			this.radUC.Text = "UC";
			this.radUC.UseVisualStyleBackColor = true;
			this.radUC.CheckedChanged += new System.EventHandler(this.radUC_CheckedChanged);
			// 
			// radUL
			// 
			this.radUL.Appearance = System.Windows.Forms.Appearance.Button;
			this.radUL.AutoSize = true;
			this.radUL.Location = new System.Drawing.Point(26, 30);
			this.radUL.Name = "radUL";
			this.radUL.Size = new System.Drawing.Size(31, 23);
			this.radUL.TabIndex = 0;
			this.radUL.TabStop = true;
			this.radUL.Text = "UL";
			this.radUL.UseVisualStyleBackColor = true;
			this.radUL.CheckedChanged += new System.EventHandler(this.radUL_CheckedChanged);
			// 
			// frmCanvasSize
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(398, 156);
			this.Controls.Add(this.grpShrink);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lblHeight);
			this.Controls.Add(this.lblWidth);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmCanvasSize";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Map Size";
			this.Load += new System.EventHandler(this.frmMapSize_Load);
			this.grpShrink.ResumeLayout(false);
			this.grpShrink.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
