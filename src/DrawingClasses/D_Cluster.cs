/*
 * Draws one master drawing object repeated over a grid of OrizontalReplica columns by
 * VerticalReplica rows inside the cluster's rectangle. Each copy is jittered by its own position
 * offset, rotation and size change, held in four parallel arrays indexed by cell. Changing any
 * setting discards the render bitmap and redraws all random values. The arrays are saved to XML as
 * comma-separated strings and copied element by element in CopyDrawingProperties, so a loaded or
 * copied cluster keeps the same layout. UpdateRenderBitmap composes the master's bitmap into one
 * padded bitmap, while ConvertToGroup turns the same layout into a D_Group of separate clones.
 */
using System.Drawing;
using System;
using FantasyMaps.DragManagementEngine;

namespace FantasyMaps.DrawingClasses
{
	// Contiene un solo oggetto, riproposto su una griglia di NxM

	internal class D_Cluster : FantasyMaps.DrawingClasses.D_Rectangle
	{
		/// <summary>
		/// Number of columns (m_iHReplica) and rows (m_iVReplica) of copies; the default of 1 each
		/// gives a single copy.
		/// </summary>
		protected int m_iHReplica = 1;
		protected int m_iVReplica = 1;
		/// <summary>
		/// Jitter ranges as percentages: position as a share of the cell size, size as percent
		/// points added to 100, rotation as a share of 360 degrees.
		/// </summary>
		protected int m_iPosRandomPerc;
		protected int m_iSizeRandomPerc;
		protected int m_iRotRandomPerc;
		/// <summary>
		/// One entry per grid cell, indexed k = column + row * m_iHReplica; rnd_size holds percent
		/// points that are added to 100 when scaling a copy.
		/// </summary>
		protected int[] rnd_x;
		protected int[] rnd_y;
		protected int[] rnd_angl;
		protected int[] rnd_size;
		/// <summary>
		/// Yields null when the master is absent or is not a D_Generic, so callers that render or
		/// resize it check for null first.
		/// </summary>
		private D_Generic GetMaster()
		{
			if (m_oMasterObject is FantasyMaps.DrawingClasses.D_Generic)
			{
				return  (D_Generic) m_oMasterObject;
			}
			else
				return null;
		}		
		/// <summary>
		/// All five setters discard the render bitmap and draw fresh randoms, so changing any
		/// single setting reshuffles the whole layout.
		/// </summary>
		public int OrizontalReplica
		{
			get {return m_iHReplica;}
			set { m_iHReplica = value;
					  ResetRenderBitmap();
					  ResetRandoms();
						}
		}
		public int VerticalReplica
		{
			get {return m_iVReplica;}
			set { m_iVReplica = value;
					  ResetRenderBitmap();
					  ResetRandoms();
						}
		}
		public int PositionRandomPercentage
		{
			get {return m_iPosRandomPerc;}
			set { m_iPosRandomPerc = value;
					  ResetRenderBitmap();
					  ResetRandoms();
						}
		}		
		public int SizeRandomPercentage
		{
			get {return m_iSizeRandomPerc;}
			set { m_iSizeRandomPerc = value;
					  ResetRenderBitmap();
					  ResetRandoms();
						} 
		}		
		public int RotationRandomPercentage
		{
			get {return m_iRotRandomPerc;}
			set { m_iRotRandomPerc = value;
					  ResetRenderBitmap();
					  ResetRandoms();
						}
		}				
		/// <summary>
		/// Sets all five values before a single reset, instead of the five resets that going
		/// through the properties one at a time would cause.
		/// </summary>
		public void CompleteSetClusterInfo(int HR, int VR, int PosRandom, int SizeRandom, int RotRandom)
		{
			m_iHReplica = HR;
			m_iVReplica = VR;
			m_iPosRandomPerc = PosRandom;
			m_iSizeRandomPerc = SizeRandom;
			m_iRotRandomPerc = RotRandom;
			ResetRenderBitmap();
			ResetRandoms();
		}
		
		/// <summary>
		/// Passes light immunity on to the master as well, so the copies drawn from it follow the
		/// cluster's setting.
		/// </summary>
		public override void SetLightImmune(bool li)
		{
			base.SetLightImmune(li);
			D_Generic go = GetMaster();
			if (go != null) 
				go.SetLightImmune(li);
		}
		
		/// <summary>
		/// Joins the values with commas and no spaces, e.g. {3,-2,0} becomes "3,-2,0"; an empty
		/// array gives an empty string.
		/// </summary>
		protected string FromIntArrayToString(int[] array) 
		{
			string str = "";
			for (int i = 0; i<array.Length; i++)
			{
				if (i>0)
					str += ",";
				str += array[i].ToString();
			}
			return str;
		}
		/// <summary>
		/// Inverse of FromIntArrayToString. An empty string splits into one empty piece, which
		/// Convert.ToInt32 rejects with a FormatException.
		/// </summary>
		protected int[] FromStringToIntArray(string str) 
		{
			string[] array = str.Split(',');
			int k = array.Length;
			int[] intarray = new int[k];
				for (int i = 0; i<k; i++)
			{
				intarray[i] = Convert.ToInt32(array[i]);
			}
			return intarray;
		}

