/*
 * Keeps a polygon as an ordered list of vertices, where each consecutive pair forms an edge. Every
 * method that edits the list clears the cached render bitmap and, in most cases, calls
 * UpdateBaseCoords. UpdateBaseCoords copies the vertices' bounding box into the inherited position
 * and size fields and raises OnChangeShape when any of them changes. Edits also depend on the drag
 * engine's selected vertex, which decides where AddPoint inserts and whether Move shifts one
 * vertex or all of them. Rendering fills the shape into a bitmap sized to the bounds plus the
 * border, then strokes each edge with a temporary rounded line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

using FantasyMaps;
using FantasyMaps.DragManagementEngine;
using FantasyMaps.MapClasses;



namespace FantasyMaps.DrawingClasses
{
	/// <summary>
	/// Description of D_Poly.
	/// </summary>
	public class D_Polygon : D_MultiplePointObject
	{
		/// <summary>
		/// The order of the points is the drawing and edge order; GetContainingRectangle,
		/// rendering, distance and serialisation all walk it from first to last.
		/// </summary>
		protected List<Point> PointArray = new List<Point>();

		/// <summary>
		/// Starts with no vertices, so the bounds stay at zero until points are added.
		/// </summary>
		public D_Polygon() {
			m_sName = "Poly";
			m_iWidth = m_iHeight = 0;
			m_eBorderLineStyle = LINE_STYLE.Solid;

			m_oGME = new INS_Polygon(this);
			m_oDME = new DragManagementEngine.GRB_Polygon(this);

		}

		/// <summary>
		/// Seeds the list with the click position (X,Y) as the first vertex.
		/// </summary>
		public D_Polygon(int X, int Y) : base(X, Y) {
			m_sName = "Poly";
			m_iWidth = m_iHeight = 0;
			m_eBorderLineStyle = LINE_STYLE.Solid;

			m_oGME = new INS_Polygon(this);
			m_oDME = new DragManagementEngine.GRB_Polygon(this);

			PointArray.Add(new Point(X, Y));
		}

		public override bool PointInside(Point p)
		{
			// Hit testing uses the vertices as a closed polygon, in list order.
			return DrawTrasformation.InsidePolygon(PointArray.ToArray(), p);
		}

		public override void CopyCoords(DrawingObject src)
		{
			base.CopyCoords(src);
			// The is-test also accepts subclasses, so a D_Wall source copies its vertices here
			// too; ConvertToFillableObject and D_Wall's conversion rely on this.
			if (src is D_Polygon)
			{
				D_Polygon polyObj = (D_Polygon)src;

				PointArray.Clear();
				foreach (Point p in polyObj.PointArray)
				{
					PointArray.Add(new Point(p.X, p.Y));
				}
			}
		}

		public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
		{
			Canvas currCanvas = Program.MF.GetCurrentCanvas();
			// Which panels are offered depends on the active canvas type; on any canvas other than
			// Map or Terrain no panel is shown, whatever the base class says.
			if (currCanvas is Map)
			{
				return base.GetPropertyPanelVisible(id) ||
					(id == PropertyPanel_Id.COORDS || id == PropertyPanel_Id.BORDER || id == PropertyPanel_Id.FILL ||
				 id == PropertyPanel_Id.SINGLEPOINT || id == PropertyPanel_Id.NOISE || id == PropertyPanel_Id.REGULARIZE ||
				 id == PropertyPanel_Id.FILTERS || id == PropertyPanel_Id.EFFECTS);
			} else
			if (currCanvas is Terrain) {
				return base.GetPropertyPanelVisible(id) ||
					(id == PropertyPanel_Id.COORDS  || id == PropertyPanel_Id.SINGLEPOINT || id == PropertyPanel_Id.NOISE ||
				 id == PropertyPanel_Id.REGULARIZE || id == PropertyPanel_Id.TERRAIN_OBJECT);
			}
			else
				return false;
		}

		//  CONVERT TO STABLE BRANCHES		//
		//****************************************//
		public override DrawingObject ConvertToBranchObject()
		{
			// crea l'equivalente di branches
			D_Branches nbrObj = new D_Branches();

			// copio il necessario
			nbrObj.CopyDrawingProperties(this);

			// Vertices go across one at a time through the branch object's own AddPoint, in
			// polygon order, before the filters are copied.
			for (int i = 0; i < PointArray.Count; i++) {
				nbrObj.AddPoint(PointArray[i]);
			}
			nbrObj.CopyFilters(this);

			return nbrObj;
		}

		/// <summary>
		/// Builds a D_Wall with the same drawing properties, vertices and filters; CopyCoords
		/// copies the vertices because D_Wall is a D_Polygon.
		/// </summary>
		public override DrawingObject ConvertToFillableObject()
		{
			// crea l'equivalente 
			D_Wall newD_poly = new D_Wall();
			
			// copio il necessario
			newD_poly.CopyDrawingProperties(this);
			newD_poly.CopyCoords(this);
			
			newD_poly.CopyFilters(this);
			
			return newD_poly;
		}



		//  METODI POLYGON   //
		//   			      //
		//*****************************************//
		// esegue la mergiatura fra due oggetti poligoni; copia dentro this i punti di dro e poi ridisegna il rebder bitmap
		// dro verra' eliminato anche se da qui non si vede alcuna operazione di Delete
		public override bool MergeObject(DrawingObject dro)
		{
			// An exact type match is required, so subclasses such as D_Wall are never merged here
			// and return false; the other object's points are appended after this one's.
			if (dro.GetType() == typeof(D_Polygon))
			{
				// copio dentro this
				PointArray.AddRange(((D_Polygon)dro).PointArray);
				
				// ridisegna il Render
				m_oRenderBitmap = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Out-of-range positions leave the shape untouched and report false.
		/// </summary>
		public override bool DeletePoint(int pos)
		{
			if (pos < 0) {
				return false;
			}
			if (pos >= GetNumOfPoints()) {
				return false;
			}
			PointArray.RemoveAt(pos);
			ResetRenderBitmap();

			UpdateBaseCoords();

			return true;
		}

		// aggiunge un punto alla lista della poly
		public override bool AddPoint(Point Mappoint)
		{
			// With no vertices there is nothing to insert between, so the point simply becomes the
			// first one.
			if (PointArray.Count == 0) {
				PointArray.Add(Mappoint);
				ResetRenderBitmap();

				return true;
			}

			// trova la posizione x inserire
			int point_pos = m_oDME.GetSelectedPoint();
			//se non c'è nessun punto selezionato passo il parametro excl
			if(point_pos == -1){
				// Without a selection, the anchor is the vertex nearest the new point.
				point_pos = GetNearestPoint(Mappoint, -1);
			}

			// nextpos is the next-nearest vertex, found by excluding the anchor, and it picks
			// which side of the anchor the point goes. Example: with A(0,0), B(10,0), C(20,0) and
			// a new point (12,1), the anchor is B (1) and the next-nearest is C (2). Since 2 > 1,
			// the point is inserted at 2, between B and C. With a single vertex, nextpos is -1, so
			// the point goes before it.
			int nextpos = GetNearestPoint(Mappoint, point_pos);

			if (nextpos < point_pos) {
				PointArray.Insert(point_pos, Mappoint);
			} else {
				PointArray.Insert(point_pos + 1, Mappoint);
			}
			ResetRenderBitmap();

			UpdateBaseCoords();

			return true;
		}

		/// <summary>
		/// Unlike AddPoint, this always appends at the end, ignoring proximity and selection.
		/// </summary>
		public override bool AttachPoint(Point Mappoint)
		{
			 PointArray.Add(Mappoint);

			ResetRenderBitmap();

			UpdateBaseCoords();

			return true;
		}

		// ritorna la posizione del punto più vicino a Mappoint escluso il punto 'excl'
		protected int GetNearestPoint(Point p, int excl = -1)
		{
			// mindist = -1 marks that no candidate has been measured yet; if every index is
			// excluded or the list is empty, the result is -1.
			int i = 0;
			float mindist = -1;
			int minpos = -1;

			for (i = 0; i < PointArray.Count; i++) {
				if (i != excl) {
					if (mindist == -1) {
						mindist = DrawTrasformation.P2P_Distance(PointArray[i], p);
						minpos = i;
					} else
					{
						float idist = DrawTrasformation.P2P_Distance(PointArray[i], p);
						// The strict comparison keeps the earliest index when two vertices are
						// equally distant.
						if (idist < mindist) {
							mindist = idist;
							minpos = i;
						}
					}
				}
			}
			return minpos;
		}

		// cancella l'ultimo punto inserito
		public override bool DeleteLastPoint()
		{
			// An empty list returns false and changes nothing.
			bool ret = false;
			if (PointArray.Count > 0) {
				PointArray.RemoveAt(PointArray.Count - 1);
				ResetRenderBitmap();

				UpdateBaseCoords();

				ret = true;
			}
			return ret;
		}

		// numero dei punti in uso
		public override int GetNumOfPoints()
		{
			return PointArray.Count;
		}

		// punti dell'oggetto
		public override Point[] GetPointVector()
		{
			// Callers get a copy, so changing the returned array does not alter the polygon.
			return PointArray.ToArray(); // copy
		}

		// legge il primo punto
		public override Point GetFirstPoint()
		{
			// An empty polygon reports (0,0) rather than failing; GetLastPoint does the same.
			if (PointArray.Count == 0) {
				return new Point(0, 0);
			}
			return PointArray[0];
		}

		// legge l'ultimo punto
		public override Point GetLastPoint()
		{
			if (PointArray.Count == 0) {
				return new Point(0, 0);
			}
			return PointArray[PointArray.Count - 1];
		}


		// aggiorna l'ultimo punto inserito
		public override bool UpdateLastInsertedPoint(Point Mappoint)
		{
			// The change flag is taken before the overwrite, so the bitmap reset and bounds update
			// run only when the point actually moved.
			bool ret = PointArray[PointArray.Count - 1] != Mappoint;
			PointArray[PointArray.Count - 1] = Mappoint;
			if (ret) {
				ResetRenderBitmap();
				UpdateBaseCoords();
			}
			return ret;
		}

		// stabilisce se l'ultimo punto inserito puo' rimanere dentro l'array
		public override bool CanInsertLastPoint()
		{
			int count = PointArray.Count;

			// A polygon with fewer than two points always keeps its newest point.
			if (count < 2) {
				return true;
			}

			// The newest point is kept only if it lies more than 5 units from the one before it;
			// closer points count as a duplicate click.
			if (DrawTrasformation.P2P_Distance(PointArray[count - 1], PointArray[count - 2]) > 5)
			{
				return true;
			}

			return false;
		}

		// stabilisce la posizione X1Y1, iteragendo su ogni vertice
		public override void SetXY1(Point MapPoint)
		{
			// With no vertices, the inherited position is set instead.
			if (PointArray.Count == 0) {
				base.SetXY1(MapPoint);
				return;
			}

			// The shift is the offset from the current bounding box's top-left corner to MapPoint.
			// Because Move shifts only the selected vertex when one is selected, this moves the
			// whole shape only when there is no selection.
			Rectangle currRect = GetContainingRectangle();
			int deltax = MapPoint.X - currRect.X;
			int deltay = MapPoint.Y - currRect.Y;
			Move(deltax, deltay);
		}

		// restituisce un punto dell'oggetto
		public override Point GetXY_N(int n)
		{
			// Out-of-range indices return (0,0).
			if (n >= 0 && n < PointArray.Count) {
				return PointArray[n];
			}
			return new Point(0, 0);
		}

		// stabilisce la posizione di un punto dell'oggetto
		public override bool SetXY_N(int n, Point MapPoint)
		{
			bool ret = false;
			if (n >= 0 && n < PointArray.Count) {
				// The result is true only when the index is valid and the value differs; only then
				// is the bitmap reset and the bounds recomputed.
				ret = PointArray[n] != MapPoint;
				PointArray[n] = MapPoint;
			}

			if (ret) {
				ResetRenderBitmap();
				UpdateBaseCoords();
			}
			return ret;
		}

	public override void Move(int deltax, int deltay)
		{
			// Without a drag engine, spos stays -1 and the whole shape is translated.
			int spos = -1;
			if (m_oDME != null) {
				spos = m_oDME.GetSelectedPoint();
			}

			// A selected vertex in range is dragged on its own; Point is a value type, so it is
			// read, shifted and written back.
			if (spos >= 0 && spos < PointArray.Count) {
				Point p = PointArray[spos];
				p.X += deltax;
				p.Y += deltay;
				PointArray[spos] = p;
			} else {
				List<Point> new_pointarray = new List<Point>();
				foreach (Point p in PointArray) {
					int p_1 = p.X + deltax;
					int p_2 = p.Y + deltay;
					new_pointarray.Add(new Point(p_1, p_2));
				}
				PointArray.Clear();
				PointArray = new_pointarray;
			}

			UpdateBaseCoords();
		}

		public override void StopDrag()
		{
			base.StopDrag();
			UpdateBaseCoords();
		}

		protected void UpdateBaseCoords()
		{
			Rectangle new_rect = GetContainingRectangle();
			bool changed = false;

			// Each field is compared before it is overwritten, so changed reflects any difference
			// between the old stored bounds and the new box.
			changed = changed || (m_iMapX != new_rect.X);
			m_iMapX = new_rect.X;

			changed = changed || (m_iMapY != new_rect.Y);
			m_iMapY = new_rect.Y;

			changed = changed || (m_iWidth != new_rect.Width);
			m_iWidth = new_rect.Width;

			changed = changed || (m_iHeight != new_rect.Height);
			m_iHeight = new_rect.Height;

			if (changed) {
				OnChangeShape();
			}
		}

		// crea regolare
		public void CreateRegular(int angleOffset, int Faces, int Radius)
		{
			// cancella i punti esistenti
			Rectangle contRect = GetContainingRectangle();
			// The centre comes from the current vertices' box, so it must be taken before the list
			// is cleared below.
			Point center = DrawTrasformation.GetCenterPoint(contRect);

			PointArray.Clear();
			double curr_angle = angleOffset;
				// The first vertex sits Radius straight above the centre and is rotated by
				// angleOffset degrees. Each later vertex adds 360/Faces degrees; for example,
				// Faces=4 with an offset of 0 gives 0, 90, 180 and 270.
				Point startShape = new Point(center.X, center.Y - Radius);
				for (int i = 0; i < Faces; i++) {
					// Degrees are converted to radians before rotating.
					Point nextp = DrawTrasformation.GetRotatedPoint(startShape, center, curr_angle * 2 * Math.PI / 360.0);
					AttachPoint(nextp);
					curr_angle = curr_angle + (360.0 / Faces);
				}

			UpdateBaseCoords();
		}

		// restituisce il rettangolo che contiene l'intero oggetto
		public override Rectangle GetContainingRectangle()
		{
			Rectangle rect;

			// The first vertex sets a zero-size box, and each later vertex stretches it. Example:
			// (5,5), (2,8), (9,1) gives X=2, Y=1, Width=7, Height=7. An empty list returns an
			// all-zero rectangle.
			bool started = false;
			rect = new Rectangle();
			foreach (Point p in PointArray)
			{
				if (!started)
				{
					rect.X = p.X;
					rect.Y = p.Y;
					rect.Width = 0;
					rect.Height = 0;
					started = true;
				}
				else
				{
					if (p.X < rect.X)
					{
						// Moving the left edge left grows the width by the same amount, so the
						// right edge stays put.
						rect.Width += rect.X - p.X;
						rect.X = p.X;
					}
					else if (p.X > rect.X+rect.Width) {
						rect.Width = p.X - rect.X;
					}

					if (p.Y < rect.Y)
					{
						rect.Height += rect.Y - p.Y;
						rect.Y = p.Y;
					}
					else if (p.Y > rect.Y+rect.Height) {
						rect.Height = p.Y - rect.Y;
					}
				}
			}

			return rect;
		}

		// disegna le mappe del terreno
		public override void DrawOnTerrain(DrawTrasformation DT, Graphics graphicsObj)
		{
			if(m_bInvisible) return;
			
			Point prev = new Point(0, 0);
			bool isFirst = false;
			// Only consecutive pairs are drawn, starting from the first vertex.
			foreach (Point MapPoint in PointArray) {
				if (!isFirst) {
					prev = MapPoint;
					isFirst = true;
				} else {
					DrawTerrainObjectLLine(DT, graphicsObj, prev, MapPoint);
					prev = MapPoint;
				}
			}
		}

		/// <summary>
		/// Returns the smallest distance from the Voronoi point to any edge between consecutive
		/// vertices; with fewer than two vertices it returns 0.
		/// </summary>
		public override double GetDistanceFromVoronoiPoint(VoronoiPoint vp)
		{
			bool first = false;
			bool second = false;
			Point V1 = new Point(0, 0);
			Point V2 = new Point(0, 0);
			double mindist = 0;

			foreach (Point MapPoint in PointArray) {
				if (!first) {
					V1 = MapPoint;
					first = true;
				} else
				  if (!second) {
					V2 = MapPoint;
					second = true;
					mindist = DrawTrasformation.P2S_Distance(vp.GetXY1(), V1, V2);
					V1 = V2;
			} else {
					V2 = MapPoint;
					double currdist = DrawTrasformation.P2S_Distance(vp.GetXY1(), V1, V2);
					if (currdist < mindist) {
						mindist = currdist;
					}
					V1 = MapPoint;
				}
			}

			return mindist;
		}


		// disegna l'oggetto sul render bitmap
		public override void UpdateRenderBitmap()
		{
			Rectangle contRect = GetContainingRectangle();
			int Ox = contRect.X;
			int Oy = contRect.Y;

			// Inflate adds the border thickness on every side. Example: a box at X=100 with width
			// 50 and border 3 becomes 56 wide, and the vertex at x=100 lands at pixel 3 after the
			// shift below.
			contRect.Inflate(new Size(m_iBorderThickness, m_iBorderThickness));

			// avoid 0-pixel polygon (could happen)
			if (contRect.Width == 0) {
				 // A degenerate box, such as all points on one vertical line with no border, would
				 // otherwise give a zero-size bitmap.
				 contRect.Width = 1;
			 }
			if (contRect.Height == 0) {
				 contRect.Height = 1;
			 }

			// crea il nuovo bitmap
			m_oRenderBitmap = new Bitmap(contRect.Width, contRect.Height);
			Graphics gc = Graphics.FromImage(m_oRenderBitmap);

			// copio la configurazione attuale in un vettore di punti
			List<Point> PointCopy = new List<Point>();

			Point new_p;
			foreach (Point rect_p in PointArray) {
				new_p = new Point(rect_p.X - Ox + m_iBorderThickness, rect_p.Y - Oy + m_iBorderThickness);
				PointCopy.Add(new_p);
			}

			// The fill brush is sized to the whole bitmap; when it is null, only the outline is
			// drawn.
			Brush RenderBrush = FantasyMaps.MapClasses.DRW_FillConfig.GetBrush(this, m_oRenderBitmap.Size);
			if (RenderBrush != null) {
				// disegna la poly piena
				gc.FillPolygon(RenderBrush, PointCopy.ToArray());
			}

			// disegna il bordo
			if (m_eBorderLineStyle == LINE_STYLE.None) {
				return;
			}

			DrawTrasformation DT = new DrawTrasformation();
			DT.SetPanelSize(contRect.Size);
			DT.SetDrawCenter(contRect.Width / 2, contRect.Height / 2);
			DT.SetZoom(100);

			// The outline is drawn with a throwaway line object carrying this polygon's style with
			// the texture removed; rounded ends keep the joints between edges smooth.
			D_Line dl = new D_Line(0, 0, 0, 0);
			dl.CopyDrawingProperties(this);
			dl.RemoveTexture();
			dl.LineStartStyle = LINE_STARTEND_STYLE.Rounded;
			dl.LineEndStyle = LINE_STARTEND_STYLE.Rounded;
			bool f = false;
			Point PC = new Point();
			foreach (Point p in PointCopy) {
				if (!f) {
					PC = p;
					f = true;
				} else {
					dl.SetXY1(PC.X, PC.Y);
					dl.SetXY2(p.X, p.Y);
					dl.Draw(DT, gc, false);
					PC = p;
				}
			}
			gc.Dispose();
	}

	public virtual void NoisePolygon(int Threshold, int Amplitude, int BranchLevels, int Decay)
	{
		// An empty polygon is seeded with the inherited two-point extent so that there is an edge
		// to perturb.
		if (PointArray.Count == 0) {
			PointArray.Add(GetXY1());
			PointArray.Add(GetXY2());
		}

		List<Point> newPoints = new List<Point>();
		MyRandom rmy = new MyRandom();
		bool f = false;

		Point prev = new Point(0, 0);
		List<Point> Seg;

		foreach (Point MapPoint in PointArray)
		{
			if (!f) {
				prev = MapPoint;
				newPoints.Add(MapPoint);
				f = true;
			} else
			{
				// Each edge is replaced by the segment that ShuffleSegment returns. Its first
				// point is dropped because it duplicates the previous edge's endpoint, which is
				// already in newPoints.
				Seg = DrawTrasformation.ShuffleSegment(prev, MapPoint, Threshold, Amplitude, 0, rmy);
				Seg.RemoveAt(0);
				newPoints.AddRange(Seg);
				prev = MapPoint;
			}
		}

		PointArray = newPoints;
		ResetRenderBitmap();
	}

	// SALVATAGGIO E LETTURA ///////
	public override void SaveXML_body(Sequencer seq, string Filename, XmlWriter writer)
	{
		base.SaveXML_body(seq, Filename, writer);
		// The count is written before the points, and ReadXML_Body reads them in the same order;
		// each point is stored as "X;Y", for example "12;-4".
		writer.WriteElementString("NumOfPoints", PointArray.Count.ToString());
		foreach (Point P in PointArray) {
			writer.WriteElementString("Point", P.X + ";" + P.Y);
		}
	}

	public override void ReadXML_Body(Sequencer seq, string Filename, XmlReader reader)
	{
		base.ReadXML_Body(seq, Filename, reader);

		int num = 0;
		// The element order must match SaveXML_body exactly: the count first, then that many Point
		// elements.
		num = reader.ReadElementContentAsInt("NumOfPoints", "");

		for (int i = 0; i < num; i++)
		{
			string line = reader.ReadElementContentAsString("Point", "");
			string[] split = line.Split(';');
			// Each point is split at the semicolon and parsed as two integers, X then Y.
			Point p = new Point(int.Parse(split[0]), int.Parse(split[1]));
			PointArray.Add(p);
		}
	}
}


}
