namespace FantasyMaps
{
    partial class frmWallConfiguration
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
            this.lblTexture = new System.Windows.Forms.Label();
            this.lblWallWidth = new System.Windows.Forms.Label();
            this.grpBorder = new System.Windows.Forms.GroupBox();
            this.lblBorderColor = new System.Windows.Forms.Label();
            this.chkBorderRounded = new System.Windows.Forms.CheckBox();
            this.chkBorderPresent = new System.Windows.Forms.CheckBox();
            this.lblBorderWidth = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.grpBorder.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTexture
            // 
            this.lblTexture.AutoSize = true;
            this.lblTexture.Location = new System.Drawing.Point(12, 15);
            this.lblTexture.Name = "lblTexture";
            this.lblTexture.Size = new System.Drawing.Size(76, 13);
            this.lblTexture.TabIndex = 0;
            this.lblTexture.Text = "Wall Texture : ";
            // 
            // lblWallWidth
            // 
            this.lblWallWidth.AutoSize = true;
            this.lblWallWidth.Location = new System.Drawing.Point(12, 145);
            this.lblWallWidth.Name = "lblWallWidth";
            this.lblWallWidth.Size = new System.Drawing.Size(68, 13);
            this.lblWallWidth.TabIndex = 1;
            this.lblWallWidth.Text = "Wall Width : ";
            // 
            // grpBorder
            // 
            this.grpBorder.Controls.Add(this.lblBorderColor);
            this.grpBorder.Controls.Add(this.chkBorderRounded);
            this.grpBorder.Controls.Add(this.chkBorderPresent);
            this.grpBorder.Controls.Add(this.lblBorderWidth);
            this.grpBorder.Location = new System.Drawing.Point(150, 12);
            this.grpBorder.Name = "grpBorder";
            this.grpBorder.Size = new System.Drawing.Size(200, 150);
            this.grpBorder.TabIndex = 2;
            this.grpBorder.TabStop = false;
            this.grpBorder.Text = "Border";
            // 
            // lblBorderColor
            // 
            this.lblBorderColor.AutoSize = true;
            this.lblBorderColor.Location = new System.Drawing.Point(15, 115);
            this.lblBorderColor.Name = "lblBorderColor";
            this.lblBorderColor.Size = new System.Drawing.Size(40, 13);
            this.lblBorderColor.TabIndex = 3;
            this.lblBorderColor.Text = "Color : ";
            // 
            // chkBorderRounded
            // 
            this.chkBorderRounded.AutoSize = true;
            this.chkBorderRounded.Location = new System.Drawing.Point(18, 51);
            this.chkBorderRounded.Name = "chkBorderRounded";
            this.chkBorderRounded.Size = new System.Drawing.Size(70, 17);
            this.chkBorderRounded.TabIndex = 1;
            this.chkBorderRounded.Text = "Rounded";
            this.chkBorderRounded.UseVisualStyleBackColor = true;
            // 
            // chkBorderPresent
            // 
            this.chkBorderPresent.AutoSize = true;
            this.chkBorderPresent.Location = new System.Drawing.Point(18, 25);
            this.chkBorderPresent.Name = "chkBorderPresent";
            this.chkBorderPresent.Size = new System.Drawing.Size(85, 17);
            this.chkBorderPresent.TabIndex = 0;
            this.chkBorderPresent.Text = "Draw Border";
            this.chkBorderPresent.UseVisualStyleBackColor = true;
            // 
            // lblBorderWidth
            // 
            this.lblBorderWidth.AutoSize = true;
            this.lblBorderWidth.Location = new System.Drawing.Point(15, 85);
            this.lblBorderWidth.Name = "lblBorderWidth";
            this.lblBorderWidth.Size = new System.Drawing.Size(44, 13);
            this.lblBorderWidth.TabIndex = 2;
            this.lblBorderWidth.Text = "Width : ";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(12, 180);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 31);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(263, 180);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(87, 31);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // frmWallConfiguration
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(362, 223);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpBorder);
            this.Controls.Add(this.lblWallWidth);
            this.Controls.Add(this.lblTexture);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmWallConfiguration";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Wall Configuration";
            this.Load += new System.EventHandler(this.frmWallConfiguration_Load);
            this.grpBorder.ResumeLayout(false);
            this.grpBorder.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblTexture;
        private System.Windows.Forms.Label lblWallWidth;
        private System.Windows.Forms.GroupBox grpBorder;
        private System.Windows.Forms.Label lblBorderColor;
        private System.Windows.Forms.CheckBox chkBorderRounded;
        private System.Windows.Forms.CheckBox chkBorderPresent;
        private System.Windows.Forms.Label lblBorderWidth;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
    }
}
