/*
 * Builds and runs the right-click menu for one drawing object on the current canvas. The owner
 * calls SetEnables with the clicked object, or null, before the menu opens. That call stores the
 * object and shows, hides, enables or disables items to suit its type. Each click handler then
 * acts on that stored object through the canvas or map from Program.MF, and finally refreshes the
 * layer tree and redraws the map. The menu refuses to open while Program.MF reports paint-stroke
 * mode.
 */
#region Using directives
using System;
using System.Drawing;
using System.Windows.Forms;

using FantasyMaps.DrawingClasses;
using FantasyMaps.MapClasses;

#endregion

namespace FantasyMaps.ContextMenus
{
	/// <summary>
	/// Menu of object commands built on CM_Generic. MenuItemVisibility, called from SetEnables, is
	/// not declared in this class.
	/// </summary>
	internal class CM_DrawingObject : CM_Generic
	{
		/// <summary>
		/// One field per menu item. SetEnables needs these references to toggle the items after
		/// construction. The object the handlers act on is held in SelectedObject below.
		/// </summary>
		ToolStripMenuItem		DoShowCommand;
		ToolStripMenuItem		DoHideCommand;
		ToolStripMenuItem		DoBringToTheTop;
		ToolStripMenuItem		DoBringToTheBottom;
		ToolStripMenuItem		DoConvertToRectangle;
		ToolStripMenuItem		DoConvertToPoly;
		ToolStripMenuItem		DoConvertToBranch;
		ToolStripMenuItem		DoMakeItFillable;
		ToolStripMenuItem		DoRemoveFillable;
		ToolStripMenuItem		DoConvertToRenderBitmapCommand;
		ToolStripMenuItem		DoConvertToFreeHandBitmapCommand;
		ToolStripMenuItem		DoConvertToClusterCommand;
		ToolStripMenuItem		DoConvertToGroup;
		ToolStripMenuItem		DoEmbed;
		ToolStripMenuItem		DoCarve;
		ToolStripMenuItem		DoCopyCommand;
		ToolStripMenuItem		DoCutCommand;
		ToolStripMenuItem		DoExportCommand;
		
	
		
		// globals
		DrawingObject			SelectedObject;
		

		
		// ========================================================================
		// attributes management
		// ========================================================================

		#region Attributes Management
		
