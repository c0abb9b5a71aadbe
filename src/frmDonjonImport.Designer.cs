namespace FantasyMaps
{
    partial class frmDonjonImport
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
            this.label1 = new System.Windows.Forms.Label();
            this.btnChooseFile = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txtFilename = new System.Windows.Forms.TextBox();
            this.lblWallTexture = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblDoorImage = new System.Windows.Forms.Label();
            this.lblPortcullisImage = new System.Windows.Forms.Label();
            this.grpImages = new System.Windows.Forms.GroupBox();
            this.grpLayers = new System.Windows.Forms.GroupBox();
            this.lstDMLayers = new System.Windows.Forms.ComboBox();
            this.lstDoorsLayers = new System.Windows.Forms.ComboBox();
            this.lstStoneLayers = new System.Windows.Forms.ComboBox();
            this.lblDMLayer = new System.Windows.Forms.Label();
            this.lblDoorsLayer = new System.Windows.Forms.Label();
            this.lblStoneLayer = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtRows = new System.Windows.Forms.TextBox();
            this.txtColumns = new System.Windows.Forms.TextBox();
            this.lblCellSize = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.lblMapFinalSize = new System.Windows.Forms.Label();
            this.txtFinalMapWidth = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtFinalMapHeight = new System.Windows.Forms.TextBox();
            this.btnResize = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.lblWarning = new System.Windows.Forms.Label();
            this.lblStairsImage = new System.Windows.Forms.Label();
            this.grpImages.SuspendLayout();
            this.grpLayers.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(174, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "1) Create You Random Dugeon on ";
            // 
            // btnChooseFile
            // 
            this.btnChooseFile.Location = new System.Drawing.Point(585, 49);
            this.btnChooseFile.Name = "btnChooseFile";
            this.btnChooseFile.Size = new System.Drawing.Size(72, 21);
            this.btnChooseFile.TabIndex = 7;
            this.btnChooseFile.Text = "Choose";
            this.btnChooseFile.UseVisualStyleBackColor = true;
            this.btnChooseFile.Click += new System.EventHandler(this.btnChooseFile_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 33);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(132, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "2) Select TSV File Name : ";
            // 
            // txtFilename
            // 
            this.txtFilename.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtFilename.Location = new System.Drawing.Point(30, 49);
            this.txtFilename.Name = "txtFilename";
            this.txtFilename.Size = new System.Drawing.Size(540, 21);
            this.txtFilename.TabIndex = 5;
            // 
            // lblWallTexture
            // 
            this.lblWallTexture.AutoSize = true;
            this.lblWallTexture.Location = new System.Drawing.Point(15, 32);
            this.lblWallTexture.Name = "lblWallTexture";
            this.lblWallTexture.Size = new System.Drawing.Size(67, 13);
            this.lblWallTexture.TabIndex = 8;
            this.lblWallTexture.Text = "Wall Texture";
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(569, 340);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(89, 38);
            this.btnClose.TabIndex = 9;
            this.btnClose.Text = "Import";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblDoorImage
            // 
            this.lblDoorImage.AutoSize = true;
            this.lblDoorImage.Location = new System.Drawing.Point(139, 32);
            this.lblDoorImage.Name = "lblDoorImage";
            this.lblDoorImage.Size = new System.Drawing.Size(62, 13);
            this.lblDoorImage.TabIndex = 10;
            this.lblDoorImage.Text = "Door Image";
            // 
            // lblPortcullisImage
            // 
            this.lblPortcullisImage.AutoSize = true;
            this.lblPortcullisImage.Location = new System.Drawing.Point(268, 32);
            this.lblPortcullisImage.Name = "lblPortcullisImage";
            this.lblPortcullisImage.Size = new System.Drawing.Size(81, 13);
            this.lblPortcullisImage.TabIndex = 11;
            this.lblPortcullisImage.Text = "Portcullis Image";
            // 
            // grpImages
            // 
            this.grpImages.Controls.Add(this.lblStairsImage);
            this.grpImages.Controls.Add(this.lblPortcullisImage);
            this.grpImages.Controls.Add(this.lblWallTexture);
            this.grpImages.Controls.Add(this.lblDoorImage);
            this.grpImages.Location = new System.Drawing.Point(13, 131);
            this.grpImages.Name = "grpImages";
            this.grpImages.Size = new System.Drawing.Size(452, 277);
            this.grpImages.TabIndex = 12;
            this.grpImages.TabStop = false;
            this.grpImages.Text = "3) Rendering Images";
            // 
            // grpLayers
            // 
            this.grpLayers.Controls.Add(this.lstDMLayers);
            this.grpLayers.Controls.Add(this.lstDoorsLayers);
            this.grpLayers.Controls.Add(this.lstStoneLayers);
            this.grpLayers.Controls.Add(this.lblDMLayer);
            this.grpLayers.Controls.Add(this.lblDoorsLayer);
            this.grpLayers.Controls.Add(this.lblStoneLayer);
            this.grpLayers.Location = new System.Drawing.Point(495, 131);
            this.grpLayers.Name = "grpLayers";
            this.grpLayers.Size = new System.Drawing.Size(162, 181);
            this.grpLayers.TabIndex = 13;
            this.grpLayers.TabStop = false;
            this.grpLayers.Text = "4) Layers";
            // 
            // lstDMLayers
            // 
            this.lstDMLayers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstDMLayers.FormattingEnabled = true;
            this.lstDMLayers.Location = new System.Drawing.Point(9, 144);
            this.lstDMLayers.Name = "lstDMLayers";
            this.lstDMLayers.Size = new System.Drawing.Size(145, 21);
            this.lstDMLayers.TabIndex = 15;
            // 
            // lstDoorsLayers
            // 
            this.lstDoorsLayers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstDoorsLayers.FormattingEnabled = true;
            this.lstDoorsLayers.Location = new System.Drawing.Point(9, 95);
            this.lstDoorsLayers.Name = "lstDoorsLayers";
            this.lstDoorsLayers.Size = new System.Drawing.Size(145, 21);
            this.lstDoorsLayers.TabIndex = 14;
            // 
            // lstStoneLayers
            // 
            this.lstStoneLayers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstStoneLayers.FormattingEnabled = true;
            this.lstStoneLayers.Location = new System.Drawing.Point(10, 49);
            this.lstStoneLayers.Name = "lstStoneLayers";
            this.lstStoneLayers.Size = new System.Drawing.Size(145, 21);
            this.lstStoneLayers.TabIndex = 13;
            // 
            // lblDMLayer
            // 
            this.lblDMLayer.AutoSize = true;
            this.lblDMLayer.Location = new System.Drawing.Point(7, 128);
            this.lblDMLayer.Name = "lblDMLayer";
            this.lblDMLayer.Size = new System.Drawing.Size(53, 13);
            this.lblDMLayer.TabIndex = 11;
            this.lblDMLayer.Text = "DM Layer";
            // 
            // lblDoorsLayer
            // 
            this.lblDoorsLayer.AutoSize = true;
            this.lblDoorsLayer.Location = new System.Drawing.Point(6, 79);
            this.lblDoorsLayer.Name = "lblDoorsLayer";
            this.lblDoorsLayer.Size = new System.Drawing.Size(69, 13);
            this.lblDoorsLayer.TabIndex = 9;
            this.lblDoorsLayer.Text = "Doors Layers";
            // 
            // lblStoneLayer
            // 
            this.lblStoneLayer.AutoSize = true;
            this.lblStoneLayer.Location = new System.Drawing.Point(6, 32);
            this.lblStoneLayer.Name = "lblStoneLayer";
            this.lblStoneLayer.Size = new System.Drawing.Size(64, 13);
            this.lblStoneLayer.TabIndex = 7;
            this.lblStoneLayer.Text = "Stone Layer";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(27, 84);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 13);
            this.label4.TabIndex = 14;
            this.label4.Text = "Cells  : ";
            // 
            // txtRows
            // 
            this.txtRows.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtRows.Location = new System.Drawing.Point(137, 79);
            this.txtRows.Name = "txtRows";
            this.txtRows.ReadOnly = true;
            this.txtRows.Size = new System.Drawing.Size(43, 21);
            this.txtRows.TabIndex = 15;
            // 
            // txtColumns
            // 
            this.txtColumns.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtColumns.Location = new System.Drawing.Point(68, 79);
            this.txtColumns.Name = "txtColumns";
            this.txtColumns.ReadOnly = true;
            this.txtColumns.Size = new System.Drawing.Size(43, 21);
            this.txtColumns.TabIndex = 17;
            // 
            // lblCellSize
            // 
            this.lblCellSize.AutoSize = true;
            this.lblCellSize.Location = new System.Drawing.Point(201, 84);
            this.lblCellSize.Name = "lblCellSize";
            this.lblCellSize.Size = new System.Drawing.Size(56, 13);
            this.lblCellSize.TabIndex = 18;
            this.lblCellSize.Text = "Cell Size : ";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(186, 11);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(101, 13);
            this.linkLabel1.TabIndex = 19;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "http://donjon.bin.sh";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // lblMapFinalSize
            // 
            this.lblMapFinalSize.AutoSize = true;
            this.lblMapFinalSize.Location = new System.Drawing.Point(314, 84);
            this.lblMapFinalSize.Name = "lblMapFinalSize";
            this.lblMapFinalSize.Size = new System.Drawing.Size(85, 13);
            this.lblMapFinalSize.TabIndex = 20;
            this.lblMapFinalSize.Text = "Map Final Size : ";
            // 
            // txtFinalMapWidth
            // 
            this.txtFinalMapWidth.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtFinalMapWidth.Location = new System.Drawing.Point(399, 79);
            this.txtFinalMapWidth.Name = "txtFinalMapWidth";
            this.txtFinalMapWidth.ReadOnly = true;
            this.txtFinalMapWidth.Size = new System.Drawing.Size(66, 21);
            this.txtFinalMapWidth.TabIndex = 21;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(117, 84);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(14, 13);
            this.label2.TabIndex = 22;
            this.label2.Text = "X";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(471, 84);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(14, 13);
            this.label5.TabIndex = 23;
            this.label5.Text = "X";
            // 
            // txtFinalMapHeight
            // 
            this.txtFinalMapHeight.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtFinalMapHeight.Location = new System.Drawing.Point(491, 79);
            this.txtFinalMapHeight.Name = "txtFinalMapHeight";
            this.txtFinalMapHeight.ReadOnly = true;
            this.txtFinalMapHeight.Size = new System.Drawing.Size(66, 21);
            this.txtFinalMapHeight.TabIndex = 24;
            // 
            // btnResize
            // 
            this.btnResize.Location = new System.Drawing.Point(585, 79);
            this.btnResize.Name = "btnResize";
            this.btnResize.Size = new System.Drawing.Size(72, 21);
            this.btnResize.TabIndex = 25;
            this.btnResize.Text = "Resize";
            this.btnResize.UseVisualStyleBackColor = true;
            this.btnResize.Click += new System.EventHandler(this.btnResize_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(293, 11);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(100, 13);
            this.label6.TabIndex = 26;
            this.label6.Text = "and export TSV File";
            // 
            // lblWarning
            // 
            this.lblWarning.AutoSize = true;
            this.lblWarning.ForeColor = System.Drawing.Color.Red;
            this.lblWarning.Location = new System.Drawing.Point(400, 103);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(163, 13);
            this.lblWarning.TabIndex = 27;
            this.lblWarning.Text = "Warninig: Current Map is Smaller!";
            this.lblWarning.Visible = false;
            // 
            // lblStairsImage
            // 
            this.lblStairsImage.AutoSize = true;
            this.lblStairsImage.Location = new System.Drawing.Point(14, 147);
            this.lblStairsImage.Name = "lblStairsImage";
            this.lblStairsImage.Size = new System.Drawing.Size(65, 13);
            this.lblStairsImage.TabIndex = 12;
            this.lblStairsImage.Text = "Stairs Image";
            // 
            // frmDonjonImport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(682, 432);
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btnResize);
            this.Controls.Add(this.txtFinalMapHeight);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtFinalMapWidth);
            this.Controls.Add(this.lblMapFinalSize);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.lblCellSize);
            this.Controls.Add(this.txtColumns);
            this.Controls.Add(this.txtRows);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.grpLayers);
            this.Controls.Add(this.grpImages);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnChooseFile);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtFilename);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDonjonImport";
            this.ShowIcon = false;
            this.Text = "Donjon Import Utility";
            this.Load += new System.EventHandler(this.frmDonjonImport_Load);
            this.grpImages.ResumeLayout(false);
            this.grpImages.PerformLayout();
            this.grpLayers.ResumeLayout(false);
            this.grpLayers.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnChooseFile;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtFilename;
        private System.Windows.Forms.Label lblWallTexture;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblDoorImage;
        private System.Windows.Forms.Label lblPortcullisImage;
        private System.Windows.Forms.GroupBox grpImages;
        private System.Windows.Forms.GroupBox grpLayers;
        private System.Windows.Forms.Label lblDMLayer;
        private System.Windows.Forms.Label lblDoorsLayer;
        private System.Windows.Forms.Label lblStoneLayer;
        private System.Windows.Forms.ComboBox lstStoneLayers;
        private System.Windows.Forms.ComboBox lstDMLayers;
        private System.Windows.Forms.ComboBox lstDoorsLayers;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtRows;
        private System.Windows.Forms.TextBox txtColumns;
        private System.Windows.Forms.Label lblCellSize;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Label lblMapFinalSize;
        private System.Windows.Forms.TextBox txtFinalMapWidth;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtFinalMapHeight;
        private System.Windows.Forms.Button btnResize;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.Label lblStairsImage;
    }
}
