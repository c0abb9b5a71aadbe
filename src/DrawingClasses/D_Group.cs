/*
 * Groups several drawing objects into one movable, savable and renderable unit. The children live
 * in a list, and the group's own position and size are always recomputed from the union of the
 * children's containing rectangles. Every change to the list or to the group's position ends with
 * ReseetCoords, which keeps the two in step. Moving the group moves each child by the same offset.
 * Saving writes a child count followed by each child, and reading expects that same order.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Collections;

namespace FantasyMaps.DrawingClasses 
{
	public class D_Group : D_Generic
	{
		/// <summary>
		/// Direct children in insertion order; AddObject and RemoveObject keep the group's bounds
		/// in step with this list.
		/// </summary>
		protected ArrayList DrawingObjectList = new ArrayList();
		
		public D_Group():base(0, 0)
		{
			m_sName = "Group";
			
			m_oGME = new INS_SingleClick(this);
			m_oDME = new DragManagementEngine.GRB_Central(this, true, true);		
		}
		
		public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
		{
			return base.GetPropertyPanelVisible(id) 
				|| id == PropertyPanel_Id.COORDS 
				|| id == PropertyPanel_Id.FILTERS
				|| id == PropertyPanel_Id.EFFECTS;
		}		
				
		/// <summary>
		/// Width and Height are ignored. Children shift by the offset from the current top-left,
		/// and the recomputed bounds go to base. Example: group at (10,20) with X1=15, Y1=20 moves
		/// every child by (5,0).
		/// </summary>
		public override void CompleteSetCoords(int X1, int Y1, int Width, int Height, int Angle)
		{
			int MovX = X1 - m_iMapX;
			int MovY = Y1 - m_iMapY;
			
			foreach(DrawingObject obj in DrawingObjectList)
			{
				obj.Move(MovX, MovY);
			}
			
			ReseetCoords();
			base.CompleteSetCoords(X1, Y1, m_iWidth, m_iHeight, Angle);
		}
		
		public override void SaveXML_body(Sequencer seq, string Filename, XmlWriter writer)
		{
			base.SaveXML_body(seq, Filename, writer);
			// The count must come before the children, because ReadXML_Body reads exactly this
			// many child elements right after it.
			writer.WriteElementString("NumOfObjects", DrawingObjectList.Count.ToString());
			foreach(DrawingObject obj in DrawingObjectList)
			{
				obj.SaveXML(seq, Filename, writer);
			}
		}
		
		public override void ReadXML_Body(Sequencer seq, string Filename, XmlReader reader)
		{
			base.ReadXML_Body(seq, Filename, reader);
						
			int num = 0;
			num = reader.ReadElementContentAsInt("NumOfObjects", "");
			
			for(int i = 0; i < num; i++)
			{
				DrawingObject childObj = DrawingObject.ReadXML(seq, Filename, reader);
				AddObject(childObj);
			}
		}
		
		public override void CopyCoords(DrawingObject src)
		{
			base.CopyCoords(src);
			
			// Compares the exact type, so subclasses of D_Group copy only the base coordinates and
			// not the children.
			if(src.GetType() != typeof(D_Group))
				return ;
			
			D_Group source = (D_Group) src;
			// Children are cloned, not shared, so editing the copy leaves the source group
			// untouched.
			DrawingObjectList.Clear();
			foreach(DrawingObject obj in source.DrawingObjectList)
			{
				this.AddObject(obj.Clone());
			}
		}
		
		public void AddObject(DrawingObject o)
		{
			// Parent is set before the bounds are recomputed, so the child is already linked when
			// the group's rectangle includes it.
			o.ParentObject = this;
			DrawingObjectList.Add(o);
			ReseetCoords();
		}
				
		public override void SetXY1(Point MapPoint)
		{
			Rectangle rect = GetContainingRectangle();
			
			// Offset from the children's union rectangle, so its top-left lands exactly on
			// MapPoint.
			int offsetX = MapPoint.X - rect.X;
			int offsetY = MapPoint.Y - rect.Y;
			
			foreach(DrawingObject obj in DrawingObjectList)
			{
				obj.Move(offsetX, offsetY);
			}
			
			ReseetCoords();
			
			base.SetXY1(MapPoint);
		}
		
		protected void ReseetCoords()
		{
			// An empty group yields a default rectangle, so all four values become 0.
			Rectangle rect = GetContainingRectangle();
			
			m_iMapX = rect.X;
			m_iMapY = rect.Y;
			m_iWidth = rect.Width;
			m_iHeight = rect.Height;
		}
		
		/// <summary>
		/// Removes and returns the first child added; returns null when the group is empty.
		/// </summary>
		public DrawingObject RemoveObject()
		{
			if(DrawingObjectList.Count == 0)
				return null;
			
			DrawingObject first = (DrawingObject) DrawingObjectList[0];
			DrawingObjectList.RemoveAt(0);
			
			ReseetCoords();
			
			return first;
		}
				
		public int GetNumObjects()
		{
			return DrawingObjectList.Count;
		}
		
		public override bool HitTest(DrawTrasformation DT, int MapX, int MapY)
		{
			if(m_bInvisible)
				return false;
			
			Point MapPoint = new Point(MapX, MapY);
			// Hits anywhere inside the union rectangle, even on gaps between children.
			Rectangle objectRect = GetContainingRectangle();
			
			return DrawTrasformation.InsideRectangle(MapPoint, objectRect);
		}

		public override Rectangle GetContainingRectangle()
		{
			Rectangle result = new Rectangle();			
			result = default(Rectangle);
			bool bStart = false;
			
			foreach(DrawingObject obj in DrawingObjectList)
			{				
				Rectangle rect = obj.GetContainingRectangle();
			
				// The first child seeds the result so the empty default rectangle at the origin
				// never joins the union and stretches the bounds to (0,0).
				if(!bStart)
				{
					result = rect;
					bStart = true;
					continue;
				}
					
				result = Rectangle.Union(result, rect);				
			}
			
			return result;
		}
		
		public override bool ContainsObject(DrawingObject o)
		{			
			if(this == o)
				return true;

			// Checks only direct children; a child nested inside a child group is not found here.
			foreach(DrawingObject obj in DrawingObjectList)
			{
				if(obj == o)
					return true;
			}
			
			return false;
		}

		public override void UpdateRenderBitmap()
		{
			ResetRenderBitmap();
			Rectangle rect = GetContainingRectangle();
			Point p = DrawTrasformation.GetCenterPoint(rect);
			
			m_oRenderBitmap = new Bitmap(Math.Abs(rect.Width), Math.Abs(rect.Height));
			
			Graphics gr = Graphics.FromImage(m_oRenderBitmap);
			
			foreach(DrawingObject obj in DrawingObjectList)
			{
				if(!(obj is D_Generic))
					continue;
							
				Bitmap bitmap = ((D_Generic) obj).GetFinalRenderBitmap();
				
				if(bitmap != null)
				{
					Point objectPoint = obj.GetCenter();
					
					int xPos = objectPoint.X - p.X;
					int yPos = objectPoint.Y - p.Y;
					
					// Places each child's bitmap at its center relative to the group's center.
					// Example: bounds 100x60 and a child center 10 right of the group center put
					// the draw point at (60,30).
					Point drawPoint = new Point(rect.Width/2 + xPos, rect.Height/2 + yPos);
					
					// Rotating about the translated point spins the child's bitmap around its own
					// center; ResetTransform clears this before the next child.
					gr.TranslateTransform(drawPoint.X, drawPoint.Y);
					gr.RotateTransform(obj.Angle);
					gr.DrawImage(bitmap, new Point(-1 * bitmap.Width/2, -1 * bitmap.Height/2));
					gr.ResetTransform();
				}				
			}
			
			gr.Dispose();
			gr = null;
		}
	}
}