		public CM_DrawingObject()
		{
			// Builds every item, wires its Click handler, and adds the items in a fixed order. The
			// object-specific state is applied later by SetEnables.
			this.Text = "Object Menu";
			this.Name = "PopupMenu";
			
			// Each item is created with a label and then given its Text, which replaces that
			// label. The Text value is what the menu displays, so edit Text to rename an item.
			DoShowCommand  = new ToolStripMenuItem("Show");
			DoShowCommand.Text = "Show";
			DoShowCommand.TextAlign = ContentAlignment.BottomRight;
			DoShowCommand.ToolTipText = "Show Object in Map";
			DoShowCommand.Click += new EventHandler(DoShowCommand_Click);

			DoHideCommand  = new ToolStripMenuItem("Hide");
			DoHideCommand.Text = "Hide";
			DoHideCommand.TextAlign = ContentAlignment.BottomRight;
			DoHideCommand.ToolTipText = "Hide Object in Map";
			DoHideCommand.Click += new EventHandler(DoHideCommand_Click);

			DoBringToTheTop = new ToolStripMenuItem("Bring To the Top");
			DoBringToTheTop.Text = "Bring To the Top";
			DoBringToTheTop.TextAlign = ContentAlignment.BottomRight;
			DoBringToTheTop.ToolTipText = "Put on Top of other object of the layer";
			DoBringToTheTop.Click += new EventHandler(DoBringToTheTop_Click);

			DoBringToTheBottom = new ToolStripMenuItem("Bring To the Bottom");
			DoBringToTheBottom.Text = "Bring To the Bottom";
			DoBringToTheBottom.TextAlign = ContentAlignment.BottomRight;
			DoBringToTheBottom.ToolTipText = "Put on Bottom of other object of the layer";
			DoBringToTheBottom.Click += new EventHandler(DoBringToTheBottom_Click);

			DoConvertToRectangle = new ToolStripMenuItem("Convert To Rectangle Object");
			DoConvertToRectangle.Text = "Convert To Rectangle Object";
			DoConvertToRectangle.TextAlign = ContentAlignment.BottomRight;
			DoConvertToRectangle.ToolTipText = "Convert object to Rectangle";
			DoConvertToRectangle.Click += new EventHandler(DoConvertToRectangle_Click);
			
			DoConvertToPoly = new ToolStripMenuItem("Convert To Polyghon Object");
			DoConvertToPoly.Text = "Convert To Polyghon Object";
			DoConvertToPoly.TextAlign = ContentAlignment.BottomRight;
			DoConvertToPoly.ToolTipText = "Convert object to Polyghon";
			DoConvertToPoly.Click += new EventHandler(DoConvertToPolyghon_Click);
			
			DoConvertToBranch = new ToolStripMenuItem("Convert To Polyghon Object");
			DoConvertToBranch.Text = "Convert To Branch Object";
			DoConvertToBranch.TextAlign = ContentAlignment.BottomRight;
			DoConvertToBranch.ToolTipText = "Convert object to Branch";
			DoConvertToBranch.Click += new EventHandler(DoConvertToBranch_Click);
			
			DoMakeItFillable = new ToolStripMenuItem("Make it Fillable");
			DoMakeItFillable.Text = "Make it Fillable";
			DoMakeItFillable.TextAlign = ContentAlignment.BottomRight;
			DoMakeItFillable.ToolTipText = "Make the Object fillable";
			DoMakeItFillable.Click += new EventHandler(DoConvertToFillable_Click);
			
			DoRemoveFillable = new ToolStripMenuItem("Remove Fillable");
			DoRemoveFillable.Text = "Remove Fillable";
			DoRemoveFillable.TextAlign = ContentAlignment.BottomRight;
			DoRemoveFillable.ToolTipText = "Make the Object unfillable";
			DoRemoveFillable.Click += new EventHandler(DoConvertToUnFillable_Click);

			DoConvertToRenderBitmapCommand  = new ToolStripMenuItem("Convert");
			DoConvertToRenderBitmapCommand.Text = "To Render Bitmap";
			DoConvertToRenderBitmapCommand.TextAlign = ContentAlignment.BottomRight;
			DoConvertToRenderBitmapCommand.ToolTipText = "Convert Object to Bitmap";
			DoConvertToRenderBitmapCommand.Click += new EventHandler(DoConvertToBitmapCommand_Click);

			DoConvertToFreeHandBitmapCommand  = new ToolStripMenuItem("To Freehand Bitmap");
			DoConvertToFreeHandBitmapCommand.Text = "To Freehand Bitmap";
			DoConvertToFreeHandBitmapCommand.TextAlign = ContentAlignment.BottomRight;
			DoConvertToFreeHandBitmapCommand.ToolTipText = "Convert Object to Freehand Bitmap";
			DoConvertToFreeHandBitmapCommand.Click += new EventHandler(DoConvertToFHBitmapCommand_Click);
	
			DoConvertToClusterCommand = new ToolStripMenuItem("To Cluster");
			DoConvertToClusterCommand.Text = "To Cluster Group";
			DoConvertToClusterCommand.TextAlign = ContentAlignment.BottomRight;
			DoConvertToClusterCommand.ToolTipText = "Convert Object to a Cluster Group";
			DoConvertToClusterCommand.Click += new EventHandler(DoConvertToClusterCommand_Click);
			
			DoConvertToGroup = new ToolStripMenuItem("To Group");
			DoConvertToGroup.Text = "From Cluster To Group";
			DoConvertToGroup.TextAlign = ContentAlignment.BottomRight;
			DoConvertToGroup.ToolTipText = "Convert Cluster to a Simple Group";
			DoConvertToGroup.Click += new EventHandler(DoConvertClusterToGroupCommand_Click);
			
			DoEmbed  = new ToolStripMenuItem("Embed into");
			DoEmbed.Text = "Embed Into";
			DoEmbed.TextAlign = ContentAlignment.BottomRight;
			DoEmbed.ToolTipText = "Embed object shape into underlaying Render Bitmap";
			DoEmbed.Click += new EventHandler(DoEmbedCommand_Click);

			DoCarve  = new ToolStripMenuItem("Carve into");
			DoCarve.Text = "Carve Into";
			DoCarve.TextAlign = ContentAlignment.BottomRight;
			DoCarve.ToolTipText = "Carve object shape from underlaying Render Bitmap";
			DoCarve.Click += new EventHandler(DoCarveCommand_Click);

			DoCopyCommand = new ToolStripMenuItem("Copy");
			DoCopyCommand.Text = "Copy";
			DoCopyCommand.TextAlign = ContentAlignment.BottomRight;
			DoCopyCommand.ToolTipText = "Copy Object";
			DoCopyCommand.Click += new EventHandler(DoCopyCommand_Click);

			DoCutCommand = new ToolStripMenuItem("Cut");
			DoCutCommand.Text = "Cut";
			DoCutCommand.TextAlign = ContentAlignment.BottomRight;
			DoCutCommand.ToolTipText = "Cut Object";
			DoCutCommand.Click += new EventHandler(DoCutCommand_Click);

			DoExportCommand  = new ToolStripMenuItem("Export");
			DoExportCommand.Text = "Export...";
			DoExportCommand.TextAlign = ContentAlignment.BottomRight;
			DoExportCommand.ToolTipText = "Exportr Object to File";
			DoExportCommand.Click += new EventHandler(DoExportCommand_Click);

			
			// The order of these Add calls is the order shown in the menu. SetEnables never
			// touches Bring To the Top, Bring To the Bottom, Embed, Carve, Copy, Cut or Export, so
			// these stay visible and enabled for every object and also for null.
			this.Items.Add(DoShowCommand);
			this.Items.Add(DoHideCommand);
			this.Items.Add(DoBringToTheTop);
			this.Items.Add(DoBringToTheBottom);
			this.Items.Add(DoConvertToRectangle);
			this.Items.Add(DoConvertToPoly);
			this.Items.Add(DoConvertToBranch);
			this.Items.Add(DoMakeItFillable);
			this.Items.Add(DoRemoveFillable);
			this.Items.Add(DoConvertToRenderBitmapCommand);
			this.Items.Add(DoConvertToFreeHandBitmapCommand);
			this.Items.Add(DoConvertToClusterCommand);
			this.Items.Add(DoConvertToGroup);
			this.Items.Add(DoEmbed);
			this.Items.Add(DoCarve);
			this.Items.Add(DoCopyCommand);
			this.Items.Add(DoCutCommand);
			this.Items.Add(DoExportCommand);
			
			// Hooked here so the paint-stroke check runs each time the menu is about to open.
			Opening += new System.ComponentModel.CancelEventHandler(this.CM_DrawingObject_Opening);
		}


