namespace FantasyMaps
{
    partial class frmGridSettings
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
            this.grpGridStyle = new System.Windows.Forms.GroupBox();
            this.radExagonal = new System.Windows.Forms.RadioButton();
            this.radSquare = new System.Windows.Forms.RadioButton();
            this.lblColor = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.lblGridSize = new System.Windows.Forms.Label();
            this.chkExport = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpGridPosition = new System.Windows.Forms.GroupBox();
            this.radBottom = new System.Windows.Forms.RadioButton();
            this.radTop = new System.Windows.Forms.RadioButton();
            this.grpGridStyle.SuspendLayout();
            this.grpGridPosition.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpGridStyle
            // 
            this.grpGridStyle.Controls.Add(this.radExagonal);
            this.grpGridStyle.Controls.Add(this.radSquare);
            this.grpGridStyle.Location = new System.Drawing.Point(15, 24);
            this.grpGridStyle.Name = "grpGridStyle";
            this.grpGridStyle.Size = new System.Drawing.Size(143, 100);
            this.grpGridStyle.TabIndex = 0;
            this.grpGridStyle.TabStop = false;
            this.grpGridStyle.Text = "Grid Style";
            // 
            // radExagonal
            // 
            this.radExagonal.AutoSize = true;
            this.radExagonal.Location = new System.Drawing.Point(32, 63);
            this.radExagonal.Name = "radExagonal";
            this.radExagonal.Size = new System.Drawing.Size(69, 17);
            this.radExagonal.TabIndex = 1;
            this.radExagonal.TabStop = true;
            this.radExagonal.Text = "Exagonal";
            this.radExagonal.UseVisualStyleBackColor = true;
            // 
            // radSquare
            // 
            this.radSquare.AutoSize = true;
            this.radSquare.Location = new System.Drawing.Point(32, 29);
            this.radSquare.Name = "radSquare";
            this.radSquare.Size = new System.Drawing.Size(59, 17);
            this.radSquare.TabIndex = 0;
            this.radSquare.TabStop = true;
            this.radSquare.Text = "Square";
            this.radSquare.UseVisualStyleBackColor = true;
            // 
            // lblColor
            // 
            this.lblColor.AutoSize = true;
            this.lblColor.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblColor.Location = new System.Drawing.Point(29, 142);
            this.lblColor.Name = "lblColor";
            this.lblColor.Size = new System.Drawing.Size(62, 13);
            this.lblColor.TabIndex = 1;
            this.lblColor.Text = "Grid Color : ";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(224, 241);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(87, 31);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lblGridSize
            // 
            this.lblGridSize.AutoSize = true;
            this.lblGridSize.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblGridSize.Location = new System.Drawing.Point(33, 173);
            this.lblGridSize.Name = "lblGridSize";
            this.lblGridSize.Size = new System.Drawing.Size(58, 13);
            this.lblGridSize.TabIndex = 3;
            this.lblGridSize.Text = "Grid Size : ";
            // 
            // chkExport
            // 
            this.chkExport.AutoSize = true;
            this.chkExport.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkExport.Location = new System.Drawing.Point(31, 203);
            this.chkExport.Name = "chkExport";
            this.chkExport.Size = new System.Drawing.Size(127, 17);
            this.chkExport.TabIndex = 4;
            this.chkExport.Text = "Draw in exported files";
            this.chkExport.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(12, 241);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 31);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // grpGridPosition
            // 
            this.grpGridPosition.Controls.Add(this.radBottom);
            this.grpGridPosition.Controls.Add(this.radTop);
            this.grpGridPosition.Location = new System.Drawing.Point(168, 24);
            this.grpGridPosition.Name = "grpGridPosition";
            this.grpGridPosition.Size = new System.Drawing.Size(143, 100);
            this.grpGridPosition.TabIndex = 2;
            this.grpGridPosition.TabStop = false;
            this.grpGridPosition.Text = "Grid Position";
            // 
            // radBottom
            // 
            this.radBottom.AutoSize = true;
            this.radBottom.Location = new System.Drawing.Point(32, 63);
            this.radBottom.Name = "radBottom";
            this.radBottom.Size = new System.Drawing.Size(75, 17);
            this.radBottom.TabIndex = 1;
            this.radBottom.TabStop = true;
            this.radBottom.Text = "On Bottom";
            this.radBottom.UseVisualStyleBackColor = true;
            // 
            // radTop
            // 
            this.radTop.AutoSize = true;
            this.radTop.Location = new System.Drawing.Point(32, 29);
            this.radTop.Name = "radTop";
            this.radTop.Size = new System.Drawing.Size(61, 17);
            this.radTop.TabIndex = 0;
            this.radTop.TabStop = true;
            this.radTop.Text = "On Top";
            this.radTop.UseVisualStyleBackColor = true;
            // 
            // frmGridSettings
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(323, 283);
            this.Controls.Add(this.grpGridPosition);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.chkExport);
            this.Controls.Add(this.lblGridSize);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblColor);
            this.Controls.Add(this.grpGridStyle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmGridSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Grid Settings";
            this.Load += new System.EventHandler(this.frmGridSettings_Load);
            this.grpGridStyle.ResumeLayout(false);
            this.grpGridStyle.PerformLayout();
            this.grpGridPosition.ResumeLayout(false);
            this.grpGridPosition.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox grpGridStyle;
        private System.Windows.Forms.RadioButton radExagonal;
        private System.Windows.Forms.RadioButton radSquare;
        private System.Windows.Forms.Label lblColor;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Label lblGridSize;
        private System.Windows.Forms.CheckBox chkExport;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox grpGridPosition;
        private System.Windows.Forms.RadioButton radBottom;
        private System.Windows.Forms.RadioButton radTop;
    }
}