		/// <summary>
		/// Math.Max keeps at least one cell, so the arrays are never empty even when a replica
		/// count is zero or negative. Cell sizes come from GetPositiveRectangle, so the rectangle
		/// must be set before this runs.
		/// </summary>
		protected void ResetRandoms()
		{
			int nh = Math.Max(1,m_iHReplica);
			int nv = Math.Max(1,m_iVReplica);
			int n = nh*nv;
			MyRandom r = new MyRandom();
			
			// Rotation span in degrees, e.g. 50% gives 180; subtracting half of it below centers
			// the angles on zero.
			int max_ang = (int)((360 * m_iRotRandomPerc /100.0));
			
			rnd_x = new int[n];
			rnd_y = new int[n];
			rnd_angl = new int[n];
			rnd_size = new int[n];
			
			Rectangle myrect = GetPositiveRectangle();
			// Integer division gives the cell size, e.g. a width of 301 split into 3 columns gives
			// cells 100 wide.
			int rect_width = myrect.Width/nh;
			int rect_height = myrect.Height/nv;

			
			for (int i = 0; i<n; i++)
			{
				// With a cell 100 wide and 20%, the raw value minus 50 is scaled by 0.2, so copies
				// shift at most about a tenth of a cell each way.
				rnd_x[i] = (int)((r.Next(rect_width)-rect_width/2) *m_iPosRandomPerc/100.0);
				rnd_y[i] = (int)((r.Next(rect_height)-rect_height/2) *m_iPosRandomPerc/100.0);
				rnd_angl[i] = r.Next(max_ang) - max_ang/2;
				// Starts at minus the percentage so copies can shrink as well as grow, e.g. 30
				// gives -30 plus r.Next(60).
				rnd_size[i] = -1 * m_iSizeRandomPerc + r.Next(2*m_iSizeRandomPerc);
				
			}
		}
		
