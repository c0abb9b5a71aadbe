/*
 * Holds a terrain point's map position and height, which is kept as an original height plus an
 * offset. Each height change notifies every triangle in the connected list through OnChangeVP.
 * Triangles add and remove themselves from that list. Save and Read write and read the position,
 * id and original height as XML.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace FantasyMaps
{
	public class VoronoiPoint : DrawingObject
	{
		private int m_iOriginalHeight;
		// triangoli che contengono questo punto
		protected List<VoronoiTriangle> m_lConnectedTriangles = new List<VoronoiTriangle>();
		protected TerrainVoronoiDiagram m_pParent;
		public int id;

		public int OriginalHeight
		{
			get { return m_iOriginalHeight; }
			set
			{
				// The offset is kept when the base changes: with height 12 and original 10,
				// setting 15 gives height 17.
				int offset = m_iHeight - m_iOriginalHeight;
				m_iOriginalHeight = value;
				m_iHeight = m_iOriginalHeight + offset;
				foreach (VoronoiTriangle tr in m_lConnectedTriangles)
				{
					tr.OnChangeVP();
				}
			}
		}

		public override int Height
		{
			get { return m_iHeight; }
		}

		public VoronoiPoint(TerrainVoronoiDiagram pParent)
		{
			m_pParent = pParent;
			m_sName = "VP";
			m_oGME = null;
			m_oDME = new FantasyMaps.DragManagementEngine.GRB_Central(this, false, false);
		}

		//Aggiunge un effetto se si tratta di un punto di qualche oggetto
		public void ApplyObjectEffect(int final_height)
		{
			// Triangles are notified only when the height actually changes.
			if (Height != final_height)
			{
				Height = final_height;
				foreach (VoronoiTriangle tr in m_lConnectedTriangles)
				{
					tr.OnChangeVP();
				}
			}
		}

		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement("VoronoiPoint");
			writer.WriteElementString("X", m_iMapX.ToString());
			writer.WriteElementString("Y", m_iMapY.ToString());
			writer.WriteElementString("Id", id.ToString());
			// Only the original height is written, so an offset from object effects is not saved.
			writer.WriteElementString("Height", OriginalHeight.ToString());
			writer.WriteEndElement();
		}

		public void Read(XmlReader reader)
		{
			// The reader must find the elements in the same order that Save writes them.
			reader.ReadStartElement("VoronoiPoint");
			m_iMapX = reader.ReadElementContentAsInt("X", "");
			m_iMapY = reader.ReadElementContentAsInt("Y", "");
			id = reader.ReadElementContentAsInt("Id", "");
			// Setting through the property keeps the current offset and notifies any triangles
			// already registered.
			OriginalHeight = reader.ReadElementContentAsInt("Height", "");
			reader.ReadEndElement();
		}

		public void RegisterTriangle(VoronoiTriangle tr)
		{
			m_lConnectedTriangles.Add(tr);
		}

		public void ResetTriangles()
		{
			m_lConnectedTriangles.Clear();
		}

		public void UnregisterTriangle(VoronoiTriangle tr)
		{
			m_lConnectedTriangles.Remove(tr);
		}

		public override void CopyDrawingProperties(DrawingObject src)
		{
			base.CopyDrawingProperties(src);
			if (src is VoronoiPoint)
			{
				VoronoiPoint up = src as VoronoiPoint;
				this.OriginalHeight = up.OriginalHeight;
			}
		}

		public override void Draw(DrawTrasformation DT, Graphics graphicsObj, bool bDrawEmbeddedObject = false)
		{
			// The point is drawn as a red cross at its screen position.
			DrawTrasformation.DrawLocationCross(graphicsObj, DT.MtS_P(GetXY1()), Color.Red);
		}
	}
}
