#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace FantasyMaps
{
	partial class frmTerrainConfiguration : System.Windows.Forms.Form
	{
		#region Designer generated code
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Panel pnlLevels;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnLoad;
		private System.Windows.Forms.GroupBox grpLayer;
		private System.Windows.Forms.Label lblTexturePercent;
		private System.Windows.Forms.Label lblLevelTexture;
		private System.Windows.Forms.Label lblLevelColor;
		private System.Windows.Forms.Label lblLevelTopHeight;
		private System.Windows.Forms.Button btnDeleteLayer;
		private System.Windows.Forms.Button btnAddAbove;
		private System.Windows.Forms.Button btnSplit;
		private System.Windows.Forms.GroupBox grpCliff;
		private System.Windows.Forms.Label lblCliffThreshold;
		private System.Windows.Forms.Label lblCliffTexture;
		private System.Windows.Forms.Button btnUp;
		private System.Windows.Forms.Button btnDown;
		private System.Windows.Forms.Label lblCliffTexturePercent;
		private System.Windows.Forms.GroupBox grpLight;
		private System.Windows.Forms.Label lblLightDirection;
		private System.Windows.Forms.Label lblDiffuseLight;
		private System.Windows.Forms.Label lblNote;
		private System.Windows.Forms.Label lblMouseHeight;
		private System.Windows.Forms.Label lblLevelBottomHeight;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblPlus1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblPlus2;

		//---------------------------------------------------------------------
		//Required method for Designer support - do not modify
		//the contents of this method with the code editor
		//---------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.pnlLevels = new System.Windows.Forms.Panel();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnLoad = new System.Windows.Forms.Button();
			this.grpLayer = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.lblPlus2 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lblPlus1 = new System.Windows.Forms.Label();
			this.lblLevelBottomHeight = new System.Windows.Forms.Label();
			this.lblTexturePercent = new System.Windows.Forms.Label();
			this.lblLevelTexture = new System.Windows.Forms.Label();
			this.lblLevelColor = new System.Windows.Forms.Label();
			this.lblLevelTopHeight = new System.Windows.Forms.Label();
			this.btnDeleteLayer = new System.Windows.Forms.Button();
			this.btnAddAbove = new System.Windows.Forms.Button();
			this.btnSplit = new System.Windows.Forms.Button();
			this.grpCliff = new System.Windows.Forms.GroupBox();
			this.lblCliffTexturePercent = new System.Windows.Forms.Label();
			this.lblCliffThreshold = new System.Windows.Forms.Label();
			this.lblCliffTexture = new System.Windows.Forms.Label();
			this.btnUp = new System.Windows.Forms.Button();
			this.btnDown = new System.Windows.Forms.Button();
			this.grpLight = new System.Windows.Forms.GroupBox();
			this.lblNote = new System.Windows.Forms.Label();
			this.lblLightDirection = new System.Windows.Forms.Label();
			this.lblDiffuseLight = new System.Windows.Forms.Label();
			this.lblMouseHeight = new System.Windows.Forms.Label();
			this.grpLayer.SuspendLayout();
			this.grpCliff.SuspendLayout();
			this.grpLight.SuspendLayout();
			this.SuspendLayout();
			//
			//btnOK
			//
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(612, 470);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(87, 36);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "Close";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			//pnlLevels
			//
			this.pnlLevels.Location = new System.Drawing.Point(13, 11);
			this.pnlLevels.Name = "pnlLevels";
			this.pnlLevels.Size = new System.Drawing.Size(177, 455);
			this.pnlLevels.TabIndex = 1;
			this.pnlLevels.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlLevels_MouseMove);
			//
			//btnSave
			//
			this.btnSave.Location = new System.Drawing.Point(12, 472);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(86, 34);
			this.btnSave.TabIndex = 7;
			this.btnSave.Text = "Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			//
			//btnLoad
			//
			this.btnLoad.Location = new System.Drawing.Point(104, 472);
			this.btnLoad.Name = "btnLoad";
			this.btnLoad.Size = new System.Drawing.Size(86, 34);
			this.btnLoad.TabIndex = 8;
			this.btnLoad.Text = "Load";
			this.btnLoad.UseVisualStyleBackColor = true;
			this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
			//
			//grpLayer
			//
			this.grpLayer.Controls.Add(this.label1);
			this.grpLayer.Controls.Add(this.lblPlus2);
			this.grpLayer.Controls.Add(this.label2);
			this.grpLayer.Controls.Add(this.lblPlus1);
			this.grpLayer.Controls.Add(this.lblLevelBottomHeight);
			this.grpLayer.Controls.Add(this.lblTexturePercent);
			this.grpLayer.Controls.Add(this.lblLevelTexture);
			this.grpLayer.Controls.Add(this.lblLevelColor);
			this.grpLayer.Controls.Add(this.lblLevelTopHeight);
			this.grpLayer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.grpLayer.ForeColor = System.Drawing.SystemColors.ControlText;
			this.grpLayer.Location = new System.Drawing.Point(198, 47);
			this.grpLayer.Name = "grpLayer";
			this.grpLayer.Size = new System.Drawing.Size(279, 227);
			this.grpLayer.TabIndex = 10;
			this.grpLayer.TabStop = false;
			this.grpLayer.Text = "Rendering Layer";
			//
			//label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(245, 60);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(15, 13);
			this.label1.TabIndex = 18;
			this.label1.Text = "%";
			//
			//lblPlus2
			//
			this.lblPlus2.AutoSize = true;
			this.lblPlus2.Location = new System.Drawing.Point(185, 60);
			this.lblPlus2.Name = "lblPlus2";
			this.lblPlus2.Size = new System.Drawing.Size(13, 13);
			this.lblPlus2.TabIndex = 17;
			this.lblPlus2.Text = "+";
			//
			//label2
			//
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(245, 33);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(15, 13);
			this.label2.TabIndex = 16;
			this.label2.Text = "%";
			//
			//lblPlus1
			//
			this.lblPlus1.AutoSize = true;
			this.lblPlus1.Location = new System.Drawing.Point(185, 33);
			this.lblPlus1.Name = "lblPlus1";
			this.lblPlus1.Size = new System.Drawing.Size(13, 13);
			this.lblPlus1.TabIndex = 15;
			this.lblPlus1.Text = "+";
			//
			//lblLevelBottomHeight
			//
			this.lblLevelBottomHeight.AutoSize = true;
			this.lblLevelBottomHeight.Location = new System.Drawing.Point(39, 60);
			this.lblLevelBottomHeight.Name = "lblLevelBottomHeight";
			this.lblLevelBottomHeight.Size = new System.Drawing.Size(79, 13);
			this.lblLevelBottomHeight.TabIndex = 14;
			this.lblLevelBottomHeight.Text = "Lower Height : ";
			//
			//lblTexturePercent
			//
			this.lblTexturePercent.AutoSize = true;
			this.lblTexturePercent.Location = new System.Drawing.Point(57, 110);
			this.lblTexturePercent.Name = "lblTexturePercent";
			this.lblTexturePercent.Size = new System.Drawing.Size(63, 13);
			this.lblTexturePercent.TabIndex = 13;
			this.lblTexturePercent.Text = "Texture % : ";
			//
			//lblLevelTexture
			//
			this.lblLevelTexture.AutoSize = true;
			this.lblLevelTexture.Location = new System.Drawing.Point(39, 138);
			this.lblLevelTexture.Name = "lblLevelTexture";
			this.lblLevelTexture.Size = new System.Drawing.Size(81, 13);
			this.lblLevelTexture.TabIndex = 12;
			this.lblLevelTexture.Text = "Level Texture : ";
			//
			//lblLevelColor
			//
			this.lblLevelColor.AutoSize = true;
			this.lblLevelColor.Location = new System.Drawing.Point(46, 85);
			this.lblLevelColor.Name = "lblLevelColor";
			this.lblLevelColor.Size = new System.Drawing.Size(72, 13);
			this.lblLevelColor.TabIndex = 11;
			this.lblLevelColor.Text = "Base Colors : ";
			//
			//lblLevelTopHeight
			//
			this.lblLevelTopHeight.AutoSize = true;
			this.lblLevelTopHeight.Location = new System.Drawing.Point(39, 33);
			this.lblLevelTopHeight.Name = "lblLevelTopHeight";
			this.lblLevelTopHeight.Size = new System.Drawing.Size(79, 13);
			this.lblLevelTopHeight.TabIndex = 10;
			this.lblLevelTopHeight.Text = "Upper Height : ";
			//
			//btnDeleteLayer
			//
			this.btnDeleteLayer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDeleteLayer.Location = new System.Drawing.Point(198, 280);
			this.btnDeleteLayer.Name = "btnDeleteLayer";
			this.btnDeleteLayer.Size = new System.Drawing.Size(80, 34);
			this.btnDeleteLayer.TabIndex = 11;
			this.btnDeleteLayer.Text = "Delete";
			this.btnDeleteLayer.UseVisualStyleBackColor = true;
			this.btnDeleteLayer.Click += new System.EventHandler(this.btnDeleteLayer_Click);
			//
			//btnAddAbove
			//
			this.btnAddAbove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAddAbove.Location = new System.Drawing.Point(284, 280);
			this.btnAddAbove.Name = "btnAddAbove";
			this.btnAddAbove.Size = new System.Drawing.Size(80, 34);
			this.btnAddAbove.TabIndex = 12;
			this.btnAddAbove.Text = "Add Above";
			this.btnAddAbove.UseVisualStyleBackColor = true;
			this.btnAddAbove.Click += new System.EventHandler(this.btnAddAbove_Click);
			//
			//btnSplit
			//
			this.btnSplit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSplit.Location = new System.Drawing.Point(370, 280);
			this.btnSplit.Name = "btnSplit";
			this.btnSplit.Size = new System.Drawing.Size(80, 34);
			this.btnSplit.TabIndex = 15;
			this.btnSplit.Text = "Split";
			this.btnSplit.UseVisualStyleBackColor = true;
			this.btnSplit.Click += new System.EventHandler(this.btnAddBelove_Click);
			//
			//grpCliff
			//
			this.grpCliff.Controls.Add(this.lblCliffTexturePercent);
			this.grpCliff.Controls.Add(this.lblCliffThreshold);
			this.grpCliff.Controls.Add(this.lblCliffTexture);
			this.grpCliff.Location = new System.Drawing.Point(483, 47);
			this.grpCliff.Name = "grpCliff";
			this.grpCliff.Size = new System.Drawing.Size(216, 227);
			this.grpCliff.TabIndex = 16;
			this.grpCliff.TabStop = false;
			this.grpCliff.Text = "Cliff";
			//
			//lblCliffTexturePercent
			//
			this.lblCliffTexturePercent.AutoSize = true;
			this.lblCliffTexturePercent.Location = new System.Drawing.Point(33, 60);
			this.lblCliffTexturePercent.Name = "lblCliffTexturePercent";
			this.lblCliffTexturePercent.Size = new System.Drawing.Size(63, 13);
			this.lblCliffTexturePercent.TabIndex = 14;
			this.lblCliffTexturePercent.Text = "Texture % : ";
			//
			//lblCliffThreshold
			//
			this.lblCliffThreshold.AutoSize = true;
			this.lblCliffThreshold.Location = new System.Drawing.Point(13, 33);
			this.lblCliffThreshold.Name = "lblCliffThreshold";
			this.lblCliffThreshold.Size = new System.Drawing.Size(83, 13);
			this.lblCliffThreshold.TabIndex = 16;
			this.lblCliffThreshold.Text = "Cliff Threshold : ";
			//
			//lblCliffTexture
			//
			this.lblCliffTexture.AutoSize = true;
			this.lblCliffTexture.Location = new System.Drawing.Point(24, 85);
			this.lblCliffTexture.Name = "lblCliffTexture";
			this.lblCliffTexture.Size = new System.Drawing.Size(72, 13);
			this.lblCliffTexture.TabIndex = 15;
			this.lblCliffTexture.Text = "Cliff Texture : ";
			//
			//btnUp
			//
			this.btnUp.Location = new System.Drawing.Point(198, 11);
			this.btnUp.Name = "btnUp";
			this.btnUp.Size = new System.Drawing.Size(21, 19);
			this.btnUp.TabIndex = 17;
			this.btnUp.UseVisualStyleBackColor = true;
			this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
			//
			//btnDown
			//
			this.btnDown.Location = new System.Drawing.Point(198, 447);
			this.btnDown.Name = "btnDown";
			this.btnDown.Size = new System.Drawing.Size(21, 19);
			this.btnDown.TabIndex = 18;
			this.btnDown.UseVisualStyleBackColor = true;
			this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
			//
			//grpLight
			//
			this.grpLight.Controls.Add(this.lblNote);
			this.grpLight.Controls.Add(this.lblLightDirection);
			this.grpLight.Controls.Add(this.lblDiffuseLight);
			this.grpLight.Location = new System.Drawing.Point(483, 280);
			this.grpLight.Name = "grpLight";
			this.grpLight.Size = new System.Drawing.Size(216, 182);
			this.grpLight.TabIndex = 17;
			this.grpLight.TabStop = false;
			this.grpLight.Text = "Light";
			//
			//lblNote
			//
			this.lblNote.ForeColor = System.Drawing.Color.Maroon;
			this.lblNote.Location = new System.Drawing.Point(21, 143);
			this.lblNote.Name = "lblNote";
			this.lblNote.Size = new System.Drawing.Size(167, 36);
			this.lblNote.TabIndex = 17;
			this.lblNote.Text = "Note: Directional Light Not Performed under sea level";
			//
			//lblLightDirection
			//
			this.lblLightDirection.AutoSize = true;
			this.lblLightDirection.Location = new System.Drawing.Point(21, 59);
			this.lblLightDirection.Name = "lblLightDirection";
			this.lblLightDirection.Size = new System.Drawing.Size(58, 13);
			this.lblLightDirection.TabIndex = 14;
			this.lblLightDirection.Text = "Direction : ";
			//
			//lblDiffuseLight
			//
			this.lblDiffuseLight.AutoSize = true;
			this.lblDiffuseLight.Location = new System.Drawing.Point(13, 33);
			this.lblDiffuseLight.Name = "lblDiffuseLight";
			this.lblDiffuseLight.Size = new System.Drawing.Size(66, 13);
			this.lblDiffuseLight.TabIndex = 16;
			this.lblDiffuseLight.Text = "Diffuse (%) : ";
			//
			//lblMouseHeight
			//
			this.lblMouseHeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblMouseHeight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblMouseHeight.Location = new System.Drawing.Point(211, 483);
			this.lblMouseHeight.Name = "lblMouseHeight";
			this.lblMouseHeight.Size = new System.Drawing.Size(89, 22);
			this.lblMouseHeight.TabIndex = 20;
			this.lblMouseHeight.Text = "label1";
			this.lblMouseHeight.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			//frmTerrainConfiguration
			//
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(719, 518);
			this.Controls.Add(this.lblMouseHeight);
			this.Controls.Add(this.grpLight);
			this.Controls.Add(this.btnDown);
			this.Controls.Add(this.btnUp);
			this.Controls.Add(this.grpCliff);
			this.Controls.Add(this.btnSplit);
			this.Controls.Add(this.btnAddAbove);
			this.Controls.Add(this.btnDeleteLayer);
			this.Controls.Add(this.grpLayer);
			this.Controls.Add(this.btnLoad);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.pnlLevels);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "frmTerrainConfiguration";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Terrain Render Configuration";
			this.Load += new System.EventHandler(this.frmTerrainConfiguration_Load);
			this.grpLayer.ResumeLayout(false);
			this.grpLayer.PerformLayout();
			this.grpCliff.ResumeLayout(false);
			this.grpCliff.PerformLayout();
			this.grpLight.ResumeLayout(false);
			this.grpLight.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
