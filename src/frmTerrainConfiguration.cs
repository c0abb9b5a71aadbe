/*
 * Lets the user edit a TerrainRenderer that the caller passes to SetTerrainRenderer, which must
 * happen before the form loads because the load handler builds the preview from it. The
 * constructor creates the custom input controls and places each one relative to a designer label
 * or button. Each edit, through TextChanged or a panel callback, reaches SaveTerrainData for
 * terrain-wide values or SaveLevelData for the selected level; both write straight into the
 * renderer, rebuild the preview and repaint pnlLevels. UpdateLevelDataToGUI runs the other way,
 * copying renderer values into the controls while m_bReloading stops those writes from echoing
 * back. pnlLevels shows the height range from MaxHeight at the top to MinHeight at the bottom,
 * with a plain colour strip, a textured preview, a red box around the selected level and a dashed
 * line at height 0.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

#endregion


namespace FantasyMaps
{
	/// <summary>
	/// This is form that lets you configure the terrain renderer.
	/// </summary>
	partial class frmTerrainConfiguration : Form
	{
		#region Member fields
		/// <summary>
		/// Terrain Renderer that you want to base the form on.
		/// </summary>
		protected TerrainRenderer Terrain = null;

		#region GUI Members
		/// <summary>
		/// These inputs are built in the constructor rather than by the designer; every one of them
		/// feeds either SaveTerrainData or SaveLevelData when its value changes.
		/// </summary>
		protected NumericTextBox txtTerrainMaxHeight;
		protected NumericTextBox txtTerrainMinHeight;
		protected NumericTextBox txtLevelTopHeight;
		protected NumericTextBox txtLevelBottomHeight;
		protected PanelChooseColor pnlLevelColor;
		protected PanelChooseBitmap pnlLevelBitmap;
		protected NumericTextBox txtTexturePercent;
		protected NumericTextBox txtOverPercent;
		protected NumericTextBox txtUnderPercent;
		protected NumericTextBox txtCliffThreshold;
		protected NumericTextBox txtCliffTexturePercent;
		protected PanelChooseBitmap pnlCliffBitmap;
		protected NumericTextBox txtDiffuseLight;
		protected PanelChooseDirection pnlLightDirection;
		protected PanelChooseColor pnlUpperColor;
		protected PanelChooseColor pnlLowerColor;
		#endregion

		/// <summary>
		/// Current selected level for our form.
		/// </summary>
		protected int m_iSelectedLevel = 0;

		/// <summary>
		/// Set when we are reloading GUI.
		/// </summary>
		protected bool m_bReloading = false;

		/// <summary>
		/// This is our bitmap texture preview.
		/// </summary>
		protected Bitmap m_bmpTexturePreview = null;

		/// <summary>
		/// This is our background bitmap.
		/// </summary>
		protected Bitmap m_bmpBackground = null;
		#endregion


		#region Constructors
		//========================================================================================	
		// frmTerrainConfiguration
		//========================================================================================	
		public frmTerrainConfiguration()
		{
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			#region Configure numeric text boxes
			//--------------------------------------------------------------------------------
			// Level Height(s)
			//--------------------------------------------------------------------------------
			txtLevelTopHeight	= new NumericTextBox();
			txtLevelTopHeight.Size = new System.Drawing.Size(50, 20);
			// Each input is placed 10 pixels right of its label's right edge and 3 pixels above
			// the label's top; with the designer values for lblLevelTopHeight, 39,33 and width 79,
			// that gives 128,30.
			txtLevelTopHeight.Location = new System.Drawing.Point(lblLevelTopHeight.Location.X + lblLevelTopHeight.Size.Width + 10,
									      lblLevelTopHeight.Location.Y - 3);
			// Every keystroke in a level field rewrites the whole selected level through
			// SaveLevelData, not just this one value.
			txtLevelTopHeight.TextChanged += new System.EventHandler( this.LevelData_TextChanged );

			txtOverPercent		= new NumericTextBox();
			// The narrow percent box follows the "+" label; with lblPlus1 at 185,33 and width 13
			// it lands at 208,30 and ends at 238, just left of the "%" label at 245.
			txtOverPercent.Size = new System.Drawing.Size(30, 20);
			txtOverPercent.Location = new System.Drawing.Point(lblPlus1.Location.X + lblPlus1.Size.Width + 10,
									      lblPlus1.Location.Y - 3);
			// This value is stored in the level's FadeOverSize.
			txtOverPercent.TextChanged += new System.EventHandler( this.LevelData_TextChanged );

			txtLevelBottomHeight = new NumericTextBox();
			txtLevelBottomHeight.Size = new System.Drawing.Size(50, 20);
			// The lower-height row mirrors the upper-height row 27 pixels further down.
			txtLevelBottomHeight.Location = new System.Drawing.Point(lblLevelBottomHeight.Location.X + lblLevelBottomHeight.Size.Width + 10,
									      lblLevelBottomHeight.Location.Y - 3);
			txtLevelBottomHeight.TextChanged += new System.EventHandler( this.LevelData_TextChanged );

			txtUnderPercent		= new NumericTextBox();
			txtUnderPercent.Size = new System.Drawing.Size(30, 20);
			txtUnderPercent.Location = new System.Drawing.Point(lblPlus2.Location.X + lblPlus2.Size.Width + 10,
									      lblPlus2.Location.Y - 3);
			// This value is stored in the level's FadeUnderSize.
			txtUnderPercent.TextChanged += new System.EventHandler( this.LevelData_TextChanged );

			//-------------------------------------------------------------------------------
			// Level Color
			//-------------------------------------------------------------------------------
			pnlLevelColor		= new PanelChooseColor(new Action(OnChangeLevelColor));
			// This panel holds two colours: UpdateLevelDataToGUI loads the level's LowerColor as
			// the start and its UpperColor as the end, and SaveLevelData reads them back the same
			// way round.
			pnlLevelColor.Size = new System.Drawing.Size(70, 20);
			pnlLevelColor.Location = new System.Drawing.Point(lblLevelColor.Location.X + lblLevelColor.Size.Width + 10,
									      lblLevelColor.Location.Y - 3);
			pnlLevelColor.SetEnableFade(true);

			//-------------------------------------------------------------------------------
			// Texture percent
			//-------------------------------------------------------------------------------
			txtTexturePercent	= new NumericTextBox();
			txtTexturePercent.Size = new System.Drawing.Size(50, 20);
			txtTexturePercent.Location = new System.Drawing.Point(lblTexturePercent.Location.X + lblTexturePercent.Size.Width + 10,
									      lblTexturePercent.Location.Y - 3);
			// Texture percent is stored per level in TexturePercentage.
			txtTexturePercent.TextChanged += new System.EventHandler( this.LevelData_TextChanged );

			//-------------------------------------------------------------------------------
			// Level Bitmap
			//-------------------------------------------------------------------------------
			pnlLevelBitmap		= new PanelChooseBitmap(new Action(OnChangeLevelBitmap));
			// Besides the bitmap, SaveLevelData also reads this panel's ZoomFactor into the
			// level's TextureZoom.
			pnlLevelBitmap.Size = new System.Drawing.Size(90, 90);
			pnlLevelBitmap.Location = new System.Drawing.Point(lblLevelTexture.Location.X + lblLevelTexture.Size.Width + 10,
									      lblLevelTexture.Location.Y - 3);


			// Adding the controls to grpLayer makes the locations computed above relative to the
			// group box, matching the labels they were measured from.
			grpLayer.Controls.Add( txtLevelTopHeight );
			grpLayer.Controls.Add( txtLevelBottomHeight );
			grpLayer.Controls.Add( pnlLevelColor );
			grpLayer.Controls.Add( pnlLevelBitmap );
			grpLayer.Controls.Add( txtTexturePercent );
			grpLayer.Controls.Add( txtOverPercent );
			grpLayer.Controls.Add( txtUnderPercent );
			#endregion
			#region Take Care of Terrain Data
			//-------------------------------------------------------------------------------
			// Terrain Min and Max
			//-------------------------------------------------------------------------------
			txtTerrainMaxHeight = new NumericTextBox();
			txtTerrainMaxHeight.Size = new System.Drawing.Size(50, 20);
			// Uses btnUp's designer position and size, 198,11 and width 21, giving 229,8; the
			// button itself is only resized and moved further down, to x 195.
			txtTerrainMaxHeight.Location = new System.Drawing.Point(btnUp.Location.X + btnUp.Size.Width + 10,
										 btnUp.Location.Y - 3);
			// The terrain bounds change the pixel-to-height mapping, so SaveTerrainData rebuilds
			// the preview after they change.
			txtTerrainMaxHeight.TextChanged += new System.EventHandler( this.TerrainData_TextChanged );

			txtTerrainMinHeight = new NumericTextBox();
			txtTerrainMinHeight.Size = new System.Drawing.Size(50, 20);
			// Measured from btnDown's designer position 198,447 and width 21, giving 229,444.
			txtTerrainMinHeight.Location = new System.Drawing.Point(btnDown.Location.X + btnDown.Size.Width + 10,
										 btnDown.Location.Y - 3);
			txtTerrainMinHeight.TextChanged += new System.EventHandler( this.TerrainData_TextChanged );

			// These sit on the form itself, beside the panel's top and bottom edges, rather than
			// inside a group box.
			this.Controls.Add( txtTerrainMaxHeight );
			this.Controls.Add( txtTerrainMinHeight );
			#endregion
			#region Configure Cliff Data
			//-------------------------------------------------------------------------------
			// Cliff Threshold
			//-------------------------------------------------------------------------------
			txtCliffThreshold		= new NumericTextBox();
			txtCliffThreshold.Size = new System.Drawing.Size(50, 20);
			txtCliffThreshold.Location = new System.Drawing.Point(lblCliffThreshold.Location.X + lblCliffThreshold.Size.Width + 10,
									      lblCliffThreshold.Location.Y - 3);
			// Cliff values apply to the whole terrain, not to the selected level, so they go
			// through SaveTerrainData.
			txtCliffThreshold.TextChanged += new System.EventHandler( this.TerrainData_TextChanged );

			//-------------------------------------------------------------------------------
			// Cliff Texture percent
			//-------------------------------------------------------------------------------
			txtCliffTexturePercent		= new NumericTextBox();
			txtCliffTexturePercent.Size = new System.Drawing.Size(50, 20);
			txtCliffTexturePercent.Location = new System.Drawing.Point(lblCliffTexturePercent.Location.X + lblCliffTexturePercent.Size.Width + 10,
									      lblCliffTexturePercent.Location.Y - 3);
			txtCliffTexturePercent.TextChanged += new System.EventHandler( this.TerrainData_TextChanged );

			//-------------------------------------------------------------------------------
			// Cliff Bitmap
			//-------------------------------------------------------------------------------
			pnlCliffBitmap		= new PanelChooseBitmap(new Action(OnChangeCliffBitmap));
			// The cliff texture uses the same 90 by 90 bitmap chooser as the level texture, but it
			// has its own callback.
			pnlCliffBitmap.Size = new System.Drawing.Size(90, 90);
			pnlCliffBitmap.Location = new System.Drawing.Point(lblCliffTexture.Location.X + lblCliffTexture.Size.Width + 10,
									      lblCliffTexture.Location.Y - 3);

			grpCliff.Controls.Add( txtCliffThreshold );
			grpCliff.Controls.Add( txtCliffTexturePercent );
			grpCliff.Controls.Add( pnlCliffBitmap );
			#endregion
			#region Configure Light Data
			//-------------------------------------------------------------------------------
			// Diffused light
			//-------------------------------------------------------------------------------
			txtDiffuseLight = new NumericTextBox();
			txtDiffuseLight.Size = new System.Drawing.Size(50, 20);
			// Diffuse light is read back with GetValue and stored on the renderer as DiffuseLight.
			txtDiffuseLight.Location = new System.Drawing.Point(lblDiffuseLight.Location.X + lblDiffuseLight.Size.Width + 10,
										 lblDiffuseLight.Location.Y - 3);
			txtDiffuseLight.TextChanged += new System.EventHandler( this.TerrainData_TextChanged );

			//-------------------------------------------------------------------------------
			// light direction
			//-------------------------------------------------------------------------------
			pnlLightDirection = new PanelChooseDirection(new Action(OnChangeLightDirection));
			pnlLightDirection.Size = new System.Drawing.Size(60, 60);
			// Unlike the other inputs, the direction chooser sits 3 pixels below the label's top
			// rather than above it.
			pnlLightDirection.Location = new System.Drawing.Point(lblLightDirection.Location.X + lblLightDirection.Size.Width + 10,
									      lblLightDirection.Location.Y + 3);

			grpLight.Controls.Add( txtDiffuseLight );
			grpLight.Controls.Add( pnlLightDirection );
			#endregion
			#region Setup UP/Down Buttons
			//-------------------------------------------------------------------------------
			// Setup UP Button
			//-------------------------------------------------------------------------------
			btnUp.Image = new System.Drawing.Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_ARROW_UP), new Size(15, 15));
			// The arrow buttons are shrunk to 20 by 20 and moved 5 pixels right of pnlLevels: x =
			// 13 + 177 + 5 = 195 and y = 11.
			btnUp.Size = new System.Drawing.Size(20, 20);
			btnUp.Location = new System.Drawing.Point(pnlLevels.Location.X + pnlLevels.Width + 5,
								  pnlLevels.Location.Y);

			//-------------------------------------------------------------------------------
			// Setup DOWN Button
			//-------------------------------------------------------------------------------
			btnDown.Image = new System.Drawing.Bitmap(MainForm.GetImage(MainForm.ExeIcons.ICON_ARROW_DOWN), new Size(15, 15));
			btnDown.Size = new System.Drawing.Size(20, 20);
			// Bottom-aligned with the panel: y = 11 + 455 - 20 = 446.
			btnDown.Location = new System.Drawing.Point(pnlLevels.Location.X + pnlLevels.Width + 5,
								  pnlLevels.Location.Y + pnlLevels.Height - 20);
			#endregion

			//-------------------------------------------------------------------------------
			// Setup Terrain Color
			//-------------------------------------------------------------------------------
			pnlUpperColor		= new PanelChooseColor(new Action(OnChangeTerrainColor));
			pnlUpperColor.Size = new System.Drawing.Size(70, 20);
			// The upper colour panel is placed beside the max height box: x = 229 + 50 + 10 = 289.
			pnlUpperColor.Location = new System.Drawing.Point(txtTerrainMaxHeight.Location.X + txtTerrainMaxHeight.Size.Width + 10,
									      txtTerrainMaxHeight.Location.Y);

			// Both terrain colour panels share OnChangeTerrainColor, so either change rewrites
			// both colours.
			pnlLowerColor		= new PanelChooseColor(new Action(OnChangeTerrainColor));
			pnlLowerColor.Size = new System.Drawing.Size(70, 20);
			pnlLowerColor.Location = new System.Drawing.Point(txtTerrainMinHeight.Location.X + txtTerrainMinHeight.Size.Width + 10,
									      txtTerrainMinHeight.Location.Y);

			this.Controls.Add( pnlUpperColor );
			this.Controls.Add( pnlLowerColor );

			// Paint and MouseUp are wired here; the designer wires only MouseMove on this panel.
			pnlLevels.Paint += new PaintEventHandler(this.pnlLevels_Paint);
			pnlLevels.MouseUp += new MouseEventHandler(this.pnlLevels_MouseUp);
		}
		#endregion

		#region Saving Logic
		//========================================================================================	
		// TerrainData_TextChanged
		//========================================================================================	
		private void TerrainData_TextChanged(object sender, EventArgs e)
		{
			// Shared by the max and min height, cliff threshold, cliff texture percent and diffuse
			// light boxes.
			this.SaveTerrainData();
		}


		//========================================================================================	
		// LevelData_TextChanged
		//========================================================================================	
		private void LevelData_TextChanged(object sender, EventArgs e)
		{
			// Shared by the upper and lower height, both fade percent and texture percent boxes.
			this.SaveLevelData();
		}


		//========================================================================================	
		// OnChangeCliffBitmap
		//========================================================================================	
		private void OnChangeCliffBitmap()
		{
			// Each panel callback just forwards to the matching save method, so the panels
			// themselves never touch the renderer.
			this.SaveTerrainData();
		}

		//========================================================================================	
		// OnChangeLightDirection
		//========================================================================================	
		private void OnChangeLightDirection()
		{
			this.SaveTerrainData();
		}


		//========================================================================================	
		// OnChangeBitmap
		//========================================================================================	
		private void OnChangeLevelBitmap()
		{
			// Fired by the level bitmap panel.
			this.SaveLevelData();
		}


		//========================================================================================	
		// OnChangeColor
		//========================================================================================	
		private void OnChangeLevelColor()
		{
			this.SaveLevelData();
		}


		//========================================================================================	
		// OnChangeTerrainColor
		//========================================================================================	
		private void OnChangeTerrainColor()
		{
			// Fired by both pnlUpperColor and pnlLowerColor.
			this.SaveTerrainData();
		}
		#endregion

		//========================================================================================	
		// pnlLevels_MouseUp
		//========================================================================================	
		private void pnlLevels_MouseUp(object sender, MouseEventArgs e)
		{
			if ( this.Terrain == null )
				return;

			// Converts the clicked row to a terrain height and asks the renderer which level
			// contains it; the result becomes the new selection.
			int Height = this.FromPixelToTerrainHeigth(e.Y);
			m_iSelectedLevel = Terrain.GetLevelByHeight(Height);
			// The repaint moves the red selection box, and the GUI reload then shows the new
			// level's values.
			pnlLevels.Invalidate();
			this.UpdateLevelDataToGUI();
		}


		//========================================================================================	
		// UpdateLevelDataToGUI
		//========================================================================================	
		private void UpdateLevelDataToGUI()
		{
			if ( this.Terrain == null )
				return;

			// Assigning Text and colours below fires TextChanged and panel callbacks; while this
			// flag is set, SaveTerrainData and SaveLevelData return at once instead of writing
			// half-updated control values back.
			m_bReloading = true;

			#region Terrain Data
			pnlUpperColor.SetColor(this.Terrain.UpperColor);
			pnlLowerColor.SetColor(this.Terrain.LowerColor);
			this.txtTerrainMaxHeight.Text = this.Terrain.MaxHeight.ToString();
			this.txtTerrainMinHeight.Text = this.Terrain.MinHeight.ToString();
			this.txtCliffTexturePercent.Text = this.Terrain.CliffTexturePercent.ToString();
			this.pnlCliffBitmap.SetBitmap( this.Terrain.CliffBitmap );
			this.txtCliffThreshold.Text = this.Terrain.CliffThreshold.ToString();
			// The renderer stores the light direction as integers scaled by 100, while the panel
			// uses floats, so LightX 50 shows as 0.5.
			this.pnlLightDirection.LightX = this.Terrain.LightX / 100.0f;
			this.pnlLightDirection.LightY = this.Terrain.LightY / 100.0f;
			this.txtDiffuseLight.Text = this.Terrain.DiffuseLight.ToString();
			#endregion

			// Cleared between the two sections and set again inside the level branch, so the flag
			// is only up while controls are being assigned.
			m_bReloading = false;

			// The selected index may have no level, for example after a delete sets it to -1.
			TerrainLevelConfiguration texturelevel = this.Terrain.GetLevel(m_iSelectedLevel);
			// With no level only the colour panel is disabled; the other level inputs keep
			// whatever they showed before.
			if ( texturelevel == null )
				pnlLevelColor.Enabled = false;
			else
			{
				pnlLevelColor.Enabled = true;
				m_bReloading = true;
				this.txtLevelTopHeight.Text = texturelevel.UpperLevel.ToString();
				this.txtLevelBottomHeight.Text = texturelevel.LowerLevel.ToString();

				// Start is the lower colour and end is the upper one, the same pairing
				// SaveLevelData uses.
				pnlLevelColor.SetColorStart(texturelevel.LowerColor);
				pnlLevelColor.SetColorEnd(texturelevel.UpperColor);

				pnlLevelBitmap.SetBitmap(texturelevel.Texture);
				// Zoom is restored after the bitmap so the panel shows the level's zoom rather
				// than a default.
				pnlLevelBitmap.ZoomFactor = texturelevel.TextureZoom;
				txtTexturePercent.Text = texturelevel.TexturePercentage.ToString();

				this.txtOverPercent.Text = texturelevel.FadeOverSize.ToString();
				this.txtUnderPercent.Text = texturelevel.FadeUnderSize.ToString();
				m_bReloading = false;
			}
		}

		//========================================================================================	
		// SaveTerrainData
		//========================================================================================	
		private void SaveTerrainData()
		{
			if ( this.Terrain == null )
				return;
			// Skips writes triggered by UpdateLevelDataToGUI filling the controls.
			if ( m_bReloading)
				return;

			// Every terrain-wide value is rewritten from the controls on any single change, so a
			// control that has not been filled yet would overwrite its renderer value.
			Terrain.CliffTexturePercent	= txtCliffTexturePercent.GetValue();
			Terrain.CliffThreshold		= txtCliffThreshold.GetValue();
			Terrain.CliffBitmap		= pnlCliffBitmap.GetBitmap();
			Terrain.UpperColor		= pnlUpperColor.GetColor();
			Terrain.LowerColor		= pnlLowerColor.GetColor();
			// The cast truncates, so a direction of 0.337 is stored as 33 and reloads as 0.33.
			Terrain.LightX			= (int)(pnlLightDirection.LightX * 100.0f);
			Terrain.LightY			= (int)(pnlLightDirection.LightY * 100.0f);
			Terrain.DiffuseLight		= txtDiffuseLight.GetValue();

			// The height bounds go in last; the preview rebuilt below uses them to map rows to
			// heights.
			Terrain.MinHeight		= txtTerrainMinHeight.GetValue();
			Terrain.MaxHeight		= txtTerrainMaxHeight.GetValue();

			this.UpdateTexturePreviewBitmap();
			pnlLevels.Invalidate();
		}


		//========================================================================================	
		// SaveLevelData
		//========================================================================================	
		private void SaveLevelData()
		{
			if ( this.Terrain == null )
				return;
			if ( m_bReloading )
				return;

			// Edits apply to the level at m_iSelectedLevel; if there is none, nothing is written.
			TerrainLevelConfiguration texturelevel = this.Terrain.GetLevel(m_iSelectedLevel);
			if ( texturelevel == null )
				return;

			// All level properties are written together, so the level always matches the full set
			// of level controls.
			texturelevel.UpperLevel			= txtLevelTopHeight.GetValue();
			texturelevel.LowerLevel			= txtLevelBottomHeight.GetValue();
			texturelevel.UpperColor			= pnlLevelColor.GetColorEnd();
			texturelevel.LowerColor			= pnlLevelColor.GetColorStart();
			texturelevel.FadeOverSize		= txtOverPercent.GetValue();
			texturelevel.FadeUnderSize		= txtUnderPercent.GetValue();
			texturelevel.Texture			= this.pnlLevelBitmap.GetBitmap();
			texturelevel.TexturePercentage		= this.txtTexturePercent.GetValue();
			texturelevel.TextureZoom		= this.pnlLevelBitmap.ZoomFactor;

			// The preview and repaint follow so the strip reflects the new level boundaries and
			// colours at once.
			this.UpdateTexturePreviewBitmap();
			pnlLevels.Invalidate();
		}


		//========================================================================================	
		// UpdateTexturePreviewBitmap
		//========================================================================================	
		protected void UpdateTexturePreviewBitmap()
		{
			// The previous preview is disposed before being replaced, since this runs on every
			// edit.
			if ( m_bmpTexturePreview != null )
				m_bmpTexturePreview.Dispose();

			// The preview covers the right half of the panel; with a 177 by 455 panel it is 88 by
			// 455.
			m_bmpTexturePreview = new Bitmap(pnlLevels.Width / 2, pnlLevels.Height);
			Graphics g = Graphics.FromImage(m_bmpTexturePreview);

			int MaxHeight = Terrain.MaxHeight;
			int MinHeight = Terrain.MinHeight;
			int totalY = pnlLevels.Height;

			Pen pen = new Pen(Color.Black, 1);
			Color c = Color.Black;

			for (int iYPoint=0; iYPoint < totalY; iYPoint++) 
			{
				// The height is computed once per row; every column of that row shares it.
				int TerrainHeight = FromPixelToTerrainHeigth(iYPoint);
				for ( int x=0; x < pnlLevels.Width / 2; x++ )
				{
					// Passes each pixel's column and row as coordinates; the plain strip in
					// pnlLevels_Paint passes -1 for both instead.
					c = Terrain.GetColor(x, iYPoint, TerrainHeight, -1);
					pen.Color = c;
					g.DrawLine(pen, x, iYPoint, x + 1, iYPoint);
				}
			}

			// Repaints so pnlLevels_Paint draws the new preview in the right half.
			pnlLevels.Invalidate();
		}


		//========================================================================================	
		// FromHeightToPixel
		//========================================================================================	
		private int FromHeightToPixel(int Height)
		{
			// Maps MaxHeight to row 0 and MinHeight to the panel height in double arithmetic, then
			// truncates; with Max 1000, Min -1000 and 455 rows, height 500 gives 500 * 455 / 2000
			// = 113.75, so 113.
			return (int) ((Terrain.MaxHeight - Height) * 1.0 * pnlLevels.Height / (Terrain.MaxHeight - Terrain.MinHeight));
		}


		//========================================================================================	
		// FromPixelToTerrainHeigth
		//========================================================================================	
		protected int FromPixelToTerrainHeigth(int pixelHeight)
		{
			int panelHeight	= pnlLevels.Height;
			int MaxHeight	= Terrain.MaxHeight;
			int MinHeight	= Terrain.MinHeight;
			int Diff	= MaxHeight - MinHeight;

			// Maps rows linearly from MaxHeight at row 0 down toward MinHeight at the bottom. With
			// Max 1000, Min -1000 and a 455-pixel panel, row 100 gives 100 * 2000 / 455 = 439.56,
			// truncated to 439, so height 561. The division is in double, so equal Min and Max
			// just returns MaxHeight.
			int PixelToReduce = (int)(pixelHeight * (Diff / (1.0 * panelHeight)));

			return (MaxHeight - PixelToReduce);
		}


		/// <summary>
		/// Does the same mapping as FromHeightToPixel, but in integer arithmetic; here only the
		/// sea-level line uses it. With the range 1000 to -1000 and 455 rows, height 500 gives 455
		/// - 341 = 114, one row off from FromHeightToPixel's 113.
		/// </summary>
		protected int FromTerrainHeigthToPixel(int terrainHeight)
		{
			int height	= terrainHeight - Terrain.MinHeight;
			int MaxHeight	= Terrain.MaxHeight;
			int MinHeight	= Terrain.MinHeight;
			int Diff	= MaxHeight - MinHeight;

			// Integer arithmetic: multiplying before dividing keeps precision, but the product
			// must fit in an int; a Diff of zero gives the panel's bottom row. With Max 1000,
			// Min -1000 and a 455-pixel panel, height 0 gives 455 - 1000 * 455 / 2000 = 455 - 227
			// = 228.
			if ( Diff == 0 )
				return pnlLevels.Height;
			return (pnlLevels.Height - height * pnlLevels.Height / Diff);
		}

		//========================================================================================	
		// pnlLevels_Paint
		//========================================================================================	
		private void pnlLevels_Paint(object sender, PaintEventArgs e)
		{
			// Nothing is drawn until a renderer is set.
			if ( this.Terrain == null )
				return;

			Graphics g = e.Graphics;

			for (int y=0; y < pnlLevels.Height; y++) 
			{
				int TerrainHeight = FromPixelToTerrainHeigth(y);
				// Each row's flat colour depends only on that row's height, since both coordinates
				// are passed as -1.
				Color c = Terrain.GetColor(-1, -1, TerrainHeight, -1);
				Pen pen = new Pen(c, 1);

				// The plain strip fills the left half, 88 pixels on a 177-pixel panel.
				g.DrawLine(pen, 0, y, pnlLevels.Width / 2, y);
			}

			// The cached preview from UpdateTexturePreviewBitmap fills the right half, from x =
			// 88.
			if ( m_bmpTexturePreview != null )
				g.DrawImage(m_bmpTexturePreview, new Point(pnlLevels.Width / 2, 0));

			TerrainLevelConfiguration Texturelevel = Terrain.GetLevel( m_iSelectedLevel );
			if ( Texturelevel != null )
			{
				int position = this.FromHeightToPixel(Texturelevel.LowerLevel);
				int top = this.FromHeightToPixel(Texturelevel.UpperLevel);
				// The box is inset one pixel and spans the level's upper to lower height; with the
				// 1000 to -1000 range on 455 rows, a level from 0 to 500 gives top 113 and bottom
				// 227, so a box at y 114 with height 112.
				g.DrawRectangle(new Pen(Color.Red, 2), 1, top + 1 , pnlLevels.Width - 2, position - top - 2);
			}

			// Paint Sea Level
			int seaLevelPosition = FromTerrainHeigthToPixel( 0 );
			// The sea line is drawn at height 0 as a 2-pixel dashed line, 4 on and 2 off; its end
			// uses the form's width, which is past the panel edge and clipped to it.
			Pen seaPen = new Pen( Color.Black );
			seaPen.DashPattern = new float [] { 4, 2 };
			seaPen.Width = 2;
			g.DrawLine(seaPen, new Point(0, seaLevelPosition), new Point(this.Width, seaLevelPosition));

			Pen blackPen = new Pen( Color.Black );
			// The border is drawn last so it sits over the strip, preview and selection box.
			g.DrawRectangle(blackPen, 0, 0, pnlLevels.Width - 1, pnlLevels.Height - 1);
		}


		//========================================================================================	
		// SetTerrainRenderer
		//========================================================================================	
		public void SetTerrainRenderer(TerrainRenderer Terrain)
		{
			// Only stores the reference and refreshes no controls; the load handler fills them, so
			// this has to be called before the form is shown.
			this.Terrain = Terrain;
		}
		#region Winform Event Handlers

		private void frmTerrainConfiguration_Load(object sender, EventArgs e)
		{
			// Builds a texture at the panel's size from the ICON_TRANSPARENT image and keeps it in
			// m_bmpBackground.
			m_bmpBackground = FantasyMaps.Filters.F_GenericFilter.CreateTexture( MainForm.GetImage(MainForm.ExeIcons.ICON_TRANSPARENT), pnlLevels.Size);
			// The preview is built before the controls are filled, and it reads Terrain without a
			// null check, which is why the renderer must already be set.
			UpdateTexturePreviewBitmap();
			UpdateLevelDataToGUI();
		}


		//========================================================================================	
		// btnSave_Click
		//========================================================================================	
		private void btnSave_Click(object sender, EventArgs e)
		{
			if ( Terrain == null )
				return;

			SaveFileDialog fileDialog = new SaveFileDialog();
			// Both dialogs offer *.ter first, and FilterIndex is 1-based, so the .ter filter
			// starts selected.
			fileDialog.Filter = "FantasyMap Terrain Render (*.ter)|*.ter|All files (*.*)|*.*";
			fileDialog.FilterIndex = 1;
			// Restores the process's current directory after the dialog closes.
			fileDialog.RestoreDirectory = true;

			if ( fileDialog.ShowDialog() == DialogResult.OK )
			{
				Terrain.Save(fileDialog.FileName);
			}
		}


		//========================================================================================	
		// btnLoad_Click
		//========================================================================================	
		private void btnLoad_Click(object sender, EventArgs e)
		{
			if ( Terrain == null )
				return;

			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.Filter = "FantasyMap Terrain Render (*.ter)|*.ter|All files (*.*)|*.*";
			fileDialog.FilterIndex = 1;
			fileDialog.RestoreDirectory = true;

			if ( fileDialog.ShowDialog() == DialogResult.OK )
			{
				Terrain.Load(fileDialog.FileName);

				// Selection goes back to index 0, because the old index may not exist in the
				// loaded data.
				m_iSelectedLevel = 0;
				// The preview is rebuilt before the controls are filled, so the strip uses the
				// loaded height range.
				this.UpdateTexturePreviewBitmap();
				this.UpdateLevelDataToGUI();
				pnlLevels.Invalidate();
			}
		}


		//========================================================================================	
		// btnDeleteLayer_Click
		//========================================================================================	
		private void btnDeleteLayer_Click(object sender, EventArgs e)
		{
			// Afterwards no level is selected; with -1, the Up button moves the selection to 0,
			// while Down does nothing because -1 is not above 0.
			Terrain.DeleteLevel( m_iSelectedLevel );
			m_iSelectedLevel = -1;

			this.UpdateTexturePreviewBitmap();
			this.UpdateLevelDataToGUI();
			pnlLevels.Invalidate();
		}


		//========================================================================================	
		// btnAddAbove_Click
		//========================================================================================	
		private void btnAddAbove_Click(object sender, EventArgs e)
		{
			// The selection index is left unchanged, so it still points at the same position after
			// the insert.
			Terrain.AddAfter( m_iSelectedLevel );

			this.UpdateTexturePreviewBitmap();
			this.UpdateLevelDataToGUI();
			pnlLevels.Invalidate();
		}


		//========================================================================================	
		// btnAddBelove_Click
		//========================================================================================	
		private void btnAddBelove_Click(object sender, EventArgs e)
		{
			// Handles the Split button; it passes the selected index and the terrain's MinHeight
			// to Split and keeps the selection index as it is.
			Terrain.Split( m_iSelectedLevel, Terrain.MinHeight );

			this.UpdateTexturePreviewBitmap();
			this.UpdateLevelDataToGUI();
			pnlLevels.Invalidate();
		}


		//========================================================================================	
		// btnUp_Click
		//========================================================================================	
		private void btnUp_Click(object sender, EventArgs e)
		{
			if ( Terrain.GetNumOfLevels() == 0 )
				return;

			// Up raises the index but caps it at GetNumOfLevels() - 1; with 3 levels and index 2
			// nothing happens.
			if ( m_iSelectedLevel < Terrain.GetNumOfLevels() - 1 )
			{
				m_iSelectedLevel++;
				pnlLevels.Invalidate();
				this.UpdateLevelDataToGUI();
			}
		}


		//========================================================================================	
		// btnDown_Click
		//========================================================================================	
		private void btnDown_Click(object sender, EventArgs e)
		{
			if ( Terrain.GetNumOfLevels() == 0 )
				return;

			// Down lowers the index and stops at 0.
			if ( m_iSelectedLevel > 0 )
			{
				m_iSelectedLevel--;
				pnlLevels.Invalidate();
				this.UpdateLevelDataToGUI();
			}
		}


		private void btnOK_Click(object sender, EventArgs e)
		{
			// Writes the height bounds once more as the dialog closes; unlike SaveTerrainData,
			// this ignores m_bReloading and does not rebuild the preview.
			Terrain.MaxHeight = this.txtTerrainMaxHeight.GetValue();
			Terrain.MinHeight = this.txtTerrainMinHeight.GetValue();
		}


		//========================================================================================	
		// pnlLevels_MouseMove
		//========================================================================================	
		private void pnlLevels_MouseMove(object sender, MouseEventArgs e)
		{
			// Shows the terrain height under the cursor; on the 1000 to -1000 range with 455 rows,
			// row 100 reads 561.
			this.lblMouseHeight.Text = this.FromPixelToTerrainHeigth(e.Y).ToString();
		}
		#endregion
	}
}