		void CM_DrawingObject_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling Opening stops the menu from appearing at all while a paint stroke is in
			// progress.
			if (Program.MF.PaintStrokeMode())
				e.Cancel = true;
		}

		
		/// <summary>
		/// Must run before the menu is shown. It stores dro in SelectedObject, which every handler
		/// reads when clicked, and adjusts the items to dro's type.
		/// </summary>
		public void SetEnables(DrawingObject dro)
		{
			SelectedObject = dro;
			
			// With no object, Show and Hide stay listed but greyed out, and every conversion item
			// is hidden. Items that always stay visible guard themselves by returning when
			// SelectedObject is null.
			if (dro == null) {
				DoShowCommand.Enabled = false; 
				DoHideCommand.Enabled = false;
				
				MenuItemVisibility(DoConvertToRectangle,false);
				MenuItemVisibility(DoConvertToPoly,false);
				MenuItemVisibility(DoConvertToBranch,false);
				MenuItemVisibility(DoMakeItFillable,false);
				MenuItemVisibility(DoRemoveFillable,false);
				MenuItemVisibility(DoConvertToRenderBitmapCommand,false);
				MenuItemVisibility(DoConvertToFreeHandBitmapCommand,false);
				MenuItemVisibility(DoConvertToClusterCommand,false);
				MenuItemVisibility(DoConvertToGroup,false);
				
				return;
			  }
			
			// Exactly one of Show and Hide is enabled. For example, an invisible object gets Show
			// enabled and Hide disabled.
			DoShowCommand.Enabled = dro.Invisible; 
			DoHideCommand.Enabled = !dro.Invisible;	
			
			// Rectangle conversion is offered for any D_Generic. Polygon and branch conversion
			// also exclude the type the object already is.
			bool ConvertVisible = (dro is D_Generic);
			MenuItemVisibility(DoConvertToRectangle,ConvertVisible);
			
			ConvertVisible =  (dro is D_Generic && !(dro is D_Polygon));
			MenuItemVisibility(DoConvertToPoly,ConvertVisible);
			
			ConvertVisible =  (dro is D_Generic && !(dro is D_Branches));
			MenuItemVisibility(DoConvertToBranch,ConvertVisible);
			
			// CanUnFill takes priority. If an object matches types in both lists, only Remove
			// Fillable is shown, so the two fill items never appear together.
			bool CanFill = (dro is D_Polygon || dro is D_Branches || dro is D_Line);
			bool CanUnFill =  (dro is D_Wall || dro is D_FilledBranches || dro is D_FilledLine);
			
			MenuItemVisibility(DoMakeItFillable,CanFill && !CanUnFill);
			MenuItemVisibility(DoRemoveFillable,CanUnFill);
			
			// Bitmap conversions are offered unless the object already has that bitmap type. To
			// Cluster and From Cluster To Group are complementary: exactly one of them is visible
			// for any non-null object.
			ConvertVisible = (!(dro is D_RenderBitmap));
			MenuItemVisibility(DoConvertToRenderBitmapCommand,ConvertVisible);
			
			ConvertVisible = (!(dro is D_FreeBitmap));
			MenuItemVisibility(DoConvertToFreeHandBitmapCommand,ConvertVisible);

			ConvertVisible = (!(dro is D_Cluster));
			MenuItemVisibility(DoConvertToClusterCommand,ConvertVisible);

			ConvertVisible = (dro is D_Cluster);
			MenuItemVisibility(DoConvertToGroup,ConvertVisible);
		}
		#endregion
		
