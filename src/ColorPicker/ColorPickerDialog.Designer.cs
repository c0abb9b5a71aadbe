namespace FantasyMaps.ColorPicker
{
    partial class ColorPickerDialog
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
            this.lblAlpha = new System.Windows.Forms.Label();
            this.trkAlpha = new System.Windows.Forms.TrackBar();
            this.numAlpha = new System.Windows.Forms.NumericUpDown();
            this.lblRed = new System.Windows.Forms.Label();
            this.trkRed = new System.Windows.Forms.TrackBar();
            this.numRed = new System.Windows.Forms.NumericUpDown();
            this.lblGreen = new System.Windows.Forms.Label();
            this.trkGreen = new System.Windows.Forms.TrackBar();
            this.numGreen = new System.Windows.Forms.NumericUpDown();
            this.lblBlue = new System.Windows.Forms.Label();
            this.trkBlue = new System.Windows.Forms.TrackBar();
            this.numBlue = new System.Windows.Forms.NumericUpDown();
            this.pnlPreview = new System.Windows.Forms.Panel();
            this.btnColorDialog = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.trkAlpha)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAlpha)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkRed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkGreen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numGreen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkBlue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBlue)).BeginInit();
            this.SuspendLayout();
            // 
            // lblAlpha
            // 
            this.lblAlpha.AutoSize = true;
            this.lblAlpha.Location = new System.Drawing.Point(12, 23);
            this.lblAlpha.Name = "lblAlpha";
            this.lblAlpha.Size = new System.Drawing.Size(40, 13);
            this.lblAlpha.TabIndex = 0;
            this.lblAlpha.Text = "Alpha:";
            // 
            // trkAlpha
            // 
            this.trkAlpha.AutoSize = false;
            this.trkAlpha.Location = new System.Drawing.Point(60, 20);
            this.trkAlpha.Maximum = 255;
            this.trkAlpha.Name = "trkAlpha";
            this.trkAlpha.Size = new System.Drawing.Size(160, 25);
            this.trkAlpha.TabIndex = 1;
            this.trkAlpha.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trkAlpha.ValueChanged += new System.EventHandler(this.trkChannel_ValueChanged);
            // 
            // numAlpha
            // 
            this.numAlpha.Location = new System.Drawing.Point(226, 21);
            this.numAlpha.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numAlpha.Name = "numAlpha";
            this.numAlpha.Size = new System.Drawing.Size(50, 20);
            this.numAlpha.TabIndex = 2;
            this.numAlpha.ValueChanged += new System.EventHandler(this.numChannel_ValueChanged);
            // 
            // lblRed
            // 
            this.lblRed.AutoSize = true;
            this.lblRed.Location = new System.Drawing.Point(12, 58);
            this.lblRed.Name = "lblRed";
            this.lblRed.Size = new System.Drawing.Size(40, 13);
            this.lblRed.TabIndex = 3;
            this.lblRed.Text = "Red:";
            // 
            // trkRed
            // 
            this.trkRed.AutoSize = false;
            this.trkRed.Location = new System.Drawing.Point(60, 55);
            this.trkRed.Maximum = 255;
            this.trkRed.Name = "trkRed";
            this.trkRed.Size = new System.Drawing.Size(160, 25);
            this.trkRed.TabIndex = 4;
            this.trkRed.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trkRed.ValueChanged += new System.EventHandler(this.trkChannel_ValueChanged);
            // 
            // numRed
            // 
            this.numRed.Location = new System.Drawing.Point(226, 56);
            this.numRed.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numRed.Name = "numRed";
            this.numRed.Size = new System.Drawing.Size(50, 20);
            this.numRed.TabIndex = 5;
            this.numRed.ValueChanged += new System.EventHandler(this.numChannel_ValueChanged);
            // 
            // lblGreen
            // 
            this.lblGreen.AutoSize = true;
            this.lblGreen.Location = new System.Drawing.Point(12, 93);
            this.lblGreen.Name = "lblGreen";
            this.lblGreen.Size = new System.Drawing.Size(40, 13);
            this.lblGreen.TabIndex = 6;
            this.lblGreen.Text = "Green:";
            // 
            // trkGreen
            // 
            this.trkGreen.AutoSize = false;
            this.trkGreen.Location = new System.Drawing.Point(60, 90);
            this.trkGreen.Maximum = 255;
            this.trkGreen.Name = "trkGreen";
            this.trkGreen.Size = new System.Drawing.Size(160, 25);
            this.trkGreen.TabIndex = 7;
            this.trkGreen.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trkGreen.ValueChanged += new System.EventHandler(this.trkChannel_ValueChanged);
            // 
            // numGreen
            // 
            this.numGreen.Location = new System.Drawing.Point(226, 91);
            this.numGreen.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numGreen.Name = "numGreen";
            this.numGreen.Size = new System.Drawing.Size(50, 20);
            this.numGreen.TabIndex = 8;
            this.numGreen.ValueChanged += new System.EventHandler(this.numChannel_ValueChanged);
            // 
            // lblBlue
            // 
            this.lblBlue.AutoSize = true;
            this.lblBlue.Location = new System.Drawing.Point(12, 128);
            this.lblBlue.Name = "lblBlue";
            this.lblBlue.Size = new System.Drawing.Size(40, 13);
            this.lblBlue.TabIndex = 9;
            this.lblBlue.Text = "Blue:";
            // 
            // trkBlue
            // 
            this.trkBlue.AutoSize = false;
            this.trkBlue.Location = new System.Drawing.Point(60, 125);
            this.trkBlue.Maximum = 255;
            this.trkBlue.Name = "trkBlue";
            this.trkBlue.Size = new System.Drawing.Size(160, 25);
            this.trkBlue.TabIndex = 10;
            this.trkBlue.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trkBlue.ValueChanged += new System.EventHandler(this.trkChannel_ValueChanged);
            // 
            // numBlue
            // 
            this.numBlue.Location = new System.Drawing.Point(226, 126);
            this.numBlue.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numBlue.Name = "numBlue";
            this.numBlue.Size = new System.Drawing.Size(50, 20);
            this.numBlue.TabIndex = 11;
            this.numBlue.ValueChanged += new System.EventHandler(this.numChannel_ValueChanged);
            // 
            // pnlPreview
            // 
            this.pnlPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlPreview.Location = new System.Drawing.Point(290, 20);
            this.pnlPreview.Name = "pnlPreview";
            this.pnlPreview.Size = new System.Drawing.Size(90, 90);
            this.pnlPreview.TabIndex = 12;
            this.pnlPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlPreview_Paint);
            // 
            // btnColorDialog
            // 
            this.btnColorDialog.Location = new System.Drawing.Point(290, 118);
            this.btnColorDialog.Name = "btnColorDialog";
            this.btnColorDialog.Size = new System.Drawing.Size(90, 25);
            this.btnColorDialog.TabIndex = 13;
            this.btnColorDialog.Text = "Colors...";
            this.btnColorDialog.UseVisualStyleBackColor = true;
            this.btnColorDialog.Click += new System.EventHandler(this.btnColorDialog_Click);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(293, 165);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(87, 31);
            this.btnOk.TabIndex = 14;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(12, 165);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 31);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ColorPickerDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(394, 208);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnColorDialog);
            this.Controls.Add(this.pnlPreview);
            this.Controls.Add(this.numBlue);
            this.Controls.Add(this.trkBlue);
            this.Controls.Add(this.lblBlue);
            this.Controls.Add(this.numGreen);
            this.Controls.Add(this.trkGreen);
            this.Controls.Add(this.lblGreen);
            this.Controls.Add(this.numRed);
            this.Controls.Add(this.trkRed);
            this.Controls.Add(this.lblRed);
            this.Controls.Add(this.numAlpha);
            this.Controls.Add(this.trkAlpha);
            this.Controls.Add(this.lblAlpha);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ColorPickerDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Choose Color";
            ((System.ComponentModel.ISupportInitialize)(this.trkAlpha)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAlpha)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkRed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkGreen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numGreen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkBlue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBlue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label lblAlpha;
        private System.Windows.Forms.TrackBar trkAlpha;
        private System.Windows.Forms.NumericUpDown numAlpha;
        private System.Windows.Forms.Label lblRed;
        private System.Windows.Forms.TrackBar trkRed;
        private System.Windows.Forms.NumericUpDown numRed;
        private System.Windows.Forms.Label lblGreen;
        private System.Windows.Forms.TrackBar trkGreen;
        private System.Windows.Forms.NumericUpDown numGreen;
        private System.Windows.Forms.Label lblBlue;
        private System.Windows.Forms.TrackBar trkBlue;
        private System.Windows.Forms.NumericUpDown numBlue;
        private System.Windows.Forms.Panel pnlPreview;
        private System.Windows.Forms.Button btnColorDialog;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
