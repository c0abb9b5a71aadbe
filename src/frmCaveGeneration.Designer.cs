namespace FantasyMaps
{
    partial class frmCaveGeneration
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpCave = new System.Windows.Forms.GroupBox();
            this.chkReverse = new System.Windows.Forms.CheckBox();
            this.lblAggregationLevel = new System.Windows.Forms.Label();
            this.lblAggregationSize = new System.Windows.Forms.Label();
            this.lblProcessSteps = new System.Windows.Forms.Label();
            this.lblWallProbability = new System.Windows.Forms.Label();
            this.lblCellSize = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.grpCave.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpCave
            // 
            this.grpCave.Controls.Add(this.chkReverse);
            this.grpCave.Controls.Add(this.lblAggregationLevel);
            this.grpCave.Controls.Add(this.lblAggregationSize);
            this.grpCave.Controls.Add(this.lblProcessSteps);
            this.grpCave.Controls.Add(this.lblWallProbability);
            this.grpCave.Controls.Add(this.lblCellSize);
            this.grpCave.Location = new System.Drawing.Point(12, 12);
            this.grpCave.Name = "grpCave";
            this.grpCave.Size = new System.Drawing.Size(260, 195);
            this.grpCave.TabIndex = 0;
            this.grpCave.TabStop = false;
            this.grpCave.Text = "Cave";
            // 
            // chkReverse
            // 
            this.chkReverse.AutoSize = true;
            this.chkReverse.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkReverse.Location = new System.Drawing.Point(73, 163);
            this.chkReverse.Name = "chkReverse";
            this.chkReverse.Size = new System.Drawing.Size(108, 17);
            this.chkReverse.TabIndex = 5;
            this.chkReverse.Text = "Reverse Walls";
            this.chkReverse.UseVisualStyleBackColor = true;
            // 
            // lblAggregationLevel
            // 
            this.lblAggregationLevel.AutoSize = true;
            this.lblAggregationLevel.Location = new System.Drawing.Point(59, 134);
            this.lblAggregationLevel.Name = "lblAggregationLevel";
            this.lblAggregationLevel.Size = new System.Drawing.Size(122, 13);
            this.lblAggregationLevel.TabIndex = 4;
            this.lblAggregationLevel.Text = "Aggregation Level (%) : ";
            // 
            // lblAggregationSize
            // 
            this.lblAggregationSize.AutoSize = true;
            this.lblAggregationSize.Location = new System.Drawing.Point(51, 106);
            this.lblAggregationSize.Name = "lblAggregationSize";
            this.lblAggregationSize.Size = new System.Drawing.Size(130, 13);
            this.lblAggregationSize.TabIndex = 3;
            this.lblAggregationSize.Text = "Aggregation Size (cells) : ";
            // 
            // lblProcessSteps
            // 
            this.lblProcessSteps.AutoSize = true;
            this.lblProcessSteps.Location = new System.Drawing.Point(96, 78);
            this.lblProcessSteps.Name = "lblProcessSteps";
            this.lblProcessSteps.Size = new System.Drawing.Size(85, 13);
            this.lblProcessSteps.TabIndex = 2;
            this.lblProcessSteps.Text = "Process Steps : ";
            // 
            // lblWallProbability
            // 
            this.lblWallProbability.AutoSize = true;
            this.lblWallProbability.Location = new System.Drawing.Point(41, 50);
            this.lblWallProbability.Name = "lblWallProbability";
            this.lblWallProbability.Size = new System.Drawing.Size(140, 13);
            this.lblWallProbability.TabIndex = 1;
            this.lblWallProbability.Text = "Start Wall Probability (%) : ";
            // 
            // lblCellSize
            // 
            this.lblCellSize.AutoSize = true;
            this.lblCellSize.Location = new System.Drawing.Point(99, 22);
            this.lblCellSize.Name = "lblCellSize";
            this.lblCellSize.Size = new System.Drawing.Size(82, 13);
            this.lblCellSize.TabIndex = 0;
            this.lblCellSize.Text = "Cell Size (px) : ";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(116, 216);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(197, 216);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // frmCaveGeneration
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 251);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpCave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCaveGeneration";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Cave Generation";
            this.grpCave.ResumeLayout(false);
            this.grpCave.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpCave;
        private System.Windows.Forms.CheckBox chkReverse;
        private System.Windows.Forms.Label lblAggregationLevel;
        private System.Windows.Forms.Label lblAggregationSize;
        private System.Windows.Forms.Label lblProcessSteps;
        private System.Windows.Forms.Label lblWallProbability;
        private System.Windows.Forms.Label lblCellSize;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
    }
}