        // ========================================================================
		// event handling
		// ========================================================================

		#region Event Handling
		void DoBringToTheTop_Click(object sender, EventArgs e)
		{
			// Every handler returns silently when there is no stored object or no current canvas.
			if (SelectedObject == null)	return;
			
			Canvas	   Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
			
			// Reorders the object within its layer, then refreshes the layer tree and the map so
			// both show the new order.
			Cnv.BringObjectToTheTop(SelectedObject);
			Program.MF.UpdateTreeLayerPanel();
			Program.MF.RedrawMap();
		}
		
		void DoBringToTheBottom_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)	return;
			
			Canvas	   Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
			
			Cnv.BringObjectToTheBottom(SelectedObject);
			Program.MF.UpdateTreeLayerPanel();
			Program.MF.RedrawMap();
		}

		/// <summary>
		/// Shared conversion flow. The object builds its own replacement first. If conversion
		/// returns null, or the layer is not found, nothing on the canvas changes. The layer is
		/// looked up while the old object is still on the canvas, then the old object is deleted
		/// and the replacement added to that same layer with position argument -1.
		/// </summary>
		void DoConvertToPolyghon_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
			
			Canvas	Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
			
			DrawingObject	dro = SelectedObject.ConvertToPolyghonObject();
			if (dro == null) return;
			
			Layer	lay = Cnv.GetLayerFromObject(SelectedObject);
			if (lay == null) return;
			
			Cnv.DeleteObject(SelectedObject);
			Cnv.AddObject(lay,dro,-1); ;
			
			// IsSelected is read from the deleted original. This carries its selection over to the
			// replacement, and OnChangeSelection is raised only when the original was selected.
			if (SelectedObject.IsSelected()) {
				dro.SetSelected();
				Program.MF.OnChangeSelection();
			  }
			
			Program.MF.RedrawMap();
			Program.MF.UpdateTreeLayerPanel();
			
		}
		
		/// <summary>
		/// Same replace-in-layer flow as the polygon conversion, using ConvertToBranchObject.
		/// </summary>
		void DoConvertToBranch_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
			
			Canvas	Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
			
			DrawingObject	dro = SelectedObject.ConvertToBranchObject();
			if (dro == null) return;
			
			Layer	lay = Cnv.GetLayerFromObject(SelectedObject);
			if (lay == null) return;
			
			Cnv.DeleteObject(SelectedObject);
			Cnv.AddObject(lay,dro,-1); ;
			
			if (SelectedObject.IsSelected()) {
				dro.SetSelected();
				Program.MF.OnChangeSelection();
			  }
			Program.MF.RedrawMap();
			Program.MF.UpdateTreeLayerPanel();
		}

		/// <summary>
		/// Same replace-in-layer flow, using ConvertToFillableObject. SetEnables offers this only
		/// when Remove Fillable is hidden.
		/// </summary>
		void DoConvertToFillable_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
			
			Canvas	Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
			
			DrawingObject	dro = SelectedObject.ConvertToFillableObject();
			if (dro == null) return;
			
			Layer	lay = Cnv.GetLayerFromObject(SelectedObject);
			if (lay == null) return;
			
			Cnv.DeleteObject(SelectedObject);
			Cnv.AddObject(lay,dro,-1); ;
			
			if (SelectedObject.IsSelected()) {
				dro.SetSelected();
				Program.MF.OnChangeSelection();
			  }
			
			Program.MF.RedrawMap();
			Program.MF.UpdateTreeLayerPanel();
		}

		/// <summary>
		/// Same replace-in-layer flow, using ConvertToUnFillableObject.
		/// </summary>
		void DoConvertToUnFillable_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
			
			Canvas	Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
			
			DrawingObject	dro = SelectedObject.ConvertToUnFillableObject();
			if (dro == null) return;
			
			Layer	lay = Cnv.GetLayerFromObject(SelectedObject);
			if (lay == null) return;
			
			Cnv.DeleteObject(SelectedObject);
			Cnv.AddObject(lay,dro,-1); ;
			
			if (SelectedObject.IsSelected()) {
				dro.SetSelected();
				Program.MF.OnChangeSelection();
			  }
			
			Program.MF.RedrawMap();
			Program.MF.UpdateTreeLayerPanel();
			
		}

		/// <summary>
		/// Same replace-in-layer flow, using ConvertToRectangleObject.
		/// </summary>
		void DoConvertToRectangle_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
			
			Canvas	Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
			
			DrawingObject	dro = SelectedObject.ConvertToRectangleObject();
			if (dro == null) return;
			
			Layer	lay = Cnv.GetLayerFromObject(SelectedObject);
			if (lay == null) return;
			
			Cnv.DeleteObject(SelectedObject);
			Cnv.AddObject(lay,dro,-1); ;
			
			if (SelectedObject.IsSelected()) {
				dro.SetSelected();
				Program.MF.OnChangeSelection();
			  }
			
			Program.MF.RedrawMap();
			Program.MF.UpdateTreeLayerPanel();
			
		}
		
		/// <summary>
		/// Does nothing unless the object is a D_Cluster. Unlike the other conversions, the cluster
		/// is deleted before ConvertToGroup runs. The resulting group is added to the cluster's
		/// former layer and inherits its selection.
		/// </summary>
		void DoConvertClusterToGroupCommand_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
		
			Canvas	Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
						
			if (SelectedObject is D_Cluster) {
				Layer	lay = Cnv.GetLayerFromObject(SelectedObject);
				if (lay == null) return;
			
				Cnv.DeleteObject(SelectedObject);
				
				D_Group	grp = ((D_Cluster)SelectedObject).ConvertToGroup();
				Cnv.AddObject(lay,grp,-1);
				
				if (SelectedObject.IsSelected()) {
					grp.SetSelected();
					Program.MF.OnChangeSelection();
			      }
				

				Program.MF.UpdateTreeLayerPanel();
				Program.MF.RedrawMap();
			}
		}
		
		/// <summary>
		/// Only D_Generic objects are converted. For other types the item is visible but the click
		/// does nothing. The original is removed and a Clone of it is wrapped in a new D_Cluster.
		/// The new cluster is not marked selected, but the selection change is still raised if the
		/// original was selected.
		/// </summary>
		void DoConvertToClusterCommand_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
		
			if (!(SelectedObject is D_Generic))
				return;
			
			Canvas	Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
						
			Layer	lay = Cnv.GetLayerFromObject(SelectedObject);
			if (lay == null) return;
			
			Cnv.DeleteObject(SelectedObject);
			
			if (SelectedObject.IsSelected()) {
				Program.MF.OnChangeSelection();
			  }

			D_Generic  dg = (D_Generic) SelectedObject.Clone();
			
			Cnv.AddObject(lay,new D_Cluster(dg),-1);
			
			Program.MF.UpdateTreeLayerPanel();
			Program.MF.RedrawMap();
			
		}
		
		
		/// <summary>
		/// Only D_Generic objects are accepted. The canvas does the embedding, and the selection
		/// notice uses the object's selected flag as read after that call.
		/// </summary>
		void DoEmbedCommand_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
		
			if (!((SelectedObject is D_Generic)))
				return;
			
			Canvas	Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
						
			Cnv.EmbedObjectIntoRendering(SelectedObject);
			
			if (SelectedObject.IsSelected()) {
				Program.MF.OnChangeSelection();
			  }
			
			Program.MF.UpdateTreeLayerPanel();
			Program.MF.RedrawMap();
		}
		
		/// <summary>
		/// Mirrors Embed, but calls CarveObjectIntoRendering on the canvas.
		/// </summary>
		void DoCarveCommand_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
		
			if (!((SelectedObject is D_Generic)))
				return;
			
			Canvas	Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
						
			Cnv.CarveObjectIntoRendering(SelectedObject);
			
			if (SelectedObject.IsSelected()) {
				Program.MF.OnChangeSelection();
			  }
			
			Program.MF.UpdateTreeLayerPanel();
			Program.MF.RedrawMap();
		}

		/// <summary>
		/// Asks for a file name with .mob as the default filter. RestoreDirectory puts the
		/// process's current directory back after the dialog closes. Cancelling the dialog writes
		/// nothing.
		/// </summary>
		void DoExportCommand_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
			
			SaveFileDialog 	diag = new System.Windows.Forms.SaveFileDialog();
			
			diag.Filter = "FantasyMap Object files (*.mob)|*.mob|All files (*.*)|*.*";
			diag.FilterIndex = 1;
			diag.RestoreDirectory = true;

			if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK) 
            {
				// The wait cursor is shown only while ObjectSaveXML writes the file.
				Cursor.Current = Cursors.WaitCursor;
				SelectedObject.ObjectSaveXML(diag.FileName);
				Cursor.Current = Cursors.Default;
			}
			
		}
		
		/// <summary>
		/// Cut and Copy hand the object to the main form, which owns clipboard handling.
		/// </summary>
		void DoCutCommand_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
			
			Program.MF.OnCut(SelectedObject);
		}
		
		void DoCopyCommand_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
			
			Program.MF.OnCopy(SelectedObject);
		}
		
		/// <summary>
		/// Works only when the current canvas is a Map, because the conversion is a Map method. The
		/// user must confirm with Yes. After conversion, the selection change is raised
		/// unconditionally.
		/// </summary>
		void DoConvertToFHBitmapCommand_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
			
			Canvas	Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
		
			Layer	lay = Cnv.GetLayerFromObject(SelectedObject);
			if (lay == null) return;
			
			Map	Mp = (Cnv is Map) ? (Map)Cnv : null;
			if (Mp == null) return;
			
			DialogResult result = MessageBox.Show("Object will be Converted to Free Hand Bitmap. Are you really sure?","Confirm Conversion",MessageBoxButtons.YesNo);
			
			if (result == DialogResult.No) return;
			
			Mp.ConvertToFreeHandBitmap(lay,SelectedObject);
			Program.MF.OnChangeSelection();
			Program.MF.UpdateTreeLayerPanel();
			Program.MF.RedrawMap();

		}
		
		/// <summary>
		/// Same flow as the freehand bitmap conversion, calling Map.ConvertToRenderBitmap.
		/// </summary>
		void DoConvertToBitmapCommand_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
			
			Canvas	Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
		
			Layer	lay = Cnv.GetLayerFromObject(SelectedObject);
			if (lay == null) return;
			
			Map	Mp = (Cnv is Map) ? (Map)Cnv : null;
			if (Mp == null) return;
			
			DialogResult result = MessageBox.Show("Object will be Converted to Render Bitmap. Are you really sure?","Confirm Conversion",MessageBoxButtons.YesNo);
			
			if (result == DialogResult.No) return;
			
			Mp.ConvertToRenderBitmap(lay,SelectedObject);
			Program.MF.OnChangeSelection();
			Program.MF.UpdateTreeLayerPanel();
			Program.MF.RedrawMap();
		}
		
		/// <summary>
		/// SetObjectInvisible reports through its bool result whether the selection should be
		/// refreshed. The tree and map are refreshed either way.
		/// </summary>
		void DoHideCommand_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
			
			Canvas	Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
		
			Layer	lay = Cnv.GetLayerFromObject(SelectedObject);
			if (lay == null) return;
			
			if (Cnv.SetObjectInvisible(lay,SelectedObject,true)) {
				Program.MF.OnChangeSelection();
				}
			Program.MF.UpdateTreeLayerPanel();
			Program.MF.RedrawMap();
		}
		
		/// <summary>
		/// Mirror of Hide, passing false to make the object visible again.
		/// </summary>
		void DoShowCommand_Click(object sender, EventArgs e)
		{
			if (SelectedObject == null)
				return;
			
			Canvas	Cnv = Program.MF.GetCurrentCanvas();
			if (Cnv == null) return;
		
			Layer	lay = Cnv.GetLayerFromObject(SelectedObject);
			if (lay == null) return;
		
			if (Cnv.SetObjectInvisible(lay,SelectedObject,false)) {
				Program.MF.OnChangeSelection();
			    }
			Program.MF.UpdateTreeLayerPanel();

			Program.MF.RedrawMap();

		 }
		#endregion
	}
}
