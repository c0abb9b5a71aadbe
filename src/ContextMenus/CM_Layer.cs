/*
 * Provides the right-click menu for a single map layer: lock, unlock, show, hide, paste and object
 * import. SetEnables must run before the menu opens. It stores the layer that every click handler
 * later acts on, and it enables only the command in each lock and visibility pair that would
 * change the layer's current state. Each handler returns early when no layer is stored. It passes
 * the work to the current canvas or to Program.MF, then refreshes the layer tree, the map or the
 * selection views as needed.
 */
using FantasyMaps.MapClasses;
using System;
using System.Windows.Forms;

namespace FantasyMaps.ContextMenus
{
    class CM_Layer : CM_Generic
    {
        private ToolStripMenuItem LayerLockCommand;
        private ToolStripMenuItem LayerUnLockCommand;
        private ToolStripMenuItem LayerShowCommand;
        private ToolStripMenuItem LayerHideCommand;
        private ToolStripMenuItem LayerPasteCommand;
        private ToolStripMenuItem LayerImportObjectCommand;

        /// <summary>
        /// Set only by SetEnables, so it stays null until the menu has been configured once. Every
        /// handler checks it before acting. It holds the layer chosen when the menu was set up, not
        /// one looked up at click time.
        /// </summary>
        private Layer SelectedLayer;

        /// <summary>
        /// The order of the Items.Add calls at the end is the order shown on screen: Lock, Unlock,
        /// Show, Hide, Paste, Import Object.
        /// </summary>
        public CM_Layer()
        {
            Text = "Layer Menu";
            Name = "PopupMenu";
            //---Layer Lock Command
            LayerLockCommand = new ToolStripMenuItem("Lock");
            LayerLockCommand.Text = "Lock";
            LayerLockCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            LayerLockCommand.ToolTipText = "Lock Layer to prevent Modify";
            LayerLockCommand.Click += new EventHandler(LayerLockCommand_Click);
            //---Layer UnLock Command
            LayerUnLockCommand = new ToolStripMenuItem("Unlock");
            LayerUnLockCommand.Text = "Unlock";
            LayerUnLockCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            LayerUnLockCommand.ToolTipText = "Unlock Layer to Edit";
            LayerUnLockCommand.Click += new EventHandler(LayerUnLockCommand_Click);
            //---Layer Show Command
            LayerShowCommand = new ToolStripMenuItem("Show");
            LayerShowCommand.Text = "Show";
            LayerShowCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            LayerShowCommand.ToolTipText = "Shows Layer in map";
            LayerShowCommand.Click += new EventHandler(LayerShowCommand_Click);
            //---Layer Hide Command
            LayerHideCommand = new ToolStripMenuItem("Hide");
            LayerHideCommand.Text = "Hide";
            LayerHideCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            LayerHideCommand.ToolTipText = "Hides Layer in map";
            LayerHideCommand.Click += new EventHandler(LayerHideCommand_Click);
            //---Paste Command
            LayerPasteCommand = new ToolStripMenuItem("Paste");
            LayerPasteCommand.Text = "Paste";
            LayerPasteCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            LayerPasteCommand.ToolTipText = "Paste object into layer";
            LayerPasteCommand.Click += new EventHandler(LayerPasteCommand_Click);
            //---Import Object Command
            LayerImportObjectCommand = new ToolStripMenuItem("ImportObject");
            LayerImportObjectCommand.Text = "Import Object...";
            LayerImportObjectCommand.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            LayerImportObjectCommand.ToolTipText = "Import object into layer";
            LayerImportObjectCommand.Click += new EventHandler(LayerImportObjectCommand_Click);

            this.Items.Add(LayerLockCommand);
            this.Items.Add(LayerUnLockCommand);
            this.Items.Add(LayerShowCommand);
            this.Items.Add(LayerHideCommand);
            this.Items.Add(LayerPasteCommand);
            this.Items.Add(LayerImportObjectCommand);
        }

        /// <summary>
        /// Makes each pair mutually exclusive: a locked layer enables only Unlock, and a visible
        /// layer enables only Hide. Paste and Import Object are not touched here and keep whatever
        /// state they already have. l is dereferenced directly, so it must not be null.
        /// </summary>
        public void SetEnables(Layer l)
        {
            SelectedLayer = l;
            LayerLockCommand.Enabled = !l.Locked;
            LayerUnLockCommand.Enabled = l.Locked;
            LayerShowCommand.Enabled = !l.Visible;
            LayerHideCommand.Enabled = l.Visible;
        }

