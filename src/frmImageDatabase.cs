/*
 * Runs a modal dialog for browsing the program's shared image database as a tree, previewing a
 * chosen image and returning it to the caller. Each tree node carries a FileBitmap or BitmapFolder
 * in its Tag, and the GetSelected helpers read the selection only through that Tag. Actions that
 * add or remove files (import, both pastes, delete, 4x save) follow one order: change the disk,
 * call RebuildDataBase, call RefreshTreeView to rebuild the nodes and reselect the same path, then
 * call UpdateEnables. The Resize and transparency actions rewrite the selected file in place and
 * only reload the preview. After Select the caller reads m_oSelectedBitmap or GetSelectedBitmap;
 * Cancel leaves it null.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using FantasyMaps.Filters;
using FantasyMaps.ColorPicker;

namespace FantasyMaps
{
    public partial class frmImageDatabase : Form
    {
        /// <summary>
        /// Set by Select to the chosen file's FileBitmap and cleared by Cancel; the dialog's caller
        /// reads it once the form has closed.
        /// </summary>
        public FileBitmap m_oSelectedBitmap;
        /// <summary>
        /// Scaled copy of the selected image used only for painting; null when no file node is
        /// selected, and the panel then paints nothing.
        /// </summary>
        private Bitmap m_oPreviewBitmap;
        /// <summary>
        /// Texture rebuilt from the transparency icon at the preview panel's size on every
        /// UpdatePreviewBitmap call, drawn behind the preview.
        /// </summary>
        private Bitmap m_bmpBackground;
        private ContextMenuStrip PopupMenu;
        private ToolStripMenuItem CopyCommand;
        private ToolStripMenuItem PasteCommand;
        private ToolStripMenuItem OpenCommand;
        /// <summary>
        /// Pixel size of the last previewed original image, not of the scaled preview; Resize uses
        /// it to seed the resize dialog.
        /// </summary>
        private int m_iPreviewBitmapWidth;
        private int m_iPreviewBitmapHeight;
        /// <summary>
        /// Created in the Load handler rather than by the designer; its value is the tolerance
        /// given to ReplaceColor.
        /// </summary>
        private NumericTextBox txtTransparencyTolerance;

        public frmImageDatabase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All rebuilds and path lookups go through this one database owned by the main form.
        /// </summary>
        private BitmapFolder GetDatabase()
        {
            return Program.MF.BitmapDatabase;
        }

        /// <summary>
        /// Walks the tree depth first, yielding each node before its children, lazily and
        /// recursively through every level.
        /// </summary>
        private IEnumerable<TreeNode> Collect(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;

                foreach (TreeNode child in Collect(node.Nodes))
                    yield return child;
            }
        }

        /// <summary>
        /// Remembers the selected node's full path and kind, rebuilds all nodes from the database,
        /// then selects the first node of the same kind whose path matches, ignoring case. If
        /// nothing matches, no node is left selected.
        /// </summary>
        public void RefreshTreeView()
        {
            Object SelObj;
            bool SelFile = false;
            bool SelFolder = false;
            // Stays empty unless a file or folder node was selected, and SelFile and SelFolder
            // decide which kind may match it.
            string NodeToSelect = "";

            if (trvFolderView.SelectedNode != null)
            {
                SelObj = trvFolderView.SelectedNode.Tag;
                if (SelObj != null)
                {
                    // Exact type test, so a subclass of FileBitmap or BitmapFolder counts as
                    // neither kind.
                    if (SelObj.GetType() == typeof(FileBitmap))
                    {
                        SelFile = true;
                        NodeToSelect = ((FileBitmap)SelObj).GetFullFileName();
                    }

                    if (SelObj.GetType() == typeof(BitmapFolder))
                    {
                        SelFolder = true;
                        NodeToSelect = ((BitmapFolder)SelObj).GetFullPath();
                    }
                }
            }

            // Under Mono, Clear leaves SelectedNode on a removed node deeper than the first level.
            trvFolderView.SelectedNode = null;
            trvFolderView.Nodes.Clear();
            BitmapFolder ImageDB = GetDatabase();
            // This root is always Nodes[0], which GetSelectedFolder relies on to map it to the
            // database path.
            TreeNode Root = new TreeNode("Database Root");
            ImageDB.PopulateTreeView(Root);
            trvFolderView.Nodes.Add(Root);
            trvFolderView.Invalidate();

            TreeNode NodeToSelectPointer = null;

            foreach (TreeNode node in Collect(trvFolderView.Nodes))
            {
                // Once a match is found the rest of the walk still runs but changes nothing, so
                // the first match in tree order wins.
                if (NodeToSelectPointer == null)
                {
                    SelObj = node.Tag;
                    if (SelObj != null)
                    {
                        if (SelObj.GetType() == typeof(FileBitmap))
                        {
                            if (SelFile)
                            {
                                // Case-insensitive, so a remembered "Maps\Rock.PNG" matches a
                                // rebuilt node for "maps\rock.png".
                                if (String.Compare(NodeToSelect, ((FileBitmap)SelObj).GetFullFileName(), true) == 0)
                                {
                                    NodeToSelectPointer = node;
                                }
                            }
                        }

                        if (SelObj.GetType() == typeof(BitmapFolder))
                        {
                            if (SelFolder)
                            {
                                if (String.Compare(NodeToSelect, ((BitmapFolder)SelObj).GetFullPath(), true) == 0)
                                {
                                    NodeToSelectPointer = node;
                                }
                            }
                        }
                    }
                }
            }

            if (NodeToSelectPointer != null)
            {
                trvFolderView.SelectedNode = NodeToSelectPointer;
            }

            // Runs even when nothing was reselected, so the preview and info label match the
            // selection after the rebuild.
            UpdatePreviewBitmap();
        }

        /// <summary>
        /// Builds the context menu, the tree's icon list and the tolerance box before the first
        /// refresh. The tolerance box must exist before UpdateEnables runs, because that method
        /// enables and disables it.
        /// </summary>
        private void ImageDatabase_Load(object sender, EventArgs e)
        {
            // right click context menu item
            PopupMenu = new ContextMenuStrip();
            PopupMenu.Text = "File Menu";
            PopupMenu.Name = "PopupMenu";
            
            //build copy command
            CopyCommand = new ToolStripMenuItem("Copy");
            CopyCommand.Text = "Copy";
            CopyCommand.TextAlign = ContentAlignment.BottomRight;
            CopyCommand.ToolTipText = "Copy Image File";
            CopyCommand.Click += new EventHandler(CopyCommand_Click);

            //build paste command
            PasteCommand = new ToolStripMenuItem("Paste");
            PasteCommand.Text = "Paste";
            PasteCommand.TextAlign = ContentAlignment.BottomRight;
            PasteCommand.ToolTipText = "Copy Image File";
            PasteCommand.Click += new EventHandler(PasteCommand_Click);

            //build open command
            OpenCommand = new ToolStripMenuItem("Open Folder");
            OpenCommand.Text = "Open Folder";
            OpenCommand.TextAlign = ContentAlignment.BottomRight;
            OpenCommand.ToolTipText = "Open Folder";
            OpenCommand.Click += new EventHandler(OpenCommand_Click);

            //add buttons to right click menu
            PopupMenu.Items.Add(CopyCommand);
            PopupMenu.Items.Add(PasteCommand);
            PopupMenu.Items.Add(OpenCommand);

            //link right click menu to tree
            trvFolderView.ContextMenuStrip = PopupMenu;

            trvFolderView.ImageList = new ImageList();
            // The list holds a single image, the folder icon, at index 0.
            trvFolderView.ImageList.Images.Add(MainForm.GetImage(MainForm.ExeIcons.ICON_FOLDER));

            //add the textbox
            this.txtTransparencyTolerance = new NumericTextBox();
            this.txtTransparencyTolerance.Size = new System.Drawing.Size(40, 15);
            // The vertical offset adds the textbox's own height, not the button's, plus 5 pixels
            // to the button's top.
            this.txtTransparencyTolerance.Location = new System.Drawing.Point(btnSetTransparency.Location.X, btnSetTransparency.Location.Y + txtTransparencyTolerance.Height + 5);
            // Starting tolerance of 10, read back through GetValue when a transparency colour is
            // applied.
            this.txtTransparencyTolerance.Text = "10";
            this.Controls.Add(txtTransparencyTolerance);

            RefreshTreeView();
            UpdateEnables();
        }

        /// <summary>
        /// Copies a file into the selected folder, taking its path from clipboard text such as the
        /// text placed there by Copy. If the text is not an existing file it does nothing. An
        /// existing name is refused, where Import instead offers to overwrite.
        /// </summary>
        private void PasteCommand_Click(object sender, EventArgs e)
        {
            //Find selected path
            string selFolder = GetSelectedFolder();
            if (selFolder != null)
            {
                string selImagePath = Clipboard.GetText();
                if (!File.Exists(selImagePath))
                    return;

                // Keeps only the source file name, so "C:\a\rock.png" pasted into folder
                // "D:\db\stone" becomes "D:\db\stone\rock.png".
                string FinalPath = Path.Combine(selFolder, Path.GetFileName(selImagePath));
                if (File.Exists(FinalPath))
                {
                    MessageBox.Show("File " + Path.GetFileName(FinalPath) + " already exists on destination Folder.");
                    return;
                }

                //save the file
                File.Copy(selImagePath, FinalPath);

                // Database may have changed
                GetDatabase().RebuildDataBase();
                RefreshTreeView();
                UpdateEnables();
            }
        }

        /// <summary>
        /// Works only on a file node; for a folder or the root, GetSelectedFileName returns null
        /// and the clipboard is left unchanged.
        /// </summary>
        private void CopyCommand_Click(object sender, EventArgs e)
        {
            //Copy path of file to clipboard;
            string path = GetSelectedFileName();
            if (path != null)
                Clipboard.SetText(path);
        }

        private void OpenCommand_Click(object sender, EventArgs e)
        {
            string fp = GetSelectedFolder();
            if(fp != null)
            {
                // Under Mono the folder opens through a desktop opener (xdg-open); where there is
                // none, Start throws, and unhandled that would end the program.
                try { System.Diagnostics.Process.Start(fp); }
                catch (System.ComponentModel.Win32Exception ex) { MessageBox.Show(fp + "\n" + ex.Message, "Open Folder"); }
            }
        }

        /// <summary>
        /// Confirmation comes before the selection check, so answering Yes with a folder selected
        /// deletes nothing.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            DialogResult Result = MessageBox.Show("Are you sure to delete this file?", "Confirm Delete!!", MessageBoxButtons.YesNo);
            if (Result == DialogResult.Yes)
            {
                // Ok, delete
                string fp = this.GetSelectedFileName();
                if (fp == null)
                    return;
                File.Delete(fp);

                // Database may have changed
                GetDatabase().RebuildDataBase();
                RefreshTreeView();
                UpdateEnables();
            }
        }

        /// <summary>
        /// Returns the full path only for a file node; no selection, a null Tag or a folder node
        /// all give null.
        /// </summary>
        public string GetSelectedFileName()
        {
            if (trvFolderView.SelectedNode != null)
            {
                Object SelObj = trvFolderView.SelectedNode.Tag;

                if (SelObj == null)
                    return null;

                if (SelObj.GetType() == typeof(FileBitmap))
                {
                    return ((FileBitmap)SelObj).GetFullFileName();
                }
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Maps any selection to a folder: the root gives the database path, a file gives its
        /// containing directory, and a folder gives its own path. Returns null otherwise.
        /// </summary>
        public string GetSelectedFolder()
        {
            if (trvFolderView.SelectedNode != null)
            {
                // If root node
                if (trvFolderView.SelectedNode == this.trvFolderView.Nodes[0])
                {
                    return GetDatabase().GetFullPath();
                }

                Object SelObj = trvFolderView.SelectedNode.Tag;

                if (SelObj == null)
                    return null;

                if (SelObj.GetType() == typeof(FileBitmap))
                {
                    return Path.GetDirectoryName(((FileBitmap)SelObj).GetFullFileName());
                }
                if (SelObj.GetType() == typeof(BitmapFolder))
                {
                    return ((BitmapFolder)SelObj).GetFullPath();
                }
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Goes through LoadBitmap of the file captured by Select, so it returns null until Select
        /// has been pressed.
        /// </summary>
        public Bitmap GetSelectedBitmap()
        {
            if (this.m_oSelectedBitmap != null)
            {
                return this.m_oSelectedBitmap.LoadBitmap();
            }
            else
                return null;
        }

        /// <summary>
        /// Same Tag test as GetSelectedFileName, but returns the FileBitmap itself so callers can
        /// load or rewrite it.
        /// </summary>
        private FileBitmap GetSelectedBitmapFile()
        {
            if (trvFolderView.SelectedNode != null)
            {
                Object SelObj = trvFolderView.SelectedNode.Tag;

                if (SelObj == null)
                    return null;

                if (SelObj.GetType() == typeof(FileBitmap))
                {
                    return ((FileBitmap)SelObj);
                }
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// The button's DialogResult is OK, so the dialog returns OK; UpdateEnables keeps it
        /// disabled unless a file node is selected.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            this.m_oSelectedBitmap = this.GetSelectedBitmapFile();
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            m_oSelectedBitmap = null;
            this.Close();
        }


        private void trvFolderView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateEnables();
            UpdatePreviewBitmap();
            pnlPreview.Invalidate();
        }

        /// <summary>
        /// Scales the image to fit the panel while keeping its aspect ratio, and never enlarges it.
        /// With a 289x230 panel, a 578x300 image becomes 289x150, and a 200x460 image becomes
        /// 100x230.
        /// </summary>
        private void UpdatePreviewBitmap()
        {
            // Rebuilt even when no file is selected, so it always matches the current panel size.
            this.m_bmpBackground = F_GenericFilter.CreateTexture(MainForm.GetImage(MainForm.ExeIcons.ICON_TRANSPARENT), this.pnlPreview.Size);

            FileBitmap fb = this.GetSelectedBitmapFile();

            if (fb != null)
            {
                Bitmap bmp = fb.LoadBitmap();
                if (bmp == null)
                    return;

                int w = bmp.Width;
                int h = bmp.Height;

                if(bmp.Size.Width > this.pnlPreview.Width)
                {
                    w = this.pnlPreview.Width;
                    // Height scaled by the same ratio as the width clamp: 300 * 289 / 578 = 150.
                    h = (int)((((double)bmp.Size.Height)*(double)this.pnlPreview.Width)/(float)bmp.Size.Width);
                }

                // Second clamp for tall images, applied after the width clamp so both limits hold.
                if(h > this.pnlPreview.Size.Height)
                {
                    w = (int)((double)w * (double)this.pnlPreview.Size.Height / (float)h);
                    h = this.pnlPreview.Size.Height;
                }

                // Scaled once here so Paint only copies pixels; the full-size source is disposed
                // once its size has been read.
                m_oPreviewBitmap = new Bitmap(bmp, new Size(w, h));
                // Reports the original size plus the upper-cased extension with its dot, for
                // example "W=578 / H=300 / Format=.PNG".
                this.lblImageInfo.Text = "W=" + bmp.Width + " / H=" + bmp.Height + " / Format="+Path.GetExtension(fb.GetName()).ToUpper();
                m_iPreviewBitmapWidth = bmp.Width;
                m_iPreviewBitmapHeight = bmp.Height;
                bmp.Dispose();
            }
            else
            {
                m_oPreviewBitmap = null;
                this.lblImageInfo.Text = "";
            }

            pnlPreview.Invalidate();
        }


        /// <summary>
        /// Controls that act on one image follow whether a file node is selected; Import, Delete
        /// and Refresh are never changed here.
        /// </summary>
        private void UpdateEnables()
        {
            FileBitmap fb = this.GetSelectedBitmapFile();

            this.btnSelect.Enabled = ! (fb == null);
            this.btnResize.Enabled = ! (fb == null);
            this.btnSetTransparency.Enabled = ! (fb == null);
            this.txtTransparencyTolerance.Enabled = ! (fb == null);
            this.btnSave4xTexture.Enabled = ! (fb == null);
        }

        /// <summary>
        /// Draws the background at the origin and centres the preview; a 100-pixel-wide preview in
        /// a 289-wide panel starts at x = 94.
        /// </summary>
        private void pnlPreview_Paint(object sender, PaintEventArgs e)
        {
            if (m_oPreviewBitmap != null)
            {
                e.Graphics.DrawImage(m_bmpBackground, 0, 0);
                e.Graphics.DrawImage(m_oPreviewBitmap, (pnlPreview.Width - m_oPreviewBitmap.Width) / 2, (pnlPreview.Height - m_oPreviewBitmap.Height) / 2);
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            GetDatabase().RebuildDataBase();
            RefreshTreeView();
            UpdateEnables();
        }

        /// <summary>
        /// Returns only the file name, never the full path: the first unused "newimage_N.png"
        /// counting from 1. If _1 and _2 exist it returns "newimage_3.png".
        /// </summary>
        private string GetNewFileName(String Dir)
        {
            string NewFileName;
            int i = 0;

            do
            {
                i++;
                NewFileName = "newimage_" + i.ToString() + ".png";
            }
            while (File.Exists(System.IO.Path.Combine(Dir, NewFileName)));

            return NewFileName;
        }

        /// <summary>
        /// Saves image data from the clipboard (Ctrl+V) as a new file in the selected folder. This
        /// differs from the context-menu Paste, which copies an existing file by its path.
        /// </summary>
        private void OnPaste()
        {
            if (Clipboard.ContainsImage() == true)
            {
                //Find selected path
                String SelectedFolder = GetSelectedFolder();
                if (SelectedFolder == null)
                    return;
                //Find image
                Bitmap bmp = (Bitmap)Clipboard.GetImage();
                
                //get new path name
                string newFileName = GetNewFileName(SelectedFolder);
                
                //save the file
                bmp.Save(System.IO.Path.Combine(SelectedFolder, newFileName));

                // Database may have changed
                GetDatabase().RebuildDataBase();
                RefreshTreeView();
                UpdateEnables();
            }
        }

        /// <summary>
        /// KeyPreview lets the form see Ctrl+V before the focused control, and suppressing the key
        /// stops that control from handling it too.
        /// </summary>
        private void frmImageDatabase_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.V && e.Control)
            {
                this.OnPaste();
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Copies one file into the folder under its own name, asking before it replaces an
        /// existing file; answering No skips only that file.
        /// </summary>
        private void ImageImport(String src, String destFolder)
        {
            //check to see if the filename of the image we are trying to import already exists
            String dest = System.IO.Path.Combine(destFolder, System.IO.Path.GetFileName(src));
            if (File.Exists(dest))
            {
                //if it does exist, show a confirm overwrite message, and cancel if they press no
                DialogResult Result = MessageBox.Show("File " + System.IO.Path.GetFileName(src) + " already exists on destination Folder. Overwrite?", "Confirm Overwrite!!", MessageBoxButtons.YesNo);
                if (Result == DialogResult.No)
                    return;
            }
            //copy the file and allow replacing existing files of the same name
            File.Copy(src, dest, true);
        }

        /// <summary>
        /// Imports every file chosen in the multi-select dialog, then rebuilds the database once
        /// after all the copies.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            //Find selected path
            String SelectedFolder = GetSelectedFolder();
            if (SelectedFolder == null)
                return;

            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.Filter = "Image files (*.gif, *.bmp, *.jpg, *.png)|*.gif;*.bmp;*.jpg;*.png|All files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.Multiselect = true;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {                
                //Iterate over and import the selected files
                foreach (string path in openFileDialog1.FileNames)
                {
                    ImageImport(path, SelectedFolder);
                }
                
                // Database may have changed
                GetDatabase().RebuildDataBase();
                RefreshTreeView();
                UpdateEnables();
            }
        }

        /// <summary>
        /// Resizes the selected file and writes the result over it; the dialog starts from the size
        /// stored by the last preview. The file set does not change, so only the preview is
        /// reloaded.
        /// </summary>
        private void btnResize_Click(object sender, EventArgs e)
        {
            frmImageResize d = new frmImageResize();
            d.SetDimensions(m_iPreviewBitmapWidth, m_iPreviewBitmapHeight);
            if (d.ShowDialog() == DialogResult.OK)
            {
                FileBitmap fb=this.GetSelectedBitmapFile();
                Bitmap src = fb.LoadBitmap();
                // The source is released before dest is written to the same file name.
                Bitmap dest = new Bitmap(src, d.GetDimensions());
                src.Dispose();
                src = null;
                dest.Save(fb.GetFullFileName());
                this.UpdatePreviewBitmap();
            }
        }

        /// <summary>
        /// Replaces the picked colour, within the typed tolerance, by transparent and saves the
        /// result over the selected file.
        /// </summary>
        private void btnSetTransparency_Click(object sender, EventArgs e)
        {
            ColorPickerDialog d = new ColorPickerDialog();
            if (d.ShowDialog() == DialogResult.OK)
            {
                FileBitmap fb = this.GetSelectedBitmapFile();
                Bitmap src = fb.LoadBitmap();
                Bitmap dest = F_GenericFilter.ReplaceColor(src, d.Color, Color.Transparent, this.txtTransparencyTolerance.GetValue(), false);
                src.Dispose();
                src = null;
                dest.Save(fb.GetFullFileName());
                this.UpdatePreviewBitmap();
            }
        }

        /// <summary>
        /// Saves a 4x texture built from the selected image to a file the user names, with the
        /// dialog starting in the selected folder. The database is then rebuilt because the new
        /// file may land inside it.
        /// </summary>
        private void btnSave4xTexture_Click(object sender, EventArgs e)
        {
            //Find selected path
            String SelectedFolder = GetSelectedFolder();
            if (SelectedFolder == null)
                return;

            FileBitmap fb = this.GetSelectedBitmapFile();

            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = "Image files (*.gif, *.bmp, *.jpg, *.png)|*.gif;*.bmp;*.jpg;*.png|All files (*.*)|*.*";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.InitialDirectory = SelectedFolder;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                Bitmap bmp=fb.LoadBitmap();
                Bitmap dest=F_GenericFilter.Create4xTexture(bmp);
                bmp.Dispose();
                bmp=null;
                dest.Save(saveFileDialog.FileName);
                dest.Dispose();
                dest=null;
                this.UpdatePreviewBitmap();

                // Database may have changed
                GetDatabase().RebuildDataBase();
                RefreshTreeView();
                UpdateEnables();

            }
        }
    }
}
#pragma warning restore 1591