		/// <summary>
		/// CopyCoords runs before ResetRandoms because the random ranges depend on the rectangle
		/// taken from the master.
		/// </summary>
		public D_Cluster(D_Generic Master)
		{
			SetMasterObject(Master);
			CopyCoords(Master);
			if (Master != null)
			    CopyFilters(Master);
			
			m_sName = "Cluster";
			m_oGME = new INS_SingleClick(this);
			m_oDME = new GRB_Rectangle(this,true);
			
			ResetRandoms();
		}
		/// <summary>
		/// Leaves the master unset; ReadXML_Body or CopyDrawingProperties can set one later.
		/// </summary>
		public D_Cluster()
		{
			m_sName = "Cluster";
			m_oDME = new GRB_Rectangle(this,true);
			
			ResetRandoms();
		}
		/// <summary>
		/// Copies the random arrays rather than drawing new ones, so the copy shows the same
		/// layout. It takes a clone of the source's master, not the same object; if the source has
		/// no master, this cluster keeps its own.
		/// </summary>
		public override void CopyDrawingProperties(DrawingObject src)
		{
			base.CopyDrawingProperties(src);
			if (src is FantasyMaps.DrawingClasses.D_Cluster)
			{
				m_iHReplica = ((FantasyMaps.DrawingClasses.D_Cluster) src).m_iHReplica;
				m_iVReplica = ((FantasyMaps.DrawingClasses.D_Cluster) src).m_iVReplica;
				m_iPosRandomPerc = ((FantasyMaps.DrawingClasses.D_Cluster) src).m_iPosRandomPerc;
				m_iSizeRandomPerc = ((FantasyMaps.DrawingClasses.D_Cluster) src).m_iSizeRandomPerc;
				m_iRotRandomPerc = ((FantasyMaps.DrawingClasses.D_Cluster) src).m_iRotRandomPerc;
				
				int Length = ((FantasyMaps.DrawingClasses.D_Cluster) src).rnd_x.Length;
				rnd_x = new int[Length];
				Array.Copy(((FantasyMaps.DrawingClasses.D_Cluster) src).rnd_x, rnd_x, Length);
				
				Length = ((FantasyMaps.DrawingClasses.D_Cluster) src).rnd_y.Length;
				rnd_y = new int[Length];
				Array.Copy(((FantasyMaps.DrawingClasses.D_Cluster) src).rnd_y, rnd_y, Length);
				
				Length = ((FantasyMaps.DrawingClasses.D_Cluster) src).rnd_size.Length;
				rnd_size = new int[Length];
				Array.Copy(((FantasyMaps.DrawingClasses.D_Cluster) src).rnd_size, rnd_size, Length);
				
				Length = ((FantasyMaps.DrawingClasses.D_Cluster) src).rnd_angl.Length;
				rnd_angl = new int[Length];
				Array.Copy(((FantasyMaps.DrawingClasses.D_Cluster) src).rnd_angl, rnd_angl, Length);
				
				DrawingObject o = src.GetMasterObject();
				if (o != null)
					this.SetMasterObject(o.Clone());
			}
			
		}
		/// <summary>
		/// ReadXML_Body reads these elements back in this exact order, with the master's own XML
		/// written last.
		/// </summary>
		public override void SaveXML_body(Sequencer seq, string Filename, System.Xml.XmlWriter writer)
		{
			base.SaveXML_body(seq, Filename, writer);
			
			writer.WriteElementString("HReplica", m_iHReplica.ToString());
			writer.WriteElementString("VReplica", m_iVReplica.ToString());
			writer.WriteElementString("PosRandomPerc", m_iPosRandomPerc.ToString());
			writer.WriteElementString("SizeRandomPerc", m_iSizeRandomPerc.ToString());
			writer.WriteElementString("RotRandomPerc", m_iRotRandomPerc.ToString());

			writer.WriteElementString("PosXRandoms", FromIntArrayToString(rnd_x));
			writer.WriteElementString("PosYRandoms", FromIntArrayToString(rnd_y));
			writer.WriteElementString("SizeRandoms", FromIntArrayToString(rnd_size));
			writer.WriteElementString("RotRandoms", FromIntArrayToString(rnd_angl));
			
			DrawingObject o = GetMasterObject();
			if (o != null)
				o.SaveXML(seq, Filename, writer);
		}
		/// <summary>
		/// Elements are read strictly in written order. SizeRandomPerc and SizeRandoms may be
		/// absent: the percentage then keeps its current value, and the size randoms become zeros,
		/// one per rnd_x entry, meaning no scaling.
		/// </summary>
		public override void ReadXML_Body(Sequencer seq, string Filename, System.Xml.XmlReader reader)
		{
			base.ReadXML_Body(seq, Filename, reader);
			
			m_iHReplica = reader.ReadElementContentAsInt("HReplica","");
			m_iVReplica = reader.ReadElementContentAsInt("VReplica","");
			m_iPosRandomPerc = reader.ReadElementContentAsInt("PosRandomPerc","");
			if (reader.Name == "SizeRandomPerc")
				m_iSizeRandomPerc = reader.ReadElementContentAsInt("SizeRandomPerc","");
			m_iRotRandomPerc = reader.ReadElementContentAsInt("RotRandomPerc","");

			rnd_x = FromStringToIntArray(reader.ReadElementContentAsString("PosXRandoms",""));
			rnd_y = FromStringToIntArray(reader.ReadElementContentAsString("PosYRandoms",""));
			
			if (reader.Name == "SizeRandoms")
				rnd_size = FromStringToIntArray(reader.ReadElementContentAsString("SizeRandoms",""));
			else
			{
				rnd_size = new int[rnd_x.Length];
				for (int i = 0; i<rnd_size.Length; i++)
					rnd_size[i] = 0;
			}
			
			rnd_angl = FromStringToIntArray(reader.ReadElementContentAsString("RotRandoms",""));
			
			// The nested master element is read with the general ReadXML and becomes this
			// cluster's master.
			DrawingObject o = ReadXML(seq, Filename, reader);
			SetMasterObject(o);			
			
		}
		
