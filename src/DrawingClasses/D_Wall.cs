using System;
using System.Collections.Generic;
using System.Drawing;

using FantasyMaps;
using FantasyMaps.DragManagementEngine;

namespace FantasyMaps.DrawingClasses
{
	/// <summary>
	/// Description of D_Wall.
	/// </summary>
	public class D_Wall : D_Polygon
	{
		public D_Wall() {
			m_sName ="Wall";
			m_eFillStyle = FILL_STYLE.Texture;
			m_oGME = new INS_Polygon(this);
			m_oDME = new GRB_Polygon(this);
		}

		public D_Wall(int X, int Y) : base(X, Y) {
			m_sName = "Wall";
			m_eFillStyle = FILL_STYLE.Texture;

			m_oGME = new INS_Polygon(this);
			m_oDME = new GRB_Polygon(this);
		}


		//  CONVERT TO FILLABLE BRANCHES		//
		//****************************************//
		public override DrawingObject ConvertToBranchObject()
		{
			// crea l'equivalente di branches
			D_FilledBranches nbrObj = new D_FilledBranches();

			// copio il necessario
			nbrObj.CopyDrawingProperties(this);
			for (int i = 0; i < PointArray.Count; i++) {
				nbrObj.AddPoint(PointArray[i]);
			}
			nbrObj.CopyFilters(this);

			return nbrObj;
		}

		//	CONVERT TO UNFILLED POLY
		//***********************************
		public override DrawingObject ConvertToUnFillableObject()
		{
			D_Polygon newD_poly = new D_Polygon();

			newD_poly.CopyDrawingProperties(this);
			newD_poly.CopyCoords(this);

			newD_poly.CopyFilters(this);

			return newD_poly;
		}
		
		public override Rectangle GetContainingRectangle()
		{
			Rectangle ret = base.GetContainingRectangle();
			// The bounds grow by the border and fill widths, so a thick wall is not clipped at its
			// vertices.
			ret.Inflate(new Size(m_iBorderThickness + FillSize, m_iBorderThickness + FillSize));
			return ret;
		}

        // disegna l'oggetto sul render bitmap
        public override void UpdateRenderBitmap()
		{
			// A wall needs at least one segment; with fewer points the old render is kept.
			if (PointArray.Count < 2) {return;}
			
			Rectangle c_rect = GetContainingRectangle();
			
			Point rect_center = DrawTrasformation.GetCenterPoint(c_rect);
			
			// avoid 0-pixel polygon (could happen)
			if (c_rect.Width == 0) {
				c_rect.Width = 1;
			}
			if (c_rect.Height == 0) {
				c_rect.Height = 1;
			}

			// customize point point based on border
			List<Point> PointCopy = new List<Point>();
			
			foreach (Point rect_p in PointArray)
			{
				// Points are placed relative to the rectangle centre, so the inflated margin ends
				// up equal on both sides.
				Point new_p = new Point(rect_p.X - rect_center.X + c_rect.Width/2,rect_p.Y - rect_center.Y + c_rect.Height/2);
				PointCopy.Add(new_p);
			}
			
			//  BUILDING THE WALL:
			//
			//  In order to mantain continuity between contignuous segments,
			//  those segments are built in different way, basing on the fact that
			//  they are the first or the last segment. 
			//
			//  The source:
			//
			//   *    * p4  
			//   * p2 * p3
			//   *    *   
			//   *    *
			//   *    *
			//   * p1 *
			//   *    *
			//
			//   The segment between p1 and p2, containing the border, is build like
			//   this if it's the first segment (applies also to last segment):
			//
			//   ***********
			//     ***********
			//       **********    
			//         *********
			//          ********
			//           *******
			//
			//   Otherwise is build like this:
			//		************
			//        ************
			//         ***********
			//          **********
			//		     *********
			//           ********
			//           
			//           This is to make wall contignouns

			bool rounded = LineStartStyle == LINE_STARTEND_STYLE.Rounded;
			
			
			Bitmap tmpbitmap = new Bitmap(c_rect.Width, c_rect.Height);
			Graphics tmpgc = Graphics.FromImage(tmpbitmap);
			Brush myBrush = new SolidBrush(System.Drawing.Color.Black);
			
			//**************************************************
			//
			//  CRAFTING FILL
			//
			// 
			for (int i = 1; i < PointCopy.Count; i++)
			{
				Point actPointFill = PointCopy[i-1];
				Point nextPointFill = PointCopy[i];
				
				// Inner joints always get caps; the first and last ends get caps only when the
				// start style is Rounded. This matches the segment diagrams above.
				DrawTrasformation.DrawBulkRect(tmpgc,actPointFill,nextPointFill,m_iFillSize,myBrush, rounded || i>1, rounded || i<PointCopy.Count -1);
			}
			
			// applica il texture all'attuale configurazione
			Bitmap maskBrushBitmap = FantasyMaps.MapClasses.DRW_FillConfig.GetBrushBitmap(this, tmpbitmap.Size);
			if(maskBrushBitmap != null){
				// The black strip drawn above serves as the mask that cuts the texture to the wall
				// shape.
				m_oRenderBitmap = FantasyMaps.Filters.F_GenericFilter.MaskBitmap(maskBrushBitmap, tmpbitmap, 0, 0, false);
				maskBrushBitmap.Dispose();
			} else {
				m_oRenderBitmap = new Bitmap(c_rect.Width, c_rect.Height);
			}
			tmpgc.Dispose();
			tmpbitmap.Dispose();
			
			
			
			// disegna il bordo
			{
				Bitmap tmpbitmap2 = new Bitmap(c_rect.Width, c_rect.Height);
				Graphics tmpgc2 = Graphics.FromImage(tmpbitmap2);
				Brush myBrush2 = new SolidBrush(GetBorderColorStart());

				//*************************************************
				//
				//  CRAFTING BORDER OUTSIDE
				//
				// 
				if(m_iBorderThickness != 0 && m_eBorderLineStyle != LINE_STYLE.None){
					for (int i = 1; i < PointCopy.Count; i++)
					{
						Point actPoint = PointCopy[i-1];
						Point nextPoint = PointCopy[i];
						
						// The border band is wider than the fill by twice the thickness. Erasing
						// the fill width from it afterwards leaves only the outline on both sides.
						DrawTrasformation.DrawBulkRect(tmpgc2,actPoint,nextPoint,m_iFillSize + 2*m_iBorderThickness,myBrush2,rounded || i>1, rounded || i<PointCopy.Count -1);
					}


					//*************************************************
					//
					//  CRAFTING BORDER INSIDE
					//
					// 
					for (int i = 1; i < PointCopy.Count; i++)
					{
						Point actPointBorder = PointCopy[i-1];
						Point nextPointBorder = PointCopy[i];
						
						DrawTrasformation.EraseBulkRect(tmpgc2,actPointBorder,nextPointBorder,m_iFillSize,rounded || i>1, rounded || i<PointCopy.Count -1);
					}
				}
				
				tmpgc2.Dispose();
				
				
				// The border is laid over the textured fill. The order matters, because drawing
				// the fill later would cover the border.
				if(m_oRenderBitmap != null){
					Graphics graphicsObj = Graphics.FromImage(m_oRenderBitmap);
					graphicsObj.DrawImage(tmpbitmap2, 0, 0);
					tmpbitmap2.Dispose();
					graphicsObj.Dispose();
				}

				// Angle is reset to 0 because the wall is drawn straight from its points.
				Angle = 0;
			
			}
		}
				
	}
}
