namespace FantasyMaps
{
    partial class frmMapBackground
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
            this.grpBackground = new System.Windows.Forms.GroupBox();
            this.lblBackColor = new System.Windows.Forms.Label();
            this.radTexture = new System.Windows.Forms.RadioButton();
            this.radSolid = new System.Windows.Forms.RadioButton();
            this.radTransparent = new System.Windows.Forms.RadioButton();
            this.grpMapBorder = new System.Windows.Forms.GroupBox();
            this.lblBorderColor = new System.Windows.Forms.Label();
            this.lblBorderSize = new System.Windows.Forms.Label();
            this.radSolidBorder = new System.Windows.Forms.RadioButton();
            this.radNone = new System.Windows.Forms.RadioButton();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.grpBackground.SuspendLayout();
            this.grpMapBorder.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpBackground
            // 
            this.grpBackground.Controls.Add(this.lblBackColor);
            this.grpBackground.Controls.Add(this.radTexture);
            this.grpBackground.Controls.Add(this.radSolid);
            this.grpBackground.Controls.Add(this.radTransparent);
            this.grpBackground.Location = new System.Drawing.Point(19, 17);
            this.grpBackground.Name = "grpBackground";
            this.grpBackground.Size = new System.Drawing.Size(217, 324);
            this.grpBackground.TabIndex = 0;
            this.grpBackground.TabStop = false;
            this.grpBackground.Text = "Background";
            // 
            // lblBackColor
            // 
            this.lblBackColor.AutoSize = true;
            this.lblBackColor.Location = new System.Drawing.Point(36, 81);
            this.lblBackColor.Name = "lblBackColor";
            this.lblBackColor.Size = new System.Drawing.Size(40, 13);
            this.lblBackColor.TabIndex = 4;
            this.lblBackColor.Text = "Color : ";
            this.lblBackColor.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // radTexture
            // 
            this.radTexture.AutoSize = true;
            this.radTexture.Location = new System.Drawing.Point(28, 101);
            this.radTexture.Name = "radTexture";
            this.radTexture.Size = new System.Drawing.Size(61, 17);
            this.radTexture.TabIndex = 2;
            this.radTexture.TabStop = true;
            this.radTexture.Text = "Texture";
            this.radTexture.UseVisualStyleBackColor = true;
            this.radTexture.CheckedChanged += new System.EventHandler(this.radTexture_CheckedChanged);
            // 
            // radSolid
            // 
            this.radSolid.AutoSize = true;
            this.radSolid.Location = new System.Drawing.Point(28, 54);
            this.radSolid.Name = "radSolid";
            this.radSolid.Size = new System.Drawing.Size(48, 17);
            this.radSolid.TabIndex = 1;
            this.radSolid.TabStop = true;
            this.radSolid.Text = "Solid";
            this.radSolid.UseVisualStyleBackColor = true;
            this.radSolid.CheckedChanged += new System.EventHandler(this.radSolid_CheckedChanged);
            // 
            // radTransparent
            // 
            this.radTransparent.AutoSize = true;
            this.radTransparent.Location = new System.Drawing.Point(28, 31);
            this.radTransparent.Name = "radTransparent";
            this.radTransparent.Size = new System.Drawing.Size(82, 17);
            this.radTransparent.TabIndex = 0;
            this.radTransparent.TabStop = true;
            this.radTransparent.Text = "Transparent";
            this.radTransparent.UseVisualStyleBackColor = true;
            this.radTransparent.CheckedChanged += new System.EventHandler(this.radTransparent_CheckedChanged);
            // 
            // grpMapBorder
            // 
            this.grpMapBorder.Controls.Add(this.lblBorderColor);
            this.grpMapBorder.Controls.Add(this.lblBorderSize);
            this.grpMapBorder.Controls.Add(this.radSolidBorder);
            this.grpMapBorder.Controls.Add(this.radNone);
            this.grpMapBorder.Location = new System.Drawing.Point(256, 23);
            this.grpMapBorder.Name = "grpMapBorder";
            this.grpMapBorder.Size = new System.Drawing.Size(203, 214);
            this.grpMapBorder.TabIndex = 1;
            this.grpMapBorder.TabStop = false;
            this.grpMapBorder.Text = "Border";
            // 
            // lblBorderColor
            // 
            this.lblBorderColor.AutoSize = true;
            this.lblBorderColor.Location = new System.Drawing.Point(41, 99);
            this.lblBorderColor.Name = "lblBorderColor";
            this.lblBorderColor.Size = new System.Drawing.Size(40, 13);
            this.lblBorderColor.TabIndex = 3;
            this.lblBorderColor.Text = "Color : ";
            this.lblBorderColor.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblBorderSize
            // 
            this.lblBorderSize.AutoSize = true;
            this.lblBorderSize.Location = new System.Drawing.Point(45, 75);
            this.lblBorderSize.Name = "lblBorderSize";
            this.lblBorderSize.Size = new System.Drawing.Size(36, 13);
            this.lblBorderSize.TabIndex = 2;
            this.lblBorderSize.Text = "Size : ";
            this.lblBorderSize.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // radSolidBorder
            // 
            this.radSolidBorder.AutoSize = true;
            this.radSolidBorder.Location = new System.Drawing.Point(28, 48);
            this.radSolidBorder.Name = "radSolidBorder";
            this.radSolidBorder.Size = new System.Drawing.Size(48, 17);
            this.radSolidBorder.TabIndex = 1;
            this.radSolidBorder.TabStop = true;
            this.radSolidBorder.Text = "Solid";
            this.radSolidBorder.UseVisualStyleBackColor = true;
            this.radSolidBorder.CheckedChanged += new System.EventHandler(this.radSolidBorder_CheckedChanged);
            // 
            // radNone
            // 
            this.radNone.AutoSize = true;
            this.radNone.Location = new System.Drawing.Point(28, 25);
            this.radNone.Name = "radNone";
            this.radNone.Size = new System.Drawing.Size(51, 17);
            this.radNone.TabIndex = 0;
            this.radNone.TabStop = true;
            this.radNone.Text = "None";
            this.radNone.UseVisualStyleBackColor = true;
            this.radNone.CheckedChanged += new System.EventHandler(this.radNone_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(266, 310);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 31);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(370, 310);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(87, 31);
            this.btnOk.TabIndex = 8;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // frmMapBackground
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(476, 356);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpMapBorder);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.grpBackground);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMapBackground";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Canvas Border And Background";
            this.Load += new System.EventHandler(this.frmMapBackground_Load);
            this.grpBackground.ResumeLayout(false);
            this.grpBackground.PerformLayout();
            this.grpMapBorder.ResumeLayout(false);
            this.grpMapBorder.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox grpBackground;
        private System.Windows.Forms.RadioButton radTexture;
        private System.Windows.Forms.RadioButton radSolid;
        private System.Windows.Forms.RadioButton radTransparent;
        private System.Windows.Forms.GroupBox grpMapBorder;
        private System.Windows.Forms.Label lblBorderColor;
        private System.Windows.Forms.Label lblBorderSize;
        private System.Windows.Forms.RadioButton radSolidBorder;
        private System.Windows.Forms.RadioButton radNone;
        private System.Windows.Forms.Label lblBackColor;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
    }
}
