#pragma warning disable 1591

namespace FantasyMaps
{
    partial class frmImageDatabase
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
            this.trvFolderView = new System.Windows.Forms.TreeView();
            this.pnlPreview = new System.Windows.Forms.Panel();
            this.btnSelect = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.lblImageInfo = new System.Windows.Forms.Label();
            this.btnResize = new System.Windows.Forms.Button();
            this.btnSetTransparency = new System.Windows.Forms.Button();
            this.btnSave4xTexture = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // trvFolderView
            // 
            this.trvFolderView.HideSelection = false;
            this.trvFolderView.Location = new System.Drawing.Point(13, 13);
            this.trvFolderView.Name = "trvFolderView";
            this.trvFolderView.Size = new System.Drawing.Size(291, 325);
            this.trvFolderView.TabIndex = 0;
            this.trvFolderView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvFolderView_AfterSelect);
            // 
            // pnlPreview
            // 
            this.pnlPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlPreview.Location = new System.Drawing.Point(323, 13);
            this.pnlPreview.Name = "pnlPreview";
            this.pnlPreview.Size = new System.Drawing.Size(289, 230);
            this.pnlPreview.TabIndex = 1;
            this.pnlPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlPreview_Paint);
            // 
            // btnSelect
            // 
            this.btnSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSelect.Location = new System.Drawing.Point(510, 345);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(102, 36);
            this.btnSelect.TabIndex = 2;
            this.btnSelect.Text = "Select";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(402, 345);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(102, 36);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(105, 345);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(86, 36);
            this.btnImport.TabIndex = 4;
            this.btnImport.Text = "Import";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(197, 345);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(86, 36);
            this.btnDelete.TabIndex = 5;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(13, 345);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(86, 36);
            this.btnRefresh.TabIndex = 6;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // lblImageInfo
            // 
            this.lblImageInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblImageInfo.Location = new System.Drawing.Point(323, 246);
            this.lblImageInfo.Name = "lblImageInfo";
            this.lblImageInfo.Size = new System.Drawing.Size(289, 25);
            this.lblImageInfo.TabIndex = 7;
            this.lblImageInfo.Text = "label1";
            this.lblImageInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnResize
            // 
            this.btnResize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnResize.Location = new System.Drawing.Point(420, 274);
            this.btnResize.Name = "btnResize";
            this.btnResize.Size = new System.Drawing.Size(91, 24);
            this.btnResize.TabIndex = 8;
            this.btnResize.Text = "Resize";
            this.btnResize.UseVisualStyleBackColor = true;
            this.btnResize.Click += new System.EventHandler(this.btnResize_Click);
            // 
            // btnSetTransparency
            // 
            this.btnSetTransparency.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSetTransparency.Location = new System.Drawing.Point(323, 274);
            this.btnSetTransparency.Name = "btnSetTransparency";
            this.btnSetTransparency.Size = new System.Drawing.Size(91, 24);
            this.btnSetTransparency.TabIndex = 9;
            this.btnSetTransparency.Text = "Trasp. Color";
            this.btnSetTransparency.UseVisualStyleBackColor = true;
            this.btnSetTransparency.Click += new System.EventHandler(this.btnSetTransparency_Click);
            // 
            // btnSave4xTexture
            // 
            this.btnSave4xTexture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSave4xTexture.Location = new System.Drawing.Point(517, 274);
            this.btnSave4xTexture.Name = "btnSave4xTexture";
            this.btnSave4xTexture.Size = new System.Drawing.Size(91, 24);
            this.btnSave4xTexture.TabIndex = 10;
            this.btnSave4xTexture.Text = "Save 4x";
            this.btnSave4xTexture.UseVisualStyleBackColor = true;
            this.btnSave4xTexture.Click += new System.EventHandler(this.btnSave4xTexture_Click);
            // 
            // frmImageDatabase
            // 
            this.AcceptButton = this.btnSelect;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(624, 393);
            this.Controls.Add(this.btnSave4xTexture);
            this.Controls.Add(this.btnSetTransparency);
            this.Controls.Add(this.btnResize);
            this.Controls.Add(this.lblImageInfo);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.pnlPreview);
            this.Controls.Add(this.trvFolderView);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmImageDatabase";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Image Database";
            this.Load += new System.EventHandler(this.ImageDatabase_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmImageDatabase_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TreeView trvFolderView;
        private System.Windows.Forms.Panel pnlPreview;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Label lblImageInfo;
        private System.Windows.Forms.Button btnResize;
        private System.Windows.Forms.Button btnSetTransparency;
        private System.Windows.Forms.Button btnSave4xTexture;
    }
}

#pragma warning restore 1591
