namespace FantasyMaps
{
    partial class frmExportPreview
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.grpLayers = new System.Windows.Forms.GroupBox();
            this.chkLights = new System.Windows.Forms.CheckBox();
            this.chkDMLayers = new System.Windows.Forms.CheckBox();
            this.txtFilename = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnChooseFile = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.grpLayers.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Location = new System.Drawing.Point(199, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(440, 367);
            this.panel1.TabIndex = 0;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // grpLayers
            // 
            this.grpLayers.Controls.Add(this.chkLights);
            this.grpLayers.Controls.Add(this.chkDMLayers);
            this.grpLayers.Location = new System.Drawing.Point(15, 64);
            this.grpLayers.Name = "grpLayers";
            this.grpLayers.Size = new System.Drawing.Size(167, 83);
            this.grpLayers.TabIndex = 1;
            this.grpLayers.TabStop = false;
            this.grpLayers.Text = "Eported Layers";
            // 
            // chkLights
            // 
            this.chkLights.AutoSize = true;
            this.chkLights.Location = new System.Drawing.Point(32, 50);
            this.chkLights.Name = "chkLights";
            this.chkLights.Size = new System.Drawing.Size(78, 17);
            this.chkLights.TabIndex = 1;
            this.chkLights.Text = "Light Layer";
            this.chkLights.UseVisualStyleBackColor = true;
            this.chkLights.CheckedChanged += new System.EventHandler(this.chkLights_CheckedChanged);
            // 
            // chkDMLayers
            // 
            this.chkDMLayers.AutoSize = true;
            this.chkDMLayers.Location = new System.Drawing.Point(32, 27);
            this.chkDMLayers.Name = "chkDMLayers";
            this.chkDMLayers.Size = new System.Drawing.Size(77, 17);
            this.chkDMLayers.TabIndex = 0;
            this.chkDMLayers.Text = "DM Layers";
            this.chkDMLayers.UseVisualStyleBackColor = true;
            this.chkDMLayers.CheckedChanged += new System.EventHandler(this.chkDMLayers_CheckedChanged);
            // 
            // txtFilename
            // 
            this.txtFilename.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtFilename.Location = new System.Drawing.Point(12, 37);
            this.txtFilename.Name = "txtFilename";
            this.txtFilename.Size = new System.Drawing.Size(540, 21);
            this.txtFilename.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "File Name : ";
            // 
            // btnChooseFile
            // 
            this.btnChooseFile.Location = new System.Drawing.Point(567, 37);
            this.btnChooseFile.Name = "btnChooseFile";
            this.btnChooseFile.Size = new System.Drawing.Size(72, 21);
            this.btnChooseFile.TabIndex = 4;
            this.btnChooseFile.Text = "Choose";
            this.btnChooseFile.UseVisualStyleBackColor = true;
            this.btnChooseFile.Click += new System.EventHandler(this.btnChooseFile_Click);
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(199, 437);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(199, 38);
            this.btnExport.TabIndex = 5;
            this.btnExport.Text = "Save";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(557, 437);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(89, 38);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmExportPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(658, 487);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnChooseFile);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtFilename);
            this.Controls.Add(this.grpLayers);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmExportPreview";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export Preview";
            this.grpLayers.ResumeLayout(false);
            this.grpLayers.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox grpLayers;
        private System.Windows.Forms.CheckBox chkLights;
        private System.Windows.Forms.CheckBox chkDMLayers;
        private System.Windows.Forms.TextBox txtFilename;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnChooseFile;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnClose;
    }
}
