namespace FantasyMaps
{
    partial class frmTerrainVoronoiSeedConfig
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpPoints = new System.Windows.Forms.GroupBox();
            this.lblSpacing = new System.Windows.Forms.Label();
            this.lblPointsY = new System.Windows.Forms.Label();
            this.lblPointsX = new System.Windows.Forms.Label();
            this.grpDeviation = new System.Windows.Forms.GroupBox();
            this.lblDevY = new System.Windows.Forms.Label();
            this.lblDevX = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.grpPoints.SuspendLayout();
            this.grpDeviation.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpPoints
            // 
            this.grpPoints.Controls.Add(this.lblSpacing);
            this.grpPoints.Controls.Add(this.lblPointsY);
            this.grpPoints.Controls.Add(this.lblPointsX);
            this.grpPoints.Location = new System.Drawing.Point(12, 12);
            this.grpPoints.Name = "grpPoints";
            this.grpPoints.Size = new System.Drawing.Size(180, 110);
            this.grpPoints.TabIndex = 0;
            this.grpPoints.TabStop = false;
            this.grpPoints.Text = "Seed Points";
            // 
            // lblSpacing
            // 
            this.lblSpacing.AutoSize = true;
            this.lblSpacing.Location = new System.Drawing.Point(20, 85);
            this.lblSpacing.Name = "lblSpacing";
            this.lblSpacing.Size = new System.Drawing.Size(58, 13);
            this.lblSpacing.TabIndex = 2;
            this.lblSpacing.Text = "Spacing : ";
            // 
            // lblPointsY
            // 
            this.lblPointsY.AutoSize = true;
            this.lblPointsY.Location = new System.Drawing.Point(20, 55);
            this.lblPointsY.Name = "lblPointsY";
            this.lblPointsY.Size = new System.Drawing.Size(80, 13);
            this.lblPointsY.TabIndex = 1;
            this.lblPointsY.Text = "Vertical (n°) : ";
            // 
            // lblPointsX
            // 
            this.lblPointsX.AutoSize = true;
            this.lblPointsX.Location = new System.Drawing.Point(8, 27);
            this.lblPointsX.Name = "lblPointsX";
            this.lblPointsX.Size = new System.Drawing.Size(92, 13);
            this.lblPointsX.TabIndex = 0;
            this.lblPointsX.Text = "Horizontal (n°) : ";
            // 
            // grpDeviation
            // 
            this.grpDeviation.Controls.Add(this.lblDevY);
            this.grpDeviation.Controls.Add(this.lblDevX);
            this.grpDeviation.Location = new System.Drawing.Point(202, 12);
            this.grpDeviation.Name = "grpDeviation";
            this.grpDeviation.Size = new System.Drawing.Size(180, 110);
            this.grpDeviation.TabIndex = 1;
            this.grpDeviation.TabStop = false;
            this.grpDeviation.Text = "Deviation";
            // 
            // lblDevY
            // 
            this.lblDevY.AutoSize = true;
            this.lblDevY.Location = new System.Drawing.Point(20, 55);
            this.lblDevY.Name = "lblDevY";
            this.lblDevY.Size = new System.Drawing.Size(80, 13);
            this.lblDevY.TabIndex = 1;
            this.lblDevY.Text = "Vertical (%) : ";
            // 
            // lblDevX
            // 
            this.lblDevX.AutoSize = true;
            this.lblDevX.Location = new System.Drawing.Point(8, 27);
            this.lblDevX.Name = "lblDevX";
            this.lblDevX.Size = new System.Drawing.Size(92, 13);
            this.lblDevX.TabIndex = 0;
            this.lblDevX.Text = "Horizontal (%) : ";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(226, 132);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(307, 132);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // frmTerrainVoronoiSeedConfig
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(394, 167);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpDeviation);
            this.Controls.Add(this.grpPoints);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTerrainVoronoiSeedConfig";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Voronoi Seed";
            this.grpPoints.ResumeLayout(false);
            this.grpPoints.PerformLayout();
            this.grpDeviation.ResumeLayout(false);
            this.grpDeviation.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpPoints;
        private System.Windows.Forms.Label lblSpacing;
        private System.Windows.Forms.Label lblPointsY;
        private System.Windows.Forms.Label lblPointsX;
        private System.Windows.Forms.GroupBox grpDeviation;
        private System.Windows.Forms.Label lblDevY;
        private System.Windows.Forms.Label lblDevX;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
    }
}