		public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
		{
			return ( (id == PropertyPanel_Id.EMB_LIGHT) ||
				(id == PropertyPanel_Id.COORDS) ||
				(id == PropertyPanel_Id.CLUSTER) ||
				(id == PropertyPanel_Id.FILTERS) ||
			        (id == PropertyPanel_Id.EFFECTS) );
		}
		/// <summary>
		/// The bitmap is grown by the master's largest possible size, half on each side, so copies
		/// at the border are not clipped. Example: a master 40 wide with SizeRandomPerc 50 gives
		/// TotWidth 60, so the area moves 30 left and grows 60 wider.
		/// </summary>
		public override void UpdateRenderBitmap()
		{
			//Aggiornamento bitmap...
			ResetRenderBitmap();
			int OriginalWidth = 0;
			int OriginalHeight = 0;
			int TotWidth = 0;
			int TotHeight = 0;
			D_Generic o = GetMaster();
			// Without a D_Generic master the method stops right after the reset, and nothing is
			// drawn.
			if (o==null) return; 
			OriginalWidth = o.Width;
			OriginalHeight = o.Height;
			
			TotWidth = (int)(OriginalWidth*(1 + m_iSizeRandomPerc/100.0));
			TotHeight = (int)(OriginalHeight*(1 + m_iSizeRandomPerc/100.0));
			
			Rectangle whole_area = GetPositiveRectangle();
			int w = whole_area.Width/m_iHReplica;
			int h = whole_area.Height/m_iVReplica;

			
			
			// Il punto centrale diventa l'origine dei rotozoom
			whole_area.X -= TotWidth/2;
			whole_area.Y -= TotHeight/2;
			whole_area.Width += TotWidth;
			whole_area.Height += TotHeight;

			
			Point center = DrawTrasformation.GetCenterPoint(whole_area);
			m_oRenderBitmap = new Bitmap(Math.Abs(whole_area.Width),Math.Abs(whole_area.Height));
			// The master's own render, unfiltered: its filters were copied onto the cluster, which
			// applies them to the whole bitmap.
			Bitmap oBitmap = o.GetRenderBitmap();
			
			
			
			
			for (int i = 0; i<m_iHReplica; i++)
			{
				for (int j= 0; j<m_iVReplica; j++)
				{
					// Cell center inside the padded bitmap, e.g. w 100, TotWidth 60, column 1
					// gives 30 + 200 - 50 = 180.
					int x0 = TotWidth/2 + w*(i+1) - w/2;
					int y0 = TotHeight/2 + h*(j+1) - h/2;
					// The length checks on rnd_x and rnd_y allow arrays shorter than the grid,
					// such as ones loaded from a file.
					int k = i+j*m_iHReplica;
					
					if (k<rnd_x.Length)
						{
						x0 += rnd_x[k];
	
					}
					if (k < rnd_y.Length)
					{
						y0 += rnd_y[k];
					}
					
					Point origin = new Point(whole_area.X+x0, whole_area.Y+y0);
					// Each copy is rotated by its angle and scaled by (100 + rnd_size) / 100, e.g.
					// -20 gives 0.8.
					if (oBitmap != null)
						DrawTrasformation.DrawBitmapInGraphics(m_oRenderBitmap, center, oBitmap,origin, rnd_angl[k], (float)((100 + rnd_size[k])/100.0));
				}
			}
			// Drops the light-immune bitmap so that no copy built from the previous render is
			// kept.
			if (m_oLightImmuneBitmap != null)
				m_oLightImmuneBitmap.Dispose();
		   	m_oLightImmuneBitmap = null;

		} // FINE UPDATE RENDERBITMAP

		/// <summary>
		/// A single master object is moved, rotated and resized in place and cloned once per cell,
		/// so afterwards the master holds the last cell's values. The cluster's filters are first
		/// copied onto it so that each clone carries them.
		/// </summary>
		public D_Group ConvertToGroup()
		{
			// Restituisce un gruppo di D_Generic in cui la singola immagine è ripetuta su una griglia NxM con randomicità
			D_Group g = new D_Group();
			D_Generic o = GetMaster();
			if (o!= null)
				o.CopyFilters(this);
			
			int OriginalWidth = 0;
			int OriginalHeight = 0;
			if (o!=null)
			{
				OriginalWidth = o.Width;
				OriginalHeight = o.Height;
				
			}
			
			// Per ogni copia del generico inserisco un nuovo oggetto di tipo generico 
			if (o!=null)
			{
				Rectangle whole_area = GetPositiveRectangle();
				int w = whole_area.Width/m_iHReplica;
				int h = whole_area.Height/m_iVReplica;
				
				for (int i = 0; i<m_iHReplica; i++)
				{
					for (int j= 0; j<m_iVReplica; j++)
					{
						// Cell center in map units, without the padding that UpdateRenderBitmap
						// adds.
						int x0 = w*(i+1) - w/2;
						int y0 = h*(j+1) - h/2;
						int k = i+j*m_iHReplica;
						
						// E.g. a width of 40 with rnd_size 25 gives 50.
						int szw = (int)(OriginalWidth * (100 + rnd_size[k])/100.0);
						int szh = (int)(OriginalHeight * (100 + rnd_size[k])/100.0);
						
						if (k<rnd_x.Length)
						{
							x0 += rnd_x[k];
						}
						if (k < rnd_y.Length)
						{
							y0 += rnd_y[k];
						}
						
						// Places the copy by the size it is about to be given, so it is centered
						// on its cell.
						o.SetXY1(new Point(m_iMapX + x0 - szw/2, m_iMapY + y0  - szh/2));
						if (k<rnd_angl.Length)
							o.Angle = rnd_angl[k];
						else
							o.Angle = 0;
						o.Width = szw;
						o.Height = szh;
		
						g.AddObject(o.Clone());
				    } // FOR TUTTI I VERTICALI
                } // FOR TUTTI GLI ORIZZONTALI
            } // FINE C'È UN MASTER... 
			return g;
		}
	}
}
