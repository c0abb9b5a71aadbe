namespace FantasyMaps
{
    partial class frmTerrainVoronoiGrowConfig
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblPersistency = new System.Windows.Forms.Label();
            this.lblLacunarity = new System.Windows.Forms.Label();
            this.lblOctaves = new System.Windows.Forms.Label();
            this.lblStartFrequency = new System.Windows.Forms.Label();
            this.lblStartAmplitude = new System.Windows.Forms.Label();
            this.radFractalNoise = new System.Windows.Forms.RadioButton();
            this.lblDeviation = new System.Windows.Forms.Label();
            this.lblMean = new System.Windows.Forms.Label();
            this.lblMax = new System.Windows.Forms.Label();
            this.lblMin = new System.Windows.Forms.Label();
            this.radNormalNoise = new System.Windows.Forms.RadioButton();
            this.radWhiteNoise = new System.Windows.Forms.RadioButton();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblPersistency);
            this.groupBox1.Controls.Add(this.lblLacunarity);
            this.groupBox1.Controls.Add(this.lblOctaves);
            this.groupBox1.Controls.Add(this.lblStartFrequency);
            this.groupBox1.Controls.Add(this.lblStartAmplitude);
            this.groupBox1.Controls.Add(this.radFractalNoise);
            this.groupBox1.Controls.Add(this.lblDeviation);
            this.groupBox1.Controls.Add(this.lblMean);
            this.groupBox1.Controls.Add(this.lblMax);
            this.groupBox1.Controls.Add(this.lblMin);
            this.groupBox1.Controls.Add(this.radNormalNoise);
            this.groupBox1.Controls.Add(this.radWhiteNoise);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(419, 243);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Height Noise";
            // 
            // lblPersistency
            // 
            this.lblPersistency.AutoSize = true;
            this.lblPersistency.Location = new System.Drawing.Point(165, 205);
            this.lblPersistency.Name = "lblPersistency";
            this.lblPersistency.Size = new System.Drawing.Size(87, 13);
            this.lblPersistency.TabIndex = 11;
            this.lblPersistency.Text = "Persistency (%) : ";
            // 
            // lblLacunarity
            // 
            this.lblLacunarity.AutoSize = true;
            this.lblLacunarity.Location = new System.Drawing.Point(170, 176);
            this.lblLacunarity.Name = "lblLacunarity";
            this.lblLacunarity.Size = new System.Drawing.Size(82, 13);
            this.lblLacunarity.TabIndex = 10;
            this.lblLacunarity.Text = "Lacunarity (%) : ";
            // 
            // lblOctaves
            // 
            this.lblOctaves.AutoSize = true;
            this.lblOctaves.Location = new System.Drawing.Point(178, 151);
            this.lblOctaves.Name = "lblOctaves";
            this.lblOctaves.Size = new System.Drawing.Size(74, 13);
            this.lblOctaves.TabIndex = 9;
            this.lblOctaves.Text = "N° Octaves  : ";
            // 
            // lblStartFrequency
            // 
            this.lblStartFrequency.AutoSize = true;
            this.lblStartFrequency.Location = new System.Drawing.Point(141, 125);
            this.lblStartFrequency.Name = "lblStartFrequency";
            this.lblStartFrequency.Size = new System.Drawing.Size(111, 13);
            this.lblStartFrequency.TabIndex = 8;
            this.lblStartFrequency.Text = "Start Frequency (%)  : ";
            // 
            // lblStartAmplitude
            // 
            this.lblStartAmplitude.AutoSize = true;
            this.lblStartAmplitude.Location = new System.Drawing.Point(148, 99);
            this.lblStartAmplitude.Name = "lblStartAmplitude";
            this.lblStartAmplitude.Size = new System.Drawing.Size(104, 13);
            this.lblStartAmplitude.TabIndex = 7;
            this.lblStartAmplitude.Text = "Start Amplitude (%) : ";
            // 
            // radFractalNoise
            // 
            this.radFractalNoise.AutoSize = true;
            this.radFractalNoise.Location = new System.Drawing.Point(24, 97);
            this.radFractalNoise.Name = "radFractalNoise";
            this.radFractalNoise.Size = new System.Drawing.Size(87, 17);
            this.radFractalNoise.TabIndex = 6;
            this.radFractalNoise.TabStop = true;
            this.radFractalNoise.Text = "Fractal Noise";
            this.radFractalNoise.UseVisualStyleBackColor = true;
            // 
            // lblDeviation
            // 
            this.lblDeviation.AutoSize = true;
            this.lblDeviation.Location = new System.Drawing.Point(272, 66);
            this.lblDeviation.Name = "lblDeviation";
            this.lblDeviation.Size = new System.Drawing.Size(39, 13);
            this.lblDeviation.TabIndex = 5;
            this.lblDeviation.Text = "Dev. : ";
            // 
            // lblMean
            // 
            this.lblMean.AutoSize = true;
            this.lblMean.Location = new System.Drawing.Point(148, 68);
            this.lblMean.Name = "lblMean";
            this.lblMean.Size = new System.Drawing.Size(43, 13);
            this.lblMean.TabIndex = 4;
            this.lblMean.Text = "Mean : ";
            // 
            // lblMax
            // 
            this.lblMax.AutoSize = true;
            this.lblMax.Location = new System.Drawing.Point(275, 33);
            this.lblMax.Name = "lblMax";
            this.lblMax.Size = new System.Drawing.Size(36, 13);
            this.lblMax.TabIndex = 3;
            this.lblMax.Text = "Max : ";
            // 
            // lblMin
            // 
            this.lblMin.AutoSize = true;
            this.lblMin.Location = new System.Drawing.Point(158, 35);
            this.lblMin.Name = "lblMin";
            this.lblMin.Size = new System.Drawing.Size(33, 13);
            this.lblMin.TabIndex = 2;
            this.lblMin.Text = "Min : ";
            // 
            // radNormalNoise
            // 
            this.radNormalNoise.AutoSize = true;
            this.radNormalNoise.Location = new System.Drawing.Point(24, 64);
            this.radNormalNoise.Name = "radNormalNoise";
            this.radNormalNoise.Size = new System.Drawing.Size(88, 17);
            this.radNormalNoise.TabIndex = 1;
            this.radNormalNoise.TabStop = true;
            this.radNormalNoise.Text = "Normal Noise";
            this.radNormalNoise.UseVisualStyleBackColor = true;
            // 
            // radWhiteNoise
            // 
            this.radWhiteNoise.AutoSize = true;
            this.radWhiteNoise.Location = new System.Drawing.Point(24, 31);
            this.radWhiteNoise.Name = "radWhiteNoise";
            this.radWhiteNoise.Size = new System.Drawing.Size(83, 17);
            this.radWhiteNoise.TabIndex = 0;
            this.radWhiteNoise.TabStop = true;
            this.radWhiteNoise.Text = "White Noise";
            this.radWhiteNoise.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(278, 261);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(359, 261);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // frmTerrainVoronoiGrowConfig
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(448, 296);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmTerrainVoronoiGrowConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmTerrainVoronoiGrowConfig";
            this.Load += new System.EventHandler(this.frmTerrainVoronoiGrowConfig_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblDeviation;
        private System.Windows.Forms.Label lblMean;
        private System.Windows.Forms.Label lblMax;
        private System.Windows.Forms.Label lblMin;
        private System.Windows.Forms.RadioButton radNormalNoise;
        private System.Windows.Forms.RadioButton radWhiteNoise;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.RadioButton radFractalNoise;
        private System.Windows.Forms.Label lblStartAmplitude;
        private System.Windows.Forms.Label lblStartFrequency;
        private System.Windows.Forms.Label lblOctaves;
        private System.Windows.Forms.Label lblLacunarity;
        private System.Windows.Forms.Label lblPersistency;
    }
}
