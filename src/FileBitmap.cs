/*
 * Builds an in-memory tree of image folders and files from disk and copies it into a WinForms
 * TreeNode. Each BitmapFolder keeps only its directory name and parent, so full paths are rebuilt
 * by walking up the parents. RebuildDataBase rescans recursively for .jpg, .bmp, .gif and .png
 * files. PopulateTreeView adds folder nodes before file nodes and tags each node with its object.
 * FileBitmap loads its image on demand through its folder's path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace FantasyMaps
{
    public class FileBitmap
    {
        protected BitmapFolder m_oFolder;
        protected string m_sFileName;

        public FileBitmap(BitmapFolder oFolder, string sFileName)
        {
            m_oFolder = oFolder;
            m_sFileName = sFileName;
        }

        public string GetName()
        {
            return m_sFileName;
        }

        public string GetFullFileName()
        {
            return Path.Combine(m_oFolder.GetFullPath(), m_sFileName); 
        }

        /// <summary>
        /// Returns null instead of throwing when the file is missing or unreadable. Each call
        /// creates a new Bitmap, which the caller then owns.
        /// </summary>
        public Bitmap LoadBitmap()
        {
            try
            {
                string sFullPath = Path.Combine( m_oFolder.GetFullPath(), m_sFileName );
                Bitmap  bmp  = new Bitmap(sFullPath);
                return bmp;
            }
            catch
            {
                return null;
            }
        }
    }
    
    public class BitmapFolder
    {
        private string m_sFolderName;
        private string m_sDirName;

        private BitmapFolder m_oParentfolder;

        private List<BitmapFolder> SubFoldertList = new List<BitmapFolder>();
        private List<FileBitmap> FileList = new List<FileBitmap>();

        public BitmapFolder(string sFolderName, string sDirName, BitmapFolder pParent)
        {
            m_oParentfolder = pParent;
            m_sDirName = sDirName;
            m_sFolderName = sFolderName;
        }

        /// <summary>
        /// A root folder's path is its dir name alone; a child with dir Trees under root Images
        /// gives Images combined with Trees.
        /// </summary>
        public string GetFullPath()
        {
            if (m_oParentfolder != null)
            {
                return Path.Combine(m_oParentfolder.GetFullPath(), m_sDirName);
            }
            else
            {
                return m_sDirName;
            }
        }

        public string GetName()
        {
            return m_sFolderName;
        }


        public void LoadDataBase()
        {
        }
        public void SaveDataBase()
        {
        }
        public void CleanDataBase()
        {
        }

        

        public void RebuildDataBase()
        {
            DirectoryInfo D1 = new DirectoryInfo(this.GetFullPath());

            // Clearing first means a rescan replaces the earlier results instead of adding to
            // them.
            FileList.Clear();
            SubFoldertList.Clear();

            // Errors while listing files are caught, leaving the file list empty or partial.
            // Listing subdirectories below is outside the try, so its errors reach the caller.
            try
            {
                foreach (FileInfo f in D1.GetFiles("*"))
                {
                    // Extensions are compared upper-cased, so .png, .Png and .PNG all match.
                    if (f.Extension.ToUpper() == ".JPG" || f.Extension.ToUpper() == ".BMP" || f.Extension.ToUpper() == ".GIF" || f.Extension.ToUpper() == ".PNG")
                    {
                        FileBitmap F2 = new FileBitmap(this, f.Name);
                        FileList.Add(F2);

                    }
                }
            }
            catch
            {
            }

            foreach (DirectoryInfo d in D1.GetDirectories())
            {
                BitmapFolder F3 = new BitmapFolder(d.Name, d.Name, this);
                SubFoldertList.Add(F3);
                // Recursion rebuilds the whole subtree, so one call on the root rescans every
                // nested folder.
                F3.RebuildDataBase();
            }

        }

        public void PopulateTreeView(TreeNode tv)
        {
            foreach (BitmapFolder bf in SubFoldertList)
            {
                TreeNode FolderNode = new TreeNode(bf.GetName());
                FolderNode.ImageIndex = 0;
                FolderNode.SelectedImageIndex = 0;
                FolderNode.Tag = bf;
                // Recursion fills each folder node before it is added, so the full subtree appears
                // under its parent.
                bf.PopulateTreeView(FolderNode);

                tv.Nodes.Add(FolderNode);
            }

            foreach (FileBitmap fB in FileList)
            {
                TreeNode FileNode = new TreeNode(fB.GetName());
                FileNode.Tag = fB;
                FileNode.ImageIndex = 9999;
                FileNode.SelectedImageIndex = 9999;
                tv.Nodes.Add(FileNode);

            }
        }
    }


}
