namespace FantasyMaps
{
    partial class frmCampaignMap
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblMapName = new System.Windows.Forms.Label();
            this.txtMapName = new System.Windows.Forms.TextBox();
            this.grpBackgorundPreview = new System.Windows.Forms.GroupBox();
            this.lblHeight = new System.Windows.Forms.Label();
            this.lblWidth = new System.Windows.Forms.Label();
            this.btnAdjustImage = new System.Windows.Forms.Button();
            this.btnLoadBackground = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.grpVisionType = new System.Windows.Forms.GroupBox();
            this.rdbFoWDistanceRay = new System.Windows.Forms.RadioButton();
            this.rdbFOWDistance = new System.Windows.Forms.RadioButton();
            this.rdbFogOfWar = new System.Windows.Forms.RadioButton();
            this.rdbOpenVisionType = new System.Windows.Forms.RadioButton();
            this.grpScale = new System.Windows.Forms.GroupBox();
            this.lblScale = new System.Windows.Forms.Label();
            this.grpMapSize = new System.Windows.Forms.GroupBox();
            this.lblMapHeight = new System.Windows.Forms.Label();
            this.lblMapWidth = new System.Windows.Forms.Label();
            this.btnAdjustMapSize = new System.Windows.Forms.Button();
            this.grpBackgorundPreview.SuspendLayout();
            this.grpVisionType.SuspendLayout();
            this.grpScale.SuspendLayout();
            this.grpMapSize.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMapName
            // 
            this.lblMapName.AutoSize = true;
            this.lblMapName.Location = new System.Drawing.Point(21, 25);
            this.lblMapName.Name = "lblMapName";
            this.lblMapName.Size = new System.Drawing.Size(59, 13);
            this.lblMapName.TabIndex = 0;
            this.lblMapName.Text = "Map Name";
            // 
            // txtMapName
            // 
            this.txtMapName.Location = new System.Drawing.Point(86, 22);
            this.txtMapName.Name = "txtMapName";
            this.txtMapName.Size = new System.Drawing.Size(295, 20);
            this.txtMapName.TabIndex = 1;
            // 
            // grpBackgorundPreview
            // 
            this.grpBackgorundPreview.Controls.Add(this.lblHeight);
            this.grpBackgorundPreview.Controls.Add(this.lblWidth);
            this.grpBackgorundPreview.Controls.Add(this.btnAdjustImage);
            this.grpBackgorundPreview.Controls.Add(this.btnLoadBackground);
            this.grpBackgorundPreview.Controls.Add(this.panel1);
            this.grpBackgorundPreview.Location = new System.Drawing.Point(24, 58);
            this.grpBackgorundPreview.Name = "grpBackgorundPreview";
            this.grpBackgorundPreview.Size = new System.Drawing.Size(356, 314);
            this.grpBackgorundPreview.TabIndex = 2;
            this.grpBackgorundPreview.TabStop = false;
            this.grpBackgorundPreview.Text = "Background";
            // 
            // lblHeight
            // 
            this.lblHeight.AutoSize = true;
            this.lblHeight.Location = new System.Drawing.Point(210, 242);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(24, 13);
            this.lblHeight.TabIndex = 11;
            this.lblHeight.Text = "H : ";
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new System.Drawing.Point(127, 242);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(27, 13);
            this.lblWidth.TabIndex = 10;
            this.lblWidth.Text = "W : ";
            // 
            // btnAdjustImage
            // 
            this.btnAdjustImage.Location = new System.Drawing.Point(127, 273);
            this.btnAdjustImage.Name = "btnAdjustImage";
            this.btnAdjustImage.Size = new System.Drawing.Size(207, 25);
            this.btnAdjustImage.TabIndex = 9;
            this.btnAdjustImage.Text = "Ajust Background Size to Map";
            this.btnAdjustImage.UseVisualStyleBackColor = true;
            this.btnAdjustImage.Click += new System.EventHandler(this.btnAdjustImage_Click);
            // 
            // btnLoadBackground
            // 
            this.btnLoadBackground.Location = new System.Drawing.Point(18, 242);
            this.btnLoadBackground.Name = "btnLoadBackground";
            this.btnLoadBackground.Size = new System.Drawing.Size(103, 56);
            this.btnLoadBackground.TabIndex = 4;
            this.btnLoadBackground.Text = "Load\r\nBackgorund";
            this.btnLoadBackground.UseVisualStyleBackColor = true;
            this.btnLoadBackground.Click += new System.EventHandler(this.btnLoadBackground_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Location = new System.Drawing.Point(18, 19);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(316, 208);
            this.panel1.TabIndex = 1;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(396, 331);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(262, 41);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Save";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // grpVisionType
            // 
            this.grpVisionType.Controls.Add(this.rdbFoWDistanceRay);
            this.grpVisionType.Controls.Add(this.rdbFOWDistance);
            this.grpVisionType.Controls.Add(this.rdbFogOfWar);
            this.grpVisionType.Controls.Add(this.rdbOpenVisionType);
            this.grpVisionType.Location = new System.Drawing.Point(396, 200);
            this.grpVisionType.Name = "grpVisionType";
            this.grpVisionType.Size = new System.Drawing.Size(262, 125);
            this.grpVisionType.TabIndex = 6;
            this.grpVisionType.TabStop = false;
            this.grpVisionType.Text = "Vision Type";
            // 
            // rdbFoWDistanceRay
            // 
            this.rdbFoWDistanceRay.AutoSize = true;
            this.rdbFoWDistanceRay.Location = new System.Drawing.Point(17, 94);
            this.rdbFoWDistanceRay.Name = "rdbFoWDistanceRay";
            this.rdbFoWDistanceRay.Size = new System.Drawing.Size(201, 17);
            this.rdbFoWDistanceRay.TabIndex = 3;
            this.rdbFoWDistanceRay.TabStop = true;
            this.rdbFoWDistanceRay.Text = "Fog Of War + Distance + RayTracing";
            this.rdbFoWDistanceRay.UseVisualStyleBackColor = true;
            // 
            // rdbFOWDistance
            // 
            this.rdbFOWDistance.AutoSize = true;
            this.rdbFOWDistance.Location = new System.Drawing.Point(17, 71);
            this.rdbFOWDistance.Name = "rdbFOWDistance";
            this.rdbFOWDistance.Size = new System.Drawing.Size(134, 17);
            this.rdbFOWDistance.TabIndex = 2;
            this.rdbFOWDistance.TabStop = true;
            this.rdbFOWDistance.Text = "Fog Of War + Distance";
            this.rdbFOWDistance.UseVisualStyleBackColor = true;
            // 
            // rdbFogOfWar
            // 
            this.rdbFogOfWar.AutoSize = true;
            this.rdbFogOfWar.Location = new System.Drawing.Point(17, 48);
            this.rdbFogOfWar.Name = "rdbFogOfWar";
            this.rdbFogOfWar.Size = new System.Drawing.Size(80, 17);
            this.rdbFogOfWar.TabIndex = 1;
            this.rdbFogOfWar.TabStop = true;
            this.rdbFogOfWar.Text = "Fog Of War";
            this.rdbFogOfWar.UseVisualStyleBackColor = true;
            // 
            // rdbOpenVisionType
            // 
            this.rdbOpenVisionType.AutoSize = true;
            this.rdbOpenVisionType.Location = new System.Drawing.Point(17, 25);
            this.rdbOpenVisionType.Name = "rdbOpenVisionType";
            this.rdbOpenVisionType.Size = new System.Drawing.Size(51, 17);
            this.rdbOpenVisionType.TabIndex = 0;
            this.rdbOpenVisionType.TabStop = true;
            this.rdbOpenVisionType.Text = "Open";
            this.rdbOpenVisionType.UseVisualStyleBackColor = true;
            // 
            // grpScale
            // 
            this.grpScale.Controls.Add(this.lblScale);
            this.grpScale.Location = new System.Drawing.Point(396, 132);
            this.grpScale.Name = "grpScale";
            this.grpScale.Size = new System.Drawing.Size(262, 62);
            this.grpScale.TabIndex = 11;
            this.grpScale.TabStop = false;
            this.grpScale.Text = "Scale";
            // 
            // lblScale
            // 
            this.lblScale.AutoSize = true;
            this.lblScale.Location = new System.Drawing.Point(67, 26);
            this.lblScale.Name = "lblScale";
            this.lblScale.Size = new System.Drawing.Size(30, 13);
            this.lblScale.TabIndex = 0;
            this.lblScale.Text = "px = ";
            // 
            // grpMapSize
            // 
            this.grpMapSize.Controls.Add(this.btnAdjustMapSize);
            this.grpMapSize.Controls.Add(this.lblMapHeight);
            this.grpMapSize.Controls.Add(this.lblMapWidth);
            this.grpMapSize.Location = new System.Drawing.Point(394, 21);
            this.grpMapSize.Name = "grpMapSize";
            this.grpMapSize.Size = new System.Drawing.Size(263, 105);
            this.grpMapSize.TabIndex = 12;
            this.grpMapSize.TabStop = false;
            this.grpMapSize.Text = "Map Size";
            // 
            // lblMapHeight
            // 
            this.lblMapHeight.AutoSize = true;
            this.lblMapHeight.Location = new System.Drawing.Point(107, 26);
            this.lblMapHeight.Name = "lblMapHeight";
            this.lblMapHeight.Size = new System.Drawing.Size(24, 13);
            this.lblMapHeight.TabIndex = 11;
            this.lblMapHeight.Text = "H : ";
            // 
            // lblMapWidth
            // 
            this.lblMapWidth.AutoSize = true;
            this.lblMapWidth.Location = new System.Drawing.Point(16, 26);
            this.lblMapWidth.Name = "lblMapWidth";
            this.lblMapWidth.Size = new System.Drawing.Size(27, 13);
            this.lblMapWidth.TabIndex = 10;
            this.lblMapWidth.Text = "W : ";
            // 
            // btnAdjustMapSize
            // 
            this.btnAdjustMapSize.Location = new System.Drawing.Point(19, 65);
            this.btnAdjustMapSize.Name = "btnAdjustMapSize";
            this.btnAdjustMapSize.Size = new System.Drawing.Size(223, 25);
            this.btnAdjustMapSize.TabIndex = 12;
            this.btnAdjustMapSize.Text = "Ajust Map Size To Background";
            this.btnAdjustMapSize.UseVisualStyleBackColor = true;
            this.btnAdjustMapSize.Click += new System.EventHandler(this.btnAdjustMapSize_Click);
            // 
            // frmCampaignMap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(677, 388);
            this.Controls.Add(this.grpMapSize);
            this.Controls.Add(this.grpScale);
            this.Controls.Add(this.grpVisionType);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.grpBackgorundPreview);
            this.Controls.Add(this.txtMapName);
            this.Controls.Add(this.lblMapName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "frmCampaignMap";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Campaign Map";
            this.Load += new System.EventHandler(this.frmCampaignMap_Load);
            this.grpBackgorundPreview.ResumeLayout(false);
            this.grpBackgorundPreview.PerformLayout();
            this.grpVisionType.ResumeLayout(false);
            this.grpVisionType.PerformLayout();
            this.grpScale.ResumeLayout(false);
            this.grpScale.PerformLayout();
            this.grpMapSize.ResumeLayout(false);
            this.grpMapSize.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label lblMapName;
        private System.Windows.Forms.TextBox txtMapName;
        private System.Windows.Forms.GroupBox grpBackgorundPreview;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox grpVisionType;
        private System.Windows.Forms.RadioButton rdbFoWDistanceRay;
        private System.Windows.Forms.RadioButton rdbFOWDistance;
        private System.Windows.Forms.RadioButton rdbFogOfWar;
        private System.Windows.Forms.RadioButton rdbOpenVisionType;
        private System.Windows.Forms.GroupBox grpScale;
        private System.Windows.Forms.Label lblScale;
        private System.Windows.Forms.Label lblHeight;
        private System.Windows.Forms.Label lblWidth;
        private System.Windows.Forms.Button btnAdjustImage;
        private System.Windows.Forms.Button btnLoadBackground;
        private System.Windows.Forms.GroupBox grpMapSize;
        private System.Windows.Forms.Label lblMapHeight;
        private System.Windows.Forms.Label lblMapWidth;
        private System.Windows.Forms.Button btnAdjustMapSize;
    }
}