        private void LayerPasteCommand_Click(object sender, EventArgs e)
        {
            if (SelectedLayer == null) return;
            // Pastes with the stored layer as the target, so the pasted content goes to the
            // clicked layer rather than the canvas's current one.
            Program.MF.OnPaste(false, SelectedLayer);
        }


        /// <summary>
        /// Loads an object file chosen by the user and places it on the canvas as a temporary
        /// object in single-click insertion mode on this layer. It returns without changes if there
        /// is no layer or canvas, if the dialog is cancelled, or if loading yields null.
        /// </summary>
        private void LayerImportObjectCommand_Click(object sender, EventArgs e)
        {
            if (SelectedLayer == null) return;

            Canvas currentCanvas = Program.MF.GetCurrentCanvas();
            if (currentCanvas == null) return;

            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "FantasyMap Object files (*.mob)|*.mob|All files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                //-----Loading...
                Cursor.Current = Cursors.WaitCursor;
                DrawingObject o = DrawingObject.ObjectLoadXMl(openFileDialog1.FileName);
                // The cursor is restored before the null check, so a load that returns null still
                // leaves the normal cursor.
                Cursor.Current = Cursors.Default;

                // A null result means nothing has been changed yet: the selection and the active
                // layer are untouched.
                if (o == null) return;

                //---Removing selections
                bool Refresh = currentCanvas.UnselectAllOjectInLayer(SelectedLayer);
                //---The object goes into the clicked layer
                currentCanvas.SelectLayer(SelectedLayer);
                //---Setting to the new object the single click insertion
                DrawingClasses.INS_SingleClick ISN = new DrawingClasses.INS_SingleClick(o);
                // The insertion handler is reset and attached to the object before the object is
                // added to the canvas, so it is already in insertion mode when it appears.
                ISN.ResetInsertion();
                o.SetGME(ISN);

                //---Add object to the selection
                currentCanvas.AddTempObject(o);

                // The selection views are refreshed only when clearing the layer's selection
                // reported a change; the tree is updated in either case.
                if (Refresh)
                    Program.MF.OnChangeSelection();                
                
                //--- Update TreeLayers
                Program.MF.UpdateTreeLayerPanel();
            }            
        }

        /// <summary>
        /// Goes through the canvas, as the tree check box does, so the render-mode image is
        /// rebuilt; the map and tree have to be redrawn explicitly to reflect it.
        /// </summary>
        private void LayerHideCommand_Click(object sender, EventArgs e)
        {
            if (SelectedLayer == null) return;
            Program.MF.GetCurrentCanvas().SetLayerInvisible(SelectedLayer, true);
            Program.MF.RedrawMap();
            Program.MF.UpdateTreeLayerPanel();
            // Unlike Show, Hide also refreshes the selection views, because objects on a hidden
            // layer may still have been selected.
            Program.MF.OnChangeSelection();
        }

        /// <summary>
        /// Mirrors Hide with the invisibility flag set to false. Showing a layer cannot affect the
        /// selection, so OnChangeSelection is not called.
        /// </summary>
        private void LayerShowCommand_Click(object sender, EventArgs e)
        {
            if (SelectedLayer == null) return;
            Program.MF.GetCurrentCanvas().SetLayerInvisible(SelectedLayer, false);
            Program.MF.RedrawMap();
            Program.MF.UpdateTreeLayerPanel();
        }

        private void LayerUnLockCommand_Click(object sender, EventArgs e)
        {
            if (SelectedLayer == null) return;

            Canvas currentCanvas = Program.MF.GetCurrentCanvas();
            if (currentCanvas == null) return;

            // The flag returned by LayerLock decides whether the selection views are refreshed
            // below. The tree panel is updated regardless.
            bool Refresh  = currentCanvas.LayerLock(SelectedLayer,false);           

            // Update TreeLayers
            Program.MF.UpdateTreeLayerPanel();

            //--- Se ci sono stati cambiamenti aggiorno gli oggetti selezionati
            if (Refresh)
            {
                Program.MF.OnChangeSelection();
            }
        }

        /// <summary>
        /// Mirrors the unlock handler but passes true to LayerLock. The same returned flag drives
        /// the selection refresh.
        /// </summary>
        private void LayerLockCommand_Click(object sender, EventArgs e)
        {
            if (SelectedLayer == null) return;

            Canvas currentCanvas = Program.MF.GetCurrentCanvas();
            if (currentCanvas == null) return;

             bool Refresh = currentCanvas.LayerLock(SelectedLayer, true);   

            // Update TreeLayers
             Program.MF.UpdateTreeLayerPanel();

            //--- Se ci sono stati cambiamenti aggiorno gli oggetti selezionati
            if (Refresh)
            {
                Program.MF.OnChangeSelection();
            }
        }
              
    }

}
