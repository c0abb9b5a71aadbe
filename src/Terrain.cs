/*
 * Terrain canvas that keeps its heights in a Voronoi diagram and edits, draws and stores them. The
 * brush methods (set terrain or water, raise, lower, sharpen, blur) and the random generators
 * delegate to the diagram, then mark the canvas changed and notify the main form. A single object
 * layer holds objects that are applied onto the Voronoi heights after inserting, dragging or
 * loading, and that can be melted into the diagram. The layer and selection overrides expose only
 * that one layer, and its selection takes priority over the Voronoi selection. Drawing and XML
 * pass through the height map, diagram and layer in a fixed order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Windows.Forms.VisualStyles;
using System.Resources;
using FantasyMaps.MapClasses;

namespace FantasyMaps
{
	public class Terrain : Canvas
	{
		/// <summary>
		/// Voronoi diagram holding the terrain heights; editing, the selection fallback, XML and
		/// drawing all go through it.
		/// </summary>
		protected TerrainVoronoiDiagram vd;
		/// <summary>
		/// Renderer handed to both diagrams' Draw calls and returned by GetTerrainRenderer.
		/// </summary>
		protected TerrainRenderer tr;

		/// <summary>
		/// Deviations passed with the grid size to GenerateRandomVoronoiPoints; SetVoronoiDev
		/// replaces them for the next generation.
		/// </summary>
		protected int m_iVoronoiDevX = 20;
		protected int m_iVoronoiDevY = 20;
		/// <summary>
		/// Grid size for the next GenerateVoronoiDiagram; it stays empty (0 by 0) until
		/// SetVoronoiGridSize is called.
		/// </summary>
		protected Size m_sVoronoiSize;

		/// <summary>
		/// The only layer this canvas exposes: every layer method accepts just this instance and
		/// reports it as one layer at position 0.
		/// </summary>
		private Layer m_oObjects;

		/// <summary>
		/// Height bounds, written to and read from XML as MaxHeight and MinHeight.
		/// </summary>
		private int m_iMaxHeight = 7000;
		protected int m_iMinHeight = -3000;

		protected int m_iSeed;
		/// <summary>
		/// Shared generator passed to the random height setups, the grid generation and the raise,
		/// lower, sharpen and blur brushes.
		/// </summary>
		private MyRandom rnd;

		/// <summary>
		/// Height map drawn beneath the Voronoi diagram; LoadXML replaces it.
		/// </summary>
		private TerrainHeightMapDiagram heightMapDiagram;

		public override string CanvasName
		{
			get
			{
				// An empty file name gives "No Name"; otherwise the directory and extension are
				// dropped, so maps\isle.xml gives isle.
				if (m_sFilename == "")
				{
					return "No Name";
				}

				return Path.GetFileNameWithoutExtension(m_sFilename);
			}
		}

		public int MaxHeight
		{
			get { return m_iMaxHeight; }
			set { m_iMaxHeight = value; }
		}

		public int MinHeight
		{
			get { return m_iMinHeight; }
			set { m_iMinHeight = value; }
		}

		/// <summary>
		/// The size is set before the Voronoi diagram, renderer and height map are built with a
		/// reference to this canvas; the object layer starts empty.
		/// </summary>
		public Terrain(Size s)
		{
			m_eEditMode = EDIT_MODE.TERRAIN;

			SetSize(s);
			vd = new TerrainVoronoiDiagram(this);
			tr = new TerrainRenderer(this);

			if (m_iSeed != 0)
			{
				rnd = new MyRandom(m_iSeed);
			}
			else
			{
				rnd = new MyRandom();
			}

			m_oObjects = new Layer("Terrain Objects");

			heightMapDiagram = new TerrainHeightMapDiagram(this);
		}

		/// <summary>
		/// The disposed flag makes a second call do nothing; only vd is released here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				vd.Dispose();
				disposed = true;
			}
		}

		/// <summary>
		/// After the base save, writes one Terrain root element around Write_XML's content and
		/// creates a folder named after the file beside it (Directory.CreateDirectory does nothing
		/// if it already exists).
		/// </summary>
		public override void SaveXML(string FileName, bool Clean = false)
		{
			base.SaveXML(FileName, Clean);

			string dir = Path.GetDirectoryName(FileName);
			string name = Path.GetFileNameWithoutExtension(FileName);

			Directory.CreateDirectory(dir + "\\" + name);

			// The sequencer's file references are reset before writing, as LoadXML does before
			// reading.
			MapSequencer.ResetFileRef();

			XmlWriter writer = XmlWriter.Create(FileName);
			writer.WriteStartElement("Terrain");
			Write_XML(MapSequencer, FileName, writer);
			writer.WriteEndElement();
			writer.Flush();
			writer.Dispose();
		}

		/// <summary>
		/// Mirrors SaveXML with the same folder creation and sequencer reset, then reads the
		/// Terrain element; afterwards the objects are applied to the loaded Voronoi diagram.
		/// </summary>
		public override void LoadXML(string FileName)
		{
			base.LoadXML(FileName);

			string dir = Path.GetDirectoryName(FileName);
			string name = Path.GetFileNameWithoutExtension(FileName);

			Directory.CreateDirectory(dir + "\\" + name);

			MapSequencer.ResetFileRef();

			XmlReader reader = XmlReader.Create(FileName);
			reader.ReadStartElement("Terrain");
			Read_XML(MapSequencer, FileName, reader);
			reader.ReadEndElement();
			reader.Dispose();
			// the height map was built for the size given to the constructor
			heightMapDiagram = new TerrainHeightMapDiagram(this);

			this.ApplyObjectsToVoronoi();
		}

		/// <summary>
		/// The element order here (base content, MaxHeight, MinHeight, Voronoi data, object layer)
		/// must match Read_XML, because the reader takes elements strictly in sequence.
		/// </summary>
		public override void Write_XML(Sequencer seq, string FileName, System.Xml.XmlWriter writer)
		{
			base.Write_XML(seq, FileName, writer);

			writer.WriteElementString("MaxHeight", m_iMaxHeight.ToString());
			writer.WriteElementString("MinHeight", m_iMinHeight.ToString());

			vd.SaveXML(writer);

			m_oObjects.SaveXML(seq, FileName, writer);
		}

		public override void Read_XML(Sequencer seq, string FileName, System.Xml.XmlReader reader)
		{
			base.Read_XML(seq, FileName, reader);

			m_iMaxHeight = reader.ReadElementContentAsInt("MaxHeight", "");
			m_iMinHeight = reader.ReadElementContentAsInt("MinHeight", "");

			vd.ReadXML(reader);

			// The object layer is optional: if the next element isn't named Layer, m_oObjects
			// keeps the layer it had before loading.
			if (reader.Name == "Layer")
			{
				m_oObjects = Layer.ReadXML(seq, FileName, reader);
			}
		}

		/// <summary>
		/// Does nothing without a layer or a temporary object. When ResetTempObject is false, a
		/// clone with its insertion reset becomes the new temporary object, so the same kind can be
		/// placed again; either way the objects are re-applied to the Voronoi diagram.
		/// </summary>
		public override void InsertTempObject(bool ResetTempObject = true)
		{
			if (m_oObjects == null)
			{
				return;
			}

			if (m_oTempObject == null)
			{
				return;
			}

			AddObject(m_oObjects, m_oTempObject);
			m_oObjects.SelectObject(m_oTempObject, false);

			if (ResetTempObject)
			{
				m_oTempObject = null;
			}
			else
			{
				m_oTempObject = m_oTempObject.Clone();
				m_oTempObject.ResetInsertion();
			}

			ApplyObjectsToVoronoi();
		}

		/// <summary>
		/// Selection in the object layer wins over a Voronoi selection; GetSelectedObject below
		/// uses the same order.
		/// </summary>
		public override DrawingObject GetSelectedDrawingObject()
		{
			DrawingObject drawingObj;

			drawingObj = m_oObjects.GetSelectedObject();
			if (drawingObj != null)
			{
				return drawingObj;
			}

			return vd.GetSelectedObject();
		}

		/// <summary>
		/// Deletes only from the object layer and leaves a Voronoi selection as it is.
		/// </summary>
		public override void DeleteSelectedObjects()
		{
			m_oObjects.DeleteSelectedObject();
		}

		/// <summary>
		/// Any layer other than m_oObjects is ignored, and pos is not passed on.
		/// </summary>
		public override void AddObject(Layer l, DrawingObject obj, int pos = -1)
		{
			if (l == m_oObjects)
			{
				l.Add(obj);
			}
		}

		/// <summary>
		/// Top is the last index: with 4 objects and o at 1, o is removed (count 3) and re-added at
		/// 3. Objects outside the layer are ignored.
		/// </summary>
		public override void BringObjectToTheTop(DrawingObject o)
		{
			int pos = m_oObjects.GetDrawingObjectPos(o);
			if (pos == -1)
			{
				return;
			}

			m_oObjects.DeleteObject(o);
			m_oObjects.Add(o, m_oObjects.GetNumObjects());
		}

		/// <summary>
		/// Bottom is index 0.
		/// </summary>
		public override void BringObjectToTheBottom(DrawingObject o)
		{
			int pos = m_oObjects.GetDrawingObjectPos(o);
			if (pos == -1)
			{
				return;
			}

			m_oObjects.DeleteObject(o);
			m_oObjects.Add(o, 0);
		}

		/// <summary>
		/// Returns false for objects not in the layer; otherwise it returns the layer's own result.
		/// </summary>
		public override bool MoveUpObjectInLayer(DrawingObject o)
		{
			int pos = 0;

			pos = m_oObjects.GetDrawingObjectPos(o);
			if (pos == -1)
			{
				return false;
			}

			return m_oObjects.MoveUpObject(pos);
		}

		public override bool MoveDownObjectInLayer(DrawingObject o)
		{
			int pos = 0;

			pos = m_oObjects.GetDrawingObjectPos(o);
			if (pos == -1)
			{
				return false;
			}

			return m_oObjects.MoveDownObject(pos);
		}

		/// <summary>
		/// Returns true only when a selected object is being hidden; showing an object or hiding an
		/// unselected one applies the change but returns false. A null object, another layer or an
		/// unchanged state returns false and changes nothing.
		/// </summary>
		public override bool SetObjectInvisible(Layer l, DrawingObject obj, bool bInvisible)
		{
			bool ret = false;

			if (obj == null)
			{
				return false;
			}

			if (l != m_oObjects)
			{
				return false;
			}

			if (obj.Invisible == bInvisible)
			{
				return false;
			}

			if (obj.IsSelected())
			{
				if (bInvisible)
				{
					ret = true;
				}
			}

			l.SetObjectInvisible(obj, bInvisible);

			return ret;
		}

		public override void DeleteObject(DrawingObject obj)
		{
			if (m_oObjects.ContainsObject(obj))
			{
				m_oObjects.DeleteObject(obj);
			}
		}

		/// <summary>
		/// Only m_oObjects is marked selected, yet UnselectAll runs on any non-null layer passed
		/// in.
		/// </summary>
		public override void SelectLayer(Layer l)
		{
			if (l == null)
			{
				return;
			}

			if (l == m_oObjects)
			{
				l.Selected = true;
			}

			l.UnselectAll(null);
		}

		/// <summary>
		/// Returns null when the selection is in the Voronoi diagram, since only the object layer
		/// counts.
		/// </summary>
		public override Layer GetSelectedObjectLayer()
		{
			if (m_oObjects.GetSelectedObject() != null)
			{
				return m_oObjects;
			}

			return null;
		}

		public override Layer GetSelectedLayer()
		{
			if (m_oObjects.Selected)
			{
				return m_oObjects;
			}

			return null;
		}

		public override int GetNumLayers()
		{
			return 1;
		}

		/// <summary>
		/// Hiding also deselects the layer and its objects; every accepted call marks the canvas
		/// changed, even when visibility stays the same.
		/// </summary>
		public override bool SetLayerInvisible(Layer l, bool bInvisible)
		{
			if (l != m_oObjects)
			{
				return false;
			}

			l.Visible = !bInvisible;

			if (!l.Visible)
			{
				l.Selected = false;
				l.UnselectAll(null);
			}

			Changed = true;

			return true;
		}

		public override int GetLayerPos(Layer l)
		{
			if (l != m_oObjects)
			{
				return -1;
			}

			return 0;
		}

		public override Layer GetLayer(int pos)
		{
			if (pos == 0)
			{
				return m_oObjects;
			}

			return null;
		}

		public override Layer GetLayerFromObject(DrawingObject o)
		{
			if (o == null)
			{
				return null;
			}

			if (m_oObjects != null)
			{
				if (m_oObjects.ContainsObject(o))
				{
					return m_oObjects;
				}
			}

			return null;
		}

		public override bool UnselectAllOjectInLayer(Layer l)
		{
			if (l != m_oObjects)
			{
				return false;
			}

			return l.UnselectAll(null);
		}

		/// <summary>
		/// Clears the layer's selection before setting the lock and returns what UnselectAll
		/// reported.
		/// </summary>
		public override bool LayerLock(Layer l, bool locked)
		{
			bool bret;

			if (l != m_oObjects)
			{
				return false;
			}

			bret = l.UnselectAll(null);
			l.Locked = locked;

			return bret;
		}

		/// <summary>
		/// Dragging begins only if the selected object, taken from the object layer first and then
		/// the Voronoi diagram, is hit at the map point.
		/// </summary>
		public override bool OnStartDrag(DrawTrasformation DT, int MapX, int MapY, bool bForceMove = false)
		{
			DrawingObject drawingObj = GetSelectedDrawingObject();
			if (drawingObj == null)
			{
				return false;
			}

			if (drawingObj.HitTest(DT, MapX, MapY))
			{
				drawingObj.StartDrag(DT, MapX, MapY, bForceMove);
				return true;
			}

			return false;
		}

		public override bool DragObject(int MapX, int MapY)
		{
			DrawingObject drawingObj = GetSelectedDrawingObject();

			if (drawingObj == null)
			{
				return false;
			}

			return drawingObj.Drag(this, MapX, MapY);
		}

		/// <summary>
		/// When any drag ends, the objects are re-applied so the Voronoi heights follow the moved
		/// object.
		/// </summary>
		public override void StopDrag()
		{
			DrawingObject drawingObj = this.GetSelectedDrawingObject();
			if (drawingObj != null)
			{
				drawingObj.StopDrag();
				this.ApplyObjectsToVoronoi();
			}
		}

		/// <summary>
		/// These keys drive the 3D view, not the selected objects: PageUp and PageDown zoom, Up and
		/// Down change XAngle, and Right and Left change ZAngle, or YAngle with Shift held. Shift
		/// is read from Control.ModifierKeys, the live keyboard state, rather than from the
		/// ModifierKeys argument. The matrix is recalculated and the Voronoi bitmap updated on
		/// every call, whatever the key.
		/// </summary>
		public override void MoveSelectedObjects(Keys KeyCode, Keys ModifierKeys)
		{
			if (vd == null)
			{
				return;
			}

			if (KeyCode == Keys.PageUp)
			{
				TreDRenderer.ZoomLess();
			}

			if (KeyCode == Keys.PageDown)
			{
				TreDRenderer.ZoomPlus();
			}

			if (KeyCode == Keys.Up)
			{
				TreDRenderer.XAngle++;
			}

			if (KeyCode == Keys.Down)
			{
				TreDRenderer.XAngle--;
			}

			if (KeyCode == Keys.Right)
			{
				if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
				{
					TreDRenderer.YAngle++;
				}
				else
				{
					TreDRenderer.ZAngle++;
				}
			}

			if (KeyCode == Keys.Left)
			{
				if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
				{
					TreDRenderer.YAngle--;
				}
				else
				{
					TreDRenderer.ZAngle--;
				}
			}

			TreDRenderer.CalculateMatrix();

			vd.UpdateBitmap();
		}

		public override object GetSelectedObject()
		{
			DrawingObject drawingObj;

			drawingObj = m_oObjects.GetSelectedObject();
			if (drawingObj != null)
			{
				return drawingObj;
			}

			return vd.GetSelectedObject();
		}

		/// <summary>
		/// An object hit takes priority and clears the Voronoi selection; otherwise the Voronoi
		/// diagram tries the point, without AddSelection.
		/// </summary>
		public override bool Select(DrawTrasformation DT, int MapX, int MapY, bool AddSelection)
		{
			if (m_oObjects.Select(DT, MapX, MapY, AddSelection))
			{
				vd.UnselectAll();
				return true;
			}

			return vd.Select(DT, MapX, MapY);
		}

		/// <summary>
		/// Only objects in the layer can be selected here, and the Voronoi selection is cleared
		/// first.
		/// </summary>
		public override bool SelectObject(DrawingObject obj, bool AddSelection = false)
		{
			if (m_oObjects.ContainsObject(obj))
			{
				vd.UnselectAll();
				return m_oObjects.SelectObject(obj, AddSelection);
			}

			return false;
		}

		/// <summary>
		/// Rectangle selection applies only to the Voronoi diagram.
		/// </summary>
		public override bool SelectRect(DrawTrasformation DT, Rectangle mapRectangle, bool AddSelection)
		{
			return vd.SelectRect(DT, mapRectangle, AddSelection);
		}

		public void ApplyObjectsToVoronoi()
		{
			vd.ApplyObjectLayer(m_oObjects);
		}

		/// <summary>
		/// The object leaves the layer and is handed to the Voronoi diagram; objects not in the
		/// layer are ignored.
		/// </summary>
		public override void MeltInObject(DrawingObject o)
		{
			if (m_oObjects.ContainsObject(o))
			{
				m_oObjects.DeleteObject(o);
				vd.MeltInObject(o);

				Program.MF.OnChangeSelection();
			}
		}

		/// <summary>
		/// The view is centred on the canvas middle at zoom 100; Draw then sets TempDT's panel size
		/// to the bitmap size, replacing the canvas size set here.
		/// </summary>
		public override void ExportTo(Bitmap bmp, bool bExportDMLayers = true, bool bExportLights = false, bool bExportTempobject = false)
		{
			Graphics graph = System.Drawing.Graphics.FromImage(bmp);

			DrawTrasformation TempDT = new DrawTrasformation();

			Size size = new Size(bmp.Width, bmp.Height);

			TempDT.SetPanelSize(GetCanvasSize());
			TempDT.SetDrawCenter(GetWidth() / 2, GetHeight() / 2);
			TempDT.SetZoom(100);

			// The export draws without selection, grid, cursor or lights, through TempDT in place of
			// the view's transformation.
			DrawTrasformation ViewDT = DT;
			DT = TempDT;
			Draw(size, graph, false, false, false, false, bExportDMLayers);
			DT = ViewDT;
		}

		/// <summary>
		/// Drawn bottom-up: background, height map, Voronoi diagram, terrain objects, temporary
		/// object, object selection, then grid, cursor and border. Objects go onto the terrain only
		/// when bDrawCursor is true, so ExportTo leaves them out.
		/// </summary>
		public override void Draw(Size panelSize,
								  Graphics graphicsObj,
								  bool bDrawSelection = true,
								  bool bDrawGrid = true,
								  bool bDrawCursor = true,
								  bool bDrawLights = false,
								  bool bDrawDMInfo = true)
		{
			DT.SetPanelSize(panelSize);
			DrawBackground(DT, graphicsObj);
			heightMapDiagram.Draw(DT, graphicsObj, GetCanvasSize(), false, tr);

			// A failure while drawing the diagram or the objects is logged by its message, and the
			// grid, cursor and border still draw.
			try
			{
				vd.Draw(DT, graphicsObj, GetCanvasSize(), bDrawSelection, tr);

				if (bDrawCursor)
				{
					m_oObjects.DrawOnTerrain(DT, graphicsObj);
				}

				if (m_oTempObject != null)
				{
					m_oTempObject.Draw(DT, graphicsObj, false);
				}

				m_oObjects.DrawSelection(DT, graphicsObj);
			}
			catch (Exception ex)
			{
				Program.Log(ex.Message);
			}

			if (bDrawGrid)
			{
				DrawGrid(DT, graphicsObj);
			}

			if (bDrawCursor)
			{
				DrawCursor(DT, graphicsObj);
			}

			DrawBorder(DT, graphicsObj);
		}

		/// <summary>
		/// Brush edits delegate to the Voronoi diagram, then notify the main form of a selection
		/// change and mark the canvas changed.
		/// </summary>
		public void SetTerrain(Point TerrainPoint, int Size)
		{
			vd.SetTerrainVoronoiPoints(TerrainPoint, Size);

			Program.MF.OnChangeSelection();
			Changed = true;
		}

		public void SetWater(Point TerrainPoint, int Size)
		{
			vd.SetWaterVoronoiPoints(TerrainPoint, Size);

			Program.MF.OnChangeSelection();
			Changed = true;
		}

		/// <summary>
		/// Lowering is raising with the intensity negated: an intensity of 5 reaches
		/// ChangeVoronoiPoints as -5.
		/// </summary>
		public void LowerTerrain(Point TerrainPoint, int Size, int Intensity)
		{
			vd.ChangeVoronoiPoints(TerrainPoint, Size, Intensity * -1, rnd);

			Program.MF.OnChangeSelection();
			Changed = true;
		}

		public void RaiseTerrain(Point TerrainPoint, int Size, int Intensity)
		{
			vd.ChangeVoronoiPoints(TerrainPoint, Size, Intensity, rnd);

			Program.MF.OnChangeSelection();
			Changed = true;
		}

		public void SharpenTerrain(Point TerrainPoint, int Size, int Intensity)
		{
			vd.SharpenVoronoiPoints(TerrainPoint, Size, Intensity, rnd);

			Program.MF.OnChangeSelection();
			Changed = true;
		}

		public void BlurTerrain(Point TerrainPoint, int Size)
		{
			vd.BlurVoronoiPoints(TerrainPoint, Size, rnd);

			Program.MF.OnChangeSelection();
			Changed = true;
		}

		/// <summary>
		/// The grid size here and the deviations below are only stored and take effect at the next
		/// GenerateVoronoiDiagram.
		/// </summary>
		public void SetVoronoiGridSize(Size VoronoiSize)
		{
			m_sVoronoiSize = VoronoiSize;
		}

		public void SetVoronoiDev(int devx, int devy)
		{
			m_iVoronoiDevX = devx;
			m_iVoronoiDevY = devy;
		}

		/// <summary>
		/// Does nothing while vd is null; ClearRenderingBitmap below has no such check.
		/// </summary>
		public void InvalidateVoronoi()
		{
			if (vd != null)
			{
				vd.ClearRenderingBitmap();
			}
		}

		/// <summary>
		/// The random height setups use the shared generator and ask the main form for a full
		/// redraw rather than a selection update.
		/// </summary>
		public void CreateRandomVoronoiPointsNormal(int meanHeight, int devHeight)
		{
			vd.SetupVoronoiHeights_Normal(meanHeight, devHeight, rnd);

			Program.MF.RedrawMap();
			Changed = true;
		}

		public void CreateRandomVoronoiPointsFractal(int StartAmplitude, int StartFrequency, int Octaves, int Lacunarity, int Persistence)
		{
			vd.SetupVoronoiHeights_Fractal(StartAmplitude, StartFrequency, Octaves, Lacunarity, Persistence, rnd);

			Program.MF.RedrawMap();
			Changed = true;
		}
		public void CreateRandomVoronoiPointsWhite(int minHeight, int maxHeight)
		{
			vd.SetupVoronoiHeights_White(minHeight, maxHeight, rnd);

			Program.MF.RedrawMap();
			Changed = true;
		}

		/// <summary>
		/// Builds new Voronoi points from the stored grid size and deviations.
		/// </summary>
		public void GenerateVoronoiDiagram()
		{
			vd.GenerateRandomVoronoiPoints(m_sVoronoiSize.Width, m_sVoronoiSize.Height, m_iVoronoiDevX, m_iVoronoiDevY, rnd);

			Program.MF.RedrawMap();
			Changed = true;
		}

		public TerrainRenderer GetTerrainRenderer()
		{
			return tr;
		}

		public void ClearRenderingBitmap()
		{
			vd.ClearRenderingBitmap();
		}
	}
}
